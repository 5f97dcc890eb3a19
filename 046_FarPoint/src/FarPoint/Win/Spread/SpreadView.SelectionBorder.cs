/*
 * Draws the touch selection grippers and the focus indicator for the active sheet, one viewport
 * pane at a time. PaintSelectionBorders clears the gripper fields, checks that nothing such as
 * editing or mouse capture blocks painting, gets the range from GetFocusCellRange, and calls
 * PaintCellSelectionBorder for each pane that range can reach. PaintCellSelectionBorder finds
 * whether the start or end corner of the range lies in that pane, clips around it, draws the
 * grippers, and records their rectangles, ranges and pane indices in instance fields.
 * PaintFocusIndicator separately decides whether the focus range is visible in one pane, adjusts
 * the clip, and hands off to PaintFocusIndicatorCell. PaintFocusIndicatorCell widens the clip by a
 * DPI-scaled border width at the viewport edges before calling the renderer. IsSelectionPaintable
 * gates both paths.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using FarPoint.Win.Spread.Model;
using Range = FarPoint.Win.Spread.Model.CellRange;

namespace FarPoint.Win.Spread
{
	public partial class SpreadView : ISerializable, IDisposable, global::IPageLayoutMetrics
	{
		/// <summary>
		/// Draws the start gripper at the range's top-left corner (top-right in right-to-left
		/// layout) and the end gripper at its bottom-right corner, but only where that corner falls
		/// in pane (row, column). Whole-column ranges get grippers on their side edges and
		/// whole-row ranges on their top and bottom edges. For a cell block it returns whether a
		/// gripper cell was found in this pane; the whole-row and whole-column branches reach the
		/// final return false.
		/// </summary>
		private bool PaintCellSelectionBorder(System.Drawing.Graphics graphics, int row, int column, Range range)
		{
			SheetView sheetView = GetSheetView();
			global::RowSegmentList rowSegments = this.GetRowPane(row, true);
			global::ColumnSegmentList columnSegments = this.GetColumnPane(column, true);
			// A pane with no row or no column segments gets nothing drawn, and the method returns
			// false.
			if (rowSegments.Count > 0 && columnSegments.Count > 0)
            {
                int firstColumn = (columnSegments != null && columnSegments.Count > 0) ? columnSegments[0].Index : 0;
                int lastColumn = (columnSegments != null && columnSegments.Count > 0) ? columnSegments[columnSegments.Count - 1].Index : 0;
                int firstRow = (rowSegments != null && rowSegments.Count > 0) ? rowSegments[0].Origin : 0;
                int lastRow = (rowSegments != null && rowSegments.Count > 0) ? rowSegments[rowSegments.Count - 1].Origin : 0;
                // paneRange spans the pane from its first to its last segment, using Index for
                // columns and Origin for rows. With row origins 10 to 24 and column indices 3 to
                // 8, it is Range(10, 3, 15, 6).
                Range paneRange = new Range(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1);
                int startRow = range.Row;
                int startColumn = range.Column;
                // The end indices are inclusive: Row 5 with RowCount 3 gives endRow 7.
                int endRow = range.Row + range.RowCount - 1;
                int endColumn = range.Column + range.ColumnCount - 1;
                // For a range of more than one row, the ends move to visible rows; single rows and
                // whole-column ranges (Row -1) keep their indices.
                if (range.Row != -1 && range.RowCount > 1)
                {
                    startRow = FindVisibleStartRow(startRow, range);
                    endRow = FindVisibleEndRow(endRow, range);
                }
                if (range.Column != -1 && range.ColumnCount > 1)
                {
                    startColumn = FindVisibleStartColumn(startColumn, range);
                    endColumn = FindVisibleEndColumn(endColumn, range);
                }
                bool paintRight = false;
                bool paintLeft = false;
                bool paintTop = false;
                bool paintBottom = false;
                global::GridLayout2 layout = GetViewportLayout(true);
                // These are the layout bounds of pane (row, column). They are inflated by 2 pixels
                // because Rectangle.Contains excludes the right and bottom edges, so a corner
                // lying on the pane edge still counts as inside.
                Rectangle paneBounds = new Rectangle(layout.GetColumnStart(column), layout.GetRowStart(row), layout.GetColumnSize(column), layout.GetRowSize(row));
                bool rightToLeft = IsRightToLeftLayout();
                paneBounds.Inflate(2, 2);
                int inflateX;
                int inflateY;
                bool painted = false;
                // The clip is grown by these amounts around the gripper cell, so drawing that
                // reaches up to 17 pixels past the cell is kept. The rectangle is shrunk back
                // before it is passed to PaintSelectionGrippers.
                inflateX = 17;
                inflateY = 17;
                // Both indices are set, so this is an ordinary block of cells with corner
                // grippers.
                if (range.Row != -1 && range.Column != -1)
                {
                    Range startCell = new Range(startRow, startColumn, 1, 1);
                    // The end cell is clamped to the sheet. For example, endRow 120 on a 100-row
                    // sheet becomes 99.
                    Range endCell = new Range(Math.Min(endRow, sheetView.RowCount - 1), Math.Min(endColumn, sheetView.ColumnCount - 1), 1, 1);
                    // Only the pane that holds the start cell gets the start gripper.
                    if (startCell.Intersects(paneRange))
                    {
                        Rectangle startBounds = GetRangeRectangle(row, column, startCell);
                        // Rectangles of one pixel or less in either dimension are skipped, so
                        // zero-size cells draw no gripper.
                        if (startBounds.Width > 1 && startBounds.Height > 1)
                        {
                            // In right-to-left layout the visual top-left corner is the cell's
                            // right edge.
                            if (rightToLeft)
                            {
                                if (paneBounds.Contains(startBounds.Right, startBounds.Top))
                                {
                                    paintTop = true;
                                    paintLeft = true;
                                }
                            }
                            else if (paneBounds.Contains(startBounds.Left, startBounds.Top))
                            {
                                paintTop = true;
                                paintLeft = true;
                            }
                            if (paintTop & paintLeft)
                            {
                                startBounds.Inflate(inflateX, inflateY);
                                // CombineMode.Replace discards whatever clip was set before, so
                                // every gripper draw starts from its own clip.
                                graphics.SetClip(startBounds, CombineMode.Replace);
                                startBounds.Inflate(-inflateX, -inflateY);
                                graphics.SmoothingMode = SmoothingMode.HighQuality;
                                PaintSelectionGrippers(graphics, startBounds.X, startBounds.Y, startBounds.Width, startBounds.Height, startCell.Row, startCell.Column, paintLeft, paintTop, false, false);
                                // These fields record the start gripper for the rest of the class.
                                // PaintSelectionBorders resets them before every paint.
                                this.gripBounds = startBounds;
                                this.horizontalFocusRange = startCell;
                                this.horizontalFocusRow = row;
                                this.horizontalFocusColumn = column;
                            }
                            // painted is set once the start cell has size in this pane, even when
                            // its corner lies outside paneBounds.
                            painted = true;
                        }
                    }
                    if (endCell.Intersects(paneRange))
                    {
                        // The flags are reset so that results from the start corner do not carry
                        // into the end-corner test.
                        paintRight = false;
                        paintLeft = false;
                        paintTop = false;
                        paintBottom = false;
                        Rectangle endBounds = GetRangeRectangle(row, column, endCell);
                        if (endBounds.Width > 1 && endBounds.Height > 1)
                        {
                            if (rightToLeft)
                            {
                                // In right-to-left layout the visual bottom-right corner is at the
                                // cell's left edge.
                                if (paneBounds.Contains(endBounds.Left, endBounds.Bottom))
                                {
                                    paintRight = true;
                                    paintBottom = true;
                                }
                            }
                            else if (paneBounds.Contains(endBounds.Right, endBounds.Bottom))
                            {
                                paintRight = true;
                                paintBottom = true;
                            }
                            if (paintRight & paintBottom)
                            {
                                endBounds.Inflate(inflateX, inflateY);
                                graphics.SetClip(endBounds, CombineMode.Replace);
                                endBounds.Inflate(-inflateX, -inflateY);
                                graphics.SmoothingMode = SmoothingMode.HighQuality;
                                PaintSelectionGrippers(graphics, endBounds.X, endBounds.Y, endBounds.Width, endBounds.Height, startCell.Row, startCell.Column, false, false, paintRight, paintBottom);
                                // dropBounds and the secondary gripper fields record the end
                                // gripper in the same way that gripBounds records the start.
                                this.dropBounds = endBounds;
                                this.secondaryGripperRange = endCell;
                                this.secondaryGripperRow = row;
                                this.secondaryGripperColumn = column;
                                painted = true;
                            }
                        }
                    }
                    return painted;
                }
                // Whole-column selection: the grippers sit on the left and right edges of the
                // first and last columns.
                if (range.Row == -1)
                {
                    // Row -1 with RowCount -1 marks a single whole column.
                    Range startColumnRange = new Range(-1, startColumn, -1, 1);
                    Range endColumnRange = new Range(-1, endColumn, -1, 1);
                    if (startColumnRange.Intersects(paneRange))
                    {
                        Rectangle startUnion = Rectangle.Empty;
                        // GetSelectionBoundsUnion returns the column's bounds and may also fill
                        // startUnion through ref. When the union stays empty, the returned bounds
                        // are drawn instead.
                        Rectangle startColumnBounds = GetSelectionBoundsUnion(startColumnRange, row, column, false, ref startUnion);
                        if (startColumnBounds != Rectangle.Empty)
                        {
                            if (rightToLeft)
                            {
                                // A column exactly one pixel wide passes whatever its position
                                // relative to the pane.
                                if (paneBounds.Right >= startColumnBounds.Right || startColumnBounds.Width == 1)
                                {
                                    paintRight = true;
                                }
                            }
                            else if (paneBounds.Left <= startColumnBounds.Left || startColumnBounds.Width == 1)
                            {
                                paintLeft = true;
                            }
                            if (paintLeft | paintRight)
                            {
                                if (startUnion == Rectangle.Empty)
                                {
                                    startUnion = startColumnBounds;
                                }
                                // The clip is inflated horizontally only, because column grippers
                                // sit on the side edges.
                                startUnion.Inflate(inflateX, 0);
                                graphics.SetClip(startUnion, CombineMode.Replace);
                                startUnion.Inflate(-inflateX, 0);
                                graphics.SmoothingMode = SmoothingMode.HighQuality;
                                PaintSelectionGrippers(graphics, startUnion.X, startUnion.Y, startUnion.Width, startUnion.Height, endColumnRange.Row, endColumnRange.Column, paintLeft, false, paintRight, false);
                                this.gripBounds = startUnion;
                                this.horizontalFocusRange = startColumnRange;
                                this.horizontalFocusRow = row;
                                this.horizontalFocusColumn = column;
                            }
                            painted = true;
                        }
                    }
                    if (endColumnRange.Intersects(paneRange))
                    {
                        // The side flags are cleared before the end column is tested.
                        paintLeft = false;
                        paintRight = false;
                        Rectangle endUnion = Rectangle.Empty;
                        Rectangle endColumnBounds = GetSelectionBoundsUnion(endColumnRange, row, column, false, ref endUnion);
                        if (endColumnBounds != Rectangle.Empty)
                        {
                            if (rightToLeft)
                            {
                                if (paneBounds.Left <= endColumnBounds.Left || endColumnBounds.Width == 1)
                                {
                                    paintLeft = true;
                                }
                            }
                            else if (paneBounds.Right >= endColumnBounds.Right || endColumnBounds.Width == 1)
                            {
                                paintRight = true;
                            }
                            if (paintLeft | paintRight)
                            {
                                if (endUnion == Rectangle.Empty)
                                {
                                    endUnion = endColumnBounds;
                                }
                                endUnion.Inflate(inflateX, 0);
                                graphics.SetClip(endUnion, CombineMode.Replace);
                                endUnion.Inflate(-inflateX, 0);
                                graphics.SmoothingMode = SmoothingMode.HighQuality;
                                PaintSelectionGrippers(graphics, endUnion.X, endUnion.Y, endUnion.Width, endUnion.Height, endColumnRange.Row, endColumnRange.Column, paintLeft, false, paintRight, false);
                                this.dropBounds = endUnion;
                                this.secondaryGripperRange = endColumnRange;
                                this.secondaryGripperRow = row;
                                this.secondaryGripperColumn = column;
                            }
                            painted = true;
                        }
                    }
                }
                else if (range.Column == -1)
                {
                    // Column -1 with ColumnCount -1 marks a single whole row.
                    Range startRowRange = new Range(startRow, -1, 1, -1);
                    Range endRowRange = new Range(endRow, -1, 1, -1);
                    if (startRowRange.Intersects(paneRange))
                    {
                        Rectangle startUnion = Rectangle.Empty;
                        Rectangle startRowBounds = GetSelectionBoundsUnion(startRowRange, row, column, false, ref startUnion);
                        if (startRowBounds != Rectangle.Empty)
                        {
                            if (startRowBounds != Rectangle.Empty && paneBounds.Top <= startRowBounds.Top)
                            {
                                paintTop = true;
                            }
                            if (paintTop)
                            {
                                if (startUnion == Rectangle.Empty)
                                {
                                    startUnion = startRowBounds;
                                }
                                // The clip is inflated vertically only, because row grippers sit
                                // on the top and bottom edges.
                                startUnion.Inflate(0, inflateY);
                                graphics.SetClip(startUnion, CombineMode.Replace);
                                startUnion.Inflate(0, -inflateY);
                                graphics.SmoothingMode = SmoothingMode.HighQuality;
                                PaintSelectionGrippers(graphics, startUnion.X, startUnion.Y, startUnion.Width, startUnion.Height, startRowRange.Row, startRowRange.Column, false, paintTop, false, false);
                                this.gripBounds = startUnion;
                                this.horizontalFocusRange = startRowRange;
                                this.horizontalFocusRow = row;
                                this.horizontalFocusColumn = column;
                            }
                            painted = true;
                        }
                    }
                    if (endRowRange.Intersects(paneRange))
                    {
                        paintTop = false;
                        paintRight = false;
                        Rectangle endUnion = Rectangle.Empty;
                        Rectangle endRowBounds = GetSelectionBoundsUnion(endRowRange, row, column, false, ref endUnion);
                        if (endRowBounds != Rectangle.Empty)
                        {
                            // The end row gets its gripper only if its bottom edge is within the
                            // inflated pane bounds.
                            if (paneBounds.Bottom >= endRowBounds.Bottom)
                            {
                                paintBottom = true;
                            }
                            if (paintBottom)
                            {
                                if (endUnion == Rectangle.Empty)
                                {
                                    endUnion = endRowBounds;
                                }
                                endUnion.Inflate(0, inflateY);
                                graphics.SetClip(endUnion, CombineMode.Replace);
                                endUnion.Inflate(0, -inflateY);
                                graphics.SmoothingMode = SmoothingMode.HighQuality;
                                PaintSelectionGrippers(graphics, endUnion.X, endUnion.Y, endUnion.Width, endUnion.Height, endRowRange.Row, endRowRange.Column, false, false, false, paintBottom);
                                this.dropBounds = endUnion;
                                this.secondaryGripperRange = endRowRange;
                                this.secondaryGripperRow = row;
                                this.secondaryGripperColumn = column;
                            }
                            painted = true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// The selection is paintable only on a worksheet sheet view. When selection ranges exist,
        /// CanPaintSelectionBlock decides; otherwise a focused selection mode or active selection
        /// focus is enough.
        /// </summary>
        private bool IsSelectionPaintable()
        {
            SheetView sheetView = GetSheetView();
            if ((sheetView == null) || !sheetView.IsWorksheet)
            {
                return false;
            }
            if (sheetView.SelectionModel.Count > 0)
            {
                return CanPaintSelectionBlock();
            }
            return HasFocusedSelectionMode() || HasActiveSelectionFocus();
        }
        /// <summary>
        /// Builds the range the grippers and focus indicator outline. isTouchGripper switches from
        /// the sheet's selection model and active cell to DefaultSelectionModel and the modeless
        /// active row and column.
        /// </summary>
        private Range GetFocusCellRange(bool isTouchGripper)
        {
            SheetView sheetView = this.GetSheetView();
            Range selection = null;
            ISheetSelectionModel selectionModel = isTouchGripper ? DefaultSelectionModel : sheetView.SelectionModel;
            // In the selection and row operation modes the start value is the whole active row; in
            // other modes it is the single active cell.
            if (sheetView.OperationModeInternal == OperationMode.ExtendedSelect || sheetView.OperationModeInternal == OperationMode.MultiSelect || sheetView.OperationModeInternal == OperationMode.SingleSelect || sheetView.OperationModeInternal == OperationMode.RowMode)
            {
                selection = new Range(isTouchGripper ? ModelessActiveRow : sheetView.ActiveRowIndex, -1, 1, -1);
            }
            else
            {
                selection = new Range(isTouchGripper ? ModelessActiveRow : sheetView.ActiveRowIndex, isTouchGripper ? ModelessActiveColumn : sheetView.ActiveColumnIndex, 1, 1);
            }
            // The last selection range replaces the active cell or row when it contains it, or
            // whenever the sheet has no rows or no columns. For example, active cell (4, 2) inside
            // selection (2, 1, 5, 5) yields that selection.
            if (selectionModel.Count > 0)
            {
                Range lastSelection = selectionModel[selectionModel.Count - 1];
                if (lastSelection.Contains(selection) || (sheetView.RowCount <= 0 || sheetView.ColumnCount <= 0))
                {
                    selection = lastSelection;
                }
            }

            var groupSupport = sheetView.Models.Data as IGroupSupport;
            // Whole-row ranges have ColumnCount -1 and skip this check. When every row of a cell
            // range is a group row, the range widens to whole rows. For example, (3, 0, 2, 4) with
            // rows 3 and 4 grouped becomes Range(3, -1, 2, -1).
            if (selection.RowCount > 0 && selection.ColumnCount > 0 && groupSupport != null)
            {
                bool isRowRangeGroup = true;
                for (int i = selection.Row; i < selection.Row + selection.RowCount; i++)
                {
                    if (!groupSupport.IsGroup(i))
                    {
                        isRowRangeGroup = false;
                        break;
                    }
                }

                if (isRowRangeGroup)
                {
                    selection = new Range(selection.Row, -1, selection.RowCount, -1);
                }
            }

            return selection;
        }
        /// <summary>
        /// Entry point for gripper painting. It walks the panes the focus range can span and lets
        /// PaintCellSelectionBorder decide, per pane, which grippers land there.
        /// </summary>
        private void PaintSelectionBorders(System.Drawing.Graphics graphics)
        {
            // The gripper fields are cleared first, so a paint that draws nothing leaves no stale
            // gripper rectangles or ranges.
            this.gripBounds = Rectangle.Empty;
            this.dropBounds = Rectangle.Empty;
            this.horizontalFocusRange = null;
            this.secondaryGripperRange = null;
            SheetView sheetView = GetSheetView();
            if (this != GetActiveWorkbook() || sheetView == null)
            {
                return;
            }
            // An open modeless form, disabled header painting, mouse capture, an editor, permanent
            // edit mode, initialization, a cleared gripper flag, or an unpaintable or disallowed
            // touch selection all stop painting here.
            bool canPaint = !IsModelessFormShowing && !headerPaintingDisabled && !isMouseCaptured && editorControl == null && !EditModePermanentInternal && activeEditorControl == null;
            canPaint &= !isInitializing;
            canPaint &= touchSelectionGripperShouldBePainted && IsSelectionPaintable() && IsTouchSelectionAllowed();
            if (!canPaint)
            {
                return;
            }
            Range range = null;

            range = GetFocusCellRange(false);
            if (range != null)
            {
                // A range of whole rows and whole columns at once (the whole sheet) gets no
                // grippers.
                if (range.Row == -1 && range.Column == -1)
                {
                    return;
                }
                global::GridLayout2 layout = GetViewportLayout(true);
                Range clonedRange = range.Clone2();
                int column = GetActiveColumnPaneIndex();
                int row = GetActiveRowPaneIndex();
                // to and from bound the row panes, and co and oc bound the column panes. Each
                // starts as the active pane index clamped one way or the other. For example, row
                // -1 gives to = -1 and from = 0, so both the frozen pane and the first pane are
                // visited.
                int to = Math.Min(row, layout.RowCount - 1);
                int from = Math.Max(row, 0);
                int co = Math.Min(column, layout.ColumnCount - 1);
                int oc = Math.Max(column, 0);
                int frozenColumnCount = sheetView.FrozenColumnCount;
                int frozenRowCount = sheetView.FrozenRowCount;
                // Whole-row and whole-column ranges are painted in every pane of the span and then
                // return. They do not count grippers.
                if (clonedRange.Row == -1 || clonedRange.Column == -1)
                {
                    if (range.Row == -1)
                    {
                        // For whole columns, the row span collapses to the single active row pane,
                        // clamped to RowCount - 1 when the active index is RowCount.
                        if (row == layout.RowCount)
                        {
                            to = layout.RowCount - 1;
                        }
                        else
                        {
                            to = row;
                        }
                        from = Math.Max(0, to);
                        // The column span extends to pane -1 when leading columns are frozen, and
                        // to pane ColumnCount when trailing columns are frozen, so columns inside
                        // frozen panes get grippers too.
                        if (column == 0 && frozenColumnCount > 0)
                        {
                            co = -1;
                        }
                        if (Math.Max(column, 0) == layout.ColumnCount - 1 && sheetView.FrozenTrailingColumnCount > 0)
                        {
                            oc = layout.ColumnCount;
                        }
                    }
                    if (range.Column == -1)
                    {
                        // The same collapse and frozen-pane extension applies to the column span
                        // for whole-row ranges.
                        if (column == layout.ColumnCount)
                        {
                            co = layout.ColumnCount - 1;
                        }
                        else
                        {
                            co = column;
                        }
                        oc = Math.Max(0, co);
                        if (row == 0 && frozenRowCount > 0)
                        {
                            to = -1;
                        }
                        if (Math.Max(row, 0) == layout.RowCount - 1 && sheetView.FrozenTrailingRowCount > 0)
                        {
                            from = layout.RowCount;
                        }
                    }

                    for (int i = to; i <= from; i++)
                    {
                        for (int j = co; j <= oc; j++)
                        {
                            PaintCellSelectionBorder(graphics, i, j, range);
                        }
                    }
                    return;
                }
                // Cell blocks are mapped through GetPreviewRange before painting.
                range = sheetView.GetPreviewRange(range);
                int gripperCount = 0;
                // The active pane is tried first, and each pane reporting a gripper cell is
                // counted.
                if (PaintCellSelectionBorder(graphics, row, column, range))
                {
                    gripperCount++;
                }
                // A single cell has both corners in one cell, so the active pane is enough.
                if (range.RowCount == 1 && range.ColumnCount == 1)
                {
                    return;
                }
                // The pane span extends into leading and trailing frozen panes on both axes, as
                // for whole rows and columns above.
                if (column == 0 && frozenColumnCount > 0)
                {
                    co = -1;
                }
                if (Math.Max(column, 0) == layout.ColumnCount - 1 && sheetView.FrozenTrailingColumnCount > 0)
                {
                    oc = layout.ColumnCount;
                }
                if (row == 0 && frozenRowCount > 0)
                {
                    to = -1;
                }
                if (Math.Max(row, 0) == layout.RowCount - 1 && sheetView.FrozenTrailingRowCount > 0)
                {
                    from = layout.RowCount;
                }
                range = sheetView.GetPreviewRange(range);
                for (int k = to; k <= from; k++)
                {
                    for (int l = co; l <= oc; l++)
                    {
                        // The active pane was already painted above and is skipped.
                        if (l != column || k != row)
                        {
                            if (PaintCellSelectionBorder(graphics, k, l, range))
                            {
                                gripperCount++;
                            }
                        }
                        // The search stops once two panes have reported gripper cells; the break
                        // leaves only the inner column loop.
                        if (gripperCount == 2)
                        {
                            break;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Draws the focus indicator for pane (row, column) when the focus range is visible there,
        /// restoring the graphics state afterwards.
        /// </summary>
        private void PaintFocusIndicator(System.Drawing.Graphics graphics, int row, int column, System.Drawing.Rectangle bounds)
        {
            SheetView sheetView = GetSheetView();
            // Nothing is drawn without a sheet, with an unpaintable selection, or when
            // HasSheetView is true. Nothing is drawn either when LegacyBehaviors lacks Protect and
            // the worksheet is not unlocked for selecting locked cells.
            if ((((sheetView == null) || !IsSelectionPaintable()) || HasSheetView()) || ((sheetView.RalraNo.LegacyBehaviors & LegacyBehaviors.Protect) == 0 && !IsSheetUnlockedFor(sheetView.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.SelectLockedCells)))
            {
                return;
            }
            global::RowSegmentList rowSegments = this.GetRowPane(row, true);
            global::ColumnSegmentList columnSegments = this.GetColumnPane(column, true);
            if (((rowSegments == null) || (rowSegments.Count == 0)) || ((columnSegments == null) || (columnSegments.Count == 0)))
            {
                return;
            }
            // left, right, top and bottom are the pane's first and last column indices and row
            // origins.
            int left = (columnSegments != null) && (columnSegments.Count > 0) ? columnSegments[0].Index : 0;
            int right = (columnSegments != null) && (columnSegments.Count > 0) ? columnSegments[columnSegments.Count - 1].Index : 0;
            int top = (rowSegments != null) && (rowSegments.Count > 0) ? rowSegments[0].Origin : 0;
            int bottom = (rowSegments != null) && (rowSegments.Count > 0) ? rowSegments[rowSegments.Count - 1].Origin : 0;
            int frozenRowCount = sheetView.FrozenRowCount;
            int frozenColumnCount = sheetView.FrozenColumnCount;
            global::GridLayout2 worksheetViewProperties = GetViewportLayout(true);
            int[] pinnedColumns = worksheetViewProperties.ColumnBands;
            bool hasLeftPinnedColumns = IsPinnedColumnAvailable();
            int[] pinnedRows = worksheetViewProperties.RowBands;
            bool hasTopPinnedRows = IsPinnedColumnAvailable();
            // In pane 0 the visible span extends one visible column back. For example, left 5
            // becomes the visible column found from 4, so a range ending just before the pane
            // still counts.
            if ((column == 0) && (left > 0))
            {
                left = FindPreviousVisibleColumn(--left, false, false);
            }
            // In the frozen pane (-1) the span extends to the next visible column to the right, as
            // long as it is not already the sheet's last column.
            if ((column == -1) && (frozenColumnCount > 0) && (right < (sheetView.ColumnCount - 1)))
            {
                right = GetVisibleColumn(++right, false, false);
            }
            if ((row == 0) && (top > 0))
            {
                top = FindPreviousVisibleRow(--top, false);
            }
            if ((row == -1) && (frozenRowCount > 0) && (bottom < (sheetView.RowCount - 1)))
            {
                bottom = FindVisibleRow(++bottom, false);
            }
            Range range = null;
            range = GetFocusCellRange(false);
            // For a cell block when pinned areas exist and TryBuildSelectionRanges succeeds, only
            // the active cell is outlined.
            if ((((range.Row != -1) && (range.Column != -1)) && (hasTopPinnedRows || hasLeftPinnedColumns)) && TryBuildSelectionRanges(sheetView, range.Row, range.Column, range.Row2, range.Column2, out List<CellRange> pinnedRanges, pinnedColumns, pinnedRows))
            {
                range = new Range(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, 1, 1);
            }
            // With top 10, bottom 24, left 3 and right 8, this is Range(10, 3, 15, 6).
            Range visibleRange = new Range(top, left, (bottom - top) + 1, (right - left) + 1);
            // The saved state lets the clip changes below be undone by the Restore at the end.
            GraphicsState transState = graphics.Save();
            Rectangle clipBounds = Rectangle.Truncate(graphics.ClipBounds);
            Rectangle rowHeaderRectangle = GetActiveCellBounds(sheetView);
            bool intersectsWithPinnedRegions = false;
            // For whole-row focus, the clip widens by 2 pixels where the layout edge meets the
            // active cell bounds: to the right in right-to-left layout, to the left otherwise.
            if (range.Column == -1)
            {
                if (IsRightToLeftLayout())
                {
                    if (worksheetViewProperties.LeftEdge == rowHeaderRectangle.Right)
                    {
                        clipBounds.Width += 2;
                        graphics.SetClip(clipBounds, CombineMode.Replace);
                    }
                }
                else if (worksheetViewProperties.ContentWidth == rowHeaderRectangle.X)
                {
                    clipBounds.X -= 2;
                    clipBounds.Width += 2;
                    graphics.SetClip(clipBounds, CombineMode.Replace);
                }
            }
            // The clip grows 2 pixels upward for whole-column focus, or when the content height
            // meets the top of the active cell bounds.
            if ((range.Row == -1) || (worksheetViewProperties.ContentHeight == rowHeaderRectangle.Y))
            {
                clipBounds.Y -= 2;
                clipBounds.Height += 2;
                graphics.SetClip(clipBounds, CombineMode.Replace);
            }
            // Only cell blocks go through GetPreviewRange; whole rows and columns keep their -1
            // markers.
            if ((range.Row != -1) && (range.Column != -1))
            {
                range = sheetView.GetPreviewRange(range);
            }
            // With pinned areas, visibility is tested by columns and then by rows. In the
            // first-pane cases, the viewport must be at offset 0 and its first segment must be the
            // first visible column or row after the frozen ones.
            if (hasLeftPinnedColumns || hasTopPinnedRows)
            {
                global::ColumnSegment columnSegment;
                if ((range.Column >= 0) && hasTopPinnedRows)
                {
                    if ((column == 0) && ContainsPinnedIndex(range.Column2, pinnedRows))
                    {
                        intersectsWithPinnedRegions = (GetViewportLeftOffset(0) == 0) && ((columnSegment = columnSegments.GetSegment(columnSegments[0].Index)) != null) && (columnSegment.Index == GetVisibleColumn(frozenColumnCount, true, true));
                    }
                    else
                    {
                        global::ColumnSegmentList firstColumns = (column == -1) ? GetColumnPane(0, true) : null;
                        if ((firstColumns != null) && (firstColumns.Count > 0) && (range.Column == firstColumns[0].Index))
                        {
                            intersectsWithPinnedRegions = (GetViewportLeftOffset(0) == 0) && ((columnSegment = firstColumns.GetSegment(firstColumns[0].Index)) != null) && (GetVisibleColumn(frozenColumnCount, true, true) == columnSegment.Index);
                        }
                        else
                        {
                            // The column overlap test compares the shared interval. For columns 2
                            // to 6 against pane columns 5 to 9, Min(6, 9) = 6 is at least Max(2,
                            // 5) = 5, so they overlap.
                            intersectsWithPinnedRegions = (range.Column == -1) || (Math.Min(range.Column2, right) >= Math.Max(range.Column, left));
                        }
                    }
                }
                else
                {
                    intersectsWithPinnedRegions = (range.Column == -1) || (Math.Min(range.Column2, right) >= Math.Max(range.Column, left));
                }
                // The row test runs only when the column test passed, and its result replaces the
                // column result.
                if (intersectsWithPinnedRegions)
                {
                    global::BandRange rowBand;
                    if ((range.Row >= 0) && hasLeftPinnedColumns)
                    {
                        if ((row == 0) && ContainsPinnedIndex(range.Row2, pinnedColumns))
                        {
                            intersectsWithPinnedRegions = (GetViewportTopOffset(0) == 0) && ((rowBand = rowSegments.GetSegment(rowSegments[0].Origin)) != null) && (FindVisibleRow(frozenRowCount, true) == rowBand.Origin);
                        }
                        else
                        {
                            global::RowSegmentList firstRows = (row == -1) ? GetRowPane(0, true) : null;
                            if ((firstRows != null) && (firstRows.Count > 0) && (firstRows[0].Origin == range.Row))
                            {
                                intersectsWithPinnedRegions = (GetViewportTopOffset(0) == 0) && ((rowBand = firstRows.GetSegment(firstRows[0].Origin)) != null) && (FindVisibleRow(frozenRowCount, true) == rowBand.Origin);
                            }
                            else
                            {
                                intersectsWithPinnedRegions = (range.Row == -1) || (Math.Min(range.Row2, bottom) >= Math.Max(range.Row, top));
                            }
                        }
                    }
                    else
                    {
                        intersectsWithPinnedRegions = (range.Row == -1) || (Math.Min(range.Row2, bottom) >= Math.Max(range.Row, top));
                    }
                }
            }
            else
            {
                // Without pinned areas, a plain intersection with the pane's visible range
                // decides.
                intersectsWithPinnedRegions = range.Intersects(visibleRange);
            }
            if (intersectsWithPinnedRegions)
            {
                Rectangle viewportRectangle = GetRangeRectangle(range.Row, range.Column, range.Row2, range.Column2, row, column, true, false);
                if (FocusRenderer != null)
                {
                    bool isTouch = IsTouchStatus;
                    // In touch status the indicator is drawn even when the range rectangle has no
                    // area in this pane.
                    if (isTouch || ((viewportRectangle.Width > 0) && (viewportRectangle.Height > 0)))
                    {
                        bool paintTop;
                        bool paintLeft;
                        bool paintBottom;
                        bool paintRight;
                        // The edge flags returned here are not used by this method.
                        PaintFocusIndicatorCell(graphics, row, column, range, FocusRenderer, out paintTop, out paintLeft, out paintBottom, out paintRight, true, false);
                    }
                }
            }
            graphics.Restore(transState);
        }
        /// <summary>
        /// Works out the visible part of the range in pane (row, column) and which of its sides to
        /// draw through GetVisibleCellBounds. It widens the pane rectangle by one border width on
        /// sides that meet the viewport edge, paints with the renderer, and returns the cell bounds
        /// used.
        /// </summary>
        private Rectangle PaintFocusIndicatorCell(Graphics g, int row, int column, CellRange range, IFocusIndicatorRenderer renderer, out bool paintTop, out bool paintLeft, out bool paintBottom, out bool paintRight, bool clip = true, bool fromTouchGripper = false)
        {
            SheetView worksheetView = GetSheetView();
            global::RowSegmentList vwRows = GetRowPane(row, true);
            global::ColumnSegmentList vwColumns = GetColumnPane(column, true);
            global::GridLayout2 layout = GetViewportLayout(true);
            Rectangle clipRectangle = GetViewportRectangle(row, column, false);
            bool extendEdge = false;
            // The border width is 2 pixels at 96 DPI, scaled and rounded away from zero. At 144
            // DPI it is 3, and at 120 DPI 2.5 also rounds to 3.
            int borderWidth = (int)Math.Round((double)((2f * g.DpiX) / 96f), MidpointRounding.AwayFromZero);
            bool rightToLeft = IsRightToLeftLayout();
            int frozenColumnCount = worksheetView.FrozenColumnCount;
            int frozenRowCount = worksheetView.FrozenRowCount;
            Rectangle result = GetVisibleCellBounds(range, row, column, out paintTop, out paintRight, out paintBottom, out paintLeft, fromTouchGripper);
            // Vertical extension applies to whole columns, or to a range whose last row is the
            // pane's bottommost row. The trailing frozen row pane is excluded for whole columns.
            if (range.Row == -1 || range.Row2 == vwRows.GetBottommost(false).Origin)
            {
                extendEdge = true;
                if (range.Row == -1 && row == layout.RowCount)
                {
                    if (worksheetView.FrozenTrailingRowCount > 0)
                    {
                        extendEdge = false;
                    }
                }
            }
            else if (range.Row == vwRows.GetTopmost(false).Origin)
            {
                if (row == -1 || (row == 0 && frozenRowCount == 0) || (row == layout.RowCount && worksheetView.FrozenTrailingRowCount > 0))
                {
                    extendEdge = true;
                }
            }

            FlatFocusIndicatorRenderer flatFocusRenderer = renderer as FlatFocusIndicatorRenderer;
            // Only FlatFocusIndicatorRenderer gets the vertical extension. The flag is then
            // cleared, so the horizontal test below starts fresh.
            if (extendEdge && flatFocusRenderer != null)
            {
                if (paintTop)
                {
                    clipRectangle.Y -= borderWidth;
                    clipRectangle.Height += borderWidth;
                }
                if (paintBottom)
                {
                    clipRectangle.Height += borderWidth;
                }
                extendEdge = false;
            }

            // Horizontal extension follows the same rules on columns, with leftmost and rightmost
            // swapped in right-to-left layout.
            if (range.Column == -1 || range.Column2 == vwColumns.GetRightmost(false).Index)
            {
                extendEdge = true;
                if (range.Column == -1 && column == layout.ColumnCount)
                {
                    if (worksheetView.FrozenTrailingColumnCount > 0)
                    {
                        extendEdge = false;
                    }
                }
            }
            else if ((!rightToLeft && (range.Column == vwColumns.GetLeftmost(false).Index || range.Column2 == vwColumns.GetRightmost(false).Index)) || (rightToLeft && (range.Column == vwColumns.GetRightmost(false).Index || range.Column2 == vwColumns.GetLeftmost(false).Index)))
            {
                if (column == -1 || (column == 0 && frozenColumnCount == 0) || (column == layout.ColumnCount && worksheetView.FrozenTrailingColumnCount > 0))
                {
                    extendEdge = true;
                }
            }
            if (extendEdge)
            {
                // The left side extends only for the flat renderer. The right side extends for the
                // flat renderer, or when the range reaches the pane's trailing edge in the current
                // direction.
                if (paintLeft && flatFocusRenderer != null)
                {
                    clipRectangle.X -= borderWidth;
                    clipRectangle.Width += borderWidth;
                }
                if (paintRight)
                {
                    if (flatFocusRenderer != null || (!rightToLeft && range.Column2 == vwColumns.GetRightmost(false).Index) || (rightToLeft && range.Column == vwColumns.GetLeftmost(false).Index))
                    {
                        clipRectangle.Width += borderWidth;
                    }
                }
            }
            Region previousClip = null;
            // The final clip is the pane rectangle intersected with the result inflated by one
            // border width, so the border can spill past the cell but not past the pane. For
            // example, result (100, 50, 60, 20) with width 2 allows (98, 48, 64, 24).
            if (clip)
            {
                previousClip = g.Clip;
                Rectangle inflatedResult = result;
                inflatedResult.Inflate(borderWidth, borderWidth);
                clipRectangle.Intersect(inflatedResult);
                g.SetClip(clipRectangle, CombineMode.Replace);
            }
            // The flat renderer also receives the range; other renderers get only the rectangle
            // and side flags.
            if (flatFocusRenderer != null)
            {
                flatFocusRenderer.Paint(g, result.X, result.Y, result.Width, result.Height, paintLeft, paintTop, paintRight, paintBottom, range);
            }
            else
            {
                renderer.Paint(g, result.X, result.Y, result.Width, result.Height, paintLeft, paintTop, paintRight, paintBottom);
            }
            // The clip captured before painting is put back, so callers see their own clip
            // unchanged.
            if (clip)
            {
                g.SetClip(previousClip, CombineMode.Replace);
            }
            return result;
        }
    }
}
