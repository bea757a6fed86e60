/*
 * Maps one assessment instance with its status, last update text and a string-keyed dictionary of
 * skill results, and offers two lookups into that dictionary.
 */
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace CYDAVIK.Assessments.V1.WebService.Payloads
{
	public class InstanceInfoPayload 
	{
		[JsonProperty("assessment_instance_id")]
		public int m_instanceId;
		
		[JsonProperty("assessment_id")]
		public int m_assessmentId;
		
		[JsonProperty("assessment_instance_status")]
		public AssessmentInstanceStatus m_assessmentStatus;
		
		[JsonProperty("timestamp_last_update")]
		public string m_lastUpdate;
		
		[JsonProperty("skill_results")]
    		[JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<string, SkillResultInfoPayload>>))]
		public Dictionary<string, SkillResultInfoPayload> m_skillResults = new Dictionary<string, SkillResultInfoPayload>();

		/// <summary>
		/// Both lookups return null for a missing key; this one turns the int into text first (5
		/// becomes "5"), while GetFirstSkilllResultsById uses the string as given.
		/// </summary>
		public SkillResultInfoPayload GetSkilllResultsById(int id)
		{
			SkillResultInfoPayload result;
			m_skillResults.TryGetValue(id.ToString(), out result);
			return result;
		}
		
		public SkillResultInfoPayload GetFirstSkilllResultsById(string id)
    		{
			SkillResultInfoPayload result;
			m_skillResults.TryGetValue(id, out result);
			return result;
		}
	}
}
