/*
 * Content entry for one subpage item, filled by Newtonsoft.Json; the hover-sound fields are
 * private and reachable only through their attribute-mapped JSON names and GetSoundHover.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Utils;
using Newtonsoft.Json;

public class BasicsSubpageContent
{
	public string id;
	public string title;
	public string headerTitle;

	[JsonProperty("soundHover")]
	private string soundHover;

	[JsonProperty("soundHoverInt")]
	private string soundHoverInt;

	[JsonProperty("audio_config_hold")]
	public Dictionary<string, object> audioConfigHold;

	public string buttonImage;
	public string navigationId;
	public int activityID;
	public string URL;
	public string linkType;
	public string groupActivityName;
	public string eventType;
	public string analyticsId;

	/// <summary>
	/// Returns the English hover sound when either the localization language or the market language
	/// is en_US, otherwise the international one.
	/// </summary>
	public string GetSoundHover()
	{
		string sound = null;
		if (MarketAndLanguage.GetLocalizationLanguage() == Language.en_US)
		{
			sound = soundHover;
		}
		else if (MarketAndLanguage.GetLanguage() == Language.en_US)
		{
			sound = soundHover;
		}
		else
		{
			sound = soundHoverInt;
		}
		return sound;
	}

	public Dictionary<string, string> GetAudioConfig()
	{
		if (audioConfigHold == null)
		{
			return new Dictionary<string, string>();
		}

		Dictionary<string, string> config = new Dictionary<string, string>();
		foreach (KeyValuePair<string, object> entry in audioConfigHold)
		{
			// Values are flattened with ToString, so a numeric value 1 becomes "1"; a null value
			// would throw here.
			config.Add(entry.Key, entry.Value.ToString());
		}
		return config;
	}
}
