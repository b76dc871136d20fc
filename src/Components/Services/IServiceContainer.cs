namespace Components.Services
{
    /// <summary>
    /// Holds one service per type: the type of the registered object is its key.
    /// </summary>
    public interface IServiceContainer
    {
        /// <summary>
        /// Registers the service under its own type, replacing one registered before.
        /// </summary>
        void Register(object service);

        void Unregister<T>();

        /// <summary>
        /// The service registered under T, or null.
        /// </summary>
        T Resolve<T>() where T : class;
    }
}
