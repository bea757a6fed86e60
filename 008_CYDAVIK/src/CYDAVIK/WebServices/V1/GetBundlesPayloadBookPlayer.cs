/*
 * Payload with two string-keyed dictionaries mapped from the JSON keys bundle_paths and
 * bundle_info: paths and per-bundle info objects.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CYDAVIK.WebServices.V1
{
	/// <summary>
	///  Represents GetBundlesPayload object 
	/// </summary>
	public class GetBundlesPayloadBookPlayer : Payload
	{
		[JsonProperty("bundle_paths")]
		public Dictionary<string, string> m_bundlePaths;
		
		[JsonProperty("bundle_info")]
		public Dictionary<string, UnityBundleInfoV2BookPlayer> m_bundleInfo;
	}
}
