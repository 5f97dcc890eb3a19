/*
 * Works out where each part of a spreadsheet view sits on screen, and repaints only the screen
 * areas that change. ComputeViewportLayout, reached through GetCurrentLayout, takes fixed areas
 * out of the client bounds: scroll bars, tab strip, range group areas, title, group bar, headers,
 * footers and frozen rows and columns. It then decides in up to two passes whether AsNeeded scroll
 * bars must appear, shares the rest among the panes, and places every area in left-to-right or
 * mirrored right-to-left order. The small helpers at the end supply scroll bar, splitter, split
 * box and header sizes from the skin, scale factors or system metrics. InvalidateCellRegions walks
 * the cached row and column segments of each pane and invalidates the rectangles that cover a
 * requested cell block, the spans that overlap it and its drawing objects.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        /// <summary>
        /// Invalidates the screen area of the cell block at rowStart/colStart. A start of -1 means
        /// the whole axis. When rendererCacheInvalid is false the entire control is invalidated
        /// instead. adjustment inflates every rectangle on each side, so a Size of (2,2) grows a
        /// 100x20 rectangle to 104x24.
        /// </summary>
        private void InvalidateCellRegions(int rowStart, int colStart, int rowCount, int colCount, bool rendererCacheInvalid, Size adjustment)
        {
            // Nothing is invalidated while layout is suspended, while invalidation is deferred or
            // while HasSheetView() reports true. The request is dropped here, not queued.
            if (LayoutSuspended || invalidationDeferred || HasSheetView())
            {
                return;
            }

            if (rendererCacheInvalid)
            {
                var sheetView = GetSheetView();
                // Without a sheet view or a control there are no segments to map cells onto, so
                // the method returns without invalidating anything.
                if (sheetView == null || spreadControl == null)
                {
                    return;
                }

                // The pane loops below run from -1 up to and including vpInfo's ColumnCount and
                // RowCount. Any index for which GetRowPane, GetColumnPane or GetCellCache returns
                // null is skipped.
                var vpInfo = GetRowHeaderPane(true);

                bool rtl = IsRightToLeft();
                bool collapse = this.borderCollapseMode == FarPoint.Win.Spread.BorderCollapse.Collapse;
                // vgrid and minVGrid swap which of the two VerticalGridLine values they take in
                // right-to-left mode. This way leftOffset and rightOffset below each read the
                // value meant for the side they pad.
                int vGrid = rtl ? sheetView.VerticalGridLine.m_d() : sheetView.VerticalGridLine.m_b();
                int minVGrid = rtl ? sheetView.VerticalGridLine.m_b() : sheetView.VerticalGridLine.m_d();
                int hGrid = sheetView.HorizontalGridLine.m_e();

                // In collapse mode each rectangle is padded on its leading side (left in
                // left-to-right, right in right-to-left) and on its top by the grid line value,
                // with 0 replaced by 1. Outside collapse mode all three offsets are 0. Example:
                // collapse, left-to-right, minVGrid 0 gives leftOffset 1 and rightOffset 0.
                int leftOffset = collapse && !rtl ? minVGrid == 0 ? 1 : minVGrid : 0;
                int rightOffset = collapse & rtl ? vGrid == 0 ? 1 : vGrid : 0;
                int topOffset = collapse ? hGrid == 0 ? 1 : hGrid : 0;

                // A rowStart of -1 selects every row: the range becomes 0 to RowCount-1 and any
                // rowCount passed in is ignored. A colStart of -1 does the same for columns.
                if (rowStart == -1)
                {
                    rowStart = 0;
                    rowCount = sheetView.RowCount;
                }
                if (colStart == -1)
                {
                    colStart = 0;
                    colCount = sheetView.ColumnCount;
                }

                // Invalidate the regions separately so unused regions (blank region between column/row header)
                // are not invalidated.
                int iColStart1 = colStart;
                // The column range is saved because ExpandForDiagonalLines may widen it for each
                // row pane. It is restored at the top of every row pane, so widening for one pane
                // never carries into the next.
                int iColCount1 = colCount;

                for (int rowRange = -1; rowRange < vpInfo.ColumnCount + 1; rowRange++)
                {
                    SegmentList rangeGroupSegInfo = GetRowPane(rowRange, false);
                    if (rangeGroupSegInfo == null)
                    {
                        continue;
                    }

                    colStart = iColStart1;
                    colCount = iColCount1;
                    // ExpandForDiagonalLines gets colStart and colCount by ref and may change them
                    // for this row pane before any rectangle is built from them.
                    ExpandForDiagonalLines(sheetView, vpInfo, rangeGroupSegInfo, rowRange, rowStart, ref colStart, rowCount, ref colCount);

                    for (int ri = -1; ri <= vpInfo.RowCount; ri++)
                    {
                        AxisBandList worksheetSegment = GetColumnPane(ri, false);
                        if (worksheetSegment == null)
                        {
                            continue;
                        }

                        // Row group segments
                        for (int rowIndex = 0; rowIndex < rangeGroupSegInfo.Count; rowIndex++)
                        {
                            SheetSegment firstRow = rangeGroupSegInfo[rowIndex];
                            // Consecutive row segments whose indexes fall inside the requested
                            // rows are merged into one rectangle. firstRow is the first hit and
                            // rangeGroupSeg ends as the last consecutive hit. The inner loop
                            // advances the shared rowIndex, so merged segments are not visited
                            // again. Example: rowStart 3, rowCount 2 and segment indexes 2,3,4,5
                            // give firstRow 3 and rangeGroupSeg 4.
                            if (rowStart <= firstRow.Index && firstRow.Index < rowStart + rowCount)
                            {
                                SheetSegment rangeGroupSeg = firstRow;
                                for (; rowIndex + 1 < rangeGroupSegInfo.Count; rowIndex++)
                                {
                                    SheetSegment nextRow = rangeGroupSegInfo[rowIndex + 1];
                                    if (rowStart > nextRow.Index || nextRow.Index >= rowStart + rowCount)
                                    {
                                        break;
                                    }
                                    rangeGroupSeg = nextRow;
                                }

                                // Column group segments
                                for (int columnIndex = 0; columnIndex < worksheetSegment.Count; columnIndex++)
                                {
                                    AxisBand column = worksheetSegment[columnIndex];
                                    // Column bands are merged the same way: column is the first
                                    // band inside the range and column2 the last consecutive one.
                                    if (colStart <= column.Index && column.Index < colStart + colCount)
                                    {
                                        AxisBand column2 = column;
                                        for (; columnIndex + 1 < worksheetSegment.Count; columnIndex++)
                                        {
                                            AxisBand nextColumn = worksheetSegment[columnIndex + 1];
                                            if (colStart > nextColumn.Index || nextColumn.Index >= colStart + colCount)
                                            {
                                                break;
                                            }
                                            column2 = nextColumn;
                                        }
                                        // Worksheet segment
                                        Rectangle rec = Rectangle.Empty;
                                        // In left-to-right mode x runs from column's start to
                                        // column2's end, widened by both horizontal offsets. The
                                        // height runs from firstRow's origin to the end of
                                        // rangeGroupSeg, including its Extra. Example: column
                                        // Start 100, column2 Start 160 and Size 40, leftOffset 1
                                        // give x 99 and width 101.
                                        if (!rtl)
                                        {
                                            rec = new Rectangle(column.Start - leftOffset, firstRow.Origin - topOffset,
                                                   column2.Start + column2.Size - column.Start + leftOffset + rightOffset,
                                                    rangeGroupSeg.Origin + rangeGroupSeg.Size + rangeGroupSeg.Extra - firstRow.Origin + topOffset);
                                        }
                                        else
                                        {
                                            // In right-to-left mode the later band in index order
                                            // lies further left, so x comes from column2 and the
                                            // width runs to the end of column.
                                            rec = new Rectangle(column2.Start - leftOffset, firstRow.Origin - topOffset,
                                               column.Start + column.Size - column2.Start + leftOffset + rightOffset,
                                                rangeGroupSeg.Origin + rangeGroupSeg.Size + rangeGroupSeg.Extra - firstRow.Origin + topOffset);
                                        }
                                        rec.Inflate(adjustment);
                                        spreadControl.Invalidate(rec);

                                        // Drawing objects are invalidated with the same inflated
                                        // rectangle, after the control area.
                                        InvalidateDrawingObjects(sheetView, rec);
                                    }
                                    else if (columnIndex == 0 && ri > -1 && !adjustment.IsEmpty && column.Index == colStart + colCount &&
                                        rangeGroupSegInfo != null && rangeGroupSegInfo.Count > 0)
                                    {
                                        // Invalidate the divider next to the column following the last one.
                                        SheetSegment firstSegment = rangeGroupSegInfo[0];
                                        // This branch is reached only for a pane's first column
                                        // band, with a non-empty adjustment, when that band is the
                                        // column just past the requested range, so its left edge
                                        // borders the last requested column. Its reference
                                        // rectangle across the requested rows is cut to zero
                                        // width. After Inflate it covers adjustment.Width pixels
                                        // on each side of that edge, and only if the pane's first
                                        // row segment is in range.
                                        int rowEnd = rowStart + rowCount - 1;
                                        if (rowStart <= firstSegment.Index && firstSegment.Index <= rowEnd)
                                        {
                                            var rec = GetReferenceRectangle(rowRange, ri,
                                                new GrapeCity.Spreadsheet.Reference(rowStart, column.Index, rowEnd, column.Index));
                                            rec.Width = 0;
                                            rec.Inflate(adjustment);
                                            spreadControl.Invalidate(rec);
                                            InvalidateDrawingObjects(sheetView, rec);
                                        }
                                    }
                                }
                            }
                            else if (rowIndex == 0 && rowRange > -1 && !adjustment.IsEmpty && firstRow.Index == rowStart + rowCount &&
                                worksheetSegment.Count > 0)
                            {
                                // Invalidate the divider next to the row following the last one.
                                AxisBand firstBand = worksheetSegment[0];
                                // This mirrors the column case. When a pane's first row segment is
                                // the row just past the requested rows, a zero-height rectangle
                                // along its top edge is inflated and invalidated. It spans the
                                // requested columns and is used only if the pane's first column
                                // band lies inside them.
                                int colEnd = colStart + colCount - 1;
                                if (colStart <= firstBand.Index && firstBand.Index <= colEnd)
                                {
                                    var rec = GetReferenceRectangle(rowRange, ri,
                                        new GrapeCity.Spreadsheet.Reference(firstRow.Index, colStart, firstRow.Index, colEnd));
                                    rec.Height = 0;
                                    rec.Inflate(adjustment);
                                    spreadControl.Invalidate(rec);
                                    InvalidateDrawingObjects(sheetView, rec);
                                }
                            }
                        }

                        // Each cached span that overlaps the requested block is invalidated over
                        // its whole cached rectangle. Cells of that span outside the block are
                        // therefore repainted too.
                        SpanList2 groupSegments = GetCellCache(rowRange, ri, false);

                        if (groupSegments != null)
                        {
                            for (int i = 0; i < groupSegments.Count; i++)
                            {
                                CellSpan group = groupSegments[i];

                                // A span passes the row test when p_f lies in [rowStart,
                                // rowStart+rowCount) or rowStart lies in [p_f, p_f+p_j). Columns
                                // use p_i and p_k the same way, and both tests must pass. Example:
                                // rowStart 5, rowCount 1, p_f 3, p_j 4 passes because 5 lies in
                                // [3,7).
                                bool fullRangeInvalidate = rowStart <= group.p_f && group.p_f < rowStart + rowCount
                                    || group.p_f <= rowStart && rowStart < group.p_f + group.p_j;
                                fullRangeInvalidate &= colStart <= group.p_i && group.p_i < colStart + colCount || group.p_i <= colStart && colStart < group.p_i + group.p_k;

                                if (fullRangeInvalidate)
                                {
                                    // The span rectangle comes from p_l, p_m, p_p and p_q, padded
                                    // by the same collapse offsets as cell rectangles.
                                    Rectangle rec = new Rectangle(group.p_l - leftOffset, group.p_m - topOffset,
                                           group.p_p + leftOffset + rightOffset, group.p_q + topOffset);
                                    rec.Inflate(adjustment);
                                    spreadControl.Invalidate(rec);
                                    InvalidateDrawingObjects(sheetView, rec);
                                }
                            }
                        }
                    }
                }
                return;
            }
            // When rendererCacheInvalid is false, no regions are computed and the whole control is
            // invalidated.
            spreadControl.Invalidate();
        }

        /// <summary>
        /// Convert.ToInt32 rounds to the nearest integer and sends halves to the even neighbour, so
        /// 2.5 becomes 2 and 3.5 becomes 4. A value outside the int range throws OverflowException.
        /// </summary>
        internal static int ToPixels(float f)
        {
            return Convert.ToInt32(f);
        }

        /// <summary>
        /// Left-to-right is the answer when there is no control. Only RightToLeft.Yes counts as
        /// mirrored; any other value gives true.
        /// </summary>
        internal bool IsLeftToRight()
        {
            if (spreadControl == null)
            {
                return true;
            }
            return this.spreadControl.RightToLeft != RightToLeft.Yes;
        }

        /// <summary>
        /// This is the exact complement of IsLeftToRight, and gives false when there is no control.
        /// </summary>
        internal bool IsRightToLeft()
        {
            if (spreadControl == null)
            {
                return false;
            }
            return this.spreadControl.RightToLeft == RightToLeft.Yes;
        }

        /// <summary>
        /// The layout is rebuilt from scratch for the current sheet view on every call; nothing is
        /// cached here.
        /// </summary>
        private GridLayout GetCurrentLayout()
        {
            return ComputeViewportLayout(GetSheetView());
        }

        /// <summary>
        /// Reports the extra pixels a frozen line takes on the leading and trailing side of one
        /// axis. A FrozenLineThickness T above 1 gives T-1, so a thickness of 3 adds 2, while 0 or
        /// 1 adds nothing. startOffset is set only when leading frozen rows (vertical) or columns
        /// exist, and endOffset only when trailing ones exist.
        /// </summary>
        private void GetFrozenBorderOffsets(SheetView sheet, bool vertical, out int startOffset, out int endOffset)
        {
            // The cast throws InvalidCastException if the sheet's Worksheet is not a
            // GrapeCity.Spreadsheet.Worksheet.
            GrapeCity.Spreadsheet.WorksheetOptions options = ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).Options;
            int frozenLineSize = options.FrozenLineThickness > 1 ? options.FrozenLineThickness - 1 : 0;
            startOffset = 0;
            endOffset = 0;
            if (frozenLineSize > 0)
            {
                if (vertical)
                {
                    if (sheet.FrozenRowCount > 0)
                    {
                        startOffset = frozenLineSize;
                    }
                    if (sheet.FrozenTrailingRowCount > 0)
                    {
                        endOffset += frozenLineSize;
                    }
                }
                else
                {
                    if (sheet.FrozenColumnCount > 0)
                    {
                        startOffset = frozenLineSize;
                    }
                    if (sheet.FrozenTrailingColumnCount > 0)
                    {
                        endOffset += frozenLineSize;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a GridLayout for the sheet in client coordinates. The sizing phase takes space
        /// out of remainsWidth and remainsHeight in a fixed order, clamping each piece to what is
        /// left. The placement phase turns those sizes into positions. The method also writes to
        /// the sheet's SpreadViewportInfo (first visible row and column, scroll offsets and virtual
        /// positions), so calling it can change scroll state.
        /// </summary>
        private GridLayout ComputeViewportLayout(SheetView sheet)
        {
            bool headersVisible = IsSheetViewMissing();
            // Headers are shown for worksheets, or where the painting area asks for them.
            bool isWorksheet = sheet == null || ((GrapeCity.Spreadsheet.ISheet)sheet.Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.Worksheet;
            // PaintingArea bits 1, 2 and 4 turn on the column header, row header and column footer
            // even when headersVisible is false or the sheet is not a plain worksheet. A null
            // sheet counts as a worksheet.
            bool showColumnHeader = (headersVisible & isWorksheet) || (((int)this.PaintingArea & 1) != 0);
            bool showRowHeader = (headersVisible & isWorksheet) || (((int)this.PaintingArea & 2) != 0);
            bool showColumnFooter = (headersVisible & isWorksheet) || (((int)this.PaintingArea & 4) != 0);
            float scaleDemension = this.ScaleDimensionX;
            int splitterSize = GetSplitterBaseSize();
            int splitBoxSize = GetSplitBoxSize2();
            // clipRegion is emptied at the start of every layout, including when there is no
            // sheet.
            clipRegion.MakeEmpty();

            SpreadViewportInfo viewportInfo = GetViewportInfo(sheet);
            int rowGroupsCount = viewportInfo.RowPaneCount;
            int colGroupsCount = viewportInfo.ColumnPaneCount;
            var vpInfo = new GridLayout(rowGroupsCount, colGroupsCount);

            int remainsWidth = clientBounds.Width;
            int remainsHeight = clientBounds.Height;

            // compareVScroll and compareHScroll record whether space is reserved for each scroll
            // bar. Always reserves it at once. AsNeeded reserves it up front only when the view
            // has more than one pane on that axis; otherwise the loop below decides from the data
            // size. compareVScroll takes FrameWidth out of the height, and compareHScroll takes
            // FrameY out of the width.
            bool compareVScroll = ScrollBarVisibility == ScrollBarPolicy.Always || (ScrollBarVisibility == ScrollBarPolicy.AsNeeded && colGroupsCount > 1);
            bool compareHScroll = HorizontalScrollPolicy2 == ScrollBarPolicy.Always || (HorizontalScrollPolicy2 == ScrollBarPolicy.AsNeeded && rowGroupsCount > 1);

            // Split boxes and the tab strip need headersVisible. AsNeeded split boxes show only
            // while there is a single pane on their axis. An AsNeeded tab strip shows only when
            // there is more than one sheet view.
            bool showSplitBox = headersVisible && ((LeftSplitBoxPolicy == SplitBoxPolicy.Always)
                || (LeftSplitBoxPolicy == SplitBoxPolicy.AsNeeded && colGroupsCount == 1));

            bool showHSplitBox = headersVisible && ((RightSplitBoxPolicy == SplitBoxPolicy.Always)
                || (RightSplitBoxPolicy == SplitBoxPolicy.AsNeeded && rowGroupsCount == 1));

            bool showPageSwitcher = headersVisible && ((TabStripVisibility3 == TabStripPolicy.Always)
                || (TabStripVisibility3 == TabStripPolicy.AsNeeded && sheetViews.Count > 1));

            // showHorizontalBar puts the tab strip in the scroll bar row, while showTopBar and
            // showBottomBar give it a strip of its own. Since tabStripPlacement has one value, at
            // most one of the three is true.
            bool showHorizontalBar = showPageSwitcher && tabStripPlacement == TabStripPlacement.WithHorizontalScrollBar;
            bool showTopBar = showPageSwitcher && tabStripPlacement == TabStripPlacement.Top;
            bool showBottomBar = showPageSwitcher && tabStripPlacement == TabStripPlacement.Bottom;

            int hScrollBarHeight = GetHorizontalScrollBarHeight();
            int vScrollBarWidth = GetVerticalScrollBarWidth();

            // A view that has a Parent never shows split boxes or a tab strip, whatever the
            // policies say.
            if (Parent != null)
            {
                showSplitBox = false;
                showHSplitBox = false;
                showPageSwitcher = false;
                showHorizontalBar = false;
                showTopBar = false;
                showBottomBar = false;
            }

            // The client rectangle is kept in these four fields: FrozenRows and FrozenColumns take
            // its X and Y, and ViewportRows and ViewportColumns take its width and height. All
            // later positions are measured from them.
            vpInfo.FrozenRows = clientBounds.X;
            vpInfo.FrozenColumns = clientBounds.Y;
            vpInfo.ViewportRows = clientBounds.Width;
            vpInfo.ViewportColumns = clientBounds.Height;

            // no sheet, return
            if (sheet == null)
            {
                // Without a sheet only the client bounds are filled in; every other size stays at
                // its initial value.
                return vpInfo;
            }

            // FrameY and ScrollFrameY are the width set aside for the bar governed by
            // HorizontalScrollPolicy2. FrameWidth and LeftHit are the height set aside for the bar
            // governed by ScrollBarVisibility. BottomEdge, the tab strip height, comes from the
            // same skin call as FrameWidth.
            vpInfo.FrameY = compareHScroll ? spreadControl.ActiveSkin.xkh(vScrollBarWidth, OwnerScaleDimension) : 0;
            vpInfo.FrameWidth = compareVScroll ? spreadControl.ActiveSkin.otu(hScrollBarHeight, OwnerScaleDimension, showHorizontalBar) : 0;
            vpInfo.RightEdge = clientBounds.Width;

            vpInfo.BottomEdge = showPageSwitcher ? spreadControl.ActiveSkin.otu(hScrollBarHeight, OwnerScaleDimension, showHorizontalBar) : 0;
            vpInfo.LeftHit = compareVScroll ? this.GetHorizontalScrollBarHeight() : 0;
            vpInfo.ScrollFrameY = compareHScroll ? this.GetVerticalScrollBarWidth() : 0;

            // The reserved scroll bars come off first, then a top or bottom tab strip. A tab strip
            // that shares the scroll bar row takes no extra height here.
            remainsHeight = Math.Max(remainsHeight - vpInfo.FrameWidth, 0);

            remainsWidth = Math.Max(0, remainsWidth - vpInfo.FrameY);

            bool bhasBottomHeader = showTopBar | showBottomBar;
            if (bhasBottomHeader)
            {
                remainsHeight = Math.Max(0, remainsHeight - vpInfo.BottomEdge);
            }

            // When the worksheet view shows formulas, every column width used below is doubled
            // (scale 2). Row heights are not affected.
            int scale = 1;
            if (((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).View.DisplayFormulas)
            {
                scale = 2;
            }

            // TrailerWidth is the column range group height, taken from the height. TrailerY is
            // the row range group width, taken from the width. Each is clamped so it never exceeds
            // what is left.
            vpInfo.TrailerWidth = Math.Min(remainsHeight, this.GetColumnRangeGroupHeight());
            vpInfo.TrailerY = Math.Min(remainsWidth, this.GetRowRangeGroupWidth());
            remainsHeight = Math.Max(0, remainsHeight - vpInfo.TrailerWidth);
            remainsWidth = Math.Max(0, remainsWidth - vpInfo.TrailerY);

            // HeaderY starts at the client top. When a title is shown, HeaderHeight becomes the
            // title's bottom edge rounded up; otherwise it is just the client top. HeaderWidth is
            // the total title height rounded to the nearest pixel and clamped to the remaining
            // height.
            vpInfo.HeaderY = vpInfo.FrozenColumns;

            vpInfo.HeaderWidth = Math.Min(remainsHeight, (int)Math.Round((double)GetTotalTitleHeight(sheet)));

            if (vpInfo.HeaderWidth != 0)
            {
                remainsHeight = Math.Max(0, remainsHeight - vpInfo.HeaderWidth);
                vpInfo.HeaderHeight = DoubleMath.CeilToInt(TitleInfo.Visible ? (vpInfo.HeaderY + TitleInfo.Height * scaleDemension) : vpInfo.FrozenColumns);
            }
            else
            {
                vpInfo.HeaderHeight = vpInfo.FrozenColumns;
            }

            // The group bar needs both headersVisible and GroupBarVisible, and its height is
            // clamped to what is left.
            int groupBarSize = Math.Min(remainsHeight, (headersVisible && GroupBarVisible) ? GroupBarHeight : 0);
            remainsHeight = Math.Max(0, remainsHeight - groupBarSize);

            // The space left at this point is saved so that a second pass can start again from it
            // after a scroll bar has been added.
            int tempAvailHeight = remainsHeight;
            int tempAvailWidth = remainsWidth;

            bool compareSize = false;

            // The loop runs once, or twice when the first pass finds that an AsNeeded scroll bar
            // must appear. Each pass rebuilds the header, footer and frozen sizes from the
            // restored space, so those fields are zeroed first.
            while (true)
            {
                vpInfo.RowsScrolled = 0;
                vpInfo.ColumnsScrolled = 0;
                vpInfo.TrailingY = 0;
                vpInfo.TrailingWidth = 0;
                vpInfo.RowAreaY = 0;
                vpInfo.ColumnAreaWidth = 0;
                vpInfo.ScrollViewportY = 0;
                vpInfo.ScrollY = 0;

                // The filter bar height is reserved only with headersVisible, FilterBar
                // auto-filter mode, and a data model that does not implement IGroupSupport.
                if (headersVisible && !((object)sheet.DataModel is IGroupSupport) && sheet.AutoFilterMode == AutoFilterMode.FilterBar)
                {
                    vpInfo.ExtraHeight = Math.Min(remainsHeight, DoubleMath.CeilToInt(sheet.FilterBar.Height * scaleDemension));
                    remainsHeight = Math.Max(0, remainsHeight - vpInfo.ExtraHeight);
                }
                else
                {
                    vpInfo.ExtraHeight = 0;
                }

                // Row header width and column header height come off the remaining space. Each
                // header or footer row is scaled and rounded up on its own, so three rows of 20.3
                // at scale 1 take 63 pixels, not 61.
                if (showRowHeader && sheet.EffectiveRowHeaderVisible)
                {
                    vpInfo.RowsScrolled = Math.Min(remainsWidth, GetRowHeaderWidth2(sheet));
                    remainsWidth = Math.Max(0, remainsWidth - vpInfo.RowsScrolled);
                }

                if (showColumnHeader && sheet.EffectiveColumnHeaderVisible)
                {
                    for (int row = 0; row < sheet.ColumnHeaderRowCount; row++)
                    {
                        vpInfo.ColumnsScrolled += DoubleMath.CeilToInt(sheet.GetRowSizeOrDefault(row, spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight) * scaleDemension);
                    }
                    vpInfo.ColumnsScrolled = Math.Min(remainsHeight, vpInfo.ColumnsScrolled);
                    remainsHeight = Math.Max(0, remainsHeight - vpInfo.ColumnsScrolled);
                }

                // Footer row sizes are summed through GetColumnSizeOrDefault into ScrollViewportY
                // and clamped to the remaining height.
                if (showColumnFooter && sheet.ColumnFooterVisible)
                {
                    for (int row = 0; row < sheet.ColumnFooterRowCount; row++)
                    {
                        vpInfo.ScrollViewportY += DoubleMath.CeilToInt(sheet.GetColumnSizeOrDefault(row, spreadControl.ActiveSkin.DefaultColumnFooterRowHeight) * scaleDemension);
                    }

                    vpInfo.ScrollViewportY = Math.Min(remainsHeight, vpInfo.ScrollViewportY);
                    remainsHeight = Math.Max(0, remainsHeight - vpInfo.ScrollViewportY);
                }
                // ScrollY takes the same value as the row header width.
                vpInfo.ScrollY = vpInfo.RowsScrolled;

                int frozenLineTopSize;
                int frozenLineBottomSize;
                // The frozen line sizes are fetched on every pass. They are clamped below only
                // where the matching frozen area exists, and otherwise keep their raw values.
                GetFrozenBorderOffsets(sheet, true, out frozenLineTopSize, out frozenLineBottomSize);

                int frozenLineLeftSize;
                int frozenLineRightSize;
                GetFrozenBorderOffsets(sheet, false, out frozenLineLeftSize, out frozenLineRightSize);

                // GetPinnedAxisIndexes gives extra rows (true) or columns (false) held in the
                // frozen area. Only indexes at or past the frozen count are kept, because lower
                // ones are already inside the frozen block.
                int[] vsplits = sheet.GetPinnedAxisIndexes(true);
                int[] hsplits = sheet.GetPinnedAxisIndexes(false);
                List<int> vsplitsList = new List<int>();
                List<int> hsplitsList = new List<int>();
                bool hasYDividers = vsplits != null && vsplits.Length != 0;
                bool hasXDividers = hsplits != null && hsplits.Length != 0;

                int frozenRows = sheet.FrozenRowCount;
                int frozenCols = sheet.FrozenColumnCount;

                // Frozen areas are sized only with headersVisible; without headers their sizes
                // stay 0.
                if (headersVisible)
                {
                    if (frozenCols > 0 || hasXDividers)
                    {
                        // The leading frozen width sums columns from the viewport's
                        // FrozenLeftColumn up to the frozen count, so frozen columns scrolled out
                        // of view take no space. Each width is scaled, doubled when formulas are
                        // shown, and rounded up on its own; pinned columns are added the same way.
                        for (int i = viewportInfo.FrozenLeftColumn; i < frozenCols; i++)
                        {
                            vpInfo.TrailingY += DoubleMath.CeilToInt(sheet.GetColumnWidth(i) * scaleDemension * scale);
                        }

                        if (hasXDividers)
                        {
                            foreach (int div in hsplits)
                            {
                                if (div >= sheet.FrozenColumnCount)
                                {
                                    hsplitsList.Add(div);
                                    vpInfo.TrailingY += DoubleMath.CeilToInt(sheet.GetColumnWidth(div) * scaleDemension * scale);
                                }
                            }
                        }

                        // The sum and then the frozen line are each clamped to what is left, so
                        // the plain subtractions cannot go below zero. The line width is then
                        // counted as part of TrailingY.
                        vpInfo.TrailingY = Math.Min(remainsWidth, vpInfo.TrailingY);
                        remainsWidth -= vpInfo.TrailingY;

                        frozenLineLeftSize = Math.Min(remainsWidth, frozenLineLeftSize);
                        remainsWidth -= frozenLineLeftSize;
                        vpInfo.TrailingY += frozenLineLeftSize;
                    }

                    // Rows mirror the columns. TrailingWidth collects heights, including preview,
                    // from FrozenTopRow up to the frozen count, plus pinned rows, then the top
                    // frozen line. Row heights are not doubled for formulas.
                    if (frozenRows > 0 || hasYDividers)
                    {
                        for (int i = viewportInfo.FrozenTopRow; i < frozenRows; i++)
                        {
                            vpInfo.TrailingWidth += DoubleMath.CeilToInt(sheet.GetRowHeightWithPreview(i) * scaleDemension);
                        }

                        if (hasYDividers)
                        {
                            foreach (int div in vsplits)
                            {
                                if (div >= sheet.FrozenRowCount)
                                {
                                    vsplitsList.Add(div);
                                    vpInfo.TrailingWidth += DoubleMath.CeilToInt(sheet.GetRowHeightWithPreview(div) * scaleDemension);
                                }
                            }
                        }

                        vpInfo.TrailingWidth = Math.Min(remainsHeight, vpInfo.TrailingWidth);
                        remainsHeight -= vpInfo.TrailingWidth;

                        frozenLineTopSize = Math.Min(remainsHeight, frozenLineTopSize);
                        remainsHeight -= frozenLineTopSize;
                        vpInfo.TrailingWidth += frozenLineTopSize;
                    }

                    // Trailing frozen columns start at the later of the leading frozen count and
                    // ColumnCount minus the trailing count, so no column is counted as both.
                    // Example: 10 columns, 8 leading and 4 trailing count only columns 8 and 9.
                    if (sheet.FrozenTrailingColumnCount > 0)
                    {
                        for (int i = Math.Max(sheet.FrozenColumnCount, sheet.ColumnCount - sheet.FrozenTrailingColumnCount); i < sheet.ColumnCount; i++)
                        {
                            vpInfo.RowAreaY += DoubleMath.CeilToInt(sheet.GetColumnWidth(i) * scaleDemension * scale);
                        }

                        vpInfo.RowAreaY = Math.Min(remainsWidth, vpInfo.RowAreaY);
                        remainsWidth -= vpInfo.RowAreaY;

                        frozenLineRightSize = Math.Min(remainsWidth, frozenLineRightSize);
                        remainsWidth -= frozenLineRightSize;
                        vpInfo.RowAreaY += frozenLineRightSize;
                    }

                    // Trailing frozen rows follow the same rule and go into ColumnAreaWidth
                    // together with the bottom frozen line.
                    if (sheet.FrozenTrailingRowCount > 0)
                    {
                        for (int i = Math.Max(frozenRows, sheet.RowCount - sheet.FrozenTrailingRowCount); i < sheet.RowCount; i++)
                        {
                            vpInfo.ColumnAreaWidth += DoubleMath.CeilToInt(sheet.GetRowHeightWithPreview(i) * scaleDemension);
                        }

                        vpInfo.ColumnAreaWidth = Math.Min(remainsHeight, vpInfo.ColumnAreaWidth);
                        remainsHeight -= vpInfo.ColumnAreaWidth;

                        frozenLineBottomSize = Math.Min(remainsHeight, frozenLineBottomSize);
                        remainsHeight -= frozenLineBottomSize;
                        vpInfo.ColumnAreaWidth += frozenLineBottomSize;
                    }
                }

                // The pinned indexes kept above become columnOrder (from rows) and rowOrder (from
                // columns). The fields are left unchanged when no index qualifies.
                if (vsplitsList.Count > 0)
                {
                    vpInfo.columnOrder = vsplitsList.ToArray();
                }

                if (hsplitsList.Count > 0)
                {
                    vpInfo.rowOrder = hsplitsList.ToArray();
                }

                // The clamped frozen line sizes are stored for later use: top in RightHit, left in
                // BottomHit, bottom in HitOriginX and right in HitOriginY.
                vpInfo.RightHit = frozenLineTopSize;
                vpInfo.BottomHit = frozenLineLeftSize;
                vpInfo.HitOriginX = frozenLineBottomSize;
                vpInfo.HitOriginY = frozenLineRightSize;

                // Without headers a single pass is enough. Any second pass always stops at the
                // compareSize check.
                if (!headersVisible)
                {
                    break;
                }

                if (compareSize)
                {
                    break;
                }

                compareSize = true;

                // Both scroll bars are already decided. No more calculation is required.
                if ((compareVScroll || ScrollBarVisibility != ScrollBarPolicy.AsNeeded)
                        && (compareHScroll || HorizontalScrollPolicy2 != ScrollBarPolicy.AsNeeded))
                {
                    break;
                }

                // Measures the scrollable data: column widths from the first non-frozen column to
                // the first trailing frozen one, and row heights likewise, plus visible child
                // views of expanded rows. Each sum stops as soon as it exceeds the space left,
                // since only "fits or not" matters. Each axis is measured only when the other axis
                // still has space.
                int dataAreaWidth = 0;
                int dataAreaHeight = 0;

                int tabStripHeight = 0;
                if (remainsHeight > 0)
                {
                    for (int count = frozenCols; dataAreaWidth <= remainsWidth &&
                        count < sheet.ColumnCount - sheet.FrozenTrailingColumnCount; count++)
                    {
                        dataAreaWidth += DoubleMath.CeilToInt(sheet.GetColumnWidth(count) * scaleDemension * scale);
                    }
                }

                if (remainsWidth > 0)
                {
                    for (int count = frozenRows; dataAreaHeight <= remainsHeight &&
                        count < sheet.RowCount - sheet.FrozenTrailingRowCount; count++)
                    {
                        dataAreaHeight += DoubleMath.CeilToInt(sheet.GetRowHeightWithPreview(count) * scaleDemension);

                        if (sheet.IsRowExpanded(count))
                        {
                            for (int relationCount = sheet.ChildRelationCount, relation = 0; relation < relationCount; relation++)
                            {
                                // A child view that FindChildView cannot find is obtained with
                                // GetChildView. It is given the parent's default, header, corner
                                // and footer corner styles and passed to the root workbook's
                                // Owner, so measuring can create and set up child views.
                                SheetView child = sheet.FindChildView(count, relation);
                                if (child == null)
                                {
                                    child = sheet.GetChildView(count, relation);
                                    if (child != null)
                                    {
                                        child.DefaultStyleInternal.CopyFrom((object)sheet.DefaultStyleInternal);
                                        child.ColumnHeader.p_a.CopyFrom((object)sheet.ColumnHeader.p_a);
                                        child.RowHeader.DefaultStyle.CopyFrom((object)sheet.RowHeader.DefaultStyle);
                                        child.SheetCornerStyle.CopyFrom((object)sheet.SheetCornerStyle);
                                        child.ColumnFooterSheetCornerStyleInternal.CopyFrom((object)sheet.ColumnFooterSheetCornerStyleInternal);
                                        GetRootWorkbook().Owner.m_is(child);
                                    }
                                }
                                // Only visible child views add height, by the amount
                                // MeasureViewWidth(child) returns.
                                if (child != null && sheet.GetChildVisible(child))
                                {
                                    dataAreaHeight += MeasureViewWidth(child);
                                }
                            }
                        }
                    }
                }

                // When the tab strip is meant to share a row with a scroll bar that is not yet
                // reserved, the first height test also counts the strip's height.
                if (!compareVScroll & showHorizontalBar)
                {
                    tabStripHeight += vpInfo.BottomEdge;
                }
                bool verticalAdjusted = false, horizontalAdjusted = false;

                // Check to see if there is enough space for all the data
                if (remainsWidth > 0 && remainsHeight < dataAreaHeight + tabStripHeight
                    && !compareHScroll && HorizontalScrollPolicy2 == ScrollBarPolicy.AsNeeded)
                {
                    // If the data is taller than the space left, the width-reserving bar is turned
                    // on and its width is taken at once, so the width test that follows sees the
                    // narrower area. Example: 300 pixels left and data 400 high set compareHScroll
                    // and take FrameY off the width.
                    compareHScroll = true;
                    vpInfo.FrameY = spreadControl.ActiveSkin.xkh(vScrollBarWidth, OwnerScaleDimension);
                    vpInfo.ScrollFrameY = this.GetVerticalScrollBarWidth();

                    horizontalAdjusted = true;
                    remainsWidth -= vpInfo.FrameY;
                    remainsWidth = Math.Max(0, remainsWidth);
                }

                if (remainsHeight > 0 && remainsWidth < dataAreaWidth
                    && !compareVScroll && ScrollBarVisibility == ScrollBarPolicy.AsNeeded)
                {
                    // If the data is wider than the space left, the height-reserving bar is turned
                    // on and its height is taken at once.
                    compareVScroll = true;
                    vpInfo.FrameWidth = spreadControl.ActiveSkin.otu(hScrollBarHeight, OwnerScaleDimension, showHorizontalBar);
                    vpInfo.LeftHit = this.GetHorizontalScrollBarHeight();
                    verticalAdjusted = true;
                    remainsHeight -= vpInfo.FrameWidth;
                    remainsHeight = Math.Max(0, remainsHeight);
                }

                if (remainsWidth > 0 && remainsHeight < dataAreaHeight
                    && !compareHScroll && HorizontalScrollPolicy2 == ScrollBarPolicy.AsNeeded)
                {
                    // The height test is repeated without the tab strip term, because the bar just
                    // reserved may now make the data too tall. The width is not reduced here since
                    // the next pass restarts from the saved space.
                    compareHScroll = true;
                    vpInfo.FrameY = spreadControl.ActiveSkin.xkh(vScrollBarWidth, OwnerScaleDimension);
                    vpInfo.ScrollFrameY = this.GetVerticalScrollBarWidth();
                    horizontalAdjusted = true;
                }

                if (!compareHScroll && HorizontalScrollPolicy2 == ScrollBarPolicy.AsNeeded)
                {
                    // A bar that is still off means everything fits on that axis. The first pane's
                    // first visible row (or column) returns to the first non-frozen one, capped at
                    // the count by Math.Min, and the virtual position is refreshed.
                    int i = Math.Min(sheet.FrozenRowCount, sheet.RowCount);
                    viewportInfo.TopRow[0] = i;
                    viewportInfo.UpdatedViewportVirtualY(sheet);
                }

                if (!compareVScroll && ScrollBarVisibility == ScrollBarPolicy.AsNeeded)
                {
                    int i = Math.Min(sheet.FrozenColumnCount, sheet.ColumnCount);
                    viewportInfo.LeftColumn[0] = i;
                    viewportInfo.UpdatedViewportVirtualX(sheet);
                }

                // If no bar was added, the first pass is final. Otherwise the saved space is
                // restored, reduced by the new bars, and a second pass runs.
                if (!(verticalAdjusted || horizontalAdjusted))
                {
                    break;
                }

                remainsWidth = tempAvailWidth;
                remainsHeight = tempAvailHeight;

                if (horizontalAdjusted)
                {
                    remainsWidth -= vpInfo.FrameY;
                    remainsWidth = Math.Max(0, remainsWidth);
                }

                if (verticalAdjusted)
                {
                    remainsHeight -= vpInfo.FrameWidth;
                    remainsHeight = Math.Max(0, remainsHeight);
                }
            }

            if (headersVisible)
            {
                if (!compareVScroll & showHorizontalBar)
                {
                    // No scroll bar to share with, so the tab strip moves to the bottom.
                    showHorizontalBar = false;
                    // If the tab strip had not already reserved its own strip, its height is taken
                    // from the remaining height now.
                    showBottomBar = true;
                    if (!bhasBottomHeader)
                    {
                        remainsHeight -= vpInfo.BottomEdge;
                        remainsHeight = Math.Max(0, remainsHeight);
                    }
                }

                // SelectionStart is the title's bottom edge: client top plus title height.
                vpInfo.SelectionStart = vpInfo.HeaderWidth + vpInfo.HeaderY;
                vpInfo.SelectionEnd = 0;
            }

            // Now that we know which ranges are visible and their sizes, we adjust the sizes to fit the available space
            for (int i = 0; i < colGroupsCount - 1; i++)
            {
                if (headersVisible)
                {
                    // Each boundary between column panes gets a splitter of splitBoxSize, or 0
                    // once no width is left. Without headers the splitter keeps whatever size the
                    // layout already held. Row pane boundaries follow the same rule.
                    vpInfo.SetRowSpanSize(i, remainsWidth > 0 ? splitBoxSize : 0);
                }
                remainsWidth = Math.Max(0, remainsWidth - vpInfo.GetRowSpanSize(i));
            }

            for (int i = 0; i < rowGroupsCount - 1; i++)
            {
                if (headersVisible)
                {
                    vpInfo.SetColumnSpanSize(i, remainsHeight > 0 ? splitBoxSize : 0);
                }
                remainsHeight = Math.Max(0, remainsHeight - vpInfo.GetColumnSpanSize(i));
            }

            // Panes with a non-negative preferred size receive it, capped by what is left. Panes
            // with a negative preference are counted here and later share the remainder.
            int wildWidths = 0;
            int heightwilds = 0;

            for (int i = 0; i < colGroupsCount; i++)
            {
                if (viewportInfo.PreferredWidth[i] < 0)
                {
                    wildWidths++;
                }
                else
                {
                    vpInfo.SetRowSize(i, Math.Min(viewportInfo.PreferredWidth[i], remainsWidth));
                    remainsWidth -= vpInfo.GetRowSize(i);
                    remainsWidth = Math.Max(0, remainsWidth);
                }
            }

            for (int i = 0; i < rowGroupsCount; i++)
            {
                if (viewportInfo.PreferredHeight[i] < 0)
                {
                    heightwilds++;
                }
                else
                {
                    vpInfo.SetColumnSize(i, Math.Min(viewportInfo.PreferredHeight[i], remainsHeight));
                    remainsHeight -= vpInfo.GetColumnSize(i);
                    remainsHeight = Math.Max(0, remainsHeight);
                }
            }

            for (int i = 0; i < colGroupsCount; i++)
            {
                if (viewportInfo.PreferredWidth[i] < 0)
                {
                    // Leftover width is shared among the flexible panes. Each takes the remainder
                    // divided by the number still to be served, so rounding loss lands on later
                    // panes. Example: 301 pixels for two panes give 150, then 151. The divisor is
                    // at least 1, because only panes counted into wildWidths reach this line.
                    vpInfo.SetRowSize(i, vpInfo.GetRowSize(i) + remainsWidth / wildWidths--);
                    remainsWidth -= vpInfo.GetRowSize(i);
                    remainsWidth = Math.Max(0, remainsWidth);
                }
            }

            // Virtual X is refreshed once the widths are final and before the heights are shared
            // out.
            viewportInfo.UpdatedViewportVirtualX(sheet);

            for (int i = 0; i < rowGroupsCount; i++)
            {
                if (viewportInfo.PreferredHeight[i] < 0)
                {
                    vpInfo.SetColumnSize(i, vpInfo.GetColumnSize(i) + remainsHeight / heightwilds--);
                    remainsHeight -= vpInfo.GetColumnSize(i);
                    remainsHeight = Math.Max(0, remainsHeight);
                }
            }

            // Virtual Y is refreshed once the heights are shared. Width or height still
            // unassigned, for example when every pane has a preferred size, is then added to the
            // last pane on each axis.
            viewportInfo.UpdatedViewportVirtualY(sheet);
            // Add extra height and width since we weren't able to match the available space exactly
            vpInfo.SetRowSize(colGroupsCount - 1, vpInfo.GetRowSize(colGroupsCount - 1) + remainsWidth);
            vpInfo.SetColumnSize(rowGroupsCount - 1, vpInfo.GetColumnSize(rowGroupsCount - 1) + remainsHeight);

            // Adjust the sizes of the ranges
            for (int i = 0; i < colGroupsCount; i++)
            {
                // For each column pane, RowBandSize is the split box width and RowAltSize the
                // scroll bar length. The length is the pane width, plus row header, leading frozen
                // width and row range group width for the first pane, plus trailing frozen width
                // for the last, minus the split box, floored at 0.
                vpInfo.SetRowBandSize(i, showSplitBox ? splitBoxSize : 0);
                vpInfo.SetRowAltSize(i, Math.Max(0, (i == 0 ? vpInfo.RowsScrolled + vpInfo.TrailingY + vpInfo.TrailerY : 0) +
                                       (i == colGroupsCount - 1 ? vpInfo.RowAreaY : 0) + vpInfo.GetRowSize(i) - vpInfo.GetRowBandSize(i)));
            }

            for (int i = 0; i < rowGroupsCount; i++)
            {
                // Row panes follow the same rule. The first pane's bar also spans column header,
                // leading frozen rows, column range group and filter bar; the last one spans
                // trailing frozen rows and footer.
                vpInfo.SetColumnBandSize(i, showHSplitBox ? splitBoxSize : 0);
                vpInfo.SetColumnAltSize(i, Math.Max(0,
                    (i == 0 ? vpInfo.ColumnsScrolled + vpInfo.TrailingWidth + vpInfo.TrailerWidth + vpInfo.ExtraHeight : 0) +
                    (i == rowGroupsCount - 1 ? vpInfo.ColumnAreaWidth + vpInfo.ScrollViewportY : 0) + vpInfo.GetColumnSize(i) - vpInfo.GetColumnBandSize(i)));
            }

            // FrameX is the top of the bottom bar row: client bottom minus the reserved bar
            // height, and minus the tab strip when that sits at the bottom.
            if (showBottomBar)
            {
                vpInfo.FrameX = vpInfo.FrozenColumns + vpInfo.ViewportColumns - vpInfo.FrameWidth - vpInfo.BottomEdge;
            }
            else
            {
                vpInfo.FrameX = vpInfo.FrozenColumns + vpInfo.ViewportColumns - vpInfo.FrameWidth;
            }

            // Left-to-right placement. From the client left come the row range group, row header,
            // leading frozen columns, then the panes with splitters between them. From the top
            // come title, group bar, top tab strip, column range group, column header and filter
            // bar, then leading frozen rows and the row panes.
            if (IsLeftToRight())
            {
                vpInfo.TrailerEnd = vpInfo.FrozenRows;
                vpInfo.TrailerHeight = vpInfo.SelectionStart + groupBarSize + (showTopBar ? vpInfo.BottomEdge : 0);
                vpInfo.OriginX = vpInfo.TrailerEnd + vpInfo.TrailerY;
                vpInfo.RowCountPerPage = vpInfo.TrailerHeight + vpInfo.TrailerWidth;
                vpInfo.WidthTotal = vpInfo.OriginX + vpInfo.RowsScrolled;
                vpInfo.TrailingX = vpInfo.RowCountPerPage + vpInfo.ColumnsScrolled + vpInfo.ExtraHeight;

                // Column offset/width
                vpInfo.SetRowStart(0, vpInfo.WidthTotal + vpInfo.TrailingY);
                // The first row pane starts below the leading frozen rows, at TrailingX plus
                // TrailingWidth.
                vpInfo.SetColumnStart(0, vpInfo.TrailingX + vpInfo.TrailingWidth);
                for (int i = 1; i < colGroupsCount; i++)
                {
                    // Each splitter starts where the previous pane ends, and the next pane starts
                    // right after the splitter.
                    vpInfo.SetRowSpanStart(i - 1, vpInfo.GetRowStart(i - 1) + vpInfo.GetRowSize(i - 1));
                    vpInfo.SetRowStart(i, vpInfo.GetRowSpanStart(i - 1) + vpInfo.GetRowSpanSize(i - 1));
                }

                // Row offset/height
                for (int i = 1; i < rowGroupsCount; i++)
                {
                    vpInfo.SetColumnSpanStart(i - 1, vpInfo.GetColumnStart(i - 1) + vpInfo.GetColumnSize(i - 1));
                    vpInfo.SetColumnStart(i, vpInfo.GetColumnSpanStart(i - 1) + vpInfo.GetColumnSpanSize(i - 1));
                }
                // TrailingHeight is the right edge of the last column pane, where trailing frozen
                // columns begin. ColumnAreaX is the bottom of the last row pane, and ScrollX adds
                // the trailing frozen rows to it. RowAreaHeight is the x where the width-reserving
                // bar starts at the client's right.
                vpInfo.TrailingHeight = vpInfo.GetRowStart(colGroupsCount - 1) + vpInfo.GetRowSize(colGroupsCount - 1);
                vpInfo.ColumnAreaX = vpInfo.GetColumnStart(rowGroupsCount - 1) + vpInfo.GetColumnSize(rowGroupsCount - 1);

                vpInfo.ScrollRowOrigin = vpInfo.OriginX;
                vpInfo.ScrollX = vpInfo.ColumnAreaX + vpInfo.ColumnAreaWidth;
                vpInfo.RowAreaHeight = vpInfo.FrozenRows + vpInfo.ViewportRows - vpInfo.FrameY;

                // Split box offsets
                if (headersVisible)
                {
                    for (int i = 0; i < colGroupsCount; i++)
                    {
                        if (LeftSplitBoxAlignment == SplitBoxAlignment.Leading)
                        {
                            // Leading alignment puts the split box before the scroll bar, trailing
                            // alignment after it. The first pane's bar starts at the client left,
                            // under the row range group area; later bars start at their own pane.
                            vpInfo.SetRowBandStart(i, i == 0 ? vpInfo.OriginX - vpInfo.TrailerY : vpInfo.GetRowStart(i));
                            vpInfo.SetRowAltStart(i, vpInfo.GetRowBandStart(i) + vpInfo.GetRowBandSize(i));
                        }
                        else
                        {
                            vpInfo.SetRowAltStart(i, i == 0 ? vpInfo.OriginX - vpInfo.TrailerY : vpInfo.GetRowStart(i));
                            vpInfo.SetRowBandStart(i, vpInfo.GetRowAltStart(i) + vpInfo.GetRowAltSize(i));
                        }
                    }

                    for (int i = 0; i < rowGroupsCount; i++)
                    {
                        if (RightSplitBoxAlignment == SplitBoxAlignment.Leading)
                        {
                            // For row panes the first bar starts at RowCountPerPage minus
                            // TrailerWidth, which equals TrailerHeight: just below the title,
                            // group bar and top tab strip.
                            vpInfo.SetColumnBandStart(i, i == 0 ? vpInfo.RowCountPerPage - vpInfo.TrailerWidth : vpInfo.GetColumnStart(i));
                            vpInfo.SetColumnAltStart(i, vpInfo.GetColumnBandStart(i) + vpInfo.GetColumnBandSize(i));
                        }
                        else
                        {
                            vpInfo.SetColumnAltStart(i, i == 0 ? vpInfo.RowCountPerPage - vpInfo.TrailerWidth : vpInfo.GetColumnStart(i));
                            vpInfo.SetColumnBandStart(i, vpInfo.GetColumnAltStart(i) + vpInfo.GetColumnAltSize(i));
                        }
                    }

                    // Sheet tab strip
                    if (showHorizontalBar)
                    {
                        // When the tab strip shares the bar row, the tabs take SheetTabRatio of
                        // the first bar's length minus the splitter, truncated. The bar shrinks by
                        // the tabs, the splitter and barSize. The tabs start where the bar did,
                        // the splitter follows, and the bar restarts after it. Example: ratio 0.5,
                        // bar 406 and splitter 6 give tabs 200.
                        var barSize = spreadControl.ActiveSkin.axo;
                        vpInfo.RightEdge = (int)(((GrapeCity.Spreadsheet.Workbook)spreadControl.p_b).SheetTabRatio * Math.Max(0, vpInfo.GetRowAltSize(0) - splitterSize));
                        vpInfo.HitHeight = splitterSize;
                        vpInfo.SetRowAltSize(0, Math.Max(0, vpInfo.GetRowAltSize(0) - vpInfo.RightEdge - vpInfo.HitHeight - barSize));
                        vpInfo.LeftEdge = vpInfo.GetRowAltStart(0);
                        vpInfo.TopEdge = vpInfo.FrameX;
                        vpInfo.HitWidth = vpInfo.LeftEdge + vpInfo.RightEdge;
                        vpInfo.SetRowAltStart(0, vpInfo.HitWidth + vpInfo.HitHeight + barSize);
                    }
                    else if (showTopBar)
                    {
                        // A top strip sits under the title and group bar, and a bottom strip sits
                        // at the client bottom, BottomEdge high. Both start at the client left.
                        vpInfo.LeftEdge = vpInfo.FrozenRows;
                        vpInfo.TopEdge = vpInfo.SelectionStart + groupBarSize;
                    }
                    else if (showBottomBar)
                    {
                        vpInfo.LeftEdge = vpInfo.FrozenRows;
                        vpInfo.TopEdge = vpInfo.FrozenColumns + vpInfo.ViewportColumns - vpInfo.BottomEdge;
                    }
                }
            }
            else
            {
                // Right-to-left mirrors only the horizontal axis. The row range group sits at the
                // client right with the row header to its left, then the leading frozen columns.
                // Panes are laid out leftwards from WidthTotal, each starting at its right edge
                // minus its width.
                vpInfo.TrailerEnd = vpInfo.FrozenRows + vpInfo.ViewportRows - vpInfo.TrailerY;
                vpInfo.TrailerHeight = vpInfo.SelectionStart + groupBarSize + (showTopBar ? vpInfo.BottomEdge : 0);
                vpInfo.OriginX = vpInfo.TrailerEnd - vpInfo.RowsScrolled;
                vpInfo.RowCountPerPage = vpInfo.TrailerHeight + vpInfo.TrailerWidth;
                vpInfo.WidthTotal = vpInfo.OriginX - vpInfo.TrailingY;
                vpInfo.TrailingX = vpInfo.RowCountPerPage + vpInfo.ColumnsScrolled + vpInfo.ExtraHeight;

                // Column offset/width
                vpInfo.SetRowStart(0, vpInfo.WidthTotal - vpInfo.GetRowSize(0));
                // Vertical placement is the same as in left-to-right mode.
                vpInfo.SetColumnStart(0, vpInfo.TrailingX + vpInfo.TrailingWidth);
                for (int i = 1; i < colGroupsCount; i++)
                {
                    // Each splitter sits left of the previous pane, and the next pane ends where
                    // the splitter starts.
                    vpInfo.SetRowSpanStart(i - 1, vpInfo.GetRowStart(i - 1) - vpInfo.GetRowSpanSize(i - 1));
                    vpInfo.SetRowStart(i, vpInfo.GetRowSpanStart(i - 1) - vpInfo.GetRowSize(i));
                }

                // Row offset/height
                for (int i = 1; i < rowGroupsCount; i++)
                {
                    vpInfo.SetColumnSpanStart(i - 1, vpInfo.GetColumnStart(i - 1) + vpInfo.GetColumnSize(i - 1));
                    vpInfo.SetColumnStart(i, vpInfo.GetColumnSpanStart(i - 1) + vpInfo.GetColumnSpanSize(i - 1));
                }
                // TrailingHeight is the left edge of the trailing frozen columns, left of the last
                // pane. RowAreaHeight is the client left, where the width-reserving bar sits in
                // this mode.
                vpInfo.TrailingHeight = vpInfo.GetRowStart(colGroupsCount - 1) - vpInfo.RowAreaY;
                vpInfo.ColumnAreaX = vpInfo.GetColumnStart(rowGroupsCount - 1) + vpInfo.GetColumnSize(rowGroupsCount - 1);

                vpInfo.ScrollRowOrigin = vpInfo.OriginX;
                vpInfo.ScrollX = vpInfo.ColumnAreaX + vpInfo.ColumnAreaWidth;
                vpInfo.RowAreaHeight = vpInfo.FrozenRows;

                // Split box offsets
                if (headersVisible)
                {
                    for (int i = 0; i < colGroupsCount; i++)
                    {
                        if (LeftSplitBoxAlignment == SplitBoxAlignment.Leading)
                        {
                            // The first pane's bar ends at the client right (TrailerEnd plus row
                            // range group width); later bars end at their pane's right edge.
                            // Leading alignment puts the split box at the right end with the bar
                            // to its left; trailing alignment puts the box left of the bar.
                            vpInfo.SetRowBandStart(i, (i == 0 ? vpInfo.TrailerEnd + vpInfo.TrailerY : vpInfo.GetRowStart(i) + vpInfo.GetRowSize(i)) - vpInfo.GetRowBandSize(i));
                            vpInfo.SetRowAltStart(i, vpInfo.GetRowBandStart(i) - vpInfo.GetRowAltSize(i));
                        }
                        else
                        {
                            vpInfo.SetRowAltStart(i, (i == 0 ? vpInfo.TrailerEnd + vpInfo.TrailerY : vpInfo.GetRowStart(i) + vpInfo.GetRowSize(i)) - vpInfo.GetRowAltSize(i));
                            vpInfo.SetRowBandStart(i, vpInfo.GetRowAltStart(i) - vpInfo.GetRowBandSize(i));
                        }
                    }

                    for (int i = 0; i < rowGroupsCount; i++)
                    {
                        if (RightSplitBoxAlignment == SplitBoxAlignment.Leading)
                        {
                            // Row pane bars are placed exactly as in left-to-right mode.
                            vpInfo.SetColumnBandStart(i, i == 0 ? vpInfo.TrailerHeight : vpInfo.GetColumnStart(i));
                            vpInfo.SetColumnAltStart(i, vpInfo.GetColumnBandStart(i) + vpInfo.GetColumnBandSize(i));
                        }
                        else
                        {
                            vpInfo.SetColumnAltStart(i, i == 0 ? vpInfo.TrailerHeight : vpInfo.GetColumnStart(i));
                            vpInfo.SetColumnBandStart(i, vpInfo.GetColumnAltStart(i) + vpInfo.GetColumnAltSize(i));
                        }
                    }

                    // Sheet tab strip
                    if (showHorizontalBar)
                    {
                        // The tabs sit at the right end of the first bar, with the splitter to
                        // their left, then barSize, then the shortened bar. Here the tab width is
                        // rounded with Math.Round instead of being truncated.
                        var barSize = spreadControl.ActiveSkin.axo;
                        int horzBarLeft = vpInfo.GetRowAltStart(0) + vpInfo.GetRowAltSize(0);
                        vpInfo.RightEdge = (int)Math.Round(((GrapeCity.Spreadsheet.Workbook)spreadControl.p_b).SheetTabRatio * Math.Max(0, vpInfo.GetRowAltSize(0) - splitterSize));
                        vpInfo.HitHeight = splitterSize;
                        vpInfo.SetRowAltSize(0, Math.Max(0, vpInfo.GetRowAltSize(0) - vpInfo.RightEdge - vpInfo.HitHeight - barSize));
                        vpInfo.LeftEdge = horzBarLeft - vpInfo.RightEdge;
                        vpInfo.TopEdge = vpInfo.FrameX;
                        vpInfo.HitWidth = vpInfo.LeftEdge - vpInfo.HitHeight;
                        vpInfo.SetRowAltStart(0, vpInfo.HitWidth - vpInfo.GetRowAltSize(0) - barSize);
                    }
                    else if (showTopBar)
                    {
                        vpInfo.LeftEdge = vpInfo.FrozenRows;
                        vpInfo.TopEdge = vpInfo.SelectionStart + groupBarSize;
                    }
                    else if (showBottomBar)
                    {
                        vpInfo.LeftEdge = vpInfo.FrozenRows;
                        vpInfo.TopEdge = vpInfo.FrozenColumns + vpInfo.ViewportColumns - vpInfo.BottomEdge;
                    }
                }
            }

            // When ink is active, the finished layout is passed to PaintInkNotation before it is
            // returned.
            if (inkActive)
            {
                PaintInkNotation(vpInfo);
            }

            // This applies only when the sheet reports HasDefaultStyle and the worksheet view has
            // ZoomToFit. Each axis is tested on its own against the first pane's size, so one axis
            // can reset while the other keeps its offset.
            if (sheet.HasDefaultStyle && ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).View.ZoomToFit)
            {
                // With zoom to fit, reset the scroll offset when the content fits into the view.
                int fillw = vpInfo.GetRowSize(0);
                int fillh = vpInfo.GetColumnSize(0);

                GrapeCity.Drawing.Size adjustedSize = ShapePrinter.GetPaddedSize(sheet.Worksheet, fillw, fillh);
                if (adjustedSize.Width <= fillw)
                {
                    viewportInfo.LeftOffset[0] = 0;
                    viewportInfo.UpdatedViewportVirtualX(sheet);
                }

                if (adjustedSize.Height <= fillh)
                {
                    viewportInfo.TopOffset[0] = 0;
                    viewportInfo.UpdatedViewportVirtualY(sheet);
                }
            }

            return vpInfo;
        }

        /// <summary>
        /// A ScrollOffsetX of -1 means no explicit size. The skin's value is then used, or the
        /// system horizontal scroll bar height when there is no control or the skin also answers
        /// -1. Any other value is returned unchanged, 0 included.
        /// </summary>
        private int GetHorizontalScrollBarHeight()
        {
            if (this.ScrollOffsetX == -1)
            {
                int skinSize = spreadControl != null
                    ? spreadControl.ActiveSkin.mme(OwnerScaleDimension)
                    : -1;
                if (skinSize != -1)
                {
                    return skinSize;
                }
                return SystemInformation.HorizontalScrollBarHeight;
            }
            return this.ScrollOffsetX;
        }

        /// <summary>
        /// The width follows the same rule: -1 falls back to the skin, then to the system vertical
        /// scroll bar width.
        /// </summary>
        private int GetVerticalScrollBarWidth()
        {
            if (ScrollOffsetY == -1)
            {
                int skinSize = spreadControl != null
                    ? spreadControl.ActiveSkin.tgt(OwnerScaleDimension)
                    : -1;
                if (skinSize != -1)
                {
                    return skinSize;
                }

                return SystemInformation.VerticalScrollBarWidth;
            }
            return ScrollOffsetY;
        }

        /// <summary>
        /// Sums the row header columns, each scaled by ScaleDimensionX and rounded up on its own.
        /// Three columns of 10.2 at scale 1 give 33, not 31, and zero header columns give 0.
        /// </summary>
        private int GetRowHeaderWidth2(SheetView sheetView)
        {
            int width = 0;
            for (int column = 0; column < sheetView.RowHeaderColumnCount; column++)
            {
                width += DoubleMath.CeilToInt(sheetView.GetAxisSizeOrDefault(column, spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth) * ScaleDimensionX);
            }
            return width;
        }

        /// <summary>
        /// Six pixels scaled by OwnerScaleDimension and truncated: a scale of 1.5 gives 9 and 1.25
        /// gives 7.
        /// </summary>
        private int GetSplitterBaseSize()
        {
            return (int)(6f * OwnerScaleDimension);
        }

        /// <summary>
        /// Uses the skin's size, or 6 when the skin answers -1 or there is no control, scaled and
        /// truncated like the splitter.
        /// </summary>
        private int GetSplitBoxSize2()
        {
            int skinMargin = spreadControl != null ? spreadControl.ActiveSkin.fjh : -1;
            return (int)((skinMargin == -1 ? 6 : skinMargin) * OwnerScaleDimension);
        }

        /// <summary>
        /// While scrolling, the column equal to rowHeaderLayout.p_b minus one is measured with
        /// MeasureRowHeaderWidth. Other columns get half the row header pane margin, plus
        /// MeasureSheetTabWidth(col), plus 6.
        /// </summary>
        internal int GetRowHeaderWidthAt(int col)
        {
            if (rowHeaderLayout != null && IsScrolling && col == rowHeaderLayout.p_b - 1)
            {
                return MeasureRowHeaderWidth();
            }

            int leftMargin = GetHalfRowHeaderMargin();
            int colHeaderWidth = MeasureSheetTabWidth(col);

            return ComputeHeaderWidth(leftMargin, colHeaderWidth);
        }

        /// <summary>
        /// This uses integer division, so an odd BottomEdge of 7 gives 3.
        /// </summary>
        private int GetHalfRowHeaderMargin()
        {
            return GetRowHeaderPane(true).BottomEdge / 2;
        }

        /// <summary>
        /// Adds a fixed 6-pixel pad to the two parts.
        /// </summary>
        private int ComputeHeaderWidth(int leaf, int colHeaderWidth)
        {
            return leaf + colHeaderWidth + 6;
        }

        /// <summary>
        /// With a FlatInterfaceRenderer the text width is 0 and nothing is measured. Otherwise
        /// "New*" is measured in the control's font, trailing spaces included, within the control's
        /// width, and truncated to int. The half margin counts twice, here and inside
        /// ComputeHeaderWidth: margin 3 and text 30 give 3 + 3 + 30 + 6 = 42.
        /// </summary>
        private int MeasureRowHeaderWidth()
        {
            int leftMargin = GetHalfRowHeaderMargin();
            int colHeaderWidth = InterfaceRenderer is FlatInterfaceRenderer ? 0 : -1;

            Font f = spreadControl.Font;
            string str = InterfaceRenderer is FlatInterfaceRenderer ? "" : "New*";
            if (colHeaderWidth == -1)
            {
                // The Graphics and StringFormat are disposed by the using blocks right after the
                // single measurement.
                using (Graphics g = spreadControl.CreateGraphics())
                {
                    using (StringFormat format = new StringFormat(StringFormatFlags.MeasureTrailingSpaces))
                    {
                        colHeaderWidth = (int)g.MeasureString(str, f, spreadControl.Width, format).Width;
                    }
                }
            }

            return leftMargin + ComputeHeaderWidth(leftMargin, colHeaderWidth);
        }
    }
}
