// The HomePage scene: CanvasManager and the canvases it slides between (icon page, settings, profile, map, inbox, side
// bar, help), HomePageManager, the pet, the HP bar, the inventory with its item pool, the top bar, the leaderboard with
// its friend and search lists, the achievements, the inbox's panels and PubnubManager. The scene has no nom or
// restaurant page, so CanvasManager's fields for them stay empty.
using System.Collections.Generic;
using System.Linq;
using MarchingBytes;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class SceneTable
{
    /// <summary>
    /// Binds "HomePage" in SceneManager.SceneTable to the builder below; it takes effect only where
    /// another part of SceneTable calls RegisterHomePage.
    /// </summary>
    static partial void RegisterHomePage() { SceneManager.SceneTable["HomePage"] = HomePage; }

    /// <summary>
    /// Builds the scene from the top down. HomeSocial runs last because it reads
    /// home.panelLeaderboard and manager.inboxPageManager, and both are set earlier in this method.
    /// </summary>
    static void HomePage()
    {
        Scenes.LeftEmpty.Add("CanvasManager.nomPageManager");
        Scenes.LeftEmpty.Add("CanvasManager.resPageManager");
        var canvas = Common();
        // A single PopupFeedback on its own CanvasPopup, shared by HomePageManager, CanvasManager,
        // the settings page and the inbox page.
        var popup = Child<PopupFeedback>(Make("CanvasPopup", typeof(Canvas)).GetComponent<Canvas>(), "PopupFeedback");
        popup.gameObject.SetActive(false);

        var items = Make("ItemPanelManager").AddComponent<ItemPanelManager>();
        items.tag = "ItemPanelManager";
        // The item tables are indexed by item id; seed.json's ids run to 89.
        items.Items = Enumerable.Range(0, 90).Select(i => Prefab("Item" + i)).ToArray();
        // There are seven backs, ItemBack0 to ItemBack6, while the item and sprite tables each
        // hold 90 entries, one per id.
        items.ItemBacks = Enumerable.Range(0, 7).Select(i => Prefab("ItemBack" + i)).ToArray();
        items.SprItems = Assets<Sprite>(Enumerable.Range(0, 90).Select(i => "Item" + i)).ToArray();

        // The pet: GalnotorParent holds the path and the pet; GalnotorAnimation carries the item anchors.
        var parent = Child<RectTransform>(canvas, "Galnotor");
        parent.tag = "GalnotorParent";
        var path = Child<PathRectTransform>(parent, "GalnotorPath");
        path.tag = "GalnotorPath";
        path.Points = Enumerable.Range(0, 10).Select(i =>
        {
            var point = Child<RectTransform>(path, "Point" + i);
            // The points form two rows of five: x steps by 150 from -300 to 300, and y is 0 for
            // points 0–4 and -60 for points 5–9. For example, Point7 gives (-300 + 2 × 150, -60) =
            // (0, -60).
            point.anchoredPosition = new Vector2(-300 + (i % 5) * 150, i < 5 ? 0 : -60);
            return point;
        }).ToArray();
        var pet = Child<GalnotorManager>(parent, "Pet");
        var body = pet.gameObject.AddComponent<Rigidbody2D>();
        body.gravityScale = 0; // a UI pet: only GalnotorJump moves it up and down
        pet.galnotorAnimator = pet.gameObject.AddComponent<Animator>();
        pet.galnotorRect = (RectTransform)pet.transform;
        var look = Child<RectTransform>(pet, "GalnotorAnimation");
        look.tag = "GalnotorAnimation";
        // The anchor children are Top, RightHand and Behind; the prize panel's galnotors get the
        // same names and the same tag further down.
        foreach (string anchor in new[] { "Top", "RightHand", "Behind" }) Child<RectTransform>(look, anchor);
        var walk = pet.gameObject.AddComponent<GalnotorWalk>();
        // The walker moves the same RectTransform that GalnotorManager holds, and draws through
        // its own Image on the pet.
        walk.rect = pet.galnotorRect;
        walk.galnotorImage = pet.gameObject.AddComponent<Image>();
        walk.Speed = 150f;
        var jump = pet.gameObject.AddComponent<GalnotorJump>();
        // The jump drives the gravity-free body above and shares GalnotorManager's Animator.
        jump.galnotor = body;
        jump.animator = pet.galnotorAnimator;
        jump.galnotorShadow = Child<RectTransform>(pet, "Shadow");
        pet.gameObject.AddComponent<GalnotorInteraction>();

        Child<HpBarRecharge>(canvas, "HpBar");
        var top = Child<TopBar>(canvas, "TopBar");
        // Inactive, the local helper below, deactivates its argument and returns it, so a part can
        // be made, hidden and stored in one expression.
        top.panelTopRanking = Inactive(Child<RectTransform>(top, "PanelTopRanking"));
        top.panelTopRealPrize = Inactive(Child<RectTransform>(top, "PanelTopRealPrize"));
        top.panelTopRealPrizeImage = Child<Image>(top.panelTopRealPrize, "Image");

        // The inventory, its list filled from the item pool.
        var pool = Make("EasyPool").AddComponent<EasyObjectPool>();
        pool.tag = "EasyPool";
        var cell = Make("ObjItem").AddComponent<ObjItem>();
        // The cell is made inactive at the scene root and serves as the "PanelItem" template.
        cell.gameObject.SetActive(false);
        cell.imgFrame = Child<Image>(cell, "Frame");
        cell.imgItem = Child<Image>(cell, "Item");
        pool.AddPool("PanelItem", cell.gameObject, 8);
        var inventory = Child<InventoryManager>(canvas, "Inventory");
        // The inventory works on the pet's GalnotorAnimation object, which holds the item anchors.
        inventory.galnotor = look.gameObject;
        inventory.panelItem = Child<PanelItem>(inventory, "PanelItem");
        inventory.panelItem.prefabPool = pool;
        // Must equal the key the cell was added under just above.
        inventory.panelItem.prefabPoolName = "PanelItem";
        inventory.panelItem.content = Child<RectTransform>(inventory.panelItem, "Content");
        inventory.imgEquipHead = Inactive(Child<Image>(inventory, "ImgEquipHead"));
        inventory.imgEquipHand = Inactive(Child<Image>(inventory, "ImgEquipHand"));
        inventory.panelClick = Inactive(Child<RectTransform>(inventory, "PanelClick"));
        inventory.panelBuySlot = Inactive(Child<RectTransform>(inventory, "PanelBuySlot"));
        inventory.popupSell = Inactive(Child<RectTransform>(inventory, "PopupSell"));

        var home = Make("HomePageManager").AddComponent<HomePageManager>();
        home.tag = "HomePageManager";
        home.txtName = Child<TextMeshProUGUI>(canvas, "TxtName");
        home.txtLevel = Child<TextMeshProUGUI>(canvas, "TxtLevel");
        home.txtCredit = Child<TextMeshProUGUI>(canvas, "TxtCredit");
        home.txtOwned = Child<TextMeshProUGUI>(canvas, "TxtOwned");
        var inbox = Child<RectTransform>(canvas, "BtnInbox");
        home.objInboxNumber = Child<RectTransform>(inbox, "InboxNumber").gameObject;
        home.txtInboxNumber = Child<TextMeshProUGUI>(home.objInboxNumber.transform, "Txt");
        home.panelLeaderboard = Child<RectTransform>(canvas, "PanelLeaderboard");
        // Placed 1500 units up from its anchor rather than at rest.
        home.panelLeaderboard.anchoredPosition = new Vector2(0, 1500);
        home.defaultAvatar = new Sprite { name = "DefaultAvatar" };
        home.popupFeedback = popup;

        // The pages CanvasManager slides in, each resting off screen on its own canvas.
        var manager = Make("CanvasManager").AddComponent<CanvasManager>();
        manager.tag = "CanvasManager";
        manager.popupFeedback = popup;
        // Transform.Find looks only at direct children of the canvas, so a FaderPanel must already
        // be there; otherwise Find returns null and GetComponent throws.
        manager.imgFader = canvas.transform.Find("FaderPanel").GetComponent<Image>();
        manager.objDarken = Inactive(Child<Image>(canvas, "Darken")).gameObject;
        manager.settingPage = Page("CanvasSetting", "SettingPage");
        manager.profilePage = Page("CanvasProfilePage", "ProfilePage");
        manager.mapPage = Page("CanvasMap", "MapPage");
        manager.inboxPage = Page("CanvasInbox", "InboxPage");
        manager.sideBar = Page("CanvasSideBar", "SideBar");
        // Unlike the other pages, the side bar rests at zero with a size of 600 by 1920, instead
        // of 1080 to the right; its canvas still starts inactive.
        manager.sideBar.anchoredPosition = Vector2.zero;
        manager.sideBar.sizeDelta = new Vector2(600, 1920);
        manager.helpPage = Page("CanvasHelp", "HelpPage");
        // Each page sits under the canvas that Page made for it, so its parent is that canvas's
        // GameObject.
        GameObject Of(RectTransform page) { return page.parent.gameObject; }
        // Ten slots by index: 0 main canvas, 1 settings, 2 profile, 3 map, 4 inbox, 7 side bar, 8
        // help, and null at 5, 6 and 9. The inbox's slot 4 is the same index the NomPage scene
        // uses.
        manager.canvases = new List<GameObject> { canvas.gameObject, Of(manager.settingPage), Of(manager.profilePage), Of(manager.mapPage),
            Of(manager.inboxPage), null, null, Of(manager.sideBar), Of(manager.helpPage), null };
        // Deactivates every listed canvas except the first, skipping the null slots.
        foreach (var c in manager.canvases.Skip(1)) if (c != null) c.SetActive(false);

        // The chained assignment stores the new SettingPageManager both in the manager's field and
        // in settings.
        var settings = manager.settingPageManager = manager.settingPage.gameObject.AddComponent<SettingPageManager>();
        settings.popupFeedback = popup;
        settings.pageAboutUs = Inactive(Child<RectTransform>(settings, "PageAboutUs"));
        settings.pageAboutUs.anchoredPosition = new Vector2(1080, 0);
        // The four sliders are created under the settings page but stored in no field here.
        foreach (string slider in new[] { "SliderNotification", "SliderMusic", "SliderFx", "SliderContact" }) Child<SettingSlider>(settings, slider);
        var profile = manager.settingProfileManager = manager.profilePage.gameObject.AddComponent<SettingProfileManager>();
        profile.imgAvatar = Child<Image>(profile, "ImgAvatar");
        // EditAvatar is given the same Image that the profile manager holds.
        profile.gameObject.AddComponent<EditAvatar>().imgProfilePic = profile.imgAvatar;
        manager.mapPageManager = manager.mapPage.gameObject.AddComponent<MapPageManager>();
        manager.mapPageManager.map = Child<OnlineMaps>(manager.mapPage, "Map");
        manager.inboxPageManager = manager.inboxPage.gameObject.AddComponent<InboxPageManager>();
        manager.inboxPageManager.popupFeedback = popup;
        HomeSocial(canvas, home, manager, pool);

        // C# local functions can be called before their declaration, which lets Page, Prefab and
        // Inactive serve the code above them.
        RectTransform Page(string canvasName, string pageName)
        {
            var page = Child<RectTransform>(Make(canvasName, typeof(Canvas)).GetComponent<Canvas>(), pageName);
            page.anchoredPosition = new Vector2(1080, 0);
            return page;
        }
        // Returns an inactive root object, used for the item and back templates.
        GameObject Prefab(string name)
        {
            var g = Make(name);
            g.SetActive(false);
            return g;
        }
        T Inactive<T>(T c) where T : Component
        {
            c.gameObject.SetActive(false);
            return c;
        }
    }

    /// <summary>The leaderboard page (top list, friends, friend search, info page), the achievements, the swipe
    /// controller, the inbox's notification, album, promo-code and prize panels, and PubnubManager. The list cells
    /// come from EasyPool, one pool each.</summary>
    static void HomeSocial(Canvas canvas, HomePageManager home, CanvasManager manager, EasyObjectPool pool)
    {
        // The friend cell gets four galnotor prefabs made at the scene root, each with Hand, Head
        // and Behind anchors.
        var friendCell = Make("ObjFriend").AddComponent<ObjFriend>();
        friendCell.gameObject.SetActive(false);
        friendCell.galnotorPrefabs = Enumerable.Range(0, 4).Select(i => HomeGalnotor(null, "FriendGalnotor" + i, "Hand", "Head", "Behind")).ToArray();
        pool.AddPool("ObjFriend", friendCell.gameObject, 4);
        foreach (var cell in new[] { typeof(ObjSearchFriend), typeof(NotificationObj), typeof(AlbumObj), typeof(ObjAchievement) })
        {
            // Make is given the cell type, and the type's Name becomes both the object name and
            // the pool key. The HomeList calls below pass the same strings, so renaming a cell
            // class means changing those strings too.
            var prefab = Make(cell.Name, cell);
            prefab.SetActive(false);
            pool.AddPool(cell.Name, prefab, 4);
        }

        // Adds LeaderBoard onto the panel that HomePage positioned earlier, so
        // home.panelLeaderboard must be set before this call.
        var board = home.panelLeaderboard.gameObject.AddComponent<LeaderBoard>();
        home.panelTop = HomeList<PanelLeaderboard>(board, "PanelTop", pool, "ObjFriend");
        home.panelFriend = HomeList<PanelFriend>(board, "PanelFriend", pool, "ObjFriend");
        board.panelSearchFriend = HomeList<PanelSearchFriend>(board, "PanelAddFriend", pool, "ObjSearchFriend");
        // The board keeps the RectTransforms of the same list objects that home and board hold as
        // components; PanelAddFriend is the search list.
        board.panelTop = (RectTransform)home.panelTop.transform;
        board.panelFriend = (RectTransform)home.panelFriend.transform;
        board.panelAddFriend = (RectTransform)board.panelSearchFriend.transform;
        // The search input is created but stored in no field.
        Child<InputField>(board, "InputSearch");
        board.panelInfo = Child<RectTransform>(board, "PanelInfo");
        board.panelInfo.gameObject.SetActive(false);
        // Like the other galnotors, these sit under the inactive info panel and are also inactive
        // themselves.
        board.galnotors = Enumerable.Range(0, 4).Select(i => HomeGalnotor(board.panelInfo, "Galnotor" + i, "Hand", "Head", "Behind")).ToArray();
        var trophy = Child<Image>(board.panelInfo, "PrefabTrophy");
        trophy.gameObject.SetActive(false);
        board.prefabTrophy = (RectTransform)trophy.transform;

        var swipe = Child<HomePageSwipeController>(canvas, "SwipeController");
        swipe.panelLeaderboard = board.panelTop;
        swipe.panelFriend = board.panelFriend;
        // Looks up the canvas child named Inventory; if it is renamed, Find returns null and the
        // cast passes that null on without an error.
        swipe.objInventory = (RectTransform)canvas.transform.Find("Inventory");
        home.panelAchievement = HomeList<PanelAchievement>(canvas, "PanelAchievement", pool, "ObjAchievement");

        var inbox = manager.inboxPageManager;
        inbox.panelNotification = HomeList<PanelNotification>(inbox, "PanelNotification", pool, "NotificationObj");
        // The notification list starts shown, while the album, promo-code panel, banner and
        // overlay start hidden.
        inbox.panelAlbum = HomeList<PanelAlbum>(inbox, "PanelAlbum", pool, "AlbumObj");
        inbox.panelAlbum.gameObject.SetActive(false);
        inbox.panelPromoCode = Child<RectTransform>(inbox, "PanelPromoCode");
        inbox.panelPromoCode.gameObject.SetActive(false);
        var code = Child<InputField>(inbox.panelPromoCode, "InputPromoCode");
        // The chained assignment points both the input field's textComponent and inbox.promoCode
        // at one Text child.
        inbox.promoCode = code.textComponent = Child<Text>(code, "Text");
        inbox.imgPromoBanner = Child<RectTransform>(inbox, "ImgPromoBanner");
        inbox.imgPromoBanner.gameObject.SetActive(false);
        inbox.imgPromoBannerTop = (RectTransform)Child<Image>(inbox.imgPromoBanner, "Top").transform;
        inbox.imgPromoBannerMid = (RectTransform)Child<Image>(inbox.imgPromoBanner, "Mid").transform;
        inbox.imgPromoBannerBot = (RectTransform)Child<Image>(inbox.imgPromoBanner, "Bot").transform;
        inbox.imgPromoTick = (RectTransform)Child<Image>(inbox.imgPromoBanner, "Tick").transform;
        inbox.txtTitle = Child<TextMeshProUGUI>(inbox.imgPromoBanner, "TxtTitle");
        inbox.btnOverlay = Child<RectTransform>(inbox, "BtnOverlay");
        inbox.btnOverlay.gameObject.SetActive(false);

        // The prize panel; its galnotors carry the anchors that EquipItem finds by tag while the panel is up.
        var prize = Child<PanelPrizeRedeem>(manager.inboxPage, "PanelRedeemPrize");
        prize.gameObject.SetActive(false);
        manager.panelRedeemPrize = (RectTransform)prize.transform;
        // Colors and texts stay paired by index: 0 white "Redeem", 1 green "Redeemed", 2 black
        // "Expired", 3 red "Confirm".
        prize.imgButtonRedeemColors = new[] { Color.white, Color.green, Color.black, Color.red };
        prize.txtRedeemTexts = new[] { "Redeem", "Redeemed", "Expired", "Confirm" };
        // These are root-level prefabs like the friend galnotors, but they use the home pet's
        // anchor names: Top, RightHand and Behind.
        prize.galnotors = Enumerable.Range(0, 4).Select(i => HomeGalnotor(null, "PrizeGalnotor" + i, "Top", "RightHand", "Behind")).ToList();
        foreach (var g in prize.galnotors) g.tag = "GalnotorAnimation";
        prize.popupNearest = Child<RectTransform>(prize, "PopupNearest");
        prize.popupNearest.gameObject.SetActive(false);
        prize.imgNearest = Child<Image>(prize.popupNearest, "ImgNearest");
        prize.txtNearest = Child<TextMeshProUGUI>(prize.popupNearest, "TxtNearest");

        // PubnubManager gets a root object and no fields.
        Make("PubnubManager").AddComponent<PubnubManager>();
    }

    /// <summary>A list whose cells come from the pool of that name, under its child "Content".</summary>
    static T HomeList<T>(Component parent, string name, EasyObjectPool pool, string poolName) where T : LoopScrollRect
    {
        // poolName must match a key already added to pool, such as "PanelItem" or a cell type's
        // name.
        var list = Child<T>(parent, name);
        list.prefabPool = pool;
        list.prefabPoolName = poolName;
        list.content = Child<RectTransform>(list, "Content");
        return list;
    }

    /// <summary>A galnotor with its item anchors, inactive: under parent, or a prefab (parent null).</summary>
    static RectTransform HomeGalnotor(Component parent, string name, params string[] anchors)
    {
        // With no parent the galnotor is a root object, otherwise a child. Its anchors are created
        // first and then only the galnotor is deactivated, so the anchors stay active themselves.
        var galnotor = parent == null ? Make(name).GetComponent<RectTransform>() : Child<RectTransform>(parent, name);
        foreach (string anchor in anchors) Child<RectTransform>(galnotor, anchor);
        galnotor.gameObject.SetActive(false);
        return galnotor;
    }
}
