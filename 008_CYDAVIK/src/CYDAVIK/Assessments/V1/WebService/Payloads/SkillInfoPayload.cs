/*
 * Maps a skill's int id and its name from the matching JSON keys.
 */
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.Assessments.V1.WebService.Payloads
{
  public class SkillInfoPayload
  {
    [JsonProperty("skill_id")]
    public int m_skillId;

    [JsonProperty("skill_name")]
    public string m_skillName;
  }
}
