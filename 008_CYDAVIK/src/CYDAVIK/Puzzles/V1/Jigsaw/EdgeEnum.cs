/*
 * Names the four sides of a jigsaw piece.
 */
namespace CYDAVIK.Puzzles.V1.Jigsaw
{
    /// <summary>
    /// Declared order gives Top 0, Left 1, Bottom 2 and Right 3.
    /// </summary>
    public enum EdgeEnum
    {
        Top,
        Left,
        Bottom,
        Right
    }
}
