/*
 * Holds the payload returned by the start, resume and restart requests of AssessmentWebService:
 * screen position counters, an AssessmentInstanceData record, and string-keyed dictionaries of
 * screens, questions, answers, screen events and progress data. The records point at each other
 * through int ids, such as a screen's question ids and a question's answer ids, while the
 * dictionaries take string keys, so such an id has to be turned into text before it can be looked
 * up. AssessmentExperienceGroupInfo and AssessmentContextDestination are small records read in the
 * same pass.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Assessments.V1.WebService.Payloads;

namespace CYDAVIK.Assessments.V1.WebService
{
	public class AssessmentExperienceGroupInfo
	{
		[JsonProperty("grade_level_name")]
		public string GradeLevelName;
		[JsonProperty("skill_name")]
		public string SkillName;
		[JsonProperty("assessment_scope")]
		public string Scope;
	}

	public class AssessmentExperienceInfoPayload : Payload
	{
		/// <summary>
		/// Nested record for context_destination; m_options starts empty, so it stays non-null when
		/// the key is missing.
		/// </summary>
		[Serializable]
		public class AssessmentContextDestination
		{
			[JsonProperty("destination")]
			public string m_destination;
			[JsonProperty("options")]
			[JsonConverter(typeof (DictionaryOrEmptyArrayItemConverter<string, string>))]
			public Dictionary<string, string> m_options = new Dictionary<string, string>();
		}

		[JsonProperty("group_info")]
		public AssessmentExperienceGroupInfo GroupInfo;

		[JsonProperty("assessment_skills")]
		public int[] m_assessmentSkillsInfo;

		/// <summary>
		/// The index and total counters are plain ints, so a missing key leaves 0 rather than null.
		/// </summary>
		[JsonProperty("screen_index")]
		public int m_screenIndex;

		[JsonProperty("total_screens")]
		public int m_totalScreens;

		[JsonProperty("screen_skill_index")]
		public int m_screenSkillIndex;

		[JsonProperty("total_skill_screens")]
		public int m_totalSkillScreens;

		[JsonProperty("screen_info")]
		[JsonConverter(typeof(DictionaryOrEmptyArrayItemConverter<string, ScreenInfoData>))]
		public Dictionary<string, ScreenInfoData> m_screenInfo = new Dictionary<string, ScreenInfoData>();

		[JsonProperty("assessment_info")]
		public AssessmentInfoData m_assessmentInfo;

		[JsonProperty("screen_events")]
		[JsonConverter(typeof(DictionaryOrEmptyArrayItemConverter<string, int[]>))]
		public Dictionary<string, int[]> m_ScreenEvents = new Dictionary<string, int[]>();

		[JsonProperty("screen_event_info")]
		[JsonConverter(typeof(DictionaryOrEmptyArrayItemConverter<string, ScreenEventData>))]
		public Dictionary<string, ScreenEventData> m_ScreenEventsData = new Dictionary<string, ScreenEventData>();

		[JsonProperty("assessment_instance")]
		public AssessmentInstanceData m_instanceInfo;

		[JsonProperty("questions_info")]
		[JsonConverter(typeof(DictionaryOrEmptyArrayItemConverter<string, QuestionInfoData>))]
		public Dictionary<string, QuestionInfoData> m_questionsInfo = new Dictionary<string, QuestionInfoData>();

		[JsonProperty("answer_info")]
		[JsonConverter(typeof(DictionaryOrEmptyArrayItemConverter<string, AnswerInfoData>))]
		public Dictionary<string, AnswerInfoData> m_answersInfo = new Dictionary<string, AnswerInfoData>();

		[JsonProperty("completed")]
		public bool m_isCompleted;

		[JsonProperty("progress_bar")]
		[JsonConverter(typeof(DictionaryOrEmptyArrayItemConverter<string, int[]>))]
		public Dictionary<string, int[]> m_progressBarInfo = new Dictionary<string, int[]>();

		[JsonProperty("context_destination")]
		public AssessmentContextDestination m_contextDestination;

		/// <summary>
		/// Builds a short debug string with no separators, e.g. 3 screen events and 5 event infos
		/// give "[AssessmentExperienceInfoPayload]screen_events: 3screen_event_info: 5"; both
		/// dictionaries must be non-null or Count throws.
		/// </summary>
		public override string ToString ()
		{
			string result = "[AssessmentExperienceInfoPayload]";
			result += "screen_events: "+m_ScreenEvents.Count;
			result += "screen_event_info: "+m_ScreenEventsData.Count;
			return result;
		}
	}
}
