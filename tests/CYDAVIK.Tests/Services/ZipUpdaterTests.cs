/*
 * Checks that ZipUpdater fetches a list of zip URLs from a local ServerStandIn, unpacks each into
 * one target folder and calls onDownloadComplete once for the whole list. Zip builds archives in
 * memory with Ionic.Zip, each entry holding "content of" plus its own name, so the unpacked text
 * can be compared with what was packed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using CYDAVIK.Core.Utils.V2;
using Ionic.Zip;
using Server;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Services
{
    public class ZipUpdaterTests
    {
        public ZipUpdaterTests() { EngineLoop.Reset(); }

        static byte[] Zip(params string[] names)
        {
            using (var zip = new ZipFile())
            using (var stream = new MemoryStream())
            {
                foreach (string name in names) zip.AddEntry(name, Encoding.UTF8.GetBytes("content of " + name));
                zip.Save(stream);
                return stream.ToArray();
            }
        }

        [Fact]
        public void EachZipIsUnpackedIntoTheFolderAndEntriesOutsideItAreSkipped()
        {
            // Each run gets a fresh temp root. The content folder sits one level below it, so an
            // entry that climbs one level would land in root, which is checked at the end.
            string root = Path.Combine(Path.GetTempPath(), "zipupdater-" + Guid.NewGuid().ToString("N"));
            string folder = Path.Combine(root, "content");
            using (var server = new ServerStandIn(Path.Combine(AppContext.BaseDirectory, "ServerData")))
                try
                {
                    // one.zip mixes a top-level file, a nested one and an entry whose path leaves
                    // the target folder.
                    server.SetAnswer("zips/one.zip", Zip("a.txt", "sub/b.txt", "../outside.txt"));
                    server.SetAnswer("zips/two.zip", Zip("c.txt"));
                    // The updater is made only by its own kind (private constructor).
                    var updater = (ZipUpdater)Activator.CreateInstance(typeof(ZipUpdater), true);
                    int completions = 0;
                    var done = new ManualResetEventSlim();
                    // Interlocked and the event make the count and the wake-up hold whatever
                    // thread the callback runs on; the test waits on the event, not on engine
                    // frames.
                    updater.onDownloadComplete = () => { Interlocked.Increment(ref completions); done.Set(); };
                    updater.Download(new List<string> { server.Url + "/zips/one.zip", server.Url + "/zips/two.zip" }, folder);
                    Assert.True(done.Wait(10000));
                    // The pause gives a second completion time to arrive before the count is
                    // checked as exactly 1.
                    Thread.Sleep(200);
                    // downloadedFiles counts the two zips, not the four entries inside them.
                    Assert.Equal((1, 2), (completions, updater.downloadedFiles));
                    Assert.Equal("content of sub/b.txt", File.ReadAllText(Path.Combine(folder, "sub", "b.txt")));
                    Assert.True(File.Exists(Path.Combine(folder, "a.txt")) && File.Exists(Path.Combine(folder, "c.txt")));
                    Assert.False(File.Exists(Path.Combine(root, "outside.txt")) || File.Exists(Path.Combine(folder, "outside.txt")));
                }
                finally { if (Directory.Exists(root)) Directory.Delete(root, true); }
        }
    }
}
