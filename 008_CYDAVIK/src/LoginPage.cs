/*
 * Drives the login screen. It wires named child buttons and input fields to handlers, checks that
 * email and password are filled, and sends a login request over the Transmitter message bus. Awake
 * builds the name-to-handler map and subscribes to login-error, end-session and native-back
 * messages. Start then looks up the UI children, so the map must exist before Start runs, and
 * OnDestroy unsubscribes. HandleParameters fills per-link analytics names, which click handlers
 * log when present. Validation and server errors both write to one shared error label, which is
 * retranslated after each change, and the loading indicator is shown while a request runs and
 * hidden on error.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.DalneTia.Popups;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Analytics.V1;
using CYDAVIK.AppSession.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Pages.V1;
using Core.Localization.LinguaFranca.Runtime;
using TMPro;

using CustomAnalyticsEvent = CYDAVIK.Analytics.V1.CustomAnalyticsEvent;

public class LoginPage : BasePageWithParameters
{
    /// <summary>
    /// Holds analytics link names for the tracked buttons. Each constant is the parameter key read
    /// in HandleParameters, and each field stays null when its key is absent, which makes
    /// SendClickAnalytics skip logging.
    /// </summary>
    struct LoginAnalyticsData
    {
        public const string LOGIN_JSON = "login_linkname";
        public string m_login;
        public const string PASSWORD_JSON = "password_linkname";
        public string m_forgotPassword;
        public const string LEARN_MORE_JSON = "learn_more_linkname";
        public string m_learnMore;
        public const string BACK_JSON = "back_linkname";
        public string m_back;
    }

    /// <summary>
    /// Debug builds prefill the login and password fields with these values in Start.
    /// </summary>
    const string LOGIN = "tester@login.example";
    const string PASSWORD = "<test-password>";
    const string HANDLE_PARAMETERS_ANALYTICS = "analytics";
    const string SUBSCRIPTION_SCENE_NAME = "SubscriptionPage";
    const int LOGO_WIDTH_STANDARD = 414;
    const int LOGO_HEIGHT_STANDARD = 78;
    const int LOGO_WIDTH_HIGH = 828;
    const int LOGO_HEIGHT_HIGH = 156;

    LoginAnalyticsData m_analyticsData;
    InputField m_loginText;
    InputField m_passwordText;
    TextMeshProUGUI m_errorText;
    Image m_logoImage;
    /// <summary>
    /// Maps a child GameObject name to its click handler; SetupButtons only hooks up buttons whose
    /// exact name is a key here.
    /// </summary>
    Dictionary<string, Action> m_childActions;

    protected override void Awake()
    {
        base.Awake();

        // Built here rather than in Start because SetupButtons reads it during Start. A child
        // whose name contains "Button" but is missing from this map only produces a warning.
        m_childActions = new Dictionary<string, Action>()
        {
            { "LoginButton", OnLoginButtonClicked},
            { "ForgotPasswordButton", OnForgotPasswordClicked},
            { "LearnMoreButton", OnLearnMoreClicked},
            { "BackButton", OnBackButtonClicked},
            { "TermsButton", OnTermsClicked},
            { "PrivacyButton", OnPrivacyClicked},
            { "GoToButton", OnGoToCNSchool}
        };

        // Each subscription here has a matching RemoveListener in OnDestroy, so adding a message
        // type means updating both places.
        Transmitter.instance.AddListener<LoginErrorSC>(HandleSC);
        Transmitter.instance.AddListener<EndSessionSC>(HandleSC);
        Transmitter.instance.AddListener<NativeBackButtonPressedSC>(HandleSC);
    }

    void OnGoToCNSchool()
    {
        Transmitter.instance.Send<NavigationEventRequestedSC>(new NavigationEventRequestedSC("/school", null));
    }

    protected override void OnDestroy()
    {
        Transmitter.instance.RemoveListener<LoginErrorSC>(HandleSC);
        Transmitter.instance.RemoveListener<EndSessionSC>(HandleSC);
        Transmitter.instance.RemoveListener<NativeBackButtonPressedSC>(HandleSC);

        base.OnDestroy();
    }

    protected override void Start()
    {
		// These setup calls must run before the debug prefill below, because the prefill writes
		// through m_loginText and m_passwordText, which SetupTextInputs assigns.
		SetupButtons();
		SetupTextInputs();
		SetupErrorText();
		SetupLogoImage();
        if (Debug.isDebugBuild)
        {
            m_loginText.text = LOGIN;
            m_passwordText.text = PASSWORD;
        }
        StartCoroutine( waitThenTurnOffIndicator() );
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Logs the page-view event each time the page is enabled, not only on first load.
        AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@login:loginPag"));
    }

    /// <summary>
    /// For some odd reason if the showProgress is sent immediately to hide the screen it will not animate
    /// We need to give the shell a chance to change to the splash screen context before removing the loading indicator
    /// </summary>
    IEnumerator<WaitForSeconds> waitThenTurnOffIndicator()
	{
		yield return new WaitForSeconds(0.5f);
		LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
	}

    void SetupButtons()
    {
        // Finds descendants whose name contains "Button", then matches each exact GameObject name
        // against m_childActions.
        List<Transform> children = transform.FindChildrenWithPartialName("Button", true);
        foreach (Transform child in children)
        {
            // Declared inside the loop, so each listener lambda captures its own handler rather
            // than the last one found.
            Action buttonAction;
            if (m_childActions.TryGetValue(child.gameObject.name, out buttonAction))
            {
                Button childButton = child.GetComponent<Button>();
                if (childButton != null)
                {
                    childButton.onClick.AddListener(() =>
                    {
                        buttonAction();
                    });
                }
            }
            else
            {
                Debug.LogWarningFormat("No actions exist to be mapped to Button {0}", child.gameObject.name);
            }
        }
    }

    void SetupTextInputs()
    {
        // Every InputField found gets the shared change listener, even one not stored below; only
        // the exact names InputFieldEmail and InputFieldPassword are kept in fields.
        List<Transform> children = transform.FindChildrenWithPartialName("InputField", true);
        foreach (Transform child in children)
        {
            InputField textChild = child.GetComponent<InputField>();
            if (textChild != null)
            {
                textChild.onValueChanged.AddListener(OnTextValueChanged);

                switch (child.gameObject.name)
                {
                    case "InputFieldEmail":
                        m_loginText = textChild;
                        break;
                    case "InputFieldPassword":
                        m_passwordText = textChild;
                        break;
                    default:
                        Debug.LogWarningFormat("No variables exist for InputField {0}", child.gameObject.name);
                        break;
                }
            }
        }
    }

    void SetupErrorText()
    {
        // Keeps the first ErrorText child that has a TextMeshProUGUI and retranslates its initial
        // text.
        List<Transform> children = transform.FindChildrenWithName("ErrorText", true);
        foreach (Transform child in children)
        {
            TextMeshProUGUI text = child.GetComponent<TextMeshProUGUI>();
            if (text != null)
            {
                m_errorText = text;
                if(m_errorText.GetComponent<TextToTranslate_Login>() != null)
                {
                    m_errorText.GetComponent<TextToTranslate_Login>().RefreshDumpKeyAndTranslate();
                }
                break;
            }
        }
    }

    //Logo_login
    void SetupLogoImage()
    {   
        List<Transform> children = transform.FindChildrenWithName("logo", true);
        foreach (Transform child in children)
        {
            Image image = child.GetComponent<Image>();
            if (image != null)
            {
                m_logoImage = image;
                break;
            }
        }

        // The localized logo is loaded only for the international market and only when a logo
        // Image was found; other markets keep the prefab's logo.
        if (m_logoImage != null && MarketAndLanguage.GetMarketLocation() == MarketLocation.INTERNATIONAL)
        {
            StartCoroutine(LoadLogo());
        }
    }

    void OnLoginButtonClicked()
    {
        // The click is logged before validation, so failed attempts are counted too.
        SendClickAnalytics(m_analyticsData.m_login);
        if (!CheckIfLoginParametersIsValid())
        {
            return;
        }

        // The indicator shown here is hidden again by HandleSC(LoginErrorSC); CallLoginSC carries
        // the raw field text.
        LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
        Transmitter.instance.Send<CallLoginSC>(new CallLoginSC(m_loginText.text, m_passwordText.text));
    }

    void OnTextValueChanged(string changedValue)
    {
        // Revalidates only while an error is already shown, so the message updates or clears as
        // the user types, but typing never raises a new error. Example: after the empty-password
        // error, typing one character into the password field clears the label.
        if (m_errorText.text != string.Empty)
        {
            CheckIfLoginParametersIsValid();
        }
    }

    public void HandleSC(LoginErrorSC command)
    {
        // One specific code gets its own message, and every other code falls back to the
        // incorrect-credentials message. The English text is then passed through the translation
        // component.
        if (command.m_code == 100304)
        {
            m_errorText.text = "This account can't be logged into with a mobile device.";
        }
        else
        {
            m_errorText.text = "The email address or password you have entered is incorrect.";
        }
        if (m_errorText.GetComponent<TextToTranslate_Login>() != null)
        {
            m_errorText.GetComponent<TextToTranslate_Login>().RefreshDumpKeyAndTranslate();
        }
        // Hides the indicator that OnLoginButtonClicked showed so the user can try again.
        LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
    }

    public void OnTermsClicked()
    {
        Transmitter.instance.Send<NavigationEventRequestedSC>(new NavigationEventRequestedSC("TermsAndConditionsOutsidePaywall", null));
    }

    public void OnPrivacyClicked()
    {
        Transmitter.instance.Send<NavigationEventRequestedSC>(new NavigationEventRequestedSC("PrivacyPolicyOutsidePaywall", null));
    }

    public void HandleSC(EndSessionSC command)
    {
        // Shows the indicator when the session ends; this page does not hide it again itself.
        LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
    }

    bool CheckIfLoginParametersIsValid()
    {
        // The checks run from most to least specific (both empty, then email, then password), so
        // only one message is shown. Example: with the email filled and the password empty, the
        // method sets the password message and returns false.
        if (String.IsNullOrEmpty(m_loginText.text) && String.IsNullOrEmpty(m_passwordText.text))
        {
            m_errorText.text = "Please enter an email address and password.";
            if (m_errorText.GetComponent<TextToTranslate_Login>() != null)
            {
                m_errorText.GetComponent<TextToTranslate_Login>().RefreshDumpKeyAndTranslate();
            }
            return false;
        }
        if (String.IsNullOrEmpty(m_loginText.text))
        {
            m_errorText.text = "Please enter an email address.";
            if (m_errorText.GetComponent<TextToTranslate_Login>() != null)
            {
                m_errorText.GetComponent<TextToTranslate_Login>().RefreshDumpKeyAndTranslate();
            }
            return false;
        }
        if (String.IsNullOrEmpty(m_passwordText.text))
        {
            m_errorText.text = "Please enter a password.";
            if (m_errorText.GetComponent<TextToTranslate_Login>() != null)
            {
                m_errorText.GetComponent<TextToTranslate_Login>().RefreshDumpKeyAndTranslate();
            }
            return false;
        }

        // Clearing the label on success also stops OnTextValueChanged from revalidating until
        // another error appears.
        m_errorText.text = string.Empty;
        return true;
    }

    void OnForgotPasswordClicked()
    {
        SendClickAnalytics(m_analyticsData.m_forgotPassword);

        WindowsManager.instance.OpenForgotPassword();
    }

    void OnLearnMoreClicked()
    {
        SendClickAnalytics(m_analyticsData.m_learnMore);
        // The external page opens only through the age-gate callback.
        WindowsManager.instance.OpenAgeGate(() =>
        {
            Application.OpenURL("https://www.learning-portal.example/school");
        });
    }

    void OnBackButtonClicked()
    {
        SendClickAnalytics(m_analyticsData.m_back);

        // The destination page name is NonMemberHomePage with the current market info string
        // appended.
        Transmitter.instance.Send<NavigationEventRequestedSC>(new NavigationEventRequestedSC("NonMemberHomePage" + MarketAndLanguage.GetMarketInfoString(),null,false));
    }


    public void HandleSC(NativeBackButtonPressedSC command)
    {
        // The device back button takes the same path as the on-screen back button, including its
        // click analytics.
        OnBackButtonClicked();
    }

    public override void HandleParameters(Dictionary<string, string> dynamic_parameters)
    {
        // Starts from a fresh struct, so links missing from these parameters end up null rather
        // than keeping values from an earlier call.
        m_analyticsData = new LoginAnalyticsData();
        m_analyticsData.m_login = GetLinkName(LoginAnalyticsData.LOGIN_JSON, dynamic_parameters);
        m_analyticsData.m_forgotPassword = GetLinkName(LoginAnalyticsData.PASSWORD_JSON, dynamic_parameters);
        m_analyticsData.m_learnMore = GetLinkName(LoginAnalyticsData.LEARN_MORE_JSON, dynamic_parameters);
        m_analyticsData.m_back = GetLinkName(LoginAnalyticsData.BACK_JSON, dynamic_parameters);
    }

    string GetLinkName(string key, Dictionary<string, string> dynamic_parameters)
    {
        string ret = null;
        // TryGetValue sets ret to null when the key is absent, so a missing link name yields null.
        dynamic_parameters.TryGetValue(key, out ret);
        return ret;
    }

    void SendClickAnalytics(string linkName)
    {
        if (!string.IsNullOrEmpty(linkName))
        {
            AnalyticsReceiver.instance.LogClickEvent(linkName);
        }
    }

    System.Collections.IEnumerator LoadLogo()
    {
        // Builds a path into the application archive of the form assets/locales/<ISO language
        // code>/Logo/Logo_login.png, using the current localized language.
        string device_path = "jar:file://" + Application.dataPath + "!/assets/";
        string filePath = System.IO.Path.Combine(device_path, "locales");
        filePath = System.IO.Path.Combine(filePath, LanguageConverter.ToIsoCode(TranslationManager.instance.localizedLanguage));
        filePath = System.IO.Path.Combine(filePath, "Logo/Logo_login.png");

        Texture2D t2 = null;
        if (filePath.Contains("://"))
        {
            WWW www = new WWW(filePath);
            yield return www;
            t2 = www.CreateTexture(false, TextureFormat.ARGB32, false);
        }
        // The sprite covers the whole texture with a centered pivot, and the logo object is turned
        // on only when a texture was created.
        if(t2 != null)
        {
            t2.wrapMode = TextureWrapMode.Clamp;
            m_logoImage.sprite = Sprite.Create(t2, new Rect(0, 0, t2.width, t2.height), new Vector2(0.5f, 0.5f));
            m_logoImage.gameObject.SetActive(true);
        }
    }
}
