/*
 * Runs an explorer hub screen. Awake checks connectivity and repeats the check through a popup
 * until a connection exists. Once connected, it picks day or night decoration and, when the player
 * comes back from GetHigh, fetches the customer again. SetValueCallback fills the credit,
 * experience, HP and jelly widgets from the global customer, and on the first visit it shows a
 * tutorial tracked by a PlayerPrefs key. The mini-game buttons request the weekly and all-time
 * leaderboards together. Whichever of the two callbacks finishes second starts the asset-bundle
 * scene load.
 */
using System;
using System.IO;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using TMPro;
using System.Collections.Generic;
using DG.Tweening;

public class ExplorerManager : MonoBehaviour
{
    /// <summary>
    /// GoToMiniGame appends LoadResourceManager's BundleVersion to these base names to form the
    /// bundle name it requests.
    /// </summary>
    private const string SCENE_GH_BUNDLE_NAME = "scene-gh";
    private const string SCENE_MC_BUNDLE_NAME = "scene-mc";

    #region VARIABLES
    [Header("Decoration")]
    public RectTransform objDay;
    public RectTransform objNight;

    [Space(10)]
    [Header("User Information")]
    public Image imgNextLevel;
    public TextMeshProUGUI txtNextLevel;
    public TextMeshProUGUI txtLevel;
    public Image imgCurrentHp;
    public TextMeshProUGUI txtHp;
    public TextMeshProUGUI txtCredit;
    public TextMeshProUGUI txtJelly;
    public Image imgJobLevel;
    public Sprite[] sprJobLevels;

    [Space(10)]
    [Header("Tutorial")]
    public TutorialGlow btnGetHighGlow;
    public PanelTutorialV2 panelTutorial;
    public Image panelTutorialDarken;
    public Button btnGalbeRio;
    public Button btnShop;

    [Space(10)]
    [Header("Others")]
    public Sprite defaultAvatar;
    public PopupFeedback popupFeedback;
    public RectTransform explorerPage;
    public Text txtPercent;

    // var for load leaderboard
    private bool isLeaderboardLoaded;

    // var for download percent
    private float progressPercent;
    private float timerUpdateTxtPercent;
    private bool isDownloading;
    /// <summary>
    /// Counts leaderboard entries already turned into FriendModel objects, across both boards.
    /// </summary>
    private int imageDownloadedAmount;
    /// <summary>
    /// Sum of the entry counts of every leaderboard received since the last GetLeaderboard call.
    /// </summary>
    private int imageAmount;
    /// <summary>
    /// Set by whichever leaderboard callback arrives first. The second callback sets isDownloading
    /// instead.
    /// </summary>
    private bool isFirstBoardReceived;
    #endregion

    #region UNITY FUNCTION
    public void Awake()
    {
        CheckInternetConnection();
        // Resources.UnloadUnusedAssets frees loaded assets that nothing references any more.
        Resources.UnloadUnusedAssets();
    }

    void Start()
    {
        // The labels are first filled from the cached customer. The GetHigh refetch passes this
        // method to SetData, so the labels are refreshed again when that data arrives.
        SetValueCallback();
        PersistentSingleton<SoundController>.Instance.PlayMusic("BGM_Explore");
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // In Unity the Escape key also reports the Android back button.
            BtnHomeClick();
        }
    }
    #endregion

    #region POPO
    public void CheckInternetConnection()
    {
        // When offline, the popup's OK button calls this method again. The screen therefore stays
        // behind the popup until a check succeeds.
        if(!PersistentSingleton<GlobalManager>.Instance.CheckInternetConnection()) {

            popupFeedback.gameObject.SetActive(true);
            popupFeedback.ShowPopup(
                7
                , "Yikes!"
                , "You are not connected to any network! Galnotor requires a connection to continue."
                , "Got it!"
                , new PopupFeedback.FunctionOk(CheckInternetConnection));
        } else {
            popupFeedback.gameObject.SetActive(false);

            DetectDayNight();

            // Fresh customer data is requested only when the previous page was GetHigh. Otherwise
            // the cached customer is used as it stands.
            if (PersistentSingleton<GlobalManager>.Instance.PreviousPage.Equals("GetHigh"))
            {
                PersistentSingleton<JsonManager>.Instance.GetCustomer(GetCustomerDataCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id);
            }
        }
    }

    public void DetectDayNight(){
        objDay.gameObject.SetActive(false);
        objNight.gameObject.SetActive(false);

        int currHour = DateTime.Now.Hour;
        // Local hours 6 through 17 count as day. For example, 17:59 shows the day object, while
        // 18:00 and 05:59 show the night object.
        if(currHour >= 6 && currHour < 18) // day
        {
            objDay.gameObject.SetActive(true);
        } else
        {
            objNight.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// On failure nothing is written, and the labels keep the values set in Start. Both branches
    /// pass the same fields to SetData and differ only in the avatar sprite.
    /// </summary>
    public void GetCustomerDataCallback(bool success, JObject customerDataJson) {
        if (success) {
            Sprite avatar = defaultAvatar;

            string avatarUrl = (string)customerDataJson["avatar"];
            // A missing avatar, or the literal text "null", skips the download and stores
            // defaultAvatar at once. Credits and jellies are read as floats and truncated to long.
            if(avatarUrl == null || avatarUrl.Equals("null")) {
                PersistentSingleton<GlobalManager>.Instance.Customer.SetData(
                    (string)customerDataJson["full_name"], (string)customerDataJson["nickname"],
                    customerDataJson["level"].AsInt, customerDataJson["experience"].AsFloat, customerDataJson["exp_week"].AsFloat, customerDataJson["current_level"]["experience"].AsFloat, customerDataJson["next_level"]["experience"].AsFloat,
                    customerDataJson["hp"].AsInt, customerDataJson["max_hp"].AsInt, (long)customerDataJson["credits"].AsFloat, (long)customerDataJson["jellies"].AsFloat,
                    new JArray(), customerDataJson["album"].AsArray, defaultAvatar,
                    customerDataJson["list_friends"].AsArray, customerDataJson["rank"].AsInt, customerDataJson["items"].AsArray, customerDataJson["item_capacity"].AsInt,
                    customerDataJson["galnotor_type"].AsInt, customerDataJson["job"].AsObject, SetValueCallback, customerDataJson["is_guest"].AsInt);
            } else {
                new HTTPRequest(new Uri(avatarUrl),
                    (request, response) => {
                        // Crops a square whose side is the shorter edge, measured from the
                        // texture's bottom-left corner. For example, a 200x150 image becomes a
                        // 150x150 sprite. A failed download keeps defaultAvatar.
                        if (response != null) {
                            int cropSize = request.Response.DataAsTexture2D.width > request.Response.DataAsTexture2D.height ? request.Response.DataAsTexture2D.height : request.Response.DataAsTexture2D.width;
                            avatar = Sprite.Create(request.Response.DataAsTexture2D, new Rect(0, 0, cropSize, cropSize), new Vector2(0.5f, 0.5f));
                        }

                        // SetData runs inside the response handler, so the customer and labels
                        // change only after the download ends, whether it succeeded or not.
                        PersistentSingleton<GlobalManager>.Instance.Customer.SetData(
                            (string)customerDataJson["full_name"], (string)customerDataJson["nickname"],
                            customerDataJson["level"].AsInt, customerDataJson["experience"].AsFloat, customerDataJson["exp_week"].AsFloat, customerDataJson["current_level"]["experience"].AsFloat, customerDataJson["next_level"]["experience"].AsFloat,
                            customerDataJson["hp"].AsInt, customerDataJson["max_hp"].AsInt, (long)customerDataJson["credits"].AsFloat, (long)customerDataJson["jellies"].AsFloat,
                            new JArray(), customerDataJson["album"].AsArray, avatar,
                            customerDataJson["list_friends"].AsArray, customerDataJson["rank"].AsInt, customerDataJson["items"].AsArray, customerDataJson["item_capacity"].AsInt,
                            customerDataJson["galnotor_type"].AsInt, customerDataJson["job"].AsObject, SetValueCallback, customerDataJson["is_guest"].AsInt);
                    }).Send();
            }
        }
    }

    public void SetValueCallback()
    {
        UpdateCredits(PersistentSingleton<GlobalManager>.Instance.Customer);
        UpdateExpBar(PersistentSingleton<GlobalManager>.Instance.Customer);
        UpdateHpBar(PersistentSingleton<GlobalManager>.Instance.Customer);
        UpdateJelly(PersistentSingleton<GlobalManager>.Instance.Customer);

        // A missing key reads as 0, so the tutorial appears on the first visit. The shop and
        // GalbeRio buttons then stay disabled until SetValueCallback runs again with the key set.
        if (PlayerPrefs.GetInt("TutorialEnterExplorerPage", 0) == 0)
        {
            panelTutorialDarken.gameObject.SetActive(true);
            panelTutorial.gameObject.SetActive(true);
            panelTutorial.ShowTutorial();

            btnShop.interactable = false;
            btnGalbeRio.interactable = false;

            // The key is written as soon as the tutorial is shown, so the tutorial appears once
            // even if the player leaves without finishing it.
            PlayerPrefs.SetInt("TutorialEnterExplorerPage", 1);

        } else {
            btnShop.interactable = true;
            btnGalbeRio.interactable = true;
        }
    }
    #endregion

    #region FUNCTION SET UP UI
    private void UpdateHpBar(CustomerModel customer)
    {
        txtHp.text = customer.Hp.ToString();
    }

    public void UpdateExpBar(CustomerModel customer)
    {
        // Computes progress from the current level's threshold to the next one, using the global
        // customer rather than the parameter. For example, Exp 150, CurrentLevelExp 100 and
        // NextLevelExp 300 give 50 / 200 = 0.25 fill.
        float levelProgress = ((PersistentSingleton<GlobalManager>.Instance.Customer.Exp - PersistentSingleton<GlobalManager>.Instance.Customer.CurrentLevelExp) / (PersistentSingleton<GlobalManager>.Instance.Customer.NextLevelExp - PersistentSingleton<GlobalManager>.Instance.Customer.CurrentLevelExp));

        imgNextLevel.fillAmount = levelProgress;

        txtLevel.text = PersistentSingleton<GlobalManager>.Instance.Customer.Level.ToString();
        // The text shows the total Exp, not the amount left to reach the next level.
        txtNextLevel.text = PersistentSingleton<GlobalManager>.Instance.Customer.Exp.ToString();

        // JobId 3 or below uses the first sprite, 4 to 6 the second, and anything above 6 the
        // third, so sprJobLevels needs at least three entries.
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

    private void UpdateCredits(CustomerModel model)
    {
        txtCredit.text = model.Credits.ToString();
    }

    private void UpdateJelly(CustomerModel model)
    {
        txtJelly.text = model.Jelly.ToString();
    }
    #endregion

    #region BUTTON CLICK FUNCTION
    public void BtnHomeClick()
    {
        PersistentSingleton<GlobalManager>.Instance.LoadLevel("HomePage");
    }

    public void BtnSugarClick()
    {
        PersistentSingleton<GlobalManager>.Instance.ShowLoadingAnimation();

        // Game id 1 leads to the GetHigh scene in GoToMiniGame.
        GetLeaderboard(1);
    }

    public void BtnShopClick()
    {
        LoadShopPage();
    }

    public void BtnGalbeRioClick()
    {
        PersistentSingleton<GlobalManager>.Instance.ShowLoadingAnimation();
        // Game id 2 leads to the GalbeRio scene.
        GetLeaderboard(2);
    }

    public void LoadShopPage()
    {
        // PreviousPage is set before LoadLevel so the shop page records that it was reached from
        // here.
        PersistentSingleton<GlobalManager>.Instance.PreviousPage = "Explorer";
        PersistentSingleton<GlobalManager>.Instance.LoadLevel("Shop");
    }

    public void BtnPlusClick()
    {
        // Same navigation as LoadShopPage, but it also flags a wish to buy jelly or credits and
        // plays the button sound.
        PersistentSingleton<GlobalManager>.Instance.IsUserWantBuyJellyAndCredits = true;
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        PersistentSingleton<GlobalManager>.Instance.PreviousPage = "Explorer";
        PersistentSingleton<GlobalManager>.Instance.LoadLevel("Shop");
    }

    public void BtnLogOutClick()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        popupFeedback.gameObject.SetActive(true);
        popupFeedback.ShowPopup(
            0
            , "Don't Go! ):"
            , "Oh man, are you sure you want to log out?"
            ,"Yes"
            ,"Cancel"
            ,new PopupFeedback.FunctionOk(LogOut)
            ,new PopupFeedback.FunctionCancel(DeactiveFeedbackPopup));
    }

    public void LogOut()
    {
        // The stored login type is reset before leaving. The Facebook session is closed only if
        // one is active.
        PlayerPrefs.SetString("LoginType", "None");
        PersistentSingleton<GlobalManager>.Instance.LoadLevel("Login");
        if (FB.IsLoggedIn)
        {
            FB.LogOut();
        }
    }

    public void DeactiveFeedbackPopup()
    {
        popupFeedback.gameObject.SetActive(false);
    }
    #endregion

    #region LOAD PLAYER DATA FUNCTION
    /// <summary>
    /// Both requests are sent together, and each callback receives gameId. The counters and
    /// handshake flags below are then reset for this round.
    /// </summary>
    public void GetLeaderboard(int gameId)
    {
        PersistentSingleton<JsonManager>.Instance.GetHigh_GetLeaderboardWeekly(GetLeaderboardWeeklyCallback, gameId);
        PersistentSingleton<JsonManager>.Instance.GetHigh_GetLeaderboardAlltime(GetLeaderboardAlltimeCallback, gameId);
        txtPercent.DOFade(1f, 0.3f);
        imageDownloadedAmount = 0;
        imageAmount = 0;
        isFirstBoardReceived = false;
        isLeaderboardLoaded = false;
    }

    public void GoToMiniGame(int gameId)
    {
        // Only ids 1 and 2 start a scene download, with txtPercent passed in for progress text.
        // Any other id does nothing.
        switch (gameId)
        {
            case 1:
                    StartCoroutine(PersistentSingleton<LoadResourceManager>.Instance.GetScene(SCENE_GH_BUNDLE_NAME + PersistentSingleton<LoadResourceManager>.Instance.BundleVersion, "GetHigh", txtPercent));
                    txtPercent.DOFade(1f, 0.3f);
                    break;
            case 2:
                    StartCoroutine(PersistentSingleton<LoadResourceManager>.Instance.GetScene(SCENE_MC_BUNDLE_NAME + PersistentSingleton<LoadResourceManager>.Instance.BundleVersion, "GalbeRio", txtPercent));
                    txtPercent.DOFade(1f, 0.3f);
                    break;
            default:
                break;
        }
    }

    public void GetLeaderboardWeeklyCallback(bool success, JObject json, int gameId)
    {
        if (success)
        {
            // The shared list is cleared before refilling, so repeated visits do not append
            // duplicates. A failed request never marks its board finished, so the mini-game is not
            // started.
            PersistentSingleton<GlobalManager>.Instance.WeeklyTopPlayers.Clear();
            GetLeaderboardCallbackHelper(json, PersistentSingleton<GlobalManager>.Instance.WeeklyTopPlayers, gameId);
        }
    }

    public void GetLeaderboardAlltimeCallback(bool success, JObject json, int gameId)
    {
        if (success)
        {
            PersistentSingleton<GlobalManager>.Instance.AlltimeTopPlayers.Clear();
            GetLeaderboardCallbackHelper(json, PersistentSingleton<GlobalManager>.Instance.AlltimeTopPlayers, gameId);
        }
    }

    /// <summary>
    /// Turns one board into FriendModel entries and implements the two-board handshake. The first
    /// board to finish sets isLeaderboardLoaded, and the second one calls GoToMiniGame. For
    /// example, weekly arrives with 10 players and all-time with 8. After the weekly loop's tenth
    /// entry the flag is set, and after the all-time loop's eighth entry the scene load starts.
    /// </summary>
    public void GetLeaderboardCallbackHelper(JObject json, List<FriendModel> topPlayers, int gameId)
    {
        JArray jsonTopPlayers = json["leader_board"].AsArray;

        int playersCount = jsonTopPlayers.Count;
        imageAmount += playersCount;

        if (isFirstBoardReceived) {
            isDownloading = true;
        } else {
            isFirstBoardReceived = true;
        }

        // An empty board counts as finished at once and takes part in the handshake like a full
        // one.
        if(jsonTopPlayers.Count == 0){
            if (isLeaderboardLoaded) {
                GoToMiniGame(gameId);
            } else {
                isLeaderboardLoaded = true;
            }

            return;
        }

        for (int i = 0; i < jsonTopPlayers.Count; i++)
        {
            // Rank is the 1-based position in the array. Both boards write it, so the board
            // processed last decides the stored Rank and IsPrevWeek.
            if (jsonTopPlayers[i]["customer_id"].AsInt == PersistentSingleton<GlobalManager>.Instance.Customer.Id)
            {
                PersistentSingleton<GlobalManager>.Instance.Rank = i + 1;
                PersistentSingleton<GlobalManager>.Instance.IsPrevWeek = jsonTopPlayers[i]["prev"].AsBool;
            }

            FriendModel friend = new FriendModel();

            // load avatar image
            string avatarUrl = (string)jsonTopPlayers[i]["avatar"];


            JArray items = jsonTopPlayers[i]["current_items"].AsArray;
            // -1 means nothing of that type is equipped. If several items share a type, the last
            // one in the array wins.
            int skinId = -1;
            int weaponId = -1;
            for (int j = 0; j < items.Count; j++) {
                int currItemId = items[j]["item_id"].AsInt;
                if (items[j]["item_type"].AsInt == 0) {
                    skinId = currItemId;
                } else if (items[j]["item_type"].AsInt == 1) {
                    weaponId = currItemId;
                }
            }

            friend.SetData(
                    jsonTopPlayers[i]["customer_id"].AsInt,
                    i + 1,
                    jsonTopPlayers[i]["level"].AsInt,
                    avatarUrl,
                    (string)jsonTopPlayers[i]["nickname"],
                    jsonTopPlayers[i]["score"].AsFloat,
                    jsonTopPlayers[i]["job_id"].AsInt,
                    jsonTopPlayers[i]["prev"].AsBool,
                    jsonTopPlayers[i]["galnotor_type"].AsInt,

                    skinId,
                    weaponId,
                    false,
                    3);
            topPlayers.Add(friend);

            // Counted per entry here, not when any avatar image finishes downloading.
            imageDownloadedAmount++;

            // if all player info loaded, change to GetHigh
            if (topPlayers.Count == playersCount)
            {
                if (isLeaderboardLoaded)
                {
                   GoToMiniGame(gameId);
                } else
                {
                   isLeaderboardLoaded = true;
                }
            }
        }

    }

    private void OnDownloadProgress(HTTPRequest request, int downloaded, int length)
    {
        progressPercent = (float)downloaded / length;
    }

    private void ShowDownloadPercent() {
        if (isDownloading) {
            if ((timerUpdateTxtPercent -= Time.deltaTime) <= 0) {
                txtPercent.text = Mathf.RoundToInt((((progressPercent + imageDownloadedAmount) / imageAmount) * 100)).ToString() + "%";
                timerUpdateTxtPercent = 1;
            }
        }
    }
    #endregion

    /// <summary>
    /// Hides the tutorial overlays. The PlayerPrefs key is written again so the tutorial stays done
    /// even if reached without SetValueCallback.
    /// </summary>
    public void ContinueTutorial()
    {
        panelTutorial.gameObject.SetActive(false);
        panelTutorialDarken.gameObject.SetActive(false);
        PlayerPrefs.SetInt("TutorialEnterExplorerPage", 1);
    }
}
