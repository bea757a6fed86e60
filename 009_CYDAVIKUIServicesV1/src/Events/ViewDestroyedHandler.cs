/*
 * Handler signature for view destruction: sender plus ViewDestroyedEventArgs.
 */
namespace CYDAVIK.UIServices.V1.Events
{
    public delegate void ViewDestroyedHandler(object sender, ViewDestroyedEventArgs e);
}
