/*
 * Loads the default, previous or next path environment, each reporting through completion, failure
 * and timeout callbacks. It also exposes the loaded environment count, the current offset and the
 * current environment.
 */
using CYDAVIK.LearningPath.V2.Data;
using System;

namespace CYDAVIK.LearningPath.V2.Utils
{
    public interface ILearningPathEnvironmentService
    {
        int LoadedEnvironmentCount { get; }
        int CurrentOffset { get; }
        ILearningPathEnvironment CurrentEnvironment { get; }

        void LoadDefaultEnvironment(Action<ILearningPathEnvironment> onComplete, Action onFailure, Action onTimeout);
        void LoadPreviousEnvironment(Action<ILearningPathEnvironment> onComplete, Action onFailure, Action onTimeout);
        void LoadNextEnvironment(Action<ILearningPathEnvironment> onComplete, Action onFailure, Action onTimeout);
    }
}
