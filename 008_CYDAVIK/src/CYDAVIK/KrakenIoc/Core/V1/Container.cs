using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using UnityEngine;

namespace CYDAVIK.KrakenIoc.Core.V1
{
    /// <summary>
    /// Builds the classes bound to types. A lookup tries this container's bindings, then those of
    /// the containers it inherits, then the global ones; a binding keyed by a category falls back
    /// to the plain binding of the type. An instance is always built and injected by the container
    /// that owns its binding, so a singleton is one instance for that whole container.
    /// </summary>
    public class Container : IContainer
    {
        private static Container _global;

        private readonly Dictionary<Type, Dictionary<string, Binding>> _bindings = new Dictionary<Type, Dictionary<string, Binding>>();
        private readonly List<Type> _bindedTypes = new List<Type>();
        private readonly List<Container> _inheritedContainers = new List<Container>();

        /// <summary>
        /// Bindings being built right now, to report a cycle instead of overflowing the stack.
        /// </summary>
        private readonly HashSet<Binding> _building = new HashSet<Binding>();

        /// <summary>
        /// The components this container added to GameObjects (destroyed ones are dropped).
        /// </summary>
        private readonly HashSet<Component> _addedComponents = new HashSet<Component>();

        public IInjector Injector { get; private set; }

        /// <summary>
        /// Holds the bindings made with BindGlobal, which every container falls back to.
        /// </summary>
        private static Container Global
        {
            get { return _global ?? (_global = new Container()); }
        }

        public Container()
        {
            Injector = new Injector(this);
        }

        public IBinding Bind<T>(string category = null)
        {
            return AddBinding(typeof(T), category);
        }

        public IBinding BindGlobal<T>(string category = null)
        {
            return Global.AddBinding(typeof(T), category);
        }

        /// <summary>
        /// Makes the bindings of another container visible here, after this container's own.
        /// </summary>
        public void Inherit(IContainer container)
        {
            Container inherited = container as Container;
            if (inherited != null && inherited != this && !_inheritedContainers.Contains(inherited))
            {
                _inheritedContainers.Add(inherited);
            }
        }

        /// <summary>
        /// Disposes the singletons this container's own bindings built (the services that listen on
        /// the shared dispatcher take their listeners off in Dispose), when its context goes.
        /// </summary>
        public void DisposeSingletons()
        {
            foreach (IDisposable instance in _bindings.Values.SelectMany(b => b.Values).Where(b => b.IsSingleton)
                .Select(b => b.Instance).OfType<IDisposable>().Where(i => !(i is UnityEngine.Object)).Distinct().ToList())
            {
                instance.Dispose();
            }
        }

        public T Resolve<T>(string category = null)
        {
            return (T) Resolve(typeof(T), null, category);
        }

        public T Resolve<T>(GameObject gameObject, string category = null)
        {
            return (T) Resolve(typeof(T), gameObject, category);
        }

        public object Resolve(Type type, string category = null)
        {
            return Resolve(type, null, category);
        }

        public object Resolve(Type type, GameObject gameObject, string category = null)
        {
            if (type == typeof(IContainer) || type == typeof(Container))
            {
                return this;
            }

            Binding binding = FindBinding(type, category);
            if (binding != null)
            {
                return binding.Owner.Build(binding.ImplementationType, gameObject, binding);
            }

            if (!IsBuildable(type))
            {
                throw new InvalidOperationException(string.Format("Container: no binding for {0} (category '{1}')", type, category));
            }

            return Build(type, gameObject, null);
        }

        public bool HasBindingFor(Type type)
        {
            return GetBindedTypes().Contains(type);
        }

        public List<Type> GetBindedTypes()
        {
            List<Type> types = new List<Type>();
            foreach (Container container in Chain())
            {
                types.AddRange(container._bindedTypes.Where(t => !types.Contains(t)));
            }
            return types;
        }

        private Binding AddBinding(Type type, string category)
        {
            Binding binding = new Binding(this, type, category);
            if (!_bindings.ContainsKey(type))
            {
                _bindings.Add(type, new Dictionary<string, Binding>());
                _bindedTypes.Add(type);
            }
            // Binding a type and category again replaces the earlier binding.
            _bindings[type][binding.Category] = binding;
            return binding;
        }

        /// <summary>
        /// This container, the inherited ones (depth first) and last the global one.
        /// </summary>
        private List<Container> Chain()
        {
            List<Container> chain = new List<Container>();
            AddToChain(chain);
            if (!chain.Contains(Global))
            {
                chain.Add(Global);
            }
            return chain;
        }

        private void AddToChain(List<Container> chain)
        {
            if (chain.Contains(this))
            {
                return;
            }
            chain.Add(this);
            foreach (Container inherited in _inheritedContainers)
            {
                inherited.AddToChain(chain);
            }
        }

        private Binding FindBinding(Type type, string category)
        {
            category = category ?? string.Empty;
            List<Container> chain = Chain();
            Binding binding = FindBinding(chain, type, category);
            if (binding == null && category.Length > 0)
            {
                binding = FindBinding(chain, type, string.Empty);
            }
            return binding;
        }

        private static Binding FindBinding(List<Container> chain, Type type, string category)
        {
            foreach (Container container in chain)
            {
                Dictionary<string, Binding> byCategory;
                Binding binding;
                if (container._bindings.TryGetValue(type, out byCategory) && byCategory.TryGetValue(category, out binding))
                {
                    return binding;
                }
            }
            return null;
        }

        private object Build(Type implementationType, GameObject gameObject, Binding binding)
        {
            if (binding != null && binding.IsSingleton && IsAlive(binding.Instance))
            {
                return binding.Instance;
            }

            if (binding != null && !_building.Add(binding))
            {
                throw new InvalidOperationException(string.Format("Container: circular dependency while building {0}", implementationType));
            }

            try
            {
                object instance;
                if (typeof(Component).IsAssignableFrom(implementationType))
                {
                    // A component lives on a GameObject: the one given, else a new one named after
                    // the class. One already on the GameObject (from a prefab) is used as it is; one
                    // this container added before is not: each build is a new instance, and an earlier
                    // one may be destroyed already but still there until the end of the frame.
                    GameObject target = gameObject != null ? gameObject : new GameObject(implementationType.Name);
                    _addedComponents.RemoveWhere(c => c == null);
                    Component component = target.GetComponents(implementationType).FirstOrDefault(c => !_addedComponents.Contains(c));
                    if (component == null)
                    {
                        component = target.AddComponent(implementationType);
                        _addedComponents.Add(component);
                    }
                    instance = component;
                }
                else
                {
                    instance = Construct(implementationType);
                }

                // Kept before injection, so that fields pointing back at this singleton get it.
                if (binding != null && binding.IsSingleton)
                {
                    binding.Instance = instance;
                }

                Injector.Inject(instance);
                return instance;
            }
            finally
            {
                if (binding != null)
                {
                    _building.Remove(binding);
                }
            }
        }

        /// <summary>
        /// Calls the constructor (public or not) with the most parameters that this container can
        /// all supply; a parameter it cannot supply may still take its default value.
        /// </summary>
        private object Construct(Type type)
        {
            ConstructorInfo constructor = type
                .GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => CanResolve(p.ParameterType) || p.HasDefaultValue));

            if (constructor == null)
            {
                if (type.IsValueType)
                {
                    return Activator.CreateInstance(type);
                }
                throw new InvalidOperationException(string.Format("Container: no constructor of {0} can be called", type));
            }

            object[] arguments = constructor.GetParameters()
                .Select(p => CanResolve(p.ParameterType) ? Resolve(p.ParameterType) : p.DefaultValue)
                .ToArray();

            try
            {
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException exception)
            {
                ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
                throw;
            }
        }

        /// <summary>
        /// A constructor parameter is supplied only from a binding, or with this container.
        /// </summary>
        private bool CanResolve(Type type)
        {
            return type == typeof(IContainer) || type == typeof(Container) || FindBinding(type, null) != null;
        }

        /// <summary>
        /// An unbound type asked for by name can still be built when it is a plain class.
        /// </summary>
        private static bool IsBuildable(Type type)
        {
            return type.IsClass && !type.IsAbstract && type != typeof(string) && !typeof(Delegate).IsAssignableFrom(type)
                && !type.ContainsGenericParameters;
        }

        private static bool IsAlive(object instance)
        {
            UnityEngine.Object unityObject = instance as UnityEngine.Object;
            return instance != null && (ReferenceEquals(unityObject, null) || unityObject != null);
        }
    }
}
