using System;

namespace BestHTTP.Statistics
{
    /// <summary>
    /// Flags to tell what info should be returned from the queries.
    /// </summary>
    [Flags]
    public enum StatisticsQueryFlags : byte
    {
        /// <summary>
        /// Single-bit flags that combine with |; All is 0xFF, which sets every bit.
        /// </summary>
        Connections = 0x01,
        Cache = 0x02,
        Cookies = 0x04,

        All = 0xFF
    }
}
