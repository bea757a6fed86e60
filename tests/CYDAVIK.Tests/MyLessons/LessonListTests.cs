using System.Linq;
using CYDAVIK.MyLessons.Sample;
using CYDAVIK.MyLessons.V1.Interfaces;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.MyLessons
{
    public class LessonListTests
    {
        public LessonListTests() { EngineLoop.Reset(); }

        /// <summary>The lessons answer, through the model that My Lessons' context binds: open lessons newest-assigned first,
        /// completed ones apart, each with its activities in the lesson's order.</summary>
        [Fact]
        public void LessonsAreSortedSplitAndFilledIntoRows()
        {
            // Lesson 1 (assigned at 100, activities a and b), 2 (300, completed stamp empty, c) and 3 (200, completed at 400).
            Homepage.Tiles.Start(null, "api/student_get_lessons", "{ \"success\": true, \"payload\": { \"member_lesson_ids\": [ \"1\", \"2\", \"3\" ], \"member_lesson_info\": { " +
                "\"1\": { \"member_lessons_id\": \"1\", \"name\": \"L1\", \"assigned_timestamp\": \"100\" }, " +
                "\"2\": { \"member_lessons_id\": \"2\", \"name\": \"L2\", \"assigned_timestamp\": \"300\", \"completed_timestamp\": \"\" }, " +
                "\"3\": { \"member_lessons_id\": \"3\", \"name\": \"L3\", \"assigned_timestamp\": \"200\", \"completed_timestamp\": \"400\" } }, " +
                "\"member_activity_ids\": { \"1\": [ \"a\", \"b\" ], \"2\": [ \"c\" ], \"3\": [] }, " +
                "\"activity_info\": { \"1\": { \"b\": { \"id\": \"b\" }, \"a\": { \"id\": \"a\" } }, \"2\": { \"c\": { \"id\": \"c\" } }, \"3\": {} } } }");
            Homepage.Tiles.OpenMyLessons();
            App.RunTo("MyLessons");
            var model = Object.FindObjectOfType<MyLessonsContext>().Container.Resolve<IMyLessonsModel>();
            App.Run(() => model.Payload != null && model.Container != null, "the lessons' answer");

            Assert.Equal(2, model.MyLessons.NumItems);
            Assert.Equal("2", model.MyLessons.GetModel(0).LessonInfo.MemberLessonId);
            Assert.Equal("3", model.CompletedLessons.GetModel(0).LessonInfo.MemberLessonId);
            Assert.Equal(1, model.CompletedLessons.NumItems);
            var activities = model.MyLessons.GetModel(1).Activities;
            Assert.Equal(new[] { "a", "b" }, new[] { activities.GetModel(0).ActivityInfo.Id, activities.GetModel(1).ActivityInfo.Id });
            Assert.Equal("1", activities.GetModel(0).LessonId);
        }

        /// <summary>A failed lessons request takes the spinner down, so the page (and its back button) is not left blocked.</summary>
        [Fact]
        public void AFailedLessonsRequestHidesTheSpinner()
        {
            var server = Homepage.Tiles.Start(null, "api/student_get_lessons", "{ \"success\": false }");
            Homepage.Tiles.OpenMyLessons();
            App.RunTo("MyLessons");
            App.Run(() => server.Requests.Any(r => r.Path == "api/student_get_lessons"), "the lessons request");
            App.Run(() => !CYDAVIK.UI.V1.LoadingIndicatorHandler.instance.IsShowing(), "the spinner hidden");
        }
    }
}
