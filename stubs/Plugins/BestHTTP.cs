// Stands in for the BestHTTP package: the types that the fragments in src/BestHTTP name, declared empty (no member of them is called).
namespace BestHTTP
{
    /// <summary>
    /// Declared with no members, unlike BestHTTP's HTTPRequest, which carries the URL, method and
    /// callback and is sent with Send(); every other class and both enums in this stub are likewise
    /// empty.
    /// </summary>
    public class HTTPRequest
    {
    }
    public class HTTPResponse
    {
    }
    public class ConnectionBase
    {
    }
}

// Namespaces that src/BestHTTP imports and uses nothing of.
namespace BestHTTP.Core
{
    internal static class NamespaceAnchor
    {
    }
}
namespace BestHTTP.PlatformSupport.Memory
{
    internal static class NamespaceAnchor
    {
    }
}
namespace BestHTTP.Proxies
{
    internal static class NamespaceAnchor
    {
    }
}
namespace BestHTTP.Streams
{
    internal static class NamespaceAnchor
    {
    }
}
namespace BestHTTP.Timings
{
    internal static class NamespaceAnchor
    {
    }
}
namespace BestHTTP.WebSocket.Extensions
{
    internal static class NamespaceAnchor
    {
    }
}

namespace BestHTTP.ServerSentEvents
{
    public class EventSource
    {
    }
    public class Message
    {
    }
}

namespace BestHTTP.SocketIO
{
    public class Socket
    {
    }
    public class Packet
    {
    }
}

namespace BestHTTP.SignalR
{
    public class Connection
    {
    }
}

namespace BestHTTP.SignalR.Authentication
{
    public interface IAuthenticationProvider
    {
    }
}

namespace BestHTTP.SignalR.Hubs
{
    public class Hub
    {
    }
}

namespace BestHTTP.SignalR.Messages
{
    public class ClientMessage
    {
    }
    public class MethodCallMessage
    {
    }
    public class ResultMessage
    {
    }
    public class FailureMessage
    {
    }
    public class ProgressMessage
    {
    }
}

namespace BestHTTP.SignalR.Transports
{
    public class TransportBase
    {
    }
    public enum TransportStates
    {
    }
}

namespace BestHTTP.WebSocket
{
    public class WebSocket
    {
    }
}

namespace BestHTTP.WebSocket.Frames
{
    public class WebSocketFrameReader
    {
    }
    public enum WebSocketFrameTypes
    {
    }
}
