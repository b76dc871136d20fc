using System;
using System.Collections;
using Components.Asynchronous;
using Components.Execution;
using UnityEngine;
using UnityEngine.Networking;

namespace Components.Services.Locators
{
    /// <summary>
    /// Loads views from prefabs in Resources, and models from asset bundles on the network.
    /// </summary>
    public class ResourcesViewLocator
    {
        /// <summary>
        /// Instantiates the prefab at path under parent (null: as a root object), named as the
        /// prefab, and gives its T.
        /// </summary>
        public T LoadView<T>(string path, Transform parent) where T : Component
        {
            GameObject prefab = Resources.Load<GameObject>(path);
            return Create<T>(prefab, parent);
        }

        /// <summary>
        /// LoadView through an asynchronous resource load; the result reports the load's progress.
        /// </summary>
        public IProgressResult<float, T> LoadViewAsync<T>(string path, Transform parent) where T : Component
        {
            var result = new ProgressResult<float, T>();
            Executors.RunOnCoroutineNoReturn(DoLoadViewAsync(result, path, parent));
            return result;
        }

        private IEnumerator DoLoadViewAsync<T>(ProgressResult<float, T> result, string path, Transform parent) where T : Component
        {
            ResourceRequest request = Resources.LoadAsync<GameObject>(path);
            while (!request.isDone)
            {
                result.UpdateProgress(request.progress);
                yield return null;
            }
            GameObject prefab = request.asset as GameObject;
            if (prefab == null)
            {
                result.SetException(new Exception("No view at " + path));
                yield break;
            }
            T view = Create<T>(prefab, parent);
            result.UpdateProgress(1f);
            result.SetResult(view);
        }

        /// <summary>
        /// Downloads the asset bundle at url, reporting its progress to result, instantiates the
        /// prefab assetName under parent and sets its T as the result, progress 1 first. A network
        /// or HTTP failure, or an asset missing from the bundle, sets the result's exception.
        /// </summary>
        public IEnumerator LoadAssetFromBundleAsync<T>(ProgressResult<float, T> result, string url, string assetName, Transform parent) where T : Component
        {
            using (UnityWebRequest request = UnityWebRequestAssetBundle.GetAssetBundle(url))
            {
                request.SendWebRequest();
                while (!request.isDone)
                {
                    result.UpdateProgress(request.downloadProgress);
                    yield return null;
                }
                if (request.isNetworkError || request.isHttpError)
                {
                    result.SetException(new Exception(url + ": " + request.error));
                    yield break;
                }
                AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(request);
                if (bundle == null)
                {
                    result.SetException(new Exception(url + ": not an asset bundle"));
                    yield break;
                }
                GameObject prefab = bundle.LoadAsset<GameObject>(assetName);
                T asset = prefab == null ? null : Create<T>(prefab, parent);
                // Unloading keeps the instance and lets the same bundle be loaded again.
                bundle.Unload(false);
                if (asset == null)
                {
                    result.SetException(new Exception(url + ": no " + typeof(T).Name + " " + assetName));
                    yield break;
                }
                result.UpdateProgress(1f);
                result.SetResult(asset);
            }
        }

        private static T Create<T>(GameObject prefab, Transform parent) where T : Component
        {
            GameObject obj = UnityEngine.Object.Instantiate(prefab, parent);
            obj.name = prefab.name;
            return obj.GetComponent<T>();
        }
    }
}
