/*
 * Holds the names of the web service endpoints for assessment requests as string constants, so
 * callers share a single value for each endpoint.
 */
namespace CYDAVIK.Assessments.V1.WebService
{

  public static class AssessmentEndpoints
  {
    /// <summary>
    /// Because these are const, their values are copied into calling code at compile time, so
    /// changing one means rebuilding every caller.
    /// </summary>
    public const string GetAssessmentInfo = "user_get_assessment_info";
    public const string GetSkillResults = "user_get_assessment_skill_results";
    public const string GetFamilyInfo = "assessment_get_member_info";
    public const string GetEngineAssets = "unity_get_assets";
    public const string GetRecommendedLessons = "assessment_get_lesson_recommendations";
    public const string ResumeAssessment = "user_resume_assessment";
    public const string StartAssessment = "user_start_assessment";
    /// <summary>
    /// The ResetAssessment name maps to the cancel-instance endpoint, so the name in code and the
    /// endpoint string differ.
    /// </summary>
    public const string ResetAssessment = "user_cancel_assessment_instance";
    public const string RestartAssessment = "user_restart_assessment";
    public const string AssignLessons = "user_assign_lesson";
    public const string GetAssessmentCenterInfo = "user_get_assessment_center_home_info";
    public const string GetCompletionScreenInfo = "user_get_completion_screen_info";
    public const string GetSubscriptionInfo = "user_get_subscription_info";
    public const string GetMyActivityHomeInfo = "user_get_assessment_activity_info";
  }
}
