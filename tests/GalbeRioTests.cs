/*
 * Drives the GalbeRio scene through its public members: Open registers a guest on the host's
 * server state, seeds its stored best scores, sets the tutorial flag and loads the scene, and each
 * test then calls StartNewGame and steps virtual time with Game.Until or Host.Wait. ShootAt fires
 * by waiting until the clockwise-turning guardian faces each target and holding the tap panel
 * until a new Bullet-tagged object exists. The last two tests load the demo game instead and check
 * its menus and the best score and diamonds kept in PlayerPrefs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("game")]
public class GalbeRioTests
{
    /// <summary>Opens GalbeRio for a fresh guest whose GalbeRio best scores are 700 all-time and 300 this week.</summary>
    static GameLoopScript Open(bool tutorialSeen)
    {
        Game.Start();
        ServerState state = Host.Server.State;
        // The id read from the Register reply's data.customer_id is used both for the score row
        // below and as the GlobalManager customer id, so the scene asks about the row seeded here.
        int id = (int)state.Call("Register", new Dictionary<string, string> { ["device_id"] = "galberio-tests" })["data"]["customer_id"];
        // The write is done under a lock on the state, the same object the other tests lock before
        // touching S; the 700 and 300 checked on the result screen come from this game_id 2 row.
        lock (state) state.S["scores"].AsArray().Add(new JsonObject { ["customer_id"] = id, ["game_id"] = 2, ["alltime"] = 700, ["weekly"] = 300 });
        GlobalManager.Instance.Customer.Id = id;
        // With 0 StartNewGame runs the tutorial first; with 1 play starts at once, as the second
        // test checks.
        PlayerPrefs.SetInt("TutorialEnterGalbeRio", tutorialSeen ? 1 : 0);
        SceneManager.LoadNow("GalbeRio");
        // The guardian first swings round to where its turn starts, then turns clockwise steadily.
        Host.Wait(0.5f);
        // The loop script is found on the object at the path GameLoop; the tests reach the
        // manager, tutorial, UI and spawn lists through its fields.
        return Game.Get<GameLoopScript>("GameLoop");
    }

    /// <summary>
    /// Polar angle of the point about the world origin, in degrees from -180 to 180; for example
    /// (0,1,0) gives 90 and (-1,0,0) gives 180.
    /// </summary>
    static float Angle(Vector3 p) { return Mathf.Atan2(p.y, p.x) * Mathf.Rad2Deg; }

    /// <summary>Degrees the guardian (turning clockwise) still has to turn to point at the target.</summary>
    static float Ahead(GameLoopScript loop, Transform target)
    {
        // Adding 360 before the modulo keeps the result in 0..360, because C# % keeps the sign of
        // its left side; a clockwise turn lowers the angle, so a guardian at 100 with a target at
        // 30 gives 70, while a guardian at 30 with a target at 100 gives (30 - 100 + 360) % 360 =
        // 290.
        return (Angle(loop.playerAvatar.transform.position) - Angle(target.position) + 360f) % 360f;
    }

    /// <summary>Holds the panel each time the guardian comes round to one of the targets, until a shot leaves.</summary>
    static void ShootAt(GameLoopScript loop, params Transform[] targets)
    {
        // The panel's pointer handlers are called directly with null event data instead of real
        // input.
        var panel = loop.tapPanel.GetComponent<PressAndHoldScript>();
        // Targets are sorted once, before the first shot, by how far ahead of the guardian each
        // lies, so they are visited in the order it comes round to them.
        foreach (Transform target in targets.OrderBy(t => Ahead(loop, t)))
        {
            // The bullet count is taken before pressing, so the later wait can tell a new shot
            // from one already in flight.
            int shots = GameObject.FindGameObjectsWithTag("Bullet").Length;
            // Waits at most 6 virtual seconds for the guardian to be less than 8 degrees short of
            // the target; the assertion fails the test if it never comes round.
            Assert.True(Game.Until(() => Ahead(loop, target) < 8f, 6));
            panel.OnPointerDown(null);
            // The panel stays held until one more Bullet object exists, at most a second, and is
            // released only after that, so each target gets one shot.
            Assert.True(Game.Until(() => GameObject.FindGameObjectsWithTag("Bullet").Length > shots, 1));
            panel.OnPointerUp(null);
        }
    }

    [Fact]
    public void FirstPlayRunsTheTutorialThenShotsScoreUntilAMonsterReachesThePotAndTheResultShowsBothBestScores()
    {
        var loop = Open(false);
        var manager = loop.gameManager;
        var tutorial = loop.tutorialManager;
        // The tutorial flag is 0 here, so StartNewGame shows the tutorial instead of starting
        // play.
        manager.StartNewGame();
        Assert.True(tutorial.gameObject.activeSelf);
        Host.Wait(8.5f);
        tutorial.OnMouseDown();
        // The press is held until the player's z Euler angle is above 70 and at most 310, giving
        // up after 4 seconds; the release then comes with the player turned out of that band.
        Assert.True(Game.Until(() => loop.player.transform.eulerAngles.z > 70 && loop.player.transform.eulerAngles.z <= 310, 4));
        tutorial.OnMouseUp();
        Host.Wait(4f);
        // This second press, after the 4 s pause, ends the tutorial: play starts, the flag is
        // saved as 1 and the tutorial object is hidden.
        tutorial.OnMouseDown();
        Assert.True(Game.Until(() => loop.gameStarted, 6));
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialEnterGalbeRio"));
        Assert.False(tutorial.gameObject.activeSelf);

        // The first dragon comes at 4 s and fires down its line at 6.5 s; the first charcoal walks in from 8 s.
        Assert.True(Game.Until(() => loop.dragons.Count > 0, 5));
        // With a single target ShootAt only waits for the guardian to reach it, fires and returns.
        ShootAt(loop, loop.dragons[0].transform);
        Assert.True(Game.Until(() => loop.monsterCharcoals.Count > 0, 5));
        ShootAt(loop, loop.monsterCharcoals[0].transform);
        // The two hits together must bring the score to at least 3 within 10 seconds, and the
        // score label must show the same number.
        Assert.True(Game.Until(() => manager.score >= 3, 10));
        Assert.Equal(manager.score.ToString(), manager.txtScore.text);

        var ui = loop.uiController;
        // No more shots are fired, so the result panel has up to 40 seconds to appear; the best
        // scores it holds are the ones seeded in Open, not this game's score.
        Assert.True(Game.Until(() => ui.objResult.gameObject.activeSelf, 40));
        Assert.True(loop.gameOver);
        Assert.Equal(700, ui.highScoreAllTime);
        Assert.Equal(300, ui.highScoreWeekly);
        Assert.Equal(manager.score.ToString(), ui.txtScoreNumber.text);

        // A second game in the same visit starts with its shield up and ends the same way.
        manager.Restart();
        manager.StartNewGame();
        Assert.True(loop.shield.gameObject.activeSelf);
        Assert.True(Game.Until(() => loop.gameOver && ui.objResult.gameObject.activeSelf, 60));
        // The back button leads to the Explorer scene, waited for with Until's default of 10
        // seconds.
        manager.BtnBackClick();
        Assert.True(Game.Until(() => Game.Scene == "Explorer"));
    }

    [Fact]
    public void TheTutorialOnceSeenIsSkippedAndTheGameStartsAtOnce()
    {
        var loop = Open(true);
        loop.gameManager.StartNewGame();
        Assert.True(loop.gameStarted);
        Assert.False(loop.tutorialManager.gameObject.activeSelf);
        // After a start without the tutorial, the main camera's Bloom effect is off.
        Assert.False(Camera.main.GetComponent<UnityStandardAssets.ImageEffects.Bloom>().enabled);
    }

    [Fact]
    public void EachScoreThresholdRaisesTheLevelByOneAndBringsItsMonsters()
    {
        var loop = Open(true);
        var manager = loop.gameManager;
        manager.StartNewGame();
        // At 39 points the level is still 1 and the 40th point makes it 2; one call adding 100, to
        // 140, makes it 3.
        manager.IncreaseScore(39);
        Assert.Equal(1, manager.currentLevel);
        manager.IncreaseScore(1);
        Assert.Equal(2, manager.currentLevel);
        // Level 2 brings eggs within 2 seconds.
        Assert.True(Game.Until(() => loop.monsterEggs.Count > 0, 2));
        manager.IncreaseScore(100);
        Assert.Equal(3, manager.currentLevel);
    }

    [Fact]
    public void ARainbowMonsterHitPaysCreditsAndItsIngredientReachesThePot()
    {
        var loop = Open(true);
        var manager = loop.gameManager;
        manager.StartNewGame();
        // CreateRainbow is run through Invoke, so a frame is stepped before the charcoal list is
        // read.
        loop.Invoke("CreateRainbow", 0f);
        Host.Frames(1);
        // Single also asserts that the rainbow is the only charcoal at this point.
        var rainbow = loop.monsterCharcoals.Single();
        Assert.True(rainbow.IsRainbow);
        ShootAt(loop, rainbow.transform);
        // One rainbow hit pays 15 credits and at least 10 points, and the ingredient then reaches
        // the pot, bringing the count to 1 within 3 seconds.
        Assert.True(Game.Until(() => manager.credit == 15, 10));
        Assert.True(manager.score >= 10);
        Assert.Equal("15", manager.txtCredit.text);
        Assert.True(Game.Until(() => loop.IngredientAmount == 1, 3));
    }

    [Fact]
    public void TheFasterAndSlowEffectsChangeTheSpeedsAndEnd()
    {
        var loop = Open(true);
        var manager = loop.gameManager;
        manager.StartNewGame();
        // FasterEffect shows its label and takes SpeedCharcoal from 10 to 5; when the effect ends
        // the speed is back at 10 and the label is hidden.
        manager.FasterEffect();
        Assert.True(manager.txtFaster.gameObject.activeSelf);
        Assert.True(Game.Until(() => loop.SpeedCharcoal == 5f, 3));
        Assert.True(Game.Until(() => loop.SpeedCharcoal == 10f && !manager.txtFaster.gameObject.activeSelf, 6));
        // The guardian turns at the new run's ratio again (1.25 times 2.5 degrees a step), not at ratio 1.
        Assert.Equal(3.125f, loop.rotationSetp);
        // SlowEffect raises the speed to 20 for a while, then returns it to 10 and hides its
        // label, all within 10 seconds.
        manager.SlowEffect();
        Assert.True(Game.Until(() => loop.SpeedCharcoal == 20f, 3));
        Assert.True(Game.Until(() => loop.SpeedCharcoal == 10f && !manager.txtSlow.gameObject.activeSelf, 10));
    }

    [Fact]
    public void AHitEggOrBabyDragonRetreatsIgnoringBlastsOnTheWayAndAFlashingDragonIsNotSentBackToThePot()
    {
        var loop = Open(true);
        var manager = loop.gameManager;
        manager.StartNewGame();
        // CancelInvoke drops the loop's scheduled spawns, so the egg and the baby dragon created
        // next are the only monsters of their kinds.
        loop.CancelInvoke();
        loop.Invoke("CreateEgg", 0f);
        loop.Invoke("CreateBabyDragon", 0f);
        Host.Frames(1);
        var egg = loop.monsterEggs.Single();
        var dragon = loop.monsterBabyDragons.Single();
        // The bullet's small explosion collider is handed to each monster's OnTriggerEnter2D
        // through SendMessage, which counts as a blast hit without a shot being fired.
        Collider2D blast = loop.bullet.GetComponent<BulletScript>().explosionColliderSmall;
        // The egg's first hit sends it back for 10 s and pays nothing.
        egg.SendMessage("OnTriggerEnter2D", blast);
        // The dragon stops a third of the way in and flashes; hit then, and again on its way out, it pays 4 once.
        Assert.True(Game.Until(() => !dragon.spriteRenderer.color.Equals(Color.white), 8));
        // The dragon is hit once while it flashes and once more half a second later on its way
        // out; only 4 points are added.
        dragon.SendMessage("OnTriggerEnter2D", blast);
        Host.Wait(0.5f);
        dragon.SendMessage("OnTriggerEnter2D", blast);
        Assert.Equal(4, manager.score);
        // The hit dragon deactivates within 7 seconds and the game is still running.
        Assert.True(Game.Until(() => !dragon.gameObject.activeSelf, 7));
        Assert.False(loop.gameOver);
        // The egg is back on its second approach: hit there, and again on its last way out, it pays 3 once.
        egg.SendMessage("OnTriggerEnter2D", blast);
        Host.Wait(0.5f);
        egg.SendMessage("OnTriggerEnter2D", blast);
        // The total of 7 is the dragon's 4 plus the egg's 3, each paid once.
        Assert.Equal(7, manager.score);
    }

    [Fact]
    public void TentaclesHiddenMidSweepByTheRitualStopWhereTheyAreAndNeverFire()
    {
        var loop = Open(true);
        loop.gameManager.StartNewGame();
        // The wait is for the first tentacle's mask to be switched off; a second more puts it
        // partway through its sweep before three ingredients start the ritual.
        loop.CreateTentacles();
        Assert.True(Game.Until(() => loop.tentacles.Count > 0 && !loop.tentacles[0].tentaclesMask.gameObject.activeSelf, 8));
        Host.Wait(1f);
        for (int i = 0; i < 3; i++) loop.IncreaseIngredients();
        // Positions are recorded right after the ritual starts, so the comparison below shows the
        // tentacles did not move.
        var hidden = loop.tentacles.Select(t => t.transform.position).ToList();
        // Unhidden, the red ones would fire at the pot 2.9 s after their 3 s sweep.
        Host.Wait(6f);
        // Six seconds is longer than the 3 s sweep plus the 2.9 s delay, yet no meteor exists and
        // every tentacle is where it was.
        Assert.Empty(loop.metiors);
        Assert.Equal(hidden, loop.tentacles.Select(t => t.transform.position));
    }

    [Fact]
    public void ThreeIngredientsStartTheRitualAndHittingItsFourMonstersMakesACurry()
    {
        var loop = Open(true);
        var manager = loop.gameManager;
        manager.StartNewGame();
        // Three ingredients start the ritual.
        for (int i = 0; i < 3; i++) loop.IncreaseIngredients();
        // The yellow fires mark the four spots before the monsters appear there; shots parked on them hit as they do.
        Assert.True(Game.Until(() => loop.ritualYellowFire[3].transform.parent.name.StartsWith("RitualSpot"), 3));
        // Only the first four fires are aimed at, in the order the guardian reaches them.
        ShootAt(loop, loop.ritualYellowFire.Take(4).Select(f => f.transform).ToArray());
        Assert.True(Game.Until(() => manager.curryCompleted.activeSelf, 6));
        // AnimateCompleted is called directly before the score of 30 and the credits of 25 are
        // checked.
        manager.curryCompleted.GetComponent<CurryCompleted>().AnimateCompleted();
        Assert.Equal(30, manager.score);
        Assert.Equal(25, manager.credit);
    }

    [Fact]
    public void AMissedRitualEndsWithoutACurry()
    {
        var loop = Open(true);
        loop.gameManager.StartNewGame();
        for (int i = 0; i < 3; i++) loop.IncreaseIngredients();
        // With no shots fired, four ritual monsters appear, then the ritual mask hides again, no
        // curry panel shows and credits stay at 0.
        Assert.True(Game.Until(() => loop.ritualMonsters.Count == 4, 5));
        Assert.True(Game.Until(() => !loop.ritualMask.gameObject.activeSelf, 5));
        Assert.False(loop.gameManager.curryCompleted.activeSelf);
        Assert.Equal(0, loop.gameManager.credit);
    }

    /// <summary>
    /// Finds the one object with the tag and returns its Canvas, whose enabled flag tells whether
    /// that menu is showing.
    /// </summary>
    static Canvas Menu(string tag) { return GameObject.FindGameObjectWithTag(tag).GetComponent<Canvas>(); }

    [Fact]
    public void BtnMapOpensTheDemoGameWhoseMenusOpenAndCloseAndWhoseBestScoreAndDiamondsAreKept()
    {
        Game.Start();
        // These keys and the empty map id are set before the scene loads; the empty id lets the
        // locked button's click be seen to change nothing.
        PlayerPrefs.SetInt("TutorialEnterGalbeRio", 1);
        PlayerPrefs.SetInt("bestScore", 2);
        PlayerPrefs.SetInt("diamondCount", 5);
        GlobalManager.Instance.CurrentMapId = "";
        SceneManager.LoadNow("Explorer");
        Host.Frames(1);
        // A copy locked right after instantiation stays locked once its first frame has run.
        var locked = Object.Instantiate(Game.Get<BtnMap>("Canvas/BtnMap"));
        locked.SetLock(true);
        Host.Frames(1);
        // Clicking the locked copy leaves the map id empty.
        locked.btnOnClick();
        Assert.Equal("", GlobalManager.Instance.CurrentMapId);
        // The scene's own button opens DemoGamePlay and sets the map id to 1.
        Game.Get<BtnMap>("Canvas/BtnMap").btnOnClick();
        Assert.True(Game.Until(() => Game.Scene == "DemoGamePlay"));
        Assert.Equal("1", GlobalManager.Instance.CurrentMapId);
        Host.Frames(1);
        var demo = Game.Get<GameManagerScript>("GameManagerScript");
        // After one frame the main menu shows the stored best score of 2 and the 5 diamonds.
        Assert.Equal("2", demo.mainMenuBestScore.text);
        Assert.Equal("5", demo.mainMenuDiamonds.text);

        demo.startNewGame();
        Assert.False(GameObject.FindGameObjectWithTag("MainMenu").GetComponent<Animator>().GetBool("show"));
        Assert.True(Menu("GameHUD").enabled);
        Assert.True(Game.Get<GameLoopScript>("GameLoop").gameStarted);
        Assert.True(Game.Get<SoundManagerScript>("SoundManager").musicSource.isPlaying);
        // The shop and options menus each take the main menu's place when shown and give it back
        // when hidden.
        demo.showShopMenu1();
        Assert.True(Menu("ShopMenu").enabled && !Menu("MainMenu").enabled);
        demo.hideShopMenu1();
        Assert.True(!Menu("ShopMenu").enabled && Menu("MainMenu").enabled);
        demo.showOptionsMenu1();
        Assert.True(Menu("OptionsMenu").enabled && !Menu("MainMenu").enabled);
        demo.hideOptionsMenu1();
        Assert.True(!Menu("OptionsMenu").enabled && Menu("MainMenu").enabled);
        for (int i = 0; i < 3; i++) demo.incrementScore();
        Assert.Equal("3", GameObject.FindGameObjectWithTag("CurrentScore").GetComponent<UnityEngine.UI.Text>().text);

        // The game-over menu stops the music and saves 3 as bestScore, since 3 beats the stored 2.
        demo.showGameOverMenu();
        Assert.True(GameObject.FindGameObjectWithTag("GameOverMenu").GetComponent<Animator>().GetBool("show"));
        Assert.False(Game.Get<SoundManagerScript>("SoundManager").musicSource.isPlaying);
        Assert.Equal(3, PlayerPrefs.GetInt("bestScore"));
        // Awarding 10 diamonds adds to the stored 5.
        demo.awardDiamonds(10);
        Assert.Equal(15, PlayerPrefs.GetInt("diamondCount"));
        // Loading the scene again reads the saved values back: best score 3 on the main menu and
        // 15 diamonds on the shop menu.
        SceneManager.LoadNow("DemoGamePlay");
        Host.Frames(1);
        demo = Game.Get<GameManagerScript>("GameManagerScript");
        Assert.Equal("3", demo.mainMenuBestScore.text);
        Assert.Equal("15", demo.shopMenuDiamonds.text);
    }

    [Fact]
    public void TheDemoBestScoreIsKeptOnlyWhenBeatenAndDiamondsNeverGoBelowZero()
    {
        Game.Start();
        PlayerPrefs.SetInt("bestScore", 10);
        PlayerPrefs.SetInt("diamondCount", 20);
        SceneManager.LoadNow("DemoGamePlay");
        Host.Frames(1);
        var demo = Game.Get<GameManagerScript>("GameManagerScript");
        demo.startNewGame();
        // A score of 4 does not beat the stored 10, so bestScore stays 10 while the game-over menu
        // shows 4 as the last score and 10 as the best.
        for (int i = 0; i < 4; i++) demo.incrementScore();
        demo.showGameOverMenu();
        Assert.Equal(10, PlayerPrefs.GetInt("bestScore"));
        Assert.Equal("4", demo.gameOverLastScore.text);
        Assert.Equal("10", demo.gameOverBestScore.text);
        // Taking 30 from the 20 diamonds gives 0, not -10, in PlayerPrefs and on the game-over
        // label.
        demo.reduceDimondCount(30);
        Assert.Equal(0, PlayerPrefs.GetInt("diamondCount"));
        Assert.Equal("0", demo.gameOverDiamonds.text);
    }
}
