/*
 * Score for one skill in an assessment instance: questions, correct answers, percentage and
 * proficiency level.
 */
namespace CYDAVIK.Assessments.V1
{
    public class SkillResultData
    {
        public int SkillId;
        public string SkillName;
        public int TotalQuestions;
        public int TotalCorrectResponses;
        public float Percentage;
        public int ProficiencyLevel;
    }
}
