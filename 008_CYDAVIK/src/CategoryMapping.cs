using UnityEngine;

/// <summary>
/// This struct contains information for an asset loader category including
/// the settings for the asset loader category and settings for the endpoint
/// to load from.
/// </summary>
[System.Serializable]  // Editor
public struct CategoryMapping // Editor
{
	/// <summary>
	/// These serialized fields are edited per category in the inspector. m_apiParameters and
	/// m_analyticsKeys hold raw strings.
	/// </summary>
	[SerializeField] public string m_dbKey;                                             // Editor
	[SerializeField] public string m_id;                                                // Editor
	[SerializeField] public string m_apiParameters;                                     // Editor
	[SerializeField] public string m_analyticsKeys;                                     // Editor
}
