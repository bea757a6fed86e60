using System.Linq;
using System.Reflection;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.PA.V1.UI;
using CYDAVIK.PA.V3;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Assessments.V1.UI;
using CYDAVIK.PA.V2.Notifications;
using CYDAVIK.PA.V3.Center;
using CYDAVIK.PA.V4.Center;
using Server;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Assessments
{
    /// <summary>The parent assessment center (PAContext on the ParentAssessmentCenter prefab) opened from the student homepage.</summary>
    public class AssessmentCenterTests : System.IDisposable
    {
        /// <summary>
        /// The engine is reset before and after every test. Deleting the tour key makes each test
        /// start as a first visit, unless the test sets the key itself after construction, as the
        /// bell test does.
        /// </summary>
        public AssessmentCenterTests() { EngineLoop.Reset(); PlayerPrefs.DeleteKey("isAssessmentFirstTime"); }
        public void Dispose() => EngineLoop.Reset();

        /// <summary>
        /// Set by OpenCenter and read by later lookups in the same test, so any test that uses
        /// Center must call OpenCenter first. It keeps the last center opened; this works only
        /// because tests run one at a time.
        /// </summary>
        static Transform Center;

        /// <summary>Opens the center from the dashboard's Assessments tile, with this test's answers ("endpoint", json, …).</summary>
        static ServerStandIn OpenCenter(params string[] answers)
        {
            // The answers go on unchanged as endpoint and JSON pairs, so a test can override any
            // endpoint the center calls.
            ServerStandIn server = ParentDashboardTests.OpenAssessments(answers);
            App.Run(() => Object.FindObjectOfType<PAContext>() != null, "the assessment center view");
            // The center's root comes from a private field read by reflection. If that field is
            // renamed or left unset, this line throws, and every test that uses OpenCenter fails
            // here.
            Center = ((GameObject)typeof(PAContext).GetField("_assessmentCenterGameObject", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(Object.FindObjectOfType<PAContext>())).transform;
            // Waiting for the messages request, then ten more frames, gives the center time to act
            // on its first answers before the test inspects it.
            App.Run(() => server.Requests.Any(r => r.Path == "api/user_get_assessment_center_messages"), "the center's messages");
            EngineLoop.RunFrames(10);
            return server;
        }

        [Fact]
        public void TheCenterAsksForTheChildsWarningsMessagesAndAssessmentsAndShowsTheBanner()
        {
            ServerStandIn server = OpenCenter("user_get_assessment_center_messages", "{ \"success\": true, \"payload\": { \"notifications\": { \"banner\": [ { \"title\": \"New\", \"body\": \"A reading test\", " +
                "\"locations\": [ { \"name\": \"banner-header\", \"id\": 1 } ] } ] } } }");
            // Arguments are JSON arrays. The warnings request carries only the selected child's
            // id, 1001, which is the id the sibling test contrasts with 1002.
            Assert.Equal("[\"1001\"]", server.Requests.Last(r => r.Path == "api/user_get_assessment_modal_warnings").Form["arguments"]);
            // The home-info request may come after the warnings one, so it is waited for rather
            // than asserted at once.
            App.Run(() => server.Requests.Any(r => r.Path == "api/user_get_assessment_center_home_info"), "the center's assessments");
            Assert.StartsWith("[\"1001\",", server.Requests.Last(r => r.Path == "api/user_get_assessment_center_home_info").Form["arguments"]);
            // The banner text comes from the messages answer's banner entry, whose location is
            // named banner-header. The test waits for it because it is filled in after the answer
            // arrives.
            App.Run(() => App.Child(Center, "NavigationBar/_titleText").GetComponent<Text>().text == "New", "the banner");
            Assert.Equal("A reading test", App.Child(Center, "NavigationBar/_bodyText").GetComponent<Text>().text);
            // The breadcrumb labels are read in hierarchy order from the header's left side.
            Assert.Equal(new[] { "Parent Home", "Assessment Center" },
                App.Child(Center, "Header/BottomBar/Left").GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text).ToArray());
        }

        [Fact]
        public void TheTourOpensOnlyTheFirstTime()
        {
            OpenCenter();
            // The tour appears only because the constructor deleted the first-time key.
            App.Run(() => Object.FindObjectOfType<TourPopup>() != null, "the tour");
            var tour = Object.FindObjectOfType<TourPopup>();
            Assert.Equal("Assessments", tour.transform.Find("m_title").GetComponent<Text>().text);
            Assert.Equal(3, tour.transform.Find("m_bulletContainer").childCount);
            // The key is read with a default of 1, so this assertion passes only if the center
            // wrote 0 when it showed the tour.
            Assert.Equal(0, PlayerPrefs.GetInt("isAssessmentFirstTime", 1));
            // Next twice, Prev, Next: the last slide, where "Got it" closes the tour.
            foreach (string b in new[] { "m_nextButton", "m_nextButton", "m_prevButton", "m_nextButton" }) App.Tap(tour.transform.Find(b).gameObject);
            // The taps add up to two steps forward from the first slide, which reaches the third
            // slide, matching the three bullets. The Next button is hidden there.
            Assert.Equal("Lessons", tour.transform.Find("m_title").GetComponent<Text>().text);
            Assert.False(tour.transform.Find("m_nextButton").gameObject.activeSelf);
            App.Tap(tour.transform.Find("m_gotItButton").gameObject);
            EngineLoop.RunFrames(30);
            // Either outcome counts as closed: the tour destroyed (which Unity reports as equal to
            // null) or merely deactivated.
            Assert.True(tour == null || !tour.gameObject.activeInHierarchy);
        }

        [Fact]
        public void TheBellListsTheNotificationsAndAClickDismissesOne()
        {
            // The parent has seen the tour (two popups of one priority can't be ordered).
            PlayerPrefs.SetInt("isAssessmentFirstTime", 0);
            // Notification 5 is an in-progress one that names user 1001 and assessment 7, whose
            // names fill its sentence. Notification 6 is a tour notification with no assessment.
            ServerStandIn server = OpenCenter("user_get_assessment_notifications", "{ \"success\": true, \"payload\": { \"notification_info\": { " +
                "\"5\": { \"id\": 5, \"user_id\": 1001, \"assessment_id\": 7, \"type\": \"IN_PROGRESS\" }, \"6\": { \"id\": 6, \"type\": \"TOUR\" } }, " +
                "\"assessment_info\": { \"7\": { \"assessment_id\": 7, \"assessment_name\": \"Reading\" } }, \"user_info\": { \"1001\": { \"id\": 1001, \"username\": \"Student\" } } } }");
            // The bell lists the notifications the center has received (their answer may come later than their request).
            App.Run(() => CYDAVIK.PA.V3.Notifications.NotificationService.Instance.GetNotificationCountByType(CYDAVIK.PA.V3.Notifications.NotificationType.ParentAssessmentNotification) == 2, "the notifications");
            // Tapping the bell badge in the header opens the list of notifications.
            App.Tap(App.Child(Center, "Header/BottomBar/Right/ParentNotificationsHeaderBadge"));
            // Only active item views are counted, so inactive copies in the hierarchy are left
            // out.
            var items = Object.FindObjectsOfType<ParentAssessmentNotificationItemView>().Where(i => i.gameObject.activeInHierarchy).ToList();
            // The items are sorted by id, so the in-progress message (5) comes before the tour
            // message (6), whatever order the find returns them in.
            Assert.Equal(new[] { "Student has not finished the Reading assessment.", "Take a tour of the Assessment Center." },
                items.OrderBy(i => i.notificatonId).Select(i => i.labelTMP.text).ToArray());
            // Only item 5 is dismissed. Its dismiss button sends the request below.
            App.Tap(items.First(i => i.notificatonId == 5).transform.Find("DismissButton").gameObject);
            App.Run(() => server.Requests.Any(r => r.Path == "api/user_dismiss_assessment_notifications"), "the dismissal");
            // The request has a single argument, which is the list of ids to dismiss, hence the
            // doubled brackets.
            Assert.Equal("[[5]]", server.Requests.Single(r => r.Path == "api/user_dismiss_assessment_notifications").Form["arguments"]);
        }

        /// <summary>One grade with its full assessment and one skill group with one assessment, none started yet.</summary>
        internal const string Home = "{ \"success\": true, \"payload\": { \"master_group_ids\": [10], \"group_ids\": [10, 11], \"assessment_ids\": [7, 8], " +
            "\"group_info\": { \"10\": { \"assessment_group_name\": \"Kindergarten\", \"assessment_group_teaser\": \"\", \"children\": [11] }, " +
            "\"11\": { \"assessment_group_name\": \"Reading\", \"assessment_group_teaser\": \"\", \"children\": [] } }, " +
            "\"group_assessments\": { \"10\": [7], \"11\": [8] }, \"assessment_info\": { " +
            "\"7\": { \"assessment_id\": 7, \"assessment_scope\": \"full\", \"assessment_name\": \"Kindergarten Full\", \"assessment_short_description\": \"All skills\", \"assessment_instance_status\": \"NEW\" }, " +
            "\"8\": { \"assessment_id\": 8, \"assessment_scope\": \"skill\", \"assessment_name\": \"Letters\", \"assessment_short_description\": \"Letter names\", \"assessment_instance_status\": \"NEW\" } }, " +
            "\"skill_results\": { \"assessment_instances\": {} }, \"recommended_lessons\": { \"assessment_skills\": {} } } }";

        /// <summary>
        /// Reads a TextMeshPro label under a row by its child name. It throws if the label is
        /// missing or has no TextMeshPro text.
        /// </summary>
        static string Text(Component row, string label) => row.transform.Find(label).GetComponent<TextMeshProUGUI>().text;

        [Fact]
        public void TheCenterListsTheChildsAssessmentsAndTakingOneStartsIt()
        {
            ServerStandIn server = OpenCenter("user_get_assessment_center_home_info", Home);
            // Two unstarted rows are expected: the grade's full assessment and the skill group's
            // Letters.
            App.Run(() => Object.FindObjectsOfType<AssessmentListElementUnStarted>().Length == 2, "the center's rows");
            Assert.Equal("Kindergarten", Text(Object.FindObjectOfType<AssessmentListElementGradeLevel>(), "_gradeLevelName"));
            var rows = Object.FindObjectsOfType<AssessmentListElementUnStarted>();
            // The titles are sorted because the find order is not fixed. Only the skill group's
            // assessment gets a numbered title, "1. Letters"; the grade's full assessment does
            // not.
            Assert.Equal(new[] { "1. Letters", "Kindergarten Full" }, rows.Select(r => Text(r, "_assessmentTitleLabel")).OrderBy(t => t).ToArray());
            var letters = rows.First(r => Text(r, "_assessmentTitleLabel") == "1. Letters");
            App.Tap(letters.transform.Find("_takeAssessmentButton").gameObject);
            // The confirm popup names the child the assessment will be taken with.
            var confirm = Object.FindObjectOfType<ConfirmPopup>();
            Assert.Equal("Are you sure you want to do this assessment with Student?", confirm.transform.Find("m_message").GetComponent<Text>().text);
            // The accept button is a TextButton, so its underlying base button is what gets
            // tapped.
            App.Tap(confirm.transform.Find("m_acceptButton").GetComponent<CYDAVIK.Core.V1.UI.TextButton>().baseButton.gameObject);
            App.Run(() => server.Requests.Any(r => r.Path == "api/user_start_assessment"), "the assessment's start");
            // The start request carries the child's id as a string and the assessment id, 8, as a
            // bare number.
            Assert.StartsWith("[\"1001\",8", server.Requests.First(r => r.Path == "api/user_start_assessment").Form["arguments"]);
        }

        [Fact]
        public void TheCenterHighlightsTheRecommendedAssessment()
        {
            // Adds a second master group, First Grade (12), and marks assessment 8 as recommended
            // under highlight_assessments.
            string twoGrades = Home.Replace("\"master_group_ids\": [10]", "\"master_group_ids\": [10, 12]").Replace("\"group_ids\": [10, 11]", "\"group_ids\": [10, 11, 12]")
                .Replace("\"11\": { \"assessment_group_name\"", "\"12\": { \"assessment_group_name\": \"First Grade\", \"assessment_group_teaser\": \"\", \"children\": [] }, \"11\": { \"assessment_group_name\"")
                .Replace("\"recommended_lessons\"", "\"highlight_assessments\": { \"recommended\": [8] }, \"recommended_lessons\"");
            OpenCenter("user_get_assessment_center_home_info", twoGrades);
            App.Run(() => Object.FindObjectsOfType<AssessmentListElementUnStarted>().Length == 2, "the center's rows");
            // _highlight is a private field on the base row class. In this payload it is set only
            // on the recommended row and stays null on the other.
            var highlight = typeof(AssessmentListElement).GetField("_highlight", BindingFlags.NonPublic | BindingFlags.Instance);
            var rows = Object.FindObjectsOfType<AssessmentListElementUnStarted>();
            Assert.NotNull(highlight.GetValue(rows.Single(r => Text(r, "_assessmentTitleLabel") == "1. Letters")));
            Assert.Null(highlight.GetValue(rows.Single(r => Text(r, "_assessmentTitleLabel") == "Kindergarten Full")));
        }

        [Fact]
        public void PickingAnotherChildLoadsThatChildsAssessments()
        {
            // The stand-in's family: Student and Sibling.
            ServerStandIn server = OpenCenter();
            // The parent name keeps only the entries in the combo box's item list, leaving out any
            // other item whose data also belongs to 1002.
            var sibling = Object.FindObjectsOfType<ProfileComboBoxItem>().Single(i => i.itemData != null && i.itemData.userId == "1002" && i.transform.parent.name == "m_ItemContainer");
            Assert.Equal("Sibling", sibling.transform.Find("m_itemLabel").GetComponent<TextMeshProUGUI>().text);
            App.Tap(sibling.transform.Find("m_itemBtn").gameObject);
            // Picking the sibling makes the center ask for home info again, now with 1002 as the
            // first argument.
            App.Run(() => server.Requests.Any(r => r.Path == "api/user_get_assessment_center_home_info" && r.Form["arguments"].StartsWith("[\"1002\",")), "the sibling's assessments");
        }

        /// <summary>The child selector's flow layout in columns: a box 300 wide and 100 high, padding 10 left and 30 right, three 50 by 50
        /// children (two to a column); the left edge of each child after the program's ManualUpdate, and the content width.</summary>
        static (float[] left, float width) FlowColumns(TextAnchor alignment)
        {
            // A 300 by 100 box: its height fits two 50-high children to a column.
            var box = new GameObject("Flow", typeof(RectTransform));
            ((RectTransform)box.transform).sizeDelta = new Vector2(300, 100);
            var flow = box.AddComponent<CYDAVIK.Assessments.UI.FlowLayoutGroup>();
            flow.FlowByColumns = true;
            flow.padding = new RectOffset(10, 30, 0, 0);
            flow.childAlignment = alignment;
            var children = new[] { "A", "B", "C" }.Select(n =>
            {
                var child = new GameObject(n, typeof(RectTransform));
                child.transform.SetParent(box.transform, false);
                var element = child.AddComponent<LayoutElement>();
                element.preferredWidth = 50;
                element.preferredHeight = 50;
                return (RectTransform)child.transform;
            }).ToArray();
            // Lays the children out right away, so their positions can be read without running any
            // engine frames.
            flow.ManualUpdate();
            // Each left edge is anchoredPosition.x minus width times pivot.x. For example, with a
            // centred pivot, an x of 35 and a width of 50 give 35 - 25 = 10. The width returned is
            // the group's minWidth.
            return (children.Select(c => c.anchoredPosition.x - c.sizeDelta.x * c.pivot.x).ToArray(), flow.minWidth);
        }

        [Fact]
        public void AFlowInColumnsStartsAtItsAlignedSideAndPadsEachSideOnce()
        {
            // Left: A and B in the first column at the left padding, C in the next; 10 + 50 + 50 + 30 wide.
            var (left, width) = FlowColumns(TextAnchor.UpperLeft);
            // A and B fill the first column at the left padding of 10. C starts the next column at
            // 10 + 50 = 60.
            Assert.Equal(new[] { 10f, 10f, 60f }, left);
            Assert.Equal(140f, width);
            // Lower left: the columns still start at the left padding.
            Assert.Equal(new[] { 10f, 10f, 60f }, FlowColumns(TextAnchor.LowerLeft).left);
            // Right: walked from the last child, B and C in the column at the right padding (300 - 30 - 50), A left of it.
            Assert.Equal(new[] { 170f, 220f, 220f }, FlowColumns(TextAnchor.UpperRight).left);
        }

        [Fact]
        public void ACollapsedAccordionWhoseToggleStartsOnHidesItsBodyButNotItsIgnoredChild()
        {
            // As a prefab holds it (the center's grade and skill groups): collapsed, its toggle on, a header, a body and a badge it leaves alone.
            var accordion = new GameObject("Accordion", typeof(RectTransform));
            // The object stays inactive so that the private fields below are set before the
            // accordion's activation callbacks run. Those callbacks run only once SetActive(true)
            // is called at the end.
            accordion.SetActive(false);
            var children = new[] { "Header", "Body", "Badge" }.Select(n => new GameObject(n, typeof(RectTransform))).ToArray();
            foreach (GameObject child in children) child.transform.SetParent(accordion.transform, false);
            var component = accordion.AddComponent<UICollapsibleAccordion>();
            // A local helper that fetches the accordion's private instance fields by name.
            FieldInfo Field(string name) => typeof(UICollapsibleAccordion).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
            Field("m_currentState").SetValue(component, UICollapsibleAccordion.State.Collapsed);
            // The badge is put in the ignore list, so the collapse must leave it alone.
            Field("m_ignoreGameObjects").SetValue(component, new[] { children[2] });
            ((Toggle)Field("m_hitArea").GetValue(component)).isOn = true;
            accordion.SetActive(true);
            // On activation, the collapsed state hides the body. The header stays visible, and so
            // does the ignored badge.
            Assert.True(children[0].activeSelf);
            Assert.False(children[1].activeSelf);
            Assert.True(children[2].activeSelf);
        }

        [Fact]
        public void ResettingAnAssessmentInProgressCancelsItsInstanceAndShowsItUnstarted()
        {
            // Letters turns from NEW to an instance in progress: status START, instance 55, 40
            // percent done.
            string started = Home.Replace("\"Letters\", \"assessment_short_description\": \"Letter names\", \"assessment_instance_status\": \"NEW\"",
                "\"Letters\", \"assessment_short_description\": \"Letter names\", \"assessment_instance_status\": \"START\", \"assessment_instance_id\": 55, \"progress\": 40");
            // The cancel endpoint gets a success answer, so that the reset goes through.
            ServerStandIn server = OpenCenter("user_get_assessment_center_home_info", started, "user_cancel_assessment_instance", "{ \"success\": true, \"payload\": {} }");
            App.Run(() => Object.FindObjectOfType<AssessmentListElementInProgress>() != null, "the row in progress");
            App.Tap(Object.FindObjectOfType<AssessmentListElementInProgress>().transform.Find("_resetButton").gameObject);
            // The answer is switched back to the unstarted Home before the reset is accepted. That
            // way the center's reload after the cancel shows Letters as unstarted again; switched
            // later, the reload could still show the row in progress.
            server.SetAnswer("api/user_get_assessment_center_home_info", Home);
            App.Tap(Object.FindObjectOfType<ConfirmPopup>().transform.Find("m_acceptButton").GetComponent<CYDAVIK.Core.V1.UI.TextButton>().baseButton.gameObject);
            App.Run(() => server.Requests.Any(r => r.Path == "api/user_cancel_assessment_instance"), "the reset");
            // The cancel request carries the instance id, 55, as a bare number, not the assessment
            // id.
            Assert.Equal("[55]", server.Requests.First(r => r.Path == "api/user_cancel_assessment_instance").Form["arguments"]);
            // The in-progress row must disappear and two unstarted rows must come back after the
            // reload.
            App.Run(() => Object.FindObjectOfType<AssessmentListElementInProgress>() == null && Object.FindObjectsOfType<AssessmentListElementUnStarted>().Length == 2, "the row not started");
        }

        [Fact]
        public void WithoutASubscriptionTheHomeButtonStaysHidden()
        {
            ServerStandIn server = OpenCenter();
            // With the default subscription answer the button stays hidden. The test waits for the
            // request and then ten frames, so that a late show would still be caught.
            App.Run(() => server.Requests.Any(r => r.Path == "api/user_get_subscription_info"), "the subscription");
            EngineLoop.RunFrames(10);
            Assert.False(App.Child(Center, "Header/TopBar/HomeButton").activeSelf);
        }

        [Fact]
        public void ASubscriberGoesHomeByTheHomeButton()
        {
            // A subscribed answer makes the center show the home button.
            OpenCenter("user_get_subscription_info", "{ \"success\": true, \"payload\": { \"is_subscribed\": true } }");
            App.Run(() => App.Child(Center, "Header/TopBar/HomeButton").activeSelf, "the home button");
            App.Tap(App.Child(Center, "Header/TopBar/HomeButton"));
            App.RunTo("StudentHomepageMain");
        }

        /// <summary>
        /// Finds the warning modals whose title text matches, so several copies of one warning are
        /// all found.
        /// </summary>
        static AssessmentCenterWarningModal[] Warnings(string title) => Object.FindObjectsOfType<AssessmentCenterWarningModal>()
            .Where(m => m.transform.Find("m_title").GetComponent<Text>().text == title).ToArray();

        [Fact]
        public void TheCenterShowsItsWarningsOneAfterAnotherAndALockingOneCannotBeClosed()
        {
            // Two warnings in order: the first can be closed, the second locks the center.
            OpenCenter("user_get_assessment_modal_warnings", "{ \"success\": true, \"payload\": { \"modal_warnings\": [ " +
                "{ \"assessment_warning_name\": \"Heads up\", \"assessment_warning_message\": \"New tests\", \"assessment_warning_lock_center\": false }, " +
                "{ \"assessment_warning_name\": \"Closed\", \"assessment_warning_message\": \"Come back later\", \"assessment_warning_lock_center\": true } ] } }");
            App.Run(() => Warnings("Heads up").Length > 0, "the first warning");
            // Only one warning shows at a time; the second waits for the first to close.
            Assert.Empty(Warnings("Closed"));
            // Closing the first brings the next (the center may ask for its warnings more than once: each answer queues its own).
            App.Run(() =>
            {
                foreach (var warning in Warnings("Heads up")) App.Tap(warning.transform.Find("_closeButton").gameObject);
                return Warnings("Closed").Length > 0;
            }, "the second warning");
            var locking = Warnings("Closed");
            // The locking warning hides its close button.
            Assert.False(locking[0].transform.Find("_closeButton").gameObject.activeSelf);
            // Tapping the hidden button has no effect: after 30 frames the same number of locking
            // warnings is still shown.
            foreach (var warning in locking) App.Tap(warning.transform.Find("_closeButton").gameObject);
            EngineLoop.RunFrames(30);
            Assert.Equal(locking.Length, Warnings("Closed").Length);
        }

        /// <summary>The center with "Letters" taken, at the given score.</summary>
        static string Taken(int percent) => Home.Replace("\"Letters\", \"assessment_short_description\": \"Letter names\", \"assessment_instance_status\": \"NEW\"",
            "\"Letters\", \"assessment_short_description\": \"Letter names\", \"assessment_instance_status\": \"COMPLETED\", \"assessment_instance_id\": 55")
            .Replace("\"recommended_lessons\"", "\"previous_instance_info\": { \"55\": { \"percentage\": " + percent + ", \"proficiency_level\": 3 } }, \"recommended_lessons\"");

        [Fact]
        public void ATakenAssessmentShowsItsScoreAndItsLessonsOpenMyActivity()
        {
            // At 80 percent, Letters' completed row shows the score as "80%".
            ServerStandIn server = OpenCenter("user_get_assessment_center_home_info", Taken(80));
            App.Run(() => Object.FindObjectOfType<AssessmentListElementCompleted>() != null, "the taken assessment's row");
            var row = Object.FindObjectOfType<AssessmentListElementCompleted>();
            Assert.Equal("80%", Text(row, "_scoreText"));
            // The lessons button asks for the assessment's activity data and then opens the
            // MyActivityMain view.
            App.Tap(row.transform.Find("_lessonsButton").gameObject);
            App.Run(() => server.Requests.Any(r => r.Path == "api/user_get_assessment_activity_info"), "my activity's data");
            App.Run(() => Object.FindObjectsOfType<Transform>().Any(t => t.name == "MyActivityMain"), "my activity");
        }

        [Fact]
        public void TheFullReportShowsTheTakenAssessmentsSkillResults()
        {
            // Letters taken once: its skill "Letter names", 8 of 10 right.
            OpenCenter("user_get_assessment_center_home_info", Taken(80).Replace("\"skill_results\": { \"assessment_instances\": {} }",
                "\"skill_results\": { \"assessment_instances\": { \"8\": [55] }, \"instance_info\": { \"55\": { \"assessment_instance_id\": 55, \"assessment_id\": 8, " +
                "\"assessment_instance_status\": \"COMPLETED\", \"timestamp_last_update\": \"2026-12-01\", \"skill_results\": { \"300\": { \"total_questions\": 10, " +
                "\"total_correct_responses\": 8, \"percentage\": 80, \"proficiency_level\": 3 } } } } }").Replace("\"recommended_lessons\": { \"assessment_skills\": {} }",
                "\"recommended_lessons\": { \"assessment_skills\": { \"8\": [\"300\"] }, \"skill_info\": { \"300\": { \"skill_id\": 300, \"skill_name\": \"Letter names\" } } }"));
            App.Run(() => Object.FindObjectOfType<AssessmentListElementCompleted>() != null, "the taken assessment's row");
            App.Tap(Object.FindObjectOfType<AssessmentListElementCompleted>().transform.Find("_fullReportButton").gameObject);
            App.Run(() => Object.FindObjectOfType<ResultTableItem>() != null, "the report's table");
            // The report's selector label joins the assessment name and the take's timestamp with
            // two tabs.
            Assert.Equal("Letters\t\t2026-12-01", Text(Object.FindObjectOfType<RotateList>(), "m_label"));
            var row = Object.FindObjectOfType<ResultTableItem>();
            // The table row shows the skill name, correct answers out of total, the percentage,
            // and the text for proficiency level 3.
            Assert.Equal(new[] { "Letter names", "8 of 10", "80%", "PROFICIENT" }, new[] { "m_label", "m_score", "m_correct", "m_proficiency" }.Select(l => Text(row, l)).ToArray());
            // The bars tab: the skill's bar, three quarters long (proficiency 3 of 4).
            Transform window = Object.FindObjectOfType<ResultScreen>().transform;
            App.Tap(App.Child(window, "Tabs/Bars/m_button"));
            var bar = Object.FindObjectOfType<ResultBarItem>();
            Assert.Equal("Letter names", bar.transform.Find("m_label").GetComponent<Text>().text);
            // The bar's length is the proficiency level over four: 3 / 4 = 0.75 of the anchor
            // width.
            Assert.Equal(0.75f, bar.transform.Find("m_barImage").GetComponent<RectTransform>().anchorMax.x);
            // The progress tab: the skill's line with its toggle, over the month of the take.
            App.Tap(App.Child(window, "Tabs/Progress/m_button"));
            Assert.Single(Object.FindObjectsOfType<LineContainer>());
            Assert.Equal("Letter names", Object.FindObjectOfType<ToggleLineContainer>().transform.Find("m_toggleText").GetComponent<Text>().text);
            // The progress graph's date steps include one for the month of the take.
            Assert.Contains("1. Dec", Object.FindObjectsOfType<GraphStepPanel>().Select(p => p.transform.Find("m_dateText").GetComponent<Text>().text));
            // Back to the table: its row again.
            App.Tap(App.Child(window, "Tabs/Table/m_button"));
            // Switching back to the table tab shows the same row's score again.
            Assert.Equal("8 of 10", Text(Object.FindObjectOfType<ResultTableItem>(), "m_score"));
        }

        [Fact]
        public void TabsWhoseToggleIsNotAssignedTakeTheirLabelsAndTheirOwnToggles()
        {
            // The report's tab bar, with tabs whose Toggle field the inspector left empty: each tab's own toggle (with its image) and its label's text.
            var menu = new GameObject("Tabs", typeof(RectTransform)).AddComponent<TabMenu>();
            var tabs = new[] { "Table", "Bars" }.Select(n =>
            {
                var tab = new GameObject(n, typeof(RectTransform)).AddComponent<TabElement>();
                tab.transform.SetParent(menu.transform, false);
                // The button field is cleared, which is the case being tested: the tab must fall
                // back to its own Toggle component.
                typeof(TabElement).GetField("m_button", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(tab, null);
                // Each toggle gets an Image on the tab itself, the image the test's case needs.
                tab.GetComponent<Toggle>().image = tab.gameObject.AddComponent<Image>();
                var label = new GameObject("Label", typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
                label.transform.SetParent(tab.transform, false);
                label.text = n;
                return tab;
            }).ToArray();
            // Initialize takes each tab's label from its TextMeshPro child and its toggle from the
            // tab's own object.
            menu.Initialize(tabs);
            Assert.Equal(new[] { "Table", "Bars" }, menu.tabItemsList.Select(t => t.label).ToArray());
            Assert.Equal(new[] { tabs[0].GetComponent<Toggle>(), tabs[1].GetComponent<Toggle>() }, tabs.Select(t => t.tabButton).ToArray());
            // After initialisation the first tab's toggle is on.
            Assert.True(tabs[0].tabButton.isOn);
        }

        [Fact]
        public void AFullScoreLeavesNoLessonsToOpen()
        {
            // A 100 percent score on Letters.
            OpenCenter("user_get_assessment_center_home_info", Taken(100));
            App.Run(() => Object.FindObjectOfType<AssessmentListElementCompleted>() != null, "the taken assessment's row");
            var row = Object.FindObjectOfType<AssessmentListElementCompleted>();
            // At a full score the lessons button is hidden, and the no-lessons section shows in
            // its place.
            Assert.False(row.transform.Find("_lessonsButton").gameObject.activeSelf);
            Assert.True(row.transform.Find("_noLessonsSection").gameObject.activeSelf);
        }
    }
}
