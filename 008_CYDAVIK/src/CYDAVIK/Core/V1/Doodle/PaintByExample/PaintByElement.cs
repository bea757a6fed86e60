/*
 * One numbered region. colorIndex is the palette id its label shows and whose colour the region
 * must be painted; numberPosition places the label; pixelPosition is the texture pixel sampled
 * when a stroke is checked.
 */
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle.PaintByExample
{
    public class PaintByElement : CYDAVIK.Core.V1.Frameworks.MonoMVC.SerializableObject
    {
        public PaintByElement()
        {
        }

        public PaintByElement(int colorIndex, Vector2 numberPosition, Vector2 pixelPosition)
        {
            this.colorIndex = colorIndex;
            this.numberPosition = numberPosition;
            this.pixelPosition = pixelPosition;
            isPainted = false;
        }

        public int colorIndex { get; set; }
        public Vector2 numberPosition { get; set; }
        public Vector2 pixelPosition { get; set; }
        public bool isPainted { get; set; }
    }
}
