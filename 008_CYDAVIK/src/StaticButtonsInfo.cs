/*
 * The payload of the static tab JSON. The grid page reads navigationNodes[0].childNodes for the
 * tab labels, one tab per child node.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using Newtonsoft.Json;
using System.Collections.Generic;

public class StaticButtonsInfo : SerializableObject
{

	[JsonProperty("navigation_grade_level_info")]
	public List<string> navigationGradeLevelInfo { get; set; }

	[JsonProperty("navigation_nodes")]
	public List<StaticNavigateNode> navigationNodes { get; set; }

	[JsonProperty("page_files")]
	public Dictionary<string, StaticPageInfo> pageFiles { get; set; }

}
