using System;
using System.Linq;
using System.Reflection;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.StudentHomepage.V1;
using Server;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace CYDAVIK.Tests.Homepage
{
    /// <summary>The student homepage as the start reaches it after login: the payload, the tile page, a tile press.</summary>
    public class StudentHomepageTests : IDisposable
    {
        public StudentHomepageTests()
        {
            EngineLoop.Reset();
        }

        static ServerStandIn Start() => Host.Scenes.Start();

        public void Dispose() => EngineLoop.Reset();

        static void Run(Func<bool> done, string what) =>
            Assert.True(EngineLoop.RunUntil(done, 3000), what + " (scene " + SceneManager.GetActiveScene().name + ")");

        static void LoginToStudentHomepage()
        {
            App.GoToLoginPage();
            App.Login("kid@example.test", "secret");
        }

        /// <summary>After login the homepage asks the server for its payload, builds the tile page for the learner's
        /// school (a path level past pre-K is first grade), and a tap on the Map tile asks for the site map.</summary>
        [Fact]
        public void ThePayloadBuildsTheTilePageAndATileTapNavigates()
        {
            ServerStandIn server = Start();
            server.SetAnswer("api/homepage_build_student",
                "{ \"success\": true, \"payload\": { \"path_info\": { \"level\": 8, \"name\": \"First\" }, \"teacher\": \"TEACHER_INTERNATIONAL\" } }");
            LoginToStudentHomepage();
            Run(() => StudentHomepageControl.instance != null && StudentHomepageControl.instance.IsReady, "the homepage control");
            Assert.Contains(server.Requests, r => r.Path == "api/homepage_build_student");
            StudentHomepage.V1.StudentHomepage page = StudentHomepageControl.homepageInstance;
            Assert.Equal(StudentHomepage.V1.StudentHomepage.School.FIRST_GRADE, page.m_schoolType);
            Assert.Equal(8, StudentHomepageControl.homepagePayload.m_pathInfo.m_level);

            NavigationEventRequestedSC asked = null;
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked = c);
            EngineLoop.RunFrames(2);
            Tiles.Tap(StudentHomepageButtonType.MAP);
            Assert.Equal("SiteMap", asked.m_scene);
        }

        /// <summary>A refused homepage request leaves no payload and no tile page, but the homepage still reports ready.</summary>
        [Fact]
        public void ARefusedPayloadLeavesNoTilePageButTheHomepageGoesOn()
        {
            ServerStandIn server = Start();
            server.SetAnswer("api/homepage_build_student", "{ \"success\": false, \"payload\": { \"error\": { \"code\": 100000 } } }");
            LoginToStudentHomepage();
            Run(() => StudentHomepageControl.instance != null && StudentHomepageControl.instance.IsReady, "the homepage control");
            Assert.Null(StudentHomepageControl.homepagePayload);
            Assert.True(StudentHomepageControl.homepageInstance == null);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<StudentHomepage.V1.StudentHomepage>());
        }

        /// <summary>A page left before its payload comes (the nav bar's search opened at once) builds no tile page in the next scene.</summary>
        [Fact]
        public void APayloadAfterTheHomepageWasLeftBuildsNoPage()
        {
            ServerStandIn server = App.StartAsStudent();
            App.Tap(App.Find("SearchButton").gameObject);
            App.RunTo("GenericEmptyWebview");
            EngineLoop.RunFrames(60);
            Assert.Contains(server.Requests, r => r.Path == "api/homepage_build_student");
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<StudentHomepage.V1.StudentHomepage>());
        }

        static Transform Path(Transform parent, string path) => parent.Find(path);

        /// <summary>My Lessons opened from Just For Me asks the lessons service (api key sws) for the learner's lessons;
        /// with none assigned it shows the no-lessons view and hides the filter buttons.</summary>
        [Fact]
        public void MyLessonsWithoutLessonsShowsTheNoLessonsView()
        {
            ServerStandIn server = Tiles.Start(null);
            Tiles.OpenMyLessons();
            Func<Transform> noLessons = () => UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == "NoLessonsAvailable");
            Run(() => noLessons() != null, "the lessons page");
            Assert.Equal("[\"1001\"]", server.Requests.Single(r => r.Path == "api/student_get_lessons").Form["arguments"]);
            Assert.False(Path(noLessons().parent, "LessonsList/FilterButtons").gameObject.activeSelf);
        }
    }
}
