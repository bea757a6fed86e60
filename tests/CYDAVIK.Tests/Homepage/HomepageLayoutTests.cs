using System.Linq;
using System.Reflection;
using CYDAVIK.Classroom.SubjectPage;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.StudentHomepage.V1;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using CategoryPopUp = CYDAVIK.Classroom.V1.CategoryPopUp;

namespace CYDAVIK.Tests.Homepage
{
    /// <summary>The homepage after login, with the host's own layout art (no test layout).</summary>
    public class HomepageLayoutTests
    {
        public HomepageLayoutTests() => EngineLoop.Reset();

        /// <summary>The homepage control builds the layout for the market and the learner's school (level 3: pre-K).</summary>
        [Fact]
        public void TheHomepageBuildsItsLayoutForTheLearnersSchool()
        {
            App.StartAsStudent();
            App.Run(() => StudentHomepageControl.instance != null && StudentHomepageControl.instance.IsReady, "the homepage payload");
            Assert.NotNull(StudentHomepageControl.homepageInstance);
            Assert.Equal(StudentHomepage.V1.StudentHomepage.School.PRE_K, StudentHomepageControl.homepageInstance.m_schoolType);
        }
    }

    /// <summary>Homepage tiles whose tap does more than ask for a page.</summary>
    public class HomepageTileTests
    {
        const string Homepage = "{ \"success\": true, \"payload\": { \"path_info\": { \"level\": 3 } } }";

        public HomepageTileTests() => EngineLoop.Reset();

        /// <summary>A plain tile's tap asks for its page (the layout's navigation id): the learning path, the map, the zoo, the farm, basics.</summary>
        [Theory]
        [InlineData(StudentHomepageButtonType.MY_LEARNING_PATH, "LearningPath")]
        [InlineData(StudentHomepageButtonType.MAP, "SiteMap")]
        [InlineData(StudentHomepageButtonType.ZOO, "Zoo")]
        [InlineData(StudentHomepageButtonType.BASICS, "BasicsLandingMain")]
        public void ATilesTapAsksForItsPage(StudentHomepageButtonType tile, string page)
        {
            Tiles.Start(Homepage);
            NavigationEventRequestedSC asked = null;
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked = c);
            Tiles.Tap(tile);
            Assert.Equal(page, asked.m_scene);
        }

        /// <summary>The math cross-link tile shows for a learner at level 6 or below; without the companion app on the device,
        /// a tap asks for the age gate before the store.</summary>
        [Fact]
        public void TheMathCrossLinkTileAsksForTheAgeGateFirst()
        {
            Tiles.Start(Homepage);
            Assert.True(Object.FindObjectsOfType<Transform>(true).First(t => t.name == "MASTERY_CROSSLINKTile").gameObject.activeSelf);
            ShowMessageSC shown = null;
            Transmitter.instance.AddListener<ShowMessageSC>(c => shown = c);
            Tiles.Tap(StudentHomepageButtonType.MASTERY_CROSSLINK);
            Assert.Equal(typeof(AgeGatePopup), shown.controllerType);
        }
    
        /// <summary>Past level 6 (the learner's path level from the login) the featured tile shows instead of the cross-link; a tap
        /// opens the payload's featured activity as an activity group, whose first activity (the stand-in's) opens its page.</summary>
        [Fact]
        public void TheFeaturedTileOpensTheFeaturedActivitysGroup()
        {
            string login = System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppContext.BaseDirectory, "ServerData/api/member_login.json"));
            var server = Tiles.Start("{ \"success\": true, \"payload\": { \"path_info\": { \"level\": 8 }, \"featured_info\": { \"prize_points\": 5, " +
                "\"activity_info\": { \"12\": { \"id\": 12, \"name\": \"Letters\", \"url\": \"featured\", \"icon\": \"art/letters.png\" } } } } }",
                "api/member_login", login.Replace("\"level\": 1,", "\"level\": 8,"));
            Assert.True(Object.FindObjectsOfType<Transform>(true).First(t => t.name == "FEATURED_ACTIVITIESTile").gameObject.activeSelf);
            Tiles.Tap(StudentHomepageButtonType.FEATURED_ACTIVITIES);
            App.Run(() => Object.FindObjectOfType<CategoryPopUp>()?.GetComponentsInChildren<ActivityButton>().Length == 2, "the featured group's activities");
            Assert.Equal("[12]", server.Requests.Single(r => r.Path == "api/activitygroup_getactivityinfo").Form["arguments"]);
            EngineLoop.RunFrames(60);
            App.Tap(Object.FindObjectOfType<CategoryPopUp>().GetComponentsInChildren<ActivityButton>()[0].gameObject);
            App.RunTo("GenericEmptyWebview");
            Assert.Equal("[\"201\",[]]", server.Requests.Single(r => r.Path == "api/activity_location_info").Form["arguments"]);
            Assert.EndsWith("/html5/games/letter_a", CYDAVIK.DalneTia.Webview.UnityWebviewController.instance.m_Webview.currentUrl);
        }

        /// <summary>(With the stand-in's own documents.) The What's New carousel shows a page per news item of the payload; its next
        /// arrow turns to the next page, and a tap opens the current item's link.</summary>
        [Fact]
        public void TheWhatsNewTileOpensTheCurrentNewsLink()
        {
            Tiles.Start(null);
            NavigationEventRequestedSC asked = null;
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked = c);
            Tiles.Next(StudentHomepageButtonType.WHATSNEW);
            Tiles.Tap(StudentHomepageButtonType.WHATSNEW);
            Assert.Equal("html5/abc/music", asked.m_originalSceneName);
        }
    }
}
