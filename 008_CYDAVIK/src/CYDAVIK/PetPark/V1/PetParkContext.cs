/*
 * Configures the Pet Park scene's dependency container and manages its lifetime. OnSetupBindings
 * registers services, constants, models and controller/view pairs, then links each controller
 * interface to its view in the view factory. OnStart runs Setup, which saves the current target
 * frame rate, forces it to 60, creates the root IPetParkController on _centerGameObject and hides
 * any BackgroundHandler. OnDestroyed reverses these steps: it shows the background again, restores
 * the frame rate and calls CleanUp on the singleton services, then on the constants and endpoints.
 */
using CYDAVIK.AnimationLayer.V1;
using CYDAVIK.AnimationLayer.V1.Interfaces;
using CYDAVIK.IOC.V1;
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.PetPark.V1.Interfaces.Interactions;
using CYDAVIK.PetPark.V1.Interfaces.Modals;
using CYDAVIK.PetPark.V1.Interactions;
using CYDAVIK.PetPark.V1.Modals;
using CYDAVIK.PetPark.V1.Services;
using CYDAVIK.UIServices.V1.Interfaces;
using UnityEngine;

namespace CYDAVIK.PetPark.V1
{
    /// <summary>
    /// Derives from SharedContext, which supplies Container and the OnSetupBindings, OnStart and
    /// OnDestroyed hooks that this class overrides.
    /// </summary>
    public class PetParkContext : SharedContext
    {
        #region constructor
        public PetParkContext() : base()     //public constructor for instantiation to work
        {
        }
        #endregion

        #region dependency bindings
        protected override void OnSetupBindings() //can be called from IOC
        {
            // IViewFactory is not bound in this method, so it must already be resolvable once
            // base.OnSetupBindings returns. That is why the base call comes before the next line.
            base.OnSetupBindings();

            IViewFactory _viewFactory = Container.Resolve<IViewFactory>();

            //bind services
            Container.Bind<IWebServicesProviderWithCancel>().To<WebServicesProviderWithCancel>().AsSingleton();
            Container.Bind<IPetParkAnalyticsService>().To<PetParkAnalyticsService>().AsSingleton();
            Container.Bind<IPetParkAudioService>().To<PetParkAudioService>().AsSingleton();
            Container.Bind<IPetParkImageService>().To<PetParkImageService>().AsSingleton();
            Container.Bind<IPetParkModalService>().To<PetParkModalService>().AsSingleton();
            Container.Bind<IPetParkAPIService>().To<PetParkAPIService>().AsSingleton();
            Container.Bind<IQualityService>().To<QualityService>().AsSingleton();
            Container.Bind<IPetParkWebViewService>().To<PetParkWebViewService>().AsSingleton();
            Container.Bind<IOC.V1.Data.IUserDataService>().To<IOC.V1.Data.UserDataService>().AsSingleton();

            //bind animation factory
            Container.Bind<IAnimatedObjectFactory>().To<SpineAnimatedObjectFactory>().AsSingleton();
            
            //bind constants
            Container.Bind<IPetParkConstants>().To<PetParkConstants>().AsSingleton();
            Container.Bind<IPetParkEndpoints>().To<PetParkEndpoints>().AsSingleton();



            //bind controllers
            Container.Bind<IPetParkController>().To<PetParkController>().AsSingleton();

            // Views are bound without AsSingleton. Among controllers, only the root, UI canvas,
            // mood meter, thought bubble and pet controllers use AsSingleton; interaction, bar,
            // button, card, action and modal controllers do not.
            Container.Bind<IPetParkView>().To<PetParkView>();

            //bind models
            Container.Bind<IPetParkModel>().To<PetParkModel>().AsSingleton();

            Container.Bind<IPetParkUICanvasController>().To<PetParkUICanvasController>().AsSingleton();
            Container.Bind<IPetParkUICanvasView>().To<PetParkUICanvasView>();

            Container.Bind<IMoodMeterController>().To<MoodMeterController>().AsSingleton();
            Container.Bind<IMoodMeterView>().To<MoodMeterView>();

            Container.Bind<IThoughtBubbleController>().To<ThoughtBubbleController>().AsSingleton();
            Container.Bind<IThoughtBubbleView>().To<ThoughtBubbleView>();

            Container.Bind<IPetController>().To<PetController>().AsSingleton();
            Container.Bind<IPetView>().To<PetView>();

            Container.Bind<IPetInteractionController>().To<PetInteractionController>();
            Container.Bind<IPetInteractionView>().To<PetInteractionView>();

            Container.Bind<IInteractionBarController>().To<InteractionBarController>();
            Container.Bind<IInteractionBarView>().To<InteractionBarView>();

            Container.Bind<IInteractionBarButtonController>().To<InteractionBarButtonController>();
            Container.Bind<IInteractionBarButtonView>().To<InteractionBarButtonView>();

            Container.Bind<IPetNameBarController>().To<PetNameBarController>();
            Container.Bind<IPetNameBarView>().To<PetNameBarView>();

            Container.Bind<IPetSelectionController>().To<PetSelectionController>();
            Container.Bind<IPetSelectionView>().To<PetSelectionView>();

            Container.Bind<IPetParkSelectPetCard>().To<PetParkSelectPetCard>();
            Container.Bind<IPetParkSelectPetCardView>().To<PetParkSelectPetCardView>();

            Container.Bind<IPetActionFeedController>().To<PetActionFeedController>();
            Container.Bind<IPetActionFeedView>().To<PetActionFeedView>();

            Container.Bind<IPetActionWaterController>().To<PetActionWaterController>();
            Container.Bind<IPetActionWaterView>().To<PetActionWaterView>();

            Container.Bind<IPetActionWashController>().To<PetActionWashController>();
            Container.Bind<IPetActionWashView>().To<PetActionWashView>();

            Container.Bind<IPetActionPlayController>().To<PetActionPlayController>();
            Container.Bind<IPetActionPlayView>().To<PetActionPlayView>();

            Container.Bind<IPetActionLearnController>().To<PetActionLearnController>();
            Container.Bind<IPetActionLearnView>().To<PetActionLearnView>();

            Container.Bind<IPetActionPettingController>().To<PetActionPettingController>();
            Container.Bind<IPetActionPettingView>().To<PetActionPettingView>();

            Container.Bind<IPetActionCelebrateController>().To<PetActionCelebrateController>();
            Container.Bind<IPetActionCelebrateView>().To<PetActionCelebrateView>();

            Container.Bind<IPetParkFirstPetModalController>().To<PetParkFirstPetModalController>();
            Container.Bind<IPetParkFirstPetModalView>().To<PetParkFirstPetModalView>();

            Container.Bind<IPetParkFirstPetCard>().To<PetParkFirstPetCard>();
            Container.Bind<IPetParkFirstPetCardView>().To<PetParkFirstPetCardView>();

            Container.Bind<IPetParkActivityBadgeModalController>().To<PetParkActivityBadgeModalController>();
            Container.Bind<IPetParkActivityBadgeModalView>().To<PetParkActivityBadgeModalView>();

            Container.Bind<IPetParkLevelUpPetModalController>().To<PetParkLevelUpPetModalController>();
            Container.Bind<IPetParkLevelUpPetModalView>().To<PetParkLevelUpPetModalView>();

            //link views to controllers
            _viewFactory.Link<IPetParkController, IPetParkView>();
            _viewFactory.Link<IPetParkUICanvasController, IPetParkUICanvasView>();

            _viewFactory.Link<IMoodMeterController, IMoodMeterView>();
            _viewFactory.Link<IThoughtBubbleController, IThoughtBubbleView>();
            _viewFactory.Link<IPetController, IPetView>();
            _viewFactory.Link<IPetInteractionController, IPetInteractionView>();
            _viewFactory.Link<IPetSelectionController, IPetSelectionView>();
            _viewFactory.Link<IPetParkSelectPetCard, IPetParkSelectPetCardView>();
            _viewFactory.Link<IPetActionFeedController, IPetActionFeedView>();
            _viewFactory.Link<IPetActionWaterController, IPetActionWaterView>();
            _viewFactory.Link<IPetActionWashController, IPetActionWashView>();
            _viewFactory.Link<IPetActionPlayController, IPetActionPlayView>();
            _viewFactory.Link<IPetActionLearnController, IPetActionLearnView>();
            _viewFactory.Link<IPetActionPettingController, IPetActionPettingView>();
            _viewFactory.Link<IPetActionCelebrateController, IPetActionCelebrateView>();
            _viewFactory.Link<IInteractionBarController, IInteractionBarView>();
            _viewFactory.Link<IInteractionBarButtonController, IInteractionBarButtonView>();
            _viewFactory.Link<IPetNameBarController, IPetNameBarView>();
            _viewFactory.Link<IPetParkFirstPetModalController, IPetParkFirstPetModalView>();
            _viewFactory.Link<IPetParkFirstPetCard, IPetParkFirstPetCardView>();
            _viewFactory.Link<IPetParkActivityBadgeModalController, IPetParkActivityBadgeModalView>();
            _viewFactory.Link<IPetParkLevelUpPetModalController, IPetParkLevelUpPetModalView>();
        }
        #endregion

        #region page methods
        protected override void OnStart()
        {
            // The base start logic runs first, then Setup. By this point OnSetupBindings has
            // registered everything that Setup resolves.
            base.OnStart();
            Setup();
        }
        #endregion

        #region object space variables
        /// <summary>
        /// Assigned in the Unity Inspector because it is serialized; it is the GameObject on which
        /// the root controller is created.
        /// </summary>
        [SerializeField] GameObject _centerGameObject;
        IPetParkController petParkController;

        /// <summary>
        /// Saved by Setup and written back by CleanUp, so the scene's forced rate does not outlive
        /// it.
        /// </summary>
        private int _previousFrameRate;
        #endregion

        #region init methods
        void Setup()
        {
            // The old value is captured before it is overwritten. For example, a rate of 30 on
            // entry becomes 60 while Pet Park is open and returns to 30 on destroy.
            _previousFrameRate = Application.targetFrameRate;
            Application.targetFrameRate = 60;

            IViewFactory _viewFactory = Container.Resolve<IViewFactory>();
            // The returned reference is kept only so that CleanUp can drop it.
            petParkController = _viewFactory.Create<IPetParkController>(_centerGameObject);

            // The null check lets the scene run without a BackgroundHandler. Setup hides it here
            // and CleanUp shows it again.
            if (BackgroundHandler.instance != null)//live bgapp compat
                BackgroundHandler.instance.gameObject.SetActive(false);
        }
        #endregion

        #region shutdown methods
        /*    Clean up on Destroy instead of Quit to ensure 
                we always have initial state on [re]start
        */
        protected override void OnDestroyed()
        {
            base.OnDestroyed();
            // This runs after the base teardown. Using destroy rather than quit means every
            // restart begins from the state that Setup sets.
            CleanUp();
        }

        void CleanUp()
        {
            // Global Unity state, meaning the background object and the frame rate, is restored
            // before any service is released.
            if (BackgroundHandler.instance != null)//live bgapp compat
                BackgroundHandler.instance.gameObject.SetActive(true);

            Application.targetFrameRate = _previousFrameRate;

            var services = Container.Resolve<IWebServicesProviderWithCancel>();
            // Setting the local variable to null afterwards only clears the local reference; the
            // container still holds the singleton.
            services.CleanUp();
            services = null;

            var analyticsService = Container.Resolve<IPetParkAnalyticsService>();
            analyticsService.CleanUp();
            analyticsService = null;

            var audioService = Container.Resolve<IPetParkAudioService>();
            // The audio service is cleaned before the constants, so its own CleanUp still runs
            // while the constants' preload lists exist.
            audioService.CleanUp();
            audioService = null;

            var imageService = Container.Resolve<IPetParkImageService>();
            imageService.CleanUp();
            imageService = null;

            var modalService = Container.Resolve<IPetParkModalService>();
            modalService.CleanUp();
            modalService = null;

            var apiService = Container.Resolve<IPetParkAPIService>();
            apiService.CleanUp();
            apiService = null;

            var _constantsProvider = Container.Resolve<IPetParkConstants>();
            // After this call every PRELOAD_AUDIO_ property returns null and every Preload...Check
            // throws, so nothing may query audio preloads later in teardown.
            _constantsProvider.CleanUp();
            _constantsProvider = null;

            var endpointService = Container.Resolve<IPetParkEndpoints>();
            endpointService.CleanUp();
            endpointService = null;

            // Drops the reference stored by Setup.
            petParkController = null;
        }
        #endregion
    }
}
