/*
 * Chooses the direction of a zlib stream: compressing data or decompressing it.
 */
namespace BestHTTP.Decompression.Zlib
{
    public enum CompressionMode
    {
        Compress,

        Decompress,
    }
}
