using System;
using UnityEngine;

/// <summary>
/// This struct defines the structure of an entry in the SiteAreaMetatypeMaps
/// Asset.  It provides details on how to map a site area into a metatype,
/// in order to help with intelligent dynamic loading of site maps in a site area.
/// </summary>
[Serializable]
public struct SiteAreaMetatypeMap
{
	/// <summary>
	/// Maps a site area id to a metatype, with rules chosen by level range.
	/// </summary>
	[SerializeField]
	private int m_id;
	[SerializeField]
	private string m_metatype;
	[SerializeField]
	private MapRule[] m_mapRules;

	[Serializable]
	public struct MapRule
	{
		[SerializeField]
		private int m_levelRangeMin;
		/// <summary>
		/// Only the maximum is public. The other rule fields can be set only through serialization.
		/// </summary>
		[SerializeField]
		public int m_levelRangeMax;
		[SerializeField]
		private string m_mappedDestinationKey;
	}
}
