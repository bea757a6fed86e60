namespace BestHTTP.Forms
{
    /// <summary>
    /// Automatic is 0, the default value of a new field.
    /// </summary>
    public enum HTTPFormUsage
    {
        /// <summary>
        /// Select encoding automatically
        /// </summary>
        Automatic,

        /// <summary>
        /// Use the UrlEncoded version
        /// </summary>
        UrlEncoded,

        /// <summary>
        /// Use the Multipart version
        /// </summary>
        Multipart,

        /// <summary>
        /// Use Unity's WWWForm
        /// </summary>
        Unity,
    }
}
