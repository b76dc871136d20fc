/*
 * Declares the six States values of an EventSource and the delegate types for its callbacks.
 * OnRetryDelegate alone returns bool; the others return void, and OnStateChangedDelegate receives
 * both the old and the new States.
 */
namespace BestHTTP.ServerSentEvents
{
    /// <summary>
    /// Possible states of an EventSource object.
    /// </summary>
    public enum States
    {
        Initial,
        Connecting,
        Open,
        Retrying,
        Closing,
        Closed
    }

    public delegate void OnGeneralEventDelegate(EventSource eventSource);
    public delegate void OnMessageDelegate(EventSource eventSource, Message message);
    public delegate void OnErrorDelegate(EventSource eventSource, string error);
    public delegate bool OnRetryDelegate(EventSource eventSource);
    public delegate void OnEventDelegate(EventSource eventSource, Message message);
    public delegate void OnStateChangedDelegate(EventSource eventSource, States oldState, States newState);
}
