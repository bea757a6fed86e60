/*
 * Wraps the path's web calls: building a path payload at an environment offset, getting an
 * activity group's info, completing a fact, and completing a lesson with a prize info. Each call
 * except CompleteBiomeFact reports a typed CYDAVIKWebServicesResponse, failure or timeout through
 * callbacks.
 */
using CYDAVIK.IOC.V1.Assets;
using CYDAVIK.LearningPath.V2.Data;
using CYDAVIK.LearningPath.V2.Payload;
using CYDAVIK.WebServices.V1;
using System;

namespace CYDAVIK.LearningPath.V2.Utils
{
    public interface IApiProxy
    {
        void BuildPathPayload(int environmentOffset, Action<CYDAVIKWebServicesResponse<LearningPathBuildPathPayload>> onComplete, Action onFailure, Action onTimeout);
        void ActivityGroupGetActivityInfo(int groupId, Action<CYDAVIKWebServicesResponse<GetActivityGroupPayload>> onComplete, Action onFailure, Action onTimeout);
        /// <summary>
        /// Takes no callbacks, so callers cannot observe its outcome through this interface.
        /// </summary>
        void CompleteBiomeFact(IFactInfo factInfo);
        void CompleteBiomeLesson(ILessonInfo lessonInfo, ILessonPrizeInfo prizeInfo, Action<CYDAVIKWebServicesResponse<CompleteBiomeLessonPayload>> onComplete, Action onFailure, Action onTimeout);
    }
}
