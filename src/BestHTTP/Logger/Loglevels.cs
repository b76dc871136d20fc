using BestHTTP.Core;

namespace BestHTTP.Logger
{
    /// <summary>
    /// Different log levels
    /// </summary>
    public enum Loglevels
    {
        /// <summary>
        /// Ordered from most to least verbose, with None as the highest value.
        /// </summary>
        All,
        Information,
        Warning,
        Error,
        Exception,
        None
    }
}
