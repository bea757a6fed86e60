/*
 * Named step vectors for the four axes and four diagonals. The diagonals are (±1, ±1), not
 * normalized, so their length is about 1.414 rather than 1.
 */
namespace Constellation.Utils.V1
{
    using UnityEngine;
    
    class CardinalDirection
    {
        public static readonly Vector2 Up  = new Vector2(0, 1);
        public static readonly Vector2 Down  = new Vector2(0, -1);
        public static readonly Vector2 Right  = new Vector2(1, 0);
        public static readonly Vector2 Left  = new Vector2(-1, 0);

        public static readonly Vector2 UpRight  = new Vector2(1, 1);
        public static readonly Vector2 UpLeft  = new Vector2(-1, 1);
        public static readonly Vector2 DownRight  = new Vector2(1, -1);
        public static readonly Vector2 DownLeft  = new Vector2(-1, -1);
    }
}
