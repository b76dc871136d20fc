/*
 * Checks small rules of the game's code on their own, without launching to the main page:
 * animation phases, progress counts, the native-call JSON, dialog button texts and upload paths.
 * Each test starts from reset game statics and engine state, on Android, with its data path in a
 * fresh temporary folder that Dispose deletes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Components.Animal;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The rules the jobs rest on, through the first commit's code in the engine stand-in.</summary>
    public class RulesTests : IDisposable
    {
        /// <summary>
        /// A unique folder per instance; xUnit makes a new instance for each test.
        /// </summary>
        readonly string m_sDir = Path.Combine(Path.GetTempPath(), "rules-" + Guid.NewGuid().ToString("N"));

        public RulesTests()
        {
            // Everything is reset first, so the Android platform and the temporary data path set
            // after it hold for this test.
            GameTest.ResetGameStatics();
            EngineHost.Reset();
            Directory.CreateDirectory(m_sDir);
            EngineHost.SetPlatform(RuntimePlatform.Android);
            EngineHost.SetDataPath(m_sDir);
        }

        public void Dispose()
        {
            EngineHost.Reset();
            // Removes the folder with every file the test wrote.
            Directory.Delete(m_sDir, true);
        }

        [Fact]
        public void AnimationRunsItsPhasesOverSteppedFrames()
        {
            var steps = new List<string>();
            // A one-second animation, later stepped in frames of 0.1.
            var anim = new AnimalBase { m_fTotalTime = 1f };
            anim.SetBeforeAction(() => steps.Add("before"));
            anim.SetCurrentAction(t => steps.Add("current"));
            anim.SetAfterAction(() => steps.Add("after"));
            EngineHost.Step(0.1f);
            anim.Play();
            EngineHost.RunFor(0.5f, 0.1f);
            Assert.Equal("before", steps[0]);
            // Half a second in, the after phase has not run yet.
            Assert.DoesNotContain("after", steps);
            EngineHost.RunFor(1f, 0.1f);
            Assert.Equal("after", steps[steps.Count - 1]);
            // after runs exactly once, even with frames stepped past the end.
            Assert.Single(steps.FindAll(s => s == "after"));
        }

        [Fact]
        public void GroupAndPictureProgressCountPlacedParts()
        {
            var slots = new Dictionary<GameObject, ItemSlotView> { [new GameObject("a")] = null };
            // One entry with a total of 4 gives 0.75, and a total of 0 gives 0 rather than NaN.
            Assert.Equal(0.75f, new SlotCount(slots, 4).Progress(), 3);
            Assert.Equal(0f, new SlotCount(slots, 0).Progress());

            var data = new ProgressData();
            // Empty progress data reports the string 0.
            Assert.Equal("0", data.progress());
            data["a"] = true; data["b"] = false; data["c"] = true; data["d"] = true;
            // Three true entries of four give 0.75; the string is parsed with the invariant
            // culture.
            Assert.Equal(0.75f, float.Parse(data.progress(), System.Globalization.CultureInfo.InvariantCulture), 3);
        }

        [Fact]
        public void NativeMethodEncodesItsParamsInJson()
        {
            string json = new NativeMethod("share", "{\"a\":\"b c\"}", "shareCallback").toJsonString();
            var parsed = Newtonsoft.Json.Linq.JObject.Parse(json);
            Assert.Equal("share", (string)parsed["callMethod"]);
            // callParams is URL-encoded, so decoding gives back the original JSON, space included.
            Assert.Equal("{\"a\":\"b c\"}", System.Web.HttpUtility.UrlDecode((string)parsed["callParams"]));
            // With no callback given, callbackMethod is an empty string.
            Assert.Equal("", (string)Newtonsoft.Json.Linq.JObject.Parse(new NativeMethod("vibrate", "").toJsonString())["callbackMethod"]);
        }

        [Fact]
        public void DialogButtonTextsAreColouredOnAPhoneOnly()
        {
            // With the isAndroid value set by this setup, the button text is wrapped in a font
            // colour tag.
            Assert.Equal("<font color='#035996'>取消</font>", NDlgUtils.GetClickBackIconDlg().leftBtnInfo.text);
            bool android = ConstValue.isAndroid;
            // isAndroid is static, so finally restores it for later tests even when the assert
            // fails.
            try
            {
                ConstValue.isAndroid = false;
                Assert.Equal("取消", NDlgUtils.GetClickBackIconDlg().leftBtnInfo.text);
            }
            finally
            {
                ConstValue.isAndroid = android;
            }
        }

        [Fact]
        public void UploadKeyIsTheUrlSafeBase64OfTheUserPath()
        {
            GameDataMgr.getInstance().SaveDeviceInfo(new DeviceModel { userAgent = new UserAgent { platform = "gnandroid" } });
            GameDataMgr.getInstance().SaveLoginData(new LoginData { user_info = new UserModel { uuid = "42" } });
            var qiniu = QiniuTool.getInstance();
            // An empty uid falls back to the logged-in uuid 42, and a given uid replaces it.
            Assert.Equal("tt3d/userdata/debug/gnandroid/42/history/p1.json", qiniu.GetPath("history", "", "p1"));
            Assert.Equal("tt3d/userdata/debug/gnandroid/9001/history/p1.json", qiniu.GetPath("history", "9001", "p1"));
            // Drops the first four characters of the formatted name, keeping the key.
            string key = qiniu.FormatName("dir/", "history", "", "p1").Substring(4);
            Assert.DoesNotContain("/", key);
            Assert.Equal("tt3d/userdata/debug/gnandroid/42/history/p1.json",
                System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(key.Replace("_", "/").Replace("-", "+"))));
            Assert.Equal("a.png?imageView2/1/w/320/h/320", qiniu.ImagePath("a.png"));
            // A URL that already has a query gets the image suffix after an ampersand.
            Assert.Equal("a.png?v=1&imageView2/1/w/320/h/320", qiniu.ImagePath("a.png?v=1"));
        }
    }
}
