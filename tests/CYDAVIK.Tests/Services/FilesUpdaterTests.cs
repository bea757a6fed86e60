/*
 * Checks that FilesUpdater downloads a list of URLs into a folder, names each file by the server's
 * Content-Disposition header, reports progress per file and signals completion exactly once. A
 * loopback HttpListener on a background thread answers every request with a small body and a
 * filename built from the URL path. The test waits on the completion callback, then checks counts,
 * progress order and file contents. It always stops the listener and deletes the folder at the
 * end.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CYDAVIK.Core.Utils.V2;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Services
{
    public class FilesUpdaterTests
    {
        public FilesUpdaterTests() { EngineLoop.Reset(); }

        [Fact]
        public void DownloadsEachFileUnderTheServersNameAndReportsCompletionOnce()
        {
            int port;
            // A TcpListener on port 0 lets the OS pick a free port, which is read and released so
            // the HttpListener can bind it; the port also makes the temp folder name unique to the
            // run.
            using (var probe = new TcpListener(IPAddress.Loopback, 0)) { probe.Start(); port = ((IPEndPoint)probe.LocalEndpoint).Port; probe.Stop(); }
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    // GetContext throws once listener.Stop runs in the finally block, and
                    // returning here ends the serving thread quietly.
                    try { context = listener.GetContext(); } catch { return; }
                    string name = context.Request.Url.AbsolutePath.Trim('/');
                    byte[] body = Encoding.UTF8.GetBytes("content of " + name);
                    // The header names the file "<path>.txt", so the URL ".../first" is saved as
                    // first.txt; the asserts on the .txt names prove the updater uses the server's
                    // name rather than the URL's.
                    context.Response.AddHeader("Content-Disposition", "attachment; filename=\"" + name + ".txt\"");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();

            string folder = Path.Combine(Path.GetTempPath(), "filesupdater-" + port);
            var updater = new FilesUpdater();
            var progress = new List<int>();
            int completions = 0;
            var done = new ManualResetEventSlim();
            // The callbacks can fire on other threads, hence the lock here and Interlocked for the
            // completion count.
            updater.onDownloadProgress = (downloaded, total) => { lock (progress) progress.Add(downloaded); };
            updater.onDownloadComplete = () => { Interlocked.Increment(ref completions); done.Set(); };
            try
            {
                updater.Download(new List<string> { "http://127.0.0.1:" + port + "/first", "http://127.0.0.1:" + port + "/second" }, folder);

                Assert.True(done.Wait(10000));
                // The short pause gives a second, unwanted completion call time to arrive before
                // the count is checked.
                Thread.Sleep(200);
                Assert.Equal(1, completions);
                Assert.Equal(2, updater.totalFiles);
                // One progress report per finished file with the running count: 1 after the first,
                // 2 after the second.
                Assert.Equal(new[] { 1, 2 }, progress);
                Assert.Equal("content of first", File.ReadAllText(Path.Combine(folder, "first.txt")));
                Assert.Equal("content of second", File.ReadAllText(Path.Combine(folder, "second.txt")));
            }
            finally
            {
                listener.Stop();
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }
    }
}
