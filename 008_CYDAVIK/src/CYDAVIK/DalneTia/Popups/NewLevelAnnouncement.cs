/*
 * Runs a popup announcing a new level. When shown, it loads a localized header image, requests two
 * voice-over asset groups (one for the default language, one for the localization language), plays
 * the set that matches the current language, sets up a hold-to-preview rollover sound on the go-to
 * button, and sends a response to a web endpoint. Pressing the go-to button broadcasts a
 * navigation request, and the same listener that closes this window also receives it. A language
 * change reloads the header and may replay the announcement. On destroy it stops and releases
 * every audio config and destroys their clips, and the m_isDestroyed flag makes late asset
 * callbacks return early.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Promises.V1;
using CYDAVIK.AppSession.V1;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.Analytics.V1;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Core.Localization.LinguaFranca.Runtime;

using Newtonsoft.Json;
namespace CYDAVIK.DalneTia.Popups {
    /// <summary>
    /// Derives from ELAWindow and overrides its show, button and destroy hooks, calling the base
    /// implementation in each of them.
    /// </summary>
    public class NewLevelAnnouncement : ELAWindow {
        /// <summary>
        /// The scene URL sent as the navigation target when the go-to button is clicked.
        /// </summary>
        public static string SCENE_URL = "/html5/abc/path_section";
        /// <summary>
        /// The endpoint name that EndpointCall posts to.
        /// </summary>
        private const string m_rateRespondEndpoint = "popup_response";

        /// <summary>
        /// Resolved with transform.Find on first use. If this path does not exist under the window,
        /// Find returns null and the GetComponent call throws.
        /// </summary>
        private const string IMAGE_PATH = "Content/UIPanel/PopupContent/Header/Image";
        private Image m_headerTextImage;

        //Announcement AUDIO
        private const string WEVE_SEPARATED = "weve_separated_the_often";
        private const string VISIT_THE_LEARNING_PATH = "visit_the_learning";

        /// <summary>
        /// The keys looked up in the asset payload. Each key must be present in the group's
        /// dictionary, or the indexer throws KeyNotFoundException.
        /// </summary>
        private readonly List<string> AUDIO_MAP_ANNOUNCEMENT = new List<string>() { WEVE_SEPARATED, VISIT_THE_LEARNING_PATH };
        /// <summary>
        /// Filled from the default-language asset group and played when the current language is
        /// en_US; the _int list holds the localization-language copies and is played otherwise.
        /// </summary>
        private List<SoundConfigParamObject> m_configs_announcement = new List<SoundConfigParamObject>();
        private List<SoundConfigParamObject> m_configs_announcement_int = new List<SoundConfigParamObject>();

        //Rollover AUDIO
        private const string GO_TO_THE_LEARNING_PATH = "go_to_the_learning";
        /// <summary>
        /// The last language seen, so that OnToggleLanguage replays the announcement only when the
        /// language has actually changed.
        /// </summary>
        private Language previousLanguage;

        private readonly List<string> AUDIO_MAP_ROLLOVER = new List<string>() { GO_TO_THE_LEARNING_PATH };
        private List<SoundConfigParamObject> m_configs_rollover = new List<SoundConfigParamObject>();
        private List<SoundConfigParamObject> m_configs_rollover_int = new List<SoundConfigParamObject>();
        /// <summary>
        /// Holds the configs returned by PlayPlaylist, so that CleanDynamiteAudioClip can stop and
        /// release exactly what is playing.
        /// </summary>
        private List<SoundConfigParamObject> currentSoundConfigs = new List<SoundConfigParamObject>();

        //GoToButton
        private Button m_gotoButton;
        /// <summary>
        /// Seconds the pointer must stay down on the go-to button before the rollover preview
        /// plays.
        /// </summary>
        private float ROLLOVER_TIME = 0.5f;
        /// <summary>
        /// Set once the preview has played during a press. OnWindowButtonPressed then swallows the
        /// click that follows, so a long press previews the audio instead of navigating.
        /// </summary>
        private bool m_isRollOverSoundTriggered = false;
        private Coroutine m_RollOverCoroutine = null;
        /// <summary>
        /// Checked by the asset callbacks, because they can arrive after the window is gone.
        /// </summary>
        private bool m_isDestroyed = false;


        public NewLevelAnnouncement() { }
        protected override void Awake()
        {
            base.Awake();
            // Registered here and removed in OnDestroy. Every NavigationEventRequestedSC, not just
            // one sent by this window, will close it.
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(HandleSC);
        }

        private void Start() {
            // Passes itself as the sender of the request to hide all message windows.
            Transmitter.instance.Send(new HideAllMessageWindowsSC(this));
        }

        public override void InitAndShowWidow(string title, string message, string windowsStyle, Action<string> externalCallBack,
                                              List<string> lables, List<Texture2D> images, bool blockCollect = true)
        {
            base.InitAndShowWidow(title, message, windowsStyle, externalCallBack,
                                  lables, images, blockCollect);

			StartCoroutine(SwitchHeaderImage());
			previousLanguage = MarketAndLanguage.GetLanguage();

			// The observer is added only when the manager exists; removal in OnDestroy checks for
			// it too.
			if (TranslationManager.instance != null) { 
				TranslationManager.instance.m_observerDelegates += OnToggleLanguage;
			}

			// Both asset requests run independently. Each callback calls PlayAnnouncement, so
			// whichever arrives second stops all sounds and restarts the announcement.
			InitializeAudio();
			InitializeAudio_Int();
			InitGoToButton();
            EndpointCall();
		}

        protected override void OnDestroy() {
            // Set first so that any asset callback still in flight returns before it touches the
            // lists below.
            m_isDestroyed = true;
            Transmitter.instance.RemoveListener<NavigationEventRequestedSC>(HandleSC);
            if (TranslationManager.instance != null) {
                TranslationManager.instance.m_observerDelegates -= OnToggleLanguage;
            }
            //Stop ALL BGM and VO
            UnityAudioPlayerController.instance.StopAllSounds();

            if (m_RollOverCoroutine != null) {
                StopCoroutine(m_RollOverCoroutine);
            }

            // Rollover configs were preloaded, so each one is released from the controller and its
            // clip destroyed.
            foreach (SoundConfigParamObject config in m_configs_rollover) {
                UnityAudioPlayerController.instance.ReleaseById(config.m_uniqueId);
                if (config.m_clip != null) {
                    Destroy(config.m_clip);
                }
            }
            m_configs_rollover.Clear();

            foreach (SoundConfigParamObject config in m_configs_rollover_int) {
                UnityAudioPlayerController.instance.ReleaseById(config.m_uniqueId);
                if (config.m_clip != null) {
                    Destroy(config.m_clip);
                }
            }
            m_configs_rollover_int.Clear();

            // Releases whatever playlist is currently playing before the announcement lists are
            // released by id.
            CleanDynamiteAudioClip();
            for(int i = 0; i < m_configs_announcement.Count; i++) {
                AudioClip clip = null;
                // The clip is read before StopSound and ReleaseById, so the reference is still
                // held and can be destroyed after the config is released.
                if (UnityAudioPlayerController.instance.GetSound2D(m_configs_announcement[i].m_uniqueId) != null) {
                    clip = UnityAudioPlayerController.instance.GetSound2D(m_configs_announcement[i].m_uniqueId).audioClip;
                }
                UnityAudioPlayerController.instance.StopSound(m_configs_announcement[i].m_uniqueId);
                UnityAudioPlayerController.instance.ReleaseById(m_configs_announcement[i].m_uniqueId);
                if (clip != null) {
                    Destroy(clip);
                }
            }

            for (int i = 0; i < m_configs_announcement_int.Count; i++) {
                AudioClip clip = null;
                if (UnityAudioPlayerController.instance.GetSound2D(m_configs_announcement_int[i].m_uniqueId) != null) {
                    clip = UnityAudioPlayerController.instance.GetSound2D(m_configs_announcement_int[i].m_uniqueId).audioClip;
                }
                UnityAudioPlayerController.instance.StopSound(m_configs_announcement_int[i].m_uniqueId);
                UnityAudioPlayerController.instance.ReleaseById(m_configs_announcement_int[i].m_uniqueId);
                if (clip != null) {
                    Destroy(clip);
                }
            }
            m_configs_announcement.Clear();
            m_configs_announcement_int.Clear();
            
            // Runs after the clips are destroyed and before the base teardown.
            System.GC.Collect();
            base.OnDestroy();
        }

        public override void OnWindowButtonPressed(string buttonName) {
			switch (buttonName) {
                // A click after a completed rollover preview returns without calling the base
                // handler, so the window neither navigates nor closes.
                case "CTAButtonRight": 
				if(!m_isRollOverSoundTriggered) OnGoToLearningPathButtonClick();  
				else return;
                break;
                // Falls through to the base handler with no extra work.
                case "CloseButton":
                break;
			}

			base.OnWindowButtonPressed(buttonName);
		}

        public override void HandleNativeBackButtonPressed() {
			base.HandleNativeBackButtonPressed();
        }

        public override void OnBlockerPressed () {
			base.OnBlockerPressed ();
        }

        private void OnGoToLearningPathButtonClick() {
                // Sends an empty parameter dictionary with the flag false. The window closes
                // through HandleSC when the command comes back to its own listener.
                NavigationEventRequestedSC command = new NavigationEventRequestedSC(SCENE_URL, new Dictionary<string, string>(), false);
                Transmitter.instance.Send(command);
        }

        /// <summary>
        /// Broadcasts AllPopupsDestroyedSC before closing, whatever sent the navigation request.
        /// </summary>
        public void HandleSC(NavigationEventRequestedSC command) {
            Transmitter.instance.Send<AllPopupsDestroyedSC>(new AllPopupsDestroyedSC());
            CloseWindow();
        }

        public void OnToggleLanguage(Language language) {
            // The header is reloaded on every notification. The announcement replays only when the
            // language differs from the one recorded last.
            StartCoroutine(SwitchHeaderImage());

            if(previousLanguage != MarketAndLanguage.GetLanguage()) {
                previousLanguage = MarketAndLanguage.GetLanguage();
                PlayAnnouncement();
            }
        }

		IEnumerator SwitchHeaderImage() {
            if(m_headerTextImage == null) {
                m_headerTextImage = transform.Find(IMAGE_PATH).GetComponent<Image>();
            }
			string device_path = $"jar:file://" + Application.dataPath + "!/assets/";
			string filePath = System.IO.Path.Combine(device_path, "locales");
			filePath = System.IO.Path.Combine(filePath, MarketAndLanguage.GetLanguageString());
			filePath = System.IO.Path.Combine(filePath, "Popups/HeaderText_cnlevel_announcements.png");

			Texture2D result = null;
			if (filePath.Contains("://"))
			{
				WWW www = new WWW(filePath);
				yield return www;
				result = www.CreateTexture(false);
			}

			// If no texture comes back, the existing sprite and image state are left as they are.
			if(result != null) {
				result.wrapMode = TextureWrapMode.Clamp;

				// The old sprite is destroyed before the new one replaces it, so each switch does
				// not leave one behind.
				if(m_headerTextImage != null && m_headerTextImage.sprite != null) {
                    GameObject.Destroy(m_headerTextImage.sprite);
                }

				// The sprite covers the whole texture, with its pivot at the center.
				m_headerTextImage.sprite = Sprite.Create(result, new Rect (0, 0, result.width, result.height), new Vector2 (0.5f, 0.5f));
                m_headerTextImage.gameObject.SetActive(true);
			}
		}

		private void InitializeAudio() {

            // The group key is the prefix plus the default language string. OnReceivedData
            // rebuilds the same key to index the payload.
            string assetGroupKey = "LevelAnnouncement_" + MarketAndLanguage.GetDefaultLanguageString();
            WebservicesAssets.Get<CYDAVIKWebServicesResponse<GetAssetsPayload>>(assetGroupKey, OnReceivedData, OnGetAssetsFailed);

		}

        protected void OnGetAssetsFailed() {
            Debug.LogError("Failed to get assets for NewLevelAnnouncement");
        }

        protected void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> response) {
            // Once the window has been destroyed, the response is dropped so that no configs are
            // added or played.
            if (m_isDestroyed) return;
            //parse asset and retrieve url for sound file
            string assetGroupKey = "LevelAnnouncement_" + MarketAndLanguage.GetDefaultLanguageString();
            // Throws if the payload lacks this group. OnGetAssetsFailed only handles a failed
            // request.
            Dictionary<string, string> assetData = response.m_payload.m_assets[assetGroupKey];  

            foreach (string path in AUDIO_MAP_ANNOUNCEMENT) {
                SoundConfigParamObject config = new SoundConfigParamObject();
                {
                    // The clip URL is the CDN content root with the relative path from the asset
                    // data appended to it.
                    config.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl);
                    config.m_pathToClip += assetData[path];

                    // The id is the key plus the language suffix, which separates this copy from
                    // the localized one loaded in OnReceivedData_Int.
                    config.m_uniqueId = path + "_" + MarketAndLanguage.GetDefaultLanguageString();
                    config.m_isPlayOnAwake = false;
                    config.m_groupType = AudioGroupType.CONTENT_AUDIO;
                    config.m_isStreamed = false;
                };

                m_configs_announcement.Add(config);
            }

            // Called before the rollover configs are built, so the announcement can start as soon
            // as its own configs exist.
            PlayAnnouncement();

            foreach (string path in AUDIO_MAP_ROLLOVER) {
                SoundConfigParamObject config = new SoundConfigParamObject();
                {
                    config.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl);
                    config.m_pathToClip += assetData[path];


                    config.m_uniqueId = path + "_" + MarketAndLanguage.GetDefaultLanguageString();
                    config.m_isPlayOnAwake = false;
                    config.m_groupType = AudioGroupType.ROLLOVER_AUDIO;
                    config.m_isStreamed = false;
                }

                m_configs_rollover.Add(config);

                // Only the rollover clip is preloaded. The announcement configs are handed to
                // PlayPlaylist instead.
                UnityAudioPlayerController.instance.PreloadSound(config);
            }
		}

        /// <summary>
        /// The same flow as InitializeAudio, but keyed by the localization language string and
        /// filling the _int lists.
        /// </summary>
        private void InitializeAudio_Int() {

            string assetGroupKey = "LevelAnnouncement_" + MarketAndLanguage.GetLocalizationLanguageString();
            WebservicesAssets.Get<CYDAVIKWebServicesResponse<GetAssetsPayload>>(assetGroupKey, OnReceivedData_Int, OnGetAssetsFailed);

        }

        protected void OnReceivedData_Int(CYDAVIKWebServicesResponse<GetAssetsPayload> response) {
            if (m_isDestroyed) return;
            //parse asset and retrieve url for sound file
            string assetGroupKey = "LevelAnnouncement_" + MarketAndLanguage.GetLocalizationLanguageString();
            Dictionary<string, string> assetData = response.m_payload.m_assets[assetGroupKey];

            foreach (string path in AUDIO_MAP_ANNOUNCEMENT) {
                SoundConfigParamObject config = new SoundConfigParamObject();
                {
                    config.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl);
                    config.m_pathToClip += assetData[path];

                    config.m_uniqueId = path + "_" + MarketAndLanguage.GetLocalizationLanguageString();
                    config.m_isPlayOnAwake = false;
                    config.m_groupType = AudioGroupType.CONTENT_AUDIO;
                    config.m_isStreamed = false;
                };

                m_configs_announcement_int.Add(config);
            }

            // Restarts playback. If the default-language response has already played, this call
            // stops it and chooses the list again.
            PlayAnnouncement();

            foreach (string path in AUDIO_MAP_ROLLOVER) {
                SoundConfigParamObject config = new SoundConfigParamObject();
                {
                    config.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl);
                    config.m_pathToClip += assetData[path];

                    config.m_uniqueId = path + "_" + MarketAndLanguage.GetLocalizationLanguageString();
                    config.m_isPlayOnAwake = false;
                    config.m_groupType = AudioGroupType.ROLLOVER_AUDIO;
                    config.m_isStreamed = false;
                }

                m_configs_rollover_int.Add(config);

                UnityAudioPlayerController.instance.PreloadSound(config);
            }
        }

        /// <summary>
        /// Stops everything and releases the previous playlist before starting a new one, so
        /// replays after a language change do not overlap.
        /// </summary>
        protected void PlayAnnouncement() {
            //Stop ALL BGM and VO
            UnityAudioPlayerController.instance.StopAllSounds();
            CleanDynamiteAudioClip();

            System.GC.Collect();
            // Only en_US uses the default-language list. Any other language plays the
            // localization-language list.
            if (MarketAndLanguage.GetLanguage() == Language.en_US) {
                currentSoundConfigs.AddRange(UnityAudioPlayerController.instance.PlayPlaylist(m_configs_announcement));
            } else {
                currentSoundConfigs.AddRange(UnityAudioPlayerController.instance.PlayPlaylist(m_configs_announcement_int));
            }
        }

        /// <summary>
        /// Stops, releases and destroys clips only for configs the controller still knows about.
        /// The list is cleared in every case, so it holds only the latest playlist.
        /// </summary>
        protected void CleanDynamiteAudioClip() {

            for(int i = 0; i < currentSoundConfigs.Count; i++) {
                if (UnityAudioPlayerController.instance.GetConfig(currentSoundConfigs[i].m_uniqueId) != null)
                {
                    AudioClip clip = null;
                    if (UnityAudioPlayerController.instance.GetSound2D(currentSoundConfigs[i].m_uniqueId) != null) {
                        clip = UnityAudioPlayerController.instance.GetSound2D(currentSoundConfigs[i].m_uniqueId).audioClip;
                    }
                    UnityAudioPlayerController.instance.StopSound(currentSoundConfigs[i].m_uniqueId);
                    UnityAudioPlayerController.instance.ReleaseById(currentSoundConfigs[i].m_uniqueId);
                    if (clip != null) {
                        Destroy(clip);
                    }
                }
            }

            currentSoundConfigs.Clear();
        }

        protected void InitGoToButton() {
            m_gotoButton = WindowsUtils.FindELAChild<Button>(this.gameObject, "CTAButtonRight");
            if (m_gotoButton != null)
            {
                // Adds a new EventTrigger each time this runs. InitAndShowWidow is the only caller
                // here.
                EventTrigger trigger = m_gotoButton.gameObject.AddComponent<EventTrigger>();

                EventTrigger.Entry entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerDown;
                entry.callback.AddListener((data) => { OnGoToButtonDown((PointerEventData)data); });
                trigger.triggers.Add(entry);

                entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerUp;
                entry.callback.AddListener((data) => { OnGoToButtonUp((PointerEventData)data); });
                trigger.triggers.Add(entry);

                entry = new EventTrigger.Entry();
                // This entry keeps Entry's default eventID, PointerEnter, so entering the button
                // also stops a pending preview.
                entry.callback.AddListener((data) => { OnGoToButtonUp((PointerEventData)data); });
                trigger.triggers.Add(entry);
            }
        }

        /// <summary>
        /// Each press clears the flag and starts a fresh timer, replacing the stored coroutine
        /// reference.
        /// </summary>
        protected void OnGoToButtonDown(PointerEventData eventData) {
            m_isRollOverSoundTriggered = false;

            m_RollOverCoroutine = StartCoroutine(PlayRollOverSound());
        }

        IEnumerator PlayRollOverSound()
        {
            // If the pointer is released within 0.5 s the coroutine is stopped here: held for 0.3
            // s the click navigates, while held for 0.7 s the preview plays and the click is
            // swallowed.
            yield return new WaitForSeconds(ROLLOVER_TIME);
            if (MarketAndLanguage.GetLanguage() == Language.en_US)
            {
                // Index 0 requires that the matching asset callback has already filled this list.
                UnityAudioPlayerController.instance.PlaySound(m_configs_rollover[0]);
            }
            else
            {
                UnityAudioPlayerController.instance.PlaySound(m_configs_rollover_int[0]);
            }
            m_isRollOverSoundTriggered = true;
            yield return null;
        }

        /// <summary>
        /// Stopping the stored coroutine cancels a preview that has not started. A preview that has
        /// already finished is left alone.
        /// </summary>
        protected void OnGoToButtonUp(PointerEventData eventData) {
            if (m_RollOverCoroutine != null)
            {
                StopCoroutine(m_RollOverCoroutine);
            }
        }

        private void EndpointCall() {
            // Serializes to the JSON array ["china_level_1",{}], which is sent under the single
            // form field "arguments".
            object[] argsArray = new object[2];
            argsArray[0] = "china_level_1";
            argsArray[1] = new Dictionary<string, object>();

            string argsString = JsonConvert.SerializeObject(argsArray);


            Dictionary<string, string> argsDictionary = new Dictionary<string, string>() {
                {"arguments", argsString }
            };
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<object>>(m_rateRespondEndpoint, argsDictionary, OnResponseCalled, null, null, 2);
        }

        /// <summary>
        /// Logs the serialized response and then broadcasts ValidateSC. No failure callback is
        /// passed, so nothing is sent when the request fails.
        /// </summary>
        private void OnResponseCalled(CYDAVIKWebServicesResponse<object> obj) {
            Debug.Log("New Level Annoucement: Response from endpoint is: " + JsonConvert.SerializeObject(obj));

            Transmitter.instance.Send(new ValidateSC());
        }
    }
}
