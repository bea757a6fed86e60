namespace CYDAVIK.Puzzles.V1.Jigsaw
{
    /// <summary>
    /// Encodes the extents for a piece
    /// </summary>
    public class EdgeExtents : EdgesAttributes<float>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EdgeExtents"/> class.
        /// </summary>
        public EdgeExtents() : base()
        {
        }
    }
}
