/*
 * Lists the five Socket.IO transport states: Connecting, Opening, Open, Closed and Paused.
 */
namespace BestHTTP.SocketIO.Transports
{
    public enum TransportStates
    {
        Connecting,
        Opening,
        Open,
        Closed,
        Paused
    }
}
