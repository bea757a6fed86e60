/*
 * Builds an oval outline for a shape tool as `iteration` points taken from a phase-shifted
 * cosine/sine curve, then turned by a quarter of π. The constructor stores the sample count and
 * the phase shift, and CreateRelativePoint reads them on every call.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Doodle;

namespace CYDAVIK.ArtActivities.UI
{
    public class OvalTool : FreePoligoneShapeTool
    {
        public OvalTool()
        {

        }

        /// <summary>
        /// Passes 0 as the base rotation and forwards the other arguments unchanged.
        /// </summary>
        public OvalTool(int id, int size, bool keepAspectRatio, bool fromCenter, int iteration, float compressionRatio, float hardness = 1f)
            : base(id, size, 0, keepAspectRatio, fromCenter, hardness)
        {
            this.iteration = iteration;
            this.compressionRatio = compressionRatio;
        }

        public int iteration
        {
            get;
            set;
        }

        public float compressionRatio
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
            List<Vector2> ret = new List<Vector2>();

            float rotationAngle = -Mathf.PI / 4;

            for (int i = 0; i < iteration; i++)
            {
                // Shifting only the sine phase by compressionRatio squashes the circle into an
                // ellipse whose axes lie on the diagonals; a shift of 0 gives a circle. An
                // iteration of 0 or less yields an empty list.
                Vector2 p = new Vector2(Mathf.Cos(2 * i * Mathf.PI / iteration + initialRotation), Mathf.Sin(2 * i * Mathf.PI / iteration + initialRotation - compressionRatio));
                // Rotates by π/4 counterclockwise, bringing the diagonal axes onto x and y. With
                // iteration 4, no shift and zero initialRotation, (1,0) becomes (0.707,0.707).
                float newX = p.x * Mathf.Cos(rotationAngle) + p.y * Mathf.Sin(rotationAngle);
                float newY = (-p.x) * Mathf.Sin(rotationAngle) + p.y * Mathf.Cos(rotationAngle);
                p = new Vector2(newX, newY);
                ret.Add(p);
            }

            return ret;
        }
    }
}
