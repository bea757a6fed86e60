using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.MyLessons.V1;
using CYDAVIK.StudentHomepage.V1;
using CYDAVIK.Tests.Homepage;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.MyLessons
{
    /// <summary>My Lessons with a lesson assigned: its row, its activity, and opening the activity.</summary>
    public class OpenLessonTests
    {
        // Three lessons: "Shapes" (new, open), "Colors" (completed) and "Counting" (open), one activity each.
        const string Lessons = "{ \"success\": true, \"payload\": { \"member_lesson_ids\": [ \"77\", \"78\", \"79\" ], " +
            "\"member_lesson_info\": { \"77\": { \"member_lessons_id\": \"77\", \"name\": \"Shapes\", \"assigned_timestamp\": \"1600000000\", \"new_lesson\": true }, " +
            "\"78\": { \"member_lessons_id\": \"78\", \"name\": \"Colors\", \"assigned_timestamp\": \"1500000000\", \"completed_timestamp\": \"1500100000\" }, " +
            "\"79\": { \"member_lessons_id\": \"79\", \"name\": \"Counting\", \"assigned_timestamp\": \"1550000000\" } }, " +
            "\"member_activity_ids\": { \"77\": [ \"5\" ], \"78\": [ \"6\" ], \"79\": [ \"7\" ] }, " +
            "\"activity_info\": { \"77\": { \"5\": { \"id\": \"5\", \"description\": \"Circle Song\", \"url\": \"/html5/abc/activity?cid=5\", \"icon\": \"art/circle.png\", \"completion_count\": 2 } }, " +
            "\"78\": { \"6\": { \"id\": \"6\", \"description\": \"Red Game\", \"url\": \"/html5/abc/activity?cid=6\", \"completed\": true } }, " +
            "\"79\": { \"7\": { \"id\": \"7\", \"description\": \"One Two\", \"url\": \"/html5/abc/activity?cid=7\" } } } } }";

        public OpenLessonTests()
        {
            EngineLoop.Reset();
        }

        /// <summary>The page's own back button (the shell's nav bar has another of that name).</summary>
        static void Back() => App.Tap(App.Child(App.Find("centerGameObject"), "Content/Buttons/BackButton"));

        static bool Shows(string activity) =>
            Object.FindObjectsOfType<ActivityViewController>().Any(a => a.GetComponentInChildren<TextMeshProUGUI>().text == activity);

        /// <summary>Logs in and opens My Lessons from Just For Me's header button, until the first open lesson's activity shows.</summary>
        static void Open()
        {
            Tiles.Start(null, "api/student_get_lessons", Lessons);
            Tiles.OpenMyLessons();
            App.Run(() => Shows("Circle Song"), "the lesson's activity");
        }

        /// <summary>The assigned lesson shows as a row with its name and its activity (title, times completed); tapping the
        /// activity opens it framelessly for that lesson, with the way back to My Lessons in the cookies.</summary>
        [Fact]
        public void AnAssignedLessonsActivityOpensForThatLesson()
        {
            Open();
            var row = Object.FindObjectOfType<LessonGroupViewController>().transform;
            Assert.Equal("Shapes", row.Find("Header/LessonTitle").GetComponent<TextMeshProUGUI>().text);
            Assert.True(row.Find("Header/NewLessonRibbon").gameObject.activeSelf);
            Assert.False(Shows("Red Game"));
            var activity = Object.FindObjectOfType<ActivityViewController>().transform;
            Assert.Equal("2", activity.Find("CompleteCount/CompleteCountText").GetComponent<TextMeshProUGUI>().text);

            NavigationEventRequestedSC asked = null;
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked = c);
            App.Tap(activity.gameObject);
            Assert.Equal("/html5/abc/activity?cid=5&member_lesson_id=77&frameless=true&continueTo=/html5/abc/myactivities", asked.m_originalSceneName);
            Assert.Equal("77", asked.m_parameters["member_lesson_id"]);
        }

        /// <summary>The Completed tab lists the finished lessons instead, marked done; the page remembers the tab until the
        /// learner goes back. The tabs are one group: one tap on My Lessons turns the list back, to its two open lessons (a row more
        /// than the Completed tab's), with no fault logged.</summary>
        [Fact]
        public void TheCompletedTabListsTheFinishedLessons()
        {
            Open();
            var faults = App.Logged();
            Transform tabs = App.Find("FilterButtons");
            App.Tap(tabs.Find("CompletedLessons").gameObject);
            try
            {
                App.Run(() => Shows("Red Game"), "the completed lesson");
                Transform title = Object.FindObjectsOfType<TextMeshProUGUI>().Single(t => t.text == "Colors").transform;
                Assert.True(title.parent.Find("CompleteLessonIcon").gameObject.activeSelf);
                Assert.False(Shows("Circle Song"));
                Assert.False(tabs.Find("MyLessons").GetComponent<Toggle>().isOn);
                App.Tap(tabs.Find("MyLessons").gameObject);
                App.Run(() => Shows("Circle Song") && !Shows("Red Game"), "the open lessons again");
                EngineLoop.RunFrames(30);
                Assert.Empty(faults);
            }
            finally { Back(); }
        }

        /// <summary>A long list of lessons (the pooled scroll rect under the list): only the rows the view shows are made, and
        /// scrolling to the end reuses them for the last lessons.</summary>
        [Fact]
        public void ALongListMakesOnlyTheRowsInViewAndReusesThem()
        {
            string ids = string.Join(", ", Enumerable.Range(1, 12).Select(n => "\"" + n + "\""));
            string Each(System.Func<int, string> value) => string.Join(", ", Enumerable.Range(1, 12).Select(n => "\"" + n + "\": " + value(n)));
            string info = string.Join(", ", Enumerable.Range(1, 12).Select(n => "\"" + n + "\": { \"member_lessons_id\": \"" + n + "\", \"name\": \"Lesson " + n
                + "\", \"assigned_timestamp\": \"" + (2000 - n) + "\" }"));
            Tiles.Start(null, "api/student_get_lessons",
                "{ \"success\": true, \"payload\": { \"member_lesson_ids\": [ " + ids + " ], \"member_lesson_info\": { " + info + " }, \"member_activity_ids\": { " + Each(n => "[]") + " }, \"activity_info\": { " + Each(n => "{}") + " } } }");
            Tiles.OpenMyLessons();
            App.Run(() => Titles().Contains("Lesson 1"), "the first lesson");
            Assert.InRange(Object.FindObjectsOfType<LessonGroupViewController>().Length, 2, 6);
            // The finger drags the list up, past its end.
            GameObject list = App.Child(App.Find("centerGameObject"), "Content/MyLessonsUI/LessonsList/Scroll View");
            App.Drag(list, App.ScreenPoint(list), App.ScreenPoint(list) + new Vector2(0, 3000));
            App.Run(() => Titles().Contains("Lesson 12"), "the last lesson");
            Assert.InRange(Object.FindObjectsOfType<LessonGroupViewController>().Length, 2, 6);
        }

        static string[] Titles() =>
            Object.FindObjectsOfType<LessonGroupViewController>().Select(r => r.transform.Find("Header/LessonTitle").GetComponent<TextMeshProUGUI>().text).ToArray();

        /// <summary>The page's back button leads back to the homepage.</summary>
        [Fact]
        public void BackLeavesForTheHomepage()
        {
            Open();
            Back();
            App.RunTo("StudentHomepageMain");
        }
    }
}
