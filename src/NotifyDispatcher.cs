/// <summary>
/// Listener callback type: receives one NotifyEvent and returns nothing.
/// </summary>
public delegate void EventListenerDelegate(NotifyEvent evt);
