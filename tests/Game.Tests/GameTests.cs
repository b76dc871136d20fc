/*
 * Tests the game page: opening a picture, loading its model, guides, camera moves, placing parts
 * by drag, the ad part, find, reset, settings, saving progress and resuming. Each test launches
 * through GameTest, opens p01 (小猫, groups body and head of three parts each), p02 (小狗) or p04 (熊猫,
 * whose model cannot be loaded), then clicks, drags and taps by path and answers the phone's
 * dialogs and reward videos. Checks read scene objects, the phone's recorded calls, the server's
 * recorded requests and files, and player prefs. Some tests edit the served model file or redirect
 * its host before opening.
 */
using System.IO;
using System.Linq;
using Components.Animal;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Issue E: the game page: open a picture, place the parts, save the progress.</summary>
    public class GameTests : GameTest
    {
        const string Game = "Canvas/GamePage";

        /// <summary>The progress a picture of a list shows and the width of its icon (null while hidden).</summary>
        static (string progress, int? icon) OnTheList(string list, string title)
        {
            // The item is the parent of the Text whose text equals the title; a missing list or
            // title gives null at each step.
            Transform item = Find(list)?.GetComponentsInChildren<Text>().FirstOrDefault(t => t.text == title)?.transform.parent;
            Transform progress = item?.Find("Progress");
            // For example ("17%", 320) is a visible progress text with an icon texture 320 wide; a
            // hidden Progress child gives a null progress.
            return (progress != null && progress.gameObject.activeSelf ? progress.GetComponent<Text>().text : null,
                item?.Find("Icon").GetComponent<Image>().sprite?.texture.width);
        }

        /// <summary>
        /// Uploads are told apart from other requests by the /putb64/ path prefix.
        /// </summary>
        Server.ReceivedRequest[] Uploads() => Host.Server.Requests.Where(r => r.Path.StartsWith("/putb64/")).ToArray();

        void AnswerAsked(string method, string result, int times = 1)
        {
            // times counts all the calls made so far, so a method asked a second time passes 2, as
            // the ad part test does after a failed video.
            Assert.True(RunUntil(() => NativeCalls(method).Length >= times, 5), "not asked: " + method);
            Host.Phone.Answer(method + "Callback", result);
            Step(3);
        }

        /// <summary>p01 (小猫): body (body1..3) and head (head1..3, head1 the ad part).</summary>
        void OpenCatAtBody()
        {
            LaunchToMain();
            Open("小猫", "p01");
            TapGroup("ModeContainer/p01/body");
        }

        [Fact]
        public void OpeningAPictureLoadsItsModelWithTheGuideAndTheGroupDots()
        {
            LaunchToMain();
            TapPicture("小猫");
            Assert.NotNull(Find("Canvas/LoadingScene"));
            Transform model = Until("ModeContainer/p01").transform;
            Assert.Single(Requests("/history/p01.json"));
            Assert.Single(Requests("/pic/p01/Android/model.asset"));
            // The model appears scaled below half size and must grow to full size within 5 s.
            Assert.True(model.localScale.x < 0.5f);
            int updates = 0;
            // The hook counts ScaleAnimal's updates; 10 frames must give between 1 and 10 of them.
            model.GetComponent<ScaleAnimal>().SetCurrentAction(_ => updates++);
            Step(10);
            Assert.InRange(updates, 1, 10);
            Assert.True(RunUntil(() => model.localScale.x > 0.99f, 5));
            Assert.Null(Find("Canvas/LoadingScene"));
            Assert.Null(Find("Canvas/MainPage"));
            Until("Canvas/GuideClick");
            // The first opening raises the click guide count to 1.
            Assert.Equal(1, PlayerPrefs.GetInt(PrefsTools.PlayerPrefs_Guide01Count));
            // p01 has two groups, so two group dots are shown and none is selected before any
            // group is finished.
            Assert.Equal(2, Find(Game + "/GroupProgress/GroupBgImage").GetComponentsInChildren<Transform>().Count(t => t.name.StartsWith("Item")));
            Assert.Null(Find(Game + "/GroupProgress/GroupBgImage/Item/SelectedImage"));
            // RefreshWithGroupNum(3, 1) rebuilds the dots, and three must then exist.
            Find(Game + "/GroupProgress").GetComponent<GroupProgress>().RefreshWithGroupNum(3, 1);
            Assert.Equal(3, Find(Game + "/GroupProgress/GroupBgImage").GetComponentsInChildren<Transform>().Count(t => t.name.StartsWith("Item")));
            Quaternion turned = Camera.main.transform.rotation;
            Step(30);
            // Left alone, the camera keeps turning slowly: over 30 frames (1 s) it turns between 1
            // and 30 degrees.
            Assert.InRange(Quaternion.Angle(turned, Camera.main.transform.rotation), 1f, 30f);
        }

        [Fact]
        public void AModelThatCannotBeLoadedShowsTheErrorPageToRetryOrLeave()
        {
            LaunchToMain();
            TapPicture("熊猫");
            // The error page's Button retries, which requests the model a second time.
            Click("Canvas/LoadingErrorPage/Button");
            Assert.True(RunUntil(() => Requests("/pic/p04/Android/model.asset").Length == 2));
            Click("Canvas/LoadingErrorPage/Back");
            Gone(Game);
            Assert.Null(Find("Canvas/LoadingErrorPage"));
            Assert.Null(Find("ModeContainer/p04"));
        }

        [Fact]
        public void AFileStoreThatDoesNotAnswerLeavesTheGameRunningWhileItLoads()
        {
            LaunchToMain();
            // The listener accepts connections but never answers, and MapHost sends the file
            // store's host to it, so the model download hangs.
            using var silent = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            silent.Start();
            EngineHost.MapHost(new System.Uri(Host.Server.CdnUrl).Host, "127.0.0.1", ((System.Net.IPEndPoint)silent.LocalEndpoint).Port);
            var clock = System.Diagnostics.Stopwatch.StartNew();
            TapPicture("小狗");
            // TapPicture must return within 5 s while the download hangs, and Back must still
            // leave.
            Assert.InRange(clock.Elapsed.TotalSeconds, 0, 5);
            Click("Canvas/LoadingScene/Back");
            Gone(Game);
        }

        [Fact]
        public void TheClickGuideShowsOnlyTheFirstThreeTimes()
        {
            LaunchToMain();
            // Count 2 makes this opening the third, which still shows the guide; the fourth
            // opening must not show it, and the count stays at 3.
            PrefsTools.SetGuide01Count(2);
            Open("小狗", "p02");
            Click(Game + "/BackButton");
            AnswerAsked("showNativeDialog", "right");
            Gone(Game);
            TapPicture("小狗");
            Until("ModeContainer/p02");
            Step(30);
            Assert.Null(Find("Canvas/GuideClick"));
            Assert.Equal(3, PrefsTools.GetGuide01Count());
        }

        [Fact]
        public void ASwipeTurnsTheCameraAndATapFliesToAGroupAndShowsItsSlots()
        {
            LaunchToMain();
            Open("小猫", "p01");
            Vector2 head = ScreenPoint("ModeContainer/p01/head");
            Quaternion before = Camera.main.transform.rotation;
            // A 200-pixel sideways swipe must turn the camera between 30 and 50 degrees within 8
            // frames.
            EngineHost.Swipe(head, head + new Vector2(200, 0));
            Step(8);
            Assert.InRange(Quaternion.Angle(before, Camera.main.transform.rotation), 30f, 50f);
            EngineHost.Tap(ScreenPoint("ModeContainer/p01/body"));
            Assert.True(RunUntil(() => CameraControl.WorkStatus == WorkStatus.CHARTLET, 5));
            // Flying to the body group puts the camera at (0, -0.6, -5); the head group's position
            // is (0, 0.6, -5).
            Assert.True((Camera.main.transform.position - new Vector3(0, -0.6f, -5)).magnitude < 0.01f);
            Until("Canvas/GuideMove");
            for (int i = 1; i <= 3; i++)
            {
                Assert.Equal(i.ToString(), Text(Slots + "body" + i + "/No"));
                Assert.NotNull(Find(Slots + "body" + i + "/Item").GetComponent<Image>().sprite);
            }
            var labels = Find(Game + "/BottomLeft/InventoryPanel").GetComponentsInChildren<Text>().Where(t => t.name == "Text").ToArray();
            Assert.Equal(new[] { "1", "2", "3" }, labels.Select(t => t.text));
            // The number label of body1 must lie within 2 pixels of that part's point on screen.
            Assert.True(((Vector2)labels[0].transform.position - ScreenPoint("ModeContainer/p01/body/body1")).magnitude < 2f);
            Assert.Equal(0f, Until(Game + "/ProgressBar").GetComponent<Slider>().value);
        }

        [Fact]
        public void APictureDroppedOnItsPlaceSticksWithSoundParticlesAndVibration()
        {
            OpenCatAtBody();
            GameObject part = Find("ModeContainer/p01/body/body1");
            // The part shows a material named Default until its picture is placed, then one whose
            // name starts with Part.
            Assert.Equal("Default", part.GetComponent<MeshRenderer>().sharedMaterials[0].name);
            int vibrations = NativeCalls("vibrate").Length;
            Place("p01", "body", "body1");
            Gone(Slots + "body1");
            Assert.StartsWith("Part", part.GetComponent<MeshRenderer>().sharedMaterials[0].name);
            Assert.NotNull(part.GetComponent<ScaleAnimal>());
            Assert.True(Find("ModeContainer").GetComponent<AudioSource>().isPlaying);
            Assert.True(Find("ChartletParticle").GetComponent<ParticleSystem>().isPlaying);
            // One placed part gives two vibrate calls, and one of p02's... of p01's body group
            // parts fills a third of the bar, checked to three decimals.
            Assert.Equal(vibrations + 2, NativeCalls("vibrate").Length);
            Assert.Equal(1f / 3, Find(Game + "/ProgressBar").GetComponent<Slider>().value, 3);
        }

        [Fact]
        public void AModelOfTwoPartsOneWithAnEmptyHelperChildShowsTheirPicturesNumbersAndHint()
        {
            LaunchToMain();
            string file = Path.Combine(Dir, "server", "files", "pic", "p02", "Android", "model.asset");
            var bundle = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(file));
            var parts = bundle["p02"]["children"][0]["children"].AsArray();
            // The served model of p02 is rewritten with its third body part removed and an empty
            // child named pivot added to the first, to check that two parts still get pictures and
            // numbers.
            parts.RemoveAt(2);
            parts[0]["children"] = new System.Text.Json.Nodes.JsonArray(new System.Text.Json.Nodes.JsonObject { ["name"] = "pivot" });
            File.WriteAllText(file, bundle.ToJsonString());
            Open("小狗", "p02");
            TapGroup("ModeContainer/p02/body");
            Assert.NotNull(Find(Slots + "body1/Item").GetComponent<Image>().sprite);
            var labels = Find(Game + "/BottomLeft/InventoryPanel").GetComponentsInChildren<Text>().Where(t => t.name == "Text");
            Assert.Equal(new[] { "1", "2" }, labels.Select(t => t.text));
            Click(Game + "/BottomRight/FindButton");
            // The find hint marks body1 with the ItemFocs material and sets its slot item scaling.
            Assert.Equal("ItemFocs", Find("ModeContainer/p02/body/body1").GetComponent<MeshRenderer>().sharedMaterials[0].name);
            Assert.NotNull(Find(Slots + "body1/Item").GetComponent<ScaleAnimal>());
        }

        [Fact]
        public void APictureDroppedElsewhereOrDraggedSidewaysStaysInItsSlot()
        {
            OpenCatAtBody();
            GameObject slot = Until(Slots + "body2");
            // (360, 1100) is not on body2's place, so the picture must return to its slot.
            EngineHost.Drag(slot, new Vector2(360, 1100));
            Step(10);
            Assert.Equal(slot.transform, Find(Slots + "body2/Item").transform.parent);
            int vibrations = NativeCalls("vibrate").Length;
            // A mostly sideways drag must leave the picture in its slot without a vibration, and
            // all three slots remain.
            EngineHost.Drag(slot, (Vector2)slot.transform.position + new Vector2(-300, 20));
            Step(10);
            Assert.Equal(slot.transform, Find(Slots + "body2/Item").transform.parent);
            Assert.Equal(vibrations, NativeCalls("vibrate").Length);
            Assert.Equal(3, Find(Slots).GetComponentsInChildren<ItemSlotView>().Length);
        }

        [Fact]
        public void TheAdPartIsPlacedOnlyAfterARewardVideo()
        {
            OpenCatAtBody();
            foreach (string part in new[] { "body1", "body2", "body3" }) Place("p01", "body", part);
            // Finishing the body group asks whether to continue; "right" flies to the head group.
            AnswerAsked("showNativeDialog", "right");
            Assert.True(RunUntil(() => CameraControl.WorkStatus == WorkStatus.CHARTLET && Find(Slots + "head1") != null, 5));
            Assert.NotNull(Find(Slots + "head1/AdImage"));
            Place("p01", "head", "head1");
            // A failed video leaves head1's picture in its slot; the second drag and a successful
            // video place it and report a video task.
            AnswerAsked("showRewardVideo", "fail");
            Assert.Equal(Find(Slots + "head1").transform, Find(Slots + "head1/Item").transform.parent);
            Place("p01", "head", "head1");
            AnswerAsked("showRewardVideo", "success", 2);
            Gone(Slots + "head1");
            Assert.True(RunUntil(() => Requests("/submitTask").Any(r => r.Fields["event"] == "video")));
        }

        [Fact]
        public void AFinishedGroupAsksToContinueAndTheCameraFliesToTheNextGroup()
        {
            OpenCatAtBody();
            foreach (string part in new[] { "body1", "body2", "body3" }) Place("p01", "body", part);
            Assert.True(RunUntil(() => NativeCalls("showNativeDialog").Length == 1));
            Assert.Contains("是否继续贴图？", NativeCalls("showNativeDialog")[0]);
            // The finished group's dot is selected before the dialog is answered.
            Assert.NotNull(Find(Game + "/GroupProgress/GroupBgImage/Item/SelectedImage"));
            Host.Phone.Answer("showNativeDialogCallback", "right");
            Assert.True(RunUntil(() => CameraControl.WorkStatus == WorkStatus.CHARTLET && Find(Slots + "head3") != null, 5));
            Assert.True((Camera.main.transform.position - new Vector3(0, 0.6f, -5)).magnitude < 0.01f);
        }

        [Fact]
        public void TheLastPartUploadsAndSavesTheProgressAndShowsTheCompletePage()
        {
            LaunchToMain();
            Open("小狗", "p02");
            TapGroup("ModeContainer/p02/body");
            // The drags run in the same order as in CompleteTests' PlaceP02, with the reward video
            // answered after them.
            foreach (string part in new[] { "body2", "body3", "body1" }) Place("p02", "body", part);
            AnswerAsked("showRewardVideo", "success");
            Assert.True(RunUntil(() => Requests("/saveColorProgress").Length == 1));
            var upload = Uploads().Single();
            Assert.Equal("POST", upload.Method);
            string history = Directory.GetFiles(Path.Combine(Dir, "server", "files"), "p02.json", SearchOption.AllDirectories).Single();
            // The server's history file records all three parts as placed, and the saved progress
            // is "1".
            Assert.Contains("\"values\":[true,true,true]", File.ReadAllText(history));
            Assert.Equal("1", Requests("/saveColorProgress")[0].Fields["progress"]);
            Assert.True(Find("CompleteParticle").GetComponent<ParticleSystem>().isPlaying);
            Assert.True(Find("ModeContainer/p02").GetComponent<Animation>().isPlaying);
            // The complete page is awaited only when its prefab can be loaded from Resources.
            if (Resources.Load<GameObject>("Prefabs/Complete/CompletePage") != null) Until(Game + "/CompletePage");
            Assert.True(RunUntil(() => Requests("/submitTask").Any(r => r.Fields["event"] == "complete")));
            Assert.Contains(Requests("/track"), r => r.Fields["e"] == "complete" && r.Fields["ev"] == "pid-p02");
        }

        [Fact]
        public void TheFindButtonHighlightsTheFirstPartAndAVideoGivesAnotherFind()
        {
            OpenCatAtBody();
            // One free find is shown; using it highlights body1 and swaps the counter for
            // AddImage.
            Assert.Equal("1", Text(Game + "/BottomRight/FindButton/CountImage/Text"));
            Click(Game + "/BottomRight/FindButton");
            Assert.Equal("ItemFocs", Find("ModeContainer/p01/body/body1").GetComponent<MeshRenderer>().sharedMaterials[0].name);
            Assert.NotNull(Find(Slots + "body1/Item").GetComponent<ScaleAnimal>());
            Assert.NotNull(Find(Game + "/BottomRight/FindButton/AddImage"));
            Click(Game + "/BottomRight/FindButton");
            // With no finds left, the button asks a dialog; agreeing and watching a video restores
            // one find, seen in the text and in the saved count.
            Assert.Contains("放大元素，快速找到贴图位置", NativeCalls("showNativeDialog").Single());
            AnswerAsked("showNativeDialog", "right");
            AnswerAsked("showRewardVideo", "success");
            Assert.Equal("1", Text(Game + "/BottomRight/FindButton/CountImage/Text"));
            Assert.Equal(1, PrefsTools.GetFindCount());
        }

        [Fact]
        public void ResetAndATapOnTheCentreReturnToTheModelsView()
        {
            OpenCatAtBody();
            Click(Game + "/BottomRight/ResetButton");
            Assert.True(RunUntil(() => CameraControl.WorkStatus == WorkStatus.PREVIEW, 5));
            Until(Game + "/GroupProgress");
            Step(15);
            // After reset, 15 frames move the inventory panel below its parent's centre.
            Assert.True(Find(Game + "/BottomLeft/InventoryPanel").transform.localPosition.y < 0);
            TapGroup("ModeContainer/p01/head");
            Click(Game + "/CenterPanel");
            Assert.True(RunUntil(() => CameraControl.WorkStatus == WorkStatus.PREVIEW, 5));
            // A click on the centre panel from the head group returns to the model's view, more
            // than 1 unit from the head group's camera position.
            Assert.True((Camera.main.transform.position - new Vector3(0, 0.6f, -5)).magnitude > 1f);
        }

        [Fact]
        public void BackAfterChangesSavesAScreenshotAndTheProgressShownOnTheList()
        {
            OpenCatAtBody();
            Place("p01", "body", "body1");
            Click(Game + "/BackButton");
            Assert.Contains("确定要退出贴纸吗？", NativeCalls("showNativeDialog").Single());
            AnswerAsked("showNativeDialog", "right");
            Gone(Game);
            // One part of p01's six gives 1/6, saved as "0.16666667" and shown rounded as 17% on
            // the home and mine lists.
            Assert.Equal("0.16666667", Requests("/saveColorProgress").Single().Fields["progress"]);
            Assert.Single(Uploads());
            // The screenshot is written under the persistent folder before the progress shows on
            // the lists.
            Assert.True(File.Exists(Path.Combine(Dir, "persistent", "screenshot", "p01.jpg")));
            Assert.True(RunUntil(() => OnTheList(HomeList, "小猫") == ("17%", 320)));
            Click("Canvas/MainPage/Tabs/Mine");
            Assert.True(RunUntil(() => OnTheList("Canvas/MainPage/Content/MinePage/DoingScroll/Doing", "小猫") == ("17%", 320)));
        }

        [Fact]
        public void BackWithoutChangesLeavesAtOnce()
        {
            LaunchToMain();
            Open("小猫", "p01");
            Click(Game + "/BackButton");
            AnswerAsked("showNativeDialog", "right");
            Gone(Game);
            Until("Canvas/MainPage/Content/HomePage");
            Assert.Null(Find("ModeContainer/p01"));
            // With no part placed, leaving sends no progress and no upload.
            Assert.Empty(Requests("/saveColorProgress"));
            Assert.Empty(Uploads());
        }

        [Fact]
        public void TheSettingsTogglesTakeEffectAndHoldOnTheNextLaunch()
        {
            LaunchToMain();
            Open("小猫", "p01");
            AudioSource music = Camera.main.GetComponent<AudioSource>();
            Assert.True(music.isPlaying);
            Click(Game + "/SettingButton");
            // Turning off music, sound and vibration must stop the background music at once;
            // placing a part then vibrates, plays particles and plays sound none of the times.
            foreach (string toggle in new[] { "BgMusic", "ActionMusic", "Vibrate" }) Click("Canvas/GameSettingPage/Panel/" + toggle);
            Assert.False(music.isPlaying);
            Click("Canvas/GameSettingPage/Panel/Close");
            Assert.Null(Find("Canvas/GameSettingPage"));
            TapGroup("ModeContainer/p01/body");
            int vibrations = NativeCalls("vibrate").Length;
            Place("p01", "body", "body1");
            Gone(Slots + "body1");
            Assert.Equal(vibrations, NativeCalls("vibrate").Length);
            Assert.False(Find("ChartletParticle").GetComponent<ParticleSystem>().isPlaying);
            Assert.False(Find("ModeContainer").GetComponent<AudioSource>().isPlaying);

            // The second launch keeps the server and the saved settings, so music starts off and
            // the vibrate toggle stays off.
            LaunchToMain();
            Open("小狗", "p02");
            Assert.False(Camera.main.GetComponent<AudioSource>().isPlaying);
            Click(Game + "/SettingButton");
            Assert.False(Until("Canvas/GameSettingPage/Panel/BgMusic").GetComponent<Toggle>().isOn);
            Click("Canvas/GameSettingPage/Panel/BgMusic");
            Assert.True(Camera.main.GetComponent<AudioSource>().isPlaying);
            Assert.False(Find("Canvas/GameSettingPage/Panel/Vibrate").GetComponent<Toggle>().isOn);
        }

        [Fact]
        public void APicturePlayedBeforeResumesWithItsPlacedParts()
        {
            OpenCatAtBody();
            Place("p01", "body", "body1");
            Click(Game + "/BackButton");
            AnswerAsked("showNativeDialog", "right");
            Gone(Game);
            Assert.True(RunUntil(() => OnTheList(HomeList, "小猫").progress == "17%"));
            Open("小猫", "p01");
            // The reopened picture asks for its history with v equal to "1", shows body1 placed
            // and offers only the two parts left.
            Assert.Contains(Requests("/history/p01.json"), r => r.Fields["v"] == "1");
            Assert.Equal("Part", Find("ModeContainer/p01/body/body1").GetComponent<MeshRenderer>().sharedMaterials[0].name);
            TapGroup("ModeContainer/p01/body");
            Assert.Null(Find(Slots + "body1"));
            Until(Slots + "body3");
            Assert.Equal(2, Find(Slots).GetComponentsInChildren<ItemSlotView>().Length);
        }

        [Fact]
        public void TheBackKeyInTheGameAsksLikeTheBackButtonAlsoWhileAGuideShows()
        {
            LaunchToMain();
            TapPicture("小猫");
            Until("Canvas/GuideClick");
            // The back key must ask the same exit dialog while the click guide covers the page.
            EngineHost.PressBack();
            Step(2);
            Assert.Contains("确定要退出贴纸吗？", NativeCalls("showNativeDialog").Single());
            AnswerAsked("showNativeDialog", "right");
            Gone(Game);

        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void WhileTheModelLoadsTheBackKeyOrTheLoadingViewsBackLeaves(bool backKey)
        {
            LaunchToMain();
            TapPicture("小狗");
            if (backKey) EngineHost.PressBack();
            else EngineHost.Click(Find("Canvas/LoadingScene/Back"));
            Step(2);
            Gone(Game);
            Assert.Null(Find("Canvas/LoadingScene"));
            // 30 more frames (1 s) show that the model of a left picture never appears afterwards.
            Step(30);
            Assert.Null(Find("ModeContainer/p02"));
        }
    }
}
