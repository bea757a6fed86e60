/*
 * Carries no data; ScreenService raises it when the computed aspect ratio changes.
 */
namespace CYDAVIK.UIServices.V1.Events
{
    using System;

    public class AspectRatioChangedEventArgs : EventArgs
    {
    }
}
