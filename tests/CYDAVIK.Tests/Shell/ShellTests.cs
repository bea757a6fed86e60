using System;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Shell
{
    /// <summary>The shell's nav bar as the shell loader builds it at the start.</summary>
    public class ShellTests : IDisposable
    {
        public ShellTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        [Fact]
        public void TheHomeButtonNavigatesToTheUsersGoToLocation()
        {
            App.StartAsStudent();
            NavigationEventRequestedSC sent = null;
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => sent = c);
            // A tap on the nav bar's home button, whose tap handler the shell registered.
            App.Tap(App.Find("HomeButton").gameObject);
            Assert.Equal(CYDAVIK.DalneTia.UserData.UserDataManager.instance.GetUserGoToLocation(), sent.m_scene);
            Assert.Equal("StudentHomepageMain", sent.m_scene);
        }
    }
}
