namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    /// Explicit values match zlib's strategy constants.
    /// </summary>
    public enum CompressionStrategy
    {
        /// <summary>
        ///  The default strategy.
        /// </summary>
        Default = 0,

        /// <summary>
        /// <para> This strategy is useful for data produced by a filter (or predictor). </para>
        /// <para> Filtered data consists mostly of small values with a somewhat random distribution. </para>
        /// <para> In this case, the compression algorithm is tuned to compress them better.  </para>
        /// </summary>
        Filtered = 1,

        /// <summary>
        /// Using Huffman encoding only (no string match).
        /// </summary>
        HuffmanOnly = 2
    }
}
