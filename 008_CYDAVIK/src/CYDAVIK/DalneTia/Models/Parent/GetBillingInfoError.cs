/*
 * Maps the billing request's error code to response errors. 110114 becomes the shared
 * RequestDidNotReceive200Response error, which is also the only entry in allPossibleErrors. Any
 * other code becomes an undocumented error, and a null code is logged and returns an empty list.
 */
using System.Collections.Generic;

using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.DalneTia.Models.Parent
{
	public class GetBillingInfoError : EndpointError
	{
		public GetBillingInfoError(ErrorCode code) : base(code, allPossibleErrors)
		{

		}

		protected override List<ResponseError> GenerateAllPossibleResponseErrors()
		{
			return allPossibleErrors;
		}

		protected override List<ResponseError> GenerateResponseErrors(ErrorCode code)
		{
			List<ResponseError> responseErrors = new List<ResponseError>();

			if(code != null)
			{
				switch(code.m_code)
				{
				case GENERIC_ERROR:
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

		const int GENERIC_ERROR = 110114;

		private static List<ResponseError> allPossibleErrors = new List<ResponseError>
		{
			SharedEndpointErrorResponseErrors.RequestDidNotReceive200Response,
		};
	}
}
