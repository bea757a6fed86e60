/*
 * Newtonsoft mapping that reads a single "action" string from a message.
 */
using Newtonsoft.Json;
using CYDAVIK.Core.V1;

namespace CYDAVIK.DalneTia.Webview.Components
{
	public class SiteToUnityCall
	{
		[JsonProperty(PropertyName = "action")]
		public string action;
	}
}
