/*
 * Runs the modal shown when a pet earns a new activity badge. Show records the badge, sends
 * page-view and badge-earned analytics, stores the accept and cancel callbacks, plays the badge
 * sound, wires handlers and turns on the badge image whose child name matches the level's display
 * name from the model. Accept runs the accept callback, and Cancel, the close button and the
 * overlay run the cancel callback; each callback runs at most once, and either path destroys the
 * view. Holding the badge area plays that level's audio clip.
 */
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.KrakenIoc.Core.V1;
using UnityEngine;
using CYDAVIK.PetPark.V1.Interfaces.Modals;

namespace CYDAVIK.PetPark.V1.Modals
{
    public class PetParkLevelUpPetModalController : ViewController<IPetParkLevelUpPetModalView>, IPetParkLevelUpPetModalController
    {
        [Inject]
        private IPetParkAudioService _audioService;
        [Inject]
        private IPetParkAnalyticsService _analyticsService;
        [Inject]
        private IPetParkConstants _constants;
        [Inject]
        private IPetParkModel _model;

        private PointerEventHandler _acceptButtonHandler;
        private PointerEventHandler _cancelButtonHandler;
        private PointerEventHandler _badgeButtonHandler;
        private PetParkLevelUpPetModalResponseHandler _acceptCallback;
        private PetParkLevelUpPetModalResponseHandler _cancelCallback;

        private const string LINK_NAME_PREFIX = "pet park:new badge:";

        /// <summary>
        /// Its Level indexes both _model.BadgeInfo.LevelInfo and _model.BadgeInfo.Audio, so both
        /// need an entry for every level that can be earned.
        /// </summary>
        private IPetBadgeInfo _badgeInfo;
        private string _levelDisplayName;

        public void Show(IPetInfo petInfo,
            PetParkLevelUpPetModalResponseHandler acceptCallback,
            PetParkLevelUpPetModalResponseHandler cancelCallback,
            Transform parent)
        {
            _badgeInfo = petInfo.BadgeInfo;

            _analyticsService.SendPageViewPetLevelUpModal();
            _analyticsService.SendBadgeEarned(petInfo.PetItemId, _badgeInfo.Level);

            // Callbacks
            _acceptCallback = acceptCallback;
            _cancelCallback = cancelCallback;

            // Play the new activity badge earned by the pet sound
            _audioService.PlaySoundById(_constants.AUDIO_PET_EARNED_BADGE);

            SetupPointerEvents();

            // Enable the new badge icon
            _levelDisplayName = _model.BadgeInfo.LevelInfo[_badgeInfo.Level].LevelDisplayName;
            // Example: if LevelInfo[Level].LevelDisplayName is "Star", the child named "Star"
            // under BadgesContainer is activated; a missing or renamed child only logs an error.
            Transform badgeTransform = View.BadgesContainer.Find(_levelDisplayName);
            if (badgeTransform != null)
            {
                badgeTransform.gameObject.SetActive(true);
            }
            else
            {
                Debug.LogErrorFormat("PetParkLevelUpPetModalController.Show: Badge image '{0}' not found in View.BadgesContainer.", _levelDisplayName);
            }
        }

        private void SetupPointerEvents()
        {

            _acceptButtonHandler = View.Accept.AddComponent<PointerEventHandler>();
            _acceptButtonHandler.OnTapAction += OnAcceptClicked;
            _acceptButtonHandler.OnHoldAction += OnAcceptHold;

            _cancelButtonHandler = View.Cancel.AddComponent<PointerEventHandler>();
            _cancelButtonHandler.OnTapAction += OnCancelClicked;
            _cancelButtonHandler.OnHoldAction += OnCancelHold;

            View.Overlay.onClick.AddListener(OnCloseClicked);
            View.Close.onClick.AddListener(OnCloseClicked);

            // The badge area gets hold handling only, so taps on it do nothing.
            _badgeButtonHandler = View.BadgesContainer.gameObject.AddComponent<PointerEventHandler>();
            _badgeButtonHandler.OnHoldAction += OnBadgeImageHold;

        }

        private void OnAcceptClicked()
        {
            _analyticsService.SendLinkClick(LINK_NAME_PREFIX + "play activity");

            if (_acceptCallback != null)
            {
                _acceptCallback();
                _acceptCallback = null;
            }

            GameObject.Destroy(View.GameObject);
        }

        private void OnBadgeImageHold()
        {
            _audioService.PlayRolloverSoundByPath(_model.BadgeInfo.Audio[_badgeInfo.Level]);
        }

        private void OnAcceptHold()
        {
            _audioService.PlaySoundById(_constants.AUDIO_PLAY_MORE_ACTIVITIES);
        }

        private void OnCancelClicked()
        {
            OnCloseClicked();
        }

        private void OnCancelHold()
        {
            _audioService.PlaySoundById(_constants.AUDIO_MODAL_CANCEL);
        }

        private void OnCloseClicked()
        {
            // Runs before analytics and destruction, for the cancel button as well as the close
            // button and overlay.
            if (_cancelCallback != null)
            {
                _cancelCallback();
                _cancelCallback = null;
            }

            _analyticsService.SendLinkClick(LINK_NAME_PREFIX + "cancel");

            GameObject.Destroy(View.GameObject);
        }

        public override void OnViewDestroy ()
        {
            base.OnViewDestroy();
            Cleanup();
        }

        /// <summary>
        /// The null checks cover a view destroyed before Show wired the handlers.
        /// </summary>
        private void Cleanup()
        {
            if (_acceptButtonHandler != null)
            {
                _acceptButtonHandler.OnTapAction -= OnAcceptClicked;
                _acceptButtonHandler.OnHoldAction -= OnAcceptHold;
            }

            if (_cancelButtonHandler != null)
            {
                _cancelButtonHandler.OnTapAction -= OnCancelClicked;
                _cancelButtonHandler.OnHoldAction -= OnCancelHold;
            }

            View.Close.onClick.RemoveListener(OnCloseClicked);
            View.Overlay.onClick.RemoveListener(OnCloseClicked);

            if (_badgeButtonHandler != null)
            {
                _badgeButtonHandler.OnHoldAction -= OnBadgeImageHold;
            }
        }
    }
}
