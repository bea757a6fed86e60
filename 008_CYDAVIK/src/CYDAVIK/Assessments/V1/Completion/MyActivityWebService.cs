/*
 * Requests the signed-in member's assessment activity summary from a remote endpoint and hands the
 * typed response straight to the caller's callback. The member id and the supported template list
 * are serialized together as one JSON array in a single form field. The service provider and the
 * services wrapper are injected fields, so the call works only after the container has filled
 * them.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Assessments.V1.WebService.Payloads;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.IOC.V1.WebServices;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.Assessments.V1.Completion
{
    public class MyActivityWebService : IMyActivityWebService
    {
        [Inject]
        private IWebServicesProvider _webServicesProvider;

        [Inject]
        private IAssessmentServicesWrapper _servicesWrapper;

        /// <summary>
        /// The member id is read from the profile service at call time, so this needs a current
        /// member to exist.
        /// </summary>
        public void GetMyActivityHomeData(Action<CYDAVIKWebServicesResponse<AssessmentMyActivityHomePayload>> callback)
        {
            CYDAVIKLog.Log(AssessmentLogCat.WebServices, "GetMyActivityHomeData");

            Debug.LogError(JsonConvert.SerializeObject(GenerateParameters(_servicesWrapper.ProfileService.CurrentMember.m_id, AssessmentCenterConstants.SUPPORTED_TEMPLATES)));

            // The endpoint key picks the service and the string names the remote call; the
            // callback is passed through unchanged, so the caller handles success and failure.
            _webServicesProvider.ApiRequestWithEndpoint(
                AssessmentCenterConstants.ASMT_ENDPOINT_KEY,
                "user_get_assessment_activity_info",
                GenerateParameters(_servicesWrapper.ProfileService.CurrentMember.m_id, AssessmentCenterConstants.SUPPORTED_TEMPLATES),
                callback);
        }

        /// <summary>
        /// Packs every argument, in order, into one JSON array under "arguments"; for example, (42,
        /// "x") becomes arguments = [42,"x"].
        /// </summary>
        private static Dictionary<string, string> GenerateParameters(params object[] args)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>()
            {
                {"arguments", JsonConvert.SerializeObject(args) }
            };

            return fields;
        }

        private void StandardOnFailure()
        {
            CYDAVIKLog.LogWarning(AssessmentLogCat.WebServices, "Request failed");
        }
        private void StandardOnTimeout()
        {
            CYDAVIKLog.LogWarning(AssessmentLogCat.WebServices, "Request timed out");
        }
    }
}
