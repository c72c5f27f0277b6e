/*
 * Fills a weekly and an all-time leaderboard from server responses, opens a player-info popup when
 * a row is tapped, and shows a prize advert image. Each leaderboard response rebuilds a shared
 * list in GlobalManager, sorts it by rank and puts a "You" row built from the local customer at
 * index 0. It then redraws the matching panel, which reads its rows straight from that list by
 * index. Tapping a row requests that player's info page: the popup opens cleared, and a coroutine
 * fills it shortly after, including equipped items placed on the character model and the latest
 * check-in or redemption. A check-in stores its outlet id so the check-in button can start
 * location services and load the outlet page.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using BestHTTP;
using SimpleJSON;
using System;

public class GH_LeaderBoard : MonoBehaviour
{
    /// <summary>
    /// {0} is the outlet name and {1} the elapsed-time text produced by
    /// UIUtility.ConvertTimeInTicks.
    /// </summary>
    private const string INFO_CHECKIN = "Last seen at {0} {1} ago.";
    /// <summary>
    /// {0} is the discount title and {1} the same elapsed-time text.
    /// </summary>
    private const string INFO_REDEMTION = "Made redemption {0} {1} ago.";
    /// <summary>
    /// {0} is the viewed player's nickname.
    /// </summary>
    private const string INFO_NO_ACTION = "{0} have not visited any outlets yet.";
    private const string TXT_RECENT_PLAY = "Recently played:";
    private const string TXT_TROPHIES_EARN = "Trophies Earned:";
    private const string TXT_TOTAL_XP = "Total XP:";

    [HeaderAttribute("Panel")]
    public GH_PanelAlltime panelAlltime;
    public GH_PanelWeekly panelWeekly;
    public RectTransform panelPrize;
    public Image panelPrizeImage;
    public VerticalMoveUI panelPrizeConfetti;
    public VerticalMoveUI panelPrizeConfetti2;

    [HeaderAttribute("Info Page")]
    public RectTransform panelInfo;
    public RectTransform panelDarken;
    /// <summary>
    /// One character model per galnotor_type value; the info page activates only the one indexed by
    /// the viewed player's type.
    /// </summary>
    public RectTransform[] galnotors;
    public TextMeshProUGUI txtName;
    public TextMeshProUGUI txtLevel;
    public TextMeshProUGUI txtJob;
    public Image imgJob;
    public RectTransform parentTrophy;
    public RectTransform prefabTrophy;
    public TextMeshProUGUI txtRP;
    public Image itemHand;
    public Image itemHead;
    public Image itemHandBorder;
    public Image itemHeadBorder;
    public TextMeshProUGUI txtNoItem;
    public ItemPanelManager itemPanelManager;
    public RectTransform imgCheckInFrame;
    public Image imgCheckIn;
    public TextMeshProUGUI txtCheckIn;
    public TextMeshProUGUI txtNoAction;
    public Text txtTitle;
    public TextMeshProUGUI txtRecent;
    public TextMeshProUGUI txtTrophies;
    public TextMeshProUGUI txtTotalXp;
    public UIController uiController;
    public LevelCreator levelCreator;

    /// <summary>
    /// Head, hand and back slots of the character model currently shown, looked up again on each
    /// info page fill and given copies of the equipped item prefabs.
    /// </summary>
    private RectTransform galnotorHead;
    private RectTransform galnotorHand;
    private RectTransform galnotorBehind;

    /// <summary>
    /// Outlet of the viewed player's latest check-in; each info page fill resets it to -1 and sets
    /// it only for a check-in, which gates BtnCheckInClick.
    /// </summary>
    private int currentOutletId;

    private CanvasManager canvasManager;

    /// <summary>
    /// Passes the top real player's weekly RP times 5 to the level creator. If the first all-time
    /// entry is the "You" row, the real rank-1 player sits at index 1. This needs AlltimeTopPlayers
    /// filled before the scene starts, with at least two entries when "You" is first.
    /// </summary>
    private void Start()
    {
        if (levelCreator != null)
        {
            if (GlobalManager.Instance.AlltimeTopPlayers[0].Name.Equals("You"))
            {
                levelCreator.SetTopPlayerMark((float)GlobalManager.Instance.AlltimeTopPlayers[1].WeekRP * 5f);
            }
            else
            {
                levelCreator.SetTopPlayerMark((float)GlobalManager.Instance.AlltimeTopPlayers[0].WeekRP * 5f);
            }            
        }
    }

    public void BtnPrizeClick()
    {
        SoundController.Instance.PlaySound("Btn");
        GlobalManager.Instance.ShowLoadingAnimation();
        // Asks for the prize advert for this customer and game; the loading animation stays up
        // until one of the callback's paths hides it.
        JsonManager.Instance.GetRealPrizeAds(GetRealPrizeAdsClickCallback, GlobalManager.Instance.Customer.Id, 1, uiController.GAME_ID);

    }

    /// <summary>
    /// A JSON null body means there is no prize advert; the loading animation is then hidden with
    /// no panel shown.
    /// </summary>
    public void GetRealPrizeAdsClickCallback(bool success, JObject json)
    {
        if (success)
        {
            if (json.Value == null || json.Value.ToString().Equals("null"))
            {
                GlobalManager.Instance.HideLoadingAnimation();
                return;
            }

            // Only an absolute URI is accepted; a relative or malformed rpa_image value logs and
            // hides the loader without opening the panel.
            var url = json["rpa_image"].Value;
            System.Uri uri = null;
            if (!System.Uri.TryCreate(url, UriKind.Absolute, out uri) || null == uri)
            {
                Debug.Log("Link broken");
                GlobalManager.Instance.HideLoadingAnimation();
            }
            else
                StartCoroutine(GetPanelPrizeAdsImage(uri));
        }
        else
        {
            GlobalManager.Instance.HideLoadingAnimation();
        }
    }

    /// <summary>
    /// Uses the BestHTTP cache when it holds a full response, otherwise downloads the image and
    /// yields until the request ends. A successful load goes through GetPanelPrizeAdsImageHelper,
    /// which hides the loader and pops the panel open; a failed download only hides the loader.
    /// </summary>
    public IEnumerator GetPanelPrizeAdsImage(System.Uri uri)
    {
        Sprite sprite = null;
        HTTPRequest request = new HTTPRequest(uri);
        var response = BestHTTP.Caching.HTTPCacheService.GetFullResponse(request);
        if (response != null)
        {
            // The sprite spans the whole texture with its pivot at the bottom-left corner.
            sprite = Sprite.Create(response.DataAsTexture2D, new Rect(0, 0, response.DataAsTexture2D.width, response.DataAsTexture2D.height), Vector2.zero);
            GetPanelPrizeAdsImageHelper(sprite);
        }
        else
        {
            request.Send();
            // The request is itself an enumerator, so yielding on it waits until it finishes,
            // fails or times out; only the Finished state counts as success.
            yield return StartCoroutine(request);
            if (request.State == HTTPRequestStates.Finished)
            {
                sprite = Sprite.Create(request.Response.DataAsTexture2D, new Rect(0, 0, request.Response.DataAsTexture2D.width, request.Response.DataAsTexture2D.height), Vector2.zero);
                GetPanelPrizeAdsImageHelper(sprite);
            }
            else
            {
                Debug.Log("ERROR");
                GlobalManager.Instance.HideLoadingAnimation();
            }
        }
        request.Dispose();
    }

    private void GetPanelPrizeAdsImageHelper(Sprite sprite)
    {
        GlobalManager.Instance.HideLoadingAnimation();
        // The loader is hidden first, then the sprite is swapped in and the panel pops out over
        // panelDarken in 0.2 s.
        panelPrizeImage.sprite = sprite;
        UIUtility.Instance.PopOut(panelPrize, 0.2f, panelDarken);
    }

    public void BtnPrizeClose()
    {
        UIUtility.Instance.PopIn(panelPrize, 0.2f, panelDarken);
    }

    /// <summary>
    /// Both requests are sent at once, so the callbacks may arrive in either order; each one
    /// touches only its own list and panel.
    /// </summary>
    public void GetLeaderboard()
    {
        JsonManager.Instance.GetHigh_GetLeaderboardWeekly(GetLeaderboardWeeklyCallback, uiController.GAME_ID);
        JsonManager.Instance.GetHigh_GetLeaderboardAlltime(GetLeaderboardAlltimeCallback, uiController.GAME_ID);
    }

    public void GetLeaderboardWeeklyCallback(bool success, JObject json, int gameId)
    {
        // Like the all-time list, the weekly list keeps its old entries on failure, matching the
        // cells still shown.
        if (success)
        {
            GlobalManager.Instance.WeeklyTopPlayers.Clear();
            GetLeaderboardCallbackHelper(json, GlobalManager.Instance.WeeklyTopPlayers, panelWeekly);
        }
    }

    /// <summary>
    /// Same handling as the weekly callback, for the all-time list and panel.
    /// </summary>
    public void GetLeaderboardAlltimeCallback(bool success, JObject json, int gameId)
    {
        if (success)
        {
            GlobalManager.Instance.AlltimeTopPlayers.Clear();
            if (success)
            {
                GetLeaderboardCallbackHelper(json, GlobalManager.Instance.AlltimeTopPlayers, panelAlltime);
            }
        }
    }

    /// <summary>
    /// Rebuilds topPlayers from the leader_board array and takes each entry's array position as its
    /// rank (index 0 gives rank 1). The entry that matches the local customer also sets
    /// GlobalManager.Rank and IsPrevWeek. Both boards pass through here, so those fields hold the
    /// values from whichever response was handled last.
    /// </summary>
    public void GetLeaderboardCallbackHelper(JObject json, List<FriendModel> topPlayers, LoopVerticalScrollRect panel)
    {
        // The list is emptied again here so that the count check below equals the array length
        // only after the last row has been added.
        topPlayers.Clear();

        JArray leaderboardArr = json["leader_board"].AsArray;
        int length = leaderboardArr.Count;
        for (int i = 0; i < leaderboardArr.Count; i++)
        {
            if (leaderboardArr[i]["customer_id"].AsInt == GlobalManager.Instance.Customer.Id)
            {
                GlobalManager.Instance.Rank = i + 1;
                GlobalManager.Instance.IsPrevWeek = leaderboardArr[i]["prev"].AsBool;
            }

            FriendModel model = new FriendModel();
            string avatarString = leaderboardArr[i]["avatar"];


            // Each row reads its own player's "current_items"; -1 means that slot is empty.
            JArray itemArr = leaderboardArr[i]["current_items"].AsArray;
            int itemHeadIndex = -1;
            int itemHandIndex = -1;
            // A later entry of the same type overwrites an earlier one, and types other than 0 and
            // 1 are ignored; for example [{type 0, id 4}, {type 1, id 7}] gives head 4 and hand 7.
            for (int j = 0; j < itemArr.Count; j++)
            {
                int itemId = itemArr[j]["item_id"].AsInt;
                if (itemArr[j]["item_type"].AsInt == 0)
                {
                    itemHeadIndex = itemId;     
                }
                else if (itemArr[j]["item_type"].AsInt == 1)
                {
                    itemHandIndex = itemId;                    
                }
            }

            // Rank is i + 1, which LeaderBoardItemClick relies on to map a row's displayed number
            // back to a list index.
            model.SetData(leaderboardArr[i]["customer_id"].AsInt, i + 1, leaderboardArr[i]["level"].AsInt, avatarString, leaderboardArr[i]["nickname"], leaderboardArr[i]["score"].AsFloat, leaderboardArr[i]["job_id"].AsInt, leaderboardArr[i]["prev"].AsBool, leaderboardArr[i]["galnotor_type"].AsInt, itemHeadIndex, itemHandIndex,false,3);
            topPlayers.Add(model);
            
            // This is true only on the last iteration, so sorting, adding "You" and redrawing
            // happen once per response; an empty leader_board never reaches it and leaves the
            // panel as it was.
            if (topPlayers.Count == length)
            {
                SortLeaderboard(topPlayers);

                FriendModel yourModel = new FriendModel();
                // The score comes from the all-time or the weekly high score, chosen by comparing
                // panel with panelAlltime; the rest comes from the local customer record.
                yourModel.SetData(
                    GlobalManager.Instance.Customer.Id,
                    YourRank(topPlayers),
                    GlobalManager.Instance.Customer.Level,
                    GlobalManager.Instance.Customer.Avatar,
                    "You",
                    panel.Equals(panelAlltime) ? GlobalManager.Instance.HighScoreAllTime : GlobalManager.Instance.HighScoreWeekly,
                    GlobalManager.Instance.Customer.JobId,
                    GlobalManager.Instance.IsPrevWeek, GlobalManager.Instance.Customer.GalnotorType,
                    GlobalManager.Instance.Customer.CurrentItemHead,
                    GlobalManager.Instance.Customer.CurrentItemHand,
                    true, 3);
                // With "You" at index 0, server rank N ends up at index N, which matches the row
                // number parsed in LeaderBoardItemClick.
                topPlayers.Insert(0, yourModel);

                // The panel pulls each cell from the GlobalManager list by index, so totalCount
                // must be set after the list is final and before the refill.
                panel.ClearCells();
                panel.totalCount = topPlayers.Count;
                panel.RefillCells();
            }
        }
    }

    public void ShowLeaderboard()
    {
        ShowWeeklyLeaderboard();
        ShowAllTimeLeaderboard();
    }

    /// <summary>
    /// Redraws the weekly panel from the stored list without a request. An existing "You" row at
    /// index 0 is dropped first so repeated calls do not stack copies. The list is then re-sorted
    /// and a fresh "You" row with current customer data is inserted. An empty list returns before
    /// anything is drawn.
    /// </summary>
    public void ShowWeeklyLeaderboard()
    {
        if (GlobalManager.Instance.WeeklyTopPlayers.Count <= 0)
            return;

        if (GlobalManager.Instance.WeeklyTopPlayers[0].Name.Equals("You"))
        {
            GlobalManager.Instance.WeeklyTopPlayers.RemoveAt(0);
        }

        SortLeaderboard(GlobalManager.Instance.WeeklyTopPlayers);

        FriendModel yourModel = new FriendModel();
        yourModel.SetData(
            GlobalManager.Instance.Customer.Id,
            YourRank(GlobalManager.Instance.WeeklyTopPlayers),
            GlobalManager.Instance.Customer.Level,
            GlobalManager.Instance.Customer.Avatar,
            "You",
            GlobalManager.Instance.HighScoreWeekly,
            GlobalManager.Instance.Customer.JobId,
              GlobalManager.Instance.IsPrevWeek,
            GlobalManager.Instance.Customer.GalnotorType,
            GlobalManager.Instance.Customer.CurrentItemHead,
            GlobalManager.Instance.Customer.CurrentItemHand,
            true, 3);
        GlobalManager.Instance.WeeklyTopPlayers.Insert(0, yourModel);

        panelWeekly.ClearCells();
        panelWeekly.totalCount = GlobalManager.Instance.WeeklyTopPlayers.Count;
        panelWeekly.RefillCells();
    }

    /// <summary>
    /// Follows the same steps as ShowWeeklyLeaderboard, using the all-time list, the all-time panel
    /// and the all-time high score.
    /// </summary>
    public void ShowAllTimeLeaderboard()
    {
        if (GlobalManager.Instance.AlltimeTopPlayers.Count <= 0)
            return;

        if (GlobalManager.Instance.AlltimeTopPlayers[0].Name.Equals("You"))
        {
            GlobalManager.Instance.AlltimeTopPlayers.RemoveAt(0);
        }

        SortLeaderboard(GlobalManager.Instance.AlltimeTopPlayers);

        FriendModel yourModel = new FriendModel();
        yourModel.SetData(
            GlobalManager.Instance.Customer.Id,
            YourRank(GlobalManager.Instance.AlltimeTopPlayers),
            GlobalManager.Instance.Customer.Level,
            GlobalManager.Instance.Customer.Avatar,
            "You",
            GlobalManager.Instance.HighScoreAllTime,
            GlobalManager.Instance.Customer.JobId,
            GlobalManager.Instance.IsPrevWeek,
            GlobalManager.Instance.Customer.GalnotorType,
            GlobalManager.Instance.Customer.CurrentItemHead,
            GlobalManager.Instance.Customer.CurrentItemHand,
            true, 3);
        GlobalManager.Instance.AlltimeTopPlayers.Insert(0, yourModel);

        panelAlltime.ClearCells();
        panelAlltime.totalCount = GlobalManager.Instance.AlltimeTopPlayers.Count;
        panelAlltime.RefillCells();
    }

    /// <summary>
    /// The row's displayed number is parsed as the list index: with "You" at 0 and ranks 1 to N
    /// after it, row number 3 is the entry at index 3. The weekly panel is checked first, and
    /// nothing is sent when neither panel is active.
    /// </summary>
    public void LeaderBoardItemClick(ObjFriend obj)
    {
        SoundController.Instance.PlaySound("Btn");
        if (panelWeekly.gameObject.activeInHierarchy)
        {
            JsonManager.Instance.GetInfoPage(GetInfoPageCallback, GlobalManager.Instance.WeeklyTopPlayers[int.Parse(obj.txtNumber.text)].Id,uiController.GAME_ID);
        }
        else if (panelAlltime.gameObject.activeInHierarchy)
        {
            JsonManager.Instance.GetInfoPage(GetInfoPageCallback, GlobalManager.Instance.AlltimeTopPlayers[int.Parse(obj.txtNumber.text)].Id,uiController.GAME_ID);
        }
    }

    public void GetInfoPageCallback(bool success, JObject json)
    {
        // The popup opens with cleared fields and is filled in by the coroutine; a failed request
        // opens nothing.
        if (!success)
            return;
        ClearInfoPage();
        UIUtility.Instance.PopOut(panelInfo, 0.2f, panelDarken);
        StartCoroutine(GetInfoPageCallbackHelper(json));
    }

    /// <summary>
    /// Resets every popup field to its empty state before the popup opens, so the previous player's
    /// data is not visible during the delayed fill.
    /// </summary>
    public void ClearInfoPage()
    {
        txtTitle.text = string.Empty;
        for (int i = 0; i < galnotors.Length; i++)
        {
            galnotors[i].gameObject.SetActive(false);
        }
        txtName.text = string.Empty;
        txtLevel.text = string.Empty;
        txtJob.text = string.Empty;
        imgJob.gameObject.SetActive(false);
        // Destroy takes effect at the end of the frame, so destroying children while iterating
        // over them does not disturb the loop.
        foreach (RectTransform child in parentTrophy)
        {
            Destroy(child.gameObject);
        }
        txtRP.text = string.Empty;
        itemHand.sprite = null;
        itemHead.sprite = null;
        itemHandBorder.gameObject.SetActive(false);
        itemHeadBorder.gameObject.SetActive(false);
        txtNoItem.gameObject.SetActive(true);
        imgCheckInFrame.gameObject.SetActive(false);
        txtCheckIn.gameObject.SetActive(false);
        txtNoAction.gameObject.SetActive(false);
    }


    /// <summary>
    /// Fills the popup from the info page JSON after a 0.4 s wait, which is longer than the 0.2 s
    /// pop-out the caller has just started.
    /// </summary>
    private IEnumerator GetInfoPageCallbackHelper(JObject json)
    {
        yield return new WaitForSeconds(0.4f);

        // The local customer's own page is titled "My Info"; any other player's page is titled
        // with their nickname followed by "'s Info".
        txtTitle.text = json["customer_id"].AsInt == GlobalManager.Instance.Customer.Id ? "My Info" : json["nickname"] + "'s Info";
        txtRecent.text = TXT_RECENT_PLAY;
        txtTrophies.text = TXT_TROPHIES_EARN;
        txtTotalXp.text = TXT_TOTAL_XP;

        for (int i = 0; i < galnotors.Length; i++)
        {
            galnotors[i].gameObject.SetActive(false);
        }
        var galnotorType = json["galnotor_type"].AsInt;
        // galnotor_type indexes the galnotors array directly, so it must be below galnotors.Length.
        galnotors[galnotorType].gameObject.SetActive(true);
        galnotorHand = galnotors[galnotorType].FindChild("Hand").GetComponent<RectTransform>();
        galnotorHead = galnotors[galnotorType].FindChild("Head").GetComponent<RectTransform>();
        galnotorBehind = galnotors[galnotorType].FindChild("Behind").GetComponent<RectTransform>();
        // Destroy is deferred, so childCount does not drop inside these loops and every index from
        // 0 to childCount − 1 still names a child; items from the previous page are all removed.
        if (galnotorHead.childCount > 0)
        {
            for (int i = 0; i < galnotorHead.childCount; i++)
            {
                Destroy(galnotorHead.GetChild(i).gameObject);
            }
        }
        if (galnotorHand.childCount > 0)
        {
            for (int i = 0; i < galnotorHand.childCount; i++)
            {
                Destroy(galnotorHand.GetChild(i).gameObject);
            }
        }
        if (galnotorBehind.childCount > 0)
        {
            for (int i = 0; i < galnotorBehind.childCount; i++)
            {
                Destroy(galnotorBehind.GetChild(i).gameObject);
            }
        }
        txtName.text = json["nickname"];
        txtLevel.text = json["level"];
        txtJob.text = json["job"]["job_des"];

        imgJob.gameObject.SetActive(true);
        imgJob.sprite = itemPanelManager.GetSpriteRank(json["job"]["job_id"].AsInt);
        JArray trophesArr = json["trophies"].AsArray;
        // Trophies are cleared again, as in ClearInfoPage, and then one prefab copy is added for
        // each trophy in the response.
        foreach (RectTransform child in parentTrophy)
        {
            Destroy(child.gameObject);
        }
        for (int i = 0; i < trophesArr.Count; i++)
        {
            RectTransform trophyInstance = Instantiate(prefabTrophy, Vector3.zero, Quaternion.identity);
            // Each copy is activated and then parented with worldPositionStays false, so it keeps
            // its local layout under parentTrophy.
            trophyInstance.gameObject.SetActive(true);
            trophyInstance.SetParent(parentTrophy, false);
            // trophy_id counts from 1 while the sprite lookup counts from 0: trophy 1 uses sprite
            // 0.
            trophyInstance.GetComponent<Image>().sprite = itemPanelManager.GetSpriteTrophy(trophesArr[i]["trophy_id"].AsInt - 1);
        }
        txtRP.text = json["experience"];
        JArray itemsArr = json["current_items"].AsArray;
        // The item slots are reset before the loop, so an empty current_items leaves only the
        // no-item text showing.
        itemHand.sprite = null;
        itemHead.sprite = null;
        itemHandBorder.gameObject.SetActive(false);
        itemHeadBorder.gameObject.SetActive(false);
        txtNoItem.gameObject.SetActive(true);
        for (int i = 0; i < itemsArr.Count; i++)
        {
            int itemId = itemsArr[i]["item_id"].AsInt;
            // Type 0 fills the head slot and type 1 the hand slot. The border frame depends on the
            // category and, for VIRTUAL items, on rarity 0, 1 or 2 (plain, rare or super frame).
            // Any other rarity leaves the border sprite unchanged.
            if (itemsArr[i]["item_type"].AsInt == 0)
            {
                itemHeadBorder.gameObject.SetActive(true);
                if (itemsArr[i]["category"].AsInt == (int)ItemCategoryEnum.ITEM)
                {
                    itemHeadBorder.sprite = itemPanelManager.GetItemFrames(0, false);
                }
                else if (itemsArr[i]["category"].AsInt == (int)ItemCategoryEnum.MERCH)
                {
                    itemHeadBorder.sprite = itemPanelManager.GetMerchItemFrames(0, true);
                }
                else if (itemsArr[i]["category"].AsInt == (int)ItemCategoryEnum.VIRTUAL)
                {
                    if (itemsArr[i]["rarity"].AsInt == 0)
                    {
                        itemHeadBorder.sprite = itemPanelManager.GetItemFrames(0, false);
                    }
                    else if (itemsArr[i]["rarity"].AsInt == 1)
                    {
                        itemHeadBorder.sprite = itemPanelManager.GetRareItemFrames(0, false);
                    }
                    else if (itemsArr[i]["rarity"].AsInt == 2)
                    {
                        itemHeadBorder.sprite = itemPanelManager.GetSuperItemFrames(0, false);
                    }
                }
                txtNoItem.gameObject.SetActive(false);
                itemHead.sprite = itemPanelManager.GetSpriteItem(itemId);
                // itemId indexes itemPanelManager.Items directly; the copy is parented to the
                // model's head slot and set to the slot's origin at unit scale.
                GameObject itemHeadInstance = Instantiate(itemPanelManager.Items[itemId], Vector3.zero, Quaternion.identity);
                itemHeadInstance.transform.SetParent(galnotorHead, false);
                itemHeadInstance.gameObject.SetActive(true);
                itemHeadInstance.transform.localPosition = new Vector3(0, 0, 0);
                itemHeadInstance.transform.localScale = Vector3.one;
            }
            else if (itemsArr[i]["item_type"].AsInt == 1)
            {
                itemHandBorder.gameObject.SetActive(true);

                if (itemsArr[i]["category"].AsInt == (int)ItemCategoryEnum.ITEM)
                {
                    itemHandBorder.sprite = itemPanelManager.GetItemFrames(0, false);
                }
                else if (itemsArr[i]["category"].AsInt == (int)ItemCategoryEnum.MERCH)
                {
                    itemHandBorder.sprite = itemPanelManager.GetMerchItemFrames(0, true);
                }
                else if (itemsArr[i]["category"].AsInt == (int)ItemCategoryEnum.VIRTUAL)
                {
                    if (itemsArr[i]["rarity"].AsInt == 0)
                    {
                        itemHandBorder.sprite = itemPanelManager.GetItemFrames(0, false);
                    }
                    else if (itemsArr[i]["rarity"].AsInt == 1)
                    {
                        itemHandBorder.sprite = itemPanelManager.GetRareItemFrames(0, false);
                    }
                    else if (itemsArr[i]["rarity"].AsInt == 2)
                    {
                        itemHandBorder.sprite = itemPanelManager.GetSuperItemFrames(0, false);
                    }
                }
                txtNoItem.gameObject.SetActive(false);
                itemHand.sprite = itemPanelManager.GetSpriteItem(itemId);
                // Same steps as for the head item, but the copy goes under the hand slot.
                GameObject itemHanddInstance = Instantiate(itemPanelManager.Items[itemId], Vector3.zero, Quaternion.identity);
                itemHanddInstance.transform.SetParent(galnotorHand, false);
                itemHanddInstance.gameObject.SetActive(true);
                itemHanddInstance.transform.localPosition = new Vector3(0, 0, 0);
                itemHanddInstance.transform.localScale = Vector3.one;
            }
            // Checked for every item whatever its type: a negative id means the item has no back
            // piece, otherwise the back prefab is placed on the Behind slot.
            int backItemId = itemPanelManager.GetBackItemId(itemId);
            if (backItemId >= 0)
            {
                GameObject itemBackInstance = Instantiate(itemPanelManager.ItemBacks[backItemId], Vector3.zero, Quaternion.identity);
                itemBackInstance.transform.SetParent(galnotorBehind, false);
                itemBackInstance.gameObject.SetActive(true);
                itemBackInstance.transform.localPosition = new Vector3(0, 0, 0);
                itemBackInstance.transform.localScale = Vector3.one;
            }
        }
        txtCheckIn.text = string.Empty;
        imgCheckIn.sprite = null;
        // Stays -1 unless the latest action is a check-in, so the check-in button has no outlet to
        // open after a redemption or when there is no action.
        currentOutletId = -1;
        JObject objAction = json["latest_action"].AsObject;
        // A null latest_action hides the check-in frame and shows the no-action text with the
        // player's nickname instead.
        if (objAction != null)
        {
            imgCheckInFrame.gameObject.SetActive(true);
            txtCheckIn.gameObject.SetActive(true);
            txtNoAction.gameObject.SetActive(false);


            // The action time is turned into an elapsed span and then into the text that fills {1}
            // of the format strings.
            var elapsed = UIUtility.Instance.CountingEndTime(objAction["time"], false);
            string strTime = UIUtility.Instance.ConvertTimeInTicks(elapsed);

            if (objAction["type"].Value.Equals("checkin"))
            {
                currentOutletId = objAction["outlet"]["outlet_id"].AsInt;
                string imageUrl = objAction["outlet"]["image1"];
                txtCheckIn.text = string.Format(INFO_CHECKIN, objAction["outlet"]["outlet_name"], strTime);

                // The image loads asynchronously, so the text appears first and the sprite is set
                // when the response arrives; a null response leaves the sprite that was cleared
                // above.
                new HTTPRequest(new Uri(imageUrl), (request, response) =>
                {
                    if (response == null)
                        return;
                    // The sprite is a square cut from the bottom-left of the texture, with a side
                    // equal to the shorter dimension: 800×600 gives a 600×600 square, pivoted at
                    // its centre.
                    int size = request.Response.DataAsTexture2D.width > request.Response.DataAsTexture2D.height ? request.Response.DataAsTexture2D.height : request.Response.DataAsTexture2D.width;
                    imgCheckIn.sprite = Sprite.Create(request.Response.DataAsTexture2D, new Rect(0, 0, size, size), new Vector2(.5f, .5f));
                }).Send();
            }
            else if (objAction["type"].Value.Equals("redemption"))
            {
                // Redemptions show the discount title and image, but currentOutletId is not set,
                // so the check-in button does nothing for them.
                string imageUrl = objAction["discount"]["image1"];
                txtCheckIn.text = string.Format(INFO_REDEMTION, objAction["discount"]["title"], strTime);
                new HTTPRequest(new Uri(imageUrl), (request, response) =>
                {
                    if (response != null)
                    {
                        int size = request.Response.DataAsTexture2D.width > request.Response.DataAsTexture2D.height ? request.Response.DataAsTexture2D.height : request.Response.DataAsTexture2D.width;
                        imgCheckIn.sprite = Sprite.Create(request.Response.DataAsTexture2D, new Rect(0, 0, size, size), new Vector2(.5f, .5f));
                    }
                    else
                    {
                        imgCheckIn.sprite = null;
                    }
                }).Send();
            }
        }
        else
        {
            imgCheckInFrame.gameObject.SetActive(false);
            txtCheckIn.gameObject.SetActive(false);
            txtNoAction.gameObject.SetActive(true);
            txtNoAction.text = string.Format(INFO_NO_ACTION, json["nickname"].Value.ToString());
        }
    }

    public void BtnPanelInfoClose()
    {
        SoundController.Instance.PlaySound("Btn");
        UIUtility.Instance.PopIn(panelInfo, 0.2f, panelDarken);
    }

    /// <summary>
    /// Does nothing unless the last info page showed a check-in outlet; otherwise it starts
    /// location services and passes GoToResPage as the result callback.
    /// </summary>
    public void BtnCheckInClick()
    {
        SoundController.Instance.PlaySound("Btn");
        if (currentOutletId >= 0)
        {
            SoundController.Instance.PlaySound("Btn");
            StartCoroutine(uiController.StartLocationService(GoToResPage));            
        }
    }

    /// <summary>
    /// On success, the outlet id and the return page are stored in GlobalManager before the scene
    /// loads, where the next scene can read them.
    /// </summary>
    public void GoToResPage(bool success)
    {
        if (success)
        {
            GlobalManager.Instance.CurrentResId = currentOutletId;
            GlobalManager.Instance.PreviousPage2 = "HomePage";
            GlobalManager.Instance.LoadLevel("NomPage");
        }
    }

    /// <summary>
    /// The player's own rank on this board, read from its entry, or 0 when the player is not on it;
    /// the weekly and all-time ranks differ, so one shared value cannot serve both "You" rows.
    /// </summary>
    private int YourRank(List<FriendModel> topPlayers)
    {
        FriendModel yours = topPlayers.Find(p => p.Id == GlobalManager.Instance.Customer.Id);
        return yours != null ? yours.Number : 0;
    }

    /// <summary>
    /// Sorts in place by ascending Number: each position i is compared with every later entry and
    /// swapped whenever that entry's number is smaller. For example, [3,1,2] becomes [1,3,2] and
    /// then [1,2,3]. Entries with equal numbers are never swapped, and the sort takes about n²/2
    /// comparisons.
    /// </summary>
    public void SortLeaderboard(List<FriendModel> topPlayers)
    {
        for (int i = 0; i < topPlayers.Count - 1; i++)
        {
            for (int j = i; j < topPlayers.Count; j++)
            {
                if (topPlayers[j].Number < topPlayers[i].Number)
                {
                    FriendModel temp = new FriendModel();
                    temp = topPlayers[j];
                    topPlayers[j] = topPlayers[i];
                    topPlayers[i] = temp;
                 }
            }
        }
        
    }
}
