using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using CYDAVIK.Classroom.SubjectPage;
using CYDAVIK.WebServices.V1;

/// <summary>
/// Payload used in the get_navigation_build API call. This API call is to mimic the behavior of the ubiquitous all web services call that gives the user the book id and page files for a selected book based in the Arguments passed
/// </summary>
public class BasicsSpanishInfoPayload : Payload
{
	/// <summary>
	/// Dictionary of pages (Libros, Rompecabezas, etc) that contain info on the book page number and web url for the specific page file that contains the all activities for a page (Libros, Rompecabezas, etc)
	/// </summary>
	[JsonProperty("page_files")]
	public Dictionary<string, PageFile> m_pageFiles;

	/// <summary>
	/// One entry per sidepage section; m_pageName is the key matched against the manager's page
	/// names and m_pageUrl is relative to the CDN root.
	/// </summary>
	public class PageFile
	{
		/// <summary>
		/// Unique Id for a page (Libros, Rompecabezas, etc)
		/// </summary>
		[JsonProperty("page_id")]
		public int m_pageId;

		/// <summary>
		/// Name of the page (Libros, Rompecabezas, etc)
		/// </summary>
		[JsonProperty("page_name")]
		public string m_pageName;

        /// <summary>
        /// URL of the page file (Libros, Rompecabezas, etc)
        /// </summary>
		[JsonProperty("url")]
		public string m_pageUrl;

		/// <summary>
		/// Hash of the page file
		/// </summary>
		[JsonProperty("hash")]
		public string m_pageHash;
	}

	/// <summary>
	/// List of grade levels in a string array format
	/// </summary>
	[JsonProperty("navigation_grade_level_info")]
	public string[] m_gradeLevelInfo;

	/// <summary>
	/// Array of the different navigation structures
	/// </summary>
	[JsonProperty("navigation_nodes")]
	public NavigationNode[] m_navigationNodes;
}

/// <summary>
/// The new m_payload hides the base field with the same JSON name, so the typed payload is what
/// this response exposes.
/// </summary>
public class BasicsSpanishInfoResponse : WebServicesResponse
{
	[JsonProperty("success")]
	public bool success;

	[JsonProperty("payload")]
	new public BasicsSpanishInfoPayload m_payload;
}
