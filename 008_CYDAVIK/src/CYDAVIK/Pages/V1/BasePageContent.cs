/*
 * Json.NET data classes for a page's configuration text: base parameters, keyed audio settings and
 * per-object additional content, each field bound to a snake_case key by JsonProperty. A key
 * missing from the JSON leaves the field at its initializer. For example, an absent has_shell
 * stays true and an absent volume stays 1.0.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CYDAVIK.Pages.V1
{
	public class BasePageContent
	{
		/// <summary>
		/// Filled by BasePageLoader.OnAssetsTextLoaded and handed to
		/// BasePageWithParameters.AddAdditionalData.
		/// </summary>
		[JsonProperty("base_parameters")]
		public BasePageParameters m_baseParameters;

		[JsonProperty("additional_content")]
		public List<BaseAdditionalContent> m_additionalContent;
	}

	public class BasePageParameters
	{
		[JsonProperty("has_shell")]
		public bool m_hasShell = true;

		[JsonProperty("analytics")]
		public CYDAVIK.Analytics.V1.ViewAnalyticsEvent m_analytics;

		[JsonProperty("is_persistent")]
		public bool m_isPersistent;

		[JsonProperty("stop_loading_indicator")]
		public bool m_stopLoadingIndicator = true;

		/// <summary>
		/// Audio settings keyed by name; the field is null when the key is absent, since it has no
		/// initializer.
		/// </summary>
		[JsonProperty("audio")]
		public Dictionary<string, BasePageAudio> m_audio;

		[JsonProperty("audio_assets_key")]
		public string m_audioAssetsKey = string.Empty;
		
		[JsonProperty("highlight_in_order")]
		public bool m_highlightInOrder;

		[JsonProperty("button_parents")]
		public List<string> m_buttonParents = new List<string>();
	}

	public class BasePageAudio
	{
		[JsonProperty("is_streamed")]
		public bool m_isStreamed;

		[JsonProperty("is_looped")]
		public bool m_isLooped;

		[JsonProperty("destroy_after_playing")]
		public bool m_destroyAfterPlaying;

		[JsonProperty("is_keep_alive")]
		public bool m_isKeepAlive;

		[JsonProperty("is_played_through_scene_load")]
		public bool m_isPlayedThroughSceneLoad;
		
		[JsonProperty("is_play_on_awake")]
		public bool m_isPlayOnAwake = true;
		
		[JsonProperty("is_play_on_load")]
		public bool m_isPlayOnLoad;

		[JsonProperty("group_type")]
		public string m_groupType = "OTHER";

		[JsonProperty("volume")]
		public float m_volume = 1.0f;
		
		[JsonProperty("pitch")]
		public float m_pitch = 1.0f;

		[JsonProperty("delay")]
		public float m_delay = 0.0f;

		[JsonProperty("unique_id")]
		public string m_uniqueID;
	}

	public class BaseAdditionalContent
	{
		[JsonProperty("hierarchy_path")]
		public string m_hierarchyPath;
		
		[JsonProperty("components")]
		public IList<ComponentRequest> m_components;

		[JsonProperty("dynamic_parameters")]
		public Dictionary<string, string> m_dynamicParameters;
	}
}
