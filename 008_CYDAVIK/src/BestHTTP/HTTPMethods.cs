namespace BestHTTP
{
    /// <summary>
    /// Available HTTP methods.
    /// </summary>
    public enum HTTPMethods : byte
    {
        /// <summary>
        /// Byte-backed; Get is 0 and so the default method.
        /// </summary>
        Get, Head, Post, Put, Delete, Patch
    }
}
