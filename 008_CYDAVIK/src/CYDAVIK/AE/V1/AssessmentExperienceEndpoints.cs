/*
 * Holds the fixed string names for three assessment requests: submitting a screen, skipping a
 * skill, and getting the next screen.
 */
namespace CYDAVIK.AE.V1
{
	public static class AssessmentExperienceEndpoints
	{
		public const string UserSubmitScreen = "user_submit_screen";
		public const string UserSkipAssessmentSkill = "user_skip_assessment_skill";
		public const string GetNextScreen = "assessment_get_next_screen";
	}
}
