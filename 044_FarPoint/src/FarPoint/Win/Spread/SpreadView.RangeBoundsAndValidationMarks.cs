/*
 * Works out the on-screen rectangles of cell ranges across the grid's panes, and paints validation
 * overlays: the input note, red circles around listed cells, and the list drop-down button of the
 * active cell. GetRangeBounds, GetIntersectingBounds and ComputeRangeRectangle visit pane indexes,
 * where -1 is the leading frozen pane and a count-sized index is the trailing frozen pane. In each
 * pane they intersect the range with that pane's visible rows and columns and merge the pieces
 * from ComputeRangeBounds or GetReferenceRectangle into one rectangle. The Find*Visible* helpers
 * step over hidden or zero-size rows and columns. The painting methods share the layout lists
 * passed in by the caller and share the DropDownButton field, which PaintDropDownButton replaces
 * on every successful paint.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.DrawingSpace;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms.VisualStyles;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using RectangleF = System.Drawing.RectangleF;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        // Methods
        private void AdjustForFrozenTrailing(SheetView rView, ref int i32Row, ref int i32Col)
        {
            // Steps an index that points one past the last scrollable pane back by one, but only
            // when that earlier pane already shows trailing frozen items that are not stuck to the
            // edge. The comparisons use vWrkbk.RowCount for the column index and
            // vWrkbk.ColumnCount for the row index, matching how the other methods here pair them.
            GridLayout vWrkbk = GetRowHeaderPane(true);
            if (rView.FrozenTrailingColumnCount > 0 && !rView.StickFrozenColumnsToEdge() && i32Col == vWrkbk.RowCount)
            {
                AxisBandList vRange2 = GetColumnPane(i32Col - 1, true);
                // The last band of the pane before the trailing one must be at or past the first
                // trailing frozen column. For example, with ColumnCount 20 and 2 trailing frozen
                // columns, that band's index must be at least 18 before i32Col is decremented.
                if (vRange2 != null && vRange2.Count > 0 && vRange2[vRange2.Count - 1].Index >= rView.ColumnCount - rView.FrozenTrailingColumnCount)
                {
                    i32Col = --i32Col;
                }
            }
            if (rView.FrozenTrailingRowCount > 0 && !rView.StickFrozenRowsToEdge() && i32Row == vWrkbk.ColumnCount)
            {
                // Same test for rows: the pane before the trailing row pane must already reach
                // into the trailing frozen rows before i32Row is moved back.
                SegmentList vRange1 = GetRowPane(i32Row - 1, true);
                if (vRange1 != null && vRange1.Count > 0 && vRange1[vRange1.Count - 1].Index >= rView.RowCount - rView.FrozenTrailingRowCount)
                {
                    i32Row = --i32Row;
                }
            }
        }

        private Rectangle GetRangeBounds(CellRange range, int i32Row, int i32Col, ref Rectangle rectBorder, bool blnAdjustLocationForTrailing = true)
        {
            SheetView view = GetSheetView();
            if (view == null)
            {
                return Rectangle.Empty;
            }

            // The viewport bottom row of the requested row pane decides whether the range runs
            // past what that pane shows.
            int bottomRow = this.GetViewportBottomRow(i32Row);
            // Pane -1 is the leading frozen pane, so its bottom is clamped to the last frozen row.
            // With FrozenRowCount 3, bottomRow becomes at most 2.
            if (i32Row == -1)
            {
                bottomRow = Math.Min(view.FrozenRowCount - 1, bottomRow);
            }
            // Runs before the Reference is built and before the bounds call, so both use the pane
            // indexes after any trailing adjustment.
            this.AdjustForFrozenTrailing(view, ref i32Row, ref i32Col);
            GrapeCity.Spreadsheet.Reference reference = new GrapeCity.Spreadsheet.Reference(range.Row, range.Column, range.Row2, range.Column2);
            // A whole-column range (Row -1) or a range whose last row lies below the pane bottom
            // is measured with ComputeRangeBounds, passing true as its last flag. A range that
            // fits vertically uses the plain GetReferenceRectangle. For example, rows 5..9 with
            // bottomRow 7 takes the first path.
            if ((range.Row == -1 && view.RowCount - 1 > bottomRow) || (range.Row + range.RowCount - 1) > bottomRow)
            {
                int row, col;
                bool horizontal, vertical;
                return this.ComputeRangeBounds(i32Row, i32Col, reference, false, out row, out col, out horizontal, out vertical, true);
            }
            else
                return this.GetReferenceRectangle(i32Row, i32Col, reference);
        }

        private Rectangle GetIntersectingBounds(CellRange range, int i32Row, int i32Col, bool bFirstPropertyChange, ref Rectangle rectBorder)
        {
            SheetView view = GetSheetView();
            if (view == null)
            {
                return Rectangle.Empty;
            }

            // The active column pane and row pane seed the pane loop. Despite their names,
            // intLowestVisibleRowIndex holds a column pane index and intHighestVisibleRowIndex
            // holds a row pane index.
            int intLowestVisibleRowIndex = this.GetActiveColumnPane();
            int intHighestVisibleRowIndex = this.GetActiveRowPane();
            Rectangle rectangle = Rectangle.Empty;
            GridLayout wb = this.GetRowHeaderPane(true);

            int intStartRow = i32Row;
            int intEndRow = i32Row;
            int intStartCol = i32Col;
            int intEndCol = i32Col;
            int nFrozenColumnsLength = view.FrozenColumnCount;
            int nFrozenRowsLength = view.FrozenRowCount;

            // A plain cell block or a whole-sheet range lets GetFocusIndexBounds widen the active
            // pane indexes in each direction. Ranges with only one side set to -1 get the explicit
            // pane choices below.
            if ((range.Row != -1 && range.Column != -1) || (range.Row == -1 && range.Column == -1))
            {
                intStartRow = intHighestVisibleRowIndex;
                intEndRow = intHighestVisibleRowIndex;
                intStartCol = intLowestVisibleRowIndex;
                intEndCol = intLowestVisibleRowIndex;
                this.GetFocusIndexBounds(true, ref intStartRow, ref intEndRow);
                this.GetFocusIndexBounds(false, ref intStartCol, ref intEndCol);
            }
            else
            {
                // Whole-column range: rows stay in one row pane, and columns may reach into the
                // frozen leading or trailing column panes.
                if (range.Row == -1)
                {
                    // get range for first row
                    if (intHighestVisibleRowIndex == wb.ColumnCount)
                    {
                        // scenario when trailing row
                        intStartRow = wb.ColumnCount - 1;
                    }
                    else
                    {
                        intStartRow = intHighestVisibleRowIndex;
                    }
                    // Max guards against a row pane index of -1 when the active row pane is 0 and
                    // wb.ColumnCount is 0 or less.
                    intEndRow = Math.Max(0, intStartRow);

                    // get range for last column
                    if (intLowestVisibleRowIndex == 0 && nFrozenColumnsLength > 0)
                    {
                        intStartCol = -1;
                    }
                    // When the active column pane is the last scrollable one and trailing frozen
                    // columns exist, the trailing pane (index wb.RowCount) is visited too.
                    if (Math.Max(intLowestVisibleRowIndex, 0) == wb.RowCount - 1 && view.FrozenTrailingColumnCount > 0)
                    {
                        intEndCol = wb.RowCount;
                    }
                }

                // Whole-row range: the mirror case. Columns stay in the active column pane (or the
                // one before the trailing pane), and rows may span the frozen leading and trailing
                // row panes.
                if (range.Column == -1)
                {
                    // get range for first column
                    if (intLowestVisibleRowIndex == wb.RowCount)
                    {
                        intStartCol = wb.RowCount - 1;
                    }
                    else
                    {
                        intStartCol = intLowestVisibleRowIndex;
                    }
                    intEndCol = Math.Max(0, intStartCol);

                    // get range for last row
                    if (intHighestVisibleRowIndex == 0 && nFrozenRowsLength > 0)
                    {
                        intStartRow = -1;
                    }
                    if (Math.Max(intHighestVisibleRowIndex, 0) == wb.ColumnCount - 1 && view.FrozenTrailingRowCount > 0)
                    {
                        intEndRow = wb.ColumnCount;
                    }
                }
            }

            var wb2 = GetRowHeaderPane(true);
            // The out border is rebuilt from scratch as the union of each accepted piece clipped
            // to its pane area.
            rectBorder = Rectangle.Empty;

            for (int i = intStartRow; i <= intEndRow; i++)
            {
                for (int j = intStartCol; j <= intEndCol; j++)
                {
                    // For each visited pane pair, the pane's viewport edges form a Reference that
                    // is tested against the range after it has been expanded to sheet limits.
                    int viewportLeftColumn = this.GetViewportLeftColumn(j);
                    int viewportRightColumn = this.GetViewportRightColumn(j);
                    int viewportTopRow = this.GetViewportTopRow(i);
                    int viewportBottomRow = this.GetViewportBottomRow(i);
                    var vp = new GrapeCity.Spreadsheet.Reference(viewportTopRow, viewportLeftColumn, viewportBottomRow, viewportRightColumn);
                    var currentRange = new GrapeCity.Spreadsheet.Reference(range.Row, range.Column, range.Row2, range.Column2);
                    // ExpandReferenceToSheet turns -1 row or column markers into real sheet
                    // bounds, so IsIntersected can compare indexes.
                    view.ExpandReferenceToSheet(ref currentRange);

                    //new viewport, we should get new bound range which in this new viewport.
                    if (currentRange.IsIntersected(ref vp))
                    {
                        // In the frozen leading row pane the bottom is capped at the last frozen
                        // row, as GetRangeBounds does.
                        if (i == -1)
                        {
                            viewportBottomRow = Math.Min(nFrozenRowsLength - 1, viewportBottomRow);
                        }

                        //need to correct the row/column width/height for the different intersection.
                        Rectangle borderTemp;
                        if ((range.Row == -1 && view.RowCount - 1 > viewportBottomRow) || (range.Row + range.RowCount - 1 > viewportBottomRow))
                        {
                            int row, col;
                            bool splitHorizontally, splitVertically;
                            borderTemp = this.ComputeRangeBounds(i, j, currentRange, false, out row, out col, out splitHorizontally, out splitVertically, true);
                        }
                        else
                            borderTemp = this.GetReferenceRectangle(i, j, currentRange);
                        if (borderTemp != Rectangle.Empty)
                        {
                            // A piece is merged when it is the first one, when it is a real area
                            // wider and taller than 1 pixel, or when it is a 1-pixel line that
                            // continues the current one. Vertical lines must share X and touch
                            // vertically; horizontal lines must share Y and touch horizontally.
                            // Stray thin pieces from other panes are dropped.
                            if ((rectangle == Rectangle.Empty) || ((borderTemp.Width > 1) && (borderTemp.Height > 1))
                                || ((rectangle.Width == 1 && borderTemp.Width == 1 && rectangle.Bottom >= borderTemp.Y && rectangle.X == borderTemp.X)
                                || (rectangle.Height == 1 && borderTemp.Height == 1 && rectangle.Y == borderTemp.Y && rectangle.Right >= borderTemp.X)))
                            {
                                // visibleRect is the pane's on-screen area, built from the
                                // layout's start and size for pane j (x, width) and pane i (y,
                                // height).
                                Rectangle visibleRect = new Rectangle(
                                    wb2.GetRowStart(j),
                                    wb2.GetColumnStart(i),
                                    wb2.GetRowSize(j),
                                    wb2.GetColumnSize(i));
                                // In right-to-left layout a 1-pixel-wide vertical piece takes the
                                // pane's full height.
                                if (borderTemp.Width == 1 && this.IsRightToLeft() && visibleRect.Height != borderTemp.Height)
                                {
                                    borderTemp.Height = visibleRect.Height;
                                }
                                rectangle = (rectangle == Rectangle.Empty) ? borderTemp : Rectangle.Union(rectangle, borderTemp);

                                Rectangle borderRectangle = new Rectangle(borderTemp.Location, borderTemp.Size);
                                // Only the part of the piece inside its pane goes into the border
                                // rectangle, so rectBorder never reaches past pane edges even when
                                // the union rectangle does.
                                borderRectangle.Intersect(visibleRect);

                                rectBorder = rectBorder == Rectangle.Empty ? borderRectangle : Rectangle.Union(rectBorder, borderRectangle);
                            }
                        }
                    }
                }
            }

            var row0 = range.Row == -1 ? 0 : range.Row;
            var col0 = range.Column == -1 ? 0 : range.Column;
            var leftCol = GetViewportLeftColumn(i32Col);
            var topRow = GetViewportTopRow(i32Row);

            // A result that is only a 1-pixel line is discarded when the viewport has scrolled
            // past the range's first column (or first row). For example, a range starting at
            // column 2 with leftCol 5 returns Empty instead of a stray edge line.
            if ((rectangle.Width == 1 && leftCol > col0) || (rectangle.Height == 1 && topRow > row0))
            {
                return Rectangle.Empty;
            }
            return rectangle;
        }

        private Rectangle GetCellRectangle2(CellRange range, int i32Row, int i32Col, bool getdisplayrect = false)
        {
            // Takes the display rectangle with clipping to visible panes switched on
            // (bFirstPropertyChange true). getdisplayrect is passed through as the fraction flag.
            Rectangle rt = GetRangeRectangle(range, i32Row, i32Col, true, getdisplayrect);
            // With enhanced border collapse the rectangle grows one pixel up, and one pixel left
            // unless right-to-left, so it covers the shared border line. For example,
            // (10,20,50,18) becomes (9,19,51,19) in left-to-right layout.
            if (spreadControl.UsesEnhancedBorderCollapse())
            {
                rt.Y--;
                rt.Height++;

                if (!this.IsRightToLeft())
                {
                    rt.X--;
                    rt.Width++;
                }
            }
            return rt;
        }

        internal Rectangle GetRangeRectangle(CellRange range, int i32Row, int i32Col, bool bFirstPropertyChange, bool blnfraction = false)
        {
            return this.ComputeRangeRectangle(range.Row, range.Column, range.Row2, range.Column2, i32Row, i32Col, bFirstPropertyChange, blnfraction);
        }

        internal Rectangle ComputeRangeRectangle(int nRow, int nCol, int nRow2, int nCol2, int i32Row, int i32Col, bool bFirstPropertyChange, bool blnfraction = false)
        {
            SheetView view = this.GetSheetView();
            if (view == null)
            {
                return Rectangle.Empty;
            }

            Rectangle rectRange = Rectangle.Empty;
            GridLayout wb = this.GetRowHeaderPane(true);

            int intStartRow = i32Row;
            int intEndRow = i32Row;
            int intStartCol = i32Col;
            int intEndCol = i32Col;
            int[] archorRows = wb.columnOrder;
            bool bAvailableFrozenRow = IsPinnedRowAvailable();
            bool bAvailableFrozenCol = IsPinnedColumnAvailable();

            // Both indexes must be set for TryExpandSelection to run. When it fails, or for a
            // whole-row or whole-column range, the pane loop is widened below to cover frozen and
            // trailing panes.
            var range2 = nRow != -1 && nCol != -1 && this.TryExpandSelection(view, nRow, nCol, nRow2, nCol2, out var ranges, archorRows, wb.rowOrder);
            if (!range2)
            {
                int gridLinesLength = wb.ColumnCount;
                int gridColumnsLength = wb.RowCount;

                // With a single row pane the loop covers every row pane from -1 (frozen leading)
                // to wb.ColumnCount (trailing). Otherwise it is extended only at the ends: pane 0
                // also takes in pane -1, and the last pane also takes in the trailing pane.
                if (gridLinesLength == 1)
                {
                    intStartRow = -1;
                    intEndRow = wb.ColumnCount;
                }
                else
                {
                    if (intStartRow == 0)
                    {
                        intStartRow = -1;
                    }
                    if (intEndRow == gridLinesLength - 1)
                    {
                        intEndRow = wb.ColumnCount;
                    }
                    else if (intEndRow == -1)
                    {
                        // An end index of -1 becomes 0, so the scrollable pane after the frozen
                        // one is visited too.
                        intEndRow = 0;
                    }
                }

                // Same widening for column panes, using wb.RowCount as the pane count.
                if (gridColumnsLength == 1)
                {
                    intStartCol = -1;
                    intEndCol = wb.RowCount;
                }
                else
                {
                    if (intStartCol == 0)
                    {
                        intStartCol = -1;
                    }
                    if (intEndCol == gridColumnsLength - 1)
                    {
                        intEndCol = wb.RowCount;
                    }
                    else if (intEndCol == -1)
                    {
                        intEndCol = 0;
                    }
                }
            }

            var totalRange = new Rectangle();
            var currentRange = new GrapeCity.Spreadsheet.Reference(nRow, nCol, nRow2, nCol2);
            // Rows and columns marked -1 are expanded to the sheet's full extent before any
            // visibility trimming or intersection tests.
            view.ExpandReferenceToSheet(ref currentRange);

            // Unless fractional bounds are asked for, the range is shrunk to its first and last
            // visible rows and columns. When the first visible index found lies after the last
            // one, nothing in the range shows and Empty is returned.
            if (!blnfraction)
            {
                int currentRow = this.FindVisibleRowForward(currentRange.Row, false);
                int currentRow2 = this.FindVisibleRowBackward(currentRange.Row2, false);
                int currentCol = this.GetVisibleColumnIndex(currentRange.Column, false, false);
                int currentCol2 = this.FindVisibleColumnBackward(currentRange.Column2, false, false);

                if (currentRow > currentRow2 || currentCol > currentCol2)
                {
                    return Rectangle.Empty;
                }

                currentRange = new GrapeCity.Spreadsheet.Reference(currentRow, currentCol, currentRow2, currentCol2);
            }

            for (int i = intStartRow; i <= intEndRow; i++)
            {
                // Panes with no laid-out rows or columns are skipped. The first and last entries
                // give the pane's index span.
                var rows = this.GetRowPane(i, true);
                if (rows.Count == 0)
                {
                    continue;
                }

                int topRow = rows[0].Index;
                int bottomRow = rows[rows.Count - 1].Index;

                for (int j = intStartCol; j <= intEndCol; j++)
                {
                    var cols = this.GetColumnPane(j, true);
                    if (cols.Count == 0)
                    {
                        continue;
                    }

                    int leftCol = cols[0].Index;
                    int rightCol = cols[cols.Count - 1].Index;

                    var viewTwo = new GrapeCity.Spreadsheet.Reference(topRow, leftCol, bottomRow, rightCol);

                    bool isIntersect;
                    // When pinned rows or columns exist, a plain overlap test is not enough,
                    // because pinned items appear in the frozen pane outside their index order.
                    if (bAvailableFrozenRow || bAvailableFrozenCol)
                    {
                        // A whole-column range (nRow -1) intersects every row pane.
                        if (nRow == -1)
                        {
                            isIntersect = true;
                        }
                        else if (bAvailableFrozenRow)
                        {
                            // The frozen row pane counts only if the range begins in the frozen
                            // rows or at a pinned row. The other row panes count only if the
                            // range's last row is neither frozen nor pinned and overlaps the
                            // pane's topRow..bottomRow.
                            if (i == -1)
                            {
                                if (currentRange.Row < view.FrozenRowCount || this.IsIndexPinned(currentRange.Row, archorRows))
                                {
                                    isIntersect = true;
                                }
                                else
                                {
                                    isIntersect = false;
                                }
                            }
                            else
                            {
                                if (currentRange.Row2 >= view.FrozenRowCount && !this.IsIndexPinned(currentRange.Row2, archorRows) && topRow <= currentRange.Row2 && !(bottomRow < currentRange.Row))
                                {
                                    isIntersect = true;
                                }
                                else
                                {
                                    isIntersect = false;
                                }
                            }
                        }
                        else if (topRow <= currentRange.Row2 && !(bottomRow < currentRange.Row))
                        {
                            isIntersect = true;
                        }
                        else
                        {
                            isIntersect = false;
                        }

                        // Column test, run only for ranges with a column set. When pinned rows are
                        // available it applies the same frozen-or-pinned split to column panes;
                        // otherwise it uses plain overlap of leftCol..rightCol.
                        if (isIntersect && nCol != -1)
                        {
                            if (bAvailableFrozenRow)
                            {
                                if (j == -1)
                                {
                                    if (currentRange.Column < view.FrozenColumnCount || this.IsIndexPinned(currentRange.Column, wb.rowOrder))
                                    {
                                        isIntersect = true;
                                    }
                                    else
                                    {
                                        isIntersect = false;
                                    }
                                }
                                else
                                {
                                    if (currentRange.Column2 >= view.FrozenColumnCount && !this.IsIndexPinned(currentRange.Column2, wb.rowOrder) && leftCol <= currentRange.Column2 && !(rightCol < currentRange.Column))
                                    {
                                        isIntersect = true;
                                    }
                                    else
                                    {
                                        isIntersect = false;
                                    }
                                }
                            }
                            else if (leftCol <= currentRange.Column2 && !(rightCol < currentRange.Column))
                            {
                                isIntersect = true;
                            }
                            else
                            {
                                isIntersect = false;
                            }
                        }
                    }
                    else
                    {
                        // Without pinned rows or columns, the ordinary rectangle intersection of
                        // range and pane decides.
                        isIntersect = currentRange.IsIntersected(ref viewTwo);
                    }

                    if (isIntersect)
                    {
                        // In the frozen row pane the bottom is capped at the last pinned row index
                        // when pinned rows exist, and at FrozenRowCount - 1 otherwise. This cap
                        // carries into the next column pane of the same row pane.
                        if (i == -1 && bAvailableFrozenRow)
                        {
                            bottomRow = Math.Min(archorRows[archorRows.Length - 1], bottomRow);
                        }
                        if (i == -1 && !bAvailableFrozenRow)
                        {
                            bottomRow = Math.Min(view.FrozenRowCount - 1, bottomRow);
                        }
                        Rectangle borderTemp;
                        bool canSplitHorizonally, canSplitVertically;

                        // The last flag passed to ComputeRangeBounds is true when the range runs
                        // below the pane bottom or is a whole-column range with rows beyond it.
                        if ((nRow == -1 && view.RowCount - 1 > bottomRow) || (nRow2 > bottomRow))
                        {
                            borderTemp = this.ComputeRangeBounds(i, j, currentRange, false, out int viewRow, out int viewColumn, out canSplitHorizonally, out canSplitVertically, true);
                        }
                        else
                        {
                            borderTemp = this.ComputeRangeBounds(i, j, currentRange, false, out int viewRow, out int viewColumn, out canSplitHorizonally, out canSplitVertically, false);
                        }

                        if (!blnfraction)
                        {
                            // In non-fraction mode a 1-pixel-wide or 1-pixel-high piece is dropped
                            // when ComputeRangeBounds reports that the range could split here, so
                            // no lone edge line is drawn.
                            if (borderTemp.Width == 1 || borderTemp.Height == 1)
                            {
                                if (canSplitHorizonally || canSplitVertically)
                                {
                                    borderTemp = Rectangle.Empty;
                                }
                            }
                        }

                        Rectangle visibleRect = new Rectangle(wb.GetRowStart(j),
                                            wb.GetColumnStart(i),
                                            wb.GetRowSize(j),
                                            wb.GetColumnSize(i));
                        // totalRange collects the area of every non-empty pane visited so far. In
                        // right-to-left layout the pane is widened by one pixel when the piece
                        // ends past its right edge.
                        if (visibleRect.Width > 0 && visibleRect.Height > 0)
                        {
                            if (IsRightToLeft())
                            {
                                if (visibleRect.Right < borderTemp.Right)
                                {
                                    visibleRect.Width++;
                                }
                            }
                            // Should not break this loop, the rectangle object may have not empty Rect.
                            totalRange = totalRange.IsEmpty ? visibleRect : Rectangle.Union(totalRange, visibleRect);
                        }

                        if (borderTemp != Rectangle.Empty)
                        {
                            // Uses the same merge rule as GetIntersectingBounds: the first piece,
                            // any real area, or a thin line continuing the current one in line.
                            if ((rectRange == Rectangle.Empty) || ((borderTemp.Width > 1) && (borderTemp.Height > 1))
                                || ((rectRange.Width == 1 && borderTemp.Width == 1 && rectRange.Bottom >= borderTemp.Y && rectRange.X == borderTemp.X)
                                || (rectRange.Height == 1 && borderTemp.Height == 1 && rectRange.Y == borderTemp.Y && rectRange.Right >= borderTemp.X)))
                            {
                                // In right-to-left layout, a 1-pixel vertical piece of a
                                // whole-column range takes the pane's full height.
                                if (borderTemp.Width == 1 && this.IsRightToLeft() && nRow == -1 && visibleRect.Height != borderTemp.Height)
                                {
                                    borderTemp.Height = visibleRect.Height;
                                }
                                rectRange = rectRange.IsEmpty ? borderTemp : Rectangle.Union(rectRange, borderTemp);

                                // Always skip the area which can not display.
                                if (bFirstPropertyChange)
                                {
                                    // Clipping happens after each merge, against the panes seen up
                                    // to that point, so nothing is reported outside displayable
                                    // pane areas.
                                    rectRange.Intersect(totalRange);
                                }
                            }
                        }
                    }
                }
            }

            return rectRange;
        }

        /// <summary>
        /// Walks right from i32Col while the column is hidden, or has zero width in a range that
        /// has a row set. The walk stops at the range end minus one. With Column 3 and ColumnCount
        /// 4, the limit is 7, so a start at 3 with columns 3 and 4 hidden returns 5.
        /// </summary>
        private int FindNextVisibleColumn(int i32Col, CellRange range)
        {
            SheetView view = GetSheetView();
            if (view == null)
            {
                return -1;
            }
            if (!view.IsColumnVisibleAvailable)
            {
                return -1;
            }

            int column = i32Col;
            int colCount = (range.Column == -1) ? view.ColumnCount : (range.Column + range.ColumnCount);
            // For a whole-row range (Column -1) the lower bound is -1, so only the sheet's column
            // count limits the walk.
            while ((column < colCount - 1) && (column >= range.Column) && (!view.GetColumnVisible(column) || (range.Row != -1 && view.GetColumnWidth(column) == 0)))
            {
                column = ++column;
            }

            // When the walk ends on a column that is still unusable, a cell block gives -2 and a
            // whole-column range (Row -1) gives back range.Column. Any other range returns the
            // last index tried.
            if (!view.GetColumnVisible(column) || (range.Row != -1 && view.GetColumnWidth(column) == 0))
            {
                if (range.Row != -1 && range.Column != -1)
                {
                    column = -2;
                }

                if (range.Row == -1)
                {
                    column = range.Column;
                }
            }

            return column;
        }

        /// <summary>
        /// Mirror of FindNextVisibleColumn that walks left, stopping at range.Column. It gives -2
        /// or range.Column under the same rules when no usable column is found.
        /// </summary>
        private int FindPreviousVisibleColumn(int i32Col, CellRange range)
        {
            SheetView view = GetSheetView();
            if (view == null)
            {
                return -1;
            }
            if (!view.IsColumnVisibleAvailable)
            {
                return -1;
            }

            int num = i32Col;
            int num2 = (range.Column == -1) ? view.ColumnCount : (range.Column + range.ColumnCount);
            while ((num > range.Column) && (num < num2) && (!view.GetColumnVisible(num) || (range.Row != -1 && view.GetColumnWidth(num) == 0)))
            {
                num = --num;
            }

            if (!view.GetColumnVisible(num) || (range.Row != -1 && view.GetColumnWidth(num) == 0))
            {
                if (range.Row != -1 && range.Column != -1)
                {
                    num = -2;
                }

                if (range.Row == -1)
                {
                    num = range.Column;
                }
            }

            return num;
        }

        /// <summary>
        /// Walks up from i32Row past hidden rows, and past zero-height rows when the range has a
        /// column set. It stops at range.Row.
        /// </summary>
        private int FindPreviousVisibleRow(int i32Row, CellRange range)
        {
            SheetView view = GetSheetView();
            if (view == null)
            {
                return -1;
            }
            if (!view.IsRowVisibleAvailable)
            {
                return -1;
            }

            int row = i32Row;
            int countR = (range.Row == -1) ? view.RowCount : (range.Row + range.RowCount);
            while ((row > range.Row) && (row < countR) && (!view.GetRowVisible(row) || (range.Column != -1 && view.GetRowHeight(row) == 0)))
            {
                row = --row;
            }

            // After the walk, -2 means a cell block had no visible row. A whole-row range (Column
            // -1) falls back to range.Row.
            if (!view.GetRowVisible(row) || (range.Column != -1 && view.GetRowHeight(row) == 0))
            {
                if (range.Row != -1 && range.Column != -1)
                {
                    row = -2;
                }

                if (range.Column == -1)
                {
                    row = range.Row;
                }
            }
            return row;
        }

        /// <summary>
        /// Walks down from i32Row past hidden or zero-height rows, up to one before the range end.
        /// With Row 10 and RowCount 5, the search goes no further than row 14.
        /// </summary>
        private int FindNextVisibleRow(int i32Row, CellRange range)
        {
            SheetView view = GetSheetView();
            if (view == null)
            {
                return -1;
            }
            if (!view.IsRowVisibleAvailable)
            {
                return -1;
            }

            int row = i32Row;
            int countR = (range.Row == -1) ? view.RowCount : (range.Row + range.RowCount);
            while ((row >= range.Row) && (row < countR - 1) && (!view.GetRowVisible(row) || (range.Column != -1 && view.GetRowHeight(row) == 0)))
            {
                row = ++row;
            }

            if (!view.GetRowVisible(row) || ((range.Column != -1 && view.GetRowHeight(row) == 0)))
            {
                if (range.Row != -1 && range.Column != -1)
                {
                    row = -2;
                }

                if (range.Column == -1)
                {
                    row = range.Row;
                }
            }
            return row;
        }

        private void PaintValidationNote(Graphics g)
        {
            SheetView sheetView = this.GetSheetView();
            // The note is painted only on the active workbook. Another active windowless object
            // must not be present unless it is the note itself, and with the enhanced shape engine
            // no drawing object may be selected.
            if (this != this.GetActiveWorkbook() || sheetView == null
                || (this.Owner.ActiveWindowlessObject != null && sheetView.validationNote != this.Owner.ActiveWindowlessObject)
                || ((this.Owner.Features.EnhancedShapeEngine && (((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).Drawing.ContainsSelectedDrawingObjects))))
            {
                return;
            }
            // The note is created lazily, the first time a sheet with validations is painted, and
            // is kept on the sheet view for later paints.
            if (sheetView.validationNote == null)
            {
                DataValidationManager validations = sheetView.ValidationsInternal;
                if (validations != null && validations.Count != 0)
                {
                    sheetView.validationNote = new DataValidationNote(sheetView);
                    sheetView.validationNote.m_bi(this.Owner, true, true);
                }
            }
            if (sheetView.validationNote == null || !sheetView.validationNote.Visible)
            {
                return;
            }
            var note = sheetView.validationNote;
            if (note != null && note.k != null
                && note.NeedPaintNote)
            {
                Rectangle r = note.Rectangle;
                if (r == Rectangle.Empty)
                {
                    return;
                }

                // The clip rectangle comes from the root workbook's layout values, so the note
                // never draws over headers or frame areas. The graphics state is saved first and
                // restored afterwards, so the clip does not leak into later painting.
                GridLayout bc = this.GetRootWorkbook().GetRowHeaderPane(true);
                Rectangle rectSheetView = new Rectangle(bc.FrozenRows, bc.FrozenColumns, bc.ViewportRows - bc.FrameY, bc.ViewportColumns - bc.FrameWidth);
                GraphicsState gs = g.Save();
                g.SetClip(rectSheetView);
                note.OnPaintBackground(g, r);
                note.OnPaint(g, r);
                g.Restore(gs);
            }
        }

        private void PaintValidationMarkers(Graphics g, int i32Row, int i32Col, bool bCancelMode, SheetView sheetView, SegmentList vAllRange, AxisBandList vAllRange2, SpanList2 vAllElements, float fZoomFactor, bool isPrinting)
        {
            if (sheetView == null)
            {
                sheetView = GetSheetView();
            }
            // Nothing is drawn when the sheet has no validations object or its list of marked
            // cells is empty.
            if (sheetView == null || sheetView.ValidationsInternal == null || sheetView.ValidationsInternal._c == 0)
            {
                return;
            }

            int viewportRow = GetViewportBottomRow(i32Row);
            int viewportRow2 = GetViewportTopRow(i32Row);
            int viewportColumn = GetViewportLeftColumn(i32Col);
            int viewportColumn2 = GetViewportRightColumn(i32Col);

            GraphicsState oldState = g.Save();
            g.SmoothingMode = SmoothingMode.HighQuality;
            // Markers turn gray when bCancelMode is set and the print settings do not show color;
            // otherwise they are red.
            bool flag2 = bCancelMode && (!sheetView.PrintInfo.ShowColor);

            Color color = flag2 ? ElementWindowless.ToGrayscale(Color.Red) : Color.Red;
            // Pen width and ellipse padding scale with zoom. At zoom 2 the pen is 5 wide and each
            // cell is padded by 8 horizontally and 4 vertically.
            Pen pen = new Pen(color, 2.5f * fZoomFactor);
            pen.DashStyle = DashStyle.Solid;

            int count = sheetView.ValidationsInternal._c;
            GrapeCity.Spreadsheet.CellReference[] cells = sheetView.ValidationsInternal._b;
            for (int i = 0; i < count; i++)
            {
                GrapeCity.CalcEngine.CellReference cell = (GrapeCity.CalcEngine.CellReference)cells[i];
                int r = cell.Row, c = cell.Column;
                // While printing, a cell outside the printed viewport is still circled when the
                // span containing it overlaps the viewport. Cells with no span, and spans lying
                // fully outside, are skipped.
                if (isPrinting)
                {
                    if (r < viewportRow2 || r > viewportRow
                        || c < viewportColumn || c > viewportColumn2)
                    {
                        //spanning cell
                        CellRange range = sheetView.GetSpanCell(r, c);
                        //skip the invalid validations, which is (-1,-1)
                        if (range == null)
                        {
                            continue;
                        }
                        int spanRow = range.Row;
                        int spanRow2 = range.Row + range.RowCount - 1;
                        int spanColumn = range.Column;
                        int spanColumn2 = range.Column + range.ColumnCount - 1;
                        if (spanRow > viewportRow
                            || spanRow2 < viewportRow2
                            || spanColumn2 < viewportColumn
                            || spanColumn > viewportColumn2)
                        {
                            continue;
                        }
                    }
                }

                // View indexes are mapped to model indexes. With a targeted, mapped group style
                // model, rows that map to -1 or -2 are skipped, so their markers are not drawn.
                var mr = sheetView.HasMappedRow ? sheetView.GetModelRowFromViewRow(r) : r;
                var mc = sheetView.HasMappedColumn ? sheetView.GetModelColumnFromViewColumn(c) : c;
                if (sheetView.StyleModel is GroupStyleModel)
                {
                    GroupStyleModel model = (GroupStyleModel)sheetView.StyleModel;
                    if (model.IsTargetted() && mr > -1)
                    {
                        if (model.IsMapped())
                        {
                            mr = ((IMapperSupport)model).Mapper.GetIndex(mr);
                            if (mr == -1 || mr == -2)
                            {
                                continue;
                            }
                        }
                    }
                }

                int x, y, width, height;
                // A spanned cell takes its rectangle from the span found at (r, c). Otherwise the
                // row segment and column band found in the layout lists give position and size,
                // and cells missing from the layout are skipped.
                var data2 = vAllElements.FindFirstSpan(r, c);
                if (data2 != null)
                {
                    x = data2.p_l;
                    y = data2.p_m;
                    width = data2.p_p;
                    height = data2.p_q;
                }
                else
                {
                    var viewAllRowRange = vAllRange.FindSegment(r);
                    var viewAllColumnRange = vAllRange2.FindByIndex(c);
                    if (viewAllRowRange == null || viewAllColumnRange == null)
                    {
                        continue;
                    }
                    x = viewAllColumnRange.Start;
                    y = viewAllRowRange.Origin;
                    width = viewAllColumnRange.Size;
                    height = viewAllRowRange.Size;
                }

                var rect = new Rectangle(x, y, width, height);
                // The ellipse is drawn around a box grown beyond the cell, so the circle does not
                // hide the cell's content.
                rect.Inflate(DoubleMath.CeilToInt(4f * fZoomFactor), DoubleMath.CeilToInt(2f * fZoomFactor));

                g.DrawEllipse(pen, rect);
            }

            // The pen is disposed here and the graphics state restored, so SmoothingMode does not
            // leak to the caller.
            pen.Dispose();
            g.Restore(oldState);
        }

        private bool HasActiveValidations(SheetView view)
        {
            // All five conditions must hold: this is the active workbook, the view exists, it has
            // at least one validation, and it is not in ReadOnly operation mode.
            return this == this.GetActiveWorkbook() &&
                view != null &&
                view.ValidationsInternal != null &&
                view.ValidationsInternal.Count != 0 &&
                view.EffectiveOperationMode != FarPoint.Win.Spread.OperationMode.ReadOnly;
        }

        private void RefreshCameraShapes(SheetView sheetView)
        {
            if (this.HasActiveValidations(sheetView))
            {
                // Camera shapes are refreshed only when validations are active, so any pictures
                // they show of the sheet can pick up validation drawing.
                foreach (PSShape shape in sheetView.DrawingContainer.ContainedObjects)
                {
                    if (shape is SpreadCameraShape)
                    {
                        shape.Refresh();
                    }
                }
            }
        }

        private void PaintDropDownButton(Graphics g, bool blnColHeader, int i32RowHeader, int i32ColHeader, bool bPaintFocus, SheetView sheetView, SegmentList vAllRange, AxisBandList vAllRange2, SpanList2 vAllElements, float zoomFactor, Rectangle rectRange)
        {
            if (!HasActiveValidations(sheetView))
            {
                return;
            }

            int activeRowIndex = sheetView.ActiveRowIndex;
            int activeColIndex = sheetView.ActiveColumnIndex;
            // The active cell is mapped to model indexes the same way as in
            // PaintValidationMarkers. If a group model maps the row to -1 or -2, no button is
            // drawn.
            int modelRow = sheetView.HasMappedRow ? sheetView.GetModelRowFromViewRow(activeRowIndex) : activeRowIndex;
            int modelColumn = sheetView.HasMappedColumn ? sheetView.GetModelColumnFromViewColumn(activeColIndex) : activeColIndex;
            if (sheetView.StyleModel is GroupStyleModel)
            {
                GroupStyleModel model = (GroupStyleModel)sheetView.StyleModel;
                if (model.IsTargetted() && modelRow > -1)
                {
                    if (model.IsMapped())
                    {
                        modelRow = ((IMapperSupport)model).Mapper.GetIndex(modelRow);
                        if (modelRow == -1 || modelRow == -2)
                        {
                            return;
                        }
                    }
                }
            }

            // Only the first condition found for the active cell is checked. It must belong to a
            // list validation with in-cell dropdown enabled.
            var conditions = sheetView.Validations.DumpConditions(modelRow, modelColumn, modelRow, modelColumn);
            if (conditions.Length == 0)
            {
                return;
            }
            var condition = conditions[0];
            var validation = condition.Container as BuiltInDataValidation;
            if (validation == null || validation.Type != DataValidationType.List || !validation.InCellDropdown)
            {
                return;
            }
            GrapeCity.Spreadsheet.Reference validationRange = new GrapeCity.Spreadsheet.Reference(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
            // The active cell must lie inside the Reference built from the first and last indexes
            // of the two layout lists, which ties the button to what this paint pass laid out.
            if (vAllRange.Count > 0 && vAllRange2.Count > 0)
            {
                int limitTopRow = vAllRange2 != null && vAllRange2.Count > 0 ? vAllRange2[0].Index : 0;
                int limitBottomRow = vAllRange2 != null && vAllRange2.Count > 0 ? vAllRange2[vAllRange2.Count - 1].Index : 0;

                int limitLeftColumn = vAllRange != null && vAllRange.Count > 0 ? vAllRange[0].Index : 0;
                int limitRightColumn = vAllRange != null && vAllRange.Count > 0 ? vAllRange[vAllRange.Count - 1].Index : 0;

                GrapeCity.Spreadsheet.Reference limitRange = new GrapeCity.Spreadsheet.Reference(limitLeftColumn, limitTopRow, limitRightColumn, limitBottomRow);

                if (limitRange.Contains(validationRange.Row, validationRange.Column))
                {
                    Rectangle rectDropdownButtonRect = Rectangle.Empty;

                    // In header mode the cell's corner on the button side is checked: bottom-left
                    // in right-to-left layout, bottom-right otherwise. The check uses the range
                    // inflated by 2. If the corner is outside and the earlier button bounds are
                    // empty or do not touch the range, painting stops. The inflate is undone
                    // afterwards because rectRange is also used as the clip.
                    if (blnColHeader)
                    {
                        rectDropdownButtonRect = this.GetReferenceRectangle(i32RowHeader, i32ColHeader, validationRange);

                        if (this.spreadControl.RightToLeft == RightToLeft.Yes)
                        {
                            rectRange.Inflate(2, 2);
                            if (!rectRange.Contains(rectDropdownButtonRect.Left, rectDropdownButtonRect.Bottom))
                            {
                                if (this.DropDownButton.Bounds2.IsEmpty || (!this.DropDownButton.Bounds2.IntersectsWith(rectRange)))
                                {
                                    return;
                                }
                            }
                            rectRange.Inflate(-2, -2);
                        }
                        else
                        {
                            rectRange.Inflate(2, 2);
                            if (!rectRange.Contains(rectDropdownButtonRect.Right, rectDropdownButtonRect.Bottom))
                            {
                                if (this.DropDownButton.Bounds2.IsEmpty || (!this.DropDownButton.Bounds2.IntersectsWith(rectRange)))
                                {
                                    return;
                                }
                            }
                            rectRange.Inflate(-2, -2);
                        }
                    }
                    else
                    {
                        // In cell mode the cell's rectangle comes from its span when it has one,
                        // or otherwise from its row segment and column band.
                        CellSpan layoutViewport = vAllElements.FindFirstSpan(activeRowIndex, activeColIndex);
                        if (layoutViewport != null)
                        {
                            rectDropdownButtonRect.X = layoutViewport.p_l;
                            rectDropdownButtonRect.Y = layoutViewport.p_m;
                            rectDropdownButtonRect.Width = layoutViewport.p_p;
                            rectDropdownButtonRect.Height = layoutViewport.p_q;
                        }
                        else
                        {
                            SheetSegment layoutViewportFP = vAllRange.FindSegment(activeRowIndex);
                            AxisBand growableRangeFP = vAllRange2.FindByIndex(activeColIndex);
                            rectDropdownButtonRect.X = growableRangeFP.Start;
                            rectDropdownButtonRect.Y = layoutViewportFP.Origin;
                            rectDropdownButtonRect.Width = growableRangeFP.Size;
                            rectDropdownButtonRect.Height = layoutViewportFP.Size;
                        }
                    }

                    int nColumnViewport = this.GetColumnPaneCount();

                    if (rectDropdownButtonRect.Width > 1 && rectDropdownButtonRect.Height > 1)
                    {
                        // The button is 17 pixels wide at zoom 1 and no taller than the cell
                        // height minus 2. At zoom 1.5 the width is 25, and a 20-pixel cell gives a
                        // height of 18.
                        int cxCombo = (int)(17.0f * zoomFactor);
                        int dy = Math.Min(rectDropdownButtonRect.Height - 2, cxCombo);
                        // The value passed to DropDownButtonInfo is true when the active cell is
                        // locked and the sheet is protected.
                        bool blnAllowEdit = sheetView.IsCellLocked(activeRowIndex, activeColIndex) && sheetView.Protect;
                        // At a pane or sheet edge there is no room outside the cell, so the button
                        // sits inside the cell's right edge (left edge in right-to-left layout).
                        // The edge cases are the last visible column of the frozen pane, the last
                        // column before the trailing frozen columns in the last scrollable pane,
                        // and the sheet's last column in the trailing pane.
                        if ((i32ColHeader == -1 && activeColIndex == vAllRange2.FindPreviousVisible(limitBottomRow).Index) ||
                            ((i32ColHeader == nColumnViewport - 1 && activeColIndex == (sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount - 1)) ||
                             (i32ColHeader == nColumnViewport && activeColIndex == (sheetView.ColumnCount - 1))))
                        {
                            if (this.spreadControl.RightToLeft == RightToLeft.Yes)
                            {
                                this.DropDownButton = new DropDownButtonInfo(new Rectangle(rectDropdownButtonRect.X, rectDropdownButtonRect.Y + rectDropdownButtonRect.Height - dy - 2, cxCombo, dy), blnAllowEdit);
                            }
                            else
                            {
                                this.DropDownButton = new DropDownButtonInfo(new Rectangle(rectDropdownButtonRect.X + rectDropdownButtonRect.Width - cxCombo, rectDropdownButtonRect.Y + rectDropdownButtonRect.Height - dy - 2, cxCombo, dy), blnAllowEdit);
                            }
                        }
                        else
                        {
                            // Elsewhere the button sits just outside the cell, starting at its
                            // right edge (ending at its left edge in right-to-left layout). In
                            // both placements it is bottom-aligned with a 2-pixel gap.
                            if (this.spreadControl.RightToLeft == RightToLeft.Yes)
                            {
                                this.DropDownButton = new DropDownButtonInfo(new Rectangle(rectDropdownButtonRect.X - cxCombo, rectDropdownButtonRect.Y + rectDropdownButtonRect.Height - dy - 2, cxCombo, dy), blnAllowEdit);
                            }
                            else
                            {
                                this.DropDownButton = new DropDownButtonInfo(new Rectangle(rectDropdownButtonRect.X + rectDropdownButtonRect.Width, rectDropdownButtonRect.Y + rectDropdownButtonRect.Height - dy - 2, cxCombo, dy), blnAllowEdit);
                            }
                        }

                        // Buttons 2 pixels high or less are stored but not drawn. In header mode
                        // drawing is clipped to rectRange, and the saved state is restored
                        // afterwards.
                        if (this.DropDownButton.Bounds2.Height > 2)
                        {
                            GraphicsState state = null;

                            if (blnColHeader)
                            {
                                state = g.Save();
                                g.SetClip(rectRange, CombineMode.Replace);
                            }

                            // The visual-style combo button is used when the platform supports it;
                            // otherwise the classic ControlPaint button is drawn.
                            if (ComboBoxRenderer.IsSupported)
                            {
                                ComboBoxRenderer.DrawDropDownButton(g, this.DropDownButton.Bounds2, System.Windows.Forms.VisualStyles.ComboBoxState.Normal);
                            }
                            else
                            {
                                ControlPaint.DrawComboButton(g, this.DropDownButton.Bounds2, ButtonState.Normal);
                            }

                            if (blnColHeader)
                            {
                                g.Restore(state);
                            }
                        }
                    }
                }
            }
        }

        private bool CanPaintNote(SheetView view)
        {
            // Every condition must hold: no pending sheet switch, no suppression, no modeless form
            // showing, and no clipboard, resize or edit in progress. A valid active cell and no
            // active windowless object are needed, and the calc engine must have dependency
            // tracing enabled. The sheet must have no selected drawings, no protection, no formula
            // display, and no group data model. No other sheet view may be in edit.
            if ((view != this.pendingSheet && !this.spreadControl.p_o
                && !this.SuppressNoteIndicator && !this.IsModelessFormShowing && !isClipboardBusy && !isResizing && !EditMode
                && view.ActiveRowIndex >= 0 && view.ActiveColumnIndex >= 0
                && this.spreadControl.ActiveWindowlessObject == null
                && ((this.spreadControl.Workbook.WorkbookSet.CalculationEngine.CalcFeatures & GrapeCity.CalcEngine.CalcFeatures.DependencyTracing)
                != GrapeCity.CalcEngine.CalcFeatures.None)
                && !((GrapeCity.Spreadsheet.Worksheet)view.Worksheet).Drawing.ContainsSelectedDrawingObjects
                && !view.Protect && !((GrapeCity.Spreadsheet.Worksheet)view.Worksheet).View.DisplayFormulas
                && !(view.DataModel is IGroupSupport)) && (EditingSheetViewIndex == -1 || EditingSheetView == view))
            {
                // Even when all checks pass, a visible modeless form still blocks the note.
                return ModelessForm == null || !ModelessForm.Visible;
            }
            return false;
        }

        /// <summary>
        /// Gives -1 for a leading frozen row, 1 for a trailing frozen row and 0 for a scrollable
        /// row. With FrozenRowCount 2, RowCount 10 and one trailing row, rows 0 and 1 give -1, row
        /// 9 gives 1, and row 5 gives 0.
        /// </summary>
        internal int GetRowPosition(SheetView view, int i)
        {
            if (i < view.FrozenRowCount)
            {
                return -1;
            }
            if (i >= view.RowCount - view.FrozenTrailingRowCount)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Column form of GetRowPosition: -1 for leading frozen, 1 for trailing frozen, 0 for
        /// scrollable. The leading test comes first, so a column counted by both frozen ranges
        /// gives -1.
        /// </summary>
        internal int GetColumnPosition(SheetView view, int j)
        {
            if (j < view.FrozenColumnCount)
            {
                return -1;
            }
            if (j >= view.ColumnCount - view.FrozenTrailingColumnCount)
            {
                return 1;
            }
            return 0;
        }
    }
}
