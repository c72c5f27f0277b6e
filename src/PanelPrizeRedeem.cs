/*
 * Shows one inbox prize in a detail panel and handles claiming it. SetData fills the panel for a
 * real prize, and SetDataItem fills it for an item prize, which is previewed by equipping it on an
 * instantiated character. The redeem button moves Status from 0 to 3 as a confirm step, and a
 * second click sends one of four JsonManager claims. A successful callback sets Status to 1, plays
 * a stamp and marks the matching ListRealPrize entry. The nearest-outlet flow starts location,
 * loads outlets, fetches the closest one and fills a popup that can switch to that outlet's page.
 * Guests get a profile prompt in both flows.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//use for inbox real prize detail
public class PanelPrizeRedeem : MonoBehaviour
{
    //label text
    private const string DAY_LEFT = " Days Left";
    private const string EXPIRED = "Expired";

    public CanvasGroup panelPrizeCanvasGroup;

    public TMPro.TextMeshProUGUI txtTitle;
    public TMPro.TextMeshProUGUI txtOutletName;
    public Image imgPrize;
    public TMPro.TextMeshProUGUI txtDayLeft;
    public TMPro.TextMeshProUGUI txtDescription;
    public Image imgButtonRedeem;
    public TMPro.TextMeshProUGUI txtRedeem;
    public Button btnRedeem;
    /// <summary>
    /// Both this and txtRedeemTexts are indexed by the status value, and this class uses 0, 1 and
    /// 3, so each needs at least four entries.
    /// </summary>
    public Color[] imgButtonRedeemColors;
    public Sprite[] itemFrame;
    public Image frame;

    public string[] txtRedeemTexts;
    public RectTransform imgStamp;
    public RectTransform imgStampItem;

    public RectTransform panel;

    public HomePageManager homePageManager;
    public CanvasManager canvasManager;

    public PopupFeedback popupFeedback;

    public RectTransform nearestLocation;
    public Image imgItem;

    public RectTransform objPrize;

    //nearest popup
    [Header("NearestPopup")]
    public RectTransform popupNearest;
    public Image imgNearest;
    public TMPro.TextMeshProUGUI txtNearest;

    /// <summary>
    /// Guard against repeated nearest-outlet requests. It is set on click and released on a guest
    /// prompt, a location failure or a failed lookup, or one second after the popup is filled.
    /// </summary>
    private bool hasClickedNearestButton;
    /// <summary>
    /// Outlet id from the last closest-outlet reply, read by GotoNearestOutlet.
    /// </summary>
    private int currentOutletId;

    //current real prize model
    public RealPrizeModel Model { get; set; }
    /// <summary>
    /// 0 before the first redeem click, 3 while waiting for the confirming click, 1 once claimed.
    /// It is also the index into the button colours and texts.
    /// </summary>
    public int Status { get; set; }

    //Galnotor and items
    [Header("Galnotor and items")]
    public RectTransform HeroItems;
    public Text txtHeroItemName;
    public Text txtHeroItemDescription;
    public Text txtHeroItemEffect;
    public Image imgHeroItem;
    public Image imgHeroItemFrame;
    public RectTransform[] HeroGalnotors;
    /// <summary>
    /// Set once the character is instantiated, so later previews reuse the same instance even if
    /// Customer.GalnotorType changes.
    /// </summary>
    private bool instantiateGalnotor;
    private RectTransform galnotorHeroHead;
    private RectTransform galnotorHeroHand;
    private RectTransform galnotorHeroBehind;
    public GameObject galnotor;
    /// <summary>
    /// Item instance from the last EquipItem call. SetData hides it so an item preview does not
    /// stay visible over a real prize.
    /// </summary>
    public GameObject item;
    public List<RectTransform> galnotors;
    public RectTransform galnotorParent;
    private RectTransform galnotorCharacter;
    public ItemPanelManager itemPanelManager;
    public GameObject zeusBackInstance;

    private void Update()
    {
        // Unity also reports the Android back button as KeyCode.Escape, so either one closes the
        // panel.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            BackBtnClick();
        }
    }

    public void BackBtnClick()
    {
        popupFeedback.gameObject.SetActive(false);
        popupNearest.gameObject.SetActive(false);
        //click back btn use CANVAS ANIMATION OUT
        canvasManager.PanelPrizeRedeemClose();
        canvasManager.PanelNoticeBtnClose();
        canvasManager.DeactiveInboxPage();
    }

    /// <summary>
    /// set prize data
    /// </summary>
    public void SetData(string title, string outletName, Sprite sprPrize, int dayLeft, string description, int status, RealPrizeModel model, bool isEndless)
    {
        txtTitle.text = title;
        txtOutletName.text = outletName;
        imgPrize.sprite = sprPrize;
        imgPrize.gameObject.SetActive(true);
        objPrize.gameObject.SetActive(true);
        // Endless prizes show no day count. Otherwise dayLeft 5 gives "5 Days Left", and 0 or less
        // gives "Expired".
        if (!isEndless)
        {
            if (dayLeft > 0)
            {
                txtDayLeft.text = dayLeft + DAY_LEFT;
            }
            else
            {
                txtDayLeft.text = EXPIRED;
            }
        } else
        {
            txtDayLeft.text = string.Empty;
        }
        txtDescription.text = description;
        // status picks both the button colour and the label, so it must be a valid index into both
        // arrays.
        imgButtonRedeem.color = imgButtonRedeemColors[status];
        txtRedeem.text = txtRedeemTexts[status];

        //store passed real prize model
        Model = model;
        Status = status;

        //if already claimed then show stamp and disable button
        if (Status == 1)
        {
            imgStamp.gameObject.SetActive(true);
            btnRedeem.interactable = false;
        }
        else
        {
            imgStamp.gameObject.SetActive(false);
            btnRedeem.interactable = true;
        }

        // Hides the character and item left over from an earlier SetDataItem preview.
        // galnotorCharacter stays null until the first preview.
        if (null != galnotorCharacter && galnotorCharacter.gameObject.activeInHierarchy)
        {
            galnotorCharacter.gameObject.SetActive(false);
        }

        if (null != item && item.gameObject.activeInHierarchy)
        {
            item.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// set data for real prize item
    /// </summary>
    public void SetDataItem(string title, string itemName, Sprite sprPrize, string description, int status, RealPrizeModel model)
    {
        nearestLocation.gameObject.SetActive(false);
        txtTitle.text = title;
        // The outlet label is hidden by default and shown again below only for category 1, where
        // it carries MerchantName.
        txtOutletName.gameObject.SetActive(false);
        objPrize.gameObject.SetActive(false);
        // Builds the preview from the parameter, because Model is only assigned further down.
        HeroItemClick(model);
        imgItem.gameObject.SetActive(false);
        // The day-left label is reused to show the item name.
        txtDayLeft.text = itemName;
        txtDescription.text = description;
        imgButtonRedeem.color = imgButtonRedeemColors[status];
        txtRedeem.text = txtRedeemTexts[status];

        //store passed real prize model
        Model = model;
        Status = status;

        //if already claimed then show stamp
        if (Status == 1)
        {
            imgStampItem.gameObject.SetActive(true);
        }
        else
        {
            imgStampItem.gameObject.SetActive(false);
        }

        if (model.Category == 1)//galnotor item
        {
            txtOutletName.gameObject.SetActive(true);
            txtOutletName.text = model.MerchantName;
        }

    }

    //clear used data
    public void ClearData()
    {
        txtTitle.text = string.Empty;
        txtOutletName.text = string.Empty;
        txtDayLeft.text = string.Empty;
        txtDescription.text = string.Empty;
        txtRedeem.text = string.Empty;
        imgStamp.gameObject.SetActive(false);
        imgStampItem.gameObject.SetActive(false);

        // Destroys the texture behind the prize sprite so it is released; the Sprite object itself
        // is only dropped.
        if (imgPrize.sprite != null)
        {
            Destroy(imgPrize.sprite.texture);
        }
        imgPrize.sprite = null;
    }

    public void BtnRedeemClick()
    {
        // A missing isGuest key counts as a guest because the default is 1.
        bool isGuest = PlayerPrefs.GetInt("isGuest", 1) == 1;
        if (isGuest)
        {
            // Records in PlayerPrefs that the profile prompt came from the inbox, before the popup
            // can load HomePage.
            PlayerPrefs.SetInt("fromInboxClick", 1);
            popupFeedback.gameObject.SetActive(true);
            popupFeedback.ShowPopup(PopupFeedback.POPUPTYPE.COMPLETE, "Complete Your Profile", "Complete your profile now to enjoy food deals and discounts!", "My Profile", "Later", GoToProfileSetting, DeactiveFeedbackPopup);
        }
        else
        {
            // The first click only turns the button into its confirm state (colour 1, text 3). The
            // request is sent on the next click while Status is 3. Status 1, or any other value,
            // does nothing.
            if (Status == 0)
            {
                imgButtonRedeem.color = imgButtonRedeemColors[1];
                txtRedeem.text = txtRedeemTexts[3];
                Status = 3;
            }
            else if (Status == 3)
            {
                // PromoDiscount picks the endpoint: 1 and 2 send RealPrizeId, while 3 and every
                // other value send Model.Id, the last with a fixed 2. Status stays 3 until a
                // callback succeeds, so a failed claim can be clicked again.
                if (Model.PromoDiscount == 1)
                {
                    PersistentSingleton<JsonManager>.Instance.claimPCDiscount(ClaimPCDiscountCallBack, PersistentSingleton<GlobalManager>.Instance.Customer.Id, Model.RealPrizeId);
                }
                else if (Model.PromoDiscount == 2)
                {
                    PersistentSingleton<JsonManager>.Instance.claimPCItems(ClaimPCItemsCallBack, PersistentSingleton<GlobalManager>.Instance.Customer.Id, Model.RealPrizeId);
                }
                else if (Model.PromoDiscount == 3)
                {
                    PersistentSingleton<JsonManager>.Instance.claimMerchantGachaponItem(ClaimMerchantGachaponItemsCallBack, PersistentSingleton<GlobalManager>.Instance.Customer.Id, Model.Id);
                }
                else
                {
                    PersistentSingleton<JsonManager>.Instance.HandleRealPrize(ClaimPrizeCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id, Model.Id, 2);
                }
            }
        }
    }

    /// <summary>
    /// On success it marks the prize claimed locally, plays the item stamp and refreshes the
    /// customer through homePageManager. Error 7 means a full backpack and 5 means already claimed;
    /// any other failure shows nothing.
    /// </summary>
    public void ClaimMerchantGachaponItemsCallBack(bool success, SimpleJSON.JObject json)
    {
        if (success)
        {
            imgButtonRedeem.color = imgButtonRedeemColors[1];
            txtRedeem.text = txtRedeemTexts[1];
            ShowStampItemAnimation();
            Model.Status = 1;
            Status = 1;
            // cn_id from the reply selects which ListRealPrize entry to mark. Only the first match
            // changes, and nothing changes if no Id matches.
            int cnId = json["cn_id"].AsInt;
            for (int i = 0; i < PersistentSingleton<GlobalManager>.Instance.Customer.ListRealPrize.Count; i++)
            {
                if (PersistentSingleton<GlobalManager>.Instance.Customer.ListRealPrize[i].Id == cnId)
                {
                    PersistentSingleton<GlobalManager>.Instance.Customer.ListRealPrize[i].Status = 1;
                    break;
                }
            }
            PersistentSingleton<JsonManager>.Instance.GetCustomer(homePageManager.GetCustomerDataCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id);
        }
        else if (json["error_code"].AsInt == 7)
        {
            popupFeedback.gameObject.SetActive(true);
            popupFeedback.ShowPopup(PopupFeedback.POPUPTYPE.INFO, "Out of Space!", "Your backpack has run out of space! Delete an item or increase its space to be able to buy more avatars.", "OK",DeactiveFeedbackPopup);
        }
        else if (json["error_code"].AsInt == 5)
        {
            popupFeedback.gameObject.SetActive(true);
            popupFeedback.ShowPopup(PopupFeedback.POPUPTYPE.INFO, "Oops!", "You have claimed this item", "OK",
                DeactiveFeedbackPopup);
        }
    }
    /// <summary>
    /// Same flow as the gachapon callback, except that a full backpack arrives as error 6.
    /// </summary>
    public void ClaimPCItemsCallBack(bool success, SimpleJSON.JObject json)
    {
        if (success)
        {
            imgButtonRedeem.color = imgButtonRedeemColors[1];
            txtRedeem.text = txtRedeemTexts[1];
            ShowStampItemAnimation();
            Model.Status = 1;
            Status = 1;
            int cnId = json["cn_id"].AsInt;
            for (int i = 0; i < PersistentSingleton<GlobalManager>.Instance.Customer.ListRealPrize.Count; i++)
            {
                if (PersistentSingleton<GlobalManager>.Instance.Customer.ListRealPrize[i].Id == cnId)
                {
                    PersistentSingleton<GlobalManager>.Instance.Customer.ListRealPrize[i].Status = 1;
                    break;
                }
            }
            PersistentSingleton<JsonManager>.Instance.GetCustomer(homePageManager.GetCustomerDataCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id);
        }
        else if (json["error_code"].AsInt == 6)
        {
            popupFeedback.gameObject.SetActive(true);
            popupFeedback.ShowPopup(PopupFeedback.POPUPTYPE.INFO, "Out of Space!", "Your backpack has run out of space! Delete an item or increase its space to be able to buy more avatars.", "OK", DeactiveFeedbackPopup);
        }
        else if (json["error_code"].AsInt == 5)
        {
            popupFeedback.gameObject.SetActive(true);
            popupFeedback.ShowPopup(PopupFeedback.POPUPTYPE.INFO, "Oops!", "You have claimed this item", "OK", DeactiveFeedbackPopup);
        }
    }

    /// <summary>
    /// Plays the prize stamp rather than the item stamp. Unlike the item callbacks, it neither
    /// refreshes the customer nor shows a popup on failure.
    /// </summary>
    public void ClaimPCDiscountCallBack(bool success, SimpleJSON.JObject json)
    {
        if (success)
        {
            imgButtonRedeem.color = imgButtonRedeemColors[1];
            txtRedeem.text = txtRedeemTexts[1];
            ShowStampAnimation();
            Model.Status = 1;
            Status = 1;
            int cnId = json["cn_id"].AsInt;
            for (int i = 0; i < PersistentSingleton<GlobalManager>.Instance.Customer.ListRealPrize.Count; i++)
            {
                if (PersistentSingleton<GlobalManager>.Instance.Customer.ListRealPrize[i].Id == cnId)
                {
                    PersistentSingleton<GlobalManager>.Instance.Customer.ListRealPrize[i].Status = 1;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Matches the list entry by crp_id instead of cn_id, and sets both Status and that entry to 1.
    /// </summary>
    public void ClaimPrizeCallback(bool success, SimpleJSON.JObject json)
    {
        if (success)
        {
            imgButtonRedeem.color = imgButtonRedeemColors[1];
            txtRedeem.text = txtRedeemTexts[1];
            ShowStampAnimation();
            Status = 1;
            int crpId = json["crp_id"].AsInt;
            for (int i = 0; i < PersistentSingleton<GlobalManager>.Instance.Customer.ListRealPrize.Count; i++)
            {
                if (PersistentSingleton<GlobalManager>.Instance.Customer.ListRealPrize[i].Id == crpId)
                {
                    PersistentSingleton<GlobalManager>.Instance.Customer.ListRealPrize[i].Status = 1;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Reports through callback whether a fix is available. When location is turned off by the
    /// user, the popup is shown, callback is never called and hasClickedNearestButton is released.
    /// </summary>
    public IEnumerator StartLocationService(System.Action<bool> callback)
    {
        if (!Input.location.isEnabledByUser)
        {
            popupFeedback.gameObject.SetActive(true);
            popupFeedback.ShowPopup(PopupFeedback.POPUPTYPE.LOCATION, "Psst!", "Galnotor needs access to your location. Please turn on your location services in your device settings.", "Go to Settings", "No Thanks", GoToLocationSetting, DeactiveFeedbackPopup);
            hasClickedNearestButton = false;

            yield break;
        }

        // Starts the service and polls once a second while it initialises, giving up with false
        // after 30 polls (about 30 s).
        Input.location.Start();

        int maxWait = 30;
        while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0)
        {
            yield return new WaitForSeconds(1f);
            maxWait--;
        }
        if (maxWait < 1)
        {
            callback(false);
            yield break;
        }

        // Failed reports false; any other status, such as Running, reports true.
        if (Input.location.status == LocationServiceStatus.Failed)
        {
            callback(false);
            yield break;
        }
        callback(true);
    }

    public void GoToProfileSetting()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        DeactiveFeedbackPopup();
        // Loads HomePage so the guest can complete the profile.
        PersistentSingleton<GlobalManager>.Instance.LoadLevelWithoutAnimation("HomePage");
    }

    public void BtnFindNearestOutletClick()
    {
        if (!hasClickedNearestButton)
        {
            // Set before any branch, so a second tap during the asynchronous location and network
            // steps is ignored.
            hasClickedNearestButton = true;
            bool isGuest = PlayerPrefs.GetInt("isGuest", 1) == 1;
            if (isGuest)
            {
                PlayerPrefs.SetInt("fromInboxClick", 1);
                popupFeedback.gameObject.SetActive(true);
                popupFeedback.ShowPopup(PopupFeedback.POPUPTYPE.COMPLETE, "Complete Your Profile", "Complete your profile now to enjoy food deals and discounts!", "My Profile", "Later", GoToProfileSetting, DeactiveFeedbackPopup);
                hasClickedNearestButton = false;
            }
            else
            {
                StartCoroutine(StartLocationService(DownloadFirstOutlets));
            }
        }
    }

    //first get outlet
    public void DownloadFirstOutlets(bool success)
    {
        if (success)
        {
			// GetClosestOutlet runs once the outlet list is loaded, and it reads the last fix from
			// the location service started earlier.
			PersistentSingleton<OutletLoader>.Instance.GetOutletsV2(GetClosestOutlet);
        }
        else
        {
            ShowPopupSettingLocation();
            hasClickedNearestButton = false;
        }
    }

    public void DeactiveFeedbackPopup()
    {
        popupFeedback.gameObject.SetActive(false);
    }

    public void ShowPopupSettingLocation()
    {
        popupFeedback.gameObject.SetActive(true);
        popupFeedback.ShowPopup(PopupFeedback.POPUPTYPE.LOCATION, "Psst!", "Galnotor needs access to your location. Please turn on your location services in your device settings.", "Go to Settings", "No Thanks", GoToLocationSetting, DeactiveFeedbackPopup);
    }

    public void GoToLocationSetting()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        DeactiveFeedbackPopup();
        // Hides the loading animation at once before leaving for the settings screen.
        PersistentSingleton<GlobalManager>.Instance.HideLoadingAnimationImmediately();
        // Passes the Android location-source settings action to AndroidNative.OpenSettingsPage.
        AndroidNative.OpenSettingsPage("android.settings.LOCATION_SOURCE_SETTINGS");
    }

    public void GetClosestOutlet()
    {
        // Needs Model set by SetData or SetDataItem and the location service running. It sends the
        // customer id, the prize's CustomerRealPrizeId, the last latitude and longitude, and
        // PromoDiscount.
        PersistentSingleton<JsonManager>.Instance.GetClosestOutlet(GetClosestOutletCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id, Model.CustomerRealPrizeId, Input.location.lastData.latitude, Input.location.lastData.longitude, Model.PromoDiscount);
    }

    public void GotoNearestOutlet()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        // Fades the panel out over 0.5 s while it is closed and the outlet id is handed to
        // GlobalManager.
        panelPrizeCanvasGroup.DOFade(0,0.5f);
        canvasManager.PanelPrizeRedeemClose();

        DeactiveNearestPopup();
        
        PersistentSingleton<GlobalManager>.Instance.CurrentResId = currentOutletId;

        //reference the manager in resPage
        canvasManager = GameObject.FindGameObjectWithTag("CanvasManager").GetComponent<CanvasManager>();
       
        // The tag lookup above replaces the inspector-assigned canvasManager for every later call
        // in this panel.
        canvasManager.SwitchToResPageFromInbox();       
        PersistentSingleton<GlobalManager>.Instance.ShowLoadingAnimation();
    }

    public void GetClosestOutletCallback(bool success, SimpleJSON.JObject json)
    {
        if (success)
        {
            PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
            // The popup is shown before the image loads. An invalid image URI skips
            // GetOutletImage, so the name is set and the guard released here.
            PersistentSingleton<GlobalManager>.Instance.CurrentResId = json["outlet_id"].AsInt;

            // The popup is activated here, and GetOutletImage then pops it in before filling it.
            popupNearest.gameObject.SetActive(true);

            string imgUri = (string)json["image1"];
            string name = (string)json["outlet_name"];
            // Kept for GotoNearestOutlet, which writes it to CurrentResId again.
            currentOutletId = json["outlet_id"].AsInt;
            Uri uri = null;
            // A missing or relative image1 value fails TryCreate and skips the download.
            if (Uri.TryCreate(imgUri, UriKind.Absolute, out uri) && null != uri)
            {
                StartCoroutine(GetOutletImage(uri, name));
            }
            else
            {
                txtNearest.text = name;
                // Releases the guard one second later rather than at once.
                StartCoroutine(FlagNearestButton());
            }
        }
        else
        {
            // No popup on failure; the guard is released so the button can be tried again.
            hasClickedNearestButton = false;
        }
    }

    public IEnumerator GetOutletImage(Uri uri, string outletName)
    {
        // Pops the popup in over 0.2 s and waits slightly longer before writing the name.
        PersistentSingleton<UIUtility>.Instance.PopOut(popupNearest, 0.2f);
        yield return new WaitForSeconds(0.25f);
        txtNearest.text = outletName;
        Sprite sprite = null;
        BestHTTP.HTTPRequest request = new BestHTTP.HTTPRequest(uri);
        // Checks BestHTTP's cache first. A cached response becomes a sprite without a network
        // request and is disposed straight away.
        BestHTTP.HTTPResponse response = BestHTTP.Caching.HTTPCacheService.GetFullResponse(request);
        if (response != null)//already cached
        {
            // The sprite covers the whole texture, with its pivot at the bottom-left corner
            // (Vector2.zero).
            sprite = Sprite.Create(response.DataAsTexture2D, new Rect(0.0f, 0.0f, response.DataAsTexture2D.width, response.DataAsTexture2D.height), Vector2.zero);
            imgNearest.sprite = sprite;
            response.Dispose();
            response = null;
        }
        else
        {
            request.Send();
            // Waits for the request to end. If it did not finish, imgNearest keeps whatever sprite
            // it already had.
            yield return StartCoroutine(request);
            if (request.State == BestHTTP.HTTPRequestStates.Finished)
            {
                sprite = Sprite.Create(request.Response.DataAsTexture2D, new Rect(0.0f, 0.0f, request.Response.DataAsTexture2D.width, request.Response.DataAsTexture2D.height), Vector2.zero);
                imgNearest.sprite = sprite;
            }
        }
        // Both paths release the request and then free the guard after one second.
        request.Dispose();
        request = null;
        StartCoroutine(FlagNearestButton());
    }

    private IEnumerator FlagNearestButton()
    {
        yield return new WaitForSeconds(1f);
        hasClickedNearestButton = false;
    }

    public void ShowStampAnimation()
    {
        imgStamp.gameObject.SetActive(true);
        // Starts at four times size and shrinks to 1 over 0.2 s, then the whole panel shakes for
        // 0.3 s with strength 20.
        imgStamp.localScale = new Vector3(4, 4, 0);

        Sequence seq = DOTween.Sequence();
        seq.Append(imgStamp.DOScale(1, 0.2f));
        seq.Append(panel.DOShakePosition(0.3f, 20, 20, 30));
    }

    public void ShowStampItemAnimation()
    {
        imgStampItem.gameObject.SetActive(true);
        imgStampItem.localScale = new Vector3(4, 4, 0);

        // Same animation as ShowStampAnimation, applied to the item stamp.
        Sequence seq = DOTween.Sequence();
        seq.Append(imgStampItem.DOScale(1, 0.2f));
        seq.Append(panel.DOShakePosition(0.3f, 20, 20, 30));
    }

    public void DeactiveNearestPopup()
    {
        popupNearest.gameObject.SetActive(false);
    }

    public void HeroItemClick(RealPrizeModel model)
    {
        FillHeroItemInfo(model);
        // Centres HeroItems on screen: a 1080×1920 screen gives the point (540, 960) at the
        // camera's near plane. Integer division drops the half pixel on odd sizes.
        HeroItems.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, Camera.main.nearClipPlane));
    }

    public void FillHeroItemInfo(RealPrizeModel model)
    {
        // The character prefab is picked by the customer's GalnotorType index only on the first
        // call. SetParent with false keeps its prefab-local layout before the position and scale
        // are reset.
        if(!instantiateGalnotor)
        {
            galnotorCharacter = Instantiate(galnotors[PersistentSingleton<GlobalManager>.Instance.Customer.GalnotorType], Vector3.zero, Quaternion.identity);
            instantiateGalnotor = true;
        }
        galnotorCharacter.transform.SetParent(galnotorParent, false);
        galnotorCharacter.gameObject.SetActive(true);
        galnotorCharacter.transform.localPosition = new Vector3(0, 0, 0);
        galnotorCharacter.transform.localScale = Vector3.one;

        // ItemType 0 goes to the Top slot and 1 to RightHand. Any other type shows the character
        // with nothing equipped.
        if (model.ItemType == 0)
        {
            EquipItem(model.ItemId, "Top");
        }
        else if (model.ItemType == 1)
        {
            EquipItem(model.ItemId, "RightHand");
        }
    }

    public void EquipItem(int id, string type)
    {
        // Takes the first object tagged GalnotorAnimation. It must have Top, RightHand and Behind
        // children, because a null FindChild result throws when .gameObject is read.
        galnotor = GameObject.FindGameObjectWithTag("GalnotorAnimation");     

        DestroyPreviousItems();
        
        // id indexes itemPanelManager.Items directly, so it must be in range.
        item = Instantiate(itemPanelManager.Items[id]);

        GameObject parentItem = galnotor.transform.FindChild(type).gameObject;
        // Parenting keeps world space, but the local scale, position and rotation are reset right
        // after, so the item sits at the slot's origin.
        item.transform.SetParent(parentItem.transform);

        item.transform.localScale = Vector3.one;
        item.transform.localPosition = new Vector3(0, 0, 0);
        item.transform.localRotation = Quaternion.identity;
        item.gameObject.SetActive(true);

        //***** If the item has a back part, it replaces what is behind the character *****//
        GameObject Behind = galnotor.transform.FindChild("Behind").gameObject;
        // A negative back id means the item has no back part, so Behind stays empty after
        // DestroyPreviousItems.
        int backId = itemPanelManager.GetBackItemId(id);
        if (backId >= 0)
        {
            if (Behind.transform.childCount > 0)
            {
                Destroy(Behind.transform.GetChild(0).gameObject);
            }

            // The back part is placed at Behind's origin at unit scale.
            zeusBackInstance = Instantiate(itemPanelManager.ItemBacks[backId], Vector3.zero, Quaternion.identity);
            zeusBackInstance.transform.SetParent(Behind.transform, false);
            zeusBackInstance.gameObject.SetActive(true);
            zeusBackInstance.transform.localPosition = new Vector3(0, 0, 0);
            zeusBackInstance.transform.localScale = Vector3.one;
        }
    }

    public void DestroyPreviousItems()
    {
        GameObject top = galnotor.transform.FindChild("Top").gameObject;
        // Object.Destroy takes effect at the end of the frame, so childCount and GetChild(i) stay
        // stable while the loop walks every child.
        for (int i = 0; i < top.transform.childCount; i++)
        {
            Destroy(top.transform.GetChild(i).gameObject);
        }

        GameObject rightHand = galnotor.transform.FindChild("RightHand").gameObject;
        for (int i = 0; i < rightHand.transform.childCount; i++)
        {
            Destroy(rightHand.transform.GetChild(i).gameObject);
        }

        GameObject behind = galnotor.transform.FindChild("Behind").gameObject;
        for (int i = 0; i < behind.transform.childCount; i++)
        {
            Destroy(behind.transform.GetChild(i).gameObject);
        }
    }
}
