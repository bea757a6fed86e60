/*
 * Project-specific window manager that turns Transmitter messages into popups. Login exit,
 * password-gated scenes, named popup keys, library login, the age gate and expired time limits
 * each open their window through the WindowsManager singleton. It also shifts newly shown message
 * windows right to clear the shell's navigation bar, and leaves the base hide-all and all-closed
 * hooks empty. Listeners are added in Awake and removed in OnDestroy.
 */
using CYDAVIK.DalneTia.Shell;
using CYDAVIK.DalneTia.Scenes;
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CYDAVIK.DalneTia.Popups
{
    public class ELAWindowsManager : WindowsManager
    {
        readonly string m_webviewSceneName;

        delegate void m_delegatePopup();
        /// <summary>
        /// The popup keys that OpenPopupSC senders use, each to the WindowsManagerExtensions opener.
        /// </summary>
        readonly Dictionary<string, m_delegatePopup> m_popupMap = new Dictionary<string, m_delegatePopup> {
            { "POPUP_OFFLINE_WARNING", () => instance.OpenOfflineWarning() },
            { "POPUP_ONLINE_WARNING", () => instance.OpenOnlineWarning() },
            { "POPUP_ERROR_OCCURED", () => instance.OpenErrorOccured() },
            { "POPUP_FEATURE_UNAVAILABLE", () => instance.OpenFeatureUnavailable() },
            { "POPUP_FEATURE_UNAVAILABLE_DEVICE", () => instance.OpenFeatureUnavailableDevice() },
            { "POPUP_ACCOUNT_UNAVAILABLE", () => instance.OpenAccountUnavailable() },
            { "POPUP_END_SESSION_CONFIRM", () => instance.OpenEndSessionConfirmation() }
        };

        private bool IsWebViewScene
        {
            get { return SceneManager.GetActiveScene().name == m_webviewSceneName; }
        }

        protected override void Awake()
        {
            base.Awake();
            Transmitter.instance.AddListener<BackToLoginSC>(HandleSC);
            Transmitter.instance.AddListener<LoadSceneRequiresPasswordSC>(HandleSC);
            Transmitter.instance.AddListener<OpenPopupSC>(HandleSC);
            Transmitter.instance.AddListener<OpenLibraryLoginSC>(HandleSC);
            Transmitter.instance.AddListener<OpenAgeGateSC>(HandleSC);
            Transmitter.instance.AddListener<UserTimeLimitExpiredSC>(HandleSC);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Transmitter.instance.RemoveListener<BackToLoginSC>(HandleSC);
            Transmitter.instance.RemoveListener<LoadSceneRequiresPasswordSC>(HandleSC);
            Transmitter.instance.RemoveListener<OpenPopupSC>(HandleSC);
            Transmitter.instance.RemoveListener<OpenLibraryLoginSC>(HandleSC);
            Transmitter.instance.RemoveListener<OpenAgeGateSC>(HandleSC);
            Transmitter.instance.RemoveListener<UserTimeLimitExpiredSC>(HandleSC);
        }

        /// <summary>
        /// Left empty, so HideAllMessageWindowsSC, such as the one ChangeUserPopup sends on start,
        /// hides nothing through this manager.
        /// </summary>
        protected override void OnHideAllMessageWindowsReceived(HideAllMessageWindowsSC command)
        {
        }

        protected override void OnShowMessageReceived(ShowMessageSC command, GameObject wndObj)
        {
            // In the webview scene, windows keep their position.
            if (IsWebViewScene)
            {
                return;
            }

            RectTransform wndPanel = wndObj.GetComponent<RectTransform>();
            RectTransform wndContent = wndObj.GetComponentInChildren<RectTransform>();

            Transform inTransform = null;
            if (wndPanel != null)
            {
                inTransform = wndPanel.Find("Content/UIPanel");
            }
            else if (wndContent != null)
            {
                inTransform = wndContent.Find("Content/UIPanel");
            }

            if (inTransform != null)
            {
                RectTransform rectTransform = inTransform.GetComponent<RectTransform>();
                // The shift applies only when the shell exists and is active and the command
                // doesn't opt out. Half the bar width is added to the current x: a 200-wide bar
                // moves the panel by +100.
                if (rectTransform != null && Shell.Shell.instance != null && !command.ignoreShellOffsetX && Shell.Shell.instance.isActive)
                {
                    rectTransform.localPosition = new Vector2(rectTransform.localPosition.x + Shell.Shell.instance.navBarWidth / 2, rectTransform.localPosition.y);
                }
            }
        }

        protected override void OnAllWindowsClose()
        {
        }

        public void HandleSC(UserTimeLimitExpiredSC command)
        {
            // The expired popup opens only when no webview video is playing, the webview isn't
            // loading, neither the extend nor the disable-confirmation popup is open, and the user
            // is outside the parent section.
            if (UnityWebviewController.instance.GetWebviewStatus() != WebviewStatus.WebviewVideo &&
                !UnityWebviewController.instance.isLoading &&
                !WindowsManager.instance.ContainsOpenWindow(typeof(UserTimeLimitExtendTimePopup)) &&
                !WindowsManager.instance.ContainsOpenWindow(typeof(UserTimeLimitDisableTimeLimitConfirmationPopup)) &&
                !ELASceneChecker.IsInParentSection())
            {
                WindowsManager.instance.OpenUserTimeLimitExpiredPopup();
            }
        }

        public void HandleSC(BackToLoginSC command)
        {
            WindowsManager.instance.OpenEndSessionConfirmation();
        }

        public void HandleSC(LoadSceneRequiresPasswordSC command)
        {
            // Navigation that started in the Settings scene asks for the settings password; any
            // other scene asks for the parents password.
            if (string.Compare(command.m_navigationEventRequestedSC.m_originalSceneName, "Settings") == 0)
            {
                WindowsManager.instance.OpenPasswordPopup(command.m_navigationEventRequestedSC, RequiredPasswordType.SETTINGS);
            }
            else
            {
                WindowsManager.instance.OpenPasswordPopup(command.m_navigationEventRequestedSC, RequiredPasswordType.PARENTS);
            }
        }

        public void HandleSC(OpenPopupSC command)
        {
            if (m_popupMap.ContainsKey(command.m_popup))
            {
                m_popupMap[command.m_popup]();
            }
        }

        public void HandleSC(OpenLibraryLoginSC command)
        {
            // Uses the manager carried by the command rather than the singleton.
            command.m_windowsManager.OpenLibraryLogin();
        }

        public void HandleSC(OpenAgeGateSC command)
        {
            WindowsManager.instance.OpenAgeGate(command.m_callBack);
        }
    }
}
