/*
 * JSON models for assessment-center warning modals: a list of named warnings with messages and a
 * transition time, where each warning also carries a lock-center flag.
 */
using Newtonsoft.Json;
using System;

namespace CYDAVIK.Assessments.V1.WebService.Payloads
{
	[Serializable]
	public class AssessmentCenterWarningModalPayload
	{
		[JsonProperty("modal_warnings")]
		public AssessmentCenterWarningModalInfo[] ModalAssessmentCenterWarnings;

		[JsonProperty("transition_time")]
		public Int32 TransitionTime;
	}
	
	[Serializable]
	public class AssessmentCenterWarningModalInfo
	{
		[JsonProperty("assessment_warning_name")]
		public string Name;

		[JsonProperty("assessment_warning_message")]
		public string Message;

		[JsonProperty("assessment_warning_lock_center")]
		public Boolean LockCenter;
	}
}
