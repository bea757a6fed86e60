/*
 * Scroll data model for one lesson. MyLessonsModel fills its lesson info, its activity id list and
 * its activity dictionary from the payload, and it also exposes a read-only provider of activity
 * row models.
 */
using System.Collections.Generic;
using CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1.Interfaces
{
    public interface ILessonGroupModel : IPooledScrollRectDataModel
    {
        ILessonInfo LessonInfo { get; set; }
        List<string> ActivityIDs { get; set; }
        Dictionary<string, IActivityInfo> ActivityList { get; set; }
        IActivityDataProvider<IActivityModel> Activities { get; }
    }
}
