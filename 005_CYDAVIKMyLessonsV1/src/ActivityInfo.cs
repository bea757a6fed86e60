/*
 * Mutable data holder for one activity that implements IActivityInfo with auto-properties and no
 * logic. Values of that interface sit in each lesson's ActivityList, where MyLessonsModel assigns
 * them.
 */
using System;
using CYDAVIK.MyLessons.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1
{
    public class ActivityInfo : IActivityInfo
    {
        public string Id { get; set; }
		public string Type { get; set; }
        public string Metatype { get; set; }
        public string Description { get; set; }
        public string Icon { get; set; }
        public string IconText { get; set; }
        public string Url { get; set; }
        public string Sound { get; set; }
        public string IconOriginal { get; set; }
        public bool Completed { get; set; }
        public int Completion_count { get; set; }
    }
}
