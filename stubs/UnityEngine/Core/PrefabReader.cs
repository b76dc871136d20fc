// Part of the engine stand-in: the prefab reader (a JSON tree of objects and components, built as a template asset).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// { "name", "active" (true), "tag", "layer" (number or name), "components": [ { "type": "Name", member: value... } ],
    /// "children": [...] }. Each member sets a field (any visibility) or else a settable property; values as JsonUtility reads
    /// them, "@a/b" for the object at that path below the root ("@" the root), another string for an object field a Resources path.
    /// </summary>
    internal static class PrefabReader
    {
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        /// <summary>A template GameObject outside the scene (no script wakes) for Instantiate to clone; made gets the root before its values are read.</summary>
        internal static GameObject Build(JObject tree, Action<GameObject> made = null)
        {
            EngineHost.s_AssetDepth++;
            try
            {
                var entries = new List<(Component, JObject)>();
                GameObject root = Node(tree, null, entries);
                made?.Invoke(root);
                var refs = new Refs { Root = root };
                foreach (var (c, data) in entries) Apply(c, data, refs);
                foreach (Component c in entries.Select(e => e.Item1).Distinct())
                {
                    Serial.InitNulls(c, 0);
                    (c as ISerializationCallbackReceiver)?.OnAfterDeserialize();
                }
                return root;
            }
            finally
            {
                EngineHost.s_AssetDepth--;
            }
        }

        static GameObject Node(JObject n, Transform parent, List<(Component, JObject)> entries)
        {
            var go = new GameObject((string)n["name"] ?? "GameObject");
            if (n["active"] != null) go.m_ActiveSelf = (bool)n["active"];
            if (n["tag"] != null) go.tag = (string)n["tag"];
            JToken layer = n["layer"];
            if (layer != null) go.layer = layer.Type == JTokenType.String ? LayerMask.NameToLayer((string)layer) : (int)layer;
            if (parent != null)
            {
                go.m_Transform.m_Parent = parent;
                parent.m_Children.Add(go.m_Transform);
                if (parent is RectTransform) go.MakeRect();
            }
            var listed = new HashSet<Component>();
            foreach (JObject cj in (n["components"] as JArray ?? new JArray()).OfType<JObject>())
            {
                string name = (string)cj["type"];
                Type t = ResolveType(name);
                if (t == null)
                {
                    Debug.LogError("Prefab " + go.name + ": no component type " + name);
                    continue;
                }
                Component c;
                if (typeof(Transform).IsAssignableFrom(t)) c = t == typeof(RectTransform) ? go.MakeRect() : go.m_Transform;
                else c = go.m_Components.FirstOrDefault(x => x.GetType() == t && !listed.Contains(x)) ?? go.AddComponent(t);
                if (c == null) continue;
                listed.Add(c);
                entries.Add((c, cj));
            }
            foreach (JObject child in (n["children"] as JArray ?? new JArray()).OfType<JObject>()) Node(child, go.m_Transform, entries);
            return go;
        }

        static void Apply(Component c, JObject data, Refs refs)
        {
            foreach (JProperty p in data.Properties())
            {
                if (p.Name == "type") continue;
                FieldInfo f = null;
                PropertyInfo pi = null;
                for (Type t = c.GetType(); t != null && f == null && pi == null; t = t.BaseType)
                {
                    const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                    f = t.GetField(p.Name, all);
                    if (f == null) pi = t.GetProperty(p.Name, all);
                    if (pi != null && !pi.CanWrite) pi = null;
                }
                if (f != null) f.SetValue(c, Json.Read(p.Value, f.FieldType, f.GetValue(c), refs, 0));
                else if (pi != null) pi.SetValue(c, Json.Read(p.Value, pi.PropertyType, pi.CanRead ? pi.GetValue(c) : null, refs, 0));
                else Debug.LogWarning("Prefab " + c.name + ": " + c.GetType().Name + " has no field or property " + p.Name);
            }
        }

        /// <summary>A component type by simple or full name, from the Game, Plugins and UnityEngine assemblies.</summary>
        static Type ResolveType(string name)
        {
            if (name == null) return null;
            lock (s_Types)
            {
                if (s_Types.TryGetValue(name, out Type found)) return found;
                var asms = new List<Assembly>();
                foreach (string an in new[] { "Game", "Plugins" })
                    try
                    {
                        asms.Add(Assembly.Load(an));
                    }
                    catch (Exception)
                    {
                    }
                asms.Add(typeof(Object).Assembly);
                foreach (Assembly a in asms)
                {
                    Type[] types;
                    try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                    found = a.GetType(name) ?? types.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
                    if (found != null) break;
                }
                return s_Types[name] = found;
            }
        }

        sealed class Refs : IReferenceResolver
        {
            public GameObject Root;

            public object Resolve(string text, Type type)
            {
                if (!text.StartsWith("@")) return Resources.Load(text, type);
                Transform t = text.Length == 1 ? Root.m_Transform : Root.m_Transform.Find(text.Substring(1));
                if (t == null)
                {
                    Debug.LogWarning("Prefab " + Root.name + ": nothing at " + text);
                    return null;
                }
                return type.IsAssignableFrom(typeof(GameObject)) ? t.m_GameObject : (object)t.m_GameObject.GetComponent(type);
            }
        }
    }
}
