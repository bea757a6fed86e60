/*
 * Tests the parent dashboard home and the parent pages around it by running the whole app against
 * a ServerStandIn, and supplies the internal helpers that other parent test classes use to get
 * there. LogIn boots a build, loads the test's endpoint answers and logs a student in.
 * OpenDashboard goes on through the options menu and the parent password and waits for the
 * dashboard's build. OpenParentPage walks from there to a named scene, calling itself for each
 * page on the way. Tests tap buttons found by name or hierarchy path and check scenes, visible
 * objects, the recorded requests, or the navigation and webview requests a Transmitter listener
 * collects.
 */
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.ParentDashboard.V1;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.DalneTia.Webview;
using Server;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Assessments
{
    /// <summary>The parent dashboard home behind the password: its build, the badges and the assessments tile's gate.</summary>
    public class ParentDashboardTests : System.IDisposable
    {
        /// <summary>
        /// Hierarchy path under the dashboard home to its grid of tiles; a tile's name is appended
        /// to it.
        /// </summary>
        const string Tiles = "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/ButtonWithParameters/";

        public ParentDashboardTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        /// <summary>
        /// The first live component of type T whose object has that name, or null when none is
        /// loaded.
        /// </summary>
        static T Live<T>(string name) where T : Component => Object.FindObjectsOfType<T>().FirstOrDefault(t => t.name == name);

        /// <summary>Whether a live button of that name takes taps (its page has wired it).</summary>
        internal static bool Ready(string name) => Live<PointerEventHandler>(name) != null;

        /// <summary>The password popup: the password typed and sent by the popup's button once the popup has shown.</summary>
        internal static void EnterPassword(string password)
        {
            App.Run(() => Live<InputField>("PasswordInput") != null && Live<Button>("SendButton") != null, "the password popup");
            // The popup wires its buttons once its body has loaded, a frame after it shows.
            EngineLoop.RunFrames(5);
            // The text is set on the field directly rather than typed.
            Live<InputField>("PasswordInput").text = password;
            App.Tap(Live<Button>("SendButton").gameObject);
        }

        /// <summary>After login, the options menu's Parent Dashboard button and the account's password, with the test's answers ("endpoint", json, …).</summary>
        internal static ServerStandIn OpenDashboard(params string[] answers) => OpenDashboard(App.Boot, null, answers);

        /// <summary>The same from the build <paramref name="boot"/> starts, with <paramref name="atHome"/> done on the student homepage first (e.g. the device turned into a phone).</summary>
        internal static ServerStandIn OpenDashboard(System.Func<ServerStandIn> boot, System.Action atHome, string[] answers)
        {
            // The answers are in place before login, so the dashboard's first requests already get
            // them.
            ServerStandIn server = LogIn(boot, answers);
            // Runs on the student homepage before the options are touched; a test changes the
            // screen resolution here.
            atHome?.Invoke();
            App.Run(() => Ready("OptionsButton"), "the options button");
            EngineLoop.RunFrames(10);
            App.Tap(App.Find("OptionsButton").gameObject);
            // The menu's button must be both wired and active in the hierarchy before it can take
            // the tap.
            App.Run(() => Ready("ParentDashboardButton") && Live<PointerEventHandler>("ParentDashboardButton").gameObject.activeInHierarchy, "the options' parent dashboard button");
            App.Tap(Live<PointerEventHandler>("ParentDashboardButton").gameObject);
            EnterPassword("secret");
            App.RunTo("ParentDashHome");
            // Waits for the home, at least three homepage_build_parent requests at the
            // ServerStandIn, and a wired Assessments tile, so every test starts from a built
            // dashboard.
            App.Run(() => Object.FindObjectOfType<ParentDashboardHome>() != null && server.Requests.Count(r => r.Path == "api/homepage_build_parent") >= 3
                && Object.FindObjectOfType<ParentDashboardHome>().transform.Find(Tiles + "Assessments").GetComponent<PointerEventHandler>() != null, "the dashboard's build");
            EngineLoop.RunFrames(10);
            return server;
        }

        /// <summary>The build <paramref name="boot"/> starts, with the test's answers, logged in on the student homepage.</summary>
        static ServerStandIn LogIn(System.Func<ServerStandIn> boot, string[] answers)
        {
            ServerStandIn server = boot();
            // Answers come in endpoint/json pairs, each endpoint prefixed with "api/":
            // ("parent_get_billing_info", json) answers "api/parent_get_billing_info"; an odd
            // count throws on answers[i + 1].
            for (int i = 0; i < answers.Length; i += 2) server.SetAnswer("api/" + answers[i], answers[i + 1]);
            App.GoToLoginPage();
            // Logs in with the same password that EnterPassword later gives the parent popup.
            App.Login("kid@example.test", "secret");
            App.RunTo("StudentHomepageMain");
            return server;
        }

        /// <summary>
        /// A parent page the way the parent reaches it from the dashboard: My Account (its tile), Customer Support (My Account's), the FAQs
        /// (Customer Support's), Billing (My Account's Membership, then its Billing), the children (the Settings tile of a family with children),
        /// the settings (the first child's card, Student), the teacher and the learning path (the settings' buttons), the time limit (its name).
        /// </summary>
        internal static ServerStandIn OpenParentPage(string scene, params string[] answers) => OpenParentPage(App.Boot, scene, answers);

        /// <summary>The same in the build <paramref name="boot"/> starts.</summary>
        internal static ServerStandIn OpenParentPage(System.Func<ServerStandIn> boot, string scene, string[] answers)
        {
            ServerStandIn server;
            // Each case reaches the page before it by calling this method again, and that call
            // ends in App.RunTo for its own scene; so ParentFAQs goes through
            // ParentCustomerSupport, ParentMyAccount and the dashboard, waiting for each scene
            // before the next tap.
            switch (scene)
            {
                // Dashboard tiles are tapped at once, because OpenDashboard has already waited for
                // the tiles to be wired.
                case "ParentMyAccount": server = OpenDashboard(boot, null, answers); Tap("MyAccount"); break;
                case "ParentCustomerSupport": server = OpenParentPage(boot, "ParentMyAccount", answers); TapWhenReady("CustomerSupport"); break;
                case "ParentFAQs": server = OpenParentPage(boot, "ParentCustomerSupport", answers); TapWhenReady("FAQ"); break;
                case "ParentDashMyAccountBilling":
                    server = OpenParentPage(boot, "ParentMyAccount", answers);
                    TapWhenReady("Membership");
                    App.Run(() => Object.FindObjectOfType<ParentMembershipPage>() != null, "the membership page");
                    // Billing is looked up once on the membership page and then polled until its
                    // handler has been added.
                    Transform billing = Object.FindObjectOfType<ParentMembershipPage>().transform.Find("Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/GroupedPageButton/Billing");
                    App.Run(() => billing.GetComponent<PointerEventHandler>() != null, "the membership's billing button");
                    Tap(billing);
                    break;
                case "ParentSelectChildPage": server = OpenDashboard(boot, null, answers); Tap("Settings"); break;
                case "ParentSettings":
                    server = OpenParentPage(boot, "ParentSelectChildPage", answers);
                    // The child with account id 1001 is the one whose settings open; its card must
                    // exist before its button is tapped.
                    App.Run(() => Object.FindObjectsOfType<ChildCard>().Any(c => c.AccountId == "1001"), "the child's card");
                    EngineLoop.RunFrames(10);
                    // Single fails the test if more than one card carries that id.
                    App.Tap(Object.FindObjectsOfType<ChildCard>().Single(c => c.AccountId == "1001").GetButton().gameObject);
                    break;
                case "ParentTeacherSelecting": server = OpenParentPage(boot, "ParentSettings", answers); TapWhenReady("TeacherButton"); break;
                case "ParentLearningPathLanding": server = OpenParentPage(boot, "ParentSettings", answers); TapWhenReady("LearningPathLevelButton"); break;
                // The time limit page: only the options' Time Limit button names it, and the options show it to no account.
                case "ParentTimeLimitPage": server = LogIn(boot, answers); Transmitter.instance.Send(new NavigationEventRequestedSC(scene)); EnterPassword("secret"); break;
                // Any other scene name has no route and fails the test.
                default: throw new System.ArgumentException("no way in to " + scene);
            }
            // Every route ends by waiting for the scene it was asked for.
            App.RunTo(scene);
            return server;
        }

        /// <summary>The dashboard's Assessments tile of an account with the assessments' subscription, with the test's answers: the assessment scene.</summary>
        internal static ServerStandIn OpenAssessments(params string[] answers)
        {
            // The assessment subscription answer goes ahead of the caller's answers, so the
            // Assessments tile finds an active subscription.
            ServerStandIn server = OpenDashboard(new[] { "parent_get_subscription_info", AssessmentSubscription }.Concat(answers).ToArray());
            Tap("Assessments");
            App.RunTo("AssessmentsMain");
            return server;
        }

        /// <summary>A page's button of that name, tapped once the page has wired it.</summary>
        internal static void TapWhenReady(string name)
        {
            App.Run(() => Ready(name), "the button " + name);
            // A button takes the next tap after its tap rate (half a second).
            EngineLoop.RunFrames(20);
            // Taps the first live handler of that name.
            Tap(Live<PointerEventHandler>(name).transform);
        }

        /// <summary>
        /// The dashboard build answer with the My Account and Assessments badge counts; Build(150,
        /// 5) gives 150 and 5, which the badges show as "99+" and "5".
        /// </summary>
        internal static string Build(int account, int assessments) =>
            "{ \"success\": true, \"payload\": { \"show_dashboard_intro\": false, \"notifications\": { \"my_account\": { \"total_notifications\": " + account +
            " }, \"assessments\": { \"total_notifications\": " + assessments + " } } } }";

        /// <summary>A tile of the dashboard.</summary>
        internal static void Tap(string tile) => Tap(Object.FindObjectOfType<ParentDashboardHome>().transform.Find(Tiles + tile));

        internal static void Tap(Transform button) => App.Tap(button.gameObject);

        /// <summary>Waits until the webview has loaded the page at that path and the stand-in answered it.</summary>
        internal static void PageLoads(string path)
        {
            // Stays null until a load whose URL contains the path completes, then holds that
            // load's success flag.
            bool? loaded = null;
            UnityWebviewController.instance.m_Webview.OnLoadComplete += (view, ok, error) => { if (view.currentUrl.Contains(path)) loaded = ok; };
            App.Run(() => loaded != null, "the page " + path);
            // A load that completed without success fails here, with the path as the message.
            Assert.True(loaded, "the page " + path);
        }

        [Fact]
        public void TheDashboardShowsTheBadgeCountsOfItsBuild()
        {
            OpenDashboard("homepage_build_parent", Build(150, 5));
            Transform home = Object.FindObjectOfType<ParentDashboardHome>().transform;
            // Polls until the assessments badge shows the build's count before the other badge is
            // checked.
            App.Run(() => home.Find(Tiles + "Assessments/NotificationIcon/Image/number").GetComponent<TextMeshProUGUI>().text == "5", "the badges");
            Assert.True(home.Find(Tiles + "MyAccount/NotificationIcon").gameObject.activeSelf);
            // 150 is above what the badge shows, so it reads "99+".
            Assert.Equal("99+", home.Find(Tiles + "MyAccount/NotificationIcon/Image/number").GetComponent<TextMeshProUGUI>().text);
        }

        [Fact]
        public void WithoutNotificationsTheBadgesStayHidden()
        {
            OpenDashboard("homepage_build_parent", Build(0, 0));
            Transform home = Object.FindObjectOfType<ParentDashboardHome>().transform;
            // Zero counts hide both badges; the wait covers the account badge, and the other is
            // then checked at once.
            App.Run(() => !home.Find(Tiles + "MyAccount/NotificationIcon").gameObject.activeSelf, "the account badge hidden");
            Assert.False(home.Find(Tiles + "Assessments/NotificationIcon").gameObject.activeSelf);
        }

        [Fact]
        public void BackOnTheDashboardGoesToTheStudentHomepage()
        {
            OpenDashboard("homepage_build_parent", Build(0, 0));
            // The device's back on the dashboard leaves for the student homepage.
            App.Back();
            App.RunTo("StudentHomepageMain");
        }

        [Fact]
        public void TheAssessmentsTileWithoutAccessOpensThePurchasePage()
        {
            // No subscription answer is set, so the account has no assessments access.
            ServerStandIn server = OpenDashboard("homepage_build_parent", Build(0, 0));
            var urls = new List<string>();
            Transmitter.instance.AddListener<LoadWebviewPopupSC>(c => urls.Add(c.popupUrl));
            Tap("Assessments");
            App.Run(() => urls.Count > 0, "the purchase popup");
            // The popup is asked for with the purchase page's address, and that page must then
            // load in the webview.
            Assert.StartsWith("/html5/popups/assessment_purchase?no_frame=1", urls[0]);
            PageLoads("/html5/popups/assessment_purchase?");
            // The tile asked the ServerStandIn for the subscription, and the scene stays on the
            // dashboard.
            Assert.Contains(server.Requests, r => r.Path == "api/parent_get_subscription_info");
            Assert.Equal("ParentDashHome", App.Scene);
        }

        [Fact]
        public void TheAssessmentsTileWithAnAssessmentSubscriptionOpensTheAssessments()
        {
            OpenAssessments("homepage_build_parent", Build(0, 0));
            App.Run(() => Object.FindObjectsOfType<Transform>().Any(t => t.name == "ParentAssessmentCenter"), "the assessment center");
        }

        [Fact]
        public void TheMyAccountTileOpensMyAccount()
        {
            OpenDashboard("homepage_build_parent", Build(0, 0));
            Tap("MyAccount");
            App.RunTo("ParentMyAccount");
            App.Run(() => Object.FindObjectOfType<ParentMyAccountPage>() != null, "my account");
        }

        [Fact]
        public void TheCurriculumTileOpensTheOverviewAndALevelOpensItsDetailsAtThatLevel()
        {
            OpenDashboard("homepage_build_parent", Build(0, 0));
            Tap("Curriculum");
            App.RunTo("ParentCurriculumLanding");
            // Level2 must be wired before it is tapped.
            App.Run(() => Object.FindObjectOfType<ParentCurriculumLandingPage>() != null && App.Find("Level2").GetComponent<PointerEventHandler>() != null, "the curriculum overview");
            EngineLoop.RunFrames(20);
            Tap(App.Find("Level2"));
            App.RunTo("ParentCurriculumLevels");
            App.Run(() => Object.FindObjectOfType<ParentCurriculumLevelsRootPage>() != null && App.Find("LeftChevron").GetComponent<PointerEventHandler>() != null, "the level's details");
            var levels = Object.FindObjectOfType<ParentCurriculumLevelsRootPage>();
            EngineLoop.RunFrames(20);
            // The details open at the level tapped, page 2; the left chevron takes them to page 1
            // and hides itself there.
            Assert.Equal(2, levels.CurrentPage);
            Transform left = App.Find("LeftChevron");
            Tap(left);
            Assert.Equal(1, levels.CurrentPage);
            Assert.False(left.gameObject.activeSelf);
        }

        const string AssessmentSubscription = "{ \"success\": true, \"payload\": { \"subscription_info\": { \"subscription_trial\": false }, " +
            "\"assessment_info\": { \"subscription_status\": \"active\" } } }";

        [Fact]
        public void OnAPhoneTheAssessmentsTileShowsThatAssessmentsAreForTablets()
        {
            // The 640 by 360 resolution is set on the student homepage, so the dashboard opens on
            // a phone-sized screen.
            ServerStandIn server = OpenDashboard(App.Boot, () => Screen.SetResolution(640, 360, true), new[] { "homepage_build_parent", Build(0, 0) });
            // Even with an active subscription, the phone-sized screen gets the availability
            // popup.
            server.SetAnswer("api/parent_get_subscription_info", AssessmentSubscription);
            var asked = new List<string>();
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked.Add(c.m_scene));
            Tap("Assessments");
            App.Run(() => Object.FindObjectOfType<ParentDashboardAssessmentAvailabilityPopup>() != null, "the phone's notice");
            // No navigation was requested, and the scene stays the dashboard.
            Assert.Empty(asked);
            Assert.Equal("ParentDashHome", App.Scene);
        }

        /// <summary>The child's results: "Letters" (a skill of the Reading group in Kindergarten), taken.</summary>
        const string Activity = "{ \"success\": true, \"payload\": { \"master_group_ids\": [10], \"group_ids\": [10, 11], \"assessment_ids\": [8], " +
            "\"group_info\": { \"10\": { \"assessment_group_name\": \"Kindergarten\", \"children\": [11] }, \"11\": { \"assessment_group_name\": \"Reading\", \"children\": [] } }, " +
            "\"group_assessments\": { \"11\": [8] }, \"assessment_info\": { \"8\": { \"assessment_id\": 8, \"assessment_scope\": \"skill\", \"assessment_name\": \"Letters\", " +
            "\"assessment_instance_status\": \"COMPLETED\", \"assessment_instance_id\": 55 } }, \"skill_results\": { \"assessment_instances\": {} }, " +
            "\"recommended_lessons\": { \"assessment_skills\": {} }, \"activity_data\": {} } }";

        /// <summary>From the dashboard's Assessments tile to the center, and from its grade's My Activity button to that grade's group.</summary>
        static CYDAVIK.Assessments.V1.MyActivity.MyActivityGroupElement OpenMyActivity(ServerStandIn server, string activity)
        {
            // All three answers are set before the tile is tapped: subscription, center home and
            // activity.
            server.SetAnswer("api/parent_get_subscription_info", AssessmentSubscription);
            server.SetAnswer("api/user_get_assessment_center_home_info", AssessmentCenterTests.Home);
            server.SetAnswer("api/user_get_assessment_activity_info", activity);
            Tap("Assessments");
            App.RunTo("AssessmentsMain");
            App.Run(() => Object.FindObjectOfType<CYDAVIK.PA.V4.Center.AssessmentListElementGradeLevel>() != null, "the center's grade");
            EngineLoop.RunFrames(10);
            App.Tap(App.Child(Object.FindObjectOfType<CYDAVIK.PA.V4.Center.AssessmentListElementGradeLevel>().transform, "_myActivityButton"));
            App.Run(() => Object.FindObjectOfType<CYDAVIK.Assessments.V1.MyActivity.MyActivityAssessmentListElementShell>() != null, "my activity's assessments");
            // The grade's group element, returned once the assessments' rows exist.
            return Object.FindObjectOfType<CYDAVIK.Assessments.V1.MyActivity.MyActivityGroupElement>();
        }

        [Fact]
        public void AGradesMyActivityButtonOpensMyActivityWithThatGradesAssessments()
        {
            ServerStandIn server = OpenDashboard("homepage_build_parent", Build(0, 0));
            var grade = OpenMyActivity(server, Activity);
            // "Kindergarten" is group 10's name, and the list holds one row per assessment, named
            // after it.
            Assert.Equal("Kindergarten", grade.GroupNameLabel);
            Assert.Equal(new[] { "Letters" }, grade.ListContent.Cast<Transform>().Select(t => t.name).ToArray());
            // The activity request's first argument is the child's account id, 1001.
            Assert.StartsWith("[\"1001\",", server.Requests.First(r => r.Path == "api/user_get_assessment_activity_info").Form["arguments"]);
        }

        [Fact]
        public void MyActivityAsksAgainAfterAFailedLoad()
        {
            ServerStandIn server = OpenDashboard("homepage_build_parent", Build(0, 0));
            server.SetAnswer("api/parent_get_subscription_info", AssessmentSubscription);
            server.SetAnswer("api/user_get_assessment_center_home_info", AssessmentCenterTests.Home);
            // The first activity answer fails.
            server.SetAnswer("api/user_get_assessment_activity_info", "{ \"success\": false }");
            // The grade is looked up anew on each call rather than kept.
            System.Func<Transform> grade = () => Object.FindObjectOfType<CYDAVIK.PA.V4.Center.AssessmentListElementGradeLevel>()?.transform;
            System.Func<int> asked = () => server.Requests.Count(r => r.Path == "api/user_get_assessment_activity_info");
            Tap("Assessments");
            App.Run(() => grade() != null, "the center's grade");
            EngineLoop.RunFrames(10);
            App.Tap(App.Child(grade(), "_myActivityButton"));
            App.Run(() => asked() > 0, "my activity's request");
            // Frames for the failed answer to settle, so that any later asks are counted against
            // the number taken next.
            EngineLoop.RunFrames(30);
            int before = asked();
            // Back to the center by the page's crumb, and to My Activity again: this time the answer comes.
            App.Tap(Object.FindObjectsOfType<Button>().First(b => b.gameObject.activeInHierarchy && b.GetComponentsInParent<Transform>().Any(t => t.name == "MyActivityHome(Clone)")
                && b.GetComponentInChildren<TextMeshProUGUI>()?.text == "Assessment Center").gameObject);
            server.SetAnswer("api/user_get_assessment_activity_info", Activity);
            // Waits for the grade to be found and active again before its button is tapped.
            App.Run(() => grade() != null && grade().gameObject.activeInHierarchy, "the center again");
            EngineLoop.RunFrames(10);
            App.Tap(App.Child(grade(), "_myActivityButton"));
            App.Run(() => Object.FindObjectOfType<CYDAVIK.Assessments.V1.MyActivity.MyActivityAssessmentListElementShell>() != null, "my activity's assessments", 600);
            // The second visit asked again instead of keeping the failed result.
            Assert.True(asked() > before);
        }

        [Fact]
        public void ClickingMostRecentOnAGradesSortingLineListsItsNewestAssessmentFirst()
        {
            // Letters taken in January, Numbers in February.
            string two = Activity.Replace("[8]", "[8, 9]").Replace("\"assessment_instance_id\": 55 }", "\"assessment_instance_id\": 55, \"timestamp_last_update\": \"2026-01-05 10:00:00\" }, " +
                "\"9\": { \"assessment_id\": 9, \"assessment_scope\": \"skill\", \"assessment_name\": \"Numbers\", \"assessment_instance_status\": \"COMPLETED\", " +
                "\"assessment_instance_id\": 56, \"timestamp_last_update\": \"2026-02-05 10:00:00\" }");
            var grade = OpenMyActivity(OpenDashboard("homepage_build_parent", Build(0, 0)), two);
            // Before sorting, the rows keep the order of the answer's assessment ids.
            Assert.Equal(new[] { "Letters", "Numbers" }, grade.ListContent.Cast<Transform>().Select(t => t.name).ToArray());
            // The finger on the first letter of the line's link "Most Recent" (link 0).
            var line = grade.transform.Find("_sortingAndFiltering/_linkProcessor").GetComponent<TextMeshProUGUI>();
            // The link is found by its id, and its first character's index selects that
            // character's info.
            TMP_CharacterInfo first = line.textInfo.characterInfo[line.textInfo.linkInfo.First(l => l.GetLinkID() == "0").linkTextfirstCharacterIndex];
            // The character's centre is the midpoint of its corners in the line's local space;
            // TransformPoint makes it a world point, and the line's own camera turns that into the
            // screen point that is tapped.
            App.Tap(line.gameObject, line.transform.Find("m_Camera").GetComponent<Camera>().WorldToScreenPoint(line.transform.TransformPoint((first.bottomLeft + first.topRight) / 2)));
            // Link 0 puts Numbers, the later update, ahead of Letters.
            App.Run(() => grade.ListContent.Cast<Transform>().Select(t => t.name).SequenceEqual(new[] { "Numbers", "Letters" }), "the newest first");
        }

        [Fact]
        public void ClickingMathOnAGradesFilteringLineKeepsOnlyItsMathSkillsAssessments()
        {
            // Letters under the grade's Literacy skill, Numbers under its Math skill.
            string two = Activity.Replace("\"group_ids\": [10, 11]", "\"group_ids\": [10, 11, 12]").Replace("\"children\": [11] }", "\"children\": [11, 12] }")
                .Replace("\"Reading\", \"children\": [] }", "\"Literacy\", \"children\": [] }, \"12\": { \"assessment_group_name\": \"Math\", \"children\": [] }")
                .Replace("\"11\": [8] }", "\"11\": [8], \"12\": [9] }").Replace("\"assessment_ids\": [8]", "\"assessment_ids\": [8, 9]")
                .Replace("\"assessment_instance_id\": 55 }", "\"assessment_instance_id\": 55 }, \"9\": { \"assessment_id\": 9, \"assessment_scope\": \"skill\", " +
                "\"assessment_name\": \"Numbers\", \"assessment_instance_status\": \"COMPLETED\", \"assessment_instance_id\": 56 }");
            var grade = OpenMyActivity(OpenDashboard("homepage_build_parent", Build(0, 0)), two);
            // Waits for both rows before the filter is tapped.
            App.Run(() => grade.ListContent.Cast<Transform>().Count() == 2, "both assessments");
            // The finger on the first letter of the line's link "Math" (link 4: the filters follow the three sortings).
            var line = grade.transform.Find("_sortingAndFiltering/_linkProcessor").GetComponent<TextMeshProUGUI>();
            TMP_CharacterInfo first = line.textInfo.characterInfo[line.textInfo.linkInfo.First(l => l.GetLinkID() == "4").linkTextfirstCharacterIndex];
            App.Tap(line.gameObject, line.transform.Find("m_Camera").GetComponent<Camera>().WorldToScreenPoint(line.transform.TransformPoint((first.bottomLeft + first.topRight) / 2)));
            // Only Numbers, the assessment of group 12, named Math, remains.
            App.Run(() => grade.ListContent.Cast<Transform>().Select(t => t.name).SequenceEqual(new[] { "Numbers" }), "only the math assessment");
        }

        [Fact]
        public void BackFirstClosesAWebPagesPopupAndThenLeavesTheDashboard()
        {
            OpenDashboard("homepage_build_parent", Build(0, 0));
            var urls = new List<string>();
            Transmitter.instance.AddListener<LoadWebviewPopupSC>(c => urls.Add(c.popupUrl));
            Tap("ProgressTracker");
            App.Run(() => urls.Count > 0, "the progress tracker page");
            // The progress tracker popup is asked for with exactly this address, query string
            // included.
            Assert.Equal("/html5#parents/progress_tracking_noframe?no_frame=1?no_frame=0&parent_lang=en", urls[0]);
            var asked = new List<string>();
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked.Add(c.m_scene));
            Transform popups = ParentWebviewPopupLoader.instance.transform;
            // One popup is loaded under the popup loader.
            Assert.Equal(1, popups.childCount);
            Transform back = Object.FindObjectOfType<ParentDashboardHome>().transform.Find("Content/UIPanel/ButtonWithParameters/BackButton");
            // The first back tap only closes the popup.
            Tap(back);
            App.Run(() => popups.childCount == 0, "the popup closed");
            // The button takes the next tap after its tap rate (half a second).
            EngineLoop.RunFrames(20);
            // Closing the popup requested no navigation.
            Assert.Empty(asked);
            // The second back tap leaves for the student homepage.
            Tap(back);
            App.RunTo("StudentHomepageMain");
        }

        [Fact]
        public void TheWeChatTileShowsTheWeChatPage()
        {
            OpenDashboard("homepage_build_parent", Build(0, 0));
            // The page's canvas is disabled until its tile is tapped, and the tap enables it at
            // once.
            var weChat = Object.FindObjectOfType<WeChatPage>().GetComponent<Canvas>();
            Assert.False(weChat.enabled);
            Tap("WeChat");
            Assert.True(weChat.enabled);
        }

        [Fact]
        public void TheFootersSocialLinksOpenTheirSitesInTheBrowserAndTheTutorAndLegalButtonsTheirWebPages()
        {
            OpenDashboard("homepage_build_parent", Build(0, 0));
            Transform home = Object.FindObjectOfType<ParentDashboardHome>().transform;
            const string Footer = "Content/UIPanel/Footer/Footer_VerticalLayoutPanel/";
            // Each footer link must open exactly its site in the browser; the last opened address
            // is compared after every tap.
            foreach ((string link, string site) in new[] { ("Facebook", "https://www.facebook.example/learningapp?openbrowser"),
                ("Pinterest", "https://www.pinterest.example/learningapp/?openbrowser"), ("Twitter", "https://twitter.example/learningapp?openbrowser"),
                ("Youtube", "https://www.youtube.example/user/learningapp?openbrowser="), ("Instagram", "https://www.instagram.example/learningapp/?openbrowser=undefined"),
                ("Weibo", "http://www.weibo.example/learningapp"), ("Videos", "http://videos.example/i/learningapp") })
            {
                Tap(home.Find(Footer + "ButtonWithParameters/" + link));
                Assert.Equal(site, Application.lastOpenedURL);
            }
            var urls = new List<string>();
            Transmitter.instance.AddListener<LoadWebviewPopupSC>(c => urls.Add(c.popupUrl));
            // The tutor tile and the two legal buttons open webview popups instead; each page must
            // load and be the last popup asked for.
            foreach ((string button, string page) in new[] { (Tiles + "TutorIQ", "/download-tutor-app?"), (Footer + "GroupedPageButton/TermsAndConditions", "/html5/tandc?"),
                (Footer + "GroupedPageButton/PrivacyPolicy", "/html5/privacy?") })
            {
                Tap(home.Find(button));
                PageLoads(page);
                Assert.StartsWith(page, urls.Last());
                // The device's back closes the page; the dashboard stays.
                App.Back();
                App.Run(() => ParentWebviewPopupLoader.instance.transform.childCount == 0, "the page " + page + " closed");
            }
            // Frames after the last page closes; the scene must still be the dashboard.
            EngineLoop.RunFrames(30);
            Assert.Equal("ParentDashHome", App.Scene);
        }

        [Fact]
        public void TheLanguageToggleSwitchesTheDashboardToSpanishAndBack()
        {
            OpenDashboard("homepage_build_parent", Build(0, 0));
            Transform toggle = Object.FindObjectOfType<ParentDashboardHome>().transform.Find("Content/UIPanel/ButtonWithParameters/LanguageToggle");
            // While English is on, the toggle shows the Spanish image.
            Assert.True(toggle.Find("Container/Button/ImageBG_ES").gameObject.activeSelf);
            Tap(toggle);
            // Two frames for the language change to take effect.
            EngineLoop.RunFrames(2);
            Assert.Equal(Language.es_US, TranslationManager.instance.currentLanguage_parent_dashboard);
            // After the switch, the toggle shows the English image instead.
            Assert.True(toggle.Find("Container/Button/ImageBG_EN").gameObject.activeSelf);
            Assert.False(toggle.Find("Container/Button/ImageBG_ES").gameObject.activeSelf);
            // Taps closer than half a second apart count once.
            EngineLoop.RunFrames(20);
            Tap(toggle);
            EngineLoop.RunFrames(2);
            Assert.Equal(Language.en_US, TranslationManager.instance.currentLanguage_parent_dashboard);
        }

        [Fact]
        public void AfterTenIdleMinutesThePasswordIsAskedAgain()
        {
            ServerStandIn server = OpenDashboard("homepage_build_parent", Build(0, 0));
            var password = Object.FindObjectOfType<ParentDashboardPassword>();
            Assert.False(password.IsPopupActive);
            // The device's clock an hour on without a touch: the timer reads the wall clock, moved by the device's time zone an hour east.
            string zone = System.Environment.GetEnvironmentVariable("TZ");
            // The local UTC offset in whole hours, plus one.
            int east = (int)System.TimeZoneInfo.Local.GetUtcOffset(System.DateTime.UtcNow).TotalHours + 1;
            try
            {
                // Etc zone names carry the inverted sign, so UTC+1 is written "Etc/GMT-1"; a local
                // offset of 0 gives east 1 and "Etc/GMT-1", and an offset of -5 gives east -4 and
                // "Etc/GMT+4".
                System.Environment.SetEnvironmentVariable("TZ", "Etc/GMT" + (east > 0 ? "-" : "+") + System.Math.Abs(east));
                // Clears the cached local zone so the new TZ is read.
                System.TimeZoneInfo.ClearCachedData();
                App.Run(() => password.IsPopupActive, "the password prompt");
            }
            finally
            {
                // Restores the original value and clears the cache again, even when the wait
                // fails.
                System.Environment.SetEnvironmentVariable("TZ", zone);
                System.TimeZoneInfo.ClearCachedData();
            }
            password.transform.Find("PasswordInputField").GetComponent<InputField>().text = "secret";
            // The count before Continue, so exactly one new password check can be asserted.
            int asked = server.Requests.Count(r => r.Path == "api/parent_validate_password");
            App.Tap(App.Child(password.transform, "ContinueButton"));
            App.Run(() => !password.IsPopupActive, "the prompt's end");
            // Continue sends exactly one password check, and the dashboard stays.
            Assert.Equal(asked + 1, server.Requests.Count(r => r.Path == "api/parent_validate_password"));
            Assert.Equal("ParentDashHome", App.Scene);
        }

        [Fact]
        public void TheSettingsTileAsksAFamilyWithChildrenToChooseOne()
        {
            OpenDashboard("homepage_build_parent", Build(0, 0));
            var asked = new List<string>();
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked.Add(c.m_scene));
            Tap("Settings");
            // The tile requests only the child selection scene.
            Assert.Equal(new[] { "ParentSelectChildPage" }, asked);
        }

        [Fact]
        public void TheSettingsTileOfAFamilyWithoutChildrenOpensTheSettings()
        {
            // The family's children answer is an empty list.
            OpenDashboard("homepage_build_parent", Build(0, 0), "parent_get_children_info", "{ \"success\": true, \"payload\": { \"children\": [] } }");
            EngineLoop.RunFrames(10);
            var asked = new List<string>();
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked.Add(c.m_scene));
            Tap("Settings");
            // Without children, the tile requests only the settings scene.
            Assert.Equal(new[] { "ParentSettings" }, asked);
        }
    }
}
