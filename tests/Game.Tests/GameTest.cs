using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Drives the game as the Player does, in stepped time: a launch through GameHost (server, phone,
    /// start scene), then clicks, drags, taps and native answers, checking what the user would see.</summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string Dir = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
        protected GameHost Host;

        /// <summary>A launch of the game as a new process would start it; the server keeps running across launches.</summary>
        protected void Launch()
        {
            ResetGameStatics();
            Host = GameHost.Launch(Dir, Host?.Server, _ => { });
        }

        /// <summary>Launches, agrees to the privacy dialog on a first launch, and waits for the main page.</summary>
        protected void LaunchToMain()
        {
            Launch();
            Step(3);
            if (Find("Canvas/PrivacyAgreementDialog") != null) Click("Canvas/PrivacyAgreementDialog/PrivacyDlg/Agree");
            Until("Canvas/MainPage/Content/HomePage");
        }

        protected static GameObject Find(string path) => GameHost.Find(path);

        /// <summary>Steps frames of 1/30 s until done, for at most that many seconds of real time (the server
        /// answers in real time).</summary>
        protected static bool RunUntil(Func<bool> done, float seconds = 10)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!done())
            {
                if (clock.Elapsed.TotalSeconds > seconds) return false;
                EngineHost.Step(1f / 30);
                System.Threading.Thread.Sleep(2);
            }
            return true;
        }

        protected static GameObject Until(string path, float seconds = 10)
        {
            RunUntil(() => Find(path) != null, seconds);
            return Find(path) ?? throw new Xunit.Sdk.XunitException("not shown: " + path);
        }

        protected static void Gone(string path, float seconds = 10)
        {
            Assert.True(RunUntil(() => Find(path) == null, seconds), "still shown: " + path);
        }

        protected static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) EngineHost.Step(1f / 30);
        }

        protected static void Click(string path)
        {
            EngineHost.Click(Until(path));
            Step(3);
        }

        protected static string Text(string path) => Until(path).GetComponent<Text>().text;

        protected const string Slots = "Canvas/GamePage/BottomLeft/InventoryPanel/SlotPanel/";
        protected const string HomeList = "Canvas/MainPage/Content/HomePage/Scroll/Scroller/Lists";

        protected static CameraControl CameraControl => Camera.main.GetComponent<CameraControl>();

        protected static Vector2 ScreenPoint(string path) => Camera.main.WorldToScreenPoint(Until(path).transform.position);

        /// <summary>Taps the picture with that title in the home list (HomeView opens its game page).</summary>
        protected static void TapPicture(string title)
        {
            Text text = null;
            RunUntil(() => (text = Find(HomeList)?.GetComponentsInChildren<Text>()
                .FirstOrDefault(t => t.text == title)) != null);
            EngineHost.Click(text.transform.parent.gameObject);
            Step();
        }

        /// <summary>Opens a picture and waits until its model has grown in; the click guide is closed.</summary>
        protected static void Open(string title, string pid)
        {
            TapPicture(title);
            Until("ModeContainer/" + pid);
            Assert.True(RunUntil(() => (Find("ModeContainer/" + pid).transform.localScale - Vector3.one).magnitude < 0.01f, 5));
            if (Find("Canvas/GuideClick") != null)
            {
                Click("Canvas/GuideClick");
            }
        }

        /// <summary>Taps a group of the model and waits until the camera has flown to it; the move guide is closed.</summary>
        protected static void TapGroup(string path)
        {
            EngineHost.Tap(ScreenPoint(path));
            Assert.True(RunUntil(() => CameraControl.WorkStatus == WorkStatus.CHARTLET, 5));
            Step(30);
            if (Find("Canvas/GuideMove") != null)
            {
                Click("Canvas/GuideMove");
            }
        }

        /// <summary>Drags a part's picture from its slot to the part's place on the model.</summary>
        protected static void Place(string pid, string group, string part)
        {
            EngineHost.Drag(Until(Slots + part), ScreenPoint($"ModeContainer/{pid}/{group}/{part}"));
            Step(10);
        }

        /// <summary>Taps the part's group, places the part and leaves the game with the back button, saving.</summary>
        protected void PlaceAPartAndLeave(string pid, string group, string part)
        {
            TapGroup($"ModeContainer/{pid}/{group}");
            Place(pid, group, part);
            Click("Canvas/GamePage/BackButton");
            Host.Phone.Answer("showNativeDialogCallback", "right");
            Gone("Canvas/GamePage");
        }

        /// <summary>The calls the phone received for a method, with their decoded params.</summary>
        protected string[] NativeCalls(string method)
        {
            lock (Host.Phone.Calls) return Host.Phone.Calls.Where(c => c.method == method).Select(c => c.param).ToArray();
        }

        /// <summary>Requests the server received on a path.</summary>
        protected Server.ReceivedRequest[] Requests(string pathEnd) =>
            Host.Server.Requests.Where(r => r.Path.EndsWith(pathEnd)).ToArray();

        /// <summary>The game's static fields as a new process has them, taken before any launch.</summary>
        static readonly (FieldInfo field, object value)[] s_aInitialStatics = (
            from asm in new[] { typeof(App).Assembly, typeof(UnityImageLoader.ImageLoader).Assembly }
            from t in asm.GetTypes()
            where !t.ContainsGenericParameters
            let run = Run(t)
            from f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
            where !f.IsLiteral && !f.IsInitOnly
            select (f, f.GetValue(null))).ToArray();

        /// <summary>Takes the snapshot when the test assembly loads, before any test runs the game's code.</summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void TakeInitialStatics() => _ = s_aInitialStatics.Length;

        static bool Run(Type t)
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            return true;
        }

        /// <summary>A new process starts with the game's static state at its initial values.</summary>
        internal static void ResetGameStatics()
        {
            foreach (var (field, value) in s_aInitialStatics) field.SetValue(null, value);
        }

        public virtual void Dispose()
        {
            EngineHost.Reset();
            Host?.Server.Stop();
            try
            {
                Directory.Delete(Dir, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
