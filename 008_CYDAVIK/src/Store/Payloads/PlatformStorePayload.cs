/*
 * Deserialized configuration for a platform store: voice-line paths, the default avatar, and a
 * category list read by index. ClothingModalService uses PathPurchaseComplete as a format string
 * filled with the purchased item count. Each category accessor indexes m_categories directly, so
 * the list must be present and the index within 0 to CategoryCount() - 1.
 */
using System;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Store.Interface;
using Newtonsoft.Json;
using Store.Payloads.Interface;
using System.Collections.Generic;

namespace Store.Payloads
{
	[System.Serializable]
	public class PlatformStorePayload : IClothingPlatformStorePayload
	{
		[JsonProperty("need_more_tickets")] public string m_needMoreTickets;
		[JsonProperty("purchase_complete")] public string m_purchaseComplete;
		[JsonProperty("categories")] public List<PlatformStoreCategory> m_categories;
		[JsonProperty("avatar_default")] public AvatarInfoPayload m_avatarDefaultInfo;

		public IAvatarInfoPayload AvatarDefaultInfoGet()
		{
			return m_avatarDefaultInfo;
		}

		/// <summary>
		/// These paths are returned as received, without formatting or prefixing.
		/// </summary>
		public string PathNeedMoreTickets()
		{
			return m_needMoreTickets;
		}

		public string PathPurchaseComplete()
		{
			return m_purchaseComplete;
		}

		/// <summary>
		/// A missing categories list throws here instead of returning 0.
		/// </summary>
		public int CategoryCount()
		{
			return m_categories.Count;
		}

		public string CategoryLabel(int index)
		{
			return m_categories[index].m_label;
		}

		public string CategoryType(int index)
		{
			return m_categories[index].m_type;
		}

		/// <summary>
		/// The hdpi and sdpi accessors need the category's image object to be present.
		/// </summary>
		public string CategoryImageHdpi(int index)
		{
			return m_categories[index].m_image.m_hdpi;
		}

		public string CategoryImageSdpi(int index)
		{
			return m_categories[index].m_image.m_sdpi;
		}

		public string CategoryAudio(int index)
		{
			return m_categories[index].m_audio;
		}

		public string CategoryAnalytics(int index)
		{
			return m_categories[index].m_analytics;
		}

		public string CategoryApiArgument(int index)
		{
			return m_categories[index].m_apiArgument;
		}

		public List<string> CategoryNavigation(int index)
		{
			return m_categories[index].m_navigation;
		}
	}

	/// <summary>
	/// One category entry. navigation is a list of strings taken unchanged from JSON.
	/// </summary>
	public class PlatformStoreCategory
	{
		[JsonProperty("label")] public string m_label;
		[JsonProperty("type")] public string m_type;
		[JsonProperty("image")] public PlatformStoreCategoryImage m_image;
		[JsonProperty("audio")] public string m_audio;
		[JsonProperty("analytics")] public string m_analytics;
		[JsonProperty("api_argument")] public string m_apiArgument;
		[JsonProperty("navigation")] public List<string> m_navigation;
	}

	/// <summary>
	/// Image paths for two screen densities, which CategoryImageHdpi and CategoryImageSdpi return.
	/// </summary>
	public class PlatformStoreCategoryImage
	{
		[JsonProperty("sdpi")] public string m_sdpi;
		[JsonProperty("hdpi")] public string m_hdpi;
	}
}
