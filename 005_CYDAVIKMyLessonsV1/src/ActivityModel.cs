using CYDAVIK.MyLessons.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1
{
    /// <summary>
    /// One activity of a lesson; LessonId is the member lesson id the activity is opened with.
    /// </summary>
    public class ActivityModel : IActivityModel
    {
        public IActivityInfo ActivityInfo { get; set; }
        public string LessonId { get; set; }
    }
}
