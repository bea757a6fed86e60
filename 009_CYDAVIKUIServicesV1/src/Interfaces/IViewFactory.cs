/*
 * Contract for building view controllers together with their views. View types are bound to
 * Resources paths, with an optional category. Inject config paths are stored and read by view type
 * and key. A controller type is linked to a view type. The Create overloads build a controller
 * from a runtime type or a generic argument, optionally on a given GameObject, with optional
 * categories, or around an existing view.
 */
using System;
using CYDAVIK.UIServices.V1.Core;
using UnityEngine;

namespace CYDAVIK.UIServices.V1.Interfaces
{
    public interface IViewFactory
    {
        void BindViewFromResources<T>(string resourcePath, string viewCategory = null) where T : IView;
        
        void SetInjectConfig<T>(string key, string path) where T : IView;
        void SetInjectConfig(Type type, string key, string path);
        string GetInjectConfig<T>(string key) where T : IView;
        string GetInjectConfig(Type type, string key);
        bool HasInjectConfig(Type type, string key);
        
        /// <summary>
        /// Returns a LinkedViewInfo for the controller and view pair.
        /// </summary>
        LinkedViewInfo Link<TController, TView>() where TController : IViewController where TView : IView;

        object Create(Type viewControllerType,  string viewControllerCategory = null,
            string viewCategory = null);

        object Create(Type viewControllerType,
            GameObject targetGameObject,
            string viewControllerCategory = null,
            string viewCategory = null);

        TController Create<TController>(
            string viewControllerCategory = null,
            string viewCategory = null)
            where TController : IViewController;

        TController Create<TController>(
            GameObject targetGameObject,
            string viewControllerCategory = null,
            string viewCategory = null)
            where TController : IViewController;

        TController Create<TController, TView>(
            TView existingView,
            string viewControllerCategory = null)
            where TController : IViewController
            where TView : IView;
    }
}
