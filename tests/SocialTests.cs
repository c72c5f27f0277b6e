/*
 * These tests cover the HomePage's leaderboard, friends, inbox, album, promo codes, prizes and
 * achievements against server state. NewCustomer registers a record, renames it, marks it as not a
 * guest and returns the live record, so later edits change the server directly. Notify and Request
 * insert inbox notices and friend requests straight into server state for the game to load. Open
 * points the shared customer at a record and waits until HomePage is ready. Cells, Names and Rows
 * read the visible list cells, and Live polls in real time for updates that arrive without a
 * request of the test's own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The HomePage's leaderboard and friends, inbox, promo codes, prizes, achievements and live friend notices
/// (jobs J7-J11, J16). Every test makes its own customers on the server ("Soc{id}x", not guests).</summary>
[Collection("game")]
public class SocialTests
{
    /// <summary>
    /// This one timestamp is shared by inserted rows. Their inbox order therefore comes from the
    /// other timestamps given next to it.
    /// </summary>
    const string Batch = "2024-06-01 09:00:00";

    static ServerState State { get { return Host.Server.State; } }

    static JsonObject NewCustomer(Action<JsonObject> edit = null)
    {
        Game.Start();
        int id = (int)State.Call("Register", new Dictionary<string, string> { ["device_id"] = "social-tests" })["data"]["customer_id"];
        lock (State)
        {
            // First throws if the new id is missing, which fails the test at once.
            JsonObject c = State.S["customers"].AsArray().Select(x => x.AsObject()).First(x => (int)x["customer_id"] == id);
            // For id 12 the nickname is "Soc12x", unique per test run because ids are.
            c["nickname"] = "Soc" + id + "x";
            c["is_guest"] = 0;
            // The edit runs inside the lock, so it may change other records too. It returns the
            // record itself from the array, not a copy.
            edit?.Invoke(c);
            return c;
        }
    }

    static int Id(JsonObject c) { return (int)c["customer_id"]; }
    static string Nick(JsonObject c) { return (string)c["nickname"]; }

    static int Notify(JsonObject c, string type, string createdAt, string content, JsonObject data)
    {
        lock (State)
        {
            JsonArray all = State.S["notifications"].AsArray();
            // The new id is one more than the largest existing one. Max throws on an empty array,
            // so at least one notification must already be in state.
            int cnId = all.Max(n => (int)n["cn_id"]) + 1;
            // This writes into the caller's data object, which then becomes a child of the new
            // row.
            data["content_exist"] = true;
            // A new row starts unviewed, unclaimed and not deleted.
            all.Add(new JsonObject { ["cn_id"] = cnId, ["customer_id"] = Id(c), ["created_at"] = createdAt, ["type"] = type, ["delete"] = 0,
                ["content"] = content, ["view"] = 0, ["claim"] = 0, ["data"] = data });
            return cnId;
        }
    }

    static JsonObject Notification(int cnId) { lock (State) return State.S["notifications"].AsArray().Select(n => n.AsObject()).First(n => (int)n["cn_id"] == cnId); }

    static void Request(JsonObject from, JsonObject to, string at)
    {
        lock (State)
        {
            JsonArray all = State.S["friend_requests"].AsArray();
            // DefaultIfEmpty(0) gives the first request id 1 when the array is empty.
            all.Add(new JsonObject { ["fr_id"] = all.Select(r => (int)r["fr_id"]).DefaultIfEmpty(0).Max() + 1, ["customer_id"] = Id(from), ["friend_id"] = Id(to),
                ["status"] = 0, ["notify"] = 0, ["action_at"] = at });
        }
    }

    /// <summary>
    /// Only a's friend list is checked, one direction of the friendship.
    /// </summary>
    static bool Friends(JsonObject a, JsonObject b) { lock (State) return a["friends"].AsArray().Any(x => (int)x == Id(b)); }

    /// <summary>Replies still due to the last scene come first, as they set the shared customer.</summary>
    static HomePageManager Open(JsonObject c)
    {
        // A short wait lets replies from the previous scene land before the shared customer is
        // changed.
        Host.Wait(0.2f);
        PlayerPrefs.SetString("GalnotorMakeRedemptionTime", string.Empty);
        GlobalManager.Instance.Customer.Id = Id(c);
        GlobalManager.Instance.TimeRechargeHP = 1000;
        SceneManager.LoadNow("HomePage");
        var home = Game.Get<HomePageManager>("HomePageManager");
        // ReadyForAnimate marks the HomePage as having loaded this customer.
        Assert.True(Game.Until(() => home.ReadyForAnimate));
        return home;
    }

    /// <summary>
    /// GetComponentsInChildren without includeInactive skips inactive objects, so only the visible
    /// cells are counted.
    /// </summary>
    static T[] Cells<T>(LoopScrollRect list) where T : Component { return list.content.GetComponentsInChildren<T>(); }
    static string[] Names(LoopScrollRect list) { return Cells<ObjFriend>(list).Select(o => o.txtName.text).ToArray(); }
    static string[] Rows(InboxPageManager inbox) { return Cells<NotificationObj>(inbox.panelNotification).Select(o => o.txtDescription.text).ToArray(); }
    static NotificationObj Row(InboxPageManager inbox, string text) { return Cells<NotificationObj>(inbox.panelNotification).First(o => o.txtDescription.text.Contains(text)); }

    static string Popup(PopupFeedback popup)
    {
        if (!popup.gameObject.activeSelf) return "";
        // Unlike the other test files, this shows just one of the two messages: whichever one is
        // active.
        return popup.txtTitle.text + ": " + (popup.txtFeedback.gameObject.activeSelf ? popup.txtFeedback.text : popup.txtFeedbackLong.text);
    }

    static void Search(LeaderBoard board, string text)
    {
        var input = board.transform.Find("InputSearch").GetComponent<InputField>();
        input.text = text;
        board.SearchFriends(input);
    }

    static ObjSearchFriend Found(LeaderBoard board, string name)
    {
        ObjSearchFriend cell = null;
        // The lambda assigns the cell, so the value found on the passing check is the one
        // returned.
        Assert.True(Game.Until(() => (cell = Cells<ObjSearchFriend>(board.panelSearchFriend).FirstOrDefault(o => o.txtName.text == name)) != null));
        return cell;
    }

    static InboxPageManager OpenInbox(HomePageManager home, int rows)
    {
        home.BtnInboxClick();
        // The inbox is open once its row count matches and the home canvas is hidden.
        Assert.True(Game.Until(() => Rows(home.inboxPageManager).Length == rows && !home.canvasManager.canvases[0].activeSelf));
        return home.inboxPageManager;
    }

    /// <summary>Runs frames in real time, as the pub/sub messages come on their own.</summary>
    static bool Live(Func<bool> condition, int milliseconds = 5000)
    {
        // Each round sleeps 20 ms and then runs one frame. With the default 5000, that is 250
        // rounds plus a final check.
        for (int waited = 0; waited < milliseconds; waited += 20)
        {
            if (condition()) return true;
            Thread.Sleep(20);
            Host.Frames(1);
        }
        return condition();
    }

    [Fact]
    public void LeaderboardAndFriendsAreListedTheInfoPageShowsItemsAndLatestActionAndARequestIsSentOrAcceptedInstead()
    {
        // b wears item 5 (current_item 1), which its info page shows as the "Item5" sprite. Adding
        // 900000 to the id keeps each ci_id unique.
        JsonObject b = NewCustomer(x => { x["items"].AsArray().Add(new JsonObject { ["ci_id"] = 900000 + (int)x["customer_id"], ["item_id"] = 5, ["current_item"] = 1 });
            x["avatar"] = "http://img.example/avatar" + x["customer_id"] + ".png"; });
        JsonObject c = NewCustomer(), d = NewCustomer();
        // The friendship is written both ways. The edit of b's record happens inside a's lock.
        JsonObject a = NewCustomer(x => { x["friends"].AsArray().Add(Id(b)); b["friends"].AsArray().Add((int)x["customer_id"]); });
        Request(c, a, Batch);
        // A check-in at outlet 5 gives b a latest action, which the info page names as "Spice
        // Route".
        lock (State) State.S["checkins"].AsArray().Add(new JsonObject { ["customer_id"] = Id(b), ["outlet_id"] = 5, ["time"] = "2024-05-01 12:30:00" });
        var home = Open(a);
        var board = home.panelLeaderboard.GetComponent<LeaderBoard>();
        Assert.Same(home.popupFeedback, board.popupFeedback);
        Assert.Equal(new[] { "You", Nick(b) }, Names(home.panelTop));
        Assert.Equal(new[] { Nick(b) }, Names(home.panelFriend));

        // A row set again while its last player's avatar is still downloading keeps the new player's avatar.
        ObjFriend row = Cells<ObjFriend>(home.panelFriend)[0];
        FriendModel friend = GlobalManager.Instance.Customer.Friends[0];
        string avatar = friend.AvatarUrl;
        // The first download must finish before the row is set again, and the sprite is named
        // after the avatar URL.
        Assert.True(Game.Until(() => row.imgAvatar.sprite?.name == avatar));
        friend.AvatarUrl = "http://img.example/other" + Id(b) + ".png";
        row.SetValue(friend);
        friend.AvatarUrl = avatar;
        // Setting the row to another URL and straight back leaves two downloads in flight. After a
        // second, the sprite must be the final player's.
        row.SetValue(friend);
        Host.Wait(1f);
        Assert.Equal(avatar, row.imgAvatar.sprite.name);

        board.FriendsItemClick(Cells<ObjFriend>(home.panelFriend)[0]);
        Assert.True(Game.Until(() => board.txtTitle.text == Nick(b) + "'s Info"));
        Assert.Equal("Item5", board.itemHead.sprite.name);
        Assert.Matches("^Last seen at .Spice Route. .+ ago$", board.txtCheckIn.text);
        // Choosing your own row opens "My Info". a has no check-ins, so the no-action text shows.
        board.LeaderBoardItemClick(Cells<ObjFriend>(home.panelTop).First(o => o.txtName.text == "You"));
        Assert.True(Game.Until(() => board.txtTitle.text == "My Info"));
        Assert.Equal(Nick(a) + " has not visited any outlets yet", board.txtNoAction.text);

        Search(board, Nick(d));
        board.AddFriend(Found(board, Nick(d)));
        Assert.True(Game.Until(() => Popup(home.popupFeedback) == "Request Sent!: Your friend request has been sent!"));

        // c already asked a on an earlier line, so adding c offers to accept the request instead
        // of sending a new one.
        Search(board, Nick(c));
        board.AddFriend(Found(board, Nick(c)));
        Assert.True(Game.Until(() => Popup(home.popupFeedback).EndsWith(Nick(c) + " has already attempted to add you as a friend! Accept their friend request?")));
        home.popupFeedback.BtnOkClick();
        // Accepting makes them friends on the server and empties the local request list.
        Assert.True(Game.Until(() => Friends(a, c) && GlobalManager.Instance.Customer.ListFriendRequest.Count == 0 && !home.popupFeedback.gameObject.activeSelf));
        // The friend list updates without any request from the test, so it is polled in real time.
        Assert.True(Live(() => Names(home.panelFriend).Contains(Nick(c))));
    }

    [Fact]
    public void ANameThatFindsNobodyYourselfAndARepeatedRequestEachShowTheirPopupAndAGoneFriendsInfoPageStaysClosed()
    {
        JsonObject d = NewCustomer(), f = NewCustomer();
        JsonObject a = NewCustomer(x => { x["friends"].AsArray().Add(Id(f)); f["friends"].AsArray().Add((int)x["customer_id"]); });
        var home = Open(a);
        var board = home.panelLeaderboard.GetComponent<LeaderBoard>();
        Search(board, "Nobody-at-all");
        Assert.True(Game.Until(() => Popup(home.popupFeedback) == "Imaginary Friend?: Oops, no one of that username can be found!"));

        Search(board, Nick(a));
        board.AddFriend(Found(board, Nick(a)));
        // Adding yourself is refused at once, with no server call.
        Assert.Equal("You're too Friendly!: You cannot add yourself :)", Popup(home.popupFeedback));

        Search(board, Nick(d));
        board.AddFriend(Found(board, Nick(d)));
        Assert.True(Game.Until(() => Popup(home.popupFeedback).StartsWith("Request Sent!")));
        // The same search cell is used again to send a second request to d.
        board.AddFriend(Found(board, Nick(d)));
        Assert.True(Game.Until(() => Popup(home.popupFeedback) == "You're too Friendly!: Friend request was sent already."));

        // The info page of a friend whose account is gone since the list loaded stays closed.
        lock (State) State.S["customers"].AsArray().Remove(f);
        board.FriendsItemClick(Cells<ObjFriend>(home.panelFriend)[0]);
        Host.Wait(1f);
        Assert.False(board.panelInfo.gameObject.activeSelf);
    }

    [Fact]
    public void ASwipeDownOpensTheLeaderboardButNotOneThatStartsOverTheInventory()
    {
        var home = Open(NewCustomer());
        // A screen-space canvas spans the screen, its centre at the screen's centre; the inventory sits there.
        home.panelLeaderboard.parent.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        // Each swipe presses at a point, then releases 300 pixels lower one frame later.
        void Swipe(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            Input.MouseDown.Add(0);
            Host.Frames(1);
            Input.mousePosition = new Vector3(x, y - 300, 0);
            Input.MouseUp.Add(0);
            Host.Frames(1);
        }
        // This swipe starts over the inventory, so the leaderboard stays at its closed position
        // (0, 1500).
        Swipe(Screen.width / 2, Screen.height / 2);
        Host.Wait(1f);
        Assert.Equal(new Vector2(0, 1500), home.panelLeaderboard.anchoredPosition);
        // Near the top-left corner the swipe starts clear of the inventory, and the leaderboard
        // slides to zero.
        Swipe(100, Screen.height - 100);
        Assert.True(Game.Until(() => home.panelLeaderboard.anchoredPosition == Vector2.zero));
    }

    [Fact]
    public void InboxListsNewestFirstAndViewsDeletesAndAcceptsAndTheBackKeyClosesIt()
    {
        JsonObject c = NewCustomer(), a = NewCustomer();
        int message = Notify(a, "message", "2024-05-01 08:00:00", "Welcome!", new JsonObject { ["header"] = "Hi", ["message"] = "Hello there", ["cm_id"] = 1, ["credits"] = 0 });
        Notify(a, "pc_credits", Batch, "You received 100 credits!", new JsonObject { ["credits"] = 100, ["pc_id"] = 1 });
        // The request's later timestamp puts it above both notices.
        Request(c, a, "2024-06-02 10:00:00");
        var home = Open(a);
        // The inbox is only opened once the pending request has loaded, so the row count is
        // stable.
        Assert.True(Game.Until(() => GlobalManager.Instance.Customer.ListFriendRequest.Count == 1));
        var inbox = OpenInbox(home, 3);
        Assert.Equal(new[] { "You've received a friend request from " + Nick(c) + "!", "You received 100 credits!", "Welcome!" }, Rows(inbox));

        // The first button of a message row opens its header and text, and marks it viewed on the
        // server.
        inbox.Btn1Click(Row(inbox, "Welcome!"));
        Assert.Equal("Hi", home.canvasManager.txtNoticeTitle.text);
        Assert.Equal("Hello there", home.canvasManager.txtNotice.text);
        Assert.True(Game.Until(() => (int)Notification(message)["view"] == 1));

        var fader = home.canvasManager.imgFader.gameObject;
        // Deleting shows the fader while the request runs and hides it when the row is gone.
        inbox.Btn2Click(Row(inbox, "Welcome!"));
        Assert.True(fader.activeSelf);
        Assert.True(Game.Until(() => !Rows(inbox).Contains("Welcome!") && !fader.activeSelf && (int)Notification(message)["delete"] == 1));

        // The first button of a friend-request row accepts it, leaving one row.
        inbox.Btn1Click(Row(inbox, "friend request"));
        Assert.True(Game.Until(() => Rows(inbox).Length == 1 && Friends(a, c)));

        // A released Escape key closes the inbox canvas and shows the home canvas again.
        Input.KeysUp.Add(KeyCode.Escape);
        Host.Frames(1);
        Assert.True(Game.Until(() => !home.canvasManager.canvases[4].activeSelf && home.canvasManager.canvases[0].activeSelf));
    }

    [Fact]
    public void DeletingANoticeAFriendRequestAndAPrizeRemovesEachRow()
    {
        JsonObject c = NewCustomer(), a = NewCustomer();
        int notice = Notify(a, "pc_jellies", Batch, "You received 10 jellies!", new JsonObject { ["jellies"] = 10, ["pc_id"] = 2 });
        // An item prize is listed by its item's name, "Bunny Ears" for item 24, and not by its
        // content text.
        int prize = Notify(a, "pc_items", Batch, "You won avatar items!", new JsonObject { ["pc_id"] = 3, ["item_ids"] = new JsonArray(24), ["merchant_name"] = "Promo Prizes" });
        Request(c, a, Batch);
        var home = Open(a);
        Assert.True(Game.Until(() => GlobalManager.Instance.Customer.ListFriendRequest.Count == 1));
        var inbox = OpenInbox(home, 3);
        inbox.Btn2Click(Row(inbox, "jellies"));
        Assert.True(Game.Until(() => Rows(inbox).Length == 2 && (int)Notification(notice)["delete"] == 1));
        inbox.Btn2Click(Row(inbox, "friend request"));
        Assert.True(Game.Until(() => Rows(inbox).Length == 1));
        // Deleting the request row removes the request from the server as well.
        lock (State) Assert.DoesNotContain(State.S["friend_requests"].AsArray(), r => (int)r["friend_id"] == Id(a));
        inbox.Btn2Click(Row(inbox, "Bunny Ears"));
        Assert.True(Game.Until(() => Rows(inbox).Length == 0 && (int)Notification(prize)["delete"] == 1));
        // With no rows left, the empty placeholder shows.
        Assert.True(inbox.emptyNotification.gameObject.activeSelf);
    }

    [Fact]
    public void TheAlbumTabUnpinsAnOutletAndGoesToItsRestaurantPage()
    {
        // The avatar cannot be fetched, so the reload after an unpin keeps the default one.
        JsonObject a = NewCustomer(x => { x["album"].AsArray().Add(4); x["album"].AsArray().Add(5); x["avatar"] = "http://down.invalid/avatar.png"; });
        var home = Open(a);
        var inbox = OpenInbox(home, 0);
        // Passing false switches to the album tab.
        inbox.ShowNotification(false);
        AlbumObj[] cells = null;
        Assert.True(Game.Until(() => (cells = Cells<AlbumObj>(inbox.panelAlbum)).Length == 2));
        // Outlets 4 and 5 are listed in that order.
        Assert.Equal(new[] { "Sakura Bento", "Spice Route" }, cells.Select(o => o.txtName.text));
        cells[0].BtnFavouriteClick();
        Assert.True(Game.Until(() => cells[0].btnFavourite.sprite.name == "sprEmptyHeart"));
        // Unpinning the first cell leaves only outlet 5 in the server album.
        lock (State) Assert.Equal(new[] { 5 }, a["album"].AsArray().Select(x => (int)x));
        cells[1].BtnRestaurantClick();
        Assert.True(Game.Until(() => Game.Scene == "NomPage"));
        // The restaurant page opens on the outlet that was clicked.
        Assert.Equal(5, GlobalManager.Instance.CurrentResId);

        // From this scene's inbox, an outlet without a location fix takes the loading overlay away again.
        var fader = Host.Find("Canvas/FaderPanel");
        Input.location.noFix = true;
        try
        {
            Game.Get<CanvasManager>("CanvasManager").SwitchToResPageFromInbox();
            Assert.True(fader.activeSelf);
            Assert.True(Game.Until(() => !fader.activeSelf));
        }
        finally { Input.location.noFix = false; }
    }

    static void Redeem(InboxPageManager inbox, string code)
    {
        // The popup is hidden so a wait matches only this attempt's message. includeInactive finds
        // the input even when the panel stays closed.
        inbox.popupFeedback.gameObject.SetActive(false);
        inbox.panelPromoCode.GetComponentInChildren<InputField>(true).text = code;
        inbox.BtnPromoCode();
    }

    [Fact]
    public void AValidPromoCodePlaysTheBannerAndAddsItsNotification()
    {
        var home = Open(NewCustomer());
        var inbox = OpenInbox(home, 0);
        inbox.ShowPromoCodePanel();
        Assert.True(inbox.panelPromoCode.gameObject.activeSelf);
        // After a valid code, the banner plays, the credits notice is added, and then the panel
        // closes.
        Redeem(inbox, "NOM100");
        Assert.True(Game.Until(() => inbox.imgPromoBanner.gameObject.activeSelf && Rows(inbox).SequenceEqual(new[] { "You received 100 credits!" })));
        Assert.True(Game.Until(() => !inbox.panelPromoCode.gameObject.activeSelf && inbox.panelNotification.gameObject.activeSelf
            && !inbox.imgPromoBanner.gameObject.activeSelf, 10f));

        // A deal won next takes the credits notice's row, and shows its own buttons.
        Redeem(inbox, "BENTODEAL");
        Assert.True(Game.Until(() => Rows(inbox).Any(r => r.StartsWith("Free Bento")) && !inbox.imgPromoBanner.gameObject.activeSelf, 10f));
        Assert.True(Row(inbox, "Free Bento").imgButton1.gameObject.activeSelf);
        Assert.False(Row(inbox, "Free Bento").imgDelete.gameObject.activeSelf);
    }

    [Fact]
    public void AGuestIsAskedToCompleteTheProfileAndEachPromoCodeErrorShowsItsOwnPopup()
    {
        var home = Open(NewCustomer(x => x["is_guest"] = 1));
        var inbox = home.inboxPageManager;
        inbox.ShowPromoCodePanel();
        // A guest gets the profile popup, and the promo panel stays closed.
        Assert.Equal("Complete Your Profile: Complete your profile now to enjoy food deals and discounts!", Popup(inbox.popupFeedback));
        Assert.False(inbox.panelPromoCode.gameObject.activeSelf);
        // Redeeming anyway returns the same message under an error title.
        Redeem(inbox, "NOM100");
        Assert.True(Game.Until(() => Popup(inbox.popupFeedback) == "Uh oh...: Complete your profile now to enjoy food deals and discounts!"));

        // The edit runs inside NewCustomer's lock, marking JELLY10 as already used by this new
        // customer.
        inbox = Open(NewCustomer(x => State.S["promo_codes"].AsArray().First(p => (string)p["code"] == "JELLY10")["used_by"].AsArray().Add((int)x["customer_id"]))).inboxPageManager;
        var codes = new (string code, string text)[]
        {
            ("", "Please enter a promo code!"), ("NOSUCHCODE", "Please enter a valid promo code!"), ("OLDCODE", "Promo code has expired"),
            ("PAUSED", "Sorry, this promo is unavailable. Please try again later."),
            ("VIPONLY", "Sorry! The current promocode is not available for your account."),
            ("SOLDOUT", "Sorry, the maximum availability of this promo has been reached"), ("JELLY10", "You can only redeem a promo code once"),
        };
        foreach (var (code, text) in codes)
        {
            Redeem(inbox, code);
            // The code is passed as the assert's message, so a failure names the code that showed
            // the wrong popup.
            Assert.True(Game.Until(() => Popup(inbox.popupFeedback) == "Uh oh...: " + text), code);
        }
        // An id that matches no record makes the server answer that the customer does not exist.
        GlobalManager.Instance.Customer.Id = -5;
        Redeem(inbox, "NOM100");
        Assert.True(Game.Until(() => Popup(inbox.popupFeedback) == "Uh oh...: Customer does not exist"));
    }

    [Fact]
    public void AnItemPrizeAndADiscountPrizeAreClaimedAndTheNearestOutletOpens()
    {
        JsonObject a = NewCustomer();
        Notify(a, "pc_items", Batch, "You won avatar items!", new JsonObject { ["pc_id"] = 3, ["item_ids"] = new JsonArray(24), ["merchant_name"] = "Promo Prizes" });
        int deal = Notify(a, "pc_discount", Batch, "You won a deal!", new JsonObject
        {
            ["pc_id"] = 4, ["title"] = "Free Bento", ["description"] = "One free bento.", ["image"] = "http://img.example/deal_bento.png",
            ["merchant_name"] = "Sakura Bento", ["expired_date"] = "2030-12-31 23:59:59", ["merchant_id"] = 1,
        });
        // The deal's cp_id is set to the notice's own id, which is only known once Notify returns.
        lock (State) Notification(deal)["data"]["cp_id"] = deal;
        var home = Open(a);
        var inbox = OpenInbox(home, 2);
        var prize = home.canvasManager.panelRedeemPrize.GetComponent<PanelPrizeRedeem>();

        inbox.Btn1Click(Row(inbox, "Bunny Ears"));
        // For an item prize, the day-left label carries the item's name.
        Assert.True(Game.Until(() => prize.txtDayLeft.text == "Bunny Ears" && prize.txtRedeem.text == "Redeem"));
        // The first press turns the button into Confirm, and the second redeems.
        prize.BtnRedeemClick();
        Assert.Equal("Confirm", prize.txtRedeem.text);
        prize.BtnRedeemClick();
        Assert.True(Game.Until(() => prize.txtRedeem.text == "Redeemed" && prize.imgStampItem.gameObject.activeSelf));
        Assert.True(Game.Until(() => GlobalManager.Instance.Customer.Items.Any(i => i.Id == 24)));

        inbox.Btn1Click(Row(inbox, "Free Bento"));
        Assert.True(Game.Until(() => prize.txtTitle.text == "Free Bento" && prize.txtOutletName.text == "Sakura Bento" && prize.txtDayLeft.text.EndsWith(" Days Left")));
        prize.BtnRedeemClick();
        prize.BtnRedeemClick();
        // A claimed deal is stamped and flagged as claimed on the server.
        Assert.True(Game.Until(() => prize.txtRedeem.text == "Redeemed" && prize.imgStamp.gameObject.activeSelf && (int)Notification(deal)["claim"] == 1));

        // Location turned off asks for it; the button works again once it is on, and again after an outlet without a picture.
        Input.location.isEnabledByUser = false;
        // The location setting is restored in finally even if the click throws.
        try { prize.BtnFindNearestOutletClick(); }
        finally { Input.location.isEnabledByUser = true; }
        Assert.StartsWith("Psst!", Popup(prize.popupFeedback));
        JsonObject outlet;
        lock (State) outlet = State.S["outlets"].AsArray().Select(o => o.AsObject()).First(o => (int)o["outlet_id"] == 4);
        string picture = (string)outlet["image1"];
        // With outlet 4's picture emptied, the nearest popup must still open with its name.
        lock (State) outlet["image1"] = "";
        try
        {
            prize.BtnFindNearestOutletClick();
            Assert.True(Game.Until(() => prize.popupNearest.gameObject.activeSelf && prize.txtNearest.text == "Sakura Bento"));
        }
        finally { lock (State) outlet["image1"] = picture; }
        prize.DeactiveNearestPopup();
        // A short wait lets the popup finish closing before the button is pressed again.
        Host.Wait(1.5f);
        prize.BtnFindNearestOutletClick();
        // Once the picture is back, the nearest popup shows a sprite named after its URL.
        Assert.True(Game.Until(() => prize.popupNearest.gameObject.activeSelf && prize.imgNearest.sprite?.name == picture));
        prize.GotoNearestOutlet();
        Assert.True(Game.Until(() => Game.Scene == "NomPage"));
        Assert.Equal(4, GlobalManager.Instance.CurrentResId);
    }

    [Fact]
    public void AnItemPrizeClaimedAlreadySaysSoAndOneThatDoesNotFitIsOutOfSpace()
    {
        // Each customer gets a deep clone because a System.Text.Json node can belong to only one
        // parent, and Notify writes into the object it is given.
        var items = new JsonObject { ["pc_id"] = 3, ["item_ids"] = new JsonArray(24, 25), ["merchant_name"] = "Promo Prizes" };
        JsonObject a = NewCustomer();
        Notify(a, "pc_items", Batch, "You won avatar items!", (JsonObject)items.DeepClone());
        var home = Open(a);
        // One notice with two items gives one row per item.
        var inbox = OpenInbox(home, 2);
        var prize = home.canvasManager.panelRedeemPrize.GetComponent<PanelPrizeRedeem>();
        // Claim opens the item's row, waits for the panel, then presses Redeem and Confirm.
        void Claim(string item)
        {
            inbox.Btn1Click(Row(inbox, item));
            Assert.True(Game.Until(() => prize.txtDayLeft.text == item));
            prize.BtnRedeemClick();
            prize.BtnRedeemClick();
        }
        Claim("Bunny Ears");
        Assert.True(Game.Until(() => prize.txtRedeem.text == "Redeemed"));
        // Once one item of this prize is claimed, claiming the other from the same notice is
        // refused.
        Claim("Halo");
        Assert.True(Game.Until(() => Popup(prize.popupFeedback) == "Oops!: You have claimed this item"));
        Assert.Same(home.popupFeedback, prize.popupFeedback);

        // With an item capacity of 1, the Halo claim is expected to fail for space, and nothing is
        // added.
        JsonObject full = NewCustomer(x => x["item_capacity"] = 1);
        Notify(full, "pc_items", Batch, "You won avatar items!", (JsonObject)items.DeepClone());
        home = Open(full);
        inbox = OpenInbox(home, 2);
        prize = home.canvasManager.panelRedeemPrize.GetComponent<PanelPrizeRedeem>();
        Claim("Halo");
        Assert.True(Game.Until(() => Popup(prize.popupFeedback).StartsWith("Out of Space!: Your backpack has run out of space!")));
        lock (State) Assert.Empty(full["items"].AsArray());
    }

    [Fact]
    public void ClaimingAnAchievementShowsTheBadgeAndReloadsTheCustomer()
    {
        // Achievement 2 in state 1 is shown as ready to claim.
        JsonObject a = NewCustomer(x => x["achievements"].AsArray().Add(new JsonObject { ["achievement_id"] = 2, ["state"] = 1 }));
        var home = Open(a);
        ObjAchievement Shopper() { return Cells<ObjAchievement>(home.panelAchievement).First(o => o.txtName.text == "Window Shopper"); }
        Assert.True(Shopper().btnClaim.gameObject.activeSelf);
        Assert.Equal("100", home.txtCredit.text);
        Shopper().BtnClaimClick();
        // Claiming Window Shopper raises the credits from 100 to 120 and reloads the customer.
        Assert.True(Game.Until(() => home.txtCredit.text == "120"));
        Assert.True(Shopper().imgCompleted.gameObject.activeSelf);
        Assert.False(Shopper().btnClaim.gameObject.activeSelf);
    }

    [Fact]
    public void AFriendRequestPublishedToThisCustomerRaisesTheUnreadCountAndAnAcceptReloadsTheCustomer()
    {
        JsonObject b = NewCustomer(), a = NewCustomer();
        var home = Open(a);
        // About 1.5 s of frames let pending updates settle before the unread count is read.
        Live(() => false, 1500);
        int before = int.Parse(home.txtInboxNumber.text);
        // b's request to a goes through the server call, and the test expects it to reach a's open
        // HomePage on its own.
        State.Call("RequestFriend", new Dictionary<string, string> { ["customer_id"] = Id(b).ToString(), ["friend_id"] = Id(a).ToString(), ["action"] = "1" });
        Assert.True(Live(() => int.Parse(home.txtInboxNumber.text) > before && home.objInboxNumber.activeSelf));
        Assert.True(Live(() => GlobalManager.Instance.Customer.ListFriendRequest.Any(r => r.FriendId == Id(b))));

        // Accepting with action 2 adds b to a's friends, and the reload lists b.
        State.Call("RequestFriend", new Dictionary<string, string> { ["customer_id"] = Id(a).ToString(), ["friend_id"] = Id(b).ToString(), ["action"] = "2" });
        Assert.True(Live(() => GlobalManager.Instance.Customer.Friends.Any(f => f.Id == Id(b)) && Names(home.panelFriend).Contains(Nick(b))));
    }
}
