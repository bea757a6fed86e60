/*
 * Obsolete controller contract, told when its IView is set up and when it is destroyed.
 */
using CYDAVIK.IOC.V1.UI;
using System;

namespace CYDAVIK.IOC.V1.UI
{
    [Obsolete("Relocated to CYDAVIK.UIServices.V1.Interfaces. When transitioning, update all usages within a context.")]
    public interface IViewController
    {
        void OnViewSetup(IView view);
        void OnViewDestroy();
    }
}
