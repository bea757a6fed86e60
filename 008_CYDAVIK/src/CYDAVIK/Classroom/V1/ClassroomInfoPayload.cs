/*
 * A payload carrying path info, a teacher string and a greeting string parsed from the response
 * JSON.
 */
using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.Classroom.V1
{
	public class ClassroomInfoPayload : Payload
	{
		/// <summary>
		/// The converter lets path_info be either an object or an empty array.
		/// </summary>
		[JsonProperty( "path_info" )]
        [JsonConverter( typeof( Newtonsoft.Json.Converters.ObjectOrEmptyArrayConverter<PathInfo> ) )]
		public PathInfo m_pathInfo;

		[JsonProperty( "teacher" )]
		public string m_teacher;

		[JsonProperty( "greeting" )]
		public string m_greeting;
	}
}
