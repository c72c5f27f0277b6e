using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using TMPro;
using SimpleJSON;
using BestHTTP;

/// <summary>
/// The home page: loads the customer from the server and shows the name, level, credits, owned items and the
/// unread inbox count, dresses the galnotor in its equipped items, fills the leaderboard, friend and achievement
/// lists, and opens the leaderboard, the inbox and the profile page. A "complete your profile" popup of another page
/// marks fromInboxClick, fromLeaderBoardClick or fromGalbeRioClick before it loads this scene; the mark is read here
/// once the customer is shown, and it opens the profile page.
/// </summary>
public class HomePageManager : MonoBehaviour
{
    public CanvasManager canvasManager;
    public InventoryManager inventoryManager;
    public InboxPageManager inboxPageManager;
    public PopupFeedback popupFeedback;

    [Header("Customer")]
    public TextMeshProUGUI txtName;
    public TextMeshProUGUI txtLevel;
    public TextMeshProUGUI txtCredit;
    public TextMeshProUGUI txtOwned;
    public Sprite defaultAvatar;

    [Header("Inbox")]
    public TextMeshProUGUI txtInboxNumber;
    public GameObject objInboxNumber;

    [Header("Leaderboard")]
    public RectTransform panelLeaderboard;
    public PanelLeaderboard panelTop;
    public PanelFriend panelFriend;

    [Header("Achievements")]
    public PanelAchievement panelAchievement;

    /// <summary>
    /// False until the customer is first shown; the galnotor stays still until then.
    /// </summary>
    public bool ReadyForAnimate { get; set; }

    Vector2 oldPosLeaderboard;
    bool isLeaderboardOpen;

    void Start()
    {
        oldPosLeaderboard = panelLeaderboard.anchoredPosition;
        UpdateInboxNumber();
        // The loading overlay stays up until the customer is shown; GlobalManager keeps this scene's fader from here.
        PersistentSingleton<GlobalManager>.Instance.ShowLoadingAnimation();
        PersistentSingleton<JsonManager>.Instance.GetCustomer(GetCustomerDataCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id);
        PersistentSingleton<JsonManager>.Instance.GetAllFriendRequest(GetAllFriendRequestCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id);
    }

    #region Customer
    /// <summary>
    /// On failure nothing changes. An avatar URL is downloaded first and cropped to a square; "null" or a failed
    /// download gives defaultAvatar.
    /// </summary>
    public void GetCustomerDataCallback(bool success, JObject json)
    {
        if (!success)
            return;

        string avatarUrl = (string)json["avatar"];
        if (avatarUrl == null || avatarUrl.Equals("null"))
        {
            SetCustomer(json, defaultAvatar);
            return;
        }
        new HTTPRequest(new Uri(avatarUrl), (request, response) =>
        {
            if (request.State != HTTPRequestStates.Finished)
            {
                SetCustomer(json, defaultAvatar);
                return;
            }
            Texture2D texture = response.DataAsTexture2D;
            int cropSize = texture.width > texture.height ? texture.height : texture.width;
            SetCustomer(json, Sprite.Create(texture, new Rect(0, 0, cropSize, cropSize), new Vector2(0.5f, 0.5f)));
        }).Send();
    }

    /// <summary>
    /// SetValue keeps the profile (name, birthday, mobile, email) that the profile page shows; SetData the rest. The
    /// achievements are kept first, as SetData may call SetValueCallback at once.
    /// </summary>
    void SetCustomer(JObject json, Sprite avatar)
    {
        List<AchievementModel> achievements = PersistentSingleton<GlobalManager>.Instance.Achievements;
        achievements.Clear();
        JArray achievementsArray = json["achievements"].AsArray;
        for (int i = 0; i < achievementsArray.Count; i++)
        {
            AchievementModel achievement = new AchievementModel();
            achievement.SetData(achievementsArray[i]["achievement_id"].AsInt, achievementsArray[i]["name"], achievementsArray[i]["description"],
                achievementsArray[i]["credits"].AsDouble, achievementsArray[i]["jellies"].AsFloat, achievementsArray[i]["state"].AsInt);
            achievement.Percent = achievementsArray[i]["percent"].AsInt;
            achievements.Add(achievement);
        }
        PersistentSingleton<GlobalManager>.Instance.SortAchievement();

        PersistentSingleton<GlobalManager>.Instance.Customer.SetValue(json["customer_id"].AsInt, json["first_name"], json["last_name"], json["full_name"],
            json["nickname"], json["birthday"], json["gender"].AsInt, json["mobile"], json["email"], json["credits"].AsFloat, json["facebook_id"],
            json["is_guest"].AsInt, json["password"]);
        PersistentSingleton<GlobalManager>.Instance.Customer.SetData(
            (string)json["full_name"], (string)json["nickname"],
            json["level"].AsInt, json["experience"].AsFloat, json["exp_week"].AsFloat, json["current_level"]["experience"].AsFloat, json["next_level"]["experience"].AsFloat,
            json["hp"].AsInt, json["max_hp"].AsInt, (long)json["credits"].AsFloat, (long)json["jellies"].AsFloat,
            new JArray(), json["album"].AsArray, avatar,
            json["list_friends"].AsArray, json["rank"].AsInt, json["items"].AsArray, json["item_capacity"].AsInt,
            json["galnotor_type"].AsInt, json["job"].AsObject, SetValueCallback, json["is_guest"].AsInt);
    }

    /// <summary>
    /// Shows the stored customer and rebuilds the item, leaderboard, friend and achievement lists. The first time, it
    /// also puts the equipped items on the galnotor, lets it move, and opens the profile page if another page sent the
    /// player here for it.
    /// </summary>
    public void SetValueCallback()
    {
        CustomerModel customer = PersistentSingleton<GlobalManager>.Instance.Customer;
        PersistentSingleton<GlobalManager>.Instance.HideLoadingAnimation();
        txtName.text = customer.NickName;
        txtLevel.text = customer.Level.ToString();
        txtCredit.text = customer.Credits.ToString();
        txtOwned.text = string.Format("Owned {0}/{1}", customer.ItemsCount, customer.ItemCapacity);

        inventoryManager.panelItem.ClearCells();
        inventoryManager.panelItem.totalCount = customer.Items.Count;
        inventoryManager.panelItem.RefillCells();

        // The leaderboard is the player's own row ("You", at index 0, as LeaderBoard.LeaderBoardItemClick reads it)
        // followed by the friends in their weekly ranking.
        List<FriendModel> leaderboard = PersistentSingleton<GlobalManager>.Instance.Leaderboards;
        leaderboard.Clear();
        FriendModel you = new FriendModel();
        you.SetData(customer.Id, customer.Rank, customer.Level, customer.Avatar, "You", customer.WeekRP, customer.JobId, false,
            customer.GalnotorType, customer.CurrentItemHead, customer.CurrentItemHand, true, 3);
        leaderboard.Add(you);
        leaderboard.AddRange(customer.Friends);
        Refill(panelTop, leaderboard.Count);
        Refill(panelFriend, customer.Friends.Count);
        Refill(panelAchievement, PersistentSingleton<GlobalManager>.Instance.Achievements.Count);

        if (ReadyForAnimate)
            return;

        if (customer.CurrentItemHead >= 0)
            inventoryManager.EquipItem(customer.CurrentItemHead, "Top");
        if (customer.CurrentItemHand >= 0)
            inventoryManager.EquipItem(customer.CurrentItemHand, "RightHand");
        ReadyForAnimate = true;

        if (PlayerPrefs.GetInt(GalnotorConstant.SIGNUP_FROM_INBOX, 0) == 1 || PlayerPrefs.GetInt(GalnotorConstant.SIGNUP_FROM_LEADERBOARD, 0) == 1
            || PlayerPrefs.GetInt(GalnotorConstant.SIGNUP_FROM_GALBERIO, 0) == 1)
        {
            PlayerPrefs.SetInt(GalnotorConstant.SIGNUP_FROM_INBOX, 0);
            PlayerPrefs.SetInt(GalnotorConstant.SIGNUP_FROM_LEADERBOARD, 0);
            PlayerPrefs.SetInt(GalnotorConstant.SIGNUP_FROM_GALBERIO, 0);
            canvasManager.ActiveProfilePage();
        }
    }

    static void Refill(LoopScrollRect list, int count)
    {
        list.ClearCells();
        list.totalCount = count;
        list.RefillCells();
    }
    #endregion

    #region Inbox
    /// <summary>
    /// PubnubManager keeps the pending friend requests; the notifications are counted once they are in.
    /// </summary>
    public void GetAllFriendRequestCallback(bool success, JObject json)
    {
        PersistentSingleton<PubnubManager>.Instance.GetAllFriendRequestCallback(success, json);
        PersistentSingleton<JsonManager>.Instance.GetCustomerNotifications(GetNotificationsCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id);
    }

    /// <summary>
    /// Counts the notifications and the friend requests not yet viewed.
    /// </summary>
    public void GetNotificationsCallback(bool success, JObject json)
    {
        if (!success)
            return;

        JArray notifications = json.AsArray;
        int unread = PersistentSingleton<GlobalManager>.Instance.Customer.ListFriendRequest.Count(r => r.Status == 0);
        for (int i = 0; i < notifications.Count; i++)
        {
            if (notifications[i]["view"].AsInt == 0)
                unread++;
        }
        PersistentSingleton<GlobalManager>.Instance.Customer.RemainNoticeNumber = unread;
        UpdateInboxNumber();
    }

    /// <summary>
    /// The badge shows only while something is unread.
    /// </summary>
    public void UpdateInboxNumber()
    {
        int number = PersistentSingleton<GlobalManager>.Instance.Customer.RemainNoticeNumber;
        txtInboxNumber.text = number.ToString();
        objInboxNumber.SetActive(number > 0);
    }

    /// <summary>
    /// Opens the inbox on its notification tab and fetches the notifications for it; the unread badge clears.
    /// </summary>
    public void BtnInboxClick()
    {
        canvasManager.ActiveInboxPage(true);
        PersistentSingleton<JsonManager>.Instance.GetCustomerNotifications(inboxPageManager.GetCustomerNotificationCallBack, PersistentSingleton<GlobalManager>.Instance.Customer.Id);
        PersistentSingleton<GlobalManager>.Instance.Customer.RemainNoticeNumber = 0;
        UpdateInboxNumber();
    }
    #endregion

    #region Leaderboard
    public void BtnOpenLeaderboardClick()
    {
        if (isLeaderboardOpen)
            return;
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        isLeaderboardOpen = true;
        panelLeaderboard.DOAnchorPos(Vector2.zero, 0.5f);
    }

    public void CloseLeaderboard()
    {
        if (!isLeaderboardOpen)
            return;
        isLeaderboardOpen = false;
        panelLeaderboard.DOAnchorPos(oldPosLeaderboard, 0.5f);
    }
    #endregion

    #region Popups
    /// <summary>
    /// Closes the feedback popup and the inventory's item, sell and buy-slot panels.
    /// </summary>
    public void DeactiveAllPopup()
    {
        popupFeedback.gameObject.SetActive(false);
        inventoryManager.panelClick.gameObject.SetActive(false);
        inventoryManager.popupSell.gameObject.SetActive(false);
        inventoryManager.panelBuySlot.gameObject.SetActive(false);
    }

    /// <summary>
    /// The "My Profile" answer of the "complete your profile" popup.
    /// </summary>
    public void GoToProfileSetting()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        popupFeedback.gameObject.SetActive(false);
        canvasManager.ActiveProfilePage();
    }
    #endregion
}
