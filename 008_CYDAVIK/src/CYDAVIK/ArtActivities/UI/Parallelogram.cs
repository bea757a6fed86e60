/*
 * Supplies the four corner points of a parallelogram tool, centred on the origin, with
 * relativeHeight as the half height.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Doodle;

namespace CYDAVIK.ArtActivities.UI
{
    public class Parallelogram : FreePoligoneShapeTool
    {
        public Parallelogram()
        {
            
        }

        public Parallelogram(int id, int size, float initialRotation, bool keepAspectRatio, bool fromCenter, float relativeHeight, float hardness = 1f)
            : base(id, size, initialRotation, keepAspectRatio, fromCenter, hardness)
        {
            this.relativeHeight = relativeHeight;
        }

        public float relativeHeight
        {
            get;
            set;
        }

        public override bool DoesNeedActiveLayerForDraw()
        {
            return false;
        }

        public override List<Vector2> CreateRelativePoint()
        {
            // The points go around the outline in order. The top edge spans -0.5 to 1 and the
            // bottom edge -1 to 0.5, so both are 1.5 wide and the top is shifted 0.5 to the right.
            // With relativeHeight 0.5 the shape is 1 tall.
            return new List<Vector2>()
            {
                new Vector2(-0.5f, relativeHeight),
                new Vector2(1f, relativeHeight),
                new Vector2(0.5f, -relativeHeight),
                new Vector2(-1f, -relativeHeight),
            };
        }
    }
}
