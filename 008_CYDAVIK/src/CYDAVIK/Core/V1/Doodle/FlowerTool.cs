/*
 * Supplies outline points for a shape tool in two ways. CreateRelativePoint returns a fixed traced
 * outline, and CreateRelativePoint_star builds an alternating-radius star from the base class's
 * regular polygon helper. Both store their list in relativePoints and return that same list, so
 * whichever runs last decides what relativePoints holds.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    public class FlowerTool : FreePoligoneShapeTool
    {
        public FlowerTool()
        {
            
        }

        /// <summary>
        /// Hardness is always passed to the base as 1f. numberOfRay and relativeInnerRadius are
        /// read only by CreateRelativePoint_star.
        /// </summary>
        public FlowerTool(int id, int size, float initialRotation, bool keepAspectRatio, bool fromCenter, int numberOfRay, float relativeInnerRadius)
            : base(id, size, initialRotation, keepAspectRatio, fromCenter, 1f)
        {
            this.numberOfRay = numberOfRay;
            this.relativeInnerRadius = relativeInnerRadius;
        }

        public int numberOfRay { get; set; }
        public float relativeInnerRadius { get; set; }

        public override bool DoesNeedActiveLayerForDraw()
        {
            return false;
        }

        public override List<Vector2> CreateRelativePoint()
        {
            // The 56 points go around one closed outline and are mirrored across x = 0: each (x,
            // y) has a partner (-x, y), up to rounding in the last digit.
            List<Vector2> ret = new List<Vector2> ();
            ret.Add(new Vector2(-12.1716f, 158.4879f));
            ret.Add(new Vector2(-13.8146f, 159.1684f));
            ret.Add(new Vector2(-14.9394f, 160.9227f));
            ret.Add(new Vector2(-15.4204f, 163.6987f));
            ret.Add(new Vector2(-15.8038f, 174.3925f));
            ret.Add(new Vector2(-26.4977f, 174.7760f));
            ret.Add(new Vector2(-29.2737f, 175.2570f));
            ret.Add(new Vector2(-31.0279f, 176.3817f));
            ret.Add(new Vector2(-31.7085f, 178.0247f));
            ret.Add(new Vector2(-31.2634f, 180.0605f));
            ret.Add(new Vector2(-29.6405f, 182.3635f));
            ret.Add(new Vector2(-22.3500f, 190.1964f));
            ret.Add(new Vector2(-29.6405f, 198.0292f));
            ret.Add(new Vector2(-31.2634f, 200.3322f));
            ret.Add(new Vector2(-31.7085f, 202.3680f));
            ret.Add(new Vector2(-31.0279f, 204.0110f));
            ret.Add(new Vector2(-29.2737f, 205.1358f));
            ret.Add(new Vector2(-26.4977f, 205.6167f));
            ret.Add(new Vector2(-15.8038f, 206.0002f));
            ret.Add(new Vector2(-15.4204f, 216.6940f));
            ret.Add(new Vector2(-14.9394f, 219.4700f));
            ret.Add(new Vector2(-13.8147f, 221.2243f));
            ret.Add(new Vector2(-12.1716f, 221.9049f));
            ret.Add(new Vector2(-10.1358f, 221.4597f));
            ret.Add(new Vector2(-7.8328f, 219.8369f));
            ret.Add(new Vector2(-0.0000f, 212.5464f));
            ret.Add(new Vector2(7.8328f, 219.8369f));
            ret.Add(new Vector2(10.1358f, 221.4597f));
            ret.Add(new Vector2(12.1716f, 221.9049f));
            ret.Add(new Vector2(13.8147f, 221.2243f));
            ret.Add(new Vector2(14.9394f, 219.4700f));
            ret.Add(new Vector2(15.4204f, 216.6940f));
            ret.Add(new Vector2(15.8038f, 206.0002f));
            ret.Add(new Vector2(26.4977f, 205.6167f));
            ret.Add(new Vector2(29.2737f, 205.1358f));
            ret.Add(new Vector2(31.0279f, 204.0110f));
            ret.Add(new Vector2(31.7085f, 202.3680f));
            ret.Add(new Vector2(31.2634f, 200.3322f));
            ret.Add(new Vector2(29.6405f, 198.0292f));
            ret.Add(new Vector2(22.3500f, 190.1964f));
            ret.Add(new Vector2(29.6405f, 182.3635f));
            ret.Add(new Vector2(31.2634f, 180.0605f));
            ret.Add(new Vector2(31.7085f, 178.0247f));
            ret.Add(new Vector2(31.0279f, 176.3817f));
            ret.Add(new Vector2(29.2737f, 175.2569f));
            ret.Add(new Vector2(26.4977f, 174.7760f));
            ret.Add(new Vector2(15.8038f, 174.3925f));
            ret.Add(new Vector2(15.4204f, 163.6987f));
            ret.Add(new Vector2(14.9394f, 160.9227f));
            ret.Add(new Vector2(13.8147f, 159.1684f));
            ret.Add(new Vector2(12.1716f, 158.4879f));
            ret.Add(new Vector2(10.1358f, 158.9330f));
            ret.Add(new Vector2(7.8328f, 160.5558f));
            ret.Add(new Vector2(0.0000f, 167.8464f));
            ret.Add(new Vector2(-7.8328f, 160.5558f));
            ret.Add(new Vector2(-10.1358f, 158.9330f));
            // Subtracts 190.8464 from y and divides by 32 to bring each point near unit scale. For
            // example, (-12.1716, 158.4879) becomes about (-0.3804, -1.0112).
            for (int i = 0; i < ret.Count; i++)
            {
                ret[i] = ((ret[i] - new Vector2(0f, 190.8464f)) / 32f);
            }


            // The same list object is stored and returned, so a caller that edits the result also
            // edits relativePoints.
            relativePoints = ret;

            return relativePoints;
        }

        public List<Vector2> CreateRelativePoint_star()
        {
            // Asks for twice numberOfRay points so that scaled and unscaled points alternate; a
            // numberOfRay of 5 gives 10 points.
            relativePoints = GetPointForRegularPolygoneR1In00(2*numberOfRay, initialRotation);

            for (int i = 0; i < relativePoints.Count; i++)
            {
                // Even indices (0, 2, 4, ...) are scaled by relativeInnerRadius, and odd ones keep
                // the helper's positions. With a ratio of 0.4, the points at 0, 2, 4, 6 and 8 end
                // at 0.4 of their distance from the origin.
                if(i % 2 == 0)
                {
                    // Replaces entries in the helper's list in place rather than building a new
                    // list.
                    relativePoints[i] = new Vector2(relativePoints[i].x * relativeInnerRadius, relativePoints[i].y*relativeInnerRadius);
                }
            }

            return relativePoints;
        }
    }
}
