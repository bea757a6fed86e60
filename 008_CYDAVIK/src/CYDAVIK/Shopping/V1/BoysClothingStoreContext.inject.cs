/*
 * Builds the dependency container for the boy clothing store and drives its lifetime.
 * OnSetupBindings registers services, factories, constants, models, controllers and views, then
 * links each controller interface to its view interface in the view factory. OnStart creates the
 * top-level store controller on the shopping center object. OnDestroyed resolves the bound
 * services, factories and constants one by one and calls CleanUp on each. Controllers and views
 * come only from the container and the view factory, so changing which class fills a role means
 * changing a binding here.
 */
using Ionic.Zip;
using UnityEngine;
using CYDAVIK.IOC.V1;
using CYDAVIK.IOC.V1.Data;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Shopping.V1.Interface;
using Object = UnityEngine.Object;

namespace CYDAVIK.Shopping.V1
{
	public class BoysClothingStoreContext : SharedContext
	{
		/// <summary>
		/// Serialized so the object can be assigned in the Unity inspector; Setup passes it to the
		/// view factory as the object the store controller is created on.
		/// </summary>
		[SerializeField]
		GameObject _shoppingCenterGameObject;
		
		/// <summary>
		/// Set once in Setup and cleared at the end of CleanUp.
		/// </summary>
		IClothingStoreController storeController;

		public BoysClothingStoreContext() : base()
		{
		}

		protected override void OnSetupBindings()
		{
			// Runs the base bindings first; IViewFactory is resolved right after and is not bound
			// in this method.
			base.OnSetupBindings();

			IViewFactory viewFactory = Container.Resolve<IViewFactory>();
			Container.Bind<IUserDataService>().To<UserDataService>().AsSingleton();
			
			// Bind services.
			Container.Bind<IQualityService>().To<QualityService>().AsSingleton();
			// Bindings marked AsSingleton are the shared services; those without it, such as
			// models, views and per-item types, keep the container's default lifetime.
			Container.Bind<IStoreAssetService>().To<StoreAssetService>().AsSingleton();
			Container.Bind<IStoreImageService>().To<StoreImageService>().AsSingleton();
			Container.Bind<IStoreAudioService>().To<StoreAudioService>().AsSingleton();
			Container.Bind<IStoreModalService>().To<ClothingModalService>().AsSingleton(); 

			Container.Bind<IStoreWebServicesProvider>().To<ClothingWebServicesProvider>().AsSingleton();
			// The same concrete class backs both the general store interface and the clothing one,
			// and each interface must be bound for code asking for either to resolve.
			Container.Bind<IClothingWebServicesProvider>().To<ClothingWebServicesProvider>().AsSingleton();			
			Container.Bind<IClothingAnalyticsService>().To<BoysClothingAnalyticsService>().AsSingleton();
			// The boy analytics service is bound under both analytics interfaces, and CleanUp
			// resolves and cleans it through each.
			Container.Bind<Store.Interface.IStoreAnalyticsService>().To<BoysClothingAnalyticsService>().AsSingleton();
			Container.Bind<IStoreAPIService>().To<ClothingAPIService>().AsSingleton();
			Container.Bind<IClothingAPIService>().To<ClothingAPIService>().AsSingleton();
			Container.Bind<CYDAVIK.Store.Interface.IInputManager>().To<CYDAVIK.Store.InputManager>().AsSingleton();			

			// Bind Factories
			Container.Bind<Store.IOC.Interface.IButtonFactory>().To<Store.IOC.ButtonFactory>().AsSingleton();			
			Container.Bind<IClothingCartTicketFactory>().To<ClothingCartTicketFactory>().AsSingleton();
			Container.Bind<IStoreCategoryFactory>().To<StoreCategoryFactory>().AsSingleton();
			Container.Bind<IStoreModalDataFactory>().To<StoreModalDataFactory>().AsSingleton();
			Container.Bind<Store.Interface.IItemFactory>().To<Store.ItemFactory>().AsSingleton();
			Container.Bind<Store.Interface.IItemVariantSelectorFactory>().To<Store.IOC.ItemVariantSelectorFactory>().AsSingleton();
			Container.Bind<Store.IOC.Interface.IScrollFactory>().To<ItemScrollFactory>().AsSingleton();
			
			// Bind Constants
			Container.Bind<Store.Interface.IStoreConstants>().To<BoysClothingStoreConstants>().AsSingleton();
			// BoysClothingStoreConstants answers for the store, clothing and boy constants
			// interfaces, so the boy values reach code that asks for any of the three.
			Container.Bind<IClothingStoreConstants>().To<BoysClothingStoreConstants>().AsSingleton();
			Container.Bind<IBoysClothingStoreConstants>().To<BoysClothingStoreConstants>().AsSingleton();
			Container.Bind<IClothingEndpoints>().To<ClothingEndpoints>().AsSingleton();
			Container.Bind<IStoreConfig>().To<StoreConfig>().AsSingleton();

			// Bind controllers.
			Container.Bind<IClothingStoreController>().To<BoysClothingStoreController>().AsSingleton();		
			
			//Bind models.
			Container.Bind<Store.Interface.IStoreModel>().To<Store.StoreModel>();

			// Bind views.
			Container.Bind<IClothingStoreView>().To<BoysClothingStoreView>();
			//boy category
			Container.Bind<IGenericCategoriesController>().To<BoysClothingCategoriesController>().AsSingleton();
			Container.Bind<Store.Interface.ICategoriesModel>().To<Store.CategoriesModel>();
			Container.Bind<IBoysClothingCategoriesView>().To<BoysClothingCategoriesView>();
			Container.Bind<IGenericCategoryController>().To<GenericCategoryController>();
			Container.Bind<IGenericCategoryView>().To<GenericCategoryView>();
			//boy items
			Container.Bind<IGenericItemsController>().To<BoysClothingItemsController>().AsSingleton();
			Container.Bind<Store.Interface.IItemsModel>().To<Store.ItemsModel>();
			Container.Bind<IGenericItemsView>().To<BoysClothingItemsView>();
			Container.Bind<Store.Interface.IItem>().To<Store.Item>();
			Container.Bind<Store.Interface.IItemSku>().To<Store.ItemSku>();
			Container.Bind<Store.Interface.IItemVariantSelector>().To<ItemSwatchSelector>();
			Container.Bind<Store.IOC.Interface.IScrollController>().To<ClothingItemScrollController>();
			//boy cart
			Container.Bind<IGenericCartController>().To<BoysClothingCartController>().AsSingleton();
			Container.Bind<Store.Interface.ICartModel>().To<ClothingCartModel>();
			Container.Bind<IClothingCartView>().To<BoysClothingCartView>();
			Container.Bind<IClothingCartTicketController>().To<ClothingCartTicketController>();
			Container.Bind<IClothingCartTicketView>().To<ClothingCartTicketView>();
			Container.Bind<Store.IOC.Interface.IButtonEvents>().To<Store.IOC.ButtonEvents>();
			Container.Bind<IItemOwnedModalData>().To<ItemOwnedModalData>();
			Container.Bind<Store.IOC.Interface.IAssetManifest>().To<AssetManifest>();
			Container.Bind<IExtendedView>().To<ExtendedView>();

			// Each Link pairs a controller interface with the view interface bound above, for the
			// view factory to use when it creates that controller.
			viewFactory.Link<IClothingStoreController, IClothingStoreView>();
			viewFactory.Link<IGenericCategoriesController, IBoysClothingCategoriesView>();
			viewFactory.Link<IGenericCategoryController, IGenericCategoryView>();
			viewFactory.Link<IGenericItemsController, IGenericItemsView>();
			viewFactory.Link<IGenericCartController, IClothingCartView>();
			viewFactory.Link<IClothingCartTicketController, IClothingCartTicketView>();
		}

		/// <summary>
		/// Setup runs after the base start logic; it resolves types bound in OnSetupBindings, so
		/// those bindings must exist by then.
		/// </summary>
		protected override void OnStart()
		{
			base.OnStart();

			Setup();
		}

		void Setup()
		{
			IViewFactory viewFactory = Container.Resolve<IViewFactory>();

			// Created through the view factory on the shopping center object, using the
			// controller-view link registered for IClothingStoreController.
			storeController = viewFactory.Create<IClothingStoreController>(_shoppingCenterGameObject);

			// SetupComplete has no body, so nothing else happens after the controller is created.
			SetupComplete();
		}

		void SetupComplete()
		{

		}

		protected override void OnDestroyed()
		{
			// Base teardown runs before the services are cleaned.
			base.OnDestroyed();

			CleanUp();
		}
		
		void CleanUp() 
		{
			// Each block resolves a binding and calls its CleanUp. A bound service that needs
			// releasing must be added to this list, because the quality and user data services,
			// the cart ticket factory and the variant selector factory are not resolved here.
			IClothingWebServicesProvider webServicesProvider = Container.Resolve<IClothingWebServicesProvider>();
			webServicesProvider.CleanUp();
			webServicesProvider = null;

			Store.Interface.IStoreAnalyticsService analyticsService = Container.Resolve<Store.Interface.IStoreAnalyticsService>();
			analyticsService.CleanUp();
			analyticsService = null;

			IClothingAnalyticsService genericClothingAnalyticsService = Container.Resolve<IClothingAnalyticsService>();
			genericClothingAnalyticsService.CleanUp();
			genericClothingAnalyticsService = null;

			IStoreAudioService audioService = Container.Resolve<IStoreAudioService>();
			audioService.CleanUp();
			audioService = null;

			IStoreImageService imageService = Container.Resolve<IStoreImageService>();
			imageService.CleanUp();
			imageService = null;

			IStoreAssetService assetService = Container.Resolve<IStoreAssetService>();
			assetService.CleanUp();
			assetService = null;

			Store.Interface.IInputManager inputManaager = Container.Resolve<Store.Interface.IInputManager>();
			inputManaager.CleanUp();
			inputManaager = null;

			IStoreModalService modalService = Container.Resolve<IStoreModalService>();
			modalService.CleanUp();
			modalService = null;

			IStoreAPIService storeAPIService = Container.Resolve<IStoreAPIService>();
			storeAPIService.CleanUp();
			storeAPIService = null;

			IClothingAPIService clothingAPIService = Container.Resolve<IClothingAPIService>();
			clothingAPIService.CleanUp();
			clothingAPIService = null;
			
			// Factories
			IStoreCategoryFactory storeCategoryFactory = Container.Resolve<IStoreCategoryFactory>();
			storeCategoryFactory.CleanUp();
			storeCategoryFactory = null;

			Store.Interface.IItemFactory itemFactory= Container.Resolve<Store.Interface.IItemFactory>();
			itemFactory.CleanUp();
			itemFactory = null;

			Store.IOC.Interface.IButtonFactory buttonFactory = Container.Resolve<Store.IOC.Interface.IButtonFactory>();
			buttonFactory.CleanUp();
			buttonFactory = null;

			Store.IOC.Interface.IScrollFactory scrollFactory = Container.Resolve<Store.IOC.Interface.IScrollFactory>();
			scrollFactory.CleanUp();
			scrollFactory = null;

			IStoreModalDataFactory storeModalDataFactory = Container.Resolve<IStoreModalDataFactory>();
			storeModalDataFactory.CleanUp();
			storeModalDataFactory = null;

			// Constants
			Store.Interface.IStoreConstants storeConstants = Container.Resolve<IClothingStoreConstants>();
			storeConstants.CleanUp();
			storeConstants = null;

			// The constants class is bound under three interfaces, and CleanUp is called through
			// each of them.
			IClothingStoreConstants constants = Container.Resolve<IClothingStoreConstants>();
			constants.CleanUp();
			constants = null;
			
			IBoysClothingStoreConstants boyConstants = Container.Resolve<IBoysClothingStoreConstants>();
			boyConstants.CleanUp();
			boyConstants = null;

			IClothingEndpoints clothingEndpoints = Container.Resolve<IClothingEndpoints>();
			clothingEndpoints.CleanUp();
			clothingEndpoints = null;

			IStoreConfig storeConfig = Container.Resolve<IStoreConfig>();
			storeConfig.CleanUp();
			storeConfig = null;

			// The controller reference is dropped last, after the resolved services have been
			// cleaned.
			storeController = null;
		}
	}
}
