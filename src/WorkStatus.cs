/// <summary>
/// 编辑状态
/// </summary>
public enum WorkStatus
{
    /// <summary>
    /// Global enum, separate from Components.Animal.WorkStatus despite the shared name.
    /// </summary>
    PREPARE,    //编辑之前的状态

    PREVIEW,    //预览

    CHANGING,   //切换方块中

    CHARTLET,   //开启贴图模式 -->鼠标/手指点击可选，提示选择贴图

    CHARTLETING,    //贴图模式

    WAITING,    //贴图选择中

    COMPLETE    //编辑结束--用于记录玩家是否发布
}
