/*
 * Extends the generic web-service response with an optional classroom layout read from the
 * "layout" JSON field.
 */
using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.Classroom.V1
{
	public class ClassroomCYDAVIKWebServicesResponse<T> : CYDAVIKWebServicesResponse<T> where T : Payload
	{

		/// <summary>
		/// The converter lets "layout" be an object or an empty array, and m_layout stays null
		/// otherwise.
		/// </summary>
		[JsonProperty( "layout" )]
        [JsonConverter( typeof( Newtonsoft.Json.Converters.ObjectOrEmptyArrayConverter<ClassroomLayout> ) )]
        public ClassroomLayout m_layout = null;
	}
}
