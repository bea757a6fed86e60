/*
 * JSON model for a user's subscription state; ProfileService caches it and reads IsSubscribed for
 * the SubscriptionDataLoaded command and for its shell-switch callbacks.
 */
using CYDAVIK.WebServices.V1;
using System;

namespace CYDAVIK.Assessments.V1.WebService.Payloads
{
	public class UserGetSubscriptionPayload : Payload
	{
		[Newtonsoft.Json.JsonProperty("product_id")]
		public Int32 ProductId;

		[Newtonsoft.Json.JsonProperty("subscription_timestamp")]
		public Int64 SubscriptionTimestamp;

		[Newtonsoft.Json.JsonProperty("is_subscribed")]
		public Boolean IsSubscribed;

		[Newtonsoft.Json.JsonProperty("assessment_center_access")]
		public Boolean AssessmentCenterAccess;
	}
}
