/*
 * Start hides every selection widget and runs two DOTween intro sequences side by side, and taps
 * on a galnotor are ignored until one of them sets hasBeginAnimationDone. A tap fills the
 * highlight panel and stores currentGalnotorName. The scroll snap's ChangeNameInfo calls
 * TurnOffLight, whose fade-out ends by calling TurnOnLight. Confirming a name starts a chain of
 * server callbacks: nickname check, guest register, guest login, profile fetch, then the HomePage
 * load. The loading animation shown before the nickname check stays up through that chain, and the
 * failure branches of its first four steps hide it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;
using UnityEngine.UI.Extensions;
using SimpleJSON;

/// <summary>
/// Drives the galnotor selection screen: intro animations, the highlight panel for the tapped
/// galnotor, name checks, then guest register, login and profile load before HomePage opens.
/// </summary>
public class SelectPageManager : MonoBehaviour {

    public Image imgGalnotorLogo;
    public RectTransform imgExistingBanner;
    public TextMeshProUGUI txtTitle;
    public GameObject bgMask;

    public Text txtSelectGalnotor;
    public Image imgDownArrow;

    public RectTransform objLight;
    public Image imgTopLight, imgSideLight;
    public RectTransform objParent;

    public Image imgGalnotorName, imgGalnotorNameFrame;
    public Image imgInputFrame, imgInput, imgGoButton;
    public Text txtInputHolder, txtInputUsername, txtDescription;

    public InputField inputNickName;

    public PopupFeedback popupFeedback;

    public VerticalScrollSnapSelect scrollSelectGalnotor;

    //You could put data in array to save memory
    public SelectGalnotorController[] galnotors;
    public Sprite[] sprGalnotorNames;
    public string[] strGalnotorNames;
    /// <summary>
    /// Indexed by screen index like the sprite and name arrays, so entry 0 belongs to screen 0,
    /// which is child 1 of the scroll container.
    /// </summary>
    private string[] strGalnotorDescription = new string[] {"Some say his glasses are lame.\nWe think they're spectacular.", "She's sugar, spice and everything nice.", "Bad boys ain't no good,\nbut good boys ain't no fun.", "Curiosity kills the cat, but Gabee?\n- he ain't a cat."};

    /// <summary>
    /// White with zero alpha. DOFade changes only alpha, so images faded in from this colour keep a
    /// white tint.
    /// </summary>
    private Color colorTransparent;

    public bool isExistingLogin { get; set; }

    /// <summary>
    /// Set on each accepted tap and read only for the question in the confirmation popup.
    /// </summary>
    private string currentGalnotorName;

    public bool HasClicked {get;set;} //Tick to check if user has click playfully for specific character or not
    public Sprite defaultAvatar;
    /// <summary>
    /// Filled in Start from SystemInfo.deviceUniqueIdentifier and sent with every register and
    /// guest login request in this class.
    /// </summary>
    public string deviceId;

    /// <summary>
    /// Both intro sequences set this flag. The logo sequence ends first, after a 0.2 s wait plus a
    /// 0.5 s fade (0.7 s), while the banner sequence takes 0.2 + 1 + 0.5 + 0.5 = 2.2 s, so taps are
    /// accepted from about 0.7 s.
    /// </summary>
    private bool hasBeginAnimationDone;

    public void Awake()
    {
        Resources.UnloadUnusedAssets(); //IMPROVE CPU LOAD ON SELECT PAGE
    }

    // Use this for initialization
    void Start () {
        deviceId = SystemInfo.deviceUniqueIdentifier;

        PersistentSingleton<SoundController>.Instance.PlayMusic("BGM_Register");
        colorTransparent = new Color32(255, 255, 255, 0);
        AnimateBeginHelper();
    }

    public void AnimateBeginHelper()
    {
        imgGalnotorLogo.color = colorTransparent;

        // oldY keeps the banner's resting Y. Setting Y to the banner's own height moves it away,
        // so AnimateBanner can slide it back to oldY in 0.2 s.
        float oldY = imgExistingBanner.anchoredPosition.y;
        Vector3 pos = imgExistingBanner.anchoredPosition;
        pos.y = imgExistingBanner.rect.height;
        imgExistingBanner.anchoredPosition = pos;
        
        txtTitle.color = colorTransparent;
        txtSelectGalnotor.color = colorTransparent;
        imgDownArrow.color = colorTransparent;

        imgTopLight.color = colorTransparent;
        imgSideLight.color = colorTransparent;

        imgGalnotorName.color = colorTransparent;
        imgGalnotorNameFrame.color = colorTransparent;

        imgInput.color = colorTransparent;
        // Stays off until BtnGalnotorChoose enables it, and TurnOffLight disables it again, so the
        // field accepts typing only while a galnotor is highlighted.
        inputNickName.interactable = false;
        imgGoButton.color = colorTransparent;
        imgInputFrame.color = colorTransparent;
        txtInputHolder.color = new Color32(0,0,0,0);
        txtInputUsername.color = new Color32(0,0,0,0);
        txtDescription.color = colorTransparent;

        // Both sequences start in the same frame and run side by side, and bgMask is switched off
        // at once rather than when they finish.
        AnimateBegin();
        AnimateBanner(oldY);
        bgMask.gameObject.SetActive(false);
    }

    public void AnimateBegin()
    {
        Sequence s = DOTween.Sequence();
        s.AppendInterval(0.2f);
        s.Append(imgGalnotorLogo.DOFade(1.0f, 0.5f));

        s.AppendCallback(() =>
        {
            hasBeginAnimationDone = true;
        });
    }

    public void AnimateBanner(float oldY)
    {
        //Banner Logo animation

        Sequence s = DOTween.Sequence();
        s.Append(imgExistingBanner.DOAnchorPosY(oldY, 0.2f));
        // Punches 100 units downward over 1 s with 4 vibrations. Join then makes the title and
        // hint text fade in together in a single step.
        s.Append(imgExistingBanner.DOPunchAnchorPos(new Vector2(0, -100), 1, 4));
        s.Append(txtTitle.DOFade(1.0f, 0.5f));
        s.Join(txtSelectGalnotor.DOFade(1.0f, 0.5f));
        s.AppendCallback(() =>
        {
            // Each looping helper starts only after its own fade-in. BtnGalnotorChoose and
            // FadeDownArrow stop these helpers again.
            txtSelectGalnotor.GetComponent<FadeInOutUI>().Move();
        });
        s.Append(imgDownArrow.DOFade(1.0f, 0.5f));
        s.AppendCallback(() =>
        {
            imgDownArrow.GetComponent<VerticalMoveUI>().Move();
        });
        s.AppendCallback(() =>
        {
            hasBeginAnimationDone = true;
        });
    }

    public void ShakeRedemtionPage()
    {
        imgGalnotorLogo.rectTransform.DOPunchAnchorPos(new Vector2(0, -100), 1, 4);
        imgExistingBanner.DOPunchAnchorPos(new Vector2(0, -100), 1, 4);
    }

    //CHOOSE GALNOTOR ANIMATION

    public void AddLight() {

        // Moving objLight to the first sibling makes Unity UI draw it before, and so behind, the
        // other children of objParent. VerticalScrollSnapSelect calls this after its base Start.
        objLight.SetParent(objParent);
        objLight.SetAsFirstSibling();
    }

    public void BtnGalnotorChoose(RectTransform objChoosing)
    {
        // Ignores taps until the intro flag is set, so the highlight cannot start while widgets
        // are still at the zero alpha set by AnimateBeginHelper.
        if(!hasBeginAnimationDone) { return; }
        // Child index runs one ahead of the screen index, so child 1 is screen 0; taps on a
        // galnotor not snapped into view are ignored.
        if (objChoosing.GetSiblingIndex()-1 != scrollSelectGalnotor.CurrentScreen()) { return; } //MASTER CODE TO PREVENT BUG TWO CLICK

        if (txtSelectGalnotor.gameObject.activeInHierarchy)
        {
            txtSelectGalnotor.DOFade(0, 0.5f);
            txtSelectGalnotor.GetComponent<FadeInOutUI>().Stop();
        }

        FadeDownArrow();

        // Move the light to the tapped galnotor's height; objLight keeps its own X.
        float height = objChoosing.anchoredPosition.y;
        Vector3 pos = objLight.anchoredPosition;
        pos.y = height;
        objLight.anchoredPosition = pos;

        // These lookups share the screen index, so each array needs an entry per screen;
        // strGalnotorDescription has four.
        imgGalnotorName.sprite = sprGalnotorNames[objChoosing.GetSiblingIndex() - 1];
        txtDescription.text = strGalnotorDescription[objChoosing.GetSiblingIndex()-1];
        inputNickName.interactable = true;
        // The highlight appears in steps: top light 0.2 s, side light 0.4 s, name and frame
        // together 0.2 s, input frame 0.2 s, the rest of the input group together 0.2 s, then the
        // description 0.2 s, about 1.4 s in all.
        Sequence s = DOTween.Sequence();
        s.Append(imgTopLight.DOFade(0.9f, 0.2f));
        s.Append(imgSideLight.DOFade(1.0f, 0.4f));
        s.Append(imgGalnotorName.DOFade(1.0f, 0.2f));
        s.Join(imgGalnotorNameFrame.DOFade(1.0f, 0.2f));
        s.Append(imgInputFrame.DOFade(1.0f, 0.2f));
        s.Append(imgGoButton.DOFade(1.0f, 0.2f));
        s.Join(imgInput.DOFade(1.0f, 0.2f));
        s.Join(txtInputHolder.DOFade(1.0f, 0.2f));
        s.Join(txtInputUsername.DOFade(1.0f, 0.2f));
        s.Append(txtDescription.DOFade(1.0f, 0.2f));


        HasClicked = true;

        // Pass everyone first so only the tapped galnotor is left in its playful loop.
        for(int i =0; i <galnotors.Length; i++) {
            galnotors[i].Pass();
        }
        // The tapped object must carry a SelectGalnotorController. Choose zeroes its timer, so its
        // Play animation starts on that controller's next Update.
        objChoosing.GetComponent<SelectGalnotorController>().Choose();

        currentGalnotorName = strGalnotorNames[objChoosing.GetSiblingIndex() - 1];
    }

    public void TurnOffLight()
    {
        // Every highlight element fades to zero over the same 0.5 s, in parallel rather than in a
        // sequence, and the name field is locked at once.
        inputNickName.interactable = false;
        imgTopLight.DOFade(0, 0.5f);
        imgSideLight.DOFade(0, 0.5f);
        imgGalnotorName.DOFade(0, 0.5f);        
        imgGalnotorNameFrame.DOFade(0, 0.5f);
        imgInputFrame.DOFade(0, 0.5f);
        imgGoButton.DOFade(0, 0.5f);
        imgInput.DOFade(0, 0.5f);
        txtInputHolder.DOFade(0, 0.5f);
        txtInputUsername.DOFade(0, 0.5f);
        txtDescription.DOFade(0, 0.5f).OnComplete(TurnOnLight);
        // Cleared now, before that callback, so TurnOnLight reselects only if a galnotor was tapped
        // during the fade.
        HasClicked = false;
    }

    public void FadeDownArrow() {
        // The fade and Stop run only while the arrow is active. This method is called on every
        // accepted tap, and also by the scroll snap's ChangeNameInfo when CurrentScreen() is 0.
        if (imgDownArrow.gameObject.activeInHierarchy)
        {
            imgDownArrow.DOFade(0, 0.5f);
            imgDownArrow.GetComponent<VerticalMoveUI>().Stop();
        }
    }

    /// <summary>
    /// Runs as the completion callback of the description fade in TurnOffLight.
    /// </summary>
    public void TurnOnLight()
    {
        if(HasClicked) {
            // CurrentScreen()+1 undoes the child-index offset used in BtnGalnotorChoose.
            BtnGalnotorChoose((RectTransform)scrollSelectGalnotor._screensContainer.GetChild(scrollSelectGalnotor.CurrentScreen()+1));
        }
    }

    public void KeyInNameCompleted()
    {
        popupFeedback.gameObject.SetActive(true);
        // Yes continues to the name checks through BtnBeginClick. No only closes the popup,
        // keeping the highlight and the typed name.
        popupFeedback.ShowPopup((int)PopupConstants.INPUT_NAME, "Choose Galnotor", "Do you want " + currentGalnotorName + " as your companion?", "Yes", "No", BtnBeginClick, DeactiveFeedbackPopup);
    }

    public void BtnBeginClick()
    {
        CheckNickNameValid();
    }

   
    public void CheckNickNameValid()
    {
        // The checks run in order: empty, over 13, under 5. A 3-character name gets the too-short
        // message, and 5 to 13 characters pass. Length counts UTF-16 code units.
        if (inputNickName.text.Length == 0)
        {
            popupFeedback.gameObject.SetActive(true);
            popupFeedback.ShowPopup((int)PopupConstants.SHOW_INFORMATION, "Uh oh...", "Galnotor's name is empty", "OK", DeactiveFeedbackPopup);
            return;
        }
        else if (inputNickName.text.Length > 13)
        {
            popupFeedback.gameObject.SetActive(true);
            popupFeedback.ShowPopup((int)PopupConstants.SHOW_INFORMATION, "Uh oh...", "Your username is too long! Your username can only be 5-13 characters long.", "OK", DeactiveFeedbackPopup);
            return;
        }
        else if (inputNickName.text.Length < 5)
        {
            popupFeedback.gameObject.SetActive(true);
            popupFeedback.ShowPopup((int)PopupConstants.SHOW_INFORMATION, "Uh oh...", "Your username is too short! Your username can only be 5-13 characters long.", "OK", DeactiveFeedbackPopup);
            return;
        }

        // The loading animation stays up from here until a failure branch hides it or a scene
        // loads.
        PersistentSingleton<GlobalManager>.Instance.ShowLoadingAnimation();
        PersistentSingleton<JsonManager>.Instance.CheckNickNameValid(CheckNicknameValidCallback, inputNickName.text);
    }

    public void CheckNicknameValidCallback(bool success, JObject json)
    {
        if (success)
        {
            // With the testing flag set, HomePage loads at once and the chosen type and nickname
            // are not stored.
            if (PersistentSingleton<GlobalManager>.Instance.TestingSelectPage)
            {
                PersistentSingleton<GlobalManager>.Instance.LoadLevel("HomePage");
                return;
            }

            // Screens map to types in reverse: screen 0 gives type 3 and screen 3 gives type 0.
            PersistentSingleton<GlobalManager>.Instance.Customer.GalnotorType = 3 - scrollSelectGalnotor.CurrentScreen();
            PersistentSingleton<GlobalManager>.Instance.Customer.NickName = inputNickName.text;
            BtnGuestRegisterClick();
        }
        else
        {
            PersistentSingleton<GlobalManager>.Instance.HideLoadingAnimation();
            // error_code picks the popup text, and error_des is shown only for codes other than 2
            // and 3.
            ShowNoticeWrongNickname(json["error_code"].AsInt, json["error_des"]);
        }
    }

    private void ShowNoticeWrongNickname(int errorCode, string message)
    {
        popupFeedback.gameObject.SetActive(true);
        switch (errorCode)
        {
            case 2:
                popupFeedback.ShowPopup((int)PopupConstants.SHOW_INFORMATION, "Drats!", "This username has already been taken!", "OK", DeactiveFeedbackPopup);
                break;
            case 3:
                popupFeedback.ShowPopup((int)PopupConstants.SHOW_INFORMATION, "Uh oh...", "Your name was flagged as inappropriate! Please select another name!", "OK", DeactiveFeedbackPopup);
                break;
            default:
                popupFeedback.ShowPopup((int)PopupConstants.SHOW_INFORMATION, "Uh oh...", message, "OK", DeactiveFeedbackPopup);
                break;
        }
    }
    
    public void BtnGuestRegisterClick()
    {   
        PersistentSingleton<JsonManager>.Instance.Register(RegisterGuestCallback, deviceId);
    }

    public void CheckDeviceLinkedGuestCallback(bool success, JObject json)
    {
        // With is_guest 0 a new guest is registered. Any other value logs straight in with the
        // customer_id from this reply.
        if (json["is_guest"].AsInt == 0)
        {
            PersistentSingleton<JsonManager>.Instance.Register(RegisterGuestCallback, deviceId);
        }
        else
        {
            PersistentSingleton<JsonManager>.Instance.LoginAsGuest(LoginAsGuestCallback, json["customer_id"].AsInt, deviceId);
        }
    }
    
    public void RegisterGuestCallback(bool success, JObject json)
    {
        if (success)
        {
            PersistentSingleton<JsonManager>.Instance.LoginAsGuest(LoginAsGuestCallback, json["customer_id"].AsInt, deviceId);
            DebugLogController.Log(json["customer_id"].AsInt.ToString());
        }
        else
        {   
            PersistentSingleton<GlobalManager>.Instance.HideLoadingAnimation();
            popupFeedback.gameObject.SetActive(true);
            popupFeedback.ShowPopup((int)PopupConstants.SHOW_INFORMATION, "Uh oh...", json["error_des"], "OK", DeactiveFeedbackPopup);
        }
    }

    public void LoginAsGuestCallback(bool success, JObject json)
    {
        if (success)
        {
            // Login type, id and guest flag go into PlayerPrefs. The nickname is set to Guest here
            // and is replaced by the server's value only if the no-avatar branch of
            // GetCustomerDataRegisterCallback runs.
            PlayerPrefs.SetString("LoginType", "Guest");
            PlayerPrefs.SetInt("customerID", json["customer_id"].AsInt);
            PlayerPrefs.SetInt("isGuest", 1);
            PersistentSingleton<GlobalManager>.Instance.Customer.SetValue(json["customer_id"].AsInt, json["first_name"], json["last_name"], json["full_name"], "Guest", json["birthday"], json["gender"].AsInt, json["mobile"], json["email"], json["credit"].AsFloat, json["facebook_id"], json["is_guest"].AsInt, null);

            // Setting ReadTutorialBefore to 1 makes UpdateGalnotorTypeCallback skip the Tutorial
            // scene, while each tutorial step flag below starts at 0.
            PlayerPrefs.SetInt("ReadTutorialBefore", 1);
            PlayerPrefs.SetInt("FirstTimeSendScore", 0);

            PlayerPrefs.SetInt("TutorialClickNomButton", 0);
            PlayerPrefs.SetInt("TutorialEnterNomPage", 0);
            PlayerPrefs.SetInt("TutorialTapRestaurantCard", 0);
            PlayerPrefs.SetInt("TutorialTapCheckIn", 0);
            PlayerPrefs.SetInt("TutorialEnterGetHigh", 0);
            PlayerPrefs.SetInt("TutorialEnterGalbeRio", 0);
            PlayerPrefs.SetInt("TutorialEnterExplorerPage", 0);
            PlayerPrefs.SetInt("TutorialClickExplorerButton", 0); 


            GetCustomerRegister(json["customer_id"].AsInt);
        }
        else
        {
            DebugLogController.Log(json.ToString());
            PersistentSingleton<GlobalManager>.Instance.HideLoadingAnimation();
            popupFeedback.gameObject.SetActive(true);
            popupFeedback.ShowPopup((int)PopupConstants.SHOW_INFORMATION, "Uh oh...", json["error_des"], "OK", DeactiveFeedbackPopup);
        }
    }

    public void UpdateGalnotorTypeCallback(bool success, JObject json)
    {
        if (success)
        {
            // A default of 0 means the tutorial is not yet marked read. The flag is set before the
            // scene change, so the tutorial loads once. A failed update does nothing here.
            if (PlayerPrefs.GetInt("ReadTutorialBefore", 0) == 0)
            {
                PlayerPrefs.SetInt("ReadTutorialBefore", 1);
                PersistentSingleton<GlobalManager>.Instance.LoadLevel("Tutorial");
            }
            else {
                GetCustomerRegister(PersistentSingleton<GlobalManager>.Instance.Customer.Id);
            }
        }
    }

    public void GetCustomerRegister(int customerId)
    {
        PersistentSingleton<GlobalManager>.Instance.Customer.Id = customerId;
        PersistentSingleton<JsonManager>.Instance.GetCustomer(GetCustomerDataRegisterCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id);
    }

    public void GetCustomerDataRegisterCallback(bool success, JObject customerDataJson)
    {
        if (success)
        {
            // A missing key or the literal text "null" both count as no avatar; only then is the
            // profile applied here. With an avatar, HomePage's own fetch applies it with the picture.
            string avatarUrl = customerDataJson["avatar"]; //For initialize

            if (avatarUrl == null || avatarUrl.Equals("null"))
            {
                if (PlayerPrefs.GetString("LoginType").Equals("Guest"))
                {
                    // Guest logins take the server's names and nickname here, replacing the Guest
                    // placeholder set at login.
                    PersistentSingleton<GlobalManager>.Instance.Customer.SetValue(customerDataJson["customer_id"].AsInt, customerDataJson["first_name"], customerDataJson["last_name"], customerDataJson["full_name"], customerDataJson["nickname"], customerDataJson["birthday"], customerDataJson["gender"].AsInt, customerDataJson["mobile"], customerDataJson["email"], customerDataJson["credit"].AsFloat, customerDataJson["facebook_id"], customerDataJson["is_guest"].AsInt, customerDataJson["password"]);
                }
                // Credits and jellies are read as floats and cast to long, so 12.7 becomes 12.
                // defaultAvatar and an empty JArray are passed, and GoToHomePage is handed over as
                // a delegate rather than called here.
                PersistentSingleton<GlobalManager>.Instance.Customer.SetData(customerDataJson["full_name"], customerDataJson["nickname"], customerDataJson["level"].AsInt, customerDataJson["experience"].AsFloat, customerDataJson["exp_week"].AsFloat, customerDataJson["current_level"]["experience"].AsFloat, customerDataJson["next_level"]["experience"].AsFloat, customerDataJson["hp"].AsInt, customerDataJson["max_hp"].AsInt, (long)customerDataJson["credits"].AsFloat, (long)customerDataJson["jellies"].AsFloat, new JArray(), customerDataJson["album"].AsArray, defaultAvatar, customerDataJson["list_friends"].AsArray, customerDataJson["rank"].AsInt, customerDataJson["items"].AsArray, customerDataJson["item_capacity"].AsInt, customerDataJson["galnotor_type"].AsInt, customerDataJson["job"].AsObject, GoToHomePage, customerDataJson["is_guest"].AsInt);
            }
            else
            {
                GoToHomePage();
            }
        }
        else
        {
            // Only the loading animation is hidden, and no popup is shown.
            PersistentSingleton<GlobalManager>.Instance.HideLoadingAnimation();
        }
    }   
    
    public void DeactiveFeedbackPopup()
    {
        popupFeedback.gameObject.SetActive(false);
    }

    public void InitLoginPage()
    {
        // Both flags are set to 1 before the Login scene loads. This is the OK action of the
        // failure popup in DeleteGuestCallback.
        PlayerPrefs.SetInt("CreateButton", 1);
        PlayerPrefs.SetInt("FirstStart", 1);
        PersistentSingleton<GlobalManager>.Instance.LoadLevel("Login");
        
    }

    public void GoToHomePage()
    {
        PersistentSingleton<GlobalManager>.Instance.LoadLevelWithoutAnimation("HomePage");
    }
    
    public void DeleteGuestCallback(bool success, JObject json)
    {
        if (success)
        {
            // On success LoginType is reset and a new guest is registered with the same deviceId.
            // On failure the popup's OK sends the player to the Login scene.
            PlayerPrefs.SetString("LoginType", "None");
            BtnGuestRegisterClick();
        }
        else
        {
            PlayerPrefs.SetString("LoginType", "None");
            PlayerPrefs.SetInt("CreateButton", 1);
            popupFeedback.gameObject.SetActive(true);
            popupFeedback.ShowPopup((int)PopupConstants.SHOW_INFORMATION, "Fail to create Guest account", "You already have an guest account!", "OK", InitLoginPage);
        }
    }
}
