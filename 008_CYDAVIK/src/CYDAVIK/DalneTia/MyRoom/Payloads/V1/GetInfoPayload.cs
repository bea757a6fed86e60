/*
 * JSON response shapes for the MY room web calls, mapped by Newtonsoft through each field's
 * JsonProperty key. MyRoomManager keeps the GetInfoPayload from a successful GetInfo response,
 * builds its MModel from it and hands its avatar to the avatar loader.
 */
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace CYDAVIK.DalneTia.MyRoom.Payloads.V1
{
	/// <summary>
	/// Holds the same avatar, item and category lists as GetInfoPayload, but has no active room id,
	/// available rooms or bundle info, and its acquired rooms use BuyLocationRoomAcquired.
	/// </summary>
	[System.Serializable]
	public class BuyLocationPayload : Payload
	{
		[JsonProperty("avatar")]
		[JsonConverter(typeof(ObjectOrEmptyArrayConverter<GetInfoAvatar>))]
		public GetInfoAvatar m_avatar;

		[JsonProperty("new_items")]
		public GetInfoNewItem[] m_newItems;

		[JsonProperty("item_categories")]
		public GetInfoCategory[] m_itemCategories;

		[JsonProperty("item_details")]
		public GetInfoItemDetails[] m_itemDetails;

		[JsonProperty("rooms_acquired")]
		public BuyLocationRoomAcquired[] m_roomsAcquired;

		/// <summary>
		/// Serializes the whole object, so the text lists every mapped field under its JSON key
		/// rather than its C# name.
		/// </summary>
		public override string ToString()
		{
			return string.Format("BuyLocationPayload: {0}", JsonConvert.SerializeObject(this));
		}
	}

	public class BuyLocationRoomAcquired
	{
		[JsonProperty("room_id")]
		public long m_roomId;

		[JsonProperty("name")]
		public string m_name;

		[JsonProperty("image_path")]
		public string m_imagePath;

		[JsonProperty("room_name_audio_path")]
		public string m_roomNameAudioPath;

		[JsonProperty("background_sku")]
		public long m_backgroundSku;
	}

	[System.Serializable]
	public class GetInfoPayload : Payload
	{
		/// <summary>
		/// MyRoomManager passes this to Avatar.Load whenever the payload itself was stored, without
		/// checking this field.
		/// </summary>
		[JsonProperty("avatar")]
		[JsonConverter(typeof(ObjectOrEmptyArrayConverter<GetInfoAvatar>))]
		public GetInfoAvatar m_avatar;

		[JsonProperty("active_room_id")]
		public long m_activeRoomId;

		[JsonProperty("new_items")]
		public GetInfoNewItem[] m_newItems;

		[JsonProperty("item_categories")]
		public GetInfoCategory[] m_itemCategories;

		[JsonProperty("item_details")]
		public GetInfoItemDetails[] m_itemDetails;

		[JsonProperty("rooms_acquired")]
		public GetInfoRoomAcquired[] m_roomsAcquired;

		[JsonProperty("rooms_available")]
		public GetInfoRoomAvailable[] m_roomsAvailable;

		/// <summary>
		/// Starts as an empty dictionary, so a response that omits unity_bundle_info leaves an
		/// empty map rather than null.
		/// </summary>
		[JsonProperty("unity_bundle_info")]
		public Dictionary<string, GetInfoUnityBundleInfo> m_unityBundleInfo = new Dictionary<string, GetInfoUnityBundleInfo>();
	}

	public class GetInfoAvatar
	{
		[JsonProperty("position")]
		public GetInfoAvatarPosition[] m_position;

		[JsonProperty("avatar_items")]
		[JsonConverter(typeof(ObjectOrEmptyArrayConverter<GetInfoAvatarItems>))]
		public GetInfoAvatarItems m_avatarItems;
	}

	/// <summary>
	/// One entry per room, tying a layer name and an item position to that room's id.
	/// </summary>
	public class GetInfoAvatarPosition
	{
		[JsonProperty("room_id")]
		public long m_roomId;

		[JsonProperty("layer")]
		public string m_layer;

		[JsonProperty("position")]
		[JsonConverter(typeof(ObjectOrEmptyArrayConverter<GetInfoItemPosition>))]
		public GetInfoItemPosition m_position;
	}
}
