/*
 * Holds the account details (master ID, email, phone) returned by the account-info call and maps
 * that call's failure codes to response errors. Newtonsoft.Json fills GetMyAccountInfo from the
 * "my_account_info" key into a MyAccountInfo. GetErrorObject hands the payload's m_error to
 * GetMyAccountInfoError. Its switch turns code 110117 into the shared NoEmailAddressFound instance
 * and any other non-null code into an undocumented error.
 */
using CYDAVIK.WebServices.V1;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.DalneTia.Models.Parent
{
	public class GetMyAccountInfo : Payload
	{
		/// <summary>
		/// Return user account information.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("my_account_info")]
		public MyAccountInfo myAccountInfo;

		public override string ToString()
		{
			// Requires myAccountInfo to be set: if the JSON lacked the key, the field stays null
			// and this call throws.
			return string.Format("[GetMyAccountInfo] myAccountInfo:\n{0}", myAccountInfo.ToString());
		}

		public override IEndpointError GetErrorObject()
		{
			return new GetMyAccountInfoError(m_error);
		}
	}

	public class MyAccountInfo
	{
		/// <summary>
		/// Return to the caller this master ID.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("master_id")]
		public string masterID;

		/// <summary>
		/// Return to the caller this email address.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("email")]
		public string email;

		/// <summary>
		/// Return to the caller this phone number if they have it on their profile.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("phone")]
		public string phone;

		public override string ToString()
		{
			return string.Format("[MyAccountInfo] masterID:{0}, email:{1}, phone:{2}", masterID, email, phone);
		}
	}

	public class GetMyAccountInfoError : EndpointError
	{
		private const int NO_EMAIL_ADDRESS_FOUND = 110117;

		private const string NO_EMAIL_ADDRESS_FOUND_MESSAGE = "No email address found.";

		private static readonly ResponseError NoEmailAddressFound = new ResponseError(NO_EMAIL_ADDRESS_FOUND,
			NO_EMAIL_ADDRESS_FOUND_MESSAGE);

		public GetMyAccountInfoError(ErrorCode code) : base(code, allPossibleErrors)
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
					case NO_EMAIL_ADDRESS_FOUND:
						responseErrors.Add(NoEmailAddressFound);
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
		/// Declared after NoEmailAddressFound because static initializers run in textual order, so
		/// that error already exists when the list captures it; moving the list above it would put
		/// null in the list.
		/// </summary>
		private static List<ResponseError> allPossibleErrors = new List<ResponseError>
		{
			NoEmailAddressFound
		};
	}
}
