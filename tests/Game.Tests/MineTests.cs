/*
 * Drives the mine page through the running game and a local server. Each test launches to the main
 * page, seeds saved progress for the current user by posting the same form the game posts, and
 * opens the page by its tab. It then checks what the UI shows and which requests and phone calls
 * followed. Save reads the token from GameDataMgr, so every test calls it after LaunchToMain.
 * Lists are counted by their active children, and paging is triggered by dragging a list up, after
 * which one more item is expected.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Issue D: the mine page.</summary>
    public class MineTests : GameTest
    {
        /// <summary>
        /// Scene paths of the page and of its two list contents. A list removed on a tab switch
        /// makes Find return null for its path, as the tab test asserts for Doing.
        /// </summary>
        const string Mine = "Canvas/MainPage/Content/MinePage";
        const string Doing = Mine + "/DoingScroll/Doing";
        const string Finish = Mine + "/FinishScroll/Finish";

        void OpenMine()
        {
            // Waits until the page object is found before any test reads its children.
            Click("Canvas/MainPage/Tabs/Mine");
            Until(Mine);
        }

        /// <summary>The server's answer to a POST of a form, as text.</summary>
        string Post(string route, Dictionary<string, string> form)
        {
            // A new client per call; .Result blocks until the server answers.
            using var http = new HttpClient();
            // Posts URL-encoded form fields under the same route prefix the game uses, on the port
            // of the server the test host runs.
            var answer = http.PostAsync($"http://127.0.0.1:{Host.Server.Port}/color/color/{route}", new FormUrlEncodedContent(form)).Result;
            // A non-success status throws, so the test fails at the post rather than at a later
            // assert.
            answer.EnsureSuccessStatusCode();
            return answer.Content.ReadAsStringAsync().Result;
        }

        /// <summary>The user's progress saved as the game saves it: saveColorProgress with the user's token.</summary>
        void Save(string progress, params string[] pids)
        {
            // One request per pid, each with the same progress string and data_version 1.
            foreach (string pid in pids)
            {
                Post("saveColorProgress", new Dictionary<string, string> {
                    ["token"] = GameDataMgr.getInstance().GetUserInfo().token, ["pid"] = pid, ["progress"] = progress, ["data_version"] = "1"
                });
            }
        }

        /// <summary>
        /// Turns an inclusive range into zero-padded ids: Pids(1, 11) gives p01 through p11, eleven
        /// ids. Pids(3, 2) is empty, and a lower to throws from Enumerable.Range.
        /// </summary>
        static string[] Pids(int from, int to) => Enumerable.Range(from, to - from + 1).Select(i => $"p{i:00}").ToArray();

        /// <summary>The login data of another account, as the phone's login hands it over.</summary>
        (string json, UserModel user) OtherAccount()
        {
            // The answer text is kept whole because the phone callback is later answered with it.
            string json = Post("login", new Dictionary<string, string> { ["login_type"] = "1" });
            // The same text is parsed for the user_info whose token and uuid ReloadedAs checks.
            return (json, JsonUtility.FromJson<BaseModel<LoginData>>(json).data.user_info);
        }

        /// <summary>Waits for the scene to reload and log in with that account's token, then opens its mine page.</summary>
        void ReloadedAs(UserModel user)
        {
            // Waits until the newest login request carries the other account's token;
            // GetValueOrDefault keeps a request with no token field from throwing.
            Assert.True(RunUntil(() => Requests("/color/login").Last().Fields.GetValueOrDefault("token") == user.token));
            // That login must use login_type 999, unlike the 1 used to create the account.
            Assert.Equal("999", Requests("/color/login").Last().Fields["login_type"]);
            Until("Canvas/MainPage/Content/HomePage");
            OpenMine();
            // The page must show the other account's uuid, which shows the reload used its data.
            Assert.Equal("ID：" + user.uuid, Text(Mine + "/ID"));
        }

        /// <summary>
        /// Only active children are counted, and a missing list counts as 0.
        /// </summary>
        static int Items(string list) => Find(list)?.transform.Cast<Transform>().Count(t => t.gameObject.activeSelf) ?? 0;

        /// <summary>
        /// Label colour of a tab; the tests expect white on the chosen tab and another colour on
        /// the other one.
        /// </summary>
        static Color TabColor(string tab) => Until(Mine + "/Tabs/" + tab + "/Text").GetComponent<Text>().color;

        static Sprite Avatar()
        {
            var image = Until(Mine + "/Avatar").GetComponent<Image>();
            // The sprite can arrive later than the Image, so this waits for it to be non-null.
            Assert.True(RunUntil(() => image.sprite != null));
            return image.sprite;
        }

        [Fact]
        public void ShowsTheVisitorsIdDefaultNicknameAvatarAndLoginButton()
        {
            LaunchToMain();
            OpenMine();
            Assert.Equal("ID：" + GameDataMgr.getInstance().GetUserInfo().uuid, Text(Mine + "/ID"));
            Assert.Equal("贴贴玩家", Text(Mine + "/Nickname"));
            // The avatar must have been replaced, so its sprite name is not the default one.
            Assert.NotEqual("ic_def_avatar", Avatar().name);
            Until(Mine + "/Login");
        }

        [Fact]
        public void TabsListTheUsersPicturesAPageAtATimeAndOpenTheirGamePage()
        {
            LaunchToMain();
            // Eleven pictures at half progress and one finished. The first page of the doing list
            // holds ten, so the eleventh only comes with paging.
            Save("0.5", Pids(1, 11));
            Save("1", "p12");
            OpenMine();
            Assert.True(RunUntil(() => Items(Doing) == 10));
            Assert.Equal(Color.white, TabColor("Doing"));
            Assert.NotEqual(Color.white, TabColor("Finish"));
            // Drags the list up to its end, which asks for the next page.
            EngineHost.Drag(Find(Doing), new Vector2(360, 2400));
            Assert.True(RunUntil(() => Items(Doing) == 11));
            // The eleventh cell, index 10, must carry the expected title.
            Assert.Equal("小猫", Find(Doing).transform.GetChild(10).Find("Title").GetComponent<Text>().text);

            Click(Mine + "/Tabs/Finish");
            Assert.True(RunUntil(() => Items(Finish) == 1));
            // Choosing the Finish tab removes the doing list's content object.
            Assert.Null(Find(Doing));
            Assert.Equal(Color.white, TabColor("Finish"));
            Assert.NotEqual(Color.white, TabColor("Doing"));
            Click(Finish + "/ModeResItem");
            Until("Canvas/GamePage");
            // Opening the only finished item loads p12's model asset.
            Assert.True(RunUntil(() => Requests("/pic/p12/Android/model.asset").Length > 0));
        }

        [Fact]
        public void TheFinishedListPagesTooAndAFreshFirstPageStandsAtTheTop()
        {
            LaunchToMain();
            // Eleven finished pictures, so the finished list also needs a second page.
            Save("1", Pids(1, 11));
            OpenMine();
            // Nothing is in progress here, so the doing tab shows the reload page.
            Until("Canvas/ReloadPage");
            Click(Mine + "/Tabs/Finish");
            Assert.True(RunUntil(() => Items(Finish) == 10));
            EngineHost.Drag(Find(Finish), new Vector2(360, 2400));
            Assert.True(RunUntil(() => Items(Finish) == 11));
            // Requests are counted from here: each tab switch must fetch a first page exactly
            // once.
            int asked = Requests("/getUserDataList").Length;
            Click(Mine + "/Tabs/Doing");
            Assert.True(RunUntil(() => Requests("/getUserDataList").Length == asked + 1));
            Until("Canvas/ReloadPage");
            Click(Mine + "/Tabs/Finish");
            // Back on Finish after paging, one new fetch brings a first page of ten again, not the
            // earlier eleven.
            Assert.True(RunUntil(() => Requests("/getUserDataList").Length == asked + 2 && Items(Finish) == 10));
            // The condition never holds, so this only lets the game run until the timeout of 1 to
            // catch a late extra fetch.
            RunUntil(() => false, 1);
            Assert.Equal(asked + 2, Requests("/getUserDataList").Length);
            // A fresh first page starts at the top, with anchored y 0.
            Assert.Equal(0, ((RectTransform)Find(Finish).transform).anchoredPosition.y);
        }

        [Fact]
        public void ATabChosenWhileTheOtherTabsListLoadsShowsOnlyItsOwnPictures()
        {
            LaunchToMain();
            Save("0.5", "p01");
            Save("1", "p12");
            LaunchToMain();
            OpenMine();
            Assert.True(RunUntil(() => Items(Doing) == 1));
            int asked = Requests("/getUserDataList").Length;
            // Both tabs are tapped back to back through EngineHost.Click, so the Finish answer can
            // still be pending when Doing is chosen.
            EngineHost.Click(Find(Mine + "/Tabs/Finish"));
            EngineHost.Click(Find(Mine + "/Tabs/Doing"));
            Assert.True(RunUntil(() => Requests("/getUserDataList").Length == asked + 2));
            RunUntil(() => false, 1);
            // The late Finish answer must neither add to the doing list nor show the reload page.
            Assert.Equal(1, Items(Doing));
            Assert.Null(Find("Canvas/ReloadPage"));
        }

        [Fact]
        public void AnEmptyListShowsTheReloadPageWhoseButtonOpensTheFirstPictureNotStarted()
        {
            LaunchToMain();
            Save("0.5", "p01");
            LaunchToMain();
            OpenMine();
            Assert.True(RunUntil(() => Items(Doing) == 1));
            Click(Mine + "/Tabs/Finish");
            // No finished pictures, so the empty text shows.
            Assert.Equal("暂无作品哦~", Text("Canvas/ReloadPage/Title"));
            Assert.Equal("立即贴图", Text("Canvas/ReloadPage/Button/Text"));
            Click("Canvas/ReloadPage/Button");
            Until("Canvas/GamePage");
            // p01 was started, so the button opens p02 and never loads p01's model.
            Assert.True(RunUntil(() => Requests("/pic/p02/Android/model.asset").Length > 0));
            Assert.Empty(Requests("/pic/p01/Android/model.asset"));
        }

        [Fact]
        public void AFailingFirstPageShowsTheReloadPageOnTheMineTabOnlyAndItsButtonLoadsAgain()
        {
            LaunchToMain();
            Save("0.5", "p01");
            // With the server stopped, the first page cannot load.
            Host.Server.Stop();
            OpenMine();
            Assert.Equal("页面加载失败，请重新加载", Text("Canvas/ReloadPage/Title"));
            Assert.Equal("重新加载", Text("Canvas/ReloadPage/Button/Text"));
            Click("Canvas/MainPage/Tabs/Home");
            // The reload page belongs to the mine tab and goes when Home is chosen.
            Gone("Canvas/ReloadPage");
            OpenMine();
            // Reopening the tab fails again and brings the reload page back.
            Until("Canvas/ReloadPage");
            Host.Server.Start();
            // After the server restarts, the button fetches the list again.
            Click("Canvas/ReloadPage/Button");
            Assert.True(RunUntil(() => Items(Doing) == 1));
            Assert.Null(Find("Canvas/ReloadPage"));
        }

        [Fact]
        public void LoginAsksThePhoneSavesItsAnswerAndRefreshesThePageForTheSameUser()
        {
            LaunchToMain();
            OpenMine();
            Click(Mine + "/Login");
            Assert.Single(NativeCalls("loginNative"));
            // Copies the stored login data through JSON, so the edits below do not touch the
            // stored object.
            var login = JsonUtility.FromJson<LoginData>(JsonUtility.ToJson(GameDataMgr.getInstance().GetLoginData()));
            login.user_info.visitor = 0;
            login.user_info.nickname = "小明";
            // Answers as the phone would, wrapping the edited login data with code 200.
            Host.Phone.Answer("loginNativeCallback", "{\"code\":200,\"data\":" + JsonUtility.ToJson(login) + "}");
            Step(3);
            Assert.Equal("小明", Text(Mine + "/Nickname"));
            Assert.Null(Find(Mine + "/Login"));
            // A fresh GameDataMgr instance also reads the new nickname.
            Assert.Equal("小明", new GameDataMgr().GetUserInfo().nickname);
            // The phone is told of the updated user info, nickname included.
            Assert.Contains("小明", NativeCalls("refreshUserInfo").Last());
        }

        [Fact]
        public void SettingsSaveANewNicknameAndHandleAnAccountChange()
        {
            LaunchToMain();
            OpenMine();
            Click(Mine + "/Setting");
            Assert.Single(NativeCalls("setting"));
            // The phone's answer to the settings call carries only the new nickname.
            Host.Phone.Answer("updatePersonalInfo", "{\"nickname\":\"贴贴达人\"}");
            Step(3);
            Assert.Equal("贴贴达人", Text(Mine + "/Nickname"));
            Assert.Equal("贴贴达人", new GameDataMgr().GetUserInfo().nickname);

            // A second account made on the server, whose login text is handed back as the
            // changeUserCallback answer.
            var (json, other) = OtherAccount();
            Click(Mine + "/Setting");
            Host.Phone.Answer("changeUserCallback", json);
            ReloadedAs(other);
        }

        [Fact]
        public void AfterAGameWithChangesTheListLoadsAgain()
        {
            LaunchToMain();
            OpenMine();
            // No pictures yet, so the reload page shows.
            Until("Canvas/ReloadPage");
            Click("Canvas/MainPage/Tabs/Home");
            // Plays p01 and leaves after placing a part, which changes its progress.
            Open("小猫", "p01");
            PlaceAPartAndLeave("p01", "body", "body1");
            // The change makes the game fetch the list again, the second fetch in this test.
            Assert.True(RunUntil(() => Requests("/getUserDataList").Length == 2));
            OpenMine();
            Assert.True(RunUntil(() => Items(Doing) == 1));
            Assert.Null(Find("Canvas/ReloadPage"));
        }
    }
}
