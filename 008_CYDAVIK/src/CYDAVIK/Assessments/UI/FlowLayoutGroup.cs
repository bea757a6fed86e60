using CYDAVIK.Core.Utils.V2;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Assessments.V1;

namespace CYDAVIK.Assessments.UI
{
    /// <summary>
    /// Lays children out in wrapping rows, or in wrapping columns when FlowByColumns is true. A
    /// segment breaks when the next child would pass the limiter's size minus padding, or when the
    /// per-row or per-column item limit is reached.
    /// </summary>
    public class FlowLayoutGroup : LayoutGroup
    {
        /// <summary>
        /// Cache calculated heights.
        /// </summary>
        private float _contentHeight;

        /// <summary>
        /// Cache calculated widths.
        /// </summary>
        private float _contentWidth;

        /// <summary>
        /// Whether Child cells should be forced to the same height.
        /// </summary>
        public bool ChildForceExpandHeight;

        /// <summary>
        /// Whether Child cells should be forced to the same width.
        /// </summary>
        public bool ChildForceExpandWidth;

        /// <summary>
        /// Vertical and horizontal distance between cells.
        /// </summary>
        public float Spacing;

        /// <summary>
        /// Whether to create a series of columns and fill them first, or create rows and fill them if this is true.
        /// I.E. A false value will result in columns that expand horizontally by adding a row when there's no space
        /// to add a new element. A true value will fill a row and then continue to the next row, all the while expanding
        /// in height when there's no space to add a new element.
        /// </summary>
        public bool FlowByColumns;

        #region Advanced Config Fields

        /// <summary>
        /// Object which the Layout Group can use to constrain its max area, such as a panel or scroll rect. Any child will be
        /// forced to reduce its preferred size if it violates the constraints. Set this to null to use the layout group's
        /// default rect reference.
        /// </summary>
        [SerializeField]
        private RectTransform _rectSizeLimit;

        /// <summary>
        /// A hard cut off limit for the number of items that appear in a single row, leave as -1 to set limit
        /// to infinity.
        /// </summary>
        [Header("Advanced Config")]
        [SerializeField]
        private int _limitItemsPerRow = -1;

        /// <summary>
        /// A hard cut off limit for the number of items that appear in a single column, leave as -1 to set limit
        /// to infinity.
        /// </summary>
        [SerializeField]
        private int _limitItemsPerColumn = -1;

        #endregion

        /// <summary>
        /// Cached Container for segment transforms
        /// </summary>
        private readonly System.Collections.Generic.IList<RectTransform> _segmentList =
            new System.Collections.Generic.List<RectTransform>();

        #region Properties

        /// <summary>
        /// Whether the child alignment is horizontally centered.
        /// </summary>
        protected bool IsCenterAlign
        {
            get
            {
                return this.childAlignment == TextAnchor.UpperCenter ||
                       this.childAlignment == TextAnchor.MiddleCenter ||
                       this.childAlignment == TextAnchor.LowerCenter;
            }
        }

        /// <summary>
        /// Whether the child alignment is on the right.
        /// </summary>
        protected bool IsRightAlign
        {
            get
            {
                return this.childAlignment == TextAnchor.UpperRight || this.childAlignment == TextAnchor.MiddleRight ||
                       this.childAlignment == TextAnchor.LowerRight;
            }
        }

        /// <summary>
        /// Whether the child alignment is vertically centered.
        /// </summary>
        protected bool IsMiddleAlign
        {
            get
            {
                return this.childAlignment == TextAnchor.MiddleLeft || this.childAlignment == TextAnchor.MiddleRight ||
                       this.childAlignment == TextAnchor.MiddleCenter;
            }
        }

        /// <summary>
        /// Whether the child alignment is at the bottom.
        /// </summary>
        protected bool IsLowerAlign
        {
            get
            {
                return this.childAlignment == TextAnchor.LowerLeft || this.childAlignment == TextAnchor.LowerRight ||
                       this.childAlignment == TextAnchor.LowerCenter;
            }
        }

        /// <summary>
        /// Gets and sets the RectTransform which the max size of this LayoutGroup will be constrained by.
        /// If none is set, prefers to use the LayoutGroup's own RectTransform.
        /// </summary>
        public RectTransform RectSizeLimiter
        {
            get
            {
                if (_rectSizeLimit != null)
                {
                    return _rectSizeLimit;
                }

                return rectTransform;
            }
            set { _rectSizeLimit = value; }
        }

        /// <summary>
        /// How many segments wide or high this layout is.
        /// </summary>
        public int Segments { get; private set; }

        #endregion

        /// <summary>
        /// Runs the whole flow pass without moving anything, only to refresh rectChildren, Segments
        /// and both size caches. CalculateLayoutInputVertical reads the height cached here, so this
        /// pass must run first.
        /// </summary>
        public override void CalculateLayoutInputHorizontal()
        {
            if (!this.gameObject.activeSelf)
            {
                Debug.LogWarning("CalculateLayoutInputHorizontal but game object is inactive");
            }

            // The base call rebuilds rectChildren, which the flow pass below iterates. It must
            // come before the pass.
            base.CalculateLayoutInputHorizontal();
            // Make sure we wipe the segment list
            if (FlowByColumns)
            {
                this.SetLayoutByColumn(0, false);
            }
            else
            {
                this.SetLayoutByRow(0, false);
            }

            // Calculate the overall width based on our cached processing
            this.SetLayoutInputForAxis(this._contentWidth, this._contentWidth, -1, 0);
        }

        /// <summary>
        /// Every set pass redoes the wrapping from scratch and positions children along this one
        /// axis only.
        /// </summary>
        public override void SetLayoutHorizontal() { this.SetLayout(0, true); }

        /// <summary>
        /// Computes nothing itself. It reports the height cached by the last horizontal input pass.
        /// </summary>
        public override void CalculateLayoutInputVertical()
        {
            // Calculate the overall height based on our cached processing
            this.SetLayoutInputForAxis(this._contentHeight, this._contentHeight, -1, 1);
        }

        public override void SetLayoutVertical() { this.SetLayout(1, true); }

        /// <summary>
        /// Perform calculations and adjust cached layout based on the Flow settings
        /// </summary>
        public void ManualUpdate()
        {
            // The order matters. The input pass refreshes rectChildren and the caches that the set
            // passes and the middle alignment offsets read.
            this.CalculateLayoutInputHorizontal();
            this.SetLayoutHorizontal();
            this.CalculateLayoutInputVertical();
            this.SetLayoutVertical();
        }

        // Redirect layout calcs for unity layout rebuilding
        public void SetLayout(int axis, bool layoutInput)
        {
            // Calls the same routine the input pass uses, so the size caches are overwritten with
            // values recomputed from current child sizes.
            if (FlowByColumns)
            {
                this.SetLayoutByColumn(axis, layoutInput);
            }
            else
            {
                this.SetLayoutByRow(axis, layoutInput);
            }
        }

        /// <summary>
        /// Calculate and optionally adjust child transforms for the Flow layout
        /// </summary>
        /// <param name="axis"> Layout axis for transform setting. 0 is horizontal and 1 is vertical.</param>
        /// <param name="moveChildren"> Whether child transforms should be adjusted, setting false will effectively just populate
        /// the size caches</param>
        private void SetLayoutByRow(int axis, bool moveChildren)
        {
            // Local variable for our vertical offset, needs to know a few things
            float yOffset = IsLowerAlign ? this.padding.bottom : this.padding.top;

            // The forced width of the layout, this is used to overflow items that don't fit in a single row 
            var finalLayoutWidth = 0f;

            // Start off by initializing our segment count
            Segments = 1;

            // Calculate the rect dimensions for future use
            var layoutHeight = Mathf.Abs(this.rectTransform.rect.height);
            // This is the width available to one row. With a limiter 500 wide and 10 padding on
            // each side, rows wrap past 480.
            var segmentConstraint = Mathf.Abs(this.RectSizeLimiter.rect.width) - this.padding.left - this.padding.right;

            // Save the entire "expanded" width of a single line
            var rowWidth = 0f;
            var maxRowHeight = 0f;
            // rectChildren omits children that are inactive or ignore layout, so a mismatch only
            // warns and layout goes on with the smaller set.
            if (this.rectChildren.Count != this.transform.childCount)
            {
                Debug.LogWarning("FlowLayoutGroup does not have proper children");
            }

            // Cache the height and width involving all of our segments
            for (var index = 0; index < rectChildren.Count; index++)
            {
                // Item is an index value used to reverse actual x position to apply overrides
                // Make this local to each cell in case we need to return to normal sequential processing
                var itemIndex = this.IsLowerAlign ? rectChildren.Count - 1 - index : index;

                // Current Child Transform we are processing
                var child = rectChildren[itemIndex];
                var childSegWidth = Mathf.Abs(LayoutUtility.GetPreferredSize(child, 0));
                var childSegHeight = Mathf.Abs(LayoutUtility.GetPreferredSize(child, 1));
                // An oversize child is clamped to exactly the constraint. When it starts a row,
                // rowWidth + width never exceeds the limit, so no empty row is emitted.
                childSegWidth = Mathf.Min(childSegWidth, segmentConstraint);

                // Adding the element to this segment would cause a conflict where childSegWidth puts us at the flowLimit,
                // Start a new segment then place in this one
                if (_segmentList.Count > 0)
                {
                    // Spacing is added before every child after the first in a row. If the child
                    // then wraps, the spacing is taken back off.
                    rowWidth += this.Spacing;
                }

                // If a limit per row exists and we reach it, wrap to the next row
                if (rowWidth + childSegWidth > segmentConstraint || _limitItemsPerRow > 0 && _segmentList.Count >= _limitItemsPerRow)
                {
                    // The row is full: either the child overflows, or _limitItemsPerRow is above 0
                    // and reached. Because && binds before ||, a limit of 0 or -1 never caps a
                    // row. The spacing just added is removed because nothing follows it in this
                    // row.
                    rowWidth -= this.Spacing;
                    if (moveChildren)
                    {
                        // Calculate the Vertical start location for this segment
                        var verticalOffset = this.CalculateRowVerticalOffset(layoutHeight, yOffset, maxRowHeight);
                        // Rows always start at padding.left. LayoutRow applies horizontal
                        // alignment inside segmentConstraint itself.
                        this.LayoutRow(this._segmentList, rowWidth, maxRowHeight,
                            segmentConstraint,
                            this.padding.left, verticalOffset, axis);
                    }
                    this._segmentList.Clear();
                    this.Segments++;
                    // yOffset moves past this row and one spacing gap. With lower alignment it
                    // counts up from the bottom padding, because children are walked last to
                    // first.
                    yOffset += maxRowHeight;
                    yOffset += this.Spacing;

                    // The widest finished row sets the content width.
                    finalLayoutWidth = Mathf.Max(finalLayoutWidth, rowWidth);

                    // Reset the current sizes to reloop
                    maxRowHeight = 0;
                    rowWidth = 0;
                }

                //Add width to this lap
                rowWidth += childSegWidth;
                this._segmentList.Add(child);
                if (childSegHeight > maxRowHeight)
                {
                    maxRowHeight = childSegHeight;
                }

            }

            // The last row is never closed inside the loop, so it is laid out here. With no
            // children this lays out an empty list and leaves a height of just padding.
            if (moveChildren)
            {
                // Calculate the Vertical start location for this segment
                var verticalOffset = this.CalculateRowVerticalOffset(layoutHeight, yOffset, maxRowHeight);
                this.LayoutRow(this._segmentList, rowWidth, maxRowHeight,
                    segmentConstraint, this.padding.left, verticalOffset, axis);
            }

            // The list is shared between passes and must be empty before the next one starts.
            this._segmentList.Clear();

            // Add final yOffset
            yOffset += maxRowHeight;
            // Adds the padding on the side opposite the one yOffset started from. With padding
            // 10/10, rows 40 and 30 high and spacing 5, the height is 10+40+5+30+10 = 95.
            yOffset += this.IsLowerAlign ? this.padding.top : this.padding.bottom;

            finalLayoutWidth = Mathf.Max(finalLayoutWidth, rowWidth);

            // Account for and pad the right side when processing width here, not in rebuilding methods
            // This is used defined padding, the flow group should not use it's half of child spacing post calculations.
            finalLayoutWidth += this.padding.left + this.padding.right;

            // Set Final Cache Sizes
            this._contentHeight = yOffset;
            // The content width is the widest row plus left and right padding, e.g. 300 + 20 =
            // 320.
            this._contentWidth = finalLayoutWidth;
        }

        /// <summary>
        /// Mirrors SetLayoutByRow with the axes swapped. Columns wrap on the limiter's height, and
        /// horizontalOffset accumulates column widths.
        /// </summary>
        private void SetLayoutByColumn(int axis, bool moveChildren)
        {
            // Local variable for our horizontal offset, needs to know a few things
            float horizontalOffset =
                this.IsRightAlign ? this.padding.right : this.padding.left;

            // The forced height of the layout, this is used to overflow items that don't fit in a single column 
            var finalLayoutHeight = 0f;

            // Start off by initializing our segment count
            Segments = 1;

            // Calculate the rect dimensions for future use
            var layoutWidth = Mathf.Abs(this.rectTransform.rect.width);
            // This is the height available to one column, inside the top and bottom padding.
            var segmentConstraint = Mathf.Abs(this.RectSizeLimiter.rect.size.y) - this.padding.top - this.padding.bottom;

            // Save the entire "expanded" height of a single line
            var columnHeight = 0f;
            var maxColWidth = 0f;
            if (rectChildren.Count != this.transform.childCount)
            {
                CYDAVIKLog.Log(AssessmentLogCat.Generic, "Flow Layout Group has bad children");
            }

            // Cache the height and width involving all of our segments
            for (var index = 0; index < rectChildren.Count; index++)
            {
                // Item is an index value used to reverse actual x position to apply overrides
                var itemIndex = this.IsRightAlign ? rectChildren.Count - 1 - index : index;

                // Current Child Transform we are processing
                var child = rectChildren[itemIndex];
                var childSegWidth = Mathf.Abs(LayoutUtility.GetPreferredSize(child, 0));
                var childSegHeight = Mathf.Abs(LayoutUtility.GetPreferredSize(child, 1));
                // Clamped for the same reason as the row case. An oversize child alone fills a
                // column and never forces an empty one.
                childSegHeight = Mathf.Min(childSegHeight, segmentConstraint);

                // Adding the element to this segment would cause a conflict where childSegHeight puts us at the flowLimit,
                // Start a new segment then place in this one
                if (this._segmentList.Count > 0)
                {
                    columnHeight += this.Spacing;
                }

                // If a limit per column exists and we reach it, wrap to the next row
                if (columnHeight + childSegHeight > segmentConstraint || _limitItemsPerColumn > 0 && _segmentList.Count >= _limitItemsPerColumn)
                {
                    // The column is full. As with rows, a _limitItemsPerColumn of 0 or -1 means no
                    // cap, and the trailing spacing is dropped.
                    columnHeight -= this.Spacing;
                    if (moveChildren)
                    {
                        // Used for determining the horizontal start position of the current row
                        var col = this.CalculateColumnHorizontalOffset(
                            layoutWidth, horizontalOffset, maxColWidth);
                        this.LayoutColumn(this._segmentList, maxColWidth, columnHeight,
                            segmentConstraint,
                            col, this.padding.top, axis);
                    }
                    this._segmentList.Clear();
                    this.Segments++;
                    horizontalOffset += maxColWidth;
                    horizontalOffset += this.Spacing;

                    // The tallest finished column sets the content height.
                    finalLayoutHeight = Mathf.Max(columnHeight, finalLayoutHeight);

                    // Reset the current sizes to reloop
                    maxColWidth = 0;
                    columnHeight = 0;
                }

                //Add height to this lap
                columnHeight += childSegHeight;
                this._segmentList.Add(child);
                if (childSegWidth > maxColWidth)
                {
                    maxColWidth = childSegWidth;
                }
            }

            if (moveChildren)
            {
                // Used for determining the horizontal start position of the current row
                var col = this.CalculateColumnHorizontalOffset(
                    layoutWidth, horizontalOffset, maxColWidth);
                this.LayoutColumn(this._segmentList, maxColWidth, columnHeight,
                    segmentConstraint, col, this.padding.top, axis);
            }

            this._segmentList.Clear();

            // Move controls to next segment position
            horizontalOffset += maxColWidth;
            // Closes the content width with padding on the far side, after the last column's
            // width.
            horizontalOffset += this.IsRightAlign ? this.padding.left : this.padding.right;

            finalLayoutHeight = Mathf.Max(columnHeight, finalLayoutHeight);

            // Account for and pad the top and bottom when processing height here, not in rebuilding methods
            finalLayoutHeight += this.padding.top + this.padding.bottom;

            // Set Final Cache Sizes
            this._contentWidth = horizontalOffset;
            // The content height is the tallest column plus top and bottom padding.
            this._contentHeight = finalLayoutHeight;
        }

        /// <summary>
        /// Calcuate the y offset of the current row according to the prefered alignment and number of segments
        /// </summary>
        /// <param name="containerHeight">Total container height</param>
        /// <param name="yOffset">Total offset to this point (including padding and previous segments).</param>
        /// <param name="currentRowHeight">Height of the row that the offset is being calculated for.</param>
        /// <returns>Vertical offset of the next segment row.</returns>
        private float CalculateRowVerticalOffset(float containerHeight, float yOffset, float currentRowHeight)
        {
            var verticalOffset = 0f;
            if (this.IsLowerAlign)
            {
                // Measured from the top. With container 200, bottom offset 10 and row height 40,
                // the row starts at 150.
                verticalOffset = containerHeight - yOffset - currentRowHeight;
            }
            else if (this.IsMiddleAlign)
            {
                // Middle alignment centres the whole block using _contentHeight from the latest
                // flow pass. With container 200, content 95 and yOffset 10, the row starts at 100
                // - 47.5 + 10 = 62.5.
                verticalOffset = containerHeight * 0.5f - this._contentHeight * 0.5f + yOffset;
            }
            else
            {
                verticalOffset = yOffset;
            }

            return verticalOffset;
        }

        /// <summary>
        /// Calculate the x offset of the current column.
        /// </summary>
        /// <param name="containerWidth">Total container width.</param>
        /// <param name="xOffset">Horizontal offset of the column.</param>
        /// <param name="currentColumnWidth">The width of the column that is having it's offset calculated.</param>
        /// <returns>Horizontal offset of the column.</returns>
        private float CalculateColumnHorizontalOffset(float containerWidth, float xOffset, float currentColumnWidth)
        {
            var horizontalOffset = 0f;
            if (this.IsRightAlign)
            {
                horizontalOffset = containerWidth - xOffset - currentColumnWidth;
            }
            else if (this.IsCenterAlign)
            {
                // Uses _contentWidth from the latest flow pass, the same way the row version
                // centres with _contentHeight.
                horizontalOffset = containerWidth * 0.5f - this._contentWidth * 0.5f + xOffset;
            }
            else
            {
                horizontalOffset = xOffset;
            }

            return horizontalOffset;
        }

        #region Helper Methods

        /// <summary>
        /// Layout a single row of information to the current segment, like a mini layout group itself.
        /// </summary>
        /// <param name="contents">All of the contents for this segment</param>
        /// <param name="rowWidth">The total width taken up by this segment / row of elements</param>
        /// <param name="rowHeight">The total height of the segment, it's maximum height </param>
        /// <param name="maxWidth">Our maximum container width</param>
        /// <param name="xOffset">The xPosition to layout this row at</param>
        /// <param name="yOffset">The yPosition to layout this row at</param>
        /// <param name="axis">Cached axis so we know how to set children width or height along a single axis</param>
        protected void LayoutRow(System.Collections.Generic.IList<RectTransform> contents, float rowWidth, float rowHeight,
            float maxWidth, float xOffset, float yOffset, int axis)
        {
            // Get alignment for the container
            float col = xOffset;
            // Alignment offsets apply only without forced width, since forced children already
            // fill maxWidth. With maxWidth 480 and row 300, centre shifts by 90 and right shifts
            // by 180.
            if (!ChildForceExpandWidth && IsCenterAlign)
            {
                col += (maxWidth - rowWidth) * 0.5f;
            }
            else if (!ChildForceExpandWidth && IsRightAlign)
            {
                col += (maxWidth - rowWidth);
            }

            var xForceWidth = 0f;

            // Expand the element though not in parallel to the unity grid layout method,
            // We allow our width setting to override the child element
            if (ChildForceExpandWidth)
            {
                // Only expand flexible width children
                var rowFlexChildren = 0;
                // This reads _segmentList, which is the list both callers pass as contents.
                for (int i = 0; i < _segmentList.Count; i++)
                {
                    if (LayoutUtility.GetFlexibleWidth(this._segmentList[i]) > 0)
                    {
                        rowFlexChildren++;
                    }
                }

                // Force width only	if there are children that should expand
                if (rowFlexChildren > 0)
                {
                    // The leftover width is shared equally by flexible children only. 180 spare
                    // over 2 flexible children adds 90 to each. With no flexible child nothing
                    // expands.
                    xForceWidth = (maxWidth - rowWidth) / rowFlexChildren;
                }
            }

            for (var index = 0; index < this._segmentList.Count; index++)
            {
                // Do not pay attention to horizontal alignment as we're setting it manually here
                var itemIndex = IsLowerAlign ? this._segmentList.Count - 1 - index : index;
                var element = this._segmentList[itemIndex];

                // Ordering is different now so not sure how it will work!
                var dataXSize = LayoutUtility.GetPreferredSize(element, 0);

                // Do not use the method used in Grid layout, as we may need to expand other elements.
                if (LayoutUtility.GetFlexibleWidth(element) > 0f)
                    dataXSize += xForceWidth;

                // yForceHeight is reserved for forcing child heights.
                var dataYSize = LayoutUtility.GetPreferredSize(element, 1);
                if (this.ChildForceExpandHeight)
                {
                    // Forced height makes every child as tall as the row's tallest child.
                    dataYSize = rowHeight;
                }

                // The forced extra can push a child past the row width, so it is clamped back to
                // maxWidth.
                dataXSize = Mathf.Min(dataXSize, maxWidth);


                var yPos = yOffset;

                // Vertical alignment inside the row. A 30-high child in a 40-high row moves down 5
                // when middle aligned and 10 when lower aligned.
                if (IsMiddleAlign)
                {
                    yPos += (rowHeight - dataYSize) * 0.5f;
                }
                else if (IsLowerAlign)
                {
                    yPos += rowHeight - dataYSize;
                }

                // Set the child based on axis
                if (axis == 0)
                {
                    // Only the axis of the current pass is written. The other axis is set in its
                    // own pass.
                    SetChildAlongAxis(element, 0, col, dataXSize);
                }
                else
                {
                    SetChildAlongAxis(element, 1, yPos, dataYSize);
                }

                // col advances even on the vertical pass, but only horizontal positions depend on
                // it.
                col += dataXSize + Spacing;
            }
        }

        protected void LayoutColumn(System.Collections.Generic.IList<RectTransform> contents, float segmentWidth, float segmentHeight,
            float maxHeight, float xOffset, float yOffset, int axis)
        {
            float row = yOffset;
            // As in LayoutRow, alignment offsets apply only when heights are not forced.
            if (!ChildForceExpandHeight && IsMiddleAlign)
            {
                row += (maxHeight - segmentHeight) * 0.5f;
            }
            else if (!ChildForceExpandHeight && IsLowerAlign)
            {
                row += (maxHeight - segmentHeight);
            }

            var yForceHeight = 0f;

            // Expand the element though not in parallel to the unity grid layout method,
            // We allow our height setting to override the child element
            if (ChildForceExpandHeight)
            {
                // Only expand flexible height children
                var colFlexChildren = 0;
                for (int i = 0; i < this._segmentList.Count; i++)
                {
                    if (LayoutUtility.GetFlexibleHeight(this._segmentList[i]) > 0)
                    {
                        colFlexChildren++;
                    }
                }

                if (colFlexChildren > 0)
                {
                    // The spare height is split among flexible children, e.g. 100 spare over 4
                    // adds 25 each.
                    yForceHeight = (maxHeight - segmentHeight) / colFlexChildren;
                }
            }

            for (var index = 0; index < this._segmentList.Count; index++)
            {
                // Do not pay attention to horizonal alignemnt as we're setting it manually here
                var itemIndex = IsRightAlign ? this._segmentList.Count - 1 - index : index;
                var element = this._segmentList[itemIndex];


                // Do not use the method used in Grid layout, as we may need to expand other elements.
                var dataYSize = LayoutUtility.GetPreferredSize(element, 1);
                if (LayoutUtility.GetFlexibleHeight(element) > 0)
                    dataYSize += yForceHeight;

                var dataXSize = LayoutUtility.GetPreferredSize(element, 0);
                if (this.ChildForceExpandWidth)
                {
                    // Forced width makes every child as wide as the column's widest child.
                    dataXSize = segmentWidth;
                }

                dataYSize = Mathf.Min(dataYSize, maxHeight);

                var xPos = xOffset;

                if (IsCenterAlign)
                {
                    xPos += (segmentWidth - dataXSize) * 0.5f;
                }
                else if (IsRightAlign)
                {
                    xPos += segmentWidth - dataXSize;
                }

                // Set the child based on axis
                if (axis == 0)
                {
                    SetChildAlongAxis(element, 0, xPos, dataXSize);
                }
                else
                {
                    SetChildAlongAxis(element, 1, row, dataYSize);
                }

                // row advances even on the horizontal pass, but only vertical positions depend on
                // it.
                row += dataYSize + Spacing;
            }
        }



        #endregion

    }

}
