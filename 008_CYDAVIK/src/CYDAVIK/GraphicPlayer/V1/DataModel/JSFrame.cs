/*
 * Describes one keyframe of a sprite: index, opacity, position, size and a JSMatrix3x2 transform.
 * Equality needs the exact JSFrame type and compares every field, the matrix through
 * JSMatrix3x2.Equals. The hash XORs the field hashes.
 */
using System;

namespace CYDAVIK.GraphicPlayer.V1.DataModel
{
    public class JSFrame
    {
        public int index;
        public float opacity;
        public int x;
        public int y;
        public int width;
        public int height;
        public JSMatrix3x2 matrix;

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != typeof(JSFrame))
            {
                return false;
            }

            var jsf = (JSFrame)obj;

            // Opacity uses exact float equality, so values that differ only by rounding count as
            // different frames.
            return
                (index == jsf.index) &&
                (opacity == jsf.opacity) &&
                (x == jsf.x) &&
                (y == jsf.y) &&
                (width == jsf.width) &&
                (height == jsf.height) &&
                (matrix.Equals(jsf.matrix));

        }

        public override int GetHashCode()
        {
            // Because the hash is an XOR, frames that differ only by having x and y swapped hash
            // alike; a null matrix adds 0.
            return 
                (index.GetHashCode()) ^
                (opacity.GetHashCode()) ^
                (x.GetHashCode()) ^
                (y.GetHashCode()) ^
                (width.GetHashCode()) ^
                (height.GetHashCode()) ^
                (matrix == null ? 0 : matrix.GetHashCode());
        }

        public override string ToString()
        {
            return string.Format("[Frame: index={0}, opacity={1}, x={2}, y={3}, width={4}, height={5}, matrix={6}]", index, opacity, x, y, width, height, matrix);
        }
    }
}
