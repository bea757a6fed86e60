/*
 * Path metadata from JSON. The path payload surfaces its name, level and graduation flag.
 */
using Newtonsoft.Json;

namespace CYDAVIK.LearningPath.V2.Payload
{
	public class LearningPathPathInfoPayload
	{
		[JsonProperty( "id" )] public int Id { get; protected set; }

		[JsonProperty( "name" )] public string Name { get; protected set; }

		[JsonProperty( "level" )] public int Level { get; protected set; }

		[JsonProperty( "disable_graduation" )] public bool DisableGraduation { get; protected set; }
	}
}
