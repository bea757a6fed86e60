using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Tests.Homepage
{
    /// <summary>
    /// The learning path's bundles on the server: zips whose prefab files name the host's prefabs (Host.Scenes.Prefabs), and the
    /// art values a prefab holds that the host's entries can't (material names, animation clips, level colours).
    /// </summary>
    static class PathArt
    {
        static readonly string[] Ui = { "learningpathmainPage", "activityPopup", "activityTemplate", "funFactPopup", "printablesPopup", "prizePopup",
            "graduationPopup", "noAccountPopup", "pathGiftIcon", "pathDotIcon", "pathGraduateIcon" };
        static readonly string[] Biome = { "environment", "ThumbnailData" };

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
                server.SetAnswer("bundles/" + key, key.StartsWith("learningpath_ui") ? Zip(Ui, ("colorpalette.json", "[]")) : Zip(Biome, ("AvatarBoy.prefab", "")));
                return Encoding.UTF8.GetBytes("{ \"success\": true, \"payload\": { \"bundle_paths\": { \"" + key + "\": \"bundles/" + key + "\" }, " +
                    "\"bundle_info\": { \"" + key + "\": { \"manifest\": { \"Key\": \"" + key + "." + variant + "\" } } } } }");
            });
            Paint();
        }

        /// <summary>A one-second 8-bit WAV whose bytes are all below 0x80 (the server stand-in answers text).</summary>
        public static string Wav() => "RIFF" + "\u0064\u001F\0\0" + "WAVEfmt " + "\u0010\0\0\0" + "\u0001\0\u0001\0" + "\u0040\u001F\0\0" + "\u0040\u001F\0\0"
            + "\u0001\0\u0008\0" + "data" + "\u0040\u001F\0\0" + new string('@', 8000);

        static GameObject Prefab(string name) => Resources.Load<GameObject>(Host.Scenes.VariantPath(name));

        static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

        /// <summary>The dot icon's colour materials, the fact popup's UI colour, the mascot button's hold clip, the progress bar's level colours.</summary>
        static void Paint()
        {
            var dot = Prefab("pathDotIcon").GetComponentsInChildren<MeshImage>(true);
            dot[0].material = new Material(Shader.Find("UI/Default")) { name = "DotColor" };
            dot[1].material = new Material(Shader.Find("UI/Default")) { name = "DotColorIncomplete" };
            Prefab("funFactPopup").GetComponentInChildren<MeshImage>(true).material = new Material(Shader.Find("UI/Default")) { name = "UIColor" };
            GameObject page = Prefab("learningpathmainPage");
            var controller = new RuntimeAnimatorController();
            ((List<AnimationClip>)typeof(RuntimeAnimatorController).GetField("m_Clips", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(controller))
                .Add(new AnimationClip { name = "ButtonHold" });
            page.transform.Find("UICanvas/Content/UIPanel/FooterContainer/ABCmouseButton").GetComponent<Animator>().runtimeAnimatorController = controller;
            var levels = page.GetComponentInChildren<ProgressBarLevelColors>(true);
            Set(levels, "m_colorFillGraphic", levels.GetComponentInChildren<Image>(true));
            Set(levels, "m_colors", new Color32[10]);
            Set(levels, "m_sprites", new Sprite[10]);
        }
    }
}
