using System;

namespace Components.Asynchronous
{
    /// <summary>
    /// 指定协程任务选项的偏好。这些选项允许进一步自定义任务的行为或性能。
    /// </summary>
    [Flags]
    public enum CoroutineTaskContinuationOptions
    {
        // No special options.
        None = 0,
        // Specifies that the continuation task should be scheduled only if its antecedent ran to completion.
        OnCompleted = 1,
        // Specifies that the continuation task should be scheduled only if its antecedent was canceled.
        OnCanceled = 2,
        // Specifies that the continuation task should be scheduled only if its antecedent threw an unhandled exception.
        OnFaulted = 4
    }
}
