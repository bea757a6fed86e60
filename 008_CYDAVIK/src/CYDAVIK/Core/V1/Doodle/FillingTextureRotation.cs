/*
 * Rotations and flips for a filling texture; NO_ROTATION is the default value.
 */
namespace CYDAVIK.Core.V1.Doodle
{
  public enum FillingTextureRotation
  {
    NO_ROTATION,
    ROTATE_90,
    ROTATE_180,
    ROTATE_270,
    FLIP_VERTICALLY,
    FLIP_HORIZONTALLY
  }
}
