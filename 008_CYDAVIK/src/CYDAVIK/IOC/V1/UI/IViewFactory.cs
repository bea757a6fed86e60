/*
 * Obsolete factory that registers view prefabs from Resources or asset bundles under optional
 * categories, stores inject config paths per view type and key, links controller types to view
 * types, and creates controllers. A controller can be created on its own, on a given GameObject,
 * or around a view that already exists.
 */
using CYDAVIK.IOC.V1.Assets;
using System;
using UnityEngine;
using Object = System.Object;


namespace CYDAVIK.IOC.V1.UI
{
    [Obsolete("Relocated to CYDAVIK.UIServices.V1.Interfaces.IViewFactory. When transitioning, update all usages within a context.")]
    public interface IViewFactory
    {
        void BindViewFromResources<T>(string resourcePath, string viewCategory = null) where T : IView;
        void BindViewFromBundle<T>(string bundleName, string assetPath, string viewCategory = null) where T : IView;

        void SetInjectConfig<T>(string key, string path) where T : IView;
        void SetInjectConfig(Type type, string key, string path);
        string GetInjectConfig<T>(string key) where T : IView;
        string GetInjectConfig(Type type, string key);
        /// <summary>
        /// HasInjectConfig takes only the Type form, so generic callers pass typeof(T) to test for
        /// a key.
        /// </summary>
        bool HasInjectConfig(Type type, string key);

        void Link<T, J>() where T : IViewController where J : IView;

        /// <summary>
        /// Callers cast the returned System.Object to the controller type they passed in.
        /// </summary>
        Object Create(Type viewControllerType, string viewControllerCategory = null, string viewCategory = null);
        Object Create(Type viewControllerType, GameObject targetGameObject, string viewControllerCategory = null, string viewCategory = null);

        T Create<T>(string viewControllerCategory = null, string viewCategory = null) where T : IViewController;
        T Create<T>(GameObject targetGameObject, string viewControllerCategory = null, string viewCategory = null) where T : IViewController;

        /// <summary>
        /// Wraps an existing view J instead of building one, so only the controller category is
        /// taken.
        /// </summary>
        T Create<T, J>(J existingView, string viewControllerCategory = null) where T : IViewController where J : IView;
    }
}
