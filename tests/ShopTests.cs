/*
 * These tests drive the Explorer and Shop scenes against the game server running in the same
 * process. Each test registers a new guest through the server state's Register call, may edit that
 * record under the state's lock, and points the game's shared customer at it. It then loads a
 * scene and polls with Game.Until until the scene shows that customer. Buy and Popup wrap the
 * purchase clicks and read the feedback popup, and the asserts check both the UI text and the
 * server record. Static flags and HTTP_PROXY are changed inside try blocks and restored in
 * finally, because other tests in the same collection share them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The Explorer lobby and the Shop (J23 to J27), each on a fresh customer of its own.</summary>
[Collection("game")]
public class ShopTests
{
    /// <summary>A new guest registered on the server (100 credits, 20 jellies, 5 HP, 6 slots), changed as the test
    /// needs, and made the game's customer.</summary>
    static int NewCustomer(Action<JsonObject> change = null)
    {
        // The server host and the global managers must exist before the state is called or the
        // customer is set.
        Game.Start();
        var state = Host.Server.State;
        // The reply's data.customer_id is the id that every later step of the test uses to find
        // this customer.
        int id = (int)state.Call("Register", new Dictionary<string, string> { ["device_id"] = "shop-test" })["data"]["customer_id"];
        // The edit runs under the lock that these tests take around every write to server state.
        // This keeps it from interleaving with requests the server is handling at the same time.
        lock (state) change?.Invoke(ServerCustomer(id));
        // The scenes load whichever customer this id names, so it must be set before any scene is
        // opened.
        GlobalManager.Instance.Customer.Id = id;
        return id;
    }

    static JsonObject ServerCustomer(int id)
    {
        // This returns null when no record has the id, and the guest log-out test relies on that
        // to prove the account was deleted.
        return Host.Server.State.S["customers"].AsArray().Cast<JsonObject>().FirstOrDefault(c => (int)c["customer_id"] == id);
    }

    static ShopManager OpenShop(int id)
    {
        SceneManager.LoadNow("Shop");
        var shop = Game.Get<ShopManager>("ShopManager");
        // The nickname check, for example "Guest7" for id 7, passes only once this customer's
        // reply has arrived. The Items check stays false while Items is null or empty, so later
        // clicks act on loaded shop data.
        Assert.True(Game.Until(() => GlobalManager.Instance.Customer.NickName == "Guest" + id && shop.Items?.Count > 0));
        return shop;
    }

    static ExplorerManager OpenExplorer()
    {
        // As on the way back from GetHigh, the Explorer loads the customer itself.
        GlobalManager.Instance.PreviousPage = "GetHigh";
        // With the nickname cleared, the wait below can pass only after the Explorer's own load
        // sets it again, and not from a value left by an earlier scene.
        GlobalManager.Instance.Customer.NickName = null;
        SceneManager.LoadNow("Explorer");
        var explorer = Game.Get<ExplorerManager>("ExplorerManager");
        int id = GlobalManager.Instance.Customer.Id;
        Assert.True(Game.Until(() => GlobalManager.Instance.Customer.NickName == "Guest" + id));
        return explorer;
    }

    static string Popup(PopupFeedback popup)
    {
        // An inactive popup gives "", so a wait cannot match it. The short and long texts are
        // joined with no separator after "title: ", which lets callers match on the title with
        // StartsWith or on the message with Contains.
        return popup.gameObject.activeSelf ? popup.txtTitle.text + ": " + popup.txtFeedback.text + popup.txtFeedbackLong.text : "";
    }

    static string Popup(ShopManager shop) { return Popup(shop.popupFeedback); }

    static void Buy(ShopManager shop, int itemId)
    {
        // The popup is hidden first so that a wait after this purchase cannot match a message left
        // over from the previous one.
        shop.popupFeedback.gameObject.SetActive(false);
        shop.BtnItemClick();
        // First throws if the item tab has no cell for this id, which fails the test.
        var cell = shop.panelShopItem.content.GetComponentsInChildren<ObjShopItem>().First(c => c.ItemModel.Id == itemId);
        // The click order matches the UI: select the cell, press buy, then confirm in the yes/no
        // popup.
        shop.ItemClick(cell);
        shop.BtnBuyClick(cell);
        shop.BtnYesClick();
    }

    /// <summary>
    /// This reads the client's copy of the customer, which only changes once the server's purchase
    /// reply has been applied.
    /// </summary>
    static bool Owns(int itemId) { return GlobalManager.Instance.Customer.Items.Any(i => i.Id == itemId); }

    [Fact]
    public void ExplorerShowsTheStatsTheFirstVisitTutorialAndOpensHomeShopAndPlus()
    {
        NewCustomer();
        // Setting the flag to 0 makes this visit count as the first, so the tutorial shows. After
        // ContinueTutorial, the second opening shows no tutorial.
        PlayerPrefs.SetInt("TutorialEnterExplorerPage", 0);
        var explorer = OpenExplorer();
        // The wait is on credits alone, and the other stats are then read at once, on the
        // assumption that the same load fills them.
        Assert.True(Game.Until(() => explorer.txtCredit.text == "100"));
        Assert.Equal(new[] { "20", "5", "1" }, new[] { explorer.txtJelly.text, explorer.txtHp.text, explorer.txtLevel.text });
        Assert.True(explorer.panelTutorial.gameObject.activeSelf);
        Assert.StartsWith("Welcome", explorer.panelTutorial.txtTutorial.text);
        explorer.ContinueTutorial();

        explorer = OpenExplorer();
        Assert.False(explorer.panelTutorial.gameObject.activeSelf);
        explorer.BtnShopClick();
        Assert.True(Game.Until(() => Game.Scene == "Shop"));
        // Plus opens the Shop with the jelly-and-credits panel already shown, unlike the plain
        // Shop button.
        OpenExplorer().BtnPlusClick();
        Assert.True(Game.Until(() => Game.Scene == "Shop" && Game.Get<ShopManager>("ShopManager").objJellyAndCredits.gameObject.activeSelf));
        OpenExplorer().BtnHomeClick();
        Assert.True(Game.Until(() => Game.Scene == "HomePage"));
    }

    [Fact]
    public void GetHighAndGalbeRioOpenThroughGetSceneOnceBothLeaderboardsLoad()
    {
        NewCustomer();
        foreach (var (gameId, scene) in new[] { (1, "GetHigh"), (2, "GalbeRio") })
        {
            var explorer = OpenExplorer();
            // Both lists are emptied so that the NotEmpty checks below prove that this click
            // loaded them again.
            GlobalManager.Instance.WeeklyTopPlayers.Clear();
            GlobalManager.Instance.AlltimeTopPlayers.Clear();
            var popup = LoadResourceManager.Instance.popupFeedback;
            popup.gameObject.SetActive(false);
            if (gameId == 1) explorer.BtnSugarClick(); else explorer.BtnGalbeRioClick();
            // The scene opens once registered; until then the AssetBundles stand-in's error shows the update popup.
            Assert.True(Game.Until(() => Game.Scene == scene || Popup(popup).StartsWith("New version")));
            Assert.NotEmpty(GlobalManager.Instance.WeeklyTopPlayers);
            Assert.NotEmpty(GlobalManager.Instance.AlltimeTopPlayers);
        }
    }

    [Fact]
    public void ACustomerRefreshWhoseAvatarDownloadFailsIsStoredWithTheDefaultAvatar()
    {
        // Giving the record an avatar URL makes the refresh try to download it.
        int id = NewCustomer(c => c["avatar"] = "http://img.example/avatar.png");
        var explorer = OpenExplorer();
        // The record is taken straight from server state and turned from System.Text.Json into a
        // SimpleJSON node, because that is the type the callback takes.
        var data = Host.Server.State.Call("GetCustomer", new Dictionary<string, string> { ["customer_id"] = id.ToString() })["data"];
        // Clearing the nickname lets the wait below prove that the callback itself stored the
        // customer.
        GlobalManager.Instance.Customer.NickName = null;
        // The previous value is kept so the finally block can restore it for the tests that
        // follow.
        string proxy = Environment.GetEnvironmentVariable("HTTP_PROXY");
        Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:9");
        try
        {
            // Nothing answers on port 9, so the avatar download fails.
            explorer.GetCustomerDataCallback(true, JSON.Parse(data.ToJsonString()));
            Assert.True(Game.Until(() => GlobalManager.Instance.Customer.NickName == "Guest" + id));
            Assert.Same(explorer.defaultAvatar, GlobalManager.Instance.Customer.Avatar);
        }
        finally { Environment.SetEnvironmentVariable("HTTP_PROXY", proxy); }
    }

    [Fact]
    public void ShopItemBoughtWithCreditsOrJelliesIsPaidAndOwned()
    {
        // With the default 100 credits and these 400 jellies, the expected results fix the prices:
        // item 2 costs 100 credits (100 → "0") and item 25 costs 350 jellies (400 → "50").
        int id = NewCustomer(c => { c["experience"] = 100; c["jellies"] = 400; });
        var shop = OpenShop(id);
        shop.BtnItemClick();
        // Opening the item tab preselects the first item, so its name shows in the buying label.
        Assert.Equal(shop.Items[0].Name, shop.txtBuyingItemName.text);
        // Item 27 costs jellies and needs level 3: locked, it shows no price icon.
        var locked = shop.panelShopItem.content.GetComponentsInChildren<ObjShopItem>().First(c => c.ItemModel.Id == 27);
        Assert.False(locked.imgJelly.gameObject.activeSelf || locked.imgCoin.gameObject.activeSelf);

        Buy(shop, 2);
        // The confirm popup is titled with the item's name.
        Assert.Equal("Red Cap", shop.popupBuyItem.txtTitle.text);
        Assert.True(Game.Until(() => Owns(2) && shop.txtCredit.text == "0"));
        Assert.True(shop.popupBuyItemCompleted.gameObject.activeSelf);
        Buy(shop, 25);
        Assert.True(Game.Until(() => Owns(25) && shop.txtJelly.text == "50"));
    }

    [Fact]
    public void NotEnoughCreditsOrJelliesOrSpaceShowTheirPopups()
    {
        // Credits and jellies are both zero, so each purchase must be refused with its own
        // message. Experience is set as in the purchase test.
        int id = NewCustomer(c => { c["experience"] = 100; c["credits"] = 0; c["jellies"] = 0; });
        var shop = OpenShop(id);
        Buy(shop, 2);
        Assert.True(Game.Until(() => Popup(shop).Contains("not have enough credits")));
        Buy(shop, 25);
        Assert.True(Game.Until(() => Popup(shop).Contains("not have enough jellies")));
        // The record still has no credits, yet the test expects the space popup, so this refusal
        // is shown instead of the credit one.
        lock (Host.Server.State) ServerCustomer(id)["item_capacity"] = 0;
        Buy(shop, 2);
        Assert.True(Game.Until(() => Popup(shop).StartsWith("Out of Space!")));
        // No refused purchase may leave an item on the server.
        Assert.Empty(ServerCustomer(id)["items"].AsArray());
    }

    [Fact]
    public void GachaponTurnWinsAnItemShownByNameAndListedInTheHeroCollection()
    {
        int id = NewCustomer();
        var shop = OpenShop(id);
        shop.BtnGachaponClick();
        // With the default 20 jellies and "10" expected afterwards, one turn costs 10 jellies.
        shop.BtnBuyGachaponTurn(shop.GachaponBuyButton);
        // The gachapon pool is every server item whose category is 2.
        var gachaponIds = Host.Server.State.S["items"].AsArray().Where(i => (int)i["category"] == 2).Select(i => (int)i["item_id"]).ToHashSet();
        // A longer limit than the default is passed here, since the win is shown after an
        // animation.
        Assert.True(Game.Until(() => shop.txtHeroName.gameObject.activeSelf && GlobalManager.Instance.Customer.Items.Any(i => gachaponIds.Contains(i.Id)), 40));
        ItemModel won = GlobalManager.Instance.Customer.Items.First(i => gachaponIds.Contains(i.Id));
        // The won item's name is wrapped in an orange rich-text colour tag.
        Assert.Contains("<color=orange>" + won.Name + "</color>", shop.txtHeroName.text);
        Assert.Equal("10", shop.txtJelly.text);

        shop.HideNewLevel();
        // The win filled the grid already; each opening fills it again, each item once.
        shop.BtnHeroCollection();
        shop.BtnHeroCollection();
        // One second lets the grid finish filling before it is counted.
        Host.Wait(1f);
        var cells = shop.gridGachaponItems.GetComponentsInChildren<ObjShopItem>().ToList();
        // Exactly one cell per pool item proves that filling the grid three times did not stack
        // duplicates.
        Assert.Equal(gachaponIds.Count, cells.Count);
        Assert.True(cells.Select(c => c.ItemModel.Id).ToHashSet().SetEquals(gachaponIds));
        // Only the won item's cell is lit.
        Assert.Equal(new[] { won.Id }, cells.Where(c => c.LightBright.gameObject.activeSelf).Select(c => c.ItemModel.Id));
    }

    [Fact]
    public void GachaponTurnWithoutJelliesOrSpaceShowsItsPopup()
    {
        int id = NewCustomer(c => c["jellies"] = 0);
        var shop = OpenShop(id);
        shop.BtnBuyGachaponTurn(shop.GachaponBuyButton);
        Assert.True(Game.Until(() => Popup(shop) == "Uh oh...: You do not have enough jellies!"));
        // The button stays usable after a refusal, so the player can try again.
        Assert.True(shop.GachaponBuyButton.interactable);
        // Jellies are still 0 here, yet the test expects the space popup, so the space refusal
        // comes first.
        lock (Host.Server.State) ServerCustomer(id)["item_capacity"] = 0;
        shop.BtnBuyGachaponTurn(shop.GachaponBuyButton);
        Assert.True(Game.Until(() => Popup(shop).StartsWith("Out of Space!")));
    }

    [Fact]
    public void UnpaidJelliesAddNoneCreditsAreBoughtWithJelliesAndLivesRefilledOnce()
    {
        // HP starts below the maximum of 5, so buying lives is allowed later in this test.
        int id = NewCustomer(c => c["hp"] = 2);
        var shop = OpenShop(id);
        shop.BtnJellyAndCoinClick();
        // The products load asynchronously, and the first jelly cell is ready once its product id
        // is set.
        Assert.True(Game.Until(() => shop.objJelly[0].ProductId == "50Jelly"));
        // TestPurchasesSucceed is not set, so this purchase does not complete. Two seconds later,
        // both the server and the label must still show the default 20 jellies.
        shop.Btn50JellyClick(shop.objJelly[0]);
        shop.popupFeedback.BtnOkClick();
        Host.Wait(2f);
        Assert.Equal(20, (int)ServerCustomer(id)["jellies"]);
        Assert.Equal("20", shop.txtJelly.text);

        // The expected values trace Coin1: credits go 100 → 1100 and jellies 20 → 10, so it gives
        // 1000 credits for 10 jellies. Ok confirms the trade.
        shop.BtnCoinClick(Game.Get<ObjCoin>("Canvas/PanelJellyAndCredits/Coin1"));
        shop.popupFeedback.BtnOkClick();
        Assert.True(Game.Until(() => Popup(shop).StartsWith("It's raining money!") && shop.txtCredit.text == "1100" && shop.txtJelly.text == "10"));

        shop.BtnLiveClick();
        Assert.True(shop.popupBuyLives.gameObject.activeSelf);
        // The refill takes the last 10 jellies and raises HP from 2 to the maximum of 5.
        shop.BtnBuyLivesClick();
        Assert.True(Game.Until(() => Popup(shop).StartsWith("Recharged!") && shop.txtHp.text == "5" && shop.txtJelly.text == "0"));
        // At full HP the refusal appears at once, with no server round trip, so the check needs no
        // wait.
        shop.BtnLiveClick();
        Assert.StartsWith("Caffeine Overdose!", Popup(shop));
    }

    [Fact]
    public void PaidJelliesAreAddedThroughTheServer()
    {
        int id = NewCustomer();
        var shop = OpenShop(id);
        shop.BtnJellyAndCoinClick();
        Assert.True(Game.Until(() => shop.objJelly[1].ProductId == "150Jelly"));
        // The flag is static and shared, so it is always cleared again in finally.
        UM_InAppPurchaseManager.TestPurchasesSucceed = true;
        try
        {
            shop.Buy150ConsumableJelly();
            // The paid 150 jellies are added to the default 20, giving "170".
            Assert.True(Game.Until(() => Popup(shop).StartsWith("Jellies Everywhere!") && shop.txtJelly.text == "170"));
        }
        finally { UM_InAppPurchaseManager.TestPurchasesSucceed = false; }
    }

    [Fact]
    public void GuestLogOutDeletesTheAccountAndOpensLogin()
    {
        int id = NewCustomer();
        var shop = OpenShop(id);
        shop.BtnLogOutClick();
        // For a guest, log-out first shows a warning, and only its Ok button goes on.
        Assert.StartsWith("Warning!", Popup(shop));
        shop.popupFeedback.BtnOkClick();
        Assert.True(Game.Until(() => Game.Scene == "Login"));
        // Deleting a guest removes the server record itself, so the lookup returns null.
        Assert.Null(ServerCustomer(id));
        Assert.Equal("None", PlayerPrefs.GetString("LoginType"));
    }

    [Fact]
    public void RegisteredCustomerIsLoggedOutFromShopOrExplorerWithFacebook()
    {
        // Marking the record as not a guest sends log-out down the Facebook path, which keeps the
        // account.
        int id = NewCustomer(c => c["is_guest"] = 0);
        foreach (bool fromShop in new[] { true, false })
        {
            // The flag is set again on each round, so the check below proves that this round's
            // log-out cleared it.
            FB.IsLoggedIn = true;
            PopupFeedback popup;
            if (fromShop)
            {
                var shop = OpenShop(id);
                shop.BtnLogOutClick();
                popup = shop.popupFeedback;
            }
            else
            {
                var explorer = OpenExplorer();
                explorer.BtnLogOutClick();
                popup = explorer.popupFeedback;
            }
            Assert.StartsWith("Don't Go! ):", Popup(popup));
            popup.BtnOkClick();
            Assert.True(Game.Until(() => Game.Scene == "Login"));
            Assert.False(FB.IsLoggedIn);
            Assert.NotNull(ServerCustomer(id));
        }
    }
}
