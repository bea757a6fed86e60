using System;
using UnityEngine;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Assessments.V1.WebService;
using CYDAVIK.Assessments.V1;

namespace CYDAVIK.AE.V1
{
	/// <summary>
	/// Every call is asynchronous and reports success or failure through its callback.
	/// </summary>
	public interface IAssessmentExperienceWebService
	{
		/// <summary>
		/// Submitting the question card data back to the server and requesting
		/// the next data from the form service
		/// </summary>
		/// <param name="jsonAnswer">The json answer from the user</param>
		/// <param name="callback">This callback.</param>
		void SubmitAndGetNextScreen(string jsonAnswer, Action<CYDAVIKWebServicesResponse<AssessmentExperienceInfoPayload>> callback);

		/// <summary>
		/// Submit a skip request to the server
		/// </summary>
		/// <param name="instanceId">Instance identifier.</param>
		void SkipSkillData(int instanceId, Action<CYDAVIKWebServicesResponse<AssessmentExperienceInfoPayload>> callback);

		/// <summary>
		/// Gets the information for the next screen to display.
		/// </summary>
		/// <param name="assessmentInstanceId">The assessment's instance id.</param>
		/// <param name="screenId">The current screen id.</param>
		/// <param name="formId">The current form id.</param>
		/// <param name="callback">Callback containing the success or failure of the get payload and the result data.</param>
		void GetNextScreen(int assessmentInstanceId, int screenId, int formId, Action<CYDAVIKWebServicesResponse<AssessmentExperienceInfoPayload>> callback);
	}
}
