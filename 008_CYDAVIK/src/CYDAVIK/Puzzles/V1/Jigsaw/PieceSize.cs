using UnityEngine;
using CYDAVIK.Puzzles.V1.DataTypes;

namespace CYDAVIK.Puzzles.V1.Jigsaw
{
    /// <summary>
    /// Simple class to bundle together the piece size information
    /// </summary>
    public class PieceSize
    {
        public Vector2Int mainRectSize;
        public EdgeExtents extents;

        /// <summary>
        /// Initializes a new instance of the <see cref="PieceSize"/> class.
        /// </summary>
        public PieceSize()
        {
            // Extents start at the float default of zero, so TotalSize equals mainRectSize until
            // they are set.
            this.mainRectSize = Vector2Int.Zero;
            this.extents = new EdgeExtents();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PieceSize"/> class, allows for the main rectangle sides to be set
        /// </summary>
        /// <param name="mainRectSize">The dimensions for the main quadrilateral rectangle</param>
        public PieceSize(Vector2Int mainRectSize)
        {
            this.mainRectSize = mainRectSize;
            this.extents = new EdgeExtents();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PieceSize"/> class, allows for the main rectangle sides and 
        /// tab extents to be set
        /// </summary>
        /// <param name="mainRectSize">The dimensions for the main quadrilateral rectangle</param>
        /// <param name="extents">The extents for each side of the main rectangle</param>
        public PieceSize(Vector2Int mainRectSize, EdgeExtents extents)
        {
            this.mainRectSize = mainRectSize;
            // The extents object is kept as passed, so later changes through that reference alter
            // this size.
            this.extents = extents;
        }

        /// <summary>
        /// Calculates the height and weight of the maximum rectangle that encompasses the main quadrilateral and edge extensions
        /// </summary>
        public Vector2 TotalSize
        {
            get
            {
                Vector2 size;
                // Width adds the left and right extents to the main width; e.g. width 100 with
                // extents 10 and 15 gives 125.
                size.x = mainRectSize.x + extents[EdgeEnum.Left] + extents[EdgeEnum.Right];
                // Height adds top and bottom extents the same way as the width.
                size.y = mainRectSize.y + extents[EdgeEnum.Top] + extents[EdgeEnum.Bottom];
                return size;
            }
        }


    }
}
