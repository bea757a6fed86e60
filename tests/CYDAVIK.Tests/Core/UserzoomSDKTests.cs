using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Deeplink.V1;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Core
{
    public class UserzoomSDKTests
    {
        public UserzoomSDKTests() { EngineLoop.Reset(); }

        [Fact]
        public void AResearchInvitationLinkIsHandedToTheSdkThatOutlivesTheScenes()
        {
            App.StartAsStudent();
            var faults = App.Logged();
            int navigations = 0;
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => navigations++);
            // The first scene's SDK object, still there on the homepage.
            Assert.Equal("UserzoomSDK", UserzoomSDK.instance.name);
            DeepLinkReceiver.Instance.OnDeepLinkMessage("userzoom://invite?study=1");
            EngineLoop.RunFrames(5);
            // The app-specific link is consumed: no error, no navigation.
            Assert.Empty(faults);
            Assert.Equal(0, navigations);
        }
    }
}
