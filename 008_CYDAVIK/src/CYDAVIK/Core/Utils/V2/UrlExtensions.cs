using System;
using BestHTTP;
using System.Threading;

namespace CYDAVIK.Core.Utils.V2
{
    public static class UrlExtensions
    {
        public const string CONTENT_DISPOSITION = "content-disposition";

        /// <summary>
        /// Performs synchronous downloads.
        /// WARNING: this method will block the current thread. Use only if you know, what you are doing
        /// </summary>
        public static HTTPResponse DownloadContent(this Uri url) 
        {
            HTTPRequest request = new HTTPRequest(url);
            request.Send();

            while (request.State < HTTPRequestStates.Finished)
            {
                Thread.Sleep(100);
            }
            return request.Response;
        }

        /// <summary>
        /// Returns the filename from a given response (as specified in it's headers).
        /// </summary>
        public static string GetFilename(this HTTPResponse resp)
        {
            if(resp.Headers.ContainsKey(CONTENT_DISPOSITION))
            {
                return resp.Headers[CONTENT_DISPOSITION][0]
                .After("filename=\"")
                .Before("\"");
            }
            if(resp.Headers.ContainsKey("filename"))
            {
                return resp.Headers["filename"][0];
            }
            return string.Empty;

        }

    } // UrlExtensions class

} // ns
