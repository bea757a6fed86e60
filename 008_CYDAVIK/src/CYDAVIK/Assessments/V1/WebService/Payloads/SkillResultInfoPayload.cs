/*
 * Maps question counts, a float percentage and an int proficiency level for one skill result; no
 * value here is computed from the others.
 */
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.Assessments.V1.WebService.Payloads
{
  public class SkillResultInfoPayload
  {
    [JsonProperty("total_questions")]
    public int m_totalQuestions;
    
    [JsonProperty("total_correct_responses")]
    public int m_totalCorrectResponses;
    
    [JsonProperty("percentage")]
    public float m_percentage;
    
    [JsonProperty("proficiency_level")]
    public int m_proficiencyLevel;
  }
}
