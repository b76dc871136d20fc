// Part of the engine stand-in: GameObject (activation, components, Find, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0, DontRequireReceiver = 1
    }

    public sealed partial class GameObject
    {
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal bool m_InScene;
        [NonSerialized] internal bool m_DontDestroy;
        [NonSerialized] internal Transform m_Transform;
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] string m_Tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        /// <summary>A new root object in the scene (while a prefab is read: an asset; while the scene loads: part of it).</summary>
        public GameObject(string name)
        {
            this.name = name;
            m_Transform = new Transform { m_GameObject = this };
            m_Components.Add(m_Transform);
            if (EngineHost.s_AssetDepth > 0) return;
            if (EngineHost.s_LoadingScene) EngineHost.s_LoadingObjects.Add(this);
            else
            {
                m_InScene = true;
                EngineHost.s_Roots.Add(this);
            }
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag and null becomes Untagged, while Unity throws for a tag
        /// that is not defined in its tag list.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = value ?? "Untagged"; }
        public bool CompareTag(string tag) => m_Tag == tag;
        /// <summary>
        /// Any integer is stored as the layer, unlike Unity, which only accepts 0 to 31 and logs an
        /// error otherwise.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }

        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy);

        /// <summary>Activation wakes (Awake, OnEnable) the scripts that become active; deactivation calls OnDisable and stops their coroutines.</summary>
        public void SetActive(bool value)
        {
            // On a destroyed object this returns silently, where Unity throws a
            // MissingReferenceException.
            if (m_ActiveSelf == value || m_Destroyed) return;
            bool was = m_InScene && activeInHierarchy;
            m_ActiveSelf = value;
            bool now = m_InScene && activeInHierarchy;
            if (was && !now) Lifecycle.Deactivate(this);
            else if (!was && now) Lifecycle.Activate(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components) if (c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in m_Components) if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        /// <summary>Depth first, this object included; inactive objects only when includeInactive.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            if (includeInactive || activeInHierarchy) Collect(this, list, includeInactive);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
        {
            foreach (Component c in go.m_Components) if (c is T t) list.Add(t);
            foreach (Transform child in go.m_Transform.m_Children)
                if (includeInactive || child.m_GameObject.m_ActiveSelf) Collect(child.m_GameObject, list, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            // Inactive objects in the parent chain are searched too, unlike Unity, whose
            // GetComponentInParent without includeInactive skips components on inactive objects.
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                T c = t.m_GameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)Lifecycle.AddComponent(this, typeof(T));
        public Component AddComponent(Type componentType) => Lifecycle.AddComponent(this, componentType);

        /// <summary>An active object of that name in the scene; a name with '/' is a path of names.</summary>
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            bool rooted = name.StartsWith("/");
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject root in EngineHost.AllRoots())
            {
                if (!root.m_ActiveSelf) continue;
                foreach (Transform t in rooted ? new[] { root.m_Transform } : root.GetComponentsInChildren<Transform>())
                {
                    if (t.name != first) continue;
                    Transform found = slash < 0 ? t : t.Find(path.Substring(slash + 1));
                    if (found != null && found.m_GameObject.activeInHierarchy) return found.m_GameObject;
                }
            }
            return null;
        }

        /// <summary>Calls the method on every script of this active object (with the value when it takes one parameter).</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool found = false;
            if (activeInHierarchy)
                foreach (Component c in m_Components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_Destroyed && Lifecycle.Call(mb, methodName, value, true)) found = true;
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>Turns the plain Transform into a RectTransform (as adding a RectTransform does in Unity).</summary>
        internal RectTransform MakeRect()
        {
            if (m_Transform is RectTransform r) return r;
            Transform old = m_Transform;
            var rt = new RectTransform {
                m_GameObject = this, m_LocalPosition = old.m_LocalPosition, m_LocalRotation = old.m_LocalRotation,
                m_LocalScale = old.m_LocalScale, m_Parent = old.m_Parent, m_Children = old.m_Children
            };
            foreach (Transform c in rt.m_Children) c.m_Parent = rt;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            m_Components[m_Components.IndexOf(old)] = rt;
            m_Transform = rt;
            old.m_Destroyed = true;
            return rt;
        }
    }
}
