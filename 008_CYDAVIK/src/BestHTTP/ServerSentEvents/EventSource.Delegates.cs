using System;

namespace BestHTTP.ServerSentEvents
{
    /// <summary>
    /// Delegate for the event for connection state changes.
    /// </summary>
    public delegate void OnStateChangedDelegate(EventSource eventSource, States oldState, States newState);

    /// <summary>
    /// For events that carry only the source.
    /// </summary>
    public delegate void OnGeneralEventDelegate(EventSource eventSource);

    /// <summary>
    /// The return value decides whether the EventSource retries after an error.
    /// </summary>
    public delegate bool OnRetryDelegate(EventSource eventSource);

    /// <summary>
    /// General error event that contains the details explaining the cause of the error.
    /// </summary>
    public delegate void OnErrorDelegate(EventSource eventSource, string error);

    /// <summary>
    /// Delegate for the events to handle server-sent messages.
    /// </summary>
    public delegate void OnMessageDelegate(EventSource eventSource, Message message);

    /// <summary>
    /// Same shape as OnMessageDelegate, for handlers bound to a named event.
    /// </summary>
    public delegate void OnEventDelegate(EventSource eventSource, Message message);
}
