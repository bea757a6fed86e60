/*
 * Has the same members, in the same order, as the PaintByMVC difficulty enum.
 */
namespace CYDAVIK.Core.V1.Doodle.PaintByExample
{

  public enum LevelDifficulty
  {
    BEGINER,
    CHALLENGE,
    SUPER_CHALLENGE
  }
}
