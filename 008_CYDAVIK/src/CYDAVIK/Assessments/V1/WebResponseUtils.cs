/*
 * Unwraps a web service payload. On a failed response or a null payload it logs the whole response
 * as JSON and returns default(T), so callers must treat default as failure.
 */
using UnityEngine;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.Assessments.V1
{
	public static class WebResponseUtils
	{
		public static T ValidateResponse<T>(CYDAVIKWebServicesResponse<T> response)
		{
			if (!response.m_success)
			{
				CYDAVIKLog.LogWarning(AssessmentLogCat.Generic, "Failed response: " + JsonUtility.ToJson(response));
				return default(T); // empty value
			}

			if (response.m_payload == null)
			{
				CYDAVIKLog.LogWarning(AssessmentLogCat.Generic, "Failed response: " + JsonUtility.ToJson(response));
				return default(T); // empty value
			}
			return response.m_payload;
		}
	}
}
