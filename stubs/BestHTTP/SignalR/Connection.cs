// Stand-in for BestHTTP's SignalR client: only the connection type that the first commit's SignalR delegates name (the app opens none).
namespace BestHTTP.SignalR
{
    public sealed class Connection
    {
    }
}
