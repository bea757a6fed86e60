/*
 * Turns a server error code for the children-info call into response errors. The list of possible
 * errors is empty, so every non-null code becomes an undocumented error, and a null code is only
 * logged.
 */
using CYDAVIK.WebServices.V1;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.DalneTia.Models.Parent
{
	public class GetChildrenInfoError : EndpointError
	{
		public GetChildrenInfoError(ErrorCode code) : base(code, allPossibleErrors)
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
					// Any code, for example 110114, ends up here and is passed to
					// UndocumentedError.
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
