/*
 * Wraps the assessment web calls. Each method packs its arguments as one JSON string under an
 * "arguments" key and sends it through the web services provider to a named remote method on the
 * assessment endpoint. A submitted answer's response goes through a success check, so the caller's
 * callback runs only on success. An unsuccessful response or a request failure dispatches a
 * submit-failure command instead. The other two requests hand the response straight to the caller.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Assessments.V1;
using CYDAVIK.Assessments.V1.Commands;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.IOC.V1.WebServices;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Assessments.V1.WebService;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.AE.V1
{
	public class AssessmentExperienceWebService : IAssessmentExperienceWebService
	{
		private readonly IWebServicesProvider _webServicesProvider;

		[Inject]
		public ICommandDispatcher _commandDispatcher;


		/// <summary>
		/// Private, so other classes cannot create it with new; it keeps the provider that every
		/// request goes through.
		/// </summary>
		private AssessmentExperienceWebService(IWebServicesProvider webServicesProvider)
		{
			_webServicesProvider = webServicesProvider;
		}

		public void SubmitAndGetNextScreen(string jsonAnswer, Action<CYDAVIKWebServicesResponse<AssessmentExperienceInfoPayload>> callback)
		{
			CYDAVIKLog.Log(AssessmentLogCat.WebServices, "SubmitAndGetNextScreen");

			var parameters = new Dictionary<string, string>
			{
				{ "arguments", jsonAnswer },
			};

			Debug.Log("<color=#55ff55> ANSWER: " + jsonAnswer + "</color>");

			_webServicesProvider.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<AssessmentExperienceInfoPayload>>(
				AssessmentCenterConstants.ASMT_ENDPOINT_KEY,
				"user_submit_screen",
				parameters,
				r => { CheckForFialedResponse(r, callback);},
				SubmitScreenFailed
				);
		}

		/// <summary>
		/// Runs the caller's callback only when m_success is true; otherwise it takes the same path
		/// as a request failure, and the callback is not called.
		/// </summary>
		private void CheckForFialedResponse(CYDAVIKWebServicesResponse<AssessmentExperienceInfoPayload> response, Action<CYDAVIKWebServicesResponse<AssessmentExperienceInfoPayload>> callback)
		{
			if ( response.m_success)
			{
				callback(response);
			}
			else
			{
				SubmitScreenFailed();
			}
		}

		private void SubmitScreenFailed()
		{
			var cmd = new AssessmentFailToSubmitAndGetNextScreen();
			_commandDispatcher.Dispatch(cmd);
		}

		public void GetNextScreen(int assessmentInstanceId, int screenId, int formId, Action<CYDAVIKWebServicesResponse<AssessmentExperienceInfoPayload>> callback)
		{
			CYDAVIKLog.Log(AssessmentLogCat.WebServices, "GetNextScreen");

			// Builds the array text by hand, so ids 12, 3 and 7 give "[12,3,7]"; no failure
			// handler is passed to the provider here.
			var parameters = new Dictionary<string, string>
			{
				{ "arguments", String.Format("[{0},{1},{2}]", assessmentInstanceId, screenId, formId) },
			};

			_webServicesProvider.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<AssessmentExperienceInfoPayload>>(
				AssessmentCenterConstants.ASMT_ENDPOINT_KEY,
				"assessment_get_next_screen",
				parameters,
				callback);
		}

		public void SkipSkillData(int instanceId, Action<CYDAVIKWebServicesResponse<AssessmentExperienceInfoPayload>> callback)
		{
			CYDAVIKLog.Log(AssessmentLogCat.WebServices, "SkipSkillData");

			_webServicesProvider.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<AssessmentExperienceInfoPayload>>(
				AssessmentCenterConstants.ASMT_ENDPOINT_KEY,
				"user_skip_assessment_skill",
				GenerateParameters(instanceId),
				callback);
		}

		
		/// <summary>
		/// Serializes all arguments as one JSON array, so an instance id of 42 becomes "[42]".
		/// </summary>
		private static Dictionary<string, string> GenerateParameters(params object[] args)
		{
			var parameters = new Dictionary<string, string>
			{
				{"arguments", JsonConvert.SerializeObject(args)}
			};
			return parameters;
		}
	}
}
