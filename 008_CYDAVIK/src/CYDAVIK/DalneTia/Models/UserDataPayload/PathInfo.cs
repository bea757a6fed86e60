/*
 * Path details nested in account JSON: a name, a level and a path id, read from snake_case keys.
 */
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Models.UserDataPayload
{
	// Path Info Payload
	public class PathInfo
	{
		[JsonProperty("name")]
		public string m_name;
		[JsonProperty("level")]
		public int m_level;
		[JsonProperty("path_id")]
		public int m_pathId;
	}
}
