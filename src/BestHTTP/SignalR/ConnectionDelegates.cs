/*
 * Declares the SignalR Connection callback types. Each receives the Connection first;
 * OnStateChanged adds the old and new ConnectionStates, and OnPrepareRequestDelegate adds the
 * HTTPRequest and its RequestTypes.
 */
namespace BestHTTP.SignalR
{
    public delegate void OnNonHubMessageDelegate(Connection connection, object data);
    public delegate void OnConnectedDelegate(Connection connection);
    public delegate void OnClosedDelegate(Connection connection);
    public delegate void OnErrorDelegate(Connection connection, string error);
    public delegate void OnStateChanged(Connection connection, ConnectionStates oldState, ConnectionStates newState);
    public delegate void OnPrepareRequestDelegate(Connection connection, HTTPRequest req, RequestTypes type);
}
