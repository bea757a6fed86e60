/*
 * Sends the assessment requests to the server: each public method logs its name under
 * AssessmentLogCat.WebServices, then hands a method name, its parameters and the caller's callback
 * to the IWebServicesProvider under ASMT_ENDPOINT_KEY. Parameters travel as one JSON array in an
 * "arguments" entry built by GenerateParameters, so the order of the values is the contract with
 * the server. Some methods also read the current member or the navigation Origin from injected
 * services. Dispose drops the provider, and no request can be made after that.
 */
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.Assessments.V1.WebService.Payloads;
using CYDAVIK.IOC.V1.WebServices;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace CYDAVIK.Assessments.V1.WebService
{
  public class AssessmentWebService : IAssessmentWebService, IDisposable
  {
      /// <summary>
      /// Set only by the constructor and cleared by Dispose; every request goes through it, so a
      /// call after Dispose throws NullReferenceException.
      /// </summary>
      private IWebServicesProvider _webServicesProvider;
      /// <summary>
      /// Neither injected field is set by the constructor; methods that read ProfileService or
      /// Origin need them supplied before they run.
      /// </summary>
      [Inject]
      private IAssessmentServicesWrapper _servicesWrapper;
      [Inject]
      public IAssessmentNavigationService _navigationService;

      private AssessmentWebService(IWebServicesProvider webServicesProvider)
      {
          _webServicesProvider = webServicesProvider;
      }

      public void Dispose()
      {
          _webServicesProvider = null;
      }

      public void GetFamily(Action<CYDAVIKWebServicesResponse<GetAssessmentFamilyPayload>> callback)
      {
          CYDAVIKLog.Log(AssessmentLogCat.WebServices, "GetFamily");
          _webServicesProvider.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<GetAssessmentFamilyPayload>>(
              AssessmentCenterConstants.ASMT_ENDPOINT_KEY, "assessment_get_member_info", null, callback);
      }

      public void GetAssessmentCenterData(Action<CYDAVIKWebServicesResponse<AssessmentCenterPayload>> callback)
      {
          CYDAVIKLog.Log(AssessmentLogCat.WebServices, "GetAssessmentCenterData");
          // The member id is read from the profile service at call time and sent before the
          // supported template list, e.g. arguments = [memberId, templates].
          _webServicesProvider.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<AssessmentCenterPayload>>(
              AssessmentCenterConstants.ASMT_ENDPOINT_KEY, 
              "user_get_assessment_center_home_info",
              GenerateParameters(_servicesWrapper.ProfileService.CurrentMember.m_id, AssessmentCenterConstants.SUPPORTED_TEMPLATES), 
              callback);
      }

      public void GetUserSubscriptionInfo(Action<CYDAVIKWebServicesResponse<UserGetSubscriptionPayload>> callback)
      {
          CYDAVIKLog.Log(AssessmentLogCat.WebServices, "GetUserSubscriptionInfo");
          _webServicesProvider.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<UserGetSubscriptionPayload>>(
              AssessmentCenterConstants.ASMT_ENDPOINT_KEY, 
              "user_get_subscription_info",
              null,
              callback);
      }

      public void StartAssessment(string memberId, int assessmentId, int? formId, Action<CYDAVIKWebServicesResponse<AssessmentExperienceInfoPayload>> callback)
      {
          CYDAVIKLog.Log(AssessmentLogCat.WebServices, "StartAssessment");
          Dictionary<string, string> parameters;
          // A given form id is unboxed and sent as a JSON number; without one, null keeps its
          // slot, giving [memberId, assessmentId, null, origin] so the origin stays fourth.
          if (formId != null)
          {
              parameters = GenerateParameters(memberId, assessmentId, (int)formId, _navigationService.Origin);
          }
          else
          {
              parameters = GenerateParameters(memberId, assessmentId, null, _navigationService.Origin);
          }
          _webServicesProvider.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<AssessmentExperienceInfoPayload>>(
              AssessmentCenterConstants.ASMT_ENDPOINT_KEY, "user_start_assessment", parameters, callback);
      }

      public void ResumeAssessment(int instanceId, Action<CYDAVIKWebServicesResponse<AssessmentExperienceInfoPayload>> callback)
      {
          CYDAVIKLog.Log(AssessmentLogCat.WebServices, "ResumeAssessment");
          // Sends the instance id and the navigation origin, e.g. [12, origin].
          _webServicesProvider.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<AssessmentExperienceInfoPayload>>(
              AssessmentCenterConstants.ASMT_ENDPOINT_KEY, 
              "user_resume_assessment",
              GenerateParameters(instanceId, _navigationService.Origin),
              callback);
      }

      public void RestartAssessment(string memberId, int assessmentId, int? formId, Action<CYDAVIKWebServicesResponse<AssessmentExperienceInfoPayload>> callback)
      {
          CYDAVIKLog.Log(AssessmentLogCat.WebServices, "RestartAssessment");
          Dictionary<string, string> parameters;
          // Unlike StartAssessment, the form id goes out as a JSON string (3 becomes "3"), or null
          // when absent, and the supported templates are added as a fifth element.
          string formIdString = null;
          if (formId != null)
          {
              formIdString = formId.ToString();
          }
          parameters = GenerateParameters(memberId, assessmentId, formIdString, _navigationService.Origin, AssessmentCenterConstants.SUPPORTED_TEMPLATES);
          _webServicesProvider.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<AssessmentExperienceInfoPayload>>(
              AssessmentCenterConstants.ASMT_ENDPOINT_KEY, "user_restart_assessment", parameters, callback);
      }

      public void GetRecommendedLessons(int[] assessmentIds, string memberId, Action<CYDAVIKWebServicesResponse<RecommendLessonPayload>> callback, Action onFailure)
      {
          CYDAVIKLog.Log(AssessmentLogCat.WebServices, "GetRecommendedLessons");
          // The only request here that also passes a failure callback; the id array nests inside
          // the argument array, e.g. [[4,5],"m1"].
          _webServicesProvider.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<RecommendLessonPayload>>(
              AssessmentCenterConstants.ASMT_ENDPOINT_KEY, 
              "assessment_get_lesson_recommendations", 
              GenerateParameters(assessmentIds, memberId),
              callback, 
              onFailure);
      }

      public void ResetAssessment(int instanceId, Action<CYDAVIKWebServicesResponse<Payload>> callback)
      {
          CYDAVIKLog.Log(AssessmentLogCat.WebServices, "ResetAssessment");
          // Single argument: instance id 7 is sent as "[7]", and the reply is read as a bare
          // Payload.
          _webServicesProvider.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<Payload>>(
              AssessmentCenterConstants.ASMT_ENDPOINT_KEY, "user_cancel_assessment_instance", GenerateParameters(instanceId), callback);
      }

      public void AssignLessons(string memberId, int[] lessonIds, Action<CYDAVIKWebServicesResponse<Payload>> callback)
      {
          CYDAVIKLog.Log(AssessmentLogCat.WebServices, "AssignLessons");
          // Member id first, then the lesson ids as a nested array, e.g. ["m1",[10,11]].
          _webServicesProvider.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<Payload>>(
              AssessmentCenterConstants.ASMT_ENDPOINT_KEY, "user_assign_lesson", GenerateParameters(memberId, lessonIds), callback);
      }

      /// <summary>
      /// Serializes the whole argument array with JsonConvert, so null values stay as null entries
      /// and arrays nest; the result has exactly one key. A single object[] passed alone would be
      /// spread into the params array rather than nested.
      /// </summary>
      private static Dictionary<string, string> GenerateParameters(params object[] args)
      {
          var parameters = new Dictionary<string, string>
          {
              {"arguments", JsonConvert.SerializeObject(args)},
          };
          return parameters;
      }
  }
}
