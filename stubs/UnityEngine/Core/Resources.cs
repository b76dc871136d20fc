// Part of the engine stand-in: Resources (prefabs from <path>.prefab.json, textures and sprites from <path>.png, materials from <path>.mat).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        /// <summary>The asset at the path below the Resources folder, the same object on each load; null when there is none.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type t = systemTypeInstance;
            string b = Path.Combine(EngineHost.ResourcesPath, path);
            string name = Path.GetFileName(path);
            bool any = t == typeof(Object);
            if (any || t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                string file = b + ".prefab.json";
                var go = (GameObject)Cached(file, name, () => PrefabReader.Build((JObject)Json.Parse(File.ReadAllText(file)), root =>
                {
                    root.name = name;
                    s_Cache[file] = root;
                }));
                if (go != null) return typeof(Component).IsAssignableFrom(t) ? go.GetComponent(t) : go;
            }
            if (any || t == typeof(Texture2D) || t == typeof(Texture) || t == typeof(Sprite))
            {
                var tex = (Texture2D)Cached(b + ".png", name, () =>
                {
                    var x = new Texture2D(2, 2);
                    x.LoadImage(File.ReadAllBytes(b + ".png"));
                    return x;
                });
                if (tex != null && t != typeof(Sprite)) return tex;
                // The sprite here always covers the whole texture with a centred pivot, unlike
                // Unity, where a sprite's rect and pivot come from the texture's import settings.
                if (tex != null) return Cached(b + ".png", name, () => Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)), "#sprite");
            }
            if (any || t == typeof(Material))
                return Cached(b + ".mat", name, () => new Material());
            return null;
        }

        static Object Cached(string file, string name, Func<Object> make, string kind = "")
        {
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue(file + kind, out Object o) && o != null) return o;
                if (!File.Exists(file)) return null;
                o = make();
                if (o != null) o.name = name;
                return s_Cache[file + kind] = o;
            }
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));

        /// <summary>Loads now; the request reports done at the next frame.</summary>
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var r = new ResourceRequest { m_Asset = Load(path, type) };
            EngineHost.Post(r.Complete);
            return r;
        }
    }
}
