/*
 * Carries the parent-settings language code read from the "parent_settings_lang" JSON key and
 * sends failures through GetParentSettingsLanguageError. That error type lists no possible errors,
 * so any non-null code, such as 110117, becomes an undocumented error, and a null code is logged
 * and gives an empty list.
 */
using CYDAVIK.WebServices.V1;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.DalneTia.Models.Parent
{
	public class GetParentSettingsLanguage : Payload
	{
		/// <summary>
		/// Returns two letter ISO code for a language.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("parent_settings_lang")]
		public string currentLanguage;

		public override string ToString()
		{
			return string.Format("[GetParentSettingsLanguage] currentLanguage:{0}", currentLanguage);
		}

		/// <summary>
		/// Builds a new error wrapper from m_error on each call.
		/// </summary>
		public override IEndpointError GetErrorObject()
		{
			return new GetParentSettingsLanguageError(m_error);
		}
	}

	public class GetParentSettingsLanguageError : EndpointError
	{
		public GetParentSettingsLanguageError(ErrorCode code) : base(code, allPossibleErrors)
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
