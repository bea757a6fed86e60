/*
 * Tangent modes; Editable is 0, so it is the default value.
 */
namespace CYDAVIK.GraphicPlayer.V1.Util
{
    public enum TangentMode { Editable, Smooth, Linear, Stepped }
}
