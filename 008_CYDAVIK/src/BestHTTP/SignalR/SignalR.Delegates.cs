using BestHTTP.SignalR.Authentication;
using System;

namespace BestHTTP.SignalR
{
    /// <summary>
    /// Delegate for the different <see cref="Connection"/> events, for events that doesn't have any parameters.
    /// </summary>
    public delegate void OnConnectedDelegate(Connection connection);

    /// <summary>
    /// Delagate for the <see cref="Connection"/>'s events for events that has errors.
    /// </summary>
    /// <param name="connection">The connection where this event is selected</param>
    /// <param name="error">A human readable string explaining the error</param>
    public delegate void OnErrorDelegate(Connection connection, string error);

    /// <summary>
    /// Raised on close; it carries no error string.
    /// </summary>
    public delegate void OnClosedDelegate(Connection connection);

    /// <summary>
    /// Delegate for message comming from non-hub methods.
    /// </summary>
    public delegate void OnNonHubMessageDelegate(Connection connection, object data);

    /// <summary>
    /// Delegate for the event that called before every request to the server. It's useful for headers, authentications and protocol specific settings.
    /// </summary>
    public delegate void OnPrepareRequestDelegate(Connection connection, HTTPRequest req, RequestTypes type);

    /// <summary>
    /// Passes both old and new states, so handlers can react to one transition, for example
    /// Reconnecting to Connected.
    /// </summary>
    public delegate void OnStateChanged(Connection connection, ConnectionStates oldState, ConnectionStates newState);
}
