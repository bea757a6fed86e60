/*
 * Maps a page JSON object onto a struct; Newtonsoft attributes bind each field to its snake_case
 * key.
 */
using Newtonsoft.Json;

namespace CYDAVIK.Classroom.SubjectPage
{
    /// <summary>
    /// Page file structure.
    /// </summary>
    public struct PageFile
    {
        /// <summary>
        /// If page_id is missing from the JSON, the field keeps its default value of 0.
        /// </summary>
        [JsonProperty(PropertyName = "page_id")]
        public int m_pageId;

        [JsonProperty(PropertyName = "page_name")]
        public string m_pageName;

        [JsonProperty(PropertyName = "url")]
        public string m_pageUrl;

        [JsonProperty(PropertyName = "hash")]
        public string m_pageHash;
    }
}
