/*
 * Holds one lesson's info, the ordered ids of its activities and a lookup of activity info by id,
 * and from these builds on demand the list of activity models that the lesson row shows.
 */
using System.Collections.Generic;
using CYDAVIK.MyLessons.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1
{
    /// <summary>
    /// One lesson with its activities; Activities is built on first read from ActivityIDs (in that
    /// order), skipping ids missing from ActivityList.
    /// </summary>
    public class LessonGroupModel : ILessonGroupModel
    {
        public ILessonInfo LessonInfo { get; set; }
        public List<string> ActivityIDs { get; set; }
        public Dictionary<string, IActivityInfo> ActivityList { get; set; }

        private IActivityDataProvider<IActivityModel> _activities;
        public IActivityDataProvider<IActivityModel> Activities
        {
            get
            {
                // Built once and cached, so later changes to ActivityIDs or ActivityList are not
                // reflected.
                if (_activities != null)
                {
                    return _activities;
                }
                _activities = new ActivityDataProvider<IActivityModel>();
                // With either input missing, the empty provider is cached and returned; setting
                // the inputs afterwards still yields that empty list.
                if (ActivityIDs == null || ActivityList == null)
                {
                    return _activities;
                }
                for (int i = 0; i < ActivityIDs.Count; i++)
                {
                    IActivityInfo info;
                    // Each occurrence of an id gives its own model: ids ["a", "b", "a"] with only
                    // "a" in ActivityList produce two models for "a".
                    if (ActivityList.TryGetValue(ActivityIDs[i], out info))
                    {
                        // Every model gets the lesson's MemberLessonId, or null when LessonInfo is
                        // not set.
                        _activities.Add(new ActivityModel { ActivityInfo = info, LessonId = LessonInfo != null ? LessonInfo.MemberLessonId : null });
                    }
                }
                return _activities;
            }
        }
    }
}
