/*
 * Quiz with question ids and concrete QuestionInfo objects keyed by string.
 */
using System.Collections.Generic;

namespace CYDAVIK.LearningPath.V2.Payload
{
    public interface IQuizInfo
    {
        int[] QuestionIDs { get; }
        Dictionary<string, QuestionInfo> QuestionInfo { get; }
    }
}
