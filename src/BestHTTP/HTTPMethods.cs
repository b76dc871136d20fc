namespace BestHTTP
{
    /// <summary>
    /// Supported HTTP methods.
    /// </summary>
    public enum HTTPMethods : byte
    {
        /// <summary>
        /// Stored as a byte, running from Get = 0 to Patch = 5.
        /// </summary>
        Get,
        Head,
        Post,
        Put,
        Delete,
        Patch,
    }
}
