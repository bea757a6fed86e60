/*
 * Describes one lesson prize as read from JSON: its display text, image and sound keys, shop, type
 * and SKU. It serves both as ILessonPrizeInfo and as IKeyedPayloadInfo.
 */
using Newtonsoft.Json;

using CYDAVIK.LearningPath.V2.Data;

namespace CYDAVIK.LearningPath.V2.Payload
{
    public class LessonPrizePayload : ILessonPrizeInfo, IKeyedPayloadInfo
    {
        [JsonProperty("id")]
        public int Id { get; protected set; }

        [JsonProperty("name")]
        public string Name { get; protected set; }

        [JsonProperty("long_name")]
        public string LongName { get; protected set; }

        [JsonProperty("image")]
        public string Image { get; protected set; }

        /// <summary>
        /// This is the only numeric field besides Id. The string fields stay null when their keys
        /// are absent from the JSON.
        /// </summary>
        [JsonProperty("store")]
        public int Store { get; protected set; }

        [JsonProperty("type")]
        public string Type { get; protected set; }

        [JsonProperty("shop")]
        public string Shop { get; protected set; }

        [JsonProperty("sound")]
        public string Sound { get; protected set; }

        [JsonProperty("description")]
        public string Description { get; protected set; }

        [JsonProperty("description_sound")]
        public string DescriptionSound { get; protected set; }

        [JsonProperty("sku")]
        public string Sku { get; protected set; }


        /// <summary>
        /// Unlike the JSON-mapped members, this has no JsonProperty key and has a public setter, so
        /// code outside the payload can attach the owning lesson.
        /// </summary>
        public ILessonInfo Lesson { get; set; }
    }
}
