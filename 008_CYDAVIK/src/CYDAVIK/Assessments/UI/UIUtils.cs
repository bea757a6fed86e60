/*
 * Static helpers for UI: finding the outermost CanvasGroup above a transform, and cutting a
 * texture into a grid of sprites.
 */
using UnityEngine;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.Assessments.V1;

namespace CYDAVIK.Assessments.UI
{
    public static class UIUtils
    {
        public static CanvasGroup HighestCanvasGroup(Transform transform)
        {
            CanvasGroup highestFoundCanvasGroup = null;

            var current = transform;

            while (current != null)
            {
                var cg = current.GetComponent<CanvasGroup>();

                if (cg != null)
                {
                    // Each hit overwrites the last, so the group nearest the root wins; null is
                    // returned if none is found.
                    highestFoundCanvasGroup = cg;
                }

                var parent = current.parent;
                if (parent != null && parent != current)
                {
                    current = parent;
                }
                else
                {
                    current = null;
                }
            }

            return highestFoundCanvasGroup;
        }

        public static Sprite[] SplitToSprites(Texture2D image, int rows, int cols)
        {
            if (image == null)
            {
                CYDAVIKLog.LogWarning(AssessmentLogCat.Generic, "Null Texture2D for SplittoSprites");
                return null;
            }
            
            int numSprites = rows * cols;
            Sprite[] sprites = new Sprite[numSprites];

            // The integer division happens before Floor, so leftover pixels are skipped: a width
            // of 100 with 3 columns gives 33 and leaves one column unused.
            float w = Mathf.Floor(image.width / cols);
            float h = Mathf.Floor(image.height / rows);

            for (int rowCount = 0; rowCount < rows; rowCount++)
            {

                for (int colCount = 0; colCount < cols; colCount++)
                {
                    Vector2 pivotPoint = new Vector2(0.5f, 0.5f);
                    // Cells are stored row by row, and row 0 is the bottom strip because texture
                    // pixel coordinates start at the bottom left. Each cell loses one pixel at top
                    // and bottom: with h 33, row 1 starts at y 34 with height 31.
                    sprites[(rowCount * cols) + colCount] = Sprite.Create(image, new Rect(colCount * w, rowCount * h + 1, w, h - 2), pivotPoint);
				}
            }
          
            return sprites;
        }
    }
}
