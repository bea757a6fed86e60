using System;
using System.Linq;
using CYDAVIK.PA.V3;
using CYDAVIK.Tests.Assessments;
using Server;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Parent
{
    /// <summary>The parent homepage from the assessment center's Parent Home crumb: the password popup, parent_validate_password, the parent homepage.</summary>
    public class ParentGateTests : IDisposable
    {
        public ParentGateTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        /// <summary>
        /// From the dashboard's Assessments tile to the center, whose Parent Home crumb asks for the password again: typed and sent, with the
        /// test's answers.
        /// </summary>
        internal static ServerStandIn EnterParentPassword(string password, params string[] answers)
        {
            ServerStandIn server = ParentDashboardTests.OpenAssessments(answers);
            App.Run(() => UnityEngine.Object.FindObjectOfType<PAContext>() != null && UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>().Any(t => t.text == "Parent Home"), "the center's crumbs");
            EngineLoop.RunFrames(10);
            App.Tap(UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>().First(t => t.text == "Parent Home").GetComponentInParent<Button>().gameObject);
            ParentDashboardTests.EnterPassword(password);
            App.Run(() => server.Requests.Count(r => r.Path == "api/parent_validate_password") == 2, "the password check");
            return server;
        }

        [Fact]
        public void TheRightPasswordOpensTheParentHomepage()
        {
            // The account's own password (the one it logged in with).
            ServerStandIn server = EnterParentPassword("secret");
            Assert.Equal("[\"secret\"]", server.Requests.Last(r => r.Path == "api/parent_validate_password").Form["arguments"]);
            App.RunTo("ParentHomepage");
            // The page's loader asks for its build after the password passed.
            App.Run(() => server.Requests.FindLastIndex(r => r.Path == "api/homepage_build_parent")
                > server.Requests.FindLastIndex(r => r.Path == "api/parent_validate_password"), "the parent homepage's build request");
        }

        [Fact]
        public void AWrongPasswordShowsTheErrorAndStaysAtTheCenter()
        {
            EnterParentPassword("wrong");
            App.Run(() => UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>().Any(t => t.name == "ErrorText" && t.gameObject.activeSelf), "the error text");
            EngineLoop.RunFrames(30);
            Assert.Equal("AssessmentsMain", App.Scene);
        }
    }
}
