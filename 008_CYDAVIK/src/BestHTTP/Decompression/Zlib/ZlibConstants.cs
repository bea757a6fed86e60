namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    /// A bunch of constants used in the Zlib interface.
    /// </summary>
    public static class ZlibConstants
    {
        /// <summary>
        /// The maximum number of window bits for the Deflate algorithm.
        /// </summary>
        public const int WindowBitsMax = 15; // 32K LZ77 window

        /// <summary>
        /// The default number of window bits for the Deflate algorithm.
        /// </summary>
        public const int WindowBitsDefault = 15;

        /* Return codes for the compression/decompression functions. Negative
        * values are errors, positive values are used for special but normal events.
        */
        public const int Z_OK = 0;
        /// <summary>
        /// A positive code, a normal outcome; callers test for it separately from Z_OK.
        /// </summary>
        public const int Z_STREAM_END = 1;
        /// <summary>
        /// A preset dictionary is needed before inflating can go on.
        /// </summary>
        public const int Z_NEED_DICT = 2;
        /// <summary>
        /// Negative codes are errors.
        /// </summary>
        public const int Z_STREAM_ERROR = -2;
        public const int Z_DATA_ERROR = -3;
        /// <summary>
        /// No progress was possible; this is not always fatal.
        /// </summary>
        public const int Z_BUF_ERROR = -5;

        /// <summary>
        /// size of the working buffer used in the ZlibCodec class.  Defaults to 16k.
        /// </summary>
        public const int WorkingBufferSizeDefault = 16384;

        /// <summary>
        /// The minimum size of the working buffer used in the ZlibCodec class.  Currently it is 1k.
        /// </summary>
        public const int WorkingBufferSizeMin = 1024;
    }
}
