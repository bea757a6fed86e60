using System.Collections.Generic;
using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.Classroom.SubjectPage
{
    /// <summary>
    /// Payload of get_navigation_build for a subject page: the navigation tree, the page files by
    /// page id, and the grade levels the page covers.
    /// </summary>
    public class SubjectPagesPayload : Payload
    {
        [JsonProperty("page_files")]
        public Dictionary<string, PageFile> m_pageFiles;

        [JsonProperty("navigation_grade_level_info")]
        public string[] m_gradeLevelInfo;

        [JsonProperty("navigation_nodes")]
        public NavigationNode[] m_navigationNodes;
    }
}
