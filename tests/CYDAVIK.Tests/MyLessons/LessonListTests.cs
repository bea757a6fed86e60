using System.Collections.Generic;
using CYDAVIK.MyLessons.Sample;
using CYDAVIK.MyLessons.V1;
using CYDAVIK.MyLessons.V1.Interfaces;
using CYDAVIK.UIServices.V1.Interfaces;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.MyLessons
{
    public class LessonListTests
    {
        public LessonListTests() { EngineLoop.Reset(); }

        static ILessonInfo Lesson(string id, string assigned, string completed) =>
            new LessonInfo { MemberLessonId = id, Name = "L" + id, AssignedTimestamp = assigned, CompletedTimestamp = completed };

        static Dictionary<string, IActivityInfo> Activities(params string[] ids)
        {
            var all = new Dictionary<string, IActivityInfo>();
            foreach (var id in ids) all[id] = new ActivityInfo { Id = id };
            return all;
        }

        /// <summary>The lessons answer, through the model that My Lessons' context binds: open lessons newest-assigned first,
        /// completed ones apart, each with its activities in the lesson's order.</summary>
        [Fact]
        public void LessonsAreSortedSplitAndFilledIntoRows()
        {
            App.StartAsStudent();
            CYDAVIK.Core.Synapse.V1.Transmitter.instance.Send(new NavigationEventRequestedSC("MyLessons"));
            App.RunTo("MyLessons");
            var context = Object.FindObjectOfType<MyLessonsContext>();
            var model = context.Container.Resolve<IMyLessonsModel>();
            model.Container = context.Container;
            model.Populate(new MyLessonsPayload
            {
                MemberLessonIds = new List<string> { "1", "2", "3" },
                MemberLessonInfo = new Dictionary<string, ILessonInfo> { { "1", Lesson("1", "100", null) }, { "2", Lesson("2", "300", "") }, { "3", Lesson("3", "200", "400") } },
                MemberActivityIds = new Dictionary<string, List<string>> { { "1", new List<string> { "a", "b" } }, { "2", new List<string> { "c" } }, { "3", new List<string>() } },
                ActivityInfo = new Dictionary<string, Dictionary<string, IActivityInfo>> { { "1", Activities("b", "a") }, { "2", Activities("c") }, { "3", Activities() } }
            });

            Assert.Equal(2, model.MyLessons.NumItems);
            Assert.Equal("2", model.MyLessons.GetModel(0).LessonInfo.MemberLessonId);
            Assert.Equal("3", model.CompletedLessons.GetModel(0).LessonInfo.MemberLessonId);
            Assert.Equal(1, model.CompletedLessons.NumItems);
            var activities = model.MyLessons.GetModel(1).Activities;
            Assert.Equal(new[] { "a", "b" }, new[] { activities.GetModel(0).ActivityInfo.Id, activities.GetModel(1).ActivityInfo.Id });
            Assert.Equal("1", activities.GetModel(0).LessonId);
        }
    }
}
