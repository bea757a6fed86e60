/*
 * Wires up the toy store inside a shared IoC context. It binds store services, factories,
 * constants and MVC types into the container, and pairs each store controller interface with its
 * view interface in the view factory. At start it builds the top store controller on the shopping
 * center GameObject. Setup relies on the bindings and links made in OnSetupBindings, because it
 * resolves the view factory and creates the controller through them. On destruction the context
 * resolves each long-lived service, factory and constant object again, calls its CleanUp, and then
 * drops the controller reference.
 */
using UnityEngine;
using CYDAVIK.IOC.V1;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.IOC.V1.Data;
using CYDAVIK.Store;
using CYDAVIK.Store.IOC;
using CYDAVIK.Store.IOC.Interface;
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1
{
    public class ToyStoreContext : SharedContext
    {
        /// <summary>
        /// Assigned in the Inspector. Setup passes it to the view factory as the object the store
        /// controller is created on, so it must be set before OnStart reaches Setup.
        /// </summary>
        [SerializeField]
        private GameObject _shoppingCenterGameObject;

        /// <summary>
        /// Root controller returned by the view factory in Setup; kept until CleanUp clears it.
        /// </summary>
        private IGenericStoreController storeController;

        public ToyStoreContext()
        {
        }

        protected override void OnSetupBindings()
        {
            // The base setup runs before anything else, because the IViewFactory resolved on the
            // next line is not bound by the store code and must already be resolvable here.
            base.OnSetupBindings();

            IViewFactory viewFactory = Container.Resolve<IViewFactory>();
            // Services are bound as singletons, so every consumer that resolves one of these
            // interfaces gets a shared instance; CleanUp later resolves and cleans these same
            // bindings.
            Container.Bind<IStoreWebServicesProvider>().To<StoreWebServicesProvider>().AsSingleton();
            Container.Bind<IClothingWebServicesProvider>().To<ClothingWebServicesProvider>().AsSingleton();
            Container.Bind<IUserDataService>().To<UserDataService>().AsSingleton();
            Container.Bind<IStoreAssetService>().To<StoreAssetService>().AsSingleton();
            Container.Bind<IStoreImageService>().To<StoreImageService>().AsSingleton();
            Container.Bind<IStoreAnalyticsService>().To<ToyStoreAnalyticsService>().AsSingleton();
            Container.Bind<IStoreAudioService>().To<StoreAudioService>().AsSingleton();
            Container.Bind<IStoreModalService>().To<ToyStoreModalService>().AsSingleton();
            Container.Bind<IStoreAPIService>().To<StoreAPIService>().AsSingleton();
            Container.Bind<IQualityService>().To<QualityService>().AsSingleton();
            Container.Bind<IInputManager>().To<InputManager>().AsSingleton();

            //Store factories
            Container.Bind<IButtonFactory>().To<ButtonFactory>().AsSingleton();
            Container.Bind<IStoreCategoryFactory>().To<StoreCategoryFactory>().AsSingleton();
            Container.Bind<IStoreModalDataFactory>().To<StoreModalDataFactory>().AsSingleton();
            Container.Bind<IItemFactory>().To<ItemFactory>().AsSingleton();
            Container.Bind<IItemVariantSelectorFactory>().To<ItemVariantSelectorFactory>().AsSingleton();
            Container.Bind<IScrollFactory>().To<ItemScrollFactory>().AsSingleton();

            //Store constants
            Container.Bind<IStoreConstants>().To<ToyStoreConstants>().AsSingleton();
            // IStoreConstants and IToyStoreConstants both map to ToyStoreConstants through two
            // separate bindings, and CleanUp resolves and cleans each interface on its own.
            Container.Bind<IToyStoreConstants>().To<ToyStoreConstants>().AsSingleton();
            Container.Bind<IStoreEndpoints>().To<StoreEndpoints>().AsSingleton();
            Container.Bind<IStoreConfig>().To<StoreConfig>().AsSingleton();

            //Store MVCs
            Container.Bind<IGenericStoreController>().To<ToyStoreController>().AsSingleton();
            Container.Bind<IStoreModel>().To<StoreModel>();
            Container.Bind<IGenericStoreView>().To<ToyStoreView>();
            Container.Bind<IGenericCategoriesController>().To<ToyStoreCategoriesController>().AsSingleton();
            Container.Bind<ICategoriesModel>().To<CategoriesModel>();
            Container.Bind<IGenericCategoriesView>().To<ToyStoreCategoriesView>();
            Container.Bind<IGenericCategoryController>().To<GenericCategoryController>();
            Container.Bind<IGenericCategoryView>().To<GenericCategoryView>();
            Container.Bind<IGenericItemsController>().To<ToyStoreItemsController>().AsSingleton();
            Container.Bind<IItemsModel>().To<ItemsModel>();
            Container.Bind<IGenericItemsView>().To<ToyStoreItemsView>();
            Container.Bind<IItem>().To<Item>();
            Container.Bind<IItemSku>().To<ItemSku>();
            Container.Bind<IItemVariantSelector>().To<ItemSwatchSelector>();
            Container.Bind<IScrollController>().To<GenericItemScrollController>();
            Container.Bind<IGenericCartController>().To<ToyStoreCartController>().AsSingleton();
            Container.Bind<ICartModel>().To<CartModel>();
            Container.Bind<IGenericCartView>().To<ToyStoreCartView>();
            Container.Bind<IButtonEvents>().To<ButtonEvents>();
            Container.Bind<IItemOwnedModalData>().To<ItemOwnedModalData>();
            Container.Bind<IAssetManifest>().To<AssetManifest>();
            Container.Bind<IExtendedView>().To<ExtendedView>();

            //Link MVCs
            viewFactory.Link<IGenericStoreController, IGenericStoreView>();
            viewFactory.Link<IGenericCategoriesController, IGenericCategoriesView>();
            viewFactory.Link<IGenericCategoryController, IGenericCategoryView>();
            viewFactory.Link<IGenericItemsController, IGenericItemsView>();
            viewFactory.Link<IGenericCartController, IGenericCartView>();
        }

        protected override void OnStart()
        {
            base.OnStart();
            Setup();
        }

        private void Setup()
        {
            IViewFactory viewFactory = Container.Resolve<IViewFactory>();
            // Creates the store controller through the view factory on the serialized GameObject,
            // using the controller-view pair linked in OnSetupBindings.
            storeController = viewFactory.Create<IGenericStoreController>(_shoppingCenterGameObject);
            SetupComplete();
        }

        private void SetupComplete()
        {
        }

        protected override void OnDestroyed()
        {
            // Base teardown runs first, then the store's own objects are cleaned.
            base.OnDestroyed();
            CleanUp();
        }

        private void CleanUp()
        {
            // Each block resolves a binding from the container, calls its CleanUp and drops the
            // local reference. The order is services first, then factories, then constants,
            // endpoints and config.
            IStoreWebServicesProvider webServicesProvider = Container.Resolve<IStoreWebServicesProvider>();
            webServicesProvider.CleanUp();
            webServicesProvider = null;

            IStoreAnalyticsService analyticsService = Container.Resolve<IStoreAnalyticsService>();
            analyticsService.CleanUp();
            analyticsService = null;

            IStoreAudioService audioService = Container.Resolve<IStoreAudioService>();
            audioService.CleanUp();
            audioService = null;

            IStoreImageService imageService = Container.Resolve<IStoreImageService>();
            imageService.CleanUp();
            imageService = null;

            IStoreAssetService assetService = Container.Resolve<IStoreAssetService>();
            assetService.CleanUp();
            assetService = null;

            IInputManager inputManager = Container.Resolve<IInputManager>();
            inputManager.CleanUp();
            inputManager = null;

            IStoreModalService modalService = Container.Resolve<IStoreModalService>();
            modalService.CleanUp();
            modalService = null;

            IStoreAPIService uiApiService = Container.Resolve<IStoreAPIService>();
            uiApiService.CleanUp();
            uiApiService = null;

            IStoreCategoryFactory categoryFactory = Container.Resolve<IStoreCategoryFactory>();
            categoryFactory.CleanUp();
            categoryFactory = null;

            IItemFactory itemFactory = Container.Resolve<IItemFactory>();
            itemFactory.CleanUp();
            itemFactory = null;

            IButtonFactory buttonFactory = Container.Resolve<IButtonFactory>();
            buttonFactory.CleanUp();
            buttonFactory = null;

            IScrollFactory scrollFactory = Container.Resolve<IScrollFactory>();
            scrollFactory.CleanUp();
            scrollFactory = null;

            IStoreModalDataFactory modalDataFactory = Container.Resolve<IStoreModalDataFactory>();
            modalDataFactory.CleanUp();
            modalDataFactory = null;

            IStoreConstants storeConstants = Container.Resolve<IStoreConstants>();
            storeConstants.CleanUp();
            storeConstants = null;

            IToyStoreConstants toyConstants = Container.Resolve<IToyStoreConstants>();
            toyConstants.CleanUp();
            toyConstants = null;

            IStoreEndpoints storeEndpoints = Container.Resolve<IStoreEndpoints>();
            storeEndpoints.CleanUp();
            storeEndpoints = null;

            IStoreConfig storeConfig = Container.Resolve<IStoreConfig>();
            storeConfig.CleanUp();
            storeConfig = null;

            // Drops the only reference this context holds to the controller created in Setup.
            storeController = null;
        }
    }
}
