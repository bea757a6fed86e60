/*
 * Device kinds; NONE is 0, so it is the default value.
 */
namespace CYDAVIK.Core.V1.Settings
{
  public enum HandheldType
  {
    NONE,
    OTHER,
    PHONE,
    TABLET
  }
}
