/*
 * Runs an inbox screen with three tabs: notifications, a favorites album and promo code entry. The
 * notification list is built from four lists on GlobalManager.Instance.Customer (friend requests,
 * notices, real prizes and messages), which SortNotification merges into Notifications; that count
 * sizes panelNotification. Each button handler branches on the notification model's Type and sends
 * a JsonManager request. Its callback removes the matching entry from the matching customer list
 * and rebuilds the panel. A successful promo redemption reloads all notifications from the server,
 * rebuilds the customer lists from that JSON and plays a DOTween banner sequence, which switches
 * to the notification tab once per promo-panel visit.
 */
using SimpleJSON;
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

/// <summary>
/// Most references are public fields set in the Unity inspector; only canvasManager is looked up at
/// runtime, in Start.
/// </summary>
public class InboxPageManager : MonoBehaviour
{
    /// <summary>
    /// Both list panels are refreshed the same way throughout: ClearCells, then set totalCount,
    /// then RefillCells(0) to redraw from the first cell.
    /// </summary>
    public PanelNotification panelNotification;
    public PanelAlbum panelAlbum;
    public RectTransform panelPromoCode;
    public HomePageManager homePageManager;
    /// <summary>
    /// Tab labels: the selected tab is drawn white and the others use the orange Color32(255, 168,
    /// 37, 255).
    /// </summary>
    public Text txtNotification;
    public Text txtAlbum;
    public Text txtPromoCode;
    public GameObject objNoFavorite;
    public PopupFeedback popupFeedback;

    /// <summary>
    /// The banner root is moved and shown or hidden, while its top, middle and bottom images and
    /// the tick are faded together with txtTitle.
    /// </summary>
    public RectTransform imgPromoBanner;
    public RectTransform imgPromoBannerTop;
    public RectTransform imgPromoBannerMid;
    public RectTransform imgPromoBannerBot;
    public RectTransform imgPromoTick;

    public TextMeshProUGUI txtTitle;

    /// <summary>
    /// Its text is sent unchanged to RedeemPromoCode by BtnPromoCode.
    /// </summary>
    public Text promoCode;
    int errorCode;
    JObject dataItem;
    /// <summary>
    /// The pc_items branch of GetCustomerNotificationCallBack writes its parsed data object into
    /// this field rather than a local, so the field holds the last such object.
    /// </summary>
    JObject data;
    /// <summary>
    /// Supplies the sprite for each item id when pc_items entries are parsed.
    /// </summary>
    public ItemPanelManager itemPanelManager;
    /// <summary>
    /// Shown when the banner animation starts and hidden again by ShowNotificationPanel.
    /// </summary>
    public RectTransform btnOverlay;

    #region emtpyNotification
    /// <summary>
    /// Placeholder shown, together with its text, only while Customer.Notifications is empty.
    /// </summary>
    public RectTransform emptyNotification;
    public RectTransform emptyNotificationTxt;
    #endregion
    /// <summary>
    /// Filled in Start by tag lookup, so the handlers that use it rely on Start having run first.
    /// </summary>
    CanvasManager canvasManager;
    /// <summary>
    /// Lets ShowNotificationPanel run only once after ShowPromoCodePanel clears this flag, even if
    /// several banner sequences finish.
    /// </summary>
    bool AlreadyShown;
    void Start()
    {
        // If no object carries the CanvasManager tag, FindGameObjectWithTag returns null and the
        // GetComponent call throws.
        canvasManager = GameObject.FindGameObjectWithTag("CanvasManager").GetComponent<CanvasManager>();
    }

    private void Update()
    {
        // Unity also reports the Android back key as KeyCode.Escape, so the hardware back key
        // closes the inbox too.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            BackBtnClick();
        }
    }

    /// <summary>
    /// Closes the promo, album and feedback sub-panels so the next opening starts clean, then asks
    /// the canvas manager to hide the inbox and the notice panel. The notification panel itself is
    /// left active.
    /// </summary>
    public void BackBtnClick()
    {
        panelPromoCode.gameObject.SetActive(false);
        panelAlbum.gameObject.SetActive(false);
        popupFeedback.gameObject.SetActive(false);
        canvasManager.DeactiveInboxPage();
        canvasManager.PanelNoticeBtnClose();
    }

    /// <summary>
    /// True selects the notification tab and false selects the album tab. panelPromoCode is not
    /// deactivated here; instead SetAsLastSibling puts the chosen panel last among its siblings, so
    /// Unity's UI draws it over the promo panel.
    /// </summary>
    public void ShowNotification(bool isShow)
    {
        if (isShow)
        {
            panelNotification.gameObject.SetActive(true);
            panelAlbum.gameObject.SetActive(false);

            panelNotification.transform.SetAsLastSibling();
            txtNotification.color = Color.white;
            txtAlbum.color = new Color32(255, 168, 37, 255);
            txtPromoCode.color = new Color32(255, 168, 37, 255);
        }
        else
        {
            panelAlbum.gameObject.SetActive(true);
            panelNotification.gameObject.SetActive(false);

            panelAlbum.transform.SetAsLastSibling();
            txtAlbum.color = Color.white;
            txtNotification.color = new Color32(255, 168, 37, 255);
            txtPromoCode.color = new Color32(255, 168, 37, 255);
        }
    }

    /// <summary>
    /// Refreshes both list panels and the empty-state placeholders from the current customer data.
    /// With no customer logged in it does nothing.
    /// </summary>
    public void SetValue()
    {
        if (GlobalManager.Instance.Customer == null)
        {
            return;
        }
        // The notification panel is rebuilt only when at least one of the four source lists has
        // entries. If all four are empty, the panel keeps whatever cells it already had.
        if (GlobalManager.Instance.Customer.ListFriendRequest.Count > 0 || GlobalManager.Instance.Customer.ListNotice.Count > 0 || GlobalManager.Instance.Customer.ListRealPrize.Count > 0 || GlobalManager.Instance.Customer.ListMessage.Count > 0)
        {
            // The sort runs before Notifications.Count is read, so the count that sizes the panel
            // comes from the freshly merged data.
            GlobalManager.Instance.Customer.SortNotification();
            panelNotification.ClearCells();
            panelNotification.totalCount = GlobalManager.Instance.Customer.Notifications.Count;
            panelNotification.RefillCells(0);
        }
        // The empty placeholder is decided from Notifications even when the rebuild above was
        // skipped.
        if (GlobalManager.Instance.Customer.Notifications.Count == 0)
        {
            emptyNotification.gameObject.SetActive(true);
            emptyNotificationTxt.gameObject.SetActive(true);
        }
        else
        {
            emptyNotification.gameObject.SetActive(false);
            emptyNotificationTxt.gameObject.SetActive(false);
        }
        // For each friend request whose Status is 0, a RequestFriend call is sent with action
        // value 5 (Btn1Click uses 2 and Btn2Click uses 4). Its callback ignores the reply, so the
        // UI does not wait on these.
        if (GlobalManager.Instance.Customer.ListFriendRequest.Count > 0)
        {
            for (int i = 0; i < GlobalManager.Instance.Customer.ListFriendRequest.Count; i++)
            {
                if (GlobalManager.Instance.Customer.ListFriendRequest[i].Status == 0)
                    JsonManager.Instance.RequestFriend(ViewFriendRequestCallback,
                    GlobalManager.Instance.Customer.Id,
                    GlobalManager.Instance.Customer.ListFriendRequest[i].FriendId,
                    5);
            }
        }

        // The album panel is rebuilt only when there are albums. Otherwise its cells are left
        // alone and only the objNoFavorite placeholder is shown.
        if (GlobalManager.Instance.Customer.Albums.Count > 0)
        {
            objNoFavorite.SetActive(false);
            panelAlbum.ClearCells();
            panelAlbum.totalCount = GlobalManager.Instance.Customer.Albums.Count;
            panelAlbum.RefillCells(0);
        }
        else
        {
            objNoFavorite.SetActive(true);
        }
    }

    /// <summary>
    /// Receives the replies to the status-0 friend request calls sent from SetValue. It
    /// intentionally does nothing with them.
    /// </summary>
    public void ViewFriendRequestCallback(bool success, JObject json)
    {

    }

    /// <summary>
    /// Same placeholder toggle as in SetValue. The removal callbacks call it after shrinking a list
    /// so the empty state follows the new count.
    /// </summary>
    public void EmptyNotificationShow()
    {
        if (GlobalManager.Instance.Customer.Notifications.Count == 0)
        {
            emptyNotification.gameObject.SetActive(true);
            emptyNotificationTxt.gameObject.SetActive(true);
        }
        else
        {
            emptyNotification.gameObject.SetActive(false);
            emptyNotificationTxt.gameObject.SetActive(false);
        }
    }

    #region Btn Notification

    /// <summary>
    /// Primary action for a notification row, branching on NotiModel.Type. Each case casts
    /// NotiModel to the model class that type is built with, and a mismatched class would throw
    /// InvalidCastException. Types outside 0 to 6 do nothing. Every case except 3 reports the view
    /// to the server and marks the row read, both through readNotification and setRead.
    /// </summary>
    public void Btn1Click(NotificationObj notiObj)
    {
        switch (notiObj.NotiModel.Type)
        {
            case 0:
                NoticeModel noticeModel = (NoticeModel)notiObj.NotiModel;
                // A notice whose Id is 2 opens the same offline notice that type 3 uses. Any other
                // notice loads its image only when ImgUrl parses as an absolute URI, so an empty
                // or relative URL opens no image panel.
                if (noticeModel.Id == 2)
                {
                    canvasManager.ShowNoticeOffline(GlobalManager.Instance.Customer.NickName);
                }
                else
                {
                    Uri uri = null;
                    if (Uri.TryCreate(noticeModel.ImgUrl, UriKind.Absolute, out uri) && null != uri)
                        StartCoroutine(canvasManager.GetPanelNoticeImage(uri));
                }

                // The reply to this view report is ignored, because
                // ViewPromoCodeNotificationCallback is empty.
                JsonManager.Instance.ViewPromoCodeNotification(ViewPromoCodeNotificationCallback, GlobalManager.Instance.Customer.Id, noticeModel.Id);
                notiObj.readNotification();
                notiObj.setRead = 1;
                break;

            case 1:
                MessageModel messageModel = (MessageModel)notiObj.NotiModel;
                canvasManager.ShowMessage(messageModel.Header, messageModel.Message);
                JsonManager.Instance.ViewPromoCodeNotification(ViewPromoCodeNotificationCallback, GlobalManager.Instance.Customer.Id, messageModel.Id);
                notiObj.readNotification();
                notiObj.setRead = 1;
                break;

            case 2:
                // The loading animation shown here is hidden only inside the matching branch of
                // AcceptFriendRequestCallback.
                FriendRequestModel friendRequestModel = (FriendRequestModel)notiObj.NotiModel;
                GlobalManager.Instance.ShowLoadingAnimation();
                JsonManager.Instance.RequestFriend(AcceptFriendRequestCallback, GlobalManager.Instance.Customer.Id, friendRequestModel.FriendId, 2);
                JsonManager.Instance.ViewPromoCodeNotification(ViewPromoCodeNotificationCallback, GlobalManager.Instance.Customer.Id, friendRequestModel.Id);
                notiObj.readNotification();
                notiObj.setRead = 1;
                break;
            // Type 3 only shows the offline notice: it sends no view report and does not mark the
            // row read.
            case 3:
                canvasManager.ShowNoticeOffline(GlobalManager.Instance.Customer.NickName);
                break;
            case 4:
                RealPrizeModel realPrizeModel = (RealPrizeModel)notiObj.NotiModel;
                Uri uriRP = null;
                // The redeem panel opens only for a valid absolute image URI, but the view report
                // and read marking below still happen either way.
                if (Uri.TryCreate(realPrizeModel.ImgUrl, UriKind.Absolute, out uriRP) && null != uriRP)
                {
                    StartCoroutine(canvasManager.ShowPanelRedeemPrize(realPrizeModel.Title, realPrizeModel.OutletName, uriRP, realPrizeModel.ExpireTime, realPrizeModel.Description, realPrizeModel.Status, realPrizeModel));
                }
                JsonManager.Instance.ViewPromoCodeNotification(ViewPromoCodeNotificationCallback, GlobalManager.Instance.Customer.Id, realPrizeModel.Id);
                notiObj.readNotification();
                notiObj.setRead = 1;
                break;
            // Types 5 and 6 are handled identically. They use the ItemImage sprite built from
            // pc_items data instead of downloading an image by URL.
            case 5:
                RealPrizeModel itemPrizeModel = (RealPrizeModel)notiObj.NotiModel;
                StartCoroutine(canvasManager.ShowPanelRedeemPrizeHelperItem(itemPrizeModel.Title, itemPrizeModel.OutletName, itemPrizeModel.ItemImage, itemPrizeModel.Description, itemPrizeModel.Status, itemPrizeModel));
                    JsonManager.Instance.ViewPromoCodeNotification(ViewPromoCodeNotificationCallback, GlobalManager.Instance.Customer.Id, itemPrizeModel.Id);
                notiObj.readNotification();
                notiObj.setRead = 1;
                break;

            case 6:
                RealPrizeModel rp = (RealPrizeModel)notiObj.NotiModel;
                StartCoroutine(canvasManager.ShowPanelRedeemPrizeHelperItem(rp.Title, rp.OutletName, rp.ItemImage, rp.Description, rp.Status, rp));
                    JsonManager.Instance.ViewPromoCodeNotification(ViewPromoCodeNotificationCallback, GlobalManager.Instance.Customer.Id, rp.Id);
                notiObj.readNotification();
                notiObj.setRead = 1;
                break;
        }
    }

    /// <summary>
    /// Secondary (removal) action for a notification row. Each case shows the loading animation and
    /// sends a request whose callback finds the entry by id in the matching customer list, removes
    /// it, hides the loading animation and rebuilds the panel. Only setRead is set here;
    /// readNotification is not called.
    /// </summary>
    public void Btn2Click(NotificationObj notiObj)
    {
        switch (notiObj.NotiModel.Type)
        {
            case 0:
                NoticeModel noticeModel = (NoticeModel)notiObj.NotiModel;
                GlobalManager.Instance.ShowLoadingAnimation();
                // Action value 2 on HandleNotice. HandleNoticeCallback matches the top-level
                // notice_id field of the reply against ListNotice.
                JsonManager.Instance.HandleNotice(HandleNoticeCallback, GlobalManager.Instance.Customer.Id, noticeModel.Id, 2);
                notiObj.setRead = 1;
                break;

            case 1:
                MessageModel messageModel = (MessageModel)notiObj.NotiModel;
                GlobalManager.Instance.ShowLoadingAnimation();
                // Messages stand in ListMessage, so their callback searches that list.
                JsonManager.Instance.DeletePromoCodeNotification(HandleDeletedMessageCallback, GlobalManager.Instance.Customer.Id, messageModel.Id);
                notiObj.setRead = 1;
                break;

            case 2:
                FriendRequestModel friendRequestModel = (FriendRequestModel)notiObj.NotiModel;
                GlobalManager.Instance.ShowLoadingAnimation();
                // This sends the request's own Id rather than its FriendId.
                // DeleteFriendRequestCallback matches the echoed data.friend_id against
                // ListFriendRequest[i].Id, so the two must stay paired.
                JsonManager.Instance.RequestFriend(DeleteFriendRequestCallback, GlobalManager.Instance.Customer.Id, friendRequestModel.Id, 4);
                notiObj.setRead = 1;
                break;
            case 3:
                NoticeModel promoNoticeModel = (NoticeModel)notiObj.NotiModel;
                GlobalManager.Instance.ShowLoadingAnimation();
                // Type 3 notices are stored in ListNotice, so this uses the callback that searches
                // ListNotice by the reply's cn_id.
                JsonManager.Instance.DeletePromoCodeNotification(HandleDeletedPCNotificationCallback, GlobalManager.Instance.Customer.Id, promoNoticeModel.Id);
                notiObj.setRead = 1;
                break;
            case 4:
                RealPrizeModel realPrizeModel = (RealPrizeModel)notiObj.NotiModel;
                GlobalManager.Instance.ShowLoadingAnimation();
                // Types 4, 5 and 6 are all stored in ListRealPrize, so all three share the
                // real-prize delete callback.
                JsonManager.Instance.DeletePromoCodeNotification(HandleDeletedPCRealPrizeNotificationCallback, GlobalManager.Instance.Customer.Id, realPrizeModel.Id);
                notiObj.setRead = 1;
                break;
            case 5:
                RealPrizeModel itemPrizeModel = (RealPrizeModel)notiObj.NotiModel;
                GlobalManager.Instance.ShowLoadingAnimation();
                JsonManager.Instance.DeletePromoCodeNotification(HandleDeletedPCRealPrizeNotificationCallback, GlobalManager.Instance.Customer.Id, itemPrizeModel.Id);
                notiObj.setRead = 1;
                break;

            case 6:
                RealPrizeModel rp = (RealPrizeModel)notiObj.NotiModel;
                GlobalManager.Instance.ShowLoadingAnimation();
                JsonManager.Instance.DeletePromoCodeNotification(HandleDeletedPCRealPrizeNotificationCallback, GlobalManager.Instance.Customer.Id, rp.Id);
                notiObj.setRead = 1;
                break;
        }
    }

    /// <summary>
    /// View reports need no client-side change, so their replies are dropped.
    /// </summary>
    public void ViewPromoCodeNotificationCallback(bool success, JObject json)
    {
    }

    /// <summary>
    /// Matches the reply's data.friend_id against each request's FriendId and removes only the
    /// first match before returning. The success flag is not checked. Example: FriendIds [7, 9] and
    /// a reply friend_id of 9 remove index 1, leaving [7], and the panel is rebuilt with the new
    /// Notifications count. Unlike the delete callbacks, it does not refresh the empty placeholder.
    /// </summary>
    public void AcceptFriendRequestCallback(bool success, JObject json)
    {
        for (int i = 0; i < GlobalManager.Instance.Customer.ListFriendRequest.Count; i++)
        {
            if (json["data"]["friend_id"].AsInt == GlobalManager.Instance.Customer.ListFriendRequest[i].FriendId)
            {
                GlobalManager.Instance.Customer.ListFriendRequest.RemoveAt(i);
                GlobalManager.Instance.Customer.SortNotification();
                GlobalManager.Instance.HideLoadingAnimation();
                panelNotification.ClearCells();
                panelNotification.totalCount = GlobalManager.Instance.Customer.Notifications.Count;
                panelNotification.RefillCells(0);
                return;
            }
        }
    }

    /// <summary>
    /// Looks up the request by its Id, pairing with the Id that Btn2Click sends. It removes the
    /// first match and then refreshes both the panel and the empty placeholder.
    /// </summary>
    public void DeleteFriendRequestCallback(bool success, JObject json)
    {
        for (int i = 0; i < GlobalManager.Instance.Customer.ListFriendRequest.Count; i++)
        {
            if (json["data"]["friend_id"].AsInt == GlobalManager.Instance.Customer.ListFriendRequest[i].Id)
            {
                GlobalManager.Instance.Customer.ListFriendRequest.RemoveAt(i);
                GlobalManager.Instance.Customer.SortNotification();
                GlobalManager.Instance.HideLoadingAnimation();
                panelNotification.ClearCells();
                panelNotification.totalCount = GlobalManager.Instance.Customer.Notifications.Count;
                panelNotification.RefillCells(0);
                EmptyNotificationShow();
                return;
            }
        }
    }

    /// <summary>
    /// Matches on the top-level notice_id of the reply. If no notice matches, nothing changes and
    /// the loading animation stays visible.
    /// </summary>
    public void HandleNoticeCallback(bool success, JObject json)
    {
        for (int i = 0; i < GlobalManager.Instance.Customer.ListNotice.Count; i++)
        {
            if (json["notice_id"].AsInt == GlobalManager.Instance.Customer.ListNotice[i].Id)
            {
                GlobalManager.Instance.Customer.ListNotice.RemoveAt(i);
                GlobalManager.Instance.Customer.SortNotification();
                GlobalManager.Instance.HideLoadingAnimation();
                panelNotification.ClearCells();
                panelNotification.totalCount = GlobalManager.Instance.Customer.Notifications.Count;
                panelNotification.RefillCells(0);
                EmptyNotificationShow();
                return;
            }
        }
    }

    /// <summary>
    /// Matches the top-level cn_id against ListNotice. Both claim callbacks also route their
    /// notification deletes through here.
    /// </summary>
    public void HandleDeletedPCNotificationCallback(bool success, JObject json)
    {
        for (int i = 0; i < GlobalManager.Instance.Customer.ListNotice.Count; i++)
        {
            if (json["cn_id"].AsInt == GlobalManager.Instance.Customer.ListNotice[i].Id)
            {
                GlobalManager.Instance.Customer.ListNotice.RemoveAt(i);
                GlobalManager.Instance.Customer.SortNotification();
                GlobalManager.Instance.HideLoadingAnimation();
                panelNotification.ClearCells();
                panelNotification.totalCount = GlobalManager.Instance.Customer.Notifications.Count;
                panelNotification.RefillCells(0);
                EmptyNotificationShow();
                return;
            }
        }
    }

    /// <summary>
    /// Same flow as the other removal callbacks, applied to ListMessage.
    /// </summary>
    public void HandleDeletedMessageCallback(bool success, JObject json)
    {
        for (int i = 0; i < GlobalManager.Instance.Customer.ListMessage.Count; i++)
        {
            if (json["cn_id"].AsInt == GlobalManager.Instance.Customer.ListMessage[i].Id)
            {
                GlobalManager.Instance.Customer.ListMessage.RemoveAt(i);
                GlobalManager.Instance.Customer.SortNotification();
                GlobalManager.Instance.HideLoadingAnimation();
                panelNotification.ClearCells();
                panelNotification.totalCount = GlobalManager.Instance.Customer.Notifications.Count;
                panelNotification.RefillCells(0);
                EmptyNotificationShow();
                return;
            }
        }
    }

    /// <summary>
    /// Matches cn_id against ListRealPrize and removes only the first hit. pc_items entries all
    /// share one cn_id, so one reply removes one of them.
    /// </summary>
    public void HandleDeletedPCRealPrizeNotificationCallback(bool success, JObject json)
    {
        for (int i = 0; i < GlobalManager.Instance.Customer.ListRealPrize.Count; i++)
        {
            if (json["cn_id"].AsInt == GlobalManager.Instance.Customer.ListRealPrize[i].Id)
            {
                GlobalManager.Instance.Customer.ListRealPrize.RemoveAt(i);
                GlobalManager.Instance.Customer.SortNotification();
                GlobalManager.Instance.HideLoadingAnimation();
                panelNotification.ClearCells();
                panelNotification.totalCount = GlobalManager.Instance.Customer.Notifications.Count;
                panelNotification.RefillCells(0);
                EmptyNotificationShow();
                return;
            }
        }
    }

    /// <summary>
    /// Matches pc_id against ListNotice. Unlike the delete callbacks, it does not refresh the empty
    /// placeholder.
    /// </summary>
    public void HandlePromoNoticeCallback(bool success, JObject json)
    {
        for (int i = 0; i < GlobalManager.Instance.Customer.ListNotice.Count; i++)
        {
            if (json["pc_id"].AsInt == GlobalManager.Instance.Customer.ListNotice[i].Id)
            {
                GlobalManager.Instance.Customer.ListNotice.RemoveAt(i);
                GlobalManager.Instance.Customer.SortNotification();
                GlobalManager.Instance.HideLoadingAnimation();
                panelNotification.ClearCells();
                panelNotification.totalCount = GlobalManager.Instance.Customer.Notifications.Count;
                panelNotification.RefillCells(0);
                return;
            }
        }
    }

    /// <summary>
    /// Matches the reply's crp_id against ListRealPrize ids.
    /// </summary>
    public void HandelRealPrizeCallback(bool success, JObject json)
    {
        for (int i = 0; i < GlobalManager.Instance.Customer.ListRealPrize.Count; i++)
        {
            if (json["crp_id"].AsInt == GlobalManager.Instance.Customer.ListRealPrize[i].Id)
            {
                GlobalManager.Instance.Customer.ListRealPrize.RemoveAt(i);
                GlobalManager.Instance.Customer.SortNotification();
                GlobalManager.Instance.HideLoadingAnimation();
                panelNotification.ClearCells();
                panelNotification.totalCount = GlobalManager.Instance.Customer.Notifications.Count;
                panelNotification.RefillCells(0);
                EmptyNotificationShow();
                return;
            }
        }
    }

    #endregion

    #region Promo Code
    /// <summary>
    /// Plays the redemption banner without any server call. The fades are 0.1 s and run in
    /// parallel, then a 0.5 s pause follows, so AnimateBeginHelper runs at about 0.6 s with every
    /// banner part transparent.
    /// </summary>
    public void btnTestPromoCode()
    {
        Sequence s = DOTween.Sequence();
        s.Append(imgPromoBannerTop.GetComponent<Image>().DOFade(0, 0.1f));
        s.Join(imgPromoBannerMid.GetComponent<Image>().DOFade(0, 0.1f));
        s.Join(imgPromoBannerBot.GetComponent<Image>().DOFade(0, 0.1f));
        s.Join(imgPromoBannerBot.GetComponent<Image>().DOFade(0, 0.1f));
        s.Join(imgPromoTick.GetComponent<Image>().DOFade(0, 0.1f));
        s.Join(txtTitle.DOFade(0, 0.1f));
        s.AppendInterval(0.5f).OnComplete(AnimateBeginHelper);
    }

    /// <summary>
    /// Sends the device's unique identifier, the customer id and the typed code. PromoCodeCallBack
    /// handles both outcomes.
    /// </summary>
    public void BtnPromoCode()
    {
        string deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
        JsonManager.Instance.RedeemPromoCode(PromoCodeCallBack, deviceUniqueIdentifier, GlobalManager.Instance.Customer.Id, promoCode.text);
    }

    /// <summary>
    /// On success it requests the full notification list again and plays the banner. On failure it
    /// maps the server's error_code to a feedback popup.
    /// </summary>
    public void PromoCodeCallBack(bool success, JObject json)
    {
        if (success)
        {
            string deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
            JsonManager.Instance.GetCustomerNotifications(GetCustomerNotificationCallBack, GlobalManager.Instance.Customer.Id);
            // The loading animation shown here is hidden in AnimateBeginHelper, about 0.4 s later
            // (0.1 s fade plus 0.3 s pause). That can happen before
            // GetCustomerNotificationCallBack has returned.
            GlobalManager.Instance.ShowLoadingAnimation();

            // Append starts the sequence and each Join runs alongside it, so all parts reach alpha
            // 0 together. AnimateBanner's fade-ins to 1 then start from transparent.
            Sequence s = DOTween.Sequence();
            s.Append(imgPromoBannerTop.GetComponent<Image>().DOFade(0, 0.1f));
            s.Join(imgPromoBannerMid.GetComponent<Image>().DOFade(0, 0.1f));
            s.Join(imgPromoBannerBot.GetComponent<Image>().DOFade(0, 0.1f));
            s.Join(imgPromoBannerBot.GetComponent<Image>().DOFade(0, 0.1f));
            s.Join(imgPromoTick.GetComponent<Image>().DOFade(0, 0.1f));
            s.Join(txtTitle.DOFade(0, 0.1f));
            s.AppendInterval(0.3f).OnComplete(AnimateBeginHelper);
        }
        else
        {
            // Each known error_code opens the same bold-title popup with its own message and an OK
            // button that hides the popup. A code not listed here gets no popup at all.
            if (json["error_code"].AsInt == 1)
            {
                popupFeedback.gameObject.SetActive(true);
                popupFeedback.ShowPopup(PopupFeedback.PopupTypeEnum.BoldedTitle, "Uh oh...", "Please enter a promo code!", "OK", DeactiveFeedbackPopup);
            }
            else if (json["error_code"].AsInt == 2)
            {
                popupFeedback.gameObject.SetActive(true);
                popupFeedback.ShowPopup(PopupFeedback.PopupTypeEnum.BoldedTitle, "Uh oh...", "Customer does not exist", "OK", DeactiveFeedbackPopup);
            }
            else if (json["error_code"].AsInt == 22)
            {
                popupFeedback.gameObject.SetActive(true);
                popupFeedback.ShowPopup(PopupFeedback.PopupTypeEnum.BoldedTitle, "Uh oh...", "Complete your profile now to enjoy food deals and discounts!", "OK", DeactiveFeedbackPopup);
            }
            else if (json["error_code"].AsInt == 31)
            {
                popupFeedback.gameObject.SetActive(true);
                popupFeedback.ShowPopup(PopupFeedback.PopupTypeEnum.BoldedTitle, "Uh oh...", "Please enter a valid promo code!", "OK", DeactiveFeedbackPopup);
            }
            else if (json["error_code"].AsInt == 32)
            {
                popupFeedback.gameObject.SetActive(true);
                popupFeedback.ShowPopup(PopupFeedback.PopupTypeEnum.BoldedTitle, "Uh oh...", "Promo code has expired", "OK", DeactiveFeedbackPopup);
            }
            else if (json["error_code"].AsInt == 33)
            {
                popupFeedback.gameObject.SetActive(true);
                popupFeedback.ShowPopup(PopupFeedback.PopupTypeEnum.BoldedTitle, "Uh oh...", "Sorry, this promo is unavailable. Please try again later.", "OK", DeactiveFeedbackPopup);
            }
            else if (json["error_code"].AsInt == 4)
            {
                popupFeedback.gameObject.SetActive(true);
                popupFeedback.ShowPopup(PopupFeedback.PopupTypeEnum.BoldedTitle, "Uh oh...", "You can only redeem a promo code once", "OK", DeactiveFeedbackPopup);
            }
            else if (json["error_code"].AsInt == 42)
            {
                popupFeedback.gameObject.SetActive(true);
                popupFeedback.ShowPopup(PopupFeedback.PopupTypeEnum.BoldedTitle, "Uh oh...", "Sorry! The current promocode is not available for your account.", "OK", DeactiveFeedbackPopup);
            }
            else if (json["error_code"].AsInt == 6)
            {
                popupFeedback.gameObject.SetActive(true);
                popupFeedback.ShowPopup(PopupFeedback.PopupTypeEnum.BoldedTitle, "Uh oh...", "Sorry, the maximum availability of this promo has been reached", "OK", DeactiveFeedbackPopup);
            }
        }
    }

    /// <summary>
    /// Rebuilds the customer's notice, real-prize and message lists from the server's notification
    /// array, then calls SetValue to redraw. ListFriendRequest is not cleared, so friend requests
    /// survive this reload.
    /// </summary>
    public void GetCustomerNotificationCallBack(bool success, JObject json)
    {
        #region getCustomer Notifications from Database -> GlobalManager
        if (success)
        {
            GlobalManager.Instance.Customer.ListMessage.Clear();
            GlobalManager.Instance.Customer.ListNotice.Clear();
            GlobalManager.Instance.Customer.ListMessage.Clear();
            GlobalManager.Instance.Customer.ListRealPrize.Clear();

            // The reply's root node is read as the array of notification records.
            JArray notificationsArray = json.AsArray;
            // The "A" seed is replaced by the first record's created_at at i == 0. Promo-type
            // records are kept only if their created_at string equals that first value exactly;
            // message records skip this check. Example: created_at values [t1, t1, t2] keep the
            // first two records and drop the third.
            string dateTime = "A";
            for (int i = 0; i < notificationsArray.Count; i++)
            {
                #region Datetime SO results will be same
                if (i == 0)
                {
                    dateTime = notificationsArray[i]["created_at"].Value;
                }
                #endregion

                // Records whose type matches none of the branches below are skipped.
                string type = (string)notificationsArray[i]["type"];

                // A credits promo becomes a type 3 NoticeModel. It needs content_exist true,
                // delete 0, the first record's timestamp and a credits value other than the
                // literal text "null".
                if (type.Equals("pc_credits"))
                {
                    JObject data = notificationsArray[i]["data"];
                    bool data_exist = data["content_exist"].AsBool;
                    if (data_exist)
                    {
                        int credit = data["credits"].AsInt;
                        if (notificationsArray[i]["delete"].AsInt == 0 && dateTime.Equals(notificationsArray[i]["created_at"].Value) && !data["credits"].Value.Equals("null"))
                        {
                            NoticeModel notice = new NoticeModel();
                            // The cn_id becomes the model Id that the delete callbacks match on,
                            // content fills both text slots and pc_id goes last. DateTime.Parse
                            // throws on a created_at string it cannot parse.
                            notice.SetData(
                                     notificationsArray[i]["cn_id"].AsInt,
                                     3,
                                     (string)notificationsArray[i]["content"],
                                     (string)notificationsArray[i]["content"],
                                     DateTime.Parse(notificationsArray[i]["created_at"].Value),
                                     notificationsArray[i]["view"].AsInt,
                                     data["pc_id"].AsInt
                                    );
                            GlobalManager.Instance.Customer.ListNotice.Add(notice);
                        }
                    }
                }
                else if (type.Equals("pc_jellies"))
                {
                    JObject data = notificationsArray[i]["data"];
                    bool data_exist = data["content_exist"].AsBool;
                    if (data_exist)
                    {
                        int jellies = data["jellies"].AsInt;
                        if (notificationsArray[i]["delete"].AsInt == 0 && dateTime.Equals(notificationsArray[i]["created_at"].Value) && !data["jellies"].Value.Equals("null"))
                        {
                            NoticeModel notice = new NoticeModel();
                            notice.SetData(
                                     notificationsArray[i]["cn_id"].AsInt,
                                     3,
                                     (string)notificationsArray[i]["content"],
                                     (string)notificationsArray[i]["content"],
                                     DateTime.Parse(notificationsArray[i]["created_at"].Value),
                                     notificationsArray[i]["view"].AsInt,
                                     data["pc_id"].AsInt
                                    );
                            GlobalManager.Instance.Customer.ListNotice.Add(notice);
                        }
                    }
                }
                else if (type.Equals("pc_discount"))
                {
                    JObject data = notificationsArray[i]["data"];
                    bool data_exist = data["content_exist"].AsBool;
                    if (data_exist && notificationsArray[i]["delete"].AsInt == 0 && dateTime.Equals(notificationsArray[i]["created_at"].Value) && !data["expired_date"].Value.Equals("null"))
                    {
                        RealPrizeModel realPrizeModel = new RealPrizeModel();
                        realPrizeModel.SetDataDiscount(
                            notificationsArray[i]["cn_id"].AsInt,
                            4,
                            data["pc_id"].AsInt,
                            (string)data["title"],
                            (string)notificationsArray[i]["content"],
                            (string)data["description"],
                            (string)data["image"],
                            (string)data["merchant_name"],
                            notificationsArray[i]["claim"].AsInt,
                            data["expired_date"],
                            data["merchant_id"].AsInt,
                            DateTime.Parse(notificationsArray[i]["created_at"].Value),
                            notificationsArray[i]["view"].AsInt,
                            data["cp_id"].AsInt
                        );

                        GlobalManager.Instance.Customer.ListRealPrize.Add(realPrizeModel);
                    }
                }
                else if (type.Equals("pc_items"))
                {
                    // Each entry in data.items becomes its own type 5 RealPrizeModel. All of them
                    // share the record's cn_id, pc_id, content, claim, date and view values.
                    data = notificationsArray[i]["data"];
                    bool data_exist = data["content_exist"].AsBool;
                    if (data_exist && notificationsArray[i]["delete"].AsInt == 0 && dateTime.Equals(notificationsArray[i]["created_at"].Value))
                    {
                        JArray items = data["items"].AsArray;
                        for (int j = 0; j < items.Count; j++)
                        {
                            RealPrizeModel realPrizeModel = new RealPrizeModel();
                            realPrizeModel.SetDataItem(
                                                        notificationsArray[i]["cn_id"].AsInt,
                                                        5,
                                                        notificationsArray[i]["data"]["pc_id"].AsInt,
                                                        (string)notificationsArray[i]["content"],
                                            (string)items[j]["item_des"],
                                            itemPanelManager.GetSpriteItem(items[j]["item_id"].AsInt),
                                            (string)items[j]["item_name"],
                                            notificationsArray[i]["claim"].AsInt,
                                            DateTime.Parse(notificationsArray[i]["created_at"].Value),
                                            notificationsArray[i]["view"].AsInt,
                                            items[j]["category"].AsInt,
                                            items[j]["rarity"].AsInt,
                                            items[j]["item_id"].AsInt,
                                            items[j]["item_type"].AsInt,
                                            (string)items[j]["merchant_name"]
                                );
                            GlobalManager.Instance.Customer.ListRealPrize.Add(realPrizeModel);
                        }
                    }
                }
                else if (type.Equals("message"))
                {
                    JObject data = notificationsArray[i]["data"];
                    bool data_exist = data["content_exist"].AsBool;
                    if (data_exist)
                    {
                        int credit = data["credits"].AsInt;
                        MessageModel messageModel = new MessageModel();
                        messageModel.SetData(
                                notificationsArray[i]["cn_id"].AsInt,
                                1,
                                (string)notificationsArray[i]["content"],
                                (string)data["header"],
                                (string)data["message"],
                                DateTime.Parse(notificationsArray[i]["created_at"].Value),
                                notificationsArray[i]["view"].AsInt,
                                data["cm_id"].AsInt
                                );
                        GlobalManager.Instance.Customer.ListMessage.Add(messageModel);
                    }
                }
            }
        }
        // This runs even when the request failed, so the panels are redrawn from whatever the
        // lists already held.
        SetValue();
        #endregion
    }

    /// <summary>
    /// Claims whatever the reply's status fields leave open: both 0 claims items and discount, only
    /// istatus 0 claims items, and only dstatus 0 claims the discount. Any other pair claims
    /// nothing, but on success the banner still plays.
    /// </summary>
    public void GetCustomerPromoStatusCallBack(bool success, JObject json)
    {
        if (success)
        {
            int istatus = json["istatus"].AsInt;
            int dstatus = json["dstatus"].AsInt;
            if (istatus == 0 && dstatus == 0)
            {
                JsonManager.Instance.claimPCItems(ClaimPCItemsCallBack, GlobalManager.Instance.Customer.Id, json["pc_id"].AsInt);
                JsonManager.Instance.claimPCDiscount(ClaimPCDiscountCallBack, GlobalManager.Instance.Customer.Id, json["pc_id"].AsInt);
            }
            else if (istatus == 0)
            {
                JsonManager.Instance.claimPCItems(ClaimPCItemsCallBack, GlobalManager.Instance.Customer.Id, json["pc_id"].AsInt);
            }
            else if (dstatus == 0)
            {
                JsonManager.Instance.claimPCDiscount(ClaimPCDiscountCallBack, GlobalManager.Instance.Customer.Id, json["pc_id"].AsInt);
            }



            // Same 0.1 s fade-out and 0.5 s pause as btnTestPromoCode before the banner slides in.
            Sequence s = DOTween.Sequence();
            s.Append(imgPromoBannerTop.GetComponent<Image>().DOFade(0, 0.1f));
            s.Join(imgPromoBannerMid.GetComponent<Image>().DOFade(0, 0.1f));
            s.Join(imgPromoBannerBot.GetComponent<Image>().DOFade(0, 0.1f));
            s.Join(imgPromoBannerBot.GetComponent<Image>().DOFade(0, 0.1f));
            s.Join(imgPromoTick.GetComponent<Image>().DOFade(0, 0.1f));
            s.Join(txtTitle.DOFade(0, 0.1f));
            s.AppendInterval(0.5f).OnComplete(AnimateBeginHelper);
        }
        else
        {
        }
    }

    /// <summary>
    /// On success it deletes the notification named by the reply's cn_id and reloads the customer
    /// through the home page callback. The two requests are independent, so their replies may
    /// arrive in either order.
    /// </summary>
    public void ClaimPCItemsCallBack(bool success, JObject json)
    {
        if (success)
        {
            JsonManager.Instance.DeletePromoCodeNotification(HandleDeletedPCNotificationCallback, GlobalManager.Instance.Customer.Id, json["cn_id"].AsInt);
            JsonManager.Instance.GetCustomer(homePageManager.GetCustomerDataCallback, GlobalManager.Instance.Customer.Id);
        }
        else
        {
        }
    }

    /// <summary>
    /// Mirrors ClaimPCItemsCallBack for the discount claim.
    /// </summary>
    public void ClaimPCDiscountCallBack(bool success, JObject json)
    {
        if (success)
        {
            JsonManager.Instance.DeletePromoCodeNotification(HandleDeletedPCNotificationCallback, GlobalManager.Instance.Customer.Id, json["cn_id"].AsInt);
            JsonManager.Instance.GetCustomer(homePageManager.GetCustomerDataCallback, GlobalManager.Instance.Customer.Id);
        }
        else
        {
        }
    }

    /// <summary>
    /// oldY must be read before the banner is moved, because it is the rest position the slide
    /// returns to. Example: a banner resting at y = -200 with height 600 is placed at y = 600, then
    /// AnimateBanner slides it back to -200.
    /// </summary>
    public void AnimateBeginHelper()
    {
        GlobalManager.Instance.HideLoadingAnimation();
        btnOverlay.gameObject.SetActive(true);
        imgPromoBanner.gameObject.SetActive(true);
        float oldY = imgPromoBanner.anchoredPosition.y;
        Vector3 tempPos = imgPromoBanner.anchoredPosition;
        tempPos.y = imgPromoBanner.rect.height;
        imgPromoBanner.anchoredPosition = tempPos;
        AnimateBanner(oldY);
    }

    /// <summary>
    /// Timeline: from 0 to 0.5 s the banner slides and its three images fade in. From 0.5 to 1.5 s
    /// it punches 100 units down with 4 vibrations. From 1.5 to 1.8 s the title and tick fade in.
    /// After a 5 s hold, ShowNotificationPanel runs at about 6.8 s.
    /// </summary>
    public void AnimateBanner(float oldY)
    {
        Sequence s = DOTween.Sequence();
        s.Append(imgPromoBanner.DOAnchorPosY(oldY, 0.5f, false));
        s.Join(imgPromoBannerTop.GetComponent<Image>().DOFade(1, 0.5f));
        s.Join(imgPromoBannerMid.GetComponent<Image>().DOFade(1, 0.5f));
        s.Join(imgPromoBannerBot.GetComponent<Image>().DOFade(1, 0.5f));
        s.Append(imgPromoBanner.DOPunchAnchorPos(new Vector2(0, -100), 1f, 4, 1f, false));
        s.Append(txtTitle.DOFade(1, 0.3f));
        s.Join(imgPromoTick.GetComponent<Image>().DOFade(1, 0.3f));
        s.AppendInterval(5f).OnComplete(ShowNotificationPanel);
    }


    /// <summary>
    /// Fades the banner out, hides the overlay, opens the inbox through homePageManager, selects
    /// the notification tab and hides the promo panel. It runs only once per promo-panel visit.
    /// </summary>
    public void ShowNotificationPanel()
    {
        if (!AlreadyShown)
        {
            AlreadyShown = true;
            FadeOutPromo();
            btnOverlay.gameObject.SetActive(false);
            homePageManager.BtnInboxClick();
            panelNotification.gameObject.SetActive(true);
            panelAlbum.gameObject.SetActive(false);
            panelPromoCode.gameObject.SetActive(false);

            panelNotification.transform.SetAsLastSibling();
            txtNotification.color = Color.white;
            txtAlbum.color = new Color32(255, 168, 37, 255);
            txtPromoCode.color = new Color32(255, 168, 37, 255);
        }
    }



    /// <summary>
    /// A missing isGuest key defaults to 1, so a player with no saved flag is treated as a guest
    /// and gets the profile prompt instead of the code panel.
    /// </summary>
    public void ShowPromoCodePanel()
    {
        if (PlayerPrefs.GetInt("isGuest", 1) == 1) //forbid guest from entering code
        {
            popupFeedback.gameObject.SetActive(true);
            popupFeedback.ShowPopup(PopupFeedback.PopupTypeEnum.ThreeButton, "Complete Your Profile", "Complete your profile now to enjoy food deals and discounts!", "My Profile", "No Thanks", homePageManager.GoToProfileSetting, DeactiveFeedbackPopup);
        }
        else
        {
            // Clearing the flag lets the next banner sequence switch to the notification tab
            // again.
            AlreadyShown = false;
            panelNotification.gameObject.SetActive(false);
            panelAlbum.gameObject.SetActive(false);
            panelPromoCode.gameObject.SetActive(true);
            panelPromoCode.transform.SetAsLastSibling();
            txtPromoCode.color = Color.white;
            txtAlbum.color = new Color32(255, 168, 37, 255);
            txtNotification.color = new Color32(255, 168, 37, 255);
        }
    }

    /// <summary>
    /// Replays only the punch from the banner sequence, with no fades or tab change.
    /// </summary>
    public void ShakeRedemtionPage()
    {
        imgPromoBanner.DOPunchAnchorPos(new Vector2(0, -100), 1f, 4, 1f, false);
    }

    /// <summary>
    /// All parts fade to 0 over 0.5 s in parallel. The callback then deactivates the banner root
    /// only after the fade finishes; AnimateBeginHelper reactivates it next time.
    /// </summary>
    public void FadeOutPromo()
    {
        Sequence s = DOTween.Sequence();

        s.Append(imgPromoBannerTop.GetComponent<Image>().DOFade(0, 0.5f));
        s.Join(imgPromoBannerMid.GetComponent<Image>().DOFade(0, 0.5f));
        s.Join(imgPromoBannerBot.GetComponent<Image>().DOFade(0, 0.5f));
        s.Join(imgPromoTick.GetComponent<Image>().DOFade(0, 0.5f));
        s.Join(txtTitle.DOFade(0, 0.5f));
        s.AppendCallback(() => {
            imgPromoBanner.gameObject.SetActive(false);
        }
        );
    }

    #endregion

    /// <summary>
    /// Used as the OK and No Thanks action of every feedback popup opened here.
    /// </summary>
    public void DeactiveFeedbackPopup()
    {
        popupFeedback.gameObject.SetActive(false);
    }
}
