/*
 * Handler signature for screen-size changes: sender plus ScreenSizeChangedEventArgs.
 */
namespace CYDAVIK.UIServices.V1.Events
{
    public delegate void ScreenSizeChangedHandler(object sender, ScreenSizeChangedEventArgs e);
}
