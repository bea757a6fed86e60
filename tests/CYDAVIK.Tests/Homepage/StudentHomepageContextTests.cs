using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.StudentHomepage.V1;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Homepage
{
    /// <summary>The IoC homepage (StudentHomepageContext): its My Lessons button with the new-lesson badge, My Tickets and Map.
    /// No scene of the code names it, so the test places it, with its layout (scene art), once the learner is logged in.</summary>
    public class StudentHomepageContextTests
    {
        public StudentHomepageContextTests()
        {
            EngineLoop.Reset();
            Tiles.Layout<MapButtonBehaviour>(StudentHomepageButtonType.MAP, "SiteMap", LinkType.NATIVE);
        }

        static Transform Page(string newLessons)
        {
            var server = Tiles.Start("{ \"success\": true, \"payload\": { \"path_info\": { \"level\": 3 } } }",
                "api/student_get_new_lesson_count", "{ \"success\": true, \"payload\": { \"new_lesson_count\": " + newLessons + " } }");
            var context = new GameObject("StudentHomepageContext").AddComponent<StudentHomepageContext>();
            Transform center = context.transform.Find("_centerGameObject");
            App.Child(center, "Content/StudentHomepageUI");
            foreach (string button in new[] { "MyLessons/MyLessonsButton", "Map/MapButton", "MyTickets/MyTicketsButton" })
                App.Child(center, "Content/Buttons/" + button).AddComponent<Button>();
            App.Child(center, "Content/Buttons/MyLessons/MyLessonsButton/NewLessonsIcon/NewLessonsLabel").AddComponent<TextMeshProUGUI>();
            for (int i = 1; i <= 3; i++) App.Child(center, "Content/Buttons/MyTickets/MyTicketsButton/MyTickets" + i).AddComponent<Image>();
            App.Run(() => server.Requests.Any(r => r.Path == "api/student_get_new_lesson_count") && center.Find("Content/Buttons/MyLessons/MyLessonsButton/NewLessonsIcon").gameObject.activeSelf
                || newLessons == "0" && server.Requests.Any(r => r.Path == "api/student_get_new_lesson_count"), "the new-lesson count");
            EngineLoop.RunFrames(3);
            return center;
        }

        static string Press(Transform center, string button)
        {
            NavigationEventRequestedSC asked = null;
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked = c);
            center.Find("Content/Buttons/" + button).GetComponent<Button>().onClick.Invoke();
            return asked?.m_scene;
        }

        /// <summary>The lessons service (api key sws) counts the learner's new lessons for the badge; a tap on each button
        /// asks for its page.</summary>
        [Fact]
        public void TheButtonsShowTheNewLessonsAndLeadToTheirPages()
        {
            Transform center = Page("3");
            Assert.Equal("3 NEW", center.Find("Content/Buttons/MyLessons/MyLessonsButton/NewLessonsIcon/NewLessonsLabel").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal("MyLessons", Press(center, "MyLessons/MyLessonsButton"));
            Assert.Equal("MyTickets", Press(center, "MyTickets/MyTicketsButton"));
            Assert.Equal("SiteMap", Press(center, "Map/MapButton"));
        }

        /// <summary>More than 25 new lessons read "25+".</summary>
        [Fact]
        public void TheBadgeStopsAt25()
        {
            Transform center = Page("40");
            Assert.Equal("25+ NEW", center.Find("Content/Buttons/MyLessons/MyLessonsButton/NewLessonsIcon/NewLessonsLabel").GetComponent<TextMeshProUGUI>().text);
        }
    }
}
