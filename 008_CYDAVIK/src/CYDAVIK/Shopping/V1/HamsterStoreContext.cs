/*
 * Builds the hamster store's dependency container and starts its UI. Binding setup registers
 * services, factories, constants and the controller/model/view types, then links each controller
 * interface to its view interface in the view factory. On start it asks the view factory for the
 * root store controller on the serialized shopping-center object. On destruction it resolves the
 * bound services, factories and constants one by one, calls CleanUp on each, and then drops the
 * controller reference.
 */
using UnityEngine;

using CYDAVIK.IOC.V1;
using CYDAVIK.IOC.V1.Data;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Shopping.V1.Interface;

namespace CYDAVIK.Shopping.V1
{
    public class HamsterStoreContext : SharedContext
    {
        /// <summary>
        /// Scene object that the root controller is created on. It defaults to null and Setup
        /// passes it straight to the view factory, so it must be assigned in the inspector.
        /// </summary>
        [SerializeField]
        private GameObject _shoppingCenterGameObject = null;

        /// <summary>
        /// Root controller created in Setup and cleared at the end of CleanUp; no other code in
        /// this class touches it.
        /// </summary>
        IGenericStoreController storeController = null;

        public HamsterStoreContext() { }

        /// <summary>
        /// Base bindings are set up first, and IViewFactory must be resolvable from the container
        /// by the time it is resolved just below.
        /// </summary>
        protected override void OnSetupBindings()
        {
            base.OnSetupBindings();

            // The factory is resolved before the bindings because the Link calls at the end of
            // this method register controller/view pairs on it.
            IViewFactory viewFactory = Container.Resolve<IViewFactory>();

            // These services are marked AsSingleton. CleanUp later calls Resolve on most of the
            // same interfaces, and the singleton lifetime is what lets those calls reach the
            // instances in use rather than new ones.
            Container.Bind<IStoreWebServicesProvider>().To<StoreWebServicesProvider>().AsSingleton();
            Container.Bind<IClothingWebServicesProvider>().To<ClothingWebServicesProvider>().AsSingleton();
            Container.Bind<IUserDataService>().To<UserDataService>().AsSingleton();
            Container.Bind<IStoreAssetService>().To<StoreAssetService>().AsSingleton();
            Container.Bind<IStoreImageService>().To<StoreImageService>().AsSingleton();
            // Picks the hamster analytics service, so every click event from this store carries
            // the "hamster item shop" prefix.
            Container.Bind<Store.Interface.IStoreAnalyticsService>().To<HamsterStoreAnalyticsService>().AsSingleton();
            Container.Bind<IStoreAudioService>().To<StoreAudioService>().AsSingleton();
            Container.Bind<IStoreModalService>().To<HamsterStoreModalService>().AsSingleton();
            Container.Bind<IStoreAPIService>().To<StoreAPIService>().AsSingleton();
            Container.Bind<IQualityService>().To<QualityService>().AsSingleton();
            Container.Bind<Store.Interface.IInputManager>().To<Store.InputManager>().AsSingleton();

            Container.Bind<Store.IOC.Interface.IButtonFactory>().To<Store.IOC.ButtonFactory>().AsSingleton();
            Container.Bind<IStoreCategoryFactory>().To<StoreCategoryFactory>().AsSingleton();
            Container.Bind<IStoreModalDataFactory>().To<StoreModalDataFactory>().AsSingleton();
            Container.Bind<Store.Interface.IItemFactory>().To<Store.ItemFactory>().AsSingleton();
            Container.Bind<Store.Interface.IItemVariantSelectorFactory>().To<Store.IOC.ItemVariantSelectorFactory>().AsSingleton();
            Container.Bind<Store.IOC.Interface.IScrollFactory>().To<ItemScrollFactory>().AsSingleton();

            // Model
            Container.Bind<Store.Interface.IStoreConstants>().To<HamsterStoreConstants>().AsSingleton();
            // HamsterStoreConstants is bound under two interfaces, and CleanUp resolves and cleans
            // each of them separately.
            Container.Bind<IHamsterStoreConstants>().To<HamsterStoreConstants>().AsSingleton();
            Container.Bind<IStoreEndpoints>().To<StoreEndpoints>().AsSingleton();
            Container.Bind<IStoreConfig>().To<StoreConfig>().AsSingleton();

            // ::: View Heirarchy :::

            // [IGenericStoreController] -
            //          | --- [IGenericStoreView]
            //
            //          | --- [IGenericCategoriesController] -
            //                              | --- [IGenericcategoryView]
            //
            //          | --- [IGenericCartController] -
            //                              | --- [IGenericCartView]
            //
            //          | --- [IGenericItemsController] -
            //                              | --- [IGenericItemsView]
            //
            //                                          | --- [IGenericScrollController] -
            //                                                              | --- [IGenericItemCellView]
            //
            //
            Container.Bind<IGenericStoreController>().To<HamsterStoreController>().AsSingleton();
            // The models and views carry no AsSingleton, unlike their controllers, so they follow
            // the container's default lifetime.
            Container.Bind<Store.Interface.IStoreModel>().To<Store.StoreModel>();
            Container.Bind<IGenericStoreView>().To<HamsterStoreView>();

            Container.Bind<IGenericCategoriesController>().To<HamsterStoreCategoriesController>().AsSingleton();
            Container.Bind<Store.Interface.ICategoriesModel>().To<Store.CategoriesModel>();
            Container.Bind<IGenericCategoriesView>().To<HamsterStoreCategoriesView>();

            Container.Bind<IGenericCategoryController>().To<GenericCategoryController>();
            Container.Bind<IGenericCategoryView>().To<GenericCategoryView>();

            Container.Bind<IGenericItemsController>().To<HamsterStoreItemsController>().AsSingleton();
            Container.Bind<Store.Interface.IItemsModel>().To<Store.ItemsModel>();
            Container.Bind<IGenericItemsView>().To<HamsterStoreItemsView>();

            // Item, SKU, swatch selector and scroll controller are also bound without AsSingleton.
            Container.Bind<Store.Interface.IItem>().To<Store.Item>();
            Container.Bind<Store.Interface.IItemSku>().To<Store.ItemSku>();
            Container.Bind<Store.Interface.IItemVariantSelector>().To<ItemSwatchSelector>();
            Container.Bind<Store.IOC.Interface.IScrollController>().To<GenericItemScrollController>();

            Container.Bind<IGenericCartController>().To<HamsterStoreCartController>().AsSingleton();
            Container.Bind<Store.Interface.ICartModel>().To<Store.CartModel>();
            Container.Bind<IGenericCartView>().To<HamsterStoreCartView>();

            Container.Bind<Store.IOC.Interface.IButtonEvents>().To<Store.IOC.ButtonEvents>();
            Container.Bind<IItemOwnedModalData>().To<ItemOwnedModalData>();

            Container.Bind<Store.IOC.Interface.IAssetManifest>().To<AssetManifest>();
            Container.Bind<IExtendedView>().To<ExtendedView>();

            // Five controller/view pairs are linked here. The scroll controller and item-cell view
            // drawn in the hierarchy above are not among them.
            viewFactory.Link<IGenericStoreController, IGenericStoreView>();
            viewFactory.Link<IGenericCategoriesController, IGenericCategoriesView>();
            viewFactory.Link<IGenericCategoryController, IGenericCategoryView>();
            viewFactory.Link<IGenericItemsController, IGenericItemsView>();
            viewFactory.Link<IGenericCartController, IGenericCartView>();
            
        }

        // System
        protected override void OnStart()
        {
            // Base start work finishes before Setup creates the controller.
            base.OnStart();
            Setup();
        }

        private void Setup()
        {
            // The factory is resolved again here instead of being kept from OnSetupBindings.
            IViewFactory viewFactory = Container.Resolve<IViewFactory>();
            // This is the only controller the context creates directly.
            storeController = viewFactory.Create<IGenericStoreController>(_shoppingCenterGameObject);
            SetupComplete();
        }

        private void SetupComplete()
        {

        }

        protected override void OnDestroyed()
        {
            // The base teardown runs before CleanUp, so the Container must still resolve these
            // bindings afterward.
            base.OnDestroyed();
            CleanUp();
        }

        /// <summary>
        /// Each block scopes its own local named service so the name can be reused per interface.
        /// The order is services first, then factories, then constants, endpoints and config.
        /// </summary>
        private void CleanUp()
        {
            {
                IStoreWebServicesProvider service = Container.Resolve<IStoreWebServicesProvider>();
                service.CleanUp();
                service = null;
            }

            {
                Store.Interface.IStoreAnalyticsService service = Container.Resolve<Store.Interface.IStoreAnalyticsService>();
                service.CleanUp();
                service = null;
            }

            {
                IStoreAudioService service = Container.Resolve<IStoreAudioService>();
                service.CleanUp();
                service = null;
            }

            {
                IStoreImageService service = Container.Resolve<IStoreImageService>();
                service.CleanUp();
                service = null;
            }

            {
                IStoreAssetService service = Container.Resolve<IStoreAssetService>();
                service.CleanUp();
                service = null;
            }

            {
                Store.Interface.IInputManager service = Container.Resolve<Store.Interface.IInputManager>();
                service.CleanUp();
                service = null;
            }            

            {
                IStoreModalService service = Container.Resolve<IStoreModalService>();
                service.CleanUp();
                service = null;
            }            

            {
                IStoreAPIService service = Container.Resolve<IStoreAPIService>();
                service.CleanUp();
                service = null;
            }

            {
                IStoreCategoryFactory service = Container.Resolve<IStoreCategoryFactory>();
                service.CleanUp();
                service = null;
            }

            {
                Store.Interface.IItemFactory service = Container.Resolve<Store.Interface.IItemFactory>();
                service.CleanUp();
                service = null;
            }

            {
                Store.IOC.Interface.IButtonFactory service = Container.Resolve<Store.IOC.Interface.IButtonFactory>();
                service.CleanUp();
                service = null;
            }

            {
                Store.IOC.Interface.IScrollFactory service = Container.Resolve<Store.IOC.Interface.IScrollFactory>();
                service.CleanUp();
                service = null;
            }
            
            {
                IStoreModalDataFactory service = Container.Resolve<IStoreModalDataFactory>();
                service.CleanUp();
                service = null;
            }

            {
                // This and the next block call CleanUp through each of the two interfaces bound to
                // HamsterStoreConstants.
                Store.Interface.IStoreConstants service = Container.Resolve<Store.Interface.IStoreConstants>();
                service.CleanUp();
                service = null;
            }

            {
                IHamsterStoreConstants service = Container.Resolve<IHamsterStoreConstants>();
                service.CleanUp();
                service = null;
            }
                        
            {
                IStoreEndpoints service = Container.Resolve<IStoreEndpoints>();
                service.CleanUp();
                service = null;
            }

            {
                IStoreConfig service = Container.Resolve<IStoreConfig>();
                service.CleanUp();
                service = null;
            }

            // The controller reference is released only after every resolved service has been
            // cleaned up.
            storeController = null;

        }

    }
}
