/*
 * The list of video buttons read from JSON: activity_ids sets the display order, and activity_info
 * maps each id to that button's data.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using Newtonsoft.Json;
using System.Collections.Generic;

public class ButtonsInfo : SerializableObject
{

	[JsonProperty("activity_ids")]
	public List<string> activityIds { get; set; }

	[JsonProperty("activity_info")]
	public Dictionary<string, ButtonStructure> activityInfo { get; set; }

}
