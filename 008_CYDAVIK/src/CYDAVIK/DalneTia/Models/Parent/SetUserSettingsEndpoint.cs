/*
 * Models a settings reply that lists one SetUserSettingsUserSettings record per member, each
 * mapped from snake_case JSON keys by Newtonsoft attributes. GetSettingsForUser picks one record
 * out of that list by member id, and ToString prints every record after its own newline. Failure
 * codes go through SetUserSettingsError, which knows two codes and wraps any other as an
 * undocumented error.
 */
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace CYDAVIK.DalneTia.Models.Parent
{
    public class SetUserSettings : Payload
    {
        /// <summary>
        /// Null when the JSON has no user_settings key, a case ToString allows for.
        /// </summary>
        [JsonProperty("user_settings")]
        public List<SetUserSettingsUserSettings> userSettings;

        public SetUserSettings() : base() { }

        /// <summary>
        /// With one record, the output is the header and a newline, then a blank line before the
        /// record, because each record is prefixed with its own newline. A null or empty list
        /// leaves only the header and one trailing newline.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            if (userSettings != null)
            {
                foreach (SetUserSettingsUserSettings settings in userSettings)
                {
                    sb.Append("\n");
                    sb.Append(settings.ToString());
                }
            }
            return string.Format("[SetUserSettings] userSettings:\n{0}", sb.ToString());
        }

        public override IEndpointError GetErrorObject()
        {
            return new SetUserSettingsError(m_error);
        }

        /// <summary>
        /// Returns the first record whose memberID equals the argument by ordinal string
        /// comparison, so matching is case sensitive and later duplicates are ignored. It returns
        /// null when nothing matches or the list is empty. Unlike ToString, it does not check
        /// userSettings for null, so it expects the list to have been deserialized.
        /// </summary>
        public SetUserSettingsUserSettings GetSettingsForUser(string memberID)
        {
            SetUserSettingsUserSettings result = null;
            foreach (SetUserSettingsUserSettings settings in userSettings)
            {
                if (memberID == settings.memberID)
                {
                    result = settings;
                    break;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Value-type fields such as dobYear, the bool flags, audioMasterVolume and
    /// siteTimeLimitMinutes keep 0 or false when their key is missing from the JSON. A missing
    /// value therefore reads the same as an explicit zero or false.
    /// </summary>
    public class SetUserSettingsUserSettings
    {
        [JsonProperty("member_id")]
        public string memberID;

        [JsonProperty("first_name")]
        public string firstName;

        [JsonProperty("dob_year")]
        public int dobYear;

        [JsonProperty("dob_month")]
        public int dobMonth;

        [JsonProperty("gender")]
        public string gender;

        [JsonProperty("teacher_id")]
        public string teacherID;

        [JsonProperty("learning_path_id")]
        public string learningPathID;

        [JsonProperty("learning_path_level")]
        public string learningPathLevel;

        [JsonProperty("clothing_boy")]
        public bool clothingBoy;

        [JsonProperty("clothing_girl")]
        public bool clothingGirl;

        [JsonProperty("username_voiceover")]
        public string userNameVoiceOver;

        [JsonProperty("username_voiceover_enabled")]
        public bool userNameVoiceOverEnabled;

        [JsonProperty("allow_lang_toggle")]
        public bool allowLangToggle;

        [JsonProperty("allow_spend_tickets")]
        public bool allowSpendTickets;

        [JsonProperty("audio_no_background_music")]
        public bool audioNoBackgroundMusic;

        [JsonProperty("audio_master_volume")]
        public double audioMasterVolume;

        [JsonProperty("audio_ticket_effects")]
        public bool audioTicketEffects;

        [JsonProperty("decorations_halloween")]
        public bool decorationsHalloween;

        [JsonProperty("decorations_thanksgiving")]
        public bool decorationsThanksgiving;

        [JsonProperty("decorations_winter_holidays")]
        public bool decorationsWinterHolidays;

        [JsonProperty("site_time_limit_active")]
        public bool siteTimeLimitActive;

        [JsonProperty("site_time_limit_minutes")]
        public int siteTimeLimitMinutes;

        public SetUserSettingsUserSettings() { }

        public override string ToString()
        {
            // The 22 arguments fill placeholders {0} to {21} by position, so adding or reordering
            // a field means keeping both lists in the same order.
            return string.Format("[SetUserSettingsUserSettings] memberID:{0}, firstName:{1}, dobYear{2}, dobMonth:{3}, gender:{4}, teacherID:{5}, learningPathID:{6}, learningPathLevel{7} clothingBoy:{8}, clothingGirl:{9}, userNameVoiceOver:{10}, userNameVoiceOverEnabled:{11}, allowLangToggle:{12}, allowSpendTickets:{13}, audioNoBackgroundMusic:{14}, audioMasterVolume:{15}, audioTicketEffects:{16}, decorationsHalloween:{17}, decorationsThanksgiving:{18}, decorationsWinterHolidays:{19}, siteTimeLimitActive:{20}, siteTimeLimitMinutes:{21}",
                memberID, firstName, dobYear, dobMonth, gender, teacherID, learningPathID, learningPathLevel, clothingBoy, clothingGirl, userNameVoiceOver, userNameVoiceOverEnabled, allowLangToggle, allowSpendTickets, audioNoBackgroundMusic, audioMasterVolume, audioTicketEffects, decorationsHalloween, decorationsThanksgiving, decorationsWinterHolidays, siteTimeLimitActive, siteTimeLimitMinutes);
        }
    }


    public class SetUserSettingsError : EndpointError
    {
        private const int CHILD_NOT_LINKED_TO_MASTER_MEMBER = 1101120;
        private const int SETTINGS_TO_SET_ARE_INVALID = 1101121;

        private const string CHILD_NOT_LINKED_TO_MASTER_MEMBER_MESSAGE = "Child is not linked to master member.";
        private const string SETTINGS_TO_SET_ARE_INVALID_MESSAGE = "Settings to set are invalid.";

        /// <summary>
        /// Both must stay above allPossibleErrors, because static initializers run top to bottom.
        /// </summary>
        private static readonly ResponseError ChildNotLinkedToMasterMember = new ResponseError(CHILD_NOT_LINKED_TO_MASTER_MEMBER, CHILD_NOT_LINKED_TO_MASTER_MEMBER_MESSAGE);
        private static readonly ResponseError SettingsToSetAreInvalid = new ResponseError(SETTINGS_TO_SET_ARE_INVALID, SETTINGS_TO_SET_ARE_INVALID_MESSAGE);

        private static List<ResponseError> allPossibleErrors = new List<ResponseError>
            {
                ChildNotLinkedToMasterMember,
                SettingsToSetAreInvalid
            };

        public SetUserSettingsError(ErrorCode code) : base(code, allPossibleErrors) { }

        /// <summary>
        /// Returns the shared static list by reference, the same instance passed to the base
        /// constructor.
        /// </summary>
        protected override List<ResponseError> GenerateAllPossibleResponseErrors()
        {
            return allPossibleErrors;
        }


        protected override List<ResponseError> GenerateResponseErrors(ErrorCode code)
        {
            List<ResponseError> responseErrors = new List<ResponseError>();
            // The result has at most one entry: 1101120 gives ChildNotLinkedToMasterMember,
            // 1101121 gives SettingsToSetAreInvalid, and anything else gives an undocumented
            // error. A null code is logged and leaves the list empty.
            if (code != null)
            {
                switch (code.m_code)
                {
                    case CHILD_NOT_LINKED_TO_MASTER_MEMBER:
                        responseErrors.Add(ChildNotLinkedToMasterMember);
                        break;
                    case SETTINGS_TO_SET_ARE_INVALID:
                        responseErrors.Add(SettingsToSetAreInvalid);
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
    }
}
