/*
 * Sound categories; CONTENT is 0, so it is the default value.
 */
namespace CYDAVIK.Classroom.V1
{
  public enum SoundType
  {
    CONTENT,
    ROLLOVER,
    BACKGROUND
  };
}
