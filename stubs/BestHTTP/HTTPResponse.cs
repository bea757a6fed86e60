// Stand-in for BestHTTP: the answer to an HTTPRequest (status, body, headers with lower-case names).
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPResponse
    {
        string m_Text;
        Texture2D m_Texture;

        /// <summary>
        /// In BestHTTP, the response reads its status, headers and body from the connection stream.
        /// This stub takes them ready-made as arguments.
        /// </summary>
        internal HTTPResponse(HTTPRequest request, int statusCode, string message, byte[] data, IEnumerable<KeyValuePair<string, IEnumerable<string>>> headers)
        {
            baseRequest = request;
            StatusCode = statusCode;
            Message = message;
            Data = data;
            Headers = new Dictionary<string, List<string>>();
            foreach (var h in headers)
            {
                string name = h.Key.ToLowerInvariant();
                if (!Headers.TryGetValue(name, out List<string> values)) Headers[name] = values = new List<string>();
                values.AddRange(h.Value);
            }
        }

        public HTTPRequest baseRequest { get; }
        public int StatusCode { get; }
        public string Message { get; }
        /// <summary>2xx, or 304 (not modified).</summary>
        public bool IsSuccess => (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304;
        public byte[] Data { get; }
        public Dictionary<string, List<string>> Headers { get; }

        public string DataAsText => m_Text ?? (m_Text = Data == null ? null : Encoding.UTF8.GetString(Data));

        /// <summary>The body loaded as an image (Texture2D.LoadImage), made once on first use.</summary>
        public Texture2D DataAsTexture2D
        {
            get
            {
                if (m_Texture == null && Data != null)
                {
                    m_Texture = new Texture2D(0, 0);
                    m_Texture.LoadImage(Data);
                }
                return m_Texture;
            }
        }

        /// <summary>Destroys the texture DataAsTexture2D made.</summary>
        public void UnloadTexture()
        {
            if (m_Texture != null) Object.Destroy(m_Texture);
            m_Texture = null;
        }

        public string GetFirstHeaderValue(string name) => name != null && Headers.TryGetValue(name.ToLowerInvariant(), out List<string> v) ? v.FirstOrDefault() : null;
    }
}
