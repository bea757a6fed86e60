/*
 * Stream framing formats numbered 1950 to 1952, so the zero default matches no member.
 */
namespace BestHTTP.Decompression.Zlib
{
    internal enum ZlibStreamFlavor { ZLIB = 1950, DEFLATE = 1951, GZIP = 1952 }
}
