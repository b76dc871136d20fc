/*
 * Lets a Unity coroutine wait on a Task by yielding an object whose keepWaiting Unity polls each
 * frame until the task completes; extension methods wrap a task into one.
 */
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using UnityEngine;

namespace Components.Asynchronous
{
    public class TaskYieldInstruction : CustomYieldInstruction
    {
        readonly Task task;

        public TaskYieldInstruction(Task task)
        {
            this.task = task;
        }

        public override bool keepWaiting
        {
            get
            {
                // A faulted task rethrows its AggregateException inside the coroutine with its
                // original stack trace. A canceled task has no exception and ends the wait
                // normally.
                if (task.Exception != null)
                {
                    ExceptionDispatchInfo.Capture(task.Exception).Throw();
                }
                return !task.IsCompleted;
            }
        }
    }

    /// <summary>
    /// Uses the same waiting rules as the non-generic form; the result stays on the task itself.
    /// </summary>
    public class TaskYieldInstruction<T> : CustomYieldInstruction
    {
        readonly Task<T> task;

        public TaskYieldInstruction(Task<T> task)
        {
            this.task = task;
        }

        public override bool keepWaiting
        {
            get
            {
                if (task.Exception != null)
                {
                    ExceptionDispatchInfo.Capture(task.Exception).Throw();
                }
                return !task.IsCompleted;
            }
        }
    }

    public static class TaskYieldInstructionExtensions
    {
        /// <summary>
        /// 将 task 转换为 Unity 的异步协程，如果 task 有异常会抛出异常
        /// </summary>
        public static TaskYieldInstruction AsCoroutine(this Task task)
        {
            return new TaskYieldInstruction(task);
        }

        /// <summary>
        /// 将 task 转换为 Unity 的异步协程，如果 task 有异常会抛出异常
        /// </summary>
        public static TaskYieldInstruction<T> AsCoroutine<T>(this Task<T> task)
        {
            return new TaskYieldInstruction<T>(task);
        }
    }
}
