/*
 * Drives one outlet's page in a Unity app. It fetches the outlet and then its discounts through
 * JsonManager callbacks, and fills the texts, image slider, map marker and discount list. It then
 * handles check-in, PIN-based redemption, favourites and external links. CheckInternetConnection
 * must run first, because it creates the discount lists, captures the redemption page's resting
 * position and seeds the gachapon weights that later callbacks rely on. Most flows are DOTween
 * sequences whose completion callbacks start the next step, and PlayerPrefs keys carry tutorial
 * progress and the last redemption across sessions. After a redemption at certain outlets a
 * gachapon button leads to a weighted random draw, a server grant and a staged capsule animation.
 */
#pragma warning disable 0414

using DG.Tweening;
using DG.Tweening.Core;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// The methods below dereference the Inspector-assigned references without null checks, so every
/// serialized field used by a flow has to be wired in the scene before that flow runs.
/// </summary>
public class ResPageManager : MonoBehaviour {

	/// <summary>
	/// Refreshed when the page is left through BackBtnClick and when TurnOffTutorial ends the
	/// tutorial.
	/// </summary>
	public SwipeDetector swipeDetector;
    #region Gameobject

    [Space (10)]
    [Header ("Restaurant")]
    //Restaurant
    public Text txtName;
    public Text txtHeader;
    public RawImage imgAvatar;
    public Text txtAddress;
    public Text txtDescription;
    public Text txtCuisine;
    public Text txtHours;
    public Text txtGoodFor;
    public Text txtPrice;
    public GameObject btnMore;
    public RectTransform objCloseNotice;
    public RectTransform objMid;
    public RectTransform objTop;
    public PanelPrizeRedeem prizePanel;

    [Header ("discount")]
    //discount
    [Space (10)]
    public GameObject discountContent;
    /// <summary>
    /// CreateSlideDiscount clones discountPrefabFirst for the last discount in the list and
    /// discountPrefab for every other one.
    /// </summary>
    public ResPageDiscountObj discountPrefab;
    public ResPageDiscountObj discountPrefabFirst;
    public HorizontalScrollSnap discountSlider;
    /// <summary>
    /// Cards built by CreateSlideDiscount, kept so DestroyTexture can release each card's texture.
    /// The list is created in CheckInternetConnection, so it is null until that has run.
    /// </summary>
    List<ResPageDiscountObj> discountObjs;
    public LayoutElement layoutListDiscount;
    /// <summary>
    /// rectCheckin is placed below the discount cards when at least one discount exists;
    /// rectCheckinFirst takes the top slot instead when there are none. Only one of the two is
    /// active at a time.
    /// </summary>
    public RectTransform rectCheckin;
    public RectTransform rectCheckinFirst;
    /// <summary>
    /// Copy of layoutListDiscount.preferredHeight written by FixDiscountListHeight.
    /// </summary>
    public float layoutListDiscountHeight;
    public float layoutListDiscountHeightExpanded;
    public GameObject btnMore2;

    [Header ("Slider")]
    //Slider
    [Space (10)]
    public GameObject imageSlideContent;
    public RectTransform imageSlidePrefab;
    public HorizontalScrollSnap imageSlider;

    [Header ("PIN Code")]
    //PIN
    [Space (10)]
    public List<InputField> inputFieldPinCodes;

    [Space (10)]
    [Header ("Redemtion")]
    public RectTransform redemtionPage;
    public Image imgRedemtionMeat;
    public CanvasGroup groupRedemtionInfo;
    public Image btnBackRedemption;
    public RectTransform btnGachapon;
    public CanvasGroup txtTermAndConditions;
    public Text txtTermAndConditionsContent;
    public ParticleSystem effectButtonGlow;
    bool isRedeemFreeGachapon = false;

    [Space (10)]
    [Header ("RedemtionEffect")]
    public CanvasGroup objRedemtionMerchantInfo;
    public Text txtRedemtionMerchantName;
    public Text txtRedemtionDiscountName;
    public Animator animRedemption;
    public Text txtFeeding;
    public CanvasGroup groupRedemtionCountdown;
    public RectTransform rectRedemtionReward;
    public Image imgHeart;
    public TextMeshProUGUI txtExpGain;
    const string STR_FEEDING_GALNOTOR = "Feeding Your Galnotor!";
    const string STR_DONE = "Done!";
    /// <summary>
    /// Animator state name cross-faded on imgRedemtionMeat and on animRedemption to start the
    /// feeding animation.
    /// </summary>
    const string STR_REDEMPTION_EFFECT = "RedemptionEffect";

    public RectTransform objRedemptionEffect;
    public Image imgRedemptionEffectDarken;
    public Image imgHeartCheckIn;

    [Space (10)]
    [Header ("RedemtionPopup")]
    public Text txtTitle;
    public Text txtContent;
    public GameObject redemtionPopup;

    [Space (10)]
    [Header ("Moving When Click More Description")]
    public RectTransform bigContent;
    public RectTransform moveContent;

    [Space (10)]
    [Header ("Moving When Click Discount More Description")]
    public Animator discountMoveContentAnimator;
    public Image discountBottom;
    public HorizontalScrollSnap discountScrollSnap;

    [Space (10)]
    [Header ("Map")]
    public Button btnMap;
    public OnlineMaps resMap;
    /// <summary>
    /// Placeholders in order: user latitude, user longitude, outlet latitude, outlet longitude,
    /// filled in OpenGoogleMapCallback.
    /// </summary>
    const string GOOGLE_MAP_DIRECTION_URL = "http://maps.google.com/maps?saddr={0},{1}&daddr={2},{3}";
    /// <summary>
    /// {0} receives the reward amount chosen in ActiveRedemtionPopup.
    /// </summary>
    const string REDEMTION_REWARD = "You have just gained {0} <color=#FF9D21FF>EXP</color> and have fully recharged your Galnotor's energy";

    [Space (10)]
    [Header ("Deactive when no discount")]
    public RectTransform objDiscount;
    public RectTransform objBottom;
    public RectTransform objBtnNom;
    public RectTransform objBtnMore2;

    [Space (10)]
    [Header ("Popup Feedback")]
    public PopupFeedback popupFeedback;

    [Space (10)]
    [Header ("Tutorial")]
    public RectTransform objTutorial;
    public PanelTutorial panelTutorial;
    public RectTransform imgDefaultTutorial;
    public Canvas objTutorialDiscount;
    public GameObject btnCheckIn;
    public RectTransform objTutorialCheckIn;
    public PanelTutorialV2 panelTutorialDiscount;
    public ResPageDiscountObj discountPrefabTutorial;
    public TutorialGlow btnNomDiscountGlow;
    public RectTransform panelDarkenTutorialDiscount;
    public PanelTutorialV2 panelTutorialRedeem;
    public RectTransform panelDarkenTutorialRedeem;
    public RectTransform panelEndTutorial;
    public PanelTutorialV2 panelTutorialCheckIn;
    bool canContinueTutorial = false;
    public Button btnFavoriteTutorial;
    bool isPlayingTutorial = false;

    [Space (10)]
    [Header ("PIN")]
    //PIN
    public InputField inputPINRedemption;
    public Text[] txtPinNumbers;

    [Space (10)]
    [Header ("Favourites")]
    public Image btnFavourite;
    public Sprite sprRedHeart;
    public Sprite sprEmptyHeart;

    [Space (10)]
    [Header ("Check in")]
    public RectTransform checkInPage;
    public Text txtCheckInOutletName;
    public Text txtCheckInOutletSlogan;
    public InputField inputPINCheckIn;
    public Text[] txtCheckInPinNumbers;

    [Space (10)]
    [Header ("Contact")]
    public Text txtPhoneNumber;
    public Text txtWebsite;
    public Text txtFacebook;

    [Space (10)]
    [Header ("Content")]
    public RectTransform objContentTop;
    public RectTransform objContentMid;
    public RectTransform objContentImageSlide;
    public RectTransform objContentBottom;
    public RectTransform objContentBottomInfo;
    public RectTransform objOperatingHoursContent;
    public RectTransform objCall;
    public RectTransform objWeb;
    public RectTransform objFB;
    [Space (10)]
    [Header ("CanvasManager")]
    public CanvasManager canvasManager;
    /// <summary>
    /// tel: URL passed to Application.OpenURL with the number shown in txtPhoneNumber.
    /// </summary>
    const string MAKE_PHONE_CALL = "tel://{0}";

    [Space (10)]
    [Header ("Others")]
    public Sprite defaultAvatar;
    /// <summary>
    /// Counted down by Update and wrapped back to 60 seconds each time it runs out.
    /// </summary>
    float refreshTime = default(float);
    /// <summary>
    /// fullDescription holds the whole text; shortDescription is the version cut at 100 characters
    /// that is shown until BtnMoreClick expands it.
    /// </summary>
    string fullDescription;
    string shortDescription;
    string outletDistrict;
    /// <summary>
    /// Untruncated outlet name, shown on the redemption screen; the header labels get a copy cut to
    /// 20 characters.
    /// </summary>
    string outletName;
    string outletSlogan;
    /// <summary>
    /// Full URLs opened by OpenWebsite and OpenFacebook; the on-screen labels show copies cut to 35
    /// characters.
    /// </summary>
    string outletWebsite;
    string outletFacebook;
    GoogleMapLocation location;
    public RectTransform mainContent;
    float descriptionChange = default(float);
    float discountDesChange = default(float);
    Vector3 oldInboxPage = default(Vector3);
    /// <summary>
    /// Resting position of the redemption page, captured in CheckInternetConnection. Both the
    /// redemption page and the check-in page slide back to it when hidden, and the redemption page
    /// is reset to it before sliding in.
    /// </summary>
    Vector3 oldRedemtionPage = default(Vector3);
    bool isFavourite = default(bool);
    /// <summary>
    /// True after a redemption location check passes, false after a check-in one;
    /// ActiveRedemtionPopup uses it to pick the sound and the reward of 20 or 5.
    /// </summary>
    bool isRedemtion = default(bool);
    /// <summary>
    /// Seconds left in the 120-second redemption window, as returned by CheckIsRedeeming in
    /// ShowIsRedeeming. ActiveRedemtionEffect hands it to the countdown when it replays the effect
    /// without coming from the redemption page.
    /// </summary>
    double lastMakeRedemptionTime;
    /// <summary>
    /// Delegate that GetCustomerDataCallback passes to Customer.SetData. Each flow that requests a
    /// customer reload assigns it first, so whatever was assigned last is what gets passed.
    /// </summary>
    CustomerModel.SetValueCallback SetValueCallback;


	/// <summary>
	/// Frames counted by Update while canvasManager.fromTutorialRest is set.
	/// </summary>
	int tutorialRestFrames = default(int);

    #endregion

    #region Properties 
    public bool HasExpanded { get; set; }

    /// <summary>
    /// Set by showNotification after a gachapon reward and cleared in CheckInternetConnection.
    /// </summary>
    public bool notficationSent { get; set; }
    public bool IsRedemtionPageHidden { get; set; }
    public bool IsRedemtionPopupHidden { get; set; }
    public bool IsMapPageHidden { get; set; }
    public bool IsMoreDescription { get; set; }
    public bool IsMoreDescription2 { get; set; }
    public List<ResPageDiscountModel> DiscountModels { get; set; }
    /// <summary>
    /// When true, the middle scroll area is offset below the closed notice instead of below the top
    /// bar, in AddSlideImageItem.
    /// </summary>
    public bool IsClosed { get; set; }
    public bool IsOtherExpanding { get; set; }
    #endregion
    #region Gachapon Variables
    [Space (10)]
    [Header ("Gachapon")]
    public RectTransform foreground;
    public RectTransform foreground2;
    public RectTransform panelDarken;
    public RectTransform panelOverlay;
    public RectTransform Knob;
    public RectTransform luckyBall;
    public RectTransform box;
    public RectTransform enlargeBall;
    public RectTransform itemPopup;
    public RectTransform itemPopup2;
    public RectTransform itemGlow;
    public RectTransform itemRareGlow;
    public RectTransform itemCommonGlow;
    public RectTransform itemMerchantGlow;
    public RectTransform gachaponMoving;
    public RectTransform ballTop;
    public Animation animSuperRareShinyRotation;
    public Animation animRareShinyRotation;
    public Animation animEnlargeBall;
    public Animation animPokeBall;
    [Space(10)]
    public RectTransform BigPokeBall;
    public RectTransform BigPokeBallTop;
    public RectTransform BigPokeBallBottom;
    public RectTransform BigPokeBallFlash;
    [Space(10)]
    public RectTransform PanelDarken2;
    public TextMeshProUGUI txtCongratz;
    public TextMeshProUGUI txtHeroName;
    public RectTransform objMerchantText;
    public RectTransform objSuperRareText;
    public RectTransform objRareText;
    public RectTransform objCommonText;
    public Animation animKnob;
    public Animation animLuckyBall;
    public Animation animDarken;
    public Collider2D gachapon;
    public Rigidbody2D gachaponBody;
    public EffectShiny effectShiny;
    public EffectShiny effectRareShiny;
    public EffectShiny effectMerchantShiny;
    public EffectShinyBall effectShinyBall;
    [Space(10)]
    public RectTransform capsule0;
    public RectTransform capsule1;
    public RectTransform capsule2;
    public RectTransform capsule3;
    public RectTransform capsule4;
    public RectTransform capsule5;
    public RectTransform capsule6;
    public RectTransform capsule7;
    public ParticleSystem[] heroEffects;
    [Space(10)]
    public ParticleSystem effectSuperRareGlow;
    public ParticleSystem effectRareGlow;
    public ParticleSystem effectCommonGlow;
    public ParticleSystem effectMerchantGlow;
    public ParticleSystem effectSparkle;
    /// <summary>
    /// Set once ShowHeroItem has queued the reward display; HideNewLevel ignores calls until then.
    /// </summary>
    bool canHideEffect = false;
    /// <summary>
    /// Values match the constants of the things struct; BtnAnimKnob, luckyBall2 and ShowHeroItem
    /// branch on it to choose ball sprites, the reveal animation and the rarity label.
    /// </summary>
    public int ballIndex = 0; //0=common,1=rare,2=superrare,3=merchant
    public Sprite[] luckyBallSprite;
    public Sprite[] BigPokeBallSprite;
    public Sprite[] HeroItemsSprite;
    /// <summary>
    /// Set when the super-rare item is 60, which adds itemPopup2 with item 88's sprite to the
    /// reveal; cleared in HideNewLevelHelper.
    /// </summary>
    bool isIronman = false;
    /// <summary>
    /// Set for items 64 and 66, whose glows in rareBallAnim and merchantBallAnim grow to scale 1
    /// instead of 1.5; cleared in HideNewLevelHelper.
    /// </summary>
    bool isSpecialItem = false;
    public EffectShiny shinytext;
    /// <summary>
    /// BtnBuyGachapon picks one id uniformly from the array that matches the rarity returned by
    /// RandomWeighted.
    /// </summary>
    int[] commonItems = new int[] { 70, 71, 72, 73, 76, 77, 78, 79, 80, 81, 82, 83, 84, 85, 86, 87 };
    int[] rareItems = new int[] { 52, 53, 54, 55, 56, 57, 58, 59, 64, 65, 66, 67, 68, 69 };
    int[] superRareItems = new int[] { 50, 51, 60, 61, 62, 63, 74, 75 };
    int[] merchItems = new int[] { 21, 22, 23, 24, 25, 27, 28, 29, 30, 31, 88, 89 };
    /// <summary>
    /// Pools used by checkExistingMerchantItem, which indexes them with 0 and 1, so each needs at
    /// least two entries.
    /// </summary>
    int[] curryItems = new int[] { 22, 23 };
    int[] scoopItems = new int[] { 88, 89 };
    /// <summary>
    /// Rarity of the current draw, kept so AddGachaponItemCallback can branch on it when the server
    /// answers.
    /// </summary>
    private int rarity = 0;
    /// <summary>
    /// Weight per rarity index for RandomWeighted, with weightTotal as their sum; rebuilt by
    /// RandomSetup or RandomSetupWithoutMerchant.
    /// </summary>
    private int[] weights = null;
    private int weightTotal = 0;
    /// <summary>
    /// Item id shown by testGachaponFunc.
    /// </summary>
    public int testGachapon;
    public ItemPanelManager itemPanelManager;
    public RectTransform objGachaponFront;
    public RectTransform objGachaponBackLayer;
    public RectTransform objGachaponFrontLayer;
    public RectTransform objGachaponBackEffects;
    public RectTransform bottomLine;
    public NotificationDropDown notification;
    #endregion

    #region Init

    public void Awake () {

	}

    void Start () {}

    /// <summary>
    /// Entry point for showing the page. With no connection it shows a popup whose OK button calls
    /// this method again, so the check repeats until a connection exists. With a connection it
    /// resets the page state and starts loading; the lists and oldRedemtionPage set here are used
    /// by later callbacks, so GetRestaurant must not run before this.
    /// </summary>
    public void CheckInternetConnection () {
        if (!PersistentSingleton<GlobalManager>.Instance.CheckInternetConnection ()) {
            popupFeedback.gameObject.SetActive (true);
            popupFeedback.ShowPopup (7, "Yikes!", "You are not connected to any network! Galnotor requires a connection to continue.", "Got it!",
                new PopupFeedback.FunctionOk (CheckInternetConnection));
        } else {
            // Restores the four-rarity weights, which checkExistingMerchantItem may have replaced
            // with the three-rarity table during an earlier draw.
            RandomSetup ();
            popupFeedback.gameObject.SetActive (false);
            mainContent.anchoredPosition = new Vector2 (0, 0);
            refreshTime = 60f;
            DiscountModels = new List<ResPageDiscountModel> ();
            discountObjs = new List<ResPageDiscountObj> ();
            // Captured here, before ActiveRedemtionPage or ActiveRedemtionEffect move the page, as
            // the position the page returns to.
            oldRedemtionPage = redemtionPage.anchoredPosition;
            IsMoreDescription = false;
            IsMoreDescription2 = false;
            isPlayingTutorial = false;
            notficationSent = false;
            GetRestaurant ();
        }

    }

    void Update () {
		// Keeps canvas 9 active for 20 frames after canvasManager flags a return from the
		// tutorial, then clears the flag; the counter is reset so the next return gets its own 20
		// frames.
		if (canvasManager.fromTutorialRest == true) {
			canvasManager.canvases[9].SetActive(true);
			tutorialRestFrames = tutorialRestFrames + 1;
			if (tutorialRestFrames == 20) {
				tutorialRestFrames = 0;
			canvasManager.fromTutorialRest = false;

			}
		}

        // Subtracts this frame's time and restarts the 60-second cycle when it reaches zero.
        if ((refreshTime -= Time.deltaTime) <= 0) {
            refreshTime = 60f;
        }

        // Unity reports the Android back button as Escape, so both route through BackBtnClick.
        if (Input.GetKeyUp (KeyCode.Escape)) {
            BackBtnClick ();
        }

    }

    /// <summary>
    /// Two paths keyed on the TutorialTapRestaurantCard preference. While it is 0, the page gets a
    /// fixed sample discount and the scripted tutorial starts without any server call. Once it is
    /// 1, the outlet is requested and the page is filled in GetRestaurantCallBack, which chains
    /// into the discount request.
    /// </summary>
    public void GetRestaurant () {
        if (PlayerPrefs.GetInt ("TutorialTapRestaurantCard", 0) == 0) {
            // Scrolling and the map button are locked so the scripted tutorial controls the view;
            // EndRedeemTutorial unlocks scrolling again.
            objMid.GetComponent<ScrollRectEx> ().enabled = false;
            btnMap.enabled = false;

            // HDR and a bloom threshold of 1 are applied on both paths.
            Camera.main.hdr = true;
            Camera.main.GetComponent<Bloom> ().bloomThreshold = 1.0f;

            imgDefaultTutorial.gameObject.SetActive (true);
            // The sample card is parented before rectCheckin is made first sibling, which leaves
            // the sample card at child index 1; StartTutorial taps that index.
            discountPrefabTutorial.transform.SetParent (discountContent.transform);
            discountPrefabTutorial.GetComponent<RectTransform> ().localPosition = new Vector3 (0, 0, 0);
            discountPrefabTutorial.transform.localScale = Vector3.one;
            discountPrefabTutorial.gameObject.SetActive (true);
            // No outlet has been fetched on this path, so outletDistrict still holds its earlier
            // value, which is null on a first load.
            discountPrefabTutorial.SetValue (null, 0, "1-For-1 Buns", "1-For-1 Buns for Fun", null, 100, outletDistrict, "1 days", 1440,
                "Have some buns under the sun for fun with Gabee!");

            rectCheckin.gameObject.SetActive (true);
            rectCheckin.SetParent (discountContent.transform);
            rectCheckin.SetAsFirstSibling ();
            // -300 places the check-in card below the single sample card, and
            // FixDiscountListHeight(1) gives the list 1 * 400 + 500 = 900 units.
            rectCheckin.localPosition = new Vector3 (0, -300, 0);
            rectCheckin.localScale = Vector3.one;
            FixDiscountListHeight (1, false);

            rectCheckinFirst.gameObject.SetActive (false);

            // The middle area starts below the top bar, as for an open outlet.
            objMid.offsetMax = new Vector2 (0, -objTop.rect.height);
            objCloseNotice.gameObject.SetActive (false);

            // Content height is recomputed at end of frame, after layout has sized the sections.
            StartCoroutine (FixMainContentHeight ());

            StartTutorial ();

        } else {
            Camera.main.hdr = true;
            objMid.GetComponent<ScrollRectEx> ().enabled = true;
            Camera.main.GetComponent<Bloom> ().bloomThreshold = 1.0f;

            btnMap.enabled = true;

            // The loading animation stays up until the last slider image is created in
            // AddSlideImageItem.
            canvasManager.ShowLoadingAnimation ();
            if (PersistentSingleton<GlobalManager>.Instance.CurrentResId > 0) {
                PersistentSingleton<JsonManager>.Instance.GetRestaurant (GetRestaurantCallBack,
                PersistentSingleton<GlobalManager>.Instance.CurrentResId);
            } else {
                PersistentSingleton<JsonManager>.Instance.GetRestaurant (GetRestaurantCallBack, 4); //default outlet id = 4
            }
        }
    }

    /// <summary>
    /// Builds the display strings from the outlet JSON, hands them to SetValue, then places the map
    /// marker. On failure nothing on the page changes.
    /// </summary>
    public void GetRestaurantCallBack (bool success, JObject json) {
        if (success) {
            string fullAddress = (string) json["address"] + " " + (string) json["postal_code"];
            JArray servingHours = json["serving_hour"].AsArray;
            string servingHoursString = string.Empty;
            string multipleDays = string.Empty;
            string endDaysSingle = string.Empty;
            // Consecutive days with identical durations are merged into one line. Example: Mon,
            // Tue and Wed share 11:00-14:00 and Thu differs. At Mon the next day matches, so
            // multipleDays = Mon and endDaysSingle = Tue; at Tue endDaysSingle becomes Wed; at Wed
            // the next day differs, so one line "Mon-Wed: 11:00-14:00" is written. The last day
            // has no next day to compare, so it always closes the current group.
            for (int i = 0; i < servingHours.Count; i++) {
                string day = servingHours[i]["day"];
                JArray durations = servingHours[i]["durations"].AsArray;
                if (i < servingHours.Count - 1 &&
                    CheckTheSameHours (servingHours[i + 1]["durations"].AsArray, durations)) {
                    if (multipleDays.Equals (string.Empty)) {
                        multipleDays = servingHours[i]["day"];
                    }
                    endDaysSingle = servingHours[i + 1]["day"];
                } else {
                    if (!multipleDays.Equals (string.Empty)) {
                        day = multipleDays + "-" + endDaysSingle;
                        multipleDays = string.Empty;
                        endDaysSingle = string.Empty;
                    }

                    string hours = string.Empty;
                    // Durations are written as from-to pairs, with ", " added when j is 1, before
                    // the second pair.
                    for (int j = 0; j < durations.Count; j++) {
                        if (j == 1) {
                            hours += ", ";
                        }
                        hours += (string) durations[j]["from"] + "-" + (string) durations[j]["to"];
                    }
                    servingHoursString += day + ": " + hours + "\n";
                }
            }
            // The free-text extra hours from sh_additional are appended after the generated lines.
            servingHoursString += (string) json["sh_additional"];

            JArray cuisines = json["cuisines"].AsArray;
            string cuisinesString = string.Empty;
            for (int i = 0; i < cuisines.Count; i++) {
                cuisinesString += (string) cuisines[i]["cuisine_des"];
                if (i != cuisines.Count - 1) {
                    cuisinesString += ", ";
                }
            }

            JArray serviceStyles = json["service_styles"].AsArray;
            string serviceStylesString = string.Empty;
            for (int i = 0; i < serviceStyles.Count; i++) {
                serviceStylesString += (string) serviceStyles[i]["ss_des"];
                if (i != serviceStyles.Count - 1) {
                    serviceStylesString += ", ";
                }
            }

            List<string> images = new List<string> ();
            // The text "null" marks a missing image; up to three slider URLs are collected in
            // order.
            if (!json["image1"].Value.Equals ("null")) {
                images.Add (json["image1"]);
            }
            if (!json["image2"].Value.Equals ("null")) {
                images.Add (json["image2"]);
            }
            if (!json["image3"].Value.Equals ("null")) {
                images.Add (json["image3"]);
            }

            SetValue (json["outlet_id"].AsInt, json["outlet_name"], json["image1"], fullAddress, json["detail"],
                cuisinesString, servingHoursString, serviceStylesString, json["prices"]["op_des"],
                images, json["contact_num"], json["website_url"], json["facebook_url"]);

            // CreateSlideDiscount reads outletDistrict for every card it builds.
            outletDistrict = json["districts"]["district_name"];

            // SetPosition takes longitude then latitude, so resMap.position.x is longitude and
            // position.y is latitude; the distance checks and the directions URL rely on that
            // order.
            resMap.SetPosition (json["longitude"].AsDouble, json["latitude"].AsDouble);
            OnlineMapsMarker marker = new OnlineMapsMarker ();
            marker.position = new Vector2 (resMap.position.x, resMap.position.y);
            resMap.AddMarker (marker);
            resMap.Redraw ();
            outletSlogan = json["slogan"];
        }
    }

    /// <summary>
    /// Fills the outlet texts, favourite heart and contact rows, then starts the slider images and
    /// requests the outlet's discounts; GetDiscountByOutletCallback continues from there.
    /// </summary>
    public void SetValue (int _id, string _name, string _avatarUrl, string _address, string _description, string _cuisine,
        string _hours, string _goodfor, string _price, List<string> images, string _phoneNumber, string _websiteUrl, string _facebookUrl) {

        outletWebsite = _websiteUrl;
        outletFacebook = _facebookUrl;
        outletName = _name;
        // Only the header and name labels get the cut text; outletName keeps the full name.
        // Example: a 25-character name shows its first 20 characters plus "...".
        if (_name.Length > 20)
        {
            _name = _name.Substring(0, 20) + "...";
        }
        

        txtHeader.text = _name;
        txtName.text = _name;
        txtAddress.text = _address;
        fullDescription = _description;
        // The More button is shown by default and hidden only when the whole description fits
        // within 100 characters.
        btnMore.SetActive (true);
        if (_description.Length > 100) {
            shortDescription = PersistentSingleton<UIUtility>.Instance.SubString (_description, 100, true) + "...";

        } else {
            shortDescription = _description;
            btnMore.SetActive (false);

        }
        txtDescription.text = shortDescription;
        txtCuisine.text = _cuisine;
        txtHours.text = _hours;
        txtGoodFor.text = _goodfor;
        txtPrice.text = _price;

        // The heart shows whether any album entry of the current customer carries this outlet id.
        isFavourite = CheckIsFavourited (PersistentSingleton<GlobalManager>.Instance.Customer.Albums, _id);
        btnFavourite.sprite = isFavourite ? sprRedHeart : sprEmptyHeart;

        // Each contact row is re-enabled first so that a row hidden for a previous outlet comes
        // back; it is hidden again when the field holds the text "null".
        objCall.gameObject.SetActive (true);
        if (!_phoneNumber.Equals ("null")) {
            txtPhoneNumber.text = _phoneNumber;
        } else {
            objCall.gameObject.SetActive (false);
        }

        objWeb.gameObject.SetActive (true);
        if (!_websiteUrl.Equals ("null")) {
            // Labels are capped at 35 characters plus "..."; outletWebsite and outletFacebook,
            // stored above, keep the full URLs for opening.
            _websiteUrl = _websiteUrl.Length > 35 ? _websiteUrl.Substring (0, 35) + "..." : _websiteUrl;
            txtWebsite.text = _websiteUrl;
        } else {
            objWeb.gameObject.SetActive (false);
        }

        objFB.gameObject.SetActive (true);
        if (!_facebookUrl.Equals ("null")) {
            _facebookUrl = _facebookUrl.Length > 35 ? _facebookUrl.Substring (0, 35) + "..." : _facebookUrl;
            txtFacebook.text = _facebookUrl;
        } else {
            objFB.gameObject.SetActive (false);
        }

        CreateSlideImage (images);

        PersistentSingleton<JsonManager>.Instance.GetDiscountsByOutlet (GetDiscountByOutletCallback, _id);
    }

    /// <summary>
    /// Removes the old discount cards but keeps both check-in cards, which are reused, then builds
    /// the new list in a coroutine because card images may need downloading.
    /// </summary>
    public void GetDiscountByOutletCallback (bool success, JObject json) {
        JArray discounts = json.AsArray;

        // Destroy takes effect at the end of the frame, so childCount and the child indices stay
        // stable during this loop.
        for (int i = 0; i < discountContent.transform.childCount; i++) {
            if (discountContent.transform.GetChild (i).gameObject != rectCheckin.gameObject &&
                discountContent.transform.GetChild (i).gameObject != rectCheckinFirst.gameObject) {
                Destroy (discountContent.transform.GetChild (i).gameObject);
            }
        }

        // DetachChildren also unparents the check-in cards; CreateSlideDiscount reparents
        // whichever one it shows.
        discountContent.transform.DetachChildren ();
        StartCoroutine (CreateSlideDiscount (discounts));
    }

    /// <summary>
    /// Shows the four discount sections; unlike DisableDiscountObj it leaves the scroll content
    /// height as it is.
    /// </summary>
    public void EnableDiscountObj () {
        objDiscount.gameObject.SetActive (true);
        objBottom.gameObject.SetActive (true);
        objBtnNom.gameObject.SetActive (true);
        objBtnMore2.gameObject.SetActive (true);

    }

    public void DisableDiscountObj () {
        objDiscount.gameObject.SetActive (false);
        objBottom.gameObject.SetActive (false);
        objBtnNom.gameObject.SetActive (false);
        objBtnMore2.gameObject.SetActive (false);

        // Shrinks the scroll content by the hidden sections' heights less 200. Example: heights
        // 600, 150, 120 and 80 sum to 950, so the height drops by 750.
        mainContent.sizeDelta -= new Vector2 (0,
            objDiscount.sizeDelta.y + objBottom.sizeDelta.y + objBtnNom.sizeDelta.y + objBtnMore2.sizeDelta.y - 200);

    }

    /// <summary>
    /// Filters the discounts to status 1, builds one card and one ResPageDiscountModel per
    /// remaining entry, waiting for each card's image in turn, then places the check-in card and
    /// refreshes the heights. DiscountModels is cleared and refilled in list order, so
    /// ShowIsRedeeming, called at the end, only sees current discounts.
    /// </summary>
    public IEnumerator CreateSlideDiscount (JArray discounts) {
        // The i-- after a removal makes the element that shifted into slot i get checked as well.
        for (int i = 0; i < discounts.Count; i++) {
            JObject json = discounts[i];

            if (json["status"].AsInt != 1) {
                discounts.Remove (i);
                i--;
            }
        }

        DiscountModels.Clear ();

        for (int i = 0; i < discounts.Count; i++) {
            JObject json = discounts[i];
            // After the filter above every remaining entry passes this test.
            if (json["status"].AsInt == 1) {
                ResPageDiscountObj newItem;
                // Cards are stacked 400 units apart with the last entry at the top. Example with 3
                // discounts: i = 0 goes to -700, i = 1 to -300, and i = 2, built from
                // discountPrefabFirst, to 0.
                if (i == discounts.Count - 1) {
                    newItem = Instantiate (discountPrefabFirst);
                    newItem.transform.SetParent (discountContent.transform);
                    newItem.GetComponent<RectTransform> ().localPosition = new Vector3 (0, -(discounts.Count - i - 1) * 400, 0);
                } else {
                    newItem = Instantiate (discountPrefab);
                    newItem.transform.SetParent (discountContent.transform);
                    newItem.GetComponent<RectTransform> ().localPosition = new Vector3 (0, -(discounts.Count - i - 1) * 400 + 100, 0);
                }
                newItem.transform.localScale = Vector3.one;
                newItem.gameObject.SetActive (true);

                ResPageDiscountModel newModel = new ResPageDiscountModel ();

                TimeSpan remainTime = PersistentSingleton<UIUtility>.Instance.CountingEndTime (json["to_date"], json["to_time"]);
                Texture2D texture = null;
                // The image is taken from BestHTTP's cache when present, otherwise downloaded
                // while the coroutine waits, so cards receive their data one after another. A
                // failed download leaves texture null.
                if (!json["image1"].Value.Equals ("null")) {
                    BestHTTP.HTTPRequest request = new BestHTTP.HTTPRequest(new Uri((string) json["image1"]));
                    BestHTTP.HTTPResponse response = BestHTTP.Caching.HTTPCacheService.GetFullResponse(request);
                    if (response != null)
                    {
                        texture = response.DataAsTexture2D;
                        // The cached response is disposed once the texture has been taken from it.
                        response.Dispose();
                        response = null;
                    }
                    else{
                        request.Send();
                        yield return StartCoroutine(request);
                        if (request.State == BestHTTP.HTTPRequestStates.Finished)
                        {
                            texture = request.Response.DataAsTexture2D;
                        }
                    }
                    request.Dispose();
                    request = null;
                }

                newModel.SetValue (json["discount_id"].AsInt, json["title"], texture,
                    json["credits"].AsFloat, outletDistrict, remainTime,
                    json["type_full_des"], json["description"], json["default_tc"].Value, json["special_tc"].Value);
                DiscountModels.Add (newModel);

                // The remaining time is passed both as ticks and as whole minutes.
                newItem.SetValue (newModel, i, newModel.ShortName, newModel.ShortDescription, texture, json["credits"].AsFloat, outletDistrict,
                    PersistentSingleton<UIUtility>.Instance.ConvertTimeInTicks (remainTime), (int) remainTime.TotalMinutes, json["type_full_des"].Value);
                discountObjs.Add (newItem);

            }
        }

        // With discounts, the regular check-in card goes below the last card: for 3 discounts at
        // -3 * 400 + 100 = -1100, with a list height of 1700. With none, rectCheckinFirst sits at
        // the top and the list gets 500.
        if (discounts.Count != 0) {
            rectCheckin.gameObject.SetActive (true);
            rectCheckin.SetParent (discountContent.transform);
            rectCheckin.SetAsFirstSibling ();
            rectCheckin.localPosition = new Vector3 (0, -discounts.Count * 400 + 100, 0);
            rectCheckin.localScale = Vector3.one;
            FixDiscountListHeight (discounts.Count, false);

            rectCheckinFirst.gameObject.SetActive (false);

        } else {
            rectCheckinFirst.gameObject.SetActive (true);
            rectCheckinFirst.SetParent (discountContent.transform);
            rectCheckinFirst.SetAsFirstSibling ();
            rectCheckinFirst.localPosition = new Vector3 (0, 0, 0);
            rectCheckinFirst.localScale = Vector3.one;
            FixDiscountListHeight (discounts.Count, true);

            rectCheckin.gameObject.SetActive (false);

        }

        StartCoroutine (FixMainContentHeight ());

        ShowIsRedeeming ();
    }

    /// <summary>
    /// Height is 400 per discount plus 500 for the check-in area; justHaveCheckin does not affect
    /// the result.
    /// </summary>
    private void FixDiscountListHeight (int amount, bool justHaveCheckin) {
        layoutListDiscount.preferredHeight = amount * 400 + 500;
        layoutListDiscountHeight = layoutListDiscount.preferredHeight;
    }

    /// <summary>
    /// Restores an interrupted redemption countdown. It acts only when the outlet stored by
    /// MakeRedemtionCallback is the current one. Inside the 120-second window it re-selects the
    /// stored discount and replays the effect with the stored EXP; after the window it closes the
    /// redemption screen.
    /// </summary>
    public void ShowIsRedeeming () {
        if (PlayerPrefs.GetInt ("GalnotorMakeRedemptionOutlet", 0) == PersistentSingleton<GlobalManager>.Instance.CurrentResId) {
            lastMakeRedemptionTime = CheckIsRedeeming ();
            if (lastMakeRedemptionTime > 0) {
                // If no model matches the stored discount id, CurrentDiscount keeps its previous
                // value.
                for (int i = 0; i < DiscountModels.Count; i++) {
                    if (DiscountModels[i].Id == PlayerPrefs.GetInt ("GalnotorMakeRedemptionDiscountId", 0)) {
                        PersistentSingleton<GlobalManager>.Instance.CurrentDiscount = DiscountModels[i];
                    }
                }
                // isFromRedemptionPage false makes ActiveRedemtionEffect slide the page in and use
                // lastMakeRedemptionTime, set just above, for the countdown instead of the 120
                // passed here.
                ActiveRedemtionEffect(false, PlayerPrefs.GetFloat("GalnotorMakeRedemptionExpGain", 0), 120);
            } else {
                DeactiveRedemtionEffectHelper();
            }
        }
    }

    /// <summary>
    /// Returns the seconds left of the 120-second window since the time stored under
    /// GalnotorMakeRedemptionTime, or -1 when nothing is stored or the window has passed. Example:
    /// a time stored 45 seconds ago gives 75.
    /// </summary>
    public double CheckIsRedeeming () {
        string lastMakeRedemptionTime = PlayerPrefs.GetString ("GalnotorMakeRedemptionTime",
            string.Empty);

        if (!lastMakeRedemptionTime.Equals (string.Empty)) {
            // The stored text is parsed back with DateTime.Parse; it was written with the pattern
            // yyyy-MM-dd hh:mm:ss tt in local time.
            DateTime lastMakeRedemtionDateTime = DateTime.Parse (lastMakeRedemptionTime);
            TimeSpan elapsed = DateTime.Now.Subtract (lastMakeRedemtionDateTime);

            if (elapsed.TotalSeconds < 120) {
                return 120 - elapsed.TotalSeconds;
            }
            return -1;
        }
        return -1;
    }

    /// <summary>
    /// Clears the slider and starts one coroutine per URL. Each AddSlideImageItem creates its slide
    /// before its first yield, so slides appear in list order and the one whose number equals the
    /// count finishes the setup. With an empty list no coroutine starts, so neither the slider
    /// initialisation nor the hiding of the loading animation happens here.
    /// </summary>
    public void CreateSlideImage (List<string> imagesUrl) {
        for (int i = 0; i < imageSlideContent.transform.childCount; i++) {
            Destroy (imageSlideContent.transform.GetChild (i).gameObject);
        }
        imageSlideContent.transform.DetachChildren ();

        int slideNumber = 0;

        for (int i = 0; i < imagesUrl.Count; i++) {
            // slideNumber is 1-based: the third URL gets 3.
            slideNumber++;
            StartCoroutine (AddSlideImageItem (imagesUrl[i], slideNumber, imagesUrl.Count));
        }
    }

    public IEnumerator AddSlideImageItem (string url, int slideNumber, int imagesUrlLength) {
        if (url != null) {
            RectTransform newItem = Instantiate (imageSlidePrefab);
            newItem.SetParent (imageSlideContent.transform);
            newItem.localPosition = new Vector3 (0, 0, 0);
            newItem.localScale = Vector3.one;
            newItem.gameObject.SetActive (true);

            // Only the last slide runs this block, after every earlier slide exists: it
            // initialises the slider, offsets the middle area for an open or closed outlet and
            // hides the loading overlay, even though textures may still be downloading.
            if (slideNumber == imagesUrlLength) {
                imageSlider.Init ();

				if (IsClosed) {
					objMid.offsetMax = new Vector2(0, -objCloseNotice.rect.height);
					objCloseNotice.gameObject.SetActive(true);
				}
				else {
					objMid.offsetMax = new Vector2(0, -objTop.rect.height);
					objCloseNotice.gameObject.SetActive(false);
				}
				 
				canvasManager.HideLoadingAnimation ();
				canvasManager.DeactiveCanvas(9);
			}

            BestHTTP.HTTPRequest request = new BestHTTP.HTTPRequest(new Uri(url));
            BestHTTP.HTTPResponse response = BestHTTP.Caching.HTTPCacheService.GetFullResponse(request);
            // Cached data is used when present; otherwise the request is sent and the coroutine
            // waits. A failed download leaves the slide's RawImage without a texture.
            if (response != null && response.DataAsTexture2D != null)
            {
                newItem.transform.GetChild(0).GetComponent<RawImage>().texture = response.DataAsTexture2D;
                response.Dispose();
                response = null;
			}
            else{
                request.Send();
                yield return StartCoroutine(request);
                if (request.State == BestHTTP.HTTPRequestStates.Finished)
                {
                    newItem.transform.GetChild(0).GetComponent<RawImage>().texture = request.Response.DataAsTexture2D;
                }
            }
            request.Dispose();
            request = null;

        }
    }

    public void IncreaseHpCallback (bool success, JObject json) { }

    public void IncreaseExpCallback (bool success, JObject json) { }

    #endregion

    #region Inbox

    /// <summary>
    /// Toggles the favourite through popups. Removal always shows a notice first; the very first
    /// favourite explains the feature once, guarded by HasFavoritedAnOutlet; later additions go
    /// straight to BtnPinOkClick.
    /// </summary>
    public void BtnPinClick () {
        if (isFavourite) {
            popupFeedback.gameObject.SetActive (true);
            popupFeedback.ShowPopup (4, "Uh oh...", "Removed from your favourites.", "OK", new PopupFeedback.FunctionOk (BtnPinOkClick))
            ;
        } else if (PlayerPrefs.GetInt("HasFavoritedAnOutlet", 0) == 0) {
            PlayerPrefs.SetInt("HasFavoritedAnOutlet", 1);
            popupFeedback.gameObject.SetActive(true);
            popupFeedback.ShowPopup(4, "Favourites", "By clicking this you have saved the outlet into your favourites!", "OK", new PopupFeedback.FunctionOk(BtnPinOkClick));
        } else {
            BtnPinOkClick();
        }
    }

    /// <summary>
    /// Sends action 2 to unpin when already a favourite and 1 to pin otherwise; isFavourite itself
    /// only flips after the customer data has been reloaded.
    /// </summary>
    public void BtnPinOkClick () {
        if (isFavourite) {
            PersistentSingleton<JsonManager>.Instance.PinOutlet (PinOutletCallback,
                PersistentSingleton<GlobalManager>.Instance.Customer.Id,
                PersistentSingleton<GlobalManager>.Instance.CurrentResId, 2);
        } else {
            PersistentSingleton<JsonManager>.Instance.PinOutlet (PinOutletCallback,
                PersistentSingleton<GlobalManager>.Instance.Customer.Id,
                PersistentSingleton<GlobalManager>.Instance.CurrentResId, 1);
        }
    }

    /// <summary>
    /// On success, selects SetValueCallbackInbox as the delegate for the customer reload requested
    /// next.
    /// </summary>
    public void PinOutletCallback (bool success, JObject json) {
        if (success) {
            SetValueCallback = new CustomerModel.SetValueCallback (SetValueCallbackInbox);
            PersistentSingleton<JsonManager>.Instance.GetCustomer (GetCustomerDataCallback,
                PersistentSingleton<GlobalManager>.Instance.Customer.Id);
        }
    }

    /// <summary>
    /// Reloads the customer model from the server reply and passes it the SetValueCallback last
    /// assigned. Without an avatar URL the default sprite is used at once; otherwise SetData runs
    /// only after the avatar request answers. The favourite, redemption and gachapon flows all use
    /// this callback.
    /// </summary>
    public void GetCustomerDataCallback (bool success, JObject customerDataJson) {
        if (success) {
            //Get Info
            Sprite avatar = defaultAvatar;
            String urlavatar = customerDataJson["avatar"];
            if (urlavatar == null || urlavatar.Equals ("null")) {
                PersistentSingleton<GlobalManager>.Instance.Customer.SetData (customerDataJson["full_name"], customerDataJson["nickname"],
                    customerDataJson["level"].AsInt, customerDataJson["experience"].AsFloat, customerDataJson["exp_week"].AsFloat,
                    customerDataJson["current_level"]["experience"].AsFloat, customerDataJson["next_level"]["experience"].AsFloat,
                    customerDataJson["hp"].AsInt, customerDataJson["max_hp"].AsInt, (long) customerDataJson["credits"].AsFloat,
                    (long) customerDataJson["jellies"].AsFloat, new JArray (), customerDataJson["album"].AsArray,
                    defaultAvatar, customerDataJson["list_friends"].AsArray, customerDataJson["rank"].AsInt, customerDataJson["items"].AsArray,
                    customerDataJson["item_capacity"].AsInt, customerDataJson["galnotor_type"].AsInt, customerDataJson["job"].AsObject,
                    SetValueCallback, customerDataJson["is_guest"].AsInt);
            } else {
                new BestHTTP.HTTPRequest (new Uri (urlavatar), (request, response) => {
                    // A failed download keeps the default avatar.
                    if (response != null) {
                        Texture2D texture = request.Response.DataAsTexture2D;
                        // The sprite is cut as a square from the texture's lower-left corner,
                        // sized by the shorter side. Example: a 300x200 texture gives a 200x200
                        // sprite.
                        int sizeAvatar = texture.width > texture.height ? texture.height : texture.width;
                        avatar = Sprite.Create (texture, new Rect (0, 0, sizeAvatar, sizeAvatar), new Vector2 (0.5f, 0.5f));
                    }
                    PersistentSingleton<GlobalManager>.Instance.Customer.SetData (customerDataJson["full_name"], customerDataJson["nickname"],
                        customerDataJson["level"].AsInt, customerDataJson["experience"].AsFloat, customerDataJson["exp_week"].AsFloat,
                        customerDataJson["current_level"]["experience"].AsFloat, customerDataJson["next_level"]["experience"].AsFloat,
                        customerDataJson["hp"].AsInt, customerDataJson["max_hp"].AsInt, (long) customerDataJson["credits"].AsFloat,
                        (long) customerDataJson["jellies"].AsFloat, new JArray (), customerDataJson["album"].AsArray,
                        avatar, customerDataJson["list_friends"].AsArray, customerDataJson["rank"].AsInt, customerDataJson["items"].AsArray,
                        customerDataJson["item_capacity"].AsInt, customerDataJson["galnotor_type"].AsInt, customerDataJson["job"].AsObject,
                        SetValueCallback, customerDataJson["is_guest"].AsInt);
                }).Send ();
            }

        }
    }

    /// <summary>
    /// Flips the favourite flag and its heart after the reload, then closes the popup and opens the
    /// inbox page when the outlet is now a favourite.
    /// </summary>
    public void SetValueCallbackInbox () {
        isFavourite = !isFavourite;
        btnFavourite.sprite = isFavourite ? sprRedHeart : sprEmptyHeart;
        PopupFavoriteClick ();
    }

    #endregion

    #region Redemtion Code

    public void SetValueCallbackRedemption () {
    }

    /// <summary>
    /// Before the check-in tutorial has been seen, this only shows it for two seconds and marks it
    /// seen. Afterwards a closed outlet returns at once, skipping even the button sound, and an
    /// open one starts the location check with CheckInHelper.
    /// </summary>
    public void CheckIn () {

        if (PlayerPrefs.GetInt ("TutorialTapCheckIn", 0) == 0) {
            panelTutorialCheckIn.gameObject.SetActive (true);
            panelTutorialCheckIn.ShowTutorial ();
            StartCoroutine (HideCheckInTutorial ());

        } else {
            if (IsClosed) {
                return;
            }
            StartCoroutine (StartLocationService (CheckInHelper));

        }

        PersistentSingleton<SoundController>.Instance.PlaySound ("Btn");
    }

    private IEnumerator HideCheckInTutorial () {
        yield return new WaitForSeconds (2);

        panelTutorialCheckIn.gameObject.SetActive (false);
        PlayerPrefs.SetInt ("TutorialTapCheckIn", 1);
    }

    private void ShowCheckInTutorial () {
        StartCoroutine (ShowCheckInTutorialHelper ());
    }

    /// <summary>
    /// Types 1, 2, 3 and 4 into the check-in field 0.3 seconds apart, waits a second, then plays
    /// the check-in effect.
    /// </summary>
    private IEnumerator ShowCheckInTutorialHelper () {
        for (int i = 0; i < 4; i++) {
            inputPINCheckIn.text += (i + 1).ToString ();
            yield return new WaitForSeconds (0.3f);
        }
        yield return new WaitForSeconds (1);

        ActiveCheckInEffect ();
    }

    /// <summary>
    /// Location answer for check-in. Within 0.8 of the outlet, in the units
    /// CountDistanceFromUserLocation returns, it asks for confirmation and marks the flow as a
    /// check-in; further away, or without location, it shows a popup. Latitude, position.y, is
    /// passed first.
    /// </summary>
    public void CheckInHelper (bool success) {
        if (success) {
            //Check distance between this res and player's location
            double distance = PersistentSingleton<UIUtility>.Instance.CountDistanceFromUserLocation (resMap.position.y,
                resMap.position.x);
            if (distance < 0.8f) {
                ActiveCheckInPage ();
                isRedemtion = false;
            } else {
                popupFeedback.gameObject.SetActive (true);
                popupFeedback.ShowPopup (6, "Uh oh...", "You are too far away from the outlet. Check your location and try again.", "OK",
                    new PopupFeedback.FunctionOk (DeactiveFeedbackPopup));
            }
        } else {
            popupFeedback.gameObject.SetActive (true);
            popupFeedback.ShowPopup (6, "Psst!", "Galnotor needs access to your location. Please turn on your location services in your device settings.", "Go to Settings", "No Thanks",
                new PopupFeedback.FunctionOk (GoToLocationSetting), new PopupFeedback.FunctionCancel (DeactiveFeedbackPopup));
        }
    }

    public void MakeCheckIn () {
        PersistentSingleton<SoundController>.Instance.PlaySound ("AfterRedeem");

        DeactiveFeedbackPopup ();
        PersistentSingleton<JsonManager>.Instance.CheckIn (CheckInCallback, PersistentSingleton<GlobalManager>.Instance.CurrentResId,
            PersistentSingleton<GlobalManager>.Instance.Customer.Id);
    }

    public void DeactiveFeedbackPopup () {

        popupFeedback.gameObject.SetActive (false);
    }

    /// <summary>
    /// Handles back in priority order: nothing while the tutorial plays; then closing the terms
    /// text; then closing the redemption screen when its countdown is not showing; otherwise
    /// leaving the page, which also hides the gachapon button and frees downloaded textures before
    /// switching to the Nom page.
    /// </summary>
    public void BackBtnClick () {
        if (isPlayingTutorial) {
            return;
        }

        if (txtTermAndConditionsContent.gameObject.activeInHierarchy) {
            HideTermAndConditions ();
        } else if (redemtionPage.gameObject.activeInHierarchy && !groupRedemtionCountdown.gameObject.activeInHierarchy) {
            DeactiveRedemtionEffectHelper();
        } else {
            PersistentSingleton<SoundController>.Instance.PlaySound ("Btn");

            redemtionPage.gameObject.SetActive(false);
			btnGachapon.gameObject.SetActive(false);
            canvasManager.DeactiveCanvas (0);
			swipeDetector.refresh ();
            // Runs before the switch so this outlet's slider and card textures are released.
            DestroyTexture ();
            canvasManager.SwitchToNomPage ();
        }

    }

    public void BtnNomClick () {
        PersistentSingleton<SoundController>.Instance.PlaySound ("BtnNomDiscount");

        StartCoroutine (StartLocationService (RedemptionHelper));

    }

    /// <summary>
    /// Same distance rule as CheckInHelper, but it opens the redemption page and marks the flow as
    /// a redemption.
    /// </summary>
    public void RedemptionHelper (bool success) {
        if (success) {
            double distance = PersistentSingleton<UIUtility>.Instance.CountDistanceFromUserLocation (resMap.position.y,
                resMap.position.x);
            if (distance < 0.8f) {
                ActiveRedemtionPage ();
                isRedemtion = true;
            } else {
                popupFeedback.gameObject.SetActive (true);
                popupFeedback.ShowPopup (6, "Uh oh...", "You are too far away from the outlet. Check your location and try again.", "OK",
                    new PopupFeedback.FunctionOk (DeactiveFeedbackPopup));
            }
        } else {
            popupFeedback.gameObject.SetActive (true);
            popupFeedback.ShowPopup (6, "Psst!", "Galnotor needs access to your location. Please turn on your location services in your device settings.", "Go to Settings", "No Thanks",
                new PopupFeedback.FunctionOk (GoToLocationSetting), new PopupFeedback.FunctionCancel (DeactiveFeedbackPopup));
        }
    }

    public void BtnCallClick () {
        popupFeedback.gameObject.SetActive (true);
        popupFeedback.ShowPopup (0, "Notice", "Call this restaurant?", "OK", "Cancel",
            new PopupFeedback.FunctionOk (CallRestaurant), new PopupFeedback.FunctionCancel (DeactiveFeedbackPopup));
    }

    public void CallRestaurant () {
        Application.OpenURL (String.Format (MAKE_PHONE_CALL, txtPhoneNumber.text));
    }

    public void BtnWebsiteClick () {
        popupFeedback.gameObject.SetActive (true);
        popupFeedback.ShowPopup (0, "Notice", "You are about to access an external webpage on your device's browser. Galnotor will not be responsible for any external risks you encounter on these pages.", "I'll be careful!", "Cancel", new PopupFeedback.FunctionOk (OpenWebsite), new PopupFeedback.FunctionCancel (DeactiveFeedbackPopup));
    }

    public void OpenWebsite () {
        Application.OpenURL (outletWebsite);
    }

    public void BtnFacebookClick () {
        popupFeedback.gameObject.SetActive (true);
        popupFeedback.ShowPopup (0, "Notice", "You are about to access an external webpage on your device's browser. Galnotor will not be responsible for any external risks you encounter on these pages.", "I'll be careful!", "Cancel", new PopupFeedback.FunctionOk (OpenFacebook), new PopupFeedback.FunctionCancel (DeactiveFeedbackPopup));
    }

    public void OpenFacebook () {
        Application.OpenURL (outletFacebook);
    }

    /// <summary>
    /// Resets the page to oldRedemtionPage with the meat image, info and terms transparent, slides
    /// it to the anchored origin in 0.5 seconds, fades in the meat image, then fades the info and
    /// terms in together.
    /// </summary>
    public void ActiveRedemtionPage () {
        redemtionPage.gameObject.SetActive (true);
        groupRedemtionInfo.gameObject.SetActive (true);
        txtTermAndConditions.gameObject.SetActive (true);

        redemtionPage.anchoredPosition = oldRedemtionPage;
        imgRedemtionMeat.color = new Color32 (255, 255, 255, 0);
        txtTermAndConditions.alpha = 0;
        groupRedemtionInfo.alpha = 0;

        Sequence sq = DOTween.Sequence ();
        sq.Append (redemtionPage.DOAnchorPos (Vector2.zero, 0.5f));
        sq.Append (imgRedemtionMeat.DOFade (1f, 0.5f));
        sq.Append (groupRedemtionInfo.DOFade (1f, 0.5f));
        sq.Join (txtTermAndConditions.DOFade (1f, 0.5f));

    }

    /// <summary>
    /// Slides the page back and deactivates it when the tween ends. Resetting RedeemFreeGachapon to
    /// 0 lets the gachapon button appear again on the next redemption.
    /// </summary>
    public void DeactiveRedemtionPage () {
        redemtionPage.DOAnchorPos (oldRedemtionPage, 0.2f).OnComplete (() => {
            DeactiveObject (redemtionPage.gameObject);
        });
        PlayerPrefs.SetInt("RedeemFreeGachapon",0);
    }

    /// <summary>
    /// Plays the redemption screen with its countdown. isFromRedemptionPage false means the page
    /// was not open, so it is reset to its start and slid in first. expGain is only written into
    /// txtExpGain. The countdown uses seconds when coming from the page and lastMakeRedemptionTime
    /// otherwise.
    /// </summary>
    public void ActiveRedemtionEffect (bool isFromRedemptionPage, float expGain, double seconds) {
        if (!isFromRedemptionPage) {
            redemtionPage.gameObject.SetActive (true);
            redemtionPage.anchoredPosition = oldRedemtionPage;
            imgRedemtionMeat.color = new Color32 (255, 255, 255, 0);
            groupRedemtionInfo.alpha = 0;
            txtTermAndConditions.alpha = 0;
        }

        btnBackRedemption.gameObject.SetActive (true);
        objRedemtionMerchantInfo.gameObject.SetActive (true);
        // Fixed labels are used when no outlet name or current discount is known, as in the
        // tutorial.
        if (outletName != null) {
            txtRedemtionMerchantName.text = outletName;
        } else {
            txtRedemtionMerchantName.text = "Galnotor Cafe";
        }
        if(PersistentSingleton<GlobalManager>.Instance.CurrentDiscount != null){
            txtRedemtionDiscountName.text = PersistentSingleton<GlobalManager>.Instance.CurrentDiscount.Name;
        }else{
            txtRedemtionDiscountName.text = "1-For-1 Buns";
        }
        txtFeeding.gameObject.SetActive (true);
        groupRedemtionCountdown.gameObject.SetActive (true);
        rectRedemtionReward.gameObject.SetActive (true);
        imgHeart.gameObject.SetActive (true);
        objRedemtionMerchantInfo.alpha = 0;
        btnGachapon.GetComponent<Image>().color = new Color32(255, 255, 255, 0);
        btnBackRedemption.color = new Color32 (255, 255, 255, 0);
        txtFeeding.color = new Color32 (255, 255, 255, 0);
        groupRedemtionCountdown.alpha = 0;
        imgHeart.color = new Color32 (255, 255, 255, 0);

        imgHeart.GetComponent<RectTransform> ().localScale = Vector3.one;
        rectRedemtionReward.GetComponent<CanvasGroup> ().alpha = 1;
        // The reward panel starts one panel height above its anchor and slides to -400 together
        // with the meat image.
        rectRedemtionReward.anchoredPosition = new Vector2 (0f, rectRedemtionReward.sizeDelta.y);
        txtExpGain.text = expGain.ToString ();

        Sequence sq = DOTween.Sequence ();
        if (!isFromRedemptionPage) {
            sq.Append (redemtionPage.DOAnchorPos (Vector2.zero, 0.2f));
            sq.Append (imgRedemtionMeat.DOFade (1f, 0.2f));
        }
        sq.Join (btnBackRedemption.DOFade (1f, 0.5f));
        sq.Append (groupRedemtionInfo.DOFade (0f, 0.5f));
        sq.Join (txtTermAndConditions.DOFade (0f, 0.5f));
        sq.AppendCallback (() => {
            txtTermAndConditions.gameObject.SetActive (false);
        });
        sq.Append (imgRedemtionMeat.rectTransform.DOLocalMoveY (0, 0.5f));
        sq.Join (rectRedemtionReward.DOAnchorPosY (-400, 0.5f));
        sq.AppendCallback (() => {
            imgRedemtionMeat.GetComponent<Animator> ().CrossFade (STR_REDEMPTION_EFFECT, 0f);
        });
        sq.Join (txtFeeding.DOFade (1f, 0.5f));
        // The gachapon button is queued only while RedeemFreeGachapon is 0, which BtnBuyGachapon
        // sets to 1 and DeactiveRedemtionPage resets, and only for the outlet ids listed;
        // otherwise the button and its glow are hidden.
        if (PlayerPrefs.GetInt("RedeemFreeGachapon",0) == 0) {
            if (PersistentSingleton<GlobalManager>.Instance.CurrentResId == 87 || PersistentSingleton<GlobalManager>.Instance.CurrentResId == 88 ||
                PersistentSingleton<GlobalManager>.Instance.CurrentResId == 89 || PersistentSingleton<GlobalManager>.Instance.CurrentResId == 90 ||
                PersistentSingleton<GlobalManager>.Instance.CurrentResId == 91 || PersistentSingleton<GlobalManager>.Instance.CurrentResId == 92 ||
                PersistentSingleton<GlobalManager>.Instance.CurrentResId == 107 || PersistentSingleton<GlobalManager>.Instance.CurrentResId == 108 ||
                PersistentSingleton<GlobalManager>.Instance.CurrentResId == 20) {
				sq.AppendCallback (() => {
					btnGachapon.gameObject.SetActive (true);
				});
				sq.Append (btnGachapon.GetComponent<Image> ().DOFade (1f, 1.5f));
				sq.AppendCallback (() => {
					effectButtonGlow.gameObject.SetActive (true);
				});
                sq.AppendCallback(() =>
                {
                    effectButtonGlow.Play();
                });
                sq.AppendCallback (() => {
					btnGachapon.GetComponent<Animation> ().Play ();
				});
            }
        }
        else
        {
            btnGachapon.gameObject.SetActive(false);
            effectButtonGlow.gameObject.SetActive(false);
        }
        // Joined with the step appended just before it, so the countdown fades in alongside that
        // step.
        sq.Join (groupRedemtionCountdown.DOFade (1f, 0.5f));
        if (!isFromRedemptionPage) {
            sq.AppendCallback (() => {
                redemtionPage.GetComponent<RedemtionPage> ().StartRedeem (lastMakeRedemptionTime);
            });
        } else {
            sq.AppendCallback (() => {
                redemtionPage.GetComponent<RedemtionPage> ().StartRedeem (seconds);
            });
        }
        // After the countdown starts, a redemption from the page holds 5 seconds before the
        // merchant info replaces the reward panel; a replay holds 1 second.
        sq.AppendInterval (isFromRedemptionPage ? 5f : 1f);
        sq.Append (objRedemtionMerchantInfo.DOFade (1f, 0.5f));
        sq.Join (rectRedemtionReward.GetComponent<CanvasGroup> ().DOFade (0f, 0.5f));

        sq.OnComplete (ActiveRedemptionEffectHelper);
    }

    private void ActiveRedemptionEffectHelper () { }

    /// <summary>
    /// Hides every redemption-effect element, closes the page and puts the meat image back at y =
    /// 860. While the restaurant-card tutorial is unfinished it also tries to end that tutorial,
    /// which only proceeds once DelayTutorial has set canContinueTutorial.
    /// </summary>
    private void DeactiveRedemtionEffectHelper () {
        DeactiveRedemtionPage ();
        objRedemtionMerchantInfo.gameObject.SetActive (false);
        btnBackRedemption.gameObject.SetActive (false);
        btnGachapon.gameObject.SetActive (false);
        effectButtonGlow.gameObject.SetActive(false);
        effectButtonGlow.Stop();
        txtFeeding.gameObject.SetActive (false);
        groupRedemtionCountdown.gameObject.SetActive (false);
        rectRedemtionReward.gameObject.SetActive (false);
        imgHeart.gameObject.SetActive (false);

		imgRedemtionMeat.rectTransform.anchoredPosition = new Vector2 (0f, 860f);
        txtTermAndConditions.gameObject.SetActive (false);

        if (PlayerPrefs.GetInt ("TutorialTapRestaurantCard", 0) == 0) {
            EndRedeemTutorial ();
        } 
    }

    /// <summary>
    /// Closing animation: fades out the meat image and gachapon button, pops the heart to scale 2.5
    /// then 2, shows "Done!", fades the heart, waits a second, then hides everything through
    /// DeactiveRedemtionEffectHelper.
    /// </summary>
    public void DeactiveRedemtionEffect () {
        btnGachapon.GetComponent<Animation>().Stop();
        Sequence sq = DOTween.Sequence ();
        sq.Append (imgRedemtionMeat.DOFade (0f, 0.5f));
        sq.Join (btnGachapon.GetComponent<Image>().DOFade(0f,0.5f));
        sq.Append (imgHeart.DOFade (1f, 0.5f));
        sq.Join (imgHeart.GetComponent<RectTransform> ().DOScale (2.5f, 0.5f));
        sq.Append (imgHeart.GetComponent<RectTransform> ().DOScale (2f, 0.5f));

        sq.AppendCallback (() => {
            txtFeeding.text = STR_DONE;
        });
        sq.Append (imgHeart.DOFade (0f, 0.5f));

        sq.AppendInterval (1f);
        sq.OnComplete (DeactiveRedemtionEffectHelper);
    }

    /// <summary>
    /// Overlay for a successful check-in: darkens the screen, slides the effect up from 400 below,
    /// plays the feeding animation for 1.2 seconds, pops the heart, shows "Done!", slides back
    /// down, removes the darkening and finally opens the reward popup.
    /// </summary>
    public void ActiveCheckInEffect () {
        imgRedemptionEffectDarken.gameObject.SetActive (true);
        objRedemptionEffect.gameObject.SetActive (true);
        objRedemptionEffect.localPosition = Vector3.zero;
        objRedemptionEffect.localPosition -= new Vector3 (0, 400, 0);
        animRedemption.GetComponent<Image> ().color = new Color32 (255, 255, 255, 0);
        txtFeeding.color = new Color (255, 255, 255, 0);
        imgRedemptionEffectDarken.color = new Color32 (0, 0, 0, 0);
        imgHeartCheckIn.GetComponent<RectTransform> ().localScale = Vector3.zero;
        imgHeartCheckIn.color = new Color32 (255, 255, 255, 0);
        txtFeeding.text = STR_FEEDING_GALNOTOR;

        Sequence sq = DOTween.Sequence ();
        sq.Append (imgRedemptionEffectDarken.DOFade (0.5f, 0.3f));
        sq.Append (objRedemptionEffect.DOLocalMoveY (0, 0.5f));
        sq.Join (animRedemption.GetComponent<Image> ().DOFade (1, 0.5f));
        sq.Join (txtFeeding.DOFade (1, 0.5f));
        sq.AppendCallback (() => {
            animRedemption.CrossFade (STR_REDEMPTION_EFFECT, 0f);
        });
        sq.AppendInterval (1.2f);
        sq.Append (animRedemption.GetComponent<Image> ().DOFade (0, 0.5f));
        sq.Append (imgHeartCheckIn.DOFade (1, 0.5f));
        sq.Join (imgHeartCheckIn.GetComponent<RectTransform> ().DOScale (2, 0.5f));
        sq.Append (imgHeartCheckIn.GetComponent<RectTransform> ().DOScale (1, 0.5f));
        sq.AppendCallback (() => {
            txtFeeding.text = STR_DONE;
        });
        sq.AppendInterval (1f);
        sq.Append (objRedemptionEffect.DOLocalMoveY (-400, 0.5f));
        sq.Join (imgHeartCheckIn.DOFade (0, 0.5f));
        sq.Join (txtFeeding.DOFade (0, 0.5f));
        sq.Append (imgRedemptionEffectDarken.DOFade (0, 0.3f));
        sq.AppendCallback (() => {
            objRedemptionEffect.gameObject.SetActive (false);
        });
        sq.AppendCallback (() => {
            imgRedemptionEffectDarken.gameObject.SetActive (false);
        });
        sq.AppendCallback (() => {
            ActiveRedemtionPopup ();
        });
    }

    #endregion

    #region Term and conditions
    /// <summary>
    /// Joins the current discount's default and special terms, skipping either one stored as
    /// "null", then enlarges the terms header, fades out the rest and shows the text. Needs
    /// CurrentDiscount to be set. A call while the text is already visible does nothing.
    /// </summary>
    public void ShowTermAndConditions () {
        if (txtTermAndConditionsContent.gameObject.activeInHierarchy) {
            return;
        }
        string result = string.Empty;
        if (!PersistentSingleton<GlobalManager>.Instance.CurrentDiscount.DefaultTC.Equals ("null")) {
            result += PersistentSingleton<GlobalManager>.Instance.CurrentDiscount.DefaultTC;
        }
        if (!PersistentSingleton<GlobalManager>.Instance.CurrentDiscount.SpecialTC.Equals ("null")) {
            result += "\n" + PersistentSingleton<GlobalManager>.Instance.CurrentDiscount.SpecialTC;
        }

        btnBackRedemption.gameObject.SetActive (true);
        btnBackRedemption.color = new Color32 (255, 255, 255, 0);
        txtTermAndConditionsContent.text = result;
        txtTermAndConditionsContent.gameObject.SetActive (true);
        txtTermAndConditionsContent.color = new Color32 (255, 255, 255, 0);

        Sequence sq = DOTween.Sequence ();
        sq.Append (txtTermAndConditions.GetComponent<RectTransform> ().DOScale (new Vector3 (1.2f, 1.2f, 0f), 0.5f));
        sq.Join (imgRedemtionMeat.DOFade (0f, 0.5f));
        sq.Join (groupRedemtionInfo.DOFade (0f, 0.5f));
        sq.Join (btnBackRedemption.DOFade (1f, 0.5f));
        // The header moves to its negated y plus 200. Example: from -300 it goes to 500;
        // HideTermAndConditions applies the same formula, which from 500 brings it back to -300.
        sq.Append (txtTermAndConditions.GetComponent<RectTransform> ().DOAnchorPosY (-txtTermAndConditions.GetComponent<RectTransform> ().anchoredPosition.y + 200, 0.5f));
        sq.Append (txtTermAndConditionsContent.DOFade (1f, 0.5f));
    }

    public void HideTermAndConditions () {
        Sequence sq = DOTween.Sequence ();
        sq.Append (txtTermAndConditionsContent.DOFade (0f, 0.5f));
        sq.Append (txtTermAndConditions.GetComponent<RectTransform> ().DOScale (new Vector3 (1f, 1f, 0f), 0.5f));
        sq.Append (txtTermAndConditions.GetComponent<RectTransform> ().DOAnchorPosY (-txtTermAndConditions.GetComponent<RectTransform> ().anchoredPosition.y + 200, 0.5f));
        sq.Append (imgRedemtionMeat.DOFade (1f, 0.5f));
        sq.Join (groupRedemtionInfo.DOFade (1f, 0.5f));
        sq.Join (btnBackRedemption.DOFade (0f, 0.5f));
        sq.OnComplete (() => {
            txtTermAndConditionsContent.gameObject.SetActive (false);
        });
    }

    #endregion

    #region Redemtion Popup

    public void ActiveRedemtionPopup () {
        if (isRedemtion) {
            PersistentSingleton<SoundController>.Instance.PlaySound ("SuccessfulRedemption");
        } else {
            PersistentSingleton<SoundController>.Instance.PlaySound ("SuccessfulCheckIn");
        }
        canvasManager.canvases[10].SetActive(true);
        redemtionPopup.SetActive (true);
        redemtionPopup.transform.DOLocalMove (new Vector3 (0f, 0f, 0f), 0.5f);

		// 20 for a redemption and 5 for a check-in, as marked by RedemptionHelper and
		// CheckInHelper.
		int rewards = isRedemtion ? 20 : 5;
        txtContent.text = string.Format (REDEMTION_REWARD, rewards);

    }

    /// <summary>
    /// Canvas 9 stays active while the popup slides up 2000 units and is turned off when the slide
    /// ends; the popup object is deactivated after the same 0.5 seconds.
    /// </summary>
    public void DeactiveRedemtionPopup () {
        
        canvasManager.canvases[9].SetActive(true);
        redemtionPopup.transform.DOLocalMove (new Vector3 (0f, 2000f, 0f), 0.5f).OnComplete(() => {
            canvasManager.DeactiveCanvas(9);
        });
        StartCoroutine (PersistentSingleton<UIUtility>.Instance.WaitForDeactiveObject (redemtionPopup, 0.5f));

    }

    /// <summary>
    /// Closes the popup, redemption page and check-in page together, then leaves the page once the
    /// popup has slid away.
    /// </summary>
    public void BackToNomPageAfterTutorial () {
        canvasManager.canvases[9].SetActive(true);
        redemtionPopup.transform.DOLocalMove (new Vector3 (0f, 2000f, 0f), 0.5f).OnComplete (BackToNomPageAfterTutorialHelper);
        StartCoroutine (PersistentSingleton<UIUtility>.Instance.WaitForDeactiveObject (redemtionPopup, 0.5f));
        DeactiveRedemtionPage ();
        DeactiveCheckInPage ();
    }

    /// <summary>
    /// Marks both tutorials as done only after BackBtnClick has run.
    /// </summary>
    public void BackToNomPageAfterTutorialHelper () {
        objTutorialCheckIn.gameObject.SetActive (false);
        mainContent.transform.localPosition = new Vector2 (0, 1000);
        BackBtnClick ();
        PlayerPrefs.SetInt ("TutorialTapCheckIn", 1);
        PlayerPrefs.SetInt ("TutorialTapRestaurantCard", 1);
    }

    #endregion

    #region Check in

    public void ActiveCheckInPage () {
        PersistentSingleton<SoundController>.Instance.PlaySound ("Btn");
        popupFeedback.gameObject.SetActive (true);
        popupFeedback.ShowPopup (0, "Check-in", "Feed your Galnotor and claim your rewards!", "Yes", "Later",
            new PopupFeedback.FunctionOk (MakeCheckIn), new PopupFeedback.FunctionCancel (DeactiveFeedbackPopup));
    }

    public void ShakeCheckInPage () {
        checkInPage.DOPunchAnchorPos (new Vector2 (0f, -100f), 1.0f, 4, 1);
    }

    /// <summary>
    /// Uses the redemption page's start position as its off-screen target and clears the typed
    /// check-in code.
    /// </summary>
    public void DeactiveCheckInPage () {
        checkInPage.DOAnchorPos (oldRedemtionPage, 0.1f).OnComplete (() => {
            DeactiveObject (checkInPage.gameObject);
        });
        inputPINCheckIn.text = string.Empty;
    }

    #endregion
    public void DeactiveObject (GameObject obj) {
        obj.SetActive (false);
    }

    #region Map
    public void BtnMapClick () {
        PersistentSingleton<SoundController>.Instance.PlaySound ("Btn");
        StartCoroutine (StartLocationService (OpenGoogleMapCallback));
    }

    /// <summary>
    /// Fills the directions URL with the device's last location as start and the map marker as
    /// destination; nothing happens when location is unavailable.
    /// </summary>
    private void OpenGoogleMapCallback (bool success) {
        if (success) {
            string url = string.Format (GOOGLE_MAP_DIRECTION_URL, Input.location.lastData.latitude,
                Input.location.lastData.longitude, resMap.position.y, resMap.position.x);
            Application.OpenURL (url);
        }
    }

    #endregion

    #region Click Event

    /// <summary>
    /// Swaps between the short and full description and changes the scroll content height by the
    /// difference in the text's preferred height, read before and right after the swap. Example:
    /// 120 for the short text and 300 for the full one adds 180 when expanding and removes 180 when
    /// collapsing.
    /// </summary>
    public void BtnMoreClick () {
        PersistentSingleton<SoundController>.Instance.PlaySound ("Btn");

        if (IsMoreDescription) {
            float oldHeight = txtDescription.preferredHeight;
            txtDescription.text = shortDescription;
            mainContent.sizeDelta += new Vector2 (0,
                txtDescription.preferredHeight - oldHeight);
        } else {
            float oldHeight = txtDescription.preferredHeight;
            txtDescription.text = fullDescription;
            mainContent.sizeDelta -= new Vector2 (0,
                oldHeight - txtDescription.preferredHeight);
        }

        IsMoreDescription = !IsMoreDescription;
    }

    private IEnumerator WaitForDisplayMoreDescription () {
        yield return new WaitForSeconds (0.4f);
        txtDescription.text = fullDescription;
    }

    /// <summary>
    /// Only flips IsMoreDescription2; the layout is not changed here.
    /// </summary>
    public void BtnMore2Click () {
        PersistentSingleton<SoundController>.Instance.PlaySound ("Btn");
        IsMoreDescription2 = !IsMoreDescription2;
    }

    /// <summary>
    /// Closes the feedback popup; when the outlet is now a favourite it opens the inbox page with
    /// false.
    /// </summary>
    public void PopupFavoriteClick () {
        popupFeedback.gameObject.SetActive (false);
        if (isFavourite) {
            canvasManager.ActiveInboxPage (false);
        }
    }

    public void ActivateInbox () {
        canvasManager.ActiveInboxPage (true);
    }
    #endregion


    #region Make Redemption

    /// <summary>
    /// Ignored while the check-in tutorial is unseen; otherwise the outlet code is verified once
    /// four characters have been entered.
    /// </summary>
    public void CheckPinCodeCheckIn () {
        string pincode = inputPINCheckIn.text;

        if (PlayerPrefs.GetInt ("TutorialTapCheckIn", 0) == 0) {
            return;
        }

        if (pincode.Length == 4) {
            PersistentSingleton<JsonManager>.Instance.CheckOutletCode (CheckOutletCodeCheckInCallback,
                PersistentSingleton<GlobalManager>.Instance.CurrentResId, pincode);
        }
    }

    /// <summary>
    /// A right code checks in directly. A wrong one shakes the page, shows a popup and clears the
    /// digits a second later.
    /// </summary>
    public void CheckOutletCodeCheckInCallback (bool success, JObject json) {
        if (success) {
            PersistentSingleton<SoundController>.Instance.PlaySound ("AfterRedeem");

            PersistentSingleton<JsonManager>.Instance.CheckIn (CheckInCallback, PersistentSingleton<GlobalManager>.Instance.CurrentResId,
                PersistentSingleton<GlobalManager>.Instance.Customer.Id);
        } else {
            ShakeCheckInPage ();

            popupFeedback.gameObject.SetActive (true);
            popupFeedback.ShowPopup (0, "Whooops!", "Wrong code entered! Try again!", "OK",
                new PopupFeedback.FunctionOk (DeactiveFeedbackPopup));

            StartCoroutine (WaitForReEnterPinCodeCheckIn ());
        }
    }

    /// <summary>
    /// Error code 4 gets the already-checked-in popup; other failures show nothing.
    /// </summary>
    public void CheckInCallback (bool success, JObject json) {
        if (success) {
            ActiveCheckInEffect ();
        } else {
            int errorCode = json["error_code"].AsInt;
            if (errorCode == 4) {
                popupFeedback.gameObject.SetActive (true);
                popupFeedback.ShowPopup (0, "Uh oh...", "You have checked into this restaurant today!", "OK",
                    new PopupFeedback.FunctionOk (DeactiveFeedbackPopup));
            }
        }

    }

    /// <summary>
    /// Mirrors the check-in field into the four digit labels, clearing them first so deleted digits
    /// disappear.
    /// </summary>
    public void GetInputPINCheckIn () {
        PersistentSingleton<SoundController>.Instance.PlaySound ("Redeem");

        for (int i = 0; i < 4; i++) {
            txtCheckInPinNumbers[i].text = string.Empty;
        }
        string pin = inputPINCheckIn.text;
        for (int i = 0; i < pin.Length; i++) {
            txtCheckInPinNumbers[i].text = (pin[i]).ToString ();
        }

    }

    private IEnumerator WaitForReEnterPinCodeCheckIn () {
        yield return new WaitForSeconds (1f);
        for (int i = 0; i < txtCheckInPinNumbers.Length; i++) {
            txtCheckInPinNumbers[i].text = string.Empty;
        }
        inputPINCheckIn.text = string.Empty;
        inputPINCheckIn.Select ();
    }

    public void CheckPinCode () {
        string pincode = inputPINRedemption.text;

        if (pincode.Length == 4) {
            PersistentSingleton<JsonManager>.Instance.CheckOutletCode (CheckOutletCodeRedemptionCallback,
                PersistentSingleton<GlobalManager>.Instance.CurrentResId, pincode);
        }
    }

    /// <summary>
    /// A right code first deducts 10 credits; the redemption itself follows in
    /// SubCreditsRedemtionCallback.
    /// </summary>
    public void CheckOutletCodeRedemptionCallback (bool success, JObject json) {
        if (success) {
            PersistentSingleton<JsonManager>.Instance.SubCredits (SubCreditsRedemtionCallback, 10d);
        } else {
            redemtionPage.transform.DOShakePosition (0.5f, 40, 30, 60);

            popupFeedback.gameObject.SetActive (true);
            popupFeedback.ShowPopup (0, "Whooops!", "Wrong code entered! Try again!", "OK",
                new PopupFeedback.FunctionOk (DeactiveFeedbackPopup));

            StartCoroutine (WaitForReEnterPinCode ());
        }
    }

    /// <summary>
    /// After the credit deduction, plays the effect with 0 EXP, sends the redemption for the
    /// current discount, records the achievement and stores the start time. MakeRedemtionCallback
    /// then replays the effect with the EXP from the reply and stores the remaining keys.
    /// </summary>
    public void SubCreditsRedemtionCallback (bool success, JObject json) {
        if (success) {
            PersistentSingleton<SoundController>.Instance.PlaySound ("AfterRedeem");

            ActiveRedemtionEffect (true, 0f, 120d);

            SetValueCallback = new CustomerModel.SetValueCallback (SetValueCallbackRedemption);
            PersistentSingleton<JsonManager>.Instance.MakeRedemtion (MakeRedemtionCallback,
                PersistentSingleton<GlobalManager>.Instance.CurrentDiscount.Id);

            //Add achievement
            PersistentSingleton<JsonManager>.Instance.AddAchievement (AddAchievementMakeNom,
                PersistentSingleton<GlobalManager>.Instance.Customer.Id, "Ach_MakeNom");

            PlayerPrefs.SetString ("GalnotorMakeRedemptionTime", System.DateTime.Now.ToString ("yyyy-MM-dd hh:mm:ss tt"));
        } else {
            redemtionPage.transform.DOShakePosition (0.5f, 40, 30, 60);

            popupFeedback.gameObject.SetActive (true);
            popupFeedback.ShowPopup (0, "Uh oh...", "You do not have enough credits!", "OK",
                new PopupFeedback.FunctionOk (DeactiveFeedbackPopup));

            StartCoroutine (WaitForReEnterPinCode ());
        }
    }

    /// <summary>
    /// While the redeem tutorial panel is open, this button advances the tutorial instead of
    /// contacting the server.
    /// </summary>
    public void MakeRedemption () {
        if (panelTutorialRedeem.gameObject.activeInHierarchy) {
            ShowRedeemTimerTutorial ();
        } else {
            SetValueCallback = new CustomerModel.SetValueCallback (SetValueCallbackRedemption);
            PersistentSingleton<JsonManager>.Instance.MakeRedemtion (MakeRedemtionCallback,
                PersistentSingleton<GlobalManager>.Instance.CurrentDiscount.Id);
        }

    }

    /// <summary>
    /// On success, reloads the customer, plays the effect with the EXP from the reply and stores
    /// time, outlet, discount id and EXP under the keys ShowIsRedeeming and CheckIsRedeeming read,
    /// so the countdown survives leaving the page or pausing the app.
    /// </summary>
    public void MakeRedemtionCallback (bool success, JObject json) {
        if (success) {
            PersistentSingleton<JsonManager>.Instance.GetCustomer(GetCustomerDataCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id);
            float expGain = json["exp_gained"].AsFloat;
            PersistentSingleton<SoundController>.Instance.PlaySound ("AfterRedeem");
            ActiveRedemtionEffect (true, expGain, 120d);

            //Add achievement
            PersistentSingleton<JsonManager>.Instance.AddAchievement (AddAchievementMakeNom,
                PersistentSingleton<GlobalManager>.Instance.Customer.Id, "Ach_MakeNom");

            // Written in local time, matching the DateTime.Now used by CheckIsRedeeming.
            PlayerPrefs.SetString ("GalnotorMakeRedemptionTime", System.DateTime.Now.ToString ("yyyy-MM-dd hh:mm:ss tt"));
            PlayerPrefs.SetInt ("GalnotorMakeRedemptionOutlet", PersistentSingleton<GlobalManager>.Instance.CurrentResId);
            PlayerPrefs.SetInt ("GalnotorMakeRedemptionDiscountId", PersistentSingleton<GlobalManager>.Instance.CurrentDiscount.Id);
            PlayerPrefs.SetFloat ("GalnotorMakeRedemptionExpGain", expGain);
        } else {
            redemtionPage.transform.DOShakePosition (0.5f, 40, 30, 60);

            popupFeedback.gameObject.SetActive (true);
            int errorCode = json["error_code"].AsInt;
            if (errorCode == 5) { //Not enough credit
                popupFeedback.ShowPopup (0, "Yikes!", "You do not have the required amount of credits to unlock this deal. Play games and send your scores to earn credits!", "OK",
                    new PopupFeedback.FunctionOk (DeactiveFeedbackPopup));
            }
            else if (errorCode == 4) {
                popupFeedback.ShowPopup (0, "Oops!", "You can only redeem 1 deal from each outlet per day.", "OK",
                    new PopupFeedback.FunctionOk (DeactiveFeedbackPopup));
            }
        }
    }

    public void AddAchievementMakeNom (bool success, JObject json) {
        if (success) { }
    }
    public void GetInputPIN () {
        PersistentSingleton<SoundController>.Instance.PlaySound ("Redeem");

        for (int i = 0; i < 4; i++) {
            txtPinNumbers[i].text = string.Empty;
        }
        string pin = inputPINRedemption.text;
        for (int i = 0; i < pin.Length; i++) {
            txtPinNumbers[i].text = (pin[i]).ToString ();
        }

    }

    /// <summary>
    /// Gives the shake and popup a second before clearing the digits and refocusing the field.
    /// </summary>
    private IEnumerator WaitForReEnterPinCode () {
        yield return new WaitForSeconds (1f);
        for (int i = 0; i < txtPinNumbers.Length; i++) {
            txtPinNumbers[i].text = string.Empty;
        }
        inputPINRedemption.text = string.Empty;
        inputPINRedemption.Select ();
    }
    #endregion

    #region Other
    /// <summary>
    /// Linear scan of the album entries; an empty album gives false.
    /// </summary>
    public bool CheckIsFavourited (JArray albums, int outletId) {
        for (int i = 0; i < albums.Count; i++) {
            if (albums[i]["outlet_id"].AsInt == outletId) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Two days match only with the same number of durations and equal from and to texts at each
    /// position, so the order of durations matters.
    /// </summary>
    public bool CheckTheSameHours (JArray day1, JArray day2) {
        if (day1.Count != day2.Count) {
            return false;
        }
        for (int i = 0; i < day1.Count; i++) {
            if (!day1[i]["from"].ToString ().Equals (day2[i]["from"].ToString ()) ||
                !day1[i]["to"].ToString ().Equals (day2[i]["to"].ToString ())) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Waits for end of frame so this frame's layout has sized the sections, then sets the scroll
    /// content height to the sum of the five sections.
    /// </summary>
    public IEnumerator FixMainContentHeight () {
        yield return new WaitForEndOfFrame ();

        mainContent.sizeDelta = new Vector2 (mainContent.sizeDelta.x,
            objContentTop.sizeDelta.y + objContentMid.sizeDelta.y + objContentImageSlide.sizeDelta.y +
            objContentBottom.sizeDelta.y + objContentBottomInfo.sizeDelta.y);
    }
    #endregion

    #region Location And Map

    /// <summary>
    /// With location turned off it shows the settings popup and never calls callback. Otherwise it
    /// starts the service and polls once a second for up to 30 seconds; a timeout or a Failed
    /// status passes false, anything else passes true.
    /// </summary>
    public IEnumerator StartLocationService (System.Action<bool> callback) {
        if (!Input.location.isEnabledByUser) {
            popupFeedback.gameObject.SetActive (true);
            popupFeedback.ShowPopup (6, "Psst!", "Galnotor needs access to your location. Please turn on your location services in your device settings.", "Go to Settings", "No Thanks",
                new PopupFeedback.FunctionOk (GoToLocationSetting), new PopupFeedback.FunctionCancel (DeactiveFeedbackPopup));
            yield break;
        }

        Input.location.Start ();
        int maxWait = 30;
        while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0) {
            yield return new WaitForSeconds (1);
            maxWait--;
        }
        // maxWait at 0 means the service was still initialising after 30 polls.
        if (maxWait < 1) {
            callback.Invoke (false);
            yield break;
        }
        if (Input.location.status == LocationServiceStatus.Failed) {
            callback.Invoke (false);
            yield break;
        }
        callback.Invoke (true);

    }

    /// <summary>
    /// Closes the popup and loading overlay, then opens the Android location settings screen.
    /// </summary>
    public void GoToLocationSetting () {
        PersistentSingleton<SoundController>.Instance.PlaySound ("Btn");
        DeactiveFeedbackPopup ();
        PersistentSingleton<GlobalManager>.Instance.HideLoadingAnimationImmediately ();
        AndroidNative.OpenSettingsPage ("android.settings.LOCATION_SOURCE_SETTINGS");
    }

    /// <summary>
    /// On resume, checks again whether a redemption countdown should be shown.
    /// </summary>
    void OnApplicationPause (bool isPause) {
        if (!isPause) {
            ShowIsRedeeming ();
        }
    }
    #endregion

    #region Tutorial

    /// <summary>
    /// Scripted tutorial start: blocks back and favourite, waits 2 seconds, scrolls the content to
    /// y = 1000, taps child 1 of the discount list, which GetRestaurant made the sample card, and
    /// shows the discount hint a second later.
    /// </summary>
    private void StartTutorial () {
        isPlayingTutorial = true;
        DisableButtonTutorial ();
        Sequence sq = DOTween.Sequence ();
        sq.AppendInterval (2);

        sq.Append (mainContent.DOAnchorPosY (1000, 0.5f));
        sq.AppendInterval (1);

        sq.AppendCallback (() => {
            discountContent.transform.GetChild (1).GetComponent<ResPageDiscountObj> ().OnBannerClick (true);
        });
        sq.AppendInterval (1);

        sq.AppendCallback (() => {
            ShowDiscountTutorial ();
        });
    }

    /// <summary>
    /// DelayTutorial(2) keeps canContinueTutorial false for two seconds, so the next step cannot
    /// start before the hint has been up that long.
    /// </summary>
    private void ShowDiscountTutorial () {
        objTutorial.gameObject.SetActive (true);
        panelTutorialDiscount.gameObject.SetActive (true);
        panelTutorialDiscount.ShowTutorial ();

        btnNomDiscountGlow.gameObject.SetActive (true);
        btnNomDiscountGlow.StartColor ();

        panelDarkenTutorialDiscount.gameObject.SetActive (true);

        StartCoroutine (DelayTutorial (2));
    }

    /// <summary>
    /// Runs once per unlock: clears canContinueTutorial, opens the redemption page and shows the
    /// redeem hint two seconds later.
    /// </summary>
    public void ShowRedeemTutorial () {
        if (!canContinueTutorial) {
            return;
        }
        canContinueTutorial = false;

        Sequence sq = DOTween.Sequence ();
        sq.AppendCallback (() => {
            ActiveRedemtionPage ();
        });
        sq.AppendInterval (2);
        sq.AppendCallback (() => {
            ShowRedeemTutorialHelper ();
        });
    }

    private void ShowRedeemTutorialHelper () {
        panelDarkenTutorialRedeem.gameObject.SetActive (true);
        panelTutorialRedeem.gameObject.SetActive (true);
        panelTutorialRedeem.ShowTutorial ();

        StartCoroutine (DelayTutorial (1));
    }

    /// <summary>
    /// Plays the effect with 77 EXP and a 10-second countdown, swaps the redeem hint for the end
    /// panel and unlocks the next step after 5 seconds.
    /// </summary>
    public void ShowRedeemTimerTutorial () {
        if (!canContinueTutorial) {
            return;
        }
        canContinueTutorial = false;

        StartCoroutine (DelayTutorial (5));
        ActiveRedemtionEffect (true, 77, 10);

        panelTutorialRedeem.gameObject.SetActive (false);
        panelEndTutorial.gameObject.SetActive (true);
    }

    /// <summary>
    /// Final step: closes the redemption page and canvas 0, marks the restaurant-card tutorial
    /// done, unlocks scrolling, then returns to the outlet page when an outlet id is set or to the
    /// Nom page otherwise.
    /// </summary>
    public void EndRedeemTutorial () {
        if (!canContinueTutorial) {
            return;
        }
        canContinueTutorial = false;

        PersistentSingleton<SoundController>.Instance.PlaySound ("Btn");

        redemtionPage.gameObject.SetActive (false);
        canvasManager.DeactiveCanvas (0);

        PlayerPrefs.SetInt ("TutorialTapRestaurantCard", 1);

        TurnOffTutorial ();
        objMid.GetComponent<ScrollRectEx> ().enabled = true;

        PersistentSingleton<GlobalManager>.Instance.PreviousPage2 = "HomePage";
        if (PersistentSingleton<GlobalManager>.Instance.CurrentResId > 0) {
            canvasManager.DeactiveCanvas (9);
            canvasManager.SwitchToResPage ();
        } else {
            canvasManager.SwitchToNomPage ();
        }

    }

    /// <summary>
    /// Clears the tutorial flag that blocks BackBtnClick, re-enables the favourite button and hides
    /// every tutorial panel.
    /// </summary>
    public void TurnOffTutorial () {
        isPlayingTutorial = false;
        EnableButtonTutorial ();

        objTutorial.gameObject.SetActive (false);
        panelTutorialDiscount.gameObject.SetActive (false);
        panelDarkenTutorialDiscount.gameObject.SetActive (false);
        panelDarkenTutorialRedeem.gameObject.SetActive (false);

        panelTutorialRedeem.gameObject.SetActive (false);
        panelTutorialRedeem.gameObject.SetActive (false);

        panelEndTutorial.gameObject.SetActive (false);
        swipeDetector.refresh ();
    }

    /// <summary>
    /// The only place canContinueTutorial becomes true; each tutorial step clears it before acting.
    /// </summary>
    private IEnumerator DelayTutorial (float second) {
        yield return new WaitForSeconds (second);
        canContinueTutorial = true;
    }

    private void DisableButtonTutorial () {
        btnFavoriteTutorial.enabled = false;
    }

    private void EnableButtonTutorial () {
        btnFavoriteTutorial.enabled = true;
    }
	#endregion

	#region  Gachapon Functions

	/// <summary>
	/// Fades the gachapon button out over 0.5 seconds, then deactivates it.
	/// </summary>
	public void buttonFade(){
		Sequence sq2 = DOTween.Sequence();
		sq2.Append(btnGachapon.GetComponent<Image>().DOFade(0f,0.5f));
		sq2.AppendCallback(() => {
			btnGachapon.gameObject.SetActive(false);
		});
		sq2.AppendInterval(0.5f);
	}

	/// <summary>
	/// Starts a free gachapon: marks it taken, hides the button, draws a rarity and an item, and
	/// asks the server to grant it. For the merchant rarity, outlet 20 always gets item 22; other
	/// outlets get checkExistingMerchantItem's pick, and a result of 0 sends no request from this
	/// call.
	/// </summary>
	public void BtnBuyGachapon()
    {
		PlayerPrefs.SetInt("RedeemFreeGachapon",1);
		buttonFade();
		effectButtonGlow.gameObject.SetActive(false);
        effectButtonGlow.Stop();
        // Stored in the field so AddGachaponItemCallback can branch on it when the server answers.
        rarity = RandomWeighted();
		if(rarity == things.common){
			int itemCommon = commonItems[UnityEngine.Random.Range(0,commonItems.Length)];
			CheckCustomerBuyGachapon(itemCommon);
		}else if(rarity == things.rare){
			int itemRare = rareItems[UnityEngine.Random.Range(0,rareItems.Length)];
			CheckCustomerBuyGachapon(itemRare);
		}else if(rarity == things.super_rare){
			int itemSuperRare = superRareItems[UnityEngine.Random.Range(0,superRareItems.Length)];
			CheckCustomerBuyGachapon(itemSuperRare);
		}else {
            int itemMerchant = checkExistingMerchantItem();
            if(PersistentSingleton<GlobalManager>.Instance.CurrentResId == 20)
            {
                CheckCustomerBuyGachapon(22);
            }
            else if (itemMerchant != 0)
            {
                CheckCustomerBuyGachapon(itemMerchant);
            }
            
			
		}
	}
    /// <summary>
    /// Picks a merchant item the customer lacks, from curryItems for outlets 87 to 92 and from
    /// scoopItems for 107 and 108. Owning one returns the other; owning neither picks either at
    /// random. Owning both switches to the table without merchant and draws again through
    /// BtnBuyGachapon, which then cannot land on merchant, while this call returns 0. Other outlets
    /// get 0.
    /// </summary>
    public int checkExistingMerchantItem()
    {
        int currentItem=0;
        int hasFirstItem = 0;
        int hasSecondItem = 0;
        if(PersistentSingleton<GlobalManager>.Instance.CurrentResId == 87 || PersistentSingleton<GlobalManager>.Instance.CurrentResId == 88 || PersistentSingleton<GlobalManager>.Instance.CurrentResId == 89 ||
        PersistentSingleton<GlobalManager>.Instance.CurrentResId == 90 || PersistentSingleton<GlobalManager>.Instance.CurrentResId == 91 || PersistentSingleton<GlobalManager>.Instance.CurrentResId == 92)
            {
            // The loop body is only the if/else; the decision below runs once, after all items
            // have been scanned.
            for(int i = 0 ; i < PersistentSingleton<GlobalManager>.Instance.Customer.Items.Count ; i++)
                if(PersistentSingleton<GlobalManager>.Instance.Customer.Items[i].Id == 22){
                    hasFirstItem = 1;
                }else if(PersistentSingleton<GlobalManager>.Instance.Customer.Items[i].Id == 23){
                    hasSecondItem = 1;
                }

                if(hasFirstItem == 1 && hasSecondItem == 1){
                    RandomSetupWithoutMerchant();
                    BtnBuyGachapon();
                }else if(hasFirstItem == 1){
                    currentItem = curryItems[1];

                }else if(hasSecondItem == 1){
                    currentItem = curryItems[0];
                }else{
                    currentItem = curryItems[UnityEngine.Random.Range(0,curryItems.Length)];
                }
            }
            else if(PersistentSingleton<GlobalManager>.Instance.CurrentResId == 107 || PersistentSingleton<GlobalManager>.Instance.CurrentResId == 108)
            {
                for(int i = 0 ; i < PersistentSingleton<GlobalManager>.Instance.Customer.Items.Count ; i++)
                    if(PersistentSingleton<GlobalManager>.Instance.Customer.Items[i].Id == 88){
                        hasFirstItem = 1;
                    }else if(PersistentSingleton<GlobalManager>.Instance.Customer.Items[i].Id == 89){
                        hasSecondItem = 1;
                    }

                if(hasFirstItem == 1 && hasSecondItem == 1){
                    RandomSetupWithoutMerchant();
                    BtnBuyGachapon();
                }else if(hasFirstItem == 1){
                    currentItem = scoopItems[1];

                }else if(hasSecondItem == 1){
                    currentItem = scoopItems[0];
                }else{
                    currentItem = scoopItems[UnityEngine.Random.Range(0,scoopItems.Length)];
                }
            }
       return currentItem;
    }
	/// <summary>
	/// Weights by rarity index: common 14, rare 5, super rare 1, merchant 80, summing to 100.
	/// </summary>
	public void RandomSetup()
    {
        weights = new int[4];
        weights[0] = 14;
        weights[1] = 5;
        weights[2] = 1;
        weights[3] = 80;
        weightTotal = 0;

        foreach (int weight in weights)
        {
            weightTotal += weight;
        }
    }

    /// <summary>
    /// Weights 90, 9 and 1 summing to 100; with no fourth entry RandomWeighted cannot return the
    /// merchant index 3.
    /// </summary>
    public void RandomSetupWithoutMerchant()
    {
        weights = new int[3];
        weights[0] = 90;
        weights[1] = 9;
        weights[2] = 1;
        weightTotal = 0;

        foreach (int weight in weights)
        {
            weightTotal += weight;
        }
    }
    /// <summary>
    /// Rolls an integer from 0 to weightTotal inclusive, since the int form of Random.Range
    /// excludes its upper bound, and returns the first index whose running sum reaches the roll.
    /// Example with RandomSetup: 0 to 14 gives 0, 15 to 19 gives 1, 20 gives 2 and 21 to 100 gives
    /// 3. The running sum ends at weightTotal, so the loop always breaks before passing the last
    /// index.
    /// </summary>
    public int RandomWeighted()
    {
        int index = 0;
        int runningWeight = 0;
        int roll = UnityEngine.Random.Range(0, weightTotal + 1);
        for (index = 0; index < weights.Length; ++index)
        {
            runningWeight += weights[index];
            if (runningWeight >= roll)
                break;
        }

        return index;
    }
    public void GetCategoryItemCallback (bool success, JObject json) {
		if (success){

		}
	}


    /// <summary>
    /// Asks the server to grant itemId to the customer for the current outlet; the answer goes to
    /// AddGachaponItemCallback.
    /// </summary>
    public void CheckCustomerBuyGachapon(int itemId)
    {
        PersistentSingleton<JsonManager>.Instance.winMerchantGachaponItem(AddGachaponItemCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id,itemId, PersistentSingleton<GlobalManager>.Instance.CurrentResId);
	}

	/// <summary>
	/// On success, loads the granted item's sprite into the popup and into the glow for its rarity,
	/// requests the item's name, starts the drop animation and reloads the customer. Error codes 4
	/// and 6 show popups; other failures show nothing.
	/// </summary>
	public void AddGachaponItemCallback(bool success, JObject json){
		if (success) {
			if(rarity == things.common){
				ballIndex = things.common;
				int itemIdCommon = json["item_id"].AsInt;
				itemPopup.GetComponent<Image>().sprite = itemPanelManager.GetSpriteItem(itemIdCommon);
				itemCommonGlow.GetComponent<Image>().sprite = itemPanelManager.GetSpriteItem(itemIdCommon);
				itemPopup.GetComponent<Image>().SetNativeSize();
				// The line after this block sets 1.5 in either case, so for common items the 64
				// and 66 distinction survives only in isSpecialItem.
				if(itemIdCommon == 64 || itemIdCommon == 66){
					isSpecialItem = true;
					itemPopup.GetComponent<RectTransform>().localScale = new Vector3(1f,1f,1f);
				}
				else{
					itemPopup.GetComponent<RectTransform>().localScale = new Vector3(1.5f,1.5f,1f);
				}
				itemPopup.GetComponent<RectTransform>().localScale = new Vector3(1.5f,1.5f,1f);
				PersistentSingleton<JsonManager>.Instance.GetItemById(GetItemInfoCallback, itemIdCommon);
				BtnBuyGachaponDrop();
			}else if(rarity == things.rare){
				ballIndex = things.rare;
				int itemIdRare =  json["item_id"].AsInt;
				itemPopup.GetComponent<Image>().sprite = itemPanelManager.GetSpriteItem(itemIdRare);
				itemRareGlow.GetComponent<Image>().sprite = itemPanelManager.GetSpriteItem(itemIdRare);
				itemRareGlow.GetComponent<Image>().SetNativeSize();
				itemPopup.GetComponent<Image>().SetNativeSize();
				if(itemIdRare == 64 || itemIdRare == 66){
					isSpecialItem = true;
					itemPopup.GetComponent<RectTransform>().localScale = new Vector3(1f,1f,1f);
					itemRareGlow.GetComponent<RectTransform>().localScale = new Vector3(1f,1f,1f);
				}else{
						itemRareGlow.GetComponent<RectTransform>().localScale = new Vector3(1.5f,1.5f,1f);
						itemPopup.GetComponent<RectTransform>().localScale = new Vector3(1.5f,1.5f,1f);
				}
				PersistentSingleton<JsonManager>.Instance.GetItemById(GetItemInfoCallback, itemIdRare);
				BtnBuyGachaponDrop();
			}else if(rarity == things.super_rare){
				ballIndex = things.super_rare;
				int itemIdSuperRare =  json["item_id"].AsInt;
				itemPopup.GetComponent<Image>().sprite = itemPanelManager.GetSpriteItem(itemIdSuperRare);
				
				// Item 60 also fills itemPopup2 with item 88's sprite; superRareBallAnim shows it
				// only while isIronman is set.
				if(itemIdSuperRare == 60){ //make ironman glow
				isIronman = true;
				itemPopup2.GetComponent<Image>().sprite = itemPanelManager.GetSpriteItem(88);
			}
			itemGlow.GetComponent<Image>().sprite = itemPanelManager.GetSpriteItem(itemIdSuperRare);
			itemGlow.GetComponent<Image>().SetNativeSize();
			itemGlow.GetComponent<RectTransform>().localScale = new Vector3(1.5f,1.5f,1f); 
			itemPopup.GetComponent<Image>().SetNativeSize();
			itemPopup.GetComponent<RectTransform>().localScale = new Vector3(1.5f,1.5f,1f);
			itemPopup2.GetComponent<Image>().SetNativeSize();
			itemPopup2.GetComponent<RectTransform>().localScale = new Vector3(1.5f,1.5f,1f);

			PersistentSingleton<JsonManager>.Instance.GetItemById(GetItemInfoCallback, itemIdSuperRare);
			BtnBuyGachaponDrop();


			}else if(rarity == things.merchant){
			ballIndex = things.merchant;
			int itemIdMerchant =  json["item_id"].AsInt;
			itemPopup.GetComponent<Image>().sprite = itemPanelManager.GetSpriteItem(itemIdMerchant);
			
			itemMerchantGlow.GetComponent<Image>().sprite = itemPanelManager.GetSpriteItem(itemIdMerchant);
			itemMerchantGlow.GetComponent<Image>().SetNativeSize();
			itemMerchantGlow.GetComponent<RectTransform>().localScale = new Vector3(1.5f,1.5f,1f); 
			itemPopup.GetComponent<Image>().SetNativeSize();
			itemPopup.GetComponent<RectTransform>().localScale = new Vector3(1.5f,1.5f,1f);
			itemPopup2.GetComponent<Image>().SetNativeSize();
			itemPopup2.GetComponent<RectTransform>().localScale = new Vector3(1.5f,1.5f,1f);

			PersistentSingleton<JsonManager>.Instance.GetItemById(GetItemInfoCallback, itemIdMerchant);
			BtnBuyGachaponDrop();
			}
			
			// Reloads the customer with whichever SetValueCallback was last assigned.
			PersistentSingleton<JsonManager>.Instance.GetCustomer(GetCustomerDataCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id);
		}
		else if(json["error_code"].AsInt == 4){
			popupFeedback.gameObject.SetActive (true);
                popupFeedback.ShowPopup (4, "WHY ARE YOU HERE", "NOT GACHAPON ITEM", "OK",
                    new PopupFeedback.FunctionOk (DeactiveFeedbackPopup));
		}else if(json["error_code"].AsInt == 6){
			popupFeedback.gameObject.SetActive (true);
                popupFeedback.ShowPopup (4, "Out of Space!", "Your backpack has run out of space! Delete an item or increase its space to be able to buy more avatars.", "OK",
                    new PopupFeedback.FunctionOk (DeactiveFeedbackPopup));
		}
	}	

	/// <summary>
	/// The name lands in txtHeroName, which ShowHeroItem reveals at the end of the animation.
	/// </summary>
	public void GetItemInfoCallback(bool success, JObject json)
    {
        if (success)
        {
            JObject item = json["item"];
            txtHeroName.text = item["item_name"];

        }
        else
        {
        }
    }

	/// <summary>
	/// Starts the draw animation. bottomLine goes to the horizontal centre one tenth up the screen,
	/// converted to world space at the near clip plane; on a 1080x1920 screen the screen point is
	/// 540, 192.
	/// </summary>
	public void BtnBuyGachaponDrop()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
		bottomLine.transform.position = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width / 2, Screen.height / 10, Camera.main.nearClipPlane));

        bottomLine.gameObject.SetActive(true);
		panelDarken.gameObject.SetActive(true);
        gachaponMoving.gameObject.SetActive(true);
        Sequence sq = DOTween.Sequence();
		sq.Append(panelDarken.GetComponent<Image>().DOFade(0.8f, 0.5f));
		sq.AppendCallback(() =>
        {
            PersistentSingleton<SoundController>.Instance.PlaySound("GachaponFall");
        });
        // Fading to the alpha it already has acts as a two-second wait while the fall sound plays,
        // before the machine is triggered.
        sq.Append(panelDarken.GetComponent<Image>().DOFade(0.8f, 2f));
		sq.AppendCallback(() =>
        {
            BtnGachaponClick2();
        });
    }
	/// <summary>
	/// Runs the merchant reveal for the Inspector item testGachapon without a draw or server call,
	/// and fades the music out over 10 seconds.
	/// </summary>
	public void testGachaponFunc(){
		btnGachapon.gameObject.SetActive(false);
		effectButtonGlow.gameObject.SetActive(false);
        effectButtonGlow.Stop();
		StartCoroutine(PersistentSingleton<SoundController>.Instance.FadeOutMusic(10f));
		int testItem = testGachapon;
		itemPopup.GetComponent<Image>().sprite = itemPanelManager.GetSpriteItem(testItem);
				
				if(testItem == 60){ //make ironman glow
				isIronman = true;
				itemPopup2.GetComponent<Image>().sprite = itemPanelManager.GetSpriteItem(88);
			}
			
			itemMerchantGlow.GetComponent<Image>().sprite = itemPanelManager.GetSpriteItem(testItem);
			itemMerchantGlow.GetComponent<Image>().SetNativeSize();
			itemPopup.GetComponent<Image>().SetNativeSize();

				if(testItem == 64 || testItem == 66){
					isSpecialItem = true;
					itemPopup.GetComponent<RectTransform>().localScale = new Vector3(1f,1f,1f);
					itemMerchantGlow.GetComponent<RectTransform>().localScale = new Vector3(1f,1f,1f);
				}else{
					itemPopup.GetComponent<RectTransform>().localScale = new Vector3(1.5f,1.5f,1f);
					itemMerchantGlow.GetComponent<RectTransform>().localScale = new Vector3(1.5f,1.5f,1f);
				}
			itemPopup2.GetComponent<Image>().SetNativeSize();
			itemPopup2.GetComponent<RectTransform>().localScale = new Vector3(1.5f,1.5f,1f);

			ballIndex = things.merchant;
			BtnBuyGachaponDrop();
	}
	/// <summary>
	/// Disables the machine's collider and makes its body kinematic so physics stops moving it
	/// during the sequence, then turns the knob after 1.5 seconds; HideNewLevelHelper re-enables
	/// both.
	/// </summary>
	public void BtnGachaponClick2()
    {
		gachapon.enabled = false;
        gachaponBody.isKinematic = true;
		Knob.gameObject.SetActive(true);
		box.gameObject.SetActive(true);

        Sequence sq = DOTween.Sequence();
        sq.AppendInterval(0.5f);
        
        sq.AppendCallback(() =>
        {
            PersistentSingleton<SoundController>.Instance.PlaySound("CapsulesFall");
        });
        sq.AppendInterval(1f);
        sq.OnComplete(BtnAnimKnob);
    }
	/// <summary>
	/// Chooses sprites from ballIndex: the lucky ball uses that index; common, rare and super rare
	/// use big-ball top ballIndex and bottom ballIndex + 3, while merchant uses 6 and 7.
	/// </summary>
	public void BtnAnimKnob(){
		animKnob.Play();
        PersistentSingleton<SoundController>.Instance.PlaySound("CoinMechanism");

		if(ballIndex == things.common){
			luckyBall.GetComponent<Image>().sprite = luckyBallSprite[0];
			BigPokeBallTop.GetComponent<Image>().sprite = BigPokeBallSprite[0];
			BigPokeBallBottom.GetComponent<Image>().sprite = BigPokeBallSprite[3];
		}else if (ballIndex == things.rare){
			luckyBall.GetComponent<Image>().sprite = luckyBallSprite[1];
			BigPokeBallTop.GetComponent<Image>().sprite = BigPokeBallSprite[1];
			BigPokeBallBottom.GetComponent<Image>().sprite = BigPokeBallSprite[4];
		}else if (ballIndex == things.super_rare){
			luckyBall.GetComponent<Image>().sprite = luckyBallSprite[2];
			BigPokeBallTop.GetComponent<Image>().sprite = BigPokeBallSprite[2];
			BigPokeBallBottom.GetComponent<Image>().sprite = BigPokeBallSprite[5];
		}else if (ballIndex == things.merchant){
			luckyBall.GetComponent<Image>().sprite = luckyBallSprite[3];
			BigPokeBallTop.GetComponent<Image>().sprite = BigPokeBallSprite[6];
			BigPokeBallBottom.GetComponent<Image>().sprite = BigPokeBallSprite[7];
		}

		luckyBall.gameObject.SetActive(true);
        animLuckyBall.Play();

        PersistentSingleton<SoundController>.Instance.PlaySound("Dispense");
        Sequence sq = DOTween.Sequence();

        sq.AppendInterval(0.5f);
        sq.OnComplete(luckyBall2);
       
	}
	/// <summary>
	/// Locks the knob, plays the sparkle, swaps the small ball for the big ball growing from scale
	/// 0 to 1, shakes it three times with a sound each, then hands over to the reveal for the
	/// rarity.
	/// </summary>
	public void luckyBall2()
    {
		Knob.GetComponent<Button>().interactable = false;
		

		Sequence sq = DOTween.Sequence();
		 sq.AppendInterval(0.5f);

		sq.AppendCallback(() =>
                {
					effectSparkle.gameObject.SetActive(true);
				});
		sq.AppendCallback(() =>
                {
					effectSparkle.Play();
				});
		sq.AppendCallback(() =>
                {
                    PersistentSingleton<SoundController>.Instance.PlaySound("Electric");
                });
        sq.AppendInterval(0.5f);
		sq.AppendCallback(() =>
                {
					enlargeBall.gameObject.SetActive(true);
				});
        sq.AppendInterval(1f);

		sq.AppendCallback(() =>
                {
					effectSparkle.Stop();
                });
		sq.AppendCallback(() =>
                {
					effectSparkle.gameObject.SetActive(false);
                });
		sq.AppendCallback(() =>
                {
					luckyBall.gameObject.SetActive(false);
				});
		
		sq.Append(BigPokeBallTop.GetComponent<Image>().DOFade(1f,0.1f));
		sq.Append(BigPokeBallBottom.GetComponent<Image>().DOFade(1f,0.1f));
		sq.Append(BigPokeBall.GetComponent<RectTransform>().DOScale(0f, 0.1f));
		sq.AppendCallback(() =>
		{
			BigPokeBall.gameObject.SetActive(true);
		});
		sq.Append(BigPokeBall.GetComponent<RectTransform>().DOScale(1f, 0.5f));
		sq.AppendCallback(() =>
                {
					enlargeBall.gameObject.SetActive(false);
				});
        sq.AppendCallback(() =>
                {
					PersistentSingleton<SoundController>.Instance.PlaySound("BallShake");
				});
		
        sq.Append(BigPokeBall.DOShakeAnchorPos(1f, 80f, 10, 45f));
		sq.AppendCallback(() =>
                {
					PersistentSingleton<SoundController>.Instance.PlaySound("BallShake");
				});
		sq.Append(BigPokeBall.DOShakeAnchorPos(1f, 80f, 10, 45f));
		sq.AppendCallback(() =>
                {
					PersistentSingleton<SoundController>.Instance.PlaySound("BallShake");
				});
		sq.Append(BigPokeBall.DOShakeAnchorPos(1f, 80f, 10, 45f));
   

		// AppendInterval returns the sequence itself, so each OnComplete here sets the whole
		// sequence's completion callback and a later call replaces an earlier one; the ballIndex
		// branch below therefore decides the reveal, and superRareBallAnim stays only when no
		// branch matches.
		sq.AppendInterval(0.1f).OnComplete(superRareBallAnim);
		if(ballIndex == things.common){
		sq.AppendInterval(0.1f).OnComplete(commonBallAnim);
		}else if(ballIndex == things.rare){
		sq.AppendInterval(0.1f).OnComplete(rareBallAnim);
		}else if(ballIndex == things.super_rare){
		sq.AppendInterval(0.1f).OnComplete(superRareBallAnim);
		}else if(ballIndex == things.merchant){
		sq.AppendInterval(0.1f).OnComplete(merchantBallAnim);
		}
	}
	/// <summary>
	/// The sound call near the end runs as soon as this method does, while the sequence plays
	/// afterwards, so the sound starts with the reveal rather than at the popup fade.
	/// </summary>
	public void superRareBallAnim(){
		animPokeBall.Play();

		Sequence sq = DOTween.Sequence();
		sq.Append (itemPopup.GetComponent<Image>().DOFade(0f, 0.1f));
		sq.Append (itemPopup2.GetComponent<Image>().DOFade(0f, 0.1f));

		sq.Append (itemGlow.GetComponent<RectTransform>().DOScale(0f, 0.1f));
		sq.AppendCallback(() =>
		{
			itemGlow.gameObject.SetActive(true);
		});
		sq.Append(itemGlow.GetComponent<RectTransform>().DOScale(1.5f, 0.7f));

		sq.Append(BigPokeBallTop.GetComponent<Image>().DOFade(0f, 0.25f));
		sq.Join(BigPokeBallBottom.GetComponent<Image>().DOFade(0f, 0.25f));
		sq.AppendCallback(() =>
		{
			effectShiny.gameObject.SetActive(true);
		});
		sq.AppendCallback(() =>
                {
                    effectShiny.StartEffect();
                });
		sq.AppendCallback(() =>
		{
			effectSuperRareGlow.gameObject.SetActive(true);
		});
		sq.AppendCallback(() =>
                {
					effectSuperRareGlow.Play();
				});
		
		sq.AppendCallback(() =>
		{
			itemPopup.gameObject.SetActive(true);
		});

		if(isIronman){
		sq.AppendCallback(() =>
		{
			itemPopup2.gameObject.SetActive(true);
		});
		}
		sq.Append(itemPopup.GetComponent<Image>().DOFade(1f, 1f));
		if(isIronman){
		sq.Join(itemPopup2.GetComponent<Image>().DOFade(1f, 1f));
		}

		PersistentSingleton<SoundController>.Instance.PlaySound("CSuperLouder");

		sq.AppendInterval(0.2f);
		sq.OnComplete(ShowHeroItem);
	}
	/// <summary>
	/// isSpecialItem makes the rare glow grow to scale 1 instead of 1.5.
	/// </summary>
	public void rareBallAnim(){
		animPokeBall.Play();

		Sequence sq = DOTween.Sequence();
		sq.Append(itemPopup.GetComponent<Image>().DOFade(0f, 0.1f));
		sq.Append(itemRareGlow.GetComponent<RectTransform>().DOScale(0f, 0.1f));
		sq.AppendCallback(() =>
		{
			itemRareGlow.gameObject.SetActive(true);
		});
		if(isSpecialItem){
		sq.Append(itemRareGlow.GetComponent<RectTransform>().DOScale(1f, 0.7f));
		}else{
		sq.Append(itemRareGlow.GetComponent<RectTransform>().DOScale(1.5f, 0.7f));
		}
		sq.Append(BigPokeBallTop.GetComponent<Image>().DOFade(0f, 0.25f));
		sq.Join(BigPokeBallBottom.GetComponent<Image>().DOFade(0f, 0.25f));
		sq.AppendCallback(() =>
		{
			effectRareShiny.gameObject.SetActive(true);
		});
		sq.AppendCallback(() =>
                {
                    effectRareShiny.StartEffect();
                });
		sq.AppendCallback(() =>
		{
			effectRareGlow.gameObject.SetActive(true);
		});
		sq.AppendCallback(() =>
                {
					effectRareGlow.Play();
				});
		sq.AppendCallback(() =>
		{
			itemPopup.gameObject.SetActive(true);
		});
		sq.Append(itemPopup.GetComponent<Image>().DOFade(1f, 1f));
		PersistentSingleton<SoundController>.Instance.PlaySound("CRareLouder");
		sq.AppendInterval(0.2f);
		sq.OnComplete(ShowHeroItem);
	}

	/// <summary>
	/// The common glow is scaled to 0 and deactivated at the end, so only the popup and the
	/// particle effect are seen.
	/// </summary>
	public void commonBallAnim(){
		animPokeBall.Play();

		Sequence sq = DOTween.Sequence();
		
		sq.Append(itemPopup.GetComponent<Image>().DOFade(0f, 0.1f));
		sq.Append(itemCommonGlow.GetComponent<RectTransform>().DOScale(0f, 0.1f));
	
		sq.AppendCallback(() =>
		{
			itemPopup.gameObject.SetActive(true);
		});
		sq.Append(itemPopup.GetComponent<Image>().DOFade(1f, 1f));
		PersistentSingleton<SoundController>.Instance.PlaySound("CCommonLouder");
		sq.AppendCallback(() =>
                {
					effectCommonGlow.gameObject.SetActive(true);
				});
				sq.AppendCallback(() =>
                {
					effectCommonGlow.Play();
				});
		sq.Append(BigPokeBallTop.GetComponent<Image>().DOFade(0f, 0.25f));
		sq.Join(BigPokeBallBottom.GetComponent<Image>().DOFade(0f, 0.25f));
		sq.AppendCallback(() =>
		{
			itemCommonGlow.gameObject.SetActive(false);
		});
		sq.AppendInterval(0.2f);
		sq.OnComplete(ShowHeroItem);
	}
		/// <summary>
		/// Same steps as rareBallAnim with the merchant glow, shiny and particle effects.
		/// </summary>
		public void merchantBallAnim()
        {
            animPokeBall.Play();

            Sequence sq = DOTween.Sequence();
			sq.Append(itemPopup.GetComponent<Image>().DOFade(0f, 0.1f));
            sq.Append(itemMerchantGlow.GetComponent<RectTransform>().DOScale(0f, 0.1f));
            sq.AppendCallback(() =>
            {
                itemMerchantGlow.gameObject.SetActive(true);
            });
			if(isSpecialItem){
			sq.Append(itemMerchantGlow.GetComponent<RectTransform>().DOScale(1f, 0.7f));
			}else{
			sq.Append(itemMerchantGlow.GetComponent<RectTransform>().DOScale(1.5f, 0.7f));
			}
			sq.Append(BigPokeBallTop.GetComponent<Image>().DOFade(0f, 0.25f));
			sq.Join(BigPokeBallBottom.GetComponent<Image>().DOFade(0f, 0.25f));
			sq.AppendCallback(() =>
            {
                effectMerchantShiny.gameObject.SetActive(true);
            });
			sq.AppendCallback(() =>
                {
                    effectMerchantShiny.StartEffect();
                });
			sq.AppendCallback(() =>
            {
                effectMerchantGlow.gameObject.SetActive(true);
            });
			sq.AppendCallback(() =>
                {
					effectMerchantGlow.Play();
				});
			sq.AppendCallback(() =>
            {
                itemPopup.gameObject.SetActive(true);
            });
			sq.Append(itemPopup.GetComponent<Image>().DOFade(1f, 1f));
			
			PersistentSingleton<SoundController>.Instance.PlaySound("CRareLouder");
			sq.AppendInterval(0.2f);
			sq.OnComplete(ShowHeroItem);
		}
	/// <summary>
	/// canHideEffect is set when the sequence is built, while the callbacks showing the labels and
	/// overlay run once DOTween updates the sequence.
	/// </summary>
	public void ShowHeroItem(){

		Sequence sq = DOTween.Sequence();
			sq.AppendCallback(() => //deactiveobjects
			{
				BigPokeBall.gameObject.SetActive(false);

			});
			
			sq.AppendCallback(() =>
			{
				txtCongratz.gameObject.SetActive(true);

			});
			sq.AppendCallback(() =>
			{
				txtHeroName.gameObject.SetActive(true);

			});
			
			if(ballIndex == things.common){
				sq.AppendCallback(() =>
				{
					objCommonText.gameObject.SetActive(true);
				});
			}else if(ballIndex == things.rare){
				sq.AppendCallback(() =>
				{
					objRareText.gameObject.SetActive(true);
				});
			}else if(ballIndex == things.super_rare){
				sq.AppendCallback(() =>
				{
					objSuperRareText.gameObject.SetActive(true);
				});
			}else if(ballIndex == things.merchant){
				sq.AppendCallback(() =>
				{
					objMerchantText.gameObject.SetActive(true);
				});
			}
			sq.AppendCallback(() =>
			{
			panelOverlay.gameObject.SetActive(true);
			});
			canHideEffect = true;
	}
	/// <summary>
	/// Dismisses the reward: restores the music, hides every glow and effect, parks gachaponMoving
	/// at its start tilted 9 degrees, shrinks the foregrounds and popups, then resets the rest in
	/// HideNewLevelHelper.
	/// </summary>
	public void HideNewLevel()
    {
        if (!canHideEffect)
        {
            return;
        }
		StartCoroutine(PersistentSingleton<SoundController>.Instance.FadeOutInMusic(0.1f));

        Sequence sq = DOTween.Sequence();
		sq.AppendCallback(() =>
                {
					itemGlow.gameObject.SetActive(false);
				});
		sq.AppendCallback(() =>
                {itemRareGlow.gameObject.SetActive(false);
				});
		sq.AppendCallback(() =>
                {itemCommonGlow.gameObject.SetActive(false);
				});
		sq.AppendCallback(() =>
                {itemMerchantGlow.gameObject.SetActive(false);
				});
		//stop effect anim
		sq.AppendCallback(() =>
                {effectShiny.Stop();
				});
				sq.AppendCallback(() =>
                {effectSuperRareGlow.Stop();
				});
				sq.AppendCallback(() =>
                {effectRareShiny.Stop();
				});
				sq.AppendCallback(() =>
                {effectRareGlow.Stop();
				});
				sq.AppendCallback(() =>
                {effectCommonGlow.Stop();
				});
				sq.AppendCallback(() =>
                {effectMerchantGlow.Stop();
				});
				sq.AppendCallback(() =>
                {effectShinyBall.gameObject.SetActive(false);
				});
				sq.AppendCallback(() =>
                {	effectShiny.gameObject.SetActive(false);
				});
				sq.AppendCallback(() =>
                {effectSuperRareGlow.gameObject.SetActive(false);
				});
				sq.AppendCallback(() =>
                {	effectRareShiny.gameObject.SetActive(false);
				});
				sq.AppendCallback(() =>
                {	effectMerchantShiny.gameObject.SetActive(false);
				});
				sq.AppendCallback(() =>
                {effectRareGlow.gameObject.SetActive(false);
				});
				sq.AppendCallback(() =>
                {effectCommonGlow.gameObject.SetActive(false);
				});
				sq.AppendCallback(() =>
                {effectMerchantGlow.gameObject.SetActive(false);
				});
										sq.AppendCallback(() =>
                {gachaponMoving.localPosition =new Vector3(-66f, 2855f, 0f);
				});
				sq.AppendCallback(() =>
                {
				  gachaponMoving.DORotateQuaternion(Quaternion.Euler(0f,0f,9f), 0.1f);
				});

		sq.Append(foreground2.GetComponent<RectTransform>().DOScale(0f, 0.1f));
		sq.Join(itemPopup.GetComponent<RectTransform>().DOScale(0f, 0.1f));
		sq.Join(itemPopup2.GetComponent<RectTransform>().DOScale(0f, 0.1f));

		sq.Join(foreground.GetComponent<RectTransform>().DOScale(0f, 0.1f));
		sq.OnComplete(HideNewLevelHelper);
    }

    /// <summary>
    /// Puts the machine back to its start: capsules return to fixed positions before the collider
    /// and physics are enabled again, animations are rewound, the item flags are cleared and the
    /// reward notification is queued.
    /// </summary>
    private void HideNewLevelHelper()
    {

		Knob.gameObject.SetActive(false);
		Knob.DORotateQuaternion(Quaternion.Euler(0f,0f,7f), 0.1f);


		itemPopup.DOScale(1f,0.3f);
		itemPopup2.DOScale(1f, 0.3f);
		ballTop.localPosition = new Vector3(0,0,0);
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
		objMerchantText.gameObject.SetActive(false);
		objSuperRareText.gameObject.SetActive(false);
		objRareText.gameObject.SetActive(false);
		objCommonText.gameObject.SetActive(false);
		panelOverlay.gameObject.SetActive(false);

		capsule0.transform.localPosition = new Vector3(353f, 1199f, 0f);
		capsule1.transform.localPosition = new Vector3(83f, 949f, 0f);
		capsule2.transform.localPosition = new Vector3(-224f, 1154f, 0f);
		capsule3.transform.localPosition = new Vector3(-171f, 1692f, 0f);
		capsule4.transform.localPosition = new Vector3(136f, 1487f, 0f);
		capsule5.transform.localPosition = new Vector3(406f, 1737f, 0f);
		capsule6.transform.localPosition = new Vector3(235f, 2090f, 0f);
		capsule7.transform.localPosition = new Vector3(-72f, 2295f, 0f);
		gachapon.enabled = true;
        gachaponBody.isKinematic = false;
		animKnob.Rewind();
		animPokeBall.Rewind();
		
		foreground.DOScale(1f,0.3f);
		foreground2.DOScale(1f,0.3f);
		isIronman = false;
		isSpecialItem = false;
		showNotification();
    }

	/// <summary>
	/// Marks the notification as sent, shows the dropdown after a second and fills it 0.1 seconds
	/// later.
	/// </summary>
	public void showNotification(){
		notficationSent = true;
		Sequence sq = DOTween.Sequence();
		sq.AppendInterval(1f);
		sq.AppendCallback(() =>
		{
			notification.gameObject.SetActive(true);
		});
		sq.AppendInterval(0.1f);
		sq.AppendCallback(() =>
			{notification.SetNotification();
			});

	}
    /// <summary>
    /// Expects each slide's first child to carry the RawImage, as AddSlideImageItem builds it; card
    /// textures are released through each card, and the list is emptied.
    /// </summary>
    private void DestroyTexture () {
        for (int i = 0; i < imageSlideContent.transform.childCount; i++) {
            Destroy(imageSlideContent.transform.GetChild (i).GetChild (0).GetComponent<RawImage> ().texture);
        }
        for (int i = 0; i < discountObjs.Count; i++) {
            discountObjs[i].DestroyTexture ();
        }
        discountObjs.Clear ();
    }

	#endregion

    #region Rarity Types
	/// <summary>
	/// Rarity constants shared by rarity, ballIndex and the index into the weight table.
	/// </summary>
	struct things
	{
		public const int common = 0;
		public const int rare = 1;
		public const int super_rare = 2;
		public const int merchant = 3;
	}
	#endregion
}
