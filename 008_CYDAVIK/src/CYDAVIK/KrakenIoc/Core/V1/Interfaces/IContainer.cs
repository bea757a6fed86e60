using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.KrakenIoc.Core.V1.Interfaces
{
    /// <summary>
    /// Bindings from a type (and an optional category) to the class that is built for it. A
    /// lookup tries this container, then the containers it inherits, then the global bindings.
    /// </summary>
    public interface IContainer
    {
        IInjector Injector { get; }

        IBinding Bind<T>(string category = null);

        /// <summary>
        /// Binds for every container; the global singletons are shared by all of them.
        /// </summary>
        IBinding BindGlobal<T>(string category = null);

        T Resolve<T>(string category = null);

        /// <summary>
        /// A component type is looked up on the GameObject, added to it when missing, then
        /// injected.
        /// </summary>
        T Resolve<T>(GameObject gameObject, string category = null);

        object Resolve(Type type, string category = null);

        object Resolve(Type type, GameObject gameObject, string category = null);

        bool HasBindingFor(Type type);

        List<Type> GetBindedTypes();
    }
}
