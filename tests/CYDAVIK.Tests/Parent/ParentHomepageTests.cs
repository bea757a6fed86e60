using System;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.ParentHomePage;
using Server;
using UnityEngine;
using UnityEngine.UI;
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
            ServerStandIn server = App.StartAsStudent();
            server.SetAnswer("api/homepage_build_parent", "{ \"success\": true, \"payload\": { \"featured_info\": { \"activity_info\": {}, \"prize_points\": 0 }," +
                " \"assessment_center_info\": { \"show_button\": \"FALSE\", \"has_access\": \"FALSE\" }, \"welcome_back_info\": null," +
                " \"whats_new_info\": { \"news_ids\": [42], \"news_info\": { \"42\": { \"news_id\": 42, \"title\": \"New songs\", \"html5_image\": \"news/42.png\"," +
                " \"link\": \"/html5/parents/news/42\" } } } } }");
            Transmitter.instance.Send(new NavigationEventRequestedSC("ParentHomepage"));
            App.Run(() => UnityEngine.Object.FindObjectsOfType<InputField>().Any(f => f.name == "PasswordInput"), "the password popup");
            EngineLoop.RunFrames(5);
            App.Find<InputField>("PasswordInput").text = "secret";
            App.Find<Button>("SendButton").onClick.Invoke();
            App.RunTo("ParentHomepage");
            // The carousel asks for each news item's picture at the CDN root.
            App.Run(() => server.Requests.Any(r => r.Path == "news/42.png"), "the news picture's request");
            string link = null;
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => link = c.m_scene);
            App.Find<Button>("WhatsNew").onClick.Invoke();
            Assert.Equal("/html5/parents/news/42", link);
        }
    }
}
