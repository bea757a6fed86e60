// Stand-in for BestHTTP's Server-Sent Events client: only the types that the first commit's EventSource delegates name (the app opens none).
namespace BestHTTP.ServerSentEvents
{
    public sealed class EventSource
    {
    }

    public sealed class Message
    {
    }
}
