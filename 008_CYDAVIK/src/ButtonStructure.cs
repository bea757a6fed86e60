/*
 * One video button as read from JSON: the icon path, the label stored under the key icontext, the
 * video url, the type and the sound.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using Newtonsoft.Json;

public class ButtonStructure : SerializableObject
{

	public string icon { get; set; }

	[JsonProperty("icontext")]
	public string iconText { get; set; }

	public string url { get; set; }

	public string type { get; set; }

	public string sound { get; set; }

}
