using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Server;
using UnityEngine;

namespace CYDAVIK.Tests.Art
{
    /// <summary>The activities' content on the server: pictures, bundles (zips of asset files) and the bundle answers.</summary>
    static class ArtContent
    {
        public static byte[] Png(int w, int h, Color c)
        {
            var t = new Texture2D(w, h);
            t.SetPixels(Enumerable.Repeat(c, w * h).ToArray());
            return t.EncodeToPNG();
        }

        public static byte[] Zip(Dictionary<string, byte[]> files)
        {
            var zip = new MemoryStream();
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
                foreach (var f in files)
                    using (Stream s = archive.CreateEntry(f.Key).Open()) s.Write(f.Value, 0, f.Value.Length);
            return zip.ToArray();
        }

        public static byte[] Text(string s) => Encoding.UTF8.GetBytes(s);

        /// <summary>unity_get_bundles names the bundle asked for and its path; the path gives the bundle with the files
        /// <paramref name="content"/> has for it (none for the common bundles).</summary>
        public static void ServeBundles(ServerStandIn server, string key, Dictionary<string, byte[]> content)
        {
            server.SetAnswer("api/unity_get_bundles", r =>
            {
                string asked = r.Form["arguments"].Split(new[] { "bundle_key\":\"" }, StringSplitOptions.None)[1].Split('"')[0];
                server.SetAnswer("bundles/" + asked, Zip(asked == key ? content : new Dictionary<string, byte[]>()));
                return Text("{ \"success\": true, \"payload\": { \"bundle_paths\": { \"" + asked + "\": \"bundles/" + asked + "\" }, " +
                    "\"bundle_info\": { \"" + asked + "\": { \"manifest\": { \"Key\": \"" + asked + "\", \"Name\": \"" + asked + "\" } } } } }");
            });
        }

        /// <summary>The activity camera frames the screen one to one (art), so screen points and world points agree.</summary>
        public static void FrameTheScreen(Camera camera)
        {
            camera.orthographic = true;
            camera.orthographicSize = Screen.height / 2f;
            camera.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, -100);
        }
    }
}
