using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using Components.Execution;
using UnityEngine;

namespace Components.Asynchronous
{
    /// <summary>
    /// Makes results and yield instructions awaitable; the code after the await runs on the main loop.
    /// </summary>
    public static class AwaiterExtensions
    {
        public static AsyncResultAwaiter<TResult> GetAwaiter<TResult>(this IAsyncResult<TResult> result)
        {
            return new AsyncResultAwaiter<TResult>(result);
        }

        public static YieldInstructionAwaiter GetAwaiter(this CustomYieldInstruction instruction)
        {
            return new YieldInstructionAwaiter(instruction);
        }
    }

    public struct AsyncResultAwaiter<TResult> : INotifyCompletion
    {
        private readonly IAsyncResult<TResult> m_oResult;

        public AsyncResultAwaiter(IAsyncResult<TResult> result)
        {
            m_oResult = result;
        }

        public bool IsCompleted => m_oResult.IsDone;

        public void OnCompleted(Action continuation)
        {
            m_oResult.Callbackable().OnCallback(_ => Executors.RunOnMainThread(continuation));
        }

        /// <summary>
        /// Gives the result, or throws the exception it failed with.
        /// </summary>
        public TResult GetResult()
        {
            if (m_oResult.Exception != null)
            {
                ExceptionDispatchInfo.Capture(m_oResult.Exception).Throw();
            }
            return m_oResult.Result;
        }
    }

    public struct YieldInstructionAwaiter : INotifyCompletion
    {
        private readonly CustomYieldInstruction m_oInstruction;

        public YieldInstructionAwaiter(CustomYieldInstruction instruction)
        {
            m_oInstruction = instruction;
        }

        /// <summary>
        /// Always false, so the wait goes through a coroutine at least once, as a yield would.
        /// </summary>
        public bool IsCompleted => false;

        public void OnCompleted(Action continuation)
        {
            Executors.RunOnCoroutineNoReturn(Wait(m_oInstruction, continuation));
        }

        public void GetResult()
        {
        }

        private static IEnumerator Wait(CustomYieldInstruction instruction, Action continuation)
        {
            yield return instruction;
            continuation();
        }
    }
}
