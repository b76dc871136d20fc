// Part of the engine stand-in: LayerMask, with the layer names read from <resources folder>/../ProjectSettings/TagManager.json.
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        static string s_LoadedFrom;
        static string[] s_Names;

        static string[] Names
        {
            get
            {
                string root = EngineHost.ResourcesPath;
                if (s_Names != null && s_LoadedFrom == root) return s_Names;
                var names = new string[32];
                names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
                // This stub reads layer names from a JSON file beside the resources folder, or
                // keeps the built-in ones; Unity takes them from the project's tag manager
                // settings.
                string file = root == null ? null : Path.Combine(root, "..", "ProjectSettings", "TagManager.json");
                if (file != null && File.Exists(file))
                {
                    JArray layers = (JArray)JObject.Parse(File.ReadAllText(file))["layers"];
                    for (int i = 0; i < 32; i++) names[i] = i < layers.Count ? (string)layers[i] : null;
                }
                s_LoadedFrom = root;
                return s_Names = names;
            }
        }

        /// <summary>The layer index of the name, or -1.</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            return Array.IndexOf(Names, layerName);
        }
    }
}
