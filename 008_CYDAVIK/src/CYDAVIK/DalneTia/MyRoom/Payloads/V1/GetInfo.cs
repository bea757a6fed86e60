/*
 * Data classes that Json.NET fills from the room service's JSON replies, mapping each snake_case
 * key onto an m_-prefixed public field through JsonProperty. They cover the avatar's worn items by
 * slot, the categories and placed items with their positions, per-item display and animation
 * details, acquired and available rooms, and the bundle path and manifest for the room, store and
 * mask variants. Several single-object fields are read through ObjectOrEmptyArrayConverter instead
 * of the default object reading. Keys missing from a reply leave their field at the type default:
 * 0, false or null. The empty Payload subclasses at the end only name the reply type of each save
 * call.
 */
using UnityEngine;
using CYDAVIK.WebServices.V1;
using Payload = CYDAVIK.WebServices.V1.Payload;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using DG.Tweening;
using CYDAVIK.Analytics.V1;

namespace CYDAVIK.DalneTia.MyRoom.Payloads.V1
{    
    /// <summary>
    /// One optional item per avatar slot, keyed by slot name; a slot absent from the reply stays
    /// null.
    /// </summary>
    public class GetInfoAvatarItems
    {
		/// <summary>
		/// Every slot uses the same converter, so a new slot needs both the key and this converter
		/// attribute to be read the same way.
		/// </summary>
		[JsonProperty("skin"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<GetInfoAvatarItem>))]
		public GetInfoAvatarItem m_skin;
		
		[JsonProperty("eyes"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<GetInfoAvatarItem>))]
        public GetInfoAvatarItem m_eyes;

		[JsonProperty("mouth"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<GetInfoAvatarItem>))]
        public GetInfoAvatarItem m_mouth;

		[JsonProperty("nose"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<GetInfoAvatarItem>))]
        public GetInfoAvatarItem m_nose;

		[JsonProperty("glasses"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<GetInfoAvatarItem>))]
        public GetInfoAvatarItem m_glasses;

		[JsonProperty("hair"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<GetInfoAvatarItem>))]
        public GetInfoAvatarItem m_hair;

		[JsonProperty("leggings"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<GetInfoAvatarItem>))]
        public GetInfoAvatarItem m_leggings;

		[JsonProperty("socks"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<GetInfoAvatarItem>))]
        public GetInfoAvatarItem m_socks;

		[JsonProperty("shoes"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<GetInfoAvatarItem>))]
        public GetInfoAvatarItem m_shoes;

		[JsonProperty("pants"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<GetInfoAvatarItem>))]
        public GetInfoAvatarItem m_pants;

		[JsonProperty("shirt"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<GetInfoAvatarItem>))]
        public GetInfoAvatarItem m_shirt;

		[JsonProperty("dress"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<GetInfoAvatarItem>))]
        public GetInfoAvatarItem m_dress;

		[JsonProperty("jacket"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<GetInfoAvatarItem>))]
        public GetInfoAvatarItem m_jacket;

		[JsonProperty("sweater"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<GetInfoAvatarItem>))]
        public GetInfoAvatarItem m_sweater;

		[JsonProperty("costume"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<GetInfoAvatarItem>))]
        public GetInfoAvatarItem m_costume;

		[JsonProperty("gown"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<GetInfoAvatarItem>))]
        public GetInfoAvatarItem m_gown;

		[JsonProperty("pet"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<GetInfoAvatarItem>))]
        public GetInfoAvatarItem m_pet;
    }


    /// <summary>
    /// The item worn in one avatar slot, with image paths for the avatar view and for the room
    /// view.
    /// </summary>
    public class GetInfoAvatarItem
    {
		/// <summary>
		/// The catalogue item id, held as a long like every id and sku in these replies.
		/// </summary>
		[JsonProperty("item_id")]
        public long m_itemId;

		[JsonProperty("name")]
        public string m_name;

		[JsonProperty("type")]
        public string m_type;

		[JsonProperty("item_image_path")]
        public string m_itemImagePath;

		[JsonProperty("item_room_image_path")]
        public string m_itemRoomImagePath;

		[JsonProperty("item_properties")]
        public GetInfoAvatarItemProperties m_itemProperties;
    }

    /// <summary>
    /// Two integer properties of a worn item, taken from the keys "allowedfeatures" and
    /// "specialhair" with no underscore.
    /// </summary>
    public class GetInfoAvatarItemProperties
    {
		[JsonProperty("allowedfeatures")]
        public int m_allowedFeatures;

		[JsonProperty("specialhair")]
        public int m_specialHair;
    }


	/// <summary>
	/// Pairs the member's own item id with the catalogue sku.
	/// </summary>
	public class GetInfoNewItem
	{
		[JsonProperty("member_item_id")]
		public long m_memberItemId;
		
		[JsonProperty("sku")]
		public long m_sku;
	}


    /// <summary>
    /// A category groups sub-categories by type, and each sub-category lists its items, giving
    /// three nested levels under one category.
    /// </summary>
    public class GetInfoCategory
    {
		[JsonProperty("category")]
        public string m_category;

		[JsonProperty("sub_categories")]
        public GetInfoSubCategory[] m_subCategories;
    }

	public class GetInfoSubCategory
    {
		[JsonProperty("type")]
        public string m_type;

		[JsonProperty("items")]
        public GetInfoSubCategoryItem[] m_items;
    }

	/// <summary>
	/// An owned item as listed in a sub-category, with the rooms and position it is tied to.
	/// </summary>
	public class GetInfoSubCategoryItem
    {
		[JsonProperty("item_id")]
        public long m_itemId;

		[JsonProperty("member_item_id")]
		public long m_memberItemId;
		
		/// <summary>
		/// Read as an array of room ids, unlike the single long room_id in the room classes below.
		/// </summary>
		[JsonProperty("room_id")]
        public long[] m_roomId;

		[JsonProperty("sku")]
        public long m_sku;

		/// <summary>
		/// A missing position leaves this null, so readers must check it before using the
		/// coordinates.
		/// </summary>
		[JsonProperty("position"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<GetInfoItemPosition>))]
        public GetInfoItemPosition m_position;
    }

	/// <summary>
	/// Whole-number coordinates; z is kept with x and y and is not a screen depth in floating
	/// point.
	/// </summary>
	public class GetInfoItemPosition
    {
		[JsonProperty("x_coordinate")]
        public int m_xCoordinate;

		[JsonProperty("y_coordinate")]
        public int m_yCoordinate;

		[JsonProperty("z_coordinate")]
        public int m_zCoordinate;
    }


    /// <summary>
    /// Display data for one sku: image and audio paths, layer name, animation flags and whether a
    /// background image is drawn behind the item.
    /// </summary>
    public class GetInfoItemDetails
    {
        [JsonProperty("sku")]
        public long m_sku;
        
        [JsonProperty("name")]
        public string m_name;
        
        [JsonProperty("item_image_path")]
        public string m_itemImagePath;
        
        [JsonProperty("item_room_image_path")]
        public string m_itemRoomImagePath;
        
        [JsonProperty("item_name_audio_path")]
        public string m_itemNameAudioPath;
        
        [JsonProperty("type")]
        public string m_type;
        
        [JsonProperty("layer")]
        public string m_layer;
        
        [JsonProperty("animate_on_load")]
        public bool m_animateOnLoad;
        
        /// <summary>
        /// Read as an int with no range enforced here; zero or negative values pass through
        /// unchanged.
        /// </summary>
        [JsonProperty("animate_loop_count")]
        public int m_animateLoopCount;
        
        [JsonProperty("draggable")]
        public bool m_draggable;
        
        [JsonProperty("has_background")]
        public bool m_hasBackground;

        [JsonProperty("animation_data"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<GetInfoAnimationData>))]
        public GetInfoAnimationData m_animationData;
    }

    /// <summary>
    /// Animation description: a type name, a list of image paths and named states that each hold an
    /// int array of frames.
    /// </summary>
    public class GetInfoAnimationData
    {
        [JsonProperty("animation_type")]
        public string m_animationType;
        
        [JsonProperty("images")]
        public string[] m_images;
        
        [JsonProperty("states")]
        public GetInfoAnimationState[] m_states;
    }

    public class GetInfoAnimationState
    {
        [JsonProperty("type")]
        public string m_type;
        
        [JsonProperty("frames")]
        public int[] m_frames;
    }


    /// <summary>
    /// A room the member owns; it has the same fields as GetInfoRoomAvailable except the ticket
    /// count.
    /// </summary>
    public class GetInfoRoomAcquired
    {

		[JsonProperty("room_id")]
    	public long m_roomId;

		[JsonProperty("room_sku")]
		public long m_roomSku;
		
		[JsonProperty("name")]
		public string m_name;
		
		[JsonProperty("image_path")]
		public string m_imagePath;
		
		[JsonProperty("room_name_audio_path")]
		public string m_roomNameAudioPath;
		
		[JsonProperty("layers")]
		public string[] m_layers;
    }


    public class GetInfoRoomAvailable
    {

		[JsonProperty("room_id")]
    	public long m_roomId;

		[JsonProperty("room_sku")]
		public long m_roomSku;
		
		[JsonProperty("name")]
		public string m_name;

		[JsonProperty("image_path")]
		public string m_imagePath;
		
		[JsonProperty("room_name_audio_path")]
		public string m_roomNameAudioPath;

		/// <summary>
		/// Only available rooms carry this count; owned rooms have no tickets field.
		/// </summary>
		[JsonProperty("tickets")]
		public int m_tickets;
		
		[JsonProperty("layers")]
		public string[] m_layers;
    }


    public class GetInfoUnityBundleInfo2 { }
    
    /**
    "unity3d_bundle": {
        "room":
        {
            "bundle_path": "url_to_download",
            "manifest":
            {

            }
        },
        "store":
        {
            "bundle_path": "url_to_download",
            "manifest":
            {

            }
        },
        "mask":
        {
            "bundle_path": "url_to_download",
            "manifest":
            {

            }
        }
    },
    **/

    [System.Serializable]
    public class GetInfoUnityBundleInfo
    {
        /// <summary>
        /// Each variant is optional; a key absent from the reply leaves its field null, so callers
        /// must check before reading the manifest.
        /// </summary>
        [JsonProperty("room")]
        public GetInfoUnityBundleInfoVariant m_room;

        [JsonProperty("store")]
        public GetInfoUnityBundleInfoVariant m_store;

        [JsonProperty("mask")]
        public GetInfoUnityBundleInfoVariant m_mask;
    }

    [System.Serializable]
    public class GetInfoUnityBundleInfoVariant
    {
        [JsonProperty("bundle_path")]
        public string m_bundlePath;

        [JsonProperty("manifest")]
        public GetInfoUnityBundleManifest m_manifest;
    }

    /// <summary>
    /// Serializable so Unity's own serializer can hold it as well; the JSON keys use PascalCase
    /// except labels, isPermanent, variance and unityVersion.
    /// </summary>
    [System.Serializable]
    public class GetInfoUnityBundleManifest
    {
        #region new format

        [JsonProperty("Name")]
        public string Name;

        [JsonProperty("Key")]
        public string Key;

        [JsonProperty("Url")]
        public string Url;

        [JsonProperty("IsRequired")]
        public bool IsRequired;

        [JsonProperty("StoragePriority")]
        public int StoragePriority;

        /// <summary>
        /// Read as an unsigned int, so a negative or oversized number in the reply makes
        /// deserialization fail.
        /// </summary>
        [JsonProperty("Crc")]
        public uint Crc;

        [JsonProperty("Version")]
        public int Version;

        /// <summary>
        /// No converter is attached, so Json.NET's default enum handling applies to this value.
        /// </summary>
        [JsonProperty("PackageType")]
        public Bundles.V2.PackageType PackageType;

        [JsonProperty("labels")]
        public string[] labels;

        [JsonProperty("isPermanent")]
        public bool isPermanent;

        [JsonProperty("variance")]
        public string variance;

        [JsonProperty("unityVersion")]
        public string unityVersion;

        #endregion
    }

    /// <summary>
    /// Adds no fields; it only serves as the type argument for the save-item-style response
    /// wrappers, as RoomItem does with SaveItemStatePayload.
    /// </summary>
    [System.Serializable]
    public class SaveAvatarStatePayload : Payload
    {
    }

    [System.Serializable]
    public class SaveItemStatePayload : Payload
    {
    }

    [System.Serializable]
    public class SaveLastLocationPayload : Payload
    {
    }

    [System.Serializable]
    public class SetRoomPropertyPayload : Payload
    {
    }
}
