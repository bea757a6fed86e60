/*
 * JSON shapes for read-to-me content, mapped by JsonProperty: the name, video paths, image paths
 * and layout settings. The loader uses m_name, m_foregroundImagePath as a path appended to the CDN
 * content root, and the mp4 entry of m_videoPath, which must be non-empty for playback to start.
 */
using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;

public class ReadToMePayload: Payload
{	
	[JsonProperty("name")]
	public string m_name;
	[JsonProperty("video_path")]
	public ReadToMeVideoPath m_videoPath;
	[JsonProperty("foreground_image_path")]
	public string m_foregroundImagePath;
	[JsonProperty("background_image_path")]
	public string m_backgroundImagePath;
	[JsonProperty("pause_button_image_path")]
	public string m_pauseButtonImagePath;
	[JsonProperty("play_button_image_path")]
	public string m_playButtonImagePath;
	[JsonProperty("slider_image_path")]
	public string m_sliderImagePath;
	[JsonProperty("settings")]
	public ReadToMeSettings m_settings;
}

public class ReadToMeSettings
{
	[JsonProperty("back_left")]
	public float m_backLeft;
	[JsonProperty("back_top")]
	public float m_backTop;
	[JsonProperty("slider_left")]
	public float m_sliderLeft;
	[JsonProperty("slider_top")]
	public float m_sliderTop;
	[JsonProperty("slider_width")]
	public float m_sliderWidth;
	[JsonProperty("slider_height")]
	public float m_sliderHeight;
	/// <summary>
	/// The colour arrives as a string, unlike the numeric position and size values.
	/// </summary>
	[JsonProperty("slider_color")]
	public string m_sliderColor;
	[JsonProperty("play_pause_left")]
	public float m_playPauseLeft;
	[JsonProperty("play_pause_top")]
	public float m_playPauseTop;
}

public class ReadToMeVideoPath
{
	[JsonProperty("mp4")]
	public string m_mp4;
	[JsonProperty("ogv")]
	public string m_ogv;
}
