/*
 * Checks KrakenIoc contexts. A global binding made in one context's container is resolved through
 * another's, and a context that inherits StoreTestContext adds that context to its own GameObject
 * and shares its singletons. Lifecycle hooks are recorded in Steps so the order of OnStart and
 * OnDestroyed can be checked against EngineLoop frames.
 */
using System.Collections.Generic;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.LearningPath.V2;
using CYDAVIK.Store.Interface;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Ioc
{
    /// <summary>
    /// Binds the command dispatcher for every container, as the core context does.
    /// </summary>
    public class GlobalDispatcherContext : Context
    {
        protected override void OnSetupBindings()
        {
            base.OnSetupBindings();
            // BindGlobal makes this singleton visible to every container, so a store context
            // created later resolves the same dispatcher.
            Container.BindGlobal<ICommandDispatcher>(null).To<CommandDispatcher>().AsSingleton();
        }
    }

    /// <summary>
    /// Inherits the store bindings, as the assessment screens inherit the assessment context.
    /// </summary>
    public class InheritingContext : Context
    {
        public readonly List<string> Steps = new List<string>();

        protected override void OnSetupBindings()
        {
            base.OnSetupBindings();
            // Inherit adds a StoreTestContext on this GameObject, and its bindings then resolve
            // through this context's container.
            Inherit<StoreTestContext>();
        }

        protected override void OnStart() { Steps.Add("start"); }

        protected override void OnDestroyed() { Steps.Add("destroyed"); }
    }

    public class ContextTests
    {
        public ContextTests() { EngineLoop.Reset(); }

        [Fact]
        public void GlobalDispatcherIsSharedAndDeliversByCommandType()
        {
            // The global context must exist before the store context resolves the dispatcher.
            new GameObject("Core").AddComponent<GlobalDispatcherContext>();
            ICommandDispatcher dispatcher = new GameObject("Store").AddComponent<StoreTestContext>().Container.Resolve<ICommandDispatcher>();
            Assert.Same(Context.GetContext<GlobalDispatcherContext>().Container.Resolve<ICommandDispatcher>(), dispatcher);

            List<string> heard = new List<string>();
            System.Action<PopupShownSignal> onShown = c => heard.Add("shown");
            dispatcher.AddListener(onShown);
            // Listeners are keyed by command type. The ICommand listener hears every command and
            // is called after the PopupShownSignal one, giving shown then PopupShownSignal. After
            // removal, only the ICommand listener hears the third dispatch.
            dispatcher.AddListener<ICommand>(c => heard.Add(c.GetType().Name));

            dispatcher.Dispatch(new PopupShownSignal());
            dispatcher.Dispatch(new PopupHiddenSignal());
            dispatcher.RemoveListener(onShown);
            dispatcher.Dispatch(new PopupShownSignal());

            Assert.Equal(new[] { "shown", "PopupShownSignal", "PopupHiddenSignal", "PopupShownSignal" }, heard);
        }

        [Fact]
        public void InheritedContextIsAddedFoundAndLeftBehindOnDestroy()
        {
            GameObject host = new GameObject("Assessment");
            InheritingContext context = host.AddComponent<InheritingContext>();
            StoreTestContext inherited = Context.GetContext<StoreTestContext>();

            Assert.Same(host, inherited.gameObject);
            Assert.Same(inherited.Container.Resolve<IInputManager>(), context.Container.Resolve<IInputManager>());
            Assert.Same(context, Context.GetContext(typeof(InheritingContext)));

            // OnStart runs on the first frame and Destroy takes effect at the next. Both frames
            // are needed before Steps reads start then destroyed and GetContext returns null.
            EngineLoop.RunFrame();
            Object.Destroy(context);
            EngineLoop.RunFrame();
            Assert.Equal(new[] { "start", "destroyed" }, context.Steps);
            Assert.Null(Context.GetContext<InheritingContext>());
        }
    }
}
