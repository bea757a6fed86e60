/*
 * Integer 2D point or offset for grid work. It is built from two ints, a packed int or a rounded
 * Vector2, and combined with component-wise arithmetic. It maps to and from the four unit
 * directions UP, DOWN, LEFT and RIGHT. Equality compares both coordinates, and an implicit
 * conversion turns a point back into a Vector2.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.Serialization
{
    [Serializable]
    public struct Point
    {
        public int x;
        public int y;
        /// <summary>
        /// Unpacks a 32-bit value: the low 16 bits become x and the rest become y through an
        /// arithmetic shift, so 0x00030005 gives x=5, y=3; x is always 0..65535, and y is negative
        /// when dw is.
        /// </summary>
        public Point(int dw)
        {
            y = dw >> 16;
            x = dw & 0xFFFF;
        }
  
        public Point(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
        public static Point Ceiling(Vector2  value)
        {
            // checked makes an out-of-range or NaN component throw OverflowException instead of
            // wrapping; Ceiling rounds up, so -1.2 gives -1.
            int x = checked((int)Math.Ceiling(value.x));
            int y = checked((int)Math.Ceiling(value.y));
            return new Point(x, y);
        }
        public static Point Round(Vector2  value)
        {
            // Math.Round uses banker's rounding by default, so 2.5 gives 2 and 3.5 gives 4.
            int x = checked((int)Math.Round(value.x));
            int y = checked((int)Math.Round(value.y));
            return new Point(x, y);
        }
        public static Point Truncate(Vector2  value)
        {
            // The cast drops the fraction toward zero: -1.7 gives -1 and 1.7 gives 1.
            int x = checked((int)value.x);
            int y = checked((int)value.y);
            return new Point(x, y);
        }
        public static Point operator +(Point pt, Point sz)
        {
            return new Point(pt.X + sz.X, pt.Y + sz.Y);
        }
        public static Point operator *(Point pt, int m)
        {
            return new Point(pt.X * m, pt.Y * m);
        }
        public static bool operator ==(Point left, Point right)
        {
            return left.X == right.X && left.Y == right.Y;
        }
        public static bool operator !=(Point left, Point right)
        {
            return left.X != right.X || !(left.Y == right.Y);
        }
        public static Point operator -(Point pt, Point sz)
        {
            return new Point(pt.X - sz.X, pt.Y - sz.Y);
        }
        public static implicit operator Vector2 (Point p)
        {
            return new Vector2(p.X, p.Y);
        }
        public bool IsEmpty
        {
            get
            {
                return (x == 0 && y == 0);
            }
        }
        public int X
        {
            get { return x; }
            set { x = value; }
        }
        public int Y
        {
            get { return y; }
            set { y = value; }
        }

        /// <summary>
        /// Only a boxed Point can be equal; any other type, including Vector2, returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is Point))
                return false;
            return this == (Point)obj;
        }
        public override int GetHashCode()
        {
            // Equal points hash alike, but swapped coordinates collide: (1,2) and (2,1) both give
            // 3.
            return x ^ y;
        }
        public void Offset(int dx, int dy)
        {
            x += dx;
            y += dy;
        }
        public override string ToString()
        {
            return string.Format("{{x={0},y={1}}}", this.x, this.y);
        }
        /// <summary>
        /// Treats x as the first and y as the last index of an inclusive range: (3,7) gives 5.
        /// </summary>
        public int SegmentLenght()
        {
            return y - x + 1;
        }
        public int Dot(Point second)
        {
            return x * second.x + y * second.y;
        }
        /// <summary>
        /// The squared length is computed in int, then returned as float: (3,4) gives 25.
        /// </summary>
        public float magnitude2()
        {
            return x * x + y * y;
        }
        /// <summary>
        /// Square of the dot product: (1,2) with (3,4) gives 11, returned as 121.
        /// </summary>
        public float Dot2(Point b)
        {
            float f = x * b.x + y * b.y;
            return f * f;
        }
        /// <summary>
        /// Distance from the origin along the grid axes: (-3,4) gives 7.
        /// </summary>
        public int ManhattanDistance()
        {
            return Math.Abs(x) + Math.Abs(y);
        }
        /// <summary>
        /// Chebyshev distance from the origin: (-3,4) gives 4.
        /// </summary>
        public int MaxDistance()
        {
            return Math.Max(Math.Abs(x), Math.Abs(y));
        }
        static public Point UP = new Point(0, 1); 
        static public Point DOWN = new Point(0, -1); 
        static public Point LEFT = new Point(-1, 0); 
        static public Point RIGHT = new Point(1, 0);
        static private List<Point> dirList;
        /// <summary>
        /// Builds the list once on the first call, ordered right, up, left, down, and returns the
        /// same shared instance every time, so a caller's changes reach all later callers.
        /// </summary>
        internal static List<Point> GetDirList()
        {
            if (null == dirList)
            {
                dirList = new List<Point>();
                dirList.Add(new Point(1, 0));
                dirList.Add(new Point(0, 1));
                dirList.Add(new Point(-1, 0));
                dirList.Add(new Point(0, -1));
            }
            return dirList; 
        }
        /// <summary>
        /// An unrecognized value logs an error and falls back to DOWN.
        /// </summary>
        public static Point Direction2Point( Direction direction)
        {
            switch(direction)
            {
                case Direction.down: return DOWN;
                case Direction.up: return UP;
                case Direction.left: return LEFT;
                case Direction.right: return RIGHT;
                default:
                    {
                        Debug.LogError("Direction do not recognized  in enum! DIRECTION: " + direction.ToString());
                        return DOWN;
                    }
            }
        }
        /// <summary>
        /// Matches only the four unit points; any other point, such as (2,0) or (0,0), logs an
        /// error and yields Direction.down.
        /// </summary>
        public static  Direction Point2Direction(Point  point)
        {
            if (point == DOWN)
                return Direction.down;
            if (point == UP)
                return Direction.up;
            if (point == LEFT)
                return Direction.left;
            if (point == RIGHT)
                return Direction.right;
            Debug.LogError("Point do not found! POINT: " + point.ToString());
            return Direction.down;
        }
    }
}
