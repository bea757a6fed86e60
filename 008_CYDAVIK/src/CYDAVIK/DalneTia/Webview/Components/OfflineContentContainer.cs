/*
 * Newtonsoft mapping that reads a JSON "files" array into a filename list, empty by default.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Webview.Components
{
	public class OfflineContentContainer
	{
		[JsonProperty(PropertyName = "files")]
		public List<string> filenames = new List<string>();
	}
}
