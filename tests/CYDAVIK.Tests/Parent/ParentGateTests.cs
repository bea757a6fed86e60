using System;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.DalneTia.Webview;
using Server;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Parent
{
    /// <summary>A parent page from the student homepage: the password popup, parent_validate_password, the parent homepage.</summary>
    public class ParentGateTests : IDisposable
    {
        public ParentGateTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        static string Scene => SceneManager.GetActiveScene().name;

        static void Run(Func<bool> done, string what, int frames = 1500) =>
            Assert.True(EngineLoop.RunUntil(done, frames), what + " (scene " + Scene + ")");

        static T Find<T>(string name) where T : Component =>
            UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(t => t.name == name);

        /// <summary>Logs in to the student homepage, asks for the parent homepage and types the password into the popup.</summary>
        static ServerStandIn EnterParentPassword(string password)
        {
            ServerStandIn server = Host.Scenes.Start();
            Run(() => UnityWebviewController.instance != null && UnityWebviewController.instance.m_Webview != null && !SceneLoader.instance.IsLoadingProcessActive
                && (UnityWebviewController.instance.m_Webview.currentUrl ?? "").Contains("/home_page.php"), "the non-member page");
            UnityWebviewController.instance.m_Webview.ReceiveMessage("unity://call/{\"action\":\"goLogin\"}");
            Run(() => Scene == "LoginPage" && Find<Button>("LoginButton") != null, "the login page");
            EngineLoop.RunFrames(2);
            Find<InputField>("InputFieldEmail").text = "kid@example.test";
            Find<InputField>("InputFieldPassword").text = "secret";
            Find<Button>("LoginButton").onClick.Invoke();
            Run(() => Scene == "StudentHomepageMain" && !SceneLoader.instance.IsLoadingProcessActive, "the student homepage");
            Transmitter.instance.Send(new NavigationEventRequestedSC("ParentHomepage"));
            Run(() => Find<InputField>("PasswordInput") != null && Find<Button>("SendButton") != null, "the password popup");
            EngineLoop.RunFrames(5);
            Find<InputField>("PasswordInput").text = password;
            Find<Button>("SendButton").onClick.Invoke();
            Run(() => server.Requests.Any(r => r.Path == "api/parent_validate_password"), "the password check", 3000);
            return server;
        }

        [Fact]
        public void TheRightPasswordOpensTheParentHomepage()
        {
            // The account's own password (the one it logged in with).
            ServerStandIn server = EnterParentPassword("secret");
            Assert.Equal("[\"secret\"]", server.Requests.Single(r => r.Path == "api/parent_validate_password").Form["arguments"]);
            Run(() => Scene == "ParentHomepage", "the parent homepage");
            // The page's loader asks for its build after the password passed.
            Run(() => server.Requests.FindLastIndex(r => r.Path == "api/homepage_build_parent")
                > server.Requests.FindIndex(r => r.Path == "api/parent_validate_password"), "the parent homepage's build request");
        }

        [Fact]
        public void AWrongPasswordShowsTheErrorAndStaysOnTheStudentHomepage()
        {
            EnterParentPassword("wrong");
            Run(() => Find<TextMeshProUGUI>("ErrorText") != null && Find<TextMeshProUGUI>("ErrorText").gameObject.activeSelf, "the error text");
            EngineLoop.RunFrames(30);
            Assert.Equal("StudentHomepageMain", Scene);
        }
    }
}
