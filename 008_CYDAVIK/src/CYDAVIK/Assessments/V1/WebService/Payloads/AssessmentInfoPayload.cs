/*
 * Lists master group, group and assessment ids alongside string-keyed dictionaries of forms, group
 * info, per-group assessment id arrays and AssessmentInfoData.
 */
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CYDAVIK.Assessments.V1.WebService.Payloads
{
  public class AssessmentInfoPayload : Payload
  {
    [JsonProperty("master_group_ids")]
    public int[] m_masterIDs;

    [JsonProperty("group_ids")] 
    public int[] m_groupIDs;

    [JsonProperty("assessment_ids")] 
    public int[] m_assessmentIDs;

    /// <summary>
    /// These dictionaries have no converter attribute, so each must come as a JSON object or null,
    /// or be absent; a JSON array cannot be read into a Dictionary.
    /// </summary>
    [JsonProperty("assessment_forms")] 
    public Dictionary<string, int[]> m_assessmentForms = new Dictionary<string, int[]>();

    [JsonProperty("group_info")]
    public Dictionary<string, GroupInfoPayload> m_groupInfo = new Dictionary<string, GroupInfoPayload>();

    [JsonProperty("group_assessments")]
    public Dictionary<string, int[]> m_groupAssessments = new Dictionary<string, int[]>();

    [JsonProperty("assessment_info")]
    public Dictionary<string, AssessmentInfoData> m_assessmentInfo = new Dictionary<string, AssessmentInfoData>();
  }
}
