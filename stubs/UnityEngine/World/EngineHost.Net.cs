// Part of the engine stand-in: the host's network side (host table), Java handlers and UnitySendMessage.
using System;
using System.Collections.Concurrent;
using UnityEngine.Networking;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        static readonly ConcurrentDictionary<string, (string address, int port)> s_Hosts =
            new ConcurrentDictionary<string, (string, int)>(StringComparer.OrdinalIgnoreCase);
        static readonly ConcurrentDictionary<string, Func<string, object[], object>> s_JavaHandlers =
            new ConcurrentDictionary<string, Func<string, object[], object>>();

        /// <summary>Web requests to hostName go to http://address:port with the same path and query.</summary>
        public static void MapHost(string hostName, string address, int port) => s_Hosts[hostName] = (address, port);

        /// <summary>AndroidJavaClass(javaClassName) calls go to handler(method, args); null removes it.</summary>
        public static void RegisterJavaHandler(string javaClassName, Func<string, object[], object> handler)
        {
            if (handler == null) s_JavaHandlers.TryRemove(javaClassName, out _);
            else s_JavaHandlers[javaClassName] = handler;
        }

        /// <summary>Thread-safe: on the next frame, SendMessage(method, text) to the active object of that name.</summary>
        public static void UnitySendMessage(string objectName, string method, string text)
        {
            Post(() =>
            {
                GameObject go = GameObject.Find(objectName);
                if (go == null) Debug.LogWarning("UnitySendMessage: object " + objectName + " not found");
                else go.SendMessage(method, text, SendMessageOptions.RequireReceiver);
            });
        }

        /// <summary>A fresh launch: requests still running are aborted (the host table and Java handlers stay).</summary>
        internal static void ResetNet()
        {
            foreach (UnityWebRequest r in UnityWebRequest.s_InFlight.Keys) r.Abort();
        }

        internal static bool TryMapUrl(Uri uri, out Uri target)
        {
            target = null;
            if (!s_Hosts.TryGetValue(uri.Host, out var to)) return false;
            target = new UriBuilder(uri) { Scheme = "http", Host = to.address, Port = to.port }.Uri;
            return true;
        }

        internal static object CallJava(string className, string method, object[] args)
        {
            if (!s_JavaHandlers.TryGetValue(className, out var handler))
                throw new Exception("AndroidJavaClass " + className + "." + method + ": no Java on this platform");
            return handler(method, args ?? new object[0]);
        }
    }
}
