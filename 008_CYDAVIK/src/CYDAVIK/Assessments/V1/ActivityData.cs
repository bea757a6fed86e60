/*
 * One activity in a lesson, with its icons, link and completion state; LessonId holds the member
 * lesson id.
 */
using CYDAVIK.Assessments.V1.WebService.Payloads;

namespace CYDAVIK.Assessments.V1 {
    public class ActivityData{
        public string Type;
		public string Name;
		public string Icon;
		public string IconOrginal;
		public int Id;
		public string Url;
		public int LessonId;
		public bool IsCompleted;
		public long? DateCompleted;
	}
}
