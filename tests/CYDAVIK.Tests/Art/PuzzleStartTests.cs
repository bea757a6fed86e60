/*
 * Checks that starting an art activity from the student homepage lands in the jigsaw, cutout or
 * paint-by scene and that the scene then asks the server for its bundles. Open installs a
 * user_start_activity answer built by Start, waits for the first unity_get_bundles request and
 * checks the scene. The tests then read the form arguments of the recorded requests. The engine
 * loop is reset before and after every test, so no scene or singleton carries over from one test
 * to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Puzzles.V1.Cutout;
using CYDAVIK.Puzzles.V1.Jigsaw;
using Server;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Art
{
    /// <summary>Puzzles and paint-by reached from the student homepage by the subject page's buttons (the test's own start documents).</summary>
    public class PuzzleStartTests : IDisposable
    {
        public PuzzleStartTests()
        {
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        /// <summary>
        /// The answer's bundle_info holds a single key, the activity, and type names its kind. For
        /// example, Start("cutout4321", "cutout") makes cutout4321 the only bundle the payload
        /// offers. The ids 77 and 4321 are the same for every test.
        /// </summary>
        static string Start(string activity, string type) =>
            "{ \"success\": true, \"payload\": { \"game_result_id\": 77, \"engine_info\": { \"activity_info\": { \"id\": 4321, \"type\": \"" + type + "\" }, " +
            "\"unity_bundle_info\": { \"bundle_info\": { \"" + activity + "\": {} } }, \"content_info\": { \"background_music_paths\": [\"/music/bg.mp3\"] } } } }";

        /// <summary>The bundle keys the activity asked for, in order (a failed request is sent again).</summary>
        static List<string> BundleKeys(ServerStandIn server) => server.Requests.Where(r => r.Path == "api/unity_get_bundles")
            .Select(r => r.Form["arguments"]).Select(a => a.Substring(a.IndexOf("bundle_key\":\"") + 13).Split('"')[0]).Distinct().ToList();

        static ServerStandIn Open(string cid, string scene, string activity, string type)
        {
            ServerStandIn server = ArtContent.FromHomepage(cid, s => s.SetAnswer("api/user_start_activity", Start(activity, type)));
            // The scene is checked only after a bundle request, so the activity has already read
            // the start answer by then.
            App.Run(() => server.Requests.Any(r => r.Path == "api/unity_get_bundles"), "the activity's bundle request");
            Assert.Equal(scene, App.Scene);
            return server;
        }

        /// <summary>
        /// Single makes the test fail if the activity was started more than once.
        /// </summary>
        static string StartArguments(ServerStandIn server) => server.Requests.Single(r => r.Path == "api/user_start_activity").Form["arguments"];

        [Fact]
        public void TheJigsawSceneStartsItsActivityAndAsksForThePayloadsBundle()
        {
            ServerStandIn server = Open("4322", "JigsawMain", "jigsaw4321", "jigsaw");
            Assert.Same(JigsawGameControl.instance, UnityEngine.Object.FindObjectOfType<JigsawGameControl>());
            // The cid given to Open comes first in the start arguments.
            Assert.StartsWith("[\"4322\"", StartArguments(server));
            // The start arguments carry the page-area path of the activity kind.
            Assert.Contains("native member::native activities::native jigsaw puzzle", StartArguments(server));
            // The payload's first bundle is fetched in the puzzle's content variant.
            Assert.Contains("\"bundle_key\":\"jigsaw4321\", \"variant\":\"sdpi\"", server.Requests.First(r => r.Path == "api/unity_get_bundles").Form["arguments"]);
        }

        [Fact]
        public void TheCutoutSceneStartsItsActivityAndAsksForThePayloadsBundle()
        {
            ServerStandIn server = Open("5555", "CutoutMain", "cutout4321", "cutout");
            Assert.Same(CutoutGameControl.instance, UnityEngine.Object.FindObjectOfType<CutoutGameControl>());
            Assert.Contains("native member::native activities::native cutout puzzle", StartArguments(server));
            // BundleKeys drops duplicates, so a resent request still counts as one key. Cutout
            // asks only for the payload's bundle.
            Assert.Equal(new[] { "cutout4321" }, BundleKeys(server));
        }

        [Fact]
        public void PaintByStartsAndAsksForItsCommonBundlesItsUIAndItsContent()
        {
            ServerStandIn server = Open("4321", "PaintByMain", "paintby4321", "paint_by");
            // The six requests can arrive over several frames, so the test waits until all six
            // distinct keys have been seen.
            App.Run(() => BundleKeys(server).Count == 6, "the six bundle requests");
            Assert.Contains("native member::native activities::native paint by", StartArguments(server));
            // Background, end dialog, tool masks and level selector, its UI (no variant), and the content in its variant.
            Assert.Equal(new[] { "activitiesbg", "levelselector", "paintby4321", "paintbyui", "savingdialogui", "toolmasks" }, BundleKeys(server).OrderBy(k => k));
            // Ordering the keys before the comparison keeps the assertion free of request order.
            // The UI bundle is fetched with NoVariant, while the content bundle is fetched in
            // sdpi.
            Assert.Contains(server.Requests, r => r.Path == "api/unity_get_bundles" && r.Form["arguments"].Contains("\"bundle_key\":\"paintbyui\", \"variant\":\"NoVariant\""));
            Assert.Contains(server.Requests, r => r.Path == "api/unity_get_bundles" && r.Form["arguments"].Contains("\"bundle_key\":\"paintby4321\", \"variant\":\"sdpi\""));
        }
    }
}
