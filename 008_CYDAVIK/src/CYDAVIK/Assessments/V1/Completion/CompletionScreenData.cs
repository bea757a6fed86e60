/*
 * Flattens a completion screen payload into plain fields: the current assessment's name, id,
 * scope, score and proficiency, the next assessment's details, and lesson progress. Defaults stand
 * in where the payload lacks data. Score is 0 and proficiency is 1 when there is no previous
 * instance, and the guide type stays "Independent" unless the next assessment is marked guided.
 */
namespace CYDAVIK.Assessments.V1.Completion {
    public class CompletionScreenData {
        public bool success = true;
        public bool fullAssessment = false;
        public string currentAssessmentName;
        public int currentAssessmentId;
        public int score;
        public int proficiencyLevel;
        public string nextAssessmentName;
        public string nextGuideType = "Independent";
        public int nextTimeToComplete;
        public int nextAssessmentId;
        public int? nextAssessmentInstanceId;
        public float nextPercentageComplete;
        public int[] lessonIds;
        public int lessonsAssigned;
        public int lessonsComplete;

        public CompletionScreenData(AssessmentCompleteScreenInfoPayload payload, int id) {
            // Only the first id in m_assessmentIDs is looked up, as a string key; for example, id
            // 42 reads m_assessmentInfo["42"]. The array must hold at least one id.
            var key = payload.m_assessmentIDs[0].ToString();
            if (payload.m_assessmentInfo.ContainsKey(key)) {
                var curInfo = payload.m_assessmentInfo[key];
                currentAssessmentId = curInfo.m_id;
                currentAssessmentName = curInfo.m_name;
                // The comparison is case-sensitive, so only the exact value "full" marks a full
                // assessment.
                if (curInfo.m_assessmentScope == "full") {
                    fullAssessment = true;
                }

                var previousInstanceInfo = curInfo.m_previousInstanceInfo;
                if (previousInstanceInfo != null) {
                    score = previousInstanceInfo.m_percentage;
                    proficiencyLevel = previousInstanceInfo.m_proficiencyLevel;
                } else {
                    CYDAVIK.Core.Utils.V2.CYDAVIKLog.LogWarning("Missing previous instance");
                    score = 0;
                    proficiencyLevel = 1;
                }

                var nextInfo = curInfo.m_nextAssessmentInfo;
                if (nextInfo != null) {
                    nextAssessmentName = nextInfo.m_name;
                    nextAssessmentId = nextInfo.m_id;
                    nextTimeToComplete = nextInfo.m_assessmentEstimatedTime;
                    nextAssessmentInstanceId = nextInfo.m_assessmentInstanceId;
                    nextPercentageComplete = nextInfo.m_progress;
                    if (nextInfo.m_assessmentGuideType == "guided") {
                        nextGuideType = "Guided";
                    }
                }
            }

            // This step runs even when the key was absent. In that case currentAssessmentId is
            // still 0, so progress is requested for id 0. Lesson counts stay 0 when no progress
            // comes back.
            var assessmentInfo = payload.GetAssessmentProgress(currentAssessmentId);
            if (assessmentInfo != null) {
                lessonsAssigned = assessmentInfo.Total;
                lessonsComplete = assessmentInfo.Progress;
            }
        }
    }
}
