/*
 * Works out which screen rectangles of the spread control must be repainted after a block of cells
 * changes, and searches sorted row and column segment lists for runs inside a range.
 * InvalidateGridLines walks every row pane and column pane of the viewport layout. It merges
 * consecutive visible segments that fall in the requested block, pads each merged rectangle by
 * gridline thickness and the zoom size, and invalidates both the control and the chart shapes
 * under it. ResetSpanIfCovered runs once per row pane before its column panes and may widen the
 * column range to the whole sheet. The remaining helpers report layout direction, round floats and
 * compute frozen-line thickness offsets.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

using GrapeCity.Spreadsheet;

using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        /// <summary>
        /// Invalidates rows row..row+rowcount-1 and columns column..column+columncount-1, where -1
        /// for row or column means the whole axis. When invalidateBounds is false the whole control
        /// is invalidated instead. zoom is applied with Rectangle.Inflate, so each rectangle grows
        /// by zoom.Width on the left and right and by zoom.Height on the top and bottom.
        /// </summary>
        void InvalidateGridLines(int row, int column, int rowcount, int columncount, bool invalidateBounds, Size zoom)
        {
            // Nothing is invalidated while layout is suspended, while disposing, or when
            // HasSheetView() returns true.
            if (LayoutSuspended || isDisposing || HasSheetView())
            {
                return;
            }

            if (invalidateBounds)
            {
                SheetView activeSheetView = this.GetSheetView();
                // Without an active sheet or a host control there is no layout to measure and
                // nothing to repaint.
                if (activeSheetView == null || spreadControl == null) return;

                GridLayout2 collection = GetViewportLayout(true);


                //get desired gridline thicknesses
                bool rightToLeft = IsRightToLeftLayout();
                // Gridline padding applies only in collapse mode; in any other mode the three
                // padding sizes below are all 0.
                bool incBorders = borderCollapseMode == FarPoint.Win.Spread.BorderCollapse.Collapse;
                // In right-to-left layout the left and right insets swap roles, so rowVertical and
                // columnVertical keep their meaning relative to reading direction.
                int rowVertical = rightToLeft ? activeSheetView.VerticalGridLine.GetRightInset() : activeSheetView.VerticalGridLine.GetLeftInset();
                int columnVertical = rightToLeft ? activeSheetView.VerticalGridLine.GetLeftInset() : activeSheetView.VerticalGridLine.GetRightInset();
                int rowHorizntal = activeSheetView.HorizontalGridLine.GetBottomInset();
                int columnHorizontal = activeSheetView.HorizontalGridLine.GetTopInset();
                // At most one of rowGridSize and columnGridSize is nonzero, because one needs
                // left-to-right and the other right-to-left. A zero inset still pads by 1 pixel;
                // for example, collapse mode, left-to-right and a right inset of 0 give
                // rowGridSize 1 and columnGridSize 0.
                int rowGridSize = incBorders && !rightToLeft ? columnVertical == 0 ? 1 : columnVertical : 0;
                int columnGridSize = incBorders && rightToLeft ? rowVertical == 0 ? 1 : rowVertical : 0;
                // Vertical padding comes from the bottom inset, with the same rule that 0 becomes
                // 1.
                int rowHorzSize = incBorders ? rowHorizntal == 0 ? 1 : rowHorizntal : 0;

                // A row of -1 becomes the full range: start 0 and count RowCount.
                if (row == -1)
                {
                    row = 0;
                    rowcount = activeSheetView.RowCount;
                }
                if (column == -1)
                {
                    column = 0;
                    columncount = activeSheetView.ColumnCount;
                }

                // Kept so each row pane starts from the caller's column range, because
                // ResetSpanIfCovered may widen column and columncount for one pane only.
                int orgColumn = column;
                int orgColumnCount = columncount;

                int rowLayout;
                // Row pane indices run from -1 through RowCount inclusive; indices for which
                // GetRowPane returns null are skipped.
                for (rowLayout = -1; rowLayout < collection.RowCount + 1; rowLayout++)
                {
                    RowSegmentList rowInterval = GetRowPane(rowLayout, false);
                    if (rowInterval == null) continue;

                    column = orgColumn;
                    columncount = orgColumnCount;

                    this.ResetSpanIfCovered(activeSheetView, collection, rowInterval, rowLayout, row, ref column, rowcount, ref columncount);

                    int columnLayout;
                    // Column pane indices likewise run from -1 through ColumnCount inclusive, and
                    // null panes are skipped.
                    for (columnLayout = -1; columnLayout <= collection.ColumnCount; columnLayout++)
                    {
                        ColumnSegmentList columnInterval = this.GetColumnPane(columnLayout, false);
                        if (columnInterval == null) continue;

                        int i;
                        BandRange rowGroup;
                        // A row segment is in range when its Origin lies in [row, row+rowcount).
                        // The inner while loop advances i over every following in-range segment,
                        // so a run of adjacent segments yields one rectangle instead of one per
                        // segment.
                        for (i = 0; i < rowInterval.Count; i++)
                        {
                            rowGroup = rowInterval[i];
                            if (row <= rowGroup.Origin && rowGroup.Origin < row + rowcount)
                            {
                                BandRange lastInBand = rowGroup;
                                while (i + 1 < rowInterval.Count)
                                {
                                    BandRange next = rowInterval[i + 1];
                                    if (row <= next.Origin && next.Origin < row + rowcount)
                                    {
                                        lastInBand = next;
                                        i++;
                                        continue;
                                    }
                                    break;
                                }

                                int j;
                                // Column segments are grouped the same way, testing Index against
                                // [column, column+columncount).
                                for (j = 0; j < columnInterval.Count; j++)
                                {
                                    ColumnSegment columnGroup = columnInterval[j];
                                    if (column <= columnGroup.Index && columnGroup.Index < column + columncount)
                                    {
                                        ColumnSegment lastY = columnGroup;
                                        while (j + 1 < columnInterval.Count)
                                        {
                                            ColumnSegment nextY = columnInterval[j + 1];
                                            if (column <= nextY.Index && nextY.Index < column + columncount)
                                            {
                                                lastY = nextY;
                                                j++;
                                                continue;
                                            }
                                            break;
                                        }


                                        Rectangle bounds = Rectangle.Empty;
                                        // Left-to-right: the rectangle runs from the first
                                        // segment's Start to lastY's right edge, padded on both
                                        // sides. For example, columnGroup.Start 100, lastY.Start
                                        // 160, lastY.Width 40 and rowGridSize 1 give x 99 and
                                        // width 102. Height runs from rowGroup.Start to the end of
                                        // lastInBand, including its Trailing part, plus
                                        // rowHorzSize above.
                                        if (!rightToLeft)
                                        {
                                            bounds = new Rectangle(columnGroup.Start - rowGridSize, rowGroup.Start - rowHorzSize,
                                                lastY.Start + lastY.Width - columnGroup.Start + rowGridSize + columnGridSize,
                                                lastInBand.Start + lastInBand.Count + lastInBand.Trailing - rowGroup.Start + rowHorzSize);
                                        }
                                        else
                                        {
                                            // Right-to-left: x starts at lastY.Start and the width
                                            // reaches the right edge of columnGroup, so the run's
                                            // later segments must lie further left.
                                            bounds = new Rectangle(lastY.Start - rowGridSize, rowGroup.Start - rowHorzSize,
                                                columnGroup.Start + columnGroup.Width - lastY.Start + rowGridSize + columnGridSize,
                                                lastInBand.Start + lastInBand.Count + lastInBand.Trailing - rowGroup.Start + rowHorzSize);
                                        }

                                        bounds.Inflate(zoom);

                                        spreadControl.Invalidate(bounds);

                                        // Chart shapes overlapping the same rectangle are
                                        // invalidated too, so they repaint together with the cells
                                        // beneath them.
                                        InvalidateChartShapes(activeSheetView, bounds);
                                    }
                                    else if (j == 0 && rowLayout > -1 && !zoom.IsEmpty && columnGroup.Index == column + columncount && rowInterval.Count > 0)
                                    {
                                        // Reached only with a non-empty zoom, on a row pane index
                                        // above -1, when the pane's first column segment starts
                                        // exactly at column+columncount, just right of the block.
                                        // A rectangle on that segment's edge is repainted only if
                                        // the pane's first row segment is inside the row range.
                                        BandRange firstY = rowInterval[0];
                                        int lastRow = row + rowcount - 1;
                                        if (row <= firstY.Origin && firstY.Origin <= lastRow)
                                        {
                                            Rectangle rect = GetReferenceRectangle(rowLayout, columnLayout, new GrapeCity.Spreadsheet.Reference(row, columnGroup.Index, lastRow, columnGroup.Index));
                                            // Setting the width to 0 collapses the rectangle onto
                                            // its left edge, and Inflate then makes it
                                            // 2*zoom.Width wide around that shared boundary.
                                            rect.Width = 0;
                                            rect.Inflate(zoom);
                                            this.spreadControl.Invalidate(rect);
                                            this.InvalidateChartShapes(activeSheetView, rect);
                                        }
                                    }
                                }
                            }
                            else if (i == 0 && rowLayout > -1 && !zoom.IsEmpty && rowGroup.Origin == row + rowcount && columnInterval.Count > 0)
                            {
                                // This mirrors the column case: the pane's first row segment
                                // begins at row+rowcount, just below the block. A zero-height
                                // strip along its top edge, covering column..lastColumn, is
                                // repainted when the first column segment is in range.
                                ColumnSegment first = columnInterval[0];
                                int lastColumn = column + columncount - 1;
                                if (column <= first.Index && first.Index <= lastColumn)
                                {
                                    Rectangle rect = GetReferenceRectangle(rowLayout, columnLayout, new GrapeCity.Spreadsheet.Reference(rowGroup.Origin, column, rowGroup.Origin, lastColumn));
                                    rect.Height = 0;
                                    rect.Inflate(zoom);
                                    this.spreadControl.Invalidate(rect);
                                    this.InvalidateChartShapes(activeSheetView, rect);
                                }
                            }
                        }

                        // Spanned cells are checked separately because a span may start outside
                        // the requested block yet still overlap it; a pane pair with no span cache
                        // is skipped.
                        CellLayout collectionCell = GetSpanCache(rowLayout, columnLayout, false);
                        if (collectionCell == null) continue;
                        for (i = 0; i < collectionCell.Count; i++)
                        {
                            CellSpanInfo areaInfo = collectionCell[i];
                            // Each half is an interval-overlap test: it holds when the span's
                            // start lies inside the requested range or the range's start lies
                            // inside the span.
                            bool inRow = row <= areaInfo.Column && areaInfo.Column < row + rowcount || areaInfo.Column <= row && row < areaInfo.Column + areaInfo.ColumnCount;
                            inRow = inRow && (column <= areaInfo.Row && areaInfo.Row < column + columncount ||
                                 areaInfo.Row <= column && column < areaInfo.Row + areaInfo.RowCount);
                            if (inRow)
                            {
                                // Span rectangles use view coordinates and get the same gridline
                                // padding as segment rectangles.
                                Rectangle bounds = new Rectangle(areaInfo.ViewColumn - rowGridSize, areaInfo.ViewRow - rowHorzSize,
                                        areaInfo.ViewColumnCount + rowGridSize + columnGridSize, areaInfo.ViewRowCount + rowHorzSize);

                                bounds.Inflate(zoom);

                                this.spreadControl.Invalidate(bounds);

                                this.InvalidateChartShapes(activeSheetView, bounds);
                            }
                        }
                    }
                }
                return;
            }
            else
            {
                // Without bounds tracking the whole control is repainted.
                this.spreadControl.Invalidate();
            }
        }

        /// <summary>
        /// Widens column/columncount to every sheet column when, in this pane's row range, a
        /// diagonal-line span or segment layout overlaps the requested columns. Nothing changes
        /// when the range already covers every column, diagonal lines are off or the data model
        /// implements IGroupSupport, axes are updating, the pane has no segments, or diagonalLines
        /// is null.
        /// </summary>
        private void ResetSpanIfCovered(SheetView sheetView, GridLayout2 layout, RowSegmentList rowGroups, int layoutRow, int row, ref int column, int rowcount, ref int columncount)
        {
            int groupCount = 0;
            if (column == 0 && columncount == sheetView.ColumnCount || !(sheetView.EnableDiagonalLine && !(sheetView.DataModel is IGroupSupport)) || sheetView.isUpdatingAxes || rowGroups == null || (groupCount = rowGroups.Count) == 0 || this.diagonalLines == null) return;
            CellRenderContext diagonal = this.GetDiagonalLine(layoutRow);
            if (diagonal.HasLayout)
            {
                // The first and last segment origins bound the pane's rows, so the segments must
                // be in ascending Origin order. For example, row 10 with rowcount 5 (end 14) and
                // origins 12..30 gives a scan of rows 12 through 14.
                int group = rowGroups[0].Origin;
                int groupEnd = rowGroups[groupCount - 1].Origin;
                int end = row + rowcount - 1;
                if (group <= end && row <= groupEnd)
                {
                    int start = System.Math.Max(row, group);
                    end = System.Math.Min(end, groupEnd);
                    for (int i = start; i <= end; i++)
                    {
                        // One overlapping row is enough to widen the range, so the scan stops
                        // there.
                        if (diagonal.SpanLayouts.GetOverlappingSpans(i, column, columncount) != null || diagonal.SegmentLayouts.GetOverlappingSpans(i, column, columncount) != null)
                        {
                            column = 0;
                            columncount = sheetView.ColumnCount;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Binary-searches a list sorted ascending by Origin for the first segment with Origin
        /// &gt;= start and the last with Origin &lt;= end. Returns false, leaving first and last
        /// untouched, when the list is empty, the first origin is past end, or the last origin is
        /// before start.
        /// </summary>
        private bool FindRowRuns(RowSegmentList segments, int start, int end, ref BandRange first, ref BandRange last)
        {
            int index = segments.Count - 1;
            if (index < 0) return false;
            int firstIndex = 0;
            BandRange lay = segments[firstIndex];  //first item
            if (lay.Origin > end) return false; // out of range
            BandRange lay1 = segments[index];  //last item
            if (lay1.Origin < start) return false; // out of range
            int middle;
            if (lay.Origin < start)
            {
                do
                {
                    // This midpoint rounds down because the lower bound moves to middle+1, so
                    // every pass shrinks the range.
                    middle = (firstIndex + index) / 2;
                    lay = segments[middle];
                    if (lay.Origin == start) //found
                    {
                        index = middle;
                        break;
                    }
                    else if (lay.Origin < start)
                    {
                        firstIndex = middle + 1; //check right sub-array
                    }
                    else
                    {
                        index = middle; //check left sub-array
                    }
                }
                while (firstIndex < index);

                first = segments[index];
                // The second search begins at the index already found for first, since last cannot
                // come before it.
                firstIndex = index;
                index = segments.Count - 1;
            }
            else
            {
                first = lay;
            }
            if (lay1.Origin > end)
            {
                do
                {
                    // This midpoint rounds up because the lower bound is set to middle itself;
                    // rounding down could repeat forever. For example, with low 4 and high 5,
                    // (4+1+5)/2 gives 5.
                    middle = (firstIndex + 1 + index) / 2;
                    lay1 = segments[middle];
                    if (lay1.Origin == end) //found
                    {
                        firstIndex = middle;
                        break;
                    }
                    else if (lay1.Origin > end)
                    {
                        index = middle - 1; //check left sub-array

                    }
                    else
                    {
                        firstIndex = middle; //check right sub-array
                    }
                }
                while (firstIndex < index);

                last = segments[firstIndex];
            }
            else
            {
                last = lay1;
            }
            return true;
        }

        /// <summary>
        /// Uses the same two binary searches as FindRowRuns, on a list sorted ascending by Index,
        /// with the same false cases.
        /// </summary>
        private bool FindColumnRuns(ColumnSegmentList segments, int start, int end, ref ColumnSegment first, ref ColumnSegment last)
        {
            int high = segments.Count - 1;
            if (high < 0) return false;
            int low = 0;
            ColumnSegment head = segments[low];  //first item
            if (head.Index > end) return false; // out of range
            ColumnSegment tail = segments[high];  //last item
            if (tail.Index < start) return false; // out of range
            int probe;
            if (head.Index < start)
            {
                do
                {
                    probe = (low + high) / 2;
                    head = segments[probe];
                    if (head.Index == start) //found
                    {
                        high = probe;
                        break;
                    }
                    else if (head.Index < start)
                    {
                        low = probe + 1; //check right sub-array
                    }
                    else
                    {
                        high = probe; //check left sub-array
                    }
                }
                while (low < high);

                first = segments[high];
                low = high;
                high = segments.Count - 1;
            }
            else
            {
                first = head;
            }
            if (tail.Index > end)
            {
                do
                {
                    probe = (low + 1 + high) / 2;
                    tail = segments[probe];
                    if (tail.Index == end) //found
                    {
                        low = probe;
                        break;
                    }
                    else if (tail.Index > end)
                    {
                        high = probe - 1; //check left sub-array
                    }
                    else
                    {
                        low = probe; //check right sub-array
                    }
                }
                while (low < high);

                last = segments[low];
            }
            else
            {
                last = tail;
            }
            return true;
        }


        /// <summary>
        /// Without a control the layout counts as left-to-right. Any setting other than
        /// RightToLeft.Yes, including Inherit, counts as left-to-right, so this is always the
        /// negation of IsRightToLeftLayout.
        /// </summary>
        internal bool IsLeftToRight()
        {
            if (spreadControl == null)
            {
                return true;
            }
            return (spreadControl.RightToLeft != RightToLeft.Yes);
        }

        internal bool IsRightToLeftLayout()
        {
            if (spreadControl == null) return false;
            return spreadControl.RightToLeft == RightToLeft.Yes;
        }

        /// <summary>
        /// Convert.ToInt32 rounds to the nearest integer with ties to even, so 2.5 becomes 2 and
        /// 3.5 becomes 4; it throws OverflowException outside the int range.
        /// </summary>
        internal static int RoundToInt(float value)
        {
            return Convert.ToInt32(value);
        }

        /// <summary>
        /// Recomputes the grid layout for the current sheet on each call instead of reusing the
        /// viewport layout.
        /// </summary>
        GridLayout2 GetGridLineSet()
        {
            return this.CalculateLayout(GetSheetView());
        }

        /// <summary>
        /// Gives the extra pixels a frozen line adds beyond 1: thickness minus 1 when the thickness
        /// exceeds 1, otherwise 0. height picks rows or columns. headerValue gets the extra when
        /// leading frozen rows or columns exist, and freezeValue when trailing ones exist. For
        /// example, thickness 3 with two frozen rows and no trailing frozen rows gives header 2 and
        /// freeze 0.
        /// </summary>
        void GetFrozenLineOffsets(SheetView sheet, bool height, out int headerValue, out int freezeValue)
        {
            GrapeCity.Spreadsheet.WorksheetOptions opt = ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).Options;
            int freezeLineThickness = opt.FrozenLineThickness > 1 ? opt.FrozenLineThickness - 1 : 0;
            // Both outputs start at 0 so they are assigned on every path, including when the line
            // is too thin to matter.
            headerValue = 0;
            freezeValue = 0;
            if (freezeLineThickness > 0)
            {
                if (height)
                {
                    if (sheet.FrozenRowCount > 0) headerValue = freezeLineThickness;
                    if (sheet.FrozenTrailingRowCount > 0) freezeValue += freezeLineThickness;
                }
                else
                {
                    if (sheet.FrozenColumnCount > 0) headerValue = freezeLineThickness;
                    if (sheet.FrozenTrailingColumnCount > 0) freezeValue += freezeLineThickness;
                }
            }
        }
    }
}
