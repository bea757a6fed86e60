/*
 * Maps an activity reply holding a long game result id and an assessment id nested three objects
 * deep under engine_info, content_info and assessment_info; any missing level leaves null, so
 * reading AssessmentId needs a null check at each step.
 */
using System;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using CYDAVIK.Assessments.V1.WebService;

namespace CYDAVIK.Assessments.V1.WebService.Payloads
{
	[System.Serializable]
	public class AssessmentActivityPayload : Payload
	{
		[JsonProperty("game_result_id")]
		public long GameResultId;

		[JsonProperty("engine_info")]
		public EngineInfoPayload EngineInfo;

		[System.Serializable]
		public class EngineInfoPayload

		{
			[JsonProperty("content_info")]
			public ContentInfoPayload ContentInfo;
		}

		[System.Serializable]
		public class ContentInfoPayload

		{
			[JsonProperty("assessment_info")]
			public AssessmentInfo AssessmentInfo;
		}

		[System.Serializable]
		public class AssessmentInfo

		{
			[JsonProperty("assessment_id")]
			public int AssessmentId;
		}
	}
}
