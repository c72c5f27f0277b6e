/*
 * Runs a shop screen in which players buy items, lives, credits and jellies and draw random items
 * from a gachapon machine. Start checks the network, then loads the customer and the item
 * catalogue through asynchronous JsonManager requests; their callbacks store data on
 * GlobalManager's Customer and refresh the header readouts. Button handlers switch between panels,
 * and purchases go to the server, re-requesting the customer on success so balances update. A
 * gachapon draw runs BtnBuyGachaponTurn, BuyGachaponTurnCallback, BtnBuyGachapon and
 * AddGachaponItemCallback, then a chain of DOTween sequences, each handing over in OnComplete, up
 * to ShowHeroItem; HideNewLevel and HideNewLevelHelper reset the machine. Fields such as
 * buyingItem, rarity, ballIndex, isIronman, isSpecialItem and canHideEffect carry state across
 * these asynchronous steps.
 */
using UnityEngine;
using System.Collections;using System.Collections.Generic;
using System;
using System.Globalization;
using SimpleJSON;
using DG.Tweening;
using TMPro;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using BestHTTP;
using MarchingBytes;
using Facebook.Unity;




public class ShopManager : MonoBehaviour
{
    /// <summary>
    /// Header readouts below are rewritten by SetValueCallback from GlobalManager's Customer, both
    /// from cached values at start and after each fresh customer response.
    /// </summary>
    [Header("User Information")]
    [Space(10)]
    public Image imgNextLevel;
    public TextMeshProUGUI txtNextLevel;
    public TextMeshProUGUI txtLevel;
    public Image imgCurrentHp;
    public TextMeshProUGUI txtHp;
    public TextMeshProUGUI txtCredit;
    public TextMeshProUGUI txtJelly;
    public Image imgJobLevel;
    /// <summary>
    /// Needs at least three sprites: UpdateExpBar uses index 0 for JobId up to 3, index 1 for 4 to
    /// 6 and index 2 for anything higher.
    /// </summary>
    public Sprite[] sprJobLevels;
    [Space(10)]

    [Header("Button And Panel")]
    public RectTransform objBuy;
    /// <summary>
    /// Top-level panels toggled by the Btn*Click handlers; BtnBackClick treats objBuy being active
    /// as the main menu and leaves the scene from there, otherwise it returns to objBuy.
    /// </summary>
    public RectTransform objItems;
    public RectTransform objJellyAndCredits;
    /// <summary>
    /// The machine screen; BtnHeroCollection hides both gachapon objects and BtnBackGachapon shows
    /// them again.
    /// </summary>
    public RectTransform objGachapon;
    public RectTransform objGachaponFront;
    /// <summary>
    /// On a draw the back layer is shown and the front layer and back effects are hidden;
    /// HideNewLevelHelper swaps them back.
    /// </summary>
    public RectTransform objGachaponBackLayer;
    public RectTransform objGachaponFrontLayer;
    public RectTransform objGachaponBackEffects;
    [Space(10)]

    [Header("Item")]
    public PanelShopItem panelShopItem;
    public PanelHeroItem panelShopItem1;
    /// <summary>
    /// Parent of the pooled "HeroItem" cells on the collection page; its preferredHeight also sizes
    /// layoutHeroPageBottom.
    /// </summary>
    public GridLayoutGroup gridGachaponItems;
    public ScrollRect heroPanelBase;

    /// <summary>
    /// Detail view for the previewed shop item, filled by FillBuyingItemInfo from buyingItem.
    /// </summary>
    public Text txtBuyingItemName;
    public Text txtBuyingItemDescription;
    public Text txtBuyingItemEffect;
    public Image imgBuyingItem;
    public Image imgBuyingItemFrame;
    /// <summary>
    /// One preview character per galnotor type, indexed by Customer.GalnotorType; BtnItemClick
    /// activates only the matching entry and hides the rest.
    /// </summary>
    public RectTransform[] buyingGalnotors;
    /// <summary>
    /// Children of the active preview character, found by name in BtnItemClick the first time the
    /// item panel opens; they stay null until then, and ItemClick and FillBuyingItemInfo use them.
    /// </summary>
    private RectTransform btnBuy;
    private RectTransform galnotorHead;
    private RectTransform galnotorHand;
    private RectTransform galnotorBehind;
    /// <summary>
    /// Purchasable catalogue items, recreated in CheckInternetConnection and filled by
    /// GetAllItemCallback; BtnItemClick previews Items[0].
    /// </summary>
    public List<ItemModel> Items { get; set; }
    /// <summary>
    /// Every gachapon item from the server, each marked owned or not by comparing ids with the
    /// customer's inventory.
    /// </summary>
    public List<ItemModel> GachaponItems { get; set; }
    /// <summary>
    /// The same items as GachaponItems reordered by RarityNum 2, then 1, then 0; this order drives
    /// the collection grid.
    /// </summary>
    public List<ItemModel> GachaponItemsByRarity { get; set; }
    [Space(10)]
    [Header("Lives")]
    public RectTransform popupBuyLives;

    /// <summary>
    /// The jelly cells below are filled by GetIAPInfo in the order of the purchase manager's
    /// product list, and the Buy*ConsumableJelly methods read product ids from slots 0, 1 and 2.
    /// </summary>
    [Header("Jelly And Coin")]
    [Space(10)]
    public ObjJelly[] objJelly;

    [Space(10)]
    [Header("Gachapon")]
    public RectTransform foreground;
    public RectTransform foreground2;
    /// <summary>
    /// Backdrop faded to 0.8 alpha at the start of each draw and hidden again in
    /// HideNewLevelHelper.
    /// </summary>
    public RectTransform panelDarken;
    /// <summary>
    /// Shown by ShowHeroItem once a reveal has finished and hidden in the reset.
    /// </summary>
    public RectTransform panelOverlay;
    /// <summary>
    /// The machine's handle; its Button is made non-interactable in luckyBall2 and interactable
    /// again in HideNewLevelHelper, so it cannot be used mid-draw.
    /// </summary>
    public RectTransform Knob;
    /// <summary>
    /// Small ball dispensed by BtnAnimKnob; its sprite is picked from luckyBallSprite by ballIndex.
    /// </summary>
    public RectTransform luckyBall;
    public RectTransform luckyBall1;
    public RectTransform box;
    /// <summary>
    /// Shown briefly in luckyBall2 between the small ball disappearing and the big ball growing in.
    /// </summary>
    public RectTransform enlargeBall;
    /// <summary>
    /// Shows the won item's sprite; itemPopup2 is a second layer that is faded in only when
    /// isIronman is set.
    /// </summary>
    public RectTransform itemPopup;
    public RectTransform itemPopup2;
    /// <summary>
    /// Glow copies of the item sprite for super rare, rare and common reveals respectively.
    /// </summary>
    public RectTransform itemGlow;
    public RectTransform itemRareGlow;
    public RectTransform itemCommonGlow;
    /// <summary>
    /// Shown during a draw; HideNewLevel puts it back at a fixed local position and tilt.
    /// </summary>
    public RectTransform gachaponMoving;
    public RectTransform ballTop;
    public Animation animSuperRareShinyRotation;
    public Animation animRareShinyRotation;
    public Animation animEnlargeBall;
    public Animation animPokeBall;
    /// <summary>
    /// Large ball that grows in, shakes three times and opens; its top and bottom images take
    /// per-tier sprites in BtnAnimKnob and fade out when the item appears.
    /// </summary>
    public RectTransform BigPokeBall;
    public RectTransform BigPokeBallTop;
    public RectTransform BigPokeBallBottom;
    public RectTransform BigPokeBallFlash;
    public RectTransform PanelDarken2;
    /// <summary>
    /// Result texts; txtHeroName gets the server's item name in GetItemInfoCallback and both are
    /// shown by ShowHeroItem.
    /// </summary>
    public TextMeshProUGUI txtCongratz;
    public TextMeshProUGUI txtHeroName;
    public RectTransform objSuperRareText;
    public RectTransform objRareText;
    public RectTransform objCommonText;
    /// <summary>
    /// Legacy animations played during the draw; animKnob and animPokeBall are rewound in
    /// HideNewLevelHelper so the next draw starts from their first frame.
    /// </summary>
    public Animation animKnob;
    public Animation animLuckyBall;
    public Animation animDarken;
    /// <summary>
    /// Machine physics: the collider is disabled and the body made kinematic in BtnGachaponClick2
    /// while the animation runs, and both are restored in HideNewLevelHelper.
    /// </summary>
    public Collider2D gachapon;
    public Rigidbody2D gachaponBody;
    /// <summary>
    /// Per-tier effects started during a reveal; HideNewLevel stops and hides all of them together.
    /// </summary>
    public EffectShiny effectShiny;
    public EffectShiny effectRareShiny;
    public EffectShinyBall effectShinyBall;
    /// <summary>
    /// Capsules that HideNewLevelHelper moves back to fixed local positions after each draw.
    /// </summary>
    public RectTransform capsule0;
    public RectTransform capsule1;
    public RectTransform capsule2;
    public RectTransform capsule3;
    public RectTransform capsule4;
    public RectTransform capsule5;
    public RectTransform capsule6;
    public RectTransform capsule7;
    public ParticleSystem[] heroEffects;
    public ParticleSystem effectSuperRareGlow;
    public ParticleSystem effectRareGlow;
    public ParticleSystem effectCommonGlow;
    public ParticleSystem effectSparkle;
    
    /// <summary>
    /// Gate for HideNewLevel: set true only at the end of ShowHeroItem and cleared when a new turn
    /// is bought or the shop reloads, so a tap cannot dismiss a reveal before it is complete.
    /// </summary>
    bool canHideEffect = false;
    /// <summary>
    /// Ball tier to animate, 0 common, 1 rare, 2 super rare; set by the BtnBuyGachapon* methods and
    /// read by BtnAnimKnob and luckyBall2.
    /// </summary>
    public int ballIndex = 0;

    /// <summary>
    /// Indexed directly by ballIndex, so it needs entries 0 to 2.
    /// </summary>
    public Sprite[] luckyBallSprite;
    /// <summary>
    /// Top halves at indices 0 to 2 and bottom halves at 3 to 5; BtnAnimKnob pairs index ballIndex
    /// with ballIndex + 3.
    /// </summary>
    public Sprite[] BigPokeBallSprite;
    public Sprite[] HeroItemsSprite;

    /// <summary>
    /// Set when the super rare item id is 60, making superRareBallAnim fade in itemPopup2 with
    /// itemPopup; reset in HideNewLevelHelper.
    /// </summary>
    bool isIronman = false;
    /// <summary>
    /// Set for item ids 64 and 66; rareBallAnim then grows the rare glow to scale 1 instead of 1.5.
    /// Reset in HideNewLevelHelper.
    /// </summary>
    bool isSpecialItem = false;

    public EffectShiny shinytext;

    /// <summary>
    /// Tier returned by RandomWeighted in BtnBuyGachapon, kept so AddGachaponItemCallback, which
    /// runs after a server round trip, knows which reveal to prepare.
    /// </summary>
    int rarity;

    /// <summary>
    /// Item id pools per tier, 16 common, 14 rare and 8 super rare ids; BtnBuyGachapon picks one
    /// uniformly, and Random.Range with int bounds excludes the maximum, so indices 0 to Length-1
    /// are all reachable.
    /// </summary>
    int[] commonItems = new int[] { 70, 71, 72, 73, 76, 77, 78, 79, 80, 81, 82, 83, 84, 85, 86, 87 };
    int[] rareItems = new int[] { 52, 53, 54, 55, 56, 57, 58, 59, 64, 65, 66, 67, 68, 69 };
    int[] superRareItems = new int[] { 50, 51, 60, 61, 62, 63, 74, 75 };

    /// <summary>
    /// BtnBuyGachaponTurn disables the pressed button; both are made interactable again when a
    /// request fails or HideNewLevelHelper finishes a draw.
    /// </summary>
    public Button GachaponBuyButton;
    public Button GachaponBuyButton2;

    [Header("HeroPage")]
    [Space(10)]
    public RectTransform heroPage;
    /// <summary>
    /// Hidden while the hero collection page is open and shown again by BtnBackGachapon.
    /// </summary>
    public RectTransform topPanel;
    public GameObject HeroPanel;
    /// <summary>
    /// HeroItemClick reads the ScrollRect from this object and disables it while the detail view is
    /// open, so the list cannot scroll under it.
    /// </summary>
    public GameObject HeroPanelBase;
    /// <summary>
    /// Dimming layer shown behind the hero item detail view and hidden by disableHeroPanel.
    /// </summary>
    public RectTransform darkPanel;
    /// <summary>
    /// Detail panel for a collection item, moved to the screen centre on each HeroItemClick.
    /// </summary>
    public RectTransform HeroItems;
    public Text txtHeroItemName;
    public Text txtHeroItemDescription;
    public Text txtHeroItemEffect;
    public Image imgHeroItem;
    public Image imgHeroItemFrame;
    public RectTransform[] HeroGalnotors;
    /// <summary>
    /// Its preferred height is set to the grid height plus 200 once layout has run.
    /// </summary>
    public LayoutElement layoutHeroPageBottom;
    /// <summary>
    /// Whether galnotorCharacter has been spawned; CheckInternetConnection clears it, so the next
    /// hero item click after a reload instantiates a new character.
    /// </summary>
    bool instantiateGalnotor = false;
    RectTransform galnotorHeroHead;
    RectTransform galnotorHeroHand;
    RectTransform galnotorHeroBehind;

    [Space(10)]
    [Header("Character")]
    public GameObject galnotor;
    /// <summary>
    /// Character prefabs indexed by Customer.GalnotorType.
    /// </summary>
    public List<RectTransform> galnotors;
    /// <summary>
    /// Parent under which galnotorCharacter is placed at local origin and unit scale.
    /// </summary>
    public RectTransform galnotorParent;
    RectTransform galnotorCharacter;

    [Space(10)]
    [Header("Others")]
    public Sprite defaultAvatar;
    /// <summary>
    /// Shared message popup for results and errors on this screen; each handler activates it and
    /// passes its own title, text, buttons and actions.
    /// </summary>
    public PopupFeedback popupFeedback;
    /// <summary>
    /// Confirmation popup for the previewed item; BtnBuyClick does not refill it while it is
    /// already active.
    /// </summary>
    public PopupBuyItem popupBuyItem;
    public PopupBuyItemCompleted popupBuyItemCompleted;
    /// <summary>
    /// Source of item prefabs, sprites, frames and back pieces, each looked up by item id.
    /// </summary>
    public ItemPanelManager itemPanelManager;
    /// <summary>
    /// Supplies "HeroItem" cells for the collection grid and takes them back before each refill.
    /// </summary>
    public EasyObjectPool objPool;
    public List<UM_InAppProduct> InAppProducts;

    /// <summary>
    /// Item being previewed or bought; set by ItemClick, HeroItemClick or BtnItemClick and read by
    /// the buy flow and its callbacks.
    /// </summary>
    public ItemModel buyingItem;
    /// <summary>
    /// Package number sent to the server: 1, 2 or 3 for the three jelly products, reset to 0 after
    /// each request.
    /// </summary>
    int buyingJellyPackageId;

    bool canAddGachaponItem;
    /// <summary>
    /// Positioned at the horizontal centre and a tenth of the screen height up at the start of each
    /// draw.
    /// </summary>
    public RectTransform bottomLine;

    void Start()
    {

        // All data loading starts from this check, so nothing is requested until a connection is
        // present.
        CheckInternetConnection();
        
        // Unloads assets nothing references any more and forces a garbage collection once the
        // scene starts.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    void Update()
    {
        
        // Escape, which Unity also reports for the Android back key, goes through the same back
        // logic as the on-screen button.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            BtnBackClick();
        }
    }

    //check internet connection
    public void CheckInternetConnection()
    {
        //if user doesn't have to connect to any network
        if (!PersistentSingleton<GlobalManager>.Instance.CheckInternetConnection())
        {
            //show dialog user doesn't have to connect to any network
            popupFeedback.gameObject.SetActive(true);
            // The popup's single button reruns this check, so the player stays on it until a
            // connection is found.
            popupFeedback.ShowPopup(
                                    PopupFeedback.PopupType._1BTNR,
                                    "Yikes!",
                                    "You are not connected to any network! Galnotor requires a connection to continue.",
                                    "Got it!",
                                    delegate () { CheckInternetConnection(); });
        }
        //if user have to connect to any network
        else
        {
            //set up gacha percent
            RandomSetup();

            //hide dialog no network
            popupFeedback.gameObject.SetActive(false);
            // Per-session flags are reset so a new character is spawned on the next hero item
            // click and no old reveal can be dismissed.
            instantiateGalnotor = false;
            canHideEffect = false;

            //get user data
            PersistentSingleton<JsonManager>.Instance.GetCustomer(GetCustomerDataCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id);
            // Fills the header from the cached Customer at once; GetCustomerDataCallback refreshes
            // it again when the server answers.
            SetValueCallback();
            // Items is created after this request has been sent, so GetAllItemCallback relies on
            // the response arriving after this method returns.
            PersistentSingleton<JsonManager>.Instance.GetAllItem(GetAllItemCallback);
            Items = new List<ItemModel>();
            GachaponItems = new List<ItemModel>();
            GachaponItemsByRarity = new List<ItemModel>();

            // Another screen can set this flag to open the shop straight on the jelly and credit
            // panel; it is cleared after one use.
            if (PersistentSingleton<GlobalManager>.Instance.IsUserWantBuyJellyAndCredits)
            {
                BtnJellyAndCoinClick();
                PersistentSingleton<GlobalManager>.Instance.IsUserWantBuyJellyAndCredits = false;
            }

            PersistentSingleton<SoundController>.Instance.PlayMusic("BGShop");
            // Records the shop-visit achievement; AddAchievementVisitShopCallback does nothing
            // with the result.
            PersistentSingleton<JsonManager>.Instance.AddAchievement(AddAchievementVisitShopCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id,"Ach_VisitShop");
        }
    }

    #region Customer

    /*
     * Callback when user data returned.
     * if download user icon successful, save user data to global manager.
     * else load avatar default(not an avatar)
    */

    public void GetCustomerDataCallback(bool success, JObject customerDataJson)
    {
        // On failure nothing is stored and the header keeps showing the cached values.
        if (success)
        {
            Sprite avatar = defaultAvatar;

            // A missing avatar and the literal text "null" both take the default-avatar path
            // without a download.
            string url = (string)customerDataJson["avatar"];
            if (url == null || url.Equals("null"))
            {
                // Both branches pass the same fields, with credits and jellies read as floats and
                // cast to long; SetData calls SetValueCallback back to refresh the header. Only
                // the avatar sprite differs between the branches.
                PersistentSingleton<GlobalManager>.Instance.Customer.SetData(
                    (string)customerDataJson["full_name"],
                    (string)customerDataJson["nickname"],
                    customerDataJson["level"].AsInt,
                    customerDataJson["experience"].AsFloat,
                    customerDataJson["exp_week"].AsFloat,
                    customerDataJson["current_level"]["experience"].AsFloat,
                    customerDataJson["next_level"]["experience"].AsFloat,
                    customerDataJson["hp"].AsInt,
                    customerDataJson["max_hp"].AsInt,
                    (long)customerDataJson["credits"].AsFloat,
                    (long)customerDataJson["jellies"].AsFloat,
                    new JArray(),
                    customerDataJson["album"].AsArray,
                    defaultAvatar,
                    customerDataJson["list_friends"].AsArray,
                    customerDataJson["rank"].AsInt,
                    customerDataJson["items"].AsArray,
                    customerDataJson["item_capacity"].AsInt,
                    customerDataJson["galnotor_type"].AsInt,
                    customerDataJson["job"].AsObject,
                    SetValueCallback,
                    customerDataJson["is_guest"].AsInt
                    );
            }
            else
            {
                // The avatar download is asynchronous and SetData runs inside its callback, so
                // customer data is stored only after the image request ends; with no response the
                // default avatar is used.
                new HTTPRequest(new Uri(url), (requestDownload, responseDownload) =>
                {
                    if (responseDownload != null)
                    {
                        // Crops a square with the shorter side from the texture's bottom-left
                        // corner and pivots it at the centre, e.g. 640×480 gives a 480×480 sprite
                        // covering x 0 to 480.
                        int width = requestDownload.Response.DataAsTexture2D.width;
                        int height = requestDownload.Response.DataAsTexture2D.height;
                        int cropSize;
                        if (width > height)
                        {
                            cropSize = height;
                        }
                        else
                        {
                            cropSize = width;
                        }
                        avatar = Sprite.Create(requestDownload.Response.DataAsTexture2D, new Rect(0, 0, cropSize, cropSize), new Vector2(0.5f, 0.5f));
                    }
                    PersistentSingleton<GlobalManager>.Instance.Customer.SetData(
                        (string)customerDataJson["full_name"],
                        (string)customerDataJson["nickname"],
                        customerDataJson["level"].AsInt,
                        customerDataJson["experience"].AsFloat,
                        customerDataJson["exp_week"].AsFloat,
                        customerDataJson["current_level"]["experience"].AsFloat,
                        customerDataJson["next_level"]["experience"].AsFloat,
                        customerDataJson["hp"].AsInt,
                        customerDataJson["max_hp"].AsInt,
                        (long)customerDataJson["credits"].AsFloat,
                        (long)customerDataJson["jellies"].AsFloat,
                        new JArray(),
                        customerDataJson["album"].AsArray,
                        avatar,
                        customerDataJson["list_friends"].AsArray,
                        customerDataJson["rank"].AsInt,
                        customerDataJson["items"].AsArray,
                        customerDataJson["item_capacity"].AsInt,
                        customerDataJson["galnotor_type"].AsInt,
                        customerDataJson["job"].AsObject,
                        SetValueCallback,
                        customerDataJson["is_guest"].AsInt);
                }).Send();
            }
        }
    }

    /*
     * Callback after setDataCustomer in GlobalManager.
    */
    public void SetValueCallback()
    {
        // Reads GlobalManager's Customer, so it shows whatever SetData last stored.
        UpdateCredits(PersistentSingleton<GlobalManager>.Instance.Customer);
        UpdateExpBar(PersistentSingleton<GlobalManager>.Instance.Customer);
        UpdateHpBar(PersistentSingleton<GlobalManager>.Instance.Customer);
        UpdateJelly(PersistentSingleton<GlobalManager>.Instance.Customer);
    }

    #endregion

    #region AllItem

    /*
    * Callback when all shop items returned.
    * Display all item to panel shop item.
   */

    public void GetAllItemCallback(bool success, JObject json)
    {
        // The catalogue response root is read as a bare array of item objects.
        JArray itemsJArray = json.AsArray;
        for (int i = 0; i < itemsJArray.Count; i++)
        {
            int item_id = itemsJArray[i]["item_id"].AsInt;
            int merchant = itemsJArray[i]["merchant_item"].AsInt;

            // Keeps ids 2 to 31 that are not merchant items; ids 0 and 1 and anything from 32 up
            // are left out. For example id 5 with merchant_item 0 is listed, id 40 is not.
            if (item_id != 0 && item_id != 1 && merchant != 1 && item_id <32)
            { 
                ItemModel item = new ItemModel();
                // Because merchant items were filtered out above, merchant == 1 is false for every
                // item stored here.
                item.SetData(
                    itemsJArray[i]["item_id"].AsInt,
                    itemsJArray[i]["item_name"],
                    itemsJArray[i]["effect_des"],
                    itemsJArray[i]["item_type"].AsInt,
                    itemsJArray[i]["item_des"],
                    itemsJArray[i]["gs_price"].AsDouble,
                    itemsJArray[i]["gs_price_unit"].AsInt,
                    0,
                    itemsJArray[i]["level_require"].AsInt,
                    merchant == 1,
                    itemsJArray[i]["category_str"],
                    itemsJArray[i]["rarity_str"],
                    itemsJArray[i]["category"].AsInt,
                    itemsJArray[i]["rarity"].AsInt,
                    1,
                    itemsJArray[i]["ci_id"].AsInt);
                Items.Add(item);
            }
        }

        // The list view builds its cells from totalCount, so it has to be set before RefillCells.
        panelShopItem.totalCount = Items.Count;
        panelShopItem.RefillCells();
    }

    #endregion

    #region Gachapon

    /// <summary>
    /// Rebuilds the collection page from the server list: marks each item owned when the customer's
    /// inventory holds the same id, orders items by rarity 2, 1, 0, and replaces every pooled cell
    /// in the grid.
    /// </summary>
    public void GetAllGachaponItemCallback(bool success, JObject json)
    {
        GachaponItemsByRarity.Clear();
        GachaponItems.Clear();
        // Items sit under a "data" key here, unlike the catalogue response, which is a bare array.
        JArray itemsJson = json["data"].AsArray;

        for (int i = 0; i < itemsJson.Count; i++)
        {
            bool bought = false;
            int item_id = itemsJson[i]["item_id"].AsInt;
            int merchant = itemsJson[i]["merchant_item"].AsInt;
            // Linear scan of the inventory for each item; the first id match marks it owned, and
            // duplicate inventory entries change nothing.
            for (int n = 0; n < PersistentSingleton<GlobalManager>.Instance.Customer.Items.Count; n++)
            {
                if (PersistentSingleton<GlobalManager>.Instance.Customer.Items[n].Id == item_id)
                {
                    ItemModel item = new ItemModel();
                    // Owned and unowned entries differ only in the fifteenth argument, 1 here and
                    // 0 below; both pass 0 as the currency unit.
                    item.SetData(
                        itemsJson[i]["item_id"].AsInt,
                        itemsJson[i]["item_name"],
                        itemsJson[i]["effect_des"],
                        itemsJson[i]["item_type"].AsInt,
                        itemsJson[i]["item_des"],
                        itemsJson[i]["gs_price"].AsDouble,
                        0,
                        0,
                        itemsJson[i]["level_require"].AsInt,
                        merchant == 1,
                        itemsJson[i]["category_str"],
                        itemsJson[i]["rarity_str"],
                        itemsJson[i]["category"].AsInt,
                        itemsJson[i]["rarity"].AsInt,
                        1,
                        itemsJson[i]["ci_id"].AsInt);
                    GachaponItems.Add(item);
                    bought = true;
                    break;
                }
            }
            if (!bought)
            {
                ItemModel item = new ItemModel();
                item.SetData(
                    itemsJson[i]["item_id"].AsInt,
                    itemsJson[i]["item_name"],
                    itemsJson[i]["effect_des"],
                    itemsJson[i]["item_type"].AsInt,
                    itemsJson[i]["item_des"],
                    itemsJson[i]["gs_price"].AsDouble,
                    0,
                    0,
                    itemsJson[i]["level_require"].AsInt,
                    merchant == 1,
                    itemsJson[i]["category_str"],
                    itemsJson[i]["rarity_str"],
                    itemsJson[i]["category"].AsInt,
                    itemsJson[i]["rarity"].AsInt,
                    0,
                    itemsJson[i]["ci_id"].AsInt);
                GachaponItems.Add(item);
            }
        }
        // Three passes produce the order super rare, rare, common; an item with a RarityNum other
        // than 0, 1 or 2 does not appear on the page.
        for (int i = 0; i < GachaponItems.Count; i++)
        {
            if (GachaponItems[i].RarityNum == 2)
            {
                GachaponItemsByRarity.Add(GachaponItems[i]);
            }
        }
        for (int i = 0; i < GachaponItems.Count; i++)
        {
            if (GachaponItems[i].RarityNum == 1)
            {
                GachaponItemsByRarity.Add(GachaponItems[i]);
            }
        }
        for (int i = 0; i < GachaponItems.Count; i++)
        {
            if (GachaponItems[i].RarityNum == 0)
            {
                GachaponItemsByRarity.Add(GachaponItems[i]);
            }
        }
        // Existing cells, active or inactive, go back to the pool before refilling, so repeated
        // calls do not stack duplicates.
        foreach (ObjShopItem shown in gridGachaponItems.GetComponentsInChildren<ObjShopItem>(true))
            objPool.ReturnObjectToPool(shown.gameObject);
        for (int i = 0; i < GachaponItemsByRarity.Count; i++)
        {
            // Pooled cells may keep an old parent and transform, so parent, position and scale are
            // reset before SetValue fills them.
            RectTransform heroItem = objPool.GetObjectFromPool("HeroItem").GetComponent<RectTransform>();
            heroItem.transform.SetParent(gridGachaponItems.transform, false);
            heroItem.gameObject.SetActive(true);
            heroItem.transform.localPosition = new Vector3(0, 0, 0);
            heroItem.transform.localScale = Vector3.one;
            heroItem.GetComponent<ObjShopItem>().SetValue(GachaponItemsByRarity[i]);
        }
        // The grid's preferred height is only known after layout runs later in the frame, so it is
        // read in a coroutine.
        StartCoroutine(SetCollectionPageHeight());
    }

    /// <summary>
    /// Example: a grid wanting 1800 units gives the bottom element a preferred height of 2000,
    /// leaving 200 units below the last row.
    /// </summary>
    IEnumerator SetCollectionPageHeight()
    {
        yield return new WaitForEndOfFrame();
        layoutHeroPageBottom.preferredHeight = gridGachaponItems.preferredHeight + 200;
    }

    void OnDownloadAvatarCompleted(HTTPRequest request, HTTPResponse response)
    {
        
    }

    //callback when add visit shop achievement
    public void AddAchievementVisitShopCallback(bool success, JObject json)
    {
    }

    
    #endregion

    #region Customer else

    /*
    * Update HP in Shop
    */
    void UpdateHpBar(CustomerModel customer)
    {
        txtHp.text = customer.Hp.ToString();       
    }

    /*
     * Update exp bar
     */
    public void UpdateExpBar(CustomerModel customer)
    {
        // Fraction of the current level done: (Exp − CurrentLevelExp) / (NextLevelExp −
        // CurrentLevelExp). With thresholds 100 and 300 and Exp 250 this gives 150 / 200 = 0.75.
        // Values come from GlobalManager's Customer rather than the argument.
        float percentage = ((PersistentSingleton<GlobalManager>.Instance.Customer.Exp - PersistentSingleton<GlobalManager>.Instance.Customer.CurrentLevelExp)/
                     (PersistentSingleton<GlobalManager>.Instance.Customer.NextLevelExp - PersistentSingleton<GlobalManager>.Instance.Customer.CurrentLevelExp));
        imgNextLevel.fillAmount = percentage;
        txtLevel.text = PersistentSingleton<GlobalManager>.Instance.Customer.Level.ToString();
        // Shows the total experience, not the amount left to the next level.
        txtNextLevel.text = PersistentSingleton<GlobalManager>.Instance.Customer.Exp.ToString();
        // Three job bands: JobId up to 3, 4 to 6, and above 6.
        if (PersistentSingleton<GlobalManager>.Instance.Customer.JobId <= 3)
        {
            imgJobLevel.sprite = sprJobLevels[0];
        }
        else if (PersistentSingleton<GlobalManager>.Instance.Customer.JobId <= 6)
        {
            imgJobLevel.sprite = sprJobLevels[1];
        }
        else
        {
            imgJobLevel.sprite = sprJobLevels[2];
        }    
    }

    /*
     * Update Credit in Shop
     */
    void UpdateCredits(CustomerModel model)
    {
        txtCredit.text = model.Credits.ToString();
    }

    /*
     * Update Jelly in Shop
     */
    void UpdateJelly(CustomerModel model)
    {
        
        txtJelly.text = model.Jelly.ToString();
    }
    #endregion

    #region Customer Items

    /*
     * callback when click on customer shop item
     */
    public void ItemClick(ObjShopItem item)
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        // Items whose required level is above the customer's level get no preview and no buy
        // button; an equal level is enough.
        if (PersistentSingleton<GlobalManager>.Instance.Customer.Level >= item.ItemModel.LevelRequire)
        {            
            this.buyingItem = item.ItemModel;            
            FillBuyingItemInfo();
            // btnBuy is resolved in BtnItemClick, so this depends on the item panel having been
            // opened first.
            btnBuy.gameObject.SetActive(true);
        }
        
    }

    /// <summary>
    /// Opens the detail view for a collection cell: dims the page, shows the item on the character,
    /// centres the panel and locks the scroll view until disableHeroPanel.
    /// </summary>
    public void HeroItemClick (ObjShopItem item)
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        darkPanel.gameObject.SetActive(true);
        this.buyingItem = item.ItemModel;
        FillHeroItemInfo();
        // Converts the screen centre at the near clip plane into world space to position the
        // panel.
        HeroItems.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width/2,Screen.height/2,Camera.main.nearClipPlane));
        heroPanelBase = HeroPanelBase.GetComponent<ScrollRect>();
        heroPanelBase.enabled = false;
    }

    /// <summary>
    /// Undoes HeroItemClick; galnotorCharacter and heroPanelBase are set there, so this must follow
    /// at least one hero item click.
    /// </summary>
    public void disableHeroPanel ()
    {
        darkPanel.gameObject.SetActive(false);
        galnotorCharacter.gameObject.SetActive(false);
        heroPanelBase.enabled = true;
    }

    /// <summary>
    /// Spawns the character once and reuses it, re-parenting and resetting its transform each time,
    /// then equips by item type: 0 on Top, 1 on RightHand. For other types EquipItem is not called,
    /// so whatever was equipped before stays.
    /// </summary>
    public void FillHeroItemInfo()
    {
        if (instantiateGalnotor == false)
        {
            galnotorCharacter = Instantiate(galnotors[PersistentSingleton<GlobalManager>.Instance.Customer.GalnotorType], Vector3.zero, Quaternion.identity);
            instantiateGalnotor = true;
        }
        galnotorCharacter.transform.SetParent(galnotorParent, false);
        galnotorCharacter.gameObject.SetActive(true);
        galnotorCharacter.localPosition = new Vector3(0, 0, 0);
        galnotorCharacter.transform.localScale = Vector3.one;

        if (buyingItem.Type == 0)
        {
            EquipItem(buyingItem.Id, "Top");
        }
        else if (buyingItem.Type == 1)
        {
            EquipItem(buyingItem.Id, "RightHand");
        }
        
    }

    /// <summary>
    /// Clears the character's Top, RightHand and Behind slots, puts the prefab for id into the
    /// named slot at origin and unit scale, and adds a back piece when GetBackItemId gives 0 or
    /// more.
    /// </summary>
    public void EquipItem(int id, string type)
    {
        // The character is found by tag, so an active object tagged GalnotorAnimation with Top,
        // RightHand and Behind children must exist.
        galnotor = GameObject.FindGameObjectWithTag("GalnotorAnimation");
        DestroyPreviousItems();
        GameObject item = Instantiate(itemPanelManager.Items[id]);
        GameObject parentItem = galnotor.transform.FindChild(type).gameObject;
        item.transform.SetParent(parentItem.transform);
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = new Vector3(0, 0, 0);
        item.transform.localRotation = new Quaternion(0,0,0,0);

        item.gameObject.SetActive(true);

        GameObject parentBehind = galnotor.transform.FindChild("Behind").gameObject;
        int backId = itemPanelManager.GetBackItemId(id);
        // A negative back id means the item has no back piece and the Behind slot is left as
        // cleared above.
        if (backId >= 0)
        {
            if (parentBehind.transform.childCount > 0)
            {
                Destroy(parentBehind.transform.GetChild(0).gameObject);
            }
            GameObject backItem = Instantiate(itemPanelManager.ItemBacks[backId], Vector3.zero, Quaternion.identity);
            backItem.transform.SetParent(parentBehind.transform, false);
            backItem.gameObject.SetActive(true);
            backItem.transform.localPosition = new Vector3(0, 0, 0);
            backItem.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so childCount does not shrink inside these
    /// loops and each index reaches a different child.
    /// </summary>
    public void DestroyPreviousItems()
    {
        GameObject top = galnotor.transform.FindChild("Top").gameObject;        
        for (int i = 0; i < top.transform.childCount; i++)
        {
            Destroy(top.transform.GetChild(i).gameObject);
        }

        GameObject righthand = galnotor.transform.FindChild("RightHand").gameObject;        
        for (int i = 0; i < righthand.transform.childCount; i++)
        {
            Destroy(righthand.transform.GetChild(i).gameObject);
        }

        GameObject behind = galnotor.transform.FindChild("Behind").gameObject;
        for (int i = 0; i < behind.transform.childCount; i++)
        {
            Destroy(behind.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Shows buyingItem rather than the clicked cell, so a preview must have been selected first; a
    /// second tap while the popup is open changes nothing.
    /// </summary>
    public void BtnBuyClick(ObjShopItem item)
    {
        if (popupBuyItem.gameObject.activeInHierarchy)
        {
            return;
        }
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        popupBuyItem.gameObject.SetActive(true);
        popupBuyItem.SetValue(buyingItem.Name, itemPanelManager.GetSpriteItem(buyingItem.Id), buyingItem.TypeCurrency, buyingItem.Price);
    }

    /// <summary>
    /// Rebuilds the shop preview: empties head, hand and behind slots, fills the texts, picks a
    /// frame, then spawns the item prefab and any back piece. Needs the slot transforms that
    /// BtnItemClick looks up.
    /// </summary>
    public void FillBuyingItemInfo()
    {
        if (galnotorHead.childCount > 0)
        {
            for (int i = 0; i < galnotorHead.childCount; i++)
            {
                Destroy(galnotorHead.GetChild(i).gameObject);
            }
        }

        if (galnotorHand.childCount > 0)
        {
            for (int i = 0; i < galnotorHand.childCount; i++)
            {
                Destroy(galnotorHand.GetChild(i).gameObject);
            }
        }

        if (galnotorBehind.childCount > 0)
        {
            for (int i = 0; i < galnotorBehind.childCount; i++)
            {
                Destroy(galnotorBehind.GetChild(i).gameObject);
            }
        }

        txtBuyingItemName.text = buyingItem.Name;
        txtBuyingItemDescription.text = buyingItem.Description;
        txtBuyingItemEffect.text = "Level Required: " + buyingItem.LevelRequire;
        imgBuyingItem.sprite = itemPanelManager.GetSpriteItem(buyingItem.Id);


        // Frame choice: category 0 plain, 1 merchant, 2 by rarity (0 plain, 1 rare, 2 super). Any
        // other category or rarity keeps the previous frame sprite.
        if (buyingItem.CategoryNum == 0)
        {
            imgBuyingItemFrame.sprite = itemPanelManager.GetItemFrames(0, false);
        }
        else if (buyingItem.CategoryNum == 1)
        {
            imgBuyingItemFrame.sprite = itemPanelManager.GetMerchItemFrames(0, true);
        }
        else if (buyingItem.CategoryNum == 2)
        {
            if (buyingItem.RarityNum == 0)
            {
                imgBuyingItemFrame.sprite = itemPanelManager.GetItemFrames(0, false);
            }
            else if (buyingItem.RarityNum == 1)
            {
                imgBuyingItemFrame.sprite = itemPanelManager.GetRareItemFrames(0, false);
            }
            else if (buyingItem.RarityNum == 2)
            {
                imgBuyingItemFrame.sprite = itemPanelManager.GetSuperItemFrames(0, false);
            }
        }


        // For a type other than 0 or 1 the item is left unparented at the world origin.
        GameObject item = Instantiate(itemPanelManager.Items[buyingItem.Id], new Vector3(0, 0, 0), Quaternion.identity);
        item.gameObject.SetActive(true);

        if (buyingItem.Type == 0)
        {
            item.transform.SetParent(galnotorHead, false);
        }
        else if (buyingItem.Type == 1)
        {
            item.transform.SetParent(galnotorHand, false);
        }

        int backId = itemPanelManager.GetBackItemId(buyingItem.Id);
        if (backId >= 0)
        {
            GameObject backItem = Instantiate(itemPanelManager.ItemBacks[backId], new Vector3(0, 0, 0), Quaternion.identity);
            backItem.transform.SetParent(galnotorBehind, false);
            backItem.transform.localPosition = new Vector3(0, 0, 0);
            backItem.transform.localScale = Vector3.one;
            
        }

        // Reset after parenting so the item sits at its slot's origin at unit scale.
        item.transform.localPosition = new Vector3(0, 0, 0);
        item.transform.localScale = Vector3.one;
    }

    //Buy button on buy item popup click
    public void BtnYesClick()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        // Sends the purchase of buyingItem with zeros in the other arguments; the answer comes to
        // BuyItemCallback.
        PersistentSingleton<JsonManager>.Instance.HandleItem(BuyItemCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id, 0, buyingItem.Id, 0);

    }

    public void BuyItemCallback(bool success, JObject json)
    {
        if (success)
        {
            // Refreshing the customer updates balances and the header after a successful purchase.
            PersistentSingleton<JsonManager>.Instance.GetCustomer(GetCustomerDataCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id);
            popupBuyItem.gameObject.SetActive(false);
            popupBuyItemCompleted.gameObject.SetActive(true);
            popupBuyItemCompleted.SetValue(itemPanelManager.GetSpriteItem(buyingItem.Id));
            // The completed popup closes itself after 2 seconds.
            StartCoroutine(HidePopupBuyCompleted());
        }
        else
        {
            string message = string.Empty;
            string title = string.Empty;
            // Codes 4, 41 and 5 get fixed texts; any other code shows the server's error_des. The
            // buy popup stays open behind the message.
            switch (json["error_code"].AsInt)
            {
                case 4:
                    message = "You do not have enough credits!";
                    title = "Uh oh...";
                    break;
                case 41:
                    message = "You do not have enough jellies!";
                    title = "Uh oh...";
                    break;
                case 5:
                    message = "Your backpack has run out of space! Delete an item or increase its space to be able to buy more avatars.";
                    title = "Out of Space!";
                    break;
                default:
                    title = "Uh oh...";
                    message = (string)json["error_des"];
                    break;
            }
            popupFeedback.gameObject.SetActive(true);
            popupFeedback.ShowPopup(
                        PopupFeedback.PopupType._2BTNR,
                        title,
                        message,
                        "OK",
                        DeactiveFeedbackPopup
                    );
        }
    }

    public void BtnNoClick()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        popupBuyItem.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each successful purchase starts its own timer; with two quick purchases the first timer to
    /// finish hides the popup.
    /// </summary>
    public IEnumerator HidePopupBuyCompleted()
    {
        yield return new WaitForSeconds(2);
        popupBuyItemCompleted.gameObject.SetActive(false);
    }

    public void DeactiveFeedbackPopup()
    {
        popupFeedback.gameObject.SetActive(false);
    }

    #endregion

    #region Gachapon
    /// <summary>
    /// Leaves the hero collection page and shows again everything BtnHeroCollection hid.
    /// </summary>
    public void BtnBackGachapon()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        objGachapon.gameObject.SetActive(true);
        objGachaponFront.gameObject.SetActive(true);
        topPanel.gameObject.SetActive(true);
        heroPage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Two levels of back: from a sub-panel it returns to objBuy; from objBuy it loads the scene
    /// stored in PreviousPage. With an empty PreviousPage, back on the main menu only plays the
    /// click sound.
    /// </summary>
    public void BtnBackClick()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        if (objBuy.gameObject.activeInHierarchy)
        {            
            if (!PersistentSingleton<GlobalManager>.Instance.PreviousPage.Equals(string.Empty))
            {
                PersistentSingleton<GlobalManager>.Instance.LoadLevel(PersistentSingleton<GlobalManager>.Instance.PreviousPage);
                PersistentSingleton<JsonManager>.Instance.GetCustomer(GetCustomerDataCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id);
            }
            

        }
        else
        {
            objBuy.gameObject.SetActive(true);
            objItems.gameObject.SetActive(false);
            objJellyAndCredits.gameObject.SetActive(false);
            objGachapon.gameObject.SetActive(false);
            objGachaponFront.gameObject.SetActive(false);
        }
        
    }

    /// <summary>
    /// Opens the item list. The preview character and its BtnBuy, Hand, Head and Behind children
    /// are looked up once, while galnotorHead is still null. It then previews Items[0], so the
    /// catalogue must hold at least one item by now.
    /// </summary>
    public void BtnItemClick()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        objBuy.gameObject.SetActive(false);
        objItems.gameObject.SetActive(true);

        if (galnotorHead == null)
        {
            for (int i = 0; i < buyingGalnotors.Length; i++)
            {
                buyingGalnotors[i].gameObject.SetActive(false);
            }
            buyingGalnotors[PersistentSingleton<GlobalManager>.Instance.Customer.GalnotorType].gameObject.SetActive(true);
            btnBuy = buyingGalnotors[PersistentSingleton<GlobalManager>.Instance.Customer.GalnotorType].FindChild("BtnBuy").GetComponent<RectTransform>();
            galnotorHand = buyingGalnotors[PersistentSingleton<GlobalManager>.Instance.Customer.GalnotorType].FindChild("Hand").GetComponent<RectTransform>();
            galnotorHead = buyingGalnotors[PersistentSingleton<GlobalManager>.Instance.Customer.GalnotorType].FindChild("Head").GetComponent<RectTransform>();
            galnotorBehind = buyingGalnotors[PersistentSingleton<GlobalManager>.Instance.Customer.GalnotorType].FindChild("Behind").GetComponent<RectTransform>();
        }
        buyingItem = Items[0];
        FillBuyingItemInfo();
    }

    /// <summary>
    /// Starts the draw animation with ballIndex 0; the rare and super rare variants differ only in
    /// that value. Timeline: a 0.5 s fade of the backdrop to 0.8, the fall sound, 2 s more, then
    /// BtnGachaponClick2.
    /// </summary>
    public void BtnBuyGachaponCommon()
    {
        ballIndex = 0;
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        bottomLine.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 10, Camera.main.nearClipPlane));
        bottomLine.gameObject.SetActive(true);
        objGachaponBackLayer.gameObject.SetActive(true);
        objGachaponFrontLayer.gameObject.SetActive(false);
        objGachaponBackEffects.gameObject.SetActive(false);
        panelDarken.gameObject.SetActive(true);
        gachaponMoving.gameObject.SetActive(true);

        Sequence seq = DOTween.Sequence();
        seq.Append(panelDarken.GetComponent<Image>().DOFade(0.8f, 0.5f));
        seq.AppendCallback(() => PersistentSingleton<SoundController>.Instance.PlaySound("GachaponFall"));
        // Fading to the alpha it already has makes this step a 2-second pause.
        seq.Append(panelDarken.GetComponent<Image>().DOFade(0.8f, 2));
        seq.AppendCallback(delegate () { BtnGachaponClick2();
        });
    }

    /// <summary>
    /// Same sequence as the common variant with ballIndex 1.
    /// </summary>
    public void BtnBuyGachaponRare()
    {
        ballIndex = 1;
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        bottomLine.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 10, Camera.main.nearClipPlane));
        bottomLine.gameObject.SetActive(true);
        objGachaponBackLayer.gameObject.SetActive(true);
        objGachaponFrontLayer.gameObject.SetActive(false);
        objGachaponBackEffects.gameObject.SetActive(false);
        panelDarken.gameObject.SetActive(true);
        gachaponMoving.gameObject.SetActive(true);

        Sequence seq = DOTween.Sequence();
        seq.Append(panelDarken.GetComponent<Image>().DOFade(0.8f, 0.5f));
        seq.AppendCallback(() => PersistentSingleton<SoundController>.Instance.PlaySound("GachaponFall"));
        seq.Append(panelDarken.GetComponent<Image>().DOFade(0.8f, 2));
        seq.AppendCallback(delegate () { BtnGachaponClick2();
        });
    }

    /// <summary>
    /// Same sequence as the common variant with ballIndex 2.
    /// </summary>
    public void BtnBuyGachaponSuperRare()
    {
        ballIndex = 2;
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        bottomLine.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 10, Camera.main.nearClipPlane));
        bottomLine.gameObject.SetActive(true);
        objGachaponBackLayer.gameObject.SetActive(true);
        objGachaponFrontLayer.gameObject.SetActive(false);
        objGachaponBackEffects.gameObject.SetActive(false);
        panelDarken.gameObject.SetActive(true);
        gachaponMoving.gameObject.SetActive(true);

        Sequence seq = DOTween.Sequence();
        seq.Append(panelDarken.GetComponent<Image>().DOFade(0.8f, 0.5f));
        seq.AppendCallback(() => PersistentSingleton<SoundController>.Instance.PlaySound("GachaponFall"));
        seq.Append(panelDarken.GetComponent<Image>().DOFade(0.8f, 2));
        seq.AppendCallback(delegate () { BtnGachaponClick2();
        });
    }

    /// <summary>
    /// Item id that testGachaponFunc shows in place of a server draw.
    /// </summary>
    public int testGachapon;

    /// <summary>
    /// Plays the rare-ball path for testGachapon with no server request and no name lookup,
    /// applying the same id 60 and id 64/66 settings as AddGachaponItemCallback and muting music
    /// through SoundController.
    /// </summary>
    public void testGachaponFunc()
    {
        
        StartCoroutine(PersistentSingleton<SoundController>.Instance.MuteMusic(10));
        int item = testGachapon;
        itemPopup.GetComponent<Image>().sprite = itemPanelManager.GetSpriteItem(item);
        if(item == 60)
        {
            isIronman = true;
            itemPopup2.GetComponent<Image>().sprite = itemPanelManager.GetSpriteItem(90);
        }
        itemRareGlow.GetComponent<Image>().sprite = itemPanelManager.GetSpriteItem(item);
        itemRareGlow.GetComponent<Image>().SetNativeSize();
        itemPopup.GetComponent<Image>().SetNativeSize();
        if (item == 64 || item == 66)
        {
            isSpecialItem = true;
            itemPopup.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
            itemRareGlow.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
        }
        else
        {
            itemPopup.GetComponent<RectTransform>().localScale = new Vector3(1.5f, 1.5f, 1f);
            itemRareGlow.GetComponent<RectTransform>().localScale = new Vector3(1.5f, 1.5f, 1f);
        }
        itemPopup2.GetComponent<Image>().SetNativeSize();
        itemPopup2.GetComponent<RectTransform>().localScale = new Vector3(1.5f, 1.5f, 1f);

        BtnBuyGachaponRare();
    }

    /// <summary>
    /// The reveal starts only from AddGachaponItemCallback, so nothing animates until the server
    /// has answered.
    /// </summary>
    public void CheckCustomerBuyGachapon(int itemId)
    {
        PersistentSingleton<JsonManager>.Instance.AddGachaponItem(AddGachaponItemCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id, itemId); 
    }

    /// <summary>
    /// Prepares the reveal for the tier in rarity using the item id the server returns, which may
    /// differ from the requested one. Sprites go to itemPopup and the tier's glow; the name comes
    /// separately through GetItemInfoCallback.
    /// </summary>
    public void AddGachaponItemCallback(bool success, JObject json)
    {
        if (success)
        {
            if (rarity == 0)
            {
                int item = json["item_id"].AsInt;
                itemPopup.GetComponent<Image>().sprite = itemPanelManager.GetSpriteItem(item);
                itemCommonGlow.GetComponent<Image>().sprite = itemPanelManager.GetSpriteItem(item);
                if (item == 64 || item == 66)
                {
                    isSpecialItem = true;
                    itemPopup.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                }
                else
                {
                    itemPopup.GetComponent<RectTransform>().localScale = new Vector3(1.5f, 1.5f, 1f);
                }
                itemPopup.GetComponent<RectTransform>().localScale = new Vector3(1.5f, 1.5f, 1f);
                PersistentSingleton<JsonManager>.Instance.GetItemById(GetItemInfoCallback, item);
                BtnBuyGachaponCommon();
            }
            else if (rarity == 1)
            {
                int item = json["item_id"].AsInt;
                itemPopup.GetComponent<Image>().sprite = itemPanelManager.GetSpriteItem(item);
                itemRareGlow.GetComponent<Image>().sprite = itemPanelManager.GetSpriteItem(item);
                // Ids 64 and 66 show at scale 1 and set isSpecialItem so rareBallAnim grows the
                // glow to 1; other rare ids use 1.5.
                if (item == 64 || item == 66)
                {
                    isSpecialItem = true;
                    itemPopup.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                    itemRareGlow.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                }
                else
                {
                    itemRareGlow.GetComponent<RectTransform>().localScale = new Vector3(1.5f, 1.5f, 1f);
                    itemPopup.GetComponent<RectTransform>().localScale = new Vector3(1.5f, 1.5f, 1f);
                }                
                PersistentSingleton<JsonManager>.Instance.GetItemById(GetItemInfoCallback, item);
                BtnBuyGachaponRare();
            }
            else
            {
                int item = json["item_id"].AsInt;
                itemPopup.GetComponent<Image>().sprite = itemPanelManager.GetSpriteItem(item);
                // Id 60 also loads sprite 90 into itemPopup2 and sets isIronman, so
                // superRareBallAnim fades both layers in together.
                if (item == 60)
                {
                    isIronman = true;
                    itemPopup2.GetComponent<Image>().sprite = itemPanelManager.GetSpriteItem(90);
                }
                itemGlow.GetComponent<Image>().sprite = itemPanelManager.GetSpriteItem(item);
                itemGlow.GetComponent<RectTransform>().localScale = new Vector3(1.5f, 1.5f, 1f);
                itemPopup.GetComponent<RectTransform>().localScale = new Vector3(1.5f, 1.5f, 1f);
                itemPopup2.GetComponent<RectTransform>().localScale = new Vector3(1.5f, 1.5f, 1f);

                PersistentSingleton<JsonManager>.Instance.GetItemById(GetItemInfoCallback, item);
                BtnBuyGachaponSuperRare();
            }
            // Run for every tier: the header gets new balances and the collection page its new
            // owned flags.
            PersistentSingleton<JsonManager>.Instance.GetCustomer(GetCustomerDataCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id);
            PersistentSingleton<JsonManager>.Instance.GetGachaponItems(GetAllGachaponItemCallback);
        }
        else
        {
            // Error 6 shows the backpack message; other errors close without a message. Either way
            // both buy buttons become usable again.
            canAddGachaponItem = false;
            if (json["error_code"].AsInt == 6)
            {
                popupFeedback.gameObject.SetActive(true);
                popupFeedback.ShowPopup(
                                            PopupFeedback.PopupType._1BTN,
                                            "Out of Space!",
                                            "Your backpack has run out of space! Delete an item or increase its space to be able to buy more avatars.",
                                            "OK",
                                            DeactiveFeedbackPopup);
            }
            GachaponBuyButton.interactable = true;
            GachaponBuyButton2.interactable = true;
        }
    }

    /// <summary>
    /// Checking and then disabling the button means a second tap cannot send another turn request
    /// while one is pending; clearing canHideEffect stops HideNewLevel during the new draw.
    /// </summary>
    public void BtnBuyGachaponTurn(Button btnGachapon)
    {
        if (btnGachapon.interactable)
        {
            canHideEffect = false;
            btnGachapon.interactable = false;
            PersistentSingleton<JsonManager>.Instance.BuyGachaponTurn(BuyGachaponTurnCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id);
        }
    }

    /// <summary>
    /// On success the buttons stay disabled until HideNewLevelHelper. On failure code 4 reports too
    /// few jellies, 3 a full backpack, other codes show nothing, and both buttons are unlocked.
    /// </summary>
    public void BuyGachaponTurnCallback(bool success, JObject json)
    {
        if (success)
        {
            BtnBuyGachapon();
        }
        else
        {
            if (json["error_code"].AsInt == 4)
            {
                popupFeedback.gameObject.SetActive(true);
                popupFeedback.ShowPopup(
                                    PopupFeedback.PopupType._1BTN,
                                    "Uh oh...",
                                    "You do not have enough jellies!",
                                    "OK",
                                    DeactiveFeedbackPopup);
            }
            else if(json["error_code"].AsInt == 3)
            {
                popupFeedback.gameObject.SetActive(true);
                popupFeedback.ShowPopup(
                                    PopupFeedback.PopupType._1BTN,
                                    "Out of Space!",
                                    "Your backpack has run out of space! Delete an item or increase its space to be able to buy more avatars.",
                                    "OK",
                                    DeactiveFeedbackPopup);
            }
            GachaponBuyButton.interactable = true;
            GachaponBuyButton2.interactable = true;
        }
    }

    /// <summary>
    /// Picks the tier with RandomWeighted, then a uniform id from that tier's pool. Any tier other
    /// than 0 or 1 uses the super rare pool. Example: tier 1 picks one of the 14 rare ids, each
    /// with chance 1/14.
    /// </summary>
    public void BtnBuyGachapon()
    {
        rarity = RandomWeighted();

        //Common
        if (rarity == 0)
        {
            CheckCustomerBuyGachapon(commonItems[UnityEngine.Random.Range(0, commonItems.Length)]);
        }
        //Rare
        else if (rarity == 1)
        {
            CheckCustomerBuyGachapon(rareItems[UnityEngine.Random.Range(0, rareItems.Length)]);
        }
        //Super Rare
        else
        {
            CheckCustomerBuyGachapon(superRareItems[UnityEngine.Random.Range(0, superRareItems.Length)]);
        }
        
    }

    

    public void GetItemInfoCallback(bool success, JObject json)
    {
        if (success)
        {
            JObject itemObject = json["item"];
            // Rich-text tags render the name in orange between white quotes; a failed request
            // leaves the previous name in place.
            txtHeroName.text = string.Format("<color=white>\"</color><color=orange>{0}</color><color=white>\"</color>", (string)itemObject["item_name"]);
        }
    }

    #region randomWeight
    /// <summary>
    /// Filled by RandomSetup, which CheckInternetConnection runs before any draw is possible.
    /// </summary>
    int[] weights;
    int weightTotal;

    /// <summary>
    /// Weights 60, 30 and 10 for tiers 0, 1 and 2, summing to 100.
    /// </summary>
    public void RandomSetup()
    {
        weights = new int[3];
        weights[0] = 60;
        weights[1] = 30;
        weights[2] = 10;

        weightTotal = 0;

        foreach (var weight in weights)
        {
            weightTotal += weight;
        }
    }
    /// <summary>
    /// Walks the running total of weights and returns the first index whose total reaches the
    /// random point. The point is 0 to weightTotal inclusive, so with 100: 0–60 (61 values) give 0,
    /// 61–90 (30) give 1, 91–100 (10) give 2. Example: 75 passes 60 and stops at 90, returning 1.
    /// </summary>
    public int RandomWeighted()
    {
        int index = 0;
        int total = 0;
        int randomPoint = UnityEngine.Random.Range(0, weightTotal+1);

        for (index = 0; index < weights.Length; ++index)
        {
            total = total + weights[index];

            if (total >= randomPoint)
                break;
        }

        return index;
    }
    #endregion

    #endregion

    /// <summary>
    /// The grid fills later, when GetAllGachaponItemCallback receives the list.
    /// </summary>
    public void BtnHeroCollection()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        topPanel.gameObject.SetActive(false);
        objGachapon.gameObject.SetActive(false);
        objGachaponFront.gameObject.SetActive(false);
        heroPage.gameObject.SetActive(true);
        PersistentSingleton<JsonManager>.Instance.GetGachaponItems(GetAllGachaponItemCallback);
    }

    /// <summary>
    /// Opens the machine screen with the moving part hidden until a draw starts.
    /// </summary>
    public void BtnGachaponClick()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        objBuy.gameObject.SetActive(false);
        objGachapon.gameObject.SetActive(true);
        objGachaponFront.gameObject.SetActive(true);
        gachaponMoving.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stops the machine's collider and body from simulating while the tweens run, then after 0.5 s
    /// plays the capsule sound and after 1 s more calls BtnAnimKnob.
    /// </summary>
    public void BtnGachaponClick2()
    {
        gachapon.enabled = false;
        gachaponBody.isKinematic = true;
        Knob.gameObject.SetActive(true);
        box.gameObject.SetActive(true);
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.5f);
        seq.AppendCallback(() => PersistentSingleton<SoundController>.Instance.PlaySound("CapsulesFall"));
        seq.AppendInterval(1f);
        seq.OnComplete(BtnAnimKnob);
    }

    /// <summary>
    /// Sets the small and big ball sprites for ballIndex, dispenses the small ball and after 0.5 s
    /// moves on to luckyBall2. A ballIndex outside 0 to 2 keeps the sprites of the last draw.
    /// </summary>
    public void BtnAnimKnob()
    {
        animKnob.Play();
        PersistentSingleton<SoundController>.Instance.PlaySound("CoinMechanism");
        if (ballIndex == 0)
        {
            luckyBall.GetComponent<Image>().sprite = luckyBallSprite[0];
            BigPokeBallTop.GetComponent<Image>().sprite = BigPokeBallSprite[0];
            BigPokeBallBottom.GetComponent<Image>().sprite = BigPokeBallSprite[3];
        }
        else if (ballIndex == 1)
        {
            luckyBall.GetComponent<Image>().sprite = luckyBallSprite[1];
            BigPokeBallTop.GetComponent<Image>().sprite = BigPokeBallSprite[1];
            BigPokeBallBottom.GetComponent<Image>().sprite = BigPokeBallSprite[4];
        }
        else if (ballIndex == 2)
        {
            luckyBall.GetComponent<Image>().sprite = luckyBallSprite[2];
            BigPokeBallTop.GetComponent<Image>().sprite = BigPokeBallSprite[2];
            BigPokeBallBottom.GetComponent<Image>().sprite = BigPokeBallSprite[5];
        }
        luckyBall.gameObject.SetActive(true);
        animLuckyBall.Play();
        PersistentSingleton<SoundController>.Instance.PlaySound("Dispense");
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.5f);
        seq.OnComplete(luckyBall2);
    }

    /// <summary>
    /// Main ball sequence: about 1 s of sparkle, the enlargeBall swap, the big ball growing from 0
    /// to 1 over 0.5 s, then three 1-second shakes, each with its own sound.
    /// </summary>
    public void luckyBall2()
    {
        Knob.GetComponent<Button>().interactable = false;
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.5f);
        seq.AppendCallback(() => effectSparkle.gameObject.SetActive(true));
        seq.AppendCallback(() => effectSparkle.Play());
        seq.AppendCallback(() => PersistentSingleton<SoundController>.Instance.PlaySound("Electric"));
        seq.AppendInterval(0.5f);

        seq.AppendCallback(() => enlargeBall.gameObject.SetActive(true));

        seq.AppendInterval(1);
        seq.AppendCallback(() => effectSparkle.Stop());
        seq.AppendCallback(() => effectSparkle.gameObject.SetActive(false));
        seq.AppendCallback(() => luckyBall.gameObject.SetActive(false));

        // The halves are faded back to full alpha because the previous reveal faded them to 0.
        seq.Append(BigPokeBallTop.GetComponent<Image>().DOFade(1f, 0.1f));
        seq.Append(BigPokeBallBottom.GetComponent<Image>().DOFade(1f, 0.1f));
        // Shrunk to 0 before it is activated so the ball grows from nothing.
        seq.Append(BigPokeBall.GetComponent<RectTransform>().DOScale(0f, 0.1f));
        seq.AppendCallback(() => BigPokeBall.gameObject.SetActive(true));
        seq.Append(BigPokeBall.GetComponent<RectTransform>().DOScale(1, 0.5f));
        seq.AppendCallback(() => enlargeBall.gameObject.SetActive(false));

        seq.AppendCallback(() => PersistentSingleton<SoundController>.Instance.PlaySound("BallShake"));
        seq.Append(BigPokeBall.DOShakeAnchorPos(1, 80, 10, 45, false));

        seq.AppendCallback(() => PersistentSingleton<SoundController>.Instance.PlaySound("BallShake"));
        seq.Append(BigPokeBall.DOShakeAnchorPos(1, 80, 10, 45, false));

        seq.AppendCallback(() => PersistentSingleton<SoundController>.Instance.PlaySound("BallShake"));
        seq.Append(BigPokeBall.DOShakeAnchorPos(1, 80, 10, 45, false));

        // A DOTween sequence keeps only the last OnComplete set, so the ballIndex branch below
        // decides the reveal; this one remains only if ballIndex is not 0, 1 or 2.
        seq.OnComplete(superRareBallAnim);
        seq.AppendInterval(0.1f);

        if (ballIndex == 0)
        {
            seq.AppendInterval(0.1f);
            seq.OnComplete(commonBallAnim);
        }
        else if (ballIndex == 1)
        {
            seq.AppendInterval(0.1f);
            seq.OnComplete(rareBallAnim);
        }
        else if (ballIndex == 2)
        {
            seq.AppendInterval(0.1f);
            seq.OnComplete(superRareBallAnim);
        }
    }
    /// <summary>
    /// Super rare reveal: hides the item, grows the glow from 0 to 1.5 over 0.7 s, fades the ball
    /// halves, starts the shiny and glow effects, fades the item in over 1 s, then calls
    /// ShowHeroItem.
    /// </summary>
    public void superRareBallAnim()
    {
        animPokeBall.Play();
        Sequence seq = DOTween.Sequence();
        seq.Append(itemPopup.GetComponent<Image>().DOFade(0, 0.1f));
        seq.Append(itemPopup2.GetComponent<Image>().DOFade(0, 0.1f));
        seq.Append(itemGlow.GetComponent<RectTransform>().DOScale(0, 0.1f));
        seq.AppendCallback(() => itemGlow.gameObject.SetActive(true));
        seq.Append(itemGlow.GetComponent<RectTransform>().DOScale(1.5f, 0.7f));

        seq.Append(BigPokeBallTop.GetComponent<Image>().DOFade(0, 0.25f));
        seq.Join(BigPokeBallBottom.GetComponent<Image>().DOFade(0, 0.25f));
        seq.AppendCallback(() => effectShiny.gameObject.SetActive(true));
        seq.AppendCallback(() => effectShiny.StartEffect());

        seq.AppendCallback(() => effectSuperRareGlow.gameObject.SetActive(true));
        seq.AppendCallback(() => effectSuperRareGlow.Play());

        seq.AppendCallback(() => itemPopup.gameObject.SetActive(true));
        // Played as soon as the sequence is built, not at the point where the item appears.
        PersistentSingleton<SoundController>.Instance.PlaySound("CSuperLouder");
        if (isIronman)
        {
            seq.AppendCallback(() => itemPopup2.gameObject.SetActive(true));
        }
        // With isIronman the second fade is joined, so both item layers appear over the same
        // second.
        seq.Append(itemPopup.GetComponent<Image>().DOFade(1f, 1f));
        if (isIronman)
        {
            seq.Join(itemPopup2.GetComponent<Image>().DOFade(1f, 1f));
        }

        seq.OnComplete(ShowHeroItem);
        seq.AppendInterval(0.2f);
    }

    /// <summary>
    /// Rare reveal, built like the super rare one but with the rare glow and effects and without
    /// itemPopup2.
    /// </summary>
    public void rareBallAnim()
    {
        animPokeBall.Play();
        Sequence seq = DOTween.Sequence();
        seq.Append(itemPopup.GetComponent<Image>().DOFade(0, 0.1f));
        seq.Append(itemRareGlow.GetComponent<RectTransform>().DOScale(0, 0.1f));
        seq.AppendCallback(() => itemRareGlow.gameObject.SetActive(true));
        // Ids 64 and 66 grow the glow to scale 1, matching the scale AddGachaponItemCallback gave
        // them.
        if (isSpecialItem)
        {
            seq.Append(itemRareGlow.GetComponent<RectTransform>().DOScale(1, 0.7f));
        }
        else
        {
            seq.Append(itemRareGlow.GetComponent<RectTransform>().DOScale(1.5f, 0.7f));
        }
        seq.Append(BigPokeBallTop.GetComponent<Image>().DOFade(0, 0.25f));
        seq.Join(BigPokeBallBottom.GetComponent<Image>().DOFade(0, 0.25f));
        seq.AppendCallback(() => effectRareShiny.gameObject.SetActive(true));
        seq.AppendCallback(() => effectRareShiny.StartEffect());

        seq.AppendCallback(() => effectRareGlow.gameObject.SetActive(true));
        seq.AppendCallback(() => effectRareGlow.Play());

        seq.AppendCallback(() => itemPopup.gameObject.SetActive(true));
        seq.Append(itemPopup.GetComponent<Image>().DOFade(1f, 1f));
        PersistentSingleton<SoundController>.Instance.PlaySound("CRareLouder");

        seq.OnComplete(ShowHeroItem);
        seq.AppendInterval(0.2f);
    }
    /// <summary>
    /// Common reveal has no shiny effect: the item fades in first, then the glow starts, the ball
    /// halves fade and itemCommonGlow is turned off.
    /// </summary>
    public void commonBallAnim()
    {
        animPokeBall.Play();
        Sequence seq = DOTween.Sequence();
        seq.Append(itemPopup.GetComponent<Image>().DOFade(0, 0.1f));
        seq.Append(itemCommonGlow.GetComponent<RectTransform>().DOScale(0, 0.1f));
        seq.AppendCallback(() => itemPopup.gameObject.SetActive(true));
        seq.Append(itemPopup.GetComponent<Image>().DOFade(1f, 1f));

        seq.AppendCallback(() => effectCommonGlow.gameObject.SetActive(true));
        seq.AppendCallback(() => effectCommonGlow.Play());

        PersistentSingleton<SoundController>.Instance.PlaySound("CCommonLouder");

        seq.Append(BigPokeBallTop.GetComponent<Image>().DOFade(0, 0.25f));
        seq.Join(BigPokeBallBottom.GetComponent<Image>().DOFade(0, 0.25f));
        seq.AppendCallback(() => itemCommonGlow.gameObject.SetActive(false));
        seq.OnComplete(ShowHeroItem);
        seq.AppendInterval(0.2f);
    }

    /// <summary>
    /// Ends a reveal: hides the big ball, shows the result texts and overlay, and only then sets
    /// canHideEffect so HideNewLevel can run.
    /// </summary>
    public void ShowHeroItem()
    {
        Sequence seq = DOTween.Sequence();
        seq.AppendCallback(() => BigPokeBall.gameObject.SetActive(false));
        seq.AppendCallback(() => txtCongratz.gameObject.SetActive(true));
        seq.AppendCallback(() => txtHeroName.gameObject.SetActive(true));

        seq.AppendCallback(() => panelOverlay.gameObject.SetActive(true));
        seq.AppendCallback(() => canHideEffect = true);
    }

    /// <summary>
    /// Does nothing until ShowHeroItem has set canHideEffect. It then stops and hides every glow
    /// and shiny effect, parks gachaponMoving, shrinks the foregrounds and popups over 0.1 s and
    /// hands over to HideNewLevelHelper.
    /// </summary>
    public void HideNewLevel()
    {
        if (!canHideEffect)
        {
            return;
        }
        StartCoroutine(PersistentSingleton<SoundController>.Instance.FadeOutInMusic(0.1f));

        Sequence seq = DOTween.Sequence();
        seq.AppendCallback(() => itemGlow.gameObject.SetActive(false));
        seq.AppendCallback(() => itemRareGlow.gameObject.SetActive(false));
        seq.AppendCallback(() => itemCommonGlow.gameObject.SetActive(false));

        seq.AppendCallback(() => effectShiny.Stop());
        seq.AppendCallback(() => effectSuperRareGlow.Stop());
        seq.AppendCallback(() => effectRareShiny.Stop());
        seq.AppendCallback(() => effectRareGlow.Stop());
        seq.AppendCallback(() => effectCommonGlow.Stop());

        seq.AppendCallback(() => effectShinyBall.gameObject.SetActive(false));
        seq.AppendCallback(() => effectShiny.gameObject.SetActive(false));
        seq.AppendCallback(() => effectSuperRareGlow.gameObject.SetActive(false));
        seq.AppendCallback(() => effectRareShiny.gameObject.SetActive(false));
        seq.AppendCallback(() => effectRareGlow.gameObject.SetActive(false));
        seq.AppendCallback(() => effectCommonGlow.gameObject.SetActive(false));

        // Fixed local position and a 9° tilt for the moving part before the next draw.
        seq.AppendCallback(() => gachaponMoving.localPosition = new Vector3(-66, 2855, 0));
        seq.AppendCallback(() => gachaponMoving.DORotateQuaternion(Quaternion.Euler(0, 0, 9), 0.1f));

        seq.Append(foreground2.DOScale(0, 0.1f));
        seq.Join(itemPopup.GetComponent<RectTransform>().DOScale(0, 0.1f));
        seq.Join(itemPopup2.GetComponent<RectTransform>().DOScale(0, 0.1f));
        seq.Join(foreground.DOScale(0, 0.1f));
        seq.OnComplete(HideNewLevelHelper);

    }
    /// <summary>
    /// Resets what a draw changed so the next one starts from the same state: knob, popups, ball,
    /// texts, capsules, physics, animations, layers, flags and both buy buttons.
    /// </summary>
    void HideNewLevelHelper()
    {
        Knob.gameObject.SetActive(false);
        Knob.DORotateQuaternion(Quaternion.Euler(0, 0, 7), 0.1f);
        itemPopup.GetComponent<RectTransform>().DOScale(1f, 0.3f);
        itemPopup2.GetComponent<RectTransform>().DOScale(1f, 0.3f);
        ballTop.transform.localPosition = new Vector3(0, 0, 0);
        // Stops animPokeBall from playing by itself when its object is enabled again.
        animPokeBall.playAutomatically = false;
        Knob.GetComponent<Button>().interactable = true;

        panelDarken.gameObject.SetActive(false);
        luckyBall.gameObject.SetActive(false);
        itemPopup.gameObject.SetActive(false);
        itemPopup2.gameObject.SetActive(false);
        gachaponMoving.gameObject.SetActive(false);
        box.gameObject.SetActive(false);
        BigPokeBall.gameObject.SetActive(false);

        txtCongratz.gameObject.SetActive(false);
        txtHeroName.gameObject.SetActive(false);
        objSuperRareText.gameObject.SetActive(false);
        objRareText.gameObject.SetActive(false);
        objCommonText.gameObject.SetActive(false);
        panelOverlay.gameObject.SetActive(false);

        // Capsules are moved back to their start positions before the body is made dynamic again
        // below.
        capsule0.transform.localPosition = new Vector3(353, 1199, 0);

        capsule1.transform.localPosition = new Vector3(83, 949, 0);

        capsule2.transform.localPosition = new Vector3(-224, 1154, 0);

        capsule3.transform.localPosition = new Vector3(-171, 1692, 0);

        capsule4.transform.localPosition = new Vector3(136, 1487, 0);

        capsule5.transform.localPosition = new Vector3(406, 1737, 0);

        capsule6.transform.localPosition = new Vector3(235, 2090, 0);

        capsule7.transform.localPosition = new Vector3(-72, 2295, 0);

        gachapon.enabled = true;
        gachaponBody.isKinematic = false;
        // Rewind puts the animations back on their first frame so the next draw replays them from
        // the start.
        animKnob.Rewind();
        animPokeBall.Rewind();
        
        foreground.DOScale(1, 0.3f);
        foreground2.DOScale(1, 0.3f);
      
        objGachaponBackLayer.gameObject.SetActive(false);
        objGachaponFrontLayer.gameObject.SetActive(true);
        objGachaponBackEffects.gameObject.SetActive(true);

        isIronman = false;
        isSpecialItem = false;

        GachaponBuyButton.interactable = true;
        GachaponBuyButton2.interactable = true;
    }

    #region Jelly And Coin Click
    /// <summary>
    /// Opens the jelly and credits panel. When the purchase manager is not initialised, a handler
    /// is attached and Init started; otherwise prices are filled at once.
    /// </summary>
    public void BtnJellyAndCoinClick()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        objBuy.gameObject.SetActive(false);
        objItems.gameObject.SetActive(false);
        objJellyAndCredits.gameObject.SetActive(true);
        if (!SA_Singleton<UM_InAppPurchaseManager>.Instance.IsInited)
        {
            UM_InAppPurchaseManager.OnBillingConnectFinishedAction += OnBillingConnectFinishedAction;
            SA_Singleton<UM_InAppPurchaseManager>.Instance.Init();
        }
        else
        {
            GetIAPInfo();
        }
    }

    /*
     *  Initiate billing service
     */
    private void OnBillingConnectFinishedAction(UM_BillingConnectionResult result)
    {
        // Detaches itself first so each Init leads to a single GetIAPInfo call; on failure the
        // jelly cells keep their previous values.
        UM_InAppPurchaseManager.OnBillingConnectFinishedAction -= OnBillingConnectFinishedAction;

        if (result.isSuccess)
        {
            GetIAPInfo();
        }
    }

    /*
     * Call when init service successfully
     */
    public void GetIAPInfo()
    {
        // Fills cells in product-list order, so objJelly needs at least as many entries as there
        // are products, and that order decides which cell each package lands in.
        for (int i = 0; i < SA_Singleton<UM_InAppPurchaseManager>.Instance.InAppProducts.Count; i++)
        {
            objJelly[i].SetValue(
                SA_Singleton<UM_InAppPurchaseManager>.Instance.InAppProducts[i].id,
                SA_Singleton<UM_InAppPurchaseManager>.Instance.InAppProducts[i].Description,
                SA_Singleton<UM_InAppPurchaseManager>.Instance.InAppProducts[i].LocalizedPrice);
        }
    }
    /*
     * Click on Heart icon on PanelBuy. This button opens a popup on which contains infomation of lives,
     * unless the user already has the maximum amount of energy.
     */
    public void BtnLiveClick()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");

        //if user has full heart
        if (PersistentSingleton<GlobalManager>.Instance.Customer.Hp == PersistentSingleton<GlobalManager>.Instance.Customer.MaxHp)
        {
            // Only an exactly full bar blocks the purchase; any lower HP opens the buy popup.
            popupFeedback.gameObject.SetActive(true);
            popupFeedback.ShowPopup(
                                PopupFeedback.PopupType._1BTN,
                                "Caffeine Overdose!",
                                "You have the maximum amount of energy.",
                                "OK",
                                DeactiveFeedbackPopup);
        }
        else
        {
            popupBuyLives.gameObject.SetActive(true);
        }
    }

    /*
     * Click on the 'Buy' button after user clicked on Heart icon on PanelBuy.
     */
    public void BtnBuyLivesClick()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        // The answer goes to BuyLivesCallback, which closes popupBuyLives either way.
        PersistentSingleton<JsonManager>.Instance.BuyFullLives(BuyLivesCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id);
    }

    //Callback after user clicked on buy button on popupBuyLives.
    public void BuyLivesCallback(bool success, JObject json)
    {
        // Closed before either result is shown; every failure is reported as too few jellies,
        // whatever code the server sends.
        popupBuyLives.gameObject.SetActive(false);
        //if user successfully buy live
        if (success)
        {
            popupFeedback.gameObject.SetActive(true);
            popupFeedback.ShowPopup(
                                    PopupFeedback.PopupType._1BTN,
                                    "Recharged!",
                                    "Your Galnotor is recharged and fighting fit!",
                                    "OK",
                                    DeactiveFeedbackPopup);
            // Refreshing the customer updates the HP readout in the header.
            PersistentSingleton<JsonManager>.Instance.GetCustomer(GetCustomerDataCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id);
        }
        //if an error is occured
        else
        {
            popupFeedback.gameObject.SetActive(true);
            popupFeedback.ShowPopup(
                                    PopupFeedback.PopupType._1BTN,
                                    "Uh oh...",
                                    "You have insufficient Jellies required to purchase this item!",
                                    "Got it!",
                                    DeactiveFeedbackPopup);
        }
    }

    /*
     * Click on a credits package.
     * This button opens a popup to confirm the purchase of the package's credits for jellies.
     */
    public void BtnCoinClick(ObjCoin objCoin)
    {
        popupFeedback.gameObject.SetActive(true);
        // Amounts use N0 in the current culture, e.g. 12500 is shown as "12,500" under an English
        // culture.
        popupFeedback.ShowPopup(
                                PopupFeedback.PopupType._2BTNG,
                                "Confirm Purchase",
                                string.Format("Purchase {0} credits for {1} jellies?", objCoin.value.ToString("N0", CultureInfo.CurrentCulture), objCoin.price.ToString("N0", CultureInfo.CurrentCulture)),
                                "OK",
                                "Cancel"
                                , BuyCredits,
                                DeactiveFeedbackPopup);
        // Set right after the popup opens; BuyCredits reads it only when OK is pressed, so it
        // holds this package by then.
        buyingCoin = objCoin;
    }

    /// <summary>
    /// Package awaiting confirmation; BuyCredits sends its id.
    /// </summary>
    private ObjCoin buyingCoin;

    /// <summary>
    /// The answer goes to BuyCreditsCallback.
    /// </summary>
    public void BuyCredits()
    {
        PersistentSingleton<JsonManager>.Instance.BuyCredits(BuyCreditsCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id, buyingCoin.id);
    }
    /*
    * Callback when user clicked on buy button on popupCredits. This function will display a popup
     informating about "It's raining money!" and update data of credits.
    */
    public void BuyCreditsCallback(bool success, JObject json)
    {
        if (success)
        {
            // Shows the credit total from the response, then refreshes the customer so the header
            // matches.
            popupFeedback.gameObject.SetActive(true);
            popupFeedback.ShowPopup(
                                    PopupFeedback.PopupType._2BTNG,
                                    "It's raining money!",
                                    string.Format("You now have {0} credits!", json["credits"].AsInt.ToString()),
                                    "OK",
                                    DeactiveFeedbackPopup);
            PersistentSingleton<JsonManager>.Instance.GetCustomer(GetCustomerDataCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id);
        }
        else
        {
            popupFeedback.gameObject.SetActive(true);
            popupFeedback.ShowPopup(
                                    PopupFeedback.PopupType._2BTNR,
                                    "Uh oh...",
                                    (string)json["error_des"],
                                    "OK",
                                    DeactiveFeedbackPopup);
        }
    }
    /*
     * Click on Jelly button displayed on the customer's jellies. 
     * This button opens a popup which contains informaiton of 50 jellies and buy button to continue purchase jellies.
     */
    public void Btn50JellyClick(ObjJelly objJelly)
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");        
        popupFeedback.gameObject.SetActive(true);
        // The amount is fixed per button and the price is copied from the cell's label, which
        // GetIAPInfo filled with the store's localized price.
        popupFeedback.ShowPopup(
                                PopupFeedback.PopupType._2BTNG,
                                "Confirm Purchase",
                                string.Format("Purchase {0} Jellies for {1} ?", "50", objJelly.txtPrice.text),
                                "OK",
                                "Cancel"
                                , Buy50ConsumableJelly,
                                DeactiveFeedbackPopup);
    }

    /*
     * Click on Jelly button displayed on the customer's jellies. 
     * This button opens a popup which contains informaiton of 150 jellies and buy button to continue purchase jellies.
     */
    public void Btn150JellyClick(ObjJelly objJelly)
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        popupFeedback.gameObject.SetActive(true);
        popupFeedback.ShowPopup(
                                PopupFeedback.PopupType._2BTNG,
                                "Confirm Purchase",
                                string.Format("Purchase {0} Jellies for {1} ?", "150", objJelly.txtPrice.text),
                                "OK",
                                "Cancel"
                                , Buy150ConsumableJelly,
                                DeactiveFeedbackPopup);
    }

    /*
     * Click on Jelly button displayed on the customer's jellies. 
     * This button opens a popup which contains informaiton of 300 jellies and buy button to continue purchase jellies.
     */
    public void Btn300JellyClick(ObjJelly objJelly)
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        popupFeedback.gameObject.SetActive(true);
        popupFeedback.ShowPopup(
                                PopupFeedback.PopupType._2BTNG,
                                "Confirm Purchase",
                                string.Format("Purchase {0} Jellies for {1} ?", "300", objJelly.txtPrice.text),
                                "OK",
                                "Cancel"
                                , Buy300ConsumableJelly,
                                DeactiveFeedbackPopup);
    }

    /*
     * Callback when user clicked on buy button on PopupJelly(50 jellies)
     */
    public void Buy50ConsumableJelly()
    {
        // The handler removes itself when it runs, so attaching it before each purchase gives one
        // result call per purchase flow.
        UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += OnPurchaseFlowFinishedAction;
        // The product comes from objJelly slot 0 as filled by GetIAPInfo, not from the tapped
        // cell.
        SA_Singleton<UM_InAppPurchaseManager>.Instance.Purchase(objJelly[0].ProductId);
    }

    /*
     * Callback when user clicked on buy button on PopupJelly(150 jellies)
     */
    public void Buy150ConsumableJelly()
    {
        UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += OnPurchaseFlowFinishedAction;
        SA_Singleton<UM_InAppPurchaseManager>.Instance.Purchase(objJelly[1].ProductId);
    }

    /*
     * Callback when user clicked on buy button on PopupJelly(300 jellies)
     */
    public void Buy300ConsumableJelly()
    {
        UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += OnPurchaseFlowFinishedAction;
        SA_Singleton<UM_InAppPurchaseManager>.Instance.Purchase(objJelly[2].ProductId);
    }

    /*
     * Callback when buy jellies
     */
    private void OnPurchaseFlowFinishedAction(UM_PurchaseResult result)
    {
        UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction -= OnPurchaseFlowFinishedAction;

        if (result.isSuccess)
        {
            // Maps the store product id to the server package number; an unknown id leaves
            // buyingJellyPackageId at 0, since it is reset after every request.
            switch (result.product.id)
            {
                case "50Jelly":
                    buyingJellyPackageId = 1;
                    break;
                case "150Jelly":
                    buyingJellyPackageId = 2;
                    break;
                case "300Jelly":
                    buyingJellyPackageId = 3;
                    break;
                default:
                    break;
            }
            PersistentSingleton<JsonManager>.Instance.BuyJellies(BuyJelliesCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id, buyingJellyPackageId);
            // Reset right after the request so a later unknown product id cannot reuse this
            // package number.
            buyingJellyPackageId = 0;        
        }
    }

    /*
     * Callback when call service buy jellies
     */
    private void BuyJelliesCallback(bool success, JObject json)
    {
        // Shows the jelly total from the response, then refreshes the customer so the header
        // matches.
        if (success)
        {
            popupFeedback.gameObject.SetActive(true);
            popupFeedback.ShowPopup(
                                    PopupFeedback.PopupType._1BTNG,
                                    "Jellies Everywhere!",
                                    string.Format("You now have {0} jellies!", json["jellies"].AsInt.ToString()),
                                    "OK",
                                    DeactiveFeedbackPopup);
            PersistentSingleton<JsonManager>.Instance.GetCustomer(GetCustomerDataCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id);
        }
        else
        {
            popupFeedback.gameObject.SetActive(true);
            popupFeedback.ShowPopup(
                                    PopupFeedback.PopupType._2BTNR,
                                    "Oops!",
                                    "The purchase is unsuccessful, please try again!",
                                    "OK",
                                    DeactiveFeedbackPopup);
        }
    }
    #endregion

    #region Logout

    /// <summary>
    /// Guests, with isGuest missing or 1, are warned that their data will be erased and confirming
    /// calls DeleteGuest; other players confirm a plain logout. The PlayerPrefs flags are written
    /// as soon as the popup opens and stay set if the player cancels.
    /// </summary>
    public void BtnLogOutClick()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        // A missing isGuest key counts as a guest because of the default 1.
        if (PlayerPrefs.GetInt("isGuest", 1) == 1)
        {
            PlayerPrefs.SetInt("FirstStart", 0);
            popupFeedback.gameObject.SetActive(true);
            popupFeedback.ShowPopup(
                PopupFeedback.PopupType._2BTNR,
                "Warning!",
                "You have yet to complete your profile. All your data will be erased.",
                "Logout",
                "Cancel"
                , DeleteGuest,
                DeactiveFeedbackPopup
            );
        }
        else
        {
            PlayerPrefs.SetInt("CreateButton", 1);
            PlayerPrefs.SetInt("BackButton", 0);
            popupFeedback.gameObject.SetActive(true);
            popupFeedback.ShowPopup(
                PopupFeedback.PopupType._2BTNR,
                "Don't Go! ):",
                "Oh man, are you sure you want to log out?",
                "Yes",
                "Cancel"
                , LogOut,
                DeactiveFeedbackPopup
            );
        }
        
          
    }

    public void DeleteGuest()
    {
        // The answer goes to DeleteGuestCallback, which logs out only when the delete succeeded.
        PersistentSingleton<JsonManager>.Instance.DeleteGuestAccount(DeleteGuestCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id);
    }

    public void DeleteGuestCallback(bool success, JObject json)
    {
        // On failure the player stays in the shop and no message is shown.
        if (success)
        {
            PlayerPrefs.SetString("LoginType", "None");
            PersistentSingleton<GlobalManager>.Instance.LoadLevel("Login");
        }
    }

    /// <summary>
    /// Clears the stored login type, loads the Login scene and closes the Facebook SDK session if
    /// one is open.
    /// </summary>
    public void LogOut()
    {
        PlayerPrefs.SetString("LoginType", "None");
        PersistentSingleton<GlobalManager>.Instance.LoadLevel("Login");
        if (FB.IsLoggedIn)
        {
            FB.LogOut();
        }
    }
    #endregion

    /// <summary>
    /// Named constants for the tier values 0, 1 and 2 that rarity and ballIndex take.
    /// </summary>
    struct things
    {
        public const int common = 0;
        public const int rare = 1;
        public const int super_rare = 2;
    }
}
