/*
 * Drives the launched game through its home page and checks what it shows and sends: the picture
 * items with their titles, new marks, progress and icon colours, paging on scroll, error pages and
 * footers, banner movement and clicks, and the share call. Each test starts the game with
 * LaunchToMain or Launch, acts on the UI by path, then polls with RunUntil or Until until the
 * expected state appears. Progress is seeded by posting to the running server before a relaunch.
 * Network failure is made either by stopping the server or by mapping the API host to a port
 * nothing listens on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Components.Utilities;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Issue C: the home page: the picture list, the banners and the share button.</summary>
    public class HomeTests : GameTest
    {
        const string Home = "Canvas/MainPage/Content/HomePage";
        const string Banner = Home + "/Scroll/Scroller/Banner";
        /// <summary>
        /// Grey is the centre colour expected for a picture with no progress, and Coloured the one
        /// for a picture saved as complete; both are compared with IconColour.
        /// </summary>
        static readonly Color32 Grey = new Color32(160, 160, 160, 255), Coloured = new Color32(240, 120, 60, 255);

        /// <summary>
        /// The items are looked up afresh on each call, so polling sees items that later pages add;
        /// Until first waits for the list object to exist.
        /// </summary>
        static ModeResData[] Items() => Until(Home + "/Scroll/Scroller/Lists").GetComponentsInChildren<ModeResData>();

        static ModeResData[] ItemsOnceLoaded(int count = 10)
        {
            // Icons arrive after the items do, so the wait needs both the count and every sprite
            // to be set. The default of 10 is the first page's size in these tests. The message
            // reports the item count if the wait runs out.
            Assert.True(RunUntil(() => Items().Length == count && Items().All(i => i.m_oIcon.sprite != null)), "items: " + Items().Length);
            return Items();
        }

        static Color32 IconColour(ModeResData item)
        {
            Texture2D t = item.m_oIcon.sprite.texture;
            // Only the centre pixel is sampled, so edges and masks around the picture do not
            // affect the comparison.
            return t.GetPixel(t.width / 2, t.height / 2);
        }

        /// <summary>
        /// The drag ends at a fixed screen point; the tests use it to reach the end of the list and
        /// so trigger the next page request.
        /// </summary>
        static void DragListToTheBottom() => EngineHost.Drag(Until(Home + "/Scroll"), new Vector2(360, 1950));

        /// <summary>The user's progress saved on the server, as a game played before would have saved it.</summary>
        void SaveProgress(string pid, string progress)
        {
            // The logged-in user's token is sent, so this can only run after login.
            using var http = new HttpClient();
            var form = new FormUrlEncodedContent(new Dictionary<string, string> {
                ["token"] = GameDataMgr.getInstance().GetUserInfo().token, ["pid"] = pid, ["progress"] = progress
            });
            // Blocking on Result means the save is on the server before the next step.
            // EnsureSuccessStatusCode throws on a non-success status, which fails the test.
            http.PostAsync($"http://127.0.0.1:{Host.Server.Port}/color/color/saveColorProgress", form).Result.EnsureSuccessStatusCode();
        }

        [Fact]
        public void FirstPageShowsTitlesNewMarksAndGreyIcons()
        {
            LaunchToMain();
            var items = ItemsOnceLoaded();
            Assert.Equal(new[] { "小猫", "小狗", "兔子", "熊猫", "狐狸", "小鸟", "金鱼", "乌龟", "小鹿", "企鹅" }, items.Select(i => i.m_oTitleText.text));
            // Only the first three items carry the new mark.
            Assert.Equal(new[] { true, true, true, false, false, false, false, false, false, false },
                items.Select(i => i.m_oNewImage.gameObject.activeSelf));
            // No picture has progress yet, so neither the percentage text nor the mask is shown.
            Assert.All(items, i => Assert.False(i.m_oProgressText.gameObject.activeSelf || i.m_oImageMask.activeSelf));
            Assert.All(items.Take(9), i => Assert.Equal(Grey, IconColour(i)));
            // The tenth item keeps its placeholder sprite, which is why the grey check above takes
            // only nine items.
            Assert.Equal("item_placeholder", items[9].m_oIcon.sprite.name);
        }

        [Fact]
        public void StartedAndFinishedPicturesShowTheirProgressAndIcons()
        {
            LaunchToMain();
            // p01 is saved as complete and p02 as half done. Both saves must happen before the
            // relaunch, because the list reads progress when it loads.
            SaveProgress("p01", "1");
            SaveProgress("p02", "0.5");
            // An all-red 8x8 image is written as p02's screenshot. The red check below then shows
            // that the icon comes from this file and not from the grey picture.
            var shot = new Texture2D(8, 8);
            shot.SetPixels(Enumerable.Repeat(new Color(1, 0, 0, 1), 64).ToArray());
            File.WriteAllBytes(NativePersistent.PathForFile("p02.jpg", "screenshot"), shot.EncodeToJPG());

            Launch();
            var items = ItemsOnceLoaded();
            Assert.Equal(("100%", true), (items[0].m_oProgressText.text, items[0].m_oImageMask.activeSelf));
            Assert.Equal(Coloured, IconColour(items[0]));
            Assert.Equal(("50%", true), (items[1].m_oProgressText.text, items[1].m_oImageMask.activeSelf));
            // At progress 0.5 the mask's padding is 41 on the right side and 0 on the other three.
            Assert.Equal(new Vector4(0, 0, 41, 0), items[1].m_oImageMask.GetComponent<RectMask2D>().padding);
            Color32 c = IconColour(items[1]);
            // JPEG encoding shifts colours, so the check accepts a clearly red range instead of an
            // exact value.
            Assert.True(c.r > 200 && c.g < 60 && c.b < 60, "screenshot icon: " + c);
            // p03 has no saved progress and stays as it looks on first launch.
            Assert.False(items[2].m_oProgressText.gameObject.activeSelf);
            Assert.Equal(Grey, IconColour(items[2]));
        }

        [Fact]
        public void ScrollingToTheBottomLoadsTheNextPageAndEndsWithTheNoMoreFooter()
        {
            LaunchToMain();
            ItemsOnceLoaded();
            Assert.Null(Find(Home + "/NoMore"));
            DragListToTheBottom();
            // Page 2 adds two items, for twelve in all, and the last list request asked for pageId
            // 2.
            Assert.Equal(new[] { "松鼠", "刺猬" }, ItemsOnceLoaded(12).Skip(10).Select(i => i.m_oTitleText.text));
            Assert.Equal("2", Requests("/getPicDataList").Last().Fields["pageId"]);
            // The no-more footer appears only after the second page.
            Until(Home + "/NoMore");
        }

        [Fact]
        public void FailingFirstPageShowsTheErrorPageWhoseButtonReloads()
        {
            Launch();
            Click("Canvas/PrivacyAgreementDialog/PrivacyDlg/Agree");
            // The network is broken only after the login request has been recorded, so that login
            // succeeds.
            Assert.True(RunUntil(() => Requests("/color/login").Length > 0));
            // The network drops once the login has reached the server: the picture list that follows cannot.
            string api = new Uri(GlobalConst.API_HOST_DEBUG).Host;
            // Binding port 0 gets a free loopback port. Stopping the listener leaves that port
            // with nothing on it, so every request mapped there fails.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            EngineHost.MapHost(api, "127.0.0.1", ((IPEndPoint)probe.LocalEndpoint).Port);
            probe.Stop();
            Until("Canvas/LoadingErrorPage");
            // The error page is shown instead of the list, so no items were built.
            Assert.Empty(Items());

            // The host is pointed back at the running server before the recovery steps.
            EngineHost.MapHost(api, "127.0.0.1", Host.Server.Port);
            // Meanwhile a picture played from the mine page saves, leaves and has the lists refreshed.
            SaveProgress("p01", "0.5");
            Click("Canvas/MainPage/Tabs/Mine");
            Click("Canvas/MainPage/Content/MinePage/DoingScroll/Doing/ModeResItem");
            // The test waits until the picture's model is at full scale before it clicks the
            // guide.
            Assert.True(RunUntil(() => Find("ModeContainer/p01")?.transform.localScale.x > 0.99f));
            Click("Canvas/GuideClick");
            PlaceAPartAndLeave("p01", "body", "body1");
            Assert.True(RunUntil(() => Requests("/getUserDataList").Length == 2));
            Click("Canvas/MainPage/Tabs/Home");
            // Reloading from the error page must now load the full first page and remove the error
            // page.
            Click("Canvas/LoadingErrorPage/Button");
            ItemsOnceLoaded();
            Assert.Null(Find("Canvas/LoadingErrorPage"));
        }

        [Fact]
        public void FailingLaterPageShowsTheFootersNetworkErrorStateWhoseRetryAsksThatPageAgain()
        {
            LaunchToMain();
            ItemsOnceLoaded();
            // Stopping the server after page 1 has loaded makes the page 2 request fail.
            Host.Server.Stop();
            DragListToTheBottom();
            var title = Until(Home + "/LoadingMore/GameObject/TitleImage");
            // In the error state the footer shows the network-error image, its button is enabled
            // and its loading icon is removed, while the list keeps its ten items.
            Assert.True(RunUntil(() => title.GetComponent<Image>().sprite.name == "loading_more_neterror"));
            Assert.True(title.GetComponent<Button>().enabled);
            Assert.Null(Find(Home + "/LoadingMore/GameObject/IconImage"));
            Assert.Equal(10, Items().Length);
            // The test scrolls up and back to the bottom twice while the server is down. The check
            // at the end shows that these extra drags never ask for any page other than 2.
            EngineHost.Drag(Until(Home + "/Scroll"), new Vector2(360, -1000));
            Step(5);
            DragListToTheBottom();
            Step(5);
            DragListToTheBottom();
            // The condition never holds, so this just runs the game for the given budget and lets
            // pending requests settle.
            RunUntil(() => false, 1);
            Host.Server.Start();
            Click(Home + "/LoadingMore/GameObject/TitleImage");
            ItemsOnceLoaded(12);
            // Every list request after the first asked for page 2, so neither the failed attempts
            // nor the retry moved on to another page.
            Assert.All(Requests("/getPicDataList").Skip(1), r => Assert.Equal("2", r.Fields["pageId"]));
        }

        [Fact]
        public void TappingAPictureOpensTheGamePage()
        {
            LaunchToMain();
            EngineHost.Click(ItemsOnceLoaded()[0].gameObject);
            Until("Canvas/GamePage");
        }

        [Fact]
        public void BannersAdvanceByThemselvesAndADragMovesToTheNextOrPreviousOne()
        {
            LaunchToMain();
            // The banners sit side by side in one container, so its x position shows which banner
            // is in view. Each step moves it by 720: -720 is the second banner and -1440 the
            // third.
            var container = (RectTransform)Until(Banner + "/Container/banner_2").transform.parent;
            Assert.Equal(0, container.anchoredPosition.x);
            Assert.True(RunUntil(() => container.anchoredPosition.x == -720), "auto advance");
            // A drag ending at x 60 moves to the next banner, and one ending at x 660 moves back
            // to the previous one.
            EngineHost.Drag(Until(Banner + "/Container/banner_1"), new Vector2(60, 1025));
            Assert.True(RunUntil(() => container.anchoredPosition.x == -1440), "drag to the next");
            EngineHost.Drag(Until(Banner + "/Container/banner_2"), new Vector2(660, 1025));
            Assert.True(RunUntil(() => container.anchoredPosition.x == -720), "drag to the previous");
        }

        [Fact]
        public void BannerClicksOpenTheWebPageThePictureOrTheQqGroup()
        {
            LaunchToMain();
            Click(Banner + "/Container/banner_0");
            // banner_0 opens a web page through the native launchWeb call, whose argument is JSON
            // holding the url.
            Assert.Equal("http://h5.example/event", (string)JObject.Parse(NativeCalls("launchWeb").Single())["url"]);
            Click(Banner + "/Container/banner_2");
            // banner_2 passes its group key to the native joinQQGroup call as a plain string.
            Assert.Equal("qq-group-key", NativeCalls("joinQQGroup").Single());
            Click(Banner + "/Container/banner_1");
            // banner_1 opens its picture on the game page.
            Until("Canvas/GamePage");
        }

        [Fact]
        public void ShareButtonSharesTheGamesShareInfo()
        {
            LaunchToMain();
            Click(Home + "/Share");
            // The share call takes one JSON argument carrying the game's title, description and
            // web link.
            var share = JObject.Parse(NativeCalls("share").Single());
            Assert.Equal(("3D贴贴", "副标题描述", "https://www.baidu.com/"), ((string)share["title"], (string)share["desc"], (string)share["webUrl"]));
        }
    }
}
