namespace CYDAVIK.SubjectPage
{
	/// <summary>
	/// One entry of Resources Categories/SubjectPageSubCategories; field names match the json keys.
	/// m_apiKeys is the navigation key the entry belongs to.
	/// </summary>
	[System.Serializable]
	public class SubjectPageSubcategoryData
	{
		public string m_label;
		public string m_id;
		public string m_apiKeys;
		public string m_analyticsKeys;
	}
}
