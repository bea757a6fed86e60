/*
 * Obsolete contract that injects into a view object, given the view factory and the view's Type.
 */
using CYDAVIK.IOC.V1.UI;
using System;
using UnityEngine;


namespace CYDAVIK.IOC.V1.UI
{
    [Obsolete("Relocated to CYDAVIK.UIServices.V1.Interfaces.IViewInjector. When transitioning, update all usages within a context.")]
    public interface IViewInjector
    {
        void Inject(IViewFactory viewFactory, Type viewType, IView viewObject);
    }
}
