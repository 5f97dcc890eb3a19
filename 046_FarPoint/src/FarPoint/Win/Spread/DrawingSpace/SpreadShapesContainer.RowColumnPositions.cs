/*
 * Keeps drawing shapes tied to sheet cells as rows and columns scroll, are inserted or are
 * removed. Pixel positions become a row or column plus an offset inside it, found either by linear
 * walks over view sizes or by the cached axis managers. Trailing frozen rows or columns are
 * spliced in after the last scrollable one, and a zoom rescale is applied otherwise.
 * RefreshShapeBounds and UpdateShapeCellBounds store these positions in CellAnchor entries from
 * cellAnchors; the insert and removal handlers then rebuild bounds from an anchor's cell range, or
 * move and resize by pixel deltas measured from cachedTopPixels or cachedLeftPixels, which
 * UpdateScrollOffsets keeps matched to TopRow and LeftColumn. The isUpdatingShapes flag makes the
 * update entry points return early while bounds are being changed.
 */
using System;
using System.Collections.Generic;
	using System.Drawing;
using System.ComponentModel;
	using System.Windows;
using System.Runtime.Serialization;
using System.Linq;
using FarPoint.Win.Spread.Chart;
	
namespace FarPoint.Win.Spread.DrawingSpace
{
	/// <summary>
	/// A shape collection class.
	/// </summary>
	public partial class SpreadShapesContainer : PSContainer, ISerializable, IDeserializationCallback, IPdfSupportPSObject
	{
        /// <summary>
        /// Brings cachedTopPixels and cachedLeftPixels, the pixel offsets of TopRow and LeftColumn,
        /// up to date after a scroll; value1 and value2 are the previous top row and left column,
        /// and a negative value leaves that axis alone. Scrolling forward adds the span crossed,
        /// scrolling back subtracts it, and a jump back near the start recomputes from zero.
        /// printVerticalOffset and horizontalRemainder carry matching distances from axisSizeCache,
        /// added only at a fractional zoom except when the vertical offset is recomputed from zero.
        /// </summary>
        private void UpdateScrollOffsets(int value1, int value2)
        {
            // With no shapes and no pending changes there is nothing to keep in step.
            if (ContainedObjects.Count == 0 && !HasChanges)
                return;

            // True for zooms such as 1.25, false for 1 or 2.
            bool hasFractionalZoom = (Math.Truncate(ZoomFactor) != ZoomFactor);
            // Rows may carry expanded child views whose extent sits between rows and must be
            // counted along with row heights.
            bool hasChildRelations = (sheetView.ChildRelationCount > 0);
            if (value1 >= 0)
            {
                if (TopRow > value1)
                {
                    // Scrolled past the last row: the real rows from value1 up to RowCount are
                    // summed, then the TopRow - RowCount rows beyond are each counted at the
                    // height GetRowHeightWithPreview gives for index RowCount. Example: RowCount
                    // 100, value1 90, TopRow 105 gives the span of rows 90 to 99 plus 5 times that
                    // height.
                    if (TopRow > sheetView.RowCount)
                    {
                        int remainingRows = sheetView.RowCount - value1;
                        cachedTopPixels += sheetView.CachedLinearRangeAxisManager.GetZoomedRowSpan(value1, remainingRows);
                        int temp = sheetView.RowCount;
                        int extraHeight = sheetView.GetRowHeightWithPreview(temp);
                        extraHeight *= (TopRow - sheetView.RowCount);
                        cachedTopPixels += extraHeight;
                        if (hasFractionalZoom)
                        {
                            printVerticalOffset += axisSizeCache.GetZoomedRowSpan(value1, remainingRows);
                            printVerticalOffset += extraHeight;
                        }
                    }
                    else
                    {
                        cachedTopPixels += sheetView.CachedLinearRangeAxisManager.GetZoomedRowSpan(value1, TopRow - value1);
                        if (hasFractionalZoom)
                            printVerticalOffset += axisSizeCache.GetZoomedRowSpan(value1, TopRow - value1);
                    }

                    // Child view extents under each crossed row are added on top of the row
                    // heights, and also to printVerticalOffset at fractional zoom.
                    if (hasChildRelations && Parent != null)
                    {
                        int temp;
                        for (int i = value1; i < TopRow; i++)
                        {
                            temp = GetChildRowExtent(i);
                            cachedTopPixels += temp;
                            if (hasFractionalZoom)
                                printVerticalOffset += temp;
                        }
                    }
                }
                else if (TopRow <= 0)
                {
                    // At or before the first row both offsets are zero.
                    cachedTopPixels = 0;
                    printVerticalOffset = 0;
                }
                else if (TopRow < value1 - TopRow)
                {
                    // The new top row is nearer row 0 than the old one, so summing from row 0 is
                    // shorter than subtracting back. Example: old top 10, new top 3: 3 < 7, so
                    // rows 0 to 2 are summed; old 10, new 8 instead falls to the next branch,
                    // which subtracts rows 8 and 9.
                    cachedTopPixels = 0;
                    printVerticalOffset = 0;

                    if (TopRow > 0)
                    {
                        cachedTopPixels += sheetView.CachedLinearRangeAxisManager.GetZoomedRowSpan(0, TopRow);
                        printVerticalOffset += axisSizeCache.GetZoomedRowSpan(0, TopRow);
                    }

                    if (hasChildRelations && Parent != null)
                    {
                        int temp;
                        for (int i = 0; i < TopRow; i++)
                        {
                            temp = GetChildRowExtent(i);
                            cachedTopPixels += temp;
                            if (hasFractionalZoom)
                                printVerticalOffset += temp;
                        }
                    }
                }
                else if (value1 > TopRow)
                {
                    // Scrolled back a short way: removes the span from the new top row up to the
                    // old one, plus the child extents of those rows.
                    cachedTopPixels -= sheetView.CachedLinearRangeAxisManager.GetZoomedRowSpan(TopRow, value1 - TopRow);
                    if (hasFractionalZoom)
                        printVerticalOffset -= axisSizeCache.GetZoomedRowSpan(TopRow, value1 - TopRow);

                    if (hasChildRelations && Parent != null)
                    {
                        int temp;
                        for (int i = TopRow; i < value1; i++)
                        {
                            temp = GetChildRowExtent(i);
                            cachedTopPixels -= temp;
                            if (hasFractionalZoom)
                                printVerticalOffset -= temp;
                        }
                    }
                }
            }

            // Columns follow the same four cases, without child view extents.
            if (value2 >= 0)
            {
                if (LeftColumn > value2)
                {
                    if (LeftColumn > sheetView.ColumnCount)
                    {
                        int remainingColumns = sheetView.ColumnCount - value2;
                        // A zero count is mapped to width 0 without querying the axis manager,
                        // which happens when value2 already equals ColumnCount.
                        int rangeWidth = remainingColumns == 0 ? 0 : sheetView.CachedLinearRangeAxisManager.GetZoomedColumnSpan(value2, remainingColumns);
                        cachedLeftPixels += rangeWidth;
                        int temp = sheetView.ColumnCount;
                        // Columns past the end are each counted at the width GetColumnWidth gives
                        // for index ColumnCount.
                        int extraWidth = sheetView.GetColumnWidth(temp);
                        extraWidth *= LeftColumn - sheetView.ColumnCount;
                        cachedLeftPixels += extraWidth;
                        if (hasFractionalZoom)
                        {
                            horizontalRemainder += rangeWidth;
                            horizontalRemainder += extraWidth;
                        }
                    }
                    else
                    {
                        cachedLeftPixels += sheetView.CachedLinearRangeAxisManager.GetZoomedColumnSpan(value2, LeftColumn - value2);
                        if (hasFractionalZoom)
                            horizontalRemainder += axisSizeCache.GetZoomedColumnSpan(value2, LeftColumn - value2);
                    }
                }
                else if (LeftColumn <= 0)
                {
                    cachedLeftPixels = 0;
                    horizontalRemainder = 0;
                }
                else if (LeftColumn < value2 - LeftColumn)
                {
                    cachedLeftPixels = 0;
                    horizontalRemainder = 0;

                    if (LeftColumn > 0)
                    {
                        cachedLeftPixels += sheetView.CachedLinearRangeAxisManager.GetZoomedColumnSpan(0, LeftColumn);
                        if (hasFractionalZoom)
                            horizontalRemainder += axisSizeCache.GetZoomedColumnSpan(0, LeftColumn);
                    }
                }
                else if (LeftColumn < value2)
                {
                    cachedLeftPixels -= sheetView.CachedLinearRangeAxisManager.GetZoomedColumnSpan(LeftColumn, value2 - LeftColumn);
                    if (hasFractionalZoom)
                        horizontalRemainder -= axisSizeCache.GetZoomedColumnSpan(LeftColumn, value2 - LeftColumn);
                }
            }
        }

        /// <summary>
        /// Returns the total pixel extent of the visible child views expanded under a row, or 0
        /// when Parent is not an RalraNo.
        /// </summary>
        private int GetChildRowExtent(int rowIndex)
        {
            // Each child relation is checked on its own; a relation adds to the sum only when its
            // child view at this row exists and is visible and the row is expanded, so a collapsed
            // row gives 0 even with visible children.
            if (!(Parent is RalraNo)) return 0;
            SpreadView spreadView = ((RalraNo)Parent).ActiveView;
            int extent = 0;
            if (SheetView.ChildRelationCount > 0)
            {
                for (int i = 0; i < SheetView.ChildRelationCount; i++)
                {
                    SheetView childSheetView = SheetView.FindChildView(rowIndex, i);
                    if (childSheetView != null && SheetView.GetChildVisible(childSheetView) && SheetView.IsRowExpanded(rowIndex))
                    {
                        // FindRowAtPixel divides this sum by ScaleDimensionX, while
                        // UpdateScrollOffsets adds it unscaled.
                        extent += spreadView.GetChildViewWidth(childSheetView);
                    }
                }
            }
            return extent;
        }
        
        /// <summary>
        /// Re-anchors one shape to cells from its current rectangle, or every shape when shape is
        /// null, since no anchor is looked up and RefreshShapeBounds then walks all contained
        /// objects. The lookup here keys on UniqueIdentifier. Ignored while isUpdatingShapes is
        /// set, so bounds changes made inside the insert and removal handlers do not re-anchor
        /// midway.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Browsable(false)]
        public void UpdateShapesCollection(PSShape shape)
        {
            if (isUpdatingShapes) return;
            CellAnchor locInfo = null;
            if (shape != null)
                locInfo = cellAnchors.Find(shape.UniqueIdentifier.ToString());
            RefreshShapeBounds(shape, locInfo, false);
        }

        private bool IsChartShape(PSShape t)
        {
            return (t != null && t is ChartShape);
        }
        /// <summary>
        /// Charts with readyToUpdate set are skipped by RefreshShapeBounds and keep their anchors.
        /// </summary>
        private bool IsChartShapeFixed(PSShape t)
        {
            return (IsChartShape(t) && ((ChartShape)t).readyToUpdate);
        }

        /// <summary>
        /// Recomputes a shape's CellAnchor from its rectangle: the top-left corner gives StartRow
        /// and StartColumn with in-cell offsets stored in Order and Index, the bottom-right corner
        /// gives EndRow and EndColumn with RowSpanExtra and ColumnSpanExtra. Returns at once while
        /// shapes are updating, when there is no sheet, or while the sheet loads. Shapes with no
        /// entry in cellAnchors are left unchanged.
        /// </summary>
        internal void RefreshShapeBounds(PSShape shape, CellAnchor locInfo, bool includeHidden)
        {
            if (isUpdatingShapes || this.SheetView == null || this.SheetView.isLoading)
                return;
            if (shape == null)
            {
                // Each shape is refreshed with a null anchor, so its own entry is looked up below.
                foreach (PSShape shape2 in ContainedObjects)
                {
                    RefreshShapeBounds(shape2, null, includeHidden);
                }
            }
            else
            {
                // Hidden shapes keep their old anchors unless includeHidden is set.
                if (shape.Visible || includeHidden)
                {
                    if (IsChartShape(shape) && IsChartShapeFixed(shape))
                        return;
                    if (locInfo == null)
                        locInfo = cellAnchors.Find(shape.UniqueIdentifierPriv.ToString());
                    if (locInfo != null)
                    {
                        // When the worksheet displays formulas, column offsets are halved before
                        // storing, e.g. a 40-pixel offset is stored as 20.
                        int divisor = (sheetView.AsWorksheet().View.DisplayFormulas) ? 2 : 1;
                        int row = -1;
                        int column = -1;
                        int rowOffset = 0;
                        int columnOffset = 0;
                        System.Drawing.Rectangle dRect = shape.Rectangle;
                        locInfo.Bounds = dRect;
                        // The start corner is resolved with isEnd false and the end corner with
                        // isEnd true, so an edge lying exactly on a boundary is treated as an end
                        // edge; row, column and both offsets are reset by each call, so reusing
                        // them for the second pass is fine.
                        GetRowPosition(dRect.Top, ref row, ref rowOffset, false);
                        GetColumnPosition(dRect.Left, ref column, ref columnOffset, false);
                        locInfo.StartRow = row;
                        locInfo.Order = rowOffset;
                        locInfo.StartColumn = column;
                        locInfo.Index = columnOffset / divisor;
                        GetRowPosition(dRect.Top + dRect.Height, ref row, ref rowOffset, true);
                        GetColumnPosition(dRect.Left + dRect.Width, ref column, ref columnOffset, true);
                        locInfo.EndRow = row;
                        locInfo.RowSpanExtra = rowOffset;
                        locInfo.EndColumn = column;
                        locInfo.ColumnSpanExtra = columnOffset / divisor;
                    }
                }
            }
        }

        /// <summary>
        /// Same anchor computation as RefreshShapeBounds, but through the linear walks
        /// FindRowAtPixel and FindColumnAtPixel, whose includeHidden flags come from
        /// GetAnchorVisibility for arrayInfo, and with no halving for formula display. Returns the
        /// updated anchor, or null when the shape has no entry in cellAnchors.
        /// </summary>
        internal CellAnchor UpdateShapeCellBounds(PSShape shape, CellAnchor arrayInfo)
        {
            CellAnchor locInfo = cellAnchors.Find(shape.UniqueIdentifierPriv.ToString());
            if (locInfo != null)
            {
                // Hidden rows and columns are counted unless GetAnchorVisibility clears these
                // flags.
                bool widthOverride = true;
                bool heightOverride = true;
                GetAnchorVisibility(arrayInfo, ref widthOverride, ref heightOverride);
                int row = -1;
                int column = -1;
                int rowOffset = 0;
                int columnOffset = 0;
                System.Drawing.Rectangle dRect = shape.Rectangle;
                locInfo.Bounds = dRect;
                FindRowAtPixel(dRect.Top, ref row, ref rowOffset, false, widthOverride);
                FindColumnAtPixel(dRect.Left, ref column, ref columnOffset, false, heightOverride);
                locInfo.StartRow = row;
                locInfo.Order = rowOffset;
                locInfo.StartColumn = column;
                locInfo.Index = columnOffset;
                FindRowAtPixel(dRect.Top + dRect.Height, ref row, ref rowOffset, true, widthOverride);
                FindColumnAtPixel(dRect.Left + dRect.Width, ref column, ref columnOffset, true, heightOverride);
                locInfo.EndRow = row;
                locInfo.RowSpanExtra = rowOffset;
                locInfo.EndColumn = column;
                locInfo.ColumnSpanExtra = columnOffset;
            }
            return locInfo;
        }

        /// <summary>
        /// Finds the row holding a pixel position by summing row sizes from the top in view order,
        /// returning the row and the distance from that row's top. Each row adds GetViewRowHeight,
        /// hidden rows counting only with includeHidden, plus its child view extent divided by
        /// ScaleDimensionX. Example with 20-pixel rows and position 45: the walk stops after row 2
        /// starts at 40, giving row 2 and offset 5.
        /// </summary>
        internal void FindRowAtPixel(int position, ref int row, ref int offset, bool isEnd, bool includeHidden)
        {
            if (sheetView == null) return;
            int index = 0;
            int lastStart = 0;
            row = 0;
            offset = 0;
            int count;
            int current;
            int nonFrozenCount = Math.Max(0, sheetView.RowCount - sheetView.FrozenTrailingRowCount);
            // Every row is a trailing frozen row, so that block is placed first. A position inside
            // it returns RowCount + 1 as a marker row with the position itself as offset;
            // otherwise the walk starts below the block.
            if (sheetView.FrozenTrailingRowCount > 0 && sheetView.RowCount > 0 && nonFrozenCount == 0)
            {
                int size = GetFrozenTrailingHeight();
                if (size > position)
                {
                    row = sheetView.RowCount + 1;
                    offset = position;
                    return;
                }
                index += size;
            }
            // When row visibility is unavailable no rows are walked and the result is row 0 with
            // offset equal to the position.
            count = (!sheetView.IsRowVisibleAvailable) ? 0 : sheetView.RowCount;
            double ScaleDimensionX = sheetView.ScaleDimensionX;
            for (current = 0; current < count && (index <= position); current++)
            {
                lastStart = index;
                index += sheetView.GetViewRowHeight(current, includeHidden);
                if (Parent != null)
                    index += Convert.ToInt32(Math.Round(GetChildRowExtent(current) / ScaleDimensionX));
                // The trailing frozen block is counted right after the last scrollable row, so
                // positions beyond it land in the frozen rows.
                if (sheetView.FrozenTrailingRowCount > 0 && current == nonFrozenCount - 1)
                    index += GetFrozenTrailingHeight();

                // An end edge exactly on a boundary stops here: the result is the next row with
                // offset 0, or, when the boundary is the bottom of the last row, that row with its
                // full height as offset. Without isEnd the walk would go on past any zero-height
                // rows starting at the same boundary.
                if (isEnd && index == position)
                {
                    current += 2;
                    if (current < sheetView.RowCount + 1)
                        lastStart = index;
                    current = Math.Min(current, sheetView.RowCount);
                    break;
                }
            }
            // The loop exits one past the containing row. The offset is computed in long
            // arithmetic and capped at Int32.MaxValue.
            row = Math.Max(0,current - 1);
            long distance = Math.Abs((long)lastStart - position);
            offset = (distance > Int32.MaxValue) ? Int32.MaxValue : (int)distance;
        }

        /// <summary>
        /// Uses this container's axisSizeCache and ZoomFactor; Parent is passed only when it is a
        /// RalraNo, otherwise null.
        /// </summary>
        internal void GetRowPosition(int vertOffset, ref int row, ref int offset, bool isEnd)
        {
            ComputeRowPosition(Parent as RalraNo, sheetView, axisSizeCache, ZoomFactor, vertOffset, ref row, ref offset, isEnd);
        }

        /// <summary>
        /// Maps a vertical pixel position to a row and an offset in it. With child relations it
        /// walks rows using GetExpandedRowOffset; with trailing frozen rows it searches the sheet's
        /// CachedLinearRangeAxisManager around the frozen block with no zoom scaling; otherwise it
        /// scales the position by zoomFactor, searches axisCache and scales the found offset back.
        /// </summary>
        internal static void ComputeRowPosition(RalraNo spread, SheetView sview, global::LinearRangeAxisCache axisCache, float zoomFactor, int vertOffset, ref int row, ref int offset, bool isEnd)
        {
            if (sview != null)
            {
                int frozenSize = 0;
                int index = 0;
                int lastStart = 0;
                row = 0;
                offset = 0;
                int count;
                int current;
                double ScaleDimensionX = sview.ScaleDimensionX;
                int nonFrozenCount = Math.Max(0, sview.RowCount - sview.FrozenTrailingRowCount);
                // Same marker as FindRowAtPixel, RowCount + 1, when every row is frozen and the
                // position lies inside that block; the frozen height is divided by ScaleDimensionX
                // and rounded.
                if ((sview.FrozenTrailingRowCount > 0) && (sview.RowCount > 0) && (nonFrozenCount == 0))
                {
                    frozenSize = (int)Math.Round(CalculateFrozenTrailingHeight(spread, sview) / ScaleDimensionX);
                    if (frozenSize > vertOffset)
                    {
                        row = sview.RowCount + 1;
                        offset = vertOffset;
                        return;
                    }
                    index += frozenSize;
                }
                count = !sview.IsRowVisibleAvailable ? 0 : sview.RowCount;

                if (sview.ChildRelationCount > 0)
                {
                    for (current = 0; (current < count && (index <= vertOffset)); current++)
                    {
                        lastStart = index;
                        index += GetExpandedRowOffset(current, spread, sview);
                        if (sview.FrozenTrailingRowCount > 0 && current == nonFrozenCount - 1)
                            index += (int)Math.Round(CalculateFrozenTrailingHeight(spread, sview) / ScaleDimensionX);
                        if (isEnd && index == vertOffset)
                        {
                            current += 2;
                            if (current < sview.RowCount + 1)
                                lastStart = index;
                            current = Math.Min(current, sview.RowCount);
                            break;
                        }
                    }
                    row = Math.Max(0, current - 1);
                    long distance = Math.Abs((long)lastStart - vertOffset);
                    offset = (distance > Int32.MaxValue) ? Int32.MaxValue : (int)distance;
                    return;
                }
                else if (sview.FrozenTrailingRowCount > 0)
                {
                    // Pixel offset where the first trailing frozen row starts in the scrolling
                    // layout; positions at or after it lie inside or beyond the frozen block.
                    int frozenStart = sview.CachedLinearRangeAxisManager.GetRowOffset(nonFrozenCount);
                    if (vertOffset >= frozenStart)
                    {
                        if (sview.RowCount > 0 && nonFrozenCount > 0)
                        {
                            frozenSize = (int)Math.Round(CalculateFrozenTrailingHeight(spread, sview) / ScaleDimensionX);
                        }

                        // Inside the frozen block the position is charged to the last scrollable
                        // row with an offset past its bottom. Example: frozenStart 400, last
                        // scrollable row 20 high, block 60 high, position 430 gives that row and
                        // offset 30 + 20 = 50.
                        if (vertOffset < frozenStart + frozenSize)
                        {
                            row = nonFrozenCount - 1;
                            // With no scrollable rows the row stays -1 and the offset is measured
                            // from frozenStart.
                            if (row < 0)
                            {
                                offset = vertOffset - frozenStart;
                                return;
                            }
                            else offset = vertOffset - frozenStart + sview.CachedLinearRangeAxisManager.GetZoomedRowSize(row);
                        }
                        else
                        {
                            // Beyond the block its height is removed before searching, and the
                            // result is kept at or after the first frozen row.
                            sview.CachedLinearRangeAxisManager.FindRowExtent(vertOffset - frozenSize, isEnd, out row, out offset);
                            row = Math.Max(nonFrozenCount, row);
                        }
                    }
                    else
                    {
                        sview.CachedLinearRangeAxisManager.FindRowExtent(vertOffset, isEnd, out row, out offset);
                        // Before frozenStart, a result that lands in the frozen rows is pulled
                        // back to the last scrollable row, with that row's zoomed height added to
                        // the offset.
                        if (row >= nonFrozenCount)
                        {
                            row = nonFrozenCount - 1;
                            if (row < 0)
                            {
                                offset = vertOffset - frozenStart;
                                return;
                            }
                            offset = offset + sview.CachedLinearRangeAxisManager.GetZoomedRowSize(row);
                        }
                    }
                    return;
                }
                // Example at zoom 1.5: position 101 becomes 151.5, rounded away from zero to 152;
                // a found offset of 30 maps back to 20.
                vertOffset = (int)Math.Round(vertOffset * zoomFactor, MidpointRounding.AwayFromZero);
                axisCache.FindRowExtent(vertOffset, isEnd, out row, out offset);
                offset = (int)Math.Round(offset / zoomFactor, MidpointRounding.AwayFromZero);
                return;
            }
        }

        /// <summary>
        /// Column counterpart of FindRowAtPixel: each view column is mapped to its model column,
        /// which adds ColumnAxisModel.GetSize when visible or when includeHidden is set, and the
        /// trailing frozen block is placed after the last scrollable column. No child view extents
        /// apply across columns. The isEnd handling, the ColumnCount + 1 marker and the offset cap
        /// match the row walk.
        /// </summary>
        internal void FindColumnAtPixel(int position, ref int column, ref int offset, bool isEnd, bool includeHidden)
        {
            if (sheetView == null) return;
            int index = 0;
            int lastStart = 0;
            int current;
            int count = sheetView.IsColumnVisibleAvailable ? sheetView.ColumnCount : 0;
            int first = 0;

            column = 0;
            offset = 0;
            int nonFrozenCount = Math.Max(0, sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount);
            if (sheetView.FrozenTrailingColumnCount > 0 && sheetView.ColumnCount > 0 && nonFrozenCount == 0)
            {
                int size = GetFrozenTrailingWidth();
                if (size > position)
                {
                    column = sheetView.ColumnCount + 1;
                    offset = position;
                    return;
                }
                index += size;
            }
            for (current = first; current < count && (index <= position); current++)
            {
                lastStart = index;
                // Visibility and size are both read for the model column.
                int modelColumn = sheetView.GetModelColumnFromViewColumn(current);
                bool vis = sheetView.ColumnAxisModel.GetVisible(modelColumn);
                index += (vis||includeHidden) ? sheetView.ColumnAxisModel.GetSize(modelColumn) : 0;
                if (sheetView.FrozenTrailingColumnCount > 0 && current == nonFrozenCount - 1)
                    index += GetFrozenTrailingWidth();

                if (isEnd && index == position)
                {
                    current += 2;
                    if (current < sheetView.ColumnCount + 1)
                        lastStart = index;
                    current = Math.Min(current, sheetView.ColumnCount);
                    break;
                }
            }
            column = Math.Max(0, current - 1);
            long distance = Math.Abs((long)lastStart - position);
            offset = (distance > Int32.MaxValue) ? Int32.MaxValue : (int)distance;
        }

        /// <summary>
        /// Parent is passed only when it is a RalraNo, otherwise null.
        /// </summary>
        internal void GetColumnPosition(int horzOffset, ref int column, ref int offset, bool isEnd)
        {
            ComputeColumnPosition(Parent as RalraNo, sheetView, axisSizeCache, ZoomFactor, horzOffset, ref column, ref offset, isEnd);
        }

        /// <summary>
        /// Column counterpart of ComputeRowPosition without a child-relation branch: trailing
        /// frozen columns are resolved on the sheet's cached axis manager around the frozen block,
        /// otherwise the position is rescaled by zoomFactor around a search of axisCache.
        /// </summary>
        internal static void ComputeColumnPosition(RalraNo spread, SheetView sview, global::LinearRangeAxisCache axisCache, float zoomFactor, int horzOffset, ref int column, ref int offset, bool isEnd)
        {
            if (sview != null)
            {
                int frozenSize = 0;
                double ScaleDimensionX = sview.ScaleDimensionX;
                column = 0;
                offset = 0;
                int nonFrozenCount = Math.Max(0, sview.ColumnCount - sview.FrozenTrailingColumnCount);
                // When every column is frozen and the position lies past the block, frozenSize
                // stays set and the frozen branch below handles the position, as
                // FrozenTrailingColumnCount is positive.
                if (sview.FrozenTrailingColumnCount > 0 && sview.ColumnCount > 0 && nonFrozenCount == 0)
                {
                    frozenSize = (int)Math.Round(CalculateFrozenTrailingWidth(spread, sview) / ScaleDimensionX);
                    if (frozenSize > horzOffset)
                    {
                        column = sview.ColumnCount + 1;
                        offset = horzOffset;
                        return;
                    }
                }
                if (sview.FrozenTrailingColumnCount > 0)
                {
                    int frozenStart = sview.CachedLinearRangeAxisManager.GetColumnOffset(nonFrozenCount);
                    if (horzOffset >= frozenStart)
                    {
                        // The frozen width is recomputed only when scrollable columns exist;
                        // otherwise the size found above is kept.
                        if (sview.ColumnCount > 0 && nonFrozenCount != 0)
                            frozenSize = (int)Math.Round(CalculateFrozenTrailingWidth(spread, sview) / ScaleDimensionX);
                        // Inside the frozen block the position is charged to the last scrollable
                        // column, its zoomed width added to the offset, as in the row case.
                        if (horzOffset < frozenStart + frozenSize)
                        {
                            column =  nonFrozenCount- 1;
                            if (column < 0)
                            {
                                offset = horzOffset - frozenStart;
                                return;
                            }
                            else offset = horzOffset - frozenStart + sview.CachedLinearRangeAxisManager.GetZoomedColumnSize(column);
                        }
                        else
                        {
                            // Beyond the block its width is removed before searching, and the
                            // result is kept at or after the first frozen column.
                            sview.CachedLinearRangeAxisManager.FindColumnExtent(horzOffset - frozenSize, isEnd, out column, out offset);
                            column = Math.Max(nonFrozenCount, column);
                        }
                    }
                    else
                    {
                        sview.CachedLinearRangeAxisManager.FindColumnExtent(horzOffset, isEnd, out column, out offset);
                        if (column >= nonFrozenCount)
                        {
                            column = nonFrozenCount - 1;
                            if (column < 0)
                            {
                                offset = horzOffset - frozenStart;
                                return;
                            }
                            offset = offset + sview.CachedLinearRangeAxisManager.GetZoomedColumnSize(column);
                        }
                    }
                    return;
                }
                // Same zoom rescale as for rows, rounding midpoints away from zero.
                horzOffset = (int)Math.Round(horzOffset * zoomFactor, MidpointRounding.AwayFromZero);
                axisCache.FindColumnExtent(horzOffset, isEnd, out column, out offset);
                offset = (int)Math.Round(offset / zoomFactor, MidpointRounding.AwayFromZero);
                return;
            }
        }

        /// <summary>
        /// True only for a SpreadCameraShape whose IgnoreSizing is set.
        /// </summary>
        internal bool IsSizingIgnoredCamera(PSShape shape)
        {
            return (shape is SpreadCameraShape && ((SpreadCameraShape)shape).IgnoreSizing);
        }

        private bool IsSpreadChartShape(PSShape shape)
        {
            return (shape != null && shape is SpreadChart);
        }

        /// <summary>
        /// The shape must be a SpreadChart, as the cast throws for anything else; the chart is
        /// invalidated before its anchor is rebuilt from its rectangle.
        /// </summary>
        private void RefreshSpreadChart(PSShape shape)
        {
            if (shape != null)
            {
                ((SpreadChart)shape).InvalidateChart(false);
                UpdateShapesCollection(shape);
            }
        }

        /// <summary>
        /// Adjusts shapes after rowCount rows are inserted at yval. startPixel is the pixel top of
        /// row yval and insertedHeight the zoomed height of rows yval to yval + rowCount - 1.
        /// Shapes with a cell anchor have anchor rows moved or stretched and bounds rebuilt from
        /// the range; the others are moved or stretched by insertedHeight according to where they
        /// sit against startPixel.
        /// </summary>
        internal void ShiftShapesForRows(int yval, int rowCount)
        {
            if (ContainedObjects.Count == 0 || isUpdatingShapes) return;
            int startPixel = 0, index = 0;
            // When the insertion lies below TopRow the sum starts from cachedTopPixels, so only
            // rows from TopRow to yval are added; otherwise it sums from row 0.
            if (yval > TopRow)
            {
                startPixel = cachedTopPixels;
                index = Math.Max(TopRow, 0);
            }
            if (index < yval)
                startPixel += sheetView.CachedLinearRangeAxisManager.GetZoomedRowSpan(index, yval - index);
            int insertedHeight = 0;
            if (rowCount > 0)
                insertedHeight += sheetView.CachedLinearRangeAxisManager.GetZoomedRowSpan(yval, rowCount);

            foreach (PSShape shape in ContainedObjects)
            {
                if (IsLockedShape(shape))
                    continue;
                bool moved = false;
                System.Drawing.Rectangle dRect = shape.Rectangle;
                CellAnchor locInfo = shape.ShapeLocator;
                int nonFrozenCount = sheetView.RowCount - sheetView.FrozenTrailingRowCount;
                bool fz = sheetView.FrozenTrailingRowCount > 0;

                // With trailing frozen rows, a shape without a ShapeLocator still takes its anchor
                // from cellAnchors so its row indices can be shifted.
                if (locInfo == null && fz)
                {
                    locInfo = cellAnchors.Find(shape.UniqueIdentifier.ToString());
                }

                if (locInfo != null && shape.DynamicMove)
                {
                    // Insertion at or above the start row moves the whole anchor down; inside the
                    // span, or at the end row when the shape reaches into it, only a dynamic-size
                    // shape grows. Example with 2 rows: anchor 5 to 8 becomes 7 to 10 for an
                    // insertion at 3, and 5 to 10 for one at 6.
                    if (yval <= locInfo.StartRow)
                    {
                        locInfo.StartRow += rowCount;
                        locInfo.EndRow += rowCount;
                    }
                    else if (yval < locInfo.EndRow || (yval == locInfo.EndRow && locInfo.RowSpanExtra > 0))
                    {
                        if (IsDynamicSizeShape(shape))
                            locInfo.EndRow += rowCount;
                    }
                    else if (fz && locInfo.StartRow >= nonFrozenCount && yval > nonFrozenCount - rowCount)
                    {
                        locInfo.StartRow += rowCount;
                        locInfo.EndRow += rowCount;
                    }
                    
                    // The shifted anchor is resolved through GetShapeRange and becomes the shape's
                    // ShapeLocator only when it touches frozen rows.
                    if (fz && shape.ShapeLocator == null)
                    {
                        locInfo = GetShapeRange(shape, locInfo, -1, -1, true);
                        if (locInfo.StartRow >= nonFrozenCount || locInfo.EndRow >= nonFrozenCount)
                            shape.ShapeLocator = locInfo;
                    }

                    // Anchored shapes get bounds rebuilt from their cell range; a spread chart in
                    // the frozen area whose rectangle came out unchanged is still invalidated and
                    // re-anchored.
                    if (shape.ShapeLocator != null)
                    {
                        System.Drawing.Rectangle dRect2 = shape.Rectangle;
                        dRect = GetBoundsForRange(shape, true, locInfo);
                        shape.SetBoundsSafely(dRect.X, dRect.Y, dRect.Width, dRect.Height);

                        bool inFrozenArea = locInfo.StartRow >= nonFrozenCount || !(locInfo.EndRow < nonFrozenCount);

                        if (fz &&  inFrozenArea && IsSpreadChartShape(shape) && dRect2.Equals(shape.Rectangle))
                        {
                            RefreshSpreadChart(shape);
                        }
                        
                        moved = true;
                    }
                }
                // Pixel fallback: shapes at or below startPixel move down by insertedHeight, or
                // are re-anchored if they do not move with cells; shapes straddling startPixel
                // grow, or are re-anchored. Example: startPixel 200, insertedHeight 40: a moving
                // shape at Y 250 goes to 290, and a dynamic-size shape spanning 180 to 230 grows
                // to height 90.
                if (!moved)
                {
                    if (dRect.Y >= startPixel)
                    {
                        if (shape.DynamicMove)
                        {
                            shape.SetBoundsSafely(dRect.X, dRect.Y + insertedHeight, dRect.Width, dRect.Height);
                        }
                        else UpdateShapesCollection(shape);
                    }
                    else if (startPixel < dRect.Y + dRect.Height)
                    {
                        if (IsDynamicSizeShape(shape))
                        {
                            shape.SetBoundsSafely(dRect.X, dRect.Y, dRect.Width, dRect.Height + insertedHeight);
                        }
                        else UpdateShapesCollection(shape);
                    }
                }

                // Insertion can bring hidden shapes into the viewport, so they are shown; visible
                // shapes are never hidden here.
                if (!shape.Visible)
                {
                    bool visible = IsShapeWithinViewport(shape);
                    if (visible)
                        shape.SetVisibleSilently(visible);
                }
            }
        }

        /// <summary>
        /// Adjusts shapes after rowCount rows starting at pposn2 are removed, removedHeight being
        /// their pixel height. Anchored moving shapes have rows shifted or trimmed, or are queued
        /// for removal; the others are handled by how they overlap the removed band from startPixel
        /// to startPixel + removedHeight. Queued shapes are removed by name after the loop, so
        /// ContainedObjects is not changed while it is enumerated.
        /// </summary>
        internal void AdjustShapesForRowRemoval(int pposn2, int rowCount, int removedHeight)
        {
            if (ContainedObjects.Count == 0 || isUpdatingShapes) return;
            // With a group data model, anchored moving shapes are always repositioned from their
            // cell range and skip the pixel logic.
            bool IsGDM = (sheetView != null && sheetView.DataModel is FarPoint.Win.Spread.Model.GroupDataModel);
            int startPixel = 0, index = 0;
            if (pposn2 > TopRow)
            {
                startPixel = cachedTopPixels;
                index = Math.Max(TopRow, 0);
            }
            if (index < pposn2)
                startPixel += sheetView.CachedLinearRangeAxisManager.GetZoomedRowSpan(index, pposn2 - index);
            System.Collections.Generic.List<PSShape> recreateShapeList = null;
            foreach (PSShape shape in ContainedObjects)
            {
                if (IsLockedShape(shape))
                    continue;
                CellAnchor arrayInfo = cellAnchors.Find(shape.UniqueIdentifier.ToString()); 
                bool canRemove = false;                
                CellAnchor locInfo = shape.ShapeLocator;
                bool fz = sheetView.FrozenTrailingRowCount > 0;

                // As on insert, trailing frozen rows make a shape without a ShapeLocator use its
                // cellAnchors entry.
                if (fz && locInfo == null)
                {
                    locInfo = arrayInfo;
                }

                if (locInfo != null && shape.DynamicMove)
                {
                    bool removeShape = false;
                    int nonFrozenCount = sheetView.RowCount - sheetView.FrozenTrailingRowCount;
                    int lastRemoved = pposn2 + rowCount - 1;

                    // The removed block lies wholly above the shape, so both anchor rows move up
                    // by rowCount.
                    if (lastRemoved < locInfo.StartRow)
                    {
                        locInfo.StartRow -= rowCount;
                        locInfo.EndRow -= rowCount;
                    }
                    else if ((lastRemoved >= locInfo.StartRow))
                    {                        
                        // canRemove lets a dynamic-size shape be dropped later if its box lies
                        // wholly in the removed band; it is never set with trailing frozen rows.
                        if (!fz && pposn2 <= locInfo.EndRow && shape.DynamicSize)
                            canRemove = true;

                        // Removal from at or above the start row pins StartRow to pposn2 with zero
                        // offset. If the block also covers the end row, or ends just before an end
                        // row with no extra, a dynamic-size shape is queued. Otherwise EndRow
                        // drops by rowCount: anchor 5 to 10 with rows 3 to 6 removed gives
                        // StartRow 3 and EndRow 10 + 3 - 6 - 1 = 6.
                        if (pposn2 <= locInfo.StartRow)
                        {
                            locInfo.StartRow = Math.Max(pposn2, 0);
                            locInfo.Order = 0;
                            if (lastRemoved >= locInfo.EndRow || (locInfo.RowSpanExtra == 0 && locInfo.EndRow == lastRemoved + 1))
                            {
                                if (shape.DynamicSize)
                                    removeShape = true;
                            }
                            else if (IsDynamicSizeShape(shape))
                            {
                                locInfo.EndRow += locInfo.StartRow - lastRemoved - 1;
                            }
                        }
                        else if ((pposn2 <= locInfo.EndRow && IsDynamicSizeShape(shape)))
                        {
                            if (lastRemoved < locInfo.EndRow)
                            {
                                locInfo.EndRow -= rowCount;
                            }
                            else
                            {
                                locInfo.EndRow = pposn2;
                                locInfo.RowSpanExtra = 0;
                            }
                        }
                    }
                    else if (pposn2 > nonFrozenCount)
                    {
                        if (pposn2 >= locInfo.EndRow || (locInfo.RowSpanExtra == 0 && locInfo.EndRow == pposn2 + 1))
                        {
                            locInfo.StartRow -= rowCount;
                            locInfo.EndRow -= rowCount;
                        }
                    }

                    // Queued shapes skip the pixel logic and the final UpdateShapesCollection.
                    if (removeShape)
                    {
                        if (recreateShapeList == null)
                            recreateShapeList = new System.Collections.Generic.List<PSShape>();
                        recreateShapeList.Add(shape);
                        continue;
                    }
                    else
                    {
                        if (IsGDM)
                        {
                            System.Drawing.Rectangle dRect = GetBoundsForRange(shape, true, locInfo);
                            ApplyShapeBounds(shape, dRect, true, false, true);
                            continue;
                        }
                        else if (fz)
                        {
                            // The locator is created on demand as on insert, only for anchors
                            // still inside the sheet; shapes touching frozen rows get bounds from
                            // their range and skip the pixel logic.
                            if (shape.ShapeLocator == null && locInfo.StartRow < sheetView.RowCount)
                            {
                                shape.ShapeLocator = locInfo = GetShapeRange(shape, locInfo, -1, -1, true);
                            }

                            bool inFrozenArea = locInfo.StartRow >= nonFrozenCount || !(locInfo.EndRow < nonFrozenCount);

                            if (inFrozenArea)
                            {
                                System.Drawing.Rectangle dRect = GetBoundsForRange(shape, true, locInfo);
                                ApplyShapeBounds(shape, dRect, true, false, true);
                                continue;
                            }
                        }
                    }
                }
                else if (shape.DynamicSize)
                    canRemove = true;

                // While bounds are set here, UpdateShapesCollection and RefreshShapeBounds return
                // early; the flag's previous value is restored afterward.
                bool wasUpdating = isUpdatingShapes;
                isUpdatingShapes = true;
                System.Drawing.Rectangle dRect2 = shape.Rectangle;
                // Wholly below the band: moving shapes rise by removedHeight.
                if (dRect2.Y > startPixel + removedHeight)
                {
                    if (shape.DynamicMove)
                    {
                        shape.SetBoundsSafely(dRect2.X, dRect2.Y - removedHeight, dRect2.Width, dRect2.Height);
                    }
                }
                else if ((startPixel <= dRect2.Y && startPixel + removedHeight >= dRect2.Y && startPixel + removedHeight < dRect2.Bottom)
                         || (startPixel > dRect2.Y && startPixel < dRect2.Bottom && startPixel + removedHeight >= dRect2.Bottom))
                {
                    // Partial overlap, with the top in the band and the bottom below it, or the
                    // top above and the bottom in it: a moving shape whose top is in the band
                    // snaps to startPixel, and a dynamic-size shape keeps only its part outside
                    // the band. Example: band 100 to 150, shape 120 to 200 becomes Y 100, height
                    // 50.
                    int xval = dRect2.X;
                    int yval = dRect2.Y;
                    int width = dRect2.Width;
                    int height = dRect2.Height;
                    if (shape.DynamicMove && startPixel <= dRect2.Y)
                        yval = startPixel;
                    if (IsDynamicSizeShape(shape))
                    {
                        if (startPixel <= dRect2.Y)
                        {
                            height = dRect2.Y + dRect2.Height - (startPixel + removedHeight);
                        }
                        else height = startPixel - dRect2.Y;
                    }
                    if (yval != dRect2.Y || height != dRect2.Height)
                        shape.SetBoundsSafely(xval, yval, width, height);
                }
                else if (dRect2.Y >= startPixel && dRect2.Bottom <= startPixel + removedHeight)
                {
                    // Wholly inside the band: removable shapes are queued, other moving shapes go
                    // to startPixel, and dynamic-size shapes that do not move collapse to height
                    // 1.
                    if (shape.DynamicMove)
                    {
                        if (shape.DynamicSize && canRemove)
                        {
                            if (recreateShapeList == null)
                                recreateShapeList = new System.Collections.Generic.List<PSShape>();
                            recreateShapeList.Add(shape);
                        }
                        else shape.SetBoundsSafely(dRect2.X, startPixel, dRect2.Width, dRect2.Height);
                    }
                    else if (IsDynamicSizeShape(shape))
                    {
                        shape.SetBoundsSafely(dRect2.X, dRect2.Y, dRect2.Width, 1);
                    }
                }
                else if (startPixel + removedHeight < dRect2.Y + dRect2.Height)
                {
                    // The band lies inside the shape, above its bottom edge: dynamic-size shapes
                    // shrink by removedHeight.
                    if (IsDynamicSizeShape(shape))
                    {
                        shape.SetBoundsSafely(dRect2.X, dRect2.Y, dRect2.Width, dRect2.Height - removedHeight);
                    }
                }
                isUpdatingShapes = wasUpdating;

                // Shapes not queued are re-anchored from their new rectangles once the flag is
                // restored.
                if (recreateShapeList == null || !recreateShapeList.Contains(shape))
                    UpdateShapesCollection(shape);
            }

            // Removal is deferred until here so the collection is not modified mid-enumeration.
            if (recreateShapeList != null)
            {
                foreach (PSShape shape2 in recreateShapeList)
                {
                    RemoveShape(shape2.Name);
                }
            }
        }
        /// <summary>
        /// For shapes with a ShapeLocator, rebuilds bounds along one axis, rows when isRow, for
        /// each shape whose last row or column is at or beyond start + width; shapes ending before
        /// that are left alone. Hidden shapes whose span also starts before start are shown if
        /// within the viewport. Example: start 4, width 2, span 2 to 7: 2 &lt; 4 and 7 &gt;= 6, so
        /// both steps apply.
        /// </summary>
        internal void RefreshShapesInRange(int start, int width, bool isRow)
        {
            if (isUpdatingShapes) return;
            foreach (PSShape shape in ContainedObjects)
            {
                if (IsLockedShape(shape))
                    continue;
                CellAnchor arrayInfo = shape.ShapeLocator;
                if (arrayInfo != null)
                {
                    int first = isRow ? arrayInfo.StartRow : arrayInfo.StartColumn;
                    int last = isRow ? arrayInfo.EndRow : arrayInfo.EndColumn;
                    if (first < start && last >= start + width)
                    {
                        if (!shape.Visible)
                        {
                            bool visible = IsShapeWithinViewport(shape);
                            if (visible)
                                shape.SetVisibleSilently(visible);
                        }
                    }

                    if (last >= start + width)
                    {
                        System.Drawing.Rectangle dRect = GetBoundsForRange(shape, isRow, arrayInfo);
                        ApplyShapeBounds(shape, dRect, IsShapeWithinViewport(shape), true, true);
                    }
                }
            }
        }

        /// <summary>
        /// Column counterpart of ShiftShapesForRows for columnCount columns inserted at pposn2,
        /// measuring from cachedLeftPixels at LeftColumn; there is no chart refresh, and whether
        /// the anchor touches frozen columns is passed to ApplyShapeBounds.
        /// </summary>
        internal void ShiftShapesForColumns(int pposn2, int columnCount)
        {
            if (ContainedObjects.Count == 0 || isUpdatingShapes) return;
            int startPixel = 0, index = 0;
            if (pposn2 > LeftColumn)
            {
                startPixel = cachedLeftPixels;
                index = Math.Max(LeftColumn, 0);
            }
            if (index < pposn2)
                startPixel += sheetView.CachedLinearRangeAxisManager.GetZoomedColumnSpan(index, pposn2 - index);

            int insertedWidth = 0;
            if (columnCount > 0)
                insertedWidth += sheetView.CachedLinearRangeAxisManager.GetZoomedColumnSpan(pposn2, columnCount);

            foreach (PSShape shape in ContainedObjects)
            {
                if (IsLockedShape(shape))
                    continue;
                bool moved = false;
                System.Drawing.Rectangle dRect = shape.Rectangle;
                CellAnchor arrayInfo = shape.ShapeLocator;
                int nonFrozenCount = sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount;
                bool fz = sheetView.FrozenTrailingColumnCount > 0;
                if (fz && arrayInfo == null )
                {
                    arrayInfo = cellAnchors.Find(shape.UniqueIdentifier.ToString());
                }
                if (arrayInfo != null && shape.DynamicMove)
                {
                    // Insertion at or left of the start column moves the whole anchor right;
                    // inside the span only a dynamic-size shape widens.
                    if (pposn2 <= arrayInfo.StartColumn)
                    {
                        arrayInfo.StartColumn += columnCount;
                        arrayInfo.EndColumn += columnCount;
                    }
                    else if (pposn2 < arrayInfo.EndColumn || (pposn2 == arrayInfo.EndColumn && arrayInfo.ColumnSpanExtra > 0))
                    {
                        if (IsDynamicSizeShape(shape))
                            arrayInfo.EndColumn += columnCount;
                    }
                    else if ((fz && arrayInfo.StartColumn > nonFrozenCount) && pposn2 > nonFrozenCount - columnCount)
                    {
                        arrayInfo.StartColumn += columnCount;
                        arrayInfo.EndColumn += columnCount;
                    }

                    if (fz && shape.ShapeLocator == null)
                    {
                        arrayInfo = GetShapeRange(shape, arrayInfo, -1, -1, false);
                        if (arrayInfo.StartColumn >= nonFrozenCount || arrayInfo.EndColumn >= nonFrozenCount)
                            shape.ShapeLocator = arrayInfo;
                    }

                    if (shape.ShapeLocator != null)
                    {
                        dRect = GetBoundsForRange(shape, false, arrayInfo);
                        bool inFrozenArea = arrayInfo.StartColumn >= nonFrozenCount || !(arrayInfo.EndColumn < nonFrozenCount);
                        
                        ApplyShapeBounds(shape, dRect, true, false, fz && inFrozenArea);
                        moved = true;
                    }
                }
                // Pixel fallback as for rows: e.g. startPixel 300 and insertedWidth 64 move a
                // shape at X 320 to 384, or widen a dynamic-size shape spanning 280 to 340 by 64.
                if (!moved)
                {
                    if (dRect.X >= startPixel)
                    {
                        if (shape.DynamicMove)
                        {
                            shape.SetBoundsSafely(dRect.X + insertedWidth, dRect.Y, dRect.Width, dRect.Height);
                        }
                        else UpdateShapesCollection(shape);
                    }
                    else if (startPixel < dRect.X + dRect.Width)
                    {
                        if (IsDynamicSizeShape(shape))
                        {
                            shape.SetBoundsSafely(dRect.X, dRect.Y, dRect.Width + insertedWidth, dRect.Height);
                        }
                        else UpdateShapesCollection(shape);
                    }
                }

                // Hidden shapes brought into the viewport are shown; visible ones are never
                // hidden.
                if (!shape.Visible)
                {
                    bool visible = IsShapeWithinViewport(shape);
                    if (visible)
                        shape.SetVisibleSilently(visible);
                }
            }
        }
    }
}
