/*
 * Drives the GetHigh scene: Open registers a guest on the host's server state, writes the
 * GlobalManager customer with 5 HP, galnotor type 1 and the chosen head item, resets tilt, advert
 * and time scale, then loads the scene and runs two frames. Play starts a run, Steer tilts the
 * device each frame toward a cloud the player can land on, Touch moves an object onto the player
 * for a frame, and Die ends a run on a dragon. Tests then check power-ups, revive, results, score
 * sending, retry, leaderboards, sharing and the nearest outlet, reading and writing the server's
 * JSON state under its lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using MarchingBytes;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("game")]
public class GetHighTests
{
    /// <summary>Opens GetHigh for a fresh guest (5 HP on the server and here) wearing the given head item.</summary>
    static UIController Open(int headItem = -1)
    {
        Game.Start();
        ServerState state = Host.Server.State;
        // The customer fields below are written straight to GlobalManager, not fetched; the hand
        // item is always -1 and the head item comes from the argument, 26 in the climbing test,
        // which gives a WizardHat.
        int id = (int)state.Call("Register", new Dictionary<string, string> { ["device_id"] = "gethigh-tests" })["data"]["customer_id"];
        GlobalManager.Instance.Customer.Id = id;
        GlobalManager.Instance.Customer.Hp = 5;
        GlobalManager.Instance.Customer.GalnotorType = 1;
        GlobalManager.Instance.Customer.CurrentItemHead = headItem;
        GlobalManager.Instance.Customer.CurrentItemHand = -1;
        // Zero acceleration means no sideways tilt until Steer sets one.
        Input.acceleration = Vector3.zero;
        // Advertisement's next result and readiness are static, so each test resets them; one test
        // sets Ready to false.
        Advertisement.NextResult = ShowResult.Finished;
        Advertisement.Ready = true;
        // timeScale is process-wide, so each test starts it at 1.
        Time.timeScale = 1f;
        SceneManager.LoadNow("GetHigh");
        Host.Frames(2);
        return Game.Get<UIController>("UIController");
    }

    static JsonObject ServerCustomer()
    {
        // Finds, under the state lock, the row whose customer_id equals the current customer's id;
        // First throws if there is none. The node returned is the one held in the state, so a test
        // can write to it, as the hp = 0 test does.
        lock (Host.Server.State)
            return Host.Server.State.S["customers"].AsArray().Cast<JsonObject>().First(c => (int)c["customer_id"] == GlobalManager.Instance.Customer.Id);
    }

    /// <summary>Tap to play: the home screen goes and the player jumps off the ground.</summary>
    static PlayerController Play(UIController ui)
    {
        ui.BtnStartClick();
        // The wait for the PLAYING state uses Until's default of 10 virtual seconds.
        Assert.True(Game.Until(() => ui.player.stateMachine.CurrentState == PlayerController.PLAYING));
        return ui.player;
    }

    /// <summary>
    /// Tilts towards the highest cloud below the player that it can reach sideways before falling to it (8 units a
    /// second, gravity 2 × 9.81), so that it lands on it; runs until the condition holds.
    /// </summary>
    static bool Steer(PlayerController player, Func<bool> condition, float seconds)
    {
        return Game.Until(() =>
        {
            Vector3 p = player.transform.position;
            // g is 2 × 9.81 = 19.62, the gravity the summary gives.
            float vy = player.GetComponent<Rigidbody2D>().velocity.y, g = 19.62f;
            // For a cloud dy = p.y - c.y below, falling from vertical speed vy reaches it after t
            // = (vy + sqrt(vy² + 2g·dy)) / g; it counts if its sideways gap is under 1 + 8t. With
            // vy 0 and dy 4.905, t = 0.707 and gaps under about 6.66 count. Only clouds more than
            // 0.6 below are kept, the highest wins, and with none the player's own position gives
            // zero tilt.
            var cloud = UnityEngine.Object.FindObjectsOfType<Cloud>().Select(c => c.transform.position)
                .Where(c => c.y < p.y - 0.6f && Mathf.Abs(c.x - p.x) < 1f + 8f * (vy + (float)Math.Sqrt(vy * vy + 2f * g * (p.y - c.y))) / g)
                .OrderByDescending(c => c.y).DefaultIfEmpty(p).First();
            // The tilt is the horizontal gap clamped to -1..1, so a cloud more than a unit to the
            // side gets full tilt.
            Input.acceleration = new Vector3(Mathf.Clamp(cloud.x - p.x, -1f, 1f), 0f, 0f);
            // The tilt is set before the condition is checked; Until runs one frame between
            // checks.
            return condition();
        }, seconds);
    }

    /// <summary>Puts the object where the player is, for one frame.</summary>
    static void Touch(PlayerController player, GameObject thing)
    {
        // Moving the object onto the player and running one frame is how contact is made in these
        // tests.
        thing.transform.position = player.transform.position;
        Host.Frames(1);
    }

    /// <summary>
    /// Takes an object of the given name from the scene's EasyObjectPool.
    /// </summary>
    static GameObject FromPool(string name) { return Game.Get<EasyObjectPool>("ObjectPool").GetObjectFromPool(name); }

    /// <summary>A run that ends on a dragon, with the revive popup up.</summary>
    static PlayerController Die(UIController ui)
    {
        var player = Play(ui);
        // The first dragon in the player's list is touched; without a shield the run stops in the
        // DEAD state.
        Touch(player, player.ListDragons[0].gameObject);
        Assert.Equal(PlayerController.DEAD, player.stateMachine.CurrentState);
        return player;
    }

    [Fact]
    public void TheMusicButtonMutesTheSoundsEvenWithNoMusicPlaying()
    {
        var ui = Open();
        // With bgSource stopped, two clicks still take the volume to 0 and back to 1.
        SoundController.Instance.bgSource.Stop();
        ui.BtnMusicClick();
        Assert.Equal(0f, SoundController.Instance.volume);
        ui.BtnMusicClick();
        Assert.Equal(1f, SoundController.Instance.volume);
    }

    [Fact]
    public void ThePlayerClimbsFromCloudToCloudWearingItsItemAndTheCameraFollows()
    {
        var ui = Open(26);
        var player = Play(ui);
        Assert.NotNull(player.transform.Find("Galnotor1/Head/WizardHat(Clone)"));
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "Gandalf(Clone)" && p.isPlaying);
        // An apple's shield runs out, so the test keeps it up; enemies come at random, so it climbs until one is there.
        Assert.True(Steer(player, () => (player.isShield = true) && player.currentHeight >= 10f && player.ListChicks.Count + player.ListDragons.Count + player.ListJellys.Count > 0, 60f));
        Assert.True(Camera.main.transform.position.y > 40f);
        Assert.True(player.ListChicks.All(c => c.transform.position.y > Camera.main.transform.position.y - 40f));
    }

    [Fact]
    public void CoinsAndPowerUpsAreTakenOnTouch()
    {
        var ui = Open();
        var player = Play(ui);
        // A coin and a credits power-up together make 11 coins, shown on the coin label.
        Touch(player, FromPool("Coin"));
        Touch(player, FromPool("PU_Credits"));
        Assert.Equal(11, player.currentCoins);
        Assert.Equal("11", ui.txtCoinNumber.text);
        Touch(player, FromPool("PU_Apple"));
        Assert.True(player.isShield);
        // With the apple's shield up a dragon does not stop the run; the dragon is then switched
        // off so it is not touched again.
        var enemy = FromPool("Dragon");
        Touch(player, enemy);
        Assert.Equal(PlayerController.PLAYING, player.stateMachine.CurrentState);
        enemy.SetActive(false);
        // Steering keeps the player landing on clouds until the shield runs out, within 4 seconds.
        Assert.True(Steer(player, () => !player.isShield, 4f));

        // The first chick and dragon in the lists are taken, so by now both lists hold at least
        // one.
        var chick = player.ListChicks[0];
        var dragon = player.ListDragons[0];
        // Ice cream freezes enemies, putting an Ice object exactly on the chick, and a frozen
        // dragon can be touched without ending the run.
        Touch(player, FromPool("PU_Icecream"));
        Assert.True(player.isFreezeEnemy);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<Ice>(), ice => ice.transform.position == chick.transform.position);
        Touch(player, dragon.gameObject);
        Assert.Equal(PlayerController.PLAYING, player.stateMachine.CurrentState);
        // A bomb takes both out of their lists and switches them off.
        Touch(player, FromPool("PU_Bomb"));
        Assert.DoesNotContain(chick, player.ListChicks);
        Assert.DoesNotContain(dragon, player.ListDragons);
        Assert.False(chick.gameObject.activeInHierarchy || dragon.gameObject.activeInHierarchy);
        Assert.True(Steer(player, () => !player.isFreezeEnemy, 5f));
        Touch(player, FromPool("PU_Soda"));
        // Soda sends the player up at more than 25 units a second.
        Assert.True(player.GetComponent<Rigidbody2D>().velocity.y > 25f);
    }

    [Fact]
    public void AnEnemyStopsTheRunAndTheAdvertRevivesItOnceThenAFallShowsTheResult()
    {
        var ui = Open();
        var player = Die(ui);
        Assert.True(Game.Until(() => ui.popupRevive.gameObject.activeSelf && ui.txtReviveTitle.text == "Revive!"));
        // With the advert ready and set to Finished, WatchAds revives the run with a shield, and
        // the popup goes within a second.
        ui.WatchAds();
        Assert.True(Game.Until(() => player.stateMachine.CurrentState == PlayerController.PLAYING));
        Assert.True(player.isShield);
        Assert.True(Game.Until(() => !ui.popupRevive.gameObject.activeSelf, 1f));

        // A height of 42.7 is set and the player is dropped 15 units below the camera; the fall
        // ends the run and the result shows 42, the height with its fraction dropped.
        player.currentHeight = 42.7f;
        player.transform.position = new Vector3(0f, Camera.main.transform.position.y - 15f, 0f);
        Assert.True(Game.Until(() => ui.objResult.gameObject.activeSelf));
        // The revive popup is not offered a second time, and the result takes a screenshot sprite.
        Assert.False(ui.popupRevive.gameObject.activeSelf);
        Assert.Equal("42", ui.txtScoreNumber.text);
        Assert.NotNull(ui.imgScreenshot.sprite);
    }

    [Fact]
    public void WithoutTheAdvertTheReviveCountdownEndsInTheResult()
    {
        var ui = Open();
        Die(ui);
        Assert.True(Game.Until(() => ui.popupRevive.gameObject.activeSelf));
        Assert.False(ui.objResult.gameObject.activeSelf);
        // Without a click the countdown runs to 0 and the result opens within 8 seconds, with the
        // lives still at 5.
        Assert.True(Game.Until(() => ui.objResult.gameObject.activeSelf, 8f));
        Assert.Equal("0", ui.txtReviveCountdown.text);
        Assert.Equal("5", ui.txtLivesNumber.text);

        // Watch-ad with no advert ready goes to the result too.
        ui.BtnRetryClick();
        // Retry hides the result before the second run is ended the same way.
        Assert.True(Game.Until(() => !ui.objResult.gameObject.activeSelf));
        Die(ui);
        Assert.True(Game.Until(() => ui.popupRevive.gameObject.activeSelf));
        Advertisement.Ready = false;
        ui.WatchAds();
        Assert.True(Game.Until(() => ui.objResult.gameObject.activeSelf, 1f));
    }

    [Fact]
    public void SendingTheScoreGivesTheRewardKeepsTheBestScoresAndCostsALife()
    {
        var ui = Open();
        var player = Die(ui);
        // Height 700.4 and 12 coins give the send-score text its 12 credits and 70 exp.
        player.currentHeight = 700.4f;
        player.currentCoins = 12;
        // The revive popup is dismissed with false before the send-score button is clicked.
        ui.HideRevivePopup(false);
        ui.BtnSendscoreClick();
        Assert.True(Game.Until(() => ui.popupSendscore.gameObject.activeSelf));
        Assert.Equal("You're Pretty Awesome!", ui.txtSendScoreTitle.text);
        Assert.Contains("12</color> credits and <color=#FF9D21FF>70</color> exp", ui.txtSendScoreContent.text);
        // The life is taken once the request returns, so it is waited for, up to 4 seconds; the
        // server row then holds hp 4 and credits 112.
        Assert.True(Game.Until(() => GlobalManager.Instance.Customer.Hp == 4, 4f));
        Assert.Equal("4", ui.txtLivesNumber.text);
        // The scene's all-time best and GlobalManager's weekly best both become 700, the height
        // with its fraction dropped.
        Assert.Equal(700, ui.highScoreAllTime);
        Assert.Equal(700, GlobalManager.Instance.HighScoreWeekly);
        JsonObject c = ServerCustomer();
        Assert.Equal(4, (int)c["hp"]);
        Assert.Equal(112, (int)c["credits"]);
        // After a send the send button stays disabled.
        Assert.False(ui.btnSendScore.interactable);

        // A new visit fetches the best scores at the end of its round, so a lower score is no new best.
        SceneManager.LoadNow("GetHigh");
        Host.Frames(2);
        ui = Game.Get<UIController>("UIController");
        player = Die(ui);
        // The wait covers both the fetched bests and the revive popup before a height of 3 is set.
        Assert.True(Game.Until(() => ui.highScoreAllTime == 700 && ui.highScoreWeekly == 700 && ui.popupRevive.gameObject.activeSelf));
        player.currentHeight = 3f;
        ui.HideRevivePopup(false);
        Assert.Equal(700, GlobalManager.Instance.HighScoreAllTime);
        ui.BtnSendscoreClick();
        Assert.True(Game.Until(() => ui.popupSendscore.gameObject.activeSelf));
        // A height of 3 is below the best of 700, so the title is not the new-best one.
        Assert.NotEqual("You're Pretty Awesome!", ui.txtSendScoreTitle.text);
    }

    [Fact]
    public void AScoreOfNothingIsNotSentAndWithoutEnergyARefillIsOffered()
    {
        var ui = Open();
        Die(ui);
        ui.HideRevivePopup(false);
        // With height 0 the send stops at once with the Hmm... feedback title.
        ui.BtnSendscoreClick();
        Assert.Equal("Hmm...", ui.popupFeedback.txtTitle.text);

        ui.BtnRetryClick();
        Assert.True(Game.Until(() => !ui.objResult.gameObject.activeSelf));
        var player = Die(ui);
        player.currentHeight = 300f;
        ui.HideRevivePopup(false);
        // With the server row's hp at 0 the send ends in the Refill? offer; accepting it brings hp
        // back to 5 and leaves 10 jellies on the row.
        lock (Host.Server.State) ServerCustomer()["hp"] = 0;
        ui.BtnSendscoreClick();
        Assert.True(Game.Until(() => ui.popupFeedback.txtTitle.text == "Refill?"));
        ui.popupFeedback.BtnOkClick();
        Assert.True(Game.Until(() => ui.popupFeedback.txtTitle.text == "Recharged!"));
        Assert.Equal(5, (int)ServerCustomer()["hp"]);
        Assert.Equal(10, (int)ServerCustomer()["jellies"]);
    }

    [Fact]
    public void RetryBringsTheCameraAndThePlayerBackForANewRunAndQuitGoesToExplorer()
    {
        var ui = Open();
        var player = Play(ui);
        // A resume before the pause fade ends keeps the game running.
        ui.BtnPauseClick();
        // Resume is clicked one frame into the pause; a second later timeScale is back at 1 and
        // the pause panel hidden.
        Host.Frames(1);
        ui.BtnResumeClick();
        Host.Wait(1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(ui.objPause.gameObject.activeSelf);
        // The shield is forced on while climbing to height 10, so nothing ends the run early.
        Assert.True(Steer(player, () => (player.isShield = true) && player.currentHeight >= 10f, 60f));
        player.isShield = false;
        player.currentCoins = 3;
        // With the shield off and 3 coins, a pooled dragon ends the run.
        Touch(player, FromPool("Dragon"));
        ui.HideRevivePopup(false);
        ui.BtnRetryClick();
        // Retry shows the home panel within 3 seconds and resets each value checked below, not
        // only the panels.
        Assert.True(Game.Until(() => ui.objHome.gameObject.activeSelf && !ui.objResult.gameObject.activeSelf, 3f));
        Assert.Equal(0f, Camera.main.transform.position.y);
        Assert.Equal(PlayerController.READY, player.stateMachine.CurrentState);
        Assert.Equal(-5.5f, player.transform.position.y);
        Assert.Equal(0, player.currentCoins);
        Assert.Equal(0f, player.currentHeight);
        Host.Frames(1);
        // After one more frame at least one cloud lies below y 1 again, and a new run can start.
        Assert.True(UnityEngine.Object.FindObjectsOfType<Cloud>().Min(c => c.transform.position.y) < 1f);
        Play(ui);

        // Quit from a running game leads to Explorer.
        ui.BtnQuitClick();
        Assert.True(Game.Until(() => Game.Scene == "Explorer"));
    }

    [Fact]
    public void TheLeaderboardsListTheBestScoresWithTheBestsMarkAndAPlayersInfoPage()
    {
        var ui = Open();
        int id = GlobalManager.Instance.Customer.Id;
        // A game_id 1 row of 2000 all-time and 600 weekly is added for this guest before the
        // boards are fetched.
        lock (Host.Server.State) Host.Server.State.S["scores"].AsArray().Add(new JsonObject { ["customer_id"] = id, ["game_id"] = 1, ["alltime"] = 2000, ["weekly"] = 600 });
        ui.leaderboard.GetLeaderboard();
        var weekly = GlobalManager.Instance.WeeklyTopPlayers;
        var alltime = GlobalManager.Instance.AlltimeTopPlayers;
        // GetLeaderboard fills both lists in the background, so the test waits until the guest's
        // id is in each.
        Assert.True(Game.Until(() => weekly.Any(p => p.Id == id) && alltime.Any(p => p.Id == id)));
        // Each row wears its own player's items; each board's "You" row keeps the player's rank on that board.
        var taken = weekly.First(p => p.Name == "Taken1");
        Assert.Equal((5, 61), (taken.CurrentHeadItemId, taken.CurrentHandItemId));
        ui.leaderboard.ShowLeaderboard();
        // After ShowLeaderboard the first all-time entry carries rank 2, and the first weekly
        // entry carries the guest's own weekly rank, which is above 2.
        Assert.Equal(2, alltime[0].Number);
        Assert.Equal(weekly.First(p => p.Id == id && p.Name != "You").Number, weekly[0].Number);
        Assert.True(weekly[0].Number > 2);
        // Reopening the scene puts TopPlayerMark at five times the WeekRP of the first all-time
        // entry not named You.
        ui = Open();
        var best = GlobalManager.Instance.AlltimeTopPlayers.First(p => p.Name != "You");
        Assert.Equal((float)best.WeekRP * 5f, Host.Find("TopPlayerMark").transform.position.y);

        ui.BtnLeaderboardClick();
        var rows = ui.leaderboard.panelWeekly.content;
        // The weekly panel gets one row per weekly entry, more than one in all, with the You row
        // first.
        Assert.True(Game.Until(() => rows.childCount == GlobalManager.Instance.WeeklyTopPlayers.Count && rows.childCount > 1));
        Assert.Equal("You", rows.GetChild(0).GetComponent<ObjFriend>().txtName.text);
        var first = rows.GetChild(1).GetComponent<ObjFriend>();
        // Clicking the second row opens the info panel, titled with that player's name.
        ui.leaderboard.LeaderBoardItemClick(first);
        Assert.True(Game.Until(() => ui.leaderboard.txtTitle.text == first.txtName.text + "'s Info"));
        Assert.True(ui.leaderboard.panelInfo.gameObject.activeSelf);

        // A prize advert with a broken link, or whose image fails to download, takes the loading screen away.
        string link;
        // The prize link is saved here and put back in finally, since the state outlives this
        // test.
        lock (Host.Server.State) link = (string)Host.Server.State.S["real_prize_ad"];
        try
        {
            // An empty link and an ftp link each go through the same check.
            foreach (string broken in new[] { "", "ftp://img.example/prize_ad.png" })
            {
                lock (Host.Server.State) Host.Server.State.S["real_prize_ad"] = broken;
                ui.leaderboard.BtnPrizeClick();
                var fader = GameObject.FindGameObjectWithTag("FaderPanel").GetComponent<CanvasGroup>();
                // The fader blocks input at once and lets it go again within 3 seconds.
                Assert.True(fader.blocksRaycasts);
                Assert.True(Game.Until(() => !fader.blocksRaycasts, 3f));
            }
        }
        finally { lock (Host.Server.State) Host.Server.State.S["real_prize_ad"] = link; }
    }

    [Fact]
    public void ShareSendsTheScreenToFacebook()
    {
        var ui = Open();
        // Console output is captured to find the Facebook call, and Console.Out is restored in
        // finally even if the click throws.
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            ui.BtnShareClick();
            // Two frames are run before the captured output is read.
            Host.Frames(2);
        }
        finally { Console.SetOut(console); }
        Assert.Contains("FB.API POST me/photos", output.ToString());
    }

    [Fact]
    public void TheNearestOutletIsShownAndOpensInNomPageButAGuestIsAskedForAProfile()
    {
        var ui = Open();
        // Asked for the nearest outlet, a guest gets the Complete Your Profile popup.
        PlayerPrefs.SetInt("isGuest", 1);
        ui.FindNearestOutlet();
        Assert.Equal("Complete Your Profile", ui.popupFeedback.txtTitle.text);
        PlayerPrefs.SetInt("fromGalbeRioClick", 0);

        ui = Open();
        PlayerPrefs.SetInt("isGuest", 0);
        // With no outlet found the request fails: its error shows and the button works again.
        JsonNode outlets;
        // The outlets array is cloned and swapped for an empty one, then restored in finally so
        // later requests find outlets again.
        lock (Host.Server.State) { outlets = Host.Server.State.S["outlets"].DeepClone(); Host.Server.State.S["outlets"] = new JsonArray(); }
        try
        {
            ui.FindNearestOutlet();
            Assert.True(Game.Until(() => ui.popupFeedback.gameObject.activeSelf && ui.popupFeedback.txtTitle.text == "Something went wrong"));
        }
        finally { lock (Host.Server.State) Host.Server.State.S["outlets"] = outlets; }
        // Waiting 1.5 seconds lets the button work again before the next request.
        Host.Wait(1.5f);
        ui.FindNearestOutlet();
        Assert.True(Game.Until(() => ui.popupNearest.gameObject.activeSelf && ui.txtNearest.text != ""));
        // Going to the outlet loads NomPage; the guest flag is then set back to 1.
        ui.GoToNearestOutlet();
        Assert.True(Game.Until(() => Game.Scene == "NomPage"));
        PlayerPrefs.SetInt("isGuest", 1);
    }
}
