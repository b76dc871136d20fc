/// <summary>
/// 事件定义
/// </summary>
public enum NotifyType
{
    /// <summary>
    /// Numeric values follow declaration order, so new kinds go at the end if values are stored.
    /// </summary>
    NOTIFICATION_EDIT,
    NOTIFICATION_INAPP_DATA,
    PLAYER_ON_HURT,
    BLOCK_PLACE,
}
