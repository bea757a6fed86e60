namespace BestHTTP.SignalR
{
    /// <summary>
    /// Initial is 0 and the default; Authenticating and Negotiating are declared before Connecting.
    /// </summary>
    public enum ConnectionStates
    {
        Initial,
        Authenticating,
        Negotiating,
        Connecting,
        Connected,
        Reconnecting,
        Closed
    }

    /// <summary>
    /// Signalr specific id of messages sent and recieved on a transport.
    /// </summary>
    public enum MessageTypes
    {
        /// <summary>
        /// MessageTypes values follow declaration order from 0.
        /// </summary>
        KeepAlive,
        Data,
        Multiple,
        Result,
        Failure,
        MethodCall,
        Progress
    }

    /// <summary>
    /// Byte-backed; Protocol_2_0 is 0 and the default.
    /// </summary>
    public enum ProtocolVersions : byte
    {
        Protocol_2_0,
        Protocol_2_1,
        Protocol_2_2
    }

    /// <summary>
    /// Kind of request, passed to OnPrepareRequestDelegate and PrepareRequest so each can be
    /// adjusted.
    /// </summary>
    public enum RequestTypes
    {
        Negotiate,
        Connect,
        Start,
        Poll,
        Send,
        Reconnect,
        Abort,
        Ping
    }

    /// <summary>
    /// Initial is 0; Starting and Started follow Connecting.
    /// </summary>
    public enum TransportStates
    {
        Initial,
        Connecting,
        Reconnecting,
        Starting,
        Started,
        Closing,
        Closed
    }

    /// <summary>
    /// List of different transport that can be used in a connection.
    /// </summary>
    public enum TransportTypes
    {
        /// <summary>
        /// WebSocket is 0 and the default transport value.
        /// </summary>
        WebSocket,
        ServerSentEvents,
        LongPoll
    }
}
