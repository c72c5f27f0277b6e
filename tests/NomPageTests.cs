/*
 * These tests cover the NomPage scene: the outlet list, search filters, the outlet page, check-in,
 * deal redemption and the gachapon. Each registers a fresh guest and fixes the preferences the
 * page reads. It then loads the scene and waits until every outlet has a card before calling
 * handlers and polling with Game.Until. The device location is faked by writing
 * Input.location.lastData, with At setting it to an outlet's coordinates. Dispose, which xUnit
 * calls after each test, writes back the value captured when the class was first used. Server JSON
 * is read and written under a lock on the server state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("game")]
public class NomPageTests : IDisposable
{
    /// <summary>
    /// Captured once, when the type is first used, before any test moves the device.
    /// </summary>
    static readonly LocationInfo Home = Input.location.lastData;

    /// <summary>
    /// Runs after each test, so an outlet location set by At does not carry into the next test,
    /// where "too far away" checks rely on it.
    /// </summary>
    public void Dispose() { Input.location.lastData = Home; }

    /// <summary>A fresh guest on the server (100 credits), so no other test's data is touched; edit changes its record.</summary>
    static JsonObject NewCustomer(Action<JsonObject> edit = null)
    {
        Game.Start();
        ServerState state = Host.Server.State;
        // Register gives a new customer with 100 credits by default; the credit checks below start
        // from that number.
        int id = (int)state.Call("Register", new Dictionary<string, string> { ["device_id"] = "nompage-tests" })["data"]["customer_id"];
        lock (state)
        {
            JsonObject c = Server("customers").First(x => (int)x["customer_id"] == id);
            edit?.Invoke(c);
            return c;
        }
    }

    static IEnumerable<JsonObject> Server(string list) { return Host.Server.State.S[list].AsArray().Select(x => x.AsObject()); }

    /// <summary>
    /// Reads the live server balance under the lock, so polling sees the server's updates.
    /// </summary>
    static int Credits(JsonObject c) { lock (Host.Server.State) return (int)c["credits"]; }

    /// <summary>Stands the device at the outlet.</summary>
    static void At(int outletId)
    {
        JsonObject o = Server("outlets").First(x => (int)x["outlet_id"] == outletId);
        // Only latitude and longitude are set; the page compares them with the outlet to decide
        // whether the device is close enough.
        Input.location.lastData = new LocationInfo { latitude = (float)o["latitude"], longitude = (float)o["longitude"] };
    }

    static NomPageManager Open(JsonObject c)
    {
        // The same preferences are set before every load, so each test starts from the same values
        // whatever earlier tests left behind.
        PlayerPrefs.SetInt("TutorialTapRestaurantCard", 1);
        PlayerPrefs.SetInt("TutorialTapCheckIn", 1);
        PlayerPrefs.SetInt("HasFavoritedAnOutlet", 1);
        PlayerPrefs.SetString("GalnotorMakeRedemptionTime", string.Empty);
        PlayerPrefs.SetInt("GalnotorMakeRedemptionOutlet", 0);
        PlayerPrefs.SetInt("RedeemFreeGachapon", 0);
        GlobalManager.Instance.Customer.Id = (int)c["customer_id"];
        // An empty PreviousPage2 makes the scene show the outlet list; OpenedForOneOutlet sets it
        // to HomePage to jump straight to one outlet.
        GlobalManager.Instance.PreviousPage2 = string.Empty;
        SceneManager.LoadNow("NomPage");
        var nom = Game.Get<NomPageManager>("Canvas/NomPageManager");
        // Ready once all outlet pages have been requested and there is one active card per loaded
        // outlet.
        Assert.True(Game.Until(() => GlobalManager.Instance.HasRequestedAllOulets && Cards(nom).Count == GlobalManager.Instance.Outlets.Count));
        return nom;
    }

    static List<ObjDiscount> Cards(NomPageManager nom)
    {
        // Inactive cells are left out so only cards in use are counted.
        return nom.restaurantPanel.content.GetComponentsInChildren<ObjDiscount>().Where(o => o.gameObject.activeInHierarchy).ToList();
    }

    /// <summary>
    /// Sorted by name so filter results can be compared whatever order the list shows them in.
    /// </summary>
    static string[] Names(NomPageManager nom) { return Cards(nom).Select(o => o.txtName.text).OrderBy(n => n).ToArray(); }

    /// <summary>Taps the outlet's card and waits for its page with its deals.</summary>
    static ResPageManager OpenOutlet(NomPageManager nom, int outletId)
    {
        nom.RestaurantClick(Cards(nom).First(o => o.OutletId == outletId));
        var res = nom.resPageManager;
        int deals;
        // Counts the outlet's active deals (status 1) on the server; the page is ready once its
        // name is filled and it holds that many deal models.
        lock (Host.Server.State) deals = Server("discounts").Count(d => (int)d["outlet_id"] == outletId && (int)d["status"] == 1);
        Assert.True(Game.Until(() => res.txtName.text != "" && res.DiscountModels.Count == deals));
        return res;
    }

    static ResPageDiscountObj Deal(ResPageManager res, int index)
    {
        // Picks the deal row whose Id equals index; the tests use 0 for an outlet's first deal.
        return res.discountContent.GetComponentsInChildren<ResPageDiscountObj>().First(d => d.Id == index);
    }

    static string Popup(PopupFeedback popup)
    {
        // A hidden popup gives "", so callers can poll until any text appears.
        if (!popup.gameObject.activeSelf) return "";
        // Builds "Title: text", taking the long text field when the short one is hidden, e.g.
        // "Beep Boop!: Please select at least one filter!".
        return popup.txtTitle.text + ": " + (popup.txtFeedback.gameObject.activeSelf ? popup.txtFeedback.text : popup.txtFeedbackLong.text);
    }

    static bool Moves(RectTransform page)
    {
        // True if the page moves within half a second of the call, which is how the wrong-PIN
        // shake is detected.
        Vector2 start = page.anchoredPosition;
        return Game.Until(() => page.anchoredPosition != start, 0.5f);
    }

    [Fact]
    public void OutletsAreListedNearestFirstAndTheEndOfTheListFetchesTheNextPage()
    {
        var nom = Open(NewCustomer());
        int outlets;
        lock (Host.Server.State) outlets = Server("outlets").Count();
        // More than five outlets are needed so that, after trimming the list to five below, a
        // further page is left to fetch.
        Assert.True(outlets > 5);
        Assert.Equal(1, GlobalManager.Instance.OutletPageIndex);
        Assert.Equal(outlets, Cards(nom).Count);
        // The card first by sibling index is the nearest outlet, so it opens the list.
        Assert.Equal("Ritual Curry House", Cards(nom).OrderBy(o => o.transform.GetSiblingIndex()).First().txtName.text);

        // The first page shown, its end built twice before the next page comes asks for that page once.
        GlobalManager.Instance.Outlets.RemoveRange(5, outlets - 5);
        GlobalManager.Instance.OutletPageIndex = 0;
        GlobalManager.Instance.HasRequestedAllOulets = false;
        nom.restaurantPanel.totalCount = 5;
        // Building the end of the list twice must still ask for the next page only once, so the
        // index ends at 1 rather than 2.
        nom.restaurantPanel.RefillCells();
        nom.restaurantPanel.RefillCells();
        Assert.True(Game.Until(() => GlobalManager.Instance.HasRequestedAllOulets && Cards(nom).Count == outlets));
        Assert.Equal(1, GlobalManager.Instance.OutletPageIndex);
    }

    [Fact]
    public void SearchFiltersByDistrictCuisineStyleAndAllTogetherAndNothingChosenBeepsBoop()
    {
        var nom = Open(NewCustomer());
        var search = nom.searchPageManager;
        nom.canvasManager.ActiveSearchPage();
        Host.Frames(1);
        // The argument picks the filter list (0 district, 1 cuisine, 2 style); pressing Done with
        // nothing chosen only shows the warning popup.
        search.DoneBtnClick(0);
        Assert.Equal("Beep Boop!: Please select at least one filter!", Popup(nom.popupFeedback));

        search.listLocation.Find("Central").GetComponent<ObjLocation>().SetChosen();
        search.DoneBtnClick(0);
        // Each single filter must narrow the list to exactly its three outlets.
        Assert.True(Game.Until(() => Names(nom).SequenceEqual(new[] { "Dim Sum Corner", "Ritual Curry House", "Sakura Bento" })));
        search.listCuisine.Find("Indian").GetComponent<ObjLocation>().SetChosen();
        search.DoneBtnClick(1);
        Assert.True(Game.Until(() => Names(nom).SequenceEqual(new[] { "Curry Kiosk", "Ritual Curry House", "Spice Route" })));
        search.listOccassion.GetComponentsInChildren<ObjLocation>(true).First(o => o.ObjName == "Casual Dining").SetChosen();
        search.DoneBtnClick(2);
        Assert.True(Game.Until(() => Names(nom).SequenceEqual(new[] { "Ritual Curry House", "Sakura Bento", "Spice Route" })));
        // BtnFilterClick applies all three choices together, so only the one outlet in all three
        // results remains.
        search.BtnFilterClick();
        Assert.True(Game.Until(() => Names(nom).SequenceEqual(new[] { "Ritual Curry House" })));

        // A cell filled with a chosen item in the frame it is made keeps its tick.
        ObjLocation cell = UnityEngine.Object.Instantiate(nom.objLocation, search.listLocation, false);
        cell.gameObject.SetActive(true);
        cell.SetValue(new SearchItemModel { Id = 99, Name = "Chosen", IsChosen = true });
        // A frame passes after SetValue so the cell's first-frame setup runs after the chosen
        // value is set.
        Host.Frames(1);
        Assert.True(cell.imgTick.gameObject.activeSelf);
    }

    [Fact]
    public void RestaurantPageShowsItsOutletPinsUnpinsOpensItsLinksAndShowsTheTerms()
    {
        // The customer's avatar can't be fetched; the pin still goes through.
        JsonObject c = NewCustomer(x => x["avatar"] = "http://down.invalid/avatar.png");
        var res = OpenOutlet(Open(c), 4);
        Assert.Equal("Sakura Bento", res.txtName.text);
        // Opening hours are shown one line per row, joined with \n.
        Assert.Equal("Mon-Thu: 11:00-22:00\nFri: 11:00-23:00\nSat: 10:00-23:00\nSun: 10:00-21:00\nClosed on public holidays", res.txtHours.text);
        Assert.Equal(new[] { "1-for-1 Bento", "Free Green Tea" }, res.DiscountModels.Select(d => d.Name));
        Assert.Equal(2, res.imageSlideContent.transform.childCount);

        // Pinning turns the heart red and adds outlet 4 to the customer's albums.
        res.BtnPinClick();
        Assert.True(Game.Until(() => res.btnFavourite.sprite == res.sprRedHeart));
        Assert.True(res.CheckIsFavourited(GlobalManager.Instance.Customer.Albums, 4));
        // A second pin asks for confirmation; only OK removes the outlet and empties the heart.
        res.BtnPinClick();
        Assert.Equal("Uh oh...: Removed from your favourites.", Popup(res.popupFeedback));
        res.popupFeedback.BtnOkClick();
        Assert.True(Game.Until(() => res.btnFavourite.sprite == res.sprEmptyHeart));
        Assert.False(res.CheckIsFavourited(GlobalManager.Instance.Customer.Albums, 4));

        // Call, website and the social link each show a popup first, and the URL is opened only
        // once it is confirmed.
        foreach (Action link in new Action[] { res.BtnCallClick, res.BtnWebsiteClick, res.BtnFacebookClick })
        {
            link();
            res.popupFeedback.BtnOkClick();
        }
        // With location stopped, BtnMapClick must start it again before building the directions
        // link.
        Input.location.Stop();
        res.BtnMapClick();
        Assert.Equal(LocationServiceStatus.Running, Input.location.status);
        // The last four opened URLs must be the call, website, social and map links, in that
        // order.
        Assert.Equal(new[] { "tel://+6560000004", "http://web.example/sakura", "http://social.example/sakura",
            "http://maps.google.com/maps?saddr=1.3,103.85&daddr=1.3048,103.8318" }, Application.OpenedUrls.TakeLast(4));

        // Standing at the outlet lets the first deal open the redemption page.
        At(4);
        Deal(res, 0).BtnNomClick();
        Assert.True(Game.Until(() => res.redemtionPage.gameObject.activeSelf));
        res.ShowTermAndConditions();
        Assert.Equal("One redemption per visit.\nDine-in only.", res.txtTermAndConditionsContent.text);
    }

    [Fact]
    public void CheckInNearTheOutletRewardsAndASecondTheSameDayShowsItsPopup()
    {
        // One HP, so the check-in reward is seen to raise HP to 5.
        JsonObject c = NewCustomer(x => x["hp"] = 1);
        var res = OpenOutlet(Open(c), 5);
        At(5);
        res.CheckIn();
        // The check-in popup is confirmed first; the reward popup then has to mention a gain of 5
        // within 10 s.
        Assert.True(Game.Until(() => Popup(res.popupFeedback).StartsWith("Check-in")));
        res.popupFeedback.BtnOkClick();
        Assert.True(Game.Until(() => res.redemtionPopup.activeSelf, 10f));
        Assert.Contains("gained 5", res.txtContent.text);
        // Credits go from 100 to 110 and experience reaches 5 after the check-in.
        Assert.Equal(110, Credits(c));
        lock (Host.Server.State) Assert.Equal(new[] { 5, 5 }, new[] { (int)c["experience"], (int)c["hp"] });

        res.DeactiveRedemtionPopup();
        // A second check-in at the same outlet on the same day is refused with its own popup.
        res.CheckIn();
        Assert.True(Game.Until(() => Popup(res.popupFeedback).StartsWith("Check-in")));
        res.popupFeedback.BtnOkClick();
        Assert.True(Game.Until(() => Popup(res.popupFeedback) == "Uh oh...: You have checked into this restaurant today!"));
    }

    [Fact]
    public void RedeemingADealTakesCreditsGainsExperienceAndItsCountdownRunsToItsEnd()
    {
        JsonObject c = NewCustomer(x => x["hp"] = 1);
        var res = OpenOutlet(Open(c), 4);
        At(4);
        Deal(res, 0).BtnNomClick();
        Assert.True(Game.Until(() => res.redemtionPage.gameObject.activeSelf));
        res.MakeRedemption();
        var countdown = res.redemtionPage.GetComponent<RedemtionPage>();
        // Redeeming the first deal brings the client balance from 100 to 50 and sets
        // HasClickRedeem.
        Assert.True(Game.Until(() => countdown.HasClickRedeem && GlobalManager.Instance.Customer.Credits == 50));
        Assert.Equal("20", res.txtExpGain.text);
        lock (Host.Server.State) Assert.Equal(new[] { 20, 5 }, new[] { (int)c["experience"], (int)c["hp"] });
        // The redemption page stays open until its countdown ends, so the wait is up to 140 s;
        // HasClickRedeem is then reset.
        Assert.True(Game.Until(() => !res.redemtionPage.gameObject.activeSelf, 140f));
        Assert.False(countdown.HasClickRedeem);
    }

    [Fact]
    public void MerchantGachaponAtAGachaponOutletWinsANamedItemAndReloadsTheCustomer()
    {
        JsonObject c = NewCustomer();
        var res = OpenOutlet(Open(c), 87);
        At(87);
        Deal(res, 0).BtnNomClick();
        Assert.True(Game.Until(() => res.redemtionPage.gameObject.activeSelf));
        res.MakeRedemption();
        // Outlet 87 offers a gachapon after redemption; its button must appear within 10 s.
        Assert.True(Game.Until(() => res.btnGachapon.gameObject.activeSelf, 10f));
        res.BtnBuyGachapon();
        Assert.True(Game.Until(() => res.panelOverlay.gameObject.activeSelf, 20f));
        int won;
        // The guest had no items before, so the single item now held is the one won; its server
        // name must be on screen.
        lock (Host.Server.State) won = (int)c["items"].AsArray().Single()["item_id"];
        string name;
        lock (Host.Server.State) name = (string)Server("items").First(i => (int)i["item_id"] == won)["item_name"];
        Assert.Equal(name, res.txtHeroName.text);
        // The client customer must be reloaded so its item list holds the prize too.
        Assert.True(Game.Until(() => GlobalManager.Instance.Customer.Items.Any(i => i.Id == won)));

        // Owning both curry items, the draw falls back to the other rarities.
        lock (Host.Server.State) c["items"].AsArray().Clear();
        GlobalManager.Instance.Customer.Items.Add(new ItemModel { Id = 22 });
        GlobalManager.Instance.Customer.Items.Add(new ItemModel { Id = 23 });
        // With 22 and 23 marked as owned on the client, checkExistingMerchantItem returns 0 and
        // buys one other item, which must reach the server.
        Assert.Equal(0, res.checkExistingMerchantItem());
        Assert.True(Game.Until(() => { lock (Host.Server.State) return c["items"].AsArray().Count == 1; }));
        lock (Host.Server.State) Assert.DoesNotContain((int)c["items"].AsArray()[0]["item_id"], new[] { 22, 23 });

        // Bought from the merchant draw, that fallback is the only purchase: no item 0 is asked for (the draw is random, so a few tries).
        for (int i = 0; i < 5; i++)
        {
            lock (Host.Server.State) c["items"].AsArray().Clear();
            GlobalManager.Instance.Customer.Items.Add(new ItemModel { Id = 22 });
            GlobalManager.Instance.Customer.Items.Add(new ItemModel { Id = 23 });
            res.RandomSetup();
            res.BtnBuyGachapon();
            // No popup may appear within a second; its text, if any, is the failure message.
            Assert.False(Game.Until(() => Popup(res.popupFeedback) != "", 1f), Popup(res.popupFeedback));
        }
    }

    // ---- the rules those jobs rest on ----

    [Fact]
    public void OpenedForOneOutletItGoesToItsPageAndListsTheOutletsOnTheWayBack()
    {
        // PreviousPage2 set to HomePage with CurrentResId 7 makes the scene open outlet 7's page
        // directly and hide the list.
        GlobalManager.Instance.PreviousPage2 = "HomePage";
        GlobalManager.Instance.CurrentResId = 7;
        PlayerPrefs.SetInt("TutorialTapRestaurantCard", 1);
        GlobalManager.Instance.Customer.Id = (int)NewCustomer()["customer_id"];
        SceneManager.LoadNow("NomPage");
        var nom = Game.Get<NomPageManager>("Canvas/NomPageManager");
        Assert.True(Game.Until(() => nom.resPageManager.txtName.text == "Dim Sum Corner"));
        Assert.False(nom.gameObject.activeInHierarchy);
        // Going back has to show the list with every outlet and clear PreviousPage2.
        nom.resPageManager.BackBtnClick();
        Assert.True(Game.Until(() => nom.gameObject.activeInHierarchy && Cards(nom).Count == GlobalManager.Instance.Outlets.Count && Cards(nom).Count > 5));
        Assert.Equal("", GlobalManager.Instance.PreviousPage2);
    }

    [Fact]
    public void TooFarFromTheOutletCheckInAndDealsAreRefused()
    {
        // No call to At here, so the device stays at the starting location and counts as far from
        // the outlet.
        var res = OpenOutlet(Open(NewCustomer()), 4);
        res.CheckIn();
        Assert.True(Game.Until(() => Popup(res.popupFeedback).Contains("too far away")));
        res.DeactiveFeedbackPopup();
        // The deal is refused the same way and the redemption page stays closed.
        Deal(res, 0).BtnNomClick();
        Assert.True(Game.Until(() => Popup(res.popupFeedback).Contains("too far away")));
        Assert.False(res.redemtionPage.gameObject.activeSelf);
    }

    [Fact]
    public void CheckInPinFormWrongPinShakesTheFormAndTheRightOneChecksIn()
    {
        JsonObject c = NewCustomer();
        // Its deal has no image: the deal and the check-in row are still laid out.
        lock (Host.Server.State) Server("discounts").First(d => (int)d["outlet_id"] == 8)["image1"] = null;
        var res = OpenOutlet(Open(c), 8);
        // The check-in row must still show for an outlet whose deal has no image.
        Assert.True(res.rectCheckin.gameObject.activeSelf);
        res.inputPINCheckIn.text = "1111";
        res.CheckPinCodeCheckIn();
        Assert.True(Game.Until(() => Popup(res.popupFeedback) == "Whooops!: Wrong code entered! Try again!"));
        // A wrong code shows the popup, shakes the check-in form and clears the input.
        Assert.True(Moves(res.checkInPage));
        Assert.True(Game.Until(() => res.inputPINCheckIn.text == ""));
        // The server checks the code: one changed since the page opened is the one that checks in.
        lock (Host.Server.State) Server("outlets").First(o => (int)o["outlet_id"] == 8)["code_no"] = "8642";
        res.inputPINCheckIn.text = "8642";
        res.CheckPinCodeCheckIn();
        // The check-in reward takes credits from 100 to 110.
        Assert.True(Game.Until(() => Credits(c) == 110));
    }

    [Fact]
    public void RedeemWithoutEnoughCreditsOrASecondDealTheSameDayShowsTheirPopups()
    {
        JsonObject c = NewCustomer(x => x["credits"] = 40);
        var res = OpenOutlet(Open(c), 4);
        // The deal is set directly, so MakeRedemption runs without opening a deal row or standing
        // at the outlet.
        GlobalManager.Instance.CurrentDiscount = res.DiscountModels[0];
        res.MakeRedemption();
        // With 40 credits the first deal is refused for lack of credits.
        Assert.True(Game.Until(() => Popup(res.popupFeedback).StartsWith("Yikes!: You do not have the required amount of credits")));
        GlobalManager.Instance.CurrentDiscount = res.DiscountModels[1];
        res.MakeRedemption();
        // The second deal is redeemed, leaving 20 credits; redeeming again is refused as a second
        // deal from the outlet that day.
        Assert.True(Game.Until(() => Credits(c) == 20));
        res.MakeRedemption();
        Assert.True(Game.Until(() => Popup(res.popupFeedback) == "Oops!: You can only redeem 1 deal from each outlet per day."));
    }

    [Fact]
    public void RedeemPinFormWrongPinShakesNotEnoughCreditsRefusesAndTheRightOneRedeems()
    {
        JsonObject c = NewCustomer(x => x["credits"] = 5);
        var res = OpenOutlet(Open(c), 4);
        GlobalManager.Instance.CurrentDiscount = res.DiscountModels[1];
        res.inputPINRedemption.text = "4321";
        // A wrong code shows the popup and clears the input before the next try.
        res.CheckPinCode();
        Assert.True(Game.Until(() => Popup(res.popupFeedback) == "Whooops!: Wrong code entered! Try again!"));
        Assert.True(Game.Until(() => res.inputPINRedemption.text == ""));
        res.inputPINRedemption.text = "1234";
        res.CheckPinCode();
        // With 5 credits the right code is refused for lack of credits.
        Assert.True(Game.Until(() => Popup(res.popupFeedback) == "Uh oh...: You do not have enough credits!"));
        lock (Host.Server.State) c["credits"] = 100;
        res.inputPINRedemption.text = "1234";
        res.CheckPinCode();
        // After the server balance is raised to 100, the right code redeems and both the server
        // and client balances must reach 70.
        Assert.True(Game.Until(() => Credits(c) == 70 && GlobalManager.Instance.Customer.Credits == 70));
    }

    [Fact]
    public void GachaponWithABackpackOutOfSpaceShowsItsPopup()
    {
        // A capacity of 0 leaves no room for a prize, so buying a gachapon shows the out-of-space
        // popup.
        JsonObject c = NewCustomer(x => x["item_capacity"] = 0);
        var res = OpenOutlet(Open(c), 87);
        res.BtnBuyGachapon();
        Assert.True(Game.Until(() => Popup(res.popupFeedback).StartsWith("Out of Space!")));
    }
}
