/*
 * Runs one pet interaction at a time by looking up its key, creating the matching action
 * controller from a child of the view, and reporting when that action ends. OnViewSetup must run
 * before StartInteraction, because it builds the key-to-handler map that StartInteraction reads.
 * Each handler hands ActionComplete to its action as the callback. ActionComplete clears the busy
 * flag, cleans up the action and raises InteractionComplete. Interaction sounds are preloaded once
 * on request, and Cleanup releases the bubble and hose sounds when the view is destroyed.
 */
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.PetPark.V1.Interfaces.Interactions;
using System.Collections.Generic;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.UIServices.V1.Interfaces;
using UnityEngine;

namespace CYDAVIK.PetPark.V1
{
    /// <summary>
    /// Pet interaction controller.
    /// </summary>
    public class PetInteractionController : ViewController<IPetInteractionView>, IPetInteractionController
    {
        /// <summary>
        /// Raised from ActionComplete after the action has been cleaned up, with the interaction
        /// type string that the action controller passed back.
        /// </summary>
        public event PetActionControllerEventHandler InteractionComplete;
        /// <summary>
        /// Raised only when IsBusy actually changes value, and it carries the new value.
        /// </summary>
        public event PetParkControllerStateChangeHandler BusyStateChanged;
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            private set
            {
                // Because of this guard, setting the same value twice raises the event once. For
                // example, calling StartInteraction while already busy keeps IsBusy true and
                // raises no second event.
                if (_isBusy != value)
                {
                    _isBusy = value;
                    if (BusyStateChanged != null)
                        BusyStateChanged(_isBusy);
                }
            }
        }

        /// <summary>
        /// Builds each action controller and binds it to one of the view's action GameObjects.
        /// </summary>
        [Inject]
        protected IViewFactory viewFactory;
        [Inject]
        protected IWebServicesProviderWithCancel _webServicesProvider;
        [Inject]
        protected IPetParkAnalyticsService _analyticsService;
        [Inject]
        protected IPetParkAudioService _audioService;
        /// <summary>
        /// Supplies the interaction keys, sound ids and bubble pitch settings. Initialize reads it
        /// when building the map, so it must be injected before OnViewSetup runs.
        /// </summary>
        [Inject]
        protected IPetParkConstants _constants;

        /// <summary>
        /// Maps an interaction type string to the method that starts it. If two constants held the
        /// same key, the collection initializer would throw ArgumentException.
        /// </summary>
        private Dictionary<string, System.Action> _interactionMap;
        /// <summary>
        /// The running action, kept so that ActionCleanUp can release it on completion or when the
        /// view is destroyed. It is null while no action is running.
        /// </summary>
        private IPetActionController _currentAction;
        /// <summary>
        /// Stops SetupSpecialInteractionAudio from preloading twice. Initialize resets it, so a new
        /// view setup allows another preload.
        /// </summary>
        private bool _interactionAudioPreloaded;
        private bool _isBusy;

        /// <summary>
        /// Constructor.
        /// </summary>
        public PetInteractionController()
        {
        }

        /// <summary>
        /// Setups the view.
        /// </summary>
        /// <param name="view">View.</param>
        public override void OnViewSetup(IView view)
        {
            base.OnViewSetup(view);

            // Resets the preload flag and rebuilds the interaction map each time a view is set up.
            Initialize();
        }

        /// <summary>
        /// Initialize this object.
        /// </summary>
        private void Initialize()
        {
            _interactionAudioPreloaded = false;

            SetupInteractionMap();
        }

        /// <summary>
        /// Perform cleanup of the view.
        /// </summary>
        private void Cleanup()
        {
            // Release preloaded bubble sounds.
            for (int i = 0, total = _constants.BUBBLE_PITCHES_TOTAL; i < total; i++)
            {
                // The ids are rebuilt with the same SFX_BUBBLES + "_" + index pattern used when
                // preloading, so each release matches one preloaded pitch. For example, with
                // BUBBLE_PITCHES_TOTAL of 3 the released ids end in _0, _1 and _2.
                UnityAudio.V1.UnityAudioPlayerController.instance.ReleaseById(_constants.SFX_BUBBLES + "_" + i.ToString());
            }

            // Release hose water sound.
            _audioService.ReleaseSoundById(_constants.SFX_HOSE);

            // Also cleans up an action that was still running when the view went away and never
            // reported completion.
            ActionCleanUp();
        }

        /// <summary>
        /// Called when the ViewController is killed.
        /// </summary>
        public override void OnViewDestroy()
        {
            base.OnViewDestroy();

            // Runs after the base teardown has finished.
            Cleanup();
        }

        /// <summary>
        /// Sets up the interaction map.
        /// </summary>
        private void SetupInteractionMap()
        {
            _interactionMap = new Dictionary<string, System.Action>
            {
                { _constants.INTERACTION_TYPE_FEED, InteractionFeed },
                { _constants.INTERACTION_TYPE_WATER, InteractionWater },
                { _constants.INTERACTION_TYPE_WASH, InteractionWash },
                { _constants.INTERACTION_TYPE_PLAY, InteractionPlaytime },
                { _constants.INTERACTION_TYPE_LEARN, InteractionLearn },
                { _constants.INTERACTION_TYPE_PETTING, InteractionPetting },
                { _constants.INTERACTION_TYPE_CELEBRATE, InteractionCelebrate }
            };
        }

        /// <summary>
        /// Sets up any unique interaction audio and adjusts the audio rules as preparation for audio this service will play.
        /// </summary>
        public void SetupSpecialInteractionAudio()
        {
            // Later calls do nothing until Initialize clears the flag again.
            if (!_interactionAudioPreloaded)
            {
                // Preload bubble sfx with different pitched to provide the illusion of dynamic scoring. 
                SoundConfigParamObject[] bubbleSoundConfigs = new SoundConfigParamObject[_constants.BUBBLE_PITCHES_TOTAL];
                for (int soundConfigIndex = 0; soundConfigIndex < bubbleSoundConfigs.Length; soundConfigIndex++)
                {
                    // All bubble configs share one audio path and differ only in id and pitch. The
                    // pitch is BUBBLE_LOWEST_PITCH + index * BUBBLE_PITCH_INCREMENT, so a lowest
                    // pitch of 0.8 with an increment of 0.1 gives 0.8, 0.9 and 1.0 for indices 0
                    // to 2.
                    bubbleSoundConfigs[soundConfigIndex] = _audioService.ConstructSoundConfig(_constants.SFX_BUBBLES + "_" + soundConfigIndex.ToString(), AudioGroupType.CONTENT_AUDIO, _audioService.AnimationInfoAudioPath(_constants.SFX_BUBBLES), true, false, _constants.BUBBLE_LOWEST_PITCH + (soundConfigIndex * _constants.BUBBLE_PITCH_INCREMENT));
                    UnityAudio.V1.UnityAudioPlayerController.instance.PreloadSound(bubbleSoundConfigs[soundConfigIndex]);
                }

                // Preload hose sfx.
                SoundConfigParamObject hoseSoundConfig = _audioService.ConstructSoundConfig(_constants.SFX_HOSE, AudioGroupType.EFFECT_AUDIO, _audioService.AnimationInfoAudioPath(_constants.SFX_HOSE), true, true, 0f);
                // The hose is in the EFFECT_AUDIO group, which PetParkAudioRules marks as looping.
                UnityAudio.V1.UnityAudioPlayerController.instance.PreloadSound(hoseSoundConfig);
                // Preload food sfx.
                SoundConfigParamObject foodSoundConfig = _audioService.ConstructSoundConfig(_constants.SFX_FOOD, AudioGroupType.EFFECT_AUDIO, _audioService.AnimationInfoAudioPath(_constants.SFX_FOOD), true, true, 0f);
                UnityAudio.V1.UnityAudioPlayerController.instance.PreloadSound(foodSoundConfig);

                // Update the audio rules.
                Core.Synapse.V1.Transmitter.instance.Send<Core.Synapse.V1.ChangeAudioRulesSC>(new Core.Synapse.V1.ChangeAudioRulesSC(new PetParkAudioRules()));

                // The flag is set only after every sound has been preloaded and the audio rules
                // have been sent.
                _interactionAudioPreloaded = true;
            }
        }

        public void StartInteraction(string interactionKey)
        {
            // An unknown key logs a warning and returns with IsBusy unchanged, so neither
            // InteractionComplete nor BusyStateChanged fires.
            if (!_interactionMap.ContainsKey(interactionKey))
            {
                Debug.LogWarningFormat("Interaction type: {0} not handled by PetInteractionController", interactionKey);
                return;
            }

            // Busy is set before the handler runs. If an action completed synchronously inside
            // Begin, ActionComplete would then clear the flag afterward, and the order would still
            // be correct.
            IsBusy = true;
            _interactionMap[interactionKey]();
        }

        /// <summary>
        /// Begins interaction for PetInteractionAction.FEED.
        /// </summary>
        private void InteractionFeed()
        {
            // This pattern repeats in every handler below: create the action controller on its
            // view child, store it as the current action, and begin it with ActionComplete as the
            // completion callback.
            _currentAction = viewFactory.Create<IPetActionFeedController>(View.ActionFeed);
            _currentAction.Begin(ActionComplete);
        }

        /// <summary>
        /// Begins interaction for PetInteractionAction.WATER.
        /// </summary>
        private void InteractionWater()
        {
            _currentAction = viewFactory.Create<IPetActionWaterController>(View.ActionWater);
            _currentAction.Begin(ActionComplete);
        }

        /// <summary>
        /// Begins interaction for PetInteractionAction.WASH.
        /// </summary>
        private void InteractionWash()
        {
            _currentAction = viewFactory.Create<IPetActionWashController>(View.ActionWash);
            _currentAction.Begin(ActionComplete);
        }

        /// <summary>
        /// Begins interaction for PetInteractionAction.PLAY.
        /// </summary>
        private void InteractionPlaytime()
        {
            _currentAction = viewFactory.Create<IPetActionPlayController>(View.ActionPlay);
            _currentAction.Begin(ActionComplete);
        }

        /// <summary>
        /// Begins interaction for PetInteractionAction.PET.
        /// </summary>
        private void InteractionPetting()
        {
            _currentAction = viewFactory.Create<IPetActionPettingController>(View.ActionPetting);
            _currentAction.Begin(ActionComplete);
        }

        /// <summary>
        /// Begins interaction for PetInteractionAction.CELEBRATE.
        /// </summary>
        private void InteractionCelebrate()
        {
            _currentAction = viewFactory.Create<IPetActionCelebrateController>(View.ActionCelebrate);
            _currentAction.Begin(ActionComplete);
        }

        /// <summary>
        /// Begins interaction for PetInteractionAction.LEARN.
        /// </summary>
        private void InteractionLearn()
        {
            _currentAction = viewFactory.Create<IPetActionLearnController>(View.ActionLearn);
            _currentAction.Begin(ActionComplete);
        }

        /// <summary>
        /// Cleans up current pet action.
        /// </summary>
        private void ActionCleanUp()
        {
            // The null check means a second call, such as Cleanup after ActionComplete, does
            // nothing.
            if (_currentAction != null)
            {
                _currentAction.CleanUp();
                _currentAction = null;
            }
        }

        /// <summary>
        /// Interactions completed.
        /// </summary>
        /// <param name="interactionType">Interaction type.</param>
        private void ActionComplete(string interactionType)
        {
            // Busy is cleared and the action cleaned up before the event is raised. A listener can
            // therefore start a new interaction from InteractionComplete without that new action
            // being cleared here afterward.
            IsBusy = false;
            ActionCleanUp();

            if (InteractionComplete != null)
                InteractionComplete(interactionType);
        }
    }
}
