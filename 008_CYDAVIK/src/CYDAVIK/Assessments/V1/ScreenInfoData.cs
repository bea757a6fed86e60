/*
 * Maps one screen entry from JSON; it mixes public fields with two auto-properties, and Newtonsoft
 * binds both kinds through their JsonProperty names.
 */
using Newtonsoft.Json;

namespace CYDAVIK.Assessments.V1
{
	public class ScreenInfoData
	{
		[JsonProperty("screen_id")]
		public int m_id;
		[JsonProperty("screen_name")]
		public string m_name;
		[JsonProperty("screen_image_primary")]
		public string ScreenImagePrimary { get; set; }
		[JsonProperty("screen_image_secondary")]
		public string ScreenImageSecondary { get; set; }
		[JsonProperty("screen_template_name")]
		public string m_templateName;
		[JsonProperty("screen_audio")]
		public string m_audioLocation;
		[JsonProperty("screen_continued")]
		public int m_screenContinued;
		[JsonProperty("screen_show_no_response")]
		public int m_showNoResponse;
		/// <summary>
		/// Of the int fields only this one is nullable; the others read 0 when their key is missing
		/// and cannot take a JSON null.
		/// </summary>
		[JsonProperty("screen_validation")]
		public int? m_screenValidation;
		[JsonProperty("screen_audio_plays")]
		public int m_screenAudioPlays;
		[JsonProperty("skill_id")]
		public int m_skillID;
		[JsonProperty("question_ids")]
		public int[] m_questionIDs;
	}
}
