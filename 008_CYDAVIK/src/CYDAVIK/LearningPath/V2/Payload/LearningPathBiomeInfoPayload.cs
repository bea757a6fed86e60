/*
 * A JSON model of the biome the path is in, exposed through the path payload's EnvironmentInfo.
 * Every property has a protected setter. Outside the type and its subclasses the values are
 * read-only, and Json.NET writes them through the JsonProperty mappings. The sound and path fields
 * are plain strings taken as they appear in the response, and block count and iteration are
 * integers.
 */
using Newtonsoft.Json;
using CYDAVIK.LearningPath.V2.Data;

namespace CYDAVIK.LearningPath.V2.Payload
{
    public class LearningPathBiomeInfoPayload : ILearningPathEnvironmentInfo, IKeyedPayloadInfo
    {
        [JsonProperty( "id" )] public int Id { get; protected set; }

        [JsonProperty( "name" )] public string Name { get; protected set; }

        [JsonProperty( "name_sound" )] public string NameSoundPath { get; protected set; }

        [JsonProperty( "short_name" )] public string ShortName { get; protected set; }

        [JsonProperty( "sound" )] public string Sound { get; protected set; }

        [JsonProperty( "description" )] public string Description { get; protected set; }

        [JsonProperty( "category" )] public string Category { get; protected set; }

        [JsonProperty( "block_count" )] public int BlockCount { get; protected set; }

        [JsonProperty( "avatar_style" )] public string AvatarStyle { get; protected set; }

        [JsonProperty( "background_sound" )] public string BackgroundSoundPath { get; protected set; }

        [JsonProperty( "category_description" )] public string CategoryDescription { get; protected set; }

        [JsonProperty( "iteration" )] public int Iteration { get; protected set; }
    }
}
