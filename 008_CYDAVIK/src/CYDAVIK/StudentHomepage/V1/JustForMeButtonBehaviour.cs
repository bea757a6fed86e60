/*
 * A homepage button shown only when the payload's just-for-me info has show_button set. It
 * navigates by button_link, with the offline link mapped to the OfflineContentInit id. Its label
 * is a template with the current user's first name filled in, refreshed on enable, on
 * TranslationToggledSC and on UserDataUpdatedSC. For the offline link it shows the offline
 * placeholder objects and builds an avatar with AvatarMaker, which gets this object as its
 * IAvatarWebService. For any other link it downloads the user's avatar image from the CDN into the
 * background image.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

using CYDAVIK.Avatar.V1;
using CYDAVIK.Avatar.V1.Interface;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Utils;

using CYDAVIK.WebServices.V1;

namespace CYDAVIK.StudentHomepage.V1
{
    using UserDataManager = CYDAVIK.DalneTia.UserData.UserDataManager;

    public class JustForMeButtonBehaviour : StudentHomepageButtonBehaviour, IAvatarWebService
    {
        protected Transform offlineFallbackCharacterTransform;
        protected Transform offlineMaskTransform;
        protected Transform offlineCharacterTransform;
        protected Transform offlineBackgroundImageTransform;

        public override bool isPayloadValid
        {
            get { return (payload != null && payload.m_justForMeInfo != null && payload.m_justForMeInfo.show_button); }
        }

        public override string navPendingId
        {
            get
            {
                if (isPayloadValid)
                {
                    return payload.m_justForMeInfo.button_link;
                }
                return base.navPendingId;
            }
        }

        public override string jsonParams
        {
            get
            {
                if (isPayloadValid)
                {
                    // construct an array of params
                    return "[\"" + payload.m_justForMeInfo.button_link + "\"]";
                }

                return base.jsonParams;
            }
        }

        public override string navigationId
        {
            get
            {
                if (isPayloadValid && payload.m_justForMeInfo.show_button)
                {
                    // The offline link is not itself a navigation id, so it maps to
                    // OfflineContentInit; SetAvatarImage uses the same link to choose the offline
                    // avatar path.
                    if (payload.m_justForMeInfo.button_link == "JustForMeOffline")
                    {
                        return "OfflineContentInit";
                    }
                    return payload.m_justForMeInfo.button_link;
                }
                return base.navigationId;
            }
        }

        public override void Init(MarketLocation location)
        {
            base.Init(location);
            // base.Init runs before the validity check, so the base setup happens even for a
            // button that is then hidden.
            if (isPayloadValid)
            {
                InitJustForMe();
            }
            else
            {
                SetActiveSelf(false);
            }
        }

        void OnEnable()
        {
            UpdateLabelForUser();
        }

        void Awake()
        {
          // Listeners are added in Awake and removed in OnDestroy, so the label also updates while
          // the button is disabled.
          Transmitter.instance.AddListener<CYDAVIK.Core.Synapse.V1.TranslationToggledSC>(HandleSC);
          Transmitter.instance.AddListener<UserDataUpdatedSC>(HandleSC);
        }

        void OnDestroy()
        {
          Transmitter.instance.RemoveListener<CYDAVIK.Core.Synapse.V1.TranslationToggledSC>(HandleSC);
          Transmitter.instance.RemoveListener<UserDataUpdatedSC>(HandleSC);
        }

        public void HandleSC(CYDAVIK.Core.Synapse.V1.TranslationToggledSC sc)
        {
            UpdateLabelForUser();
        }

        public void HandleSC(UserDataUpdatedSC sc)
        {
            UpdateLabelForUser();
        }

        private void UpdateLabelForUser()
        {
            var iUserDataManager = UserDataManager.instance;
            if (iUserDataManager == null)
            {
                Debug.LogWarning("No instance of UserDataManager");
                return;
            }

            var studentAccount = iUserDataManager.GetCurrentUser();
            if (studentAccount == null)
            {
                Debug.LogWarning("AccountData has not been set");
                return;
            }

            if (view == null)
            {
                Debug.LogWarning("view has not been set");
                return;
            }

            var buttonLabel = view.GetButtonViewText();
            // m_formattedLabel holds what this method last wrote. If the view still shows that
            // text, the stored template is reused; any other text, such as a new translation,
            // becomes the new template. Without this, formatting would run on an already formatted
            // label.
            if (m_formattedLabel != null && buttonLabel == m_formattedLabel)
            {
                buttonLabel = m_labelTemplate;
            }
            else
            {
                m_labelTemplate = buttonLabel;
            }

            // Formats only when the name is not already present; for example, the template "{0}
            // picks" becomes "<first name> picks".
            if (!buttonLabel.Contains(studentAccount.m_firstname))
            {
                buttonLabel = string.Format(buttonLabel, studentAccount.m_firstname);
            }
            m_propetries.m_buttonLabel = buttonLabel;
            m_formattedLabel = buttonLabel;

            view.SetButtonViewText(m_propetries.m_buttonLabel);
        }

        private string m_labelTemplate;
        private string m_formattedLabel;

        private void InitJustForMe()
        {
            m_propetries.m_linkType = LinkType.UNITY;
            UpdateLabelForUser();

            // These paths must exist under the view. The avatar methods below rely on all four
            // transforms, so the lookups happen before SetAvatarImage.
            offlineFallbackCharacterTransform = view.transform.Find("CharacterPlaceholder/FallbackCharacter");
            offlineMaskTransform = view.transform.Find("CharacterPlaceholder/Mask");
            offlineCharacterTransform = offlineMaskTransform.Find("CharacterLimiter/Character");
            offlineBackgroundImageTransform = view.transform.Find("ButtonPlaceholder/ButtonBordersBackgroundLimiter/OfflineBackground");
            SetAvatarImage();
        }

        private void SetAvatarImage()
        {
            var iUserDataManager = UserDataManager.instance;
            if (iUserDataManager == null)
            {
                Debug.LogWarning("No instance of UserDataManager");
                return;
            }
            var studentAccount = iUserDataManager.GetCurrentUser();
            if (studentAccount == null)
            {
                Debug.LogWarning("AccountData has not been set");
                return;
            }

            if (payload.m_justForMeInfo.button_link == "JustForMeOffline")
            {
                SetAvatarDefaults();
                UpdateOfflineGameObjects(true);

                // With avatar items, the fallback character is hidden and the composed one is
                // built asynchronously. Without them, the composed character is hidden and the
                // fallback stays visible.
                if (payload.m_justForMeInfo.button_avatar != null)
                {
                    offlineFallbackCharacterTransform.gameObject.SetActive(false);
                    var avatarMaker = new AvatarMaker(this);
                    var itemsPayload = (payload.m_justForMeInfo).button_avatar as IAvatarItemsPayload;
                    avatarMaker.GetAvatar(itemsPayload, OnAvatarMakerComplete);
                }
                else
                {
                    offlineCharacterTransform.gameObject.SetActive(false);
                }
            }
            else
            {
                UpdateOfflineGameObjects(false);

                // Online path: the URL is the CDN root plus the user's m_avatar path, the sprite
                // pivot is its centre, and the result goes into the background image.
                var properties = new LoadWebAssetRequest<Sprite>();
                properties.m_url = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnRootUrl) + CYDAVIK.DalneTia.UserData.UserDataManager.instance.GetCurrentUser().m_avatar;
                properties.m_callback = SetAvatarImageCallback;
                properties.m_pivot = new Vector2(0.5f, 0.5f);

                WebServicesWrapper.instance.GetAsset(properties);
            }
        }

        private void SetAvatarDefaults()
        {
            var inputDefaults = (payload.m_justForMeInfo).default_items;
            if (inputDefaults == null)
            {
                Debug.LogError("Default avatar items null.");
                return;
            }
            // These are static AvatarDefaults fields shared by every user of that class; only the
            // pants or shirt entries present in the payload overwrite them.
            if (inputDefaults.m_pants != null)
            {
                AvatarDefaults.PANTS_IMAGE_PATH = inputDefaults.m_pants.GetPath();
                AvatarDefaults.PANTS_OFFSET = inputDefaults.m_pants.GetOffset();
                AvatarDefaults.PANTS_PIVOT = inputDefaults.m_pants.GetPivot();
            }
            if (inputDefaults.m_shirt != null)
            {
                AvatarDefaults.SHIRT_IMAGE_PATH = inputDefaults.m_shirt.GetPath();
                AvatarDefaults.SHIRT_OFFSET = inputDefaults.m_shirt.GetOffset();
                AvatarDefaults.SHIRT_PIVOT = inputDefaults.m_shirt.GetPivot();
            }
        }

        private void OnAvatarMakerComplete(AvatarData avatarData)
        {
            // Size and offset are scaled by 0.44. A 500 by 400 avatar becomes 220 by 176, and an
            // offset of (10, 20) moves the image by (4.4, -8.8), since y is flipped.
            const float COMPOSITE_AVATAR_RATIO_OVER_HIGH_END_DEVICE_RATIO = 0.44f;

            var avatarTexture = Sprite.Create(avatarData.texture, new Rect(0f, 0f, avatarData.texture.width, avatarData.texture.height), Vector2.zero);
            var imgFlexible = offlineCharacterTransform.GetComponent<Image>();

            imgFlexible.rectTransform.sizeDelta =
                new Vector2(avatarData.width, avatarData.height) * COMPOSITE_AVATAR_RATIO_OVER_HIGH_END_DEVICE_RATIO;

            // The first anchored position is kept, so each later avatar is offset from the same
            // start instead of stacking its offset on the previous one.
            initialPositionVector2 = initialPositionVector2 ?? imgFlexible.rectTransform.anchoredPosition;

            imgFlexible.rectTransform.anchoredPosition = initialPositionVector2.Value + (new Vector2(avatarData.offset.x, -avatarData.offset.y) * COMPOSITE_AVATAR_RATIO_OVER_HIGH_END_DEVICE_RATIO);
            imgFlexible.sprite = avatarTexture;
            // Fades the image to full opacity over one second.
            imgFlexible.DOFade(1, 1);
        }

        void SetAvatarImageCallback(bool isSuccess, Sprite sprite, LoadWebAssetRequest<Sprite> request)
        {
            if (isSuccess)
            {
                m_backgroundImage.sprite = sprite;
            }
            else
            {
                Debug.LogWarning("Could not find avatar texture.");
            }
        }

        void UpdateOfflineGameObjects(bool value)
        {
            // The plain character image and the offline objects always take opposite states.
            m_characterImage.enabled = !value;
            offlineBackgroundImageTransform.gameObject.SetActive(value);
            offlineFallbackCharacterTransform.gameObject.SetActive(value);
            offlineMaskTransform.gameObject.SetActive(value);
            offlineCharacterTransform.gameObject.SetActive(value);
        }

        private Vector2? initialPositionVector2;

        public void GetTexture(string url, System.Action<bool, Texture2D, string> callback)
        {
            var properties = new LoadWebAssetRequest<Texture2DReadable>();

            // Texture URLs are relative to the content CDN root, not the root used for the avatar
            // image. The caller's callback travels in the request under textureCallback.
            var contentUrl = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + url;
            properties.m_url = contentUrl;
            properties.m_callback = OnTextureReceived;
            properties.AddCallbackParams("textureCallback", new object[] { callback });

            WebServicesWrapper.instance.GetAsset(properties);
        }

        private void OnTextureReceived(bool success, Texture2DReadable receivedTexture, LoadWebAssetRequest<Texture2DReadable> request)
        {
            // The caller's callback travels inside the request parameters. On failure it is
            // called with no texture.
            var callback = (System.Action<bool, Texture2D, string>)request.GetParams("textureCallback")[0];
            if (success)
            {
                callback(success, receivedTexture.texture, request.m_url);
            }
            else
            {
                Debug.LogErrorFormat("There was an error downloading the Avatar Texture: {0}.", request.m_url);
                callback(false, null, request.m_url);
            }
        }
    }
}
