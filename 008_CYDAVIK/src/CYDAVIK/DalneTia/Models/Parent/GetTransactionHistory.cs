/*
 * Models the transaction-history response: a list of TransactionHistory records, each with a type,
 * payment method, amount, currency and Unix billing time, filled by Newtonsoft.Json from the
 * "transaction_history" key. GetErrorObject passes the payload's m_error to
 * GetTransactionHistoryError. That type maps code 110114 to the shared
 * RequestDidNotReceive200Response error and every other non-null code to an undocumented error; a
 * null code is logged and gives an empty list.
 */
using CYDAVIK.WebServices.V1;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.DalneTia.Models.Parent
{
	public class GetTransactionHistory : Payload
	{
		/// <summary>
		/// Transaction history.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("transaction_history")]
		public List<TransactionHistory> transactionHistory;

		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			// Expects the list to be present: a null list makes the foreach throw, while an empty
			// list prints only the header.
			foreach (TransactionHistory transaction in transactionHistory)
			{
				sb.Append("\n");
				sb.Append(transaction.ToString());
			}

			return string.Format("[GetTransactionHistory] transactionHistory:\n{0}", sb);
		}

		public override IEndpointError GetErrorObject()
		{
			return new GetTransactionHistoryError(m_error);
		}
	}

	public class TransactionHistory
	{
		/// <summary>
		/// Type of transaction. ("charge" or "refund")
		/// </summary>
		[Newtonsoft.Json.JsonProperty("type")]
		public string type;

		/// <summary>
		/// Payment method. ex: "AppleStore"
		/// </summary>
		[Newtonsoft.Json.JsonProperty("payment_method")]
		public string paymentMethod;

		/// <summary>
		/// Amount paid.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("amount")]
		public double amount;

		/// <summary>
		/// Currency type. ex: "USD"
		/// </summary>
		[Newtonsoft.Json.JsonProperty("currency")]
		public string currency;

		/// <summary>
		/// Unix timestamp that the transaction happened.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("billed_on")]
		public long billedOn;

		public override string ToString()
		{
			// The double amount is formatted with the current culture, so 9.95 may print as 9,95
			// in some locales.
			return string.Format("[TransactionHistory] type:{0}, paymentMethod:{1}, amount:{2}, currency:{3}, billedOn:{4}", type, paymentMethod, amount, currency, billedOn);
		}
	}

	public class GetTransactionHistoryError : EndpointError
	{
		public GetTransactionHistoryError(ErrorCode code) : base(code, allPossibleErrors)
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
					// 110114 is also handled by the subscription-info error, so it maps to the
					// shared SharedEndpointErrorResponseErrors instance rather than to a local
					// constant.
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

		private static List<ResponseError> allPossibleErrors = new List<ResponseError>
		{
			SharedEndpointErrorResponseErrors.RequestDidNotReceive200Response
		};
	}
}
