/*
 * Builds the store's IoC container through a Context component and checks its bindings: singletons
 * resolve to the same object, transient bindings to new objects, and unbound interfaces throw. The
 * first test also follows one category from its factory through injected buttons to a tap. It
 * shows that the input manager the category uses is the container's singleton.
 */
using CYDAVIK.IOC.V1;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.Store;
using CYDAVIK.Store.Interface;
using CYDAVIK.Store.IOC;
using CYDAVIK.Store.IOC.Interface;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace CYDAVIK.Tests.Ioc
{
    /// <summary>
    /// A store scene's context: the shared bindings, then the store's input manager, category and
    /// button factories as the store contexts bind them.
    /// </summary>
    public class StoreTestContext : SharedContext
    {
        protected override void OnSetupBindings()
        {
            // Calling base first keeps SharedContext's bindings. IButtonEvents and ICategory are
            // transient, while the factories and the input manager are singletons.
            base.OnSetupBindings();
            Container.Bind<IInputManager>().To<InputManager>().AsSingleton();
            Container.Bind<IButtonFactory>().To<ButtonFactory>().AsSingleton();
            Container.Bind<IButtonEvents>().To<ButtonEvents>();
            Container.Bind<ICategoryFactory>().To<CategoryFactory>().AsSingleton();
            Container.Bind<ICategory>().To<Category>();
        }
    }

    public class ContainerTests
    {
        public ContainerTests() { EngineLoop.Reset(); }

        /// <summary>
        /// The cast needs the IButtonEvents to be a Component, as ButtonEvents on a GameObject is.
        /// </summary>
        static void Click(IButtonEvents button) => App.Tap(((Component)button).gameObject);

        [Fact]
        public void StoreCategoryIsBuiltByItsPrivateFactoryAndSharesTheInputManager()
        {
            // Adding the context component sets up its bindings, so the container can be used at
            // once.
            IContainer container = new GameObject("Store").AddComponent<StoreTestContext>().Container;
            Assert.Same(container.Resolve<ICategoryFactory>(), container.Resolve<ICategoryFactory>());

            ICategory category = container.Resolve<ICategoryFactory>().Create();
            GameObject normalObject = new GameObject("normal");
            category.ButtonNormal = container.Resolve<IButtonFactory>().Create(normalObject);
            category.ButtonSelected = container.Resolve<IButtonFactory>().Create(new GameObject("selected"));
            // Create attaches ButtonEvents to the given object, so the category's normal button is
            // that object's component.
            Assert.Same(normalObject.GetComponent<ButtonEvents>(), category.ButtonNormal);
            int selections = 0;
            category.OnSelected += c => selections++;

            // The category's injected input manager is the container's singleton: while it holds a
            // process, taps are ignored.
            container.Resolve<IInputManager>().ProcessSet("buying");
            Click(category.ButtonNormal);
            Assert.Equal(0, selections);

            container.Resolve<IInputManager>().ProcessRelease("buying");
            Click(category.ButtonNormal);
            Assert.Equal(1, selections);
            // A selection hides the normal button's object and shows the selected one.
            Assert.False(normalObject.activeSelf);
            Assert.True(category.ButtonSelected.AttachedGameObject.activeSelf);
        }

        [Fact]
        public void TransientBindingsGiveNewInstancesAndUnboundInterfacesFail()
        {
            IContainer container = new GameObject("Store").AddComponent<StoreTestContext>().Container;
            ICategoryFactory factory = container.Resolve<ICategoryFactory>();

            Assert.NotSame(factory.Create(), factory.Create());
            // The container resolves itself, while IItemFactory, which StoreTestContext never
            // binds, throws InvalidOperationException.
            Assert.Same(container, container.Resolve<IContainer>());
            Assert.Throws<System.InvalidOperationException>(() => container.Resolve<IItemFactory>());
        }
    }
}
