/*
 * Three deflate modes, Store, Fast and Slow; Store is the zero default.
 */
namespace BestHTTP.Decompression.Zlib
{
    internal enum DeflateFlavor
    {
        Store,
        Fast,
        Slow
    }

}
