// Stand-in for the app's server: a plain HTTP server on 127.0.0.1 (a free port) that answers each request path from a
// JSON file named after the path (under stubs/Server/data, or an answer a test set), and records the requests it got.
// "{server}" in an answer stands for the stand-in's own address. It computes no results of its own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Server
{
    public sealed class ServerStandIn : IDisposable
    {
        /// <summary>One request as the server got it.</summary>
        public sealed class Request
        {
            public string Method;
            public string Path;
            public string Body;
            public Dictionary<string, string> Form = new Dictionary<string, string>();
            public Dictionary<string, string> Headers = new Dictionary<string, string>();
        }

        readonly HttpListener m_listener = new HttpListener();
        readonly Dictionary<string, string> m_answers = new Dictionary<string, string>();
        readonly Dictionary<string, byte[]> m_files = new Dictionary<string, byte[]>();
        readonly Dictionary<string, Func<Request, byte[]>> m_made = new Dictionary<string, Func<Request, byte[]>>();
        readonly List<Request> m_requests = new List<Request>();
        readonly string m_dataDir;

        /// <summary>The server's root, e.g. http://127.0.0.1:41234 (no trailing slash).</summary>
        public string Url { get; }

        public ServerStandIn(string dataDir)
        {
            m_dataDir = dataDir;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port;
            m_listener.Prefixes.Add(Url + "/");
            m_listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>The requests received so far, oldest first.</summary>
        public List<Request> Requests { get { lock (m_requests) return new List<Request>(m_requests); } }

        /// <summary>Answers every later request for this path (no leading slash) with this text instead of the data file.</summary>
        public void SetAnswer(string path, string body) { lock (m_answers) m_answers[path.TrimStart('/')] = body; }

        /// <summary>Answers every later request for this path with these bytes (an image or sound file on the CDN).</summary>
        public void SetAnswer(string path, byte[] body) { lock (m_answers) m_files[path.TrimStart('/')] = body; }

        /// <summary>Answers every later request for this path with the bytes the test makes from that request (an answer per argument).</summary>
        public void SetAnswer(string path, Func<Request, byte[]> answer) { lock (m_answers) m_made[path.TrimStart('/')] = answer; }

        void Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = m_listener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception e) { Console.Error.WriteLine("[server] " + e.Message); }
            }
        }

        void Answer(HttpListenerContext context)
        {
            var request = new Request { Method = context.Request.HttpMethod, Path = context.Request.Url.AbsolutePath.TrimStart('/') };
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                request.Body = reader.ReadToEnd();
            foreach (string key in context.Request.Headers.AllKeys)
                request.Headers[key] = context.Request.Headers[key];
            if ((context.Request.ContentType ?? "").StartsWith("application/x-www-form-urlencoded"))
                foreach (string pair in request.Body.Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    int eq = pair.IndexOf('=');
                    string key = Uri.UnescapeDataString((eq < 0 ? pair : pair.Substring(0, eq)).Replace('+', ' '));
                    request.Form[key] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
                }
            lock (m_requests) m_requests.Add(request);

            string body;
            lock (m_answers) m_answers.TryGetValue(request.Path, out body);
            string file = Path.Combine(m_dataDir, request.Path + ".json");
            if (body == null && File.Exists(file))
                body = File.ReadAllText(file);
            byte[] bytes = Encoding.UTF8.GetBytes((body ?? "").Replace("{server}", Url));
            lock (m_answers) if (m_files.TryGetValue(request.Path, out byte[] data)) { bytes = data; body = ""; }
            Func<Request, byte[]> made;
            lock (m_answers) m_made.TryGetValue(request.Path, out made);
            if (made != null) { bytes = made(request); body = ""; }
            context.Response.StatusCode = body == null ? 404 : 200;
            context.Response.ContentType = "application/json";
            context.Response.KeepAlive = false;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            if (m_listener.IsListening)
                m_listener.Stop();
            m_listener.Close();
        }
    }
}
