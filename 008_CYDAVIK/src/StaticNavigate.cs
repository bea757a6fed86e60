/*
 * Newtonsoft.Json models for a navigation tree and for static page records. Each
 * StaticNavigateNode maps snake_case JSON keys and holds its children in childNodes, so a whole
 * tree can be read in one deserialization. A node refers to its page through pageId, which matches
 * StaticPageInfo.pageId.
 */
using Newtonsoft.Json;

public class StaticNavigateNode : global::CYDAVIK.Core.V1.Frameworks.MonoMVC.SerializableObject
{
    [JsonProperty(PropertyName = "navigation_node_id")]
    public int navigationNodeId { get; set; }

    [JsonProperty(PropertyName = "navigation_node_label")]
    public string navigationNodeLabel { get; set; }

    [JsonProperty(PropertyName = "navigation_node_key")]
    public string navigationNodeKey { get; set; }

    /// <summary>
    /// Repeats the link that nesting through childNodes already gives, as a parent node's id.
    /// </summary>
    [JsonProperty(PropertyName = "navigation_node_parent_id")]
    public int navigationNodeParentId { get; set; }

    [JsonProperty(PropertyName = "navigation_node_sequence")]
    public int navigationNodeSequence { get; set; }

    [JsonProperty(PropertyName = "navigation_node_depth")]
    public int navigationNodeDepth { get; set; }

    [JsonProperty(PropertyName = "navigation_id")]
    public int navigationId { get; set; }

    /// <summary>
    /// This is nullable so that a JSON null reads as null instead of failing to convert to int.
    /// </summary>
    [JsonProperty(PropertyName = "page_id")]
    public int? pageId { get; set; }

    /// <summary>
    /// The same type is used again for each level, so nesting depth is limited only by the JSON.
    /// </summary>
    [JsonProperty(PropertyName = "child_nodes")]
    public System.Collections.Generic.List<StaticNavigateNode> childNodes { get; set; }
}

public class StaticPageInfo : global::CYDAVIK.Core.V1.Frameworks.MonoMVC.SerializableObject
{
    [JsonProperty(PropertyName = "page_id")]
    public int pageId { get; set; }

    [JsonProperty(PropertyName = "page_name")]
    public string pageName { get; set; }

    [JsonProperty(PropertyName = "url")]
    public string url { get; set; }

    [JsonProperty(PropertyName = "hash")]
    public string hash { get; set; }
}
