// Part of the host example (stubs/Player): the host's part of a launch: the server stand-in, the host table, the
// phone, the platform and screen, and the start scene. The tests launch the game through it too.
using System;
using System.IO;
using Components.Animal;
using Server;
using UnityEngine;

namespace Player
{
    public class GameHost
    {
        public GameServer Server { get; private set; }
        public Phone Phone { get; private set; }
        public string DataDir { get; private set; }

        /// <summary>Starts a fresh launch of the game with its data (server data, the phone's files, the game's
        /// persistent data) under dataDir; a running server may be handed on so that a relaunch keeps it.</summary>
        public static GameHost Launch(string dataDir, GameServer server = null, Action<string> print = null)
        {
            print ??= Console.WriteLine;
            var host = new GameHost { DataDir = Path.GetFullPath(dataDir) };
            Directory.CreateDirectory(host.DataDir);
            EngineHost.Reset();
            if (server == null)
            {
                server = new GameServer(Path.Combine(host.DataDir, "server"));
                server.Start();
            }
            host.Server = server;
            foreach (string name in new[] {
                    new Uri(GlobalConst.API_HOST_DEBUG).Host, new Uri(ApiConst.GET_APP_CID).Host,
                    "YOUR_LOG_PROJECT.cn-shenzhen.log.aliyuncs.com", "upload-z2.qiniup.com", new Uri(server.CdnUrl).Host })
            {
                EngineHost.MapHost(name, "127.0.0.1", server.Port);
            }
            host.Phone = new Phone(host.DataDir, print);
            host.Phone.Register();
            EngineHost.SetPlatform(RuntimePlatform.Android);
            EngineHost.SetScreen(720, 1280);
            string persistent = Path.Combine(host.DataDir, "persistent");
            Directory.CreateDirectory(persistent);
            EngineHost.SetDataPath(persistent);
            EngineHost.SetResourcesPath(Path.Combine(AppContext.BaseDirectory, "Resources"));
            EngineHost.LoadStartScene(BuildStartScene);
            return host;
        }

        /// <summary>The start scene, as the game's scene file holds it.</summary>
        static void BuildStartScene()
        {
            var camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 0, -10);
            camera.AddComponent<Camera>();
            camera.AddComponent<AudioSource>();
            camera.AddComponent<CameraControl>();
            camera.AddComponent<CustomAnimal>();

            new GameObject("ModeContainer").AddComponent<AudioSource>();
            var particleCamera = new GameObject("ParticleCamera");
            particleCamera.transform.position = new Vector3(0, 0, -10);
            particleCamera.AddComponent<Camera>();
            foreach (string name in new[] { "TrailParticle", "ChartletParticle", "CompleteParticle" })
            {
                new GameObject(name).AddComponent<ParticleSystem>();
            }

            var canvas = new GameObject("Canvas");
            var rect = canvas.AddComponent<RectTransform>();
            rect.sizeDelta = new Vector2(Screen.width, Screen.height);
            rect.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<App>();
        }
        /// <summary>The active object at a path of names from a root object ("Canvas/MainPage/Home"), or null.</summary>
        public static GameObject Find(string path)
        {
            string[] names = path.Trim('/').Split('/');
            foreach (var root in EngineHost.AllRoots())
            {
                if (root.name != names[0] || !root.activeInHierarchy) continue;
                GameObject found = Below(root.transform, names, 1);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>The active object along the names below t, trying every same-named child (a view left hidden may
        /// have an active copy beside it).</summary>
        static GameObject Below(Transform t, string[] names, int i)
        {
            if (i == names.Length) return t.gameObject;
            foreach (Transform child in t)
            {
                if (child.name != names[i] || !child.gameObject.activeSelf) continue;
                GameObject found = Below(child, names, i + 1);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>An object's screen position and what it shows: text, sprite, toggle, slider.</summary>
        public static string Describe(GameObject o)
        {
            Vector3 p = o.transform is RectTransform ? o.transform.position
                : Camera.main != null ? Camera.main.WorldToScreenPoint(o.transform.position) : o.transform.position;
            string s = $"({p.x:0},{p.y:0})";
            var text = o.GetComponent<UnityEngine.UI.Text>();
            if (text != null) s += $" text=\"{text.text}\"";
            var image = o.GetComponent<UnityEngine.UI.Image>();
            if (image != null && image.sprite != null) s += " sprite=" + Describe(image.sprite);
            var toggle = o.GetComponent<UnityEngine.UI.Toggle>();
            if (toggle != null) s += $" toggle={(toggle.isOn ? "on" : "off")}";
            var slider = o.GetComponent<UnityEngine.UI.Slider>();
            if (slider != null) s += $" slider={slider.value:0.##}";
            return s;
        }

        /// <summary>A sprite by its name, or a loaded picture (no name) by its size and the colour at its centre.</summary>
        static string Describe(Sprite sprite)
        {
            Texture2D t = sprite.texture;
            if (!string.IsNullOrEmpty(sprite.name) || t == null) return sprite.name;
            Color32 c = t.GetPixel(t.width / 2, t.height / 2);
            return $"({t.width}x{t.height} #{c.r:X2}{c.g:X2}{c.b:X2})";
        }
    }
}
