
/*
 * Lifecycle states of an assessment; Start is 0, so it is the default value.
 */
namespace CYDAVIK.Assessments.V1.Commands
{
  public enum AssessmentLifecycleStatus
  {
    Start,
    Resume,
    Cancel,
    Skip,
    Finish,
    ReturnFromCompletion
  }
}
