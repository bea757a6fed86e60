/*
 * Instance states are numbered from 1, so the default value 0 matches no member.
 */
using CYDAVIK.WebServices.V1;
using LitJson;

namespace CYDAVIK.Assessments.V1.WebService.Payloads
{
  public enum AssessmentInstanceStatus
  {
    NEW = 1,
    START = 2,
    CANCEL = 3,
    COMPLETED = 4,
    STOP = 5,
    ACTIVE = 6
  }
}
