// Stands in for the UnityImageLoader package: shows a picture from a URL or a local file in an Image, with a memory cache and a disc cache.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace UnityImageLoader
{
    public class DisplayOption
    {
        public bool isDiscCache = true;      // keep downloaded pictures under the disc cache path
        public string loadErrorImagePath;    // Resources path of the sprite shown when loading fails

        public static DisplayOption GetDefaultDisplayOption() => new DisplayOption();
    }

    /// <summary>Downloaded sprites by URL. Local files are read again each time (the game rewrites its screenshots).</summary>
    public class MemoryCache
    {
        readonly Dictionary<string, Sprite> cache = new Dictionary<string, Sprite>();

        public Dictionary<string, Sprite> GetCache() => cache;
    }

    public class ImageLoader
    {
        class Runner : MonoBehaviour
        {
        }

        static ImageLoader instance;
        Runner runner;
        MemoryCache memoryCache = new MemoryCache();
        string discCachePath;
        // The URL each Image waits for: a load that finishes after a newer Display call on the same Image is dropped.
        readonly Dictionary<Image, string> wanted = new Dictionary<Image, string>(ReferenceEqualityComparer.Instance);

        public static ImageLoader GetInstance() => instance ??= new ImageLoader();

        public void SetDisCachePath(string path) => discCachePath = path;

        /// <summary>null empties the memory cache.</summary>
        public void SetMemoryCache(MemoryCache cache) => memoryCache = cache ?? new MemoryCache();

        public MemoryCache GetMemoryCache() => memoryCache;

        public void Display(Image image, string url, DisplayOption option)
        {
            if (image == null) return;
            option ??= DisplayOption.GetDefaultDisplayOption();
            if (runner == null)
            {
                // First use, or the objects of a previous launch are gone: its sprites went with them.
                memoryCache = new MemoryCache();
                wanted.Clear();
                var go = new GameObject("ImageLoader");
                go.hideFlags = HideFlags.HideInHierarchy | HideFlags.NotEditable | HideFlags.DontSave;
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
            wanted[image] = url;
            if (url != null && memoryCache.GetCache().TryGetValue(url, out Sprite cached) && cached != null)
                Show(image, url, cached);
            else
                runner.StartCoroutine(Load(image, url, option));
        }

        IEnumerator Load(Image image, string url, DisplayOption option)
        {
            bool remote = url != null && (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                                          || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase));
            string discFile = remote && option.isDiscCache && !string.IsNullOrEmpty(discCachePath)
                ? Path.Combine(discCachePath, Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(url)))) : null;
            byte[] bytes = null;
            bool fromDisc = false;
            if (!remote)
            {
                if (!string.IsNullOrEmpty(url) && File.Exists(url)) bytes = File.ReadAllBytes(url);
            }
            else if (discFile != null && File.Exists(discFile))
            {
                bytes = File.ReadAllBytes(discFile);
                fromDisc = true;
            }
            else
            {
                using (UnityWebRequest request = UnityWebRequest.Get(url))
                {
                    yield return request.SendWebRequest();
                    if (!request.isNetworkError && !request.isHttpError) bytes = request.downloadHandler.data;
                }
            }

            Sprite sprite = Decode(bytes);
            if (sprite != null && remote)
            {
                memoryCache.GetCache()[url] = sprite;
                if (discFile != null && !fromDisc)
                {
                    Directory.CreateDirectory(discCachePath);
                    File.WriteAllBytes(discFile, bytes);
                }
            }
            if (sprite == null && !string.IsNullOrEmpty(option.loadErrorImagePath))
                sprite = Resources.Load<Sprite>(option.loadErrorImagePath);
            Show(image, url, sprite);
        }

        static Sprite Decode(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0) return null;
            var texture = new Texture2D(2, 2);
            if (!texture.LoadImage(bytes)) return null;
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }

        void Show(Image image, string url, Sprite sprite)
        {
            if (!wanted.TryGetValue(image, out string current) || current != url) return;
            wanted.Remove(image);
            if (image != null && sprite != null) image.sprite = sprite;
        }
    }
}
