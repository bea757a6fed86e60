/*
 * Drives the classroom scene end to end from the homepage. Each test logs in as a student, sets
 * the server's classroom-info answer and taps the CLASSROOM tile. It then waits until the room and
 * its teacher exist and checks the room prefab, the saved room type, where the hotspots navigate,
 * the teacher's greeting and the reload after resuming. Every wait goes through App.Run with a
 * condition and a label. EngineLoop and ClassroomSaveState are reset for each test so that a saved
 * type cannot carry over between tests.
 */
using System;
using System.Linq;
using CYDAVIK.Classroom.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Classroom.SubjectPage;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.StudentHomepage.V1;
using Server;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Room = CYDAVIK.Classroom.V1.Classroom;

namespace CYDAVIK.Tests.Classroom
{
    /// <summary>The classroom, opened by the homepage's CLASSROOM tile: its type from the student's level, its bundles, its teacher.</summary>
    public class ClassroomTests : IDisposable
    {
        public ClassroomTests()
        {
            // Clearing the save state means SavedType only ever reads what this test's opening or
            // toggle wrote.
            EngineLoop.Reset();
            ClassroomSaveState.Clear();
        }

        /// <summary>
        /// Resets again on teardown so the engine state this test leaves is not carried into the
        /// next test.
        /// </summary>
        public void Dispose() { EngineLoop.Reset(); }

        /// <summary>
        /// Hotspot names such as Basics, Math, Letters and Songs are object names in the classroom
        /// scene, looked up by App.Find.
        /// </summary>
        static void Tap(string hotspot) => App.Tap(App.Find(hotspot).gameObject);

        /// <summary>Logs in and taps the homepage's CLASSROOM tile; the server's classroom info puts the student at <paramref name="level"/>.</summary>
        static ServerStandIn OpenClassroom(int level = 3)
        {
            ServerStandIn server = App.StartAsStudent();
            // The answer is raw JSON with the level spliced in as a number, so OpenClassroom(8)
            // yields "level": 8. In these tests the default 3 gives PRE_K, 5 gives the
            // kindergarten subject grade and 8 gives FIRST_AND_SECOND_GRADE.
            server.SetAnswer("api/user_get_classroom_info", "{ \"success\": true, \"payload\": { \"path_info\": { \"level\": " + level +
                ", \"name\": \"Path\" }, \"teacher\": \"TEACHER_WHITE\", \"greeting\": \"WELCOME_START_NEXT_LESSON\" } }");
            StudentHomepageButtonViewController tile = null;
            // The tile is assigned inside the wait condition, so the same poll both waits for the
            // homepage and keeps the matching tile, which must be of type CLASSROOM and named
            // CLASSROOMButton.
            App.Run(() => StudentHomepageControl.homepageInstance != null && (tile = StudentHomepageControl.homepageInstance.GetComponentsInChildren<StudentHomepageButtonViewController>()
                .FirstOrDefault(c => c.GetButtonType() == StudentHomepageButtonType.CLASSROOM && c.name == "CLASSROOMButton")) != null, "the classroom tile");
            App.Tap(tile.gameObject);
            // Reaching ClassroomMain is not enough, so the next wait also requires a
            // ClassroomInstance with exactly one teacher under m_teacherPlaceholder, the state
            // every test starts from.
            App.RunTo("ClassroomMain");
            App.Run(() => ClassroomControl.ClassroomInstance != null && ClassroomControl.ClassroomInstance.m_teacherPlaceholder.childCount == 1, "the classroom and its teacher");
            return server;
        }

        static Room.Type SavedType()
        {
            Room.Type type;
            // GetLastType returns false when nothing was saved, so asserting it makes a missing
            // save fail here rather than comparing an unset value.
            Assert.True(ClassroomSaveState.GetLastType(out type));
            return type;
        }

        [Fact]
        public void AYoungStudentGetsTheKindergartenRoomAndTheirTeacher()
        {
            // At the default level 3 the room is the kindergarten prefab with the
            // TeacherCaucasianK teacher for TEACHER_WHITE, PRE_K is saved and the teacher name
            // goes into PlayerPrefs under lastClassroomTeacher.
            ServerStandIn server = OpenClassroom();
            var room = ClassroomControl.ClassroomInstance;
            Assert.Equal("ClassroomKindergartenUI(Clone)", room.name);
            Assert.Equal("TeacherCaucasianK(Clone)", room.m_teacherPlaceholder.GetChild(0).name);
            Assert.Equal(Room.Type.PRE_K, SavedType());
            Assert.Equal("TEACHER_WHITE", PlayerPrefs.GetString("lastClassroomTeacher"));
            Assert.Contains(server.Requests, r => r.Path == "api/user_get_classroom_info");
        }

        [Fact]
        public void AStudentAboveLevelSixGetsTheFirstGradeRoom()
        {
            // Level 8 is above six, so both the room prefab and the saved type switch to the
            // first-grade pair.
            OpenClassroom(8);
            Assert.Equal("Classroom1stGradeUI(Clone)", ClassroomControl.ClassroomInstance.name);
            Assert.Equal(Room.Type.FIRST_AND_SECOND_GRADE, SavedType());
        }

        [Fact]
        public void TheToggleSwitchesTheRoomAndTheChoiceIsKept()
        {
            OpenClassroom();
            // The toggle is spawned under m_togglePlaceholder apart from the room, so it needs its
            // own wait before it can be tapped.
            App.Run(() => ClassroomControl.ClassroomInstance.m_togglePlaceholder.childCount == 1, "the grade toggle");
            App.Tap(ClassroomControl.ClassroomInstance.m_togglePlaceholder.GetChild(0).gameObject);
            // Tapping replaces the room instance, so the condition rereads ClassroomInstance on
            // each poll. The saved type then follows the tapped choice rather than the level.
            App.Run(() => ClassroomControl.ClassroomInstance != null && ClassroomControl.ClassroomInstance.name == "Classroom1stGradeUI(Clone)", "the first grade room");
            Assert.Equal(Room.Type.FIRST_AND_SECOND_GRADE, SavedType());
        }

        [Fact]
        public void AHotspotOpensItsPage()
        {
            OpenClassroom();
            Tap("Basics");
            // A page hotspot changes the scene, so tapping Basics ends at BasicsLandingMain.
            App.Run(() => App.Scene == "BasicsLandingMain", "the basics page");
        }

        [Fact]
        public void ASubjectHotspotTakesTheGradeOfTheStudentsLevel()
        {
            OpenClassroom(5);
            NavigationEventRequestedSC sent = null;
            // The asserts follow Tap directly, so the navigation request must be sent during the
            // tap itself, not on a later frame.
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => sent = c);
            Tap("Math");
            // At level 5 the subject key ends in kind, and the JSON parameters hold the room
            // label, subject id, display name and Kindergarten as the grade.
            Assert.Equal("SubjectPageMain", sent.m_scene);
            Assert.Equal("classroom-math-kind", sent.m_parameters["SUBJECT_PAGE_KEY"]);
            Assert.Equal("[\"T-K Classroom\",\"math\",\"Math\",\"Kindergarten\"]", sent.m_parameters["SUBJECT_PAGE_JSON_PARAMS"]);
        }

        /// <summary>(With the stand-in's own play counts: Letter A 2, Letter B 0.) Each button shows the star sprite of its plays' level.</summary>
        [Fact]
        public void AnActivityGroupOpensItsActivitiesWithTheirPlays()
        {
            ServerStandIn server = OpenClassroom();
            // Logging is collected from before the tap, so any error logged while the popup loads
            // fails the final Assert.Empty.
            var errors = App.Logged();
            Tap("Letters");
            App.Run(() => server.Requests.Any(r => r.Path == "api/stats_activity_plays"), "the play counts");
            // Two requests are made: the group's activity info with argument [12], then play
            // counts for activities 201 and 202 sent as one nested array, matching the two
            // buttons.
            Assert.Equal("[12]", server.Requests.Single(r => r.Path == "api/activitygroup_getactivityinfo").Form["arguments"]);
            Assert.Equal("[[201,202]]", server.Requests.Single(r => r.Path == "api/stats_activity_plays").Form["arguments"]);
            ActivityButton[] buttons = App.Find("CategoryPopUp").GetComponentsInChildren<ActivityButton>();
            Assert.Equal(2, buttons.Length);
            // Play texts can arrive after the buttons exist, so the first count is awaited. Letter
            // A's 2 plays give Stars2 and Letter B's 0 give Stars0, and a missing sprite compares
            // as null.
            App.Run(() => buttons[0].GetComponentInChildren<TextMeshProUGUI>().text == "2", "the first activity's plays");
            Assert.Equal(new[] { "Stars2", "Stars0" }, buttons.Select(b => App.Child(b.transform, "m_starImage").GetComponent<Image>().sprite?.name));
            Assert.Empty(errors);
        }

        [Fact]
        public void TheMathCrossLinkAsksForTheAgeGateFirst()
        {
            OpenClassroom();
            GameObject link = App.Find("MathMastery").Find("Button").gameObject;
            // The link is the Button child of MathMastery and must be active, or the tap would
            // exercise nothing.
            Assert.True(link.activeSelf);
            ShowMessageSC shown = null;
            Transmitter.instance.AddListener<ShowMessageSC>(c => shown = c);
            App.Tap(link);
            // The tap does not leave the app directly; it asks Transmitter to show a message whose
            // controller type is AgeGatePopup.
            Assert.Equal(typeof(AgeGatePopup), shown.controllerType);
        }

        [Fact]
        public void ChangedUserDataReloadsTheClassroom()
        {
            ServerStandIn server = OpenClassroom();
            // The new answer takes effect only on the next fetch, so until the data is reset the
            // room stays as first opened at level 3.
            server.SetAnswer("api/user_get_classroom_info", "{ \"success\": true, \"payload\": { \"path_info\": { \"level\": 8, \"name\": \"Path\" }, \"teacher\": \"TEACHER_WHITE\" } }");
            // The app comes back from the background: the session is revalidated and the user's data set anew.
            EngineLoop.SetPaused(true);
            EngineLoop.SetPaused(false);
            // Although the first opening saved PRE_K, the refetched level 8 decides the rebuilt
            // room, and exactly two classroom-info requests show a single refetch.
            App.Run(() => ClassroomControl.ClassroomInstance != null && ClassroomControl.ClassroomInstance.name == "Classroom1stGradeUI(Clone)", "the first grade room");
            Assert.Equal(2, server.Requests.Count(r => r.Path == "api/user_get_classroom_info"));
        }

        [Fact]
        public void AWebHotspotOpensItsPageInTheWebview()
        {
            OpenClassroom();
            Tap("Songs");
            // currentUrl can be null before the webview loads anything, so ?? "" keeps Contains
            // from throwing while the test waits.
            App.Run(() => (UnityWebviewController.instance.m_Webview.currentUrl ?? "").Contains("/html5/abc/songs"), "the web page");
        }

        [Fact]
        public void TheTeacherGreetsInTheLocalizedVoiceThenTheClassroomMusicPlays()
        {
            ServerStandIn server = OpenClassroom();
            // The greeting the server names (WELCOME_START_NEXT_LESSON, the sixth) plays with the teacher's talking animation.
            var teacher = ClassroomControl.ClassroomInstance.m_teacherPlaceholder.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>();
            // Track 0 of the teacher's Spine SkeletonGraphic playing talk marks the greeting. By
            // then greeting.mp3 has been requested, while the music request comes later and needs
            // its own wait.
            App.Run(() => teacher.AnimationState.GetCurrent(0)?.Animation?.Name == "talk", "the teacher talking");
            Assert.Contains(server.Requests, r => r.Path == "classroom/greeting.mp3");
            App.Run(() => server.Requests.Any(r => r.Path == "classroom/music.mp3"), "the classroom music");
        }
    }
}
