/*
 * Sets up the furniture store scene and the objects it depends on. OnSetupBindings registers the
 * concrete store services, factories, models, controllers and views in the container, then links
 * each controller interface to its view interface on the view factory. OnStart asks that factory
 * to build the store controller on the serialized shopping-center object, and the rest of the
 * screen is pulled in from there through injection. On destroy, the singleton services and
 * factories are resolved again and told to CleanUp, and the controller reference is dropped. Setup
 * resolves through the same container, so the bindings must be in place before OnStart runs.
 */
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store;
using CYDAVIK.Store.IOC;
using CYDAVIK.Store.IOC.Interface;
using CYDAVIK.Store.Interface;
using UnityEngine;

namespace CYDAVIK.Shopping.V1
{
    public class FurnitureStoreContext : IOC.V1.SharedContext
    {
        /// <summary>
        /// Scene object that the store controller and its linked view are created on. It is
        /// assigned in the Inspector.
        /// </summary>
        [SerializeField] GameObject _shoppingCenterGameObject = default;

        /// <summary>
        /// Holds the created controller for the lifetime of the context and is cleared in CleanUp.
        /// </summary>
        private IGenericStoreController storeController;

        public FurnitureStoreContext() : base()
        {
        }

        protected override void OnSetupBindings()
        {
            // The base bindings must come first, because the IViewFactory resolved on the next
            // line is registered there.
            base.OnSetupBindings();

            IViewFactory viewFactory = Container.Resolve<IViewFactory>();

            // Web service, user data and store services are singletons, so every injected
            // controller shares one instance. CleanUp later resolves these same instances.
            Container.Bind<IStoreWebServicesProvider>().To<StoreWebServicesProvider>().AsSingleton();
            Container.Bind<IClothingWebServicesProvider>().To<ClothingWebServicesProvider>().AsSingleton();
            Container.Bind<IOC.V1.Data.IUserDataService>().To<IOC.V1.Data.UserDataService>().AsSingleton();

            Container.Bind<IStoreAssetService>().To<StoreAssetService>().AsSingleton();
            Container.Bind<IStoreImageService>().To<StoreImageService>().AsSingleton();
            // Furniture-specific subclasses fill the analytics and modal service slots. The
            // analytics one supplies the "furniture item shop" link area.
            Container.Bind<CYDAVIK.Store.Interface.IStoreAnalyticsService>().To<FurnitureStoreAnalyticsService>().AsSingleton();
            Container.Bind<IStoreAudioService>().To<StoreAudioService>().AsSingleton();
            Container.Bind<IStoreModalService>().To<FurnitureStoreModalService>().AsSingleton();
            Container.Bind<IStoreAPIService>().To<StoreAPIService>().AsSingleton();
            Container.Bind<IQualityService>().To<QualityService>().AsSingleton();
            Container.Bind<CYDAVIK.Store.Interface.IInputManager>().To<CYDAVIK.Store.InputManager>().AsSingleton();

            Container.Bind<IButtonFactory>().To<ButtonFactory>().AsSingleton();
            Container.Bind<IStoreCategoryFactory>().To<StoreCategoryFactory>().AsSingleton();
            Container.Bind<IStoreModalDataFactory>().To<StoreModalDataFactory>().AsSingleton();
            Container.Bind<CYDAVIK.Store.Interface.IItemFactory>().To<ItemFactory>().AsSingleton();
            Container.Bind<CYDAVIK.Store.Interface.IItemVariantSelectorFactory>().To<ItemVariantSelectorFactory>().AsSingleton();
            Container.Bind<IScrollFactory>().To<ItemScrollFactory>().AsSingleton();

            // Both constants interfaces map to FurnitureStoreConstants, and CleanUp calls CleanUp
            // through each of them.
            Container.Bind<CYDAVIK.Store.Interface.IStoreConstants>().To<FurnitureStoreConstants>().AsSingleton();
            Container.Bind<IFurnitureStoreConstants>().To<FurnitureStoreConstants>().AsSingleton();
            Container.Bind<IStoreEndpoints>().To<StoreEndpoints>().AsSingleton();
            Container.Bind<IStoreConfig>().To<StoreConfig>().AsSingleton();

            // The controllers are singletons. Their models and views are bound without
            // AsSingleton, and CleanUp does not visit them.
            Container.Bind<IGenericStoreController>().To<FurnitureStoreController>().AsSingleton();
            Container.Bind<CYDAVIK.Store.Interface.IStoreModel>().To<StoreModel>();
            Container.Bind<IGenericStoreView>().To<FurnitureStoreView>();

            Container.Bind<IGenericCategoriesController>().To<FurnitureStoreCategoriesController>().AsSingleton();
            Container.Bind<CYDAVIK.Store.Interface.ICategoriesModel>().To<CategoriesModel>();
            Container.Bind<IGenericCategoriesView>().To<FurnitureStoreCategoriesView>();

            // Unlike the other controllers, the single-category controller and its view are bound
            // without AsSingleton.
            Container.Bind<IGenericCategoryController>().To<GenericCategoryController>();
            Container.Bind<IGenericCategoryView>().To<GenericCategoryView>();

            Container.Bind<IGenericItemsController>().To<FurnitureStoreItemsController>().AsSingleton();
            Container.Bind<CYDAVIK.Store.Interface.IItemsModel>().To<ItemsModel>();
            Container.Bind<IGenericItemsView>().To<FurnitureStoreItemsView>();
            // Item, sku and swatch-selector bindings let the item factories and controllers obtain
            // these types through injection.
            Container.Bind<CYDAVIK.Store.Interface.IItem>().To<CYDAVIK.Store.Item>();
            Container.Bind<CYDAVIK.Store.Interface.IItemSku>().To<CYDAVIK.Store.ItemSku>();
            Container.Bind<CYDAVIK.Store.Interface.IItemVariantSelector>().To<ItemSwatchSelector>();
            Container.Bind<IScrollController>().To<GenericItemScrollController>();

            Container.Bind<IGenericCartController>().To<FurnitureStoreCartController>().AsSingleton();
            Container.Bind<ICartModel>().To<CartModel>();
            Container.Bind<IGenericCartView>().To<FurnitureStoreCartView>();

            Container.Bind<IButtonEvents>().To<ButtonEvents>();
            
            Container.Bind<IItemOwnedModalData>().To<ItemOwnedModalData>();

            Container.Bind<IAssetManifest>().To<AssetManifest>();
            Container.Bind<IExtendedView>().To<ExtendedView>();

            // Each Link pairs a controller interface with its view interface. Setup relies on the
            // store pair when it calls Create.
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
            // The factory is resolved again here rather than kept from OnSetupBindings.
            IViewFactory viewFactory = Container.Resolve<IViewFactory>();

            // Builds the top-level store controller and its linked view on the shopping-center
            // object. The other controllers come in through that graph.
            storeController = viewFactory.Create<IGenericStoreController>(_shoppingCenterGameObject);

            // SetupComplete has no body, so nothing else happens after creation.
            SetupComplete();
        }

        private void SetupComplete()
        {
        }

        protected override void OnDestroyed()
        {
            // Base teardown runs before the store services are cleaned up.
            base.OnDestroyed();
            CleanUp();
        }

        private void CleanUp()
        {
            // Each block resolves a singleton bound above and asks it to release its own state.
            // Models, views and non-singleton bindings are not visited.
            IStoreWebServicesProvider storeWebServicesProvider = Container.Resolve<IStoreWebServicesProvider>();
            storeWebServicesProvider.CleanUp();
            storeWebServicesProvider = null;

            CYDAVIK.Store.Interface.IStoreAnalyticsService storeAnalyticsService = Container.Resolve<CYDAVIK.Store.Interface.IStoreAnalyticsService>();
            storeAnalyticsService.CleanUp();
            storeAnalyticsService = null;

            IStoreAudioService storeAudioService = Container.Resolve<IStoreAudioService>();
            storeAudioService.CleanUp();
            storeAudioService = null;

            IStoreImageService storeImageService = Container.Resolve<IStoreImageService>();
            storeImageService.CleanUp();
            storeImageService = null;

            IStoreAssetService storeAssetService = Container.Resolve<IStoreAssetService>();
            storeAssetService.CleanUp();
            storeAssetService = null;

            CYDAVIK.Store.Interface.IInputManager inputManager = Container.Resolve<CYDAVIK.Store.Interface.IInputManager>();
            inputManager.CleanUp();
            inputManager = null;

            IStoreModalService storeModalService = Container.Resolve<IStoreModalService>();
            storeModalService.CleanUp();
            storeModalService = null;

            IStoreAPIService storeAPIService = Container.Resolve<IStoreAPIService>();
            storeAPIService.CleanUp();
            storeAPIService = null;

            IStoreCategoryFactory storeCategoryFactory = Container.Resolve<IStoreCategoryFactory>();
            storeCategoryFactory.CleanUp();
            storeCategoryFactory = null;

            CYDAVIK.Store.Interface.IItemFactory itemFactory = Container.Resolve<CYDAVIK.Store.Interface.IItemFactory>();
            itemFactory.CleanUp();
            itemFactory = null;

            IButtonFactory buttonFactory = Container.Resolve<IButtonFactory>();
            buttonFactory.CleanUp();
            buttonFactory = null;

            IScrollFactory scrollFactory = Container.Resolve<IScrollFactory>();
            scrollFactory.CleanUp();
            scrollFactory = null;

            IStoreModalDataFactory storeModalDataFactory = Container.Resolve<IStoreModalDataFactory>();
            storeModalDataFactory.CleanUp();
            storeModalDataFactory = null;

            CYDAVIK.Store.Interface.IStoreConstants storeConstants = Container.Resolve<CYDAVIK.Store.Interface.IStoreConstants>();
            storeConstants.CleanUp();
            storeConstants = null;

            // This is the same concrete type as the IStoreConstants binding, cleaned through its
            // second interface.
            IFurnitureStoreConstants furnitureStoreConstants = Container.Resolve<IFurnitureStoreConstants>();
            furnitureStoreConstants.CleanUp();
            furnitureStoreConstants = null;

            IStoreEndpoints storeEndpoints = Container.Resolve<IStoreEndpoints>();
            storeEndpoints.CleanUp();
            storeEndpoints = null;

            IStoreConfig storeConfig = Container.Resolve<IStoreConfig>();
            storeConfig.CleanUp();
            storeConfig = null;

            // Dropping the reference ends this context's hold on the controller.
            storeController = null;
        }
    }
}
