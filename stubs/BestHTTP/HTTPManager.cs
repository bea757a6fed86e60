// Stand-in for BestHTTP: the shared settings (proxy) and the HTTP client and cookie store the requests use.
using System;
using System.Net;
using System.Net.Http;

namespace BestHTTP
{
    public static class HTTPManager
    {
        static HTTPProxy s_Proxy;
        static HttpClient s_Client;
        static readonly object s_Lock = new object();

        internal static readonly CookieContainer Cookies = new CookieContainer();

        /// <summary>Requests sent after this is set go through the proxy (null: straight to the server).</summary>
        public static HTTPProxy Proxy
        {
            get => s_Proxy;
            set { lock (s_Lock) { s_Proxy = value; s_Client = null; } }
        }

        internal static HttpClient Client
        {
            get
            {
                lock (s_Lock)
                {
                    if (s_Client == null)
                    {
                        SocketsHttpHandler handler = new SocketsHttpHandler
                        {
                            UseCookies = false,
                            AutomaticDecompression = DecompressionMethods.All,
                            ConnectTimeout = TimeSpan.FromSeconds(20),
                            UseProxy = s_Proxy != null,
                            Proxy = s_Proxy == null ? null : new WebProxy(s_Proxy.Address),
                        };
                        s_Client = new HttpClient(handler) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
                    }
                    return s_Client;
                }
            }
        }
    }

    public class HTTPProxy
    {
        public HTTPProxy(Uri address) { Address = address; }
        public Uri Address { get; set; }
    }
}
