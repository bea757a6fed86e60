using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using CYDAVIK.Classroom.SubjectPage;
using CYDAVIK.Classroom.V1;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.TicketMachine;
using CYDAVIK.Pages.V1;
using CYDAVIK.StudentHomepage.V1;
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

        /// <summary>From the homepage's Things To Do tile to the stand-in's subject page, whose button for activity <paramref name="cid"/> a finger
        /// taps (the server names the activity's scene by its cid); <paramref name="answers"/>, the test's own server answers, come just before.</summary>
        public static ServerStandIn FromHomepage(string cid, Action<ServerStandIn> answers = null)
        {
            ServerStandIn server = Homepage.Tiles.Start(null);
            Homepage.Tiles.Tap(StudentHomepageButtonType.THINGS_TO_DO);
            App.RunTo("SubjectPageMain");
            FieldInfo info = typeof(BaseActivityButton<ActivityGroupInfo>).GetField("m_info", BindingFlags.NonPublic | BindingFlags.Instance);
            ActivityButton button = null;
            App.Run(() => (button = UnityEngine.Object.FindObjectsOfType<ActivityButton>().FirstOrDefault(b => b.gameObject.activeInHierarchy
                && (info.GetValue(b) as ActivityButtonInfo<ActivityGroupInfo>)?.m_info?.m_id.ToString() == cid)) != null, "the subject page's button for " + cid);
            EngineLoop.RunFrames(60);
            answers?.Invoke(server);
            App.Tap(button.gameObject);
            App.Run(() => server.Requests.Any(r => r.Path == "api/activity_location_info" && r.Form["arguments"].StartsWith("[\"" + cid + "\"")), "the activity's location");
            return server;
        }

        /// <summary>The ticket machine that the activity's end brings (the scene's manager shows it), the <paramref name="tickets"/> earned counted up on its icon.</summary>
        public static TicketMachine TicketMachineShown(string tickets)
        {
            App.Run(() => TicketMachine.Find() != null && TicketMachine.Find().isShown && !TicketMachine.Find().awardingTickets
                && TicketMachine.Find().iconText.text == tickets, "the ticket machine with " + tickets + " tickets earned");
            return TicketMachine.Find();
        }

        /// <summary>Where the drawing's texture pixel stands on the screen (seen by its root canvas's camera).</summary>
        public static Vector2 At(DrawingController drawing, Vector2 pixel)
        {
            RectTransform rect = drawing.GetComponent<RectTransform>();
            Rect r = rect.rect;
            Canvas root = drawing.GetComponentInParent<Canvas>().rootCanvas;
            return RectTransformUtility.WorldToScreenPoint(root.renderMode == RenderMode.ScreenSpaceOverlay ? null : root.worldCamera,
                rect.TransformPoint(new Vector3(r.x + pixel.x * r.width / drawing.width, r.y + pixel.y * r.height / drawing.height)));
        }

        /// <summary>A finger dragged on the drawing from one texture pixel to another, then lifted.</summary>
        public static void Stroke(DrawingController drawing, Vector2 from, Vector2 to)
        {
            App.Drag(drawing.gameObject, At(drawing, from), At(drawing, to));
            EngineLoop.RunFrames(3);
        }
    }
}
