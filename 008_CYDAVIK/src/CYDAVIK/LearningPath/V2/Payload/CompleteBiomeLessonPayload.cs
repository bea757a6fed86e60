/*
 * Reply data for a completed biome lesson: the prize info and prize points, filled from JSON.
 */
using Newtonsoft.Json;

namespace CYDAVIK.LearningPath.V2.Payload
{
    public class CompleteBiomeLessonPayload
    {
        [JsonProperty( "prize_info" )] public LessonPrizePayload Prize { get; protected set; }

        [JsonProperty( "prize_points" )] public int PrizePoints { get; protected set; }
    }
}
