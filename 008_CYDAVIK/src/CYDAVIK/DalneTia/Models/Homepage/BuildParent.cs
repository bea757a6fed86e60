/*
 * Holds the homepage data for a parent account, filled by Newtonsoft.Json from the response. Each
 * JsonProperty key names the JSON field that lands in the member beneath it, and the nested
 * classes mirror the nested JSON objects. The seven top-level properties at the end of BuildParent
 * are the entry points: six point to nested classes, and showDashboardIntro is a plain bool. The
 * ToString overrides chain into one another to build a labelled dump of the whole tree.
 * GetErrorObject hands the inherited m_error to BuildParentError when a request fails.
 */
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using System.Text;

namespace CYDAVIK.DalneTia.Models.Homepage
{
	public class BuildParent : Payload
	{
		/// <summary>
		/// Calls ToString on every section directly, so if the response left out any object-valued
		/// section, that property stays null and this throws NullReferenceException instead of
		/// printing. Only showDashboardIntro, a bool, can't be null.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[BuildParent] featuredInfo\n:{0}\n[BuildParent] whatsNewInfo\n:{1}\n[BuildParent] assessmentCenterInfo\n:{2}\n[BuildParent] languageInfo\n:{3}\n[BuildParent] notifications\n:{4}\n[BuildParent] showDashboardIntro\n:{5}\n[BuildParent] welcomeBackInfo\n:{6}\n"
				, this.featuredInfo.ToString (), 
				this.whatsNewInfo.ToString (),
				this.assessmentCenterInfo.ToString (),
				this.languageInfo.ToString (),
				this.notifications.ToString (),
				this.showDashboardIntro.ToString (),
				this.welcomeBackInfo.ToString ());
		}
		/// <summary>
		/// Wraps the inherited error code in BuildParentError, which maps it to response errors.
		/// That class lists no known codes, so every code comes back as an undocumented error.
		/// </summary>
		public override IEndpointError GetErrorObject ()
		{
			return new BuildParentError (m_error);
		}
		public class ActivityInfo
		{
			public ActivityInfo ()
			{

			}

			[JsonProperty("id")]
			public int id { get; set; }

			[JsonProperty("type")]
			public string type { get; set; }

			[JsonProperty("name")]
			public string name { get; set; }

			[JsonProperty("icon")]
			public string icon { get; set;}

			[JsonProperty("url")]
			public string url { get; set; }

			/// <summary>
			/// The JSON key is icontext, and deserialization goes by this attribute, not by the
			/// property name iContext.
			/// </summary>
			[JsonProperty("icontext")]
			public string iContext { get; set; }

			public override string ToString ()
			{
				return string.Format("[ActivityInfo] id:{0}, type:{1}, name:{2}, icon:{3}, url:{4}, iContext:{5}", 
					id, 
					this.type, 
					this.name, 
					this.icon, 
					this.url, 
					this.iContext);
			}
		}

		/// <summary>
		/// One featured block: activity entries keyed by string, plus a prize point count that is 0
		/// if the field is absent.
		/// </summary>
		public class FeaturedInfo
		{
			[JsonProperty ("activity_info")]
			public Dictionary<string, ActivityInfo> activityInfo;

			[JsonProperty ("prize_points")]
			public int prizePoints;

			public FeaturedInfo()
			{
			}

			/// <summary>
			/// Walks activityInfo in the dictionary's enumeration order, appending a newline, the
			/// key and each ActivityInfo's own text. A null activityInfo, or a null value inside
			/// it, throws.
			/// </summary>
			public override string ToString ()
			{
				StringBuilder activityInfosToString = new StringBuilder ();

				foreach (KeyValuePair<string, ActivityInfo> nextInfo in this.activityInfo) {
					activityInfosToString.Append ("\n");
					activityInfosToString.Append ("key:\n");
					activityInfosToString.Append (nextInfo.Key);
					activityInfosToString.Append ("value:\n");
					activityInfosToString.Append (nextInfo.Value.ToString ());
				}

				return string.Format ("[FeaturedInfo] id:{0}, type:{1}", 
					activityInfosToString.ToString (),
					this.prizePoints.ToString ());
			}
		}

		/// <summary>
		/// One news item. date, titleColor and displayMethod arrive as plain integers and are kept
		/// as received; missing fields leave ints at 0 and strings null.
		/// </summary>
		public class NewsInfo
		{
			public NewsInfo()
			{
			}

			[JsonProperty("news_id")]
			public int newsId {get;set;}

			[JsonProperty("date")]
			public int date {get;set;}

			[JsonProperty("title")]
			public string title {get;set;}

			[JsonProperty("short")]
			public string shorty {get;set;}

			[JsonProperty("title_color")]
			public int titleColor {get;set;}

			[JsonProperty("html5_image")]
			public string html5Image {get;set;}

			[JsonProperty("link")]
			public string link {get;set;}

			[JsonProperty("body")]
			public string body {get;set;}

			[JsonProperty("minimum_ios_version")]
			public string minimumIosVersion {get;set;}

			[JsonProperty("minimum_android_version")]
			public string minimumAndroidVersion {get;set;}

			[JsonProperty("display_method")]
			public int displayMethod {get;set;}

			[JsonProperty("activity_id")]
			public int activityId {get;set;}

			public override string ToString ()
			{
				return string.Format ("[NewsInfo] newsId:{0}, date:{1}, title:{2}, shorty:{3}, titleColor:{4}, html5Image:{5}, link:{6}, body:{7}, minimumIosVersion:{8}, minimumAndroidVersion:{9}, displayMethod:{10}, activityId:{11}", 
					this.newsId, 
					this.date, 
					this.title,
					this.shorty,
					this.titleColor, 
					this.html5Image, 
					this.link, 
					this.body,
					this.minimumIosVersion,
					this.minimumAndroidVersion,
					this.displayMethod, 
					this.activityId);
			}
		}

		/// <summary>
		/// newsIds is an ordered list and newsInfo a map keyed by string. ToString prints the two
		/// independently, without matching ids to keys.
		/// </summary>
		public class WhatsNewInfo
		{
			[JsonProperty("news_ids")]
			public List<int> newsIds;

			[JsonProperty("news_info")]
			public Dictionary<string, NewsInfo> newsInfo;

			public WhatsNewInfo()
			{
			}

			/// <summary>
			/// Both loops throw if the matching field is null. Each id and each key/value pair is
			/// preceded by a newline.
			/// </summary>
			public override string ToString ()
			{
				StringBuilder newsIdsText = new StringBuilder ();
				StringBuilder newsInfosText = new StringBuilder ();

				foreach (int num in this.newsIds) {
					newsIdsText.Append ("\n");
					newsIdsText.Append (num.ToString());
				}

				foreach (KeyValuePair<string, NewsInfo> nextInfo in this.newsInfo) {
					newsInfosText.Append ("\n");
					newsInfosText.Append ("key:\n");
					newsInfosText.Append (nextInfo.Key);
					newsInfosText.Append ("value:\n");
					newsInfosText.Append (nextInfo.Value.ToString ());
				}

				return string.Format("[WhatsNewInfo] newsIds:{0}, newsInfo:{1}",
					newsIdsText.ToString(), 
					newsInfosText.ToString());			
			}
		}

		/// <summary>
		/// hasAccess and showButton are held as strings, and ToString prints them as received.
		/// </summary>
		public class AssessmentCenterInfo
		{
			public AssessmentCenterInfo()
			{
			}

			[JsonProperty ("assessments_available")]
			public int assessmentsAvailable { get; set; }

			[JsonProperty ("assessments_in_progress")]
			public int assessmentsInProgress { get; set; }

			[JsonProperty ("has_access")]
			public string hasAccess { get; set; }

			[JsonProperty ("show_button")]
			public string showButton { get; set; }

			public override string ToString ()
			{
				return string.Format ("[AssessmentCenterInfo] assessmentsAvailable:{0}, assessmentsInProgress:{1}, hasAccess:{2}, showButton:{3}", 
					this.assessmentsAvailable, 
					this.assessmentsInProgress, 
					this.hasAccess, 
					this.showButton);
			}
		}

		public class LanguageInfo
		{
			public LanguageInfo()
			{
			}

			[JsonProperty ("user_language")]
			public string userLanguage { get; set; }

			public override string ToString ()
			{
				return string.Format("[LanguageInfo] userLanguage:{0}", this.userLanguage);
			}
		}

		public class MyAccount
		{
			public MyAccount()
			{
			}

			[JsonProperty ("total_notifications")]
			public int totalNotifications {get;set;}

			public override string ToString ()
			{
				return string.Format("[MyAccount] totalNotifications:{0}", this.totalNotifications);
			}
		}
		/// <summary>
		/// Every field but totalNotifications is typed object, so Newtonsoft stores whatever JSON
		/// shape arrives without checking it; objects and arrays become its own token types. The
		/// class has no ToString override.
		/// </summary>
		public class Assessments
		{
			public Assessments()
			{
			}

			[JsonProperty ("notification_ids")]
			public object notificationIds {get;set;}

			[JsonProperty ("notification_info")]
			public object notificationInfo {get;set;}

			[JsonProperty ("assessment_info")]
			public object assessmentInfo {get;set;}

			[JsonProperty ("assessment_group_info")]
			public object assessmentGroupInfo {get;set;}

			[JsonProperty ("user_info")]
			public object userInfo {get;set;}

			[JsonProperty ("total_notifications")]
			public int totalNotifications {get;set;}
		}

		public class Notifications
		{
			public Notifications()
			{
			}

			[JsonProperty ("my_account")]
			public MyAccount myAccount {get;set;}

			[JsonProperty ("assessments")]
			public Assessments assessments {get;set;}

			[JsonProperty ("total_notifications")]
			public int totalNotifications {get;set;}

			/// <summary>
			/// Because Assessments doesn't override ToString, its part prints as the type name. A
			/// null myAccount or assessments throws here.
			/// </summary>
			public override string ToString ()
			{
				return string.Format("[Notifications] myAccount:{0}, assessments:{1}, totalNotifications:{2}", 
					myAccount.ToString(),
					assessments.ToString(),
					totalNotifications);
			}
		}

		public class Spk
		{
			public Spk()
			{
			}

			[JsonProperty ("frames")]
			public string frames{get;set;}

			public override string ToString ()
			{
				return string.Format("[Spk] frames:{0}", this.frames);
			}
		}

		public class WelcomeBackInfo
		{
			public WelcomeBackInfo()
			{
			}

			[JsonProperty ("file_path")]
			public string filePath{get;set;}

			[JsonProperty ("spk")]
			public Spk spk{get;set;}

			[JsonProperty ("is_default")]
			public bool isDefault{get;set;}

			/// <summary>
			/// spk is passed as an object rather than through ToString, so a null spk prints as
			/// empty text instead of throwing.
			/// </summary>
			public override string ToString ()
			{
				return string.Format("[WelcomeBackInfo] filePath:{0}, spk:{1}, isDefault:{2}", 
					this.filePath,
					this.spk,
					this.isDefault);
			}
		}

		public BuildParent()
		{

		}

		[JsonProperty("featured_info")]
		public FeaturedInfo featuredInfo{get;set;}

		[JsonProperty("whats_new_info")]
		public WhatsNewInfo whatsNewInfo{get;set;}

		[JsonProperty("assessment_center_info")]
		public AssessmentCenterInfo assessmentCenterInfo{get;set;}

		[JsonProperty("language_info")]
		public LanguageInfo languageInfo{get;set;}

		[JsonProperty("notifications")]
		public Notifications notifications{get;set;}

		[JsonProperty("show_dashboard_intro")]
		public bool showDashboardIntro{get;set;}

		[JsonProperty("welcome_back_info")]
		public WelcomeBackInfo welcomeBackInfo{get;set;}
	}
}
