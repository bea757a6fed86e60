/*
 * A layout subclass whose audio store file is read from the LOCATION_CLASSROOM_UNITY JSON key.
 */
using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.V1.Audio;

namespace CYDAVIK.Classroom.V1
{
	public class ClassroomLayout : Layout
	{
		[JsonProperty( "LOCATION_CLASSROOM_UNITY" )]
		public AudioStorefile m_storeFile;
	}
}
