using System;
using System.Collections;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Components.Execution
{
    /// <summary>
    /// Runs work on a worker thread, on the main loop, or as a coroutine on a hidden runner object.
    /// The main loop is reached through its SynchronizationContext, taken from the calls made here on
    /// the main thread (RunAsync is called from constructors, where no object may be created).
    /// </summary>
    public static class Executors
    {
        private static SynchronizationContext m_oMainContext;
        private static ExecutorsRunner m_oRunner;

        /// <summary>
        /// Runs the action on a worker thread of its own, so that a wait for the main loop in it holds
        /// up no pooled thread.
        /// </summary>
        public static void RunAsync(Action action)
        {
            TakeMainContext();
            Task.Factory.StartNew(action, TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// On the main thread the action runs at once. Elsewhere it is posted to the main loop; with
        /// wait the caller blocks until it has run.
        /// </summary>
        public static void RunOnMainThread(Action action, bool wait = false)
        {
            TakeMainContext();
            SynchronizationContext context = m_oMainContext;
            if (context == null)
            {
                throw new InvalidOperationException("No main loop is known yet.");
            }
            if (SynchronizationContext.Current == context)
            {
                action();
                return;
            }
            if (!wait)
            {
                context.Post(_ => action(), null);
                return;
            }
            using (var done = new ManualResetEventSlim(false))
            {
                context.Post(_ =>
                {
                    try
                    {
                        action();
                    }
                    finally
                    {
                        done.Set();
                    }
                }, null);
                done.Wait();
            }
        }

        /// <summary>
        /// Starts the routine on the hidden runner, which lives across scene loads.
        /// </summary>
        public static void RunOnCoroutineNoReturn(IEnumerator routine)
        {
            TakeMainContext();
            if (m_oRunner == null)
            {
                GameObject obj = new GameObject("~Executors");
                obj.hideFlags = HideFlags.HideInHierarchy | HideFlags.NotEditable | HideFlags.DontSave;
                UnityEngine.Object.DontDestroyOnLoad(obj);
                m_oRunner = obj.AddComponent<ExecutorsRunner>();
            }
            m_oRunner.StartCoroutine(routine);
        }

        private static void TakeMainContext()
        {
            if (SynchronizationContext.Current != null)
            {
                m_oMainContext = SynchronizationContext.Current;
            }
        }
    }

    /// <summary>
    /// The hidden object the executors' coroutines run on.
    /// </summary>
    internal class ExecutorsRunner : MonoBehaviour
    {
    }
}
