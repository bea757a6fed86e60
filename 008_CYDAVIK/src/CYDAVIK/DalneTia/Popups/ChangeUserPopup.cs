/*
 * Family account switcher popup. On show it loads a layout prefab chosen by scene, hides itself
 * behind a progress indicator and requests the family list. When the list arrives, it labels the
 * account master's fixed button, builds one avatar button for each other member, and downloads
 * each distinct avatar URL once, applying the sprite to every Image that shares it. A click stores
 * the chosen member in m_currentAccount, then either switches at once or opens the password popup,
 * whose GetPasswordSC reply comes back into ChangeUser. The switch closes the popup before the
 * server answers. The response handler then updates user data on success and always requests
 * navigation.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.UnityAudio.V1;

using CYDAVIK.DalneTia.UserData;
using CYDAVIK.WebServices;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.StudentHomepage.V1;

using CYDAVIK.DalneTia.Scenes;
using CYDAVIK.DalneTia.Webview;
using UnityEngine.SceneManagement;
using System;
using CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.DalneTia.Shell;
using CYDAVIK.DalneTia.TeacherLanding;

namespace CYDAVIK.DalneTia.Popups
{
    /// <summary>
    /// Added at runtime to each child avatar button, so the click handler and CheckActiveUser can
    /// read back which family member the button stands for.
    /// </summary>
    public class ChangeUserPopupData : MonoBehaviour
    {
        public FamilyMember m_userData;
    }

    public class ChangeUserPopup : ELAWindow
    {
        private const string PREFAB_PATH_UNITY = "Popup_ChangeUser_NonFullscreen";
        private const string PREFAB_PATH_WEBVIEW = "Popup_ChangeUser_Fullscreen";
        private const string PREFAB_PATH_AVATAR_BUTTON = "AvatarButton_Changeuser";
        private const string WEBVIEW_SCENE_NAME = "GenericEmptyWebview";
        private const string CHANGE_USER_ENDPOINT = "user_change";
        private const string GET_FAMILY_ENDPOINT = "user_get_family_info";

        public static ChangeUserPopup instance { get; private set; }

        public const string ADDITIONAL_CONTENT_NAME = "Popups/ChangeUserPopUpAdditionalContent";

        List<Transform> m_childUsers = new List<Transform>();

        Button m_parentButton;

        FamilyMember m_parentUser;
        FamilyMember m_currentAccount;
        GetFamilyPayload m_getFamilyPayload;

        /// <summary>
        /// Maps an avatar URL to every Image waiting for that sprite, so one download fills all
        /// avatars sharing the URL; cleared on each rebuild.
        /// </summary>
        Dictionary<string, List<Image>> m_imagePath = new Dictionary<string, List<Image>>();

        public bool m_PreventDoubleCall;

        private bool IsWebViewScene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == WEBVIEW_SCENE_NAME;

        /// <summary>
        /// The listeners live from Awake to OnDestroy, so user data updates, password replies and
        /// navigation reach the popup only while it exists.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            Transmitter.instance.AddListener<UserDataUpdatedSC>(HandleSC);
            Transmitter.instance.AddListener<GetPasswordSC>(HandleSC);
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(HandleSC);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Transmitter.instance.RemoveListener<UserDataUpdatedSC>(HandleSC);
            Transmitter.instance.RemoveListener<GetPasswordSC>(HandleSC);
            Transmitter.instance.RemoveListener<NavigationEventRequestedSC>(HandleSC);
        }

        void Start()
        {
            // Asks the other message windows to hide while this popup is up.
            Transmitter.instance.Send(new HideAllMessageWindowsSC(this));
        }


        /// <summary>
        /// Any navigation request closes this popup immediately, skipping the normal close path,
        /// and announces that popups are gone.
        /// </summary>
        public void HandleSC(NavigationEventRequestedSC command)
        {
            Transmitter.instance.Send(new AllPopupsDestroyedSC());
            CloseWindowImediately();
        }

        public override void InitAndShowWidow(string title, string message, string windowsStyle, Action<string> externalCallBack, List<string> lables, List<Texture2D> images, bool blockClose = true)
        {

            // The window stays invisible (alpha 0) behind the spinner until the family request
            // answers; InitAndShowWindowOnComplete reverses both.
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
            GetComponent<CanvasGroup>().alpha = 0;

            if (IsWebViewScene)
            {
                InitPrefabBySceneType();
            }
            else
            {
                InitPrefabByDeviceType();
            }

            m_additionalContentJson = ADDITIONAL_CONTENT_NAME;

            base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, blockClose);
            // The request goes out after the prefab is in place, so m_parentButton has already
            // been found when UpdateUserInformation runs on the response.
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<GetFamilyPayload>>(
                GET_FAMILY_ENDPOINT,
                null,
                InitAndShowWindowOnComplete,
                null,
                null,
                2);
        }

        void InitAndShowWindowOnComplete(CYDAVIKWebServicesResponse<GetFamilyPayload> p_response)
        {
            // A null payload is stored as is; UpdateUserInformation then builds no buttons, but
            // the window is still revealed below.
            this.m_getFamilyPayload = p_response.m_payload;
            UpdateUserInformation();
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

            GetComponent<CanvasGroup>().alpha = 1;
        }
        private void InitPrefabBySceneType()
        {
            InstantiatePrefab(PREFAB_PATH_WEBVIEW);
        }

        private void InitPrefabByDeviceType()
        {
            InstantiatePrefab(PREFAB_PATH_UNITY);
        }

        private void InstantiatePrefab(string prefabName)
        {
            Transform originTransform = Resources.Load<Transform>(prefabName);
            Transform instTransform = UnityEngine.Object.Instantiate(originTransform);
            instTransform.SetParent(transform);

            // Runs after parenting so the new prefab's parent avatar button is among the children
            // searched; UpdateUserInformation and CheckActiveUser read m_parentButton later.
            FindButtons();

            // Temporily hidden parent button for CN Market.

            if (MarketAndLanguage.GetMarketInfoString() == "CN")
            {
                m_parentButton.transform.parent.gameObject.SetActive(false);
            }
        }

        public override void SendCustomEvent(bool p_hasCustomEvent)
        {
            // Ignores the argument and always reports a custom event to the base class.
            base.SendCustomEvent(true);
        }
        private void FindButtons()
        {
            // The last child button whose name contains the parent avatar name wins; if none
            // matches, m_parentButton keeps its earlier value.
            Button[] buttons = GetComponentsInChildren<Button>();
            if (buttons != null)
            {
                foreach (Button button in buttons)
                {
                    if (button.gameObject.name.Contains("AvatarButton_ChangeuserParent"))
                        m_parentButton = button;
                }
            }
        }

        /// <summary>
        /// For a password-protected parent, the password popup opens only when someone else is
        /// signed in, so clicking the already active parent does nothing. Without a password the
        /// click goes through ChangeUser, which for the same user only closes the popup.
        /// </summary>
        void OnParentUserButtonClick()
        {
            m_currentAccount = m_parentUser;
            if (m_currentAccount.m_requires_password)
            {
                if (UserDataManager.instance.GetCurrentUser().m_id != m_currentAccount.m_id)
                {
                    WindowsManager.instance.OpenPasswordPopup(new GetPasswordSC(null), RequiredPasswordType.CHANGE_USER, false);
                }
            }
            else
            {
                ChangeUser();
            }
        }

        /// <summary>
        /// p_childId is the button's index in m_childUsers, captured when the button was built.
        /// Clicking the member who is already signed in is ignored.
        /// </summary>
        void OnChildrenUserButtonClick(int p_childId)
        {
            m_currentAccount = m_childUsers[p_childId].GetComponent<ChangeUserPopupData>().m_userData;
            if (UserDataManager.instance.GetCurrentUser().m_id == m_currentAccount.m_id)
            {
                return;
            }
            if (m_currentAccount.m_requires_password)
            {
                if (UserDataManager.instance.GetCurrentUser().m_id != m_currentAccount.m_id)
                {
                    WindowsManager.instance.OpenPasswordPopup(new GetPasswordSC(null), RequiredPasswordType.CHANGE_USER, false);
                }
            }
            else
            {
                ChangeUser();
            }
        }

        public void ChangeUser(string szPassword="")
        {
            // m_currentAccount must already hold the target, set by a click handler; the password
            // path passes the typed password in through HandleSC(GetPasswordSC).
            string szUserId = m_currentAccount.m_id;
            string szUserPassword = szPassword;

            Dictionary<string, string> arguments = new Dictionary<string, string>();
            // Builds a JSON-style array of two strings, e.g. ["42","pw"]. The values are
            // concatenated with quotes and backslashes escaped.
            arguments.Add("arguments", "[" + '"' + EscapeJsonString(szUserId) + '"' + "," + '"' + EscapeJsonString(szUserPassword) + '"' + "]");
            m_PreventDoubleCall = false;

            // The request is sent only for a different user; either way the popup closes at the
            // end, before the response arrives.
            if (UserDataManager.instance.GetCurrentUser().m_id != szUserId)
            {
                WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<UserDataModel>>(CHANGE_USER_ENDPOINT, arguments, OnChangeUser, null, null, 2);
            }

            if (StudentHomepageControl.instance != null && UserDataManager.instance.GetCurrentUser().m_id != szUserId)
            {
                // Marks the student homepage as mid-switch; OnChangeUser clears the mark.
                StudentHomepageControl.instance.m_changingUser = true;
            }

            OnCloseButtonClick();
        }

        /// <summary>
        /// Null becomes an empty string. Backslashes are doubled before quotes are escaped, so the
        /// backslash added for a quote is not doubled again: 1"2 becomes 1\"2, while the reverse
        /// order would give 1\\"2.
        /// </summary>
        private static string EscapeJsonString(string p_value)
        {
            if (p_value == null)
            {
                return string.Empty;
            }
            return p_value.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        void OnChangeUser(CYDAVIKWebServicesResponse<UserDataModel> p_type)
        {
            Debug.LogWarning("-------OnChangeUser (CYDAVIKWebServicesResponse<UserDataModel> p_type)");
            // Session state is reset first, whatever the result.
            LastSessionControl.instance.ChangeUser();

            if (p_type.m_success)
            {
                // Only a successful response carrying user info updates the stored user and
                // rebuilds the shell.
                if (p_type.m_payload != null && p_type.m_payload.m_userInfo != null)
                {
                    UserDataManager.instance.UpdateUserDataModel(p_type.m_payload);
                    Shell.Shell.instance.Regenerate();
                }
                else
                {
                    Debug.LogError("Change user fail payload is null");
                }
            }
            else
            {
                Debug.LogError("Change User fail");
            }

            // Navigation to the user's destination is requested even when the switch failed.
            Transmitter.instance.Send(new NavigationEventRequestedSC(UserDataManager.instance.GetUserGoToLocation(), null, false));
            if (StudentHomepageControl.instance != null)
            {
                StudentHomepageControl.instance.m_changingUser = false;
            }
        }

        public void HandleSC(UserDataUpdatedSC command)
        {
            UpdateUserInformation();
        }


        /// <summary>
        /// Reply from the password popup opened by a click handler; the target is the
        /// m_currentAccount stored before that popup opened.
        /// </summary>
        public void HandleSC(GetPasswordSC command)
        {
            ChangeUser(command.m_password);
        }

        public override void OnWindowButtonPressed(string buttonName)
        {
            // Every press is reported to analytics first. Child avatars are not handled here; they
            // use the listeners added in UpdateUserInformation.
            AnalyticsReportClick(buttonName);
            switch (buttonName)
            {
                case "LogoutButton":
                    OnLogoutButtonClick();
                    break;
                case "AvatarButton_ChangeuserParent":
                    OnParentUserButtonClick();
                    break;
                case "CloseButton":
                    OnCloseButtonClick();
                    break;
                default:
                    break;
            }
        }

        void UpdateUserInformation()
        {
            // With no signed-in user, nothing is rebuilt. Otherwise m_currentAccount is reset to
            // the signed-in user on each call.
            if (UserDataManager.instance.GetCurrentUser() == null)
            {
                Debug.LogWarning("UserDataManager.instance.GetCurrentUser () == null");
                return;
            }

            TextMeshProUGUI accountUsername = m_parentButton.transform.Find("Username").GetComponent<TextMeshProUGUI>();
            Image accountAvatarImage = m_parentButton.transform.Find("Avatar/Mask/Image").GetComponent<Image>();
            m_currentAccount = ParseUserDataModelToFamilyMember(UserDataManager.instance.GetCurrentUser());

            m_imagePath.Clear();
            int count = 0;
            bool isParentSameAsChild = false;

            // Without family data, the old buttons and labels stay and the selection markers are
            // not refreshed.
            if (m_getFamilyPayload != null && m_getFamilyPayload.m_member_info != null)
            {
                GridLayoutGroup childrenAvatarButtons = GetComponentInChildren<GridLayoutGroup>();
                foreach (Transform child in childrenAvatarButtons.transform)
                {
                    Destroy(child.gameObject);
                }
                m_childUsers.Clear();

                foreach (FamilyMember user in m_getFamilyPayload.m_member_info)
                {
                    // The URL is built even for an empty avatar; the download check below tests
                    // m_avatar itself.
                    string path = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnRootUrl) + "/" + user.m_avatar;

                    // The account master fills the fixed parent button and becomes m_parentUser;
                    // everyone else gets a new child button.
                    if (accountUsername != null && user.m_id == UserDataManager.instance.GetAccountMasterID())
                    {
                        accountUsername.text = user.m_firstname;
                        m_parentUser = user;

                        // A URL already registered already has a download pending, so the Image is
                        // added and this member's request is skipped.
                        if (m_imagePath.ContainsKey(path))
                        {
                            m_imagePath[path].Add(accountAvatarImage);
                            continue;
                        }
                        else
                        {
                            m_imagePath.Add(path, new List<Image> { accountAvatarImage });
                        }

                    }
                    else
                    {

                        Transform originTransform = Resources.Load<Transform>(PREFAB_PATH_AVATAR_BUTTON);
                        Transform instTransform = UnityEngine.Object.Instantiate(originTransform);
                        // Passing false keeps the prefab's local transform under the grid instead
                        // of its world position.
                        instTransform.SetParent(childrenAvatarButtons.transform, false);

                        Image avatarImage = instTransform.Find("Avatar/Mask/Image").GetComponent<Image>();
                        // A repeated URL sets isParentSameAsChild, so this pass finishes the
                        // button and then skips the download. It is set for any earlier member
                        // sharing the URL, parent or child.
                        if (m_imagePath.ContainsKey(path))
                        {
                            m_imagePath[path].Add(avatarImage);
                            isParentSameAsChild = true;
                        }
                        else
                        {
                            m_imagePath.Add(path, new List<Image> { avatarImage });
                        }

                        TextMeshProUGUI childUsernametext = instTransform.Find("Username").GetComponent<TextMeshProUGUI>();
                        childUsernametext.text = user.m_firstname;
                        m_childUsers.Add(instTransform);

                        instTransform.gameObject.AddComponent<ChangeUserPopupData>();
                        // tt is a fresh local on each pass, so each listener captures its own
                        // index: the third child button gets tt = 2, matching m_childUsers[2].
                        int tt = m_childUsers.IndexOf(instTransform);
                        Button childAvatarButton = (instTransform).gameObject.GetComponent<Button>();
                        childAvatarButton.onClick.AddListener(delegate { this.OnChildrenUserButtonClick(tt); });
                        instTransform.GetComponent<ChangeUserPopupData>().m_userData = user;

                        count++;

                        if (isParentSameAsChild)
                        {
                            isParentSameAsChild = false;
                            continue;
                        }
                    }

                    // One request per distinct URL; GetAssetCallback fills every Image listed
                    // under it in m_imagePath.
                    if (user.m_avatar != string.Empty && user.m_avatar != null)
                    {
                        LoadWebAssetRequest<Sprite> metadata = new LoadWebAssetRequest<Sprite>();
                        metadata.m_url = path;
                        metadata.m_callback = GetAssetCallback;
                        WebServicesWrapper.instance.GetAsset(metadata);
                    }
                }


                CheckActiveUser();
            }
        }

        void GetAssetCallback(bool isSucess, Sprite loadedSprite, LoadWebAssetRequest<Sprite> loadRequestResponse)
        {
            // The response is matched by its URL. A result whose URL was cleared by a later
            // rebuild finds no entry and is dropped. Failures only log.
            if (isSucess == true)
            {
                if (m_imagePath.TryGetValue(loadRequestResponse.m_url, out List<Image> avatarImages))
                {
                    foreach (Image avatarImage in avatarImages)
                    {
                        avatarImage.sprite = loadedSprite;
                    }
                }
            }
            else
            {
                Debug.Log("Avatar not found");
            }
        }

        void CheckActiveUser()
        {
            // A parent account marks the parent button. A child account marks the child button
            // whose stored member id matches. Any other account type leaves all markers as they
            // are.
            GameObject parentSelectedIndicator = m_parentButton.transform.Find("Selected").gameObject;

            if (UserDataManager.instance.GetCurrentUser().m_accountType == "parent")
            {
                parentSelectedIndicator.SetActive(true);
                for (int i = 0; i < m_childUsers.Count; i++)
                {
                    m_childUsers[i].Find("Selected").gameObject.SetActive(false);
                }
            }
            else if (UserDataManager.instance.GetCurrentUser().m_accountType == "child")
            {
                parentSelectedIndicator.SetActive(false);
                for (int i = 0; i < m_childUsers.Count; i++)
                {
                    GameObject childSelectedIndicator = m_childUsers[i].Find("Selected").gameObject;
                    childSelectedIndicator.SetActive(false);

                    ChangeUserPopupData playerItemData = m_childUsers[i].GetComponent<ChangeUserPopupData>();

                    if (playerItemData && playerItemData.m_userData != null &&
                        UserDataManager.instance.GetCurrentUser().m_id == playerItemData.m_userData.m_id)
                    {
                        childSelectedIndicator.gameObject.SetActive(true);
                    }
                }
            }
        }

        public void OnCloseButtonClick()
        {
            // This also runs at the end of ChangeUser, so a switch made in TeacherLanding is
            // reported here too.
            if (SceneManager.GetActiveScene().name == "TeacherLanding")
            {
                TeacherLandingAnalytics analytics = new TeacherLandingAnalytics();
                analytics.SendAnalyticsChangeUserLogoutPrompt(false);
            }

            CloseWindow();
        }

        public override void CloseWindow()
        {
            // Hides the spinner on every close, so closing before the family list arrives doesn't
            // leave it showing.
            base.CloseWindow();
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }

        void OnLogoutButtonClick()
        {
            WindowsManager.instance.OpenLogoutConfirmation();
        }

        /// <summary>
        /// Copies the signed-in account into the FamilyMember shape used for comparisons; a null
        /// account logs and yields null.
        /// </summary>
        private FamilyMember ParseUserDataModelToFamilyMember(AccountData p_user)
        {
            if (p_user == null)
            {
                Debug.LogError("User cannot be null");
                return null;
            }

            return new FamilyMember()
            {
                m_avatar = p_user.m_avatar,
                m_firstname = p_user.m_firstname,
                m_gender = p_user.gender,
                m_id = p_user.m_id,
                m_requires_password = p_user.m_passwordRequired,
                m_type_of_user = p_user.m_accountType
            };
        }
    }
}
