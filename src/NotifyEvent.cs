/// <summary>
/// 通知事件: what NotifacitionCenter hands to the observers of its type.
/// </summary>
public class NotifyEvent
{
    private NotifyType m_eType;

    public NotifyEvent(NotifyType type)
    {
        m_eType = type;
    }

    public NotifyType Type
    {
        get
        {
            return m_eType;
        }
    }
}
