/*
 * Runs the pet selection drawer, which has an open button that fades in and out, a scrolling row
 * of pet cards, and a buy-more-pets entry. Populate asks the API for owned pets. On success, cards
 * are reused by index, created from a prefab only when more are needed, and surplus cards are
 * disabled. The buy entry is then moved last, and tap and hold handlers are attached once. Tapping
 * a card other than the active pet raises PetWasSelected and closes the drawer. Open and Close
 * both drive the animator's IsOpen flag and raise OpenStateChanged.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.UIServices.V1.Interfaces;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.PetPark.V1.Interfaces;

namespace CYDAVIK.PetPark.V1
{
    public class PetSelectionController : ViewController<IPetSelectionView>, IPetSelectionController
    {
        #region Service Injections
        [Inject]
        private IViewFactory _viewFactory = null;

        [Inject]
        private IPetParkModel _model = null;

        [Inject]
        private IPetParkAnalyticsService _analyticsService = null;

        [Inject]
        private IPetParkAPIService _apiService = null;

        [Inject]
        private IPetParkAudioService _audioService = null;

        [Inject]
        private IPetParkConstants _constants = null;
        #endregion

        public event PetSelectedHandler PetWasSelected;
        public event PetSelectorOpenStateChangeHandler OpenStateChanged;

        private PointerEventHandler _openPointerHandler;
        /// <summary>
        /// Hashing the parameter name once lets SetBool skip the string lookup on every open and
        /// close.
        /// </summary>
        private int IS_OPEN_HASH = Animator.StringToHash("IsOpen");
        /// <summary>
        /// This is a Resources.Load path, so the card prefab must sit under a Resources folder at
        /// this relative path.
        /// </summary>
        private const string PET_CARD_PREFAB_PATH = "!PrefabsForBuildOnly/PetSelectionCard";
        private const string BUY_MORE_PETS_TRANSFORM = "BuyMorePets";

        private const string BUY_MORE_PETS_LINK_CLICK = "pet park:more:buy pets";
        private const string MORE_PETS_BUTTON_LINK_CLICK = "pet park:more button";

        private List<IPetParkSelectPetCard> _petCards;
        private IPetParkSelectPetCard _activePetCard;
        /// <summary>
        /// Set by Populate and kept until a successful load calls it once and clears it; failure
        /// and timeout leave it pending, and a later Populate replaces it.
        /// </summary>
        private Action _setupSuccessCallback;

        private PointerEventHandler _buyPetPointerHandler;

        public override void OnViewSetup(IView view)
        {
            base.OnViewSetup(view);

            // The open button starts inactive and fully transparent, and Show later activates it
            // and fades it to full opacity. A zero duration applies the fade without animating.
            View.OpenButton.gameObject.SetActive(false);
            View.OpenButton.DOFade(0f, 0f);
            View.OpenButtonText.DOFade(0f, 0f);

            // Both the background overlay and the close button close the drawer; OnViewDestroy
            // removes these same listeners.
            View.Overlay.onClick.AddListener(Close);
            View.CloseButton.onClick.AddListener(Close);

            _petCards = new List<IPetParkSelectPetCard>();

            _setupSuccessCallback = null;
        }

        public override void OnViewDestroy()
        {
            base.OnViewDestroy();

            if (_openPointerHandler != null)
            {
                _openPointerHandler.OnTapAction -= Open;
                _openPointerHandler.OnHoldAction -= OnOpenButtonHold;
            }

            if (_buyPetPointerHandler != null)
            {
                _buyPetPointerHandler.OnTapAction -= OnBuyPetClicked;
                _buyPetPointerHandler.OnHoldAction -= OnBuyPetHold;
            }
            

            View.Overlay.onClick.RemoveListener(Close);
            View.CloseButton.onClick.RemoveListener(Close);

            // Unsubscribes every card created so far; the card objects themselves are not
            // destroyed here.
            for (int i = 0; i < _petCards.Count; i++)
            {
                _petCards[i].PetSelected -= OnPetCardSelected;
            }
            _activePetCard = null;
        }

        /// <summary>
        /// Each call replaces any pending callback, so only the latest caller is notified on
        /// success.
        /// </summary>
        public void Populate(Action successCallback = null)
        {
            _setupSuccessCallback = successCallback;
            _apiService.GetOwnedPets(GetOwnedPetsSuccess, GetOwnedPetsFail, GetOwnedPetsTimeout);
        }

        public void RefreshActivePetData()
        {
            if (_activePetCard != null)
            {
                _activePetCard.UpdateInfo(_model.ActivePet);
            }
        }

        private void GetOwnedPetsSuccess(IPetParkOwnedPetsPayload payload)
        {
            IPetInfoPayload[] petInfos = payload.OwnedPets;
            View.GameObject.SetActive(true);

            int numPets = petInfos.Length;

            // Example: with 4 cards already built and 2 owned pets, cards 0 and 1 are repopulated
            // and cards 2 and 3 are disabled below. With 5 pets, a fifth card is instantiated.
            for (int i = 0; i < numPets; i++)
            {
                IPetParkSelectPetCard card = null;
                if (i < _petCards.Count)
                {
                    card = _petCards[i];
                }
                else
                {
                    // A new card is parented to the scroll container, and the view factory returns
                    // its card controller, which is then subscribed to OnPetCardSelected.
                    GameObject obj = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>(PET_CARD_PREFAB_PATH));
                    obj.transform.SetParent(View.PetScrollContainer);
                    card = _viewFactory.Create<IPetParkSelectPetCard>(obj);
                    card.PetSelected += OnPetCardSelected;
                    _petCards.Add(card);
                }

                // Matches the payload's PetId against the model's PetItemId to find the card that
                // shows the active pet; if none match, _activePetCard keeps its earlier value.
                if (petInfos[i].PetId == _model.ActivePet.PetItemId)
                {
                    _activePetCard = card;
                }
                card.Populate(petInfos[i]);
            }

            // Disables the cards from index numPets to the last one, keeping them for reuse
            // instead of destroying them.
            if (numPets < _petCards.Count)
            {
                int count = _petCards.Count - numPets;
                for (int i = 0; i < count; i++)
                {
                    _petCards[i + numPets].Disable();
                }
            }

            // The buy-more-pets child is looked up by name only once, and after that the stored
            // handler stands for it.
            if (_buyPetPointerHandler == null)
            {
                Transform buyMorePetBtn = View.PetScrollContainer.Find(BUY_MORE_PETS_TRANSFORM);
                buyMorePetBtn.SetParent(View.PetScrollContainer);

                if (buyMorePetBtn != null)
                {
                    _buyPetPointerHandler = buyMorePetBtn.gameObject.AddComponent<PointerEventHandler>();
                    _buyPetPointerHandler.OnTapAction += OnBuyPetClicked;
                    _buyPetPointerHandler.OnHoldAction += OnBuyPetHold;
                }
            }
            // Moving the buy entry to the last sibling after every load keeps it after any newly
            // added card in the horizontal row.
            _buyPetPointerHandler.transform.SetAsLastSibling();

            // The open button's tap and hold handlers attach only after the first successful load.
            if (_openPointerHandler == null)
            {
                _openPointerHandler = View.OpenButton.gameObject.AddComponent<PointerEventHandler>();
                _openPointerHandler.OnTapAction += Open;
                _openPointerHandler.OnHoldAction += OnOpenButtonHold;
            }

            if (_setupSuccessCallback != null)
            {
                _setupSuccessCallback();
                _setupSuccessCallback = null;
            }
        }

        /// <summary>
        /// Failure and timeout only log; cards stay as they were and any pending success callback
        /// is kept.
        /// </summary>
        private void GetOwnedPetsFail()
        {
            Debug.LogError("GetOwnedPetsFail");
        }

        private void GetOwnedPetsTimeout()
        {
            Debug.LogError("GetOwnedPetsTimeout");
        }

        public void Show()
        {
            // Killing with completion finishes a running hide fade first, so its OnCompleteHide
            // runs now and cannot deactivate the button after it is reactivated below.
            View.OpenButton.DOKill(true);
            View.OpenButtonText.DOKill(true);
            View.OpenButton.raycastTarget = true;
            View.OpenButton.gameObject.SetActive(true);
            View.OpenButton.DOFade(1f, _constants.UI_FADE_TIME);
            View.OpenButtonText.DOFade(1f, _constants.UI_FADE_TIME);
        }

        public void Hide()
        {
            TweenCallback del = OnCompleteHide;
            // Hiding uses half the fade time, so a fade time of 0.4 gives 0.2 seconds. Only the
            // image tween carries the callback that deactivates the button.
            View.OpenButton.DOFade(0f, _constants.UI_FADE_TIME / 2f).OnComplete(del);
            View.OpenButtonText.DOFade(0f, _constants.UI_FADE_TIME / 2f);
        }

        /// <summary>
        /// Toggles only raycast targeting, so a visible button can be made untappable without
        /// hiding it.
        /// </summary>
        public void SetButtonEnabled(bool value)
        {
            View.OpenButton.raycastTarget = value;
        }

        private void OnCompleteHide()
        {
            View.OpenButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Opening from the button sends the more-button link click, while closing sends nothing.
        /// </summary>
        private void Open()
        {
            _analyticsService.SendLinkClick(MORE_PETS_BUTTON_LINK_CLICK);
            SetOpenState(true);
        }

        private void Close()
        {
            SetOpenState(false);
        }

        private void SetOpenState(bool isOpen)
        {
            // The animator reads the IsOpen bool, and listeners are told after it has been set.
            View.DrawerAnimator.SetBool(IS_OPEN_HASH, isOpen);
            if (OpenStateChanged != null)
            {
                OpenStateChanged(isOpen);
            }
        }

        /// <summary>
        /// Holding the open button plays the more-pets sound instead of opening the drawer.
        /// </summary>
        private void OnOpenButtonHold()
        {
            _audioService.PlaySoundById(_constants.AUDIO_MORE_PETS, null, null, false);
        }

        /// <summary>
        /// Tapping the card of the pet that is already active does nothing and leaves the drawer
        /// open.
        /// </summary>
        private void OnPetCardSelected(long petId)
        {
            if (petId != _model.ActivePet.PetItemId)
            {
                if (PetWasSelected != null)
                {
                    PetWasSelected(petId);
                }
                Close();
            }
        }

        private void OnBuyPetClicked()
        {
            _analyticsService.SendLinkClick(BUY_MORE_PETS_LINK_CLICK);
            // Sends a navigation request by screen name through the shared Transmitter; the
            // drawer's open state is not changed.
            Transmitter.instance.Send(new NavigationEventRequestedSC("MyPetParkShopSpecialPet", null, false));
        }

        private void OnBuyPetHold()
        {
            _audioService.PlaySoundById(_constants.AUDIO_BUY_PETS, null, null, false);
        }
    }
}
