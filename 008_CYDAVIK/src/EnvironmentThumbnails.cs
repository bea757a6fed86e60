using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Environment thumbnails store the thumbnail groups for each environment.
/// Thumbnail images can store different keys to represent different levels.
/// </summary>
[Serializable]
public class EnvironmentThumbnails : MonoBehaviour
{
	[SerializeField]
	public List<ThumbnailGroups> _thumbnailGroups = new List<ThumbnailGroups>();

	/// <summary>
	/// Linear search by group name; the first group with a matching name wins if names repeat.
	/// </summary>
	public bool TryGetGroup( string groupName, out ThumbnailGroups group )
	{
		group = null;
		for (int i = 0; i < _thumbnailGroups.Count; ++i) {
			if(_thumbnailGroups[i].ThumbnailGroupName == groupName){
				group = _thumbnailGroups[i];
				return true;
			}
		}
		return false;
	}
}
