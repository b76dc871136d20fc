/*
 * Tests what follows the finish of a picture: the complete page, the review dialog, reset, the
 * screenshot page with save and share, and the back key. Each test starts a fresh launch and
 * finishes p02 through FinishP02 and PlaceP02 before acting on the finished page. Results are read
 * from scene objects found by path, from the calls the phone recorded and from the requests the
 * server recorded. Call and request counts are taken before an action, and the test then waits for
 * them to grow, so earlier calls in the same test are not counted again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Issue F: the complete page, the screenshot page, the review dialog.</summary>
    public class CompleteTests : GameTest
    {
        /// <summary>
        /// The complete page is a child of the game page, so once Game is gone the complete page
        /// has gone with it.
        /// </summary>
        const string Game = "Canvas/GamePage", Complete = "Canvas/GamePage/CompletePage";
        const string Shot = "Canvas/ScreenshotPage", Review = "Canvas/GameReviewDialog";

        /// <summary>Launches, opens p02 and places its three parts, the ad part after a reward video; then the camera
        /// flies back to the model's view. With visitMine, the mine page is visited first (its lists load).</summary>
        void FinishP02(bool visitMine = false)
        {
            LaunchToMain();
            if (visitMine)
            {
                Click("Canvas/MainPage/Tabs/Mine");
                Click("Canvas/MainPage/Tabs/Home");
            }
            Open("小狗", "p02");
            PlaceP02();
        }

        /// <summary>Taps p02's group and places its three parts, the ad part after a reward video, until the complete page shows and the progress is saved.</summary>
        void PlaceP02()
        {
            // Relative counts let PlaceP02 run a second time in one test, as the reset retry test
            // does.
            int videos = NativeCalls("showRewardVideo").Length, saves = Requests("/saveColorProgress").Length;
            TapGroup("ModeContainer/p02/body");
            foreach (string part in new[] { "body2", "body3", "body1" })
            {
                Place("p02", "body", part);
            }
            // The video is awaited only after all three drags, so the drag that needs it stays
            // pending until the answer below.
            Assert.True(RunUntil(() => NativeCalls("showRewardVideo").Length > videos, 5));
            Host.Phone.Answer("showRewardVideoCallback", "success");
            Until(Complete);
            Assert.True(RunUntil(() => Requests("/saveColorProgress").Length > saves));
            // 75 frames at 1/30 s each give 2.5 s for the camera to fly back to the model's view.
            Step(75);
        }

        /// <summary>Clicks, waits for the call of the method that this makes to the phone, and answers it.</summary>
        void ClickAndAnswer(string path, string method, string result)
        {
            int asked = NativeCalls(method).Length;
            Click(path);
            Assert.True(RunUntil(() => NativeCalls(method).Length > asked, 5), "not asked: " + method);
            Host.Phone.Answer(method + "Callback", result);
            // These three frames let the game handle the callback before the next check.
            Step(3);
        }

        /// <summary>
        /// GetValueOrDefault gives null for a request without an event field, so such requests are
        /// not counted.
        /// </summary>
        int VideoTasks() => Requests("/submitTask").Count(r => r.Fields.GetValueOrDefault("event") == "video");

        /// <summary>
        /// Reads the image file whose path the game passed to the phone, so its height can be
        /// checked.
        /// </summary>
        static Texture2D NativeFile(string path) => Components.Utilities.NativePersistent.GetNativeFile(path);

        [Fact]
        public void AfterTheLastPartTheCompletePageShowsAndContinueLeadsToTheReview()
        {
            FinishP02();
            Assert.Equal("恭喜完成！", Text(Complete + "/Success/Text"));
            Click(Complete + "/Continue");
            Gone(Game);
            // The review dialog is absent just after Continue and must appear within the next 2 s.
            Assert.Null(Find(Review));
            Until(Review, 2);
        }

        [Fact]
        public void AFinishedPictureOpensOnItsCompletePageWithoutTheSuccessMark()
        {
            FinishP02();
            Click(Complete + "/Continue");
            Click(Review + "/Dialog/Close");
            TapPicture("小狗");
            Until(Complete);
            Assert.Null(Find(Complete + "/Success"));
            Click(Complete + "/Continue");
            Gone(Game);
            // 60 frames (2 s) exceed the 2 s the first finish gives the review dialog, so its
            // absence here shows it is not offered again.
            Step(60);
            Assert.Null(Find(Review));
        }

        [Theory]
        [InlineData("Left", "feedback")]
        [InlineData("Right", "goMarket")]
        [InlineData("Close", null)]
        public void TheReviewDialogButtonsAskThePhoneAndClose(string button, string call)
        {
            FinishP02();
            Click(Complete + "/Continue");
            Click(Review + "/Dialog/" + button);
            Gone(Review);
            // SingleOrDefault gives null when neither method was called, as for Close, and throws
            // when both were, which also fails the test.
            Assert.Equal(call, new[] { "feedback", "goMarket" }.SingleOrDefault(m => NativeCalls(m).Any()));
        }

        [Fact]
        public void ResetClearsTheProgressAndReturnsThePartsToTheirSlots()
        {
            FinishP02(visitMine: true);
            // visitMine has loaded the mine page's lists, so a later rise in this count shows that
            // the reset reloads them.
            int listLoads = Requests("/getUserDataList").Length;
            // Answering "left" declines the dialog, so the complete page stays and the progress is
            // kept.
            ClickAndAnswer(Complete + "/Reset", "showNativeDialog", "left");
            Step(30);
            Until(Complete);
            ClickAndAnswer(Complete + "/Reset", "showNativeDialog", "right");
            Gone(Complete);
            // The two saves are the one from finishing and the one from the reset, whose progress
            // must be "0".
            Assert.True(RunUntil(() => Requests("/saveColorProgress").Length == 2));
            Assert.Equal("0", Requests("/saveColorProgress").Last().Fields["progress"]);
            string history = Directory.GetFiles(Path.Combine(Dir, "server", "files"), "p02.json", SearchOption.AllDirectories).Single();
            // The server's history file for p02 held all true values after finishing; after the
            // reset it holds none.
            Assert.DoesNotContain("true", File.ReadAllText(history));
            Assert.True(RunUntil(() => Requests("/getUserDataList").Length > listLoads));
            Step(60);
            EngineHost.Tap(ScreenPoint("ModeContainer/p02/body"));
            Until(Slots + "body3");
            Assert.Equal(3, Find(Slots).GetComponentsInChildren<ItemSlotView>().Length);
        }

        [Fact]
        public void AResetTriedAgainAfterAFailedUploadLetsThePictureBeFinishedAgain()
        {
            FinishP02();
            Host.Server.Stop();
            // The server is stopped, so this reset cannot reach it, and the complete page must
            // still be there after 1 s.
            ClickAndAnswer(Complete + "/Reset", "showNativeDialog", "right");
            // With a condition that is never true, this steps frames for 1 s of real time.
            RunUntil(() => false, 1);
            Until(Complete);
            Host.Server.Start();
            ClickAndAnswer(Complete + "/Reset", "showNativeDialog", "right");
            Gone(Complete);
            // The failed attempt reached no server, so the count is again two: the save from
            // finishing and the save from the retried reset.
            Assert.True(RunUntil(() => Requests("/saveColorProgress").Length == 2));
            Step(60);
            PlaceP02();
        }

        [Fact]
        public void ThePictureButtonShowsTheScreenshotToSaveAndShare()
        {
            FinishP02();
            Transform camera = Camera.main.transform;
            Click(Complete + "/Picture");
            // The shown image, the saved file and the shared file are each checked for their own
            // height (1224, 1060 and 1080).
            Assert.Equal(1224, Until(Shot + "/Frame/Image").GetComponent<Image>().sprite.texture.height);
            Assert.Null(Find(Complete + "/Continue"));
            Assert.Null(Find(Game + "/BackButton"));
            // The last showBanner parameter is "0" while this page shows and "1" after it closes.
            Assert.Equal("0", NativeCalls("showBanner").Last());
            Vector3 stopped = camera.position;
            Step(10);
            // The camera stays still while the screenshot page is open and moves again once it
            // closes.
            Assert.Equal(stopped, camera.position);

            int videoTasks = VideoTasks();
            ClickAndAnswer(Shot + "/Save", "showRewardVideo", "success");
            string saved = NativeCalls("saveImage").Single();
            Assert.Equal(1060, NativeFile(saved).height);
            Assert.True(RunUntil(() => VideoTasks() > videoTasks));
            Click(Shot + "/Share");
            // The share call's parameter is JSON whose localPicPath names the file that was
            // written.
            Assert.Equal(1080, NativeFile(Newtonsoft.Json.Linq.JObject.Parse(NativeCalls("share").Single())["localPicPath"].ToString()).height);

            Click(Shot + "/Back");
            Gone(Shot);
            Until(Complete + "/Continue");
            Until(Game + "/BackButton");
            Assert.Equal("1", NativeCalls("showBanner").Last());
            Step(10);
            Assert.NotEqual(stopped, camera.position);
        }

        [Fact]
        public void SavingWithoutTheVideoSavesNothing()
        {
            FinishP02();
            Click(Complete + "/Picture");
            ClickAndAnswer(Shot + "/Save", "showRewardVideo", "fail");
            Transform canvas = Find("Canvas").transform;
            // The toast is the last child of the canvas; after 60 frames (2 s) it must be gone.
            Assert.Equal("视频显示失败", canvas.GetChild(canvas.childCount - 1).GetComponentInChildren<Text>().text);
            Step(60);
            Assert.DoesNotContain(canvas.GetComponentsInChildren<Text>(), t => t.text == "视频显示失败");
            Assert.Empty(NativeCalls("saveImage"));
        }

        [Fact]
        public void TheBackKeyClosesTheScreenshotPageThenLeavesTheCompletePage()
        {
            FinishP02();
            Click(Complete + "/Picture");
            Until(Shot);
            // The first back press closes only the screenshot page; the second leaves the game for
            // the home page.
            EngineHost.PressBack();
            Gone(Shot);
            Until(Complete + "/Continue");
            EngineHost.PressBack();
            Gone(Game);
            Until("Canvas/MainPage/Content/HomePage");
        }
    }
}
