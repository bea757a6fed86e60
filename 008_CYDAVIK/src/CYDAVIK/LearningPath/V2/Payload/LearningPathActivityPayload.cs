/*
 * A JSON model of one activity. Every field except PathId and LessonId comes from the response.
 * Those two have public setters and are stamped during path building with the user's path and
 * lesson ids, not read from JSON.
 */
using Newtonsoft.Json;
using CYDAVIK.LearningPath.V2.Data;

namespace CYDAVIK.LearningPath.V2.Payload
{
    public class LearningPathActivityPayload : IActivityInfo, IKeyedPayloadInfo
    {
        [JsonProperty( "id" )] public int Id { get; protected set; }

        [JsonProperty( "type" )] public string Type { get; protected set; }

        [JsonProperty( "name" )] public string Name { get; protected set; }

        [JsonProperty( "url" )] public string Url { get; protected set; }

        [JsonProperty( "icon" )] public string Icon { get; protected set; }

        [JsonProperty( "description" )] public string Description { get; protected set; }

        [JsonProperty( "flash_only" )] public int FlashOnly { get; protected set; }

        [JsonProperty( "sound" )] public string Sound { get; protected set; }

        [JsonProperty( "icontext" )] public string IconText { get; protected set; }

        [JsonProperty( "image" )] public string Image { get; protected set; }

        /// <summary>
        /// Not mapped from JSON. When several blocks list the same activity id, the one shared
        /// object receives the same stamp each time.
        /// </summary>
        public int PathId { get; set; }
        public int LessonId { get; set; }
    }
}
