/*
 * JSON models for the family response: the member list that ProfileService stores, with each
 * member extended by an avatar sprite-sheet path.
 */
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CYDAVIK.Assessments.V1.WebService.Payloads
{
	public class AssessmentFamilyMember : FamilyMember
	{
		/// <summary>
		/// ProfileService appends this path directly to the real_cdn_root_url domain.
		/// </summary>
		[JsonProperty("avatar_sprite_sheet")]
		public string m_avatar_sprite_sheet;
	}

	public class GetAssessmentFamilyPayload : Payload
	{
		[JsonProperty("member_info")]
		public List<AssessmentFamilyMember> m_member_info;
	}
}
