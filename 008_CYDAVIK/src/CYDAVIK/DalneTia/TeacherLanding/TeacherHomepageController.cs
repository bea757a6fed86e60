/*
 * Handles a TeacherHomepageSC message from the Transmitter by asking the web service to switch the
 * account back to the master user. On success it applies the returned data, rebuilds the shell and
 * navigates to the teacher homepage. The controller subscribes in Awake and unsubscribes in
 * OnDestroy, so only a live instance receives the command. HandleSC shows the loading indicator
 * and sends the request. OnUserChanged runs when a response arrives: it hides the indicator and
 * clears the student homepage's changing-user flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using CYDAVIK.Analytics.V1;
using CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.DalneTia.Shell;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.StudentHomepage.V1;

/// <summary>
/// Synapse command class for changing the teacher
/// </summary>
public class TeacherHomepageSC : SynapseCommand
{
}

namespace CYDAVIK.DalneTia.TeacherLanding
{
	/// <summary>
	/// Controller class for Teacher Homepage
	/// </summary>
    public class TeacherHomepageController : MonoBehaviour
	{
		/// <summary>
		/// API endpoint name for changing the master user
		/// </summary>
        public const string TEACHER_CHANGE_ENDPOINT = "teacher_change";

		/// <summary>
		/// Handler for TeacherHomepageSC command
		/// </summary>
		public void HandleSC(TeacherHomepageSC command)
		{
			// The indicator shown here is hidden again at the end of OnUserChanged, once the
			// request returns a response.
			LoadingIndicatorHandler.instance.ShowProgressIndicator(true, null);
			
			Debug.Log("Changing teacher: " + UserDataManager.instance.GetAccountMasterID());
			Dictionary<string, string> param = new Dictionary<string, string>();

			// The arguments value is array text with two quoted strings, the master id and an
			// empty string; for a master id of 42 it becomes ["42",""].
			param.Add("arguments", "[" + "\"" + UserDataManager.instance.GetAccountMasterID() + "\"" + "," + "\"" + "\"" + "]");
			// The generic type argument asks for the response as a UserDataModel payload, and the
			// lambda hands it to OnUserChanged.
			WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<UserDataModel>>(TEACHER_CHANGE_ENDPOINT, param, (CYDAVIKWebServicesResponse<UserDataModel> payload) =>
				{
					OnUserChanged(payload);
				}, 
				null, 
				null);
		}

		/// <summary>
		/// Callback for when the account is changed
		/// </summary>
		/// <param name="payload">Payload.</param>
		private void OnUserChanged(CYDAVIKWebServicesResponse<UserDataModel> payload)
		{
		    try
		    {
		        // On success the account info is applied as the active user and then the whole
		        // data model is stored, both before the shell is rebuilt and navigation is
		        // requested.
		        if (payload.m_success)
		        {
		            UserDataModel data = payload.m_payload;
		            AccountData account = payload.m_payload.m_userInfo;
		            
		            UserDataManager.instance.UpdateActiveUser(account);
		            UserDataManager.instance.UpdateUserDataModel(data);
		            
		            Shell.Shell.instance.Regenerate();
		            Transmitter.instance.Send(new NavigationEventRequestedSC("TeacherHomepage"));
		        }
		        else
		        {
		            Debug.LogError("Change User fail");
		        }

		        // This runs after success and after failure, so the student homepage leaves its
		        // changing-user state either way; the null check covers scenes without that
		        // control.
		        if (StudentHomepageControl.instance != null)
		        {
		            StudentHomepageControl.instance.m_changingUser = false;
		        }

		        LoadingIndicatorHandler.instance.ShowProgressIndicator(false, null);
            }
		    catch (Exception exception)
		    {
		        // An exception from any step above is logged here and not rethrown, and the steps
		        // after the throwing one are skipped.
		        Debug.LogException(exception);
		    }
        }

		protected virtual void Awake()
		{
			// Subscribing here and removing the same delegate in OnDestroy stops the Transmitter
			// from calling a destroyed controller.
			Transmitter.instance.AddListener<TeacherHomepageSC>(HandleSC);
		}
		
		protected virtual void OnDestroy()
		{
			Transmitter.instance.RemoveListener<TeacherHomepageSC>(HandleSC);
		}
	}
}
