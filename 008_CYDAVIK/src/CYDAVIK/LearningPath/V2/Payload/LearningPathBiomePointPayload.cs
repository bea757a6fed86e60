/*
 * One point on the biome path. The type, block id, lesson id and biome index come from JSON.
 * PlayCount, Block and Lesson are filled by the path payload's link steps after deserialization.
 */
using Newtonsoft.Json;
using UnityEngine;
using CYDAVIK.LearningPath.V2.Data;

namespace CYDAVIK.LearningPath.V2.Payload
{
    public class LearningPathBiomePointPayload : ILearningPathPointInfo
    {
        [JsonProperty( "type" )] public string Type { get; protected set; }
        [JsonProperty( "block_id" )] public int BlockID { get; protected set; }
        [JsonProperty( "lesson_id" )] public int LessonID { get; protected set; }
        [JsonProperty( "biome_index" )] public int BiomeIndex { get; protected set; }
        public bool IsPrintable { get; protected set; }

        /// <summary>
        /// This is a case-sensitive ordinal comparison. Type must be non-null or this throws
        /// NullReferenceException.
        /// </summary>
        public bool IsPrize
        {
            get { return Type.Equals( "lesson_prize" ); }
        }

        public int PlayCount { get; set; }
        public ILearningPathBlockInfo Block { get; set; }
        public ILessonInfo Lesson { get; set; }
    }
}
