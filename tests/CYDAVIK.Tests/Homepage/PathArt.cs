using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace CYDAVIK.Tests.Homepage
{
    /// <summary>
    /// The learning path's bundles on the server: zips whose prefab and asset files name the host's prefabs (Host.Scenes.Prefabs) and
    /// the avatar's GAF textures class.
    /// </summary>
    static class PathArt
    {
        static readonly string[] Ui = { "learningpathmainPage", "activityPopup", "activityTemplate", "funFactPopup", "printablesPopup", "prizePopup",
            "graduationPopup", "noAccountPopup", "pathGiftIcon", "pathDotIcon", "pathGraduateIcon" };
        static readonly string[] Biome = { "environment", "ThumbnailData", "AvatarBoy" };

        static byte[] Zip(IEnumerable<string> prefabs, params (string name, string text)[] files)
        {
            var zip = new MemoryStream();
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
                foreach (var (name, text) in prefabs.Select(p => (p + ".prefab", Host.Scenes.VariantPath(p))).Concat(files))
                    using (Stream s = archive.CreateEntry(name).Open()) { byte[] b = Encoding.UTF8.GetBytes(text); s.Write(b, 0, b.Length); }
            return zip.ToArray();
        }

        /// <summary>unity_get_bundles: the UI bundle or a biome's, as "key.variant", at bundles/key.</summary>
        public static void Serve(Server.ServerStandIn server)
        {
            server.SetAnswer("api/unity_get_bundles", r =>
            {
                string args = r.Form["arguments"];
                string key = args.Split(new[] { "bundle_key\":\"" }, StringSplitOptions.None)[1].Split('"')[0];
                string variant = args.Split(new[] { "variant\":\"" }, StringSplitOptions.None)[1].Split('"')[0];
                server.SetAnswer("bundles/" + key, key.StartsWith("learningpath_ui") ? Zip(Ui, ("colorpalette.json", "[]")) : Zip(Biome, ("AvatarBoy.asset", typeof(GAFInternal.Assets.GAFTexturesResourceInternal).FullName)));
                return Encoding.UTF8.GetBytes("{ \"success\": true, \"payload\": { \"bundle_paths\": { \"" + key + "\": \"bundles/" + key + "\" }, " +
                    "\"bundle_info\": { \"" + key + "\": { \"manifest\": { \"Key\": \"" + key + "." + variant + "\" } } } } }");
            });
        }

        /// <summary>A one-second 8-bit WAV whose bytes are all below 0x80 (the server stand-in answers text).</summary>
        public static string Wav() => "RIFF" + "\u0064\u001F\0\0" + "WAVEfmt " + "\u0010\0\0\0" + "\u0001\0\u0001\0" + "\u0040\u001F\0\0" + "\u0040\u001F\0\0"
            + "\u0001\0\u0008\0" + "data" + "\u0040\u001F\0\0" + new string('@', 8000);
    }
}
