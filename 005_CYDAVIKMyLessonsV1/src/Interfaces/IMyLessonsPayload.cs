/*
 * Raw lessons data: the ordered member lesson ids, plus three dictionaries keyed by those ids that
 * hold each lesson's info, its activity id list and an inner dictionary of its activities.
 */
using System.Collections.Generic;

namespace CYDAVIK.MyLessons.V1.Interfaces
{
    public interface IMyLessonsPayload
    {
        List<string> MemberLessonIds { get; set; }
        Dictionary<string, ILessonInfo> MemberLessonInfo { get; set; }
        Dictionary<string, List<string>> MemberActivityIds { get; set; }
        Dictionary<string, Dictionary<string, IActivityInfo>> ActivityInfo { get; set; }
    }
}
