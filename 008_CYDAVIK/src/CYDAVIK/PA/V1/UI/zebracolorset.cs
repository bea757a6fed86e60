/*
 * Hands out colours from an array in a repeating cycle, for example to alternate row colours.
 */
using UnityEngine;

namespace CYDAVIK.PA.V1.UI
{
    public class ZebraColorSet
    {
        private Color[] _colors;
        private int index;
        public ZebraColorSet(Color[] colors)
        {
            _colors = colors;
            index = 0;
        }

        public Color NextColor()
        {
            // The index is incremented before use. So after construction the first call returns
            // colours[1], while after ResetIndex it returns colours[0].
            index++;
            return _colors[index % _colors.Length];
        }

        public void ResetIndex()
        {
            index = -1;
        }
    }
}
