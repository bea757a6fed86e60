using System;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.DalneTia.Webview;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Shell
{
    /// <summary>The shell's nav bar as the shell loader builds it at the start.</summary>
    public class ShellTests : IDisposable
    {
        public ShellTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        static string Scene => SceneManager.GetActiveScene().name;

        static void Run(Func<bool> done, string what, int frames = 1500) =>
            Assert.True(EngineLoop.RunUntil(done, frames), what + " (scene " + Scene + ")");

        static T Find<T>(string name) where T : Component =>
            UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(t => t.name == name);

        [Fact]
        public void TheHomeButtonNavigatesToTheUsersGoToLocation()
        {
            Host.Scenes.Start();
            Run(() => UnityWebviewController.instance != null && UnityWebviewController.instance.m_Webview != null && !SceneLoader.instance.IsLoadingProcessActive
                && (UnityWebviewController.instance.m_Webview.currentUrl ?? "").Contains("/home_page.php"), "the non-member page");
            UnityWebviewController.instance.m_Webview.ReceiveMessage("unity://call/{\"action\":\"goLogin\"}");
            Run(() => Scene == "LoginPage" && Find<Button>("LoginButton") != null, "the login page");
            EngineLoop.RunFrames(2);
            Find<InputField>("InputFieldEmail").text = "kid@example.test";
            Find<InputField>("InputFieldPassword").text = "secret";
            Find<Button>("LoginButton").onClick.Invoke();
            Run(() => Scene == "StudentHomepageMain" && !SceneLoader.instance.IsLoadingProcessActive, "the student homepage");
            NavigationEventRequestedSC sent = null;
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => sent = c);
            // A tap on the nav bar's home button, through the tap handler the shell registered for it.
            Find<PointerEventHandler>("HomeButton").OnTapAction();
            Assert.Equal(CYDAVIK.DalneTia.UserData.UserDataManager.instance.GetUserGoToLocation(), sent.m_scene);
            Assert.Equal("StudentHomepageMain", sent.m_scene);
        }
    }
}
