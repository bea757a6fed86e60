/*
 * Orientation settings; DEFAULT is 0, so it is the value unset fields take.
 */
namespace CYDAVIK.Core.V1.Settings
{
  public enum OrientationType
  {
    DEFAULT,
    LANDSCAPE,
    PORTRAIT,
    LANDSCAPE_IF_SUBSCRIBED,
    DEVICE
  }
}
