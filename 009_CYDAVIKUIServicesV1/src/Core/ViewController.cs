/*
 * MonoBehaviour base for controllers. OnViewSetup subscribes to the view's Destroyed event, so
 * OnViewDestroy runs when the view goes away. Unity's OnDestroy routes into the overridable
 * Dispose(bool) with true, and the finalizer routes into it with false.
 */
namespace CYDAVIK.UIServices.V1.Core
{
    using CYDAVIK.KrakenIoc.Core.V1;
    using CYDAVIK.UIServices.V1.Events;
    using CYDAVIK.UIServices.V1.Interfaces;
    using System;
    using UnityEngine;

    public class ViewController : MonoBehaviour, IViewController, IDisposable
    {
        [Inject]
        private IViewFactory _viewFactory;

        ~ViewController()
        {
            Dispose(false);
        }

        /// <summary>
        /// An override must call the base, or OnViewDestroy is never triggered for that controller.
        /// </summary>
        public virtual void OnViewSetup(IView view)
        {
            view.Destroyed += ViewDestroyed;
        }

        protected void ViewDestroyed(object sender, ViewDestroyedEventArgs e)
        {
            OnViewDestroy();
        }

        public virtual void OnViewDestroy()
        {
        }

        protected void OnDestroy()
        {
            Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool isDisposing)
        {
        }
    }
}
