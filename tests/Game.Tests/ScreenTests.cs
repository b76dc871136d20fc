/*
 * Opens screens directly through the view locator after launching to the main page, then checks
 * their layout, their navigation and their calls to the phone. Open loads a prefab under the
 * canvas, shows it and steps three frames. Cells reads a list's cell titles while asserting that
 * each cell lies on the screen and below the one before it. TapCell taps the position of a titled
 * cell. Back buttons are checked by waiting for the page to go and, in most tests, by the UI
 * manager's current view.
 */
using System;
using System.IO;
using System.Linq;
using Components.Contexts;
using Components.Services.Locators;
using Components.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Issue G: the screens no code of the game opens, loaded after the main page as a caller would.</summary>
    public class ScreenTests : GameTest
    {
        /// <summary>
        /// Loads the prefab as a child of the application canvas and returns its component T.
        /// </summary>
        static T Load<T>(string path) where T : Component =>
            ApplicationContext.Instance.GetService<ResourcesViewLocator>().LoadView<T>(path, ApplicationContext.Instance.Canvas);

        static UIManager Views => ApplicationContext.Instance.GetService<UIManager>();

        static T Open<T>(string path) where T : UIView
        {
            T view = Load<T>(path);
            view.Show();
            // Three frames let the view's show steps run before the test reads it.
            Step(3);
            return view;
        }

        /// <summary>The titles of a list's cells in order, "-" for a section's space; each cell stands on the screen
        /// under the one before it.</summary>
        static string[] Cells(string content)
        {
            Transform t = Until(content).transform;
            // Starts at the screen top; each cell's top must be at or below the bottom of the cell
            // before it.
            float fBottom = Screen.height;
            foreach (RectTransform oCell in t)
            {
                // Top edge from the pivot: a cell at y 1000 with height 100 and pivot 0.5 has its
                // top at 1050.
                float fTop = oCell.position.y + oCell.sizeDelta.y * (1 - oCell.pivot.y);
                // A top of at least the height keeps the cell's bottom on the screen, and a top no
                // higher than the previous bottom keeps cells from overlapping.
                Assert.InRange(fTop, oCell.sizeDelta.y, fBottom);
                Assert.InRange(oCell.position.x, 0f, Screen.width);
                // The next bound is this cell's bottom, 950 in the example.
                fBottom = fTop - oCell.sizeDelta.y;
            }
            // A cell without a Text child is a section space and reads as -.
            return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).Find("Text")?.GetComponent<Text>().text ?? "-").ToArray();
        }

        /// <summary>Taps the screen at the place of the cell with that title.</summary>
        static void TapCell(string content, string title)
        {
            Transform t = Until(content).transform;
            // Taps the first cell whose Text matches; a missing title makes First throw.
            EngineHost.Tap(Enumerable.Range(0, t.childCount).Select(t.GetChild).First(c => c.Find("Text")?.GetComponent<Text>().text == title).position);
            Step(3);
        }

        [Fact]
        public void SettingsListSectionsAndAccountPagesGoBackInTurn()
        {
            LaunchToMain();
            Open<SettingView1>("Prefabs/SettingView1");
            Assert.Equal(new[] { "个人信息", "账号管理", "-", "隐私协议", "服务条款", "关于我们", "意见反馈", "-", "切换账号", "-" },
                Cells("Canvas/SettingView1/Content"));
            Transform content = Find("Canvas/SettingView1/Content").transform;
            Assert.True(content.GetChild(0).Find("UnderLine").gameObject.activeSelf);
            Assert.False(content.GetChild(1).Find("UnderLine").gameObject.activeSelf);

            TapCell("Canvas/SettingView1/Content", "账号管理");
            Assert.Equal(new[] { "修改密码", "更多" }, Cells("Canvas/AccountManagerPage/Content"));
            TapCell("Canvas/AccountManagerPage/Content", "修改密码");
            Assert.Equal(new[] { "UID", "账号", "新密码", "确认密码" }, Cells("Canvas/AccountPasswordPage/Content"));
            // Every cell of the password page holds an input field, four in all.
            Assert.Equal(4, Find("Canvas/AccountPasswordPage/Content").GetComponentsInChildren<InputField>().Length);
            Click("Canvas/AccountPasswordPage/Back");
            Gone("Canvas/AccountPasswordPage");

            TapCell("Canvas/AccountManagerPage/Content", "更多");
            Assert.Equal(new[] { "注销账号" }, Cells("Canvas/AccountMorePage/Content"));
            Click("Canvas/AccountMorePage/Back");
            Gone("Canvas/AccountMorePage");
            Click("Canvas/AccountManagerPage/Back");
            Gone("Canvas/AccountManagerPage");
            Click("Canvas/SettingView1/Back");
            Gone("Canvas/SettingView1");
            // Once every page has gone back, the main view is current again.
            Assert.IsType<MainView>(Views.CurrentView);
        }

        [Fact]
        public void AccountInfoListsItsCellAndGoesBack()
        {
            LaunchToMain();
            Open<AccountInfoView>("Prefabs/AccountInfoView");
            Assert.Equal(new[] { "注销账号" }, Cells("Canvas/AccountInfoView/Content"));
            // The single cell has no underline object.
            Assert.Null(Find("Canvas/AccountInfoView/Content/SettingCell(Clone)/UnderLine"));
            Click("Canvas/AccountInfoView/Back");
            Gone("Canvas/AccountInfoView");
            Assert.IsType<MainView>(Views.CurrentView);
        }

        [Fact]
        public void TestPageOpensTheNextCountAndColourAndReturns()
        {
            LaunchToMain();
            TestView first = Open<TestView>("Prefabs/TestPage");
            Assert.Equal("测试页面1", Text("Canvas/TestPage/Content"));
            Click("Canvas/TestPage/Next");
            // The page opened by Next is the canvas's last child.
            TestView second = ApplicationContext.Instance.Canvas.GetChild(ApplicationContext.Instance.Canvas.childCount - 1).GetComponent<TestView>();
            Assert.NotEqual(first, second);
            Assert.Equal("测试页面2", second.m_oContent.text);
            // Opaque black at 720 by 1280.
            Assert.Equal(new Color(0, 0, 0, 1), second.GetComponent<Image>().color);
            Assert.Equal(new Vector2(720, 1280), ((RectTransform)second.transform).sizeDelta);

            EngineHost.Click(second.m_oReturnButton.gameObject);
            Step(3);
            // Unity's overloaded == reports a destroyed object as null.
            Assert.True(second == null);
            // Closing the second page makes the first current again.
            Assert.Equal(first, Views.CurrentView);
        }

        [Fact]
        public void NativeTestCellsAskThePhoneForAVideoAndSaveAScreenshot()
        {
            LaunchToMain();
            Open<TestNativeView>("Prefabs/TestNativeView");
            Assert.Equal(new[] { "显示banner", "关闭banner", "显示Video", "跳转Web", "分享", "保存图片", "弹窗广告", "-" },
                Cells("Canvas/TestNativeView/Content"));

            TapCell("Canvas/TestNativeView/Content", "显示Video");
            // Waits up to 5 for exactly one video request to reach the phone.
            Assert.True(RunUntil(() => NativeCalls("showRewardVideo").Length == 1, 5));
            // Answers the video call as the phone would, with success.
            Host.Phone.Answer("showRewardVideoCallback", "success");
            Step(3);

            TapCell("Canvas/TestNativeView/Content", "保存图片");
            // The screenshot is expected in the persistent screenshot folder of the host's data
            // directory, named after the view.
            string path = Path.Combine(Host.DataDir, "persistent", "screenshot", "TestNativeView.jpg");
            // The path in the native call uses forward slashes, so they are mapped to the local
            // separator before comparing.
            Assert.Equal(path, Newtonsoft.Json.Linq.JObject.Parse(NativeCalls("saveImage").Single())["path"].ToString().Replace('/', Path.DirectorySeparatorChar));
            Assert.True(File.Exists(path));
        }

        [Fact]
        public void NativeTestButtonsReachThePhone()
        {
            LaunchToMain();
            Load<NativeTest>("Prefabs/NativeTest");
            Click("Canvas/NativeTest/Banner");
            // The banner button calls showBanner once, with 1.
            Assert.Equal(new[] { "1" }, NativeCalls("showBanner"));
            Click("Canvas/NativeTest/Video");
            Assert.True(RunUntil(() => NativeCalls("showRewardVideo").Length == 1, 5));
        }

        [Fact]
        public void StartUpCountsToFullThenShowsTheMainPage()
        {
            LaunchToMain();
            UIView first = Views.CurrentView;
            StartUpView startUp = Open<StartUpView>("Prefabs/StartUpView");
            // Just after opening, the bar is only part full, between 0.01 and 0.5.
            Assert.InRange(startUp.m_oProgressBarSlider.value, 0.01f, 0.5f);
            // Waits up to 10 for a visible MainView that is not the one current before the
            // start-up screen opened.
            Assert.True(RunUntil(() => Views.CurrentView is MainView main && main != first && main.Visibility, 10));
            // By then the bar is full and its text contains 100.
            Assert.InRange(startUp.m_oProgressBarSlider.value, 0.99f, 1f);
            Assert.Contains("100", startUp.m_oProgressBarText.text);
        }

        [Fact]
        public void NormalDialogShowsItsTextsAndEachButtonCallsBackAndCloses()
        {
            LaunchToMain();
            NormalDialogPage dialog = Open<NormalDialogPage>("Prefabs/NormalDialogPage");
            var answers = new System.Collections.Generic.List<string>();
            dialog.SetInitData(NativeDialog.Create().SetContentInfo(DialogContent.Create().SetContent("重置进度？"))
                .SetLeftBtnInfo(DialogButton.Create().SetText("重置")).SetRightBtnInfo(DialogButton.Create().SetText("再想想")), answers.Add);
            // The close button reports through its own callback, set here to the same list.
            dialog.m_oCloseCallback = answers.Add;
            Assert.Equal("重置进度？", Text("Canvas/NormalDialogPage/Dialog/Title"));
            Assert.Equal("重置", Text("Canvas/NormalDialogPage/Dialog/Left/Text"));
            Assert.Equal("再想想", Text("Canvas/NormalDialogPage/Dialog/Right/Text"));

            // Each button closes the dialog, so it is shown again before the next click.
            foreach (string button in new[] { "Left", "Right", "Close" })
            {
                dialog.Show();
                Click("Canvas/NormalDialogPage/Dialog/" + button);
                Assert.Null(Find("Canvas/NormalDialogPage"));
            }
            // The callbacks arrive in click order, with lowercase names.
            Assert.Equal(new[] { "left", "right", "close" }, answers);
        }
    }
}
