// Part of the engine stand-in: UnityEngine.Events (UnityAction, UnityEvent with runtime and persistent listeners).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A listener saved with the event (in a prefab): the method, without arguments, of the target's scripts.</summary>
    [Serializable]
    public class PersistentCall
    {
        public GameObject m_Target;
        public string m_MethodName;
    }

    /// <summary>Listeners added at run time are not serialized, so a clone starts without them; persistent ones are, and run first.</summary>
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] List<UnityAction> m_Calls;
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        public void AddListener(UnityAction call) => (m_Calls ??= new List<UnityAction>()).Add(call);
        public void RemoveAllListeners() => m_Calls?.Clear();
        public void Invoke()
        {
            if (m_PersistentCalls != null)
                foreach (PersistentCall p in m_PersistentCalls) if (p.m_Target != null) p.m_Target.SendMessage(p.m_MethodName);
            if (m_Calls == null) return;
            foreach (UnityAction call in m_Calls.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] List<UnityAction<T0>> m_Calls;

        public void AddListener(UnityAction<T0> call) => (m_Calls ??= new List<UnityAction<T0>>()).Add(call);
        public void Invoke(T0 arg0)
        {
            if (m_Calls == null) return;
            foreach (UnityAction<T0> call in m_Calls.ToArray()) call(arg0);
        }
    }
}
