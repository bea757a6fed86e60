using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using System.Reflection;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.ParentDashboard.V1;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.DalneTia.Webview;
using Server;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Assessments
{
    /// <summary>The parent dashboard home behind the password: its build, the badges and the assessments tile's gate.</summary>
    public class ParentDashboardTests : System.IDisposable
    {
        const string Tiles = "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/ButtonWithParameters/";

        public ParentDashboardTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        static T Live<T>(string name) where T : Component => Object.FindObjectsOfType<T>().FirstOrDefault(t => t.name == name);

        /// <summary>Whether a live button of that name takes taps (its page has wired it).</summary>
        internal static bool Ready(string name) => Live<PointerEventHandler>(name) != null;

        /// <summary>
        /// After login, a parent scene asked for by name, through the password popup (the account's password),
        /// with the test's answers ("endpoint", json, …).
        /// </summary>
        internal static ServerStandIn EnterParentScene(string scene, params string[] answers) => EnterParentScene(scene, null, answers);

        /// <summary>The same, with <paramref name="atHome"/> done on the student homepage first (e.g. the device turned into a phone).</summary>
        internal static ServerStandIn EnterParentScene(string scene, System.Action atHome, string[] answers)
        {
            ServerStandIn server = App.Boot();
            for (int i = 0; i < answers.Length; i += 2) server.SetAnswer("api/" + answers[i], answers[i + 1]);
            App.GoToLoginPage();
            App.Login("kid@example.test", "secret");
            App.RunTo("StudentHomepageMain");
            atHome?.Invoke();
            Transmitter.instance.Send(new NavigationEventRequestedSC(scene));
            App.Run(() => Live<InputField>("PasswordInput") != null && Live<Button>("SendButton") != null, "the password popup");
            // The popup takes its buttons' listeners a few frames after it shows: the password goes again until it is sent.
            int frame = 0;
            App.Run(() =>
            {
                if (frame++ % 15 == 5)
                {
                    foreach (InputField field in Object.FindObjectsOfType<InputField>().Where(f => f.name == "PasswordInput")) field.text = "secret";
                    foreach (Button send in Object.FindObjectsOfType<Button>().Where(b => b.name == "SendButton")) send.onClick.Invoke();
                }
                return server.Requests.Any(r => r.Path == "api/parent_validate_password");
            }, "the password sent");
            App.RunTo(scene);
            return server;
        }

        static ServerStandIn OpenDashboard(string buildParent, System.Action atHome = null)
        {
            ServerStandIn server = EnterParentScene("ParentDashHome", atHome, new[] { "homepage_build_parent", buildParent });
            App.Run(() => Object.FindObjectOfType<ParentDashboardHome>() != null && server.Requests.Count(r => r.Path == "api/homepage_build_parent") >= 3
                && Object.FindObjectOfType<ParentDashboardHome>().transform.Find(Tiles + "Assessments").GetComponent<PointerEventHandler>() != null, "the dashboard's build");
            EngineLoop.RunFrames(10);
            return server;
        }

        internal static string Build(int account, int assessments) =>
            "{ \"success\": true, \"payload\": { \"show_dashboard_intro\": false, \"notifications\": { \"my_account\": { \"total_notifications\": " + account +
            " }, \"assessments\": { \"total_notifications\": " + assessments + " } } } }";

        static void Tap(string tile) => Tap(Object.FindObjectOfType<ParentDashboardHome>().transform.Find(Tiles + tile));

        internal static void Tap(Transform button)
        {
            var handler = button.GetComponent<PointerEventHandler>();
            var e = new PointerEventData(EventSystem.current);
            handler.OnPointerDown(e);
            handler.OnPointerUp(e);
        }

        /// <summary>Waits until the webview has loaded the page at that path and the stand-in answered it.</summary>
        internal static void PageLoads(string path)
        {
            bool? loaded = null;
            UnityWebviewController.instance.m_Webview.OnLoadComplete += (view, ok, error) => { if (view.currentUrl.Contains(path)) loaded = ok; };
            App.Run(() => loaded != null, "the page " + path);
            Assert.True(loaded, "the page " + path);
        }

        [Fact]
        public void TheDashboardShowsTheBadgeCountsOfItsBuild()
        {
            OpenDashboard(Build(150, 5));
            Transform home = Object.FindObjectOfType<ParentDashboardHome>().transform;
            App.Run(() => home.Find(Tiles + "Assessments/NotificationIcon/Image/number").GetComponent<TextMeshProUGUI>().text == "5", "the badges");
            Assert.True(home.Find(Tiles + "MyAccount/NotificationIcon").gameObject.activeSelf);
            Assert.Equal("99+", home.Find(Tiles + "MyAccount/NotificationIcon/Image/number").GetComponent<TextMeshProUGUI>().text);
        }

        [Fact]
        public void WithoutNotificationsTheBadgesStayHidden()
        {
            OpenDashboard(Build(0, 0));
            Transform home = Object.FindObjectOfType<ParentDashboardHome>().transform;
            App.Run(() => !home.Find(Tiles + "MyAccount/NotificationIcon").gameObject.activeSelf, "the account badge hidden");
            Assert.False(home.Find(Tiles + "Assessments/NotificationIcon").gameObject.activeSelf);
        }

        [Fact]
        public void BackOnTheDashboardGoesToTheStudentHomepage()
        {
            OpenDashboard(Build(0, 0));
            App.Back();
            App.RunTo("StudentHomepageMain");
        }

        [Fact]
        public void TheAssessmentsTileWithoutAccessOpensThePurchasePage()
        {
            ServerStandIn server = OpenDashboard(Build(0, 0));
            var urls = new List<string>();
            Transmitter.instance.AddListener<LoadWebviewPopupSC>(c => urls.Add(c.popupUrl));
            Tap("Assessments");
            App.Run(() => urls.Count > 0, "the purchase popup");
            Assert.StartsWith("/html5/popups/assessment_purchase?no_frame=1", urls[0]);
            PageLoads("/html5/popups/assessment_purchase?");
            Assert.Contains(server.Requests, r => r.Path == "api/parent_get_subscription_info");
            Assert.Equal("ParentDashHome", App.Scene);
        }

        [Fact]
        public void TheAssessmentsTileWithAnAssessmentSubscriptionOpensTheAssessments()
        {
            ServerStandIn server = OpenDashboard(Build(0, 0));
            server.SetAnswer("api/parent_get_subscription_info",
                "{ \"success\": true, \"payload\": { \"subscription_info\": { \"subscription_trial\": false }, \"assessment_info\": { \"subscription_status\": \"active\" } } }");
            Tap("Assessments");
            App.RunTo("AssessmentsMain");
        }

        [Fact]
        public void TheMyAccountTileOpensMyAccount()
        {
            OpenDashboard(Build(0, 0));
            Tap("MyAccount");
            App.RunTo("ParentMyAccount");
            App.Run(() => Object.FindObjectOfType<ParentMyAccountPage>() != null, "my account");
        }

        [Fact]
        public void TheCurriculumTileOpensTheOverviewAndALevelOpensItsDetailsAtThatLevel()
        {
            OpenDashboard(Build(0, 0));
            Tap("Curriculum");
            App.RunTo("ParentCurriculumLanding");
            App.Run(() => Object.FindObjectOfType<ParentCurriculumLandingPage>() != null && App.Find("Level2").GetComponent<PointerEventHandler>() != null, "the curriculum overview");
            EngineLoop.RunFrames(20);
            Tap(App.Find("Level2"));
            App.RunTo("ParentCurriculumLevels");
            App.Run(() => Object.FindObjectOfType<ParentCurriculumLevelsRootPage>() != null && App.Find("LeftChevron").GetComponent<PointerEventHandler>() != null, "the level's details");
            var levels = Object.FindObjectOfType<ParentCurriculumLevelsRootPage>();
            EngineLoop.RunFrames(20);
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
            ServerStandIn server = OpenDashboard(Build(0, 0), () => Screen.SetResolution(640, 360, true));
            server.SetAnswer("api/parent_get_subscription_info", AssessmentSubscription);
            var asked = new List<string>();
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked.Add(c.m_scene));
            Tap("Assessments");
            App.Run(() => Object.FindObjectOfType<ParentDashboardAssessmentAvailabilityPopup>() != null, "the phone's notice");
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
            server.SetAnswer("api/parent_get_subscription_info", AssessmentSubscription);
            server.SetAnswer("api/user_get_assessment_center_home_info", AssessmentCenterTests.Home);
            server.SetAnswer("api/user_get_assessment_activity_info", activity);
            Tap("Assessments");
            App.RunTo("AssessmentsMain");
            App.Run(() => Object.FindObjectOfType<CYDAVIK.PA.V4.Center.AssessmentListElementGradeLevel>() != null, "the center's grade");
            EngineLoop.RunFrames(10);
            Object.FindObjectOfType<CYDAVIK.PA.V4.Center.AssessmentListElementGradeLevel>().transform.Find("_myActivityButton").GetComponent<Button>().onClick.Invoke();
            App.Run(() => Object.FindObjectOfType<CYDAVIK.Assessments.V1.MyActivity.MyActivityAssessmentListElementShell>() != null, "my activity's assessments");
            return Object.FindObjectOfType<CYDAVIK.Assessments.V1.MyActivity.MyActivityGroupElement>();
        }

        [Fact]
        public void AGradesMyActivityButtonOpensMyActivityWithThatGradesAssessments()
        {
            ServerStandIn server = OpenDashboard(Build(0, 0));
            var grade = OpenMyActivity(server, Activity);
            Assert.Equal("Kindergarten", grade.GroupNameLabel);
            Assert.Equal(new[] { "Letters" }, grade.ListContent.Cast<Transform>().Select(t => t.name).ToArray());
            Assert.StartsWith("[\"1001\",", server.Requests.First(r => r.Path == "api/user_get_assessment_activity_info").Form["arguments"]);
        }

        [Fact]
        public void ClickingMostRecentOnAGradesSortingLineListsItsNewestAssessmentFirst()
        {
            // Letters taken in January, Numbers in February.
            string two = Activity.Replace("[8]", "[8, 9]").Replace("\"assessment_instance_id\": 55 }", "\"assessment_instance_id\": 55, \"timestamp_last_update\": \"2026-01-05 10:00:00\" }, " +
                "\"9\": { \"assessment_id\": 9, \"assessment_scope\": \"skill\", \"assessment_name\": \"Numbers\", \"assessment_instance_status\": \"COMPLETED\", " +
                "\"assessment_instance_id\": 56, \"timestamp_last_update\": \"2026-02-05 10:00:00\" }");
            var grade = OpenMyActivity(OpenDashboard(Build(0, 0)), two);
            Assert.Equal(new[] { "Letters", "Numbers" }, grade.ListContent.Cast<Transform>().Select(t => t.name).ToArray());
            // The pointer over the first letter of the line's link "Most Recent" (link 0).
            var line = grade.transform.Find("_sortingAndFiltering/_linkProcessor").GetComponent<TextMeshProUGUI>();
            TMP_CharacterInfo first = line.textInfo.characterInfo[line.textInfo.linkInfo.First(l => l.GetLinkID() == "0").linkTextfirstCharacterIndex];
            Input.mousePosition = line.transform.Find("m_Camera").GetComponent<Camera>().WorldToScreenPoint(line.transform.TransformPoint((first.bottomLeft + first.topRight) / 2));
            line.GetComponent<CYDAVIK.PA.V1.TMProLinkProcessor>().OnPointerClick(null);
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
            var grade = OpenMyActivity(OpenDashboard(Build(0, 0)), two);
            App.Run(() => grade.ListContent.Cast<Transform>().Count() == 2, "both assessments");
            // The pointer over the first letter of the line's link "Math" (link 4: the filters follow the three sortings).
            var line = grade.transform.Find("_sortingAndFiltering/_linkProcessor").GetComponent<TextMeshProUGUI>();
            TMP_CharacterInfo first = line.textInfo.characterInfo[line.textInfo.linkInfo.First(l => l.GetLinkID() == "4").linkTextfirstCharacterIndex];
            Input.mousePosition = line.transform.Find("m_Camera").GetComponent<Camera>().WorldToScreenPoint(line.transform.TransformPoint((first.bottomLeft + first.topRight) / 2));
            line.GetComponent<CYDAVIK.PA.V1.TMProLinkProcessor>().OnPointerClick(null);
            App.Run(() => grade.ListContent.Cast<Transform>().Select(t => t.name).SequenceEqual(new[] { "Numbers" }), "only the math assessment");
        }

        [Fact]
        public void BackFirstClosesAWebPagesPopupAndThenLeavesTheDashboard()
        {
            OpenDashboard(Build(0, 0));
            var urls = new List<string>();
            Transmitter.instance.AddListener<LoadWebviewPopupSC>(c => urls.Add(c.popupUrl));
            Tap("ProgressTracker");
            App.Run(() => urls.Count > 0, "the progress tracker page");
            Assert.Equal("/html5#parents/progress_tracking_noframe?no_frame=1?no_frame=0&parent_lang=en", urls[0]);
            var asked = new List<string>();
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked.Add(c.m_scene));
            Transform popups = ParentWebviewPopupLoader.instance.transform;
            Assert.Equal(1, popups.childCount);
            Transform back = Object.FindObjectOfType<ParentDashboardHome>().transform.Find("Content/UIPanel/ButtonWithParameters/BackButton");
            Tap(back);
            App.Run(() => popups.childCount == 0, "the popup closed");
            // The button takes the next tap after its tap rate (half a second).
            EngineLoop.RunFrames(20);
            Assert.Empty(asked);
            Tap(back);
            App.RunTo("StudentHomepageMain");
        }

        [Fact]
        public void TheWeChatTileShowsTheWeChatPage()
        {
            OpenDashboard(Build(0, 0));
            var weChat = Object.FindObjectOfType<WeChatPage>().GetComponent<Canvas>();
            Assert.False(weChat.enabled);
            Tap("WeChat");
            Assert.True(weChat.enabled);
        }

        [Fact]
        public void TheFooterSocialLinkOpensItsPageInTheBrowser()
        {
            OpenDashboard(Build(0, 0));
            Tap(Object.FindObjectOfType<ParentDashboardHome>().transform.Find("Content/UIPanel/Footer/Footer_VerticalLayoutPanel/ButtonWithParameters/Facebook"));
            Assert.Equal("https://www.facebook.example/learningapp?openbrowser", Application.lastOpenedURL);
        }

        [Fact]
        public void TheLanguageToggleSwitchesTheDashboardToSpanishAndBack()
        {
            OpenDashboard(Build(0, 0));
            Transform toggle = Object.FindObjectOfType<ParentDashboardHome>().transform.Find("Content/UIPanel/ButtonWithParameters/LanguageToggle");
            Assert.True(toggle.Find("Container/Button/ImageBG_ES").gameObject.activeSelf);
            Tap(toggle);
            EngineLoop.RunFrames(2);
            Assert.Equal(Language.es_US, TranslationManager.instance.currentLanguage_parent_dashboard);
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
            ServerStandIn server = OpenDashboard(Build(0, 0));
            var password = Object.FindObjectOfType<ParentDashboardPassword>();
            Assert.False(password.IsPopupActive);
            // The clock ten minutes on without a touch (the timer keeps only the clock's reading at the last touch; the stand-in's clock is the machine's).
            var timer = Object.FindObjectOfType<ParentDashboardPasswordTimer>();
            typeof(ParentDashboardPasswordTimer).GetField("m_lastFocusTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(timer, System.DateTime.Now.AddSeconds(-601));
            App.Run(() => password.IsPopupActive, "the password prompt");
            password.transform.Find("PasswordInputField").GetComponent<InputField>().text = "secret";
            int asked = server.Requests.Count(r => r.Path == "api/parent_validate_password");
            password.transform.Find("ContinueButton").GetComponent<Button>().onClick.Invoke();
            App.Run(() => !password.IsPopupActive, "the prompt's end");
            Assert.Equal(asked + 1, server.Requests.Count(r => r.Path == "api/parent_validate_password"));
            Assert.Equal("ParentDashHome", App.Scene);
        }

        [Fact]
        public void TheSettingsTileAsksAFamilyWithChildrenToChooseOne()
        {
            OpenDashboard(Build(0, 0));
            var asked = new List<string>();
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked.Add(c.m_scene));
            Tap("Settings");
            Assert.Equal(new[] { "ParentSelectChildPage" }, asked);
        }

        [Fact]
        public void TheSettingsTileOfAFamilyWithoutChildrenOpensTheSettings()
        {
            ServerStandIn server = EnterParentScene("ParentDashHome", "homepage_build_parent", Build(0, 0),
                "parent_get_children_info", "{ \"success\": true, \"payload\": { \"children\": [] } }");
            App.Run(() => Object.FindObjectOfType<ParentDashboardHome>() != null
                && Object.FindObjectOfType<ParentDashboardHome>().transform.Find(Tiles + "Settings").GetComponent<PointerEventHandler>() != null, "the dashboard");
            EngineLoop.RunFrames(20);
            var asked = new List<string>();
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked.Add(c.m_scene));
            Tap("Settings");
            Assert.Equal(new[] { "ParentSettings" }, asked);
        }
    }
}
