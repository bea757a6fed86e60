/*
 * Callback-based requests for a member's warnings and messages. Each result arrives wrapped in a
 * typed web services response.
 */
using System;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Assessments.V1.WebService.Payloads;

public interface IAssessmentCenterWebService
{
	void GetWarnings(string memberId, Action<CYDAVIKWebServicesResponse<AssessmentCenterWarningModalPayload>> callback);
	void GetMessages(string memberId, Action<CYDAVIKWebServicesResponse<AssessmentCenterMessagesPayload>> callback);
}
