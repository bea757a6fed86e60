// Stand-in for BestHTTP: the connection type named by the first commit's IProtocol.cs; requests here use System.Net.Http.
namespace BestHTTP
{
    internal abstract class ConnectionBase
    {
    }
}
