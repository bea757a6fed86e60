/*
 * A trapezoid tool whose outline is four corners given relative to the origin, using half-widths
 * for the top and bottom edges and a half-height. It reports that it needs no active layer to
 * draw.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Doodle;

namespace CYDAVIK.ArtActivities.UI
{

    public class Trapeze : FreePoligoneShapeTool
    {

        public Trapeze()
            : base()
        {

        }

        public Trapeze(int id
                       ,int size, float initialRotation
                       ,bool keepAspectRatio, bool fromCenter
                       ,float relativeTopWidth, float relativeBottomWidth, float relativeHeight
                       ,float hardness = 1.0f)
            : base(id, size, initialRotation, keepAspectRatio, fromCenter, hardness)
        {
            this.relativeHeight = relativeHeight;
            this.relativeTopWidth = relativeTopWidth;
            this.relativeBottomWidth = relativeBottomWidth;
        }

        public float relativeTopWidth { get; set; }
        public float relativeBottomWidth { get; set; }
        public float relativeHeight { get; set; }

        public override bool DoesNeedActiveLayerForDraw()
        {
            return false;
        }

        /// <summary>
        /// Corners run top-left, top-right, bottom-right, bottom-left; top 0.5, bottom 1 and height
        /// 0.8 give (-0.5,0.8), (0.5,0.8), (1,-0.8), (-1,-0.8). A new list is returned each call
        /// and not stored in relativePoints.
        /// </summary>
        public override List<Vector2> CreateRelativePoint()
        {
            List<Vector2> corners = new List<Vector2>()
            {
                new Vector2(-relativeTopWidth, relativeHeight),
                new Vector2(relativeTopWidth, relativeHeight),
                new Vector2(relativeBottomWidth, -relativeHeight),
                new Vector2(-relativeBottomWidth, -relativeHeight)
            };
            return corners;
        }
    }
}
