/*
 * Builds legacy views and their controllers from registered bindings. Link pairs a controller type
 * with a view type, and BindViewFromBundle or BindViewFromResources say where that view type's
 * prefab comes from for each category. Create follows the link and instantiates the prefab, or an
 * empty object when none is bound. It then resolves the view from the container on that object,
 * lets the injector fill its attributed members, calls Init, and finally resolves the controller
 * and hands it the view. The inject-config table maps attribute keys to replacement paths, which
 * ViewInjector reads back during injection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using CYDAVIK.IOC.V1.Assets;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

using UnityEngine;

namespace CYDAVIK.IOC.V1.UI
{
    [Obsolete("Relocated to CYDAVIK.UIServices.V1.Core.ViewFactory. When transitioning, update all usages within a context.")]
    public class ViewFactory : IViewFactory
    {
        private readonly global::CYDAVIK.IOC.V1.Assets.IAssetFactory _assetFactory;
        private readonly global::CYDAVIK.IOC.V1.Assets.IAssetResolver _assetResolver;
        private readonly IViewInjector _viewInjector;

        private IContainer _container;

        /// <summary>
        /// Maps controller type to view type and is filled by Link; Create refuses any controller
        /// type that has no entry here.
        /// </summary>
        private readonly Dictionary<Type, Type> _linkedBindings = new Dictionary<Type, Type>();

        /// <summary>
        /// Maps view type, then view category, to a pair of bundle name (First) and asset path
        /// (Second).
        /// </summary>
        private readonly Dictionary<Type, Dictionary<string, Tuple<string, string>>> _bundleBindings =
                new Dictionary<Type, Dictionary<string, Tuple<string, string>>>();

        /// <summary>
        /// Maps view type, then view category, to a Resources path.
        /// </summary>
        private readonly Dictionary<Type, Dictionary<string, string>> _resourceBindings =
                new Dictionary<Type, Dictionary<string, string>>();

        /// <summary>
        /// Maps view type, then attribute key, to the path that replaces that key during injection.
        /// </summary>
        private readonly Dictionary<Type, Dictionary<string, string>> _viewConfigPaths =
                new Dictionary<Type, Dictionary<string, string>>();

        private ViewFactory(
                global::CYDAVIK.IOC.V1.Assets.IAssetFactory assetFactory,
                global::CYDAVIK.IOC.V1.Assets.IAssetResolver assetResolver,
                IViewInjector viewInjector,
                IContainer container)
        {
            _assetFactory = assetFactory;
            _assetResolver = assetResolver;
            _viewInjector = viewInjector;
            _container = container;
        }

        /// <summary>
        /// Entries are keyed by typeof(T) exactly, so Create finds this binding only when T is the
        /// same type given as J to Link. A null category is stored as empty, and a second call for
        /// the same type and category logs and then replaces the first.
        /// </summary>
        public void BindViewFromBundle<T>(string bundleName, string assetPath, string viewCategory = null) where T : IView
        {
            var concreteType = typeof(T);
            if (!_bundleBindings.ContainsKey(concreteType))
            {
                _bundleBindings.Add(concreteType, new Dictionary<string, Tuple<string, string>>());
            }

            viewCategory = viewCategory ?? string.Empty;

            if (!_bundleBindings[concreteType].ContainsKey(viewCategory))
            {
                _bundleBindings[concreteType].Add(viewCategory, null);
            }
            else
            {
                Debug.LogFormat(
                        "ViewFactory: Overriding bundle binding for {0},{1} with {2}:{3}",
                        concreteType,
                        viewCategory,
                        bundleName,
                        assetPath);
            }

            _bundleBindings[concreteType][viewCategory] = new Tuple<string, string>(bundleName, assetPath);
        }

        /// <summary>
        /// Follows the same rules as BindViewFromBundle: the key is the exact type, a null category
        /// is stored as empty, and a later binding replaces an earlier one.
        /// </summary>
        public void BindViewFromResources<T>(string resourcePath, string viewCategory = null) where T : IView
        {
            var concreteType = typeof(T);
            if (!_resourceBindings.ContainsKey(concreteType))
            {
                _resourceBindings.Add(concreteType, new Dictionary<string, string>());
            }

            viewCategory = viewCategory ?? string.Empty;

            if (!_resourceBindings[concreteType].ContainsKey(viewCategory))
            {
                _resourceBindings[concreteType].Add(viewCategory, null);
            }
            else
            {
                Debug.LogFormat(
                        "ViewFactory: Overriding resource binding for {0},{1} with {2}",
                        concreteType,
                        viewCategory,
                        resourcePath);
            }

            _resourceBindings[concreteType][viewCategory] = resourcePath;
        }

        public T Create<T>(string viewControllerCategory = null, string viewCategory = null) where T : IViewController
        {
            return (T) Create(typeof(T), viewControllerCategory, viewCategory);
        }

        /// <summary>
        /// The view source is chosen in a fixed order. A bundle binding for the linked view type
        /// and category wins over a resource binding, and with neither, an empty object named after
        /// the controller type is used. Example: after Link&lt;MenuController, IMenuView&gt;() and
        /// BindViewFromResources&lt;IMenuView&gt;("UI/Menu"), Create(typeof(MenuController)) with
        /// no categories finds category "" in the resource table and instantiates that prefab.
        /// </summary>
        public object Create(Type viewControllerType, string viewControllerCategory = null, string viewCategory = null)
        {
            // The bind methods store null categories as empty, so the lookup key is normalized the
            // same way.
            viewCategory = viewCategory ?? string.Empty;

            if (!_linkedBindings.ContainsKey(viewControllerType))
            {
                Debug.LogErrorFormat("ViewFactory: No linking found for type {0}", viewControllerType);

                return null;
            }

            GameObject gameObject = null;
            IViewController viewController = null;
            IView viewObject = null;

            var interfaceType = _linkedBindings[viewControllerType];

            if (_bundleBindings.ContainsKey(interfaceType) &&
                _bundleBindings[interfaceType].ContainsKey(viewCategory))
            {
                var bundleInfo = _bundleBindings[interfaceType][viewCategory];

                var prefab = _assetResolver.FromBundle<GameObject>(bundleInfo.First, bundleInfo.Second);

                // In this branch Instantiate is not given the container; the resource branch below
                // uses InstantiateInjected with it.
                gameObject = _assetFactory.Instantiate(prefab);

                // The view is resolved on the new object with the view category. Injection runs
                // before Init, so Init already sees its child and asset references. The controller
                // is set up last, so it receives a ready view.
                viewObject = (IView) _container.Resolve(interfaceType, gameObject, viewCategory);
                _viewInjector.Inject(this, interfaceType, viewObject);
                viewObject.Init();

                viewController = (IViewController) _container.Resolve(viewControllerType, viewControllerCategory);
                viewController.OnViewSetup(viewObject);

                return viewController;
            }

            if (_resourceBindings.ContainsKey(interfaceType) &&
                _resourceBindings[interfaceType].ContainsKey(viewCategory))
            {
                var resourcePath = _resourceBindings[interfaceType][viewCategory];

                var prefab = _assetResolver.FromResources<GameObject>(resourcePath);

                gameObject = _assetFactory.InstantiateInjected(_container, prefab);

                viewObject = (IView) _container.Resolve(interfaceType, gameObject, viewCategory);
                _viewInjector.Inject(this, interfaceType, viewObject);
                viewObject.Init();

                viewController = (IViewController) _container.Resolve(viewControllerType, viewControllerCategory);
                viewController.OnViewSetup(viewObject);

                return viewController;
            }

            // Fallback used when neither table has a prefab for this view type and category.
            gameObject = _assetFactory.InstantiateEmpty();

            gameObject.name = viewControllerType.Name;

            viewObject = (IView) _container.Resolve(interfaceType, gameObject, viewCategory);
            _viewInjector.Inject(this, interfaceType, viewObject);
            viewObject.Init();

            viewController = (IViewController) _container.Resolve(viewControllerType, viewControllerCategory);
            viewController.OnViewSetup(viewObject);

            return viewController;
        }

        /// <summary>
        /// Wraps a view that already exists, so nothing is instantiated and no Link is needed.
        /// Injection uses typeof(J), so inject-config entries are looked up under J and not under
        /// the view's runtime type.
        /// </summary>
        public T Create<T, J>(J view, string viewControllerCategory = null) where T : IViewController where J : IView
        {
            _viewInjector.Inject(this, typeof(J), view);
            view.Init();

            var viewController = _container.Resolve<T>(viewControllerCategory);
            viewController.OnViewSetup(view);

            return viewController;
        }

        /// <summary>
        /// Returns the type itself when the container binds it directly. Otherwise it returns the
        /// first bound type, in the container's list order, that the type can be assigned to, or
        /// else the type unchanged. Example: a concrete MenuView with only IMenuView bound yields
        /// IMenuView.
        /// </summary>
        public Type GetBindingTypeFromConcrete(Type concreteType)
        {
            if (_container.HasBindingFor(concreteType))
            {
                return concreteType;
            }

            var bindedTypes = _container.GetBindedTypes();
            for (var i = 0; i < bindedTypes.Count; i++)
            {
                if (bindedTypes[i].IsAssignableFrom(concreteType))
                {
                    return bindedTypes[i];
                }
            }

            return concreteType;
        }

        public T Create<T>(GameObject instance, string viewControllerCategory = null, string viewCategory = null) where T : IViewController
        {
            return (T) Create(typeof(T), instance, viewControllerCategory, viewCategory);
        }

        /// <summary>
        /// Attaches a controller to an existing object, as ViewInjector does for child controllers.
        /// No bundle or resource binding is consulted, and viewCategory reaches the container as
        /// given, without null being turned into empty.
        /// </summary>
        public object Create(Type viewControllerType, GameObject targetGameObject, string viewControllerCategory = null, string viewCategory = null)
        {
            if (!_linkedBindings.ContainsKey(viewControllerType))
            {
                Debug.LogErrorFormat("ViewFactory: No linking found for type {0}", viewControllerType);

                return null;
            }

            var interfaceType = _linkedBindings[viewControllerType];

            var viewObject = (IView) _container.Resolve(interfaceType, targetGameObject, viewCategory);
            _viewInjector.Inject(this, interfaceType, viewObject);
            viewObject.Init();

            var viewController = (IViewController) _container.Resolve(viewControllerType, viewControllerCategory);
            viewController.OnViewSetup(viewObject);

            return viewController;
        }

        public void SetInjectConfig<T>(string key, string path) where T : IView
        {
            SetInjectConfig(typeof(T), key, path);
        }

        /// <summary>
        /// Only the first path set for a type and key is kept; later calls for the same pair are
        /// ignored without a message.
        /// </summary>
        public void SetInjectConfig(Type type, string key, string path)
        {
            if (!_viewConfigPaths.ContainsKey(type))
            {
                _viewConfigPaths.Add(type, new Dictionary<string, string>());
            }

            if (!_viewConfigPaths[type].ContainsKey(key))
            {
                _viewConfigPaths[type].Add(key, path);
            }
        }

        public string GetInjectConfig<T>(string key) where T : IView
        {
            return GetInjectConfig(typeof(T), key);
        }

        /// <summary>
        /// Returns null when the type or key has no entry; ViewInjector calls HasInjectConfig
        /// before calling this.
        /// </summary>
        public string GetInjectConfig(Type type, string key)
        {
            if (_viewConfigPaths.ContainsKey(type) && _viewConfigPaths[type].ContainsKey(key))
            {
                return _viewConfigPaths[type][key];
            }

            return null;
        }

        public bool HasInjectConfig(Type type, string key)
        {
            if (_viewConfigPaths.ContainsKey(type))
            {
                return _viewConfigPaths[type].ContainsKey(key);
            }

            return false;
        }

        /// <summary>
        /// A controller type links to only one view type. A second Link for it logs an error and
        /// keeps the first.
        /// </summary>
        public void Link<T, J>() where T : IViewController where J : IView
        {
            if (!_linkedBindings.ContainsKey(typeof(T)))
            {
                _linkedBindings.Add(typeof(T), typeof(J));
            }
            else
            {
                Debug.LogErrorFormat(
                        "ViewFactory: Cannot link {0} to {1}. A linking already exists for {0}",
                        typeof(T),
                        typeof(J));
            }
        }
    }
}
