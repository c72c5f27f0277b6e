/*
 * Drives every screen of the game scene, from home, pause and tutorial through revive, result,
 * send-score, leaderboard and nearest-outlet, mostly by toggling panels and running DOTween fades
 * and slides. A run ends in ShowRevivePopup, which either counts down to ShowResult or, through
 * WatchAds, plays an ad whose outcome either respawns the player or opens the result. Sending a
 * score goes to JsonManager. SendScoreCallback then shows the reward popup, may refresh the
 * all-time and weekly high scores in two chained requests, and finishes with ShowHeart, which
 * takes one life. State shared with other screens lives in the GlobalManager, SoundController and
 * UIUtility singletons, and GAME_ID picks which game the score and credits are read from.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using DG.Tweening;
using Facebook.Unity;
using BestHTTP;
using BestHTTP.Caching;
using System;
using System.IO;
using UnityEngine.Advertisements;

public class UIController : MonoBehaviour
{
    /// <summary>
    /// Set by WatchAds and cleared by InitAds in Start and ShowResult. While it is true,
    /// ShowRevivePopup skips the revive offer and opens the result at once, so a run that has
    /// already started an ad goes straight to the result on its next death.
    /// </summary>
    public bool WatchedAds {get;set;}

    /// <summary>
    /// Compared with the server's returned score in SendScoreCallback to choose the popup and
    /// decide whether to refetch. Updated by the two high-score callbacks and copied into
    /// GlobalManager by ShowResult and GetHighScoreWeeklyCallback.
    /// </summary>
    public int highScoreAllTime{get;set;}
    public int highScoreWeekly{get;set;}
    /// <summary>
    /// Selects the source read by FindHighScore, FindCredits and FindMerchantId: 1 reads the
    /// player, 2 reads mc_gameManager, and any other value yields 0. It is also sent with every
    /// score request.
    /// </summary>
    public int GAME_ID;

    public PlayerController player;
    public MC_GameManager mc_gameManager;

    /// <summary>
    /// {0} receives the credits and {1} the experience, both formatted as whole numbers by
    /// ShowSendScorePopup.
    /// </summary>
    private const string GET_HIGH_SCORE = "You have just achieved a new High Score! You have gained <color=#FF9D21FF>{0}</color> credits and <color=#FF9D21FF>{1}</color> exp!";
    private const string GET_COIN_ONLY = "You have gained <color=#FF9D21FF>{0}</color> credits! and <color=#FF9D21FF>{1}</color> exp!";

    private const string GET_COIN_ONLY_TITLE = "Ding! Ding! Ding!";
    private const string GET_HIGH_SCORE_TITLE = "You're Pretty Awesome!";

    private const string GET_HIGH_TUTORIAL_DES_1 = "Sending your score saves your highscore and the credits you've collected! This will be limited with your current energy, so tap wisely!";
    private const string GET_HIGH_TUTORIAL_DES_2 = "Try sending your score now. You can have the first one on us!";

    public RectTransform objBlack;
    public RectTransform objBlackTutorialButton;
    public RectTransform objBlackLeadearboardHome;
    public RectTransform objClickPopupSendScore;
    [Header("Camera")]
    public Camera mCamera;
    public float cameraMoveTime;

    [Header("Home")]
    public RectTransform objHome;
    public CanvasGroup groupHome;
    public ZoomInOutUI txtTapToPlay;
    public Image imgGalnotorName;
    public Image imgLogo;
    public Image imgTrophy;
    public Image imgTutorial;
    [Header("Pause")]
    public RectTransform objPause;
    public Image btnPlay;
    public Image btnQuit;
    public Image btnMusic;
    public Sprite sprMusicOn;
    public Sprite sprMusicOff;
    public RectTransform cloudPuffEffect;
    [Header("Result")]
    public RectTransform objResult;
    public Image imgScreenshot;
    public Image imgLives;
    public TextMeshProUGUI txtLivesNumber;
    public TextMeshProUGUI txtScore;
    public TextMeshProUGUI txtScoreNumber;
    public RectTransform objLeaderboard;
    public RectTransform objPaneWeekly;
    public RectTransform objPaneAllTime;
    public RectTransform objLeaderboardLine;
    public Image imgWeeklyScroll;
    public Image imgAlltimeScroll;
    public Sprite sprShortPane;
    public Sprite sprLongPane;
    public Image imgNearestButton;
    public RectTransform objScreenShot;
    public RectTransform objScore;
    public RectTransform objButton;
    public Button btnSendScore;
    public Button btnRetry;

    public GH_LeaderBoard leaderboard;
    public RectTransform objTutorialSendScore;
    public PanelTutorialV2 panelTutorialSendScore;

    public RectTransform objBlackTutorial;

    [Header("Play")]
    public RectTransform objPlay;
    public RectTransform objCoin;
    public TextMeshProUGUI txtCoinNumber;
    public RectTransform btnPause;

    [Header("Tutorial")]
    public RectTransform objTutorial;
    public RectTransform objTutorialEnter;
    public Image[] objTutorialTaps;
    public RectTransform panelDarkenTutorial;

    [Header("SendScorePopup")]
    public RectTransform popupSendscore;
    public PopupFeedback popupFeedback;
    public Image imgHighScore;
    public Sprite sprGetHighScore;
    public Sprite sprGetCoinOnly;
    public Text txtSendScoreTitle;
    public Text txtSendScoreContent;
    public RectTransform objCoinFly; //Give reward effect

    public RectTransform objHeartPopOut;
    public ParticleSystem effectPopout;

    [Header("NearestPopup")]
    public RectTransform popupNearest;
    public Image imgNearest;
    public TextMeshProUGUI txtNearest;
    /// <summary>
    /// Latched by FindNearestOutlet so repeated taps are ignored, and released by FlagNearestButton
    /// one second after a lookup outcome. The guest branch, and a location service disabled by the
    /// user, leave it set.
    /// </summary>
    private bool hasClickedNearestButton = false;

    [Header("RevivePopup")]
    public RectTransform popupRevive;

    public TextMeshProUGUI txtReviveTitle;
    public TextMeshProUGUI txtReviveCountdown;

    public GameObject objRevivePineApple;

    /// <summary>
    /// Height captured when the revive popup opens, so HideRevivePopup can show the result for that
    /// height after the countdown or a failed ad. The screenshot is not kept, so ShowResult then
    /// receives a null sprite.
    /// </summary>
    private float saveCurrentScore;

    public string zoneId;

    /// <summary>
    /// Local-space origin that ShowResult moves the result panel to.
    /// </summary>
    Vector3 center;
    /// <summary>
    /// Resting positions read in Start from the scene layout. ShowLeaderboard and ShowButton slide
    /// their panels from off-screen back to these values.
    /// </summary>
    private Vector2 oldPosLeaderboard;
    private Vector2 oldPosHighscore;
    private Vector2 oldPosResultButton;
    /// <summary>
    /// Set by BtnPauseClick and cleared only by HidePausePanel after the resume fade, so extra
    /// pause taps in between are ignored.
    /// </summary>
    private bool isJustPause = false;

    /// <summary>
    /// Keeps BtnSendscoreClick from sending twice. It is cleared when a send fails and by
    /// HideResult when the result screen closes.
    /// </summary>
    private bool isSendScoreClick = false;

    /// <summary>
    /// Outlet id from the last successful closest-outlet lookup, written back to GlobalManager when
    /// the player opens that outlet.
    /// </summary>
    private int currentOutletId;

    public TextMeshProUGUI txtAdsError;

    void Awake()
    {
        // MoveCoin and DragCamera step once per frame scaled by Time.deltaTime, so this rate sets
        // how smooth those moves look.
        Application.targetFrameRate = 60;
    }

    void Start()
    {
        // The positions read below must be taken before any tween moves those panels, since
        // ShowLeaderboard and ShowButton use them as slide targets.
        center = new Vector3(0, 0, 0);
        center.z = 0;
        ShowHome();

        //Game start after finish tutorial
        objPlay.gameObject.SetActive(false);

        oldPosLeaderboard = leaderboard.gameObject.GetComponent<RectTransform>().anchoredPosition;
        oldPosResultButton = objButton.anchoredPosition;
        InitAds();
    }

    public void ShowHome()
    {
        objHome.gameObject.SetActive(true);
        btnPause.gameObject.SetActive(true);
        groupHome.DOFade(1, 0.5f);
        txtTapToPlay.active = true;
        txtTapToPlay.ZoomIn();
    }

    public void HideHome(bool isFromHomePage)
    {
        // The home objects are switched off only when the 0.5 s fade finishes, so the play HUD
        // appears after the fade rather than at the tap.
        groupHome.DOFade(0, 0.5f).OnComplete(() =>
        {
            DeactiveObjBlackHome(isFromHomePage);
        });
    }

    public void DeactiveObjBlackHome(bool isFromHomePage)
    {
        objHome.gameObject.SetActive(false);
        objPlay.gameObject.SetActive(true);
        // True when the leaderboard or tutorial is opened from home, which hides the pause button.
        // False for the start tap, which shows it.
        btnPause.gameObject.SetActive(!isFromHomePage ? true : false);
    }

    public void ShowPause()
    {
        // Returns while time is already stopped, so a second call neither spawns another cloud
        // puff nor restarts the fades.
        if (Time.timeScale == 0) return;
        objPause.gameObject.SetActive(true);
        // Passing false to SetParent places the puff at the pause panel's local origin instead of
        // keeping its world position.
        RectTransform cloudPuff = Instantiate(cloudPuffEffect, new Vector3(0, 0, 0), Quaternion.identity);
        cloudPuff.SetParent(objPause, false);

        // The buttons keep white RGB and start fully transparent, then fade to opaque over 0.3 s.
        Color colorClear = new Color(1f, 1f, 1f, 0f);
        btnMusic.color = colorClear;
        btnPlay.color = colorClear;
        btnQuit.color = colorClear;

        btnQuit.DOFade(1, 0.3f);
        btnPlay.DOFade(1, 0.3f);
        btnMusic.DOFade(1, 0.3f);

        objBlack.gameObject.SetActive(true);
        // Time stops only after the overlay reaches 30% alpha. These tweens run on scaled time by
        // default, so stopping time first would hold the fades in place.
        objBlack.GetComponent<Image>().DOFade(0.3f, 0.3f).OnComplete(()=>
        {
            Time.timeScale = 0;
        });
    }

    public void HidePause()
    {
        // Kills a pause fade still running, so its completion cannot stop time after the resume.
        objBlack.GetComponent<Image>().DOKill();
        // BtnResumeClick restores timeScale before calling this, which lets these 0.2 s fades
        // advance. HidePausePanel then disables the panels and reopens BtnPauseClick.
        btnQuit.DOFade(0, 0.2f);
        btnPlay.DOFade(0, 0.2f);
        btnMusic.DOFade(0, 0.2f);

        objBlack.GetComponent<Image>().DOFade(0, 0.2f).OnComplete(HidePausePanel);
    }

    public void HidePausePanel()
    {
        objPause.gameObject.SetActive(false);
        objBlack.gameObject.SetActive(false);
        isJustPause = false;
    }

    public void DeactiveObjBlack()
    {
        objBlack.gameObject.SetActive(false);
    }

    public void ShowResult(Sprite sprite, float _currentHeight)
    {
        btnPause.gameObject.SetActive(false);
        objResult.gameObject.SetActive(true);
        objBlack.gameObject.SetActive(true);
        objBlack.GetComponent<Image>().DOFade(0.3f, 0.5f);
        objResult.transform.localPosition = center;

        PersistentSingleton<GlobalManager>.Instance.HighScoreAllTime = highScoreAllTime;
        PersistentSingleton<GlobalManager>.Instance.HighScoreWeekly = highScoreWeekly;

        //Show ScrollView
        ShowLeaderboard(false);

        //Move Text
        ShowScore();

        //Show Btn
        ShowButton();

        //Show Nearest Btn
        ShowNearestButton();

        imgScreenshot.sprite = sprite;
        // The height is truncated toward zero: 12.9 shows "12". The tutorial check below also
        // truncates, so a height of 0.9 counts as 0 and shows no tutorial.
        txtScoreNumber.text = ((int)_currentHeight).ToString("0");
        txtLivesNumber.text = PersistentSingleton<GlobalManager>.Instance.Customer.Hp.ToString("0");

        btnSendScore.interactable = true;
        btnRetry.interactable = true;

        objBlackLeadearboardHome.gameObject.SetActive(false);

        // The send-score tutorial appears only while the FirstTimeSendScore preference is 0.
        // PopoutHelper sets it to 1 after the first send.
        if ((int)_currentHeight >= 1 && PlayerPrefs.GetInt("FirstTimeSendScore", 0) == 0)
        {
            objTutorialSendScore.gameObject.SetActive(true);
            panelTutorialSendScore.ShowTutorial();
        }
        // Clears WatchedAds, so the next run is offered a revive again.
        InitAds();
    }

    public void ShowRevivePopup(Sprite sprite, float _currentHeight)
    {
        // With no ad watched, the popup pops out over 0.2 s, Invoke sets its title after the same
        // delay, and the countdown starts. Otherwise the result opens at once.
        if(!WatchedAds)
        {
            PersistentSingleton<UIUtility>.Instance.PopOut(popupRevive, 0.2f);
            Invoke("ShowRevivePopupHelper", 0.2f);
            StartCoroutine(CountdownRevive(sprite, _currentHeight));
            saveCurrentScore = _currentHeight;
        }
        else
        {
            ShowResult(sprite, _currentHeight);
        }
    }

    void ShowRevivePopupHelper()
    {
        txtReviveTitle.text = "Revive!";
    }

    IEnumerator CountdownRevive(Sprite sprite, float _currentHeight)
    {
        for (int i = 5; i >= 0; i--)
        {
            txtReviveCountdown.text = i.ToString();
            yield return new WaitForSeconds(1.0f);
        }
        HideRevivePopup(false);
    }

    public void HideRevivePopup(bool watchedAds)
    {
        PersistentSingleton<UIUtility>.Instance.PopIn(popupRevive, 0.2f);
        // StopAllCoroutines halts every coroutine started on this component, not only the
        // countdown, so coin flights or location waits running at that moment stop too.
        StopAllCoroutines();
        // True after a finished or skipped ad. The result then stays closed because the player
        // respawns.
        if(!watchedAds)
        {
            ShowResult(null, saveCurrentScore);
        }
    }

    void InitAds()
    {
        WatchedAds = false;
    }

    void ShowAdPlacement()
    {
        // When no ad is ready the revive popup closes on the result screen, since WatchAds has
        // already stopped the countdown.
        if (Advertisement.IsReady())
        {
            // Plays the placement named by zoneId. HandleShowResult receives its outcome.
            Advertisement.Show(zoneId, new ShowOptions() { resultCallback = HandleShowResult});
        }
        else
        {
            HideRevivePopup(false);
        }
    }

    void HandleShowResult(ShowResult result)
    {
        // Finished and Skipped both count as a revive: the popup closes without the result and the
        // player respawns. Failed and any other value show the result for the saved height.
        // WatchedAds stays true either way, so the next death skips the offer.
        switch (result)
        {
            case UnityEngine.Advertisements.ShowResult.Finished:
                HideRevivePopup(true);
                player.Respawn();
                break;
            case UnityEngine.Advertisements.ShowResult.Skipped:
                HideRevivePopup(true);
                player.Respawn();
                break;
            case UnityEngine.Advertisements.ShowResult.Failed:
                HideRevivePopup(false);
                break;
            default:
                HideRevivePopup(false);
                break;
        }
    }

    public void WatchAds()
    {
        // The flag is set first so a later ShowRevivePopup skips the offer. The countdown is
        // stopped before the ad so it cannot open the result while the ad plays.
        WatchedAds = true;
        StopAllCoroutines();
        ShowAdPlacement();
    }

    public void ShowLeaderboard(bool isFromHomePage)
    {
        if (isFromHomePage)
        {
            objBlackLeadearboardHome.gameObject.SetActive(true);
            objBlackLeadearboardHome.GetComponent<Image>().DOFade(0.3f, 0.5f);
        }
        objLeaderboard.gameObject.SetActive(true);

        //Move Leaderboard
        objLeaderboard.transform.localPosition = new Vector3(0, objResult.sizeDelta.y, 0);
        // The panel starts one result-panel height above the origin and slides to its recorded y
        // over 0.5 s. The leaderboard fills only after it arrives.
        objLeaderboard.DOLocalMoveY(oldPosLeaderboard.y, 0.5f).OnComplete(leaderboard.ShowLeaderboard);

        if (isFromHomePage)
        {
            HideHome(isFromHomePage);
            objPaneWeekly.sizeDelta = new Vector2(objPaneWeekly.sizeDelta.x, objLeaderboardLine.sizeDelta.y * 8);
            objPaneAllTime.sizeDelta = new Vector2(objPaneWeekly.sizeDelta.x, objLeaderboardLine.sizeDelta.y * 8);
            imgWeeklyScroll.sprite = sprLongPane;
            imgAlltimeScroll.sprite = sprLongPane;
        }
        else
        {
            objPaneWeekly.sizeDelta = new Vector2(objPaneWeekly.sizeDelta.x, objLeaderboardLine.sizeDelta.y * 4);
            objPaneAllTime.sizeDelta = new Vector2(objPaneWeekly.sizeDelta.x, objLeaderboardLine.sizeDelta.y * 4); ;
            imgWeeklyScroll.sprite = sprShortPane;
            imgAlltimeScroll.sprite = sprShortPane;
        }
    }

    public void HideLeaderboard()
    {
        // The panel hides at once. The home overlay fades over 0.5 s, and then
        // HideLeadearBoardHelper disables it and shows home.
        objLeaderboard.gameObject.SetActive(false);

        objBlackLeadearboardHome.GetComponent<Image>().DOFade(0.0f, 0.5f).OnComplete(HideLeadearBoardHelper);
    }

    void HideLeadearBoardHelper()
    {
        objBlackLeadearboardHome.gameObject.SetActive(false);
        ShowHome();
    }

    public void ShowScreenShotShake()
    {
        // Shakes the screenshot 100 units down with 4 vibrations over 1 s at elasticity 1, then
        // returns it to its start.
        objScreenShot.DOPunchAnchorPos(new Vector2(0, -100f), 1.0f, 4, 1f, false);
    }

    public void ShowScore()
    {
        //Set color to clear
        Color colorClear = new Color(1f, 1f, 1f, 0f);
        imgLives.color = colorClear;
        txtLivesNumber.color = colorClear;
        txtScore.color = colorClear;
        txtScoreNumber.color = colorClear;

        DOTween.ToAlpha(() => imgLives.color, x => imgLives.color = x, 1, 1);
        DOTween.ToAlpha(() => txtLivesNumber.color, x => txtLivesNumber.color = x, 1, 1);
        DOTween.ToAlpha(() => txtScore.color, x => txtScore.color = x, 1, 1);
        DOTween.ToAlpha(() => txtScoreNumber.color, x => txtScoreNumber.color = x, 1, 1);
    }

    public void ShowButton()
    {
        // Starts one result-panel height below the origin and slides to the recorded y over 0.5 s.
        objButton.transform.localPosition = new Vector3(0, -objResult.sizeDelta.y, 0);
        objButton.DOLocalMoveY(oldPosResultButton.y, 0.5f);
    }

    public void ShowNearestButton()
    {
        // The nearest button may be left unassigned in a scene, in which case this step is
        // skipped.
        if(imgNearestButton != null)
        {
            imgNearestButton.color = new Color(1f, 1f, 1f, 0f);
            imgNearestButton.DOFade(1, 1);
        }
    }

    public void HideResult()
    {
        objResult.gameObject.SetActive(false);

        objBlack.GetComponent<Image>().DOFade(0f, 0.3f).OnComplete(DeactiveObjBlack);

        objPlay.gameObject.SetActive(false);

        objLeaderboard.gameObject.SetActive(false);

        isSendScoreClick = false;
    }

    public void ShowTutorial()
    {
        // HideHome(true) keeps the pause button hidden while the tutorial is open. The tutorial
        // image fades to opaque and its overlay to 30%.
        HideHome(true);
        objTutorial.gameObject.SetActive(true);
        objBlackTutorialButton.gameObject.SetActive(true);
        objTutorial.GetComponent<Image>().DOFade(1, 0.5f);
        objBlackTutorialButton.GetComponent<Image>().DOFade(0.3f, 0.5f);
    }

    public void HideTutorial()
    {
        // The panels are disabled only when the tutorial image fade completes. ShowHome then
        // brings the home screen and the pause button back.
        objTutorial.GetComponent<Image>().DOFade(0, 0.5f).OnComplete(HideTutorialComplete);
        objBlackTutorialButton.GetComponent<Image>().DOFade(0, 0.5f);
    }

    public void HideTutorialComplete()
    {
        ShowHome();
        objTutorial.gameObject.SetActive(false);
        objBlackTutorialButton.gameObject.SetActive(false);
    }

    public void ShowSendScorePopup(bool isHighScore, int score, int credits, int exp)
    {
        // The isHighScore flag picks the sprite, title and message. Credits are added to
        // GH_CoinCollect at once, before the coin animation ends.
        objClickPopupSendScore.gameObject.SetActive(true);
        popupSendscore.gameObject.SetActive(true);
        imgHighScore.sprite = isHighScore ? sprGetHighScore : sprGetCoinOnly;
        txtSendScoreTitle.text = isHighScore ? GET_HIGH_SCORE_TITLE : GET_COIN_ONLY_TITLE;
        txtSendScoreContent.text = isHighScore ? string.Format(GET_HIGH_SCORE, credits.ToString("0"), exp.ToString("0")) : string.Format(GET_COIN_ONLY, credits.ToString("0"), exp.ToString("0"));
        PersistentSingleton<SoundController>.Instance.PlaySound("CoinPreLoop");
        // Started by name because a coroutine started from a string can only be stopped by name,
        // which BtnRetryClick does.
        StartCoroutine("MakeCoinFly", credits);
        PersistentSingleton<GlobalManager>.Instance.GH_CoinCollect += credits;
    }

    public IEnumerator MakeCoinFly(int amount)
    {
        // At most 30 coins are spawned, 0.1 s apart. For amount 95 there are 30 coins at 3 credits
        // each, and the text reads 94, 91, ... with the last coin forcing "0". For amount 12 there
        // are 12 coins and the text runs 11 down to 0. For amount 0 no coin spawns and the text is
        // left as it was.
        float coinAmount = amount > 30 ? 30 : amount;
        int creditsPerCoin = amount > 30 ? amount / 30 : 1;
        // The coins fly toward the high-score image's anchored position, with z at 0.
        Vector3 endValue = imgHighScore.GetComponent<RectTransform>().anchoredPosition;
        for (int i = 0; i < coinAmount; i++)
        {
            RectTransform coin = Instantiate(objCoinFly, objCoin.anchoredPosition, Quaternion.identity);
            coin.transform.SetParent(popupSendscore, false);
            coin.gameObject.SetActive(true);
            // With worldPositionStays false the instantiate position is not kept, so the start
            // point and scale are set again after parenting to the popup.
            coin.anchoredPosition = objCoin.anchoredPosition;
            coin.transform.localScale = Vector3.one;
            StartCoroutine(MoveCoin(coin, endValue));

            // Counts down in steps of creditsPerCoin; integer division can leave a remainder, so the
            // last coin forces the text to 0.
            txtCoinNumber.text = (amount - i * creditsPerCoin - 1).ToString();
            PersistentSingleton<SoundController>.Instance.PlaySound("CoinOne");
            if (i == coinAmount - 1)
            {
                txtCoinNumber.text = "0";
            }
            yield return new WaitForSeconds(0.1f);
        }

    }

    public IEnumerator MoveCoin(RectTransform coin, Vector3 endValue)
    {
        // Each frame moves the coin 10 times deltaTime of the remaining gap, about one sixth at 60
        // fps. A 300-unit gap therefore falls below 0.5 units after about 35 frames, roughly 0.6
        // s, and the clone is then destroyed. A deltaTime of 0.1 s or more reaches the end in a
        // single step.
        while (Vector2.Distance(coin.anchoredPosition, endValue) > 0.5f)
        {
            coin.anchoredPosition = Vector3.Lerp(coin.anchoredPosition, endValue, Time.deltaTime * 10);
            yield return 0;
        }
        DestroyObject(coin.gameObject);
    }

    public void ShowHeart()
    {
        objHeartPopOut.gameObject.SetActive(true);
        objHeartPopOut.anchoredPosition = Vector3.zero;
        // The heart rises 200 units from the centre over 1 s, and then Popout runs.
        objHeartPopOut.DOAnchorPos(objHeartPopOut.anchoredPosition + new Vector2(0f, 200f), 1.0f).OnComplete(Popout);
    }

    public void Popout()
    {
        effectPopout.gameObject.SetActive(true);
        effectPopout.gameObject.GetComponent<RectTransform>().anchoredPosition = objHeartPopOut.anchoredPosition;

        objHeartPopOut.gameObject.SetActive(false);

        effectPopout.Play();

        PersistentSingleton<GlobalManager>.Instance.Customer.Hp--;
        txtLivesNumber.text = PersistentSingleton<GlobalManager>.Instance.Customer.Hp.ToString();

        StartCoroutine(PopoutHelper());
    }

    public IEnumerator PopoutHelper()
    {
        yield return new WaitForSeconds(1f);
        leaderboard.GetLeaderboard();

        // Setting FirstTimeSendScore to 1 stops ShowResult from offering the send-score tutorial
        // again.
        if (PlayerPrefs.GetInt("FirstTimeSendScore", 0) == 0)
        {
            objTutorialSendScore.gameObject.SetActive(false);
            PlayerPrefs.SetInt("FirstTimeSendScore", 1);

        }
    }

    public void HideSendScorePopup()
    {
        popupSendscore.gameObject.SetActive(false);
        objClickPopupSendScore.gameObject.SetActive(false);
    }

    public void BtnStartClick()
    {
        HideHome(false);
    }

    public void BtnPauseClick()
    {
        // ShowPause's own timeScale check works only after time has stopped. This flag blocks taps
        // during the 0.3 s before that.
        if (!isJustPause)
        {
            PersistentSingleton<SoundController>.Instance.PlaySound("Pause");
            ShowPause();
            isJustPause = true;
        }
    }

    public void BtnResumeClick()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        // Time is restored before HidePause so its fades can run.
        Time.timeScale = 1;
        HidePause();
    }

    public void BtnMusicClick()
    {
        // A volume of 0 counts as muted. The sprite follows the new state.
        if (PersistentSingleton<SoundController>.Instance.volume == 0)
        {
            PersistentSingleton<SoundController>.Instance.UnMuted();
            btnMusic.sprite = sprMusicOn;
        }
        else
        {
            PersistentSingleton<SoundController>.Instance.Muted();
            btnMusic.sprite = sprMusicOff;
        }
    }

    public void BtnQuitClick()
    {
        // Quit is pressed from the pause screen, where timeScale is 0. It is reset here so the
        // next scene does not load frozen.
        Time.timeScale = 1;
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        PersistentSingleton<GlobalManager>.Instance.PreviousPage = "GetHigh";
        PersistentSingleton<GlobalManager>.Instance.LoadLevel("Explorer");
    }

    public void BtnRetryClick()
    {
        // Resets the send button's tint from the grey set after a send and stops the coin
        // animation by name. Retry stays disabled for one second through ReActiveBtnRetry, so a
        // double tap cannot start two camera drags.
        btnSendScore.targetGraphic.color = Color.white;
        btnRetry.interactable = false;
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        HideSendScorePopup();

        StopCoroutine("MakeCoinFly");
        Restart();
        StartCoroutine(ReActiveBtnRetry());
    }

    IEnumerator ReActiveBtnRetry()
    {
        yield return new WaitForSeconds(1);
        btnRetry.interactable = true;
    }

    public void BtnSendscoreClick()
    {
        // Score and credits are read through GAME_ID before the guard. The guard is set before the
        // request, so taps while it is pending are ignored. A score below 1 shows a message
        // instead, and the flag then stays set until HideResult, so that message appears once per
        // result.
        int score = FindHighScore();
        int credits = FindCredits();
        if (!isSendScoreClick)
        {
            PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
            isSendScoreClick = true;
            if (score >= 1)
            {
                PersistentSingleton<JsonManager>.Instance.GetHigh_SendHighScore(SendScoreCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id, GAME_ID, score, credits);
            }
            else
            {
                popupFeedback.gameObject.SetActive(true);
                popupFeedback.ShowPopup(0, "Hmm...", "You only can send a score that is more than 0. You can do better!", "OK", DeactivePopupFeedback);
            }
        }
    }

    public void DeactivePopupFeedback()
    {
        popupFeedback.gameObject.SetActive(false);
    }

    public void SendScoreCallback(bool success, SimpleJSON.JObject json)
    {
        // Example with all-time 120 and weekly 80: a returned 100 gives the coin-only popup and a
        // refetch, because 100 beats the weekly score. A returned 130 gives the high-score popup
        // and a refetch. A returned 70 gives the coin-only popup and ShowHeart at once. Every
        // success greys and locks the send button. When a refetch runs, the life loss waits until
        // both high scores arrive.
        if (success)
        {
            var score = json["score"].AsInt;
            var credits = json["credits"].AsInt;
            var exp = json["experience"].AsInt;

            if (score > highScoreAllTime)
            {
                ShowSendScorePopup(true, score, credits, exp);
            }
            else
            {
                ShowSendScorePopup(false, score, credits, exp);
            }

            if (score > highScoreAllTime || score > highScoreWeekly)
            {
                PersistentSingleton<JsonManager>.Instance.GetHigh_GetHighScore(GetHighScoreCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id, GAME_ID, 1);
            }
            else
            {
                ShowHeart();
            }

            btnSendScore.interactable = false;
            btnSendScore.targetGraphic.color = Color.grey;
        }
        else
        {
            // Clearing the guard lets the player tap send again after a failure or a refill.
            isSendScoreClick = false;
            int errorCode = json["error_code"].AsInt;
            // Error code 4 offers to refill energy. Any other failure shows the server's error_des
            // text.
            if (errorCode == 4)
            {
                popupFeedback.gameObject.SetActive(true);
                popupFeedback.ShowPopup(0, "Refill?", "Oops! It looks like you have run out of energy to send your score. Use 10 Jelly to refill your energy?", "Restore", "Cancel", RefillEnergy, DeactivePopupFeedback);
            }
            else
            {
                string error = json["error_des"];
                popupFeedback.gameObject.SetActive(true);
                popupFeedback.ShowPopup(0, "Something went wrong", error, "Alright", DeactivePopupFeedback);
            }
        }
    }

    void RefillEnergy()
    {
        // Requests full lives for the customer. BuyLivesCallback handles the reply.
        PersistentSingleton<JsonManager>.Instance.BuyFullLives(BuyLivesCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id);
    }

    public void BuyLivesCallback(bool success, SimpleJSON.JObject json)
    {
        if (success)
        {
            // Sets Hp to 5 locally rather than reading a value from the reply, and shows it on the
            // result screen.
            PersistentSingleton<GlobalManager>.Instance.Customer.Hp = 5;
            txtLivesNumber.text = PersistentSingleton<GlobalManager>.Instance.Customer.Hp.ToString("0");
            popupFeedback.gameObject.SetActive(true);
            popupFeedback.ShowPopup(4, "Recharged!", "Your Galnotor is recharged and fighting fit!", "OK", DeactiveFeedbackPopup);
        }
        else
        {
            popupFeedback.gameObject.SetActive(true);
            popupFeedback.ShowPopup(4, "Uh oh...", "You have insufficient Jellies required to purchase this item!", "Got it!", DeactiveFeedbackPopup);
        }
    }

    public void GetHighScoreCallback(int highScore)
    {
        // Stores the type-1 value as the all-time score, then requests type 2, which
        // GetHighScoreWeeklyCallback stores as the weekly score.
        highScoreAllTime = highScore;
        PersistentSingleton<JsonManager>.Instance.GetHigh_GetHighScore(GetHighScoreWeeklyCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id, GAME_ID, 2);
    }

    public void GetHighScoreWeeklyCallback(int highScore)
    {
        highScoreWeekly = highScore;
        // Both scores are copied to GlobalManager before ShowHeart, so the life animation comes
        // only after the chain completes.
        PersistentSingleton<GlobalManager>.Instance.HighScoreAllTime = highScoreAllTime;
        PersistentSingleton<GlobalManager>.Instance.HighScoreWeekly = highScoreWeekly;
        ShowHeart();
    }

    public void SyncHpCallback(bool success, SimpleJSON.JObject json)
    {
    }

    public void BtnLeaderboardClick()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        ShowLeaderboard(true);
    }

    public void BtnTutorialClick()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        ShowTutorial();
    }

    public void BtnTutorialHideClick()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        HideTutorial();
    }

    public void Restart()
    {
        // Runs as a coroutine so the camera can glide down over several frames.
        StartCoroutine(DragCamera());
    }

    IEnumerator DragCamera()
    {
        player.ResetPosition();
        mCamera.GetComponent<FollowCamera>().isRestarting = true;
        // The speed is set so a constant-speed move reaches y 0 in cameraMoveTime seconds. For
        // example, y 300 with 2 s gives 150 units per second. A zero cameraMoveTime with y above 0
        // gives infinite speed, so the camera jumps in one frame. At or below 0 the loop is
        // skipped.
        float speed = mCamera.transform.position.y / cameraMoveTime;
        // x and y head to 0 while z is kept.
        Vector3 target = new Vector3(0, 0, mCamera.transform.position.z);
        while (mCamera.transform.position.y > 0)
        {
            mCamera.transform.position = Vector3.MoveTowards(mCamera.transform.position, target, speed * Time.deltaTime);
            yield return 0;
        }
        // The flag on FollowCamera covers only the glide. The player restarts, home is shown, and
        // the result is hidden only after the camera arrives.
        mCamera.GetComponent<FollowCamera>().isRestarting = false;
        player.Restart();
        ShowHome();
        HideResult();
    }

    public void BtnShareClick()
    {
        StartCoroutine(ShareFacebook());
    }

    IEnumerator ShareFacebook()
    {
        // Waiting for the end of the frame lets rendering finish before ReadPixels reads the
        // current render target.
        yield return new WaitForEndOfFrame();

        //Create a texture that has the same dimensions of the rect (if this was equal to Screen.width/Screen.height it would copy the entire screen to the texture).
        Texture2D tex = new Texture2D(Screen.width, Screen.width);
        // Reads a Screen.width by Screen.width square starting at the bottom-left corner.
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.width), 0, 0); //First param is the target coordinates and the second param contains the source coordinates
        tex.Apply();

        byte[] screenshotPng = tex.EncodeToPNG();

        var wwwForm = new WWWForm();
        wwwForm.AddBinaryData("image", screenshotPng, "galnotor.png");
        wwwForm.AddField("name", "Oh La lah");
#pragma warning disable CS0618 // Type or member is obsolete
        // Posts the PNG and a name field to the Graph API photos edge. HandleResult receives the
        // reply.
        FB.API("me/photos", HttpMethod.POST, HandleResult, wwwForm);
#pragma warning restore CS0618 // Type or member is obsolete

    }

    protected void HandleResult(IResult result)
    {
        if (result == null)
        {
            return;
        }

        if (!string.IsNullOrEmpty(result.Error))
        {
            return;
        }
        else if (result.Cancelled)
        {
            return;
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            return;
        }
    }

    private int FindHighScore()
    {
        switch (GAME_ID)
        {
            case 1:
                {
                    // The height is truncated, so 45.7 gives 45. An unknown GAME_ID gives 0, which
                    // BtnSendscoreClick refuses to send.
                    return (int)player.currentHeight;
                }
            case 2:
                {
                    return mc_gameManager.score;
                }
            default:
                {
                    return 0;
                }
        }
    }

    private int FindCredits()
    {
        switch (GAME_ID)
        {
            case 1:
                {
                    return player.currentCoins;
                }
            case 2:
                {
                    return mc_gameManager.credit;
                }
            default:
                {
                    return 0;
                }
        }
    }

    private int FindMerchantId()
    {
        switch (GAME_ID)
        {
            case 1:
                {
                    return 0;
                }
            case 2:
                {
                    return 64;
                }
            default:
                {
                    return 0;
                }
        }
    }

    //Nearest
    public void FindNearestOutlet()
    {
        // A missing isGuest preference counts as a guest. Guests get a profile prompt. Other
        // players start two location coroutines side by side, each starting and waiting on the
        // service on its own: one downloads outlets and the other looks up the closest one.
        if (!hasClickedNearestButton)
        {
            hasClickedNearestButton = true;
            var isGuest = PlayerPrefs.GetInt("isGuest", 1);
            
            if (isGuest == 1)
            {
                PlayerPrefs.SetInt("fromGalbeRioClick", 1);
                popupFeedback.gameObject.SetActive(true);
                this.popupFeedback.ShowPopup
                (8, "Complete Your Profile", "Complete your profile now to enjoy food deals and discounts!", "My Profile", "Later", GoToProfileSetting, DeactiveFeedbackPopup);
            }
            else
            {
                StartCoroutine(StartLocationService(DownloadFirstOutlets));
                StartCoroutine(StartLocationService(GetClosestOutlet));
            }
        } 
    }

    public void DownloadFirstOutlets(bool success)
    {
        if (success)
        {
            // Loads outlets with no callback. A failure shows the location-settings prompt
            // instead.
            PersistentSingleton<OutletLoader>.Instance.GetOutletsV2(null);
        }
        else
        {
            ShowPopupSettingLocation();
        }
    }

    public void ShowPopupSettingLocation()
    {
        popupFeedback.gameObject.SetActive(true);
        popupFeedback.ShowPopup(6, "Psst!", "Galnotor needs access to your location. Please turn on your location services in your device settings.", "Go to Settings", "No Thanks", GoToLocationSetting, DeactiveFeedbackPopup);
    }

    public void GoToLocationSetting()
    {
        // Closes the popup and hides any loading animation before opening the device's location
        // settings page.
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        DeactiveFeedbackPopup();
        PersistentSingleton<GlobalManager>.Instance.HideLoadingAnimationImmediately();
        AndroidNative.OpenSettingsPage("android.settings.LOCATION_SOURCE_SETTINGS");
    }

    public void GoToProfileSetting()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        DeactiveFeedbackPopup();
        PersistentSingleton<GlobalManager>.Instance.LoadLevelWithoutAnimation("HomePage");
    }

    public void GetClosestOutlet(bool isStarted)
    {
        if (isStarted)
        {
            // lastData is read only after StartLocationService has seen the service leave
            // initialization without failing.
            PersistentSingleton<JsonManager>.Instance.GetClosestOutlet(GetClosestOutletCallback, FindMerchantId(), Input.location.lastData.latitude, Input.location.lastData.longitude);
        } 
        else
        {
            popupFeedback.gameObject.SetActive(true);
            popupFeedback.ShowPopup(6, "Psst!", "Galnotor needs access to your location. Please turn on your location services in your device settings.", "Go to Settings", "No Thanks", GoToLocationSetting, DeactiveFeedbackPopup);

            StartCoroutine(FlagNearestButton());
        }
    }

    public void GetClosestOutletCallback(bool success, SimpleJSON.JObject json)
    {
        if (success)
        {
            PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
            // The outlet id is written to GlobalManager and the popup enabled before the image URL
            // is checked.
            PersistentSingleton<GlobalManager>.Instance.CurrentResId = json["outlet"]["outlet_id"].AsInt;
            popupNearest.gameObject.SetActive(true);
            string imageUrl = json["outlet"]["image1"];
            string outletName = json["outlet"]["outlet_name"];
            currentOutletId = json["outlet"]["outlet_id"].AsInt;
            Uri url = null;
            // The image is loaded only for a valid absolute URL; otherwise the popup is not shown
            // and the nearest button is released.
            if (Uri.TryCreate(imageUrl, UriKind.Absolute, out url) && null != url)
            {
                StartCoroutine(GetOutletImage(url, outletName));
            }
            else
            {
                StartCoroutine(FlagNearestButton());
            }
        }
        else
        {
            string error = json["error_des"];
            popupFeedback.gameObject.SetActive(true);
            popupFeedback.ShowPopup(0, "Something went wrong", error, "Alright", DeactivePopupFeedback);
            StartCoroutine(FlagNearestButton());
        }
    }

    public IEnumerator GetOutletImage(Uri uri, string outletName)
    {
        // The popup pops out first. The 0.25 s wait lets the 0.2 s pop finish before the name is
        // set.
        PersistentSingleton<UIUtility>.Instance.PopOut(popupNearest, 0.2f);
        yield return new WaitForSeconds(0.25f);
        txtNearest.text = outletName;

        Sprite sprite = null;

        HTTPRequest request = new HTTPRequest(uri);

        // On a cache hit the sprite is built from the cached response with no network call.
        HTTPResponse response = HTTPCacheService.GetFullResponse(request);
        if (response != null)
        {
            sprite = Sprite.Create(response.DataAsTexture2D,
                new Rect(0, 0, response.DataAsTexture2D.width, response.DataAsTexture2D.height),
                new Vector2(0, 0));
            imgNearest.sprite = sprite;
            response.Dispose();
            response = null;
        }
        else
        {
            // On a miss the request is sent and awaited as a coroutine. Only the Finished state
            // replaces the sprite, so other outcomes keep the previous image.
            request.Send();
            yield return StartCoroutine(request);
            if (request.State == HTTPRequestStates.Finished)
            {
                sprite = Sprite.Create(request.Response.DataAsTexture2D,
                new Rect(0, 0, request.Response.DataAsTexture2D.width, request.Response.DataAsTexture2D.height),
                new Vector2(0, 0));
                imgNearest.sprite = sprite;
            }
        }
        request.Dispose();
        request = null;

        // Once the image attempt ends the nearest button is released, whatever its outcome.
        StartCoroutine(FlagNearestButton());

    }

    IEnumerator FlagNearestButton()
    {
        // The one-second delay keeps a quick second tap from starting another lookup.
        yield return new WaitForSeconds(1.0f);
        hasClickedNearestButton = false;
    }

    public void PopupNearestClose()
    {
        PersistentSingleton<UIUtility>.Instance.PopIn(popupNearest, 0.2f);
    }

    public void GoToNearestOutlet()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        // Sets the outlet id and previous page before loading the outlet scene.
        PersistentSingleton<GlobalManager>.Instance.CurrentResId = currentOutletId;
        PersistentSingleton<GlobalManager>.Instance.PreviousPage2 = "HomePage";
        PersistentSingleton<GlobalManager>.Instance.LoadLevel("NomPage");
    }

    public IEnumerator StartLocationService(Action<bool> callback)
    {
        // First, check if user has location service enabled
        if (!Input.location.isEnabledByUser)
        {
            popupFeedback.gameObject.SetActive(true);
            popupFeedback.ShowPopup(6, "Psst!", "Galnotor needs access to your location. Please turn on your location services in your device settings.", "Go to Settings", "No Thanks", GoToLocationSetting, DeactiveFeedbackPopup);
            yield break;
        }
        // Start service before querying location
        Input.location.Start();

        // Wait until service initializes
        int maxWait = 30;
        while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0)
        {
            yield return new WaitForSeconds(1);
            maxWait--;
        }

        // Service didn't initialize in 30 seconds
        if (maxWait < 1)
        {
            callback.Invoke(false);
            yield break;
        }

        // Connection has failed
        if (Input.location.status == LocationServiceStatus.Failed)
        {
            callback.Invoke(false);
            yield break;
        }

        // Access granted and location value could be retrieved
        callback.Invoke(true);
    }

    public void DeactiveFeedbackPopup()
    {
        popupFeedback.gameObject.SetActive(false);
    }

    public void HideTutorialSendScore()
    {
        objTutorialSendScore.gameObject.SetActive(false);
    }
}
