/*
 * Scroll data model for one activity row, pairing its IActivityInfo with the id of the lesson it
 * belongs to.
 */
using CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1.Interfaces
{
    public interface IActivityModel : IPooledScrollRectDataModel
    {
        IActivityInfo ActivityInfo { get; set; }
        string LessonId { get; set; }
    }
}
