/*
 * Tests how the assessment scene chooses its first view from its navigation parameters. Enter
 * either opens the scene from the dashboard tile with no parameter, or boots, installs the
 * answers, logs in and sends a NavigationEventRequestedSC with one key and value from the student
 * homepage. No key shows the center home, AssessmentId starts that assessment, cid starts an
 * activity, and SkillIndex opens My Activity for the assessment. Activity and WithActivity are
 * results answers, and the second adds one lesson activity to the first by Replace. The engine
 * loop is reset around every test.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CYDAVIK.Assessments.V1.MyActivity;
using CYDAVIK.Core.Synapse.V1;
using Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Assessments
{
    /// <summary>The assessment scene from the student homepage: its loader, the "asm" endpoints, the first zone view its parameters pick.</summary>
    public class AssessmentEntryTests : System.IDisposable
    {
        public AssessmentEntryTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        /// <summary>
        /// The name is matched against every Transform found, so any object with that name counts.
        /// </summary>
        static bool Exists(string name) => Object.FindObjectsOfType<Transform>().Any(t => t.name == name);

        /// <summary>
        /// The assessment scene with this test's answers: without a parameter from the dashboard's Assessments tile, with one (an AssessmentId,
        /// a SkillIndex, a cid: data no button carries) asked for from the student homepage.
        /// </summary>
        internal static ServerStandIn Enter(string key, string value, params string[] answers)
        {
            // With no key, the value is ignored and the answers go to the dashboard path instead.
            if (key == null) return ParentDashboardTests.OpenAssessments(answers);
            ServerStandIn server = App.Boot();
            // Answers come in pairs of endpoint name and JSON. An odd count makes answers[i + 1]
            // run past the end of the array.
            for (int i = 0; i < answers.Length; i += 2) server.SetAnswer("api/" + answers[i], answers[i + 1]);
            App.GoToLoginPage();
            App.Login("kid@example.test", "secret");
            App.RunTo("StudentHomepageMain");
            // The event is sent only after the homepage is reached, so the scene switch starts
            // from the student homepage.
            Transmitter.instance.Send(new NavigationEventRequestedSC("AssessmentsMain", new Dictionary<string, string> { { key, value } }, false));
            return server;
        }

        [Fact]
        public void WithoutParametersTheAssessmentSceneOpensTheAssessmentCenterHome()
        {
            ServerStandIn server = Enter(null, null);
            App.Run(() => Exists("ParentAssessmentCenter"), "the assessment center home view");
            // The center home opens inside AssessmentsMain, not in a scene of its own.
            Assert.Equal("AssessmentsMain", App.Scene);
            // The stand-in's center: one grade with its full assessment.
            App.Run(() => Object.FindObjectOfType<CYDAVIK.PA.V4.Center.AssessmentListElementUnStarted>() != null, "the center's assessment");
            Assert.Equal("Kindergarten Full", Object.FindObjectOfType<CYDAVIK.PA.V4.Center.AssessmentListElementUnStarted>().transform.Find("_assessmentTitleLabel").GetComponent<TMPro.TMP_Text>().text);
            // Entering the scene also starts the asm resource enumeration and asks for the
            // member's info.
            Assert.Contains(server.Requests, r => r.Path == "ws/asm/Resource/Enumerate/init");
            Assert.Contains(server.Requests, r => r.Path == "api/assessment_get_member_info");
        }

        [Fact]
        public void AnAssessmentIdStartsThatAssessmentForTheMember()
        {
            // Assessment 7 is one of the child's in the center's data.
            ServerStandIn server = Enter("AssessmentId", "7", "user_get_assessment_center_home_info", AssessmentCenterTests.Home);
            App.Run(() => server.Requests.Any(r => r.Path == "api/user_start_assessment"), "the assessment's start");
            // The start request carries the child, 1001, and then the given assessment, 7.
            Assert.StartsWith("[\"1001\",7", server.Requests.First(r => r.Path == "api/user_start_assessment").Form["arguments"]);
            // The assessment experience replaces the center, so the center home is never built.
            Assert.True(Exists("AssessmentExperience"));
            Assert.False(Exists("ParentAssessmentCenter"));
        }

        [Fact]
        public void ACidStartsTheAssessmentActivity()
        {
            ServerStandIn server = Enter("cid", "4401");
            App.Run(() => server.Requests.Any(r => r.Path == "api/user_start_activity"), "the activity's start");
            // The cid appears in the start arguments, and the center is skipped.
            Assert.Contains("4401", server.Requests.First(r => r.Path == "api/user_start_activity").Form["arguments"]);
            Assert.False(Exists("ParentAssessmentCenter"));
        }

        /// <summary>The child's results: "Letters" (a skill of the Reading group in Kindergarten) taken once, 8 of 10 right.</summary>
        const string Activity = "{ \"success\": true, \"payload\": { \"master_group_ids\": [10], \"group_ids\": [10, 11], \"assessment_ids\": [8], " +
            "\"group_info\": { \"10\": { \"assessment_group_name\": \"Kindergarten\", \"children\": [11] }, \"11\": { \"assessment_group_name\": \"Reading\", \"children\": [] } }, " +
            "\"group_assessments\": { \"11\": [8] }, \"assessment_info\": { \"8\": { \"assessment_id\": 8, \"assessment_scope\": \"skill\", \"assessment_name\": \"Letters\", " +
            "\"assessment_instance_status\": \"COMPLETED\", \"assessment_instance_id\": 55 } }, \"skill_results\": { \"assessment_instances\": { \"8\": [55] }, " +
            "\"instance_info\": { \"55\": { \"assessment_instance_id\": 55, \"assessment_id\": 8, \"skill_results\": { \"300\": { \"total_questions\": 10, " +
            "\"total_correct_responses\": 8, \"percentage\": 80, \"proficiency_level\": 3 } } } } }, \"recommended_lessons\": { \"assessment_skills\": { \"8\": [\"300\"] } }, " +
            "\"activity_data\": {} } }";

        [Fact]
        public void ASkillIndexOpensMyActivityForThatAssessmentWithItsScore()
        {
            // SkillIndex 8 selects the Letters assessment in Activity.
            ServerStandIn server = Enter("SkillIndex", "8", "user_get_assessment_activity_info", Activity);
            App.Run(() => Object.FindObjectOfType<MyActivityActivityScoreElement>() != null, "the my activity skill page");
            Assert.StartsWith("[\"1001\",", server.Requests.First(r => r.Path == "api/user_get_assessment_activity_info").Form["arguments"]);
            // "80%" comes from the percentage of instance 55's skill 300.
            Assert.Equal("80%", Object.FindObjectOfType<MyActivityActivityScoreElement>().transform.Find("Percent").GetComponent<TMPro.TMP_Text>().text);
            // Only the labels whose grandparent is named Left make up the breadcrumb trail.
            Assert.Equal(new[] { "Parent Home", "Assessment Center", "My Activities", "Letters" },
                App.Find("MyActivityMain").GetComponentsInChildren<TMPro.TextMeshProUGUI>().Where(t => t.transform.parent.parent.name == "Left").Select(t => t.text).ToArray());
            Assert.False(Exists("ParentAssessmentCenter"));
        }

        [Fact]
        public void APhoneIsSentToTheParentDashboardInstead()
        {
            App.StartAsStudent();
            // A 640 by 360 screen counts as a phone for this check.
            Screen.SetResolution(640, 360, true);
            // On a phone no button leads to the assessments (the dashboard's tile shows a notice, the options hide theirs): a link does.
            Transmitter.instance.Send(new NavigationEventRequestedSC("AssessmentsMain"));
            // The parent dashboard asks for the parent password first.
            App.Run(() => Object.FindObjectsOfType<InputField>().Any(f => f.name == "PasswordInput"), "the parent password for the dashboard");
            // The request is diverted, so the scene stays on the student homepage while the parent
            // password is asked for.
            Assert.Equal("StudentHomepageMain", App.Scene);
        }

        /// <summary>The same results with one lesson activity assigned for the skill.</summary>
        static readonly string WithActivity = Activity.Replace("\"recommended_lessons\": { \"assessment_skills\": { \"8\": [\"300\"] } }, \"activity_data\": {}",
            "\"recommended_lessons\": { \"assessment_skills\": { \"8\": [\"300\"] }, \"skill_lessons\": { \"300\": [500] }, \"lesson_activities\": { \"500\": [900] }, " +
            "\"activity_info\": { \"900\": { \"id\": 900, \"icontext\": \"Letter Song\", \"icon\": \"song.png\", \"url\": \"LetterSong\" } }, " +
            "\"user_lesson_info\": { \"500\": { \"lesson_id\": 500, \"member_lesson_id\": 777 } } }, \"activity_data\": { \"assessment_activities\": { \"8\": [900] } }");

        [Fact]
        public void WithoutASubscriptionTheLessonActivityShowsTheMembershipWarning()
        {
            Enter("SkillIndex", "8", "user_get_assessment_activity_info", WithActivity);
            App.Run(() => Object.FindObjectOfType<MyActivityActivityListElement>() != null, "the skill's activity");
            // The listener is added once the list is shown, so it records only the scene requests
            // that come after that point.
            var asked = new List<string>();
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked.Add(c.m_scene));
            EngineLoop.RunFrames(10);
            var row = Object.FindObjectOfType<MyActivityActivityListElement>();
            // The label is the activity's icontext.
            Assert.Equal("Letter Song", row.Label);
            App.Tap(row.transform.Find("_button").gameObject);
            EngineLoop.RunFrames(10);
            // Without a subscription, the tap requests no scene and shows the Subscribe warning
            // instead.
            Assert.Empty(asked);
            Assert.Equal("Subscribe", Object.FindObjectOfType<CYDAVIK.PA.V3.AssessmentCenterWarningModal>().transform.Find("m_title").GetComponent<Text>().text);
        }

        [Fact]
        public void ASubscribersLessonActivityOpensWithTheAssessmentCookiesSetFirst()
        {
            // A second pair of answers makes the child a subscriber.
            Enter("SkillIndex", "8", "user_get_assessment_activity_info", WithActivity,
                "user_get_subscription_info", "{ \"success\": true, \"payload\": { \"is_subscribed\": true } }");
            App.Run(() => Object.FindObjectOfType<MyActivityActivityListElement>() != null, "the skill's activity");
            string cookiesThen = null;
            NavigationEventRequestedSC asked = null;
            // The cookie is read inside the listener, at the moment the navigation is requested.
            // Finding the cookies there proves they were set before the navigation.
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => { asked = c; cookiesThen = UniWebViewPlugin.GetCookie("kidlearn.example"); });
            EngineLoop.RunFrames(10);
            App.Tap(Object.FindObjectOfType<MyActivityActivityListElement>().transform.Find("_button").gameObject);
            App.Run(() => asked != null, "the lesson's activity");
            Assert.Equal("LetterSong", asked.m_scene);
            // The lesson activity is asked to return to the assessment page with the same
            // SkillIndex.
            Assert.Equal("/html5/assessment", asked.m_parameters["continueTo"]);
            Assert.Equal("8", asked.m_parameters["SkillIndex"]);
            // The member_lesson_id cookie must match the parameter sent with the navigation, so
            // both carry the same lesson.
            foreach (string cookie in new[] { "pageArea=assessment center", "lastactivityarea=parentAssessment", "member_lesson_id=" + asked.m_parameters["member_lesson_id"], "continueTo=/html5/assessment" })
                Assert.Contains(cookie, cookiesThen);
        }
    }
}
