/*
 * Quality detection bases: aspect, resolution or DPI; ASPECT is the default value.
 */
namespace CYDAVIK.Core.V1.Settings
{
  public enum QualityDetectionMode
  {
    ASPECT,
    RESOLUTION,
    DPI
  }
}
