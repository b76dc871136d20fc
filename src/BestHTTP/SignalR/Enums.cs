namespace BestHTTP.SignalR
{
    /// <summary>
    /// Possible transport types.
    /// </summary>
    public enum TransportTypes
    {
        /// <summary>
        /// Three transport kinds, numbered 0 to 2 in declaration order.
        /// </summary>
        WebSocket,
        ServerSentEvents,
        LongPoll
    }

    /// <summary>
    /// Server sent message types.
    /// </summary>
    public enum MessageTypes
    {
        /// <summary>
        /// KeepAlive is 0; the other message kinds follow in declaration order.
        /// </summary>
        KeepAlive,
        Data,
        Multiple,
        Result,
        Failure,
        MethodCall,
        Progress
    }

    /// <summary>
    /// Possible SignalR Connection states.
    /// </summary>
    public enum ConnectionStates
    {
        /// <summary>
        /// Initial is 0, the value of an unassigned field.
        /// </summary>
        Initial,
        Authenticating,
        Negotiating,
        Connecting,
        Connected,
        Reconnecting,
        Closed
    }

    /// <summary>
    /// Possible types of SignalR requests.
    /// </summary>
    public enum RequestTypes
    {
        Negotiate,
        Connect,
        Start,
        Poll,
        Send,
        Reconnect,
        Abort,
        Ping
    }

    /// <summary>
    /// Supported protocol versions.
    /// </summary>
    public enum ProtocolVersions : byte
    {
        /// <summary>
        /// Stored as a byte: Protocol_2_0 is 0, Protocol_2_1 is 1, Protocol_2_2 is 2.
        /// </summary>
        Protocol_2_0,
        Protocol_2_1,
        Protocol_2_2
    }
}
