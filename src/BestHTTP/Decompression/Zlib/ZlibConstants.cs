namespace BestHTTP.Decompression.Zlib
{
    enum ZlibStreamFlavor
    {
        /// <summary>
        /// Explicit values; the flavours are told apart by them, not by order.
        /// </summary>
        ZLIB = 1950,
        DEFLATE = 1951,
        GZIP = 1952,
    }

    /// <summary>
    /// Describes how to flush the current deflate operation.
    /// </summary>
    /// <remarks>
    /// The different FlushType values are useful when using a Deflate in a streaming application.
    /// </remarks>
    public enum FlushType
    {
        /// <summary>
        /// Numbered 0 to 4 in declaration order.
        /// </summary>
        None = 0,
        Partial,
        Sync,
        Full,
        Finish
    }

    public enum CompressionStrategy
    {
        Default = 0,
        Filtered = 1,
        HuffmanOnly = 2,
    }
}
