/*
 * Adds to the non-generic IAsyncResult a typed Result plus ICallbackable and ISynchronizable
 * views.
 */
namespace Components.Asynchronous
{
    public interface IAsyncResult<TResult> : IAsyncResult
    {
        TResult Result { get; }

        ICallbackable<TResult> Callbackable();

        ISynchronizable<TResult> Synchronized();
    }
}
