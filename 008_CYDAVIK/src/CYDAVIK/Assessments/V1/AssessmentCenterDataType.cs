/*
 * Two enums: one tags entries as a group or an assessment, the other tags groups as grade level or
 * skill.
 */
namespace CYDAVIK.Assessments.V1
{
  public enum AssessmentCenterDataType
  {
    Group,
    Assessment
  }

  public enum AssessmentCenterGroupType
  {
    GradeLevel,
    Skill
  }
}
