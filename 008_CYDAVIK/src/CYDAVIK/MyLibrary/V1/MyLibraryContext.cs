/*
 * Sets up dependency injection for the library screen and runs its lifetime. OnSetupBindings maps
 * each library interface to its concrete type and links each view controller interface to its view
 * interface in the view factory. The library model and the web, API, audio and analytics services
 * are bound as singletons. OnStart has the factory build the main view controller on the
 * serialized target and hides the shared background. OnDestroyed shows the background again and
 * cleans up that controller. Models elsewhere reach this container through
 * Context.GetContext<MyLibraryContext>().
 */
using UnityEngine;
using CYDAVIK.MyLibrary.V1.DataProviders;
using CYDAVIK.MyLibrary.V1.DataProviders.Interfaces;
using CYDAVIK.MyLibrary.V1.ItemMutators;
using CYDAVIK.MyLibrary.V1.ItemMutators.Interfaces;
using CYDAVIK.MyLibrary.V1.Models;
using CYDAVIK.MyLibrary.V1.Models.Interfaces;
using CYDAVIK.MyLibrary.V1.Services;
using CYDAVIK.MyLibrary.V1.Services.Interfaces;
using CYDAVIK.IOC.V1;
using CYDAVIK.MyLibrary.V1.ViewControllers;
using CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces;
using CYDAVIK.UIComponents.PooledScrollRect.V1.Core;
using CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces;
using CYDAVIK.UIServices.V1.Interfaces;

namespace CYDAVIK.MyLibrary.V1
{
    public class MyLibraryContext : SharedContext
    {
        /// <summary>
        /// Scene object the main view controller is created on, assigned in the Inspector.
        /// </summary>
        [SerializeField]
        private GameObject _controllerViewTarget;
        /// <summary>
        /// Created in Setup and released in CleanUp, so destruction expects Setup to have run
        /// first.
        /// </summary>
        private IMyLibraryViewController _mainViewController;

        protected override void OnSetupBindings()
        {
            // IViewFactory is resolved before any binding below, so it has to come from the base
            // bindings.
            base.OnSetupBindings();

            var factory = Container.Resolve<IViewFactory>();

            // general bindings
            Container.Bind<IPooledScrollRect>().To<PooledScrollRect>();
            // The item mutators are bound here next to the pooled scroll rect; none of the code
            // shown here resolves them.
            Container.Bind<ICategoryCollectionItemMutator>().To<CategoryCollectionItemMutator>();
            Container.Bind<IBookCollectionItemMutator>().To<BookCollectionItemMutator>();

            // view bindings
            Container.Bind<IMyLibraryViewController>().To<MyLibraryViewController>();
            Container.Bind<IMyLibraryView>().To<MyLibraryView>();

            Container.Bind<IHeaderViewController>().To<HeaderViewController>();
            Container.Bind<IHeaderView>().To<HeaderView>();

            Container.Bind<ICategoryButtonViewController>().To<CategoryButtonViewController>();
            Container.Bind<ICategoryButtonView>().To<CategoryButtonView>();

            Container.Bind<IBookSelectorViewController>().To<BookSelectorViewController>();
            Container.Bind<IBookSelectorView>().To<BookSelectorView>();

            Container.Bind<ICategoryRowViewController>().To<CategoryRowViewController>();
            Container.Bind<ICategoryRowView>().To<CategoryRowView>();

            Container.Bind<IBookRowViewController>().To<BookRowViewController>();
            Container.Bind<IBookRowView>().To<BookRowView>();

            Container.Bind<IBookItemViewController>().To<BookItemViewController>();
            Container.Bind<IBookItemView>().To<BookItemView>();

            // models bindings
            Container.Bind<ILibraryModel>().To<LibraryModel>().AsSingleton();
            // Unlike the library model above and the four services below, the user info, item
            // models and list providers are bound without AsSingleton. The models resolve them
            // again on each Populate.
            Container.Bind<IUserInfo>().To<UserInfo>();

            // Category and Book are resolved once per category key and once per book while
            // payloads are copied into models.
            Container.Bind<ICategory>().To<Category>(); // Category is referring to the class, not the interface
            Container.Bind<IBookShelf>().To<BookShelf>();
            Container.Bind<IBook>().To<Book>(); // Book is referring to the class, not the interface

            // BookShelfList and BookList back the shelf and book lists that LibraryModel and
            // BookShelf fill.
            Container.Bind<IListDataProvider<IBookShelf>>().To<BookShelfList>();
            Container.Bind<IListDataProvider<IBook>>().To<BookList>();

            Container.Bind<IWebServicesProviderWithCancel>().To<WebServicesProviderWithCancel>().AsSingleton();
            Container.Bind<IMyLibraryAPIService>().To<MyLibraryAPIService>().AsSingleton();
            Container.Bind<IMyLibraryAudioService>().To<MyLibraryAudioService>().AsSingleton();
            Container.Bind<IMyLibraryAnalyticsService>().To<MyLibraryAnalyticsService>().AsSingleton();

            // link up views
            factory.Link<IMyLibraryViewController, IMyLibraryView>();
            factory.Link<IHeaderViewController, IHeaderView>();
            factory.Link<ICategoryButtonViewController, ICategoryButtonView>();
            factory.Link<IBookSelectorViewController, IBookSelectorView>();
            factory.Link<ICategoryRowViewController, ICategoryRowView>();
            factory.Link<IBookRowViewController, IBookRowView>();
            factory.Link<IBookItemViewController, IBookItemView>();
        }

        protected override void OnStart()
        {
            base.OnStart();
            Setup();
        }

        private void Setup()
        {
            var factory = Container.Resolve<IViewFactory>();
            // The controller is kept so that CleanUp can release it when the context is destroyed.
            _mainViewController = factory.Create<IMyLibraryViewController>(_controllerViewTarget);
            // The shared background stays hidden while the library is open and is shown again in
            // CleanUp; both steps are skipped when no BackgroundHandler instance exists.
            if (BackgroundHandler.instance != null) {
                BackgroundHandler.instance.gameObject.SetActive(false);
            }
        }

        protected override void OnDestroyed()
        {
            base.OnDestroyed();
            CleanUp();
        }

        private void CleanUp()
        {
            if (BackgroundHandler.instance != null) {
                BackgroundHandler.instance.gameObject.SetActive(true);
            }
            // Called after the background is restored, so the background comes back even though
            // this controller is released last.
            _mainViewController.Cleanup();
        }
    }
}
