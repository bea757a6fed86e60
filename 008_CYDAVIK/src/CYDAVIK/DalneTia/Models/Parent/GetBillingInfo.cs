/*
 * Holds the billing response: a billing_info object and a credit_card object, each deserialized by
 * Newtonsoft.Json into its own class. ToString prints both, and GetErrorObject routes failures to
 * GetBillingInfoError.
 */
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Models.Parent
{
	public class GetBillingInfo : Payload
	{
		[JsonProperty("billing_info")]
		public BillingInfo billingInfo;

		[JsonProperty("credit_card")]
		public CreditCard creditCard;

		public GetBillingInfo()
		{
		}

		/// <summary>
		/// Unlike the other payload dumps with object parts, each part is null-checked here, so a
		/// missing object prints as empty text rather than throwing.
		/// </summary>
		public override string ToString ()
		{
			return string.Format("[GetBillingInfo] BillingInfo:\n{0}\n[GetBillingInfo] CreditCard:\n{1}", 
				this.billingInfo != null ? this.billingInfo.ToString() : string.Empty, 
				this.creditCard != null ? this.creditCard.ToString() : string.Empty);
		}

		public override IEndpointError GetErrorObject ()
		{
			return new GetBillingInfoError(m_error);
		}
	}

	public class BillingInfo
	{
		[JsonProperty("current_payment_type")]
		public string currentPaymentType;

		[JsonProperty("account_type")]
		public string accountType;

		public BillingInfo()
		{
		}

		public override string ToString ()
		{
			return string.Format("[BillingInfo] currentPaymentType:{0}, accountType:{1}", 
				this.currentPaymentType, 
				this.accountType);
		}
	}

	public class CreditCard
	{
		[JsonProperty("cc_name")]
		public string name;

		/// <summary>
		/// lastFour is a string, so leading zeros in the digits are kept.
		/// </summary>
		[JsonProperty("cc_last_4")]
		public string lastFour;

		/// <summary>
		/// Expiration month, expiration year and zipCode are ints, so an absent field reads as 0,
		/// not null.
		/// </summary>
		[JsonProperty("cc_exp_month")]
		public int expirationMonth;

		[JsonProperty("cc_exp_year")]
		public int expirationYear;
		[JsonProperty("cc_zip_code")]
		public int zipCode;

		public CreditCard()
		{
		}

		public override string ToString ()
		{
			return string.Format("[CreditCard] name:{0}, lastFour:{1}, expirationMonth:{2}, expirationYear:{3}, zipCode:{4}", 
				this.name, 
				this.lastFour, 
				this.expirationMonth, 
				this.expirationYear, 
				this.zipCode);
		}
	}
}
