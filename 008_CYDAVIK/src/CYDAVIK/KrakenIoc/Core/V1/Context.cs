using System;
using System.Collections.Generic;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using UnityEngine;

namespace CYDAVIK.KrakenIoc.Core.V1
{
    /// <summary>
    /// A scene's scope of bindings. On Awake it makes its container, registers itself for
    /// GetContext and runs OnSetupBindings (subclasses call the base first); Start runs OnStart,
    /// OnDestroy runs OnDestroyed, disposes the container's singletons and then unregisters the context.
    /// </summary>
    public class Context : MonoBehaviour, IContext
    {
        private static readonly List<Context> _contexts = new List<Context>();

        public IContainer Container { get; private set; }

        /// <summary>
        /// The live context of the given class (one of that exact class first, else a subclass),
        /// or null when there is none.
        /// </summary>
        public static T GetContext<T>() where T : Context
        {
            return (T) GetContext(typeof(T));
        }

        public static IContext GetContext(Type contextType)
        {
            Context found = null;
            foreach (Context context in _contexts)
            {
                if (context == null || !contextType.IsInstanceOfType(context))
                {
                    continue;
                }
                if (context.GetType() == contextType)
                {
                    return context;
                }
                found = found ?? context;
            }
            return found;
        }

        protected virtual void Awake()
        {
            Container = new Container();
            _contexts.Add(this);
            OnSetupBindings();
        }

        protected virtual void Start()
        {
            OnStart();
        }

        protected virtual void OnDestroy()
        {
            OnDestroyed();
            ((Container) Container).DisposeSingletons();
            _contexts.Remove(this);
        }

        protected virtual void OnSetupBindings()
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnDestroyed()
        {
        }

        /// <summary>
        /// Makes the bindings of the context T visible in this one, behind this context's own. T
        /// is the live one if there is one, else it is added next to this context (its own
        /// bindings are set up then, and GetContext finds it).
        /// </summary>
        protected void Inherit<T>() where T : Context
        {
            T inherited = GetContext<T>();
            if (inherited == null)
            {
                inherited = gameObject.AddComponent<T>();
            }
            ((Container) Container).Inherit(inherited.Container);
        }
    }
}
