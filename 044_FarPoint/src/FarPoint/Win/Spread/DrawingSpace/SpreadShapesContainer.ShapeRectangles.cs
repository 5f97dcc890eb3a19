/*
 * Places and orders the shapes that are anchored to sheet cell ranges. IsShapeVisible and
 * IsShapeInViewport decide whether an anchor's columns and then its rows contain anything visible.
 * GetRangeTop, GetRangeLeft, GetRangeWidth and GetRangeHeight turn an anchor's cell indices and
 * offsets into coordinates, which the rectangle helpers and RefreshContainedShapes apply to
 * shapes. An anchor row or column equal to the count plus one is mapped onto the trailing frozen
 * area, whose extent comes from GetTrailingFrozenRowOffset and GetTrailingFrozenColumnOffset. The
 * rest reorders shapes while keeping anchorRegistry in step, names charts for the designer, and
 * recomputes per-pane origins when the zoom factor changes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Runtime.Serialization;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace FarPoint.Win.Spread.DrawingSpace
{
    public partial class SpreadShapesContainer : PSContainer, ISerializable, IDeserializationCallback, IPdfSupportPSObject
    {
        /// <summary>
        /// Uses the shape's own bkd anchor first and falls back to the registry entry keyed by the
        /// shape's UniqueIdentifier string; a null shape or a shape with neither anchor counts as
        /// not visible.
        /// </summary>
        internal bool IsShapeVisible(PSShape udContainer)
        {
            if (udContainer == null)
                return false;

            ShapeAnchor bind = udContainer.bkd;
            if (bind == null)
                bind = anchorRegistry.GetByKey(udContainer.UniqueIdentifier.ToString());

            if (bind != null)
                return IsShapeInViewport(udContainer, bind);
            return false;
        }

        /// <summary>
        /// Returns the incoming flag unchanged when it is already true or the shape is not
        /// DynamicSize; only a DynamicSize SpreadCameraShape can turn a false flag into true.
        /// </summary>
        private bool ApplyCameraSizeOverride(PSShape shape, bool isCameraContained)
        {
            if (!isCameraContained && shape.DynamicSize)
            {
                if (shape is SpreadCameraShape)
                {
                    bool WidthContained;
                    bool HeightContained;
                    ((SpreadCameraShape)shape).IsRangeVisible(out WidthContained, out HeightContained);
                    // True when the camera's range is not fully visible along either axis, e.g.
                    // WidthContained true and HeightContained false gives true.
                    isCameraContained = !WidthContained || !HeightContained;
                }
            }
            return isCameraContained;
        }

        /// <summary>
        /// Handles anchors with an edge in the count-plus-one position. Columns are tested first
        /// and rows only if a column passed, so the result is true only when both axes have
        /// something visible.
        /// </summary>
        private bool IsRangeBeyondFrozenArea(ShapeAnchor bind)
        {
            // Index of the first trailing frozen column, e.g. ColumnCount 10 with 2 trailing
            // frozen columns gives 8.
            int lastColPosBeforeInvis = sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount;
            int lastRowPosBeforeInvis = sheetView.RowCount - sheetView.FrozenTrailingRowCount;

            bool IsEndBindOutofSheet = (bind.StartColumn == sheetView.ColumnCount + 1) || (bind.EndColumn == sheetView.ColumnCount + 1);
            bool IsBindAlloutofSheet = (bind.StartColumn == sheetView.ColumnCount + 1) && (bind.EndColumn == sheetView.ColumnCount + 1);
            // A start in the count-plus-one position maps to the first trailing frozen column. An
            // end there maps to the column just before it. An end with zero offset stops at that
            // column's leading edge, so the column itself is excluded. E.g. ColumnCount 10, 2
            // trailing, StartColumn 5, EndColumn 11: columns 5 to 7 are tested.
            int nStartIndex = bind.StartColumn == sheetView.ColumnCount + 1 ? lastColPosBeforeInvis : bind.StartColumn;
            int nEndIndex = bind.EndColumn == sheetView.ColumnCount + 1 ? lastColPosBeforeInvis - 1 : bind.EndColumnOffset == 0 ? bind.EndColumn - 1 : bind.EndColumn;
            bool resizeChecksFinished = false;

            if (!IsBindAlloutofSheet)
            {
                // An end index equal to ColumnCount with a positive offset is accepted as visible
                // without querying the axis manager.
                if (nEndIndex == sheetView.ColumnCount && bind.EndColumnOffset > 0)
                {
                    resizeChecksFinished = true;
                }
                else
                {
                    if (nStartIndex <= nEndIndex)
                    {
                        // Asks about the span as a start index plus a count, so 5 to 7 is passed
                        // as (5, 3).
                        if (sheetView.CachedLinearRangeAxisManager.HasVisibleColumns(nStartIndex, nEndIndex - nStartIndex + 1))
                            resizeChecksFinished = true;
                    }
                }
            }

            // When no column was found visible but an edge sits in the count-plus-one position,
            // the column test passes only if the trailing frozen width is positive.
            if (!resizeChecksFinished && IsEndBindOutofSheet)
            {
                int sumOftrailingColWidth = GetFrozenColumnWidth();
                resizeChecksFinished = sumOftrailingColWidth > 0;
            }

            if (resizeChecksFinished)
            {
                // The flag is cleared so the returned value now reflects the row test alone.
                resizeChecksFinished = false;
                // Same mapping as for columns, applied to rows and the trailing frozen rows.
                nStartIndex = bind.StartRow == sheetView.RowCount + 1 ? lastRowPosBeforeInvis : bind.StartRow;
                nEndIndex = bind.EndRow == sheetView.RowCount + 1 ? lastRowPosBeforeInvis - 1 : bind.EndRowOffset == 0 ? bind.EndRow - 1 : bind.EndRow;
                IsBindAlloutofSheet = (bind.StartRow == sheetView.RowCount + 1) && (bind.EndRow == sheetView.RowCount + 1);

                if (!IsBindAlloutofSheet)
                {
                    if (nEndIndex == sheetView.RowCount && bind.EndRowOffset > 0)
                    {
                        resizeChecksFinished = true;
                    }
                    else
                    {
                        if (nStartIndex <= nEndIndex)
                        {
                            if (sheetView.CachedLinearRangeAxisManager.HasVisibleRows(nStartIndex, nEndIndex - nStartIndex + 1))
                                resizeChecksFinished = true;
                        }
                    }
                }

                // Row fallback, the same as for columns: with an edge in the count-plus-one
                // position, the row test passes only if the trailing frozen height is positive.
                bool IsEndBindoutofSheet = (bind.StartRow == sheetView.RowCount + 1) || (bind.EndRow == sheetView.RowCount + 1);
                if (!resizeChecksFinished && IsEndBindoutofSheet)
                {
                    int sumOftrailingColRowHeight = GetFrozenRowHeight();
                    resizeChecksFinished = sumOftrailingColRowHeight > 0;
                }
            }

            return resizeChecksFinished;
        }

        /// <summary>
        /// Returns true at once for shapes that do not move with cells, when the camera override
        /// yields false, when there is no anchor, or when the anchor ends past both the last column
        /// and the last row with positive offsets. Otherwise it tests columns, then rows.
        /// </summary>
        internal bool IsShapeInViewport(PSShape udContainer, ShapeAnchor bind)
        {
            // When the size is adjustable, the whole anchored span is tested; otherwise only the
            // start row or column is.
            bool isCameraContained = IsSizeAdjustable(udContainer);

            if (udContainer.DynamicMove == false || ApplyCameraSizeOverride(udContainer, isCameraContained) == false
                ||
                bind == null || (bind.EndColumn == sheetView.ColumnCount && bind.EndColumnOffset > 0 && bind.EndRow == sheetView.RowCount && bind.EndRowOffset > 0))
                return true;

            int nStartIndex = bind.StartColumn;
            int nEndIndex = nStartIndex;
            bool resizeChecksFinished = false;

            // Any edge in the count-plus-one position is handled entirely by
            // IsRangeBeyondFrozenArea.
            if (bind.StartColumn == sheetView.ColumnCount + 1 || bind.EndColumn == sheetView.ColumnCount + 1 ||
                bind.StartRow == sheetView.RowCount + 1 || bind.EndRow == sheetView.RowCount + 1)
            {
                return IsRangeBeyondFrozenArea(bind);
            }

            // E.g. StartColumn 3, EndColumn 6, EndColumnOffset 0 tests columns 3 to 5. With a
            // positive offset, column 6 is included.
            if (isCameraContained)
                nEndIndex = bind.EndColumnOffset == 0 && bind.EndColumn > 0 ? bind.EndColumn - 1 : bind.EndColumn;

            if (bind.EndColumn == sheetView.ColumnCount && bind.EndColumnOffset > 0)
            {
                resizeChecksFinished = true;
            }
            else
            {
                // Clamps a reversed span to the start column. The query end is also capped at
                // ColumnCount - 1, so the count passed is never past the sheet.
                nEndIndex = nEndIndex < nStartIndex ? nStartIndex : nEndIndex;

                if (nStartIndex <= nEndIndex && nStartIndex < sheetView.ColumnCount)
                {
                    if (sheetView.CachedLinearRangeAxisManager.HasVisibleColumns(nStartIndex, Math.Min(nEndIndex, sheetView.ColumnCount - 1) - nStartIndex + 1))
                        resizeChecksFinished = true;
                }
            }

            // A span crossing into the trailing frozen columns, e.g. ColumnCount 20 with 3
            // trailing (boundary 17) and columns 15 to 18, passes only when the trailing frozen
            // width is positive.
            int lastColBeforeInvis = sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount;
            if (!resizeChecksFinished && sheetView.FrozenTrailingColumnCount > 0)
            {
                if (nStartIndex < lastColBeforeInvis && nEndIndex >= lastColBeforeInvis)
                {
                    int sumOftrailingColWidth = GetFrozenColumnWidth();
                    resizeChecksFinished = sumOftrailingColWidth > 0;
                }
            }


            // The row test mirrors the column test with the same clamping and the same
            // frozen-boundary fallback.
            if (resizeChecksFinished) //check rows if columns are no need to resize
            {
                nStartIndex = bind.StartRow;
                if (isCameraContained)
                    nEndIndex = bind.EndRowOffset == 0 && bind.EndRow > 0 ? bind.EndRow - 1 : bind.EndRow;
                else
                    nEndIndex = nStartIndex;

                bool nextCheckRowFinished = false;

                if (bind.EndRow == sheetView.RowCount && bind.EndRowOffset > 0)
                {
                    nextCheckRowFinished = true;
                }
                else
                {
                    nEndIndex = nEndIndex < nStartIndex ? nStartIndex : nEndIndex;

                    if (nStartIndex <= nEndIndex && nStartIndex < sheetView.RowCount)
                    {
                        if (sheetView.CachedLinearRangeAxisManager.HasVisibleRows(nStartIndex, Math.Min(nEndIndex, sheetView.RowCount - 1) - nStartIndex + 1))
                            nextCheckRowFinished = true;
                    }

                    // The variable is reused here to hold the first trailing frozen row index.
                    lastColBeforeInvis = sheetView.RowCount - sheetView.FrozenTrailingRowCount;
                    if (!nextCheckRowFinished)
                    {
                        if (nStartIndex < lastColBeforeInvis && nEndIndex >= lastColBeforeInvis)
                        {
                            int sumOftrailingRowHeight = GetFrozenRowHeight();
                            nextCheckRowFinished = sumOftrailingRowHeight > 0;
                        }
                    }
                }
                // Both axes must pass for the shape to count as in the viewport.
                resizeChecksFinished &= nextCheckRowFinished;
            }
            return resizeChecksFinished;
        }

        /// <summary>
        /// Builds the full rectangle from the anchor regardless of the shape's DynamicMove and
        /// DynamicSize settings.
        /// </summary>
        internal Rectangle GetRangeRectangle(ShapeAnchor bind)
        {
            int y = GetRangeTop(bind);
            int height = GetRangeHeight(bind);
            int x = GetRangeLeft(bind);
            int width = GetRangeWidth(bind);
            return new System.Drawing.Rectangle(x, y, width, height);
        }

        /// <summary>
        /// Uses only the shape's own bkd anchor. When that is null, the shape's current rectangle
        /// comes back unchanged.
        /// </summary>
        private System.Drawing.Rectangle GetShapeRectangle(PSShape udContainer, bool isResizeRow)
        {
            return GetShapeRectangleForAxis(udContainer, isResizeRow, udContainer.bkd);
        }

        /// <summary>
        /// Position follows the anchor only when DynamicMove is set, and size only when
        /// IsSizeAdjustable is true. Any part not driven by the anchor keeps the shape's current
        /// value.
        /// </summary>
        private System.Drawing.Rectangle GetRectangleForRange(PSShape udContainer, ShapeAnchor bind)
        {
            System.Drawing.Rectangle rect = udContainer.Rectangle;

            if (bind == null)
                return udContainer.Rectangle;

            bool DynamicMove = udContainer.DynamicMove;
            bool DynamicSize = IsSizeAdjustable(udContainer);

            int x = rect.X;
            int y = rect.Y;
            int width = rect.Width;
            int height = rect.Height;

            if (DynamicMove)
            {
                y = GetRangeTop(bind);
                x = GetRangeLeft(bind);
            }

            if (DynamicSize)
            {
                height = GetRangeHeight(bind);
                width = GetRangeWidth(bind);
            }

            return new System.Drawing.Rectangle(x, y, width, height);
        }

        /// <summary>
        /// Recomputes a single axis: y and height when isResizeRow is true, otherwise x and width.
        /// The other axis is copied from the shape's current rectangle, so a row change leaves
        /// horizontal placement alone.
        /// </summary>
        internal System.Drawing.Rectangle GetShapeRectangleForAxis(PSShape udContainer, bool isResizeRow, ShapeAnchor bind)
        {
            System.Drawing.Rectangle rect = udContainer.Rectangle;

            if (bind == null)
                return udContainer.Rectangle;

            bool DynamicMove = udContainer.DynamicMove;
            bool DynamicSize = IsSizeAdjustable(udContainer);

            int x = udContainer.Rectangle.X;
            int y = udContainer.Rectangle.Y;
            int width = udContainer.Rectangle.Width;
            int height = udContainer.Rectangle.Height;

            if (isResizeRow)
            {
                y = DynamicMove ? GetRangeTop(bind) : udContainer.Rectangle.Y;
                height = DynamicSize ? GetRangeHeight(bind) : udContainer.Rectangle.Height;
            }
            else
            {
                x = DynamicMove ? GetRangeLeft(bind) : rect.X;
                width = DynamicSize ? GetRangeWidth(bind) : rect.Width;
            }

            return new System.Drawing.Rectangle(x, y, width, height);
        }

        /// <summary>
        /// Sums the anchor's height. The first row contributes only what lies below StartRowOffset.
        /// The last row contributes up to EndRowOffset. Whole rows in between count fully, and
        /// count-plus-one positions are measured against the trailing frozen height divided by the
        /// zoom.
        /// </summary>
        internal int GetRangeHeight(ShapeAnchor bind)
        {
            int height = 0;
            int nOutOfSheetRows = -1;
            
            int lastRowPosBeforeInvis = sheetView.RowCount - sheetView.FrozenTrailingRowCount;
            // An anchor edge at RowCount has no row to measure, so its offsets alone supply the
            // height.
            if (bind.EndRow == sheetView.RowCount && bind.StartRow == sheetView.RowCount)
                height = bind.EndRowOffset - bind.StartRowOffset;
            else if (bind.EndRow == sheetView.RowCount && bind.StartRow != sheetView.RowCount)
                height = bind.EndRowOffset;

            double zoomFactor = sheetView.ScaleDimensionX;

            if (bind.EndRow == sheetView.RowCount + 1 && bind.StartRow == sheetView.RowCount + 1)
            {
                nOutOfSheetRows = GetFrozenRowHeight();
                // Both edges in the trailing frozen area. E.g. StartRowOffset 10, EndRowOffset 50,
                // frozen height 60 at zoom 1.5 gives Min(40, 40 - 10) = 30, and the result is
                // never below 1.
                height = Math.Min(bind.EndRowOffset - bind.StartRowOffset, (int)Math.Round((nOutOfSheetRows / zoomFactor)) - bind.StartRowOffset);
                height = Math.Max(1, height);
            }
            else if (bind.EndRow == sheetView.RowCount + 1 && bind.StartRow < sheetView.RowCount)
            {
                nOutOfSheetRows = GetFrozenRowHeight();
                // Ends in the trailing frozen area: the end offset is capped at the frozen height
                // scaled back by the zoom.
                height = Math.Min(bind.EndRowOffset, (int)Math.Round((nOutOfSheetRows / zoomFactor)));
            }
            else if (bind.StartRow == sheetView.RowCount + 1 && bind.EndRow < sheetView.RowCount + 1)
            {
                nOutOfSheetRows = GetFrozenRowHeight();
                // Starts in the trailing frozen area: adds what remains of the frozen height after
                // the start offset, at least 1.
                height += Math.Max(Math.Min((int)Math.Round(nOutOfSheetRows / zoomFactor) - bind.StartRowOffset, (int)Math.Round(nOutOfSheetRows / zoomFactor)), 1);
            }
            else if (bind.StartRow < lastRowPosBeforeInvis && bind.EndRow >= lastRowPosBeforeInvis)
            {
                // The span crosses the frozen boundary, so the whole trailing frozen height is
                // added on top of the row sums below.
                nOutOfSheetRows = GetFrozenRowHeight();
                height += (int)Math.Round((nOutOfSheetRows / zoomFactor));
            }

            // Count-plus-one positions are mapped onto the frozen boundary so the loops below stay
            // inside the sheet.
            int endIndex = bind.EndRow == sheetView.RowCount + 1 ? lastRowPosBeforeInvis - 1 : bind.EndRow;
            int startIndex = bind.StartRow == sheetView.RowCount + 1 ? lastRowPosBeforeInvis : bind.StartRow;

            // With child relations, each row's height comes from GetRowPrintOffset one row at a
            // time instead of the cached axis extents.
            if (sheetView.ChildRelationCount > 0)
            {
                for (int i = startIndex; i <= endIndex && i < sheetView.RowCount; i++)
                {
                    int rriHeight = GetRowPrintOffset(i);
                    if (bind.StartRow == bind.EndRow)
                    {
                        // Single-row anchor: gives 0 for a hidden row and 1 when the start offset
                        // is past the row. Otherwise it is the offset span capped by what remains
                        // of the row; e.g. a row of 20 with offsets 5 and 30 gives 15.
                        height = rriHeight == 0 ? 0 : rriHeight <= bind.StartRowOffset ? 1 : Math.Min(bind.EndRowOffset - bind.StartRowOffset, rriHeight - bind.StartRowOffset);
                    }
                    else if (i == bind.StartRow && rriHeight > 0)
                        height += Math.Max(rriHeight - Math.Min(bind.StartRowOffset, rriHeight), 1);
                    else if (i == bind.EndRow && rriHeight > 0)
                        height += Math.Min(bind.EndRowOffset, rriHeight);
                    else
                        height += rriHeight;
                }
            }
            else if (startIndex < sheetView.RowCount && startIndex <= endIndex)
            {
                // Cached path. The first and last rows are measured on their own, and the rows
                // between come from one axisMapper extent divided by the zoom.
                int singleValHeight = sheetView.CachedLinearRangeAxisManager.GetRowHeight(startIndex);
                if (bind.StartRow == bind.EndRow)
                {
                    height = singleValHeight == 0 ? 0 : singleValHeight <= bind.StartRowOffset ? 1 : Math.Min(bind.EndRowOffset - bind.StartRowOffset, singleValHeight - bind.StartRowOffset);
                }
                else
                {
                    if (bind.StartRow < sheetView.RowCount && singleValHeight > 0)
                    {
                        height += Math.Max(singleValHeight - Math.Min(bind.StartRowOffset, singleValHeight), 1);
                        // The partial first row is excluded from the middle extent once counted.
                        startIndex++;
                    }
                    if (bind.EndRow < sheetView.RowCount)
                    {
                        singleValHeight = sheetView.CachedLinearRangeAxisManager.GetRowHeight(bind.EndRow);
                        // E.g. StartRow 2 offset 5, EndRow 5 offset 8, rows of 20 at zoom 1: 15 +
                        // 8 + 40 for rows 3 and 4 gives 63.
                        height += Math.Min(bind.EndRowOffset, singleValHeight);
                        
                        endIndex--;
                    }
                    else if (endIndex == sheetView.RowCount)
                        endIndex--;
                    if (startIndex <= endIndex)
                        height += (int)Math.Round(axisMapper.GetRowsExtent(startIndex, endIndex - startIndex + 1) / zoomFactor, MidpointRounding.AwayFromZero);
                }
            }

            return height;
        }

        /// <summary>
        /// Gives 0 when the parent is not a RalraNo, since the static calculation needs that
        /// parent.
        /// </summary>
        internal int GetFrozenRowHeight()
        {
            return GetTrailingFrozenRowOffset(Parent as RalraNo, sheetView);
        }

        /// <summary>
        /// Computes the trailing frozen row offset in zoomed units, and only when trailing frozen
        /// rows exist and StickFrozenRowsToEdge holds. The viewport height, adjusted by
        /// GetFrozenScrollOffset, is compared with the zoomed heights of the scrollable rows, and
        /// the difference between them is returned.
        /// </summary>
        internal static int GetTrailingFrozenRowOffset(RalraNo sheet, SheetView sheetView)
        {
            int XElongation = 0;
            if (sheet != null)
            {
                SpreadView sp = sheet.ActiveView;

                int trailingRows = sheetView.FrozenTrailingRowCount;
                
                if (trailingRows > 0 && sheetView.StickFrozenRowsToEdge())
                {
                    double zoomFactor = sheetView.ScaleDimensionX;
                    GridLayout vbr = sp.GetRowHeaderPane(true);

                    int frozenTrailingRowsStart = vbr.ColumnCount;
                    // Measures the viewport for the pane before the trailing frozen rows, the
                    // index being taken from the row header layout's ColumnCount.
                    int rowViewportHeight = sp.GetViewportHeight(frozenTrailingRowsStart - 1, true);
                    rowViewportHeight += GetFrozenScrollOffset(vbr, true, sheet, sheetView);

                    int XElongHeight = 0;
                    int lastRowBeforeInvisible = sheetView.RowCount - trailingRows;
                    // Sums the scrollable rows from FrozenRowCount up to the first trailing frozen
                    // row, stopping once the viewport is filled.
                    for (int i = sheetView.FrozenRowCount; i < lastRowBeforeInvisible; i++)
                    {
                        XElongHeight += (int)Math.Round(GetExpandedRowOffset(i, sheet, sheetView) * zoomFactor);
                        if (XElongHeight >= rowViewportHeight)
                            break;
                    }

                    // The rows do not fill the viewport. With ScrollBarMaxAlign the full shortfall
                    // is returned; e.g. a viewport of 300 with three rows of 50 gives 150. Without
                    // it, the subtracted amount is just the normalized last row's height, 50,
                    // giving 250.
                    if (rowViewportHeight > XElongHeight)
                    {
                        if (!sp.Owner.ScrollBarMaxAlign)
                        {
                            int lastIdx = NormalizeRowIndex(lastRowBeforeInvisible - 1, sheetView);
                            if (lastIdx < sheetView.FrozenRowCount)
                            {
                                XElongHeight = 0;
                            }
                            else
                            {
                                XElongHeight = (int)Math.Round(GetExpandedRowOffset(lastIdx, sheet, sheetView) * zoomFactor);
                            }
                        }
                        XElongation = rowViewportHeight - XElongHeight;
                    }
                    else
                    {
                        // The rows at least fill the viewport, and the gap now depends on the
                        // scrollbar alignment and mode.
                        XElongHeight = 0;
                        int lastData = 0;
                        if (sp.Owner.ScrollBarMaxAlign && sp.VerticalScrollbarMode != VerticalScrollMode.Normal && sp.VerticalScrollbarMode != VerticalScrollMode.Virtual)
                        {
                            lastData = lastRowBeforeInvisible - 1;
                            // Adds rows from the bottom up until they overflow the viewport, then
                            // drops the overflowing row. E.g. a viewport of 300 with rows of 80
                            // gives 320, then 240, leaving a gap of 60.
                            for (; lastData >= sheetView.FrozenRowCount; lastData--)
                            {
                                XElongHeight += (int)Math.Round(GetExpandedRowOffset(lastData, sheet, sheetView) * zoomFactor);
                                if (XElongHeight > rowViewportHeight)
                                    break;
                            }

                            if (lastData >= sheetView.FrozenRowCount && XElongHeight > rowViewportHeight)
                                XElongHeight -= (int)Math.Round(GetExpandedRowOffset(lastData, sheet, sheetView) * zoomFactor);
                        }
                        else if (!sp.Owner.ScrollBarMaxAlign)
                        {
                            int lastIdx = NormalizeRowIndex(lastRowBeforeInvisible - 1, sheetView);
                            // Normal and Virtual scroll modes, or a last row inside the frozen
                            // rows, leave XElongHeight at 0, so the whole viewport height becomes
                            // the gap.
                            if (lastIdx < sheetView.FrozenRowCount || sp.VerticalScrollbarMode == VerticalScrollMode.Normal || sp.VerticalScrollbarMode == VerticalScrollMode.Virtual)
                            {
                                XElongHeight = 0;
                            }
                            else
                            {
                                XElongHeight = (int)Math.Round(GetExpandedRowOffset(lastIdx, sheet, sheetView) * zoomFactor);
                            }
                        }
                        else
                        {
                            // With ScrollBarMaxAlign in Normal or Virtual mode the measured height
                            // equals the viewport, so no gap is returned.
                            XElongHeight = rowViewportHeight;
                        }
                        if (rowViewportHeight > XElongHeight)
                        {
                            XElongation = rowViewportHeight - XElongHeight;
                        }
                    }
                }
            }
            return XElongation;
        }

        /// <summary>
        /// Repositions every contained shape not excluded by ShouldSkipShape, along one axis only,
        /// and updates its visibility.
        /// </summary>
        internal void RefreshContainedShapes(bool isResizeRow)
        {
            foreach (PSShape shape in ContainedObjects)
            {
                if (ShouldSkipShape(shape))
                    continue;

                ShapeAnchor bind = anchorRegistry.GetByKey(shape.UniqueIdentifier.ToString());
                ShapeAnchor bind2 = shape.bkd;
                // A shape without its own bkd anchor gets one built by CreateShapeInfoAt from the
                // registry entry for the same UniqueIdentifier.
                bind2 = bind2 != null ? bind2 : CreateShapeInfoAt(shape, bind, 0, -1, isResizeRow);
                bool IsIn = IsShapeInViewport(shape, bind2);
                System.Drawing.Rectangle rect = GetShapeRectangleForAxis(shape, isResizeRow, bind2);
                // Visibility is computed from the same anchor before the bounds are applied, so
                // both describe one layout.
                ApplyShapeBounds(shape, rect, IsIn, true, true);
            }
        }

        /// <summary>
        /// Column counterpart of GetFrozenRowHeight, returning 0 unless the parent is a RalraNo.
        /// </summary>
        internal int GetFrozenColumnWidth()
        {
            return GetTrailingFrozenColumnOffset(Parent as RalraNo, sheetView);
        }

        /// <summary>
        /// Same algorithm as the row version with columns. The viewport width comes from the header
        /// layout's row size, widths come from GetColumnWidth, and the result is clamped to be at
        /// least 0.
        /// </summary>
        internal static int GetTrailingFrozenColumnOffset(RalraNo sheet, SheetView sheetView)
        {
            int XElongation = 0;
            if (sheet != null)
            {
                SpreadView sp = sheet.ActiveView;

                int trailingCols = sheetView.FrozenTrailingColumnCount;
                if (trailingCols > 0 && sheetView.StickFrozenColumnsToEdge())
                {
                    int lastColBeforeInvisible = sheetView.ColumnCount - trailingCols;
                    GridLayout vbr = sp.GetRowHeaderPane(true);
                    double zoomFactor = sheetView.ScaleDimensionX;

                    int frozenTrailingColsStart = vbr.RowCount;
                    // The pane before the trailing frozen columns, indexed by the header layout's
                    // RowCount minus one, gives the starting width.
                    int columnViewportWidth = vbr.GetRowSize(frozenTrailingColsStart - 1);
                    columnViewportWidth += GetFrozenScrollOffset(vbr, false, sheet, sheetView);

                    int XElongWidth = 0;
                    for (int i = sheetView.FrozenColumnCount; i < lastColBeforeInvisible; i++)
                    {
                        XElongWidth += (int)Math.Round(sheetView.GetColumnWidth(i) * zoomFactor);
                        if (XElongWidth >= columnViewportWidth)
                            break;
                    }

                    // The columns fall short of the viewport: the gap is the full shortfall with
                    // ScrollBarMaxAlign, otherwise the viewport minus the last normalized column's
                    // zoomed width.
                    if (columnViewportWidth > XElongWidth)
                    {
                        if (!sp.Owner.ScrollBarMaxAlign)
                        {
                            int lastIdx = NormalizeColumnIndex(lastColBeforeInvisible - 1, sheetView);
                            if (lastIdx < sheetView.FrozenColumnCount)
                            {
                                XElongWidth = 0;
                            }
                            else
                                XElongWidth = (int)Math.Round(sheetView.GetColumnWidth(lastIdx) * zoomFactor);
                        }
                        XElongation = columnViewportWidth - XElongWidth;
                    }
                    else
                    {
                        XElongWidth = 0;
                        int lastData = 0;
                        if (sp.Owner.ScrollBarMaxAlign && sp.HorizontalScrollbarMode != HorizontalScrollMode.Normal && sp.HorizontalScrollbarMode != HorizontalScrollMode.Virtual)
                        {
                            lastData = lastColBeforeInvisible - 1;
                            // Bottom-up packing of whole columns, as in the row version: the
                            // column that overflows is removed, leaving the width of the columns
                            // that fit.
                            for (; lastData >= sheetView.FrozenColumnCount; lastData--)
                            {
                                XElongWidth += (int)Math.Round(sheetView.GetColumnWidth(lastData) * zoomFactor);
                                if (XElongWidth > columnViewportWidth)
                                    break;
                            }

                            if (lastData >= sheetView.FrozenColumnCount && XElongWidth > columnViewportWidth)
                                XElongWidth -= (int)Math.Round(sheetView.GetColumnWidth(lastData) * zoomFactor);
                        }
                        else if (!sp.Owner.ScrollBarMaxAlign)
                        {
                            int lastIdx = NormalizeColumnIndex(lastColBeforeInvisible - 1, sheetView);
                            // Normal or Virtual horizontal mode, or a last column inside the
                            // frozen columns, leaves XElongWidth at 0, so the gap equals the
                            // viewport width.
                            if (lastIdx < sheetView.FrozenColumnCount || sp.HorizontalScrollbarMode == HorizontalScrollMode.Normal || sp.HorizontalScrollbarMode == HorizontalScrollMode.Virtual)
                            {
                                XElongWidth = 0;
                            }
                            else
                            {
                                XElongWidth = (int)Math.Round(sheetView.GetColumnWidth(lastIdx) * zoomFactor);
                            }
                        }
                        else
                        {
                            XElongWidth = columnViewportWidth;
                        }
                        if (columnViewportWidth > XElongWidth)
                        {
                            XElongation = columnViewportWidth - XElongWidth;
                        }
                    }
                }
            }
            return Math.Max(XElongation, 0);
        }

        /// <summary>
        /// Returns the pane size at the first trailing index minus the zoomed total of the trailing
        /// frozen rows or columns. When leading frozen ones exist, it also adds the size at index
        /// -1 minus their zoomed total. E.g. pane 100, two trailing rows of 20, one leading row of
        /// 30 and an index -1 size of 25 give 100 - 40 + (25 - 30) = 55.
        /// </summary>
        private static int GetFrozenScrollOffset(GridLayout vbr, bool isResizeRow, RalraNo sheet, SheetView sheetView)
        {
            int startColInViewport = isResizeRow ? vbr.ColumnCount : vbr.RowCount;
            double zoomFactor = sheetView.ScaleDimensionX;

            int viewportHeight = isResizeRow ? vbr.GetColumnSize(startColInViewport) : vbr.GetRowSize(startColInViewport);
            int hinderingHeight = viewportHeight;
            int columnHeight = 0;
            int lastColBeforeInvisible = isResizeRow ? sheetView.RowCount : sheetView.ColumnCount;
            int startTrailingIdx = isResizeRow ? sheetView.FrozenTrailingRowCount : sheetView.FrozenTrailingColumnCount;
            
            // Math.Max keeps the loop start at 0 when the trailing count exceeds the row or column
            // count.
            for (int j = Math.Max(0, lastColBeforeInvisible - startTrailingIdx); j < lastColBeforeInvisible; j++)
            {
                // Rows use GetExpandedRowOffset while columns use GetColumnWidth, each rounded
                // after scaling by the zoom.
                columnHeight += (int)Math.Round((isResizeRow ? GetExpandedRowOffset(j, sheet, sheetView) : sheetView.GetColumnWidth(j)) * zoomFactor);
            }

            int columnHeader = 0;
            int colHeaderRenderH = 0;

            int fixedColCount = isResizeRow ? sheetView.FrozenRowCount : sheetView.FrozenColumnCount;
            if (fixedColCount > 0)
            {
                int visualHeadHeight = isResizeRow ? vbr.GetColumnSize(-1) : vbr.GetRowSize(-1);
                columnHeader = visualHeadHeight;
                for (int i = 0; i < fixedColCount; i++)
                {
                    colHeaderRenderH += (int)Math.Round((isResizeRow ? GetExpandedRowOffset(i, sheet, sheetView) : sheetView.GetColumnWidth(i)) * zoomFactor);
                    
                }
            }

            return hinderingHeight - columnHeight + (columnHeader - colHeaderRenderH);
        }

        /// <summary>
        /// Column counterpart of GetRangeHeight, without the child-relation path. When
        /// DisplayFormulas is on, both column offsets are doubled, e.g. a StartColumnOffset of 10
        /// counts as 20.
        /// </summary>
        internal int GetRangeWidth(ShapeAnchor bind)
        {
            int width = 0;
            int nOutOfSheetCols = -1;

            int lastColPosBeforeInvis = sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount;
            int displayFormMultiplier = sheetView.AsWorksheet().View.DisplayFormulas ? 2 : 1;

            int resizeColWidth = bind.EndColumnOffset * displayFormMultiplier;
            int pxlShortFrontW = bind.StartColumnOffset * displayFormMultiplier;
            // An edge at ColumnCount has no column to measure, so the scaled offsets alone give
            // the width.
            if (bind.EndColumn == sheetView.ColumnCount && bind.StartColumn == sheetView.ColumnCount)
                width = resizeColWidth - pxlShortFrontW;
            else if (bind.EndColumn == sheetView.ColumnCount && bind.StartColumn != sheetView.ColumnCount)
                width = resizeColWidth;

            double zoomFactor = sheetView.ScaleDimensionX;

            if (bind.EndColumn == sheetView.ColumnCount + 1 && bind.StartColumn == sheetView.ColumnCount + 1)
            {
                nOutOfSheetCols = GetFrozenColumnWidth();
                int trailingColAreaDistDiff = resizeColWidth - pxlShortFrontW;
                int trailingColAreaContinuedWidth = (int)Math.Round((nOutOfSheetCols / zoomFactor)) - pxlShortFrontW;
                // Both edges in the trailing frozen area: the offset span is capped by what
                // remains of the frozen width after the start offset, and the result is at least
                // 1.
                width = Math.Min(trailingColAreaDistDiff, trailingColAreaContinuedWidth);
                width = Math.Max(1, width);
            }
            else if (bind.EndColumn == sheetView.ColumnCount + 1 && bind.StartColumn < sheetView.ColumnCount)
            {
                nOutOfSheetCols = GetFrozenColumnWidth();
                // Ends in the trailing frozen area: the scaled end offset is capped at the frozen
                // width divided by the zoom.
                width = Math.Min(resizeColWidth, (int)Math.Round((nOutOfSheetCols / zoomFactor)));
            }
            else if (bind.StartColumn == sheetView.ColumnCount + 1)
            {
                nOutOfSheetCols = GetFrozenColumnWidth();
                // Starts in the trailing frozen area: adds the frozen width minus the start
                // offset, at least 1.
                width += Math.Max(Math.Min((int)Math.Round(nOutOfSheetCols / zoomFactor) - pxlShortFrontW, (int)Math.Round(nOutOfSheetCols / zoomFactor)), 1);
            }
            else if (bind.StartColumn < lastColPosBeforeInvis && bind.EndColumn >= lastColPosBeforeInvis)
            {
                nOutOfSheetCols = GetFrozenColumnWidth();
                // The span crosses into the trailing frozen columns, so their full width is added.
                width += (int)Math.Round((nOutOfSheetCols / zoomFactor));
            }

            int endIndex = bind.EndColumn == sheetView.ColumnCount + 1 ? lastColPosBeforeInvis - 1 : bind.EndColumn;
            int startIndex = bind.StartColumn == sheetView.ColumnCount + 1 ? lastColPosBeforeInvis : bind.StartColumn;

            if (startIndex < sheetView.ColumnCount && startIndex <= endIndex)
            {
                int singleValWidth = sheetView.CachedLinearRangeAxisManager.GetColumnWidth(startIndex);
                if (bind.StartColumn == bind.EndColumn)
                {
                    // Single-column anchor: gives 0 for a hidden column and 1 when the start
                    // offset is past the column. Otherwise it is the offset span capped by what
                    // remains of the column.
                    width = singleValWidth == 0 ? 0 : singleValWidth <= pxlShortFrontW ? 1 : Math.Min(resizeColWidth - pxlShortFrontW, singleValWidth - pxlShortFrontW);
                }
                else
                {
                    if (bind.StartColumn < sheetView.ColumnCount && singleValWidth > 0)
                    {
                        // First column: what remains right of the start offset, at least 1; it is
                        // then excluded from the middle extent.
                        width += Math.Max(singleValWidth - Math.Min(pxlShortFrontW, singleValWidth), 1);
                        startIndex++;
                    }
                    if (bind.EndColumn < sheetView.ColumnCount)
                    {
                        singleValWidth = sheetView.CachedLinearRangeAxisManager.GetColumnWidth(bind.EndColumn);
                        // Last column: the end offset capped at the column's width; it too is
                        // excluded from the middle extent.
                        width += Math.Min(resizeColWidth, singleValWidth);
                        endIndex--;
                    }
                    else if (endIndex == sheetView.ColumnCount)
                        endIndex--;
                    if (startIndex <= endIndex)
                        width += (int)Math.Round(axisMapper.GetColumnsExtent(startIndex, endIndex - startIndex + 1) / zoomFactor, MidpointRounding.AwayFromZero);
                }
            }

            return width;
        }

        /// <summary>
        /// Builds y in zoomed units: the start offset within the start row, plus the bottom edge of
        /// the row above, plus any trailing frozen gap. The sum is then divided by the zoom once at
        /// the end.
        /// </summary>
        internal int GetRangeTop(ShapeAnchor bind)
        {
            double zoomFactor = sheetView.ScaleDimensionX;

            int startIndex = bind.StartRow;

            // E.g. StartRowOffset 30 at zoom 1.25 gives 37.5, rounded away from zero to 38.
            int voidShortFrontTop = (int)Math.Round((bind.StartRowOffset) * zoomFactor, MidpointRounding.AwayFromZero);
            double y = 0.0;
            double nOutOfSheetRows = -1d;
            int lastRowBeforeInvis = Math.Max(0, sheetView.RowCount - sheetView.FrozenTrailingRowCount);

            int rowHeight = (int)Math.Round(GetRowPrintOffset(startIndex) * zoomFactor, MidpointRounding.AwayFromZero);
            if (rowHeight > 0 && startIndex < sheetView.RowCount)
            {
                // The offset cannot reach past the start row, so with a zoomed row height of 25
                // only 25 of the 38 is added.
                y += Math.Min(rowHeight, voidShortFrontTop);
            }
            else if (startIndex == sheetView.RowCount)
                y += voidShortFrontTop;

            // A start in the count-plus-one position caps the offset at the trailing frozen
            // height. Setting nOutOfSheetRows also keeps that height from being added a second
            // time below.
            if (startIndex == sheetView.RowCount + 1)
            {
                nOutOfSheetRows = GetFrozenRowHeight();
                y += Math.Min(voidShortFrontTop, nOutOfSheetRows);
            }
            else if (sheetView.RowCount > 0 && lastRowBeforeInvis == 0)
            {
                // When every row is a trailing frozen row, the frozen gap lies above the start row
                // and is added here.
                nOutOfSheetRows = GetFrozenRowHeight();
                y += nOutOfSheetRows;
            }

            startIndex = startIndex == sheetView.RowCount  + 1 ? lastRowBeforeInvis : startIndex;

            if (sheetView.ChildRelationCount > 0)
            {
                for (int i = 0; i < startIndex && i < sheetView.RowCount; i++)
                {
                    // With child relations, each row above the start is summed and rounded up. The
                    // frozen gap is added right after the last row before the trailing frozen
                    // rows, if it was not added already.
                    y += (int)Math.Ceiling(GetRowPrintOffset(i) * zoomFactor);

                    if (nOutOfSheetRows == -1d && i == lastRowBeforeInvis - 1)
                        y += GetFrozenRowHeight();
                }
            }
            else
            {
                int dummy = 0;
                if (startIndex > 0 && sheetView.RowCount > 0)
                {
                    // The position and height of the row just above the start give its bottom
                    // edge, which is where the start row begins.
                    axisMapper.GetRowPosition(Math.Min(startIndex, sheetView.RowCount) - 1, out dummy, out rowHeight);
                    y += dummy + rowHeight;

                    // The frozen gap is added when the boundary row lies at or above the start
                    // row, and only if no earlier branch added it.
                    if (nOutOfSheetRows == -1d && lastRowBeforeInvis >= 1 && lastRowBeforeInvis <= Math.Min(startIndex, sheetView.RowCount))
                        y += GetFrozenRowHeight();
                }
            }

            // E.g. a zoomed y of 250 at zoom 1.25 gives 200.
            y = Math.Round(y / zoomFactor, MidpointRounding.AwayFromZero);
            return (int)y;
        }

        /// <summary>
        /// Column counterpart of GetRangeTop without the child-relation loop. When DisplayFormulas
        /// is on, the start offset is doubled before scaling by the zoom.
        /// </summary>
        internal int GetRangeLeft(ShapeAnchor bind)
        {
            double zoomFactor = sheetView.ScaleDimensionX;
            int displayFormMultiplier = sheetView.AsWorksheet().View.DisplayFormulas ? 2 : 1;
            
            int startIndex = bind.StartColumn;
            
            int pxlShortFrontW = (int)Math.Round((bind.StartColumnOffset * displayFormMultiplier) * zoomFactor, MidpointRounding.AwayFromZero);
            int lastColBeforeInvis = Math.Max(0, sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount);
            double x = 0d;
            double nOutOfSheetCols = -1d;
            int singleColWidth = (int)Math.Round(sheetView.GetColumnWidth(startIndex) * zoomFactor, MidpointRounding.AwayFromZero);
            if (singleColWidth > 0 && startIndex < sheetView.ColumnCount)
            {
                // The scaled offset is capped at the start column's zoomed width.
                x += Math.Min(pxlShortFrontW, singleColWidth);
            }
            else if (startIndex == sheetView.ColumnCount)
            {
                x += pxlShortFrontW;
            }

            if (startIndex == sheetView.ColumnCount + 1)
            {
                nOutOfSheetCols = GetFrozenColumnWidth();
                // A start in the count-plus-one position caps the offset at the trailing frozen
                // width and marks it as already counted.
                x += Math.Min(pxlShortFrontW, nOutOfSheetCols);
            }
            else if (sheetView.ColumnCount > 0 && lastColBeforeInvis == 0)
            {
                nOutOfSheetCols = GetFrozenColumnWidth();
                x += nOutOfSheetCols;
            }

            startIndex = startIndex == sheetView.ColumnCount + 1 ? lastColBeforeInvis : startIndex;

            int dummy = 0;
            if (startIndex > 0 && sheetView.ColumnCount > 0)
            {
                axisMapper.GetColumnPosition(Math.Min(startIndex, sheetView.ColumnCount) - 1, out dummy, out singleColWidth);
                // The left edge of the start column is the position plus the width of the column
                // before it.
                x += dummy + singleColWidth;

                if (nOutOfSheetCols == -1d && lastColBeforeInvis >= 1 && lastColBeforeInvis <= Math.Min(startIndex, sheetView.ColumnCount))
                    x += GetFrozenColumnWidth();
            }

            x = Math.Round(x / zoomFactor, MidpointRounding.AwayFromZero);
            return (int)x;
        }

        internal int AbsoluteX { get { return absoluteX; } }

        internal int AbsoluteY { get { return absoluteY; } }

        /// <summary>
        /// Brings the shape to the front in graphical layers.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void BringToFront(object child)
        {
            PSObject el = child as PSObject;
            if (el != null)
            {
                int oldIndex = Elements.IndexOf(child);
                // The limit is the last index, so a shape that is already frontmost is left as it
                // is.
                ReorderElement(el, oldIndex, Elements.Count - 1, Elements.Count - 1);
            }
        }

        /// <summary>
        /// Brings the shape forward in graphical layers.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void BringForward(ElementWindowless child)
        {
            PSObject el = child as PSObject;
            if (el != null)
            {
                int oldIndex = Elements.IndexOf(child);
                // Moves one layer up, with the same no-op for the topmost shape.
                ReorderElement(el, oldIndex, oldIndex + 1, Elements.Count - 1);
            }
        }

        /// <summary>
        /// Sends the shape to the back in graphical layers.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void SendToBack(object child)
        {
            PSObject el = child as PSObject;
            if (el != null)
            {
                int oldIndex = Elements.IndexOf(child);
                // A limit of 0 makes this a no-op for the shape already at the back.
                ReorderElement(el, oldIndex, 0, 0);
            }
        }

        /// <summary>
        /// Sends the shape backward in graphical layers.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void SendBackward(ElementWindowless child)
        {
            PSObject el = child as PSObject;
            if (el != null)
            {
                int oldIndex = Elements.IndexOf(child);
                // Moves one layer down; the shape at index 0 stays put.
                ReorderElement(el, oldIndex, oldIndex - 1, 0);
            }
        }

        /// <summary>
        /// Returns at once when the element is not in Elements (-1) or already sits at the limit.
        /// Otherwise it moves the element, moves its anchor to the same new index in anchorRegistry
        /// so both orders match, and repaints the parent.
        /// </summary>
        private void ReorderElement(PSObject el, int oldIndex, int newIndex, int limit)
        {
            if (oldIndex == -1 || oldIndex == limit)
                return;

            Elements.MoveItemInternal(oldIndex, newIndex);

            ShapeAnchor bind = GetShapeAnchorById(el.UniqueIdentifier);
            anchorRegistry.Remove(bind);
            anchorRegistry.Insert(newIndex, bind);

            if (el.Parent != null)
                el.Parent.Invalidate();
        }

        /// <summary>
        /// Runs only in design mode with a site container. Each SpreadChart keeps its DesignName
        /// when the name service accepts it. If the name is taken and the chart is not yet sited,
        /// the same-named chart component of this sheet is destroyed and its name reused. Otherwise
        /// the chart gets the next generated name.
        /// </summary>
        internal void AssignChartDesignNames()
        {
            INameCreationService nameService = null;
            IComponent[] prevComps;
            string tempname = null;
            // Generated names are the sheet site's name with "_SpreadChart" and a counter
            // appended, e.g. a site named sheet1 gives sheet1_SpreadChart1.
            string chartName = SheetView.Site == null ? null : SheetView.Site.Name + "_SpreadChart";
            int index = 1;

            foreach (PSShape elem in ContainedObjects)
            {
                tempname = null;
                if (elem is FarPoint.Win.Spread.Chart.SpreadChart)
                {
                    FarPoint.Win.Spread.Chart.SpreadChart ch = (FarPoint.Win.Spread.Chart.SpreadChart)elem;
                    if (SheetView.DesignMode && SheetView.Site.Container != null)
                    {
                        if (nameService == null)
                            nameService = (INameCreationService)SheetView.Site.GetService(typeof(INameCreationService));
                        // The component snapshot is taken before this chart may be added, so
                        // Contains reports whether it was already sited.
                        prevComps = new IComponent[SheetView.Site.Container.Components.Count];
                        SheetView.Site.Container.Components.CopyTo(prevComps, 0);
                        if (!string.IsNullOrEmpty(ch.DesignName))
                        {
                            if (!((IList)prevComps).Contains(ch) && !nameService.IsValidName(ch.DesignName))
                            {
                                foreach (var item in SheetView.Site.Container.Components)
                                {
                                    if (item is FarPoint.Win.Spread.Chart.SpreadChart)
                                    {
                                        var ch1 = item as FarPoint.Win.Spread.Chart.SpreadChart;
                                        // Only charts whose SheetView is null or this sheet are
                                        // considered, so a same-named chart on another sheet is
                                        // never destroyed.
                                        if (ch1.SheetView == null || ch1.SheetView == SheetView)
                                        {
                                            if (ch.DesignName.Equals(ch1.Site.Name))
                                            {
                                                DestroyUnusedChart(sheetView, ch1);
                                                tempname = ch.DesignName;
                                                break;
                                            }
                                        }
                                    }
                                }
                                
                            }
                            else if (nameService.IsValidName(ch.DesignName))
                            {
                                tempname = ch.DesignName;
                            }
                        }
                        if (string.IsNullOrEmpty(tempname))
                        {
                            tempname = chartName + index.ToString();
                            index++;
                        }
                        // Any chosen name is rechecked, and the counter keeps advancing until the
                        // name service accepts it.
                        while (!nameService.IsValidName(tempname))
                        {
                            tempname = chartName + index.ToString();
                            index++;
                        }
                        // Charts already in the container keep their existing site name and
                        // DesignName.
                        if (!((IList)prevComps).Contains(ch))
                        {
                            SheetView.Site.Container.Add(ch);
                            ch.Site.Name = tempname;
                            ch.DesignName = tempname;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inherited charts are never destroyed; the others are destroyed only when a designer host
        /// is available.
        /// </summary>
        internal void DestroyUnusedChart(SheetView sheet, FarPoint.Win.Spread.Chart.SpreadChart udmaSpanChart)
        {
            if (MessageHelper.IsInherited(udmaSpanChart))
                return;

            IDesignerHost host = sheet.GetDesignerHost();
            if (host != null)
            {
                host.DestroyComponent(udmaSpanChart);
            }
        }

        public override bool Deserialize(System.Xml.XmlNodeReader r)
        {
            // The base deserialization runs first, so ContainedObjects already holds the loaded
            // shapes when the charts are collected.
            bool ret = base.Deserialize(r);

            // The deserializing flag is set on SheetView.Charts for the duration of the Add calls
            // and cleared afterwards.
            SheetView.Charts.deserializing = true;

            INameCreationService nameService = null;
            IComponent[] prevComps;

            string chartName = SheetView.Site == null ? null : SheetView.Site.Name + "_SpreadChart";
            int index = 1;

            foreach (PSShape elem in ContainedObjects)
            {
                if (elem is FarPoint.Win.Spread.Chart.SpreadChart)
                {
                    FarPoint.Win.Spread.Chart.SpreadChart ch = (FarPoint.Win.Spread.Chart.SpreadChart)elem;
                    SheetView.Charts.Add(ch);
                    if (SheetView.DesignMode && SheetView.Site.Container != null)
                    {
                        if (nameService == null)
                            nameService = (INameCreationService)SheetView.Site.GetService(typeof(INameCreationService));
                        string prefixedName;
                        // A name is generated for every chart in design mode, even one that is
                        // already sited. Unlike AssignChartDesignNames, the chart's DesignName is
                        // not used.
                        do
                        {
                            prefixedName = chartName + index.ToString();
                            index++;
                        } while (!nameService.IsValidName(prefixedName));

                        prevComps = new IComponent[SheetView.Site.Container.Components.Count];
                        SheetView.Site.Container.Components.CopyTo(prevComps, 0);
                        if (!((IList)prevComps).Contains(ch))
                        {
                            SheetView.Site.Container.Add(ch);
                            ch.Site.Name = prefixedName;
                        }
                    }
                }
            }

            SheetView.Charts.deserializing = false;

            return ret;
        }

        private void OnShapePropertyChanging(object sender, FarPoint.Win.Spread.Model.PropertyChangingEventArgs e)
        {
            // Before a camera shape's Formula changes, the reference held for its current
            // DataSource is released from the camera manager.
            if (sender is SpreadCameraShape && e.PropertyName == "Formula")
            {
                cameraBinder.ReleaseSheetReference(((SpreadCameraShape)sender).DataSource);
            }
        }

        /// <summary>
        /// Calls FinishShapes on the camera manager when one exists; without a manager nothing
        /// happens.
        /// </summary>
        internal void BeginCameraBinding()
        {
            if (cameraBinder != null)
                cameraBinder.FinishShapes();
        }

        /// <summary>
        /// Calls PrepareShapes on the camera manager when one exists.
        /// </summary>
        internal void EndCameraBinding()
        {
            if (cameraBinder != null)
                cameraBinder.PrepareShapes();
        }

        public override void Reset()
        {
            base.Reset();
            // Base state is reset first, then a fresh camera manager is created for the sheet.
            cameraBinder = new CameraShapeManager(SheetView);
        }

        internal override float ZoomFactor
        {
            get
            {
                return base.ZoomFactor;
            }
            // Setting the zoom always runs ApplyZoomFactor with remeasuring enabled.
            set
            {
                ApplyZoomFactor(value, true);
            }
        }

        /// <summary>
        /// Creates the axis cache on first use and registers it with the sheet's cache manager, or
        /// else updates its zoom. This happens even when the zoom has not changed. Only a changed
        /// value re-derives the origin of each saved pane, relays out the shapes, pushes the zoom
        /// to the children, and restores the current pane.
        /// </summary>
        internal void ApplyZoomFactor(float newZoomValue, bool isRemeasureRowCj = true)
        {
            if (axisMapper == null)
            {
                if (SheetView != null)
                {
                    axisMapper = new LinearRangeAxisCache(SheetView, true, newZoomValue);
                    SheetView.CachedLinearRangeAxisManager.AddCache(axisMapper);
                }
            }
            else
                axisMapper.Zoom = newZoomValue;

            if (ZoomFactor != newZoomValue)
            {
                // The current pane is saved because the loop below switches RowPane and ColumnPane
                // for each saved pane state.
                int oldColPos = ColumnPane;
                int oldRowPos = RowPane;

                base.ZoomFactor = newZoomValue;

                if (Parent is RalraNo)
                {
                    // True for non-integral zooms, e.g. 1.5 but not 2.0. Only then are the pane
                    // origins below computed; otherwise they stay at 0.
                    bool IsFraction = Math.Truncate(ZoomFactor) != ZoomFactor;
                    bool IsChildRelation = SheetView.ChildRelationCount > 0;

                    RalraNo sheet = (RalraNo)Parent;
                    SpreadView sp = sheet.ActiveView;


                    int sheetIndex = sp.Sheets.IndexOf(SheetView);

                    if (sheetIndex >= 0)
                    {
                        int[] rowValues = null;
                        int[] columnValues = null;
                        // Pane positions run from -1 to the viewport count inclusive. The cache
                        // arrays therefore hold count plus 2 entries, and position p is stored at
                        // p + 1.
                        for (int rowpos = -1, rowViewportcount = sp.GetRowViewportCount(sheetIndex); rowpos <= rowViewportcount; rowpos++)
                        {
                            if (rowValues == null)
                            {
                                rowValues = new int[rowViewportcount + 2];
                                for (int k = 0; k < rowViewportcount + 2; k++)
                                {
                                    // -1 marks an origin not yet computed for that pane row or
                                    // column.
                                    rowValues[k] = -1;
                                }
                            }

                            for (int colpos = -1, colViewportcount = sp.GetColumnViewportCount(sheetIndex); colpos <= colViewportcount; colpos++)
                            {
                                if (columnValues == null)
                                {
                                    columnValues = new int[colViewportcount + 2];
                                    for (int k = 0; k < colViewportcount + 2; k++)
                                    {
                                        columnValues[k] = -1;
                                    }
                                }


                                // Only panes that already have saved state are updated.
                                var ud = paneStates[new Point(rowpos, colpos)];
                                if (ud != null)
                                {
                                    RowPane = rowpos;
                                    ColumnPane = colpos;

                                    // The pane's origin is synced before LeftColumn and TopRow are
                                    // read for it.
                                    this.SyncPaneOrigin();

                                    accumulatedX = 0;
                                    accumulatedY = 0;
                                    if (IsFraction)
                                    {
                                        if (columnValues[colpos + 1] == -1)
                                        {
                                            if (LeftColumn > 0)
                                                accumulatedX += axisMapper.GetColumnsExtent(0, LeftColumn);

                                            // The horizontal origin, the extent of all columns
                                            // left of LeftColumn, is computed once per pane column
                                            // and reused for every pane row.
                                            columnValues[colpos + 1] = accumulatedX;
                                        }
                                        else
                                            accumulatedX = columnValues[colpos + 1];


                                        if (rowValues[rowpos + 1] == -1)
                                        {
                                            if (TopRow > 0)
                                                accumulatedY += axisMapper.GetRowsExtent(0, TopRow);

                                            // Child rows above the top row add their height to the
                                            // origin before it is cached, so a pane that reuses the
                                            // cached value includes them too.
                                            if (IsChildRelation)
                                            {
                                                for (int i = 0; i < TopRow; i++)
                                                {
                                                    int rriHeight = GetChildRowsHeight(i);
                                                    accumulatedY += rriHeight;
                                                }
                                            }

                                            rowValues[rowpos + 1] = accumulatedY;
                                        }
                                        else
                                            accumulatedY = rowValues[rowpos + 1];
                                    }

                                    // Stores the recomputed origin back into the saved state of
                                    // the current pane.
                                    this.SavePaneState();
                                }

                            }

                        }
                    }
                }


                // The relayout is marked as needed and then run with the pending row pane and the
                // column pane index.
                needsRefresh = true;
                LayoutShapes(null, pendingRowPane, columnPaneIndex, false, isRemeasureRowCj);

                foreach (PSObject elem in ContainedObjects)
                {
                    // Every contained object receives the new zoom after the relayout.
                    elem.ZoomFactor = newZoomValue;
                }

                // The pane that was current before the loop is restored and its origin synced
                // again.
                ColumnPane = oldColPos;
                RowPane = oldRowPos;

                this.SyncPaneOrigin();

                // With child workbooks present, the dynamic shape info is rebuilt and every shape
                // is refreshed; otherwise only the frozen shapes are refreshed.
                if (spreadView != null && spreadView.GetChildWorkbooks().Count > 0)
                {
                    InitializeDynamicShapeInfo();
                    RefreshAllShapes(false);
                }
                else
                    RefreshFrozenShapes();
            }
        }
    }
}
