/*
 * Scene kinds; PERSISTENT is 0, so an unset field reads PERSISTENT.
 */
namespace CYDAVIK.Core.V1.Scenes
{
  public enum SceneType
  {
    PERSISTENT,
    UNITY,
    MAPPED,
    URL,
    UNKNOWN
  }
}
