using System.Collections.Generic;

/// <summary>
/// 通知中心: observers by notification type. Delegates of the same method on the same object are
/// equal, so removing a new delegate of an observer's method removes the one it registered.
/// </summary>
public class NotifacitionCenter
{
    private static NotifacitionCenter mInstance;

    private readonly Dictionary<NotifyType, EventListenerDelegate> m_dObservers = new Dictionary<NotifyType, EventListenerDelegate>();

    public static NotifacitionCenter getInstance()
    {
        if (mInstance == null)
        {
            mInstance = new NotifacitionCenter();
        }
        return mInstance;
    }

    public void registerObserver(NotifyType type, EventListenerDelegate listener)
    {
        m_dObservers.TryGetValue(type, out EventListenerDelegate observers);
        m_dObservers[type] = observers + listener;
    }

    public void removeObserver(NotifyType type, EventListenerDelegate listener)
    {
        if (m_dObservers.TryGetValue(type, out EventListenerDelegate observers))
        {
            m_dObservers[type] = observers - listener;
        }
    }

    /// <summary>
    /// Calls the observers of the event's type, in the order they registered.
    /// </summary>
    public void postNotification(NotifyEvent evt)
    {
        if (m_dObservers.TryGetValue(evt.Type, out EventListenerDelegate observers))
        {
            observers?.Invoke(evt);
        }
    }
}
