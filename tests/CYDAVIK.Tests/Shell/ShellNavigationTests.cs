using System;
using System.Linq;
using CYDAVIK.DalneTia.Webview;
using Server;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Shell
{
    /// <summary>The nav bar's Back and Search buttons, the options' privacy and printables.</summary>
    public class ShellNavigationTests : IDisposable
    {
        public ShellNavigationTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        static void Tap(string button) => App.Tap(App.Find(button).gameObject);

        [Fact]
        public void BackReturnsFromTheSiteMapToTheHomepage()
        {
            App.StartAsStudent();
            Pages.LandingPagesTests.OpenSiteMap();
            Tap("BackButton");
            App.RunTo("StudentHomepageMain");
        }

        /// <summary>Search, and the options' privacy and printables, open their site pages (the scene map's) in the webview.</summary>
        [Theory]
        [InlineData("SearchButton", "/html5/search")]
        [InlineData("PrivacyButton", "/html5/privacy?no_frame=1")]
        [InlineData("PrintablesButton", "/html5/printables")]
        public void SearchPrivacyAndPrintablesOpenTheirSitePages(string button, string page)
        {
            ServerStandIn server = App.StartAsStudent();
            if (button != "SearchButton") Tap("OptionsButton");
            Tap(button);
            App.Run(() => (UnityWebviewController.instance.m_Webview.currentUrl ?? "").EndsWith(page)
                && server.Requests.Any(r => "/" + r.Path == page.Split('?')[0]), "the site page " + page);
        }
    }
}
