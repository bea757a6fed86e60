using System.Collections;
using System.Collections.Generic;
using System.Xml.XPath;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Core.Localization.LinguaFranca;
using Core.Localization.LinguaFranca.Runtime;

using CYDAVIK.DalneTia;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.WebServices.V1;
using CYDAVIK.AppSession.V1;
using CYDAVIK.UnityAudio.V1;

namespace CYDAVIK.DalneTia.Popups
{
	/// <summary>
	/// Popup that announces a finished level and can only be left through the go-to button, which
	/// navigates to the certificates page. Narration exists in two sets: the default-language set
	/// and the localization-language set, chosen at play time by whether the language is EN_US.
	/// </summary>
	public class NewLevelAnnouncement_Certified : ELAWindow
	{
        /// <summary>
        /// Navigation target of the go-to button; HandleSC closes this popup when any navigation
        /// request is sent, including this one.
        /// </summary>
        public static string SCENE_URL = "html5/abc/mypictures?action=certs";

        //API parameter variable(s)--------------
        const string m_rateRespondEndpoint = "popup_response";

        //Image string for text------------------
        const string IMAGE_PATH = "Content/UIPanel/PopupContent/Header/Image";
        Image m_headerTextImage;

        //Text values for the certificate audio files
        const string WEVE_SEPARATED = "weve_separated_the_often";
        const string YOUVE_FINISHED = "youve_finished_a_l";
        /// <summary>
        /// The constant must match the existing audio asset key exactly, so the shortened name has
        /// to stay as it is.
        /// </summary>
        const string GO_TO_THE_CERTIFICATION = "go_to_my_certifica"; //Yes, I know it's missing an "e" at the end, but it is what it is. It's the existing audio file
        /// <summary>
        /// Compared with the current language in OnToggleLanguage so the announcement is replayed
        /// only on an actual change, not on every observer callback.
        /// </summary>
        Language previousLanguage; //used to know when to request new audio

        //Audio sound configs / containers----------
        readonly List<string> AUDIO_MAP_ANNOUNCEMENT = new List<string> { WEVE_SEPARATED, YOUVE_FINISHED };
        /// <summary>
        /// Rollover lists are indexed with [0] in PlayRollOverSound, so this list must keep at
        /// least one entry.
        /// </summary>
        readonly List<string> AUDIO_MAP_ROLLOVER = new List<string> { GO_TO_THE_CERTIFICATION };

        List<SoundConfigParamObject> m_configs_announcement = new List<SoundConfigParamObject>();
        List<SoundConfigParamObject> m_configs_announcement_int = new List<SoundConfigParamObject>();
        List<SoundConfigParamObject> m_configs_rollover = new List<SoundConfigParamObject>();
        List<SoundConfigParamObject> m_configs_rollover_int = new List<SoundConfigParamObject>();

        /// <summary>
        /// Configs returned by the last PlayPlaylist call; CleanDynamiteAudioClip stops, releases
        /// and destroys their clips, then empties the list.
        /// </summary>
        List<SoundConfigParamObject> currentSoundConfigs = new List<SoundConfigParamObject>();
        bool m_isDestroyed = false;

        //Go to button / button sound variables-------------
        Button m_gotoButton;
        /// <summary>
        /// Seconds the go-to button must stay pressed before the rollover narration plays.
        /// </summary>
        float ROLLOVER_TIME = .5f;
        /// <summary>
        /// Set once the rollover narration has played; a press that triggered it does not navigate,
        /// so a long press only hears the label.
        /// </summary>
        bool m_isRollOverSoundTriggered = false;
        Coroutine m_RollOverCoroutine = null;

        protected override void Awake()
        {
            base.Awake();
            // Registered in Awake and removed in OnDestroy, so the popup closes on any navigation
            // request for its whole lifetime.
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(HandleSC);
        }

        void Start()
        {
            // Clears other message windows when this popup starts, so it is the only one showing.
            Transmitter.instance.Send<HideAllMessageWindowsSC>(new HideAllMessageWindowsSC(this));
        }

        public override void InitAndShowWidow(string title, string message, string windowsStyle, System.Action<string> externalCallBack, List<string> lables, List<Texture2D> images, bool blockCollect = true)
        {
            base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, blockCollect);

            //Display the correct font----------------
            StartCoroutine(SwitchHeaderImage());

            //save the existing language to see if the user changes languages
            previousLanguage = MarketAndLanguage.GetLanguage();

            if (TranslationManager.instance != null)
            {
                //I don't believe this is necessary because this popup is meant to only accept the defined languages. But going to handle the event anyway.
                TranslationManager.instance.m_observerDelegates += OnToggleLanguage;
            }

            //Init audio--------------------------------
            InitializeAudio();
            // Both manifests are requested in parallel; each response calls PlayAnnouncement, so
            // whichever arrives second replaces the audio the first one started.
            InitializeAudio_Int();

            //Init go to button events
            InitGoToButton();

            //Do the endpoint to let the backend know
            EndpointCall();
        }

        protected override void OnDestroy()
        {
            m_isDestroyed = true;
            Transmitter.instance.RemoveListener<NavigationEventRequestedSC>(HandleSC);
            // This removal uses the same null check as when subscribing.
            if (TranslationManager.instance != null)
            {
                TranslationManager.instance.m_observerDelegates -= OnToggleLanguage;
            }

            // All sounds are stopped before the clips below are released and destroyed, so no clip
            // is destroyed while still playing.
            UnityAudioPlayerController.instance.StopAllSounds(); //Stop all sounds. (This will be the last popup open in this situation)

            if (m_RollOverCoroutine != null)
            {
                StopCoroutine(m_RollOverCoroutine);
            }

            foreach (SoundConfigParamObject soundConfigObject in m_configs_rollover)
            {
                UnityAudioPlayerController.instance.ReleaseById(soundConfigObject.m_uniqueId);
                if (soundConfigObject.m_clip != null)
                {
                    Destroy(soundConfigObject.m_clip);
                }
            }
            m_configs_rollover.Clear();

            foreach (SoundConfigParamObject soundConfigObject in m_configs_rollover_int)
            {
                UnityAudioPlayerController.instance.ReleaseById(soundConfigObject.m_uniqueId);
                if (soundConfigObject.m_clip != null)
                {
                    Destroy(soundConfigObject.m_clip);
                }
            }
            m_configs_rollover_int.Clear();

            //Empty audio containers--------
            CleanDynamiteAudioClip();

            // Each clip is read before ReleaseById, because after release GetSound2D may no longer
            // return it and the clip could not be destroyed.
            for (int i = 0; i < m_configs_announcement.Count; i++)
            {
                AudioClip audioClip = null;
                if (UnityAudioPlayerController.instance.GetSound2D(m_configs_announcement[i].m_uniqueId) != null)
                {
                    audioClip = UnityAudioPlayerController.instance.GetSound2D(m_configs_announcement[i].m_uniqueId).audioClip;
                }

                UnityAudioPlayerController.instance.StopSound(m_configs_announcement[i].m_uniqueId);
                UnityAudioPlayerController.instance.ReleaseById(m_configs_announcement[i].m_uniqueId);

                if (audioClip != null)
                {
                    Destroy(audioClip);
                }
            }

            for (int i = 0; i < m_configs_announcement_int.Count; i++)
            {
                AudioClip audioClip = null;
                if (UnityAudioPlayerController.instance.GetSound2D(m_configs_announcement_int[i].m_uniqueId) != null)
                {
                    audioClip = UnityAudioPlayerController.instance.GetSound2D(m_configs_announcement_int[i].m_uniqueId).audioClip;
                }

                UnityAudioPlayerController.instance.StopSound(m_configs_announcement_int[i].m_uniqueId);
                UnityAudioPlayerController.instance.ReleaseById(m_configs_announcement_int[i].m_uniqueId);

                if (audioClip != null)
                {
                    Destroy(audioClip);
                }
            }

            //finish and send out
            m_configs_announcement.Clear();
            m_configs_announcement_int.Clear();

            System.GC.Collect();

            base.OnDestroy();
        }

        public override void OnWindowButtonPressed(string buttonName)
        {
            switch (buttonName)
            {
                case "CTAButtonRight":
                    // A press that played the rollover narration returns before the base handler,
                    // so neither navigation nor the base button behaviour runs for it.
                    if (!m_isRollOverSoundTriggered)
                    {
                        OnGoToCertificationButtonClick();
                    }
                    else
                    {
                        return;
                    }
                    break;
                // The close button goes to the base handler without any action of its own here.
                case "CloseButton":
                    //This popup can't be dismissed unless they click the go to button
                    break;
            }

            base.OnWindowButtonPressed(buttonName);
        }

        public override void HandleNativeBackButtonPressed()
        {
            base.HandleNativeBackButtonPressed(); //Do nothing. This popup can't be dismissed unless they click the go to button
        }

        public override void OnBlockerPressed()
        {
            base.OnBlockerPressed(); //Do nothing. This popup can't be dismissed unless they click the go to button
        }

        void OnGoToCertificationButtonClick()
        {
            NavigationEventRequestedSC navigationPop = new NavigationEventRequestedSC(NewLevelAnnouncement_Certified.SCENE_URL, new Dictionary<string, string>(), false);
            Transmitter.instance.Send<NavigationEventRequestedSC>(navigationPop);
        }

        public void HandleSC(NavigationEventRequestedSC command)
        {
            /*** Notes ***
             * When the certification popup has been triggered from the notification centre it leaves the notification centre open
             * The notification centre then has to close its sub screens and return to the home screen (within HandleNavigation class in NotificationCenterMain.cs)
             However, it then fires off an event removing all popups from the previous screen which causes the popups to not stay for the entirety of their animation
             * To resolve this, all popups will fire off a AllPopupsDestroyedSC event, this is handled by the HandleNavigation class in the notification centre as well.
             * Only when this event has been fired off will the HandleNavigation return to the necessary page.
            */

            Transmitter.instance.Send(new AllPopupsDestroyedSC());
            // Sends AllPopupsDestroyedSC before closing so the notification centre waits for it
            // before returning to its page.
            CloseWindow();
        }

        public void OnToggleLanguage(Language language)
        {
            //Swap the image, do not need to request new audio because you can't change languages from this popup.
            StartCoroutine(SwitchHeaderImage());

            // The header image is swapped on every callback; audio is replayed only when the
            // language really differs from the one saved.
            if (previousLanguage != MarketAndLanguage.GetLanguage())
            {
                previousLanguage = MarketAndLanguage.GetLanguage();
                PlayAnnouncement();
            }
        }

        IEnumerator SwitchHeaderImage()
        {
            if (m_headerTextImage == null)
            {
                m_headerTextImage = transform.Find(IMAGE_PATH).GetComponent<Image>();
            }

            // Builds a jar:file URL into the Android package assets, e.g.
            // <dataPath>!/assets/locales/<language>/Popups/<png>.
            string device_path = "jar:file://" + Application.dataPath + "!/assets/";

            string filePath = System.IO.Path.Combine(device_path, "locales");
            filePath = System.IO.Path.Combine(filePath, MarketAndLanguage.GetLanguageString());
            filePath = System.IO.Path.Combine(filePath, "Popups/HeaderText_cnlevel_announcements2.png"); //Yes, I know it says "_level_" and we need "_levels_". Working on arleady existing assets
            Texture2D texture = null;

            if (filePath.Contains("://"))
            {
                WWW www = new WWW(filePath);
                yield return www;
                texture = www.CreateTexture(false, TextureFormat.ARGB32, false);
            }

            // A failed or missing load leaves the current header sprite in place.
            if (texture != null)
            {
                texture.wrapMode = TextureWrapMode.Clamp;
                if (m_headerTextImage != null && m_headerTextImage.sprite != null)
                {
                    // Only the old sprite is destroyed, not its texture.
                    Object.Destroy(m_headerTextImage.sprite);
                }

                m_headerTextImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                m_headerTextImage.gameObject.SetActive(true);
            }
        }

		void InitializeAudio()
		{
            // The default-language manifest key, e.g. "LevelAnnouncement_" followed by the default
            // language string; OnReceivedData rebuilds the same key to index the response.
            string manifestKey = "LevelAnnouncement_" + MarketAndLanguage.GetDefaultLanguageString();


            WebservicesAssets.Get<CYDAVIKWebServicesResponse<GetAssetsPayload>> (
                manifestKey,
                OnReceivedData,
                OnGetAssetsFailed);
		}

        protected void OnGetAssetsFailed()
        {
            Debug.LogError("Failed to get assets for NewLevelAnnouncement_Certified");
        }

		protected void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> response)
		{
            if (m_isDestroyed) return;
			string manifestKey = "LevelAnnouncement_" + MarketAndLanguage.GetDefaultLanguageString();
            // Throws if the response lacks the key or any asset named in the audio maps.
            Dictionary<string, string> assets = response.m_payload.m_assets [manifestKey];

            foreach (string asset in AUDIO_MAP_ANNOUNCEMENT)
            {
                SoundConfigParamObject soundConfigObject = new SoundConfigParamObject();
                soundConfigObject.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + assets[asset];
                soundConfigObject.m_uniqueId = asset;
                soundConfigObject.m_uniqueId += "_" + MarketAndLanguage.GetDefaultLanguageString();
                soundConfigObject.m_isPlayOnAwake = false;
                soundConfigObject.m_groupType = AudioGroupType.CONTENT_AUDIO;
                soundConfigObject.m_isStreamed = false;

                // The order of the clips decides the order of the playlist, so WEVE_SEPARATED
                // plays before YOUVE_FINISHED.
                m_configs_announcement.Add(soundConfigObject); //The order of these is important.                
            }

            // Plays as soon as the announcement configs are built; the rollover clip is only
            // preloaded for later use.
            PlayAnnouncement();

            foreach (string asset in AUDIO_MAP_ROLLOVER)
            {
                SoundConfigParamObject soundConfigObject = new SoundConfigParamObject();
                soundConfigObject.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + assets[asset];
                soundConfigObject.m_uniqueId = asset;
                soundConfigObject.m_uniqueId += "_" + MarketAndLanguage.GetDefaultLanguageString();
                soundConfigObject.m_isPlayOnAwake = false;
                soundConfigObject.m_groupType = AudioGroupType.ROLLOVER_AUDIO;
                soundConfigObject.m_isStreamed = false;

                m_configs_rollover.Add(soundConfigObject); //The order of these is important.

                UnityAudioPlayerController.instance.PreloadSound(soundConfigObject);
            }
        }

        void InitializeAudio_Int()
        {
            string manifestKey = "LevelAnnouncement_" + MarketAndLanguage.GetLocalizationLanguageString();

            WebservicesAssets.Get<CYDAVIKWebServicesResponse<GetAssetsPayload>>(
                manifestKey,
                OnReceivedData_Int,
                OnGetAssetsFailed);
        }

        protected void OnReceivedData_Int(CYDAVIKWebServicesResponse<GetAssetsPayload> response)
        {
            if (m_isDestroyed) return;
            string manifestKey = "LevelAnnouncement_" + MarketAndLanguage.GetLocalizationLanguageString();
            Dictionary<string, string> assets = response.m_payload.m_assets[manifestKey];

            foreach (string asset in AUDIO_MAP_ANNOUNCEMENT)
            {
                SoundConfigParamObject soundConfigObject = new SoundConfigParamObject();
                soundConfigObject.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + assets[asset];
                soundConfigObject.m_uniqueId = asset;
                soundConfigObject.m_uniqueId += "_" + MarketAndLanguage.GetLocalizationLanguageString();
                soundConfigObject.m_isPlayOnAwake = false;
                soundConfigObject.m_groupType = AudioGroupType.CONTENT_AUDIO;
                soundConfigObject.m_isStreamed = false;

                m_configs_announcement_int.Add(soundConfigObject); //The order of these is important.                
            }

            PlayAnnouncement();

            foreach (string asset in AUDIO_MAP_ROLLOVER)
            {
                SoundConfigParamObject soundConfigObject = new SoundConfigParamObject();
                soundConfigObject.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + assets[asset];
                soundConfigObject.m_uniqueId = asset;
                soundConfigObject.m_uniqueId += "_" + MarketAndLanguage.GetLocalizationLanguageString();
                soundConfigObject.m_isPlayOnAwake = false;
                soundConfigObject.m_groupType = AudioGroupType.ROLLOVER_AUDIO;
                soundConfigObject.m_isStreamed = false;

                m_configs_rollover_int.Add(soundConfigObject); //The order of these is important.

                UnityAudioPlayerController.instance.PreloadSound(soundConfigObject);
            }
        }

        /// <summary>
        /// Stops everything, including the other language's playlist, before starting the playlist
        /// for the current language.
        /// </summary>
        protected void PlayAnnouncement() //One for each language...
        {
            UnityAudioPlayerController.instance.StopAllSounds();
            CleanDynamiteAudioClip();
            System.GC.Collect(); //Hate to put this here, but seems to be no other way.

            if (MarketAndLanguage.GetLanguage() == Language.en_US)
            {
                // AddRange after CleanDynamiteAudioClip means the list holds only the playlist
                // that was just started.
                currentSoundConfigs.AddRange(UnityAudioPlayerController.instance.PlayPlaylist(m_configs_announcement));
            }
            else
            {
                currentSoundConfigs.AddRange(UnityAudioPlayerController.instance.PlayPlaylist(m_configs_announcement_int));
            }
        }

        protected void CleanDynamiteAudioClip()
        {
            for (int i = 0; i < currentSoundConfigs.Count; i++)
            {
                // Entries already released elsewhere are skipped, so calling this twice is
                // harmless.
                if (UnityAudioPlayerController.instance.GetConfig(currentSoundConfigs[i].m_uniqueId) != null)
                {
                    AudioClip audioClip = null;
                    if (UnityAudioPlayerController.instance.GetSound2D(currentSoundConfigs[i].m_uniqueId) != null)
                    {
                        audioClip = UnityAudioPlayerController.instance.GetSound2D(currentSoundConfigs[i].m_uniqueId).audioClip;
                    }
                    UnityAudioPlayerController.instance.StopSound(currentSoundConfigs[i].m_uniqueId);
                    UnityAudioPlayerController.instance.ReleaseById(currentSoundConfigs[i].m_uniqueId);

                    if (audioClip != null)
                    {
                        Destroy(audioClip);
                    }
                }
            }
            currentSoundConfigs.Clear();
        }

        protected void InitGoToButton()
        {
            m_gotoButton = WindowsUtils.FindELAChild<Button>(this.gameObject, "CTAButtonRight");

            if (m_gotoButton != null)
            {
                // Adds a new EventTrigger each time; calling this more than once per popup would
                // fire the handlers twice.
                EventTrigger gotoTapEvents = m_gotoButton.gameObject.AddComponent<EventTrigger>();
                EventTrigger.Entry entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerDown;
                entry.callback.AddListener((data) => { OnGoToButtonDown((PointerEventData)data); });
                gotoTapEvents.triggers.Add(entry);

                entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerUp;
                entry.callback.AddListener((data) => { OnGoToButtonUp((PointerEventData)data); });
                gotoTapEvents.triggers.Add(entry);

                // PointerExit cancels the pending rollover the same way PointerUp does.
                entry = new EventTrigger.Entry(); //so the sound doesn't stop and continue to play if the user drags off the button.
                entry.eventID = EventTriggerType.PointerExit;
                entry.callback.AddListener((data) => { OnGoToButtonUp((PointerEventData)data); });
                gotoTapEvents.triggers.Add(entry);
            }
        }

        protected void OnGoToButtonDown(PointerEventData eventData)
        {
            // Resets the flag on each press so a later short tap navigates again.
            m_isRollOverSoundTriggered = false;
            m_RollOverCoroutine = StartCoroutine(PlayRollOverSound());
        }

        IEnumerator PlayRollOverSound()
        {
            // If the pointer is released before this delay ends, the coroutine is stopped and no
            // narration plays.
            yield return new WaitForSeconds(ROLLOVER_TIME);

            if (MarketAndLanguage.GetLanguage() == Language.en_US)
            {
                // If the rollover audio has not arrived yet, the list is empty and this index
                // throws.
                UnityAudioPlayerController.instance.PlaySound(m_configs_rollover[0], null);
            }
            else
            {
                UnityAudioPlayerController.instance.PlaySound(m_configs_rollover_int[0], null);
            }

            m_isRollOverSoundTriggered = true;

            yield return null;
        }

        protected void OnGoToButtonUp(PointerEventData eventData)
        {
            if (m_RollOverCoroutine != null)
            {
                // Only cancels a pending delay; narration that has already started keeps playing.
                StopCoroutine(m_RollOverCoroutine);
            }
        }

        void EndpointCall() //This will let the webserver now this popup has been opened
        {
            //NOTE: The API requires an object named 'arguments' but it can be empty (which is what we are doing)
            object[] eventPayload = {"china_level_2", new Dictionary<string, object>()};
            // Serialises as a JSON array, e.g. ["china_level_2",{}]; the empty object is the
            // required arguments entry.
            string serializedPayload = Newtonsoft.Json.JsonConvert.SerializeObject(eventPayload);

            Dictionary<string, string> jsonArguments = new Dictionary<string, string>(){ { "arguments", serializedPayload } };

            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<object>>(m_rateRespondEndpoint, 
                jsonArguments, 
                OnResponseCalled,
                null, 
                null);
        }

        void OnResponseCalled(CYDAVIKWebServicesResponse<object> obj)
        {
            Debug.Log("New Level Annoucement Certification: Response from endpoint is: " + Newtonsoft.Json.JsonConvert.SerializeObject(obj));
            // A ValidateSC is sent only on success; the failure callbacks are null.
            Transmitter.instance.Send<ValidateSC>(new ValidateSC());
        }
   }
}
