/*
 * Doodle drawing modes, normal or masked; NORMAL is the default value.
 */
namespace CYDAVIK.Core.V1.Doodle
{
  public enum DrawingMode
  {
    NORMAL,
    MASKED_DRAWING,
    MASKED_FILLING,
    MASKED_RECT
  }
}
