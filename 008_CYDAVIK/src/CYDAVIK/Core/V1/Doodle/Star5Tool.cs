/*
 * A star tool whose drawn outline is a fixed list of 35 points divided by 32, stored in
 * relativePoints and returned. numberOfRay and relativeInnerRadius are used only by
 * CreateRelativePoint_star, which builds a regular star from the base class's polygon helper
 * instead.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    public class Star5Tool : FreePoligoneShapeTool
    {

        public Star5Tool()
            : base()
        {

        }

        public Star5Tool(int id
                         ,int size, float initialRotation
                         ,bool keepAspectRatio, bool fromCenter
                         ,int numberOfRay, float relativeInnerRadius
                         ,float hardness = 1.0f)
            : base(id, size, initialRotation, keepAspectRatio, fromCenter, hardness)
        {
            // Stored after the base constructor; CreateRelativePoint ignores both values.
            this.numberOfRay = numberOfRay;
            this.relativeInnerRadius = relativeInnerRadius;
        }
        public int numberOfRay { get; set; }
        public float relativeInnerRadius { get; set; }

        //Отключить в инструментах поднятие слоя
        public override bool DoesNeedActiveLayerForDraw()
        {
            return false;
        }

        /// <summary>
        /// The same list object is saved to relativePoints and returned, so a change made through
        /// either reference shows in the other.
        /// </summary>
        public override List<Vector2> CreateRelativePoint()
        {
            

            List<Vector2> points = new List<Vector2>();
            points.Add(new Vector2(-3.1791f, 27.654f));
            points.Add(new Vector2(-1.1849f, 28.859f));
            points.Add(new Vector2(0.8558f, 28.8707f));
            points.Add(new Vector2(2.8636f, 27.6884f));
            points.Add(new Vector2(4.759f, 25.3119f));
            points.Add(new Vector2(9.6241f, 13.4065f));
            points.Add(new Vector2(22.4601f, 12.6048f));
            points.Add(new Vector2(25.3181f, 11.569f));
            points.Add(new Vector2(27.0804f, 10.0448f));
            points.Add(new Vector2(27.7221f, 8.1076f));
            points.Add(new Vector2(27.2181f, 5.8328f));
            points.Add(new Vector2(25.5436f, 3.2957f));
            points.Add(new Vector2(15.7243f, -5.0102f));
            points.Add(new Vector2(18.9284f, -17.4658f));
            points.Add(new Vector2(18.8265f, -20.5039f));
            points.Add(new Vector2(17.9215f, -22.651f));
            points.Add(new Vector2(16.2774f, -23.8599f));
            points.Add(new Vector2(13.9582f, -24.0836f));
            points.Add(new Vector2(11.0278f, -23.275f));
            points.Add(new Vector2(0.0941f, -16.503f));
            points.Add(new Vector2(-10.7617f, -23.3992f));
            points.Add(new Vector2(-13.6827f, -24.2411f));
            points.Add(new Vector2(-16.0043f, -24.0439f));
            points.Add(new Vector2(-17.6621f, -22.8538f));
            points.Add(new Vector2(-18.5915f, -20.7172f));
            points.Add(new Vector2(-18.7281f, -17.6804f));
            points.Add(new Vector2(-15.6662f, -5.1892f));
            points.Add(new Vector2(-25.5795f, 3.0043f));
            points.Add(new Vector2(-27.2829f, 5.5221f));
            points.Add(new Vector2(-27.8127f, 7.791f));
            points.Add(new Vector2(-27.1932f, 9.7354f));
            points.Add(new Vector2(-25.4484f, 11.2796f));
            points.Add(new Vector2(-22.6024f, 12.3479f));
            points.Add(new Vector2(-9.7763f, 13.2959f));
            points.Add(new Vector2(-5.0473f, 25.256f));

            for ( int i = 0; i < points.Count; i++ )
            {
                points[i] = points[i] / 32f;
            }

            relativePoints = points;

            return relativePoints;
        }

        public List<Vector2> CreateRelativePoint_star()
        {
            // Requests twice as many vertices as rays; the even-indexed vertices are multiplied by
            // relativeInnerRadius, so the inner and outer points alternate. With 5 rays there are
            // 10 vertices, and vertices 0, 2, 4, 6 and 8 move to that fraction of their distance
            // from the origin, 0.4 giving 40%.
            relativePoints = GetPointForRegularPolygoneR1In00(2 * numberOfRay, initialRotation);
            for ( int i = 0; i < relativePoints.Count; i++ )
            {
                if ( i % 2 == 0 )
                {
                    relativePoints[i] = new Vector2(relativePoints[i].x * relativeInnerRadius, relativePoints[i].y * relativeInnerRadius);

                }

            }

            return relativePoints;
        }
    }
}
