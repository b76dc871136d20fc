// Part of the engine stand-in: yield instructions, AsyncOperation and the coroutine scheduler.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal bool m_Done, m_Implicit;
        internal object m_Wait;
        internal int m_WaitFrame;
        internal float m_WaitUntil;
        internal Coroutine m_Waiter;
        internal Coroutine()
        {
        }
    }

    /// <summary>Waits the given seconds of game time.</summary>
    public sealed class WaitForSeconds
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    /// <summary>Resumes at the end of the frame, after LateUpdate.</summary>
    public sealed class WaitForEndOfFrame
    {
    }

    /// <summary>Keeps the coroutine waiting while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset()
        {
        }
    }

    /// <summary>Waits the given seconds of real time (Time.realtimeSinceStartup); usable again once done.</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_Until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public override bool keepWaiting
        {
            get
            {
                if (m_Until < 0) m_Until = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_Until;
                if (!wait) m_Until = -1;
                return wait;
            }
        }
    }

    /// <summary>An operation that completes by itself (from any thread); a coroutine yielding it resumes once isDone.</summary>
    public class AsyncOperation
    {
        volatile bool m_IsDone;

        public bool isDone => m_IsDone;
        public float progress => m_IsDone ? 1f : 0f;

        /// <summary>Marks the operation done.</summary>
        internal void Complete()
        {
            m_IsDone = true;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset => m_Asset;
    }

    /// <summary>Runs coroutines as Unity does: the first step at StartCoroutine, then after Update each frame.</summary>
    internal static class Coroutines
    {
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            GameObject go = owner.m_GameObject;
            if (!Object.IsAlive(owner) || !go.m_InScene || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            return Run(owner, routine, false);
        }

        static Coroutine Run(MonoBehaviour owner, IEnumerator routine, bool nested)
        {
            var co = new Coroutine { m_Owner = owner, m_Routine = routine, m_Implicit = nested };
            EngineHost.s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        /// <summary>Runs the routine to its next wait; nested routines and finished waits continue at once.</summary>
        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                bool more;
                try
                {
                    more = co.m_Routine.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    Finish(co, true);
                    return;
                }
                if (co.m_Done) return;
                if (!more)
                {
                    Finish(co, false);
                    return;
                }
                object y = co.m_Routine.Current;
                co.m_Wait = y;
                co.m_WaitFrame = Time.frameCount;
                if (y is IEnumerator e)
                {
                    Coroutine child = Run(co.m_Owner, e, true);
                    co.m_Wait = child;
                    if (!child.m_Done)
                    {
                        child.m_Waiter = co;
                        return;
                    }
                }
                else if (y is Coroutine c)
                {
                    if (!c.m_Done)
                    {
                        c.m_Waiter = co;
                        return;
                    }
                }
                else if (y is WaitForSeconds w)
                {
                    co.m_WaitUntil = Time.time + w.m_Seconds;
                    return;
                }
                else
                {
                    return;
                }
            }
        }

        /// <summary>A coroutine that ends resumes the one waiting for it; one that failed ends it too.</summary>
        static void Finish(Coroutine co, bool failed)
        {
            co.m_Done = true;
            Coroutine waiter = co.m_Waiter;
            co.m_Waiter = null;
            if (waiter == null || waiter.m_Done) return;
            if (failed) Finish(waiter, true);
            else Advance(waiter);
        }

        /// <summary>Resumes the coroutines whose wait is over (endOfFrame: those waiting for the end of the frame).</summary>
        internal static void Tick(bool endOfFrame)
        {
            foreach (Coroutine co in EngineHost.s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                GameObject go = co.m_Owner.m_GameObject;
                if (!Object.IsAlive(co.m_Owner) || !go.activeInHierarchy)
                {
                    Stop(co);
                    continue;
                }
                object w = co.m_Wait;
                if (w is Coroutine || (w is WaitForEndOfFrame) != endOfFrame) continue;
                if (endOfFrame ? co.m_WaitFrame > Time.frameCount : co.m_WaitFrame >= Time.frameCount) continue;
                if (w is WaitForSeconds && Time.time < co.m_WaitUntil) continue;
                if (w is AsyncOperation op && !op.isDone) continue;
                Advance(co);
            }
            EngineHost.s_Coroutines.RemoveAll(c => c.m_Done);
        }

        /// <summary>Stops the coroutine and the routines nested in it.</summary>
        internal static void Stop(Coroutine co)
        {
            co.m_Done = true;
            if (co.m_Wait is Coroutine child && child.m_Implicit) Stop(child);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in EngineHost.s_Coroutines.ToArray())
                if (!co.m_Done && ReferenceEquals(co.m_Owner, owner) && co.m_Routine == routine && !co.m_Implicit) Stop(co);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in EngineHost.s_Coroutines.ToArray())
                if (!co.m_Done && ReferenceEquals(co.m_Owner, owner)) co.m_Done = true;
        }
    }
}
