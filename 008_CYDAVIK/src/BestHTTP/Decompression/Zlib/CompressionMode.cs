namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    /// Compress is 0, so it is the default mode.
    /// </summary>
    public enum CompressionMode
    {
        /// <summary>
        /// Used to specify that the stream should compress the data.
        /// </summary>
        Compress,

        /// <summary>
        /// Used to specify that the stream should decompress the data.
        /// </summary>
        Decompress,
    }
}
