/*
 * Builds the JSON request body for saving user settings by hand with a StringBuilder instead of a
 * serializer. Each UserSettings pairs a Required member id with an Optional bag of nullable
 * fields. ToJsonString writes one object per setting and adds only the optional fields that are
 * non-null, in a fixed order. Text fields go through Quoted, booleans are lowered to true or
 * false, and numbers are appended as they are.
 */
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using System.Text;
using CYDAVIK.Core.Utils.V2;

public class SetUserSettingsInput : IEndpointInput
{
	public SetUserSettingsInput (List<UserSettings> userSettings) 
	{
		this.userSettings = userSettings;
	}

	public List<UserSettings> userSettings {get; private set;}

	/// <summary>
	/// Two settings with no optional values give two comma-separated objects inside the nested
	/// brackets. An empty list, or one where every setting is skipped, leaves the builder empty, so
	/// only the outer bracketing applies.
	/// </summary>
	public string ToJsonString ()
	{
		StringBuilder sb = new StringBuilder ();
		string colon = ":";
		string comma = ",";

		foreach (UserSettings setting in this.userSettings) {
			// A null setting, or one missing its Required or Optional part, is skipped whole, and
			// no comma is written for it.
			if (setting == null) {
				continue;
			}

			Required required = setting.required;
			Optional optional = setting.optional;

			if (required == null || optional == null) {
				continue;
			}

			// Each setting is written as its own object, with member_id always first.
			if (sb.Length > 0) {
				// The builder is non-empty only after a previous object was written, so this comma
				// separates objects and never leads the output.
				sb.Append(comma);
			}
			sb.Append("{");
			sb.Append("member_id".Quoted()); 
			sb.Append(colon);
			// memberID is a string but is appended without Quoted, so its text goes into the JSON
			// verbatim and must already be a valid JSON value, such as a number.
			sb.Append(setting.required.memberID);

			// Every optional field follows this pattern: null leaves the key out of the object
			// entirely. A setting with every optional field null still yields an object holding
			// only member_id.
			if (setting.optional.firstName != null) {
				sb.Append (comma);
				sb.Append ("first_name".Quoted ()); 
				sb.Append (colon);
				sb.Append (setting.optional.firstName.Quoted ());
			}

			if (setting.optional.dobYear != null) {
				sb.Append (comma);
				sb.Append ("dob_year".Quoted ()); 
				sb.Append (colon);
				// dobYear is an int?; Append takes it as an object and writes its digits, for
				// example 2012.
				sb.Append (setting.optional.dobYear);
			}

			if (setting.optional.dobMonth != null) {
				sb.Append (comma);
				sb.Append ("dob_month".Quoted ()); 
				sb.Append (colon);
				sb.Append (setting.optional.dobMonth);
			}

			if (setting.optional.gender != null) {

				sb.Append (comma);
				sb.Append ("gender".Quoted ()); 
				sb.Append (colon);
				sb.Append (setting.optional.gender.Quoted ());
			}

			// learningPathID and teacherID, like memberID, are strings written without quotes.
			if (setting.optional.learningPathID != null) {
				sb.Append (comma);
				sb.Append ("learning_path_id".Quoted ()); 
				sb.Append (colon);
				sb.Append (setting.optional.learningPathID);
			}
			if (setting.optional.teacherID != null) {
				sb.Append (comma);
				sb.Append ("teacher_id".Quoted ()); 
				sb.Append (colon);
				sb.Append (setting.optional.teacherID);
			}

			if (setting.optional.clothingBoy != null) {
				sb.Append (comma);
				sb.Append ("clothing_boy".Quoted ()); 
				sb.Append (colon);
				// A bool? prints as True or False, and lowering it gives the JSON literals true
				// and false.
				sb.Append (setting.optional.clothingBoy.ToString ().ToLowerInvariant ());
			}
			if (setting.optional.clothingGirl != null) {
				sb.Append (comma);
				sb.Append ("clothing_girl".Quoted ()); 
				sb.Append (colon);
				sb.Append (setting.optional.clothingGirl.ToString ().ToLowerInvariant ());
			}
			if (setting.optional.decorationsHalloween != null) {
				sb.Append (comma);
				sb.Append ("decorations_halloween".Quoted ()); 
				sb.Append (colon);
				sb.Append (setting.optional.decorationsHalloween.ToString ().ToLowerInvariant ());
			}
			if (setting.optional.decorationsThanksgiving != null) {
				sb.Append (comma);
				sb.Append ("decorations_thanksgiving".Quoted ()); 
				sb.Append (colon);
				sb.Append (setting.optional.decorationsThanksgiving.ToString ().ToLowerInvariant ());
			}
			if (setting.optional.decorationsWinterHolidays != null) {
				sb.Append (comma);
				sb.Append ("decorations_winter_holidays".Quoted ()); 
				sb.Append (colon);
				sb.Append (setting.optional.decorationsWinterHolidays.ToString ().ToLowerInvariant ());
			}
			if (setting.optional.userNameVoiceOver != null) {
				sb.Append (comma);
				sb.Append ("username_voiceover".Quoted ()); 
				sb.Append (colon);
				sb.Append (setting.optional.userNameVoiceOver.Quoted ());
			}
			if (setting.optional.userNameVoiceOverEnabled != null) {
				sb.Append (comma);
				sb.Append ("username_voiceover_enabled".Quoted ()); 
				sb.Append (colon);
				sb.Append (setting.optional.userNameVoiceOverEnabled.ToString ().ToLowerInvariant ());
			}
			if (setting.optional.allowLangToggle != null) {
				sb.Append (comma);
				sb.Append ("allow_lang_toggle".Quoted ()); 
				sb.Append (colon);
				sb.Append (setting.optional.allowLangToggle.ToString ().ToLowerInvariant ());
			}
			if (setting.optional.allowSpendTickets != null) {
				sb.Append (comma);
				sb.Append ("allow_spend_tickets".Quoted ()); 
				sb.Append (colon);
				sb.Append (setting.optional.allowSpendTickets.ToString ().ToLowerInvariant ());
			}
			if (setting.optional.audioNoBackgroundMusic != null) {
				sb.Append (comma);
				sb.Append ("audio_no_background_music".Quoted ()); 
				sb.Append (colon);
				sb.Append (setting.optional.audioNoBackgroundMusic.ToString ().ToLowerInvariant ());
			}
			// Without the invariant culture, a volume of 0.5 could be written as 0,5 under some
			// locales, and that comma would break the object.
			if (setting.optional.audioMasterVolume != null) {
				sb.Append (comma);
				sb.Append ("audio_master_volume".Quoted ()); 
				sb.Append (colon);
				// audioMasterVolume is a double and is appended using the invariant culture's number
				// format.
				sb.Append (setting.optional.audioMasterVolume.Value.ToString (System.Globalization.CultureInfo.InvariantCulture));
			}
			if (setting.optional.audioTicketEffects != null) {
				sb.Append (comma);
				sb.Append ("audio_ticket_effects".Quoted ()); 
				sb.Append (colon);
				sb.Append (setting.optional.audioTicketEffects.ToString ().ToLowerInvariant ());
			}
			if (setting.optional.siteTimeLimitActive != null) {
				sb.Append (comma);
				sb.Append ("site_time_limit_active".Quoted ()); 
				sb.Append (colon);
				sb.Append (setting.optional.siteTimeLimitActive.ToString ().ToLowerInvariant ());
			}
			if (setting.optional.siteTimeLimitMinutes != null) {
				sb.Append (comma);
				sb.Append ("site_time_limit_minutes".Quoted ()); 
				sb.Append (colon);
				sb.Append (setting.optional.siteTimeLimitMinutes);
			}

			sb.Append("}");
		}

		// The list of settings is bracketed, then bracketed again as the one argument of the
		// request.
		if (sb.Length > 0) {
			sb.SquareBracketed ();
		}
		sb.SquareBracketed ();

		return sb.ToString ();
	}

	/// <summary>
	/// Both parts are set once by the constructor, and ToJsonString skips the setting if either is
	/// null.
	/// </summary>
	public class UserSettings
	{
		public UserSettings (Required required, Optional optional)
		{
			this.required = required;
			this.optional = optional;
		}

		public Required required {get;private set;}
		public Optional optional {get;private set;}
	}

	public class Required
	{
		public Required(string memberID)
		{
			this.memberID = memberID;
		}

		public string memberID{get;private set;}
	}

	/// <summary>
	/// Each field is nullable or a reference type, so leaving it unset keeps it out of the request
	/// body.
	/// </summary>
	public class Optional
	{
		public string firstName;
		public int? dobYear;
		public int? dobMonth;
		public string gender;
		public string teacherID;
		public string learningPathID;

		public bool? clothingBoy;
		public bool? clothingGirl;

		public string userNameVoiceOver;
		public bool? userNameVoiceOverEnabled;
		public bool? allowLangToggle;
		public bool? allowSpendTickets;
		public bool? audioNoBackgroundMusic;

		public double? audioMasterVolume;
		public bool? audioTicketEffects;
		public bool? decorationsHalloween;
		public bool? decorationsThanksgiving;
		public bool? decorationsWinterHolidays;

		public bool? siteTimeLimitActive;
		public int? siteTimeLimitMinutes;
	}
}
