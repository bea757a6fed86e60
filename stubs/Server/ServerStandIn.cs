// Stand-in for the app's server: a plain HTTP server on 127.0.0.1 (a free port) that answers each request path from a
// JSON file named after the path (under stubs/Server/data, or an answer a test set), and records the requests it got.
// A file under data/ is served as it is (pictures, sounds, content files; named in its Content-Disposition), a folder as a zip (a bundle, fetched with no arguments), and data/<path>/<value>.json
// answers a request whose arguments hold that value (a document per activity, say; a value that is a path, /saved/1.png, by
// data/<path>/saved/1.png.json), or whose session token is that value, before data/<path>.json.
// "{server}" in an answer stands for the stand-in's own address. It computes no results of its own; its one rule beside
// the documents: the parent password is valid when it is the password the account logged in with.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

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
        string m_loginPassword;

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

            List<string> arguments = Arguments(request);
            if (request.Path == "api/member_login" && arguments.Count > 1)
                m_loginPassword = arguments[1];

            string body;
            byte[] fileBytes = null;
            lock (m_answers) m_answers.TryGetValue(request.Path, out body);
            string path = Path.Combine(m_dataDir, request.Path);
            if (body == null && request.Path == "api/parent_validate_password")
                body = "{ \"success\": true, \"payload\": { \"valid\": " + (m_loginPassword != null && arguments.FirstOrDefault() == m_loginPassword ? "true" : "false") + " } }";
            else if (body == null && request.Path.Length > 0 && File.Exists(path))
            {
                fileBytes = File.ReadAllBytes(path);
                context.Response.AddHeader("Content-Disposition", "attachment; filename=\"" + Path.GetFileName(path) + "\"");
            }
            else if (body == null)
            {
                string file = Directory.Exists(path) ? arguments.Append(request.Form.GetValueOrDefault("token", "")).Select(a => a.TrimStart('/'))
                    .Where(a => a.Split('/').All(s => s.Length > 0 && s != ".." && s.IndexOfAny(Path.GetInvalidFileNameChars()) < 0))
                    .Select(a => Path.Combine(path, a + ".json")).FirstOrDefault(File.Exists) : null;
                file = file ?? path + ".json";
                if (File.Exists(file))
                    body = File.ReadAllText(file);
                else if (Directory.Exists(path) && !request.Form.ContainsKey("arguments"))
                    fileBytes = Zip(path);
            }
            byte[] bytes = fileBytes ?? Encoding.UTF8.GetBytes((body ?? "").Replace("{server}", Url));
            if (fileBytes != null) body = "";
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

        /// <summary>The scalar values of the request's "arguments" (a JSON array or object, nested or not), in their order.</summary>
        static List<string> Arguments(Request request)
        {
            var values = new List<string>();
            if (!request.Form.TryGetValue("arguments", out string text)) return values;
            try
            {
                foreach (JToken token in JToken.Parse(text).SelectTokens("..*").Prepend(JToken.Parse(text)))
                    if (token is JValue value && value.Value != null) values.Add(Convert.ToString(value.Value, System.Globalization.CultureInfo.InvariantCulture));
            }
            catch (Newtonsoft.Json.JsonException) { values.Add(text); }
            return values;
        }

        /// <summary>A folder of the data as a zip (a bundle's files).</summary>
        static byte[] Zip(string folder)
        {
            var zip = new MemoryStream();
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
                foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                    using (Stream s = archive.CreateEntry(Path.GetRelativePath(folder, file).Replace('\\', '/')).Open())
                    using (Stream f = File.OpenRead(file)) f.CopyTo(s);
            return zip.ToArray();
        }

        // Close alone stops the listener too; a Stop before it removed the port's listener twice, and the second removal opened the
        // port anew (an ArgumentNullException from its accept in some runs).
        public void Dispose() => m_listener.Close();
    }
}
