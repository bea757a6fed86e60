using System;
using System.IO;
using CYDAVIK.DalneTia.AppInit;
using Server;
using TMPro;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Pages
{
    /// <summary>The loading screen after login: its fun facts, refreshed from the server's Loading_Scene file and kept for next time.</summary>
    public class LoadingScreenTests : IDisposable
    {
        public LoadingScreenTests() { EngineLoop.Reset(); }

        public void Dispose() => EngineLoop.Reset();

        [Fact]
        public void TheFactsAreRefreshedFromTheServerAndKeptAndTheScreenClosesAfterTheUpdate()
        {
            // The stand-in's facts file, which its asset list names.
            string Facts = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ServerData", "facts", "loading_facts.json"));
            PlayerPrefs.DeleteKey("LoadingSceneFacts");
            ServerStandIn server = App.Boot();
            App.GoToLoginPage();
            App.Login("kid@example.test", "secret");
            App.Run(() => UpdaterProgressBar.instance != null, "the loading screen");
            UpdaterProgressBar bar = UpdaterProgressBar.instance;
            // A built-in fact shows while the server's file is fetched.
            Assert.False(string.IsNullOrEmpty(bar.GetComponentInChildren<TextMeshProUGUI>().text));
            App.Run(() => PlayerPrefs.GetString("LoadingSceneFacts", "") == Facts, "the facts kept for next time");
            App.RunTo("StudentHomepageMain");
            Assert.False(bar.transform.parent.gameObject.activeSelf);
        }
    }
}
