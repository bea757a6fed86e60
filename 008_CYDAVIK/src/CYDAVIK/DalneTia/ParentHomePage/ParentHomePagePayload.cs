/*
 * Data shapes for the parent home page response, filled by Newtonsoft.Json from JSON whose keys
 * match the snake_case field names. The top-level payload groups four sections: featured
 * activities with a prize point count, assessment center flags held as strings, news items listed
 * by id with a dictionary of their details, and a welcome-back entry with a file path and frames.
 */
using CYDAVIK.WebServices.V1;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.ParentHomePage
{
	public class ParentHomePagePayload : Payload
	{
		public FeaturedInfo featured_info;
		public AssessmentCenterInfo assessment_center_info;
		public WhatsNewInfo whats_new_info;
		public WelcomeBackInfo welcome_back_info;

		public class AssessmentCenterInfo
		{
			public string show_button;
			public string has_access;
		}

		public class ActivityInfo
		{
			public int id;
			public string name;
			public string icon;
			public string url;
			public string type;
			public string icontext;
		}

		public class FeaturedInfo
		{
			public Dictionary<string, ActivityInfo> activity_info;
			public int prize_points;
		}

		public class NewInfo
		{
			public int news_id;
			public int date;
			public string title;
			/// <summary>
			/// The JSON key short is a C# keyword, so the attribute maps it onto m_short.
			/// </summary>
			[JsonProperty("short")]
			public string m_short;
			public int title_color;
			public string html5_image;
			public string link;
			public string body;
			public string minimum_ios_version;
			public string minimum_android_version;
			public int activity_id;
		}

		public class WhatsNewInfo
		{
			public List<int> news_ids;
			public Dictionary<string, NewInfo> news_info;
		}

		public class Spk
		{
			public string frames;
		}

		public class WelcomeBackInfo
		{
			public string file_path;
			public Spk spk;
			public bool is_default;
		}
	}
}
