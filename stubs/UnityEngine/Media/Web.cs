// Stand-in for the Unity engine: WWW (real HTTP through System.Net.Http on a background task; file:// urls and local paths read the
// file), WWWForm, and UnityEngine.Networking's DownloadHandler (the only part of it the program names).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public partial class WWWForm
    {
        readonly List<(string name, byte[] data, string fileName, string mime)> m_Fields = new List<(string, byte[], string, string)>();
        readonly string m_Boundary = "----StandInBoundary" + Guid.NewGuid().ToString("N").Substring(0, 16);
        bool Multipart => m_Fields.Any(f => f.fileName != null);
        public void AddField(string fieldName, string value) => AddField(fieldName, value, Encoding.UTF8);
        public void AddField(string fieldName, string value, Encoding e) => m_Fields.Add((fieldName, e.GetBytes(value ?? ""), null, "text/plain; charset=\"" + e.WebName + "\""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public void AddBinaryData(string fieldName, byte[] contents) => AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream");
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) => AddBinaryData(fieldName, contents, fileName, "application/octet-stream");
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) => m_Fields.Add((fieldName, contents ?? new byte[0], fileName ?? "file.dat", mimeType ?? "application/octet-stream"));
        public Dictionary<string, string> headers => new Dictionary<string, string>
        {
            ["Content-Type"] = Multipart ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded"
        };
        /// <summary>url-encoded fields, or multipart/form-data once binary data is added (as Unity does).</summary>
        public byte[] data
        {
            get
            {
                if (!Multipart)
                    return Encoding.UTF8.GetBytes(string.Join("&", m_Fields.Select(f => WWW.EscapeURL(f.name) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(f.data)))));
                var ms = new MemoryStream();
                void W(string s) { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
                foreach (var f in m_Fields)
                {
                    W("--" + m_Boundary + "\r\n");
                    W("Content-Disposition: form-data; name=\"" + f.name + "\"" + (f.fileName != null ? "; filename=\"" + f.fileName + "\"" : "") + "\r\n");
                    W("Content-Type: " + f.mime + "\r\n\r\n");
                    ms.Write(f.data, 0, f.data.Length);
                    W("\r\n");
                }
                W("--" + m_Boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }

    /// <summary>Starts its request at once. isDone turns true from the background task when the response (or error) is in, so a
    /// caller may poll it or yield it in a coroutine.</summary>
    public partial class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>
        /// A request still open after 100 seconds fails with "Request timeout", unlike Unity's WWW,
        /// which sets no timeout.
        /// </summary>
        static readonly HttpClient s_Http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true }) { Timeout = TimeSpan.FromSeconds(100) };
        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        volatile bool m_Done;
        volatile float m_Progress;
        byte[] m_Bytes = new byte[0];
        string m_Error;
        Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        Texture2D m_Texture;
        AssetBundle m_Bundle;
        bool m_BundleRead;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form?.data, form?.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            if (string.IsNullOrEmpty(url)) { Finish(null, url + " malformed"); return; }
            string path = LocalPath(url);
            if (path != null)
            {
                try { Finish(File.ReadAllBytes(path), null); }
                catch (Exception) { Finish(null, "Couldn't open file " + path); }
                return;
            }
            Task.Run(() => Send(url, postData, headers));
        }
        /// <summary>A file:// url, or a plain local path (the stand-in's streaming assets), as a file path; else null.</summary>
        static string LocalPath(string url)
        {
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string p = Uri.UnescapeDataString(url.Substring(7));
                return p.Length > 2 && p[0] == '/' && p[2] == ':' ? p.Substring(1) : p;
            }
            if (url.StartsWith("jar:file://", StringComparison.OrdinalIgnoreCase)) return Uri.UnescapeDataString(url.Substring(11));
            return url.Contains("://") ? null : url;
        }
        async Task Send(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
                if (postData != null) req.Content = new ByteArrayContent(postData);
                if (headers != null)
                    foreach (var h in headers)
                    {
                        if (h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase)) { if (req.Content == null) req.Content = new ByteArrayContent(new byte[0]); req.Content.Headers.Remove(h.Key); req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value); }
                        else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                if (postData != null && !req.Content.Headers.Contains("Content-Type")) req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                using (var resp = await s_Http.SendAsync(req, m_Cancel.Token).ConfigureAwait(false))
                {
                    byte[] body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    var hd = new Dictionary<string, string>();
                    foreach (var h in resp.Headers.Concat(resp.Content.Headers)) hd[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    hd["STATUS"] = "HTTP/" + resp.Version + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    m_Headers = hd;
                    Finish(body, (int)resp.StatusCode >= 400 ? (int)resp.StatusCode + " " + resp.ReasonPhrase : null);
                }
            }
            catch (OperationCanceledException) { Finish(null, m_Cancel.IsCancellationRequested ? "Request aborted" : "Request timeout"); }
            catch (HttpRequestException e) { Finish(null, "Cannot connect to destination host" + (e.InnerException != null ? ": " + e.InnerException.Message : "")); }
            catch (Exception e) { Finish(null, e.Message); }
        }
        void Finish(byte[] bytes, string error) { m_Bytes = bytes ?? new byte[0]; m_Error = error; FillStreamedClips(); m_Done = true; m_Progress = 1f; }

        public string url { get; }
        public bool isDone => m_Done;
        public override bool keepWaiting => !m_Done;
        /// <summary>
        /// Nothing updates m_Progress before Finish, so this reads 0 until the request is done and
        /// then 1, unlike Unity, which reports download progress as the bytes arrive.
        /// </summary>
        public float progress => m_Done ? 1f : m_Progress;
        /// <summary>
        /// The upload progress stays 0 until the response is in and then jumps to 1, whereas Unity
        /// reports upload progress as the request is sent.
        /// </summary>
        public float uploadProgress => m_Done ? 1f : 0f;
        public int bytesDownloaded => m_Done ? m_Bytes.Length : 0;
        public string error => m_Done ? m_Error : null;
        public byte[] bytes => m_Done ? m_Bytes : new byte[0];
        public int size => bytes.Length;
        public string text => m_Done ? Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF') : "";
        public Dictionary<string, string> responseHeaders => m_Done ? new Dictionary<string, string>(m_Headers) : new Dictionary<string, string>();
        /// <summary>The image in the response (a new texture on each read, as Unity does); undecodable data gives Unity's 8x8 error texture.</summary>
        public Texture2D texture => CreateImage();
        public Texture2D textureNonReadable => CreateImage();
        Texture2D CreateImage() { var t = new Texture2D(2, 2) { name = "" }; t.LoadImage(bytes); return t; }
        public void LoadImageIntoTexture(Texture2D tex) { if (tex != null) tex.LoadImage(bytes); }
        public AudioClip audioClip => GetAudioClip(true);
        public AudioClip audioClipNonStreamed => GetAudioClip(true, false);
        public AudioClip GetAudioClip() => GetAudioClip(true, false, AudioType.UNKNOWN);
        public AudioClip GetAudioClip(bool threeD) => GetAudioClip(threeD, false, AudioType.UNKNOWN);
        public AudioClip GetAudioClip(bool threeD, bool stream) => GetAudioClip(threeD, stream, AudioType.UNKNOWN);
        /// <summary>
        /// The threeD, stream and audioType arguments are ignored here, unlike Unity, which uses
        /// them to make the clip.
        /// </summary>
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType) => m_Done ? ArtFiles.Audio(bytes, Path.GetFileNameWithoutExtension(url ?? "")) : StreamedClip();
        public AudioClip GetAudioClipCompressed() => GetAudioClip(false);
        public AudioClip GetAudioClipCompressed(bool threeD) => GetAudioClip(threeD);
        public AudioClip GetAudioClipCompressed(bool threeD, AudioType audioType) => GetAudioClip(threeD, false, audioType);
        public AssetBundle assetBundle
        {
            get
            {
                if (!m_BundleRead && m_Done && m_Error == null) { m_BundleRead = true; m_Bundle = AssetBundle.LoadFromMemory(m_Bytes); }
                return m_Bundle;
            }
        }
        /// <summary>
        /// There is no cache here: version and crc are ignored and every call starts a new
        /// download, unlike Unity, which keeps asset bundles cached by version and checks the crc.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) => new WWW(url);
        public void Dispose() { if (!m_Done) m_Cancel.Cancel(); }

        public static string EscapeURL(string s) => EscapeURL(s, Encoding.UTF8);
        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            if (s.Length == 0) return "";
            var sb = new StringBuilder();
            foreach (byte b in e.GetBytes(s))
            {
                char c = (char)b;
                if (c == ' ') sb.Append('+');
                else if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || "-_.!*'()".IndexOf(c) >= 0) sb.Append(c);
                else sb.Append('%').Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
        public static string UnEscapeURL(string s) => UnEscapeURL(s, Encoding.UTF8);
        public static string UnEscapeURL(string s, Encoding e) => s == null ? null : e.GetString(WebUtility.UrlDecodeToBytes(e.GetBytes(s), 0, e.GetByteCount(s)));
    }
}

namespace UnityEngine.Networking
{
    public abstract partial class DownloadHandler : IDisposable
    {
        protected byte[] m_Data;
        public bool isDone { get; protected set; }
        public byte[] data => GetData();
        public string text => GetText();
        public string error { get; protected set; }
        protected virtual byte[] GetData() => m_Data;
        protected virtual string GetText() { byte[] d = GetData(); return d == null ? null : Encoding.UTF8.GetString(d).TrimStart('\uFEFF'); }
        public virtual void Dispose() { }
    }
}
