/*
 * Doodle blend modes; NORMAL is 0, so it is the default value.
 */
namespace CYDAVIK.Core.V1.Doodle
{
  public enum BlendMode
  {
    NORMAL,
    MULT,
    ADD
  }
}
