/*
 * Holds a user's learning path progress as read from JSON: position in the path, avatar data, play
 * counts, and the prizes won per lesson. It also exposes the prize lookup and store that IUserInfo
 * requires. Prizes live in a dictionary keyed by lesson id. That dictionary is created on demand
 * when the JSON left it null, so callers can store prizes in either case.
 */
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using CYDAVIK.Bundles.V2;
using CYDAVIK.LearningPath.V2.Data;

namespace CYDAVIK.LearningPath.V2.Payload
{
    [JsonObject]
    public class LearningPathUserInfoPayload : IUserInfo
    {
        [JsonProperty("path_id")]
        public int PathId { get; protected set; }

        [JsonProperty("lesson_id")]
        public int LessonID { get; protected set; }

        [JsonProperty("percent")]
        public int Percent { get; protected set; }

        [JsonProperty("last_activity_played")]
        public int LastActivityPlayed { get; protected set; }

        [JsonProperty("username")]
        public string Username { get; protected set; }

        [JsonProperty("avatar")]
        public string Avatar { get; protected set; }

        [JsonProperty("point_index")]
        public int PointIndex { get; protected set; }

        [JsonProperty("sprite_sheet")]
        public string SpriteSheet { get; protected set; }

        [JsonProperty("lesson_prizes")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<int, LessonPrizePayload>>))]
        public Dictionary<int, LessonPrizePayload> LessonPrizes { get; protected set; }

        /// <summary>
        /// This is the only member with a public setter. The rest can only be set by Json.NET or by
        /// subclasses.
        /// </summary>
        [JsonProperty("fact_plays")]
        public int[] FactPlays { get; set; }

        [JsonProperty("block_plays")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<int, int>>))]
        public Dictionary<int, int> BlockPlays { get; protected set; }

        /// <summary>
        /// When LessonPrizes is null, this swaps in an empty dictionary and reports not found.
        /// Later calls and SetLessonPrize then work on that same dictionary.
        /// </summary>
        public bool TryGetLessonPrize(int lessonId, out ILessonPrizeInfo prizeInfo)
        {
            if (this.LessonPrizes == null)
            {
                this.LessonPrizes = new Dictionary<int, LessonPrizePayload>();

                prizeInfo = null;
                return false;
            }

            LessonPrizePayload lessonPrizeInfo;
            // On a miss, TryGetValue leaves lessonPrizeInfo null, so prizeInfo comes out null
            // together with false.
            bool found = this.LessonPrizes.TryGetValue(lessonId, out lessonPrizeInfo);

            prizeInfo = lessonPrizeInfo;
            return found;
        }

        /// <summary>
        /// Stores or replaces the prize for a lesson. Only LessonPrizePayload instances are kept:
        /// null or any other ILessonPrizeInfo type returns without changing anything.
        /// </summary>
        public void SetLessonPrize(int lessonId, ILessonPrizeInfo prizeInfo)
        {
            LessonPrizePayload info = prizeInfo as LessonPrizePayload;
            if (info == null)
            {
                return;
            }

            if (this.LessonPrizes == null)
            {
                this.LessonPrizes = new Dictionary<int, LessonPrizePayload>(10);
            }

            // If the lesson already has a prize, the new one overwrites it. A lesson id never
            // holds two entries.
            if (!this.LessonPrizes.ContainsKey(lessonId))
            {
                this.LessonPrizes.Add(lessonId, info);
            }
            else
            {
                this.LessonPrizes[lessonId] = info;
            }
        }
    }
}
