/*
 * Runs the first-pet adoption modal. Show fills one card per offered pet, wires tap and hold
 * handlers, and plays a welcome sound. Tapping a card records the selected pet, and tapping Accept
 * sends that pet's Sku and the typed name to the API service, blocking further input until a reply
 * arrives. On success the accept callback runs once and the view is destroyed. Cancel, the close
 * tab and the background overlay each send a cancel link click and request navigation to the
 * student homepage; OnViewDestroy unhooks the handlers.
 */
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.UIServices.V1.Interfaces;
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.PetPark.V1.Interfaces.Modals;
using CYDAVIK.KrakenIoc.Core.V1;
using UnityEngine;

namespace CYDAVIK.PetPark.V1.Modals
{
    public class PetParkFirstPetModalController : ViewController<IPetParkFirstPetModalView>, IPetParkFirstPetModalController
    {
        [Inject]
        private IViewFactory _viewFactory;
        [Inject]
        private IPetParkConstants _constants;
        [Inject]
        private IPetParkAudioService _audioService;
        [Inject]
        private IPetParkAPIService _apiService;
        [Inject]
        private IPetParkAnalyticsService _analyticsService;

        private PointerEventHandler _acceptButtonHandler;
        private PointerEventHandler _cancelButtonHandler;
        private PointerEventHandler _inputFieldPointerHandler;

        /// <summary>
        /// Stays null until a card is tapped, and Accept does nothing while it is null.
        /// </summary>
        private IPetParkFirstPetInfo _selectedPet;
        private PetParkFirstPetModalAcceptHandler _acceptedCallback;
        /// <summary>
        /// True only while an AddPet request is outstanding; it freezes card selection and ignores
        /// repeat Accept taps.
        /// </summary>
        private bool _isBusy;

        /// <summary>
        /// Link names are built by appending an action, giving for example "pet park:adopt pet
        /// pop:confirm" or "pet park:adopt pet pop:cancel".
        /// </summary>
        private const string LINK_NAME_PREFIX = "pet park:adopt pet pop:";

        public void Show(
            IPetParkGetFirstPetPayload payload,
            PetParkFirstPetModalAcceptHandler acceptedCallback)
        {
            _analyticsService.SendPageViewFirstPetModal();

            _acceptedCallback = acceptedCallback;
            SetupPetOptions(payload.PetOptions());
            SetupButtonHandlers();

            _audioService.PlaySoundById(_constants.AUDIO_FIRST_PET_WELCOME);
        }

        /// <summary>
        /// Card i is the i-th child of ItemGroup, so ItemGroup needs at least as many children as
        /// there are options; a null array leaves every card unpopulated.
        /// </summary>
        private void SetupPetOptions(IPetParkFirstPetInfo[] petOptions)
        {
            if (petOptions != null)
            {
                for (int i = 0; i < petOptions.Length; i++)
                {
                    GameObject goCard = View.ItemGroup.GetChild(i).gameObject;
                    IPetParkFirstPetCard petCard = _viewFactory.Create<IPetParkFirstPetCard>(goCard);
                    petCard.Populate(petOptions[i], OnPetCardClicked);
                }
            }
        }

        /// <summary>
        /// Accept and Cancel get PointerEventHandler components added at runtime, so a tap acts and
        /// a hold plays a sound, while close and overlay use plain Button clicks; the handlers are
        /// kept in fields so Cleanup can unsubscribe them.
        /// </summary>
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

            _inputFieldPointerHandler = View.TextInput.gameObject.AddComponent<PointerEventHandler>();
            _inputFieldPointerHandler.OnTapAction += OnInputTextClicked;
        }

        private void OnAcceptClicked()
        {
            // Stops double submission and stops accepting before any pet is chosen.
            if (_isBusy || _selectedPet == null)
            {
                return;
            }

            _isBusy = true;
            _analyticsService.SendLinkClick(LINK_NAME_PREFIX + "confirm");

            // The outcome arrives through OnAddPetSuccess or OnAddPetFailure, and both clear
            // _isBusy.
            _apiService.AddPet(
                _selectedPet.Sku,
                View.TextInput.text,
                OnAddPetSuccess,
                OnAddPetFailure);
        }

        private void OnAcceptHold()
        {
            _audioService.PlaySoundById(_constants.AUDIO_FIRST_PET_ADOPT);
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
            _analyticsService.SendLinkClick(LINK_NAME_PREFIX + "cancel");

            Transmitter.instance.Send<NavigationEventRequestedSC>(new NavigationEventRequestedSC("StudentHomepageMain", null));
        }

        private void OnInputTextClicked()
        {
            _analyticsService.SendLinkClick("pet park:pet name");
        }

        private void OnPetCardClicked(IPetParkFirstPetInfo petInfo)
        {
            if (_isBusy == false)
            {
                _selectedPet = petInfo;
                Debug.LogFormat("Selected pet: {0}, {1}", petInfo.Name, petInfo.Sku);
            }
        }

        private void OnAddPetSuccess(IPetParkAddPetPayload payload)
        {
            _isBusy = false;

            // Selection is locked while busy, so this is the Sku that was actually submitted.
            _analyticsService.SendAdoptPet(_selectedPet.Sku);

            if (_acceptedCallback != null)
            {
                _acceptedCallback();
                // Cleared after use so the callback fires at most once.
                _acceptedCallback = null;
            }

            GameObject.Destroy(View.GameObject);
        }

        private void OnAddPetFailure()
        {
            // The selection and typed name are kept, so tapping Accept again retries the same
            // request.
            _isBusy = false;

            Debug.LogError("failed to add the pet for this user.");
        }

        public override void OnViewDestroy()
        {
            base.OnViewDestroy();
            Cleanup();
        }

        /// <summary>
        /// The null checks cover a view destroyed before Show wired the handlers; RemoveListener on
        /// a listener that was never added does nothing, so Close and Overlay need no check.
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
            if (_inputFieldPointerHandler != null)
            {
                _inputFieldPointerHandler.OnTapAction -= OnInputTextClicked;
            }

            View.Close.onClick.RemoveListener(OnCloseClicked);
            View.Overlay.onClick.RemoveListener(OnCloseClicked);
        }
    }
}
