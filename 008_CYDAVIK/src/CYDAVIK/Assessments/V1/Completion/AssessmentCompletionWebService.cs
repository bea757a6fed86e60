/*
 * Fetches completion screen info for a member and an assessment through the assessment endpoint's
 * "user_get_completion_screen_info" call, passing the caller's callback straight through to the
 * web services provider. All arguments are packed into one JSON array sent as a single parameter.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.IOC.V1.WebServices;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.Assessments.V1.Completion {
    public class AssessmentCompletionWebService : IAssessmentCompletionWebService {
        [Inject] private IWebServicesProvider _webServicesProvider;

        public void GetAssessmentCompletionInfo(
            string memberId,
            int assessmentId,
            int? instanceId,
            string[] supportedTemplates,
            Action<CYDAVIKWebServicesResponse<AssessmentCompleteScreenInfoPayload>> callback) {
            CYDAVIKLog.Log(AssessmentLogCat.WebServices, "GetAssessmentCompletionInfo");
            // On failure or timeout a warning is logged; the callback runs only with a response.
            _webServicesProvider.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<AssessmentCompleteScreenInfoPayload>>(
                AssessmentCenterConstants.ASMT_ENDPOINT_KEY,
                "user_get_completion_screen_info",
                GenerateParameters(memberId, assessmentId, instanceId, supportedTemplates),
                callback,
                StandardOnFailure,
                StandardOnTimeout);
        }

        /// <summary>
        /// Serializes the arguments by position, so their order matters. For example, member "m1",
        /// assessment 7, no instance and templates ["a"] become ["m1",7,null,["a"]] under the key
        /// "arguments"; a missing instance id stays JSON null.
        /// </summary>
        private static Dictionary<string, string> GenerateParameters(params object[] args) {
            var dic = new Dictionary<string, string> {
                {"arguments", JsonConvert.SerializeObject(args)}
            };
            return dic;
        }

        /// <summary>
        /// Failure and timeout handlers only log a warning and raise nothing to the caller.
        /// </summary>
        private void StandardOnFailure() {
            CYDAVIKLog.LogWarning(AssessmentLogCat.WebServices, "Request failed");
        }

        private void StandardOnTimeout() {
            CYDAVIKLog.LogWarning(AssessmentLogCat.WebServices, "Request timed out");
        }
    }
}
