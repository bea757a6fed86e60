namespace BestHTTP
{
    /// <summary>
    /// Protocols a connection can use; Unknown is zero and so the default.
    /// </summary>
    public enum SupportedProtocols
    {
        Unknown,
        HTTP,
        WebSocket,
        ServerSentEvents
    }
}
