/*
 * String names of the two assessment center requests, held as constants.
 */
namespace CYDAVIK.PA.V3
{
    public static class AssessmentCenterEndpoints
    {
        public const string GetWarnings = "user_get_assessment_modal_warnings";
		public const string GetMessages = "user_get_assessment_center_messages";
    }
}
