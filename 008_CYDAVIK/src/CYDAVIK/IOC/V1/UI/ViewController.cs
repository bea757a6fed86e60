/*
 * Base controllers for the views that ViewFactory builds. OnViewSetup hooks the view's Destroyed
 * event to OnViewDestroy, and the generic form also keeps the view, cast to T, for subclasses.
 */
using System;

using CYDAVIK.IOC.V1;
using CYDAVIK.KrakenIoc.Core.V1;

namespace CYDAVIK.IOC.V1.UI
{
    [Obsolete("Relocated to CYDAVIK.UIServices.V1.Core. When transitioning, update all usages within a context.")]
    public class ViewController : IViewController
    {
        [Inject] private IViewFactory _viewFactory;

        public virtual void OnViewSetup(IView view)
        {
            view.Destroyed += OnViewDestroy;
        }

        public virtual void OnViewDestroy()
        {
        }
    }

    [Obsolete("Relocated to CYDAVIK.UIServices.V1.Core. When transitioning, update all usages within a context.")]
    public class ViewController<T> : ViewController where T : IView
    {
        protected T View { get; set; }

        public override void OnViewSetup(IView view)
        {
            base.OnViewSetup(view);

            // The cast throws InvalidCastException if the view passed in is not a T.
            View = (T) view;
        }
    }
}
