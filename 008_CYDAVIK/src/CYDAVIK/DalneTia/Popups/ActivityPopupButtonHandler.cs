/*
 * Fills one activity button in the activities popup from an ActivityGroupInfo handed to
 * Initialize: label text, a star icon and count from the play count, a rollover sound preloaded
 * under an id built from the activity id, and an icon fetched over HTTP from the content root.
 * Awake must run first, because Initialize and the icon download build paths from the content root
 * URL it reads. Initialize also wires the pointer handler, so a hold plays the preloaded sound and
 * a tap logs an analytics click and then sends a navigation request for the activity URL.
 */
using CYDAVIK.Analytics.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.DalneTia.AnimalPages;
using CYDAVIK.Classroom.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;
using BestHTTP;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.DalneTia.Popups
{
    /// <summary>
    /// Handle taps on the Activity Buttons
    /// </summary>
    [ButtonHandlerClass("ActivityPopupButton")]
    public class ActivityPopupButtonHandler : ButtonHandler
    {
        private const string ACTIVITY_KEY = "cid";
        private const string AUDIO_PREFIX = "activity_popup_";

        //Private members
        private string m_contentURL = "";
        private ActivityGroupInfo m_activityInfo;
        private string m_audioID = "";

        //Serialized Fields
        [SerializeField] private Image m_activityImage = null;
        [SerializeField] private TextMeshProUGUI m_activityText = null;
        [SerializeField] private Image m_starImage = null;
        [SerializeField] private TextMeshProUGUI m_starLabel = null;
        [SerializeField] private List<Sprite> m_starIcons = new List<Sprite>();

        protected override void Awake()
        {
            base.Awake();
            // Read once per button; the sound clip path and the icon URL are both built as this
            // root plus "/" plus a relative path.
            m_contentURL = WebServicesWrapper.instance.GetDomainWithKey("real_cdn_root_url");
        }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="data">Activity group info</param>
        public void Initialize(ActivityGroupInfo data)
        {
            m_activityInfo = data;

            //In the current dev payload this info will be nulled
            if (!string.IsNullOrEmpty(m_activityInfo.m_iconLabel))
            {
                m_activityText.text = m_activityInfo.m_iconLabel;
            }
            else
            {
                m_activityText.text = m_activityInfo.m_name;
            }
            
            //We can show the star here
            /*
                1 = 1 
                2 = 2
                3 - infinity = 3
            */
            if (m_activityInfo.m_playCount > 0)
            {
                m_starLabel.text = m_activityInfo.m_playCount.ToString();

                if (m_activityInfo.m_playCount == 1)
                {
                    m_starImage.sprite = m_starIcons[1];
                }
                else if (m_activityInfo.m_playCount == 2)
                {
                    m_starImage.sprite = m_starIcons[2];
                }
                else if (m_activityInfo.m_playCount >= 3)
                {
                    m_starImage.sprite = m_starIcons[3];
                }
            }
            
            //Load the sound
            m_audioID = AUDIO_PREFIX + m_activityInfo.m_id.ToString();
            // With activity id 42 the sound id is "activity_popup_42", the same id OnTapAndHold
            // plays, so the hold sound depends on this preload.
            var soundConfig = new SoundConfigParamObject();
            soundConfig.m_uniqueId = m_audioID;
            soundConfig.m_pathToClip = m_contentURL + "/" + m_activityInfo.m_sound;
            soundConfig.m_isPlayOnAwake = false;
            soundConfig.m_groupType = AudioGroupType.ROLLOVER_AUDIO;

            UnityAudioPlayerController.instance.PreloadSound(soundConfig);

            // Hold and tap are wired only here, after m_activityInfo and m_audioID are set, which
            // OnButtonTap and OnTapAndHold both read.
            m_pointerEventHandler.OnHoldAction += OnTapAndHold;
            m_pointerEventHandler.OnTapAction += OnButtonTap;

            DownloadIconViaHTTP(m_activityInfo.m_icon);
        }

        /// <summary>
        /// Download the icon via http for performance
        /// </summary>
        /// <param name="iconPath">Icon path</param>
        private void DownloadIconViaHTTP(string iconPath)
        {
            // A null icon path sends no request, so the prefab's image stays as it is.
            if (iconPath != null)
            {
                string url = m_contentURL;
                url += "/" + iconPath;
                // Collapses a doubled artwork segment, e.g. "root/artwork" plus "artwork/x.png"
                // gives "root/artwork/x.png".
                url = url.Replace("/artwork/artwork", "/artwork");
                var request = new HTTPRequest(new Uri(url), OnIconDownloadComplete);
                request.Send();
            }

        }
        
        /// <summary>
        /// Callback for download complete
        /// </summary>
        private void OnIconDownloadComplete(HTTPRequest originalRequest, HTTPResponse response)
        {
            // Any request state other than Finished leaves the image untouched; only a finished
            // but unsuccessful response hides it.
            if (originalRequest.State == HTTPRequestStates.Finished)
            {
                if (response.IsSuccess)
                {
                    Texture2D texture = response.DataAsTexture2D;
                    texture = new Texture2D( texture.width, texture.height, TextureFormat.RGBA32, false );
                    texture.LoadImage(response.Data);

                    if(texture != null && m_activityImage != null)
                    {       
                        m_activityImage.sprite = null;
                        int width = texture.width;
                        int height = texture.height;
                        // Pivot at the centre and 1 pixel per unit, covering the whole downloaded
                        // texture.
                        m_activityImage.sprite = Sprite.Create(texture, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f), 1.0f);
                        m_activityImage.color = Color.white;
                        m_activityImage.enabled = true;
                        // Frees the response's own decoded texture once the sprite has been built
                        // from the separately loaded one.
                        response.UnloadTexture();
                        texture = null;
                    }
                    
                    response = null;
                }
                else
                {
                    m_activityImage.enabled = false;
                }
            }
        }

        /// <summary>
        /// Button was tapped and held
        /// </summary>
        private void OnTapAndHold()
        {
            UnityAudioPlayerController.instance.PlaySoundById(m_audioID);
        }

        /// <summary>
        /// Button was tapped
        /// </summary>
        private void OnButtonTap()
        {
            // Analytics is logged before the URL check, so a tap is recorded even when no
            // navigation follows.
            SendAnalyticsForAnimalPage();

            // A null or empty URL only logs an error; no navigation request is sent.
            if (string.IsNullOrEmpty(m_activityInfo.m_url))
            {
                Debug.LogError("Can't load activity without URL");
            }
            else
            {
                var request = new NavigationEventRequestedSC(m_activityInfo.m_url, null, false);
                request.m_doNotStack = true;
                Transmitter.instance.Send(request);
            }
        }

        /// <summary>
        /// Send analytics request for an activity popup event
        /// </summary>
        /// <returns>True if can send event to receiver, false otherwise</returns>
        private bool SendAnalyticsForAnimalPage()
        {
            AnimalPages.AnimalPage animalPage = FindObjectOfType<AnimalPages.AnimalPage>();
            // Returns false and logs nothing when no AnimalPage exists in the scene.
            if (animalPage != null)
            {
                string payload = animalPage.CreateStringForActivityPopupButton("activity interaction");
                AnalyticsReceiver.instance.LogClickEvent(payload);

                return true;
            }

            return false;
        }
    }
}
