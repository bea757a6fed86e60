using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.Puzzles.V1.Jigsaw;
using Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Art
{
    /// <summary>A puzzle reached from the student homepage by the app's navigation.</summary>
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

        static string Scene => SceneManager.GetActiveScene().name;

        static void Run(Func<bool> done, string what) =>
            Assert.True(EngineLoop.RunUntil(done, 1500), what + " (scene " + Scene + ")");

        static Transform Find(string name) =>
            UnityEngine.Object.FindObjectsOfType<Transform>().First(t => t.name == name);

        [Fact]
        public void TheJigsawSceneStartsItsActivityAndAsksForThePayloadsBundle()
        {
            ServerStandIn server = Host.Scenes.Start();
            Run(() => UnityWebviewController.instance != null && UnityWebviewController.instance.m_Webview != null
                && (UnityWebviewController.instance.m_Webview.currentUrl ?? "").Contains("/home_page.php") && !SceneLoader.instance.IsLoadingProcessActive, "the non-member page");
            UnityWebviewController.instance.m_Webview.ReceiveMessage("unity://call/{\"action\":\"goLogin\"}");
            Run(() => Scene == "LoginPage" && UnityEngine.Object.FindObjectOfType<LoginPage>() != null, "the login page");
            EngineLoop.RunFrames(2);
            Find("InputFieldEmail").GetComponent<InputField>().text = "kid@example.test";
            Find("InputFieldPassword").GetComponent<InputField>().text = "secret";
            Find("LoginButton").GetComponent<Button>().onClick.Invoke();
            Run(() => Scene == "StudentHomepageMain" && !SceneLoader.instance.IsLoadingProcessActive, "the student homepage");

            server.SetAnswer("api/user_start_activity", "{ \"success\": true, \"payload\": { \"game_result_id\": 77, \"engine_info\": { \"activity_info\": { \"id\": 4321, \"type\": \"jigsaw\" }, \"unity_bundle_info\": { \"bundle_info\": { \"jigsaw4321\": {} } } } } }");
            Transmitter.instance.Send(new NavigationEventRequestedSC("JigsawMain", new Dictionary<string, string> { { "cid", "4321" } }));
            // The payload's first bundle is fetched in the puzzle's content variant.
            Run(() => server.Requests.Any(r => r.Path == "api/unity_get_bundles"), "the puzzle's bundle request");

            Assert.Equal("JigsawMain", Scene);
            Assert.Same(JigsawGameControl.instance, UnityEngine.Object.FindObjectOfType<JigsawGameControl>());
            string start = server.Requests.Single(r => r.Path == "api/user_start_activity").Form["arguments"];
            Assert.Contains("4321", start);
            Assert.Contains("native member::native activities::native jigsaw puzzle", start);
            Assert.Contains("\"bundle_key\":\"jigsaw4321\", \"variant\":\"sdpi\"", server.Requests.First(r => r.Path == "api/unity_get_bundles").Form["arguments"]);
        }
    }
}
