// The GalbeRio scene (bundle scene-mc): the monster-curry mini-game's loop, the pot with its shield, the pool of monsters,
// the press-and-hold panel, the first-run tutorial and the UI with its leaderboard; and DemoGamePlay, which BtnMap opens:
// the same game world run by GameManagerScript with its tagged menus and its sound manager.
using System.Collections.Generic;
using System.Linq;
using MarchingBytes;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class SceneTable
{
    static partial void RegisterGalbeRio()
    {
        SceneManager.SceneTable["GalbeRio"] = GalbeRio;
        SceneManager.SceneTable["DemoGamePlay"] = DemoGamePlay;
    }

    /// <summary>Radius of the ring the guardian walks (its avatar sits at (1.5, 5) from the pot), where shots land.</summary>
    const float McRing = 5.22f;

    /// <summary>
    /// The LeftEmpty and ArraySizes keys name a component type and one of its fields.
    /// </summary>
    static void GalbeRio()
    {
        var canvas = Common();
        var camera = Camera.main;
        // An orthographic size of 10 shows 20 units of height, which holds the ring at 5.22 and
        // the tentacle path at 7.
        camera.orthographicSize = 10f;
        camera.gameObject.AddComponent<CameraBounds>();
        camera.gameObject.AddComponent<UnityStandardAssets.ImageEffects.Bloom>();
        foreach (string list in new[] { "dragons", "slimes", "monsterEggs", "monsterCharcoals", "monsterBabyDragons", "metiors", "ingredients", "tentacles", "ritualMonsters" })
            Scenes.LeftEmpty.Add("GameLoopScript." + list);
        Scenes.LeftEmpty.Add("UIController.player");
        Scenes.LeftEmpty.Add("GH_LeaderBoard.levelCreator");
        Scenes.LeftEmpty.Add("BulletScript.explosionColliderSmall");
        Scenes.LeftEmpty.Add("BulletScript.explosionColliderBig");
        Scenes.ArraySizes["MC_TutorialManager.tapObjs"] = 5;
        Scenes.ArraySizes["MC_TutorialManager.fireObjs"] = 5;
        Scenes.ArraySizes["ItemPanelManager.Items"] = 100;
        Scenes.ArraySizes["MC_GameManager.curryCirles"] = 6;
        Scenes.ArraySizes["MC_GameManager.imgCurries"] = 6;
        // Prefabs is inactive, so the pool templates made under it are inactive in the hierarchy,
        // though Find still reaches them.
        var prefabs = Make("Prefabs");
        prefabs.SetActive(false);

        var loop = Make("GameLoop").AddComponent<GameLoopScript>();
        loop.tag = "GameLoop";
        loop.mCamera = camera;
        loop.playerTurnSpeed = 10f;
        var manager = Make("GameManager").AddComponent<MC_GameManager>();
        manager.tag = "GameManager";

        // The pot at the centre: its shield ends the game when a monster reaches it; the guardian turns around it.
        loop.pot = Make("Pot", typeof(Animator));
        loop.pot.tag = "Pot";
        loop.potImage = Child<SpriteRenderer>(loop.pot.transform, "PotImage");
        loop.shield = Child<ShieldScript>(loop.pot.transform, "Shield");
        // The shield's trigger circle has radius 1.5 and no body of its own.
        var shieldBox = loop.shield.gameObject.AddComponent<CircleCollider2D>();
        shieldBox.isTrigger = true;
        shieldBox.radius = 1.5f;
        loop.potCurry = Child<SpriteRenderer>(loop.pot.transform, "PotCurry").gameObject;
        // Fourteen fire objects, PotFire0 to PotFire13, are placed under the pot.
        loop.potFires = Enumerable.Range(0, 14).Select(i => Child<SpriteRenderer>(loop.pot.transform, "PotFire" + i).gameObject).ToArray();
        loop.player = Make("Player");
        loop.galnotorCharacters = Enumerable.Range(0, 4).Select(i => Child<SpriteRenderer>(prefabs.transform, "Galnotor" + i).gameObject).ToArray();
        var bullet = Child<BulletScript>(prefabs.transform, "Bullet");
        // The bullet gets a 0.5 trigger with no body, and each explosion gets a trigger of radius
        // 1.5 or 3 tagged ExplosionCollider.
        McTrigger(bullet.gameObject, "Bullet", 0.5f, false);
        bullet.explosionColliderSmall = McTrigger(Make("ExplosionSmall"), "ExplosionCollider", 1.5f, false).GetComponent<CircleCollider2D>();
        bullet.explosionColliderBig = McTrigger(Make("ExplosionBig"), "ExplosionCollider", 3f, false).GetComponent<CircleCollider2D>();
        foreach (var explosion in new[] { bullet.explosionColliderSmall, bullet.explosionColliderBig })
        {
            // Passing false keeps the local placement, so each explosion sits on the bullet and
            // moves with it; both stay inactive until switched on.
            explosion.transform.SetParent(bullet.transform, false);
            explosion.gameObject.SetActive(false);
        }
        loop.bullet = bullet.gameObject;

        // The ritual: eight spots on the ring where the captured monsters appear; the pillars drop in beside them.
        loop.ritualMonsterPositions = Enumerable.Range(0, 8).Select(i =>
        {
            var spot = Make("RitualSpot" + i).transform;
            // McRing is the length of (1.5, 5), √27.25 ≈ 5.22; the spots lie 45° apart, so spot 0
            // is at (5.22, 0), spot 2 at (0, 5.22) and spot 5 near (−3.69, −3.69).
            spot.position = new Vector3(McRing * Mathf.Cos(i * Mathf.PI / 4), McRing * Mathf.Sin(i * Mathf.PI / 4), 0f);
            return spot;
        }).ToArray();
        loop.ritualPillarLeft = Make("RitualPillarLeft", typeof(SpriteRenderer)).transform;
        loop.ritualPillarRight = Make("RitualPillarRight", typeof(SpriteRenderer)).transform;
        loop.tentaclesPath = Make("TentaclesPath").AddComponent<DG.Tweening.DOTweenPath>();
        // There are sixteen waypoints on a radius of 7, 22.5° apart, from (7, 0) to 337.5°; the
        // path does not repeat its first point.
        loop.tentaclesPath.wps = Enumerable.Range(0, 16).Select(i => new Vector3(7f * Mathf.Cos(i * Mathf.PI / 8), 7f * Mathf.Sin(i * Mathf.PI / 8), 0f)).ToList();

        // The pool of monsters and effects GameLoopScript and the monsters take from.
        loop.objPool = Make("ObjectPool").AddComponent<EasyObjectPool>();
        loop.objPool.tag = "ObjectPool";
        var dragon = Child<MC_Dragon>(prefabs.transform, "Dragon");
        Child<SpriteRenderer>(dragon, "Sprite");
        dragon.animator = dragon.gameObject.AddComponent<Animator>();
        loop.objPool.AddPool("Dragon", dragon.gameObject, 6);
        var metior = Child<MetiorScript>(prefabs.transform, "Metior");
        metior.fire = Child<ParticleSystem>(metior, "Fire");
        metior.gameObject.AddComponent<Animator>();
        loop.objPool.AddPool("Metior", McTrigger(metior.gameObject, "Metior", 0.5f, true), 6);
        // Two passes give the pools MonsterEgg and MonsterEggRainbow and so on, while McMonster
        // tags both variants with the plain kind.
        foreach (string rainbow in new[] { "", "Rainbow" })
        {
            var egg = McMonster<MC_MonsterEgg>(prefabs, "MonsterEgg", rainbow);
            egg.IsRainbow = rainbow != "";
            egg.rainbowColors = new[] { Color.red, Color.green, new Color(0f, 0f, 1f, 1f) };
            loop.objPool.AddPool("MonsterEgg" + rainbow, egg.gameObject, 4);
            var charcoal = McMonster<MC_MonsterCharcoal>(prefabs, "MonsterCharcoal", rainbow);
            // All three monsters of a pass share one colour array instance, not copies.
            charcoal.IsRainbow = egg.IsRainbow;
            charcoal.rainbowColors = egg.rainbowColors;
            loop.objPool.AddPool("MonsterCharcoal" + rainbow, charcoal.gameObject, 4);
            var baby = McMonster<MC_MonsterBabyDragon>(prefabs, "MonsterBabyDragon", rainbow);
            baby.IsRainbow = egg.IsRainbow;
            baby.rainbowColors = egg.rainbowColors;
            // This is the SpriteRenderer that McMonster added.
            baby.spriteRenderer = baby.GetComponent<SpriteRenderer>();
            loop.objPool.AddPool("MonsterBabyDragon" + rainbow, baby.gameObject, 6);
        }
        loop.objPool.AddPool("Slime", McMonster<MC_Slime>(prefabs, "Slime", "").gameObject, 4);
        var tentacles = Child<MC_Tentacles>(prefabs.transform, "MonsterTentacles");
        tentacles.tentacles = Child<SpriteRenderer>(tentacles, "Tentacles");
        tentacles.gameObject.AddComponent<Animator>();
        loop.objPool.AddPool("MonsterTentacles", tentacles.gameObject, 8);
        var ingredient = Child<MC_Ingredient>(prefabs.transform, "Ingredient");
        ingredient.tag = "Ingredient";
        ingredient.spriteRenderer = ingredient.gameObject.AddComponent<SpriteRenderer>();
        loop.objPool.AddPool("Ingredient", ingredient.gameObject, 3);
        loop.objPool.AddPool("MonsterCapture", Child<SpriteRenderer>(prefabs.transform, "MonsterCapture").gameObject, 4);
        loop.objPool.AddPool("RitualFireOnMonster", Child<ParticleSystem>(prefabs.transform, "RitualFireOnMonster").gameObject, 12);

        // The screen: the press-and-hold panel, the curry-completed animation, and the first-run tutorial.
        loop.tapPanel = Child<PressAndHoldScript>(canvas, "TapPanel").gameObject;
        loop.tapPanel.SetActive(false);
        var curry = Child<CurryCompleted>(canvas, "CurryCompleted");
        // The same object is stored both on the manager and on the CurryCompleted component
        // itself.
        manager.curryCompleted = curry.curryCompleted = curry.gameObject;
        manager.imgCurry = Child<Image>(curry, "imgCurry");
        manager.txtScorePlus = Child<TextMeshProUGUI>(curry, "txtScorePlus");
        manager.curryCompletedCircles = Child<CanvasGroup>(curry, "Circles");
        manager.curryCompletedFlash = Child<Image>(curry, "Flash");
        manager.curryCompletedBlack = Child<Image>(curry, "Black");
        manager.curryCoins = Child<CanvasGroup>(curry, "Coins");
        // Only the direct children that exist at this point get an Animator, and those include the
        // parts fetched just above.
        foreach (Transform part in curry.transform) part.gameObject.AddComponent<Animator>();
        curry.imgCurry = manager.imgCurry.rectTransform;
        curry.txtScorePlus = manager.txtScorePlus.rectTransform;
        curry.gameObject.SetActive(false);
        loop.tutorialManager = Make("TutorialManager").AddComponent<MC_TutorialManager>();
        loop.tutorialManager.gameObject.SetActive(false);
        // GetField finds the public instance fields named like the children, so a renamed field
        // would make GetField return null and SetValue throw.
        foreach (string text in new[] { "txtKeepHolding", "txtFuel", "txtProtect" })
            typeof(MC_TutorialManager).GetField(text).SetValue(loop.tutorialManager, Child<TextMeshPro>(loop.tutorialManager, text));
        // The renderers are added here because the fields were only filled by the reflection loop
        // above.
        foreach (var text in new[] { loop.tutorialManager.txtKeepHolding, loop.tutorialManager.txtFuel, loop.tutorialManager.txtProtect })
            text.gameObject.AddComponent<MeshRenderer>();

        // The UI: home, play, result with the leaderboard, and the popups.
        // The tap-to-play pulse starts before the UIController does, which restarts it.
        var tapToPlay = Child<ZoomInOutUI>(McPanel(canvas, "objHome", true), "txtTapToPlay");
        tapToPlay.time = 0.5f;
        tapToPlay.zoomInSize = 1.1f;
        tapToPlay.zoomOutSize = 1f;
        var ui = Make("UIController").AddComponent<UIController>();
        ui.GAME_ID = 2;
        ui.mCamera = camera;
        ui.txtTapToPlay = tapToPlay;
        // The tap-to-play text's parent is the objHome panel made just above.
        ui.objHome = (RectTransform)tapToPlay.transform.parent;
        ui.groupHome = ui.objHome.gameObject.AddComponent<CanvasGroup>();
        ui.objPlay = McPanel(canvas, "objPlay", false);
        manager.txtScore = Child<TextMeshProUGUI>(ui.objPlay, "txtScore");
        manager.txtCredit = Child<TextMeshProUGUI>(ui.objPlay, "txtCredit");
        // These four panels carry an Image; the panels in the next loop are bare.
        foreach (string name in new[] { "objBlack", "objBlackLeadearboardHome", "objBlackTutorialButton", "objTutorial" })
            typeof(UIController).GetField(name).SetValue(ui, McPanel(canvas, name, false, typeof(Image)));
        foreach (string name in new[] { "objPause", "objResult", "objLeaderboard", "objTutorialSendScore", "popupSendscore", "popupNearest", "popupRevive", "objClickPopupSendScore", "objHeartPopOut" })
            typeof(UIController).GetField(name).SetValue(ui, McPanel(canvas, name, false));
        // This depends on objResult having been set by the reflection loop above.
        ui.txtScoreNumber = Child<TextMeshProUGUI>(ui.objResult, "txtScoreNumber");
        ui.panelTutorialSendScore = Child<PanelTutorialV2>(ui.objTutorialSendScore, "PanelTutorialSendScore");
        ui.panelTutorialSendScore.Messages = new List<string> { "Send your score to climb the leaderboard and earn credits!" };
        ui.popupFeedback = Child<PopupFeedback>(canvas, "PopupFeedback");
        ui.popupFeedback.gameObject.SetActive(false);
        var items = Make("ItemPanelManager").AddComponent<ItemPanelManager>();
        items.tag = "ItemPanelManager";
        var board = Child<GH_LeaderBoard>(canvas, "GH_LeaderBoard");
        ui.leaderboard = board;
        var rows = Make("LeaderboardRows").AddComponent<EasyObjectPool>();
        var row = Child<ObjFriend>(prefabs.transform, "ObjFriend");
        row.galnotorPrefabs = McGalnotors(prefabs.transform);
        // The row pool starts with no instances.
        rows.AddPool("ObjFriend", row.gameObject, 0);
        board.panelWeekly = Child<GH_PanelWeekly>(ui.objLeaderboard, "panelWeekly");
        board.panelAlltime = Child<GH_PanelAlltime>(ui.objLeaderboard, "panelAlltime");
        // Both leaderboard panels draw their rows from the same pool.
        foreach (LoopScrollRect panel in new LoopScrollRect[] { board.panelWeekly, board.panelAlltime })
        {
            panel.prefabPool = rows;
            panel.prefabPoolName = "ObjFriend";
            panel.content = McPanel(panel, "content", true);
        }
        board.galnotors = McGalnotors(McPanel(canvas, "panelInfo", false));
    }

    static RectTransform McPanel(Component parent, string name, bool active, params System.Type[] components)
    {
        // The components passed in are added as the object is created; the panel is parented
        // keeping local values and then set active or inactive.
        var g = new GameObject(name, components);
        g.transform.SetParent(parent.transform, false);
        g.SetActive(active);
        return (RectTransform)g.transform;
    }

    /// <summary>The four galnotor types of a leaderboard row or info page, each with the anchors its items go on.</summary>
    static RectTransform[] McGalnotors(Component parent)
    {
        // Builds Galnotor0 to Galnotor3, each with Head, Hand and Behind children, all active.
        return Enumerable.Range(0, 4).Select(i =>
        {
            var g = McPanel(parent, "Galnotor" + i, true);
            foreach (string anchor in new[] { "Head", "Hand", "Behind" }) McPanel(g, anchor, true);
            return g;
        }).ToArray();
    }

    /// <summary>A pooled monster: its sprite, eye, animator and a trigger box on a kinematic body, tagged by its kind.</summary>
    static T McMonster<T>(GameObject prefabs, string kind, string variant) where T : Component
    {
        // The object is named kind plus variant, such as MonsterEggRainbow, while its tag is the
        // kind alone.
        var monster = Child<T>(prefabs.transform, kind + variant);
        monster.gameObject.AddComponent<SpriteRenderer>();
        monster.gameObject.AddComponent<Animator>();
        Child<SpriteRenderer>(monster, "Eye");
        McTrigger(monster.gameObject, kind, 0.75f, true);
        return monster;
    }

    /// <summary>A trigger circle of the given radius, tagged; with a kinematic body for what moves into others.</summary>
    static GameObject McTrigger(GameObject g, string tag, float radius, bool body)
    {
        var circle = g.AddComponent<CircleCollider2D>();
        circle.isTrigger = true;
        circle.radius = radius;
        g.tag = tag;
        // Only the metior and the monsters pass true; the bullet and the explosions get no body.
        if (body) g.AddComponent<Rigidbody2D>().isKinematic = true;
        return g;
    }

    /// <summary>The demo game: the GalbeRio world, started and scored from GameManagerScript's tagged menus.</summary>
    static void DemoGamePlay()
    {
        // The whole GalbeRio scene is built first, and the demo's objects are added on top of it.
        GalbeRio();
        Make("SoundManager").AddComponent<SoundManagerScript>().tag = "SoundManager";
        Make("GameManagerScript").AddComponent<GameManagerScript>();
        GameObject menu = null;
        foreach (string name in new[] { "MainMenu", "ShopMenu", "OptionsMenu", "GameOverMenu", "GameHUD" })
        {
            menu = Make(name, typeof(Canvas));
            menu.tag = name;
            // Only MainMenu's canvas starts enabled, and its "show" flag is set true while
            // GameOverMenu's is false.
            menu.GetComponent<Canvas>().enabled = name == "MainMenu";
            if (name == "MainMenu" || name == "GameOverMenu") menu.AddComponent<Animator>().SetBool("show", name == "MainMenu");
        }
        // After the loop, menu holds the last one made, GameHUD, so CurrentScore is placed under
        // it.
        Child<Text>(menu.transform, "CurrentScore").tag = "CurrentScore";
    }
}
