/*
 * Dependency-injection context for the pet store. OnSetupBindings registers the pet-store
 * services, factories and constants, plus the controller, model and view types for the store,
 * categories, single category, items and cart, then links each controller interface to its view
 * interface in the view factory. OnStart uses that view factory to create the store controller on
 * the serialized shopping-center object. OnDestroyed resolves the singleton services back out of
 * the same container and calls CleanUp on each before dropping the controller reference.
 */
using CYDAVIK.KrakenIoc.Core.V1;
using UnityEngine;
using CYDAVIK.IOC.V1;
using CYDAVIK.IOC.V1.Data;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Store;
using CYDAVIK.Store.Interface;
using CYDAVIK.Store.IOC;
using CYDAVIK.Store.IOC.Interface;
using CYDAVIK.Shopping.V1.Interface;

namespace CYDAVIK.Shopping.V1
{
    public class PetStoreContext : SharedContext
    {
        /// <summary>
        /// Scene object assigned in the Inspector; Setup passes it to the view factory when
        /// creating the store controller, so it must be set before OnStart runs.
        /// </summary>
        [SerializeField]
        private GameObject _shoppingCenterGameObject;

        /// <summary>
        /// Holds the created controller between Setup and CleanUp; nothing else in this class reads
        /// it.
        /// </summary>
        IGenericStoreController storeController;


        public PetStoreContext() :
            base()
        {
        }

        protected override void OnSetupBindings()
        {
            // Base bindings are added first; IViewFactory is not bound in this method, so it must
            // already be registered by the time of the resolve below.
            base.OnSetupBindings();

            IViewFactory viewFactory = Container.Resolve<IViewFactory>();

            // Services and factories are bound AsSingleton, which CleanUp depends on: it resolves
            // these same types to clean up the instances already in use rather than new ones.
            Container.Bind<IStoreWebServicesProvider>().To<StoreWebServicesProvider>().AsSingleton();
            Container.Bind<IClothingWebServicesProvider>().To<ClothingWebServicesProvider>().AsSingleton();
            Container.Bind<IUserDataService>().To<UserDataService>().AsSingleton();
            Container.Bind<IStoreAssetService>().To<StoreAssetService>().AsSingleton();
            Container.Bind<IStoreImageService>().To<StoreImageService>().AsSingleton();
            Container.Bind<CYDAVIK.Store.Interface.IStoreAnalyticsService>().To<PetStoreAnalyticsService>().AsSingleton();
            Container.Bind<IStoreAudioService>().To<StoreAudioService>().AsSingleton();
            Container.Bind<IStoreModalService>().To<PetStoreModalService>().AsSingleton();
            Container.Bind<IStoreAPIService>().To<StoreAPIService>().AsSingleton();
            Container.Bind<IQualityService>().To<QualityService>().AsSingleton();
            Container.Bind<IInputManager>().To<InputManager>().AsSingleton();
            Container.Bind<IButtonFactory>().To<ButtonFactory>().AsSingleton();
            Container.Bind<IStoreCategoryFactory>().To<StoreCategoryFactory>().AsSingleton();
            Container.Bind<IStoreModalDataFactory>().To<StoreModalDataFactory>().AsSingleton();
            Container.Bind<IItemFactory>().To<ItemFactory>().AsSingleton();
            Container.Bind<IItemVariantSelectorFactory>().To<ItemVariantSelectorFactory>().AsSingleton();
            Container.Bind<IScrollFactory>().To<ItemScrollFactory>().AsSingleton();

            // PetStoreConstants is bound under both constants interfaces, and CleanUp resolves and
            // cleans it through each of them in turn.
            Container.Bind<IStoreConstants>().To<PetStoreConstants>().AsSingleton();
            Container.Bind<IPetStoreConstants>().To<PetStoreConstants>().AsSingleton();
            Container.Bind<IStoreEndpoints>().To<StoreEndpoints>().AsSingleton();
            Container.Bind<IStoreConfig>().To<StoreConfig>().AsSingleton();


            // main
            Container.Bind<IGenericStoreController>().To<PetStoreController>().AsSingleton();
            Container.Bind<IStoreModel>().To<StoreModel>();
            Container.Bind<IGenericStoreView>().To<PetStoreView>();

            //categories
            Container.Bind<IGenericCategoriesController>().To<PetStoreCategoriesController>().AsSingleton();
            Container.Bind<ICategoriesModel>().To<CategoriesModel>();
            Container.Bind<IGenericCategoriesView>().To<PetStoreCategoriesView>();

            //category
            Container.Bind<IGenericCategoryController>().To<GenericCategoryController>();
            Container.Bind<IGenericCategoryView>().To<GenericCategoryView>();

            //items
            Container.Bind<IGenericItemsController>().To<PetStoreItemsController>().AsSingleton();
            Container.Bind<IItemsModel>().To<ItemsModel>();
            Container.Bind<IGenericItemsView>().To<PetStoreItemsView>();

            // Per-item types, including the swatch selector and scroll controller, are bound
            // without AsSingleton.
            Container.Bind<IItem>().To<Item>();
            Container.Bind<IItemSku>().To<ItemSku>();
            Container.Bind<IItemVariantSelector>().To<ItemSwatchSelector>();
            Container.Bind<IScrollController>().To<GenericItemScrollController>();

            //cart
            Container.Bind<IGenericCartController>().To<PetStoreCartController>().AsSingleton();
            Container.Bind<ICartModel>().To<CartModel>();
            Container.Bind<IGenericCartView>().To<PetStoreCartView>();

            Container.Bind<IButtonEvents>().To<ButtonEvents>();
            Container.Bind<IItemOwnedModalData>().To<ItemOwnedModalData>();
            Container.Bind<IAssetManifest>().To<AssetManifest>();
            Container.Bind<IExtendedView>().To<ExtendedView>();

            // Each Link pairs a controller interface with its view interface; Setup's Create of
            // IGenericStoreController relies on this first pairing being registered.
            viewFactory.Link<IGenericStoreController, IGenericStoreView>();

            viewFactory.Link<IGenericCategoriesController, IGenericCategoriesView>();
            viewFactory.Link<IGenericCategoryController, IGenericCategoryView>();

            viewFactory.Link<IGenericItemsController, IGenericItemsView>();

            viewFactory.Link<IGenericCartController, IGenericCartView>();
        }

        /// <summary>
        /// Base start logic runs first, then Setup creates the store controller.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            Setup();
        }

        private void Setup()
        {
            IViewFactory viewFactory = Container.Resolve<IViewFactory>();
            // The created controller is kept only in storeController.
            storeController = viewFactory.Create<IGenericStoreController>(_shoppingCenterGameObject);

            SetupComplete();
        }

        private void SetupComplete()
        {

        }

        /// <summary>
        /// Base teardown runs before the services are cleaned up.
        /// </summary>
        protected override void OnDestroyed()
        {
            base.OnDestroyed();
            CleanUp();
        }

        /// <summary>
        /// Resolves every service, factory, constants and config type bound as a singleton above
        /// and calls its CleanUp; each local null assignment only drops the local reference.
        /// </summary>
        private void CleanUp()
        {
            IStoreWebServicesProvider storeWebServicesProvider = Container.Resolve<IStoreWebServicesProvider>();
            storeWebServicesProvider.CleanUp();
            storeWebServicesProvider = null;

            CYDAVIK.Store.Interface.IStoreAnalyticsService analyticsService = Container.Resolve<CYDAVIK.Store.Interface.IStoreAnalyticsService>();
            analyticsService.CleanUp();
            analyticsService = null;

            IStoreAudioService audioService = Container.Resolve<IStoreAudioService>();
            audioService.CleanUp();
            audioService = null;

            IStoreImageService iconImageService = Container.Resolve<IStoreImageService>();
            iconImageService.CleanUp();
            iconImageService = null;

            IStoreAssetService assetService = Container.Resolve<IStoreAssetService>();
            assetService.CleanUp();
            assetService = null;

            IInputManager inputManager = Container.Resolve<IInputManager>();
            inputManager.CleanUp();
            inputManager = null;

            IStoreModalService modalService = Container.Resolve<IStoreModalService>();
            modalService.CleanUp();
            modalService = null;

            IStoreAPIService storeAPIService = Container.Resolve<IStoreAPIService>();
            storeAPIService.CleanUp();
            storeAPIService = null;

            IStoreCategoryFactory storeCategoryFactory = Container.Resolve<IStoreCategoryFactory>();
            storeCategoryFactory.CleanUp();
            storeCategoryFactory = null;

            IItemFactory storeItemFactory = Container.Resolve<IItemFactory>();
            storeItemFactory.CleanUp();
            storeItemFactory = null;

            IButtonFactory buttonFactory = Container.Resolve<IButtonFactory>();
            buttonFactory.CleanUp();
            buttonFactory = null;

            IScrollFactory scrollFactory = Container.Resolve<IScrollFactory>();
            scrollFactory.CleanUp();
            scrollFactory = null;

            IStoreModalDataFactory storeModalDataFactory = Container.Resolve<IStoreModalDataFactory>();
            storeModalDataFactory.CleanUp();
            storeModalDataFactory = null;

            IStoreConstants storeConstants = Container.Resolve<IStoreConstants>();
            storeConstants.CleanUp();
            storeConstants = null;

            IPetStoreConstants petStoreConstants = Container.Resolve<IPetStoreConstants>();
            petStoreConstants.CleanUp();
            petStoreConstants = null;

            IStoreEndpoints storeEndpoints = Container.Resolve<IStoreEndpoints>();
            storeEndpoints.CleanUp();
            storeEndpoints = null;

            IStoreConfig storeConfig = Container.Resolve<IStoreConfig>();
            storeConfig.CleanUp();
            storeConfig = null;

            // The controller reference is dropped last, and the controller itself gets no CleanUp
            // call here.
            storeController = null;
        }
    }
}
