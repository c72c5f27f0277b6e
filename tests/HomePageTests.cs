/*
 * These tests drive the home page scene against the in-process game server. Each test registers a
 * new guest, edits that guest's JSON record, points GlobalManager at it and loads the HomePage
 * scene. It then calls UI handlers directly and polls with Game.Until until the screen and the
 * server record agree. Every read or write of server JSON here happens under a lock on the server
 * state object, the same lock NewCustomer holds while it edits. The returned record is the live
 * node inside the server state, so later asserts on it see what the server has written since.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Putting the class in the xUnit "game" collection runs its tests one after another, never
/// alongside other tests in that collection, since they all share one game and one server.
/// </summary>
[Collection("game")]
public class HomePageTests
{
    /// <summary>A fresh guest on the server, so no other test's data is touched; edit changes its record.</summary>
    static JsonObject NewCustomer(System.Action<JsonObject> edit = null)
    {
        // Runs before Host.Server.State is read on the next line, so the server that handles
        // Register is in place.
        Game.Start();
        ServerState state = Host.Server.State;
        // Register creates a new customer for this device id and answers with JSON whose
        // data.customer_id is the key used to find the record below.
        int id = (int)state.Call("Register", new Dictionary<string, string> { ["device_id"] = "home-tests" })["data"]["customer_id"];
        // The record is looked up and edited inside the lock, so the edit is finished before the
        // scene loads and reads it.
        lock (state)
        {
            // First throws if Register's id is not in the customers array, which fails the test at
            // once.
            JsonObject c = Customers().First(x => (int)x["customer_id"] == id);
            edit?.Invoke(c);
            return c;
        }
    }

    /// <summary>
    /// Enumerates the live customers array, so callers hold the state lock; NewCustomer does, and
    /// Own runs inside its edit callback.
    /// </summary>
    static IEnumerable<JsonObject> Customers() { return Host.Server.State.S["customers"].AsArray().Select(x => x.AsObject()); }

    static void Own(JsonObject c, int itemId, bool equipped)
    {
        // The new ci_id is one above the highest ci_id across every customer's items, so it never
        // clashes with another record; DefaultIfEmpty(0) makes the first one 1. Example: if the
        // highest is 41, the new row gets 42.
        int ciId = Customers().SelectMany(x => x["items"].AsArray()).Select(x => (int)x["ci_id"]).DefaultIfEmpty(0).Max() + 1;
        // current_item 1 marks the item as equipped and 0 as only owned; the equip tests below
        // read this flag back.
        c["items"].AsArray().Add(new JsonObject { ["ci_id"] = ciId, ["item_id"] = itemId, ["current_item"] = equipped ? 1 : 0 });
    }

    static JsonObject Owned(JsonObject c, int itemId)
    {
        // Returns null when the customer no longer owns the item, which is how the sell and delete
        // checks see a removal.
        lock (Host.Server.State) return c["items"].AsArray().Select(x => x.AsObject()).FirstOrDefault(x => (int)x["item_id"] == itemId);
    }

    static HomePageManager Open(JsonObject c)
    {
        // Empties this preference so a value left by an earlier test does not carry into the newly
        // loaded scene.
        PlayerPrefs.SetString("GalnotorMakeRedemptionTime", string.Empty);
        GlobalManager.Instance.Customer.Id = (int)c["customer_id"];
        // A large recharge interval keeps HP from ticking during a test; the first test lowers it
        // on purpose to watch one tick.
        GlobalManager.Instance.TimeRechargeHP = 1000;
        SceneManager.LoadNow("HomePage");
        var home = Game.Get<HomePageManager>("HomePageManager");
        // ReadyForAnimate is the signal that the page has finished loading; handlers are only
        // called after it turns true.
        Assert.True(Game.Until(() => home.ReadyForAnimate));
        return home;
    }

    static ObjItem Cell(InventoryManager inventory, System.Func<ItemModel, bool> which)
    {
        // Picks the first inventory cell whose item model matches; First throws if none does.
        return inventory.panelItem.content.GetComponentsInChildren<ObjItem>().First(o => which(o.ItemModel));
    }

    [Fact]
    public void HomePageShowsCreditsHpWithItsTimerAndTheUnreadCountAndHpRechargesAndSyncs()
    {
        // 345 credits and 2 HP are set on the server so the page can be checked against known
        // values.
        JsonObject c = NewCustomer(x => { x["credits"] = 345; x["hp"] = 2; });
        int id = (int)c["customer_id"];
        // Adds one read and one unread message for this guest; cn_id is 9000 + id*2 + view, so ids
        // differ per customer (id 5 gives 9010 and 9011).
        lock (Host.Server.State)
            foreach (int view in new[] { 0, 1 })
                Host.Server.State.S["notifications"].AsArray().Add(new JsonObject
                {
                    ["cn_id"] = 9000 + id * 2 + view, ["customer_id"] = id, ["created_at"] = "2024-05-01 09:00:00", ["type"] = "message", ["delete"] = 0,
                    ["content"] = "Hello", ["view"] = view, ["claim"] = 0,
                    ["data"] = new JsonObject { ["content_exist"] = true, ["header"] = "Hi", ["message"] = "Hello", ["cm_id"] = 1, ["credits"] = 0 },
                });
        // A pending friend request (status 0) to this guest is added as well; with the two
        // messages, the test expects the inbox badge to read 2.
        lock (Host.Server.State)
            Host.Server.State.S["friend_requests"].AsArray().Add(new JsonObject
            {
                ["fr_id"] = 9000 + id, ["customer_id"] = 3, ["friend_id"] = id, ["status"] = 0, ["notify"] = 0, ["action_at"] = "2024-05-01 09:00:00",
            });
        var home = Open(c);
        var hp = Game.Get<HpBarRecharge>("Canvas/HpBar");
        Assert.True(Game.Until(() => home.txtInboxNumber.text == "2"));
        Assert.True(home.objInboxNumber.activeSelf);
        Assert.Equal("345", home.txtCredit.text);
        Assert.Equal("2", hp.txtHp.text);
        // The HP timer text has to be two digits, a colon and two digits.
        Assert.Matches(@"^\d\d:\d\d$", hp.txtCount.text);

        // Lowering the interval to 1.5 lets one HP tick fit in the 3 second wait; checking c["hp"]
        // as well confirms the new value of 3 reached the server record.
        GlobalManager.Instance.TimeRechargeHP = 1.5f;
        Assert.True(Game.Until(() => hp.txtHp.text == "3" && (int)c["hp"] == 3, 3f));
    }

    [Fact]
    public void PetIsHappyWhenTappedAnnoyedAtFifteenTapsPlaysWhenHeldGetsBoredWalksJumpsAndIsHungryAtOneHp()
    {
        var home = Open(NewCustomer());
        var pet = Game.Get<GalnotorManager>("Canvas/Galnotor/Pet");
        var touch = pet.GetComponent<GalnotorInteraction>();
        // Pointer handlers are called with null event data; one tap must make the pet Happy on the
        // next frame and then let it settle back to Idle.
        touch.OnPointerClick(null);
        Host.Frames(1);
        Assert.Equal(GalnotorManager.GalnotorState.Happy, pet.State);
        Assert.Equal("Happy", pet.galnotorAnimator.CurrentState);
        Assert.True(Game.Until(() => pet.State == GalnotorManager.GalnotorState.Idle, 2f));

        // Fourteen more taps plus the first one make fifteen, the count at which the pet turns
        // Annoyed.
        for (int i = 0; i < 14; i++) touch.OnPointerClick(null);
        Assert.Equal(GalnotorManager.GalnotorState.Annoyed, pet.State);
        Assert.True(Game.Until(() => pet.State == GalnotorManager.GalnotorState.Idle, 3f));

        // Holding the pointer down must switch to Play within 1.5 s, and after release the pet
        // must reach Bored within 17 s.
        touch.OnPointerDown(null);
        Assert.True(Game.Until(() => pet.State == GalnotorManager.GalnotorState.Play, 1.5f));
        touch.OnPointerUp(null);
        Assert.True(Game.Until(() => pet.State == GalnotorManager.GalnotorState.Bored, 17f));

        // Walking stops once at path point 2, and the walk timer sets it going again after five seconds.
        pet.State = GalnotorManager.GalnotorState.Walk;
        Assert.True(Game.Until(() => pet.galnotorWalk.IsStoppingOnEdge && pet.State == GalnotorManager.GalnotorState.Idle, 8f));
        Assert.True(Game.Until(() => pet.galnotorWalk.CurrentPoint == 3, 7f));
        pet.State = GalnotorManager.GalnotorState.Idle;
        // Jump(true) sets Hyped at once; the wait then needs both canJump cleared and the state
        // back at Idle.
        pet.galnotorJump.Jump(true);
        Assert.Equal(GalnotorManager.GalnotorState.Hyped, pet.State);
        Assert.True(Game.Until(() => !pet.galnotorJump.canJump && pet.State == GalnotorManager.GalnotorState.Idle, 5f));

        // HP is lowered on the client and a frame passes before the tap, so the tap sees 1 HP and
        // gives Hungry1; raising HP to 2 must return the pet to Idle within a second.
        GlobalManager.Instance.Customer.Hp = 1;
        Host.Frames(1);
        touch.OnPointerClick(null);
        Host.Frames(1);
        Assert.Equal(GalnotorManager.GalnotorState.Hungry1, pet.State);
        GlobalManager.Instance.Customer.Hp = 2;
        Assert.True(Game.Until(() => pet.State == GalnotorManager.GalnotorState.Idle, 1f));
    }

    [Fact]
    public void InventoryEquipsUnequipsSellsDeletesAndBuysASlotAndThePanelAgreesWithTheServer()
    {
        // Six owned items with 2 and 12 equipped; with the default capacity the counter reads 6/6.
        JsonObject c = NewCustomer(x => { Own(x, 2, true); Own(x, 12, true); Own(x, 3, false); Own(x, 18, false); Own(x, 23, false); Own(x, 53, false); });
        var home = Open(c);
        var inventory = home.inventoryManager;
        Transform look = GameObject.FindGameObjectWithTag("GalnotorAnimation").transform;
        // Equipped items show as clones under named anchors (Top, RightHand, Behind) of the object
        // tagged GalnotorAnimation.
        Assert.Equal("Item2(Clone)", look.Find("Top").GetChild(0).name);
        Assert.Equal("Item12(Clone)", look.Find("RightHand").GetChild(0).name);
        Assert.Equal("Owned 6/6", home.txtOwned.text);

        // Item 3 also goes on the Top anchor, so equipping it must clear the equipped flag of item
        // 2 in the server record.
        Cell(inventory, m => m.Id == 3).BtnItemClick();
        inventory.BtnEquipClick();
        Assert.Equal("Equipped", inventory.panelClickEquipText.text);
        Assert.True(Game.Until(() => (int)Owned(c, 3)["current_item"] == 1 && (int)Owned(c, 2)["current_item"] == 0));
        inventory.BtnUnequipClick(false);
        Assert.True(Game.Until(() => (int)Owned(c, 12)["current_item"] == 0 && look.Find("RightHand").childCount == 0));
        inventory.BtnPanelClickClose();
        Assert.True(Game.Until(() => !inventory.panelClick.gameObject.activeSelf));
        // The rolling pin has a back piece, which goes when the spoon (without one) takes its place.
        Cell(inventory, m => m.Id == 18).BtnItemClick();
        inventory.BtnEquipClick();
        Assert.True(Game.Until(() => (int)Owned(c, 18)["current_item"] == 1 && look.Find("Behind").childCount == 1));
        inventory.BtnPanelClickClose();
        Assert.True(Game.Until(() => !inventory.panelClick.gameObject.activeSelf));
        Cell(inventory, m => m.Id == 12).BtnItemClick();
        inventory.BtnEquipClick();
        Assert.True(Game.Until(() => (int)Owned(c, 12)["current_item"] == 1 && look.Find("Behind").childCount == 0));
        // Pressing equip on an item already equipped unequips it; CurrentItemHand of -1 means the
        // hand is empty.
        inventory.BtnEquipClick();
        Assert.True(Game.Until(() => (int)Owned(c, 12)["current_item"] == 0));
        Assert.Equal(-1, GlobalManager.Instance.Customer.CurrentItemHand);

        inventory.BtnPanelClickClose();
        Assert.True(Game.Until(() => !inventory.panelClick.gameObject.activeSelf));
        Cell(inventory, m => m.Id == 3).BtnItemClick();
        // The chef hat sells for 75 credits, so the default 100 becomes 175 once the server has
        // removed the item.
        inventory.BtnSellItemClick();
        Assert.Equal("Sell Chef Hat for 75 Credits", inventory.txtSellQuestion.text);
        inventory.SellItem();
        Assert.True(Game.Until(() => home.txtOwned.text == "Owned 5/6" && Owned(c, 3) == null && (int)c["credits"] == 175));
        Assert.Equal(0, look.Find("Top").childCount);
        // The jelly balance is read before the sale so the gain of 2000 can be checked without
        // knowing the starting amount.
        int jellies = (int)c["jellies"];
        Cell(inventory, m => m.Id == 53).BtnItemClick();
        inventory.BtnSellItemClick();
        Assert.Equal("Sell Rare Capsule Toy 53 for 2000 Jellies", inventory.txtSellQuestion.text);
        inventory.SellItem();
        Assert.True(Game.Until(() => home.txtOwned.text == "Owned 4/6" && Owned(c, 53) == null && (int)c["jellies"] == jellies + 2000));
        // Credits stay at 175, so the capsule sale pays only in jellies.
        Assert.Equal(175, (int)c["credits"]);
        Cell(inventory, m => m.Id == 23).BtnItemClick();
        Assert.True(inventory.panelClickDeleteBtn.gameObject.activeSelf);
        // BtnDeleteItemClick opens the confirmation and DeleteItem carries it out; the counter
        // then drops to 3/6.
        inventory.BtnDeleteItemClick();
        inventory.DeleteItem();
        Assert.True(Game.Until(() => home.txtOwned.text == "Owned 3/6" && Owned(c, 23) == null));

        // The cell with SlotType 3 is the buy-slot cell; buying it raises capacity from 6 to 7 on
        // both the screen and the server.
        Cell(inventory, m => m.SlotType == 3).BtnItemClick();
        Assert.True(inventory.panelBuySlot.gameObject.activeSelf);
        inventory.BtnPurchaseSlotClick();
        Assert.True(Game.Until(() => home.txtOwned.text == "Owned 3/7" && (int)c["item_capacity"] == 7));
        // SlotType 0 or 1 picks the item cells and leaves out the slot cell; their sorted ids must
        // equal the server's list, which leaves 2, 12 and 18.
        int[] shown = inventory.panelItem.content.GetComponentsInChildren<ObjItem>().Where(o => o.ItemModel.SlotType <= 1).Select(o => o.ItemModel.Id).OrderBy(i => i).ToArray();
        lock (Host.Server.State) Assert.Equal(c["items"].AsArray().Select(x => (int)x["item_id"]).OrderBy(i => i).ToArray(), shown);
        Assert.Equal(new[] { 2, 12, 18 }, shown);
    }

    [Fact]
    public void SettingsStoreEachToggleResetTheTutorialsAndOpenAboutPrivacyAndTerms()
    {
        var home = Open(NewCustomer(x => x["nickname"] = "Setter"));
        var settings = home.canvasManager.settingPageManager;
        // canvases[0] is the home canvas and canvases[1] the settings one; the switch must hide
        // the first and show the second.
        home.canvasManager.ActiveSettingPage();
        Assert.True(Game.Until(() => !home.canvasManager.canvases[0].activeSelf && home.canvasManager.canvases[1].activeSelf));
        Assert.Equal("Setter", settings.txtProfileName.text);

        string[] keys = { "Notification", "BgmSound", "FxSound", "SyncContact" };
        var sliders = settings.GetComponentsInChildren<SettingSlider>();
        // Slider order matches keys, and ChangeValue(type) flips its preference; the asserts need
        // each to start at 0, go to 1, then back to 0.
        for (int type = 1; type <= 4; type++)
        {
            sliders[type - 1].ChangeValue(type);
            Assert.Equal(1, PlayerPrefs.GetInt(keys[type - 1]));
            sliders[type - 1].ChangeValue(type);
            Assert.Equal(0, PlayerPrefs.GetInt(keys[type - 1]));
        }

        string[] flags = { "FirstTimeSendScore", "TutorialClickNomButton", "TutorialEnterNomPage", "TutorialTapRestaurantCard", "TutorialTapCheckIn",
            "TutorialEnterGetHigh", "TutorialEnterGalbeRio", "TutorialEnterExplorerPage", "TutorialClickExplorerButton" };
        // Current values of every flag plus ReadTutorialBefore are saved and put back in finally,
        // so the reset does not leak into later tests.
        var kept = flags.Append("ReadTutorialBefore").ToDictionary(k => k, k => PlayerPrefs.GetInt(k));
        try
        {
            foreach (string flag in flags) PlayerPrefs.SetInt(flag, 1);
            // The reset asks for confirmation first; only BtnOkClick clears the flags, and
            // ReadTutorialBefore is expected to stay at 1.
            settings.BtnTutorialResetClick();
            Assert.Equal("Do you wish to reset all the tutorials?", settings.popupFeedback.txtFeedback.text);
            settings.popupFeedback.BtnOkClick();
            Assert.All(flags, flag => Assert.Equal(0, PlayerPrefs.GetInt(flag)));
            Assert.Equal(1, PlayerPrefs.GetInt("ReadTutorialBefore"));
            Assert.Equal("Reset Successful!", settings.popupFeedback.txtFeedback.text);
        }
        finally { foreach (var k in kept) PlayerPrefs.SetInt(k.Key, k.Value); }

        settings.BtnAboutUsClick();
        // The About page slides in and has arrived when its anchored position reaches zero.
        Assert.True(Game.Until(() => settings.pageAboutUs.anchoredPosition == Vector2.zero));
        settings.BtnPrivacyClick();
        settings.BtnTermOfServiceClick();
        // Application.OpenedUrls records each URL the game asked to open, so both document links
        // can be checked without a browser.
        Assert.Contains("http://docs.example/terms/Privacy_Policy.pdf", Application.OpenedUrls);
        Assert.Contains("http://docs.example/terms/Terms_and_Conditions.pdf", Application.OpenedUrls);
    }

    [Fact]
    public void ProfilePageShowsTheProfileAndTakesAnAvatarFromTheGallery()
    {
        var home = Open(NewCustomer(x =>
        {
            x["nickname"] = "Profiled"; x["full_name"] = "Pro Filed"; x["birthday"] = "1999-09-09"; x["mobile"] = "+6591110000"; x["email"] = "pro@mail.example";
        }));
        var profile = home.canvasManager.settingProfileManager;
        // The fields are checked right after the switch, while the wait below covers the canvas
        // change to the profile canvas (index 2).
        home.canvasManager.ActiveProfilePage();
        Assert.Equal(new[] { "Profiled", "Pro Filed", "1999-09-09", "+6591110000", "pro@mail.example" },
            new[] { profile.txtNickName.text, profile.txtFullName.text, profile.txtBirthday.text, profile.txtMobile.text, profile.txtEmail.text });
        Assert.Equal("DefaultAvatar", profile.imgAvatar.sprite.name);
        Assert.True(Game.Until(() => home.canvasManager.canvases[2].activeSelf && !home.canvasManager.canvases[0].activeSelf));

        // GetImage takes a picture from the gallery; it has loaded once the avatar sprite's
        // texture is named "gallery".
        profile.GetComponent<EditAvatar>().GetImage();
        Assert.True(Game.Until(() => profile.imgAvatar.sprite.texture != null && profile.imgAvatar.sprite.texture.name == "gallery"));
    }

    [Fact]
    public void MapPageMarksTheOutletsAndRemovesTheMarkersOnLeave()
    {
        var home = Open(NewCustomer());
        OnlineMaps map = home.canvasManager.mapPageManager.map;
        home.canvasManager.ActiveMapPage();
        // Markers appear only after the outlets load, so the wait is for at least one.
        Assert.True(Game.Until(() => map.markers.Count > 0));
        var outlets = GlobalManager.Instance.Outlets;
        // Each marker's position is the outlet's (longitude, latitude) in the same order as
        // GlobalManager's outlet list.
        Assert.Equal(outlets.Select(o => new Vector2(o.Location.longitude, o.Location.latitude)), map.markers.Select(m => m.position));
        home.canvasManager.DeactiveMapPage();
        // Leaving the map page removes every marker.
        Assert.Empty(map.markers);
    }

    [Fact]
    public void TopBarShowsTheWeeklyRankingAndFlipsToTheRealPrizeAdvert()
    {
        Open(NewCustomer());
        var top = Game.Get<TopBar>("Canvas/TopBar");
        top.BtnWeeklyRankingClick();
        Assert.True(top.panelTopRanking.gameObject.activeSelf);
        top.BtnRealPrizeClick();
        // The real-prize panel counts as shown once it is active and its image sprite has been
        // set; the ranking panel then has to close.
        Assert.True(Game.Until(() => top.panelTopRealPrize.gameObject.activeSelf && top.panelTopRealPrizeImage.sprite != null));
        Assert.True(Game.Until(() => !top.panelTopRanking.gameObject.activeSelf));

        // An advert link that is not absolute, or whose image cannot be fetched, still takes the loading overlay away.
        var fader = Host.Find("Canvas/FaderPanel");
        string ad;
        // The advert link is saved under the lock and restored in finally, so later tests see the
        // server's own value.
        lock (Host.Server.State) ad = (string)Host.Server.State.S["real_prize_ad"];
        try
        {
            // One link is relative and one points at a host that cannot be reached; in both cases
            // the fader shows at once and then has to hide, and the link names the failing case.
            foreach (string link in new[] { "prize_ad.png", "http://down.invalid/prize_ad.png" })
            {
                lock (Host.Server.State) Host.Server.State.S["real_prize_ad"] = link;
                top.BtnRealPrizeClick();
                Assert.True(fader.activeSelf);
                Assert.True(Game.Until(() => !fader.activeSelf), link);
            }
        }
        finally { lock (Host.Server.State) Host.Server.State.S["real_prize_ad"] = ad; }
    }

    [Fact]
    public void AProfileMarkLeftByAnotherPageOpensTheProfilePageOnceAndTheInboxPopupAnswerOpensIt()
    {
        JsonObject c = NewCustomer();
        // This flag, left by another page, must open the profile canvas on load and be reset to 0
        // so it acts once.
        PlayerPrefs.SetInt("fromLeaderBoardClick", 1);
        var home = Open(c);
        Assert.True(Game.Until(() => home.canvasManager.canvases[2].activeSelf && !home.canvasManager.canvases[0].activeSelf));
        Assert.Equal(0, PlayerPrefs.GetInt("fromLeaderBoardClick"));

        // Reopening with the flag already at 0 must leave the profile canvas closed after a
        // second.
        home = Open(c);
        Host.Wait(1f);
        Assert.False(home.canvasManager.canvases[2].activeSelf);
        // With the popup shown, GoToProfileSetting must hide it and open the profile canvas.
        home.popupFeedback.gameObject.SetActive(true);
        home.GoToProfileSetting();
        Assert.False(home.popupFeedback.gameObject.activeSelf);
        Assert.True(Game.Until(() => home.canvasManager.canvases[2].activeSelf));
    }

    [Fact]
    public void ASlotBoughtWithoutJelliesKeepsTheCapacityAndClosesThePanel()
    {
        // With no jellies the slot purchase fails: the panel closes, the button can be pressed
        // again, and capacity stays 6 on both client and server.
        JsonObject c = NewCustomer(x => x["jellies"] = 0);
        var inventory = Open(c).inventoryManager;
        Cell(inventory, m => m.SlotType == 3).BtnItemClick();
        inventory.BtnPurchaseSlotClick();
        Assert.True(Game.Until(() => !inventory.panelBuySlot.gameObject.activeSelf));
        Assert.True(inventory.btnPurchaseSlot.interactable);
        Assert.Equal(6, GlobalManager.Instance.Customer.ItemCapacity);
        Assert.Equal(6, (int)c["item_capacity"]);
    }
}
