using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace CYDAVIK.Tests.Core
{
    public class UserzoomSDKTests
    {
        public UserzoomSDKTests() { EngineLoop.Reset(); }

        [Fact]
        public void FirstInstanceStaysTheHandleAcrossSceneLoadsAndACopyIsReported()
        {
            List<string> errors = new List<string>();
            Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Error) errors.Add(text); };
            SceneManager.RegisterScene("UserzoomTestScene", () => new GameObject("SceneObject"));

            UserzoomSDK first = new GameObject("sdk").AddComponent<UserzoomSDK>();
            SceneManager.LoadScene("UserzoomTestScene");
            EngineLoop.RunFrame();
            UserzoomSDK second = new GameObject("copy").AddComponent<UserzoomSDK>();

            Assert.Same(first, UserzoomSDK.instance);
            Assert.True(first != null);
            Assert.Equal("UserzoomSDK", first.name);
            Assert.Equal(new[] { "multiple UserZoomSDK instances" }, errors);
            Assert.True(second != null);
        }
    }
}
