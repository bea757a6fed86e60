/*
 * Fills the About Me page with the current user's name and avatar when the page wakes. The name is
 * written into a child text object named by USER_NAME. The avatar is requested from the web
 * services as a sprite at the CDN root URL plus the user's avatar path, and the callback puts it
 * into a child image named by AVATAR_IMAGE. Both steps stop with a warning if the user data
 * manager or the current user is missing. After the base page handles received asset data, the
 * loading indicator is hidden.
 */
using CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.V1;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Pages.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.UI.V1;
using TMPro;

namespace CYDAVIK.DalneTia.AboutMe
{
    public class AboutMeLandingPage : BasePageWithParameters
    {
        private const string AVATAR_IMAGE = "Avatar";
        private const string USER_NAME = "Username";
        private const string SAVE_MY_PROGRESS_BUTTON_NAME = "SaveProgress";

        /// <summary>
        /// Each reference is found by child name on first use and then reused. Inactive children
        /// are not searched, because GetComponentsInChildren is called without includeInactive.
        /// </summary>
        private Image m_avatarImage;
        private TextMeshProUGUI m_userNameText;

        protected override void Awake()
        {
            base.Awake();
            SetAvatarName();
            SetAvatarImage();
        }

        private void SetAvatarName()
        {
            UserDataManager mgr = UserDataManager.instance;

            if (mgr == null)
            {
                Debug.LogWarning("No instance of UserDataManager");
                return;
            }

            AccountData currentUser = mgr.GetCurrentUser();

            if (currentUser == null)
            {
                Debug.LogWarning("AccountData has not been set");
                return;
            }

            if (m_userNameText == null)
            {
                // Every match is assigned, so if several children share the name, the last one
                // found is used.
                TextMeshProUGUI[] userNameTexts = transform.GetComponentsInChildren<TextMeshProUGUI>();

                foreach (TextMeshProUGUI text in userNameTexts)
                {
                    if (text.name == USER_NAME)
                    {
                        m_userNameText = text;
                    }
                }
            }

            if (m_userNameText != null)
            {
                m_userNameText.text = mgr.GetUserName();
            }
            else
            {
                Debug.LogWarning("Could not find Gameobject with Text for user name");
            }
        }

        private void SetAvatarImage()
        {
            UserDataManager mgr = UserDataManager.instance;

            if (mgr == null)
            {
                Debug.LogWarning("No instance of UserDataManager");
                return;
            }

            AccountData currentUser = mgr.GetCurrentUser();

            if (currentUser == null)
            {
                Debug.LogWarning("AccountData has not been set");
                return;
            }

            LoadWebAssetRequest<Sprite> request = new LoadWebAssetRequest<Sprite>();
            // The avatar path is joined straight onto the CDN root, so any separator between them
            // must already be in one of the two strings.
            request.m_url = WebServices.V1.WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnRootUrl) + UserDataManager.instance.GetCurrentUser().m_avatar;
            request.m_callback = SetAvatarImageCallback;
            // The pivot is the centre of the sprite.
            request.m_pivot = new Vector2(0.5f, 0.5f);
            // The request finishes later. The image is set in SetAvatarImageCallback, and a failed
            // load only logs a warning.
            WebServicesWrapper.instance.GetAsset<Sprite>(request);
         }

        private void SetAvatarImageCallback(bool isSuccess, Sprite sprite, LoadWebAssetRequest<Sprite> request)
        {
            if (isSuccess)
            {
                Image[] images = transform.GetComponentsInChildren<Image>();

                if (m_avatarImage == null)
                {
                    foreach (Image image in images)
                    {
                        if (image.name == AVATAR_IMAGE)
                        {
                            m_avatarImage = image;
                        }
                    }
                }

                if (m_avatarImage != null)
                {
                    m_avatarImage.sprite = sprite;
                }
                else
                {
                    Debug.LogWarning("Could not find Gameobject with Image for the avatar");
                }
            }
            else
            {
                Debug.LogWarning("Could not find avatar texture.");
            }
        }

        protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> response)
        {
            base.OnReceivedData(response);
            CYDAVIK.UI.V1.LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }
    }
}
