/*
 * Drives the pet park screen. On view setup it shows a loading indicator, creates one
 * sub-controller per view part and wires their events. It then runs a chain of asynchronous steps,
 * each started from the previous one's callback: preload audio assets, fetch park info, and then
 * either offer a first pet or fill the model and bring up the interaction bar, pet selector and
 * name bar in turn. Pet taps, interaction buttons and the mood meter start interactions through
 * InteractionStart, which disables the pressed button and the pet selector until the interaction
 * completes; the learn type instead leaves the screen through web view cookies and a navigation
 * event. Choosing a first pet or switching pets reruns the chain from SetupGetInfo, and within
 * this class the shared model is filled only on a successful info call. CleanUp on view destroy
 * unsubscribes from the sub-controller events, the back button and the Transmitter message.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.PetPark.V1.Interfaces.Interactions;
using CYDAVIK.PetPark.V1.Interfaces.Modals;
using CYDAVIK.UI.V1;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.UIServices.V1.Interfaces;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.Core.V1.Scenes;
using System;

namespace CYDAVIK.PetPark.V1
{
    public class PetParkController : ViewController<IPetParkView>, IPetParkController
    {
        #region dependencies

        [Inject]
        protected IPetParkAnalyticsService _analyticsService;

        [Inject]
        protected IPetParkAudioService _audioService;

        [Inject]
        protected IPetParkAPIService _apiService;

        [Inject]
        protected IWebServicesProviderWithCancel _webServicesProvider;

        [Inject]
        protected IPetParkConstants _constants;

        [Inject]
        protected IPetParkWebViewService _webViewService;

        [Inject]
        protected IViewFactory viewFactory;

        /// <summary>
        /// Filled again on every successful info call, so values read from it change after a
        /// first-pet choice or a pet switch.
        /// </summary>
        [Inject]
        protected IPetParkModel _model;

        [Inject]
        protected IPetParkModalService _modalService;

        #endregion

        /// <summary>
        /// The sub-controllers below are created in SetupControllers and stay null until the view
        /// is set up; some are set back to null in CleanUp.
        /// </summary>
        protected IMoodMeterController _moodMeterController;

        protected IPetController _petController;

        protected IThoughtBubbleController _thoughtBubble;

        protected IPetInteractionController _interactionController;

        protected IInteractionBarController _interactionBarController;

        protected IPetNameBarController _petNameBarController;

        /// <summary>
        /// Told in SetupControllers to track the mood meter, interaction and pet controllers.
        /// </summary>
        protected IPetParkUICanvasController _uiCanvasController;

        protected IPetSelectionController _petSelectionController;

        #region constructor

        public PetParkController()
        {
            //do nothing
        }

        #endregion

        #region view lifecycle

        public override void OnViewSetup(IView view)
        {
            // Setup reads parts of View, so it runs only after the base setup call.
            base.OnViewSetup(view);

            Setup();
        }

        public override void OnViewDestroy()
        {
            base.OnViewDestroy();

            // CleanUp still reads View.ButtonBack, so it runs while the view reference is still
            // set.
            CleanUp();
        }

        #endregion

        #region setup

        protected virtual void Setup()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true, "PetPark");

            Transmitter.instance.Send(new ChangeShellPanelSC(false));

            Transmitter.instance.AddListener<NativeBackButtonPressedSC>(HandleSC);

            _analyticsService.SendPageViewPetArea();

            // The sub-controllers must exist before SetupAssets starts the request chain, because
            // its callbacks call into them.
            SetupComponents();

            SetupAssets();
        }

        protected virtual void SetupComponents()
        {
            SetupComponentsButtons();

            SetupControllers();
        }

        protected virtual void SetupCurrentPet()
        {
            // Reads the freshly populated model; UpdateMoodMeter is called with its defaults, so
            // the meter jumps to its value without animating.
            _petController.Load(_model.ActivePet);

            UpdateMoodMeter();
        }

        protected virtual void SetupComponentsButtons()
        {
            View.ButtonBack.onClick.AddListener(ButtonBackPressed);
        }

        protected virtual void SetupControllers()
        {
            _moodMeterController = viewFactory.Create<IMoodMeterController>(View.MoodMeter);
            _moodMeterController.MoodMeterPressed += OnMoodMeterWasPressed;

            _petController = viewFactory.Create<IPetController>(View.PetSpot);
            _petController.Clicked += OnPetClicked;

            _interactionController = viewFactory.Create<IPetInteractionController>(View.PetInteractions);
            _interactionController.InteractionComplete += InteractionComplete;

            _thoughtBubble = viewFactory.Create<IThoughtBubbleController>(View.ThoughtBubble);

            _interactionBarController = viewFactory.Create<IInteractionBarController>(View.InteractionBar);
            _interactionBarController.InteractionButtonClicked += OnInteractionButtonClicked;

            _petNameBarController = viewFactory.Create<IPetNameBarController>(View.PetName);
            _petNameBarController.PetNameUpdated += OnPetNameUpdated;

            _petSelectionController = viewFactory.Create<IPetSelectionController>(View.PetSelector);
            _petSelectionController.PetWasSelected += OnActivePetSelected;
            _petSelectionController.OpenStateChanged += OnPetSelectorOpenStateChanged;

            // Created last so the three controllers it tracks already exist.
            _uiCanvasController = viewFactory.Create<IPetParkUICanvasController>(View.UICanvas);
            _uiCanvasController.Track(_moodMeterController);
            _uiCanvasController.Track(_interactionController);
            _uiCanvasController.Track(_petController);
        }

        protected virtual void SetupAssets()
        {
            // All three outcomes continue to SetupGetInfo, so a failed asset request only costs
            // the preloaded audio.
            _apiService.GetUnityAssets(SetupAssetsSuccess, SetupAssetsFail, SetupAssetsTimeout);
        }

        protected virtual void SetupAssetsSuccess(IAssetPayload payload)
        {
            // Holds asset id to value pairs; each value is handed to ConstructSoundConfig along
            // with its id.
            Dictionary<string, string> assets = payload.ASSET_INFO[_constants.ASSETS_KEY];

            // Each predicate decides whether an asset id belongs to one audio group.
            Dictionary<Func<string, bool>, AudioGroupType> checkDictionary = new Dictionary<Func<string, bool>, AudioGroupType>()
            {
                { _constants.PreloadAudioBackgroundCheck, AudioGroupType.BACKGROUND_AUDIO },
                { _constants.PreloadAudioContentCheck, AudioGroupType.CONTENT_AUDIO },
                { _constants.PreloadAudioEffectCheck, AudioGroupType.EFFECT_AUDIO },
                { _constants.PreloadAudioMasterCheck, AudioGroupType.MASTER },
                { _constants.PreloadAudioRolloverCheck, AudioGroupType.ROLLOVER_AUDIO },
                { _constants.PreloadAudioVideoCheck, AudioGroupType.VIDEO_AUDIO }
            };

            List<string> keys = new List<string>(assets.Keys);
            int count = keys.Count;
            for (int i = 0; i < count; i++)
            {
                string id = keys[i];
                SoundConfigParamObject soundConfig = null;

                // The first predicate that accepts the id, in the dictionary's enumeration order,
                // picks the group, and break stops further checks so an id is preloaded at most
                // once.
                foreach (var pair in checkDictionary)
                {
                    if (pair.Key(id))
                    {
                        soundConfig = _audioService.ConstructSoundConfig(id, pair.Value, assets[id], true, false, 0f);
                        break;
                    }
                }

                // Ids that no predicate accepts are skipped and never preloaded.
                if (soundConfig != null)
                {
                    UnityAudioPlayerController.instance.PreloadSound(soundConfig, PreloadSoundComplete);
                }
            }

            // Runs right after the preloads are started, without waiting for them; each preload
            // reports separately through PreloadSoundComplete.
            SetupGetInfo();
			
        }

        /// <summary>
        /// On asset failure or timeout the info request is still made, so setup continues without
        /// preloaded audio.
        /// </summary>
        protected virtual void SetupAssetsFail()
        {
            Debug.LogError("Setup Assets Preload Fail" + Time.time);

            SetupGetInfo();
        }

        protected virtual void SetupAssetsTimeout()
        {
            Debug.LogError("Setup Assets Preload Timeout " + Time.time);

            SetupGetInfo();
        }

        protected virtual void SetupGetInfo()
        {
            // Reached after assets, after a first-pet choice and after a pet switch, so everything
            // it triggers has to cope with running again on the same sub-controllers.
            _apiService.GetInfo(SetupGetInfoSuccess, SetupGetInfoFail, SetupGetInfoTimeout);
        }

        protected virtual void SetupGetInfoSuccess(IPetParkGetInfoPayload getInfoPayload)
        {
            if (getInfoPayload.ActivePet == null)
            {
                // No active pet yet, so the first-pet options are fetched and the model is left
                // untouched; the loading indicator is hidden in those callbacks.
                _apiService.GetFirstPet(GetFirstPetPayloadSuccess, GetFirstPetPayloadFail, GetFirstPetPayloadTimeout);
            }
            else
            {
                // This branch never shows the first-pet modal, so its two sounds are released
                // here.
                _audioService.ReleaseSoundById(_constants.AUDIO_FIRST_PET_WELCOME);
                _audioService.ReleaseSoundById(_constants.AUDIO_FIRST_PET_ADOPT);

                // The model must be filled before the calls below, all of which read the active
                // pet from it.
                _model.Populate(getInfoPayload);
                
                _interactionController.SetupSpecialInteractionAudio();

                SetupCurrentPet();

                // Starts a callback chain: interaction bar, then pet selector, then name bar, then
                // the indicator is hidden.
                _interactionBarController.Populate(OnInteractionBarSetupComplete);
            }
        }

        protected virtual void SetupGetInfoFail()
        {
            // Only the indicator is hidden; the screen stays without pet data and nothing here
            // retries.
            Debug.LogError("Setup GET INFO Payload Fail");

            LoadingIndicatorHandler.instance.ShowProgressIndicator(false, "PetPark");
        }

        protected virtual void SetupGetInfoTimeout()
        {
            Debug.LogError("Setup GET INFO Payload Timeout");

            LoadingIndicatorHandler.instance.ShowProgressIndicator(false, "PetPark");
        }

        protected void GetFirstPetPayloadSuccess(IPetParkGetFirstPetPayload payload)
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false, "PetPark");

            // The modal is placed under the view's parent, and its selection callback restarts the
            // info request.
            _modalService.ShowFirstPetModal(payload, OnFirstPetSelected, View.Transform.parent);          
        }

        protected void GetFirstPetPayloadFail()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false, "PetPark");

            Debug.LogError("GetFirstPetPayloadFail");
        }

        protected void GetFirstPetPayloadTimeout()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false, "PetPark");

            Debug.LogError("GetFirstPetPayloadTimeout");
        }

        private void OnInteractionBarSetupComplete()
        {
            _petSelectionController.Populate(OnPetSelectionSetupComplete);
        }

        protected void OnPetSelectionSetupComplete()
        {
            IPetBadgeInfo badgeInfo = _model.ActivePet.BadgeInfo;
            IBadgeInfo modelBadgeInfo = _model.BadgeInfo;

            bool didILearn = _model.DidLearnActivity;

            // After a learn activity that raised the level, the name bar starts at the previous
            // level and is refreshed in OnLearningActivityCelebrationComplete once the celebration
            // ends; otherwise it shows the current level.
            string level = modelBadgeInfo.DidLevelUp(badgeInfo.Level, badgeInfo.ActivityCount) && didILearn
                ? modelBadgeInfo.PreviousLevel(badgeInfo.Level)
                : badgeInfo.Level;
            _petNameBarController.Setup(level, OnPetNameBarSetupComplete);
        }

        private void OnPetNameBarSetupComplete()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false, "PetPark");

            _interactionBarController.Show(OnInteractionFadeInComplete);

            _petSelectionController.Show();

            // After a learn activity the thought bubble is skipped here;
            // OnInteractionFadeInComplete runs the learning celebration instead.
            if (!_model.DidLearnActivity)
            {
                CheckForThoughtBubble();
            }
        }

        private void OnInteractionFadeInComplete()
        {
            if (_model.DidLearnActivity)
            {
                // The celebration starts at the learn button's world position.
                Vector3 loc = _interactionBarController.GetButton(_constants.INTERACTION_TYPE_LEARN).transform.position;

                // The selector stays disabled during the celebration and is turned back on when
                // the learn interaction completes in InteractionComplete.
                _petSelectionController.SetButtonEnabled(false);
                _petNameBarController.PlayLearningActivityCelebration(loc, OnLearningActivityCelebrationComplete);
            }
        }

        protected void OnFirstPetSelected()
        {
            _analyticsService.SendPageViewPetArea();
            // Reruns the same chain that ended in the first-pet modal, now expecting an active
            // pet.
            SetupGetInfo();
        }

        protected void OnActivePetSelected(long pet_id)
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true, "PetPark");

            // Everything shown for the old pet is reset or hidden before the new pet is saved, and
            // the indicator stays up until the name bar has been set up again.
            _petController.Reset();
            _moodMeterController.Reset();
            _interactionBarController.Hide();
            _petSelectionController.Hide();
            _petNameBarController.Hide();
            _thoughtBubble.Hide();

            // The save result is not inspected; OnActivePetSaved simply reloads the info.
            _apiService.SetActivePet(pet_id, OnActivePetSaved);
        }

        private void OnPetSelectorOpenStateChanged(bool isOpen)
        {
            // While the selector is open, the interaction bar stops taking pointer input so taps
            // do not reach it.
            _interactionBarController.SetPointerEventsEnabled(!isOpen);
        }

        private void OnActivePetSaved(IPetParkSetActivePetPayload activePetPayload)
        {
            SetupGetInfo();
        }

        #endregion

        #region navbar

        protected virtual void ButtonBackPressed()
        {
            // Hides the indicator in case back is pressed while loading, then asks for the SiteMap
            // route.
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false, "PetPark");

            Transmitter.instance.Send(new NavigationEventRequestedSC("SiteMap"));
        }

        public void HandleSC(NativeBackButtonPressedSC command)
        {
            // The native back button follows the same path as the on-screen one.
            ButtonBackPressed();
        }

        #endregion

        #region interaction

        protected void UpdateInteractionBar()
        {
            _interactionBarController.UpdateMoodInfo();
            _interactionBarController.UpdateNextActivityInfo();
 
            _petController.UpdateExpresion();
        }

        protected void CheckForThoughtBubble()
        {
            // Example: with the list [A, B] and moods {A: happy, B: sad}, A is skipped, B matches
            // the sad value, and the bubble shows B's icon and audio. The break after Show means
            // at most one bubble is shown.
            List<string> typePriorityList = _constants.API_INTERACTION_TYPE_PRIORITY_LIST;
            Dictionary<string, string> currentMoodInfo = _model.ActivePet.MoodInfo;

            if (currentMoodInfo == null)
            {
                // Without mood data no bubble is shown and the method returns.
                Debug.LogError("Current mood list for Pet is null. Check pet data for this user's account.");
                return;
            }

            for (int i = 0; i < typePriorityList.Count; i++)
            {
                string interactionKey = typePriorityList[i];
                if (currentMoodInfo.ContainsKey(interactionKey) &&
                    currentMoodInfo[interactionKey].Equals(_constants.API_MOOD_SAD))
                {
                    // Any interaction key that can be sad must have an entry in InteractionInfo,
                    // because the dictionary indexer throws on a missing key.
                    IInteractionInfoData info = _model.InteractionInfo.Interactions[interactionKey];
                    string image = string.Empty;
                    string rolloverAudio = info.Rollover;
                    string baseContentUrl = _webServicesProvider.GetCdnContentRootUrl;

                    // The learn bubble takes its icon and sound from the next activity on the CDN
                    // root URL; other types use their own icon and rollover on the content root
                    // URL.
                    if (interactionKey.Equals(_constants.API_INTERACTION_TYPE_LEARN))
                    {
                        baseContentUrl = _webServicesProvider.GetCdnRootUrl;

                        INextActivityInfo nextActivity = _model.NextActivityInfo;
                        if (nextActivity == null)
                        {
                            Debug.LogError("Next Activity Information for Pet is null. Check pet data for this user's account.");
                            // Returning here also skips every lower-priority interaction, so no
                            // bubble appears at all.
                            return;
                        }

                        image = "/" + nextActivity.Icon;
                        baseContentUrl = _webServicesProvider.GetCdnRootUrl;
                        rolloverAudio = baseContentUrl + "/" + nextActivity.Sound;
                    }
                    else
                    {
                        string icon = _constants.API_INTERACTION_ICON_KEY;
                        image = info.Icon;
                        rolloverAudio = baseContentUrl + "/" + rolloverAudio;
                    }

                    // The learn icon got its leading slash above; for the other types info.Icon is
                    // appended to the base URL unchanged.
                    image = baseContentUrl + image;
                    // A tap on the bubble goes to OnInteractionButtonClicked, like a tap on a bar
                    // button.
                    _thoughtBubble.Show(image, interactionKey, rolloverAudio, OnInteractionButtonClicked);
                    break;
                }
            }
        }

        protected void OnPetClicked()
        {
            // Ignores taps while an interaction or mood meter animation is running, so two
            // interactions never overlap.
            if (_interactionController.IsBusy || _moodMeterController.IsBusy)
            {
                //do nothing
                return;
            }

            if (_thoughtBubble.IsOpen)
            {
                _thoughtBubble.Hide();
            }

            InteractionStart(_constants.INTERACTION_TYPE_PETTING);
        }

        protected void OnInteractionButtonClicked(string interactionType)
        {
            if (_moodMeterController.IsBusy || _interactionController.IsBusy)
            {
                //do nothing
                return;
            }

            if (_thoughtBubble.IsOpen)
            {
                _thoughtBubble.Hide();
            }

            // Learn does not play locally: analytics is sent and the screen navigates to the next
            // activity.
            if (interactionType.Equals(_constants.API_INTERACTION_TYPE_LEARN))
            {
                long skuId = _model.ActivePet.Sku;
                _analyticsService.InteractionStart(skuId, interactionType);
                GoToNextActivity();
            }
            else
            {
                InteractionStart(interactionType);
            }
        }

        /// <summary>
        /// The button and the selector turned off here are switched back on along the
        /// InteractionComplete path.
        /// </summary>
        protected void InteractionStart(string interactionKey)
        {
            _interactionBarController.SetButtonEnabled(interactionKey, false);

            _petSelectionController.SetButtonEnabled(false);

            _interactionController.StartInteraction(interactionKey);
        }

        protected virtual void InteractionComplete(string interactionType)
        {
            // Interactions in the priority list fill the mood meter with an animation; the
            // selector is re-enabled in OnMoodMeterUpdateComplete once the animation ends. Other
            // types re-enable it right away.
            if (_constants.API_INTERACTION_TYPE_PRIORITY_LIST.Contains(interactionType))
            {
                UpdateMoodMeter(false, OnMoodMeterUpdateComplete);
                _audioService.PlayCommonNonPreloadedSoundById(_constants.GENERAL_ACTION_TYPE_HEARTS);
                _analyticsService.SendMoodMeterFilled(_model.ActivePet.Sku);
            }
            else
            {
                _petSelectionController.SetButtonEnabled(true);
                CheckForThoughtBubble();
            }

            // The finished interaction's button is re-enabled on both paths.
            _interactionBarController.SetButtonEnabled(interactionType, true);
        }

        #endregion

        #region mood meter

        /// <summary>
        /// Defaults give an immediate jump with no callback, as on first load; after an interaction
        /// it runs animated with OnMoodMeterUpdateComplete.
        /// </summary>
        protected virtual void UpdateMoodMeter(bool immediate = true, System.Action completeCallback = null)
        {
            int value = _model.ActivePet.MoodMeterValue;

            _moodMeterController.UpdateValue(value, immediate, completeCallback);
        }

        protected virtual void OnMoodMeterWasPressed()
        {
            // The meter press goes through the same InteractionStart path as the other
            // interactions.
            InteractionStart(_constants.INTERACTION_TYPE_CELEBRATE);
        }

        protected void OnMoodMeterUpdateComplete()
        {
            UpdateInteractionBar();
            // Repopulates the selector, with no completion callback, so its pet data shows the new
            // mood.
            _petSelectionController.Populate();

            // If another interaction started meanwhile, the bubble is not shown over it.
            if (!_interactionController.IsBusy)
            {
                CheckForThoughtBubble();
            }

            _petSelectionController.SetButtonEnabled(true);
        }

        #endregion

        #region pet

        protected void OnLearningActivityCelebrationComplete()
        {
            IPetInfo pet = _model.ActivePet;
            // The level-up check repeats the one made when the name bar was set up to the previous
            // level.
            if (_model.BadgeInfo.DidLevelUp(pet.BadgeInfo.Level, pet.BadgeInfo.ActivityCount))
            {
                _petNameBarController.Refresh();
                // Accepting leads to GoToNextActivity; the other callback, like the no-level-up
                // case, plays the learn interaction.
                _modalService.ShowPetLevelUpModal(pet, OnPetLevelUpAccepted, FinishLearnInteraction, View.Transform.parent);
            }
            else
            {
                FinishLearnInteraction();
            }
        }

        private void OnPetCelebrationComplete()
        {
            _petController.PlayIdle();
        }

        private void OnPetLevelUpAccepted()
        {
            GoToNextActivity();
        }

        private void FinishLearnInteraction()
        {
            _interactionController.StartInteraction(_constants.API_INTERACTION_TYPE_LEARN);
        }

        private void OnPetNameUpdated()
        {
            // A renamed pet is pushed to the selector so its entry shows the new name.
            _petSelectionController.RefreshActivePetData();
        }

        protected void CleanupPet()
        {
            if(_petController != null)
            {
                _petController.Clicked -= OnPetClicked;
            }
        }

        #endregion

        #region cleanup

        protected virtual void CleanUp()
        {
            // Removes the handlers added in SetupControllers and SetupComponentsButtons so the
            // sub-controllers and the button stop calling into this controller.
            CleanupPet();
            CleanUpButtons();
            CleanUpMoodMeter();
            CleanUpPetInteraction();

            _petNameBarController.PetNameUpdated -= OnPetNameUpdated;

            _petSelectionController.PetWasSelected -= OnActivePetSelected;
            _petSelectionController.OpenStateChanged -= OnPetSelectorOpenStateChanged;

            _thoughtBubble = null;

            // Transmitter is a shared instance, so without this a later native back press would
            // still reach this controller.
            Transmitter.instance.RemoveListener<NativeBackButtonPressedSC>(HandleSC);
        }

        protected virtual void CleanUpButtons()
        {
            View.ButtonBack.onClick.RemoveListener(ButtonBackPressed);
        }

        protected virtual void CleanUpMoodMeter()
        {
            if (_moodMeterController != null)
            {              
                _moodMeterController.MoodMeterPressed -= OnMoodMeterWasPressed;
                _moodMeterController = null;
            }
        }

        protected virtual void CleanUpPetInteraction()
        {
            if (_interactionController != null)
            {
                _interactionController.InteractionComplete -= InteractionComplete;
                _interactionController = null;
            }

            if (_interactionBarController != null)
            {
                _interactionBarController.InteractionButtonClicked -= OnInteractionButtonClicked;
            }
        }

        #endregion

        #region next activity

        public virtual void GoToNextActivity()
        {
            // Cookies are written before the navigation event is sent.
            NextActivityCookies();

            string go_to = NextActivityUrlGet();

            Debug.Log("nextActivityUrl = " + go_to + " " + Time.time);

            INextActivityInfo nextActivity = _model.NextActivityInfo;

            string continue_to = null; // Currently always null.
            string pathId = nextActivity.PathId;
            string lessonId = nextActivity.LessonId;
            string area = _constants.AREA_KEY;
            string pet_id = _model.ActivePet.PetItemId.ToString();

            // Sent with the navigation event; pet_id is the active pet's item id as text.
            Dictionary<string, string> data = new Dictionary<string, string>()
            {
                { "continueTo", continue_to },
                { "pathid", pathId },
                { "lessonid", lessonId },
                { "area", area },
                { "pet_id", pet_id }
            };

            NavigationEventRequestedSC navigationEvent = new NavigationEventRequestedSC(go_to, data);

            Transmitter.instance.Send(navigationEvent);
        }

        protected void NextActivityCookies()
        {
            INextActivityInfo nextActivity = _model.NextActivityInfo;

            string lessonId = nextActivity.LessonId;
            string pathId = nextActivity.PathId;
            string pet_id = _model.ActivePet.PetItemId.ToString();

            // The Transmitter message that sets the cookie path is sent before the cookie values
            // are written through the web view service.
            string html5Url = "/html5/abc/petprk_mainpage";
            Transmitter.instance.Send(new SetWebviewCookieSC(html5Url));

            // Write the cookies.
            _webViewService.SetPetItemId(pet_id);
            _webViewService.SetPathId(pathId);
            _webViewService.SetPageArea();
            _webViewService.SetLastActivityArea();
            _webViewService.SetLessonId(lessonId);
        }

        protected string NextActivityUrlGet()
        {
            // Example: Url "act/page?mode=x", lessonId 5, pathId 7 gives
            // "/act/page?mode=x&lessonid=5&pathid=7"; without an existing query it gives
            // "/act/page?lessonid=5&pathid=7".
            INextActivityInfo nextActivity = _model.NextActivityInfo;

            string pathId = nextActivity.PathId;
            string lessonId = nextActivity.LessonId;
            string baseUrl = nextActivity.Url;

            string query = "lessonid=" + lessonId + "&pathid=" + pathId;

            // UriBuilder needs an absolute URI to parse the path; only the path and query are
            // returned, so the host part is dropped.
            UriBuilder builder = new UriBuilder("http://www.test.com/" + baseUrl);
            if (builder.Query != null && builder.Query.Length > 1)
            {
                // The Query getter includes the leading '?', so Substring(1) strips it before the
                // new pairs are appended.
                builder.Query = builder.Query.Substring(1) + "&" + query;
            }
            else
            {
                builder.Query = query;
            }

            return builder.Uri.PathAndQuery;
        }

        #endregion

        #region utility functions

        protected virtual void PreloadSoundComplete(bool success, string id)
        {
            if (success)
            {
                // Background music starts only after the background asset has preloaded
                // successfully; the id checked here carries the prefix, while playback uses the
                // unprefixed id.
                if (id == _constants.AUDIO_PREFIX + "_" + _constants.AUDIO_ASSET_BACKGOUND)
                {
                    AudioPlayBackgroundMusic();
                }
            }
            else
            {
                Debug.LogWarning("Failed loading: " + id);
            }
        }

        protected virtual void AudioPlayBackgroundMusic()
        {
            _audioService.PlaySoundById(_constants.AUDIO_ASSET_BACKGOUND, null, null, false);
        }

        #endregion
    }
}
