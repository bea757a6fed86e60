using CYDAVIK.UI.V1;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Homepage
{
    /// <summary>The loading indicator the pages share: each page's lock keeps it on until that page lets go.</summary>
    public class LoadingIndicatorTests
    {
        public LoadingIndicatorTests() { EngineLoop.Reset(); App.Boot(); EngineLoop.RunFrame(); }

        /// <summary>Two locks: the indicator stays while either holds, a hide without a lock does not override them.</summary>
        [Fact]
        public void TheIndicatorStaysOnWhileAnyLockHolds()
        {
            var indicator = LoadingIndicatorHandler.instance;
            indicator.ShowProgressIndicator(true, "StudentHomepage");
            indicator.ShowProgressIndicator(true, "MyLessons");
            indicator.ShowProgressIndicator(false, "StudentHomepage");
            indicator.ShowProgressIndicator(false);
            Assert.True(indicator.IsShowing());
            indicator.ShowProgressIndicator(false, "MyLessons");
            Assert.False(indicator.IsShowing());
        }

        /// <summary>Shown without a lock, the indicator goes while the app is in the background and comes back with it.</summary>
        [Fact]
        public void TheIndicatorComesBackWhenTheAppReturns()
        {
            var indicator = LoadingIndicatorHandler.instance;
            indicator.ShowProgressIndicator(true);
            EngineLoop.SetPaused(true);
            Assert.False(indicator.IsShowing());
            EngineLoop.SetPaused(false);
            Assert.True(indicator.IsShowing());
        }

        /// <summary>A lock taken with a timeout lets go by itself once the time has passed.</summary>
        [Fact]
        public void ATimedLockLetsGoByItself()
        {
            var indicator = LoadingIndicatorHandler.instance;
            indicator.ShowProgressIndicatorWithTimeout("page", 1f);
            EngineLoop.RunFrames(20);
            Assert.True(indicator.IsShowing());
            EngineLoop.RunFrames(20);
            Assert.False(indicator.IsShowing());
        }
    }
}
