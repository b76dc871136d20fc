namespace Components.ECS
{
    /// <summary>
    /// The game scene's manager, as the application context holds it.
    /// </summary>
    public interface IECSManager
    {
    }
}
