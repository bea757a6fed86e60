/*
 * Read-only view of one path environment: move-back and last-biome flags, path name and level,
 * graduation flag, user and environment info, the current point, all path points, and bundle info.
 */
using CYDAVIK.LearningPath.V2.Payload;

namespace CYDAVIK.LearningPath.V2.Data
{
    public interface ILearningPathEnvironment
    {
        bool AllowMoveBack { get; }
        bool IsLastBiome { get; }
        string PathName { get; }
        int PathLevel { get; }

        bool IsGraduationDisabled { get; }

        IUserInfo UserInfo { get; }
        ILearningPathEnvironmentInfo EnvironmentInfo { get; }
        ILearningPathPointInfo CurrentPoint { get; }
        ILearningPathPointInfo[] LearningPathPoints { get; }
        LearningPathUnityBiomeBundleInfoPayload UnityBiomeBundleInfo { get; }

        /// <summary>
        /// Try-style lookups by lesson id and by subject name; the bool reports whether a match was
        /// found.
        /// </summary>
        bool TryGetLessonById(int lessonId, out ILessonInfo lesson);
        bool TryGetSubjectByName(string name, out ISubjectInfo subject);
    }
}
