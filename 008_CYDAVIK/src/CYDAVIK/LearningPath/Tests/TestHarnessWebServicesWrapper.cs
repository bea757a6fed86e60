/*
 * Extends WebServicesWrapper only to trace its lifecycle. Each override logs a marker and then
 * calls the base method, so config loading, default resource enumeration, and the offline and
 * failed-request paths behave as in the base class with extra console output.
 */
using CYDAVIK.AppSession.V1;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.IOC.V1;
using CYDAVIK.IOC.V1.WebServices;
using CYDAVIK.LearningPath.V2;
using CYDAVIK.ResourceEnumerate;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using UnityEngine;
using BestHTTP;
using CYDAVIK.Core.V1;
using CYDAVIK.WebServices.V1.Network;
using CYDAVIK.UI.V1;
using UnityEngine.SceneManagement;

namespace CYDAVIK.LearningPath.Tests
{
	//===============================================
	public class TestHarnessWebServicesWrapper : WebServicesWrapper, IWebServicesProvider 
	{
		//------------------------------
		protected override void LoadMobileConfig()
		{
			Debug.Log("TestHarnessWebServicesWrapper.LoadMobileConfig()".LC_CYAN());
			base.LoadMobileConfig();
		}

		protected override void OnLoadMobileConfig(HTTPRequest originalRequest, HTTPResponse response)
		{
			Debug.Log("TestHarnessWebServicesWrapper.OnLoadMobileConfig()".LC_CYAN());
			// The trailing log comes after the base handling, so it appears only if the base
			// method returns normally.
			base.OnLoadMobileConfig(originalRequest, response);
			Debug.Log("OnLoadMobileConfig JSON".LC2());
		}

		protected override void OnLoadMobileConfigFailed()
		{
			Debug.Log("TestHarnessWebServicesWrapper.OnLoadMobileConfigFailed()".LC_CYAN());
			base.OnLoadMobileConfigFailed();
		}

		protected override void OnLoadDefaultResourceEnumerateSuccess(ResourceEnumerateResponse<ResourceEnumerateDataPayload> resourceResponse)
		{
			Debug.Log("TestHarnessWebServicesWrapper.OnLoadDefaultResourceEnumerateSuccess()".LC_CYAN());
			Debug.Log("token: <redacted>".LC_CYAN());
			// Base handling runs before the payload is serialized with Json.NET, so the
			// serialization sees the payload as the base method leaves it.
			base.OnLoadDefaultResourceEnumerateSuccess(resourceResponse);
			string json = JsonConvert.SerializeObject(resourceResponse.m_payload);
			Debug.Log("ResourceEnumerateResponse Json".LC2());
		}

		protected override void OnLoadDefaultResourceEnumerateFailed()
		{
			Debug.Log("TestHarnessWebServicesWrapper.OnLoadDefaultResourceEnumerateFailed()".LC_CYAN());
			base.OnLoadDefaultResourceEnumerateFailed();
		}

        protected override void HandleOffline()
        {
			Debug.Log("TestHarnessWebServicesWrapper.HandleOffline()".LC_CYAN());
			// Offline and failed-request handling stay entirely in the base class; these overrides
			// add logging only.
			base.HandleOffline();
        }

        protected override void HandleFailedRequest()
        {
			Debug.Log("TestHarnessWebServicesWrapper.HandleFailedRequest()".LC_CYAN());
			base.HandleFailedRequest();
        }

    }
}
