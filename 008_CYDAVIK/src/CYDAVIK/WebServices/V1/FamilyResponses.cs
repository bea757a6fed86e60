/*
 * Json.NET shapes for a family listing: GetFamilyPayload carries a member_info list whose entries
 * hold an id, first name, gender, avatar, a password-required flag and a user type. Layout has no
 * members.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1.Utils;
using Newtonsoft.Json;

namespace CYDAVIK.WebServices.V1
{
    public class Layout {
    }

    public class FamilyMember
    {
        [JsonProperty ("id")]
        public string m_id;

        [JsonProperty ("firstname")]
        public string m_firstname;

        [JsonProperty ("gender")]
        public string m_gender;

        [JsonProperty ("avatar")]
        public string m_avatar;

        [JsonProperty ("requires_password")]
        public bool m_requires_password;
        
        [JsonProperty ("type_of_user")]
        public string m_type_of_user;
    }

    public class GetFamilyPayload : Payload
    {
        
        /// <summary>
        /// Null when the JSON has no member_info key, since nothing initializes it.
        /// </summary>
        [JsonProperty ("member_info")]
        public List<FamilyMember> m_member_info;
    }
}
