/*
 * Abstract base for groups and assessments in the assessment center; AssessmentCenterDataType
 * tells which kind an instance is.
 */
namespace CYDAVIK.Assessments.V1
{
    public abstract class AssessmentCenterData
    {
        public int Id;
        public string Name;
        public string ShortDescription;
        public string Description;
        public AssessmentCenterDataType AssessmentCenterDataType;
    }
}
