/*
 * Maps error codes from the homepage request to response errors, with no known codes: the list of
 * possible errors is empty and every code becomes an undocumented error. A null code is logged and
 * yields an empty list.
 */
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.DalneTia.Models.Homepage
{
	public class BuildParentError : EndpointError
	{
		public BuildParentError(ErrorCode code) : base(code, allPossibleErrors)
		{
		}

		protected override List<ResponseError> GenerateAllPossibleResponseErrors()
		{
			return allPossibleErrors;
		}

		protected override List<ResponseError> GenerateResponseErrors(ErrorCode code)
		{
			List<ResponseError> responseErrors = new List<ResponseError>();

			if (code != null)
			{
				switch (code.m_code)
				{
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
		};
	}
}
