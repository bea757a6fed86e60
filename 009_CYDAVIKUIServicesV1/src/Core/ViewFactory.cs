/*
 * Builds view and controller pairs. Link registers which view type a controller type needs, and
 * BindViewFromResources maps a view type and category to a prefab. Create then resolves the view
 * from an IoC container, injects it through IViewInjector, calls Init, resolves the controller and
 * calls OnViewSetup. The factory also stores per-view-type key-to-path overrides that ViewInjector
 * consults when filling attributed members. Link must run before Create for a controller type;
 * otherwise Create logs an error and returns null or default.
 */
namespace CYDAVIK.UIServices.V1.Core
{
    using CYDAVIK.KrakenIoc.Core.V1;
    using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
    using CYDAVIK.UIServices.V1.Interfaces;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class ViewFactory : IViewFactory
    {
        /// <summary>
        /// Maps a controller type to its link; there is one entry per controller type, and the
        /// first Link wins.
        /// </summary>
        private readonly Dictionary<Type, LinkedViewInfo> _linkedBindings = new Dictionary<Type, LinkedViewInfo>();
        /// <summary>
        /// Maps a view type, then a category (empty for none), to a bundle key and asset path.
        /// </summary>
        private readonly Dictionary<Type, Dictionary<string, Tuple<string, string>>> _bundleBindings = new Dictionary<Type, Dictionary<string, Tuple<string, string>>>();
        /// <summary>
        /// Maps a view type, then a category, to a Resources path; Create checks this map to choose
        /// between instantiating a prefab and creating an empty GameObject.
        /// </summary>
        private readonly Dictionary<Type, Dictionary<string, string>> _resourceBindings = new Dictionary<Type, Dictionary<string, string>>();
        /// <summary>
        /// Maps a view type, then an attribute key, to the path that ViewInjector uses instead of
        /// the key.
        /// </summary>
        private readonly Dictionary<Type, Dictionary<string, string>> _viewConfigPaths = new Dictionary<Type, Dictionary<string, string>>();

        private readonly IViewInjector _viewInjector;
        private readonly IContainer _container;

        private ViewFactory(IViewInjector viewInjector, IContainer container)
        {
            _viewInjector = viewInjector;
            _container = container;
        }

        public void BindViewFromBundle<T>(string bundleKey, string assetPath, string viewCategory = null) where T : IView
        {
            Type viewType = typeof(T);
            if (!_bundleBindings.ContainsKey(viewType))
            {
                _bundleBindings.Add(viewType, new Dictionary<string, Tuple<string, string>>());
            }
            // Null and empty categories share the empty-string key, matching the normalization in
            // Create.
            viewCategory = viewCategory ?? string.Empty;
            if (!_bundleBindings[viewType].ContainsKey(viewCategory))
            {
                // Added with a placeholder and assigned below, so new and repeated bindings share
                // one assignment; a repeat replaces the old binding after logging.
                _bundleBindings[viewType].Add(viewCategory, null);
            }
            else
            {
                Debug.LogFormat("ViewFactory: Overriding bundle binding for {0},{1} with {2}:{3}", viewType, viewCategory, bundleKey, assetPath);
            }
            _bundleBindings[viewType][viewCategory] = new Tuple<string, string>(bundleKey, assetPath);
        }

        public void BindViewFromResources<T>(string resourcePath, string viewCategory = null) where T : IView
        {
            Type viewType = typeof(T);
            if (!_resourceBindings.ContainsKey(viewType))
            {
                _resourceBindings.Add(viewType, new Dictionary<string, string>());
            }
            viewCategory = viewCategory ?? string.Empty;
            if (!_resourceBindings[viewType].ContainsKey(viewCategory))
            {
                _resourceBindings[viewType].Add(viewCategory, null);
            }
            // A second binding for the same type and category silently replaces the first.
            _resourceBindings[viewType][viewCategory] = resourcePath;
        }


        public T Create<T>(string viewControllerCategory = null, string viewCategory = null)
            where T : IViewController
        {
            return (T) Create(typeof(T), viewControllerCategory, viewCategory);
        }

        public object Create(Type viewControllerType, string viewControllerCategory = null, string viewCategory = null)
        {
            // Normalized so it matches the keys the Bind methods store; the controller category is
            // passed on unchanged.
            viewCategory = viewCategory ?? string.Empty;
            if (!_linkedBindings.ContainsKey(viewControllerType))
            {
                Debug.LogErrorFormat("ViewFactory: No linking found for type {0}", viewControllerType);
                return null;
            }

            LinkedViewInfo linkedViewInfo = _linkedBindings[viewControllerType];
            Type viewType = linkedViewInfo.ViewType;

            // Only a link marked with Scoped has a context type; if the lookup returns null, or
            // its container is null, the factory's own container is used.
            IContext resolvingContext = linkedViewInfo.ResolvingContextType != null ? Context.GetContext(linkedViewInfo.ResolvingContextType) : null;

            IContainer resolvingContainer = resolvingContext?.Container ?? _container;

            GameObject viewInstance;
            // The category must match exactly. For example, a view bound only under "" is not
            // found when asked for "hud", and Create falls back to an empty GameObject.
            if (_resourceBindings.ContainsKey(viewType) && _resourceBindings[viewType].ContainsKey(viewCategory))
            {
                string resourcePath = _resourceBindings[viewType][viewCategory];
                GameObject prefabInstance = Resources.Load<GameObject>(resourcePath);
                // The new instance is handed to the container when resolving both the view and the
                // controller.
                viewInstance = GameObject.Instantiate(prefabInstance);

                // The view is resolved, injected and initialized before the controller is
                // resolved, so OnViewSetup receives a view whose attributed members are already
                // filled.
                IView viewObject = (IView) resolvingContainer.Resolve(viewType, viewInstance, viewCategory);
                _viewInjector.Inject(this, viewType, viewObject);
                viewObject.Init();

                IViewController viewControllerObject = (IViewController) resolvingContainer.Resolve(viewControllerType, viewInstance, viewControllerCategory);
                viewControllerObject.OnViewSetup(viewObject);

                return viewControllerObject;
            }

            // Without a resource binding, the pair is built on a new empty GameObject named after
            // the controller type.
            viewInstance = new GameObject();
            viewInstance.name = viewControllerType.Name;
            {
                IView viewObject = (IView) resolvingContainer.Resolve(viewType, viewInstance, viewCategory);
                _viewInjector.Inject(this, viewType, viewObject);
                viewObject.Init();

                IViewController viewControllerObject = (IViewController) resolvingContainer.Resolve(viewControllerType, viewInstance, viewControllerCategory);
                viewControllerObject.OnViewSetup(viewObject);

                return viewControllerObject;
            }
        }

        public TController Create<TController, TView>(TView view, string viewControllerCategory = null) where TController : IViewController where TView : IView
        {
            // The view is injected and initialized before the link check, so it stays set up even
            // when no link exists and default is returned.
            _viewInjector.Inject(this, typeof(TView), view);
            view.Init();

            if (!_linkedBindings.ContainsKey(typeof(TController)))
            {
                Debug.LogErrorFormat("ViewFactory: No linking found for type {0}", typeof(TController));
                return default(TController);
            }

            LinkedViewInfo linkedViewInfo = _linkedBindings[typeof(TController)];

            IContext resolvingContext = linkedViewInfo.ResolvingContextType != null ? Context.GetContext(linkedViewInfo.ResolvingContextType) : null;

            IContainer resolvingContainer = resolvingContext?.Container ?? _container;

            // The controller is resolved on the view's own GameObject; the link's view type is not
            // used on this path.
            TController viewControllerObject = resolvingContainer.Resolve<TController>(view.GameObject, viewControllerCategory);
            viewControllerObject.OnViewSetup(view);

            return viewControllerObject;
        }


        public T Create<T>(GameObject instance, string viewControllerCategory = null, string viewCategory = null)
            where T : IViewController
        {
            return (T) Create(typeof(T), instance, viewControllerCategory, viewCategory);
        }

        /// <summary>
        /// Builds on an existing GameObject without loading anything; ViewInjector calls this for
        /// child controller references and passes the attribute's category for both categories.
        /// </summary>
        public object Create(Type viewControllerType, GameObject targetGameObject, string viewControllerCategory = null, string viewCategory = null)
        {
            if (!_linkedBindings.ContainsKey(viewControllerType))
            {
                Debug.LogErrorFormat("ViewFactory: No linking found for type {0}", viewControllerType);
                return null;
            }

            LinkedViewInfo linkedViewInfo = _linkedBindings[viewControllerType];
            Type viewType = linkedViewInfo.ViewType;

            IContext resolvingContext = linkedViewInfo.ResolvingContextType != null ? Context.GetContext(linkedViewInfo.ResolvingContextType) : null;

            IContainer resolvingContainer = resolvingContext?.Container ?? _container;

            IView viewObject = (IView) resolvingContainer.Resolve(viewType, targetGameObject, viewCategory);
            _viewInjector.Inject(this, viewType, viewObject);
            viewObject.Init();

            IViewController viewControllerObject = (IViewController) resolvingContainer.Resolve(viewControllerType, targetGameObject, viewControllerCategory);
            viewControllerObject.OnViewSetup(viewObject);

            return viewControllerObject;
        }

        public void SetInjectConfig<T>(string key, string path) where T : IView
        {
            SetInjectConfig(typeof(T), key, path);
        }

        public void SetInjectConfig(Type type, string key, string path)
        {
            if (!_viewConfigPaths.ContainsKey(type))
            {
                _viewConfigPaths.Add(type, new Dictionary<string, string>());
            }
            // The first registration wins: a later call with the same type and key is ignored,
            // unlike the Bind methods; a null key throws from the dictionary.
            if (!_viewConfigPaths[type].ContainsKey(key))
            {
                _viewConfigPaths[type].Add(key, path);
            }
        }

        public string GetInjectConfig<T>(string key) where T : IView
        {
            return GetInjectConfig(typeof(T), key);
        }

        public string GetInjectConfig(Type type, string key)
        {
            if (_viewConfigPaths.ContainsKey(type))
            {
                if (_viewConfigPaths[type].ContainsKey(key))
                {
                    return _viewConfigPaths[type][key];
                }
            }
            return null;
        }

        /// <summary>
        /// Null or empty keys return false without a lookup, so callers can check attribute keys
        /// that were never set; GetInjectConfig has no such guard.
        /// </summary>
        public bool HasInjectConfig(Type type, string key)
        {
            if (!string.IsNullOrEmpty(key))
            {
                if (_viewConfigPaths.ContainsKey(type))
                {
                    return _viewConfigPaths[type].ContainsKey(key);
                }
            }
            return false;
        }

        public LinkedViewInfo Link<TController, TView>() where TController : IViewController where TView : IView
        {
            // A repeat Link for the same controller returns the existing entry unchanged, even if
            // TView differs; the returned LinkedViewInfo lets the caller chain Scoped.
            if (!_linkedBindings.ContainsKey(typeof(TController)))
            {
                LinkedViewInfo newLink = new LinkedViewInfo(typeof(TController), typeof(TView));
                _linkedBindings.Add(typeof(TController), newLink);
                return newLink;
            }
            return _linkedBindings[typeof(TController)];
        }
    }
}
