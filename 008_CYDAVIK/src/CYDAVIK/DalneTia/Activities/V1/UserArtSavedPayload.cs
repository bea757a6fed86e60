using System.Linq;
using CYDAVIK.Core.V1.WebServices;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Activities.V1
{
	/// <summary>
	/// Payload to be sent in the user_save_art end request
	/// </summary>
    public class UserArtSavedPayload : CYDAVIK.WebServices.V1.Payload
    {
		/// <summary>
		/// The ID of the media item on the server
		/// </summary>
        [JsonProperty("media_id")]
        public string m_mediaId;

		/// <summary>
		/// Relative path to media from the CDN content url
		/// </summary>
		[JsonProperty("media_path")]
        public string m_mediaPath;

		/// <summary>
		///  Relative path to media thumbnail from the CDN content url
		/// </summary>
        [JsonProperty("media_thumbnail_path")]
		public string mediaThumbnailPath;
    }
}
