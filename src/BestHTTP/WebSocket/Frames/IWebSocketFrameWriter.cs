/*
 * A frame writer reports its WebSocketFrameTypes and returns its bytes from Get.
 */
namespace BestHTTP.WebSocket.Frames
{
    public interface IWebSocketFrameWriter
    {
        WebSocketFrameTypes Type { get; }

        byte[] Get();
    }
}
