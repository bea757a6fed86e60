using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

/// <summary>
/// Thumbnail image data for Habitat (Learning Path) rewards.
/// </summary>
[Serializable]
public class EnvironmentThumbnailInfo
{

	/// <summary>
	/// Environment thumbnail dictionary with key (environment name) and value (Thumbnail group)
	/// </summary>
	/// <value>The thumbnail data.</value>
	[JsonProperty("thumbnail_data"), JsonConverter(typeof(Newtonsoft.Json.Converters.ObjectOrEmptyArrayConverter<Dictionary<string, ThumbnailGroups>>))]
	public Dictionary<string, ThumbnailGroups> ThumbnailData { get; protected set; }

	[JsonConstructor]
	private EnvironmentThumbnailInfo(){

	}

    
	/// <summary>
	/// Builds the lookup keyed by group name. Dictionary.Add throws on a repeated or null group
	/// name, so every group in the list needs a distinct, non-null name.
	/// </summary>
	public static EnvironmentThumbnailInfo Create(List<ThumbnailGroups> groups)
	{
		EnvironmentThumbnailInfo payload = new EnvironmentThumbnailInfo();

		payload.ThumbnailData = new Dictionary<string, ThumbnailGroups>();
		for (int i = 0; i < groups.Count; ++i) {
			ThumbnailGroups thumbnail = groups[i];

			payload.ThumbnailData.Add(thumbnail.ThumbnailGroupName, thumbnail);
			Debug.Log("Adding group: " + thumbnail.ThumbnailGroupName);
		}

		return payload;
	}

}
