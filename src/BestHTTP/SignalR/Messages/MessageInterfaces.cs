/*
 * Server messages expose their MessageTypes and parse raw data; hub messages expose a ulong
 * InvocationId.
 */
namespace BestHTTP.SignalR.Messages
{
    public interface IServerMessage
    {
        MessageTypes Type { get; }
        void Parse(object data);
    }

    public interface IHubMessage
    {
        ulong InvocationId { get; }
    }
}
