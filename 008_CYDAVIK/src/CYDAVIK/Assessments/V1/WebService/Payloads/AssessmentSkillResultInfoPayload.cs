/*
 * Holds assessment skill results in string-keyed dictionaries of group info, assessment info,
 * instance id lists, instance records and skill names, each read through
 * ObjectOrEmptyArrayConverter; AssessmentSkillResultApiResponse carries it as its payload. The
 * lookup methods take int ids, turn them into string keys, and return null or an empty array when
 * nothing matches. GetFirstInstancesById chains two of them, going from the id list under one key
 * to the record of the first id in it.
 */
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;

namespace CYDAVIK.Assessments.V1.WebService.Payloads
{
	public class AssessmentSkillResultInfoPayload : Payload 
	{
		[JsonProperty("master_group_ids")]
		public int[] m_masterIDs;

		/// <summary>
		/// No initializer or converter, so it stays null when the key is missing.
		/// </summary>
		[JsonProperty("assessment_skills")]
		public Dictionary<string, string[]> m_assessmentSkills;
    
		[JsonProperty("group_info")]
    		[JsonConverter(typeof (ObjectOrEmptyArrayConverter<Dictionary<string, GroupInfoPayload>>))]
		public Dictionary<string, GroupInfoPayload> m_groupInfo = new Dictionary<string, GroupInfoPayload>();

		[JsonProperty("group_assessments")]
    		[JsonConverter(typeof (ObjectOrEmptyArrayConverter<Dictionary<string, int[]>>))]
		public Dictionary<string, int[]> m_groupAssessments = new Dictionary<string, int[]>();

		[JsonProperty("assessment_info")]
    		[JsonConverter(typeof (ObjectOrEmptyArrayConverter<Dictionary<string, AssessmentInfoData>>))]
		public Dictionary<string, AssessmentInfoData> m_assessmentInfo = new Dictionary<string, AssessmentInfoData>();

		[JsonProperty("assessment_instances")]
		[JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<string, int[]>>))]
		public Dictionary<string, int[]> m_assessmentInstance = new Dictionary<string, int[]>();

		[JsonProperty("instance_info")]
		[JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<string, InstanceInfoPayload>>))]
		public Dictionary<string, InstanceInfoPayload> m_instanceInfo = new Dictionary<string, InstanceInfoPayload>();

		[JsonProperty("skill_info")]
		[JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<string, SkillInfoPayload>>))]
		public Dictionary<string, SkillInfoPayload> m_skillInfo = new Dictionary<string, SkillInfoPayload>();

		/// <summary>
		/// Returns null when id.ToString() is not a key, e.g. 301 looks for "301"; m_instanceInfo
		/// itself must not be null.
		/// </summary>
		public InstanceInfoPayload GetInstanceInfoById(int id)
		{
			InstanceInfoPayload result;
			m_instanceInfo.TryGetValue(id.ToString(), out result);
			return result;
		}
	    
		public SkillInfoPayload GetSkillInfoById(int id)
		{
			SkillInfoPayload result;
			m_skillInfo.TryGetValue(id.ToString(), out result);
			return result;
		}

		/// <summary>
		/// Never returns null: a null dictionary, a missing key or a null entry each give an empty
		/// array.
		/// </summary>
		public int[] GetInstancesById(int id)
		{
			int[] result;
			if (m_assessmentInstance == null || !m_assessmentInstance.TryGetValue(id.ToString(), out result) || result == null) {
				result = new int[0];
			}
			
			return result;
		}
		
		/// <summary>
		/// E.g. if the list under "12" is [301, 299], the record under "301" is returned; only the
		/// first id is tried, and an empty list or an unmatched first id gives null.
		/// </summary>
		public InstanceInfoPayload GetFirstInstancesById(int id)
    		{
      			int[] results = GetInstancesById(id);
      			if (results.Length > 0)
			{
        			return GetInstanceInfoById(results[0]);
      			}
			return null;
    		}
	}

	[System.Serializable]
	public class AssessmentSkillResultApiResponse : CYDAVIKWebServicesResponse<AssessmentSkillResultInfoPayload> 
	{
		/// <summary>
		/// Declared with new, so it hides the base m_payload; code reading through a
		/// CYDAVIKWebServicesResponse&lt;AssessmentSkillResultInfoPayload&gt; reference sees the
		/// base field instead.
		/// </summary>
		[JsonProperty("payload")]
  		[JsonConverter(typeof(ObjectOrEmptyArrayConverter<AssessmentSkillResultInfoPayload>))]
		public new AssessmentSkillResultInfoPayload m_payload;
	}
}
