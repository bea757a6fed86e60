/*
 * Requests completion info by member, assessment, optional instance and supported templates; the
 * only result comes through the callback's wrapped response.
 */
using System;
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.Assessments.V1.Completion
{
  public interface IAssessmentCompletionWebService
  {
    void GetAssessmentCompletionInfo(string memberId, int assessmentId, int? instanceId, string[] supportedTemplates, Action<CYDAVIKWebServicesResponse<AssessmentCompleteScreenInfoPayload>> callback);
  }
}
