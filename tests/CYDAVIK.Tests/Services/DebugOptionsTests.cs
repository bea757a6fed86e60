using System;
using System.Linq;
using CYDAVIK.ArtActivities.UI;
using CYDAVIK.Tests.Art;
using Server;
using SRDebugger.Services;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Services
{
    /// <summary>The debug panel's Activity-Test options (the panel a shake opens): an activity started by its cid opens the scene that the ScenesMap resource names.</summary>
    public class DebugOptionsTests : IDisposable
    {
        public DebugOptionsTests()
        {
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        static ServerStandIn StartActivity(string activityInfo)
        {
            ServerStandIn server = App.StartAsStudent();
            server.SetAnswer("api/user_start_activity", "{ \"success\": true, \"payload\": { \"game_result_id\": 7, \"engine_info\": { \"activity_info\": " + activityInfo + ", " +
                "\"unity_bundle_info\": { \"bundle_info\": { \"page6001\": {} }, \"bundle_paths\": { \"page6001\": \"bundles/page6001\" } }, \"content_info\": {} } } }");
            // On the debug panel, which a shake opens: the activity's cid typed in, then Start Activity.
            DebugService panel = App.OpenDebugPanel();
            panel.Choose("Activity CID", "6001");
            panel.Choose("Start Activity");
            return server;
        }

        [Fact]
        public void StartActivityOpensTheSceneOfTheActivitysTypeAndHandsItTheCid()
        {
            ServerStandIn server = StartActivity("{ \"id\": 6001, \"type\": \"painting\", \"url\": \"/html5/color/painter\" }");
            App.RunTo("ColoringPagesMain");
            // The colouring page starts its activity with the cid it was handed, then asks for its bundles.
            App.Run(() => server.Requests.Any(r => r.Path == "api/unity_get_bundles"), "the page's bundle request");
            Assert.StartsWith("[\"6001\"", server.Requests.Last(r => r.Path == "api/user_start_activity").Form["arguments"]);
        }

        [Fact]
        public void AnActivityOfATypeTheMapLacksOpensTheSceneOfItsUrlFreeDrawWithItsToolbox()
        {
            // Free draw's page (its url): its bundles, then a blank picture (no saved one to reopen).
            ServerStandIn server = StartActivity("{ \"id\": 6001, \"type\": \"painter\", \"url\": \"/html5/color/painter\" }");
            ArtContent.ServeBundles(server, "none", null);
            server.SetAnswer("api/user_start_user_art_activity", "{ \"success\": true, \"payload\": { \"game_result_id\": 9, \"engine_info\": { \"activity_info\": { \"id\": 6001 }, " +
                "\"content_info\": { \"background_image_path\": \"\", \"background_music_paths\": [\"/music/bg.mp3\"] } } } }");
            App.RunTo("FreeDrawMain");
            App.Run(() => ArtToolBox.Find() != null, "free draw's toolbox");
        }
    }
}
