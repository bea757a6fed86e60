/*
 * Controls one card in the pet selection row. Populate shows the card, clears the previous sprite,
 * starts an asynchronous image load, and sets the name, mood icon and badge from a pet payload.
 * Mood and badge are shown by enabling one child object and disabling the one shown before it,
 * which is tracked in _currentMoodGO and _currentLevelGO. OnViewSetup must run before Populate,
 * because it builds the mood map and attaches the tap handler that raises PetSelected with the
 * stored pet id.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.UIServices.V1.Interfaces;
using CYDAVIK.PetPark.V1.Interfaces;


namespace CYDAVIK.PetPark.V1
{
    public class PetParkSelectPetCard : ViewController<IPetParkSelectPetCardView>, IPetParkSelectPetCard
    {
        #region Service Injections
        [Inject]
        private IPetParkImageService _imageService = null;

        [Inject]
        private IPetParkConstants _constants;
        #endregion

        public event PetSelectedHandler PetSelected;

        private Dictionary<string, GameObject> _moodMap;
        private GameObject _currentMoodGO;
        private GameObject _currentLevelGO;
        private long _petId;
        private PointerEventHandler _pointerHandler;

        public override void OnViewSetup(IView view)
        {
            base.OnViewSetup(view);

            // Maps the API mood strings to the three mood icons; a mood string missing from this
            // map leaves the current icon unchanged in UpdateMood.
            _moodMap = new Dictionary<string, GameObject>()
            {
                { _constants.API_MOOD_HAPPY, View.Good },
                { _constants.API_MOOD_NEUTRAL, View.Neutral },
                { _constants.API_MOOD_SAD, View.Bad }
            };

            // The guard stops a repeated setup from adding a second PointerEventHandler and a
            // second subscription.
            if (_pointerHandler == null)
            {
                _pointerHandler = View.ClickContainer.AddComponent<PointerEventHandler>();
                _pointerHandler.OnTapAction += OnTapped;
            }
        }

        public override void OnViewDestroy()
        {
            base.OnViewDestroy();

            // Only unsubscribes; the added PointerEventHandler component stays on the click
            // container.
            if (_pointerHandler != null)
            {
                _pointerHandler.OnTapAction -= OnTapped;
            }
        }

        public void Populate(IPetInfoPayload petInfoPayload)
        {
            View.GameObject.SetActive(true);

            _petId = petInfoPayload.PetId;

            // Clearing the sprite first keeps a reused card from showing the previous pet while
            // the new texture loads.
            if (View.PetImage.sprite != null)
            {
                View.PetImage.sprite = null;
            }

            View.LoadingIndicator.SetActive(true);
            // The texture arrives later through OnImageRequestComplete, which hides the loading
            // indicator. OnImageRequestFail only logs the message and leaves the indicator as it
            // is.
            _imageService.LoadContentTexture(petInfoPayload.StoreImage, View.GameObject, OnImageRequestComplete, OnImageRequestFail, false);
            View.NameField.SetText(petInfoPayload.GivenName);
            UpdateMood(petInfoPayload.MoodInfo.OverallMood);
            UpdateBadge(petInfoPayload.BadgeInfo.Level);
        }

        /// <summary>
        /// Refreshes only the name and badge; the mood icon and image keep what Populate last set.
        /// </summary>
        public void UpdateInfo(IPetInfo petInfo)
        {
            View.NameField.SetText(petInfo.GivenName);
            UpdateBadge(petInfo.BadgeInfo.Level);
        }

        public void Disable()
        {
            View.GameObject.SetActive(false);
        }

        private void OnImageRequestComplete(Texture2D texture)
        {
            View.LoadingIndicator.SetActive(false);
            // Builds a sprite that covers the whole texture, with its pivot at the bottom-left
            // corner because Vector2.zero is used.
            View.PetImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
        }

        private void OnImageRequestFail(string message)
        {
            Debug.LogErrorFormat("Image request failed: {0}", message);
        }

        private void UpdateMood(string mood)
        {
            if (_moodMap.ContainsKey(mood))
            {
                if (_currentMoodGO != null)
                {
                    _currentMoodGO.SetActive(false);
                }
                _currentMoodGO = _moodMap[mood];
                _currentMoodGO.SetActive(true);
            }
        }

        private void UpdateBadge(string level)
        {
            // Badge children are named by level, so the level string is looked up as a child name;
            // a level with no matching child keeps the badge already shown.
            Transform targetBadge = View.BadgeContainer.Find(level);

            if (targetBadge != null)
            {
                if (_currentLevelGO != null)
                {
                    _currentLevelGO.SetActive(false);
                }
                _currentLevelGO = targetBadge.gameObject;
                _currentLevelGO.SetActive(true);
            }
        }

        private void OnTapped()
        {
            // The null check avoids a NullReferenceException when no listener has subscribed.
            if (PetSelected != null)
            {
                PetSelected(_petId);
            }
        }
    }
}
