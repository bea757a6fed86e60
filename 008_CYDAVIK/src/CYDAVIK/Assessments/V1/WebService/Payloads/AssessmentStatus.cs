/*
 * Assessment status values; LIVE is 0, so an unset field reads LIVE.
 */
namespace CYDAVIK.Assessments.V1.WebService.Payloads
{
  public enum AssessmentStatus
  {
    LIVE,
    IN_DEVELOPMENT,
    INACTIVE
  }
}
