/*
 * Works out where selection and validation visuals go across the frozen and scrolling viewport
 * panes, then paints them. It also finds the first or last visible row or column inside a range.
 * The rectangle helpers turn a cell range into pixel rectangles: they walk a span of pane indices,
 * intersect the range with each pane's visible cells, and merge the pieces into one union. Pane
 * index -1 stands for the frozen leading pane, and the pane count stands for the trailing frozen
 * pane. The painting methods use these rectangles to draw touch grippers, the data validation
 * prompt note and red ellipses around invalid cells. Each painter wraps its drawing in Graphics
 * Save/Restore or disposes its pens and brushes.
 */
namespace FarPoint.Win.Spread
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Runtime.Serialization;
    using FarPoint.Win.Spread.CellType;
    using FarPoint.Win.Spread.DrawingSpace;
    using FarPoint.Win.Spread.Model;
    using Reference = GrapeCity.Spreadsheet.Reference;

    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        /// <summary>
        /// Draws the touch grippers for one selection rectangle, choosing handles by selection
        /// kind. A cell range gets a top-left handle (slot 0) when showLeft and showTop are both
        /// set, and a bottom-right handle (slot 1) when showRight and showBottom are both set. A
        /// whole-column selection (row == -1) gets slots 4 and 5, from showLeft and showRight. A
        /// whole-row selection (column == -1), or any selection in ExtendedSelect mode, gets slots
        /// 2 and 3, from showTop and showBottom. Each handle is painted by an
        /// IFocusIndicatorRenderer2 focus renderer when one is set, otherwise by DrawTouchGripper.
        /// </summary>
        private void PaintSelectionGrippers(
            Graphics graphics,
            int x,
            int y,
            int width,
            int height,
            int row,
            int column,
            bool showLeft,
            bool showTop,
            bool showRight,
            bool showBottom)
        {
            Rectangle rectangle = new Rectangle(x, y, width, height);

            // The visibility test uses a copy grown by 8 pixels on every side, because grippers
            // straddle the selection edge. For a zero-width selection at x=100, the test covers x
            // 92 to 108, so a handle still counts as visible when the line itself is clipped out.
            Rectangle rect = rectangle;
            rect.Inflate(8, 8);
            if (!graphics.IsVisible(rect))
            {
                return;
            }
            SheetView activeSheetInternal = this.GetSheetView();
            bool flag = this.IsRightToLeftLayout();
            Rectangle[] rectangleArray = new Rectangle[6];
            // ComputeGripperBounds fills all six slots, and the branches below read them purely by
            // index. Their meaning as handle positions therefore depends on the order that method
            // writes them in.
            this.ComputeGripperBounds(rectangle, ref rectangleArray);
            Rectangle rectangle2 = rectangleArray[0];
            Rectangle rectangle4 = rectangleArray[1];
            IFocusIndicatorRenderer2 focusIndicatorRenderer2 = FocusRenderer as IFocusIndicatorRenderer2;
            // The cell branch needs both indices to be real (not -1) and the Cells flag present in
            // SelectionBlockOptionsInternal. A cell range with the Cells flag cleared drops to the
            // checks below instead.
            if (row != -1 && column != -1 && (this.SelectionBlockOptionsInternal & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells)
            {
                if (showLeft & showTop)
                {
                    if (focusIndicatorRenderer2 != null)
                    {
                        focusIndicatorRenderer2.PaintTouchGripper(graphics, rectangle2, TouchSelectionGripperThickness, TouchSelectionGripperBackColor, TouchSelectionGripperLineColor);
                    }
                    else
                    {
                        this.DrawTouchGripper(graphics, rectangle2);
                    }
                }
                if (showRight & showBottom)
                {
                    if (focusIndicatorRenderer2 != null)
                    {
                        focusIndicatorRenderer2.PaintTouchGripper(graphics, rectangle4, TouchSelectionGripperThickness, TouchSelectionGripperBackColor, TouchSelectionGripperLineColor);
                    }
                    else
                    {
                        this.DrawTouchGripper(graphics, rectangle4);
                    }
                    return;
                }
            }
            else
            {
                // Reached when the range is not a cell range, or cell blocks are not enabled. A
                // whole-column range takes this branch only when the Columns flag is set.
                if (row == -1 && (this.SelectionBlockOptionsInternal & SelectionBlockOptions.Columns) == SelectionBlockOptions.Columns)
                {
                    if (showLeft)
                    {
                        if (focusIndicatorRenderer2 != null)
                        {
                            focusIndicatorRenderer2.PaintTouchGripper(graphics, rectangleArray[4], TouchSelectionGripperThickness, TouchSelectionGripperBackColor, TouchSelectionGripperLineColor);
                        }
                        else
                        {
                            this.DrawTouchGripper(graphics, rectangleArray[4]);
                        }
                    }
                    if (showRight)
                    {
                        if (focusIndicatorRenderer2 != null)
                        {
                            focusIndicatorRenderer2.PaintTouchGripper(graphics, rectangleArray[5], TouchSelectionGripperThickness, TouchSelectionGripperBackColor, TouchSelectionGripperLineColor);
                        }
                        else
                        {
                            this.DrawTouchGripper(graphics, rectangleArray[5]);
                        }
                        return;
                    }
                }
                else
                {
                    // Falls through to the top/bottom handles for a whole-row range with the Rows
                    // flag, or for any range while the sheet is in ExtendedSelect mode. Every
                    // other combination paints nothing.
                    if (!((column == -1 && (this.SelectionBlockOptionsInternal & SelectionBlockOptions.Rows) == SelectionBlockOptions.Rows) || activeSheetInternal.OperationModeInternal == OperationMode.ExtendedSelect))
                    {
                        return;
                    }
                    if (showTop)
                    {
                        if (focusIndicatorRenderer2 != null)
                        {
                            focusIndicatorRenderer2.PaintTouchGripper(graphics, rectangleArray[2], TouchSelectionGripperThickness, TouchSelectionGripperBackColor, TouchSelectionGripperLineColor);
                        }
                        else
                        {
                            this.DrawTouchGripper(graphics, rectangleArray[2]);
                        }
                    }
                    if (showBottom)
                    {
                        if (focusIndicatorRenderer2 != null)
                        {
                            focusIndicatorRenderer2.PaintTouchGripper(graphics, rectangleArray[3], TouchSelectionGripperThickness, TouchSelectionGripperBackColor, TouchSelectionGripperLineColor);
                            return;
                        }
                        this.DrawTouchGripper(graphics, rectangleArray[3]);
                    }
                }
            }
        }

        /// <summary>
        /// Fallback painter used when no IFocusIndicatorRenderer2 is available: it draws a ring,
        /// then a filled disc inside it. A thickness of 0 becomes 2, an empty line color becomes
        /// black, and an empty back color becomes white.
        /// </summary>
        private void DrawTouchGripper(
            Graphics graphics,
            Rectangle bounds)
        {
            int thickness = TouchSelectionGripperThickness;

            if (thickness == 0)
            {
                thickness = 2;
            }
            Color gripperLineColor = TouchSelectionGripperLineColor;
            if (gripperLineColor.IsEmpty)
            {
                gripperLineColor = Color.Black;
            }
            Color color = TouchSelectionGripperBackColor;
            if (color.IsEmpty)
            {
                color = Color.White;
            }

            // A negative thickness skips the ring entirely, and the fill then covers the full
            // bounds.
            if (thickness > 0)
            {
                // The ring is pulled in by half the pen width so its stroke, which is centred on
                // the ellipse path, stays inside the given bounds. For 16x16 bounds and thickness
                // 2, the ring is drawn on a 14x14 ellipse and the fill on 12x12. Integer division
                // turns thickness 3 into a shrink of 1 per side.
                bounds.Inflate(-thickness / 2, -thickness / 2);
                using (Pen pen = new Pen(gripperLineColor, (float)thickness))
                {
                    graphics.DrawEllipse(pen, bounds);

                }
                bounds.Inflate(-thickness / 2, -thickness / 2);
            }
            using (Brush brush = new SolidBrush(color))
            {
                graphics.FillEllipse(brush, bounds);
            }
        }

        /// <summary>
        /// Widens a one-pane span for rows or columns so it also covers the frozen panes next to
        /// the active pane. start and end both begin at the active pane index, and num2 is the pane
        /// count for that dimension. Traces with 3 panes: active 0 gives -1..0, active 1 stays
        /// 1..1, active 2 gives 2..3. With 1 pane: active -1 gives -1..1, active 0 gives -1..1,
        /// active 1 gives -1..1.
        /// </summary>
        private void ComputeGripperSpan(
            bool forRows,
            ref int start,
            ref int end)
        {
            GridLayout2 layout = this.GetViewportLayout(1 != 0);
            int num = forRows ? this.GetActiveRowPaneIndex() : this.GetActiveColumnPaneIndex();
            int num2 = forRows ? layout.RowCount : layout.ColumnCount;
            start = num;
            end = num;
            // For the leading frozen pane (-1), the span reaches pane 0. When the layout has a
            // single pane (-1 + 2 == 1), it reaches the trailing index (the count) instead.
            if (num == -1)
            {
                if (num + 2 == num2)
                {
                    end = num2;
                    return;
                }
                end = 0;
                return;
            }
            if (num == 0)
            {
                start = -1;
                if (num + 1 == num2)
                {
                    end = num2;
                    return;
                }
            }
            else
            {
                // The last scrolling pane pulls in the trailing frozen pane, whose index equals
                // the count.
                if (num == num2 - 1)
                {
                    end = num2;
                    return;
                }
                // The active index can equal the count; with a single scrolling pane (index 1,
                // count 1), the span also starts at the leading frozen pane.
                if (num == num2 && num - 1 == 0)
                {
                    start = -1;
                }
            }
        }

        /// <summary>
        /// Steps a pane index back from the trailing frozen pane (index == count) to the last
        /// scrolling pane. This happens only when trailing frozen columns or rows exist, are not
        /// stuck to the edge, and that scrolling pane already shows cells from the trailing block.
        /// Example: ColumnCount 20 and FrozenTrailingColumnCount 2 give threshold 18; if pane
        /// count-1 ends at column 18 or later, columnPane drops by one.
        /// </summary>
        private void TrimFrozenTrailingCells(
            SheetView sheet,
            ref int rowPane,
            ref int columnPane)
        {
            GridLayout2 layout = this.GetViewportLayout(1 != 0);
            if (sheet.FrozenTrailingColumnCount > 0 && !sheet.IsTrailingColumnStickToEdge() && columnPane == layout.ColumnCount)
            {
                ColumnSegmentList columns = this.GetColumnPane(columnPane - 1, 1 != 0);
                if (columns != null && columns.Count > 0 && columns[columns.Count - 1].Index >= sheet.ColumnCount - sheet.FrozenTrailingColumnCount)
                {
                    columnPane--;
                }
            }
            if (sheet.FrozenTrailingRowCount > 0 && !sheet.IsTrailingRowStickToEdge() && rowPane == layout.RowCount)
            {
                // Rows are tested with the segment Origin, while columns use Index; both are
                // compared against the first trailing index.
                RowSegmentList rows = this.GetRowPane(rowPane - 1, 1 != 0);
                if (rows != null && rows.Count > 0 && rows[rows.Count - 1].Origin >= sheet.RowCount - sheet.FrozenTrailingRowCount)
                {
                    rowPane--;
                }
            }
        }

        /// <summary>
        /// Returns the pixel rectangle for the range in one pane pair. It takes one of two paths
        /// depending on whether the range runs past the pane's bottom row. Returns Empty when no
        /// sheet view exists.
        /// </summary>
        private Rectangle GetCellRangeBounds(
            CellRange range,
            int rowPane,
            int columnPane,
            ref Rectangle clipBounds,
            bool includeSpan = true)
        {
            SheetView activeSheetInternal = this.GetSheetView();
            if (activeSheetInternal == null)
            {
                return Rectangle.Empty;
            }
            // The bottom row comes from the pane index as passed, before TrimFrozenTrailingCells
            // may move it. For the frozen leading pane it is capped at the last frozen row; for
            // example, FrozenRowCount 3 and bottom 10 give 2.
            int viewportBottomRow = GetViewportBottomRow(rowPane);
            if (rowPane == -1)
            {
                viewportBottomRow = Math.Min(activeSheetInternal.FrozenRowCount - 1, viewportBottomRow);
            }
            TrimFrozenTrailingCells(activeSheetInternal, ref rowPane, ref columnPane);
            Reference reference = new Reference(range.Row, range.Column, range.Row2, range.Column2);
            // Ranges that continue below the pane, including whole-column ranges on sheets with
            // rows past it, go through CalculateRangeRectangle with its last flag set. Ranges that
            // fit use GetReferenceRectangle.
            if ((range.Row == -1 && activeSheetInternal.RowCount - 1 > viewportBottomRow) || range.Row + range.RowCount - 1 > viewportBottomRow)
            {
                int num;
                int num2;
                bool flag;
                bool flag2;
                return this.CalculateRangeRectangle(rowPane, columnPane, reference, false, out num, out num2, out flag, out flag2, 1 != 0);
            }
            return this.GetReferenceRectangle(rowPane, columnPane, reference);
        }

        /// <summary>
        /// Builds one rectangle for a range by merging its pieces from every pane in a span chosen
        /// by range kind. It returns the unclipped union and writes the union of each piece clipped
        /// to its pane into clipBounds. Returns Empty when there is no sheet view, and also when a
        /// one-pixel-thin result belongs to a range that starts before the given pane's first
        /// visible row or column.
        /// </summary>
        private Rectangle GetSelectionBoundsUnion(
            CellRange range,
            int rowPane,
            int columnPane,
            bool forFocus,
            ref Rectangle clipBounds)
        {
            SheetView activeSheetInternal = this.GetSheetView();
            if (activeSheetInternal == null)
            {
                return Rectangle.Empty;
            }
            int num = this.GetActiveColumnPaneIndex();
            int num2 = this.GetActiveRowPaneIndex();
            Rectangle empty = Rectangle.Empty;
            GridLayout2 layout = this.GetViewportLayout(1 != 0);
            int num3 = rowPane;
            int num4 = rowPane;
            int num5 = columnPane;
            int num6 = columnPane;
            int frozenColumnCount = activeSheetInternal.FrozenColumnCount;
            int frozenRowCount = activeSheetInternal.FrozenRowCount;
            // Cell ranges and whole-sheet ranges (both indices -1) expand around the active row
            // and column panes through ComputeGripperSpan. Mixed cases are handled per axis below.
            if ((range.Row != -1 && range.Column != -1) || (range.Row == -1 && range.Column == -1))
            {
                num3 = num2;
                num4 = num2;
                num5 = num;
                num6 = num;
                this.ComputeGripperSpan(1 != 0, ref num3, ref num4);
                this.ComputeGripperSpan(0 != 0, ref num5, ref num6);
            }
            else
            {
                // For a whole-column range, the row span is the active row pane alone, moved back
                // to the last scrolling pane when the active one is the trailing pane. For
                // example, RowCount 2 with active pane 2 gives 1..1, and active -1 gives -1..0.
                // The column span starts from the columnPane argument. It adds the leading frozen
                // pane when the active column pane is 0 with frozen columns, and the trailing pane
                // when it is the last pane with trailing frozen columns.
                if (range.Row == -1)
                {
                    if (num2 == layout.RowCount)
                    {
                        num3 = layout.RowCount - 1;
                    }
                    else
                    {
                        num3 = num2;
                    }
                    num4 = Math.Max(0, num3);
                    if (num == 0 && frozenColumnCount > 0)
                    {
                        num5 = -1;
                    }
                    if (Math.Max(num, 0) == layout.ColumnCount - 1 && activeSheetInternal.FrozenTrailingColumnCount > 0)
                    {
                        num6 = layout.ColumnCount;
                    }
                }
                // Mirror of the whole-column case for a whole-row range: the column span follows
                // the active column pane, and the row span gains frozen leading or trailing panes.
                if (range.Column == -1)
                {
                    if (num == layout.ColumnCount)
                    {
                        num5 = layout.ColumnCount - 1;
                    }
                    else
                    {
                        num5 = num;
                    }
                    num6 = Math.Max(0, num5);
                    if (num2 == 0 && frozenRowCount > 0)
                    {
                        num3 = -1;
                    }
                    if (Math.Max(num2, 0) == layout.RowCount - 1 && activeSheetInternal.FrozenTrailingRowCount > 0)
                    {
                        num4 = layout.RowCount;
                    }
                }
            }
            GridLayout2 layout2 = this.GetViewportLayout(1 != 0);
            clipBounds = Rectangle.Empty;
            // These -1 to 0 substitutes are used only by the final thin-rectangle check, against
            // the first visible row and column of the passed panes.
            int row = (range.Row == -1) ? 0 : (range.Row);
            int column = (range.Column == -1) ? 0 : (range.Column);
            int viewportLeftColumn = this.GetViewportLeftColumn(columnPane);
            int viewportTopRow = this.GetViewportTopRow(rowPane);
            for (int i = num3; i <= num4; i++)
            {
                for (int j = num5; j <= num6; j++)
                {
                    int viewportLeftColumn2 = this.GetViewportLeftColumn(j);
                    int viewportRightColumn = this.GetViewportRightColumn(j);
                    int viewportTopRow2 = this.GetViewportTopRow(i);
                    int viewportBottomRow = this.GetViewportBottomRow(i);
                    // The pane's visible cell block, bounded by its first and last visible row and
                    // column; the range is tested against it.
                    Reference reference = new Reference(viewportTopRow2, viewportLeftColumn2, viewportBottomRow, viewportRightColumn);
                    Reference reference2 = new Reference(range.Row, range.Column, range.Row2, range.Column2);
                    // ExpandReference takes reference2 by ref and may change it before the
                    // intersection test and before the rectangle is computed.
                    activeSheetInternal.ExpandReference(ref reference2);
                    if (reference2.IsIntersected(ref reference))
                    {
                        if (i == -1)
                        {
                            // In the frozen leading row pane, the bottom row is capped at the last
                            // frozen row, the same way GetCellRangeBounds does it.
                            viewportBottomRow = Math.Min(frozenRowCount - 1, viewportBottomRow);
                        }
                        Rectangle rectangle3;
                        if ((range.Row == -1 && activeSheetInternal.RowCount - 1 > viewportBottomRow) || range.Row + range.RowCount - 1 > viewportBottomRow)
                        {
                            int num7;
                            int num8;
                            bool flag;
                            bool flag2;
                            rectangle3 = this.CalculateRangeRectangle(i, j, reference2, false, out num7, out num8, out flag, out flag2, 1 != 0);
                        }
                        else
                        {
                            rectangle3 = this.GetReferenceRectangle(i, j, reference2);
                        }
                        if (!(rectangle3 == Rectangle.Empty))
                        {
                            // Merge rule: the first piece is always kept, and any piece at least
                            // 2x2 is kept. A one-pixel-wide piece is kept only when it continues
                            // the running union down the same X. A one-pixel-high piece is kept
                            // only when it continues it across the same Y. Example: union
                            // (50,0,1,20) plus piece (50,20,1,30) passes (Bottom 20 >= Y 20, same
                            // X) and becomes (50,0,1,50). Other thin pieces are dropped.
                            if (empty == Rectangle.Empty || (rectangle3.Width > 1 && rectangle3.Height > 1) || (empty.Width == 1 && rectangle3.Width == 1 && empty.Bottom >= rectangle3.Y && empty.X == rectangle3.X) || (empty.Height == 1 && rectangle3.Height == 1 && empty.Y == rectangle3.Y && empty.Right >= rectangle3.X))
                            {
                                Rectangle rectangle4 = new Rectangle(layout2.GetColumnStart(j), layout2.GetRowStart(i), layout2.GetColumnSize(j), layout2.GetRowSize(i));
                                // In right-to-left layout, a one-pixel-wide piece is stretched to
                                // the full pane height.
                                if (rectangle3.Width == 1 && this.IsRightToLeftLayout() && rectangle4.Height != rectangle3.Height)
                                {
                                    rectangle3.Height = rectangle4.Height;
                                }
                                empty = ((empty == Rectangle.Empty) ? rectangle3 : Rectangle.Union(empty, rectangle3));
                                // clipBounds gets only the part of the piece inside the pane's
                                // layout rectangle, while the returned union keeps the whole
                                // piece.
                                Rectangle rectangle5 = new Rectangle(rectangle3.Location, rectangle3.Size);
                                rectangle5.Intersect(rectangle4);
                                clipBounds = ((clipBounds == Rectangle.Empty) ? rectangle5 : Rectangle.Union(clipBounds, rectangle5));
                            }
                        }
                    }
                }
            }
            // Example: a width-1 result for a range starting at column 2, when the given pane's
            // first visible column is 5, returns Empty instead of a line at the pane edge.
            if ((empty.Width == 1 && viewportLeftColumn > column) || (empty.Height == 1 && viewportTopRow > row))
            {
                return Rectangle.Empty;
            }
            return empty;
        }

        /// <summary>
        /// Clipped range rectangle used for selection drawing. With enhanced borders it grows one
        /// pixel up, and one pixel left in left-to-right layout only. For example, (10,20,30,40)
        /// becomes (9,19,31,41) left-to-right and (10,19,30,41) right-to-left. forFocus reaches
        /// GetRangeRectangle as its includeHidden argument.
        /// </summary>
        private Rectangle GetSelectionBounds(
            CellRange range,
            int rowPane,
            int columnPane,
            bool forFocus = false)
        {
            Rectangle rectangle = this.GetCellRangeRectangle(range, rowPane, columnPane, 1 != 0, forFocus);
            if (this.spreadControl.UsesEnhancedBorders())
            {
                rectangle.Y--;
                rectangle.Height++;
                if (!this.IsRightToLeftLayout())
                {
                    rectangle.X--;
                    rectangle.Width++;
                }
            }
            return rectangle;
        }

        /// <summary>
        /// Unpacks the CellRange corners for GetRangeRectangle; the fifth argument is handed on in
        /// the includeHidden position.
        /// </summary>
        internal Rectangle GetCellRangeRectangle(
            CellRange range,
            int rowViewportIndex,
            int columnViewportIndex,
            bool clip,
            bool forFocus = false)
        {
            return this.GetRangeRectangle(range.Row, range.Column, range.Row2, range.Column2, rowViewportIndex, columnViewportIndex, clip, forFocus);
        }

        /// <summary>
        /// Computes the rectangle for the reference row..row2, column..column2 by walking pairs of
        /// row and column panes and merging the per-pane pieces. The same thin-piece merge rule as
        /// GetSelectionBoundsUnion applies. When clip is set, the running union is cut to the union
        /// of the pane layout rectangles seen so far. Unless includeHidden is set, the reference is
        /// first trimmed to visible rows and columns, and Empty returns if none remain.
        /// </summary>
        internal Rectangle GetRangeRectangle(
            int row,
            int column,
            int row2,
            int column2,
            int rowPane,
            int columnPane,
            bool clip,
            bool includeHidden = false)
        {
            SheetView activeSheetInternal = this.GetSheetView();
            if (activeSheetInternal == null)
            {
                return Rectangle.Empty;
            }
            Rectangle empty = Rectangle.Empty;
            GridLayout2 layout = this.GetViewportLayout(1 != 0);
            int num = rowPane;
            int num2 = rowPane;
            int num3 = columnPane;
            int num4 = columnPane;
            // The layout's ColumnBands array is held in rows and RowBands in columns; the pinned
            // checks below use rows for the row axis and columns for the column axis.
            int[] rows = layout.ColumnBands;
            int[] columns = layout.RowBands;
            bool flag = this.IsPinnedRowAvailable();
            bool flag2 = this.IsPinnedColumnAvailable();
            // The pane span stays at the given panes only when both indices are real and
            // TryBuildSelectionRanges succeeds. Otherwise it is widened below to include
            // neighbouring frozen panes.
            bool flag3 = row != -1 && column != -1 && TryBuildSelectionRanges(activeSheetInternal, row, column, row2, column2, out List<CellRange> list, rows, columns);

            if (flag3 == false)
            {
                // A single pane in a dimension covers -1 through the count. Otherwise pane 0 adds
                // the leading frozen pane and the last pane adds the trailing one. For example,
                // RowCount 3 with rowPane 0 gives -1..0, and rowPane 2 gives 2..3. An end of -1 is
                // moved to 0 so a leading frozen pane still reaches the first scrolling pane.
                if (layout.RowCount == 1)
                {
                    num = -1;
                    num2 = layout.RowCount;
                }
                else
                {
                    if (num == 0)
                    {
                        num = -1;
                    }
                    if (num2 == layout.RowCount - 1)
                    {
                        num2 = layout.RowCount;
                    }
                    else
                    {
                        if (num2 == -1)
                        {
                            num2 = 0;
                        }
                    }
                }
                if (layout.ColumnCount == 1)
                {
                    num3 = -1;
                    num4 = layout.ColumnCount;
                }
                else
                {
                    if (num3 == 0)
                    {
                        num3 = -1;
                    }
                    if (num4 == layout.ColumnCount - 1)
                    {
                        num4 = layout.ColumnCount;
                    }
                    else
                    {
                        if (num4 == -1)
                        {
                            num4 = 0;
                        }
                    }
                }
            }
            Rectangle rectangle;

            rectangle = Rectangle.Empty;
            Reference reference = new Reference(row, column, row2, column2);
            activeSheetInternal.ExpandReference(ref reference);
            if (!includeHidden)
            {
                // The four helper results replace the reference corners. When top passes bottom or
                // left passes right, no visible cell remains and Empty returns before any pane is
                // visited.
                int top = FindVisibleRow(reference.Row, false);
                int bottom = FindPreviousVisibleRow(reference.Row2, false);
                int left = GetVisibleColumn(reference.Column, false, false);
                int right = FindPreviousVisibleColumn(reference.Column2, false, false);
                if (top > bottom || left > right)
                {
                    return Rectangle.Empty;
                }
                else
                {
                    reference = new Reference(top, left, bottom, right);
                }
            }
            for (int i = num; i <= num2; i++)
            {
                RowSegmentList rowSegments = this.GetRowPane(i, 1 != 0);
                // A pane with no row segments, or below with no column segments, has nothing on
                // screen and adds neither a piece nor clip area.
                if (rowSegments.Count != 0)
                {
                    int firstRow = rowSegments[0].Origin;
                    int lastRow = rowSegments[rowSegments.Count - 1].Origin;
                    for (int j = num3; j <= num4; j++)
                    {
                        ColumnSegmentList columnSegments = this.GetColumnPane(j, 1 != 0);
                        if (columnSegments.Count != 0)
                        {
                            int firstColumn = columnSegments[0].Index;
                            int lastColumn = columnSegments[columnSegments.Count - 1].Index;
                            Reference reference2 = new Reference(firstRow, firstColumn, lastRow, lastColumn);
                            bool flag4;
                            // With pinned rows or columns, intersection is decided per axis. A
                            // whole-column range (row == -1) always passes the row test. The
                            // frozen leading pane needs the range to start in the frozen rows or
                            // to touch a pinned band. A scrolling pane needs the range to reach
                            // past the frozen rows, not be a pinned pair, and overlap the pane's
                            // row span. Without pinning, a plain reference intersection is used.
                            if (flag || flag2)
                            {
                                if (row == -1)
                                {
                                    flag4 = true;
                                }
                                else
                                {
                                    if (flag)
                                    {
                                        if (i == -1)
                                        {
                                            flag4 = (reference.Row < activeSheetInternal.FrozenRowCount || RangeIntersectsPinned(reference.Row, reference.Row2, rows));
                                        }
                                        else
                                        {
                                            flag4 = (reference.Row2 >= activeSheetInternal.FrozenRowCount && !IsPinnedPair(reference.Row, reference.Row2, rows) && firstRow <= reference.Row2 && !(lastRow < reference.Row));
                                        }
                                    }
                                    else
                                    {
                                        flag4 = (firstRow <= reference.Row2 && !(lastRow < reference.Row));
                                    }
                                }
                                // The column test runs only when the row test passed and the range
                                // is not a whole row, so whole-row ranges pass on rows alone.
                                if (flag4 && column != -1)
                                {
                                    if (flag2)
                                    {
                                        if (j == -1)
                                        {
                                            flag4 = (reference.Column < activeSheetInternal.FrozenColumnCount || RangeIntersectsPinned(reference.Column, reference.Column2, columns));
                                        }
                                        else
                                        {
                                            flag4 = (reference.Column2 >= activeSheetInternal.FrozenColumnCount && !IsPinnedPair(reference.Column, reference.Column2, columns) && firstColumn <= reference.Column2 && !(lastColumn < reference.Column));
                                        }
                                    }
                                    else
                                    {
                                        flag4 = (firstColumn <= reference.Column2 && !(lastColumn < reference.Column));
                                    }
                                }
                            }
                            else
                            {
                                flag4 = reference.IsIntersected(ref reference2);
                            }
                            if (flag4)
                            {
                                // In the frozen leading row pane, the last usable row is capped at
                                // the last pinned band entry when pinned rows exist, otherwise at
                                // FrozenRowCount - 1. The check at the next step depends on this
                                // cap.
                                if (i == -1)
                                {
                                    if (flag)
                                    {
                                        lastRow = Math.Min(rows[rows.Length - 1], lastRow);
                                    }
                                    else
                                    {
                                        lastRow = Math.Min(activeSheetInternal.FrozenRowCount - 1, lastRow);
                                    }
                                }
                                Rectangle rectangle3;
                                bool knownWidth;
                                bool knownHeight;
                                // The last CalculateRangeRectangle argument is true when the range
                                // continues past the pane's last row, including whole-column
                                // ranges on sheets with more rows. Otherwise it is false.
                                if ((row == -1 && activeSheetInternal.RowCount - 1 > lastRow) || row2 > lastRow)
                                {
                                    int num5;
                                    int num6;
                                    rectangle3 = this.CalculateRangeRectangle(i, j, reference, false, out num5, out num6, out knownWidth, out knownHeight, 1 != 0);
                                }
                                else
                                {
                                    int num7;
                                    int num8;
                                    rectangle3 = this.CalculateRangeRectangle(i, j, reference, false, out num7, out num8, out knownWidth, out knownHeight, 0 != 0);
                                }
                                // When hidden cells are excluded, a one-pixel piece with a known
                                // width or height is discarded.
                                if (!includeHidden && (rectangle3.Width == 1 || rectangle3.Height == 1) && (knownWidth || knownHeight))
                                {
                                    rectangle3 = Rectangle.Empty;
                                }
                                int x = layout.GetColumnStart(j);
                                int y = layout.GetRowStart(i);
                                int width = layout.GetColumnSize(j);
                                int height = layout.GetRowSize(i);
                                Rectangle rectangle4 = new Rectangle(x, y, width, height);
                                // Only panes with positive size add to the clip area. In
                                // right-to-left layout, the pane rectangle is widened by one pixel
                                // when the piece's right edge runs past it.
                                if (rectangle4.Width > 0 && rectangle4.Height > 0)
                                {
                                    if (this.IsRightToLeftLayout() && rectangle4.Right < rectangle3.Right)
                                    {
                                        rectangle4.Width++;
                                    }
                                    rectangle = (rectangle.IsEmpty ? rectangle4 : Rectangle.Union(rectangle, rectangle4));
                                }
                                if (rectangle3 != Rectangle.Empty)
                                {
                                    if (empty == Rectangle.Empty || (rectangle3.Width > 1 && rectangle3.Height > 1) || (empty.Width == 1 && rectangle3.Width == 1 && empty.Bottom >= rectangle3.Y && empty.X == rectangle3.X) || (empty.Height == 1 && rectangle3.Height == 1 && empty.Y == rectangle3.Y && empty.Right >= rectangle3.X))
                                    {
                                        if (rectangle3.Width == 1 && this.IsRightToLeftLayout() && row == -1 && rectangle4.Height != rectangle3.Height)
                                        {
                                            rectangle3.Height = rectangle4.Height;
                                        }
                                        empty = (empty.IsEmpty ? rectangle3 : Rectangle.Union(empty, rectangle3));
                                        // Intersecting after every union keeps the result inside
                                        // the panes processed so far.
                                        if (clip)
                                        {
                                            empty.Intersect(rectangle);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return empty;
        }

        /// <summary>
        /// Returns the first column at or after index that is visible, scanning right within the
        /// range. For a cell range (Row != -1), a zero-width column also counts as hidden. Returns
        /// -1 when there is no sheet or column visibility information is unavailable.
        /// </summary>
        private int FindVisibleStartColumn(
            int index,
            CellRange range)
        {
            SheetView activeSheetInternal = this.GetSheetView();
            if (activeSheetInternal == null)
            {
                return -1;
            }
            if (!activeSheetInternal.IsColumnVisibleAvailable)
            {
                return -1;
            }
            int num = index;
            // Exclusive end of the scan; a whole-row range (Column == -1) scans to the sheet's
            // ColumnCount.
            int num2 = (range.Column == -1) ? activeSheetInternal.ColumnCount : (range.Column + range.ColumnCount);
            // The loop stops on the range's last column even if that column is hidden, so the
            // check below decides the result. Example: range columns 3..6 with 3 and 4 hidden,
            // starting at 3, returns 5.
            while (num >= range.Column && num < num2 - 1 && (!activeSheetInternal.GetColumnVisible(num) || (range.Row != -1 && activeSheetInternal.GetColumnWidth(num) == 0)))
            {
                num++;
            }
            // If the column it stopped on is still hidden, a cell range returns -2 and a
            // whole-column range returns its own start column. A whole-row range returns the
            // column it stopped on.
            if (!activeSheetInternal.GetColumnVisible(num) || (range.Row != -1 && activeSheetInternal.GetColumnWidth(num) == 0))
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
        /// Mirror of FindVisibleStartColumn that scans left from index toward the range's first
        /// column. Example: range columns 3..6 with 5 and 6 hidden, starting at 6, returns 4. The
        /// same -1, -2 and range.Column results apply.
        /// </summary>
        private int FindVisibleEndColumn(
            int index,
            CellRange range)
        {
            SheetView activeSheetInternal = this.GetSheetView();
            if (activeSheetInternal == null)
            {
                return -1;
            }
            if (!activeSheetInternal.IsColumnVisibleAvailable)
            {
                return -1;
            }
            int num = index;
            int num2 = (range.Column == -1) ? activeSheetInternal.ColumnCount : (range.Column + range.ColumnCount);
            // Stepping happens only while index lies inside the range's end; an index at or past
            // that end is checked as is.
            while (num > range.Column && num < num2 && (!activeSheetInternal.GetColumnVisible(num) || (range.Row != -1 && activeSheetInternal.GetColumnWidth(num) == 0)))
            {
                num--;
            }
            if (!activeSheetInternal.GetColumnVisible(num) || (range.Row != -1 && activeSheetInternal.GetColumnWidth(num) == 0))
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
        /// Scans upward from index to the last visible row in the range. For a cell range (Column
        /// != -1), a zero-height row also counts as hidden. Returns -1 without a sheet or row
        /// visibility information, and -2 when a cell range ends on a hidden row. A whole-row range
        /// returns range.Row.
        /// </summary>
        private int FindVisibleEndRow(
            int index,
            CellRange range)
        {
            SheetView activeSheetInternal = this.GetSheetView();
            if (activeSheetInternal == null)
            {
                return -1;
            }
            if (!activeSheetInternal.IsRowVisibleAvailable)
            {
                return -1;
            }
            int num = index;
            int num2 = (range.Row == -1) ? activeSheetInternal.RowCount : (range.Row + range.RowCount);
            while (num > range.Row && num < num2 && (!activeSheetInternal.GetRowVisible(num) || (range.Column != -1 && activeSheetInternal.GetRowHeight(num) == 0)))
            {
                num--;
            }
            if (!activeSheetInternal.GetRowVisible(num) || (range.Column != -1 && activeSheetInternal.GetRowHeight(num) == 0))
            {
                if (range.Row != -1 && range.Column != -1)
                {
                    num = -2;
                }
                if (range.Column == -1)
                {
                    num = range.Row;
                }
            }
            return num;
        }

        /// <summary>
        /// Scans downward from index to the first visible row in the range, stopping on the range's
        /// last row. Fallbacks mirror FindVisibleEndRow: -1 without visibility info, -2 for a cell
        /// range ending on a hidden row, and range.Row for a whole-row range.
        /// </summary>
        private int FindVisibleStartRow(
            int index,
            CellRange range)
        {
            SheetView activeSheetInternal = this.GetSheetView();
            if (activeSheetInternal == null)
            {
                return -1;
            }
            if (!activeSheetInternal.IsRowVisibleAvailable)
            {
                return -1;
            }
            int num = index;
            int num2 = (range.Row == -1) ? activeSheetInternal.RowCount : (range.Row + range.RowCount);
            bool flag = range.Row != -1 && range.Column != -1;
            while (num >= range.Row && num < num2 - 1 && (!activeSheetInternal.GetRowVisible(num) || (range.Column != -1 && activeSheetInternal.GetRowHeight(num) == 0)))
            {
                num++;
            }
            if (!activeSheetInternal.GetRowVisible(num) || (range.Column != -1 && activeSheetInternal.GetRowHeight(num) == 0))
            {
                if (range.Row != -1 && range.Column != -1)
                {
                    num = -2;
                }
                if (range.Column == -1)
                {
                    num = range.Row;
                }
            }
            return num;
        }

        /// <summary>
        /// Paints the data validation prompt note for the active sheet, creating it on first use.
        /// </summary>
        private void PaintValidationNote(
            Graphics graphics)
        {
            SheetView activeSheetInternal = this.GetSheetView();
            // Nothing is painted when this view is not the active workbook, there is no sheet, or
            // a different windowless object is active. The same applies when the enhanced shape
            // engine has selected drawing objects.
            if (this != this.GetActiveWorkbook() || activeSheetInternal == null || (this.Owner.ActiveWindowlessObject != null && (object)activeSheetInternal.dataValidationNote != (object)this.Owner.ActiveWindowlessObject) || (this.spreadControl.Features.EnhancedShapeEngine && ((GrapeCity.Spreadsheet.Worksheet)activeSheetInternal.Worksheet).Drawing.ContainsSelectedDrawingObjects))
            {
                return;
            }
            // The note is created lazily, and only for sheets that have validations. It is stored
            // on the sheet so later paints reuse it.
            if (activeSheetInternal.dataValidationNote == null)
            {
                DataValidationManager validationsInternal = activeSheetInternal.ValidationsInternal;
                if (validationsInternal != null && validationsInternal.Count != 0)
                {
                    activeSheetInternal.dataValidationNote = new DataValidationNote(activeSheetInternal);
                    activeSheetInternal.dataValidationNote.AttachOwner(this.Owner, 1 != 0, 1 != 0);
                }
            }
            if (activeSheetInternal.dataValidationNote == null || !activeSheetInternal.dataValidationNote.Visible)
            {
                return;
            }
            DataValidationNote note = activeSheetInternal.dataValidationNote;
            int activeRowIndex = activeSheetInternal.ActiveRowIndex;
            int activeColumnIndex = activeSheetInternal.ActiveColumnIndex;
            // Painting also needs prompt text, NeedPaintNote and a non-empty note rectangle.
            if (note != null && note.PromptText != null && note.NeedPaintNote)
            {
                Rectangle rectangle = note.Rectangle;
                if (rectangle == Rectangle.Empty)
                {
                    return;
                }
                GridLayout2 layout = this.GetRootWorkbook().GetViewportLayout(1 != 0);
                // The clip starts at the root workbook's viewport origin. Its width is reduced by
                // RowHeaderWidth and its height by RowHeaderHeight.
                Rectangle rect = new Rectangle(layout.ViewportX, layout.ViewportY, layout.ViewportWidth - layout.RowHeaderWidth, layout.ViewportHeight - layout.RowHeaderHeight);
                // Save/Restore keeps the clip set for the note from affecting later painting on
                // the same Graphics.
                GraphicsState state = graphics.Save();
                graphics.SetClip(rect);
                note.OnPaintBackground(graphics, rectangle);
                note.OnPaint(graphics, rectangle);
                graphics.Restore(state);
            }
        }

        /// <summary>
        /// Draws a red ellipse around each cell recorded in the sheet's validation cell reference
        /// list, using the pane's segments and cell layout for geometry. When printing without
        /// color, the red is turned to grayscale. The pen width scales with scale.
        /// </summary>
        private void PaintInvalidCellMarkers(
            Graphics graphics,
            int rowPane,
            int columnPane,
            bool printing,
            SheetView view,
            RowSegmentList rows,
            ColumnSegmentList columns,
            CellLayout cellLayout,
            float scale,
            bool clipToViewport)
        {
            if (view == null)
            {
                view = this.GetSheetView();
            }
            // Returns early when no view can be found or the validation manager holds no cell
            // references.
            if (view == null || view.ValidationsInternal == null || view.ValidationsInternal.cellReferenceCount == 0)
            {
                return;
            }
            int viewportBottomRow = this.GetViewportBottomRow(rowPane);
            int viewportTopRow = this.GetViewportTopRow(rowPane);
            int viewportLeftColumn = this.GetViewportLeftColumn(columnPane);
            int viewportRightColumn = this.GetViewportRightColumn(columnPane);
            GridLayout2 layout = this.GetViewportLayout(1 != 0);
            GraphicsState graphicsState = graphics.Save();
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            bool flag = printing && !view.PrintInfo.ShowColor;
            Color color = flag ? ElementWindowless.ToGrayscale(Color.Red) : Color.Red;
            Pen pen = new Pen(color, 2.5f * scale);
            pen.DashStyle = DashStyle.Solid;
            int count = view.ValidationsInternal.cellReferenceCount;
            GrapeCity.CalcEngine.CellReference[] references = view.ValidationsInternal.cellReferences;
            for (int index = 0; index < count; index++)
            {
                GrapeCity.CalcEngine.CellReference cellReference = (GrapeCity.CalcEngine.CellReference)references[index];
                int row = cellReference.Row;
                int column = cellReference.Column;
                // With clipToViewport, a cell outside the pane's visible rows and columns is still
                // drawn if it is part of a span that overlaps the pane. Cells outside the pane
                // that belong to no span are skipped.
                if (clipToViewport && (row < viewportTopRow || row > viewportBottomRow || column < viewportLeftColumn || column > viewportRightColumn))
                {
                    CellRange spanCell = view.GetSpanCell(row, column);
                    if (!(spanCell != null))
                    {
                        continue;
                    }
                    int row2 = spanCell.Row;
                    int val = spanCell.Row + spanCell.RowCount - 1;
                    int column2 = spanCell.Column;
                    int val2 = spanCell.Column + spanCell.ColumnCount - 1;
                    if (row2 > viewportBottomRow || val < viewportTopRow || val2 < viewportLeftColumn || column2 > viewportRightColumn)
                    {
                        continue;
                    }
                }
                // Row and column are mapped to model indices only when the view reports the
                // matching feature.
                int modelRowFromViewRow = view.HasHorizontalGridLines ? view.GetModelRowFromViewRow(row) : row;
                int modelColumn = view.HasColumnMapping ? view.GetModelColumnFromViewColumn(column) : column;
                if (view.StyleModel is FarPoint.Win.Spread.Model.GroupStyleModel)
                {
                    FarPoint.Win.Spread.Model.GroupStyleModel groupStyleModel = (FarPoint.Win.Spread.Model.GroupStyleModel)view.StyleModel;
                    // When a targeted, mapped GroupStyleModel maps the row to -1 or -2, the cell
                    // is skipped.
                    if (groupStyleModel.IsTargetted() && modelRowFromViewRow > -1 && groupStyleModel.IsMapped())
                    {
                        modelRowFromViewRow = ((IMapperSupport)groupStyleModel).Mapper.GetIndex(modelRowFromViewRow);
                        if (modelRowFromViewRow == -1 || modelRowFromViewRow == -2)
                        {
                            continue;
                        }
                    }
                }
                CellSpanInfo span = cellLayout.GetSpan(row, column);
                int x;
                int y;
                int width;
                int height;
                // When the cell layout reports a span for the cell, the span's view fields give
                // the rectangle. Otherwise the row band and column segment supply position and
                // size, and a cell missing from either list is skipped.
                if (span != null)
                {
                    x = span.ViewColumn;
                    y = span.ViewRow;
                    width = span.ViewColumnCount;
                    height = span.ViewRowCount;
                }
                else
                {
                    BandRange band = rows.GetSegment(row);
                    ColumnSegment segment = columns.GetSegment(column);
                    if (band == null || segment == null)
                    {
                        continue;
                    }
                    x = segment.Start;
                    y = band.Start;
                    width = segment.Width;
                    height = band.Count;
                }
                Rectangle rect = new Rectangle(x, y, width, height);
                // The ellipse is grown by 4*scale horizontally and 2*scale vertically, each
                // rounded by DoubleMath.CeilingRounded. At scale 1 the products are 4 and 2, so
                // the ring sits just outside the cell.
                rect.Inflate(DoubleMath.CeilingRounded(4f * scale), DoubleMath.CeilingRounded(2f * scale));
                graphics.DrawEllipse(pen, rect);
            }
            pen.Dispose();
            graphics.Restore(graphicsState);
        }

        /// <summary>
        /// True only for the active workbook, with a view that has at least one validation and is
        /// not in ReadOnly mode.
        /// </summary>
        private bool ShouldPaintValidation(SheetView view)
        {
            return this == this.GetActiveWorkbook() && view != null && view.ValidationsInternal != null && view.ValidationsInternal.Count != 0 && view.OperationModeInternal != OperationMode.ReadOnly;
        }

        /// <summary>
        /// When validation painting applies, refreshes every SpreadCameraShape in the view's
        /// drawing container. Other shape types are left alone.
        /// </summary>
        private void RefreshCameraShapes(SheetView view)
        {
            if (this.ShouldPaintValidation(view))
            {
                foreach (PSShape psshape in view.DrawingContainer.ContainedObjects)
                {
                    if (psshape is SpreadCameraShape)
                    {
                        psshape.Refresh();
                    }
                }
            }
        }
    }
}
