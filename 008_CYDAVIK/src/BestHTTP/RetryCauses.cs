namespace BestHTTP
{
    /// <summary>
    /// Internal retry reasons; None is zero, so it is the default value.
    /// </summary>
    internal enum RetryCauses
    {
        None,
        Reconnect,
        Authenticate,
        ProxyAuthenticate
    }
}
