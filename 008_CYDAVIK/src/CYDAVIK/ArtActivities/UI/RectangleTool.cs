/*
 * Supplies the four corners of a rectangle tool, centred on the origin, with relativeWidth and
 * relativeHeight as half extents set through the constructor or the properties.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Doodle;

namespace CYDAVIK.ArtActivities.UI
{
    public class RectangleTool : FreePoligoneShapeTool
    {
        public RectangleTool()
        {
            
        }

        public RectangleTool(int id, int size, float initialRotation, bool keepAspectRatio, bool fromCenter, float relativeWidth, float relativeHeight, float hardness = 1f)
            : base(id, size, initialRotation, keepAspectRatio, fromCenter, hardness)
        {
            this.relativeWidth = relativeWidth;
            this.relativeHeight = relativeHeight;
        }

        public float relativeWidth
        {
            get;
            set;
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
            // The corners go around the outline in order, one for each sign pair of
            // (±relativeWidth, ±relativeHeight). A relativeWidth of 1 and a relativeHeight of 0.5
            // give a box 2 wide and 1 tall.
            return new List<Vector2>()
            {
                new Vector2(-relativeWidth, relativeHeight),
                new Vector2(relativeWidth, relativeHeight),
                new Vector2(relativeWidth, -relativeHeight),
                new Vector2(-relativeWidth, -relativeHeight),
            };
        }
    }
}
