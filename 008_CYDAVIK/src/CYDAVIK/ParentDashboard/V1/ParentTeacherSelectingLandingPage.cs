/*
 * Runs the parent settings page where a teacher is picked from a grid of five buttons: four
 * teachers and a random option. Start maps button object names to handlers, reads the stored
 * teacher ID into the static m_selectedTeacherID, and highlights the matching button through
 * Animator triggers. A press stores a new ID, re-highlights the grid with analytics, sends the
 * change to the user-settings service, and raises a native back signal to leave the page. Back
 * signals are listened for only while the object is enabled, and each one logs a breadcrumb click.
 */
#region using

using System;
using System.Collections.Generic;
using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Analytics.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Pages.V1;
using CYDAVIK.UI.V1;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace CYDAVIK.ParentDashboard.V1
{
	public class ParentTeacherSelectingLandingPage : BasePageWithParameters
	{
		#region constants

		/// <summary>
		/// Only the random handler uses this, where TEACHER_NUMBER - 5 gives ID 0.
		/// </summary>
		private const int TEACHER_NUMBER = 5;

		private const string ASSETS_KEY = "ParentsHome";
		
		/// <summary>
		/// Hierarchy path, relative to this page, of the parent whose children are the teacher
		/// buttons; SetCurrentTeacher does nothing if it is not found.
		/// </summary>
		private const string CONTENT_PATH = "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/ButtonWithParameters";
	

		#endregion

		#region local data members
		/// <summary>
		/// Static, so the value outlives this page instance and is shared by every instance; Start
		/// overwrites it from the stored settings. IDs 0 and 5 both mean the random button.
		/// </summary>
		public static int m_selectedTeacherID =1;
		private Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();
		/// <summary>
		/// Maps child object names to tap handlers; SetupPointerEventHandler attaches a handler
		/// only to children whose name is a key here.
		/// </summary>
		private Dictionary<string, Action> m_childActions;
		private ViewAnalyticsEvent m_TeacherSelectingLandingPageview;
		#endregion

		#region constructors

		public ParentTeacherSelectingLandingPage()
		{
			
		}

		#endregion

		#region protected and private methods

		protected override void Awake()
		{
			base.Awake();
			// The page view name embeds SelectedIsParentAsString, so the same page is reported
			// separately for each value of that string; one view event is logged per Awake.
			m_TeacherSelectingLandingPageview= new ViewAnalyticsEvent("native member::native parents::native settings::native general - edit teacher - " + UserDataManager.instance.SelectedIsParentAsString,"native member::native parents","native member::native parents::native settings::native general - edit teacher - " + UserDataManager.instance.SelectedIsParentAsString,false);
			AnalyticsReceiver.instance.LogEvent(m_TeacherSelectingLandingPageview);
			
		}

		private void OnEnable()
		{
			// Paired with the removal in OnDisable so that enabling the page again does not stack
			// a second HandleSC subscription.
			Transmitter.instance.AddListener<NativeBackButtonPressedSC>(HandleSC);
			
		}

		protected override void OnDisable()
		{
			Transmitter.instance.RemoveListener<NativeBackButtonPressedSC>(HandleSC);
			base.OnDisable();
		}
		
		protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
		{
			// On a null payload m_audioAssets keeps its earlier value, which is an empty
			// dictionary at first; PreloadAudioButtons runs in both cases and hides the loading
			// indicator.
			if (data.m_payload != null)
			{
				var payload = data.m_payload;
				m_audioAssets = payload.m_assets[ParentTeacherSelectingLandingPage.ASSETS_KEY];
			}
			else
			{
				Debug.LogError($"Could not download assets list from GetAssets, using key: {ASSETS_KEY}");
			}

			PreloadAudioButtons();
		}

		public void HandleSC(NativeBackButtonPressedSC command)
		{
			var viewName = "native parents:native breadcrumb interaction:native settings:native general - edit teacher - " + UserDataManager.instance.SelectedIsParentAsString + ":" + "native back";
			AnalyticsReceiver.instance.LogClickEvent(viewName);
		}
		
		private void SetCurrentTeacher(bool sendAnalytics = false)
		{
			// Every button is first sent UnSelected, then the chosen one has that pending trigger
			// cleared before Selected is set, so only one button ends up highlighted.
			Transform content = transform.Find(CONTENT_PATH);

			if (content != null)
			{
				Animator anim = null;
				for (int i = 0; i < content.childCount; i++)
				{
					anim = content.GetChild(i).GetComponent<Animator>();
					anim.SetTrigger("UnSelected");
				}

				// The ID-to-object mapping does not follow the names: 1 highlights
				// TeacherSelect_Teacher4 and 4 highlights TeacherSelect_Teacher1, matching the IDs
				// that OnTeacher4Pressed and OnTeacher1Pressed store. An ID outside 0 to 5 leaves
				// every button unselected.
				if (m_selectedTeacherID == 0 || m_selectedTeacherID == 5)
				{
					anim = content.Find("TeacherSelect_Random").GetComponent<Animator>();
					anim.ResetTrigger("UnSelected");
					anim.SetTrigger("Selected");
				}
				else if (m_selectedTeacherID == 1)
				{
					anim = content.Find("TeacherSelect_Teacher4").GetComponent<Animator>();
					anim.ResetTrigger("UnSelected");
					anim.SetTrigger("Selected");
				}
				else if (m_selectedTeacherID == 2)
				{
					anim = content.Find("TeacherSelect_Teacher2").GetComponent<Animator>();
					anim.ResetTrigger("UnSelected");
					anim.SetTrigger("Selected");
				}
				else if (m_selectedTeacherID == 3)
				{
					anim = content.Find("TeacherSelect_Teacher3").GetComponent<Animator>();
					anim.ResetTrigger("UnSelected");
					anim.SetTrigger("Selected");
				}
				else if (m_selectedTeacherID == 4)
				{
					anim = content.Find("TeacherSelect_Teacher1").GetComponent<Animator>();
					anim.ResetTrigger("UnSelected");
					anim.SetTrigger("Selected");
				}
				// Only presses pass true; the highlight done in Start sends no analytics. The
				// event name carries the new ID, so choosing TeacherSelect_Teacher2 logs TeacherID
				// 2, with an empty parameter dictionary.
				if (sendAnalytics)
				{
					Dictionary<string, string> analyticsParams = new Dictionary<string, string>();
					AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@familySettings:teacherChanged:TeacherID " + m_selectedTeacherID + ":" + UserDataManager.instance.SelectedIsParentAsString, analyticsParams));
				}
			}
		}
           
		protected override void Start()
		{
			// Filled before base.Start() so the table exists for any SetupPointerEventHandler call
			// made from there; that method reads it without a null check.
			m_childActions = new Dictionary<string, Action>
			{
				{"BackButton", OnBackPressedButton},
				{"TeacherSelect_Teacher1", OnTeacher1Pressed},
				{"TeacherSelect_Teacher2", OnTeacher2Pressed},
				{"TeacherSelect_Teacher3", OnTeacher3Pressed},				
				{"TeacherSelect_Teacher4", OnTeacher4Pressed},				
				{"TeacherSelect_Random", OnTeacherRandomPressed},				
			};
			LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
			base.Start();
			// A stored teacherID of "2", for example, becomes 2 and highlights
			// TeacherSelect_Teacher2.
			m_selectedTeacherID = UserDataManager.instance.CurrentMasterUserSettings.teacherID.ToInt();
			SetCurrentTeacher();
		}

		private void OnBackPressedButton()
		{
			Transmitter.instance.Send<NativeBackButtonPressedSC>(new NativeBackButtonPressedSC());
		}
		
		private void OnTeacher1Pressed()
		{
			m_selectedTeacherID = 4;
			OnTeacherPressed();
		}
		
		private void OnTeacher2Pressed()
		{
			m_selectedTeacherID = 2;
			OnTeacherPressed();
		}
		
		private void OnTeacher3Pressed()
		{
			m_selectedTeacherID = 3;
			OnTeacherPressed();
		}
		
		private void OnTeacher4Pressed()
		{
			m_selectedTeacherID = 1;
			OnTeacherPressed();
		}
		
		private void OnTeacherRandomPressed()
		{
			// 5 - 5 = 0, one of the two IDs that SetCurrentTeacher treats as the random button.
			m_selectedTeacherID = TEACHER_NUMBER - 5;
			OnTeacherPressed();
		}

		private void OnTeacherPressed()
		{
			// Highlight, service update and page exit happen in this order; the exit uses the same
			// NativeBackButtonPressedSC signal as the back button, for which this page has
			// HandleSC registered while enabled.
			SetCurrentTeacher(true);
			UpdateApi(UserDataManager.instance.CurrentMasterUserSettings);
			Transmitter.instance.Send<NativeBackButtonPressedSC>(new NativeBackButtonPressedSC());
		}

		private void UpdateApi(UserSettings p_userSetting)
		{
			List<SetUserSettingsInput.UserSettings> setUserSettings = new List<SetUserSettingsInput.UserSettings>();
			SetUserSettingsInput.Required required = new SetUserSettingsInput.Required(p_userSetting.memberID);
			SetUserSettingsInput.Optional optionals = new SetUserSettingsInput.Optional();
			
					
			// The in-memory settings object is changed before the request is sent, so it already
			// holds the new ID even if the request fails; OnSetUserSettingsError only logs.
			p_userSetting.teacherID = m_selectedTeacherID.ToString();
			
			optionals.teacherID = m_selectedTeacherID.ToString();
			
			SetUserSettingsInput.UserSettings SetUserSetting = new SetUserSettingsInput.UserSettings(required, optionals);
			setUserSettings.Add(SetUserSetting);
			SetUserSettingsInput setUserSettingsData = new SetUserSettingsInput(setUserSettings);
			// The request carries a single entry: the member ID as the required part, and
			// teacherID as the only optional field set.
			UserDataManager.instance.MasterUserData.SetUserSettings(setUserSettingsData, OnSetUserSettingsSuccess, OnSetUserSettingsError);
		}
		
		private void OnSetUserSettingsSuccess(SetUserSettings payload)
		{
			if (payload != null)
			{
				// Copies the teacherID the service returns into each cached settings entry with
				// the same memberID; returned entries with no match are skipped.
				foreach (var userSetting in payload.userSettings)
				{
					UserSettings updateUserSettings = UserDataManager.instance.MasterUserData.GetUserSettingsData.userSettings.Find(x => x.memberID == userSetting.memberID);
					if (updateUserSettings != null)
					{
						updateUserSettings.teacherID = userSetting.teacherID;
					}
				}
			}
			Debug.Log($"{nameof(OnSetUserSettingsSuccess)} | Payload contents: {payload}");
		}

		private void OnSetUserSettingsError(IEndpointError error)
		{
			Debug.Log($"{nameof(OnSetUserSettingsError)} | error contents: {error}");
		}


		protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
		{
			Action onPressedAction;
			// Children whose name is not a key get no tap handler.
			if (m_childActions.TryGetValue(child.name, out onPressedAction))
			{
				pointerEventHandler.OnTapAction += onPressedAction;
			}
		}

		private void PreloadAudioButtons()
		{
			LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
			if (m_audioAssets == null)
			{
				Debug.LogError("Couldn't load audio assets. No audio will play");
				return;
			}
		}
		
		#endregion
	}
}
