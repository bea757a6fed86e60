
/*
 * Screens that assessment navigation can target; Home is 0, so it is the default value.
 */
namespace CYDAVIK.Assessments.V1.Commands
{
  public enum AssessmentNavigationDestination
  {
    Home,
    Experience,
    Completion,
    MyActivities,
    SkillActivities
  }
}
