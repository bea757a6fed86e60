/*
 * Drives the student homepage screen. On view setup it records a page view, shows the loading
 * indicator, stores the member id in the model, wires the three navigation buttons and loads
 * per-language audio for their tap-and-hold handlers. The My Tickets controller is created at
 * once. The My Lessons controller and the My Lessons and Map listeners wait until
 * WebServicesWrapper.ResourceEnumerate calls back for the sws key. A press navigates only when the
 * button's tap-and-hold handler reports no hold, so a long press plays audio instead of leaving
 * the page.
 */
namespace CYDAVIK.StudentHomepage.V1
{
    using CYDAVIK.DalneTia;
    using CYDAVIK.Core.V1.Utils;
    using CYDAVIK.Core.Synapse.V1;
    using CYDAVIK.KrakenIoc.Core.V1;
    using CYDAVIK.UI.V1;
    using CYDAVIK.UIServices.V1.Core;
    using CYDAVIK.UIServices.V1.Interfaces;
    using CYDAVIK.WebServices.V1;
    using global::Core.Localization.LinguaFranca.Runtime;
    using CYDAVIK.StudentHomepage.V1.Interfaces;
    using CYDAVIK.StudentHomepage.V1.UI;
    using UnityEngine.Events;
    using UnityEngine.UI;

    /// <summary>
    /// Student homepage controller.
    /// </summary>
    public class StudentHomepageController : ViewController<IStudentHomepageView>, IStudentHomepageController
    {
        // Analytic Service
        [Inject]
        protected CYDAVIK.StudentHomepage.V1.Interfaces.IStudentHomepageAnalyticsService _analyticsService;
        // Sound Service
        [Inject]
        protected CYDAVIK.StudentHomepage.V1.Interfaces.IStudentHomepageAudioService _audioService;
        // API Service
        [Inject]
        protected CYDAVIK.StudentHomepage.V1.Interfaces.IStudentHomepageAPIService _apiService;
        // View Factory
        [Inject]
        protected UIServices.V1.Interfaces.IViewFactory viewFactory;
        // Model
        [Inject]
        protected CYDAVIK.StudentHomepage.V1.Interfaces.IStudentHomepageModel _model;

        // MyLesson controller
        private ITapAndHoldSoundHandler controllerMyLessonsButton;
        // Map controller
        private ITapAndHoldSoundHandler controllerMapButton;
        // MyTicket controller
        private ITapAndHoldSoundHandler controllerMyTicketButton;

        /// <summary>
        /// AUDIO_KEY plus the language string gives the asset group key; for a language string xx
        /// the group is new_shp_xx.
        /// </summary>
        private const string AUDIO_KEY = "new_shp_";
        private const string SWS_ENDPOINT_KEY = "sws";
        /// <summary>
        /// Link names passed to SendLinkClick so analytics records which button was pressed.
        /// </summary>
        private const string MY_LESSONS_LINKNAME = "global schools:student homepage:my lessons";
        private const string MY_TICKETS_LINKNAME = "global schools:student homepage:my tickets";
        private const string MAPS_LINKNAME = "global schools:student homepage:map";

        public override void OnViewSetup(IView view)
        {
            base.OnViewSetup(view);
            
            Setup();
        }

        public override void OnViewDestroy()
        {
            base.OnViewDestroy();
            // Removes the handler added in Setup so TranslationManager stops calling into this
            // controller after its view is gone.
            TranslationManager.instance.m_observerDelegates -= OnToggleLanguage;
            CleanUp();
        }

        /// <summary>
        /// Initial setup for controller, should only be run once at the start of the application
        /// </summary>
        protected virtual void Setup()
        {
            // Send analytics
            _analyticsService.SendPageView();

            // The indicator shown under the StudentHomepage key is hidden by
            // MyLessonsButtonController when its lesson count request succeeds, fails or times
            // out.
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true, "StudentHomepage");
            Transmitter.instance.Send<ChangeShellPanelSC> (new ChangeShellPanelSC (true));

            string id = CYDAVIK.DalneTia.UserData.UserDataManager.MemberId;
            _model.Populate(id);

            SetupComponents();
            GetSoundAssetsUrl();

            // Subscribed after the first audio request; each later language change reloads the
            // button sounds for the new language.
            TranslationManager.instance.m_observerDelegates += OnToggleLanguage;
        }

        private void OnToggleLanguage(Language obj)
        {
            GetSoundAssetsUrl();
        }


        protected virtual void SetupComponents()
        {
            // The My Tickets controller and listener do not depend on the web-services
            // enumeration, so they are set up immediately.
            viewFactory.Create<IMyTicketsButtonController>(View.MyTicketsButton.gameObject);
            View.MyTicketsButton.onClick.AddListener(MyTicketsButtonPressed);

            // SetupComponentsButtons runs only when ResourceEnumerate invokes its callback for the
            // sws key. Until then, the My Lessons and Map buttons have no click listeners.
            WebServicesWrapper.instance.ResourceEnumerate(SWS_ENDPOINT_KEY, SetupComponentsButtons);
        }

        protected virtual void SetupComponentsButtons()
        {
            viewFactory.Create<IMyLessonsButtonController>(View.MyLessonsButton.gameObject);
            View.MyLessonsButton.onClick.AddListener(MyLessonsButtonPressed);

            View.MapButton.onClick.AddListener(MapButtonPressed);
        }

        protected virtual void MyLessonsButtonPressed()
        {
            // GetComponent returns null when the button has no ITapAndHoldSoundHandler, and the
            // press is then ignored. When the handler reports IsTapAndHold, the touch was a long
            // press that played audio, so navigation is skipped.
            Interfaces.ITapAndHoldSoundHandler handler = View.MyLessonsButton.gameObject.GetComponent<Interfaces.ITapAndHoldSoundHandler>();

            if (handler != null && handler.IsTapAndHold == false)
            {
                _analyticsService.SendLinkClick(MY_LESSONS_LINKNAME);
                Transmitter.instance.Send<NavigationEventRequestedSC>(new NavigationEventRequestedSC("MyLessons"));
            }
        }

        protected virtual void MyTicketsButtonPressed()
        {
            Interfaces.ITapAndHoldSoundHandler handler = View.MyTicketsButton.gameObject.GetComponent<Interfaces.ITapAndHoldSoundHandler>();

            // Same gate as the My Lessons button; a plain press sends the MyTickets navigation
            // request.
            if (handler != null && handler.IsTapAndHold == false)
            {
                _analyticsService.SendLinkClick(MY_TICKETS_LINKNAME);
                Transmitter.instance.Send<NavigationEventRequestedSC>(new NavigationEventRequestedSC("MyTickets"));
            }
        }

        protected virtual void MapButtonPressed()
        {
            Interfaces.ITapAndHoldSoundHandler handler = View.MapButton.gameObject.GetComponent<Interfaces.ITapAndHoldSoundHandler>();

            // Same gate again; a plain press sends the SiteMap navigation request.
            if(handler != null && handler.IsTapAndHold == false)
            {
                _analyticsService.SendLinkClick(MAPS_LINKNAME);
                Transmitter.instance.Send<NavigationEventRequestedSC>(new NavigationEventRequestedSC("SiteMap"));
            }
        }

        /// <summary>
        /// Builds the audio key for the current language, makes sure each button has a tap-and-hold
        /// handler, then requests the sounds. On the first call, handlers are resolved against each
        /// button's GameObject. On later calls, after a language change, each handler is given a
        /// null URL, so a hold plays nothing until the new sounds arrive.
        /// </summary>
        private void GetSoundAssetsUrl()
        {
            string language = MarketAndLanguage.GetLanguageString();
            string keyName = AUDIO_KEY + language;

            // Resolves from the StudentHomepageContext container, where ITapAndHoldSoundHandler is
            // bound to TapAndHoldSoundHandler.
            CYDAVIK.KrakenIoc.Core.V1.Interfaces.IContainer container = Context.GetContext<StudentHomepageContext>().Container;
            if(controllerMyLessonsButton == null)
            {
                controllerMyLessonsButton = container.Resolve<Interfaces.ITapAndHoldSoundHandler>(View.MyLessonsButton.gameObject);
            }
            else
            {
                controllerMyLessonsButton.Populate(null);
            }

            if (controllerMapButton == null)
            {
                controllerMapButton = container.Resolve<Interfaces.ITapAndHoldSoundHandler>(View.MapButton.gameObject);
            }
            else
            {
                controllerMapButton.Populate(null);
            }

            if (controllerMyTicketButton == null)
            {
                controllerMyTicketButton = container.Resolve<Interfaces.ITapAndHoldSoundHandler>(View.MyTicketsButton.gameObject);
            }
            else
            {
                controllerMyTicketButton.Populate(null);
            }

            _apiService.GetSHPSounds(keyName, GetSoundCallback);
        }

        /// <summary>
        /// The key is recomputed from the language in effect when the response arrives. As a
        /// result, a response fills the handlers only if it contains that group, and a button whose
        /// entry is missing keeps its current URL.
        /// </summary>
        private void GetSoundCallback(GetAssetsPayload soundPayload)
        {
            string language = MarketAndLanguage.GetLanguageString();
            string keyName = AUDIO_KEY + language;
            
            if(soundPayload.m_assets.ContainsKey(keyName))
            {
                // my_lessons, map and my_tickets are the per-button entries inside the language
                // group. Each value is a path that TapAndHoldSoundHandler later appends to the CDN
                // root.
                string myLessonsKey = "my_lessons";
                if(soundPayload.m_assets[keyName].ContainsKey(myLessonsKey))
                {
                    controllerMyLessonsButton.Populate(soundPayload.m_assets[keyName][myLessonsKey]);
                }

                string mapKey = "map";
                if(soundPayload.m_assets[keyName].ContainsKey(mapKey))
                {
                    controllerMapButton.Populate(soundPayload.m_assets[keyName][mapKey]);
                }

                string myTicketKey = "my_tickets";
                if(soundPayload.m_assets[keyName].ContainsKey(myTicketKey))
                {
                    controllerMyTicketButton.Populate(soundPayload.m_assets[keyName][myTicketKey]);
                }
            }
        }

        protected virtual void CleanUp()
        {
            CleanUpButtons();

            _model.CleanUp();
        }

        protected virtual void CleanUpButtons()
        {
            // RemoveListener needs the same method that AddListener received. The My Lessons and
            // Map listeners exist only if SetupComponentsButtons ran; otherwise there is nothing
            // to remove.
            View.MyLessonsButton.onClick.RemoveListener(MyLessonsButtonPressed);
            View.MyTicketsButton.onClick.RemoveListener(MyTicketsButtonPressed);
            View.MapButton.onClick.RemoveListener(MapButtonPressed);
        }
    }
}
