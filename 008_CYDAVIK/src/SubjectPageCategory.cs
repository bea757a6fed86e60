using System;
using UnityEngine;

/// <summary>
/// A struct for defining categories that can be displayed on the
/// Subject Pages.  This should be configured in an Asset.  Note
/// that each field directly corresponds to a field in the downloaded
/// subject page json file.
/// </summary>
[System.Serializable]
public struct SubjectPageCategory
{
	/// <summary>
	/// Field names match the downloaded subject page json.
	/// </summary>
	public string m_label;
	public string m_id;
	public string m_apiKeys;
	public string m_analyticsKeys;
	public string m_selectedIcon;
	public string m_deselectedIcon;
}
