using System;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.DalneTia.Webview;
using Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Assessments
{
    /// <summary>The assessment scene from the student homepage: its loader, the "asm" endpoints, the first zone view.</summary>
    public class AssessmentEntryTests : IDisposable
    {
        public AssessmentEntryTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        static string Scene => SceneManager.GetActiveScene().name;

        static void Run(Func<bool> done, string what, int frames = 1500) =>
            Assert.True(EngineLoop.RunUntil(done, frames), what + " (scene " + Scene + ")");

        static T Find<T>(string name) where T : Component =>
            UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(t => t.name == name);

        [Fact]
        public void WithoutParametersTheAssessmentSceneOpensTheAssessmentCenterHome()
        {
            ServerStandIn server = Host.Scenes.Start();
            server.SetAnswer("api/assessment_get_member_info",
                "{ \"success\": true, \"payload\": { \"member_info\": [ { \"id\": \"1001\", \"firstname\": \"Student\", \"avatar\": \"avatar.png\" } ] } }");
            Run(() => UnityWebviewController.instance != null && UnityWebviewController.instance.m_Webview != null && !SceneLoader.instance.IsLoadingProcessActive
                && (UnityWebviewController.instance.m_Webview.currentUrl ?? "").Contains("/home_page.php"), "the non-member page");
            UnityWebviewController.instance.m_Webview.ReceiveMessage("unity://call/{\"action\":\"goLogin\"}");
            Run(() => Scene == "LoginPage" && Find<Button>("LoginButton") != null, "the login page");
            EngineLoop.RunFrames(2);
            Find<InputField>("InputFieldEmail").text = "kid@example.test";
            Find<InputField>("InputFieldPassword").text = "secret";
            Find<Button>("LoginButton").onClick.Invoke();
            Run(() => Scene == "StudentHomepageMain" && !SceneLoader.instance.IsLoadingProcessActive, "the student homepage");

            Transmitter.instance.Send(new NavigationEventRequestedSC("AssessmentsMain"));
            Run(() => Find<Transform>("ParentAssessmentCenter") != null, "the assessment center home view", 3000);
            Assert.Equal("AssessmentsMain", Scene);
            Assert.Contains(server.Requests, r => r.Path == "ws/asm/Resource/Enumerate/init");
            Assert.Contains(server.Requests, r => r.Path == "api/assessment_get_member_info");
        }
    }
}
