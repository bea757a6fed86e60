using System;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Webview;
using Server;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Parent
{
    /// <summary>The parent homepage behind the password: its what's-new carousel built from the server's news, each leading to its link.</summary>
    public class ParentHomepageTests : IDisposable
    {
        public ParentHomepageTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        [Fact]
        public void TheWhatsNewCarouselLeadsToTheNewsLink()
        {
            // The stand-in's news: Assessments, then New songs.
            ServerStandIn server = ParentGateTests.EnterParentPassword("secret");
            int before = server.Requests.Count;
            App.RunTo("ParentHomepage");
            // The carousel asks for each news item's picture at the CDN root.
            App.Run(() => server.Requests.Skip(before).Any(r => r.Path == "art/math.png") && server.Requests.Skip(before).Any(r => r.Path == "art/music.png"), "the news pictures' requests");
            App.Run(() => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == "Carousel" && t.childCount == 2), "a dot for each news item");
            string link = null;
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => link = c.m_scene);
            // The right arrow turns to the second item, whose page the tap opens.
            App.Tap(App.Find("ArrowButtonR").gameObject);
            EngineLoop.RunFrames(30);
            App.Tap(App.Find("WhatsNew").gameObject);
            Assert.Equal("/html5/parents/news/2", link);
            App.Run(() => App.Scene == "GenericEmptyWebview" && UnityWebviewController.instance.m_Webview.currentUrl.EndsWith("/html5/parents/news/2"), "the news page");
        }

        /// <summary>The page's sounds list (get_assets) fails: the page is shown all the same.</summary>
        [Fact]
        public void ThePageShowsWhenItsSoundsListFails()
        {
            ServerStandIn server = ParentGateTests.EnterParentPassword("secret");
            server.SetAnswer("api/unity_get_assets", "-");
            App.RunTo("ParentHomepage");
            App.Run(() => UnityEngine.Object.FindObjectOfType<CYDAVIK.DalneTia.ParentHomePage.ParentHomepage>() != null, "the parent homepage");
        }
    }
}
