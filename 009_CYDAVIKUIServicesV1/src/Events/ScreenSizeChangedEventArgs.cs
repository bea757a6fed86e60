/*
 * Carries no data; ScreenService raises it when the pixel width or height changes.
 */
namespace CYDAVIK.UIServices.V1.Events
{
    using System;

    public class ScreenSizeChangedEventArgs : EventArgs
    {
    }
}
