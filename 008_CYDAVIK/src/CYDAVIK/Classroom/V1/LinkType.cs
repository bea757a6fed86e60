/*
 * Link kinds; NONE is 0, so an unset field reads NONE.
 */
namespace CYDAVIK.Classroom.V1
{
  public enum LinkType
  {
    NONE,

    NATIVE,

    UNITY,

    ACTIVITY_GROUP
  };
}
