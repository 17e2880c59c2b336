// Stand-in for Unity.IO.Compression.CompressionMode (a GZip port for Unity): the same values as System.IO.Compression's.
namespace Unity.IO.Compression
{
    public enum CompressionMode
    {
        Decompress = 0,
        Compress = 1,
    }
}
