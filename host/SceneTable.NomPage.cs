// The NomPage scene: the outlet list (NomPageManager, RestaurantPanel), the search page with its district, cuisine and
// style panels, and the restaurant page (ResPageManager with its redemption page, check-in form, sliders and gachapon),
// under CanvasManager and its canvases.
using System.Collections.Generic;
using System.Linq;
using MarchingBytes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityStandardAssets.ImageEffects;

public static partial class SceneTable
{
    /// <summary>
    /// Binds "NomPage" in SceneManager.SceneTable to the builder below; it takes effect only where
    /// another part of SceneTable calls RegisterNomPage.
    /// </summary>
    static partial void RegisterNomPage() { SceneManager.SceneTable["NomPage"] = NomPage; }

    static void NomPage()
    {
        // HomePage's manager and the side bar are not in this scene.
        // The deal list is laid out by ResPageManager itself: its discount snaps are unused.
        foreach (string f in new[] { "CanvasManager.homePageManager", "CanvasManager.sideBar", "InboxPageManager.homePageManager", "PanelPrizeRedeem.homePageManager",
                     "ResPageManager.discountSlider", "ResPageManager.discountScrollSnap" })
            Scenes.LeftEmpty.Add(f);
        var nomCanvas = Common();
        Camera.main.gameObject.AddComponent<Bloom>();
        var pool = Make("EasyPool").AddComponent<EasyObjectPool>();
        pool.tag = "EasyPool";

        // canvases: 0 the outlet list, 4 the inbox, 6 the search page, 9 the restaurant page, 10 the redemption popup.
        var canvasManager = Make("CanvasManager").AddComponent<CanvasManager>();
        canvasManager.tag = "CanvasManager";
        // Eleven slots, 0 to 10: slot 0 reuses the outlet canvas, the four keyed slots get new
        // canvases, and every other slot stays null. For example, i 5 is not a key, so it yields
        // null.
        var names = new Dictionary<int, string> { [4] = "CanvasInbox", [6] = "CanvasSearchPage", [9] = "CanvasResPage", [10] = "CanvasRedemptionPopup" };
        var canvases = Enumerable.Range(0, 11).Select(i => i == 0 ? nomCanvas.gameObject : names.ContainsKey(i) ? Make(names[i], typeof(Canvas)) : null).ToList();
        canvasManager.canvases = canvases;
        // Only the keyed canvases are deactivated, so the outlet canvas stays shown and the null
        // slots are never touched.
        foreach (int i in names.Keys) canvases[i].SetActive(false);
        // Here the fader is a child of the CanvasManager object, with a LoadingCircle image
        // inside, and it starts hidden.
        canvasManager.imgFader = Child<Image>(canvasManager, "imgFader");
        Child<Image>(canvasManager.imgFader, "LoadingCircle");
        canvasManager.imgFader.gameObject.SetActive(false);
        canvasManager.objDarken = Child<Image>(canvasManager, "objDarken").gameObject;
        canvasManager.inboxPage = Child<RectTransform>(canvases[4].transform, "InboxPage");
        canvasManager.inboxPageManager = canvasManager.inboxPage.gameObject.AddComponent<InboxPageManager>();

        // The outlet list.
        var nom = Child<NomPageManager>(nomCanvas, "NomPageManager");
        nom.canvasManager = canvasManager;
        // The outlet list and CanvasManager point at each other; the search and restaurant
        // managers are linked to them the same way below.
        canvasManager.nomPageManager = nom;
        nom.popupFeedback = Child<PopupFeedback>(Make("CanvasPopup", typeof(Canvas)).GetComponent<Canvas>(), "PopupFeedback");
        nom.popupFeedback.gameObject.SetActive(false);
        nom.objRedeeming = Child<Image>(nom, "objRedeeming").gameObject;
        nom.objRedeeming.SetActive(false);
        var list = Child<RestaurantPanel>(nom, "RestaurantPanel");
        list.content = Child<RectTransform>(list, "Content");
        list.scrollContent = list.content;
        // The panel is its own scroll rect, and content and scrollContent are the same child.
        list.scrollRect = list;
        list.prefabPool = pool;
        list.prefabPoolName = "RestaurantPanel";
        list.nompageManager = nom;
        nom.restaurantPanel = list;
        var card = Make("ObjDiscount");
        // The card is deactivated before ObjDiscount is added, so that script's Awake does not run
        // on the template.
        card.SetActive(false);
        card.AddComponent<ObjDiscount>();
        // The key matches the prefabPoolName set on the panel above.
        pool.AddPool("RestaurantPanel", card, 5);

        // The search page: NomPageManager lists the districts and cuisines, StylePanel the styles.
        var search = Child<SearchPageManager>(canvases[6].transform, "SearchPage");
        canvasManager.searchPage = (RectTransform)search.transform;
        search.nomPageManager = nom;
        search.canvasManager = canvasManager;
        nom.searchPageManager = search;
        var styles = Child<StylePanel>(search, "panelStyle");
        search.panelStyle = (RectTransform)styles.transform;
        styles.content = Child<RectTransform>(styles, "listOccassion");
        search.listOccassion = styles.content;
        styles.prefabPool = pool;
        styles.prefabPoolName = "StylePanel";
        nom.stylePanel = styles;
        var filter = Make("ObjLocation");
        filter.SetActive(false);
        // The same order as the card: inactive first, then ObjLocation. Nom keeps the template's
        // component, and the pool serves it under "StylePanel", the prefabPoolName given to
        // StylePanel.
        nom.objLocation = filter.AddComponent<ObjLocation>();
        pool.AddPool("StylePanel", filter, 4);

        // The restaurant page.
        var res = Child<ResPageManager>(canvases[9].transform, "ResPageManager");
        res.tag = "ResPageManager";
        res.gameObject.SetActive(false);
        res.canvasManager = canvasManager;
        // Records 4 as the array size for the three pin-number fields, with a chained assignment
        // covering the first two.
        Scenes.ArraySizes["ResPageManager.txtPinNumbers"] = Scenes.ArraySizes["ResPageManager.txtCheckInPinNumbers"] = 4;
        Scenes.ArraySizes["ResPageManager.inputFieldPinCodes"] = 4;
        canvasManager.resPageManager = res;
        nom.resPageManager = res;
        // The restaurant page has its own PopupFeedback on its canvas, separate from the outlet
        // list's.
        res.popupFeedback = Child<PopupFeedback>(canvases[9].transform, "PopupFeedback");
        res.popupFeedback.gameObject.SetActive(false);
        res.objMid = Child<ScrollRectEx>(res, "objMid").GetComponent<RectTransform>();
        res.discountContent = Child<RectTransform>(res, "discountContent").gameObject;
        foreach (string deal in new[] { "discountPrefab", "discountPrefabFirst", "discountPrefabTutorial" }) Part<ResPageDiscountObj>(res, res, deal, false);
        res.imageSlider = Child<HorizontalScrollSnap>(res, "imageSlider");
        // Part stores the container in ResPageManager's imageSlideContent field and also hands it
        // to the slider.
        res.imageSlider._screensContainer = Part<RectTransform>(res, res.imageSlider, "imageSlideContent");
        Child<RawImage>(Part<RectTransform>(res, res, "imageSlidePrefab", false), "Image");

        // The redemption page: its countdown, reward and terms start hidden.
        var page = Part<RedemtionPage>(res, res, "redemtionPage", false);
        page.strFeedings = new[] { "Feeding.", "Feeding..", "Feeding..." };
        page.resPageManager = res;
        // The timer is stored on the page itself, while its hidden countdown group goes to res
        // through Part.
        page.txtTimer = Child<Text>(Part<CanvasGroup>(res, page, "groupRedemtionCountdown", false), "txtTimer");
        Part<Image>(res, page, "imgRedemtionMeat").gameObject.AddComponent<Animator>();
        Part<Image>(res, page, "btnGachapon", false).gameObject.AddComponent<Animation>();
        Part<CanvasGroup>(res, page, "groupRedemtionInfo");
        Part<CanvasGroup>(res, page, "txtTermAndConditions", false);
        Part<Text>(res, page, "txtTermAndConditionsContent", false);
        Part<Image>(res, page, "btnBackRedemption", false);
        Part<ParticleSystem>(res, page, "effectButtonGlow", false);
        var merchant = Part<CanvasGroup>(res, page, "objRedemtionMerchantInfo", false);
        Part<Text>(res, merchant, "txtRedemtionMerchantName");
        Part<Text>(res, merchant, "txtRedemtionDiscountName");
        Part<Text>(res, page, "txtFeeding", false);
        // The reward group starts hidden; txtExpGain inside it is active itself but is not shown
        // until the group is.
        Part<TMPro.TextMeshProUGUI>(res, Part<CanvasGroup>(res, page, "rectRedemtionReward", false), "txtExpGain");
        Part<Image>(res, page, "imgHeart", false);
        res.animRedemption = Child<Animator>(res, "animRedemption");
        res.animRedemption.gameObject.AddComponent<Image>();
        res.redemtionPopup = Child<RectTransform>(canvases[10].transform, "redemtionPopup").gameObject;
        res.redemtionPopup.SetActive(false);
        res.txtTitle = Child<Text>(res.redemtionPopup.transform, "txtTitle");
        res.txtContent = Child<Text>(res.redemtionPopup.transform, "txtContent");

        // The merchant gachapon: its machine, ball and prize appear in turn.
        var gachapon = Child<RectTransform>(res, "Gachapon");
        // Twenty images under the Gachapon container, each hidden and each stored in the
        // ResPageManager field of its name; the container itself goes into no field.
        foreach (string image in new[] { "panelDarken", "luckyBall", "BigPokeBall", "BigPokeBallTop", "BigPokeBallBottom", "itemPopup", "itemPopup2", "itemGlow",
                     "itemRareGlow", "itemCommonGlow", "itemMerchantGlow", "gachaponMoving", "box", "enlargeBall", "panelOverlay", "bottomLine",
                     "objMerchantText", "objSuperRareText", "objRareText", "objCommonText" })
            Part<Image>(res, gachapon, image, false);
        Part<Button>(res, gachapon, "Knob", false);
        Part<TMPro.TextMeshProUGUI>(res, gachapon, "txtCongratz", false);
        Part<TMPro.TextMeshProUGUI>(res, gachapon, "txtHeroName", false);
        res.itemPanelManager = Child<ItemPanelManager>(res, "ItemPanelManager");
        // This ItemPanelManager belongs to res, is not tagged here, and holds 90 sprites, Item0 to
        // Item89.
        res.itemPanelManager.SprItems = Enumerable.Range(0, 90).Select(i => new Sprite { name = "Item" + i }).ToArray();

        // The tutorials and the notices start hidden.
        var tutorials = new Dictionary<string, string>
        {
            ["panelTutorialDiscount"] = "Tap Nom to unlock a deal!", ["panelTutorialRedeem"] = "Show this to the staff, then tap Redeem.",
            ["panelTutorialCheckIn"] = "Check in at the outlet to feed your Galnotor!",
        };
        // Each key is both a ResPageManager field name and the child's name; each tutorial gets
        // its one message as a one-element list.
        foreach (string tutorial in tutorials.Keys) Part<PanelTutorialV2>(res, res, tutorial, false).Messages = new List<string> { tutorials[tutorial] };
        foreach (string hidden in new[] { "objTutorial", "panelDarkenTutorialDiscount", "panelDarkenTutorialRedeem", "panelEndTutorial", "objTutorialCheckIn",
                     "objRedemptionEffect", "objCloseNotice" })
            Part<RectTransform>(res, res, hidden, false);
        Part<TutorialGlow>(res, res, "btnNomDiscountGlow", false);
        Part<PanelPrizeRedeem>(res, res, "prizePanel", false);
        var notice = Part<NotificationDropDown>(res, res, "notification", false);
        // The Image's rectTransform is stored, not the Image itself.
        notice.imgNotification = Child<Image>(notice, "imgNotification").rectTransform;
    }

    /// <summary>A child of parent carrying T, set into the ResPageManager field of that name (as the component, its
    /// RectTransform or its GameObject, as the field's type is).</summary>
    static T Part<T>(ResPageManager res, Component parent, string field, bool active = true) where T : Component
    {
        // Creates the child first and then looks up the public field of that name; if the field is
        // missing, the child stays created and the FieldType access throws.
        var part = Child<T>(parent, field);
        var f = typeof(ResPageManager).GetField(field);
        // The field's declared type picks the value: a GameObject field gets part.gameObject, a
        // RectTransform field gets the RectTransform, and any other field gets the T component
        // itself.
        f.SetValue(res, f.FieldType == typeof(GameObject) ? part.gameObject : f.FieldType == typeof(RectTransform) ? part.GetComponent<RectTransform>() : (object)part);
        // The active state is applied last, after the field is set.
        part.gameObject.SetActive(active);
        return part;
    }
}
