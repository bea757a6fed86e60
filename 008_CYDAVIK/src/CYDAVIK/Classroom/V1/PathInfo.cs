/*
 * Plain JSON shape for a level number and a name, where name defaults to an empty string.
 */
using Newtonsoft.Json;

namespace CYDAVIK.Classroom.V1
{
	public class PathInfo
	{
		[JsonProperty( "level" )]
		public int m_level;

		[JsonProperty( "name" )]
		public string m_name = string.Empty;
	}
}
