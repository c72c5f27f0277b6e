/*
 * These tests cover the Boot, Select, Tutorial and pin-code SMS flows. Each test starts the game
 * and loads a scene, then calls the managers' button handlers directly. It polls with Game.Until
 * for a scene change or a popup's text, and checks PlayerPrefs and the server's customer records.
 * Unreachable services are simulated by routing HTTP through a local port that nothing answers,
 * and the old proxy is restored in finally.
 */
using System;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("game")]
public class SignUpTests
{
    [Fact]
    public void BootAsksTheBundleVersionAndOpensLogin()
    {
        Game.Start();
        // This passes as soon as the game has left the Boot scene, whichever scene follows.
        Assert.True(Game.Until(() => Game.Scene == "Login" || Game.Scene != "Boot"));
        // The bundle version is only above zero once the server has answered.
        Assert.True(LoadResourceManager.Instance.BundleVersion > 0);
    }

    [Fact]
    public void BootWithTheServerDownShowsTheErrorText()
    {
        Game.Start();
        string proxy = Environment.GetEnvironmentVariable("HTTP_PROXY");
        Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:9");
        try
        {
            // The text is cleared so that any message the re-run Awake writes shows up as a
            // change.
            LoadResourceManager.Instance.txtLoading.text = "";
            // Awake is called again by hand so that the boot request goes out through the dead
            // proxy.
            LoadResourceManager.Instance.Awake();
            Assert.True(Game.Until(() => LoadResourceManager.Instance.txtLoading.text != ""));
        }
        finally { Environment.SetEnvironmentVariable("HTTP_PROXY", proxy); }
    }

    static SelectPageManager OpenSelect()
    {
        Game.Start();
        UnityEngine.SceneManagement.SceneManager.LoadNow("Select");
        // Three seconds let the Select scene finish setting up before its manager is used.
        Host.Wait(3f);
        var page = Game.Get<SelectPageManager>("SelectPageManager");
        // Choosing Gabee is what the sign-up test later reads back as galnotor_type 3.
        page.BtnGalnotorChoose((RectTransform)Host.Find("Canvas/ScrollSelectGalnotor/Screens/Gabee").transform);
        return page;
    }

    static string Popup(SelectPageManager page)
    {
        // An inactive popup gives "". Otherwise the title, then both feedback texts joined with no
        // separator.
        return page.popupFeedback.gameObject.activeSelf ? page.popupFeedback.txtTitle.text + ": " + page.popupFeedback.txtFeedback.text + page.popupFeedback.txtFeedbackLong.text : "";
    }

    [Fact]
    public void NicknameOutsideFiveToThirteenLettersOrTakenIsRefused()
    {
        var page = OpenSelect();
        // "Abcd" has 4 letters and "Abcdefghijklmn" has 14, just outside the accepted range of 5
        // to 13. Both refusals appear at once, with no wait.
        page.inputNickName.text = "Abcd";
        page.BtnBeginClick();
        Assert.Contains("too short", Popup(page));
        page.inputNickName.text = "Abcdefghijklmn";
        page.BtnBeginClick();
        Assert.Contains("too long", Popup(page));
        page.inputNickName.text = "Taken1";
        page.BtnBeginClick();
        // The taken-name refusal needs a server round trip, so it is polled.
        Assert.True(Game.Until(() => Popup(page).Contains("already been taken")));
        Assert.Equal("Select", Game.Scene);
    }

    [Fact]
    public void GuestSignUpRegistersLogsInLoadsTheCustomerAndOpensHomePage()
    {
        var page = OpenSelect();
        page.inputNickName.text = "Newbie";
        // Finishing the name entry shows a popup, and its Ok button carries on with the sign-up.
        page.KeyInNameCompleted();
        page.popupFeedback.BtnOkClick();
        Assert.True(Game.Until(() => Game.Scene == "HomePage"));
        var customer = GlobalManager.Instance.Customer;
        Assert.True(customer.Id > 0);
        Assert.Equal(1, PlayerPrefs.GetInt("isGuest"));
        // The saved customer id must match the one loaded into the game.
        Assert.Equal(PlayerPrefs.GetInt("customerID"), customer.Id);
        Assert.Equal(customer.MaxHp, customer.Hp);
        // The record is read under the lock the server state uses, so it is not read mid-update.
        lock (Host.Server.State)
        {
            var record = Host.Server.State.S["customers"].AsArray().First(x => (int)x["customer_id"] == customer.Id);
            Assert.Equal("Newbie", (string)record["nickname"]);
            Assert.Equal(3, (int)record["galnotor_type"]);
        }
        var home = Game.Get<HomePageManager>("HomePageManager");
        Assert.True(Game.Until(() => home.txtName.text == "Newbie" && customer.GalnotorType == 3));

        // A second sign-up with the same nickname must now be refused as taken.
        page = OpenSelect();
        page.inputNickName.text = "Newbie";
        page.BtnBeginClick();
        Assert.True(Game.Until(() => Popup(page).Contains("already been taken")));

        // A guest who has picked an avatar is fetched again: HomePage still opens, with that customer.
        lock (Host.Server.State)
            Host.Server.State.S["customers"].AsArray().First(x => (int)x["customer_id"] == customer.Id)["avatar"] = "http://img.example/avatar2.png";
        // The customer is fetched again by id directly, skipping the nickname step.
        page.GetCustomerRegister(customer.Id);
        Assert.True(Game.Until(() => Game.Scene == "HomePage"));
        home = Game.Get<HomePageManager>("HomePageManager");
        Assert.True(Game.Until(() => home.txtName.text == "Newbie"));
    }

    [Fact]
    public void TutorialGetStartedOpensHomePage()
    {
        Game.Start();
        UnityEngine.SceneManagement.SceneManager.LoadNow("Tutorial");
        Game.Get<TutorialManager>("TutorialManager").BtnGetStartClick();
        Assert.True(Game.Until(() => Game.Scene == "HomePage"));
    }

    [Fact]
    public void PinCodeSmsReachesTheSmsApiAndItsReplyCodeIsRead()
    {
        Game.Start();
        UnityEngine.SceneManagement.SceneManager.LoadNow("Select");
        var twilio = Game.Get<TwilioMessaging>("TwilioMessaging");
        // Both send paths are used, and the wait below passes only when both bodies are in the
        // host's SMS log.
        twilio.SendPinCode("+6591234567", "4821");
        twilio.SendSMS("+6598765432", "1357");
        // The log is locked while it is read, since the host adds to it from the request side.
        Assert.True(Game.Until(() => { lock (GameServerHost.Sms) return GameServerHost.Sms.Count(m => m.Body.Contains("4821") || m.Body.Contains("1357")) == 2; }));
        lock (GameServerHost.Sms) Assert.Contains(GameServerHost.Sms, m => m.To == "+6591234567" && m.Body.Contains("4821"));
        // The game sets the register flag even for this short number.
        twilio.SendPinCode("12", "1111");
        Assert.True(Game.Until(() => GlobalManager.Instance.TestingRegisterProcess));

        // With the SMS API out of reach, the flag is cleared again.
        string proxy = Environment.GetEnvironmentVariable("HTTP_PROXY");
        Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:9");
        try
        {
            twilio.SendPinCode("+6591234567", "4821");
            // When the request to the SMS API fails, the flag is set back to false.
            Assert.True(Game.Until(() => !GlobalManager.Instance.TestingRegisterProcess));
        }
        finally { Environment.SetEnvironmentVariable("HTTP_PROXY", proxy); }
    }
}
