/*
 * Drives login and learning-path environment tests from UI buttons. Start binds each assigned
 * button to a handler. Login sends a CallLoginSC through the Synapse Transmitter. The environment
 * buttons resolve ILearningPathEnvironmentService from the LearningPathTestContext container and
 * request the default, next or previous environment. Every environment request shares the same
 * three callbacks, and a completed load writes the environment's name into txtIsConfigLoaded.
 */
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.IOC.V1;
using CYDAVIK.LearningPath.V2;
using CYDAVIK.LearningPath.V2.Utils;
using CYDAVIK.WebServices.V1;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Context = CYDAVIK.KrakenIoc.Core.V1.Context;


namespace CYDAVIK.LearningPath.V2.Tests
{
	//=========================================================================================
	public class LoginTestPanel : MonoBehaviour {
		//---------------------------------------
		// Editor Fields 

		public TMP_InputField userName;
		public TMP_InputField password;
		public TMP_Text txtIsConfigLoaded;
		public Button doLogin;
		public Button doBuildPayload;
		public Button doLoadNextEnvironment;
		public Button doLoadPrevEnvironment;
		public Button doLoadPathScene;


		//---------------------------------------
		private void Start()
		{
			// Each button is null-checked, so any of them can be left unassigned in the Inspector
			// without affecting the others.
			if(null != doLogin) {
				doLogin.onClick.AddListener(OnLoginClicked);
			}

			if(null != doBuildPayload) {
				doBuildPayload.onClick.AddListener(OnBuildPayload);
			}

			if(null != doLoadNextEnvironment) {
				doLoadNextEnvironment.onClick.AddListener(OnLoadNextEnvironment);
			}

			if(null != doLoadPrevEnvironment) {
				doLoadPrevEnvironment.onClick.AddListener(OnLoadPrevEnvironment);
			}

			if(null != doLoadPathScene) {
				doLoadPathScene.onClick.AddListener(DoLoadPathScene);
			}
		}

		private void DoLoadPathScene()
		{
			// Loading a scene by name needs that scene in the build settings; the current scene is
			// replaced.
			SceneManager.LoadScene("KrackenLearningPath");
		}

		//---------------------------------------
		private void OnLoginClicked()
		{
			Debug.Log("OnLoginClicked".LC2());
			string uri = AppData.ServerURI;
			Debug.Log($"Uri: {uri}");

			// The last two dot-separated parts of ServerURI form the domain. For example, a URI of
			// the form x.y.z gives s1 = y, s2 = z and domain ".y.z". ServerURI must contain at
			// least one dot, and the domain is only logged.
			var splits = AppData.ServerURI.Split('.');
			var s1 = splits[splits.Length-2];
			var s2 = splits[splits.Length-1];
			var domain = $".{s1}.{s2}";

			Debug.Log($"s1: {s1} s2: {s2}");
			Debug.Log(domain);

			// Only the two input texts go into the login signal. userName and password are not
			// null-checked, so both must be assigned.
			Transmitter.instance.Send(new CallLoginSC(userName.text, password.text));
		}

		private void OnBuildPayload()
		{
			Debug.Log("OnBuildPayload".LC2());
			// The service is resolved from the test context on every click rather than cached.
			LearningPathTestContext ctx = Context.GetContext< LearningPathTestContext>();
			ILearningPathEnvironmentService lpEnvSvc = ctx.Container.Resolve<ILearningPathEnvironmentService>();
		
			lpEnvSvc.LoadDefaultEnvironment(OnCompleteTest, OnBuildPathPayloadFailure, OnBuildPathPayloadTimeout);
		}

		private void OnCompleteTest(Data.ILearningPathEnvironment env)
		{
			Debug.Log("LoginTestPanel.OnCompleteTest".LC2());
			Debug.Log($"LoginTestPanel.PnCompleteTest - LearningPathPoints.Length: {env.LearningPathPoints.Length}");
			UpdateEnvironmentText(txtIsConfigLoaded, env);
		}

		private void OnBuildPathPayloadFailure()
		{
			Debug.Log("OnBuildPathPayloadFailure".LC2());
		}

		private void OnBuildPathPayloadTimeout()
		{
			Debug.Log("OnBuildPathPayloadTimeout".LC2());
		}

		private void OnLoadNextEnvironment()
		{
			Debug.Log("LoginTestPanel.OnLoadNextEnvironment()".LC2());

			LearningPathTestContext ctx = Context.GetContext<LearningPathTestContext>();
			ILearningPathEnvironmentService lpEnvSvc = ctx.Container.Resolve<ILearningPathEnvironmentService>();
			lpEnvSvc.LoadNextEnvironment(OnCompleteTest, OnBuildPathPayloadFailure, OnBuildPathPayloadTimeout);
			// CurrentOffset is read as soon as LoadNextEnvironment returns, not inside
			// OnCompleteTest; the same holds in OnLoadPrevEnvironment.
			Debug.Log(("LoginTestPanel.OnloadPrevEnvironment() - Current offeset: " + lpEnvSvc.CurrentOffset).LC2());
		}

		private void OnLoadPrevEnvironment()
		{
			Debug.Log("LoginTestPanel.OnLoadPrevEnvironment()".LC2());

			LearningPathTestContext ctx = Context.GetContext<LearningPathTestContext>();
			ILearningPathEnvironmentService lpEnvSvc = ctx.Container.Resolve<ILearningPathEnvironmentService>();
			lpEnvSvc.LoadPreviousEnvironment(OnCompleteTest, OnBuildPathPayloadFailure, OnBuildPathPayloadTimeout);
			Debug.Log(("LoginTestPanel.OnloadPrevEnvironment() - Current offeset: " + lpEnvSvc.CurrentOffset).LC2());
		}

		//---------------------------------------
		private void UpdateEnvironmentText(TMP_Text envDisp, Data.ILearningPathEnvironment env)
		{
			Debug.Log("LoginTestPanel.UpdateEnvironmentText()".LC2());
			// A null env or a null EnvironmentInfo leaves the label unchanged; only a log line
			// marks the skip.
			if(env == null) {
				Debug.Log("LoginTestPanel.UpdateEnvironmentText() - env is null".LC2());
				return;
			}

			if(env.EnvironmentInfo == null) {
				Debug.Log("LoginTestPanel.UpdateEnvironmentText() - env.EnvironmentInfo is null".LC2());
				return;
			}

			StringBuilder builder = new StringBuilder();
			builder.AppendLine("Name: " + env.EnvironmentInfo.Name);
			builder.AppendLine("Name Sound Path: " + env.EnvironmentInfo.NameSoundPath);

			Debug.Log(("LoginTestPanel.UpdateEnvironmentText() - " + builder.ToString()).LC2());
			// The label shows only the name; the name sound path appears only in the log text
			// built above.
			envDisp.SetText(env.EnvironmentInfo.Name);
		}
	}
}
