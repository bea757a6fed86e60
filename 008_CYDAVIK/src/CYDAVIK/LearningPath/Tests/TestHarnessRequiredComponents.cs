/*
 * Bootstraps a test scene. The RequireComponent attributes make Unity add every listed service
 * component to this GameObject. Awake subscribes to four Synapse signals and OnDestroy removes
 * them. Start waits one frame and then the end of a frame, loads the local config through AppData,
 * waits two seconds and then activates learningPathContext if it is assigned. The handlers only
 * log, except the AppDataLoadedSC handler, which also initializes the WebServicesWrapper instance.
 */
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.DalneTia.AssetLoader;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1.Bundles;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.WebServices.V1.Network;
using Newtonsoft.Json;
using UnityEngine;
using CYDAVIK.IOC.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.AppSession.V1;
using CYDAVIK.ResourceEnumerate;
using CYDAVIK.LearningPath;
using UnityEngine.SceneManagement;
using CYDAVIK.LearningPath.V2;

namespace CYDAVIK.LearningPath.Tests 
{ 
	//=================================================
	[RequireComponent(typeof(DynamicAssetLoader))]
	[RequireComponent(typeof(BundleStorage))]
	[RequireComponent(typeof(NetworkWrapper))]
	[RequireComponent(typeof(UserDataManager))]
	[RequireComponent(typeof(BundleManager))]
	[RequireComponent(typeof(WebServicesController))]
	[RequireComponent(typeof(AppSessionManager))]
	[RequireComponent(typeof(CYDAVIKCoreContext))]
	[RequireComponent(typeof(MWSDataCache))]
	[RequireComponent(typeof(MobilePluginControl))]
	[RequireComponent(typeof(TestHarnessWebServicesWrapper))]
	public class TestHarnessRequiredComponents : MonoBehaviour
	{	
		//--------------------------------------------
		// Editor Fields

		public GameObject learningPathContext;
		void Awake()
		{
			AddSynapseListeners();
		}

		void OnDestroy()
		{
			RemoveSynapseListeners();
		}

		IEnumerator Start () 
		{
			// In a Unity coroutine, yielding a plain value such as 1 resumes on the next frame.
			// Together with WaitForEndOfFrame, this delays the config load until after the first
			// frame has finished.
			yield return 1;
			yield return new WaitForEndOfFrame();

			AppData.LoadLocalConfigFile();
			yield return new WaitForSeconds(2.0f);
			if(null != learningPathContext) {
				learningPathContext.SetActive(true);
			}
		}

		private void AddSynapseListeners()
		{
			// The type argument picks the matching HandleSC overload, so each signal type reaches
			// its own handler. RemoveSynapseListeners must name the same four types to detach
			// them.
			Transmitter.instance.AddListener<LoginErrorSC>(HandleSC);
			Transmitter.instance.AddListener<LoginSuccessSC>(HandleSC);
			Transmitter.instance.AddListener<ResourceEnumerateSC>(HandleSC);
			Transmitter.instance.AddListener<AppDataLoadedSC>(HandleSC);
		}

		private void RemoveSynapseListeners()
		{
			Transmitter.instance.RemoveListener<LoginErrorSC>(HandleSC);
			Transmitter.instance.RemoveListener<LoginSuccessSC>(HandleSC);
			Transmitter.instance.RemoveListener<ResourceEnumerateSC>(HandleSC);
			Transmitter.instance.RemoveListener<AppDataLoadedSC>(HandleSC);
		}

		private void HandleSC(LoginErrorSC command)
		{
			Debug.Log("LoginTestPanel - LoginError");
		}

		public void HandleSC(LoginSuccessSC command)
		{
			Debug.Log("LoginTestPanel - LoginSuccess");
			Debug.Log("token: <redacted>".LC_CYAN());
		}

		public void HandleSC(ResourceEnumerateSC command)
		{
			Debug.Log("ResourceEnumerate Complete");
		}

		public void HandleSC(AppDataLoadedSC command)
		{
			Debug.Log("AppData Load Completed");
			// Web service setup starts here rather than in Start, so it runs only once an
			// AppDataLoadedSC has been received.
			WebServices.V1.WebServicesWrapper.instance.Initialize();
		}
	}
}
