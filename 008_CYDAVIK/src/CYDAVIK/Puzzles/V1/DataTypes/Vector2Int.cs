namespace CYDAVIK.Puzzles.V1.DataTypes
{
    /// <summary>
    /// A pair of whole numbers: board columns and rows, piece cells, pixel sizes.
    /// </summary>
    public struct Vector2Int
    {
        public static readonly Vector2Int Zero = new Vector2Int(0, 0);

        public int x;
        public int y;

        public Vector2Int(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString()
        {
            return string.Format("({0}, {1})", x, y);
        }
    }
}
