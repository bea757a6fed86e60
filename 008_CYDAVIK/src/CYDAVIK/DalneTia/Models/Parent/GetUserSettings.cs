using CYDAVIK.WebServices.V1;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.DalneTia.Models.Parent
{
	/// <summary>
	/// Reply with one settings entry for each member requested.
	/// </summary>
	public class GetUserSettings : Payload
	{
		/// <summary>
		/// Returns the user settings element that includes the following metadata for each child.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("user_settings")]
		public List<UserSettings> userSettings;

		/// <summary>
		/// Throws if userSettings is null.
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach (UserSettings setting in userSettings)
			{
				sb.Append("\n");
				sb.Append(setting.ToString());
			}

			return string.Format("[GetUserSettings] userSettings:{0}", sb);
		}

		public override IEndpointError GetErrorObject()
		{
			return new GetUserSettingsError(m_error);
		}
	}

	/// <summary>
	/// Per-member settings. isParent marks whether the entry belongs to the parent rather than a
	/// child.
	/// </summary>
	public class UserSettings
	{
		/// <summary>
		/// Child's master id.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("member_id")]
		public string memberID;

		/// <summary>
		/// Is a parent?
		/// </summary>
		[Newtonsoft.Json.JsonProperty("is_parent")]
		public bool isParent;

		/// <summary>
		/// Child's parent id.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("parent_id")]
		public string parentID;

		/// <summary>
		/// Child's first name.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("first_name")]
		public string firstName;

		/// <summary>
		/// Child's dob year
		/// </summary>
		[Newtonsoft.Json.JsonProperty("dob_year")]
		public int dobYear;

		/// <summary>
		/// Child's dob month.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("dob_month")]
		public int dobMonth;

		/// <summary>
		/// Male or female?
		/// </summary>
		[Newtonsoft.Json.JsonProperty("gender")]
		public string gender;

		/// <summary>
		/// Child's teacher ID.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("teacher_id")]
		public string teacherID;

		/// <summary>
		/// Child's teacher's hair up?
		/// </summary>
		[Newtonsoft.Json.JsonProperty("teacher_hair_up")]
		public bool teacherHairUp;

		/// <summary>
		/// Child's learning path ID.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("learning_path_id")]
		public string learningPathID;

		/// <summary>
		/// Child's learning path level.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("learning_path_level")]
		public string learningPathLevel;

		/// <summary>
		/// Child's bow on boy?
		/// </summary>
		[Newtonsoft.Json.JsonProperty("clothing_boy")]
		public bool clothingBoy;

		/// <summary>
		/// Child's bow on girl?
		/// </summary>
		[Newtonsoft.Json.JsonProperty("clothing_girl")]
		public bool clothingGirl;

		/// <summary>
		/// Child's username voice over?
		/// </summary>
		[Newtonsoft.Json.JsonProperty("username_voiceover")]
		public string userNameVoiceOver;

		/// <summary>
		/// Child's username voice over enabled?
		/// </summary>
		[Newtonsoft.Json.JsonProperty("username_voiceover_enabled")]
		public bool userNameVoiceOverEnabled;

		/// <summary>
		/// Enable language toggle button?
		/// </summary>
		[Newtonsoft.Json.JsonProperty("allow_lang_toggle")]
		public bool allowLangToggle;

		/// <summary>
		/// Allow kid to use their own tickets to buy things?
		/// </summary>
		[Newtonsoft.Json.JsonProperty("allow_spend_tickets")]
		public bool allowSpendTickets;

		/// <summary>
		/// Has site time limit?
		/// </summary>
		[Newtonsoft.Json.JsonProperty("site_time_limit_active")]
		public bool siteTimeLimitActive;

		/// <summary>
		/// Site time limit in minutes.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("site_time_limit_minutes")]
		public int siteTimeLimitMinutes;

		/// <summary>
		/// Site time range active?
		/// </summary>
		[Newtonsoft.Json.JsonProperty("site_time_range_active")]
		public bool siteTimeRangeActive;

		/// <summary>
		/// Site time range start. Example: "8:00 AM"
		/// </summary>
		[Newtonsoft.Json.JsonProperty("site_time_range_start")]
		public string siteTimeRangeStart;

		/// <summary>
		/// Site time range end. Example: "9:00 AM"
		/// </summary>
		[Newtonsoft.Json.JsonProperty("site_time_range_end")]
		public string siteTimeRangeEnd;

		/// <summary>
		/// Remove background music from site?
		/// </summary>
		[Newtonsoft.Json.JsonProperty("audio_no_background_music")]
		public bool audioNoBackgroundMusic;

		/// <summary>
		/// Master volume between 0 or 10.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("audio_master_volume")]
		public double audioMasterVolume;

		/// <summary>
		/// Play sound when ticket rains?
		/// </summary>
		[Newtonsoft.Json.JsonProperty("audio_ticket_effects")]
		public bool audioTicketEffects;

		/// <summary>
		/// Use Halloween Decoration?
		/// </summary>
		[Newtonsoft.Json.JsonProperty("decorations_halloween")]
		public bool decorationsHalloween;

		/// <summary>
		/// Use Thanksgiving Decoration?
		/// </summary>
		[Newtonsoft.Json.JsonProperty("decorations_thanksgiving")]
		public bool decorationsThanksgiving;

		/// <summary>
		/// Use Winter Holiday Decoration?
		/// </summary>
		[Newtonsoft.Json.JsonProperty("decorations_winter_holidays")]
		public bool decorationsWinterHolidays;

		/// <summary>
		/// This format string has no colon after dobYear, so log lines read "dobYear2015".
		/// </summary>
		public override string ToString()
		{
			return string.Format("[UserSettings] memberID:{0}, isParent:{1}, parentID:{2}, firstName:{3}, dobYear{4}, dobMonth:{5}, gender:{6}, teacherID:{7}, teacherHairUp:{8}, learningPathID:{9}, learningPathLevel:{10}, clothingBoy:{11}, clothingGirl:{12}, userNameVoiceOver:{13}, userNameVoiceOverEnabled:{14}, allowLangToggle:{15}, allowSpendTickets:{16}, siteTimeLimitActive:{17}, siteTimeLimitMinutes:{18}, siteTimeRangeActive:{19}, siteTimeRangeStart:{20}, siteTimeRangeEnd:{21}, audioNoBackgroundMusic:{22}, audioMasterVolume:{23}, audioTicketEffects:{24}, decorationsHalloween:{25}, decorationsThanksgiving:{26}, decorationsWinterHolidays:{27}",
				memberID,
				isParent,
				parentID,
				firstName,
				dobYear,
				dobMonth,
				gender,
				teacherID,
				teacherHairUp,
				learningPathID,
				learningPathLevel,
				clothingBoy,
				clothingGirl,
				userNameVoiceOver,
				userNameVoiceOverEnabled,
				allowLangToggle,
				allowSpendTickets,
				siteTimeLimitActive,
				siteTimeLimitMinutes,
				siteTimeRangeActive,
				siteTimeRangeStart,
				siteTimeRangeEnd,
				audioNoBackgroundMusic,
				audioMasterVolume,
				audioTicketEffects,
				decorationsHalloween,
				decorationsThanksgiving,
				decorationsWinterHolidays);
		}
	}

	/// <summary>
	/// Error wrapper for the user-settings reply. It covers bad IDs, IDs not linked to the parent,
	/// and members with no learning path.
	/// </summary>
	public class GetUserSettingsError : EndpointError
	{
		private const int BAD_OR_MISSING_MEMBERIDS = 110160;

		private const int MEMBERIDS_NOT_ASSOCIATED_WITH_PARENT = 110161;

		/// <summary>
		/// Falls in the 100xxx range, unlike the 110xxx codes beside it.
		/// </summary>
		private const int NO_LEARNING_PATH = 100301;

		private const string BAD_OR_MISSING_MEMBERIDS_MESSAGE = "Bad or missing memberIDs.";

		private const string MEMBERIDS_NOT_ASSOCIATED_WITH_PARENT_MESSAGE =
			"One or more memberIDs are not associated with the logged in parent.";

		private const string NO_LEARNING_PATH_MESSAGE = "One or more memberIDs do not have a learning a path.";

		private static readonly ResponseError BadOrMissingMemberIDs = new ResponseError(BAD_OR_MISSING_MEMBERIDS,
			BAD_OR_MISSING_MEMBERIDS_MESSAGE);

		private static readonly ResponseError MembersIDsNotAssociatedWithParent =
			new ResponseError(MEMBERIDS_NOT_ASSOCIATED_WITH_PARENT, MEMBERIDS_NOT_ASSOCIATED_WITH_PARENT_MESSAGE);

		private static readonly ResponseError NoLearningPath = new ResponseError(NO_LEARNING_PATH,
			NO_LEARNING_PATH_MESSAGE);

		public GetUserSettingsError(ErrorCode code) : base(code, allPossibleErrors)
		{
		}

		protected override List<ResponseError> GenerateAllPossibleResponseErrors()
		{
			return allPossibleErrors;
		}

		/// <summary>
		/// Each code adds exactly one error. A null code logs and returns an empty list.
		/// </summary>
		protected override List<ResponseError> GenerateResponseErrors(ErrorCode code)
		{
			var responseErrors = new List<ResponseError>();

			if (code != null)
			{
				switch (code.m_code)
				{
					case BAD_OR_MISSING_MEMBERIDS:
						responseErrors.Add(BadOrMissingMemberIDs);
						break;
					case MEMBERIDS_NOT_ASSOCIATED_WITH_PARENT:
						responseErrors.Add(MembersIDsNotAssociatedWithParent);
						break;
					case NO_LEARNING_PATH:
						responseErrors.Add(NoLearningPath);
						break;
					default:
						responseErrors.Add(ResponseError.UndocumentedError(code.m_code));
						break;
				}
			}
			else
			{
				Debug.LogError("ErrorCode is null.");
			}

			return responseErrors;
		}

		/// <summary>
		/// Every error the switch can produce. Keep the two in step.
		/// </summary>
		private static List<ResponseError> allPossibleErrors = new List<ResponseError>
		{
			BadOrMissingMemberIDs,
			MembersIDsNotAssociatedWithParent,
			NoLearningPath
		};
	}
}
