/*
 * Shows a modal with a pet's activity-badge progress. Show stores the accept and cancel callbacks,
 * looks up the level info for the pet's badge level, and attaches pointer handlers to the accept
 * and cancel buttons and to each badge group. It then fills the name bar and the activity counts.
 * Accept, cancel, close and overlay clicks each fire their callback once, send an analytics link
 * click, and destroy the view; OnViewDestroy detaches everything. OnViewSetup must run before
 * Show, because it creates the badge-handler map.
 */
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.PetPark.V1.Interactions;
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.PetPark.V1.Interfaces.Modals;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.UIServices.V1.Interfaces;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PetPark.V1.Modals
{
    public class PetParkActivityBadgeModalController : ViewController<IPetParkActivityBadgeModalView>,
        IPetParkActivityBadgeModalController
    {
        [Inject] private IPetParkAudioService _audioService;
        [Inject] private IPetParkAnalyticsService _analyticsService;
        [Inject] private IPetParkConstants _constants;
        [Inject] private IPetParkModel _model;

        private PointerEventHandler _acceptButtonHandler;
        private PointerEventHandler _cancelButtonHandler;

        PetParkActivityBadgeModalResponseHandler _acceptedCallback;
        PetParkActivityBadgeModalResponseHandler _cancelCallback;

        // Info on the pet being represented
        private IPetBadgeInfo _badgeInfo;
        private IBadgeLevelInfo _badgeLevelInfo;

        /// <summary>
        /// Keeps each badge handler paired with the exact lambda it was given, so Cleanup can
        /// unsubscribe that same delegate; a new lambda would not match.
        /// </summary>
        private Dictionary<PointerEventHandler, Action> _badgeEventHandlerMap;
        /// <summary>
        /// Analytics link names add a suffix to this prefix, such as "play activity" or "cancel".
        /// </summary>
        private const string LINK_NAME_PREFIX = "pet park:badge progress:";

        public override void OnViewSetup(IView view)
        {
            base.OnViewSetup(view);
            _badgeEventHandlerMap = new Dictionary<PointerEventHandler, Action>();
        }

        public void Show(IPetInfo petInfo, PetParkActivityBadgeModalResponseHandler acceptedCallback,
            PetParkActivityBadgeModalResponseHandler cancelCallback)
        {
            _analyticsService.SendPageViewActivityBadgeModal();

            _acceptedCallback = acceptedCallback;
            _cancelCallback = cancelCallback;

            _badgeInfo = petInfo.BadgeInfo;
            // The LevelInfo lookup must contain the pet's badge level.
            _badgeLevelInfo = _model.BadgeInfo.LevelInfo[_badgeInfo.Level];

            SetupButtonHandlers();
            PopulateNameBar(petInfo);
            PopulateActivities();
        }

        private void SetupButtonHandlers()
        {
            _acceptButtonHandler = View.Accept.AddComponent<PointerEventHandler>();
            _acceptButtonHandler.OnTapAction += OnAcceptClicked;
            _acceptButtonHandler.OnHoldAction += OnAcceptHold;

            _cancelButtonHandler = View.Cancel.AddComponent<PointerEventHandler>();
            _cancelButtonHandler.OnTapAction += OnCancelClicked;
            _cancelButtonHandler.OnHoldAction += OnCancelHold;

            View.Overlay.onClick.AddListener(OnCloseClicked);
            View.Close.onClick.AddListener(OnCloseClicked);

            // Each direct child of the container is one badge group. Its lowercased name is the
            // key into BadgeInfo.Audio when that badge is held.
            foreach (Transform activityBadgeGroup in View.ActivityBadgeContainer)
            {
                string badgeName = activityBadgeGroup.name.ToLower();
                // badgeName is declared inside the loop, so each lambda keeps its own badge's
                // name.
                Action onHoldAction = () => OnBadgeImageHold(badgeName);
                PointerEventHandler eventHandler = activityBadgeGroup.gameObject.AddComponent<PointerEventHandler>();
                eventHandler.OnHoldAction += onHoldAction;
                _badgeEventHandlerMap.Add(eventHandler, onHoldAction);
            }
        }

        private void PopulateNameBar(IPetInfo petInfo)
        {
            IPetBadgeInfo badgeInfo = petInfo.BadgeInfo;

            View.PetNameTextBox.SetText(petInfo.GivenName);
            View.PetLevelTextBox.SetText(_badgeLevelInfo.LevelDisplayName);

            string templateLevel = _badgeLevelInfo.LevelDisplayName;
            // The name-bar badge is the child named after the level display name; only that child
            // is switched on.
            Transform nameBadge = View.NameBarBadgeContainer.Find(templateLevel);

            if (nameBadge != null)
            {
                nameBadge.gameObject.SetActive(true);
            }
            else
            {
                Debug.LogError(
                    "PetParkActivityBadgeModalController: PopulateNameBar:  " +
                    "Badge image not found in View.NameBarBadgeContainer.");
            }
        }

        private void PopulateActivities()
        {
            int n = _badgeInfo.ActivityCount;
            // The count shown is capped: 150 gives "150 activities completed!", and 250 gives
            // "200+ activities completed!".
            string levelActivitiesCompletedText = string.Format("{0} activities completed!", n <= 200 ? n.ToString() : "200+");
            View.ActivitiesCompletedTextBox.SetText(levelActivitiesCompletedText);
            
            string templateLevel = _badgeLevelInfo.LevelDisplayName;
            string nextLevel = _model.BadgeInfo.NextLevel(_badgeInfo.Level);
            // The threshold comes from the level after the current one, and LevelThresholds must
            // contain that level.
            int m = _model.BadgeInfo.LevelThresholds[nextLevel];

            // For example, a threshold of 50 with 35 done shows "15 more activities to the next
            // badge.". At 50 or more, the line is hidden.
            if (m > n)
            {
                View.ActivitiesNeededTextBox.SetText("{0} more activities to the next badge.", m - n);
            }
            else
            {
                View.ActivitiesNeededTextBox.gameObject.SetActive(false);
            }
            
            Transform mainBadge = View.ActivityBadgeContainer.Find(templateLevel);
            // The images are read in hierarchy order, and the loop indexes them by the current
            // badge's sibling index.
            Image[] badgeImages = View.ActivityBadgeContainer.GetComponentsInChildren<Image>();
            
            if (mainBadge != null)
            {
                int imageOffset = mainBadge.GetSiblingIndex();
                // Every image up to and including the current badge's index gets 1 added to its
                // alpha. With the current badge at index 2, images 0, 1 and 2 become opaque if
                // they started at alpha 0.
                for (int i = 0; i <= imageOffset; i++)
                {
                    badgeImages[i].color += new Color(0, 0, 0, 1);
                }
            }
            else
            {
                Debug.LogErrorFormat(
                    "PetParkActivityBadgeModalController: Could not find Image for current level badge: {0}",
                    templateLevel);
            }
        }

        private void OnBadgeImageHold(string badgeName)
        {
            // A badge with no audio entry plays nothing on hold.
            if (_model.BadgeInfo.Audio.ContainsKey(badgeName))
            {
                _audioService.PlayRolloverSoundByPath(_model.BadgeInfo.Audio[badgeName], null, null);
            }
        }

        private void OnAcceptClicked()
        {
            // Analytics 
            _analyticsService.SendLinkClick(LINK_NAME_PREFIX + "play activity");

            if (_acceptedCallback != null)
            {
                _acceptedCallback();
                // Cleared so the accept callback runs at most once. The cancel callback is not
                // called on this path.
                _acceptedCallback = null;
            }

            GameObject.Destroy(View.GameObject);
        }

        private void OnAcceptHold()
        {
            _audioService.PlaySoundById(_constants.AUDIO_PLAY_MORE_ACTIVITIES, null, null, false);
        }

        private void OnCancelClicked()
        {
            OnCloseClicked();
        }

        private void OnCancelHold()
        {
            _audioService.PlaySoundById(_constants.AUDIO_MODAL_CANCEL, null, null, false);
        }

        private void OnCloseClicked()
        {
            // Cancel, Close and overlay clicks all arrive here. The cancel callback runs, and is
            // cleared, before the analytics click is sent.
            if (_cancelCallback != null)
            {
                _cancelCallback();
                _cancelCallback = null;
            }

            // Analytics 
            _analyticsService.SendLinkClick(LINK_NAME_PREFIX + "cancel");

            GameObject.Destroy(View.GameObject);
        }

        public override void OnViewDestroy()
        {
            base.OnViewDestroy();
            Cleanup();
        }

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

            // Removes the listeners that SetupButtonHandlers added to the Close and Overlay
            // buttons.
            View.Close.onClick.RemoveListener(OnCloseClicked);
            View.Overlay.onClick.RemoveListener(OnCloseClicked);

            foreach (var pair in _badgeEventHandlerMap)
            {
                pair.Key.OnHoldAction -= pair.Value;
            }

            // Emptied after unsubscribing, so a later Cleanup has no badge handlers left to
            // detach.
            _badgeEventHandlerMap.Clear();
        }
    }
}
