// Stand-in for BestHTTP: an HTTP request sent through System.Net.Http on a worker thread; its callback runs on the engine
// stand-in's player loop (EngineLoop.Post). Built against the enums and delegates in 008_CYDAVIK/src/BestHTTP.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    /// <summary>
    /// Fields go as an urlencoded form, or multipart when binary data is added; RawData, when set, is the body.
    /// Send makes the state Queued; the response and the final state (Finished, Error, TimedOut, Aborted) are set when
    /// the answer arrives, and the callback follows at the start of a frame, never before the second frame after Send: as over a
    /// network, an answer takes longer than a frame, so what the sending frame started (a coroutine's next step) comes first. As an
    /// IEnumerator the request keeps a coroutine waiting until it has ended.
    /// </summary>
    public sealed class HTTPRequest : IEnumerator<HTTPRequest>, IDisposable
    {
        readonly Dictionary<string, List<string>> m_Headers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
        readonly List<(string field, byte[] content, string fileName, string mimeType)> m_Binaries = new List<(string, byte[], string, string)>();
        readonly object m_Lock = new object();
        volatile HTTPRequestStates m_State = HTTPRequestStates.Initial;
        volatile HTTPResponse m_Response;
        CancellationTokenSource m_Abort;
        // The engine's resets so far (a test's fresh start): a request sent before one never calls back into the app after it.
        static int s_Resets;
        int m_Reset, m_SentFrame;
        static HTTPRequest() { EngineLoop.Resetting += () => s_Resets++; }

        public HTTPRequest(Uri uri) : this(uri, HTTPMethods.Get, null) { }
        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback) { }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            Callback = callback;
        }

        public Uri Uri { get; set; }
        public HTTPMethods MethodType { get; set; }
        public OnRequestFinishedDelegate Callback { get; set; }
        public bool IsCookiesEnabled { get; set; } = true;
        /// <summary>Nothing is cached by this stand-in, so every request reaches the server either way.</summary>
        public bool DisableCache { get; set; }
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);
        public byte[] RawData { get; set; }
        public HTTPRequestStates State => m_State;
        public HTTPResponse Response => m_Response;
        public Exception Exception { get; private set; }

        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

        public void AddBinaryData(string fieldName, byte[] content, string fileName = null, string mimeType = null)
        {
            m_Binaries.Add((fieldName, content ?? new byte[0], fileName ?? fieldName, mimeType ?? "application/octet-stream"));
        }

        public void AddHeader(string name, string value)
        {
            if (!m_Headers.TryGetValue(name, out List<string> values)) m_Headers[name] = values = new List<string>();
            values.Add(value);
        }

        public void SetHeader(string name, string value) { m_Headers[name] = new List<string> { value }; }

        public string GetFirstHeaderValue(string name) => m_Headers.TryGetValue(name, out List<string> v) && v.Count > 0 ? v[0] : null;

        public HTTPRequest Send()
        {
            if (m_State != HTTPRequestStates.Initial) return this;
            m_State = HTTPRequestStates.Queued;
            m_Reset = s_Resets;
            m_SentFrame = Time.frameCount;
            m_Abort = new CancellationTokenSource();
            HttpRequestMessage message = BuildMessage();
            Task.Run(() => Run(message));
            return this;
        }

        /// <summary>Stops a request still in flight: the state becomes Aborted and the callback gets no response.</summary>
        public void Abort()
        {
            lock (m_Lock)
            {
                if (m_State >= HTTPRequestStates.Finished) return;
                bool sent = m_State != HTTPRequestStates.Initial;
                m_State = HTTPRequestStates.Aborted;
                if (sent) m_Abort.Cancel();
            }
        }

        /// <summary>Nothing to release: a request in flight runs on (callers dispose right after Send).</summary>
        public void Dispose() { }

        HttpRequestMessage BuildMessage()
        {
            HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri);
            if (RawData != null) message.Content = new ByteArrayContent(RawData);
            else if (m_Binaries.Count > 0)
            {
                MultipartFormDataContent form = new MultipartFormDataContent();
                foreach (var f in m_Fields) form.Add(new StringContent(f.Value), f.Key);
                foreach (var b in m_Binaries)
                {
                    ByteArrayContent part = new ByteArrayContent(b.content);
                    part.Headers.ContentType = MediaTypeHeaderValue.Parse(b.mimeType);
                    form.Add(part, b.field, b.fileName);
                }
                message.Content = form;
            }
            else if (m_Fields.Count > 0) message.Content = new FormUrlEncodedContent(m_Fields);

            List<string> cookies = new List<string>();
            if (IsCookiesEnabled)
            {
                string jar = HTTPManager.Cookies.GetCookieHeader(Uri);
                if (!string.IsNullOrEmpty(jar)) cookies.Add(jar);
            }
            foreach (var h in m_Headers)
            {
                if (h.Key.Equals("Cookie", StringComparison.OrdinalIgnoreCase)) { cookies.AddRange(h.Value); continue; }
                if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null)
                {
                    message.Content.Headers.Remove(h.Key);
                    message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            }
            if (cookies.Count > 0) message.Headers.TryAddWithoutValidation("Cookie", string.Join("; ", cookies));
            return message;
        }

        async Task Run(HttpRequestMessage message)
        {
            HTTPResponse response = null;
            HTTPRequestStates state;
            Exception error = null;
            using (CancellationTokenSource timeout = CancellationTokenSource.CreateLinkedTokenSource(m_Abort.Token))
            {
                timeout.CancelAfter(Timeout);
                lock (m_Lock) if (m_State == HTTPRequestStates.Queued) m_State = HTTPRequestStates.Processing;
                try
                {
                    using (HttpResponseMessage answer = await HTTPManager.Client.SendAsync(message, timeout.Token))
                    {
                        byte[] data = await answer.Content.ReadAsByteArrayAsync(timeout.Token);
                        if (IsCookiesEnabled && answer.Headers.TryGetValues("Set-Cookie", out IEnumerable<string> set))
                            foreach (string c in set) { try { HTTPManager.Cookies.SetCookies(Uri, c); } catch (Exception) { } }
                        response = new HTTPResponse(this, (int)answer.StatusCode, answer.ReasonPhrase ?? "", data,
                            answer.Headers.Concat(answer.Content.Headers));
                    }
                    state = HTTPRequestStates.Finished;
                }
                catch (OperationCanceledException e) when (!m_Abort.IsCancellationRequested)
                {
                    error = e;
                    state = timeout.IsCancellationRequested ? HTTPRequestStates.TimedOut : HTTPRequestStates.ConnectionTimedOut;
                }
                catch (Exception e)
                {
                    error = e;
                    state = HTTPRequestStates.Error;
                }
                finally { message.Dispose(); }
            }
            lock (m_Lock)
            {
                if (m_State == HTTPRequestStates.Aborted) response = null;
                else
                {
                    Exception = error;
                    m_Response = response;
                    m_State = state;
                }
            }
            Deliver();
        }

        void Deliver() => EngineLoop.Post(() => { if (m_Reset != s_Resets) return; if (Time.frameCount <= m_SentFrame + 1) Deliver(); else Callback?.Invoke(this, m_Response); });

        public HTTPRequest Current => null;
        object IEnumerator.Current => null;
        public bool MoveNext() => m_State < HTTPRequestStates.Finished;
        public void Reset() { throw new NotSupportedException(); }
    }
}
