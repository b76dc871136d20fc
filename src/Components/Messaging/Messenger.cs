namespace Components.Messaging
{
    /// <summary>
    /// The application's message service, registered in the service container.
    /// </summary>
    public class Messenger
    {
    }
}
