namespace Components.Asynchronous
{
    /// <summary>
    /// A result that reports its progress; its callbacks receive the result itself.
    /// </summary>
    public interface IProgressResult<TProgress, TResult> : IAsyncResult<TResult>
    {
        TProgress Progress { get; }

        new ICallbackable<IProgressResult<TProgress, TResult>> Callbackable();
    }
}
