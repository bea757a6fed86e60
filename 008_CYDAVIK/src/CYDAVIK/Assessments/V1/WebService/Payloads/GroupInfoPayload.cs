/*
 * Maps one assessment group's name, teaser and description, with m_children as a plain int array
 * that is null when the key is missing.
 */
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.Assessments.V1.WebService.Payloads
{
  public class GroupInfoPayload
  {
    [JsonProperty("assessment_group_name")]
    public string m_groupName;

    [JsonProperty("assessment_group_teaser")] 
    public string m_teaser;

    [JsonProperty("assessment_group_description")] 
    public string m_description;

    [JsonProperty("children")]
    public int[] m_children;
  }
}
