/*
 * Base MonoBehaviour for a student homepage button. It exposes the button's settings from a
 * serialized properties asset through virtual properties, so subclasses can replace those values
 * with data from the shared homepage payload. A click logs an analytics event and then, depending
 * on the link type, either sends a navigation event or requests activity group info and fills a
 * category popup created on first use. Tap-and-hold plays localized rollover audio. Subclasses
 * call StartDownloadBackgroundImage to fetch images from the CDN, and each texture it creates is
 * tracked and destroyed on the next Init or when the object is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UnityAudio.V1;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Classroom.V1;
using CYDAVIK.Core.Utils.V2;

namespace CYDAVIK.StudentHomepage.V1
{
    public class StudentHomepageButtonBehaviour : MonoBehaviour
    {
        protected const string LOCALIZATION_CONTEXT = "student_homepage";

        /// <summary>
        /// Serialized settings asset; each virtual property below reads from it unless a subclass
        /// overrides the property.
        /// </summary>
        [SerializeField]
        protected StudentHomepageItemPropetries m_propetries;

        [SerializeField]
        protected Image m_backgroundImage;
        [SerializeField]
        protected Image m_characterImage;

		/// <summary>
		/// Created on the first activity group click and reused afterwards.
		/// </summary>
		protected CategoryPopUp m_activityGroupPopup;

		private const string GET_ACTIVITYGROUP_INFO = "activitygroup_getactivityinfo";

        public virtual List<Sprite> backgroundSprites
        {
            get
            {
                return m_propetries.m_backgroundSprites;
            }
        }

        public virtual List<Sprite> characterSprites
        {
            get
            {
                return m_propetries.m_characterSprites;
            }
        }

        public virtual List<Sprite> additionalBackgrounds
        {
            get
            {
                return m_propetries.m_additionalBackdrounds;
            }
        }

        public virtual List<CharacterSpriteWithOffset> additionalCharacters
        {
            get
            {
                return m_propetries.m_additionalCharacters;
            }
        }

        public virtual bool isTapAnimated
        {
            get { return m_propetries.m_animateTap; }
        }

        public virtual int carouselDotNumber
        {
            get { return m_propetries.m_carouselDotNumber; }
        }

        public virtual bool enabledArrows
        {
            get
            {
                // Reads the serialized dot count directly, not the virtual carouselDotNumber, so
                // the arrows follow the asset even when a subclass counts pages from the payload;
                // e.g. 2 gives true and 1 gives false.
                return m_propetries.m_carouselDotNumber > 1;
            }
        }

        public virtual string ticketText
        {
            get
            {
                return m_propetries.m_ticketText;
            }
        }

        public virtual string buttonLabel
        {
            get
            {
                return m_propetries.m_buttonLabel;
            }
        }

        public virtual string audioID
        {
            get
            {
                return m_propetries.m_audioID;
            }
        }

        public virtual string analyticsId
        {
            get { return m_propetries.m_analyticsId; }
        }

        public virtual string navigationId
        {
            get { return m_propetries.m_navigationId; }
        }

        public virtual string groupActivityName
        {
            get { return m_propetries.m_groupActivityName; }
        }

        public virtual string navPendingId
        {
            get
            {
                return m_propetries.m_navPendingId;
            }
        }

        public virtual string jsonParams
        {
            get
            {
                return m_propetries.m_jsonParams;
            }
        }

        public virtual string gateNavigationURL
        {
            get
            {
                return m_propetries.m_gateNavigationURL;
            }
        }

        public virtual AnalyticsEventTypeEnum eventType
        {
            get
            {
                return m_propetries.m_eventType;
            }
        }

        public virtual LinkType linkType
        {
            get
            {
                return m_propetries.m_linkType;
            }
        }

        public StudentHomepageInfoPayload payload
        {
            get
            {
                // Static payload held by StudentHomepageControl, so every button reads the same
                // data.
                return StudentHomepageControl.homepagePayload;
            }
        }

        public virtual bool isPayloadValid
        {
            get
            {
                // False here, so base buttons use only serialized values; subclasses decide when
                // the shared payload holds their data.
                return false;
            }
        }

        /// <summary>
        /// Assigned from outside; subclasses cast it to the scrollable view to read the current
        /// carousel page.
        /// </summary>
        public StudentHomepageButtonView view { get; set; }







        public virtual void Init(MarketLocation location)
        {
            // Destroys textures from earlier downloads before a subclass rebuilds its images.
            ClearTextures();
        }

        public void OnDestroy()
        {
            ClearTextures();
        }

        private void ClearTextures()
        {
            // Textures created at runtime are Unity objects that stay in memory until destroyed,
            // so each tracked texture is destroyed before the list is emptied.
            foreach (var t in _textures)
            {
                Destroy(t);
            }
            _textures.Clear();
        }

        public virtual void ChangeSprites(KeyValuePair<string, string> spriteNames)
        {

        }

        public virtual void OnClickHandler()
        {
            Debug.Log("StudentHomepageButtonBehaviour.OnClickHandler()");
            ProcessNavigation();
        }

        public void TapAndHoldHandler()
        {
            PlayAudio();
        }

        protected virtual void ProcessNavigation()
        {
            // The click is logged first, even when navigationId is empty and no navigation
            // follows; it uses the serialized analytics id, not the virtual analyticsId property.
            AnalyticsReceiver.instance.LogClickEvent(m_propetries.m_analyticsId);

            if (!String.IsNullOrEmpty(navigationId))
            {
                // NATIVE and UNITY both send the same navigation event; any other link type only
                // logs an error.
                switch (linkType)
                {
                    case LinkType.NATIVE:
                        Navigate(navigationId);
                        break;
                    case LinkType.UNITY:
                        Navigate(navigationId);
                        break;
                    case LinkType.ACTIVITY_GROUP:
                        NavigateActivityGroup(navigationId);
                        break;
                    default:
                        Debug.LogError("Link type is wrong!");
                        break;
                }
            }
        }

        private void Navigate(string navigationID)
        {
            Transmitter.instance.Send(new NavigationEventRequestedSC(navigationID));
        }


        private void NavigateActivityGroup(string navigationID)
        {

            // Unity's overloaded bool test is false both when the popup was never created and when
            // it has been destroyed, so a new popup is made in either case.
            if (!m_activityGroupPopup)
            {
                m_activityGroupPopup = CategoryPopUp.Create(StudentHomepageControl.homepageInstance.transform);

                Vector3 pos = m_activityGroupPopup.transform.localPosition;
                // Forces local z to 0 so the popup sits at its parent's depth.
                pos.z = 0f;
                m_activityGroupPopup.transform.localPosition = pos;
            }
            var parameters = new Dictionary<string, string>()
            {
                {"arguments", jsonParams},
            };
            // Sends jsonParams as the "arguments" field; the typed response is passed to
            // OnGroupInfoRequestComplete.
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<ActivityGroupInfoPayload>>(GET_ACTIVITYGROUP_INFO, parameters, OnGroupInfoRequestComplete, null, null, 2);
        }

        public void OnGroupInfoRequestComplete(CYDAVIKWebServicesResponse<ActivityGroupInfoPayload> jsonPayload)
        {
            Debug.Log("OnGroupInfoRequestComplete ==> " + jsonPayload);
            CYDAVIKWebServicesResponse<ActivityGroupInfoPayload> activityGroupInfoPayload = jsonPayload;
            // Fills the popup made in NavigateActivityGroup with the returned payload and the
            // group name, running as a coroutine on this button.
            StartCoroutine(m_activityGroupPopup.Initialize(activityGroupInfoPayload.m_payload, groupActivityName));
        }

        private void PlayAudio()
        {
            // Nothing plays when the audio id is empty; otherwise the id is used as a localized
            // key in the "StudentHomepage" context on the rollover audio group.
            if (!String.IsNullOrEmpty(audioID))
            {
                var soundConfigParamObject = new SoundConfigParamObject
                {
                    m_isLocalized = true,
                    m_localizedKey = audioID,
                    m_localizationContext = "StudentHomepage",
                    m_groupType = AudioGroupType.ROLLOVER_AUDIO,
                };

                UnityAudioPlayerLocalized.instance.PlaySound(soundConfigParamObject);
            }
        }

        protected void StartDownloadBackgroundImage(string iconUrl, Image targetImage)
        {
            StartCoroutine(DownloadBackgroundImage(iconUrl, targetImage));
        }

        protected IEnumerator DownloadBackgroundImage(string iconUrl, Image targetImage)
        {
            if (string.IsNullOrEmpty(iconUrl))
            {
                targetImage.sprite = null;
                yield return false;
            }
            // A leading "artwork" is removed together with the character after it, eight
            // characters in all, e.g. "artwork/pics/a.png" becomes "pics/a.png"; otherwise a
            // single leading slash is dropped.
            if (iconUrl.StartsWith("artwork"))
            {
                iconUrl = iconUrl.Substring(8);
            }
            else if (iconUrl.StartsWith("/"))
            {
                iconUrl = iconUrl.Substring(1);
            }

            // Gets the CDN root for the "real_cdn_root_url" key, and a slash is appended so the
            // relative path joins under it.
            var webPath = WebServicesWrapper.instance.GetDomainWithKey("real_cdn_root_url") + "/";

            if (!string.IsNullOrEmpty(iconUrl) && targetImage != null)
            {
                string url = System.IO.Path.Combine(webPath, iconUrl);
				// Only starts the download when a path remains after trimming and there is an
				// image to fill.
				StartCoroutine(DownloadImageCoroutine(url, targetImage));
            }
        }

		private IEnumerator DownloadImageCoroutine(string url, Image targetImage)
		{
			// Hidden while loading, so the old sprite isn't shown in the meantime.
			targetImage.enabled = false;

			using (WWW www = new WWW(url))
			{
				// Waits for the request to finish and then one more frame before reading the
				// result.
				yield return www;
				yield return null;

				// On error it logs and returns before the final re-enable, so the image stays
				// hidden.
				if (!string.IsNullOrEmpty(www.error))
				{
					Debug.LogError(www.error + "    Image url: " + url);
					yield break;
				}

				Texture2D previewImage = LoadTextureFromWwwWithoutMipmaps(www);
				if (previewImage != null)
				{
					// The sprite covers the whole texture with a centred pivot at one pixel per
					// unit; the colour is set to white so the texture shows without a tint.
					targetImage.sprite = Sprite.Create(previewImage, new Rect(0, 0, previewImage.width, previewImage.height), new Vector2(0.5f, 0.5f), 1.0f);
					targetImage.color = Color.white;
				}
			}

			targetImage.enabled = true;
		}

        /// <summary>
        /// Holds each texture created from a download until ClearTextures destroys it.
        /// </summary>
        private readonly List<Texture2D> _textures = new List<Texture2D>();

        private Texture2D LoadTextureFromWwwWithoutMipmaps(WWW www)
        {
			Texture2D texture = www.CreateTexture(false, TextureFormat.ARGB32, false);
            // Registered right away so ClearTextures can destroy it on the next Init or on
            // destroy.
            _textures.Add(texture);
            return texture;
        }

        public void SetActiveSelf(bool value)
        {
            // Toggles the object three levels up the hierarchy, and SetActive is only called when
            // the state actually changes.
            Transform parentRoot = transform.parent.parent.parent;

            if (parentRoot.gameObject.activeSelf != value)
            {
                parentRoot.gameObject.SetActive(value);
            }
        }
    }
}
