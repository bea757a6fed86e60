/*
 * Holds the JSON category_paths map from string keys to per-category audio entries.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.MyRoom.Data
{
	[System.Serializable]
	public class AudioPathData
	{
		[JsonProperty(PropertyName = "category_paths")]
		public Dictionary<string, CategoryAudioData> categoryPaths;
	}
}
