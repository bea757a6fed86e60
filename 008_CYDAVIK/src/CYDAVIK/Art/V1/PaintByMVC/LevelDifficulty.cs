/*
 * Three difficulty levels; BEGINER is 0, so an unset field reads BEGINER.
 */
namespace CYDAVIK.Art.V1.PaintByMVC
{

  public enum LevelDifficulty
  {
    BEGINER,
    CHALLENGE,
    SUPER_CHALLENGE
  }
}
