/*
 * Loads and starts a holiday card in a chain of asynchronous callbacks. Start calls the start-card
 * endpoint, and a successful response is kept as holidayCardData. Its respond key is then sent to
 * Popup.Respond, and on success the same key names the bundle object to instantiate. That object
 * gets a HolidayCardPlayer controller, is given the data and is told to play. Every failure, error
 * or timeout along the chain, and a missing UserDataManager, ends in GoBack, which sends the
 * native back message.
 */
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Assets.V2;
using CYDAVIK.Video.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Pages.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine.UI;
using CYDAVIK.DalneTia.Client.Endpoints;
using CYDAVIK.DalneTia.Models.Popup;
using CYDAVIK.AppSession.V1;
using CYDAVIK.HolidayCard.V1.Payloads;
using UnityEngine;

namespace CYDAVIK.HolidayCard.V1
{
    public class HolidayCardLoader : BasePageLoader
    {
        /// <summary>
        /// Written into the inherited m_additionalContentJson in Awake, so the base page loader
        /// sees it before Start runs.
        /// </summary>
        private const string _additionalContentName = "HolidayCardAdditionalContent";
        /// <summary>
        /// Set only after the bundle object loads; until then it is null.
        /// </summary>
        private HolidayCardPlayer m_holidayCardPlayer { get; set; }
        /// <summary>
        /// Null until OnStartHolidayComplete succeeds; RespondKeyCallback and
        /// OnGetInstantiatedGameObject read it, so they depend on that step having run first.
        /// </summary>
        public IHolidayCardData holidayCardData { get; private set; }
        private const string _startHolidayCardApiKey = "holiday_start_holiday_card";

        void Awake()
        {
            // Turned on here and turned off by HolidayCardUI when the video is ready; the failure
            // paths here leave the page instead of hiding it.
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
            m_additionalContentJson = _additionalContentName;
        }

        void Start()
        {
            UserDataManager userDataManager = UserDataManager.instance;
            // Without a UserDataManager no request is made and the page is left at once.
            if (userDataManager != null)
            {
                // The request carries no parameters; success, failure and timeout each have their
                // own callback.
                WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<StartHolidayCardPayload>>(_startHolidayCardApiKey,
                 null,
                 OnStartHolidayComplete,
                 OnStartHolidayFail,
                 OnStartHolidayTimeout,
                 2);
            }
            else
            {
                GoBack();
            }
        }

        private void OnStartHolidayTimeout()
        {
            GoBack();
        }

        private void OnStartHolidayFail()
        {
            GoBack();
        }

        private void OnStartHolidayComplete(CYDAVIKWebServicesResponse<StartHolidayCardPayload> response)
        {
            // A null response and an unsuccessful one both take the failure path.
            if (response != null && response.m_success)
            {
                holidayCardData = response.m_payload;
                Debug.LogError(holidayCardData.RespondKey);
                // The respond key is sent to the popup endpoint; only its success callback moves
                // the chain on to loading the bundle.
                CYDAVIK.DalneTia.Client.Endpoints.Popup.Respond(holidayCardData.RespondKey, RespondKeyCallback, OnErrorCallback, false,
                 OnRespondKeyFailure,
                 OnRespondKeyTimeout);
            }
            else
            {
                OnStartHolidayFail();
            }
        }

        private void OnRespondKeyTimeout()
        {
            GoBack();
        }

        private void OnRespondKeyFailure()
        {
            GoBack();
        }

        private void OnErrorCallback(IEndpointError obj)
        {
            GoBack();
        }

        private void RespondKeyCallback(Respond obj)
        {
            // The respond key is used again, here as the name of the bundle object to instantiate.
            BundleStorage.instance.GetInstantiatedGameObject(holidayCardData.RespondKey, OnGetInstantiatedGameObject, holidayCardData.RespondKey, this, false, false);
        }

        /// <summary>
        /// The single exit used by every failure and timeout in the chain.
        /// </summary>
        private void GoBack()
        {
            Transmitter.instance.Send(new NativeBackButtonPressedSC());
        }

        /// <summary>
        /// On a failed load the page logs and sends the native back message, like every other
        /// failure path.
        /// </summary>
        protected virtual void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            if (!isSuccess || obj == null)
            {
                Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null")
                               + "in class " + name);
                GoBack();
                return;
            }
            // Validation is sent only once a real object exists, before the controller is set up.
            Transmitter.instance.Send(new ValidateSC());
            m_holidayCardPlayer = InitControllerOfType<HolidayCardPlayer>(obj);
            // Data must be set before StartPlay, because StartPlay reads VideoPath from it.
            m_holidayCardPlayer.SetHolidayCardData(holidayCardData);
            m_holidayCardPlayer.StartPlay();
        }
    }
}
