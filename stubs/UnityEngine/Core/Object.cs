// Part of the engine stand-in: UnityEngine.Object (lifetime, Unity-null, Destroy, Instantiate, DontDestroyOnLoad, find).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        /// <summary>
        /// Only three of Unity's HideFlags members are defined in this stub; the values they have
        /// match Unity's.
        /// </summary>
        HideInHierarchy = 1, NotEditable = 8, DontSave = 52
    }

    public partial class Object
    {
        static int s_NextId;
        [NonSerialized] internal int m_InstanceId = NextId();
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] string m_Name = "";
        [NonSerialized] HideFlags m_HideFlags;

        /// <summary>A component's name is its GameObject's name.</summary>
        public string name
        {
            get => this is Component c && !ReferenceEquals(c.m_GameObject, null) ? c.m_GameObject.m_Name : m_Name;
            set
            {
                if (this is Component c && !ReferenceEquals(c.m_GameObject, null)) c.m_GameObject.m_Name = value; else m_Name = value;
            }
        }

        public HideFlags hideFlags { get => m_HideFlags; set => m_HideFlags = value; }

        public int GetInstanceID() => m_InstanceId;
        internal static int NextId() => Interlocked.Increment(ref s_NextId);

        public override string ToString() => IsAlive(this) ? name + " (" + GetType().FullName + ")" : "null";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !IsAlive(this);
        public override int GetHashCode() => m_InstanceId;

        internal static bool IsAlive(Object o) => !ReferenceEquals(o, null) && !o.m_Destroyed;

        /// <summary>A destroyed object compares equal to null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool an = !IsAlive(a), bn = !IsAlive(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => IsAlive(o);

        /// <summary>Removes the object at the end of the current frame.</summary>
        public static void Destroy(Object obj)
        {
            if (!IsAlive(obj)) return;
            EngineHost.s_PendingDestroy.Add(obj);
        }

        /// <summary>Removes the object at once.</summary>
        public static void DestroyImmediate(Object obj)
        {
            if (!IsAlive(obj)) return;
            Lifecycle.DestroyNow(obj, true);
        }

        /// <summary>Keeps the root GameObject (of a component too) across SceneManager.LoadScene.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!IsAlive(go)) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.m_DontDestroy = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object =>
            (T)Cloner.Instantiate(original, parent, instantiateInWorldSpace, null, null);

        /// <summary>Components of the type on active objects of the scene (DontDestroyOnLoad objects too).</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var result = new List<T>();
            // Only components are gathered here, so FindObjectsOfType<GameObject>() gives an empty
            // array in this stub, unlike Unity, which returns the active GameObjects.
            foreach (GameObject root in EngineHost.AllRoots())
                foreach (Component c in root.GetComponentsInChildren<Component>(false))
                    if (c is T t) result.Add(t);
            return result.ToArray();
        }
    }
}
