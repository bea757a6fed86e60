/*
 * Request lifecycle states from Initial through Finished, with separate Error, Aborted and two
 * timeout values.
 */
namespace BestHTTP
{
    public enum HTTPRequestStates
    {
        Initial,
        Queued,
        Processing,
        Finished,
        Error,
        Aborted,

        ConnectionTimedOut,

        TimedOut
    }
}
