/*
 * Newtonsoft-serializable records for changes made while offline: each event has a type, master
 * and member ids, and one subclass per change kind adds its payload list. The change kinds are
 * added or deleted downloads, added or deleted favorites, and new orders for favorites or apps.
 * Every field carries a JsonProperty, so the C# m_ names map to snake_case JSON keys.
 * OfflineEventsJson wraps a list of events under an "events" key.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CYDAVIK.OfflineExperience.Data
{

	public class OfflineEventsJson
	{
		[JsonProperty("events")]
		public List<OfflineEvent> m_events;
	}

	public class OfflineEvent
	{
		[JsonProperty("event_type")]
		public string m_eventType;

		[JsonProperty("master_id")]
		public string m_masterId;

		[JsonProperty("member_id")]
		public string m_memberId;
	}

	/// <summary>
	/// The payload list lets one event carry several downloads of the same change kind.
	/// </summary>
	public class AddDownloadOfflineEvent : OfflineEvent
	{
		[JsonProperty("downloads_to_add")]
		public List<AddDownload> m_downloadsToAdd;
	}

	public class DeleteDownloadOfflineEvent : OfflineEvent
	{
		[JsonProperty("downloads_to_delete")]
		public List<DeleteDownload> m_downloadsToDelete;
	}

	public class AddFavoriteOfflineEvent : OfflineEvent
	{
		[JsonProperty("favorites_to_add")]
		public List<AddFavorite> m_favoritesToAdd;
	}

	public class DeleteFavoriteOfflineEvent : OfflineEvent
	{
		[JsonProperty("favorites_to_delete")]
		public List<DeleteFavorite> m_favoritesToDelete;
	}

	public class SetFavoritesOrderOfflineEvent : OfflineEvent
	{
		/// <summary>
		/// The favorites order is given only as activity ids, so the list position is the order.
		/// </summary>
		[JsonProperty("activity_sequence")]
		public List<int> m_activitiesSequence;
	}

	public class SetAppsOrderOfflineEvent : OfflineEvent
	{
		[JsonProperty("app_sequence")]
		public List<string> m_appsOrder;
	}

	public class AddDownload
	{
		[JsonProperty("activity_id")]
		public int m_activityId;

		[JsonProperty("downloaded_by_id")]
		public string m_downloadedById;

		[JsonProperty("timestamp")]
		public long m_timestamp;
	}

	public class DeleteDownload
	{
		[JsonProperty("activity_id")]
		public int m_activityId;

		[JsonProperty("timestamp")]
		public long m_timestamp;
	}

	public class AddFavorite
	{
		[JsonProperty("activity_id")]
		public int m_activityId;
	}

	/// <summary>
	/// Adds the activity's URL and an image path to the id, for favorites that need more than the
	/// id to be shown again.
	/// </summary>
	public class AddDrawingFavorite : AddFavorite
	{
		[JsonProperty("activity_url")]
		public string m_activityUrl;
		[JsonProperty("image_path")]
		public string m_imagePath;
	}

	public class DeleteFavorite
	{
		[JsonProperty("activity_id")]
		public int m_activityId;

		[JsonProperty("timestamp")]
		public long m_timestamp;
	}
}
