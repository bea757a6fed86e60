/*
 * Password gate for the parent dashboard. A loader creates the page, calls InitPasswordPage to
 * find its child widgets by name and wire the buttons, and the page starts hidden. When the idle
 * timer broadcasts ParentDashboardPasswordTimerExpiredSC, HandleSC shows the page if it is not
 * already showing and its prefab fits the screen orientation. Continue sends the typed text to
 * MasterUserData.ValidatePassword under a progress indicator. A valid result hides the page, and
 * Hide broadcasts ParentDashboardPasswordPopupHiddenSC; any other result shows an error line.
 */
using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Pages.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.ParentDashboard.V1
{
	public class ParentDashboardPassword : BasePage
	{
		private readonly string STUDENT_HOMEPAGE_LOCATION = "StudentHomepageMain";

		private readonly string BACK_BTN_NAME = "BackButton";
		private readonly string CONTINUE_BTN_NAME = "ContinueButton";
		private readonly string FORGOT_PASSWORD_BTN_NAME = "ForgotPasswordButton";
		private readonly string PASSWORD_TXT_FIELD_NAME = "PasswordInputField";
		private readonly string INFO_TXT_NAME = "ErrorMessage";
		private readonly string CONTENT_CAMERA = "ContentCamera";
		private readonly string INPUTFIELD_OUTLINE_OBJECT_NAME = "Outline";

		private readonly string WRONG_PASSWORD_ERROR_MESSAGE = "The password was incorrect. Please try again.";
		private readonly string EMPTY_PASSWORD_ERROR_MESSAGE = "Please enter your password.";

		private Button m_backButton;
		private Button m_continueButton;
		private Button m_forgotPasswordButton;
		private TextMeshProUGUI m_infoText;
		private TextToTranslate_ParentDashboard m_infoTextTranslation;
		private InputField m_passwordTextField;
		private Camera m_contentCamera;
		/// <summary>
		/// Border image around the password field; Update recolors it every frame.
		/// </summary>
		private Image inputFieldOutline;
		private bool isLandscapePrefab;
		private string inputFieldOutlineErrorColor = "F84900FF";
		private string inputFieldOutlineActiveColor = "1F9DE9FF";
		private string inputFieldOutlineInactiveColor = "AEAEAEFF";

		/// <summary>
		/// InitPasswordPage must run before the first Update, since this reads m_infoText,
		/// m_passwordTextField and inputFieldOutline. Priority is error text visible, then field
		/// focused, then idle, so an error keeps the error color even while the user types.
		/// </summary>
		private void Update()
		{
			if(m_infoText.gameObject.activeSelf)
			{
				inputFieldOutline.color = inputFieldOutline.color.FromHex(inputFieldOutlineErrorColor);
			}
			else if(m_passwordTextField.isFocused)
			{
				inputFieldOutline.color = inputFieldOutline.color.FromHex(inputFieldOutlineActiveColor);
			}
			else
			{
				inputFieldOutline.color = inputFieldOutline.color.FromHex(inputFieldOutlineInactiveColor);
			}
		}

		/// <summary>
		/// With both phone prefabs listening, the orientation check lets only one of them respond;
		/// the IsPopupActive check keeps an already visible page from being shown again.
		/// </summary>
		public void HandleSC(ParentDashboardPasswordTimerExpiredSC command)
		{
			if (!IsPopupActive && IsOrientationCurrentWithPrefabType())
			{
				Show();
			}
		}

		/// <summary>
		/// Landscape left or right matches a landscape prefab and Portrait matches a portrait one.
		/// Any other orientation, such as PortraitUpsideDown, matches neither, so the page does not
		/// appear then.
		/// </summary>
		private bool IsOrientationCurrentWithPrefabType()
		{
			if(((Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight) && isLandscapePrefab) || (Screen.orientation == ScreenOrientation.Portrait && !isLandscapePrefab))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// The timer listener is registered here and removed in OnDestroy, so the page reacts to
		/// expiry for as long as it exists.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			Transmitter.instance.AddListener<ParentDashboardPasswordTimerExpiredSC>(HandleSC);
			OrientationManager.Instance.SetInitialOrientation();
			Transmitter.instance.Send(new ChangeShellPanelSC(false));
		}

		private void OnDestroy()
		{
			Transmitter.instance.RemoveListener<ParentDashboardPasswordTimerExpiredSC>(HandleSC);
		}

		/// <summary>
		/// The flag comes from the loader: true for the tablet and phone landscape prefabs, false
		/// for phone portrait. Lookups come first because HideInfoText, the button wiring and Hide
		/// all use the found components.
		/// </summary>
		public void InitPasswordPage(bool isLandscapePrefab)
		{
			this.isLandscapePrefab = isLandscapePrefab;
			m_backButton = GetComponentByName<Button>(BACK_BTN_NAME);
			m_continueButton = GetComponentByName<Button>(CONTINUE_BTN_NAME);
			m_forgotPasswordButton = GetComponentByName<Button>(FORGOT_PASSWORD_BTN_NAME);
			m_infoText = GetComponentByName<TextMeshProUGUI>(INFO_TXT_NAME);
			m_infoTextTranslation = GetComponentByName<TextToTranslate_ParentDashboard>(INFO_TXT_NAME);
			m_passwordTextField = GetComponentByName<InputField>(PASSWORD_TXT_FIELD_NAME);
			m_contentCamera = GetComponentByName<Camera>(CONTENT_CAMERA);
			inputFieldOutline = GetComponentByName<Image>(INPUTFIELD_OUTLINE_OBJECT_NAME);
			HideInfoText();
			SetUpButtonListeners();
			Hide();
		}

		/// <summary>
		/// Searches every descendant, including inactive ones and the root itself, and returns T
		/// from the first Transform whose name matches. If that object has no T, the result comes
		/// from GetComponent. If no name matches, it logs a warning and returns default(T), which
		/// is null for component types.
		/// </summary>
		public T GetComponentByName<T>(string p_objectName)
		{
			Transform[] transforms = transform.GetComponentsInChildren<Transform>(true);
			foreach (Transform childTransform in transforms)
			{
				if (childTransform.name == p_objectName)
				{
					return childTransform.GetComponent<T>();
				}
			}
			Debug.LogWarning("No object name " + p_objectName + " was found in " + transform.name);
			return default(T);
		}

		private void SetUpButtonListeners()
		{
			m_backButton.onClick.AddListener(OnBackButtonClicked);
			m_continueButton.onClick.AddListener(OnContinueClicked);
			m_forgotPasswordButton.onClick.AddListener(OnForgotPasswordClicked);
		}

		private void OnForgotPasswordClicked()
		{
			Transmitter.instance.Send(new ShowMessageSC("Popup", "ForgotPassword", "Popup_ForgotPassword"));
		}

		/// <summary>
		/// Goes to the location UserDataManager holds, or to the student homepage when that is null
		/// or empty.
		/// </summary>
		private void OnBackButtonClicked()
		{
			string userGoToLocation = UserDataManager.instance.GetUserGoToLocation();
			if(string.IsNullOrEmpty(userGoToLocation))
			{
				Transmitter.instance.Send(new NavigationEventRequestedSC(STUDENT_HOMEPAGE_LOCATION));
			}
			else
			{
				Transmitter.instance.Send(new NavigationEventRequestedSC(userGoToLocation));
			}
		}

		/// <summary>
		/// The text is passed on before the field is cleared, so validation gets what the user
		/// typed while the field empties at once.
		/// </summary>
		private void OnContinueClicked()
		{
			HideInfoText();
			if (m_passwordTextField != null)
			{
				ValidatePassword(m_passwordTextField.text);
				m_passwordTextField.text = string.Empty;
			}
			else
			{
				Debug.LogError("No component was referenced to password input field");
			}
		}

		/// <summary>
		/// The indicator is switched off by FinishOnPasswordValidated on both the success and the
		/// error callback.
		/// </summary>
		private void ValidatePassword(string p_password)
		{
			LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
			UserDataManager.instance.MasterUserData.ValidatePassword(p_password, OnPasswordValidated, OnPasswordValidatedError);
		}

		private void ShowInfoText(string errorMessage)
		{
			m_infoText.gameObject.SetActive(true);
			m_infoText.text = errorMessage;
			// The text is set before the translation refresh runs, so it works on the new message.
			m_infoTextTranslation.RefreshDumpKeyAndTranslate();
		}

		private void HideInfoText()
		{
			m_infoText.gameObject.SetActive(false);
		}

		/// <summary>
		/// Hiding tells the webview controller that all popups are gone. It also broadcasts the
		/// hidden command, which ParentDashboardPasswordTimer uses to reset its idle clock.
		/// </summary>
		public void Hide()
		{
			HideInfoText();
			ChangePasswordPageState(false);
			UnityWebviewController.instance.HandleSC(new AllPopupsDestroyedSC());
			Transmitter.instance.Send(new ParentDashboardPasswordPopupHiddenSC());
		}

		public void Show()
		{
			UnityWebviewController.instance.HandleSC(new PopupInstantiatedSC());
			ChangePasswordPageState(true);
		}

		/// <summary>
		/// Please use it only for external objects that already rely on this pages state
		/// Do NOT use it in order to just quickly 'hide' this page - use the Hide() method instead
		/// </summary>
		public bool IsPopupActive
		{
			get
			{
				return m_contentCamera != null && m_contentCamera.gameObject != null && m_contentCamera.gameObject.activeInHierarchy;
			}
		}

		/// <summary>
		/// Only the Canvas, CanvasScaler, GraphicRaycaster and content camera are switched, so the
		/// GameObject stays active and Update keeps running while hidden. IsPopupActive reads the
		/// camera's state.
		/// </summary>
		private void ChangePasswordPageState(bool p_show)
		{
			GetComponent<Canvas>().enabled = p_show;
			GetComponent<CanvasScaler>().enabled = p_show;
			GetComponent<GraphicRaycaster>().enabled = p_show;

			if (m_contentCamera != null)
			{
				m_contentCamera.gameObject.SetActive(p_show);
			}
		}

		/// <summary>
		/// Only a payload with valid set hides the page; otherwise the page stays up with the wrong
		/// password message.
		/// </summary>
		private void OnPasswordValidated(ValidatePassword p_payload)
		{
			if (p_payload.valid)
			{
				Hide();
			}
			else
			{
				ShowInfoText(WRONG_PASSWORD_ERROR_MESSAGE);
			}
			FinishOnPasswordValidated();
		}

		private void OnPasswordValidatedError(IEndpointError error)
		{
			Debug.LogError("OnPasswordValudatedError returned with an error: " + error);
			ShowInfoText(EMPTY_PASSWORD_ERROR_MESSAGE);
			FinishOnPasswordValidated();
		}

		private void FinishOnPasswordValidated()
		{
			LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
		}
	}
}
