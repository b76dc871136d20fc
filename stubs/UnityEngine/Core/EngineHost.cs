// Part of the engine stand-in: the hosting calls (core part): settings, start scene, frame loop, posting to the main loop, reset.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        internal sealed class Invocation
        {
            public MonoBehaviour Target; public string Method; public float Due;
        }

        internal static readonly List<GameObject> s_Roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        internal static readonly List<Object> s_PendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> s_Invokes = new List<Invocation>();
        internal static readonly List<GameObject> s_LoadingObjects = new List<GameObject>();
        static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();
        static readonly MainLoopContext s_Context = new MainLoopContext();
        static Thread s_MainThread;

        internal static int s_AssetDepth;
        internal static bool s_LoadingScene;
        static Action s_SceneBuilder;
        static bool s_SceneLoadPending;

        /// <summary>
        /// Application.platform reads this field, so it is Android until SetPlatform changes it,
        /// whatever machine runs the code; Unity reports the actual player or editor platform.
        /// </summary>
        internal static RuntimePlatform s_Platform = RuntimePlatform.Android;
        /// <summary>
        /// Screen.width and Screen.height return only these stored numbers, 720 by 1280 until
        /// SetScreen, whereas Unity reports the real window or display size.
        /// </summary>
        internal static int s_ScreenWidth = 720, s_ScreenHeight = 1280;
        static string s_DataPath, s_ResourcesPath;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        public static void SetPlatform(RuntimePlatform platform) => s_Platform = platform;
        public static void SetScreen(int width, int height)
        {
            s_ScreenWidth = width; s_ScreenHeight = height;
        }
        public static void SetDataPath(string persistentDataPath)
        {
            s_DataPath = persistentDataPath; PlayerPrefs.ClearCache();
        }
        public static void SetResourcesPath(string folder) => s_ResourcesPath = folder;

        /// <summary>The folder of the prefab .json, .png and .mat files (default: Resources beside the program).</summary>
        public static string ResourcesPath => s_ResourcesPath ?? Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static string DataPath
        {
            get
            {
                // Without SetDataPath, Application.persistentDataPath is one shared folder under
                // the system temp directory, created again on each read, rather than Unity's
                // per-application location.
                string p = s_DataPath ?? Path.Combine(Path.GetTempPath(), "engine-standin-data");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        /// <summary>Root objects of the scene in order, DontDestroyOnLoad ones included.</summary>
        public static IEnumerable<GameObject> AllRoots() => s_Roots.ToArray();

        /// <summary>Runs the action on the main loop at the next step (from any thread).</summary>
        public static void Post(Action a) => s_Posted.Enqueue(a);

        /// <summary>
        /// Builds the start scene with the builder, as a scene loads: the objects it makes wake (Awake, OnEnable) once it has
        /// returned. SceneManager.LoadScene calls the builder again.
        /// </summary>
        public static void LoadStartScene(Action build)
        {
            s_SceneBuilder = build;
            OnMainLoop(BuildScene);
        }

        static void BuildScene()
        {
            s_LoadingScene = true;
            try
            {
                s_SceneBuilder?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_LoadingScene = false;
            }
            GameObject[] made = s_LoadingObjects.ToArray();
            s_LoadingObjects.Clear();
            foreach (GameObject go in made)
                if (Object.IsAlive(go) && !go.m_InScene && go.m_Transform.m_Parent == null) Lifecycle.EnterScene(go);
        }

        internal static void RequestSceneLoad() => s_SceneLoadPending = true;

        /// <summary>
        /// One frame: time advances by dt; posted actions; input; Start; FixedUpdate; Update; coroutines; Invoke;
        /// LateUpdate; end-of-frame coroutines; Destroy; a pending scene load; end of input.
        /// </summary>
        public static void Step(float dt) => OnMainLoop(() =>
        {
            // Time.realtimeSinceStartup moves by this same dt, so it follows the stepped clock,
            // unlike Unity, where it is wall-clock time.
            Time.Advance(dt);
            for (int n = s_Posted.Count; n > 0 && s_Posted.TryDequeue(out Action a); n--)
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            Input.BeginFrame();
            while (s_PendingStart.Count > 0)
            {
                MonoBehaviour[] due = s_PendingStart.ToArray();
                s_PendingStart.Clear();
                foreach (MonoBehaviour mb in due)
                {
                    if (!Object.IsAlive(mb) || mb.m_Started || !mb.isActiveAndEnabled || !mb.m_EnableCalled) continue;
                    mb.m_Started = true;
                    Lifecycle.Call(mb, "Start");
                }
            }
            // FixedUpdate runs exactly once per step whatever dt is, unlike Unity, which runs it
            // zero or more times a frame to keep pace with Time.fixedDeltaTime.
            Send("FixedUpdate");
            Send("Update");
            Coroutines.Tick(false);
            foreach (Invocation inv in s_Invokes.ToArray())
            {
                if (!Object.IsAlive(inv.Target))
                {
                    s_Invokes.Remove(inv);
                    continue;
                }
                if (Time.time < inv.Due) continue;
                s_Invokes.Remove(inv);
                if (!Lifecycle.Call(inv.Target, inv.Method))
                    Debug.LogError("Trying to Invoke method: " + inv.Target.GetType().Name + "." + inv.Method + " couldn't be called.");
            }
            Send("LateUpdate");
            Coroutines.Tick(true);
            while (s_PendingDestroy.Count > 0)
            {
                Object[] due = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object o in due) Lifecycle.DestroyNow(o, true);
            }
            if (s_SceneLoadPending)
            {
                s_SceneLoadPending = false;
                foreach (GameObject root in AllRoots())
                    if (!root.m_DontDestroy) Lifecycle.DestroyNow(root, true);
                BuildScene();
            }
            Input.EndFrame();
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        });

        static void Send(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Started && !mb.m_Destroyed && mb.isActiveAndEnabled) Lifecycle.Call(mb, message);
        }

        public static void RunFor(float seconds, float dt = 1f / 30)
        {
            for (float t = 0; t < seconds - dt * 0.5f; t += dt)
            {
                Step(dt);
                Thread.Sleep(1);
            }
        }

        /// <summary>A fresh launch: every object goes (DontDestroyOnLoad ones too, with no message), and the queues, time and prefs cache.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_Roots.ToArray()) Lifecycle.Kill(go);
            foreach (GameObject go in s_LoadingObjects.ToArray()) Lifecycle.Kill(go);
            s_Roots.Clear();
            s_LoadingObjects.Clear();
            s_Behaviours.Clear();
            s_PendingStart.Clear();
            s_PendingDestroy.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Posted.Clear();
            s_SceneBuilder = null;
            s_SceneLoadPending = false;
            QuitRequested = false;
            Time.Reset();
            PlayerPrefs.ClearCache();
            Input.ResetState();
            ResetNet();
        }

        /// <summary>Runs the action with the main-loop SynchronizationContext, so that awaits in it continue on the loop.</summary>
        internal static void OnMainLoop(Action a)
        {
            s_MainThread = Thread.CurrentThread;
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(s_Context);
            try
            {
                a();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        sealed class MainLoopContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => EngineHost.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == s_MainThread)
                {
                    d(state);
                    return;
                }
                using var done = new ManualResetEventSlim();
                EngineHost.Post(() => { try { d(state); } finally { done.Set(); } });
                done.Wait();
            }
            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
