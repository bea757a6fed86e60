/*
 * Sets up a KrakenIoc context that binds both the older CYDAVIK.IOC.V1.UI view factory and
 * injector and the newer UIServices.V1 ones as singletons, so each interface resolves to one
 * shared instance per container.
 */
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;


namespace CYDAVIK.IOC.V1
{
    public class SharedContext : Context
    {
		public SharedContext () : base ()
		{
		}

        protected override void OnSetupBindings()
        {
            // The base context's bindings are registered before the UI bindings are added.
            base.OnSetupBindings();

            // Old UI System.
            Container.Bind<UI.IViewFactory>().To<UI.ViewFactory>().AsSingleton();
            Container.Bind<UI.IViewInjector>().To<UI.ViewInjector>().AsSingleton();

            // New UI System
            Container.Bind<UIServices.V1.Interfaces.IViewFactory>().To<UIServices.V1.Core.ViewFactory>().AsSingleton();
            Container.Bind<UIServices.V1.Interfaces.IViewInjector>().To<UIServices.V1.Core.ViewInjector>().AsSingleton();
        }
    }
}
