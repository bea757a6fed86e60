namespace CYDAVIK.DalneTia.Activities.V1
{
    using UnityEngine;

    public static partial class Blitter
    {
        /// <summary>
        /// Turns a source rectangle in UV space into the form the blit matrix reads: the matrix
        /// scales by the size and translates by -min*size, so min becomes -origin/size and a
        /// destination UV u lands on origin + u*size of the source. A rectangle without area is
        /// left as it is.
        /// </summary>
        private static void AdjustRectForBlit(ref Rect sourceRectUv)
        {
            if (Mathf.Approximately(sourceRectUv.width, 0f) || Mathf.Approximately(sourceRectUv.height, 0f))
            {
                return;
            }
            sourceRectUv = new Rect(-sourceRectUv.x / sourceRectUv.width, -sourceRectUv.y / sourceRectUv.height, sourceRectUv.width, sourceRectUv.height);
        }
    }
}
