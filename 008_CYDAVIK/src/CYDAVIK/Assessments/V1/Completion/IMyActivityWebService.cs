/*
 * Fetches My Activity home data; the result comes back only through the callback's wrapped
 * response.
 */
using System;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Assessments.V1.WebService.Payloads;

namespace CYDAVIK.Assessments.V1.Completion
{
  public interface IMyActivityWebService
  {
    void GetMyActivityHomeData(Action<CYDAVIKWebServicesResponse<AssessmentMyActivityHomePayload>> callback);
  }
}
