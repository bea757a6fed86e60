using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.DalneTia.Models.Parent
{
	/// <summary>
	/// Reply with the main subscription, plus optional assessment and TutorIQ add-ons.
	/// </summary>
	public class GetSubscriptionInfo : Payload
	{
		/// <summary>
		/// Subscription info.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("subscription_info")]
		public SubscriptionInfo subscriptionInfo;

		/// <summary>
		/// Assessment information.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("assessment_info")]
		[JsonConverter(typeof(ObjectOrEmptyArrayConverter<AssessmentInfo>))]
		public AssessmentInfo assessmentInfo;

		/// <summary>
		/// TutorIQ Information.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("tutorIQ_info")]
		public TutorIQInfo tutorIQInfo;

		/// <summary>
		/// Each part is null-checked, so a reply with a missing section still logs.
		/// </summary>
		public override string ToString()
		{
			return string.Format("[GetSubscriptionInfo] subscriptionInfo:\n{0}\n[GetSubscriptionInfo] assessmentInfo:\n{1}\n[GetSubscriptionInfo] tutorIQInfo:\n{2}",
				subscriptionInfo != null ? subscriptionInfo.ToString() : string.Empty,
				assessmentInfo != null ? assessmentInfo.ToString() : string.Empty,
				tutorIQInfo != null ? tutorIQInfo.ToString() : string.Empty);
		}

		public override IEndpointError GetErrorObject()
		{
			return new GetSubscriptionInfoError(m_error);
		}
	}

	/// <summary>
	/// Billing and status details for the main subscription. Dates are longs as sent by the server.
	/// </summary>
	public class SubscriptionInfo
	{
		/// <summary>
		/// Account type. ("Paid" or "Free")
		/// </summary>
		[Newtonsoft.Json.JsonProperty("account_type")]
		public string accountType;

		/// <summary>
		/// Member since date.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("member_since")]
		public long memberSince;

		/// <summary>
		/// Subscription status code. (ACTIVE, PAID, RENEW, EXPIRED, NEW, NORM, NOSUB, DELIQ, APPLE, UNKNOWN)
		/// </summary>
		[Newtonsoft.Json.JsonProperty("subscription_status")]
		public string subscriptionStatus;

		/// <summary>
		/// Subscription status label. (ex: "Active", "Deliquent")
		/// </summary>
		[Newtonsoft.Json.JsonProperty("subscription_status_label")]
		public string subscriptionStatusLabel;

		/// <summary>
		/// Billing amount. (ex: "$146.95")
		/// </summary>
		[Newtonsoft.Json.JsonProperty("billing_amount")]
		public string billingAmount;

		/// <summary>
		/// Next billing date.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("next_billing_date")]
		public long nextBillingDate;

		/// <summary>
		/// Is optout is enabled?
		/// </summary>
		[Newtonsoft.Json.JsonProperty("opt_out")]
		public bool optOut;

		/// <summary>
		/// Is optout available?
		/// </summary>
		[Newtonsoft.Json.JsonProperty("opt_out_available")]
		public bool optOutAvilable;

		/// <summary>
		/// Is upgrade available?
		/// </summary>
		[Newtonsoft.Json.JsonProperty("upgrade_eligible")]
		public bool upgradeEligible;

		/// <summary>
		/// Is reactivate available?
		/// </summary>
		[Newtonsoft.Json.JsonProperty("reinstate_eligible")]
		public bool reinstateEligible;

		/// <summary>
		/// Current payment type ("CreditCard", "PayPal", or blank)
		/// </summary>
		[Newtonsoft.Json.JsonProperty("current_payment_type")]
		public string currentPaymentType;

		/// <summary>
		/// Subscription identifier. (ex: "ABC_STUDENT.ABC_ALL.US.A.1")
		/// </summary>
		[Newtonsoft.Json.JsonProperty("subscription")]
		public string subscription;

		/// <summary>
		/// Subscription label. (ex: "All Levels, 2-Yr. Club")
		/// </summary>
		[Newtonsoft.Json.JsonProperty("subscription_label")]
		public string subscriptionLabel;

		/// <summary>
		/// Can the status be extended?
		/// </summary>
		[Newtonsoft.Json.JsonProperty("extend_eligible")]
		public bool extendEligible;

		/// <summary>
		/// Subscription period. (1, 3, or 12)
		/// </summary>
		[Newtonsoft.Json.JsonProperty("subscription_period")]
		public int subscriptionPeriod;

		/// <summary>
		/// Subscription term. (1 = inactive or blank, 3 = Active)
		/// </summary>
		[Newtonsoft.Json.JsonProperty("subscription_term")]
		public int subscriptionTerm;

		/// <summary>
		/// Is a subscription trial?
		/// </summary>
		[Newtonsoft.Json.JsonProperty("subscription_trial")]
		public bool subscriptionTrial;

		/// <summary>
		/// Renewal term. (ex: 1 = inactive, 3 = monthly/yearly)
		/// </summary>
		[Newtonsoft.Json.JsonProperty("renewal_term")]
		public int renewalTerm;

		/// <summary>
		/// Renewal period. (ex: 1, 3, or 12)
		/// </summary>
		[Newtonsoft.Json.JsonProperty("renewal_period")]
		public int renewalPeriod;

		/// <summary>
		/// The label for reinstateEligible says reactivateEligible, and subscriptionStatusLabel is
		/// left out.
		/// </summary>
		public override string ToString()
		{
			return string.Format("[SubscriptionInfo] accountType:{0}, memberSince:{1}, subscriptionStatus:{2}, billingAmount:{3}, nextBillingDate:{4}, optOut:{5}, optOutAvilable:{6}, upgradeEligible:{7}, reactivateEligible:{8}, currentPaymentType:{9}, subscription:{10}, subscriptionLabel:{11}, extendEligible:{12}, subscriptionPeriod:{13}, subscriptionTerm:{14}, subscriptionTrial:{15}, renewalTerm:{16}, renewalPeriod:{17}",
				accountType,
				memberSince,
				subscriptionStatus,
				billingAmount,
				nextBillingDate,
				optOut,
				optOutAvilable,
				upgradeEligible,
				reinstateEligible,
				currentPaymentType,
				subscription,
				subscriptionLabel,
				extendEligible,
				subscriptionPeriod,
				subscriptionTerm,
				subscriptionTrial,
				renewalTerm,
				renewalPeriod);
		}

		/// <summary>
		/// Returns true if the current subscription is monthly, false if not.
		/// </summary>
		public bool IsMonthlySubscription()
		{
			// Both fields default to 0 when they are missing, which gives false.
			return renewalPeriod == 1 && renewalTerm == 3;
		}
	}

	/// <summary>
	/// Add-on subscription details. It may be null when the server sends an empty array.
	/// </summary>
	public class AssessmentInfo
	{
		/// <summary>
		/// Subscription status code. (ACTIVE, PAID, RENEW, EXPIRED, NEW, NORM, NOSUB, DELIQ, APPLE, UNKNOWN)
		/// </summary>
		[Newtonsoft.Json.JsonProperty("subscription_status")]
		public string subscriptionStatus;

		/// <summary>
		/// Billing amount. (ex: "$9.95")
		/// </summary>
		[Newtonsoft.Json.JsonProperty("billing_amount")]
		public string billingAmount;

		/// <summary>
		/// Next billing date.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("next_billing_date")]
		public long nextBillingDate;

		/// <summary>
		/// Is optout is enabled?
		/// </summary>
		[Newtonsoft.Json.JsonProperty("opt_out")]
		public bool optOut;

		/// <summary>
		/// Is optout available?
		/// </summary>
		[Newtonsoft.Json.JsonProperty("opt_out_available")]
		public bool optOutAvilable;

		/// <summary>
		/// Is reactivate available?
		/// </summary>
		[Newtonsoft.Json.JsonProperty("reinstate_eligible")]
		public bool reactivateEligible;

		public override string ToString()
		{
			return string.Format("[AssessmentInfo] subscriptionStatus:{0}, billingAmount:{1}, nextBillingDate:{2}, optOut:{3}, optOutAvilable:{4}, reactivateEligible:{5}",
				subscriptionStatus,
				billingAmount,
				nextBillingDate,
				optOut,
				optOutAvilable,
				reactivateEligible);
		}
	}

	/// <summary>
	/// Add-on that carries only a status code.
	/// </summary>
	public class TutorIQInfo
	{
		/// <summary>
		/// Subscription status code. (ACTIVE, PAID, RENEW, EXPIRED, NEW, NORM, NOSUB, DELIQ, APPLE, UNKNOWN)
		/// </summary>
		[Newtonsoft.Json.JsonProperty("subscription_status")]
		public string subscriptionStatus;

		public override string ToString()
		{
			return string.Format("[TutorIQInfo] subscriptionStatus:{0}", subscriptionStatus);
		}
	}

	/// <summary>
	/// Error wrapper for the subscription reply. Code 110114 maps to the shared non-200 error.
	/// </summary>
	public class GetSubscriptionInfoError : EndpointError
	{
		public GetSubscriptionInfoError(ErrorCode code) : base(code, allPossibleErrors)
		{
		}

		protected override List<ResponseError> GenerateAllPossibleResponseErrors()
		{
			return allPossibleErrors;
		}

		protected override List<ResponseError> GenerateResponseErrors(ErrorCode code)
		{
			var responseErrors = new List<ResponseError>();

			if (code != null)
			{
				switch (code.m_code)
				{
					// A bare literal that stands for the shared non-200 response error. The same
					// value is used in GetTransactionHistoryError.
					case 110114:
						responseErrors.Add(SharedEndpointErrorResponseErrors.RequestDidNotReceive200Response);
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
		/// Holds the shared error instance, not a new copy.
		/// </summary>
		private static List<ResponseError> allPossibleErrors = new List<ResponseError>
		{
			SharedEndpointErrorResponseErrors.RequestDidNotReceive200Response
		};
	}
}
