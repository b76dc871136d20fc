/*
 * Follows the game from a cold start to the main page. It covers the privacy dialog and its
 * disagree path, login as a new visitor or with a saved token, startup reports to the phone and
 * server, the error page when login fails, tab switching, the back key and logout. Tests drive the
 * UI by path with Click and Until, read calls made to the phone with NativeCalls, and read server
 * traffic with Requests. Calling Launch a second time within a test checks what persists between
 * runs, such as the agreement, the token and the uuid.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Issue C: first launch, login, main page.</summary>
    public class LaunchTests : GameTest
    {
        const string Dialog = "Canvas/PrivacyAgreementDialog";
        const string Home = "Canvas/MainPage/Content/HomePage";

        [Fact]
        public void FirstLaunchAgreesThenLogsInAsANewVisitor()
        {
            Launch();
            Until(Dialog + "/PrivacyDlg");
            Click(Dialog + "/PrivacyDlg/Service");
            Click(Dialog + "/PrivacyDlg/Privacy");
            // Each link opens a web page through launchWeb, in click order, with Service and
            // Privacy as the url values.
            Assert.Equal(new[] { "Service", "Privacy" },
                NativeCalls("launchWeb").Select(p => (string)JObject.Parse(p)["url"]));
            Click(Dialog + "/PrivacyDlg/Agree");
            Until(Home);
            // Agreeing sends a login of type 1, the new-visitor login.
            Assert.Equal("1", Requests("/color/login").Single().Fields["login_type"]);
            Assert.Null(Find(Dialog));

            // The second launch skips the dialog, which shows the agreement was stored.
            Launch();
            Until(Home);
            Assert.Null(Find(Dialog));
        }

        [Fact]
        public void DisagreeShowsTheSecondDialogWhoseAgainReturnsAndQuitQuits()
        {
            Launch();
            Click(Dialog + "/PrivacyDlg/Disagree");
            Until(Dialog + "/AgainDlg");
            Assert.Null(Find(Dialog + "/PrivacyDlg"));
            Click(Dialog + "/AgainDlg/Again");
            Until(Dialog + "/PrivacyDlg");
            Assert.Null(Find(Dialog + "/AgainDlg"));
            Click(Dialog + "/PrivacyDlg/Disagree");
            Click(Dialog + "/AgainDlg/Quit");
            // Quitting asks the engine to exit, and no login is ever sent.
            Assert.True(EngineHost.QuitRequested);
            Assert.Empty(Requests("/color/login"));
        }

        [Fact]
        public void StartupReportsAndLogsInThenALaterLaunchUsesTheSavedToken()
        {
            Launch();
            Click(Dialog + "/PrivacyDlg/Agree");
            Until("Canvas/LoadingPage");
            Until(Home);
            Assert.Single(NativeCalls("hideSplashMask"));
            Assert.Single(NativeCalls("deviceInfo"));
            // The device id sent with login must match the one in device.json in the test
            // directory.
            string device = (string)JObject.Parse(File.ReadAllText(Path.Combine(Dir, "device.json")))["deviceId"];
            var login = Requests("/color/login").Single().Fields;
            Assert.Equal(("1", device, "gnandroid"), (login["login_type"], login["device_id"], login["platform"]));
            // The app_entry event's ev field starts with a launch count: count-1 here and count-2
            // after the relaunch.
            Assert.StartsWith("count-1 ", Requests("/track").Single(r => r.Fields.GetValueOrDefault("e") == "app_entry").Fields["ev"]);
            // The auth task arrives after login, so it is polled for separately.
            Assert.True(RunUntil(() => Requests("/submitTask").Length > 0));
            var task = Requests("/submitTask").Single().Fields;
            Assert.Equal(("auth", "player-android", "player-oaid", "100"), (task["event"], task["androidId"], task["oaid"], task["cid"]));
            // The cid value reported in the task is also kept in the user info.
            Assert.Equal("100", GameDataMgr.getInstance().GetUserInfo().cid);
            string uuid = GameDataMgr.getInstance().GetUserInfo().uuid, token = GameDataMgr.getInstance().GetUserInfo().token;

            Launch();
            Until(Home);
            var again = Requests("/color/login").Last().Fields;
            // The relaunch logs in with type 999 and the saved token, and gets back the same uuid.
            Assert.Equal(("999", token), (again["login_type"], again["token"]));
            Assert.Equal(uuid, GameDataMgr.getInstance().GetUserInfo().uuid);
            Assert.StartsWith("count-2 ", Requests("/track").Last(r => r.Fields.GetValueOrDefault("e") == "app_entry").Fields["ev"]);
        }

        [Fact]
        public void FailedLoginShowsTheErrorPageWhoseButtonGetsInOnceTheServerIsBack()
        {
            Launch();
            Until(Dialog);
            // The server is stopped only after the dialog has appeared, so that only the login
            // fails.
            Host.Server.Stop();
            Click(Dialog + "/PrivacyDlg/Agree");
            Until("Canvas/LoadingErrorPage");
            Assert.Null(Find("Canvas/MainPage"));
            Host.Server.Start();
            Click("Canvas/LoadingErrorPage/Button");
            Until(Home);
            Assert.Null(Find("Canvas/LoadingErrorPage"));
        }

        [Fact]
        public void TabsSwitchThePageAndTheTitleImages()
        {
            LaunchToMain();
            Click("Canvas/MainPage/Tabs/Mine");
            Until("Canvas/MainPage/Content/MinePage");
            Assert.Null(Find(Home));
            Assert.Equal(("home_title_normal", "mine_title_selected"), Titles());
            Click("Canvas/MainPage/Tabs/Home");
            Until(Home);
            Assert.Null(Find("Canvas/MainPage/Content/MinePage"));
            Assert.Equal(("home_title_selected", "mine_title_normal"), Titles());
        }

        /// <summary>
        /// The pair holds the sprite names of the Home and Mine tab titles, in that order.
        /// </summary>
        static (string, string) Titles() => (Until("Canvas/MainPage/Tabs/Home/Title").GetComponent<Image>().sprite.name,
            Until("Canvas/MainPage/Tabs/Mine/Title").GetComponent<Image>().sprite.name);

        [Fact]
        public void BackKeyOnTheMainPageAsksToLeaveAndLeftQuits()
        {
            LaunchToMain();
            // The test waits for the loading page to go so that the back key reaches the main
            // page.
            Gone("Canvas/LoadingPage");
            EngineHost.PressBack();
            Step(3);
            Assert.Contains("你真的要离开我吗？", NativeCalls("showNativeDialog").Single());
            // Answering right keeps the game running; answering left quits, as the second half
            // shows.
            Host.Phone.Answer("showNativeDialogCallback", "right");
            Step(3);
            Assert.False(EngineHost.QuitRequested);
            Click("Canvas/MainPage/Tabs/Mine");
            // The back key also asks to leave while the reload page is shown.
            Until("Canvas/ReloadPage");
            EngineHost.PressBack();
            Step(3);
            Assert.Equal(2, NativeCalls("showNativeDialog").Length);
            Host.Phone.Answer("showNativeDialogCallback", "left");
            Step(3);
            Assert.True(EngineHost.QuitRequested);
        }

        [Fact]
        public void LogoutFromThePhoneClearsTheLoginAndShowsTheFirstLaunchDialog()
        {
            LaunchToMain();
            string uuid = GameDataMgr.getInstance().GetUserInfo().uuid;
            // A logout callback from the phone clears the user info and returns to the
            // first-launch dialog.
            Host.Phone.Answer("logOutCallback", "");
            Until(Dialog);
            Assert.Null(Find("Canvas/MainPage"));
            Assert.Null(GameDataMgr.getInstance().GetUserInfo());
            Click(Dialog + "/PrivacyDlg/Agree");
            Until(Home);
            // Agreeing again logs in as a new visitor and gets a different uuid.
            Assert.Equal("1", Requests("/color/login").Last().Fields["login_type"]);
            Assert.NotEqual(uuid, GameDataMgr.getInstance().GetUserInfo().uuid);
        }
    }
}
