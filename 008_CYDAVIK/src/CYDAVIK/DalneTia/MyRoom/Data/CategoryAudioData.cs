/*
 * Maps a category's JSON path string and its subcategories object, read as a string-to-string
 * dictionary.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.MyRoom.Data
{
	[System.Serializable]
	public class CategoryAudioData
	{
		[JsonProperty(PropertyName = "path")]
		public string path;

		[JsonProperty(PropertyName = "subcategories")]
		public Dictionary<string, string> subcategoryPaths;
	}
}
