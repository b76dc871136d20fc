// Part of the engine stand-in: Application, Screen, Time, Debug and SceneManagement, all set by the host.
using System;
using System.Globalization;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxEditor = 16
    }

    public static class Application
    {
        public static RuntimePlatform platform => EngineHost.s_Platform;
        public static string persistentDataPath => EngineHost.DataPath;

        /// <summary>Saves the prefs and asks the host to quit (EngineHost.QuitRequested).</summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            EngineHost.QuitRequested = true;
        }
    }

    public static class Screen
    {
        public static int width => EngineHost.s_ScreenWidth;
        public static int height => EngineHost.s_ScreenHeight;
    }

    /// <summary>Stepped time: every clock advances by the step the host gives each frame.</summary>
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            deltaTime = dt;
            time += dt;
            realtimeSinceStartup += dt;
            frameCount++;
        }

        internal static void Reset()
        {
            time = deltaTime = realtimeSinceStartup = 0; frameCount = 0;
        }
    }

    /// <summary>Logs to standard output; warnings and errors are marked.</summary>
    public static class Debug
    {
        static void Write(string prefix, object message) => Console.WriteLine(prefix + (message ?? "Null"));

        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception exception) => Write("Exception: ", exception);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(CultureInfo.InvariantCulture, format, args));
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(CultureInfo.InvariantCulture, format, args));
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(CultureInfo.InvariantCulture, format, args));
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex => 0;
    }

    /// <summary>One scene: the host's start scene.</summary>
    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene();

        /// <summary>At the end of the frame: every object but the DontDestroyOnLoad ones is destroyed and the start scene is built again.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex != 0)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded.");
                return;
            }
            EngineHost.RequestSceneLoad();
        }
    }
}
