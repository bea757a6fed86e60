/*
 * Handler signature for aspect-ratio changes: sender plus AspectRatioChangedEventArgs.
 */
namespace CYDAVIK.UIServices.V1.Events
{
    public delegate void AspectRatioChangedHandler(object sender, AspectRatioChangedEventArgs e);
}
