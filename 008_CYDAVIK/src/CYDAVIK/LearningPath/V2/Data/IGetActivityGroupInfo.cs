/*
 * Holds an array of activity infos for one activity group.
 */
using CYDAVIK.LearningPath.V2.Payload;

namespace CYDAVIK.LearningPath.V2.Data
{
    public interface IGetActivityGroupInfo
    {
        IActivityInfo[] ActivityInfos { get; }
    }
}
