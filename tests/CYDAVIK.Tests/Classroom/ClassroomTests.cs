using System;
using System.Linq;
using System.Reflection;
using CYDAVIK.Classroom.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Sprites;
using CYDAVIK.Classroom.SubjectPage;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.DalneTia.Webview;
using Server;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Room = CYDAVIK.Classroom.V1.Classroom;

namespace CYDAVIK.Tests.Classroom
{
    /// <summary>The classroom: its type from the student's level, its bundles, its teacher.</summary>
    public class ClassroomTests : IDisposable
    {
        public ClassroomTests()
        {
            EngineLoop.Reset();
            ClassroomSaveState.Clear();
        }

        public void Dispose() { EngineLoop.Reset(); }

        /// <summary>Where the asset storage finds an asset of a bundle in the build.</summary>
        static string Bundle(string bundle, string asset)
        {
            string x = Host.Scenes.VariantPath("x");
            return x.Substring(0, x.Length - 3) + bundle + "/" + asset;
        }

        /// <summary>The classroom bundles' prefabs (art): the rooms, the sprite sheet, the grade toggle, the teachers.</summary>
        static void RegisterBundles()
        {
            foreach (var (bundle, room) in new[] { ("Classroom_Kinder", "ClassroomKindergartenUI"), ("Classroom_FirstGrade", "Classroom1stGradeUI") })
            {
                Resources.RegisterPrefab(Bundle(bundle, room), () =>
                {
                    var go = new GameObject(room, typeof(RectTransform), typeof(Room));
                    Hotspot(go, "Basics", "BasicsLandingMain", "classroom-basics", "[\"Basics\"]");
                    Hotspot(go, "Math", "SubjectPageMain", "classroom-math-pres", "[\"T-K Classroom\",\"math\",\"Math\",\"Preschool\"]");
                    Hotspot(go, "Letters", "SubjectPageMain", "classroom-letters", "[12]", LinkType.ACTIVITY_GROUP, "Letters");
                    App.Child(go.transform, "MathMastery/Button").AddComponent<Button>();
                    go.transform.Find("MathMastery").gameObject.AddComponent<MasteryCrossLinkClassroomItem>();
                    return go;
                });
                foreach (string teacher in new[] { "TeacherCaucasian", "TeacherAfrican", "TeacherAsian", "TeacherHispanic" })
                {
                    string name = teacher + (bundle == "Classroom_Kinder" ? "K" : "1st");
                    Resources.RegisterPrefab(Bundle(bundle, name), () => TeacherArt(name));
                }
            }
            Resources.RegisterPrefab(Bundle("Classroom_Assets", "SpriteManager_ClassroomResSprites"), () => new GameObject("SpriteManager_ClassroomResSprites", typeof(SpritesManager)));
            // The activity group's popup (a scroll list) and its activity buttons (Resources).
            Resources.RegisterPrefab("CategoryPopUp", () => new GameObject("CategoryPopUp", typeof(RectTransform), typeof(ScrollRect), typeof(CategoryPopUp)));
            Resources.RegisterPrefab("SubjectPageActivityButton", () => new GameObject("SubjectPageActivityButton", typeof(RectTransform), typeof(ActivityButton)));
            Resources.RegisterPrefab(Bundle("Classroom_Assets", "ClassroomToggle"), () => new GameObject("ClassroomToggle", typeof(RectTransform), typeof(Image), typeof(Button), typeof(ClassroomItem)));
        }

        /// <summary>A teacher (Spine) with a voice and a talking animation for each greeting the server may name (the art's lists).</summary>
        static GameObject TeacherArt(string name)
        {
            var teacher = new GameObject(name, typeof(RectTransform), typeof(Spine.Unity.SkeletonGraphic), typeof(Button), typeof(Teacher)).GetComponent<Teacher>();
            typeof(Teacher).GetField("TEACHER_VOS", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(teacher, Enumerable.Range(1, 6).Select(i => "greeting_" + i).ToArray());
            typeof(Teacher).GetField("SPINE_SEQUENCES", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(teacher, Enumerable.Repeat("talk", 6).ToArray());
            return teacher.gameObject;
        }

        /// <summary>A hotspot of the room with its inspector data: a link to a scene (or an activity group), a subject page's id and params.</summary>
        static void Hotspot(GameObject room, string name, string navigationId, string id, string jsonParams, LinkType link = LinkType.UNITY, string group = null)
        {
            var item = App.Child(room.transform, "Hotspots/" + name).AddComponent<ClassroomItem>();
            foreach (var (field, value) in new (string, object)[] { ("m_linkType", link), ("m_navigationId", navigationId), ("m_id", id), ("m_jsonParams", jsonParams),
                ("m_groupActivityName", group) })
                typeof(ClassroomItem).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(item, value);
        }

        static void Tap(string hotspot)
        {
            var item = App.Find<ClassroomItem>(hotspot);
            var e = new PointerEventData(null);
            item.OnPointerDown(e);
            item.OnPointerUp(e);
        }

        static ServerStandIn OpenClassroom(int level = 3, Action<ServerStandIn> answers = null)
        {
            ServerStandIn server = App.StartAsStudent();
            answers?.Invoke(server);
            server.SetAnswer("api/user_get_classroom_info", "{ \"success\": true, \"payload\": { \"path_info\": { \"level\": " + level +
                ", \"name\": \"Path\" }, \"teacher\": \"TEACHER_WHITE\", \"greeting\": \"WELCOME_START_NEXT_LESSON\" } }");
            RegisterBundles();
            Transmitter.instance.Send(new NavigationEventRequestedSC("ClassroomMain"));
            App.RunTo("ClassroomMain");
            App.Run(() => ClassroomControl.ClassroomInstance != null && ClassroomControl.ClassroomInstance.m_teacherPlaceholder.childCount == 1, "the classroom and its teacher");
            return server;
        }

        static Room.Type SavedType()
        {
            Room.Type type;
            Assert.True(ClassroomSaveState.GetLastType(out type));
            return type;
        }

        [Fact]
        public void AYoungStudentGetsTheKindergartenRoomAndTheirTeacher()
        {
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
            OpenClassroom(8);
            Assert.Equal("Classroom1stGradeUI(Clone)", ClassroomControl.ClassroomInstance.name);
            Assert.Equal(Room.Type.FIRST_AND_SECOND_GRADE, SavedType());
        }

        [Fact]
        public void TheToggleSwitchesTheRoomAndTheChoiceIsKept()
        {
            OpenClassroom();
            App.Run(() => ClassroomControl.ClassroomInstance.m_togglePlaceholder.childCount == 1, "the grade toggle");
            ClassroomControl.ClassroomInstance.m_togglePlaceholder.GetChild(0).GetComponent<Button>().onClick.Invoke();
            App.Run(() => ClassroomControl.ClassroomInstance != null && ClassroomControl.ClassroomInstance.name == "Classroom1stGradeUI(Clone)", "the first grade room");
            Assert.Equal(Room.Type.FIRST_AND_SECOND_GRADE, SavedType());
        }

        [Fact]
        public void AHotspotOpensItsPage()
        {
            OpenClassroom();
            Tap("Basics");
            App.Run(() => App.Scene == "BasicsLandingMain", "the basics page");
        }

        [Fact]
        public void ASubjectHotspotTakesTheGradeOfTheStudentsLevel()
        {
            OpenClassroom(5);
            NavigationEventRequestedSC sent = null;
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => sent = c);
            Tap("Math");
            Assert.Equal("SubjectPageMain", sent.m_scene);
            Assert.Equal("classroom-math-kind", sent.m_parameters["SUBJECT_PAGE_KEY"]);
            Assert.Equal("[\"T-K Classroom\",\"math\",\"Math\",\"Kindergarten\"]", sent.m_parameters["SUBJECT_PAGE_JSON_PARAMS"]);
        }

        [Fact]
        public void AnActivityGroupOpensItsActivitiesWithTheirPlays()
        {
            ServerStandIn server = OpenClassroom();
            server.SetAnswer("api/stats_activity_plays", "{ \"success\": true, \"payload\": { \"201\": 3, \"202\": 0 } }");
            Tap("Letters");
            App.Run(() => server.Requests.Any(r => r.Path == "api/stats_activity_plays"), "the play counts");
            Assert.Equal("[12]", server.Requests.Single(r => r.Path == "api/activitygroup_getactivityinfo").Form["arguments"]);
            Assert.Equal("[[201,202]]", server.Requests.Single(r => r.Path == "api/stats_activity_plays").Form["arguments"]);
            ActivityButton[] buttons = App.Find("CategoryPopUp").GetComponentsInChildren<ActivityButton>();
            Assert.Equal(2, buttons.Length);
            App.Run(() => buttons[0].GetComponentInChildren<TextMeshProUGUI>().text == "3", "the first activity's plays");
        }

        [Fact]
        public void TheMathCrossLinkAsksForTheAgeGateFirst()
        {
            OpenClassroom();
            Button link = App.Find("MathMastery").Find("Button").GetComponent<Button>();
            Assert.True(link.gameObject.activeSelf);
            ShowMessageSC shown = null;
            Transmitter.instance.AddListener<ShowMessageSC>(c => shown = c);
            link.onClick.Invoke();
            Assert.Equal(typeof(AgeGatePopup), shown.controllerType);
        }

        [Fact]
        public void ChangedUserDataReloadsTheClassroom()
        {
            ServerStandIn server = OpenClassroom();
            server.SetAnswer("api/user_get_classroom_info", "{ \"success\": true, \"payload\": { \"path_info\": { \"level\": 8, \"name\": \"Path\" }, \"teacher\": \"TEACHER_WHITE\" } }");
            Transmitter.instance.Send(new UserDataUpdatedSC());
            App.Run(() => ClassroomControl.ClassroomInstance != null && ClassroomControl.ClassroomInstance.name == "Classroom1stGradeUI(Clone)", "the first grade room");
            Assert.Equal(2, server.Requests.Count(r => r.Path == "api/user_get_classroom_info"));
        }

        [Fact]
        public void AWebHotspotOpensItsPageInTheWebview()
        {
            OpenClassroom();
            Hotspot(ClassroomControl.ClassroomInstance.gameObject, "Songs", "/html5/abc/songs", "classroom-songs", "[\"Songs\"]");
            EngineLoop.RunFrames(2);
            Tap("Songs");
            App.Run(() => (UnityWebviewController.instance.m_Webview.currentUrl ?? "").Contains("/html5/abc/songs"), "the web page");
        }

        [Fact]
        public void TheTeacherGreetsInTheLocalizedVoiceThenTheClassroomMusicPlays()
        {
            ServerStandIn server = OpenClassroom(3, s =>
            {
                s.SetAnswer("api/unity_get_assets", "{ \"success\": true, \"payload\": { \"asset_info\": { \"ClassroomMain_en-US\": { " +
                    "\"greeting_6\": \"classroom/greeting.mp3\", \"classroom_music\": \"classroom/music.mp3\" } } } }");
                s.SetAnswer("classroom/greeting.mp3", new byte[64]);
                s.SetAnswer("classroom/music.mp3", new byte[64]);
            });
            // The greeting the server names (WELCOME_START_NEXT_LESSON, the sixth) plays with the teacher's talking animation.
            var teacher = ClassroomControl.ClassroomInstance.m_teacherPlaceholder.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>();
            App.Run(() => teacher.AnimationState.GetCurrent(0)?.Animation?.Name == "talk", "the teacher talking");
            Assert.Contains(server.Requests, r => r.Path == "classroom/greeting.mp3");
            App.Run(() => server.Requests.Any(r => r.Path == "classroom/music.mp3"), "the classroom music");
        }
    }
}
