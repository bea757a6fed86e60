/*
 * Declares the assessment web requests: center data, family, subscription, starting, restarting
 * and resuming an assessment, recommended lessons, resetting an instance and assigning lessons.
 * Every method returns void, so results arrive only through callbacks that carry a typed response
 * wrapper.
 */
using CYDAVIK.WebServices.V1;
using UnityEngine;
using System;
using CYDAVIK.Assessments.V1.WebService.Payloads;

namespace CYDAVIK.Assessments.V1.WebService
{
  public interface IAssessmentWebService
  {
    void GetAssessmentCenterData(
      Action<CYDAVIKWebServicesResponse<AssessmentCenterPayload>> callback);

    void GetFamily(
       Action<CYDAVIKWebServicesResponse<GetAssessmentFamilyPayload>> callback);

    /// <summary>
    /// formId is nullable, so a start can omit the form; start and restart take the same parameters
    /// and return the same response type.
    /// </summary>
    void StartAssessment(
        string memberId,
        int assessmentId,
        int? formId,
        Action<CYDAVIKWebServicesResponse<AssessmentExperienceInfoPayload>> callback);

    void RestartAssessment(
    string memberId,
    int assessmentId,
    int? formId,
    Action<CYDAVIKWebServicesResponse<AssessmentExperienceInfoPayload>> callback);

    void ResumeAssessment(
    int instanceId,
    Action<CYDAVIKWebServicesResponse<AssessmentExperienceInfoPayload>> callback);

    /// <summary>
    /// The only request with a separate onFailure Action in addition to the response callback.
    /// </summary>
    void GetRecommendedLessons(
    int[] assessmentIds,
    string memberId,
    Action<CYDAVIKWebServicesResponse<RecommendLessonPayload>> callback,
    Action onFailure);

    void ResetAssessment(
        int instanceId,
        Action<CYDAVIKWebServicesResponse<Payload>> callback);

    void AssignLessons(
        string memberId,
        int[] lessonIds,
        Action<CYDAVIKWebServicesResponse<Payload>> callback);

    void GetUserSubscriptionInfo(
        Action<CYDAVIKWebServicesResponse<UserGetSubscriptionPayload>> callback);
  }
}
