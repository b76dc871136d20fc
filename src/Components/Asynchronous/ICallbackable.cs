using System;

namespace Components.Asynchronous
{
    /// <summary>
    /// Registers a callback that runs once when the result completes; T is what the callback receives.
    /// </summary>
    public interface ICallbackable<T>
    {
        void OnCallback(Action<T> callback);
    }
}
