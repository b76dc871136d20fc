// Part of the engine stand-in: AssetBundle (a bundle file is one JSON object mapping asset names to prefab trees).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        JObject m_Assets;
        readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();

        /// <summary>Reads a bundle from its bytes (UTF-8 JSON); null when they are not a bundle.</summary>
        public static AssetBundle LoadFromMemory(byte[] binary, uint crc = 0)
        {
            try
            {
                return new AssetBundle { m_Assets = JObject.Parse(Encoding.UTF8.GetString(binary)) };
            }
            catch (Exception e)
            {
                Debug.LogError("Failed to read data for the AssetBundle: " + e.Message);
                return null;
            }
        }

        // Unity finds an asset by its full name or by its file name, ignoring case.
        string Key(string name)
        {
            if (m_Assets[name] != null) return name;
            return m_Assets.Properties().Select(p => p.Name).FirstOrDefault(k =>
                string.Equals(k, name, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(Path.GetFileNameWithoutExtension(k), name, StringComparison.OrdinalIgnoreCase));
        }

        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;

        /// <summary>The prefab of that name (built once; instantiate it to use it), or its component of the type.</summary>
        public Object LoadAsset(string name, Type type)
        {
            string key = Key(name);
            if (key == null) return null;
            if (!m_Loaded.TryGetValue(key, out Object obj) || obj == null)
                m_Loaded[key] = obj = PrefabReader.Build((JObject)m_Assets[key]);
            if (typeof(Component).IsAssignableFrom(type)) return (obj as GameObject)?.GetComponent(type);
            return type.IsInstanceOfType(obj) ? obj : null;
        }

        /// <summary>Frees the bundle; with true, the assets loaded from it are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object o in m_Loaded.Values) if (o != null) DestroyImmediate(o);
            m_Loaded.Clear();
            m_Assets = new JObject();
        }
    }
}
