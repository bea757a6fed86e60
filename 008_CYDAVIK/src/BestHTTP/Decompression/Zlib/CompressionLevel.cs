namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    /// Named levels alias numbered ones: None is Level0, BestSpeed is Level1, Default is Level6 and
    /// BestCompression is Level9. ToString may return either name for a shared value.
    /// </summary>
    public enum CompressionLevel
    {
        /// <summary>
        /// None means that the data will be simply stored, with no change at all.
        /// </summary>
        None = 0,

        /// <summary>
        /// Same as None.
        /// </summary>
        Level0 = 0,

        /// <summary>
        /// The fastest but least effective compression.
        /// </summary>
        BestSpeed = 1,

        Level1 = 1,

        Level2 = 2,

        Level3 = 3,

        Level4 = 4,

        Level5 = 5,

        /// <summary>
        /// A good tradeoff between speed and effectiveness.
        /// </summary>
        Default = 6,

        Level6 = 6,

        Level7 = 7,

        Level8 = 8,

        /// <summary>
        /// The best, but slowest compression.
        /// </summary>
        BestCompression = 9,

        Level9 = 9,
    }
}
