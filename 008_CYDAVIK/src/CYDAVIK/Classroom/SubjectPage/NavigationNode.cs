using System.Collections.Generic;
using Newtonsoft.Json;

namespace CYDAVIK.Classroom.SubjectPage
{
    /// <summary>
    /// One node of the get_navigation_build tree: a category, subcategory or page, with its children.
    /// </summary>
    public class NavigationNode
    {
        [JsonProperty(PropertyName = "key")]
        public string m_key;

        [JsonProperty(PropertyName = "label")]
        public string m_label;

        [JsonProperty(PropertyName = "page_id")]
        public string m_pageId;

        [JsonProperty(PropertyName = "child_nodes")]
        public List<NavigationNode> m_childNodes = new List<NavigationNode>();
    }
}
