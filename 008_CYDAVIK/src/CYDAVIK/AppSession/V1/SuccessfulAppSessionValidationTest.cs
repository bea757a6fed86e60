/*
 * Performs a live member login once resource enumeration is announced and forwards the returned
 * user data as a login success. It then checks the payload that comes back after the webview
 * validation step.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.ResourceEnumerate;
using CYDAVIK.WebServices.V1;
using CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.Core.V1.Utils;

namespace CYDAVIK.AppSession.V1
{
    public class SuccessfulAppSessionValidationTest : MonoBehaviour
	{
		void Awake()
		{
			Transmitter.instance.AddListener<ResourceEnumerateSC>(HandleSC);
			Transmitter.instance.AddListener<UnityWebviewValidatedSC>(HandleSC);
		}

		void OnDestroy()
		{
			Transmitter.instance.RemoveListener<ResourceEnumerateSC>(HandleSC);
			Transmitter.instance.RemoveListener<UnityWebviewValidatedSC>(HandleSC);
		}
		
		public void HandleSC(ResourceEnumerateSC command)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			// The arguments value is a JSON array string holding the login fields. It is sent
			// together with the platform field.
			parameters.Add("arguments", "[\"qa.user@mail.example\",\"PASSWORD_PLACEHOLDER\"]");
			parameters.Add("platform", "PLATFORM_IOS");

			WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<UserDataModel>>("member_login", parameters, OnLoginComplete);			
		}

		void OnLoginComplete(CYDAVIKWebServicesResponse<UserDataModel> data)
		{
			Transmitter.instance.Send(new LoginSuccessSC(data.m_payload));
		}

		public void HandleSC(UnityWebviewValidatedSC command)
		{
			IntegrationTest.Assert(command.userDataPayloadAfterWebview != null);
			// Passes only when the validated payload exists and its master ID equals the expected
			// account's value.
			IntegrationTest.Assert(command.userDataPayloadAfterWebview.m_masterID == "153786300");
			IntegrationTest.Pass();
		}
	}
}
