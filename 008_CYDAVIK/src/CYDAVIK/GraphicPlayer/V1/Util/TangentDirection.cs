/*
 * Tangent side, Left or Right; Left is 0, so it is the default value.
 */
namespace CYDAVIK.GraphicPlayer.V1.Util
{
    public enum TangentDirection { Left, Right }
}
