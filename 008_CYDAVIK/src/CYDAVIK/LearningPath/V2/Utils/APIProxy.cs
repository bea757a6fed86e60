/*
 * Sends learning-path requests to the web service through the injected provider, which must be set
 * before any call. Each method packs its values into one JSON array stored under the "arguments"
 * key, names an endpoint and asks for two attempts. Three of the four methods pass the caller's
 * callbacks straight through. CompleteBiomeFact instead uses this class's own handlers, which only
 * log the outcome.
 */
using CYDAVIK.IOC.V1.WebServices;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.LearningPath.V2.Data;
using CYDAVIK.LearningPath.V2.Payload;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2.Utils
{
    public class APIProxy : IApiProxy
    {
        [Inject]
        private IWebServicesProvider _wsProvider;
        [Inject]
		private ILearningPathEnvironmentService _environmentService;

		private const string PLATFORM_STORE_KEY = "UNITY_LEARNINGPATH";

        private const string API_ENDPOINT_STORE_GET = "store_get";

        private const string ARGUMENTS = "arguments";

		private readonly string VARIANT = "2017";
        public APIProxy()
        {
        }

		public void BuildPathPayload(int environmentOffset, Action<CYDAVIKWebServicesResponse<LearningPathBuildPathPayload>> onComplete, Action onFailure, Action onTimeout)
        {
            Debug.Log(string.Format("BuildPathPayload offset: {0} frame: {1}", environmentOffset, Time.frameCount));
            Dictionary<string, string> args = new Dictionary<string, string>(5);

			string platformId = "android";
			// An offset of 3 serializes as [3,"android","2017"]; the offset stays a JSON number
			// while the other two values are strings.
			args.Add(ARGUMENTS, JsonConvert.SerializeObject(new object[] { environmentOffset, platformId, VARIANT }));

			Debug.Log(LogColorExtensions.LC1(string.Format("APIProxy.BuildPathPayload - Send Request frame: {0}", Time.frameCount)));

			_wsProvider.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<LearningPathBuildPathPayload>>("biome_build_path", args, onComplete, onFailure, onTimeout, attempts : 2);
			
        }
                		
		/// <summary>
		/// Calls the web service to retrieve an activity group information by its Id.
		/// </summary>
		public void ActivityGroupGetActivityInfo(int groupId, Action<CYDAVIKWebServicesResponse<GetActivityGroupPayload>> onComplete, Action onFailure, Action onTimeout)
		{
			// Unlike in BuildPathPayload, the id is sent as a string, so group 42 becomes ["42"].
			Dictionary<string, string> args = new Dictionary<string, string> {
				{ ARGUMENTS, JsonConvert.SerializeObject(new string[] { groupId.ToString() } ) }
			};

			_wsProvider.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<GetActivityGroupPayload>>("activitygroup_getactivityinfo", args, onComplete, onFailure, onTimeout, attempts : 2);
		}

		public void CompleteBiomeFact(IFactInfo fact) 
		{
			string factId = fact.Id.ToString();
			// The path level is read from the environment service's current environment at call
			// time and is sent as the second string after the fact id.
			string pathLevel = _environmentService.CurrentEnvironment.PathLevel.ToString();
			Dictionary<string, string> args = new Dictionary<string, string> {
				{ ARGUMENTS, JsonConvert.SerializeObject(new string[] { factId, pathLevel }) }
			};
			// No result reaches the caller; success, failure and timeout are only logged by the
			// handlers below.
			_wsProvider.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<CYDAVIK.WebServices.V1.Payload>>("complete_biome_fact", args, OnWebRequestComplete, OnWebServiceRequestFailure, OnWebServiceTimeout, attempts : 2);
		}

		public void CompleteBiomeLesson(ILessonInfo lessonInfo, ILessonPrizeInfo prizeInfo, Action<CYDAVIKWebServicesResponse<CompleteBiomeLessonPayload>> onComplete, Action onFailure, Action onTimeout)
		{
			string lessonId = lessonInfo.Id.ToString();
			string prizeSku = prizeInfo.Sku;
			// Serialized once so the same JSON can be both logged and sent; lesson 7 with prize
			// SKU s gives ["7","s"].
			string args = JsonConvert.SerializeObject(new string[] { lessonId, prizeSku });
			Debug.Log(LogColorExtensions.LC_CYAN(args));
            Dictionary<string, string> parms = new Dictionary<string, string> {
                { ARGUMENTS, args}
            };

			_wsProvider.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<CompleteBiomeLessonPayload>>("complete_biome_lesson", parms, onComplete, onFailure, onTimeout, attempts : 2);
		}

        /// <summary>
        /// Used only by CompleteBiomeFact; the response payload is ignored.
        /// </summary>
        private void OnWebRequestComplete(CYDAVIKWebServicesResponse<CYDAVIK.WebServices.V1.Payload> payload)
        {
            Debug.Log(string.Format(LogColorExtensions.LC_GREEN("Webservice Complete")));
        }

        private void OnWebServiceRequestFailure()
        {
            Debug.Log(string.Format(LogColorExtensions.LC_RED("Webservice Failure")));
        }

        private void OnWebServiceTimeout()
        {
            Debug.Log(string.Format(LogColorExtensions.LC_RED("Webservice Timeout")));
        }
    }
}
