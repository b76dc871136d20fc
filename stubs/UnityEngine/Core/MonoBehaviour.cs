// Part of the engine stand-in: MonoBehaviour and the lifecycle messages (found by reflection, private and protected too).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class MonoBehaviour
    {
        [NonSerialized] internal bool m_Awoken, m_EnableCalled, m_Started;

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);
        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, routine);
        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) Coroutines.Stop(routine);
        }
        public void StopAllCoroutines() => Coroutines.StopAll(this);

        /// <summary>Calls the method by name after time seconds of game time.</summary>
        public void Invoke(string methodName, float time) =>
            EngineHost.s_Invokes.Add(new EngineHost.Invocation { Target = this, Method = methodName, Due = Time.time + Math.Max(time, 0f) });
    }

    /// <summary>Awake, OnEnable, OnDisable, OnDestroy and the other messages, and the creation and destruction of objects.</summary>
    internal static class Lifecycle
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>The most derived method of that name with that many parameters.</summary>
        static MethodInfo Find(Type type, string name, int parameters)
        {
            lock (s_Methods)
            {
                if (s_Methods.TryGetValue((type, name, parameters), out MethodInfo found)) return found;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameters)
                        {
                            found = m;
                            break;
                        }
                s_Methods[(type, name, parameters)] = found;
                return found;
            }
        }

        /// <summary>Calls the message; an exception is logged and the frame goes on. A returned enumerator runs as a coroutine.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg = null, bool withArg = false)
        {
            MethodInfo m = null;
            if (withArg && arg != null)
            {
                m = Find(mb.GetType(), name, 1);
                if (m != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) m = null;
            }
            m ??= Find(mb.GetType(), name, 0) ?? (withArg ? Find(mb.GetType(), name, 1) : null);
            if (m == null) return false;
            bool one = m.GetParameters().Length == 1;
            try
            {
                object r = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, one ? new[] { arg } : null, null);
                if (r is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return true;
        }

        /// <summary>Awake once, then OnEnable while the script is enabled; Start is then due before its first Update.</summary>
        internal static void Wake(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                EngineHost.s_Behaviours.Add(mb);
                Call(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_EnableCalled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
            {
                mb.m_EnableCalled = true;
                Call(mb, "OnEnable");
                if (!mb.m_Started) EngineHost.s_PendingStart.Add(mb);
            }
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_EnableCalled) return;
            mb.m_EnableCalled = false;
            Call(mb, "OnDisable");
        }

        /// <summary>The object has become active in the scene: wake its scripts and those of its active children.</summary>
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && go.activeInHierarchy) Wake(mb);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf && go.activeInHierarchy) Activate(child.m_GameObject);
        }

        /// <summary>The object has become inactive: OnDisable for its scripts and its children's, and their coroutines stop.</summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    Disable(mb);
                    Coroutines.StopAll(mb);
                }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf) Deactivate(child.m_GameObject);
        }

        /// <summary>A root object (or one put under a scene object) joins the scene, and wakes if active.</summary>
        internal static void EnterScene(GameObject go)
        {
            MarkInScene(go);
            if (go.m_Transform.m_Parent == null && !EngineHost.s_Roots.Contains(go)) EngineHost.s_Roots.Add(go);
            if (go.activeInHierarchy) Activate(go);
        }

        static void MarkInScene(GameObject go)
        {
            go.m_InScene = true;
            foreach (Transform child in go.m_Transform.m_Children) MarkInScene(child.m_GameObject);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: " + type + " is not a component type.");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type)) return type == typeof(RectTransform) ? go.MakeRect() : go.m_Transform;
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { req.m_Type0 })
                    if (t != null && go.GetComponent(t) == null) AddComponent(go, t);
            var c = (Component)Serial.Create(type);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            Serial.InitNulls(c, 0);
            if (c is MonoBehaviour mb && go.m_InScene && go.activeInHierarchy) Wake(mb);
            return c;
        }

        /// <summary>Destroys at once: OnDisable and OnDestroy for the scripts that ran, then the objects read as null.</summary>
        internal static void DestroyNow(Object obj, bool callbacks)
        {
            if (!Object.IsAlive(obj)) return;
            switch (obj)
            {
                case GameObject go:
                    if (callbacks && go.m_InScene && go.activeInHierarchy) Deactivate(go);
                    if (callbacks) CallOnDestroy(go);
                    if (go.m_Destroyed) return;
                    Transform p = go.m_Transform.m_Parent;
                    if (p != null) p.m_Children.Remove(go.m_Transform);
                    else EngineHost.s_Roots.Remove(go);
                    Kill(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c is MonoBehaviour mb && callbacks)
                    {
                        Disable(mb);
                        if (mb.m_Awoken) Call(mb, "OnDestroy");
                    }
                    c.m_GameObject.m_Components.Remove(c);
                    c.m_Destroyed = true;
                    if (c is MonoBehaviour m2) Coroutines.StopAll(m2);
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        static void CallOnDestroy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Call(mb, "OnDestroy");
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) CallOnDestroy(child.m_GameObject);
        }

        /// <summary>Marks the object, its components and children destroyed, with no message.</summary>
        internal static void Kill(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (Component c in go.m_Components) c.m_Destroyed = true;
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) Kill(child.m_GameObject);
        }
    }
}
