/*
 * Lays out children as a grid whose cell size comes from the group's own rect, so the set numbers
 * of rows and columns fill it. The horizontal pass anchors each child to the top-left corner and
 * sizes it to one cell. The vertical pass, which runs after it, places both x and y. Placement
 * walks children in order along the start axis and mirrors column or row indices for right or
 * lower start corners. It then offsets the whole block according to child alignment.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.UIServices.V1.Components
{
    public class FlexibleGridLayoutGroup : LayoutGroup
    {
        /// <summary>
        /// SetCellsAlongAxis reads these values as two bits: value % 2 is 1 for a right-side
        /// corner, and value / 2 is 1 for a lower corner.
        /// </summary>
        public enum Corner {
            UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3, 
        }

        public enum Axis {
            Horizontal = 0, Vertical = 1, 
        }
        #region Constructor

        protected FlexibleGridLayoutGroup() {}

        #endregion
        #region Fields
        
        [SerializeField] protected Corner m_StartCorner = Corner.UpperLeft;

        [SerializeField] protected Axis m_StartAxis = Axis.Horizontal;
        
        [SerializeField] protected Vector2 m_Spacing = Vector2.zero;
        
        [SerializeField] protected int m_NumRows = 2;

        [SerializeField] protected int m_NumColumns = 2;

        #endregion

        #region Properties

        public Corner startCorner { get { return m_StartCorner; } set { SetProperty(ref m_StartCorner, value); } }
        
        public Axis startAxis { get { return m_StartAxis; } set { SetProperty(ref m_StartAxis, value); } }

        public Vector2 spacing { get { return m_Spacing; } set { SetProperty(ref m_Spacing, value); } }

        public int numRows { get { return m_NumRows; } set { m_NumRows = value; } }
        
        public int numColumns { get { return m_NumColumns; } set { m_NumColumns = value; } }

        #region Read-only Properties

        /// <summary>
        /// Cell size is the rect size, less padding and the spacing between cells, divided by the
        /// count on that axis. For width 200, two columns, spacing 10 and horizontal padding 20, it
        /// is 200/2 − 30/2 = 85, and 2·85 + 10 + 20 = 200 again. Both counts are divisors, so they
        /// must be nonzero.
        /// </summary>
        protected Vector2 cellSize
        {
            get
            {
                var rectWidth = rectTransform.rect.size.x;
                var rectHeight = rectTransform.rect.size.y;
                var paddingAndSpacing = new Vector2(
                    spacing.x * (numColumns - 1) + padding.horizontal,
                    spacing.y * (numRows - 1) + padding.vertical);

                return new Vector2(
                    1f / numColumns * rectWidth - paddingAndSpacing.x / numColumns,
                    1f / numRows * rectHeight - paddingAndSpacing.y / numRows);
            }
        }

        #endregion

        #endregion

        #region Lifecycle

        /// <summary>
        /// Minimum and preferred width are both the full grid width, which by the cellSize formula
        /// is the rect width again (20 + 2·(85+10) − 10 = 200). The base call gathers rectChildren,
        /// which the later passes read.
        /// </summary>
        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            SetLayoutInputForAxis(padding.horizontal + (cellSize.x + spacing.x) * numColumns - spacing.x,
                padding.horizontal + (cellSize.x + spacing.x) * numColumns - spacing.x, -1, 0);
        }

        /// <summary>
        /// Gives the same result for height as the horizontal input gives for width. There is no
        /// base call, since rectChildren was already gathered in the horizontal input pass.
        /// </summary>
        public override void CalculateLayoutInputVertical()
        {
            var minHeight = padding.vertical + (cellSize.y + spacing.y) * numRows - spacing.y;
            SetLayoutInputForAxis(minHeight, minHeight, -1, 1);
        }

        public override void SetLayoutHorizontal()
        {
            SetCellsAlongAxis(0);
        }

        public override void SetLayoutVertical()
        {
            SetCellsAlongAxis(1);
        }

        #endregion

        private void SetCellsAlongAxis(int axis)
        {
            // The horizontal pass only claims anchors, position and size for each child and sets
            // its size; all positioning waits for the vertical pass.
            if (axis == 0)
            {
                for (var i = 0; i < rectChildren.Count; i++)
                {
                    var rect = rectChildren[i];
                    m_Tracker.Add(this, rect,
                        DrivenTransformProperties.Anchors | DrivenTransformProperties.AnchoredPosition |
                        DrivenTransformProperties.SizeDelta);
                    rect.anchorMin = Vector2.up;
                    rect.anchorMax = Vector2.up;
                    rect.sizeDelta = cellSize;
                }

                return;
            }

            var rectWidth = rectTransform.rect.size.x;
            var rectHeight = rectTransform.rect.size.y;

            var cornerX = (int) startCorner % 2;
            var cornerY = (int) startCorner / 2;

            int columnCount;
            int rowCount;
            int cellsPerMainAxis;
            int actualCellCountX;
            int actualCellCountY;
            // The start axis is clamped to the child count, and the other axis to the rows or
            // columns needed to hold all children. With 5 children, 2 columns and 2 rows, 2
            // columns are used, ceil(5/2) = 3 rows are needed, and the clamp keeps 2.
            if (startAxis == Axis.Horizontal)
            {
                columnCount = numColumns;
                int requiredCellCountX = columnCount;
                actualCellCountX = Mathf.Clamp(requiredCellCountX, 1, rectChildren.Count);
                int requiredCellCountY = Mathf.CeilToInt(rectChildren.Count / (float) columnCount);
                actualCellCountY = Mathf.Clamp(numRows, 1, requiredCellCountY);
                cellsPerMainAxis = actualCellCountX;
            }
            else
            {
                rowCount = numRows;
                int requiredCellCountY = rowCount;
                actualCellCountY = Mathf.Clamp(requiredCellCountY, 1, rectChildren.Count);
                int requiredCellCountX = Mathf.CeilToInt(rectChildren.Count / (float) rowCount);
                actualCellCountX = Mathf.Clamp(numColumns, 1, requiredCellCountX);
                cellsPerMainAxis = actualCellCountY;
            }

            var requiredSpace = new Vector2(
                actualCellCountX * cellSize.x + (actualCellCountX - 1) * spacing.x,
                actualCellCountY * cellSize.y + (actualCellCountY - 1) * spacing.y);
            // GetStartOffset shifts the occupied block inside the padded rect according to child
            // alignment.
            var startOffset = new Vector2(
                GetStartOffset(0, requiredSpace.x),
                GetStartOffset(1, requiredSpace.y));

            for (int i = 0; i < rectChildren.Count; i++)
            {
                int positionX;
                int positionY;
                // Children fill along the start axis first, so horizontally with 2 per row, child
                // 3 lands in column 1, row 1.
                if (startAxis == Axis.Horizontal)
                {
                    positionX = i % cellsPerMainAxis;
                    positionY = i / cellsPerMainAxis;
                }
                else
                {
                    positionX = i / cellsPerMainAxis;
                    positionY = i % cellsPerMainAxis;
                }
                // Mirroring flips the index within the used cells, so column 0 of 2 becomes column
                // 1 for a right-side corner.
                if (cornerX == 1)
                    positionX = actualCellCountX - 1 - positionX;
                if (cornerY == 1)
                    positionY = actualCellCountY - 1 - positionY;

                SetChildAlongAxis(rectChildren[i], 0, startOffset.x + (cellSize[0] + spacing[0]) * positionX,
                    cellSize[0]);
                SetChildAlongAxis(rectChildren[i], 1, startOffset.y + (cellSize[1] + spacing[1]) * positionY,
                    cellSize[1]);
            }
        }
    }
}
