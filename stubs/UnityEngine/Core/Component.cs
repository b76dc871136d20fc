// Part of the engine stand-in: Component and Behaviour (a component's object, lookups, enabled state).
using System;

namespace UnityEngine
{
    public partial class Component
    {
        [NonSerialized] internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.m_Transform;
        public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public partial class Behaviour
    {
        [NonSerialized] internal bool m_Enabled = true;

        /// <summary>Enabling a script on an active object calls OnEnable (and Awake first if it never ran); disabling calls OnDisable.</summary>
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && m_GameObject != null && m_GameObject.m_InScene && m_GameObject.activeInHierarchy)
                {
                    if (value) Lifecycle.Wake(mb);
                    else Lifecycle.Disable(mb);
                }
            }
        }

        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
    }
}
