namespace BestHTTP.ServerSentEvents
{
    /// <summary>
    /// Possible states of an <see cref="EventSource"/> instance.
    /// </summary>
    public enum States
    {
        /// <summary>
        /// Initial is 0 and the default.
        /// </summary>
        Initial,

        /// <summary>
        /// Connecting comes before Open.
        /// </summary>
        Connecting,

        /// <summary>
        /// The connection is now open and receiveing messages.
        /// </summary>
        Open,

        /// <summary>
        /// An error occured during the connection. It will try to reconnect to the server
        /// </summary>
        Retrying,

        /// <summary>
        /// Close was requested, but the state is not yet Closed.
        /// </summary>
        Closing,

        /// <summary>
        /// Permanently closed.
        /// </summary>
        Closed
    }
}
