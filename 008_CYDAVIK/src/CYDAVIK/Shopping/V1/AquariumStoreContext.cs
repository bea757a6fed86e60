/*
 * Builds and tears down the aquarium store. OnSetupBindings registers the store's services,
 * factories, models, controllers and views with the dependency container, using aquarium
 * subclasses where they exist, and then links each controller interface to its view interface in
 * the view factory. OnStart creates the top-level store controller on the serialized root object
 * through that view factory, and the container fills in what it depends on. OnDestroyed resolves
 * the singleton services, factories and constants again and calls CleanUp on each one. Setup
 * resolves from the container, so the bindings must already be registered when OnStart runs.
 */
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.IOC.V1;
using CYDAVIK.IOC.V1.Data;
using CYDAVIK.IOC.V1.UI;
using UnityEngine;

namespace CYDAVIK.Shopping.V1
{
    /// <summary>
    ///     A Context for running the store.
    ///     We are registering the needed class here to avoid needing to give any object reference to the store.
    ///     We simply start the GenericStoreController and due to binding the context will take care of building the all the
    ///     other needed parts.
    /// </summary>
    public class AquariumStoreContext : SharedContext
    {
        /// <summary>
        /// Root object set in the Unity inspector; Setup passes it to viewFactory.Create together
        /// with the store controller interface.
        /// </summary>
        [SerializeField]
        private GameObject _shoppingCenterGameObject;

        /// <summary>
        /// Set in Setup and cleared at the end of CleanUp.
        /// </summary>
        private Interface.IGenericStoreController storeController;

        /// <summary>
        /// The base bindings run first. The view factory is resolved right after, so it must
        /// already be bound at that point, and every Link call at the end of this method uses it.
        /// </summary>
        protected override void OnSetupBindings()
        {
            base.OnSetupBindings();
            IViewFactory viewFactory = Container.Resolve<IViewFactory>();
            // AsSingleton bindings return one shared instance from this container; CleanUp later
            // resolves several of these same instances to release their data.
            Container.Bind<IStoreWebServicesProvider>().To<StoreWebServicesProvider>().AsSingleton();
            Container.Bind<IClothingWebServicesProvider>().To<ClothingWebServicesProvider>().AsSingleton();
            Container.Bind<IUserDataService>().To<UserDataService>().AsSingleton();
            Container.Bind<Interface.IStoreAssetService>().To<StoreAssetService>().AsSingleton();
            Container.Bind<Interface.IStoreImageService>().To<StoreImageService>().AsSingleton();
            // The aquarium analytics subclass is bound here, so its overridden click events, such
            // as the purchase-complete go-to, carry the fish item shop prefix.
            Container.Bind<Store.Interface.IStoreAnalyticsService>().To<AquariumStoreAnalyticsService>().AsSingleton();
            Container.Bind<Interface.IStoreAudioService>().To<StoreAudioService>().AsSingleton();
            // Bound to the aquarium subclass, which adds no members to StoreModalService.
            Container.Bind<Interface.IStoreModalService>().To<AquariumStoreModalService>().AsSingleton();
            Container.Bind<Interface.IStoreAPIService>().To<StoreAPIService>().AsSingleton();
            Container.Bind<Interface.IQualityService>().To<QualityService>().AsSingleton();

            // The input manager and the factories are shared singletons. The aquarium items
            // controller asks this input manager's IsProcess before it acts on a click.
            Container.Bind<Store.Interface.IInputManager>().To<Store.InputManager>().AsSingleton();
            Container.Bind<Store.IOC.Interface.IButtonFactory>().To<Store.IOC.ButtonFactory>().AsSingleton();
            Container.Bind<Interface.IStoreCategoryFactory>().To<StoreCategoryFactory>().AsSingleton();
            Container.Bind<Interface.IStoreModalDataFactory>().To<StoreModalDataFactory>().AsSingleton();
            Container.Bind<Store.Interface.IItemFactory>().To<Store.ItemFactory>().AsSingleton();
            Container.Bind<Store.Interface.IItemVariantSelectorFactory>().To<Store.IOC.ItemVariantSelectorFactory>().AsSingleton();
            Container.Bind<Store.IOC.Interface.IScrollFactory>().To<ItemScrollFactory>().AsSingleton();
            // Both constants interfaces map to AquariumStoreConstants, so a request for either the
            // shared store constants or the aquarium constants gets aquarium values. CleanUp
            // resolves and cleans each interface separately.
            Container.Bind<Store.Interface.IStoreConstants>().To<AquariumStoreConstants>().AsSingleton();
            Container.Bind<Interface.IAquariumStoreConstants>().To<AquariumStoreConstants>().AsSingleton();
            Container.Bind<Interface.IStoreEndpoints>().To<StoreEndpoints>().AsSingleton();
            Container.Bind<Interface.IStoreConfig>().To<StoreConfig>().AsSingleton();

            // The only controller this class creates itself, in Setup.
            Container.Bind<Interface.IGenericStoreController>().To<AquariumStoreController>().AsSingleton();

            //Store Models
            Container.Bind<Store.Interface.IStoreModel>().To<Store.StoreModel>(); //Singleton for Database data, Transient for WEBSERVICE data

            //Store Views
            Container.Bind<Interface.IGenericStoreView>().To<AquariumStoreView>(); //Transient

            //Categories
            Container.Bind<Interface.IGenericCategoriesController>().To<AquariumStoreCategoriesController>().AsSingleton();
            // Models bound without AsSingleton give a new instance on every resolve.
            Container.Bind<Store.Interface.ICategoriesModel>().To<Store.CategoriesModel>(); //Singleton for Database data, Transient for WEBSERVICE data
            Container.Bind<Interface.IGenericCategoriesView>().To<AquariumStoreCategoriesView>(); //Transient
            // The per-category controller and view are created fresh on each resolve, so
            // categories don't share instances.
            Container.Bind<Interface.IGenericCategoryController>().To<GenericCategoryController>(); //Transient
            Container.Bind<Interface.IGenericCategoryView>().To<GenericCategoryView>(); //Transient

            // The items controller is the aquarium subclass: it skips clicks while input is
            // processing and sends item-click analytics before the purchase.
            Container.Bind<Interface.IGenericItemsController>().To<AquariumStoreItemsController>().AsSingleton();
            Container.Bind<Store.Interface.IItemsModel>().To<Store.ItemsModel>(); //Singleton for Database data, Transient for WEBSERVICE data
            Container.Bind<Interface.IGenericItemsView>().To<AquariumStoreItemsView>(); //Transient
            
            // Item, sku, variant selector and scroll controller are each built new on every
            // resolve; the variant selector uses the swatch implementation.
            Container.Bind<Store.Interface.IItem>().To<Store.Item>(); //Transient
            Container.Bind<Store.Interface.IItemSku>().To<Store.ItemSku>(); //Transient
            Container.Bind<Store.Interface.IItemVariantSelector>().To<ItemSwatchSelector>(); //Transient
            Container.Bind<Store.IOC.Interface.IScrollController>().To<GenericItemScrollController>(); //Transient

            // The cart controller is the aquarium subclass, which checks the ticket balance before
            // showing the purchase confirmation.
            Container.Bind<Interface.IGenericCartController>().To<AquariumStoreCartController>().AsSingleton();
            Container.Bind<Store.Interface.ICartModel>().To<Store.CartModel>(); //Singleton for Database data, Transient for WEBSERVICE data
            Container.Bind<Interface.IGenericCartView>().To<AquariumStoreCartView>(); //Transient

            Container.Bind<Store.IOC.Interface.IButtonEvents>().To<Store.IOC.ButtonEvents>(); //Transient
            Container.Bind<Interface.IItemOwnedModalData>().To<ItemOwnedModalData>(); //Transient


            //Asset Manifest
            Container.Bind<Store.IOC.Interface.IAssetManifest>().To<AssetManifest>(); //Transient

            // Bound without a lifetime, like the transient bindings above.
            Container.Bind<Interface.IExtendedView>().To<ExtendedView>();

            // Each Link pairs a controller interface with a view interface bound above, and all
            // five pairs have both sides registered. Setup depends on this first pair.
            viewFactory.Link<Interface.IGenericStoreController, Interface.IGenericStoreView>();
            viewFactory.Link<Interface.IGenericCategoriesController, Interface.IGenericCategoriesView>();
            viewFactory.Link<Interface.IGenericCategoryController, Interface.IGenericCategoryView>();
            viewFactory.Link<Interface.IGenericItemsController, Interface.IGenericItemsView>();
            viewFactory.Link<Interface.IGenericCartController, Interface.IGenericCartView>();
        }

        protected override void OnStart()
        {
            // The base start runs first, then the store is built.
            base.OnStart();
            
            Setup();
        }

        /// <summary>
        ///     Sets up the classes that need to be started for the store to function.
        ///     The Context takes care of the other classes that we didn't directly setup with START
        /// </summary>
        private void Setup()
        {
            // Resolved again here instead of being kept from OnSetupBindings.
            IViewFactory viewFactory = Container.Resolve<IViewFactory>();
            // Creates the top-level store controller with the shopping center object; the
            // container fills its injected members from the bindings above.
            storeController = viewFactory.Create<Interface.IGenericStoreController>( _shoppingCenterGameObject );
            
            // Runs right after Create returns; its body is empty.
            SetupComplete();
        }

        /// <summary>
        ///     Do any store setup that is needed after the store is finished loading
        /// </summary>
        private void SetupComplete()
        {
        }

        protected override void OnDestroyed()
        {
            // The base teardown runs first, then the store's own cleanup.
            base.OnDestroyed();
            CleanUp();
        }


        /// <summary>
        ///     Clean up and deal with leftover STATIC references
        /// </summary>
        private void CleanUp()
        {
            //Get all of our created references to make sure they clean up their data
            IStoreWebServicesProvider storeWebServicesProvider = Container.Resolve<IStoreWebServicesProvider>();
            // Each block resolves a singleton from the container and calls its CleanUp. Setting
            // the local to null drops only this method's reference, not the container's.
            storeWebServicesProvider.CleanUp();
            storeWebServicesProvider = null;
            
            Store.Interface.IStoreAnalyticsService storeAnalyticsService = Container.Resolve<Store.Interface.IStoreAnalyticsService>();
            storeAnalyticsService.CleanUp();
            storeAnalyticsService = null;
            
            Interface.IStoreAudioService storeAudioService = Container.Resolve<Interface.IStoreAudioService>();
            storeAudioService.CleanUp();
            storeAudioService = null;
            
            Interface.IStoreImageService storeImageService = Container.Resolve<Interface.IStoreImageService>();
            storeImageService.CleanUp();
            storeImageService = null;
            
            Interface.IStoreAssetService storeAssetService = Container.Resolve<Interface.IStoreAssetService>();
            storeAssetService.CleanUp();
            storeAssetService = null;
            
            Store.Interface.IInputManager inputManager = Container.Resolve<Store.Interface.IInputManager>();
            inputManager.CleanUp();
            inputManager = null;
            
            Interface.IStoreModalService storeModalService = Container.Resolve<Interface.IStoreModalService>();
            storeModalService.CleanUp();
            storeModalService = null;
            
            Interface.IStoreAPIService storeAPIService = Container.Resolve<Interface.IStoreAPIService>();
            storeAPIService.CleanUp();
            storeAPIService = null;
            
            Interface.IStoreCategoryFactory storeCategoryFactory = Container.Resolve<Interface.IStoreCategoryFactory>();
            storeCategoryFactory.CleanUp();
            storeCategoryFactory = null;
            
            Store.Interface.IItemFactory itemFactory = Container.Resolve<Store.Interface.IItemFactory>();
            itemFactory.CleanUp();
            itemFactory = null;
            
            Store.IOC.Interface.IButtonFactory buttonFactory = Container.Resolve<Store.IOC.Interface.IButtonFactory>();
            buttonFactory.CleanUp();
            buttonFactory = null;
            
            Store.IOC.Interface.IScrollFactory scrollFactory = Container.Resolve<Store.IOC.Interface.IScrollFactory>();
            scrollFactory.CleanUp();
            scrollFactory = null;

            Interface.IStoreModalDataFactory storeModalDataFactory = Container.Resolve<Interface.IStoreModalDataFactory>();
            storeModalDataFactory.CleanUp();
            storeModalDataFactory = null;
            
            Store.Interface.IStoreConstants storeConstants = Container.Resolve<Store.Interface.IStoreConstants>();
            storeConstants.CleanUp();
            storeConstants = null;
            
            Interface.IAquariumStoreConstants aquariumStoreConstants = Container.Resolve<Interface.IAquariumStoreConstants>();
            aquariumStoreConstants.CleanUp();
            aquariumStoreConstants = null;
            
            Interface.IStoreEndpoints storeEndpoints = Container.Resolve<Interface.IStoreEndpoints>();
            storeEndpoints.CleanUp();
            storeEndpoints = null;
            
            Interface.IStoreConfig storeConfig = Container.Resolve<Interface.IStoreConfig>();
            storeConfig.CleanUp();
            storeConfig = null;
            
            //null our own references
            storeController = null; //Not actually a static reference, but it's best to clean it up anyway.
        }
    }
}
