/*
 * Socket.IO error kinds, numbered from zero starting with UnknownTransport.
 */
namespace BestHTTP.SocketIO
{
    public enum SocketIOErrors
    {
        UnknownTransport = 0,
        UnknownSid,
        BadHandshakeMethod,
        BadRequest,
        Internal,
        User
    }
}
