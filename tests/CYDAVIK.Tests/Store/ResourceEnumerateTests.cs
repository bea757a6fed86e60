/*
 * Tests that the start uses the endpoint paths and tracker cookie from the resource enumerate
 * answer. It rewrites the member_login path and the cookie value in the stored answer. Then it
 * checks that login goes to the new path only and that analytics events carry the new cookie.
 */
using System;
using System.IO;
using System.Linq;
using Server;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Store
{
    /// <summary>The resource enumerate answer as the start reads it: where each endpoint lives, and the tracker cookie analytics carry.</summary>
    public class ResourceEnumerateTests : IDisposable
    {
        public ResourceEnumerateTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        [Fact]
        public void TheStartCallsEndpointsWhereTheEnumerateAnswerPutsThemAndTagsAnalyticsWithItsCookie()
        {
            ServerStandIn server = App.Boot();
            string data = Path.Combine(AppContext.BaseDirectory, "ServerData");
            // Both Replace calls need the stored JSON to contain these exact texts; if either is
            // absent, the rewrite changes nothing and the assertions fail.
            server.SetAnswer("ws/default/Resource/Enumerate/init", File.ReadAllText(Path.Combine(data, "ws", "default", "Resource", "Enumerate", "init.json"))
                .Replace("\"member_login\": \"api/member_login\"", "\"member_login\": \"api/v9/member_login\"").Replace("\"value\": \"local\"", "\"value\": \"cookie-42\""));
            // The login answer is served only at the rewritten path.
            server.SetAnswer("api/v9/member_login", File.ReadAllText(Path.Combine(data, "api", "member_login.json")));
            App.GoToLoginPage();
            App.Login("kid@example.test", "secret");
            App.RunTo("StudentHomepageMain");

            Assert.Contains(server.Requests, r => r.Path == "api/v9/member_login");
            // The default path is never asked, so the enumerate answer fully decides where login
            // goes.
            Assert.DoesNotContain(server.Requests, r => r.Path == "api/member_login");
            // log_event may be sent after the homepage loads, so this waits for it instead of
            // checking once.
            App.Run(() => server.Requests.Any(r => r.Path == "api/log_event" && r.Form["arguments"].Contains("\"track_cookie\": \"cookie-42\"")), "analytics with the cookie");
        }
    }
}
