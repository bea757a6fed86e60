using System.Linq;
using SessionManager = CYDAVIK.Classroom.V1.SessionManager;
using CYDAVIK.StudentHomepage.V1;
using CYDAVIK.SubjectPage;
using CYDAVIK.Classroom.SubjectPage;
using CYDAVIK.Pages.V1;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Homepage
{
    /// <summary>Subject pages, opened from the homepage's Things To Do carousel.</summary>
    public class SubjectPageTests
    {
        const string Homepage = "{ \"success\": true, \"payload\": { \"path_info\": { \"level\": 3 }, \"things_to_do_info\": [ { \"display_method\": \"subject_pages\", \"image_path\": \"art/math.png\", " +
            "\"url\": \"en-tk-ma-kind,[\\\"math\\\",\\\"tk\\\",\\\"2017\\\",\\\"Kindergarten\\\"]\" } ] } }";
        const string Navigation = "{ \"success\": true, \"payload\": { \"navigation_grade_level_info\": [ \"Kindergarten\" ], \"page_files\": { \"9\": { \"page_id\": 9, \"page_name\": \"Counting\", \"url\": \"/sp/counting\" } }, " +
            "\"navigation_nodes\": [ { \"key\": \"en-tk-ma-kind\", \"label\": \"Math\", \"child_nodes\": [ { \"key\": \"en-tk-ma-count\", \"label\": \"Counting\", \"page_id\": \"9\" } ] } ] } }";

        // The category's page of activities (on the CDN).
        const string Counting = "{ \"id\": \"9\", \"name\": \"Counting\", \"activity_ids\": [ 31, 32 ], \"activity_info\": {} }";

        public SubjectPageTests()
        {
            EngineLoop.Reset();
        }

        static T Get<T>(object target, string field) where T : class
        {
            var t = target.GetType();
            while (t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public) == null) t = t.BaseType;
            return (T)t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(target);
        }

        /// <summary>(With the stand-in's own documents.) The carousel page that shows a subject keeps the subject's key and parameters for the subject page and opens
        /// the subject pages (html5/abc/subject_pages: the native page, by the scene mapping), which load that subject's navigation. A tap on
        /// the category's activity asks where it lies (activity_location_info) and opens it.</summary>
        [Fact]
        public void TheThingsToDoTileOpensTheSubjectPagesWithItsSubject()
        {
            var server = Tiles.Start(null);
            Tiles.Tap(StudentHomepageButtonType.THINGS_TO_DO);
            App.RunTo("SubjectPageMain");
            App.Run(() => Object.FindObjectsOfType<CYDAVIK.SubjectPage.SubjectPageCategory>().Any(c => c.CategoryName == "Counting"), "the subject's categories");
            Assert.Equal("[\"math\",\"tk\",\"2017\",\"Kindergarten\"]", server.Requests.Single(r => r.Path == "api/get_navigation_build").Form["arguments"]);
            Assert.Equal("en-tk-ma-kind", Object.FindObjectOfType<SubjectPageController>().navigationId);
            App.Run(() => App.Find("m_activityParent").GetComponentInChildren<ActivityButton>() != null, "the category's activity");
            EngineLoop.RunFrames(60);
            App.Tap(App.Find("m_activityParent").GetComponentInChildren<ActivityButton>().gameObject);
            App.RunTo("GenericEmptyWebview");
            Assert.Equal("[\"31\",[]]", server.Requests.Single(r => r.Path == "api/activity_location_info").Form["arguments"]);
            Assert.EndsWith("/html5/abc/one", CYDAVIK.DalneTia.Webview.UnityWebviewController.instance.m_Webview.currentUrl);
        }

        /// <summary>An activity whose location answer names it only by its type (no engine, no URL) opens the page of that type.</summary>
        [Fact]
        public void AnActivityNamedOnlyByItsTypeOpensThatPage()
        {
            var server = Tiles.Start(null);
            server.SetAnswer("api/activity_location_info", "{ \"success\": true, \"payload\": { \"activity_info\": { \"id\": 31, \"name\": \"One\", \"type\": \"ReadToMe\", \"url\": null } } }");
            Tiles.Tap(StudentHomepageButtonType.THINGS_TO_DO);
            App.RunTo("SubjectPageMain");
            App.Run(() => Object.FindObjectsOfType<CYDAVIK.SubjectPage.SubjectPageCategory>().Any(c => c.CategoryName == "Counting"), "the subject's categories");
            App.Run(() => App.Find("m_activityParent").GetComponentInChildren<ActivityButton>() != null, "the category's activity");
            EngineLoop.RunFrames(60);
            App.Tap(App.Find("m_activityParent").GetComponentInChildren<ActivityButton>().gameObject);
            App.RunTo("readtome");
        }

        /// <summary>(With the stand-in's own documents.) The carousel's next arrow turns to the music page, which opens the music
        /// subject page; a tap on its Keyboard category (the category hears the press its button clicks) opens the keyboard with its notes.</summary>
        [Fact]
        public void TheCarouselsNextPageOpensTheMusicPageAndItsKeyboard()
        {
            var server = Tiles.Start(null);
            Tiles.Next(StudentHomepageButtonType.THINGS_TO_DO);
            Tiles.Tap(StudentHomepageButtonType.THINGS_TO_DO);
            App.RunTo("SubjectPageMain");
            CYDAVIK.SubjectPage.SubjectPageCategory keyboard = null;
            App.Run(() => (keyboard = Object.FindObjectsOfType<CYDAVIK.SubjectPage.SubjectPageCategory>().FirstOrDefault(c => c.APIKey == "en-tk-mu-kb-kind")) != null, "the keyboard category");
            Assert.Equal("[\"music\",\"tk\",\"2017\",\"Kindergarten\"]", server.Requests.Single(r => r.Path == "api/get_navigation_build").Form["arguments"]);
            App.Tap(keyboard.gameObject);
            App.Run(() => Object.FindObjectOfType<NotesLoader>()?.KeyboardModel?.SoundNotes?.ContainsKey("Note_c") == true, "the keyboard's notes");
        }

        /// <summary>The subject page opened from the Things To Do carousel's page (a subject's key and parameters) asks the server
        /// for that subject's navigation, takes the grade and the classroom from the answer, heads the page with the subject and
        /// lists its category, loads the category's page of activities and asks for their play counts.</summary>
        [Fact]
        public void TheSubjectPageLoadsTheNavigationOfItsSubject()
        {
            var server = Tiles.Start(Homepage, "api/get_navigation_build", Navigation, "sp/counting", Counting);
            Tiles.Tap(StudentHomepageButtonType.THINGS_TO_DO);
            App.RunTo("SubjectPageMain");
            var page = Object.FindObjectOfType<SubjectPageController>();
            App.Run(() => page.classroomKey != null, "the navigation answer");
            Assert.Equal("[\"math\",\"tk\",\"2017\",\"Kindergarten\"]", server.Requests.Single(r => r.Path == "api/get_navigation_build").Form["arguments"]);
            Assert.Equal("en-tk-ma-kind", page.navigationId);
            Assert.Equal("Kindergarten", page.gradeKey);
            Assert.Equal(SubjectPageController.KINDERGARTEN_CLASSROOM_ID, page.classroomKey);
            App.Run(() => server.Requests.Any(r => r.Path == "api/stats_activity_plays"), "the activities' play counts");
            Assert.Equal("Math", Get<TMPro.TextMeshProUGUI>(SubjectPageBuilder.Instance, "m_categoryText").text);
            Assert.Contains(Object.FindObjectsOfType<CYDAVIK.SubjectPage.SubjectPageCategory>(), c => c.CategoryName == "Counting");
            Assert.Equal("[[31,32]]", server.Requests.First(r => r.Path == "api/stats_activity_plays").Form["arguments"]);
        }

        /// <summary>A category whose page of activities is missing on the CDN doesn't hold up the others: their play counts are
        /// still asked for.</summary>
        [Fact]
        public void APageMissingOnTheCdnStillLetsThePlayCountsLoad()
        {
            var server = Tiles.Start(Homepage, "api/get_navigation_build", Navigation.Replace("} }, ", "}, \"10\": { \"page_id\": 10, \"page_name\": \"Shapes\", \"url\": \"/sp/shapes\" } }, ")
                .Replace("\"page_id\": \"9\" }", "\"page_id\": \"9\" }, { \"key\": \"en-tk-ma-shape\", \"label\": \"Shapes\", \"page_id\": \"10\" }"), "sp/counting", Counting);
            Tiles.Tap(StudentHomepageButtonType.THINGS_TO_DO);
            App.RunTo("SubjectPageMain");
            App.Run(() => server.Requests.Any(r => r.Path == "sp/shapes"), "the missing page's request");
            App.Run(() => server.Requests.Any(r => r.Path == "api/stats_activity_plays"), "the activities' play counts");
            Assert.Equal("[[31,32]]", server.Requests.First(r => r.Path == "api/stats_activity_plays").Form["arguments"]);
        }

        /// <summary>The category's activities show as buttons in the page's grid, and stay there.</summary>
        [Fact]
        public void TheCategoryShowsItsActivitiesAsButtons()
        {
            Tiles.Start(Homepage, "api/get_navigation_build", Navigation, "sp/counting", Counting.Replace("\"activity_info\": {}",
                "\"activity_info\": { \"31\": { \"id\": 31, \"name\": \"One\", \"icontext\": \"One\", \"icon\": \"one.png\" }, \"32\": { \"id\": 32, \"name\": \"Two\", \"icontext\": \"Two\", \"icon\": \"two.png\" } }"));
            Tiles.Tap(StudentHomepageButtonType.THINGS_TO_DO);
            App.RunTo("SubjectPageMain");
            App.Run(() => SubjectPageBuilder.Instance != null, "the page's art");
            var grid = Get<Component>(SubjectPageBuilder.Instance, "m_activityParent").transform;
            App.Run(() => grid.GetComponentsInChildren<ActivityButton>().Length == 2, "the activity buttons");
            EngineLoop.RunFrames(60);
            Assert.Equal(2, grid.GetComponentsInChildren<ActivityButton>().Length);
            // After the visibility pass (0.5 s) the buttons on screen still show their art.
            Assert.All(grid.GetComponentsInChildren<ActivityButton>(), b => Assert.True(Get<GameObject>(b, "m_objectRoot").activeSelf));
        }
    
        /// <summary>An activity of an aggregate type (a group of activities) opens the group's popup over the page, filled with the
        /// group's activities (activitygroup_getactivityinfo with the activity's id).</summary>
        [Fact]
        public void AnAggregateActivityOpensItsGroupsPopup()
        {
            var server = Tiles.Start(Homepage, "api/get_navigation_build", Navigation, "sp/counting", Counting.Replace("[ 31, 32 ]", "[ 31 ]").Replace("\"activity_info\": {}",
                "\"activity_info\": { \"31\": { \"id\": 31, \"name\": \"Letters\", \"type\": \"aggregate\", \"icontext\": \"Letters\", \"icon\": \"one.png\" } }"));
            Tiles.Tap(StudentHomepageButtonType.THINGS_TO_DO);
            App.RunTo("SubjectPageMain");
            App.Run(() => SubjectPageBuilder.Instance != null, "the page's art");
            var grid = Get<Component>(SubjectPageBuilder.Instance, "m_activityParent").transform;
            App.Run(() => grid.GetComponentsInChildren<ActivityButton>().Length == 1, "the group's button");
            var lastScroll = typeof(SubjectPageBuilder).GetField("m_lastscrollTime", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            App.Run(() => (float)lastScroll.GetValue(SubjectPageBuilder.Instance) + 0.3f < Time.time, "the page at rest");
            // A tap (a hold would play the sound instead).
            App.Tap(grid.GetComponentInChildren<ActivityButton>().gameObject);
            App.Run(() => Object.FindObjectsOfType<CYDAVIK.Classroom.V1.CategoryPopUp>().Any(p => p.GetComponentsInChildren<ActivityButton>().Length == 2), "the group's activities");
            Assert.Equal("[31]", server.Requests.Single(r => r.Path == "api/activitygroup_getactivityinfo").Form["arguments"]);
        }
    }
}
