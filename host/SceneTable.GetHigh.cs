// The GetHigh scene (bundle scene-gh): the climbing mini-game's UI, leaderboard, player, level and its creators, the
// pool of world objects they take from, and the camera that follows the climb.
using System;
using System.Linq;
using MarchingBytes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class SceneTable
{
    /// <summary>
    /// Binds "GetHigh" in SceneManager.SceneTable to the builder below; as a partial method it
    /// takes effect only where another part of SceneTable calls RegisterGetHigh.
    /// </summary>
    static partial void RegisterGetHigh() { SceneManager.SceneTable["GetHigh"] = GetHigh; }

    /// <summary>
    /// Builds the scene in one pass and writes each component's fields directly. Later steps depend
    /// on earlier ones: the pool must exist before the wizard hat and the templates are given to
    /// it, and the creators must exist before the cloud row is assigned to the cloud creator.
    /// </summary>
    static void GetHigh()
    {
        var canvas = Common();
        var camera = Camera.main;
        // orthographicSize is half the visible height, so the view spans 20 units, y -10 to 10,
        // and the ground at -6.5 and the player at -5.5 both start inside it.
        camera.orthographicSize = 10f;
        camera.transform.position = new Vector3(0f, 0f, -10f);
        camera.gameObject.AddComponent<CameraBounds>();
        camera.gameObject.AddComponent<FollowCamera>();
        // Unity would leave these empty: the creators fill previous themselves, and only the cloud creator has objects.
        Scenes.LeftEmpty.Add("Creator.previous");
        Scenes.LeftEmpty.Add("Creator.objects");
        Scenes.LeftEmpty.Add("UIController.mc_gameManager");

        var prefabs = Make("Prefabs");
        // Templates made under this inactive holder inherit its state, so their scripts get no
        // Awake, Start or Update while they wait here for the tables and pools.
        prefabs.SetActive(false);
        var pool = Make("ObjectPool").AddComponent<EasyObjectPool>();
        pool.tag = "ObjectPool";
        var items = Make("ItemPanelManager").AddComponent<ItemPanelManager>();
        items.tag = "ItemPanelManager";
        // The item prefabs, by item id: blank but for the wizard hat, whose light comes from the pool.
        items.Items = GhBlanks(prefabs, "Item", 100);
        items.ItemBacks = GhBlanks(prefabs, "ItemBack", 10);
        // 100 new sprites, SprItem0 to SprItem99, match the index range of Items and
        // MinigameItems; the two back tables hold only 10 each.
        items.SprItems = Enumerable.Range(0, 100).Select(i => new Sprite { name = "SprItem" + i }).ToArray();
        items.MinigameItems = GhBlanks(prefabs, "MinigameItem", 100);
        items.MinigameItemBacks = GhBlanks(prefabs, "MinigameItemBack", 10);
        var wizardHat = Child<GandalfLight>(prefabs.transform, "WizardHat");
        wizardHat.time = 1;
        // The hat holds the pool instance itself, so entries added further down, such as
        // "Gandalf", are reachable through it too.
        wizardHat.objPool = pool;
        // This overwrites the slot GhBlanks filled, so the blank MinigameItem26 stays under
        // Prefabs but is no longer in the table.
        items.MinigameItems[26] = wizardHat.gameObject;

        // The world: the ground the player starts on, the player, the level and its creators.
        GhTrigger(Make("Ground"), "Obstacles", 12f, 0.5f).transform.position = new Vector3(0f, -6.5f, 0f);
        var player = Make("Player").AddComponent<PlayerController>();
        // The player's 1×1 box spans y -6.0 to -5.0 and the ground's spans -6.75 to -6.25, leaving
        // a 0.25 gap. Both boxes are triggers, so once gravity closes the gap the overlap raises
        // trigger events instead of stopping the body.
        player.transform.position = new Vector3(0f, -5.5f, 0f);
        player.gameObject.AddComponent<Rigidbody2D>().gravityScale = 2f;
        GhTrigger(player.gameObject, "Player", 1f, 1f);
        player.galnotors = GhGalnotors(player);
        var level = Make("LevelCreator").AddComponent<LevelCreator>();
        level.topPlayerMark = Make("TopPlayerMark", typeof(SpriteRenderer)).transform;
        // The two numbers go to objectCreatePerRow and heightPerObject: clouds 10 and 4, coins 8
        // and 5, jellies and dragons 1 and 40.
        level.cloudCreator = GhCreator<Creator>("CloudCreator", 10, 4);
        level.coinCreator = GhCreator<CoinCreator>("CoinCreator", 8, 5);
        level.backgroundCreator = GhCreator<BackgroundCreator>("BackgroundCreator", 4, 10);
        level.chickCreator = GhCreator<ChickCreator>("ChickCreator", 2, 20);
        level.jellyCreator = GhCreator<JellyCreator>("JellyCreator", 1, 40);
        level.dragonCreator = GhCreator<DragonCreator>("DragonCreator", 1, 40);
        level.itemCreator = GhCreator<ItemCreator>("ItemCreator", 2, 20);

        // The pooled world objects. The cloud rows come from the cloud creator's objects; culled, they go to the pool too.
        var cloudRow = Child<PoolObject>(prefabs.transform, "CloudRow");
        cloudRow.poolName = "Cloud";
        // The Obstacles trigger, 2.5 by 0.5, sits on each Cloud sprite, not on the pooled
        // CloudRow.
        GhTrigger(Child<Cloud>(cloudRow, "Sprite").gameObject, "Obstacles", 2.5f, 0.5f);
        level.cloudCreator.objects = new[] { cloudRow.gameObject };
        pool.AddPool("Cloud", cloudRow.gameObject, 0);
        pool.AddPool("Coin", GhTrigger(Child<SpriteRenderer>(prefabs.transform, "Coin").gameObject, "Untagged", 0.8f, 0.8f), 20);
        foreach (string item in new[] { "PU_Apple", "PU_Bomb", "PU_Credits", "PU_Icecream", "PU_Soda" })
            pool.AddPool(item, GhTrigger(Child<SpriteRenderer>(prefabs.transform, item).gameObject, "Untagged", 1f, 1f), 4);
        var chickRow = Child<PathDefinition>(prefabs.transform, "Chick");
        chickRow.Points = new[] { GhPanel(chickRow, "Point", true) };
        var chick = Child<ChickController>(chickRow, "Chick");
        chick.gameObject.AddComponent<Animator>();
        chick.Path = chickRow;
        chick.canSeeDistance = 8f;
        chick.speed = 3f;
        // GhTrigger returns the chick's own object, so .transform.parent hands the whole Chick row
        // to the pool and keeps each chick with the PathDefinition it follows.
        pool.AddPool("Chick", GhTrigger(chick.gameObject, "Enemy", 1f, 1f).transform.parent.gameObject, 6);
        var jellyRow = Make("Jelly");
        // As with the chick, the pool receives the row; false keeps the row's local position,
        // rotation and scale when it moves under Prefabs.
        jellyRow.transform.SetParent(prefabs.transform, false);
        GhTrigger(Child<Jelly>(jellyRow.transform, "Jelly").gameObject, "Enemy", 1f, 1f);
        pool.AddPool("Jelly", jellyRow, 4);
        pool.AddPool("Dragon", GhTrigger(Child<Dragon>(prefabs.transform, "Dragon").gameObject, "Enemy", 2f, 1f), 4);
        var meteor = Child<Meteor>(prefabs.transform, "Meteor");
        meteor.speed = 12f;
        meteor.gameObject.AddComponent<Animator>();
        pool.AddPool("Meteor", GhTrigger(meteor.gameObject, "Enemy", 1f, 1f), 3);
        foreach (string bg in new[] { "BgCloud1", "BgCloud2", "BgPlanet" })
            pool.AddPool(bg, Child<BackgroundCloud>(prefabs.transform, bg).gameObject, 8);
        var ice = Child<Ice>(prefabs.transform, "IceEffect");
        ice.gameObject.AddComponent<SpriteRenderer>();
        ice.breakEffect = Child<ParticleSystem>(ice, "breakEffect");
        // The break particles start inactive inside the template.
        ice.breakEffect.gameObject.SetActive(false);
        pool.AddPool("IceEffect", ice.gameObject, 8);
        pool.AddPool("Gandalf", Child<ParticleSystem>(prefabs.transform, "Gandalf").gameObject, 4);

        // The UI: home, play, pause, result, revive and send-score popups, tutorial and the leaderboard with its info page.
        // The home screen first, so that its tap-to-play pulse has started before UIController starts it again.
        var home = GhPanel(canvas, "objHome", true);
        var tapToPlay = Child<ZoomInOutUI>(home, "txtTapToPlay");
        tapToPlay.time = 0.5f;
        tapToPlay.zoomInSize = 1.1f;
        tapToPlay.zoomOutSize = 1f;
        var ui = Make("UIController").AddComponent<UIController>();
        ui.GAME_ID = 1;
        ui.zoneId = "rewardedVideo";
        ui.mCamera = camera;
        ui.cameraMoveTime = 1f;
        ui.objHome = home;
        ui.groupHome = home.gameObject.AddComponent<CanvasGroup>();
        ui.txtTapToPlay = tapToPlay;
        ui.objPlay = GhPanel(canvas, "objPlay", false);
        ui.txtCoinNumber = Child<TMPro.TextMeshProUGUI>(ui.objPlay, "txtCoinNumber");
        ui.txtCoinNumber.text = "0";
        ui.btnPause = GhPanel(ui.objPlay, "btnPause", true);
        // GetField without binding flags sees public fields only, so each name must match a public
        // UIController field exactly as spelled, "objBlackLeadearboardHome" included; otherwise
        // GetField returns null and SetValue throws.
        foreach (string name in new[] { "objBlack", "objBlackLeadearboardHome", "objBlackTutorialButton", "objTutorial" })
            typeof(UIController).GetField(name).SetValue(ui, GhPanel(canvas, name, false, typeof(Image)));
        ui.objPause = GhPanel(canvas, "objPause", false);
        // GhField makes each child under objPause and stores it in the UIController field of the
        // same name.
        foreach (string name in new[] { "btnPlay", "btnQuit", "btnMusic" }) GhField<Image>(ui, ui.objPause, name);
        ui.objResult = GhPanel(canvas, "objResult", false);
        foreach (string name in new[] { "imgScreenshot", "imgLives" }) GhField<Image>(ui, ui.objResult, name);
        foreach (string name in new[] { "txtLivesNumber", "txtScore", "txtScoreNumber" }) GhField<TMPro.TextMeshProUGUI>(ui, ui.objResult, name);
        ui.objButton = GhPanel(ui.objResult, "objButton", true);
        foreach (string name in new[] { "btnSendScore", "btnRetry" }) GhField<Button>(ui, ui.objButton, name);
        ui.objLeaderboard = GhPanel(canvas, "objLeaderboard", false);
        foreach (string name in new[] { "objTutorialSendScore", "popupSendscore", "popupNearest", "popupRevive", "objClickPopupSendScore", "objHeartPopOut" })
            typeof(UIController).GetField(name).SetValue(ui, GhPanel(canvas, name, false));
        ui.panelTutorialSendScore = Child<PanelTutorialV2>(ui.objTutorialSendScore, "panelTutorialSendScore");
        // Reads the two texts, in this order, from UIController's non-public static fields,
        // passing null to GetValue because they are static; a missing name makes GetField return
        // null and this line throws.
        ui.panelTutorialSendScore.Messages = new[] { "GET_HIGH_TUTORIAL_DES_1", "GET_HIGH_TUTORIAL_DES_2" }
            .Select(n => (string)typeof(UIController).GetField(n, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).ToList();
        foreach (string name in new[] { "txtReviveTitle", "txtReviveCountdown" }) GhField<TMPro.TextMeshProUGUI>(ui, ui.popupRevive, name);
        GhField<Image>(ui, ui.popupSendscore, "imgHighScore");
        foreach (string name in new[] { "txtSendScoreTitle", "txtSendScoreContent" }) GhField<Text>(ui, ui.popupSendscore, name);
        GhField<Image>(ui, ui.popupNearest, "imgNearest");
        GhField<TMPro.TextMeshProUGUI>(ui, ui.popupNearest, "txtNearest");
        ui.popupFeedback = Child<PopupFeedback>(canvas, "PopupFeedback");
        ui.popupFeedback.gameObject.SetActive(false);

        var board = Make("GH_LeaderBoard").AddComponent<GH_LeaderBoard>();
        board.transform.SetParent(canvas.transform, false);
        ui.leaderboard = board;
        // A second pool, used only for leaderboard rows; both scroll panels below draw "ObjFriend"
        // rows from it.
        var rows = Make("LeaderboardRows").AddComponent<EasyObjectPool>();
        var row = Child<ObjFriend>(prefabs.transform, "ObjFriend");
        // These galnotor prefabs are made directly under Prefabs, beside the row rather than
        // inside it.
        row.galnotorPrefabs = GhGalnotors(prefabs.transform);
        rows.AddPool("ObjFriend", row.gameObject, 0);
        board.panelWeekly = GhScrollPanel<GH_PanelWeekly>(ui.objLeaderboard, "panelWeekly", rows);
        board.panelAlltime = GhScrollPanel<GH_PanelAlltime>(ui.objLeaderboard, "panelAlltime", rows);
        board.panelInfo = GhPanel(canvas, "panelInfo", false);
        board.panelDarken = GhPanel(canvas, "panelDarken", false);
        board.panelPrize = GhPanel(canvas, "panelPrize", false);
        // Because they sit under panelInfo, these are hidden whenever that panel is inactive, even
        // though each one is itself active.
        board.galnotors = GhGalnotors(board.panelInfo);
        board.prefabTrophy = (RectTransform)Child<Image>(prefabs.transform, "Trophy").transform;
    }

    /// <summary>A new child with the component, set as the owner's field of that name.</summary>
    static T GhField<T>(object owner, Component parent, string name) where T : Component
    {
        var c = Child<T>(parent, name);
        owner.GetType().GetField(name).SetValue(owner, c);
        return c;
    }

    /// <summary>
    /// Returns children named name0 to name(n-1) in order, so an index equals the suffix: n 10 with
    /// "ItemBack" gives ItemBack0 to ItemBack9.
    /// </summary>
    static GameObject[] GhBlanks(GameObject holder, string name, int n)
    {
        return Enumerable.Range(0, n).Select(i => Child<Transform>(holder.transform, name + i).gameObject).ToArray();
    }

    /// <summary>A trigger box collider of the given size on the object, with the tag.</summary>
    static GameObject GhTrigger(GameObject g, string tag, float width, float height)
    {
        var box = g.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(width, height);
        // Returns the same GameObject, so the call can sit inside AddPool or chain into
        // .transform.
        g.tag = tag;
        return g;
    }

    static T GhCreator<T>(string name, int rows, int heightPerRow) where T : Creator
    {
        var creator = Make(name).AddComponent<T>();
        creator.objectCreatePerRow = rows;
        creator.heightPerObject = heightPerRow;
        // Every creator gets the same heightToDelete, 20, and its own new, empty previous list.
        creator.heightToDelete = 20;
        creator.previous = new System.Collections.Generic.List<GameObject>();
        return creator;
    }

    /// <summary>
    /// Creates the object with any given component types, moves it under parent with its local
    /// values kept, sets its active state and returns its transform as a RectTransform.
    /// </summary>
    static RectTransform GhPanel(Component parent, string name, bool active, params Type[] components)
    {
        var g = new GameObject(name, components);
        g.transform.SetParent(parent.transform, false);
        g.SetActive(active);
        return (RectTransform)g.transform;
    }

    /// <summary>The four galnotor types, each with the anchors its worn items go on.</summary>
    static RectTransform[] GhGalnotors(Component parent)
    {
        // Always makes four, Galnotor0 to Galnotor3, each active and each with Head, Hand and
        // Behind children in that order.
        return Enumerable.Range(0, 4).Select(i =>
        {
            var g = GhPanel(parent, "Galnotor" + i, true);
            foreach (string anchor in new[] { "Head", "Hand", "Behind" }) GhPanel(g, anchor, true);
            return g;
        }).ToArray();
    }

    static T GhScrollPanel<T>(Component parent, string name, EasyObjectPool rows) where T : LoopScrollRect
    {
        var panel = Child<T>(parent, name);
        panel.prefabPool = rows;
        // Must equal the key the leaderboard row was added under in the rows pool.
        panel.prefabPoolName = "ObjFriend";
        panel.content = GhPanel(panel, "content", true);
        return panel;
    }
}
