using System;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Shell
{
    /// <summary>The nav bar's Back and Search buttons.</summary>
    public class ShellNavigationTests : IDisposable
    {
        public ShellNavigationTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        static void Tap(string button) => App.Find<PointerEventHandler>(button).OnTapAction();

        [Fact]
        public void BackReturnsFromTheSiteMapToTheHomepage()
        {
            App.StartAsStudent();
            Transmitter.instance.Send(new NavigationEventRequestedSC("SiteMap"));
            App.RunTo("SiteMap");
            Tap("BackButton");
            App.RunTo("StudentHomepageMain");
        }

        [Fact]
        public void SearchAsksForTheSearchPage()
        {
            App.StartAsStudent();
            string scene = null;
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => scene = c.m_scene);
            Tap("SearchButton");
            Assert.Equal("Search", scene);
        }
    }
}
