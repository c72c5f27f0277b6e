/*
 * Drives a settings screen: it fills profile labels from the GlobalManager customer, plays a click
 * sound for the toggle buttons, shows confirm and result popups through PopupFeedback, slides an
 * About Us panel in and out with DOTween, and opens the policy documents in the browser. Start
 * records the panel's starting anchored position so the back button can return it there.
 * SettingManager values are saved when this object is destroyed or the application quits.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using SimpleJSON;

public class SettingPageManager : MonoBehaviour {

    #region Variables

    public Text txtProfileName;

    public Text txtProfilePhoneNumber;

    public Image imgProfileAvatar;

    public Sprite sprOn;

    public Sprite sprOff;

    public PopupFeedback popupFeedback;

    public RectTransform pageAboutUs;

    /// <summary>
    /// Captured in Start; BtnAboutUsBack tweens back to it, so the value is only meaningful after
    /// Start has run.
    /// </summary>
    private Vector2 oldPosAboutUsPage;

    private const char CHAR_PLUS = '+';

    private const char CHAR_ZERO = '0';

    private const string PHONE_CODE = "+65";

    private const string PRIVACY_URL = "http://docs.example/terms/Privacy_Policy.pdf";
    private const string TERM_OF_SERVICE_URL = "http://docs.example/terms/Terms_and_Conditions.pdf";
    #endregion

    #region Unity functions

    void Start() {
        Init();
    }

    #endregion

    #region Public functions
     
    /// <summary>
    /// The avatar is only replaced when the customer has one, so otherwise the image keeps whatever
    /// sprite it already showed.
    /// </summary>
    public void SetInfo() {
        txtProfileName.text = PersistentSingleton<GlobalManager>.Instance.Customer.NickName;
        txtProfilePhoneNumber.text = PersistentSingleton<GlobalManager>.Instance.Customer.Mobile;
        if (PersistentSingleton<GlobalManager>.Instance.Customer.Avatar != null) {
            imgProfileAvatar.sprite = PersistentSingleton<GlobalManager>.Instance.Customer.Avatar;
        }
    }

    #endregion

    #region Private functions

    private void Init() {
        this.oldPosAboutUsPage = this.pageAboutUs.anchoredPosition;
    }
    #endregion

    #region Public accessers

    public void BtnNotificationClick() {          
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
    }

    public void BtnFxSoundClick() {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
    }

    public void BtnBgmSoundClick() {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
    }

    /// <summary>
    /// The OK button runs resetTutorial, while No just hides the popup.
    /// </summary>
    public void BtnTutorialResetClick() {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        popupFeedback.gameObject.SetActive(true);
        popupFeedback.ShowPopup(PopupType.CancelOk, "Notice", "Do you wish to reset all the tutorials?", "OK", "No", new PopupFeedback.FunctionOk(this.resetTutorial), new PopupFeedback.FunctionCancel(this.DeactiveFeedbackPopup));
    }

    /// <summary>
    /// ReadTutorialBefore is set to 1 while every other tutorial flag goes to 0; nothing calls Save
    /// here, and a second popup then reports success.
    /// </summary>
    public void resetTutorial() {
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
        popupFeedback.gameObject.SetActive(true);
        popupFeedback.ShowPopup(PopupType.Ok, "Notice", "Reset Successful!", "OK", new PopupFeedback.FunctionOk(this.DeactivePopupFeedback));
    }

    public void DeactivePopupFeedback() {
        popupFeedback.gameObject.SetActive(false);
    }

    /// <summary>
    /// Example: "0912" becomes "+65912"; a number already starting with '+', any other first
    /// character, null or empty is returned unchanged.
    /// </summary>
    public string FormatPhoneNumber(string phoneNumber) {
        if (string.IsNullOrEmpty(phoneNumber)) {
            return phoneNumber;
        }
        if (phoneNumber[0].Equals(CHAR_PLUS)) {
            return phoneNumber;
        } else if (phoneNumber[0].Equals(CHAR_ZERO)) {
            return PHONE_CODE + phoneNumber.Substring(1, phoneNumber.Length - 1);
        } else {
            return phoneNumber;
        }
    }
    /// <summary>
    /// A failed sync shows nothing.
    /// </summary>
    public void SyncContactCallback(bool success, JObject json) {
        if (success == true) {
            popupFeedback.gameObject.SetActive(true);
            popupFeedback.ShowPopup(PopupType.Ok, "Notice", "Synced!", "OK", new PopupFeedback.FunctionOk(DeactiveFeedbackPopup));
        }
    }

    public void DeactiveFeedbackPopup() {
        popupFeedback.gameObject.SetActive(false);
    }

    /// <summary>
    /// Saving here as well as on quit flushes setting changes when the page is torn down.
    /// </summary>
    private void OnDestroy() {
        SettingManager.Save();
    }

    private void OnApplicationQuit() {
        SettingManager.Save();
    }

    public void BtnAboutUsClick() {
        pageAboutUs.gameObject.SetActive(true);
        // The panel is activated before tweening it to the anchor origin over half a second.
        pageAboutUs.DOAnchorPos(Vector2.zero, 0.5f, false);
    }

    /// <summary>
    /// Slides the panel back to the saved position but leaves it active; HidePrivacy is what
    /// deactivates it.
    /// </summary>
    public void BtnAboutUsBack() {
        pageAboutUs.DOAnchorPos(oldPosAboutUsPage, 0.5f, false);
    }

    public void BtnPrivacyClick() {
        Application.OpenURL(PRIVACY_URL);
    }

    public void BtnTermOfServiceClick() {
        Application.OpenURL(TERM_OF_SERVICE_URL);
    }

    public void HidePrivacy() {
        pageAboutUs.gameObject.SetActive(false);
    }

    #endregion

}
