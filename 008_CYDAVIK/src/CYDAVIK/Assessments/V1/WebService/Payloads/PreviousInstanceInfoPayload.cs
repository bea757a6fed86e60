/*
 * Maps a percentage and a proficiency level as ints, each 0 when its key is missing.
 */
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.Assessments.V1.WebService.Payloads
{
  public class PreviousInstanceInfoPayload
  {
    [JsonProperty("percentage")]
    public int Percentage;

    [JsonProperty("proficiency_level")] 
    public int ProficiencyLevel;
  }
}
