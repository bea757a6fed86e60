using BestHTTP.Extensions;

namespace BestHTTP
{
    /// <summary>
    /// Protocol on a connection; HandleEvents processes its pending events and IsClosed reports
    /// when it has closed.
    /// </summary>
    public interface IProtocol
    {
        bool IsClosed { get; }
        void HandleEvents();
    }

    /// <summary>
    /// Called with a connection that is ready for reuse.
    /// </summary>
    internal delegate void HTTPConnectionRecycledDelegate(ConnectionBase conn);

    /// <summary>
    /// Connection lifecycle; Initial is 0 and the default.
    /// </summary>
    internal enum HTTPConnectionStates
    {
        /// <summary>
        /// Initial state of the connection
        /// </summary>
        Initial,

        Processing,

        Redirected,

        /// <summary>
        /// Protocol switch, like websocket upgrade.
        /// </summary>
        Upgraded,

        /// <summary>
        /// Waits for an upgraded protocol to close before the connection moves on.
        /// </summary>
        WaitForProtocolShutdown,

        WaitForRecycle,

        /// <summary>
        /// Unused, reusable connection.
        /// </summary>
        Free,

        /// <summary>
        /// Abort and timeout are separate states so each can be told apart from a normal close.
        /// </summary>
        AbortRequested,

        TimedOut,

        Closed
    }
}
