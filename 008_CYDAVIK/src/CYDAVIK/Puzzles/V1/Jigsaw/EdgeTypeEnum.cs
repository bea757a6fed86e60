/*
 * Names the three shapes a jigsaw edge can take.
 */
namespace CYDAVIK.Puzzles.V1.Jigsaw
{
    /// <summary>
    /// Flat is 0, the default value of an unset field.
    /// </summary>
    public enum EdgeTypeEnum
    {
        Flat,
        CutIn,
        CutOut
    }
}
