// Part of the host example (stubs/Player): the phone's native side for com.calmelia.game.AppNative.
// It prints every call and answers at once only what a phone answers without its user; the user answers the
// rest with the Player's `native` command.
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Player
{
    public class Phone
    {
        public const string JavaClass = "com.calmelia.game.AppNative";
        public const string BridgeObject = "NativeBridge";

        readonly string m_sDataDir;
        readonly Action<string> m_oPrint;

        /// <summary>Every call the game made: (callMethod, callParams decoded, callbackMethod).</summary>
        public readonly List<(string method, string param, string callback)> Calls = new List<(string, string, string)>();

        /// <summary>The ad-close flag the phone answers to refreshUserInfo.</summary>
        public string AdClose = "0";

        public Phone(string dataDir, Action<string> print)
        {
            m_sDataDir = dataDir;
            m_oPrint = print;
            WriteIfMissing("device.json", new JObject {
                ["deviceId"] = "PLAYER-" + Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant(),
                ["userAgent"] = new JObject {
                    ["platform"] = "gnandroid", ["sw"] = 720, ["sh"] = 1280, ["apiVer"] = 1, ["channel"] = "player",
                    ["createTime"] = "0", ["logUnity"] = true, ["isOnlineServer"] = false, ["manufacturer"] = "Player",
                    ["phoneModel"] = "Stand-in", ["sysVersion"] = "10", ["versionCode"] = "1", ["versionName"] = "1.0.0",
                    ["cid"] = "0", ["isSafeArea"] = false
                }
            });
            WriteIfMissing("privacy.json", new JObject {
                ["imei"] = "", ["mac"] = "", ["deviceIds"] = new JObject { ["oaid"] = "player-oaid", ["androidId"] = "player-android" }
            });
        }

        void WriteIfMissing(string name, JObject content)
        {
            string path = Path.Combine(m_sDataDir, name);
            if (!File.Exists(path)) File.WriteAllText(path, content.ToString());
        }

        public void Register()
        {
            EngineHost.RegisterJavaHandler(JavaClass, OnCall);
        }

        object OnCall(string javaMethod, object[] args)
        {
            var call = JObject.Parse((string)args[0]);
            string method = (string)call["callMethod"];
            string param = HttpUtility.UrlDecode((string)call["callParams"] ?? "");
            string callback = (string)call["callbackMethod"] ?? "";
            lock (Calls) Calls.Add((method, param, callback));
            m_oPrint($"[native] {method}({param}){(callback == "" ? "" : " -> " + callback)}");
            switch (method)
            {
                case "hideSplashMask": Answer(callback, "1"); break;
                case "deviceInfo": Answer(callback, File.ReadAllText(Path.Combine(m_sDataDir, "device.json"))); break;
                case "checkPermission": Answer(callback, File.ReadAllText(Path.Combine(m_sDataDir, "privacy.json"))); break;
                case "refreshUserInfo": Answer(callback, AdClose); break;
            }
            return null;
        }

        /// <summary>The phone answers the game: UnitySendMessage to the bridge object, the text URL-encoded as Java sends it.</summary>
        public void Answer(string callbackMethod, string text)
        {
            if (string.IsNullOrEmpty(callbackMethod)) return;
            EngineHost.UnitySendMessage(BridgeObject, callbackMethod, HttpUtility.UrlEncode(text ?? ""));
        }
    }
}
