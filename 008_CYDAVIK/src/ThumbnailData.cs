using System;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Individual thumbnail data to store thumbnail images.
/// </summary>
[Serializable]
[JsonObject]
public class ThumbnailData
{
	[SerializeField]
	[JsonProperty("name")]
	private string thumbnailName;

	[SerializeField]
	[JsonIgnore]
	private Sprite thumbnailImage;

	/// <summary>
	/// Read and written by JSON only; it is not serialized by Unity, so it is empty on entries set
	/// up in the inspector.
	/// </summary>
	[JsonProperty("sprite_name")]
	private string spriteName;

	[SerializeField]
	[JsonProperty("keys")]
	private string[] thumbnailKey;

	/// <summary>
	/// Gets the name of individual thumbnail images.
	/// **NOTE: This is different from ThumbnailImage.name property!
	/// </summary>
	/// <value>The name of the thumbnail.</value>
	[JsonIgnore]
	public string ThumbnailName
	{
		get
		{
			return thumbnailName;
		}
	}

	/// <summary>
	/// Individual thumbnail image
	/// </summary>
	/// <value>The thumbnail image.</value>
	[JsonIgnore]
	public Sprite ThumbnailImage
	{
		get
		{
			return thumbnailImage;
		}
	}

	[JsonIgnore]
	public string SpriteName {
		get {
			return spriteName;
		}

		set {
			spriteName = value;
		}
	}

	[JsonIgnore]
	public string[] ThumbnailKey
	{
		get
		{
			return thumbnailKey;
		}
	}

	[JsonIgnore]
	public bool HasSpriteRef
	{
		get
		{
			return this.ThumbnailImage != null;
		}
	}

	public bool HasThumbnailKey( string key )
	{
		// With no keys set, no key ever matches, so this returns false rather than throwing.
		if(ThumbnailKey == null) return false;

		for (int i = 0; i < ThumbnailKey.Length; ++i) 
		{
			if (ThumbnailKey[i] != key)
				continue;
			
			return true;
		}

		return false;
	}

	/// <summary>
	/// The sprite is the same for every key; a key only decides whether this entry answers the
	/// lookup at all.
	/// </summary>
	public bool TryGetSprite( string key, out Sprite sprite )
	{
		sprite = null;

		if(ThumbnailKey == null) return false;

		for (int i = 0; i < ThumbnailKey.Length; ++i) 
		{
			if (ThumbnailKey[i] != key)
				continue;
			
			sprite = ThumbnailImage;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Gives the sprite's asset name instead of the sprite, for entries loaded from JSON where the
	/// image field is ignored.
	/// </summary>
	public bool TryGetSpriteAssetName( string key, out string assetName )
	{
		assetName = null;

		if(ThumbnailKey == null) return false;

		for (int i = 0; i < ThumbnailKey.Length; ++i) 
		{
			if (ThumbnailKey[i] != key)
				continue;

			assetName = SpriteName;

			return true;
		}

		return false;
	}
}
