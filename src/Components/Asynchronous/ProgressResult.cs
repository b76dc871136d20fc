/*
 * Holds one operation's progress, outcome and pending callbacks; a producer such as a coroutine
 * updates the progress, then completes it, and consumers attach through Callbackable or by
 * awaiting.
 */
using System;
using UnityEngine;

namespace Components.Asynchronous
{
    /// <summary>
    /// A result that its producer completes with SetResult or SetException. Each callback runs once on
    /// completion, at once when added after it; the first completion wins.
    /// </summary>
    public class ProgressResult<TProgress, TResult> : IProgressResult<TProgress, TResult>,
        ICallbackable<IProgressResult<TProgress, TResult>>, ICallbackable<TResult>, ISynchronizable<TResult>
    {
        private TProgress m_oProgress;
        private TResult m_oResult;
        private Exception m_oException;
        private bool m_bIsDone;
        /// <summary>
        /// A multicast delegate: each OnCallback before completion adds to it.
        /// </summary>
        private Action<IProgressResult<TProgress, TResult>> m_aCallback;
        private Coroutine m_oCoroutine;

        public TProgress Progress => m_oProgress;

        public TResult Result => m_oResult;

        public Exception Exception => m_oException;

        public bool IsDone => m_bIsDone;

        /// <summary>
        /// The coroutine that produces this result, so that its owner can stop it.
        /// </summary>
        public Coroutine CoroutineInstance => m_oCoroutine;

        public void SetCoroutine(Coroutine coroutine)
        {
            m_oCoroutine = coroutine;
        }

        /// <summary>
        /// No check on IsDone, so progress can still change after completion.
        /// </summary>
        public void UpdateProgress(TProgress progress)
        {
            m_oProgress = progress;
        }

        public void SetResult(TResult result)
        {
            Complete(result, null);
        }

        public void SetException(Exception exception)
        {
            // A failure leaves Result at its default value.
            Complete(default(TResult), exception);
        }

        private void Complete(TResult result, Exception exception)
        {
            if (m_bIsDone)
            {
                return;
            }
            m_oResult = result;
            m_oException = exception;
            m_bIsDone = true;
            // Cleared before the invocation, so the callbacks are released and can never run
            // twice. A callback that registers another during the call sees IsDone and runs it at
            // once.
            var callback = m_aCallback;
            m_aCallback = null;
            callback?.Invoke(this);
        }

        public ICallbackable<IProgressResult<TProgress, TResult>> Callbackable()
        {
            return this;
        }

        ICallbackable<TResult> IAsyncResult<TResult>.Callbackable()
        {
            return this;
        }

        public ISynchronizable<TResult> Synchronized()
        {
            return this;
        }

        public void OnCallback(Action<IProgressResult<TProgress, TResult>> callback)
        {
            if (m_bIsDone)
            {
                // After completion the callback runs at once on the caller's thread; null is
                // ignored.
                callback?.Invoke(this);
            }
            else
            {
                m_aCallback += callback;
            }
        }

        /// <summary>
        /// Adapts a result-only callback by reading Result, which is the default on failure.
        /// </summary>
        void ICallbackable<TResult>.OnCallback(Action<TResult> callback)
        {
            OnCallback(r => callback(r.Result));
        }
    }
}
