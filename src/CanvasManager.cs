/*
 * Switches the app between full-screen canvases by sliding page RectTransforms with DOTween and
 * then leaving only the chosen entry of `canvases` active. Each Active*Page method turns on its
 * canvas first so the page stays visible while it slides to the centre. The tween's OnComplete
 * then calls DeactiveCanvas with that page's index, which hides every other canvas. Each
 * Deactive*Page method re-enables the icon page (index 0) or the res page (index 9), slides the
 * page back to the position cached in Start, and then hides the rest the same way. It also runs
 * the loading fader, the notice and prize popups that fetch their images through the BestHTTP
 * cache or network, and a location-service check used before moving from the inbox to the res
 * page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.IO;
using BestHTTP;
using BestHTTP.Caching;

public class CanvasManager : MonoBehaviour
{
    /// <summary>
    /// Index into `canvases` of the panel currently in front: 0 is the icon page, 7 the side bar.
    /// Each open or close method sets it, and PanelPrizeRedeemClose sets it back to 4 (the inbox).
    /// </summary>
    public int currentPanel { get; set; }

    [Space(10)]
    [Header("Page")]
    public RectTransform settingPage;
    public RectTransform sideBar;
    public RectTransform mapPage;
    public RectTransform searchPage;
    public RectTransform profilePage;
    public RectTransform inboxPage;
    public RectTransform helpPage;

    [Space(10)]
    [Header("Manager")]
    public SettingPageManager settingPageManager;
    public SettingProfileManager settingProfileManager;
    public InboxPageManager inboxPageManager;
    public MapPageManager mapPageManager;

    [Header("Canvas")]
    [Space(10)]
    public List<GameObject> canvases;     // 0:IconPage     1:SettingPage      2:ProfilePage   3:MapPage
                                          // 4:MSGPage      5:HelpPage         6:SearchPage    7:SideBar
                                          // 8:HelpPage     9:ResPage

    [Space(10)]
    [Header("SideBar")]
    public Text txtProfileName;
    public Text txtProfileCredits;
    public Image imgProfileAvatar;

    [Space(10)]
    [Header("Panel Notice")]
    public RectTransform panelNotice;
    public Image panelNoticeImage;
    public RectTransform panelNoticeOffline;
    public Text txtNotice;
    public Text txtNoticeTitle;
    public Text txtTitle;


    [Space(10)]
    [Header("Panel Prize")]
    public RectTransform panelRedeemPrize;
    public RectTransform panelNoticePrize;
    public Image panelNoticePrizeImage;

    [Space(10)]
    [Header("Popup")]
    public PopupFeedback popupFeedback;

    [Header("Other")]
    [Space(10)]
    public GameObject objDarken;
    public GameObject objTransparent;
    public HomePageManager homePageManager;
    public NomPageManager nomPageManager;
    public ResPageManager resPageManager;
    public Image imgFader;

    /// <summary>
    /// Target anchored position for every page that opens; the zero vector puts the page at its
    /// anchor.
    /// </summary>
    Vector3 center;
    /// <summary>
    /// Off-screen resting positions captured in Start; the close methods slide each page back to
    /// these.
    /// </summary>
    Vector3 oldPosSettingPage;
    Vector3 oldPosSideBar;
    /// <summary>
    /// Side bar position when open, computed once in Start from its resting position and width.
    /// </summary>
    Vector3 newPosSideBar;
    Vector3 oldPosMapPage;
    Vector3 oldPosSearchPage;
    Vector3 oldPosProfilePage;
    Vector3 oldPosInboxPage;
    Vector3 oldPosHelpPage;
    public bool fromTutorialRest;

    /// <summary>
    /// Must run before any open or close call, because the cached positions are the tween targets
    /// for closing. A page whose reference is null keeps a zero position.
    /// </summary>
    public void Start()
    {
        center = new Vector3(0, 0, 0);
        if (null != settingPage)
        {
            oldPosSettingPage = settingPage.anchoredPosition;
        }
        if (null != sideBar)
        {
            oldPosSideBar = sideBar.anchoredPosition;
        }
        if (null != sideBar)
        {
            // Shifts the bar left by its own width. For example, a resting x of 300 and a width of
            // 300 give an open x of 0.
            newPosSideBar = oldPosSideBar - new Vector3(sideBar.sizeDelta.x, 0, 0);
        }
        if (null != mapPage)
        {
            oldPosMapPage = mapPage.anchoredPosition;
        }
        if (null != searchPage)
        {
            oldPosSearchPage = searchPage.anchoredPosition;
        }
        if (null != profilePage)
        {
            oldPosProfilePage = profilePage.anchoredPosition;
        }
        if (null != inboxPage)
        {
            oldPosInboxPage = inboxPage.anchoredPosition;
        }
        if (null != helpPage)
        {
            oldPosHelpPage = helpPage.anchoredPosition;
        }

        // The icon page (canvas 0) is treated as the starting panel.
        currentPanel = 0;
    }

    public void ActiveSideBar()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");

        // The canvas is enabled before the slide starts, so the bar is visible while it animates
        // in.
        canvases[7].SetActive(true);
        sideBar.DOAnchorPos(newPosSideBar, 0.5f);
        SetSideBarData();
        objDarken.SetActive(true);
        // Darkens the page behind the bar to 80% opacity over the same 0.5 s as the slide.
        // DeactiveSideBar fades it back to 0.
        objDarken.GetComponent<Image>().DOFade(0.8f, 0.5f);

        // Set last. Callers that open another page call DeactiveSideBar first, because that resets
        // currentPanel to 0.
        currentPanel = 7;
    }

    /// <summary>
    /// Objects are switched off only in the tween callbacks, so the bar and the darkening overlay
    /// stay visible until their 0.5 s slide and fade finish. With no sideBar assigned, nothing
    /// changes, including currentPanel.
    /// </summary>
    public void DeactiveSideBar()
    {
        if (null != sideBar)
        {
            sideBar.DOAnchorPos(oldPosSideBar, 0.5f)
                .OnComplete(() =>
                {
                    DeactiveObject(canvases[7]);
                });

            objDarken.GetComponent<Image>().DOFade(0f, 0.5f)
                .OnComplete(() =>
                {
                    DeactiveObject(objDarken);
                });

            // Runs right after the tweens start, not when they finish.
            currentPanel = 0;
        }
    }

    public void SetSideBarData()
    {
        txtProfileName.text = PersistentSingleton<GlobalManager>.Instance.Customer.FullName;
        txtProfileCredits.text = PersistentSingleton<GlobalManager>.Instance.Customer.Credits.ToString();
        
        // A null avatar leaves the sprite already on the image.
        if (PersistentSingleton<GlobalManager>.Instance.Customer.Avatar != null)
        {
            imgProfileAvatar.sprite = PersistentSingleton<GlobalManager>.Instance.Customer.Avatar;
        }
    }

    // *** SearchPage ***
    public void ActiveSearchPage()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");

        canvases[6].SetActive(true);
        // Closes the side bar first. Its currentPanel reset to 0 is overwritten by the assignment
        // at the end of this method.
        DeactiveSideBar();

        // Resets the search page's panels by passing null before it is shown.
        searchPage.GetComponent<SearchPageManager>().ShowPanel(null);

        // A zero duration snaps the page to the centre instead of sliding. The completion callback
        // still hides every other canvas.
        searchPage.DOAnchorPos(center, 0f)
            .OnComplete(() =>
            {
                DeactiveCanvas(6);
            });
        currentPanel = 6;
    }

    public void DeactiveSearchPage()
    {
        // The icon page is re-enabled underneath before the slide-out. Once it finishes,
        // DeactiveCanvas(0) hides the search canvas.
        canvases[0].SetActive(true);
        searchPage.DOAnchorPos(oldPosSearchPage, 0.5f)
           .OnComplete(() =>
           {
               DeactiveCanvas(0);
           });

        currentPanel = 0;
    }

    // *** SettingPage ***
    public void ActiveSettingPage()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");

        // The side bar is closed after the settings canvas is enabled. DeactiveCanvas(1) later
        // hides the side bar canvas along with the rest.
        canvases[1].SetActive(true);
        DeactiveSideBar();

        // Move settingPage
        settingPage.DOAnchorPos(center, 0.5f)
           .OnComplete(() =>
           {
               DeactiveCanvas(1);
           });
        // Fills in the settings fields while the page is still sliding in.
        settingPageManager.SetInfo();

        currentPanel = 1;
        // homePageManager is optional. When set, its popups are closed so none stays over the
        // settings page.
        if(null != homePageManager)
            homePageManager.DeactiveAllPopup();
    }

    public void DeactiveSettingPage()
    {
        canvases[0].SetActive(true);
        settingPage.DOAnchorPos(oldPosSettingPage, 0.5f)
           .OnComplete(() =>
           {
               DeactiveCanvas(0);
           });

        currentPanel = 0;
    }

    // *** InboxPage ***
    public void ActiveInboxPage(bool isNotification)
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");

        canvases[4].SetActive(true);
        DeactiveSideBar();

        inboxPage.DOAnchorPos(center, 0.5f)
           .OnComplete(() =>
           {
               DeactiveCanvas(4);
           });

        // The flag passes to the inbox manager to choose what the inbox shows.
        inboxPageManager.ShowNotification(isNotification);

        currentPanel = 4;
        if (null != homePageManager)
            homePageManager.DeactiveAllPopup();
    }

    /// <summary>
    /// Which canvas the inbox returns to depends on which page manager is present and active. With
    /// no nomPageManager, or an active nom page, it returns to the icon page. With an active res
    /// page, it returns to canvas 9 and currentPanel is left unchanged. If neither page object is
    /// active, the inbox stays where it is.
    /// </summary>
    public void DeactiveInboxPage()
    {
        if (nomPageManager == null)
        {
            canvases[0].SetActive(true);
            inboxPage.DOAnchorPos(oldPosInboxPage, 0.5f)
              .OnComplete(() =>
              {
                  DeactiveCanvas(0);
              });

            currentPanel = 0;
        }
        else
        {
            if (nomPageManager.gameObject.activeInHierarchy)
            {
                canvases[0].SetActive(true);
                inboxPage.DOAnchorPos(oldPosInboxPage, 0.5f)
                  .OnComplete(() =>
                  {
                      DeactiveCanvas(0);
                  });

                currentPanel = 0;
            }
            else if(resPageManager.gameObject.activeInHierarchy)
            {
                // The res canvas is enabled before the slide so it is already visible behind the
                // inbox as it moves away.
                canvases[9].SetActive(true);
                inboxPage.DOAnchorPos(oldPosInboxPage, 0.5f)
                  .OnComplete(() =>
                  {
                      DeactiveCanvas(9);
                  });
            }
        }
    }

    // *** MapPage ***
    public void ActiveMapPage()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");

        canvases[3].SetActive(true);
        DeactiveSideBar();

        mapPage.DOAnchorPos(center, 0.5f)
           .OnComplete(() =>
           {
               DeactiveCanvas(3);
           });

        currentPanel = 3;
        // Map data is loaded only after the slide ends, by the coroutine below.
        StartCoroutine(WaitMapPage());
    }

    IEnumerator WaitMapPage()
    {
        // 0.6 s is just longer than the 0.5 s slide, so SetData runs after the page has reached
        // the centre.
        yield return new WaitForSeconds(0.6f);
        mapPageManager.SetData();
    }

    public void DeactiveMapPage()
    {
        // Markers are removed before the page starts sliding out.
        mapPageManager.RemoveMarker();

        canvases[0].SetActive(true);
        mapPage.DOAnchorPos(oldPosMapPage, 0.5f)
           .OnComplete(() =>
           {
               DeactiveCanvas(0);
           });

        currentPanel = 0;
    }

    // *** ProfilePage ***
    public void ActiveProfilePage()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");

        // Unlike the other open methods, this one leaves the side bar as it is and does not touch
        // homePageManager's popups.
        canvases[2].SetActive(true);

        profilePage.DOAnchorPos(center, 0.5f)
           .OnComplete(() =>
           {
               DeactiveCanvas(2);
           });
        settingProfileManager.SetInfo();

        currentPanel = 2;
    }

    public void DeActiveProfilePage()
    {
        canvases[0].SetActive(true);
        profilePage.DOAnchorPos(oldPosProfilePage, 0.5f)
           .OnComplete(() =>
           {
               DeactiveCanvas(0);
           });

        currentPanel = 0;
    }

    // *** HelpPage ***
    public void ActiveHelpPage()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");

        DeactiveSideBar();

        canvases[8].SetActive(true);
        helpPage.DOAnchorPos(center, 0.5f)
           .OnComplete(() =>
           {
               DeactiveCanvas(8);               
           });
        currentPanel = 8;
    }

    public void DeactiveHelpPage()
    {
        canvases[0].SetActive(true);
        helpPage.DOAnchorPos(oldPosHelpPage, 0.5f)
           .OnComplete(() =>
           {
               DeactiveCanvas(0);
           });

        currentPanel = 0;
    }

    public void DeactiveObject(GameObject obj)
    {
        obj.SetActive(false);
    }

    /// <summary>
    /// Leaves only one canvas active. For example, DeactiveCanvas(4) on a ten-entry list enables
    /// index 4 and disables the other nine. The index must be within the list, and the chosen entry
    /// must not be null.
    /// </summary>
    public void DeactiveCanvas(int showingCanvasId)
    {
        // The chosen canvas is enabled first, so the screen never has all canvases off in between.
        canvases[showingCanvasId].SetActive(true);

        for (int i = 0; i < canvases.Count; i++)
        {
            // Null entries in the list are skipped, not dereferenced.
            if (i != showingCanvasId && null != canvases[i])
            {
                canvases[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Swaps the nom page object for the res page object on canvas 9, then starts the res page's
    /// connection check.
    /// </summary>
    public void SwitchToResPage()
    {
        canvases[9].SetActive(true);
        nomPageManager.gameObject.SetActive(false);
        resPageManager.gameObject.SetActive(true);
        resPageManager.CheckInternetConnection();
        // Reset each time so the res page opens in its non-expanded state.
        resPageManager.HasExpanded = false;
    }

    /// <summary>
    /// Same as SwitchToNomPage, except that the res page object is left active as well.
    /// </summary>
    public void SwitchToNomPageFromInbox()
    {
        nomPageManager.gameObject.SetActive(true);
        // The res object stays enabled here, while SwitchToNomPage disables it.
        resPageManager.gameObject.SetActive(true);
        nomPageManager.isRestaurantClicked = false;
        // Back navigation is blocked until DelayForNomPageBackBtn clears this one second later.
        nomPageManager.canBack = false;
        nomPageManager.ShowIsRedeeming();
        StartCoroutine(DelayForNomPageBackBtn());
        // "HomePage" is written into PreviousPage2 by SwitchToResPageFromInbox before it loads the
        // NomPage level. In that case the fader is shown at once and the connection check starts.
        if (PersistentSingleton<GlobalManager>.Instance.PreviousPage2.Equals("HomePage"))
        {
            FastLoadingAnimation();
            nomPageManager.CheckInternetConnection();
            // Cleared so the fast loader and connection check run once per arrival from the home
            // page.
            PersistentSingleton<GlobalManager>.Instance.PreviousPage2 = string.Empty;
        }
    }

    /// <summary>
    /// Shows the nom page on its own, hides the res page, and blocks back navigation for one
    /// second.
    /// </summary>
    public void SwitchToNomPage()
    {
        nomPageManager.gameObject.SetActive(true);
        resPageManager.gameObject.SetActive(false);
        nomPageManager.isRestaurantClicked = false;
        nomPageManager.canBack = false;
        nomPageManager.ShowIsRedeeming();
        StartCoroutine(DelayForNomPageBackBtn());
        if (PersistentSingleton<GlobalManager>.Instance.PreviousPage2.Equals("HomePage"))
        {
            FastLoadingAnimation();
            nomPageManager.CheckInternetConnection();
            PersistentSingleton<GlobalManager>.Instance.PreviousPage2 = string.Empty;
        }
    }

    /// <summary>
    /// Re-enables back navigation one second after a switch to the nom page. Until then, canBack
    /// stays false.
    /// </summary>
    IEnumerator DelayForNomPageBackBtn()
    {
        yield return new WaitForSeconds(1f);
        nomPageManager.canBack = true;
    }

    /// <summary>
    /// Moves from the inbox to the res page. With a nomPageManager in this scene, it shows the
    /// global loading animation, checks location services and passes the result to GotoResPage.
    /// Without one, it records "HomePage" as the previous page and loads the NomPage level instead.
    /// </summary>
    public void SwitchToResPageFromInbox()
    {
        if (nomPageManager != null)
        {
            PersistentSingleton<GlobalManager>.Instance.ShowLoadingAnimation();
            StartCoroutine(StartLocationService(GotoResPage));
        }
        else
        {
            PersistentSingleton<GlobalManager>.Instance.PreviousPage2 = "HomePage";
            PersistentSingleton<GlobalManager>.Instance.LoadLevel("NomPage");
        }
    }

    /// <summary>
    /// On success, swaps the nom page for the res page, enables canvas 9 and slides the inbox back.
    /// Canvas 9 is left as the only active canvas, and the res page's connection check starts.
    /// </summary>
    public void GotoResPage(bool success)
    {
        // When success is false the inbox stays in place and the overlay shown for the check is hidden.
        if(success)
        {
            nomPageManager.gameObject.SetActive(false);
            resPageManager.gameObject.SetActive(true);
            canvases[9].SetActive(true);
            inboxPage.DOAnchorPos(oldPosInboxPage, 0.5f)
              .OnComplete(() =>
              {
                  DeactiveCanvas(9);
              });
            resPageManager.CheckInternetConnection();
        }
        else
        {
            PersistentSingleton<GlobalManager>.Instance.HideLoadingAnimation();
        }
    }

    /// <summary>
    /// Shows the fader with tweens: the overlay fades to 80% over 0.5 s and the LoadingCircle child
    /// to full over 1 s. The fader must have a child named LoadingCircle with an Image.
    /// </summary>
    public void ShowLoadingAnimation()
    {
        imgFader.gameObject.SetActive(true);
        imgFader.DOFade(0.8f, 0.5f);
        imgFader.transform.FindChild("LoadingCircle").GetComponent<Image>().DOFade(1, 1);
    }

    /// <summary>
    /// Same end state as ShowLoadingAnimation, but the colours are set directly with no tween, so
    /// the overlay is opaque enough at once.
    /// </summary>
    public void FastLoadingAnimation()
    {
        imgFader.gameObject.SetActive(true);
        imgFader.color = new Color(0f, 0f, 0f, 0.8f);
        imgFader.transform.FindChild("LoadingCircle").GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
    }

    public void HideLoadingAnimation()
    {
        // The fader object is disabled only when its 1 s fade completes. The circle fades over the
        // same second.
        imgFader.DOFade(0f, 1f).OnComplete(DeactiveFader);
        imgFader.transform.FindChild("LoadingCircle").GetComponent<Image>().DOFade(0, 1);
    }

    /// <summary>
    /// Drops both alphas to 0 instantly without a tween. Unlike HideLoadingAnimation, it leaves the
    /// fader GameObject active. Nothing changes if the fader is already inactive.
    /// </summary>
    public void FastHideLoadingAnimtion()
    {
        if (imgFader.gameObject.activeInHierarchy)
        {
            imgFader.color = new Color32(0, 0, 0, 0);
            imgFader.transform.FindChild("LoadingCircle").GetComponent<Image>().color = new Color32(255, 255, 255, 0);
        }
    }

    void DeactiveFader()
    {
        imgFader.gameObject.SetActive(false);
    }

    public void ShowNoticeOffline(string username)
    {        
        PersistentSingleton<UIUtility>.Instance.PopOut(panelNoticeOffline, 0.2f);
        // Both texts insert the username through the {0} placeholder; the body uses it twice.
        txtNoticeTitle.text = string.Format("Greetings {0}!", username);
        txtNotice.text = string.Format("You are one of the first pioneers of the world we have discovered! \n\n There might be some rips in the fabric of space and time now and then. But fear not, as we politely as you to hold on to your butt - we are working around the clock to provide a refined and thrilling experience for our users! Should you encounter any glitches or bugs, do let our extermination team via Help Page! \n\nWe. Will. Squash. All. The. Bugs. With crossed fingers, a rabbit's foot and a four leafed clover, we hope you'll enjoy your time here. \n\nStay with us till we launch and we might just have something special in-game for you ;) \n\nNow go forth {0}, discover the taste of victory!", username);        
        txtTitle.text = "News Board";
    }


    /// <summary>
    /// Reuses the offline notice panel for a general message, with the same title and body fields.
    /// </summary>
    public void ShowMessage(string header, string message)
    {
        PersistentSingleton<UIUtility>.Instance.PopOut(panelNoticeOffline, 0.2f);
        txtNoticeTitle.text = header;
        txtNotice.text = message;
        txtTitle.text = "Message";
    }

    public void PanelNoticeOfflineBtnClose()
    {
        PersistentSingleton<UIUtility>.Instance.PopIn(panelNoticeOffline, 0.2f);
    }

    /// <summary>
    /// Coroutine that opens the notice panel and then loads its image from the URI. The HTTP cache
    /// is checked first, so the network is used only when no cached response exists.
    /// </summary>
    public IEnumerator GetPanelNoticeImage(Uri uri)
    {
        // The last notice's texture was destroyed on close, so its sprite is not shown again.
        panelNoticeImage.sprite = null;
        // The coroutine waits the panel's 0.2 s pop-out duration before loading the image.
        PersistentSingleton<UIUtility>.Instance.PopOut(panelNotice, 0.2f);
        yield return new WaitForSeconds(0.2f);

        Sprite sprite = null;

        var request = new HTTPRequest(uri);
        // Looks up a stored response for the same URI. A non-null result means the image can be
        // built without sending the request.
        var response = HTTPCacheService.GetFullResponse(request);
        if (response != null)
        {
            // The sprite covers the whole texture, and its pivot of (0, 0) is the bottom-left
            // corner.
            sprite = Sprite.Create(response.DataAsTexture2D, new Rect(0f, 0f, response.DataAsTexture2D.width, response.DataAsTexture2D.height), new Vector2());
            panelNoticeImage.sprite = sprite;

            response.Dispose();
            response = null;
        }
        else
        {
            request.Send();
            // BestHTTP requests can be yielded as coroutines, so execution resumes here once the
            // request has reached a final state.
            yield return StartCoroutine(request);

            // Only Finished sets an image. Error and any other final state leave the sprite null,
            // since it was cleared at the start.
            switch (request.State)
            {
                // The request finished without any problem.
                case HTTPRequestStates.Finished:                    
                    sprite = Sprite.Create(request.Response.DataAsTexture2D, new Rect(0f, 0f, request.Response.DataAsTexture2D.width, request.Response.DataAsTexture2D.height), new Vector2());
                    panelNoticeImage.sprite = sprite;
                    break;

                // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                case HTTPRequestStates.Error:                    
                    break;
            }
        }

        // The request is disposed on both the cached and the network path.
        request.Dispose();
        request = null;
    }

    /// <summary>
    /// Destroys the shown sprite's texture on close. Each open creates a new texture from the
    /// response, and GetPanelNoticeImage clears the sprite reference before reuse.
    /// </summary>
    public void PanelNoticeBtnClose()
    {        
        PersistentSingleton<UIUtility>.Instance.PopIn(panelNotice, 0.2f);
        if (panelNoticeImage.sprite != null)
        {
            Destroy(panelNoticeImage.sprite.texture);
        }
    }

   
    /// <summary>
    /// Coroutine that opens the prize panel with the transparent backdrop, then loads the prize
    /// image through the cache or network. It hands all the prize fields to
    /// ShowPanelRedeemPrizeHelper only once a sprite exists. On a failed download, the panel stays
    /// in its cleared state.
    /// </summary>
    public IEnumerator ShowPanelRedeemPrize(string title, string outletName, Uri uri, string expireTime, string description, int status, RealPrizeModel model)
    {
        // Cleared before the pop-out so the previous prize's data is not shown while the new image
        // loads.
        panelRedeemPrize.GetComponent<PanelPrizeRedeem>().ClearData();
        PersistentSingleton<UIUtility>.Instance.PopOutTranspanrent(panelRedeemPrize, 0.2f, objTransparent);
        yield return new WaitForSeconds(0.2f);

        Sprite sprite = null;
        var request = new HTTPRequest(uri);
        var response = HTTPCacheService.GetFullResponse(request);
        if (response != null)
        {
                sprite = Sprite.Create(response.DataAsTexture2D, new Rect(0f, 0f, response.DataAsTexture2D.width, response.DataAsTexture2D.height), new Vector2());
                ShowPanelRedeemPrizeHelper(title, outletName, sprite, expireTime, description, status, model);
            
            response.Dispose();
            response = null;
        }
        else
        {
            request.Send();
            yield return StartCoroutine(request);

            switch (request.State)
            {
                // The request finished without any problem.
                case HTTPRequestStates.Finished:
                    sprite = Sprite.Create(request.Response.DataAsTexture2D, new Rect(0f, 0f, request.Response.DataAsTexture2D.width, request.Response.DataAsTexture2D.height), new Vector2());
                    ShowPanelRedeemPrizeHelper(title, outletName, sprite, expireTime, description, status, model);
                    break;

                // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                case HTTPRequestStates.Error:
                    break;
            }
        }

        request.Dispose();
        request = null;
    }

    public void ShowPanelRedeemPrizeHelper(string title,string outletName,Sprite sprPrize, string expireTime, string description,int status, RealPrizeModel model)
    {
        // A null expiry, or the literal text "null", counts as no expiry. That branch passes 0
        // days and true as the final argument.
        if (expireTime != null && !expireTime.Equals("null"))
        {
            // Only the whole-day part of the remaining time is passed. For example, 2 days 20
            // hours gives 2.
            TimeSpan ts = PersistentSingleton<UIUtility>.Instance.CountingEndTime(expireTime, true);
            panelRedeemPrize.GetComponent<PanelPrizeRedeem>().SetData(title, outletName, sprPrize, ts.Days, description, status, model,false);
        }
        else
        {
            panelRedeemPrize.GetComponent<PanelPrizeRedeem>().SetData(title, outletName, sprPrize, 0, description, status, model,true);
        }
    }

    /// <summary>
    /// Variant for prizes whose sprite is already available: no download, and it pops out without
    /// the transparent backdrop.
    /// </summary>
    public IEnumerator ShowPanelRedeemPrizeHelperItem(string title, string itemName, Sprite sprPrize, string description, int status, RealPrizeModel model)
    {
        panelRedeemPrize.GetComponent<PanelPrizeRedeem>().ClearData();
        PersistentSingleton<UIUtility>.Instance.PopOut(panelRedeemPrize, 0.2f);
        yield return new WaitForSeconds(0.2f);
        // Data is set after the 0.2 s pop-out wait, mirroring the image-loading coroutines.
        panelRedeemPrize.GetComponent<PanelPrizeRedeem>().SetDataItem(title, itemName, sprPrize, description, status, model);
    }

    public void PanelPrizeRedeemClose()
    {
        // Closing the prize panel returns focus to the inbox (canvas 4).
        currentPanel = 4;
        // Pops in against the transparent backdrop when one is assigned, matching how
        // ShowPanelRedeemPrize opened it.
        if (objTransparent != null)
        {
            PersistentSingleton<UIUtility>.Instance.PopIn(panelRedeemPrize, 0.2f, objTransparent.GetComponent<RectTransform>());
        }
        else
        {
            PersistentSingleton<UIUtility>.Instance.PopIn(panelRedeemPrize, 0.2f);
        }
        // Refreshes the inbox after the prize panel closes.
        inboxPageManager.SetValue();
    }

    public void InboxSetValue()
    {
        inboxPageManager.SetValue();
    }

    /// <summary>
    /// Same cache-then-network loading as GetPanelNoticeImage, but for the prize notice panel. The
    /// old sprite is not cleared first, so the previous image remains until a new one loads. On
    /// Error, only a log line is written and the previous sprite stays.
    /// </summary>
    public IEnumerator GetPanelPrizeAdsImage(Uri uri)
    {
        PersistentSingleton<UIUtility>.Instance.PopOut(panelNoticePrize, 0.2f);
        yield return new WaitForSeconds(0.2f);



        Sprite sprite = null;
        var request = new HTTPRequest(uri);
        var response = HTTPCacheService.GetFullResponse(request);
        if (response != null)
        {
            sprite = Sprite.Create(response.DataAsTexture2D, new Rect(0f, 0f, response.DataAsTexture2D.width, response.DataAsTexture2D.height), new Vector2());
            panelNoticePrizeImage.sprite = sprite;

            response.Dispose();
            response = null;
        }
        else
        {
            request.Send();
            yield return StartCoroutine(request);

            switch (request.State)
            {
                // The request finished without any problem.
                case HTTPRequestStates.Finished:
                    sprite = Sprite.Create(request.Response.DataAsTexture2D, new Rect(0f, 0f, request.Response.DataAsTexture2D.width, request.Response.DataAsTexture2D.height), new Vector2());
                    panelNoticePrizeImage.sprite = sprite;
                    break;

                // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                case HTTPRequestStates.Error:
                    Debug.Log("ERROR");
                    break;
            }
        }

        request.Dispose();
        request = null;
    }

    public void PanelNoticePrizeClose()
    {
        PersistentSingleton<UIUtility>.Instance.PopIn(panelNoticePrize, 0.2f);
    }

    #region REAL LOCATION SERVICE

    /// <summary>
    /// Reports to the callback whether location services are usable. If the user has turned them
    /// off, it shows the settings popup and returns without calling the callback. In that case, the
    /// loading animation started by the caller is hidden by the popup's buttons instead.
    /// </summary>
    public IEnumerator StartLocationService(Action<bool> callback)
    {
        // First, check if user has location service enabled
        if (!Input.location.isEnabledByUser)
        {
            popupFeedback.gameObject.SetActive(true);
            popupFeedback.ShowPopup(PopupFeedback.POPUPTYPE.LOCATION, "Psst!", "Galnotor needs access to your location. Please turn on your location services in your device settings.", "Go to Settings", "No Thanks", GoToLocationSetting, DeactiveFeedbackPopup);
            // Leaves the coroutine without calling the callback, so the next step depends on the
            // popup choice.
            yield break;
        }

        // Start service before querying location
        Input.location.Start();

        // Wait until service initializes
        int maxWait = 30;
        // Polls once per second for up to 30 checks. For example, if the service leaves
        // Initializing after 3 waits, maxWait is 27 and the checks below continue.
        while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0)
        {
            yield return new WaitForSeconds(1);
            maxWait--;
        }

        // Service didn't initialize in 30 seconds
        if (maxWait < 1)
        {
            // Reached once all 30 waits have been used. This counts as a failure even if
            // initialization completed during the last wait.
            callback(false);
            yield break;
        }

        // Connection has failed
        if (Input.location.status == LocationServiceStatus.Failed)
        {
            callback(false);
            yield break;
        }

        // Any status other than Failed after initialization counts as success.
        callback(true);
    }

    /// <summary>
    /// Closes the popup and the global loading animation first, then opens the Android location
    /// settings screen. The location check is not restarted here.
    /// </summary>
    public void GoToLocationSetting()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        DeactiveFeedbackPopup();
        PersistentSingleton<GlobalManager>.Instance.HideLoadingAnimationImmediately();
        AndroidNative.OpenSettingsPage("android.settings.LOCATION_SOURCE_SETTINGS");
    }

    /// <summary>
    /// Used as the "No Thanks" action and by GoToLocationSetting. Both hide the global loading
    /// animation immediately, because StartLocationService never calls back in this case.
    /// </summary>
    public void DeactiveFeedbackPopup()
    {
        popupFeedback.gameObject.SetActive(false);
        PersistentSingleton<GlobalManager>.Instance.HideLoadingAnimationImmediately();
    }

    #endregion

}
