/*
 * Feeds a stored login response into the session flow and expects the session to end. When
 * resource enumeration is announced, it deserializes the attached JSON asset and sends its payload
 * as a login success. The test fails if webview validation is reported and passes once an
 * end-of-session command arrives.
 */
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.ResourceEnumerate;
using CYDAVIK.WebServices.V1;
using CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.Core.V1.Utils;
using Newtonsoft.Json;

namespace CYDAVIK.AppSession.V1
{
	public class FailedAppSessionValidationTest : MonoBehaviour
	{
		public TextAsset loginPayload;

		void Awake()
		{
			Transmitter.instance.AddListener<ResourceEnumerateSC>(HandleSC);
			Transmitter.instance.AddListener<UnityWebviewValidatedSC>(HandleSC);
			Transmitter.instance.AddListener<EndSessionSC>(HandleSC);
		}

		void OnDestroy()
		{
			Transmitter.instance.RemoveListener<ResourceEnumerateSC>(HandleSC);
			Transmitter.instance.RemoveListener<UnityWebviewValidatedSC>(HandleSC);
			Transmitter.instance.RemoveListener<EndSessionSC>(HandleSC);
		}
		
		public void HandleSC(ResourceEnumerateSC command)
		{
            CYDAVIKWebServicesResponse<UserDataModel> response = JsonConvert.DeserializeObject<CYDAVIKWebServicesResponse<UserDataModel>>(loginPayload.text);
			Transmitter.instance.Send(new LoginSuccessSC(response.m_payload));
		}

		public void HandleSC(UnityWebviewValidatedSC command)
		{
			IntegrationTest.Fail();
		}

		
		public void HandleSC(EndSessionSC command)
		{
			IntegrationTest.Pass();
		}
	}
}
