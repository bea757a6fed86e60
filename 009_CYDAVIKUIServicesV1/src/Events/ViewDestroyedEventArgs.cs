/*
 * Carries no data; View raises it from OnDestroy to notify subscribed controllers.
 */
namespace CYDAVIK.UIServices.V1.Events
{
    using System;

    public class ViewDestroyedEventArgs : EventArgs
    {
    }
}
