using System;

namespace Components.Asynchronous
{
    /// <summary>
    /// The untyped part of an asynchronous result: whether it is done and how it failed.
    /// </summary>
    public interface IAsyncResult
    {
        Exception Exception { get; }

        bool IsDone { get; }
    }
}
