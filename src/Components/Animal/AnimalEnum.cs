/*
 * Defines the Animal components' run status, the phase of the current action, and what
 * OnCompleteAction does when play ends.
 */
namespace Components.Animal
{
    //工作状态
    public enum WorkStatus
    {
        STARTING,
        START,
        PAUSE,
        STOP
    }

    //当前action状态
    public enum ActionStatus
    {
        BEFORE,
        DELAY,
        CURRENT,
        AFTER,
        DONE
    }

    //结束时动作
    public enum PlayEndAction
    {
        None, //无操作
        Disable, //隐藏组件
        Destory, //销毁GameObject
        DestoryAnimation //销毁Animation
    }
}
