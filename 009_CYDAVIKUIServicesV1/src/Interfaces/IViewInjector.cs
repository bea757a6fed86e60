/*
 * Injects into a view object, given the factory and its view type.
 */
using System;

namespace CYDAVIK.UIServices.V1.Interfaces
{
    public interface IViewInjector
    {
        void Inject(IViewFactory viewFactory, Type viewType, IView viewObject);
    }
}
