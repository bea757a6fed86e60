/*
 * Kinds of homepage link; NONE is zero and so the default.
 */
namespace CYDAVIK.StudentHomepage.V1
{
    public enum LinkType
    {
        NONE,
        NATIVE,
        UNITY,
        ACTIVITY_GROUP
    }
}
