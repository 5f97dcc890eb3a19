/*
 * Finishes a drag fill and handles mouse dragging of viewport splitters, split bars, the tab strip
 * divider and the tab strip scroll buttons for a SpreadView. StopDragFilling reads the fill
 * geometry cached during the drag, picks a direction and fill count, and either hands the fill to
 * an undoable command or runs it directly with protection checks and events, then resets that
 * state and rebuilds the fill context menu. Splitter and split bar drags run as Begin, Move, End:
 * Begin stops editing, captures the mouse and creates ResizeFrame trackers, Move positions them,
 * and End turns the final position into removed, added or resized viewports before releasing
 * capture. Tab buttons act on press (with timer-driven repeats) or on release, sharing the hot,
 * active and hovered-button fields.
 */
namespace FarPoint.Win.Spread
{
    using FarPoint.Win.Spread.DrawingSpace;
    using FarPoint.Win.Spread.UndoRedo;
    using GrapeCity.Spreadsheet;
    using GrapeCity.Spreadsheet.Commands;
    using System;
    using System.Drawing;
    using System.Runtime.Serialization;
    using System.Windows.Forms;

		public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
		{
            /// <summary>
            /// Stops the drag fill.
            /// </summary>
            protected void StopDragFilling()
            {
                // Without a sheet view the method returns at once, so the cached fill fields, the
                // drag flag and the context menu are left as they were.
                SheetView activeSheetView = this.GetSheetView();
                if (activeSheetView == null)
                {
                    return;
                }
                // reverseDirection is taken from IsAutoFitEnabled and passed on as the reverse
                // flag to every fill routine; in the direct path the DragFillBlock handlers may
                // change it by reference before the fill runs.
                bool reverseDirection = this.IsAutoFitEnabled;
                bool formattingOnly = false;
                bool fillSeries = false;
                // kind starts as one of two ModifierFlags values chosen by reverseDirection;
                // GetFillFlags may overwrite it, together with formattingOnly and fillSeries, from
                // FillState.
                ModifierFlags kind = (ModifierFlags)(reverseDirection ? 1 : 63);
                // Fill flags from FillState are read only when a fill drag is active and undo is
                // enabled; in every other case formattingOnly and fillSeries keep their defaults
                // until the direct path sets fillSeries itself.
                if (this.IsFillDragActive && this.UndoEnabled)
                {
                    this.CreateDragFillMenu();
                    this.GetFillFlags(this.FillState, reverseDirection, ref formattingOnly, ref fillSeries, ref kind);
                }
                Reference mergedRange;
                FillDirection direction;
                // Merged cells are looked up only when reverseDirection is false, and
                // FindMergedCell runs only if the layout reports merged cells at all. The searched
                // block adds CachedWidth to the row and CachedHeight to the column, since
                // CachedWidth is the source row count and CachedHeight the source column count
                // throughout this method.
                bool hasMergedCell = !reverseDirection && ((GrapeCity.Spreadsheet.LayoutManager)activeSheetView.Worksheet.LayoutManager).IsMergedCellAvailable() && ((GrapeCity.Spreadsheet.LayoutManager)activeSheetView.Worksheet.LayoutManager).FindMergedCell(FillRangeRow, FillRangeColumn, FillRangeRow + CachedWidth - 1, FillRangeColumn + CachedHeight - 1, out mergedRange);
                // The undo path only works out a direction and count and hands the fill to
                // ApplyAutoFill or a CellDragFillUndoAction; the direct path below does its own
                // protection checks, events and selection.
                if (this.UndoEnabled)
                {
                    int fillCount;
                    // Direction is tested in a fixed order: Up when the last fill row lies above
                    // the source origin, Down when the dragged row span exceeds the source rows,
                    // Left when the last fill column lies left of the source, and Right otherwise.
                    // Right is also reached when the column span equals the source width, which
                    // yields a count of zero.
                    if (LastFillRow < FillRangeRow)
                    {
                        direction = FillDirection.Up;
                        // The count is the rows dragged beyond the source: LastFillRowSpan 7 with
                        // a 2-row source gives 5.
                        fillCount = (this.LastFillRowSpan - this.CachedWidth);
                        if (hasMergedCell)
                        {
                            // With a merged cell the count is rounded up to whole source blocks
                            // and capped at FillRangeRow + 1. For a 2-row source and count 5: 5 /
                            // 2 * 2 = 4, plus 2 for the remainder, gives 6; with FillRangeRow 3
                            // the cap gives min(4, 6) = 4.
                            fillCount = Math.Min((int)(FillRangeRow + 1), (fillCount / CachedWidth * CachedWidth) + ((fillCount % CachedWidth > 0) ? CachedWidth : 0));
                        }
                    }
                    else if (CachedWidth < this.LastFillRowSpan)
                    {
                        direction = FillDirection.Down;
                        fillCount = (this.LastFillRowSpan - this.CachedWidth);
                        if (hasMergedCell)
                        {
                            // Downward, the cap is the rows below the source rounded down to whole
                            // blocks: RowCount 20, FillRangeRow 3 and a 2-row source give (20 - 5)
                            // / 2 * 2 = 14, while the dragged count is rounded up as for Up.
                            fillCount = Math.Min(((int)activeSheetView.RowCount - (FillRangeRow + CachedWidth)) / CachedWidth * CachedWidth, (fillCount / CachedWidth * CachedWidth) + ((fillCount % CachedWidth > 0) ? CachedWidth : 0));
                        }
                    }
                    else if (LastFillColumn < FillRangeColumn)
                    {
                        direction = FillDirection.Left;
                        fillCount = (this.LastFillColumnSpan - this.CachedHeight);
                        if (hasMergedCell)
                        {
                            // Same rounding as for Up, using the source column count; a 3-column
                            // source and count 4 become 6, capped at FillRangeColumn + 1.
                            fillCount = Math.Min((int)(FillRangeColumn + 1), (fillCount / CachedHeight * CachedHeight) + ((fillCount % CachedHeight > 0) ? CachedHeight : 0));
                        }
                    }
                    else
                    {
                        direction = FillDirection.Right;
                        fillCount = (this.LastFillColumnSpan - this.CachedHeight);
                        if (hasMergedCell)
                        {
                            // Rightward cap is the columns after the source rounded down to whole
                            // blocks, e.g. ColumnCount 10, FillRangeColumn 2 and a 3-column source
                            // give (10 - 5) / 3 * 3 = 3.
                            fillCount = Math.Min(((int)activeSheetView.ColumnCount - (FillRangeColumn + CachedHeight)) / CachedHeight * CachedHeight, (fillCount / CachedHeight * CachedHeight) + ((fillCount % CachedHeight > 0) ? CachedHeight : 0));
                        }
                    }
                    // A count of zero or less, as when the drag ends inside the source, applies
                    // nothing but still runs the cleanup below.
                    if (fillCount > 0)
                    {
                        // The AutoFillCommand route is used only when the Style legacy flag is
                        // clear and this view has no parentView; otherwise the older undo action
                        // receives reverseDirection and FillState as they stand.
                        if ((this.spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == LegacyBehaviors.None && parentView == null)
                        {
                            this.ApplyAutoFill(activeSheetView, this.FillRangeRow, this.FillRangeColumn, this.CachedWidth, this.CachedHeight, fillCount, direction);
                        }
                        else
                        {
                            UndoManager.PerformUndoAction(new CellDragFillUndoAction(activeSheetView, this.FillRangeRow, this.FillRangeColumn, this.CachedWidth, this.CachedHeight, fillCount, direction, reverseDirection, this.FillState));
                        }
                    }
                }
                else
                {
                    // The direct path runs one of four branches; each computes the count, checks
                    // locks, raises DragFillBlock, fills with layout suspended on Owner, sets the
                    // selection in Normal mode and raises DragFillBlockCompleted.
                    try
                    {
                        bool ctrlCopy;
                        // fillSeries becomes true in Series mode, in ControlSeries mode while Ctrl
                        // is held, or in ControlCopy mode while Ctrl is not held; any other mode
                        // and key state copies instead.
                        if (this.RangeDragFillMode == DragFillMode.Series || ((this.RangeDragFillMode == DragFillMode.ControlSeries && ((Control.ModifierKeys & Keys.Control) == Keys.Control)|| this.RangeDragFillMode == DragFillMode.ControlCopy && ((Control.ModifierKeys & Keys.Control) == Keys.None))))
                            ctrlCopy = true;
                        else
                            ctrlCopy = false;
                        fillSeries = ctrlCopy;
                        if (LastFillRow < FillRangeRow)
                        {
                            int fillCount = this.LastFillRowSpan - this.CachedWidth;
                            int rowToFillStart = this.FillRangeRow;
                            int columnToFillStart = this.FillRangeColumn;
                            // A source width of -1 stands for whole rows, so the lock check spans
                            // ColumnCount + 1 columns; a -1 source origin makes the check cover
                            // the full sheet extent on that axis instead.
                            int columnCount = (this.CachedHeight == -1) ? (activeSheetView.ColumnCount + 1) : this.CachedHeight;
                            if (hasMergedCell)
                            {
                                // Rounded the same way as in the undo path, so the lock check
                                // below and the fill both use the rounded count.
                                fillCount = Math.Min((int)(FillRangeRow + 1), (int)((fillCount / CachedWidth) * CachedWidth) + ((fillCount % CachedWidth > 0) ? CachedWidth : 0));
                            }
                            // The checked range is the block of rows directly above the source. It
                            // ends at rowToFillStart - 1, so for source row 10 and fillCount 3 it
                            // is rows 7..9. The result counts only when the sheet is protected.
                            // This check uses the count after the merged-cell rounding above.
                            bool isRowRangeProtected = activeSheetView.IsCellRangeLocked((rowToFillStart == -1) ? 0 : (rowToFillStart - fillCount), (columnToFillStart == -1) ? 0 : columnToFillStart, (rowToFillStart == -1) ? (activeSheetView.RowCount - 1) : ((rowToFillStart - 1)), (columnToFillStart == -1) ? (activeSheetView.ColumnCount - 1) : (columnToFillStart + columnCount - 1)) && activeSheetView.Protect;

                            direction = FillDirection.Up;
                            // The event reports the source block, not the fill target, with an end
                            // of -1 on any axis whose source size is -1. Handlers can flip
                            // reverseDirection and can set the protected flag to true to cancel
                            // the fill.
                            this.spreadControl.RaiseDragFillBlock(this, rowToFillStart, columnToFillStart, CachedWidth == -1 ? -1 : rowToFillStart + CachedWidth - 1, CachedHeight == -1 ? -1 : columnToFillStart + CachedHeight - 1, fillCount, FillDirection.Up, ref reverseDirection, ref isRowRangeProtected);
                            if (!isRowRangeProtected)
                            {
                                // With a row filter the fill goes through
                                // FillRangeRespectingFilters, which takes formattingOnly,
                                // FillState and kind; without one, FillRange is called with its
                                // formatting-only argument fixed to false and without those extra
                                // values.
                                if (activeSheetView.RowFilter != null)
                                {
                                    Owner.SuspendLayout();
                                    activeSheetView.FillRangeRespectingFilters(this.FillRangeRow, this.FillRangeColumn, CachedWidth, this.CachedHeight, fillCount, direction, reverseDirection, formattingOnly, fillSeries, this.CustomFillSeriesList, this.FillState, kind);
                                    Owner.ResumeLayout();
                                }
                                else
                                {
                                    Owner.SuspendLayout();
                                    activeSheetView.FillRange(this.FillRangeRow, this.FillRangeColumn, CachedWidth, this.CachedHeight, fillCount, direction, reverseDirection, false, fillSeries, this.CustomFillSeriesList);
                                    Owner.ResumeLayout();
                                }
                                // The selection starts at the top of the filled area: source row
                                // 10 with 2 rows and LastFillRowSpan 5 selects rows 7 to 11, while
                                // the active cell stays on the source origin.
                                if (this.OperationMode == OperationMode.Normal)
                                {
                                    activeSheetView.SelectionModel.SetSelection(rowToFillStart - this.LastFillRowSpan + CachedWidth, columnToFillStart, this.LastFillRowSpan, this.CachedHeight);
                                    activeSheetView.SetActiveCell(rowToFillStart, columnToFillStart);
                                }
                                // DragFillBlockCompleted carries the same source bounds and the
                                // reverseDirection value as left by the DragFillBlock handlers.
                                this.spreadControl.RaiseDragFillBlockCompleted(this, rowToFillStart, columnToFillStart, CachedWidth == -1 ? -1 : rowToFillStart + CachedWidth - 1, CachedHeight == -1 ? -1 : columnToFillStart + CachedHeight - 1, fillCount, FillDirection.Up, reverseDirection);
                            }
                        }
                        else if (CachedWidth < this.LastFillRowSpan)
                        {
                            int fillCount = this.LastFillRowSpan - this.CachedWidth;
                            int rowToFillStart = this.FillRangeRow;
                            int columnToFillStart = this.FillRangeColumn;
                            // As for Up, a -1 source width widens the column span to ColumnCount +
                            // 1.
                            int columnCount = (this.CachedHeight == -1) ? (activeSheetView.ColumnCount + 1) : this.CachedHeight;
                            if (hasMergedCell)
                            {
                                // Downward with a merged cell, the cap is the rows left after the
                                // whole dragged extent, not rounded to blocks: RowCount 20,
                                // FillRangeRow 3 and LastFillRowSpan 7 give 10.
                                fillCount = Math.Min(((int)activeSheetView.RowCount - (this.FillRangeRow + this.LastFillRowSpan)), (int)((fillCount / CachedWidth) * CachedWidth) + ((fillCount % CachedWidth > 0) ? CachedWidth : 0));
                            }
                            // The locked range is the block directly below the source: source row
                            // 3 with 2 rows and count 5 checks rows 5 to 9 across the source
                            // columns; it counts only while the sheet is protected.
                            bool isRowRangeProtected = activeSheetView.IsCellRangeLocked((rowToFillStart == -1) ? 0 : rowToFillStart + CachedWidth, (columnToFillStart == -1) ? 0 : columnToFillStart, (rowToFillStart == -1) ? (activeSheetView.RowCount - 1) : (rowToFillStart + CachedWidth + fillCount - 1), (columnToFillStart == -1) ? (activeSheetView.ColumnCount - 1) : (columnToFillStart + columnCount - 1)) && activeSheetView.Protect;

                            direction = FillDirection.Down;
                            this.spreadControl.RaiseDragFillBlock(this, rowToFillStart, columnToFillStart, CachedWidth == -1 ? -1 : rowToFillStart + CachedWidth - 1, CachedHeight == -1 ? -1 : columnToFillStart + CachedHeight - 1, fillCount, FillDirection.Down, ref reverseDirection, ref isRowRangeProtected);
                            if(!isRowRangeProtected)
                            {

                                Owner.SuspendLayout();
                                // The Down, Left and Right branches all call FillRangeCore with
                                // formattingOnly, FillState and kind, and do not branch on a row
                                // filter as the Up branch does.
                                activeSheetView.FillRangeCore(this.FillRangeRow, this.FillRangeColumn, CachedWidth, this.CachedHeight, fillCount, direction, reverseDirection, formattingOnly, fillSeries, this.CustomFillSeriesList, this.FillState, kind, false);
                                Owner.ResumeLayout();

                                // The selection begins at the source origin and covers
                                // LastFillRowSpan rows, so it includes the source and the filled
                                // rows.
                                if (this.OperationMode == OperationMode.Normal)
                                {
                                    activeSheetView.SetActiveCell(rowToFillStart, columnToFillStart);
                                    activeSheetView.SelectionModel.SetSelection(rowToFillStart, columnToFillStart, this.LastFillRowSpan, this.CachedHeight);
                                }
                                this.spreadControl.RaiseDragFillBlockCompleted(this, rowToFillStart, columnToFillStart, CachedWidth == -1 ? -1 : rowToFillStart + CachedWidth - 1, CachedHeight == -1 ? -1 : columnToFillStart + CachedHeight - 1, fillCount, FillDirection.Down, reverseDirection);
                            }
                        }
                        else if (LastFillColumn < FillRangeColumn)
                        {
                            int fillCount = this.LastFillColumnSpan - this.CachedHeight;
                            int rowToFillStart = this.FillRangeRow;
                            int columnToFillStart = this.FillRangeColumn;
                            // A source height of -1 stands for whole columns, so the lock check
                            // spans RowCount + 1 rows.
                            int rowCount = (this.CachedWidth == -1) ? (activeSheetView.RowCount + 1) : this.CachedWidth;
                            if (hasMergedCell)
                            {
                                // Rounded up to whole source blocks and capped at FillRangeColumn
                                // + 1, mirroring the Up branch.
                                fillCount = Math.Min((int)(this.FillRangeColumn + 1), (int)((fillCount / CachedHeight) * CachedHeight) + ((fillCount % CachedHeight > 0) ? CachedHeight : 0));
                            }
                            // The locked range is the columns left of the source: source column 6
                            // and count 4 check columns 2 to 5 over the source rows.
                            bool isRowRangeProtected = activeSheetView.IsCellRangeLocked((rowToFillStart == -1) ? 0 : rowToFillStart, (columnToFillStart == -1) ? 0 : columnToFillStart - fillCount, (rowToFillStart == -1) ? (activeSheetView.RowCount - 1) : ((rowToFillStart + rowCount - 1)), (columnToFillStart == -1) ? (activeSheetView.ColumnCount - 1) : (columnToFillStart - 1)) && activeSheetView.Protect;

                            direction = FillDirection.Left;
                            this.spreadControl.RaiseDragFillBlock(this, rowToFillStart, columnToFillStart, CachedWidth == -1 ? -1 : rowToFillStart + CachedWidth - 1, CachedHeight == -1 ? -1 : columnToFillStart + CachedHeight - 1, fillCount, FillDirection.Left, ref reverseDirection, ref isRowRangeProtected);
                            if (!isRowRangeProtected)
                            {

                                Owner.SuspendLayout();
                                activeSheetView.FillRangeCore(this.FillRangeRow, this.FillRangeColumn, CachedWidth, this.CachedHeight, fillCount, direction, reverseDirection, formattingOnly, fillSeries, this.CustomFillSeriesList, this.FillState, kind, false);
                                Owner.ResumeLayout();

                                if (this.OperationMode == OperationMode.Normal)
                                {
                                    activeSheetView.SetActiveCell(rowToFillStart, columnToFillStart);
                                    // The selection starts at the leftmost filled column: source
                                    // column 6, 2 columns and LastFillColumnSpan 6 select columns
                                    // 2 to 7.
                                    activeSheetView.SelectionModel.SetSelection(rowToFillStart, columnToFillStart - this.LastFillColumnSpan + CachedHeight, this.CachedWidth, this.LastFillColumnSpan);
                                }
                                this.spreadControl.RaiseDragFillBlockCompleted(this, rowToFillStart, columnToFillStart, CachedWidth == -1 ? -1 : rowToFillStart + CachedWidth - 1, CachedHeight == -1 ? -1 : columnToFillStart + CachedHeight - 1, fillCount, FillDirection.Left, reverseDirection);
                            }
                        }
                        else if (this.CachedHeight < this.LastFillColumnSpan)
                        {

                            int fillCount = this.LastFillColumnSpan - this.CachedHeight;
                            int rowToFillStart = this.FillRangeRow;
                            int columnToFillStart = this.FillRangeColumn;
                            int rowCount = (this.CachedWidth == -1) ? (activeSheetView.RowCount + 1) : this.CachedWidth;
                            if (hasMergedCell)
                            {
                                // Rightward cap is the columns left after the whole dragged
                                // extent: ColumnCount 12, FillRangeColumn 2 and LastFillColumnSpan
                                // 6 give 4.
                                fillCount = Math.Min(((int)activeSheetView.ColumnCount - (this.FillRangeColumn + this.LastFillColumnSpan)), (int)((fillCount / CachedHeight) * CachedHeight) + ((fillCount % CachedHeight > 0) ? CachedHeight : 0));
                            }
                            // The locked range starts just after the source: source column 2 with
                            // 3 columns and count 4 checks columns 5 to 8.
                            bool isRowRangeProtected = activeSheetView.IsCellRangeLocked((rowToFillStart == -1) ? 0 : rowToFillStart, (columnToFillStart == -1) ? 0 : columnToFillStart + CachedHeight, (rowToFillStart == -1) ? (activeSheetView.RowCount - 1) : ((rowToFillStart + rowCount - 1)), (columnToFillStart == -1) ? (activeSheetView.ColumnCount - 1) : (columnToFillStart + CachedHeight + fillCount - 1)) && activeSheetView.Protect;

                            direction = FillDirection.Right;
                            this.spreadControl.RaiseDragFillBlock(this, rowToFillStart, columnToFillStart, CachedWidth == -1 ? -1 : rowToFillStart + CachedWidth - 1, CachedHeight == -1 ? -1 : columnToFillStart + CachedHeight - 1, fillCount, FillDirection.Right, ref reverseDirection, ref isRowRangeProtected);
                            if (!isRowRangeProtected)
                            {
                                Owner.SuspendLayout();
                                activeSheetView.FillRangeCore(this.FillRangeRow, this.FillRangeColumn, CachedWidth, this.CachedHeight, fillCount, direction, reverseDirection, formattingOnly, fillSeries, this.CustomFillSeriesList, this.FillState, kind, false);
                                Owner.ResumeLayout();
                                if (this.OperationMode == OperationMode.Normal)
                                {
                                    activeSheetView.SetActiveCell(rowToFillStart, columnToFillStart);
                                    // Selection covers the source and the filled columns, starting
                                    // at the source origin.
                                    activeSheetView.SelectionModel.SetSelection(rowToFillStart, columnToFillStart, CachedWidth, this.LastFillColumnSpan);
                                }
                                this.spreadControl.RaiseDragFillBlockCompleted(this, rowToFillStart, columnToFillStart, CachedWidth == -1 ? -1 : rowToFillStart + CachedWidth - 1, CachedHeight == -1 ? -1 : columnToFillStart + CachedHeight - 1, fillCount, FillDirection.Right, reverseDirection);
                            }
                        }
                    }
                    catch (InvalidOperationException exception)
                    {
                        // The InvalidOperationException is wrapped under a localized message and
                        // passed to RaiseEditError; the wrapper is thrown only when that call
                        // returns false. This handler does not reset the drag state itself, so on
                        // a rethrow the cleanup below is skipped.
                        Exception innerException = new Exception(SpreadResources.Strings.GetString("RalraNo.DragFillFailed"), exception);
                        if (!this.spreadControl.RaiseEditError(this, false, default(EditError), this.FillRangeRow, this.FillRangeColumn, exception.Message, innerException, false))
                        {
                            throw innerException;
                        }
                    }
                    catch (Exception exception2)
                    {
                        // Any other exception first clears the drag flag and repaints the last
                        // fill area, so a rethrown error still leaves the view out of fill mode.
                        this.IsDragFilling = false;
                        this.InvalidateFillArea(this.DragAnchorRow, this.DragAnchorColumn, this.LastFillRow, this.LastFillColumn, this.LastFillRowSpan, this.LastFillColumnSpan);
                        Exception exception3 = new Exception(SpreadResources.Strings.GetString("RalraNo.DragFillFailed"), exception2);
                        if (!this.spreadControl.RaiseEditError(this, false, default(EditError), this.FillRangeRow, this.FillRangeColumn, exception2.Message, exception3, false))
                        {
                            throw exception3;
                        }
                    }
                }
                // The fill area must be repainted before the cached geometry below is zeroed,
                // because InvalidateFillArea reads the last row, column and spans.
                this.IsDragFilling = false;
                this.InvalidateFillArea(this.DragAnchorRow, this.DragAnchorColumn, this.LastFillRow, this.LastFillColumn, this.LastFillRowSpan, this.LastFillColumnSpan);
                // Zeroing the cached source and extent makes a later stop without a new drag
                // compute a count of zero and fill nothing.
                this.FillRangeRow = 0;
                this.FillRangeColumn = 0;
                this.CachedWidth = 0;
                this.CachedHeight = 0;
                this.LastFillRow = 0;
                this.LastFillColumn = 0;
                this.LastFillRowSpan = 0;
                this.LastFillColumnSpan = 0;
                // The auto fill indicator is refreshed only when both the touch status and
                // isPrintPreviewOpen are true.
                if (this.IsTouchStatus && this.spreadControl.isPrintPreviewOpen)
                {
                    this.RefreshAutoFillIndicator();
                }
                // Cell editing restarts after the fill when EffectiveAllowEditOverflow is set,
                // passing whether formula editing is in progress.
                if (this.EffectiveAllowEditOverflow)
                {
                    this.StartCellEditing(null, this.IsFormulaEditing3());
                }
                // The context menu is rebuilt from empty on each fill, so items never accumulate.
                // Copy is always listed; the series item is dropped when the source overlaps
                // spans; the two formatting items are listed only when DragFillDataOnly is false.
                if (this.IsFillDragActive && this.UndoEnabled)
                {
                    bool isHidden = false;
                    // When no active drag fill state is returned, isHidden stays false and the
                    // series item is offered.
                    FillRegion srcCellPos = this.GetActiveDragFillState();
                    if (srcCellPos != null)
                    {
                        isHidden = this.HasOverlappingSpans(new Model.CellRange(srcCellPos.Row, srcCellPos.Column, srcCellPos.RowSpan, srcCellPos.ColumnSpan));
                    }
                    DragFillContextMenu.Items.Clear();
                    if (DragFillDataOnly)
                    {
                        DragFillContextMenu.Items.Add(this.copyCellMenuItem);
                        if (!isHidden)
                        {
                            DragFillContextMenu.Items.Add(this.fillSeriesMenuItem);
                        }
                    }
                    else
                    {
                        DragFillContextMenu.Items.Add(this.copyCellMenuItem);
                        if (!isHidden)
                        {
                            DragFillContextMenu.Items.Add(this.fillSeriesMenuItem);
                        }
                        DragFillContextMenu.Items.Add(this.fillFormattingMenuItem);
                        DragFillContextMenu.Items.Add(this.fillWithoutFormattingMenuItem);
                    }
                }
                // Volatile cells are recalculated and the view mode is reset on every path that
                // gets past the null-sheet check and does not rethrow.
                Owner.RefreshVolatileCells();
                Owner.SetViewMode(ViewMode.Mode4);
            }

            /// <summary>
            /// Performs the auto fill of the dragged range as an undoable command.
            /// </summary>
            void ApplyAutoFill(SheetView activeSheetView, int rowSource, int columnSource, int rowCount, int columnCount, int fillCount, FillDirection direction)
            {
                // The Style legacy check repeats the caller's test, so nothing happens when the
                // flag is set.
                if ((this.spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == LegacyBehaviors.None)
                {
                    // Protection is judged on the range CellDragFillUndoAction.CalculateFillRange
                    // derives, and counts only when the sheet's Protect flag is on.
                    bool remoteProtect = activeSheetView.Protect && activeSheetView.IsRangeLocked(CellDragFillUndoAction.CalculateFillRange(direction, rowSource, columnSource, rowCount, columnCount, fillCount));
                    // reverseDirection is read again from IsAutoFitEnabled rather than taken from
                    // the caller.
                    bool reverseDirection = this.IsAutoFitEnabled;
                    // DragFillBlock handlers may set remoteProtect to true to cancel, or change
                    // reverseDirection, which then selects the auto fill type.
                    Owner.RaiseDragFillBlock(this, rowSource, columnSource, rowSource + rowCount - 1, columnSource + columnCount - 1, fillCount, direction, ref reverseDirection, ref remoteProtect);

                    if (!remoteProtect)
                    {
                        // The target range covers the source together with the filled cells, as
                        // built by GetFillReference.
                        Reference range = GetFillReference(rowSource, columnSource, rowCount, columnCount, fillCount, direction);
                        // The command gets the source block as a Reference, the full target
                        // corners and an auto fill type from FillState and reverseDirection, and
                        // runs through UndoManager so it can be undone.
                        CommandUndoAction command = new CommandUndoAction(new AutoFillCommand(
                            (GrapeCity.Spreadsheet.Worksheet)activeSheetView.Worksheet,
                            new Reference(rowSource, columnSource, rowSource + rowCount - 1, columnSource + columnCount - 1),
                            range.Row, range.Column,
                            range.Row2, range.Column2,
                            ToAutoFillType(this.FillState, reverseDirection)));
                        command.SuspendLayout = true;

                        // Only when the command succeeds is a new FillRegion stored in
                        // SkinRenderer and the completed event raised; on failure no completion
                        // event follows.
                        if (UndoManager.Perform(command))
                        {
                            this.SkinRenderer = new FillRegion(activeSheetView, this.GetActiveRowPane(),
                                this.GetActiveColumnPane(), rowSource, columnSource, rowCount, columnCount,
                                fillCount, direction, false);

                            Owner.RaiseDragFillBlockCompleted(this, rowSource, columnSource, rowSource + rowCount - 1, columnSource + columnCount - 1, fillCount, direction, reverseDirection);
                        }
                    }
                }
            }

            /// <summary>
            /// converts drag fill direction info to Reference
            /// </summary>
            Reference GetFillReference(int rowSource, int columnSource, int rowCount, int columnCount, int fillCount, FillDirection direction)
            {
                // The source block is extended by fillCount in the fill direction. Source (5, 2)
                // with 3 rows, 2 columns and count 4 gives rows 5 to 11, columns 2 to 3 for Down,
                // and rows 1 to 7 for Up.
                switch (direction)
                {
                    case FillDirection.Left:
                        return new Reference(rowSource, columnSource - fillCount,
                                    rowSource + rowCount - 1,
                                    columnSource + columnCount - 1);
                    // The default case serves Right and any other direction value, extending the
                    // columns: the same source and count give columns 2 to 7.
                    default:
                        return new Reference(rowSource, columnSource,
                                    rowCount + rowSource - 1,
                                    columnSource + columnCount + fillCount - 1);
                    case FillDirection.Down:
                        return new Reference(rowSource, columnSource,
                                    rowSource + rowCount + fillCount - 1,
                                    columnSource + columnCount - 1);
                    case FillDirection.Up:
                        return new Reference(rowSource - fillCount, columnSource,
                                    rowSource + rowCount - 1,
                                    columnSource + columnCount - 1);
                }
            }

            /// <summary>
            /// Merges a viewport with the one after it on each axis whose index is zero or more,
            /// giving the survivor its own size plus the splitter span plus the next viewport's
            /// size.
            /// </summary>
            void ApplyViewportSizes(int iRow, int iCol)
            {
                bool flag = false;
                // Editing is stopped and later restarted on activeSpreadView, not necessarily this
                // view, so the merge does not run while a cell editor is open there.
                if (activeSpreadView.EditMode)
                {
                    activeSpreadView.StopCellEditing();
                }
                GridLayout viewportInfo = this.GetRowHeaderPane(true);
                if (iRow >= 0)
                {
                    // Sizes are read before RemoveViewport changes the layout: 120 + 6 + 80 gives
                    // a merged height of 206.
                    int height = viewportInfo.GetColumnSize(iRow) + viewportInfo.GetColumnSpanSize(iRow) + viewportInfo.GetColumnSize(iRow + 1);
                    this.RemoveViewport(iRow + 1, -1);
                    this.SetViewportPreferredHeight(iRow, height);
                    if (this.Owner != null)
                    {
                        this.Owner.RaiseRowViewportHeightChanged(this, iRow, height);
                    }
                    flag = true;
                }
                if (iCol >= 0)
                {
                    // The column merge reads row-named sizes from the same layout: 200 + 6 + 150
                    // gives 356 for viewport iCol.
                    int width = viewportInfo.GetRowSize(iCol) + viewportInfo.GetRowSpanSize(iCol) + viewportInfo.GetRowSize(iCol + 1);
                    this.RemoveViewport(-1, iCol + 1);
                    this.SetViewportPreferredWidth(iCol, width);
                    if (this.Owner != null)
                    {
                        this.Owner.RaiseColumnViewportWidthChanged(this, iCol, width);
                    }
                    flag = true;
                }
                // Editing restarts only when EffectiveAllowEditOverflow is set on
                // activeSpreadView.
                if (activeSpreadView.EffectiveAllowEditOverflow)
                {
                    activeSpreadView.StartCellEditing(EventArgs.Empty, false);
                }
                // One WorksheetStateChanged event with the Viewport flag is raised when either
                // axis changed and handlers are attached.
                if (flag && this.spreadControl.HasWorksheetStateChangedHandlers())
                {
                    GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs e = new GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs();
                    e.Viewport = true;
                    this.spreadControl.RaiseWorksheetStateChanged(e);
                }
            }

            void BeginSplitterDrag(int viewportIndex, int split)
            {
                // The layout is read before the edit checks; if editing or filter bar editing
                // cannot be stopped, no drag begins and the mouse is not captured.
                GridLayout viewportInfo = this.GetRowHeaderPane(true);
                if (this.EditMode && !this.StopCellEditing())
                {
                    return;
                }
                if (this.FilterBarEditMode && !this.StopFilterBarEditing())
                {
                    return;
                }
                // isEditingCell and mouse capture are set here and cleared in EndSplitterDrag;
                // capture keeps mouse moves coming while the pointer leaves the control.
                this.isEditingCell = true;
                this.spreadControl.Capture = true;
                if (viewportIndex >= 0)
                {
                    this.splitterRowIndex = viewportIndex;
                    // The row tracker's last computed bound is the end of the next viewport minus
                    // the splitter span; EndSplitterDrag compares Top with MinTop and MaxTop to
                    // choose its outcome.
                    this.ResizeTracker = new ResizeFrame(this.spreadControl, viewportInfo.FrozenRows, viewportInfo.GetColumnSpanStart(viewportIndex), viewportInfo.ViewportRows, viewportInfo.GetColumnSpanSize(viewportIndex), viewportInfo.FrozenRows, viewportInfo.GetColumnStart(viewportIndex), viewportInfo.FrozenRows, viewportInfo.GetColumnStart(viewportIndex + 1) + viewportInfo.GetColumnSize(viewportIndex + 1) - viewportInfo.GetColumnSpanSize(viewportIndex));
                    this.ResizeTracker.Show();
                }
                if (split >= 0)
                {
                    this.splitterColumnIndex = split;
                    // Right to left swaps the bounds: the start comes from the next viewport and
                    // the end from this one, minus the splitter span.
                    if (this.IsLeftToRight())
                    {
                        this.horizontalGripper = new ResizeFrame(this.spreadControl, viewportInfo.GetRowSpanStart(split), viewportInfo.FrozenColumns, viewportInfo.GetRowSpanSize(split), viewportInfo.ViewportColumns, viewportInfo.GetRowStart(split), viewportInfo.FrozenColumns, viewportInfo.GetRowStart(split + 1) + viewportInfo.GetRowSize(split + 1) - viewportInfo.GetRowSpanSize(split), viewportInfo.FrozenColumns);
                    }
                    else
                    {
                        this.horizontalGripper = new ResizeFrame(this.spreadControl, viewportInfo.GetRowSpanStart(split), viewportInfo.FrozenColumns, viewportInfo.GetRowSpanSize(split), viewportInfo.ViewportColumns, viewportInfo.GetRowStart(split + 1), viewportInfo.FrozenColumns, viewportInfo.GetRowStart(split) + viewportInfo.GetRowSize(split) - viewportInfo.GetRowSpanSize(split), viewportInfo.FrozenColumns);
                    }
                    this.horizontalGripper.Show();
                }
            }

            /// <summary>
            /// Splitter MouseMove
            /// </summary>
            /// <param name="x">x</param>
            /// <param name="y">y</param>
            void MoveSplitterDrag(int x, int y)
            {
                // Each tracker is centered on the pointer: split box size 6 and x 100 set Left to
                // 97; the column gripper moves only horizontally and the row tracker only
                // vertically.
                int size = this.GetSplitBoxSize2();
                if (this.horizontalGripper != null)
                {
                    this.horizontalGripper.SetLeft(x - size / 2);
                }
                if (this.ResizeTracker != null)
                {
                    this.ResizeTracker.SetTop(y - size / 2);
                }
            }

            /// <summary>
            /// Splitter MouseUp
            /// </summary>
            void EndSplitterDrag()
            {
                // Dropped at MinLeft, the viewport at the splitter is removed and the neighbour
                // takes the whole travel plus the gripper width; at MaxLeft the next one is
                // removed; otherwise the width is split between the two.
                if (this.horizontalGripper != null)
                {
                    this.horizontalGripper.Hide();
                    bool flag;
                    if (this.IsLeftToRight())
                    {
                        if (this.horizontalGripper.Left == this.horizontalGripper.MinLeft)
                        {
                            this.RemoveViewport(-1, this.splitterColumnIndex);
                            this.SetViewportPreferredWidth(this.splitterColumnIndex, (this.horizontalGripper.MaxLeft - this.horizontalGripper.MinLeft) + this.horizontalGripper.Width);
                        }
                        else if (this.horizontalGripper.Left == this.horizontalGripper.MaxLeft)
                        {
                            this.RemoveViewport(-1, this.splitterColumnIndex + 1);
                            this.SetViewportPreferredWidth(this.splitterColumnIndex, (this.horizontalGripper.MaxLeft - this.horizontalGripper.MinLeft) + this.horizontalGripper.Width);
                        }
                        else
                        {
                            // For the first viewport the layout's frozenCount is added to its
                            // width. With MinLeft 50, Left 200 and MaxLeft 500, the left viewport
                            // gets 150 (plus frozenCount when first) and the next gets 300.
                            if (this.splitterColumnIndex == 0)
                            {
                                GridLayout info = this.GetRowHeaderPane(true);
                                this.SetPreferredWidthInternal(this.splitterColumnIndex, (this.horizontalGripper.Left - this.horizontalGripper.MinLeft) + info.frozenCount);
                            }
                            else
                            {
                                this.SetPreferredWidthInternal(this.splitterColumnIndex, this.horizontalGripper.Left - this.horizontalGripper.MinLeft);
                            }
                            this.SetViewportPreferredWidth(this.splitterColumnIndex + 1, this.horizontalGripper.MaxLeft - this.horizontalGripper.Left);
                        }
                    }
                    else if (this.horizontalGripper.Left == this.horizontalGripper.MinLeft)
                    {
                        this.RemoveViewport(-1, this.splitterColumnIndex + 1);
                        this.SetViewportPreferredWidth(this.splitterColumnIndex, (this.horizontalGripper.MaxLeft - this.horizontalGripper.MinLeft) + this.horizontalGripper.Width);
                    }
                    else if (this.horizontalGripper.Left == this.horizontalGripper.MaxLeft)
                    {
                        this.RemoveViewport(-1, this.splitterColumnIndex);
                        this.SetViewportPreferredWidth(this.splitterColumnIndex, (this.horizontalGripper.MaxLeft - this.horizontalGripper.MinLeft) + this.horizontalGripper.Width);
                    }
                    else
                    {
                        if (this.splitterColumnIndex == 0)
                        {
                            GridLayout viewportInfo2 = this.GetRowHeaderPane(true);
                            this.SetPreferredWidthInternal(this.splitterColumnIndex, (this.horizontalGripper.MaxLeft - this.horizontalGripper.Left) + viewportInfo2.frozenCount);
                        }
                        else
                        {
                            this.SetPreferredWidthInternal(this.splitterColumnIndex, this.horizontalGripper.MaxLeft - this.horizontalGripper.Left);
                        }
                        this.SetViewportPreferredWidth(this.splitterColumnIndex + 1, this.horizontalGripper.Left - this.horizontalGripper.MinLeft);
                    }
                    // Moved is read before the gripper is dropped; the width event is raised only
                    // when Owner exists and the gripper actually moved.
                    flag = this.horizontalGripper.Moved;
                    this.horizontalGripper = null;
                    if ((this.Owner != null) & flag)
                    {
                        this.Owner.RaiseColumnViewportWidthChanged(this, this.splitterColumnIndex, this.GetViewportPreferredWidth(this.splitterColumnIndex));
                    }
                }
                if (this.ResizeTracker != null)
                {
                    this.ResizeTracker.Hide();
                    // Rows follow the same three cases as columns, without a right to left variant
                    // or a frozen-row adjustment.
                    if (this.ResizeTracker.Top == this.ResizeTracker.MinTop)
                    {
                        this.RemoveViewport(this.splitterRowIndex, -1);
                        this.SetViewportPreferredHeight(this.splitterRowIndex, (this.ResizeTracker.MaxTop - this.ResizeTracker.MinTop) + this.ResizeTracker.Height);
                    }
                    else if (this.ResizeTracker.Top == this.ResizeTracker.MaxTop)
                    {
                        this.RemoveViewport(this.splitterRowIndex + 1, -1);
                        this.SetViewportPreferredHeight(this.splitterRowIndex, (this.ResizeTracker.MaxTop - this.ResizeTracker.MinTop) + this.ResizeTracker.Height);
                    }
                    else
                    {
                        this.SetPreferredHeightInternal(this.splitterRowIndex, this.ResizeTracker.Top - this.ResizeTracker.MinTop);
                        this.SetViewportPreferredHeight(this.splitterRowIndex + 1, this.ResizeTracker.MaxTop - this.ResizeTracker.Top);
                    }
                    bool flag2 = this.ResizeTracker.Moved;
                    this.ResizeTracker = null;
                    if ((this.Owner != null) & flag2)
                    {
                        this.Owner.RaiseRowViewportHeightChanged(this, this.splitterRowIndex, this.GetViewportPreferredHeight(this.splitterRowIndex));
                    }
                }
                // Clearing the flags and capture ends the drag begun in BeginSplitterDrag;
                // OnSplitterDragEnded is notified whether or not any tracker existed.
                this.isEditingCell = false;
                this.spreadControl.Capture = false;
                this.spreadControl.OnSplitterDragEnded();
            }

            /// <summary>
            /// Splitter MouseDownH
            /// </summary>
            /// <param name="viewportIndex">viewport index</param>
            /// <param name="split">split location</param>
            void BeginSplitBarDrag(int viewportIndex, int split)
            {
                // Same setup as BeginSplitterDrag, but isDragging and the split bar indices are
                // set, band positions are used, and there is no right to left branch.
                GridLayout viewportInfo = this.GetRowHeaderPane(true);
                if (this.EditMode && !this.StopCellEditing())
                {
                    return;
                }
                if (this.FilterBarEditMode && !this.StopFilterBarEditing())
                {
                    return;
                }
                this.isDragging = true;
                this.spreadControl.Capture = true;
                if (viewportIndex >= 0)
                {
                    this.splitBarRowIndex = viewportIndex;
                    // The tracker travels within viewport viewportIndex itself, from its start to
                    // its end minus the band size.
                    this.ResizeTracker = new ResizeFrame(this.spreadControl, viewportInfo.FrozenRows, viewportInfo.GetColumnBandStart(viewportIndex), viewportInfo.ViewportRows, viewportInfo.GetColumnBandSize(viewportIndex), viewportInfo.FrozenRows, viewportInfo.GetColumnStart(viewportIndex), viewportInfo.FrozenRows, viewportInfo.GetColumnStart(viewportIndex) + viewportInfo.GetColumnSize(viewportIndex) - viewportInfo.GetColumnBandSize(viewportIndex));
                    this.ResizeTracker.Show();
                }
                if (split >= 0)
                {
                    this.splitBarColumnIndex = split;
                    // The column gripper likewise travels within viewport split, ending at its
                    // start plus size minus the band size.
                    this.horizontalGripper = new ResizeFrame(this.spreadControl, viewportInfo.GetRowBandStart(split), viewportInfo.FrozenColumns, viewportInfo.GetRowBandSize(split), viewportInfo.ViewportColumns, viewportInfo.GetRowStart(split), viewportInfo.FrozenColumns, viewportInfo.GetRowStart(split) + viewportInfo.GetRowSize(split) - viewportInfo.GetRowBandSize(split), viewportInfo.FrozenColumns);
                    this.horizontalGripper.Show();
                }
            }

            /// <summary>
            /// Splitter MouseMoveH
            /// </summary>
            /// <param name="x">x</param>
            /// <param name="y">y</param>
            void MoveSplitBarDrag(int x, int y)
            {
                // Centering uses GetSplitterBaseSize, where the splitter drag uses
                // GetSplitBoxSize2: size 8 and y 120 set Top to 116.
                int size = this.GetSplitterBaseSize();
                if (this.horizontalGripper != null)
                {
                    this.horizontalGripper.SetLeft(x - size / 2);
                }
                if (this.ResizeTracker != null)
                {
                    this.ResizeTracker.SetTop(y - size / 2);
                }
            }

            /// <summary>
            /// Splitter MouseUpH
            /// </summary>
            void EndSplitBarDrag()
            {
                // Drawing objects are repositioned and child control pane states cleared before
                // the tracker results are applied.
                SheetView activeSheetView = this.GetSheetView();
                if (activeSheetView != null)
                {
                    SpreadShapesContainer drawingContainer = activeSheetView.DrawingContainer;
                    if (drawingContainer != null)
                    {
                        drawingContainer.PositionObjects();
                    }
                }
                if (activeSheetView != null)
                {
                    SpreadChildControlContainer childControlContainer = activeSheetView.ControlContainer;
                    if (childControlContainer != null)
                    {
                        childControlContainer.ClearPaneStates();
                    }
                }
                // When the sheet has a default style, useOffsets is true and the release only
                // hides and drops the trackers: no viewport is added and no size event is raised.
                bool useOffsets = activeSheetView != null && activeSheetView.HasDefaultStyle;
                if (this.horizontalGripper != null)
                {
                    this.horizontalGripper.Hide();
                    bool flag = this.horizontalGripper.Moved;
                    if (!useOffsets)
                    {
                        if (this.IsLeftToRight())
                        {
                            // A viewport is added only when the gripper is released strictly
                            // between its bounds; dropped at either end, the layout is left as it
                            // was.
                            if ((this.horizontalGripper.Left != this.horizontalGripper.MinLeft) && (this.horizontalGripper.Left != this.horizontalGripper.MaxLeft))
                            {
                                this.AddViewport(-1, this.splitBarColumnIndex);
                                if (useOffsets)
                                {
                                    this.SetViewportLeftOffset(this.splitBarColumnIndex, this.GetViewportLeftOffset(this.splitBarColumnIndex + 1));
                                }
                                else
                                {
                                    // The new viewport copies its left column from the viewport at
                                    // the next index, so both panes start on the same column.
                                    this.SetViewportLeftColumn(this.splitBarColumnIndex, this.GetViewportLeftColumn(this.splitBarColumnIndex + 1), false);
                                }
                                // The travel is split at the release point: MinLeft 40, Left 160
                                // and MaxLeft 400 give 120 to the new viewport and 240 to the
                                // next.
                                this.SetPreferredWidthInternal(this.splitBarColumnIndex, this.horizontalGripper.Left - this.horizontalGripper.MinLeft);
                                this.SetViewportPreferredWidth(this.splitBarColumnIndex + 1, this.horizontalGripper.MaxLeft - this.horizontalGripper.Left);
                            }
                        }
                        else if ((this.horizontalGripper.Left != this.horizontalGripper.MinLeft) && (this.horizontalGripper.Left != this.horizontalGripper.MaxLeft))
                        {
                            this.AddViewport(-1, this.splitBarColumnIndex);
                            if (useOffsets)
                            {
                                this.SetViewportLeftOffset(this.splitBarColumnIndex, this.GetViewportLeftOffset(this.splitBarColumnIndex + 1));
                            }
                            else
                            {
                                this.SetViewportLeftColumn(this.splitBarColumnIndex, this.GetViewportLeftColumn(this.splitBarColumnIndex + 1), false);
                            }
                            // Right to left measures the new viewport from MaxLeft: with the same
                            // numbers it gets 240 and the next gets 120.
                            this.SetPreferredWidthInternal(this.splitBarColumnIndex, this.horizontalGripper.MaxLeft - this.horizontalGripper.Left);
                            this.SetViewportPreferredWidth(this.splitBarColumnIndex + 1, this.horizontalGripper.Left - this.horizontalGripper.MinLeft);
                        }
                        // The width event is raised whenever the gripper moved, even if it was
                        // dropped at a bound and no viewport was added.
                        if ((this.Owner != null) & flag)
                        {
                            this.Owner.RaiseColumnViewportWidthChanged(this, this.splitBarColumnIndex, this.GetViewportPreferredWidth(this.splitBarColumnIndex));
                        }
                    }
                    this.horizontalGripper = null;
                }
                if (this.ResizeTracker != null)
                {
                    this.ResizeTracker.Hide();
                    bool flag2 = this.ResizeTracker.Moved;
                    if (!useOffsets)
                    {
                        if ((this.ResizeTracker.Top != this.ResizeTracker.MinTop) && (this.ResizeTracker.Top != this.ResizeTracker.MaxTop))
                        {
                            // Rows mirror the columns: a new viewport copies the top row of the
                            // next one, and the travel is split at Top.
                            this.AddViewport(this.splitBarRowIndex, -1);
                            if (useOffsets)
                            {
                                this.SetViewportTopOffset(this.splitBarRowIndex, this.GetViewportTopOffset(this.splitBarRowIndex + 1));
                            }
                            else
                            {
                                this.SetViewportTopRow(this.splitBarRowIndex, this.GetViewportTopRow(this.splitBarRowIndex + 1), false);
                            }
                            this.SetPreferredHeightInternal(this.splitBarRowIndex, this.ResizeTracker.Top - this.ResizeTracker.MinTop);
                            this.SetViewportPreferredHeight(this.splitBarRowIndex + 1, this.ResizeTracker.MaxTop - this.ResizeTracker.Top);
                        }
                        if ((this.Owner != null) & flag2)
                        {
                            this.Owner.RaiseRowViewportHeightChanged(this, this.splitBarRowIndex, this.GetViewportPreferredHeight(this.splitBarRowIndex));
                        }
                    }
                    this.ResizeTracker = null;
                }
                // Clearing isDragging and capture ends the drag begun in BeginSplitBarDrag.
                this.isDragging = false;
                this.spreadControl.Capture = false;
                this.spreadControl.OnSplitterDragEnded();
            }

            /// <summary>
            /// TabStrip Divider MouseDown
            /// </summary>
            void BeginTabStripDrag()
            {
                GridLayout layout = this.GetRowHeaderPane(true);
                // isFiltering stays true for the whole divider drag and is cleared in
                // EndTabStripDrag.
                this.isFiltering = true;
                // The tracker is given the value 6, half of which MoveTabStripDrag subtracts; its
                // bounds run from the smaller of LeftEdge and the first alternate start to the
                // larger end value minus HitHeight.
                this.tabStripTracker = new ResizeFrame(this.spreadControl, layout.HitWidth, layout.FrameX, 6, layout.FrameWidth, Math.Min(layout.LeftEdge, layout.GetRowAltStart(0)), layout.FrameX, Math.Max(layout.LeftEdge + layout.RightEdge, layout.GetRowAltStart(0) + layout.GetRowAltSize(0)) - layout.HitHeight, layout.FrameX);
                this.tabStripTracker.Show();
            }

            /// <summary>
            /// TabStrip Divider MouseMove
            /// </summary>
            /// <param name="x">x</param>
            /// <param name="y">y</param>
            void MoveTabStripDrag(int x, int y)
            {
                if (this.tabStripTracker != null)
                {
                    // Subtracting 3 centers the tracker on the pointer: x 250 sets Left to 247.
                    this.tabStripTracker.SetLeft(x - 3);
                }
                if (this.spreadControl != null && this.spreadControl.Visible)
                {
                    GridLayout layout = this.GetRowHeaderPane(true);
                    // The area is invalidated on each move only while the control is visible and
                    // the frame width exceeds the horizontal scroll bar height.
                    if (layout.FrameWidth > this.GetHorizontalScrollBarHeight())
                    {
                        this.spreadControl.Invalidate(new Rectangle(layout.LeftEdge, layout.TopEdge, layout.ViewportRows, layout.BottomEdge));
                    }
                }
            }

            /// <summary>
            /// TabStrip Divider MouseUp
            /// </summary>
            void EndTabStripDrag()
            {
                if (this.tabStripTracker != null)
                {
                    this.tabStripTracker.Hide();
                    // The ratio is the tracker's share of its travel: MinLeft 10, MaxLeft 410 and
                    // Left 110 give 0.25, or 0.75 in right to left. Equal bounds leave
                    // TabStripRatio unchanged instead of dividing by zero.
                    if (this.tabStripTracker.MinLeft != this.tabStripTracker.MaxLeft)
                    {
                        if (this.IsLeftToRight())
                        {
                            this.TabStripRatio = (double)(this.tabStripTracker.Left - this.tabStripTracker.MinLeft) / (double)(this.tabStripTracker.MaxLeft - this.tabStripTracker.MinLeft);
                        }
                        else
                        {
                            this.TabStripRatio = (double)(this.tabStripTracker.MaxLeft - this.tabStripTracker.Left) / (double)(this.tabStripTracker.MaxLeft - this.tabStripTracker.MinLeft);
                        }
                    }
                    this.tabStripTracker = null;
                }
                this.isFiltering = false;
            }

            void HandleTabButtonPress(TabStripButton tb)
        {
            // Pressing any button marks it active, hot and hovered; a delay of 2 makes the repeat
            // timer skip two ticks before repeating.
            this.isButtonActive = true;
            isButtonHot = true;
            HoveredTabButton = tb;
            tabButtonRepeatDelay = 2;
            // Only Previous, Next, PrevHiddenSheet and NextHiddenSheet act on press; Home and End
            // skip this block and act in ReleaseTabButton, so no repeat timer starts for them.
            if (IsTabButtonActive(tb, true))
            {
                if (!this.spreadControl.TabStrip.IsButtonDisabled(tb))
                {
                    switch (tb)
                    {
                        case TabStripButton.Previous:
                        {
                            
                            // Ctrl with the GrayFlatRenderer skin jumps to the first visible tab;
                            // otherwise the strip scrolls one visible sheet left.
                            if(((Control.ModifierKeys & Keys.Control) == Keys.Control ) && this.spreadControl.ActiveSkin.InterfaceRenderer is GrayFlatRenderer)
                            {
                                MoveLeftTabToFirstVisible();
                            }
                            else
                            {
                                ScrollTabLeft();
                            }

                            break;
                        }

                        case TabStripButton.Next:
                        {
                            if(((Control.ModifierKeys & Keys.Control) == Keys.Control ) && this.spreadControl.ActiveSkin.InterfaceRenderer is GrayFlatRenderer)
                            {
                                // Ctrl with the GrayFlatRenderer skin selects the last visible
                                // tab; otherwise the strip moves one visible tab right.
                                SelectLastVisibleTab(false);
                            }
                            else
                            {
                                MoveLeftTabToNextVisible();
                            }

                            break;
                        }
                        case TabStripButton.PrevHiddenSheet:
                            {
                                // With Ctrl or Shift held, the strip scrolls left and the new left
                                // tab is selected with the current modifiers; the last argument is
                                // true only when that tab is not already active.
                                bool b = ((Control.ModifierKeys & Keys.Control) == Keys.Control) ||
                                    ((Control.ModifierKeys & Keys.Shift) == Keys.Shift);
                                if (b)
                                {
                                    ScrollTabLeft();
                                    int index = this.LeftTab;
                                    this.SelectTabWithModifiers(Control.ModifierKeys, index, this.ActiveSheetIndex != index);
                                }
                                else
                                {
                                    // Without modifiers the previous visible sheet is found and
                                    // the left tab position refreshed only if that sheet can be
                                    // activated.
                                    int index = GetPreviousVisibleSheetIndex();
                                    if (this.CanActivateSheet(((GrapeCity.Spreadsheet.Workbook)this.spreadControl.Workbook).Sheets[index]))
                                    {
                                        this.RefreshLeftTabPosition();
                                    }
                                }
                                break;
                            }
                        case TabStripButton.NextHiddenSheet:
                            {
                                bool b = ((Control.ModifierKeys & Keys.Control) == Keys.Control) ||
                                    ((Control.ModifierKeys & Keys.Shift) == Keys.Shift);
                                if (b)
                                {
                                    MoveLeftTabToNextVisible();
                                    // With Ctrl or Shift, the strip moves right and the tab from
                                    // ComputeTabScrollTarget is selected with the current
                                    // modifiers.
                                    int right = this.ComputeTabScrollTarget();
                                    this.SelectTabWithModifiers(Control.ModifierKeys, right, this.ActiveSheetIndex != right);

                                }
                                else
                                {
                                    // Without modifiers the next visible tab must be activatable
                                    // before the strip scrolls to it.
                                    int index = FindNextVisibleTab();
                                    if (this.CanActivateSheet(((GrapeCity.Spreadsheet.Workbook)this.spreadControl.Workbook).Sheets[index]))
                                    {
                                        this.ScrollToNextTab();
                                    }
                                }

                                break;
                            }
                    }
                }

                // The repeat timer starts for every press-acting button, including one the tab
                // strip reports as disabled; OnTabButtonRepeat checks disabled state on each tick.
                this.StartScrollTimer();
            }
            // The hovered button is repainted after every press, whether or not it acted.
            this.InvalidateTabButton(HoveredTabButton);
        }

        /// <summary>
        /// Tells whether the tab strip button acts on press (b is true) or on release (b is false).
        /// </summary>
        /// <param name="tb">TabStripButton</param>
        /// <param name="b">bool</param>
        bool IsTabButtonActive(TabStripButton tb, bool b)
        {
            // Example: Previous with b true returns true and with b false returns false, while
            // Home returns the reverse; any other button returns false for both.
            switch (tb)
            {
                case TabStripButton.Previous:
                case TabStripButton.Next:
                case TabStripButton.PrevHiddenSheet:
                case TabStripButton.NextHiddenSheet:
                    return b;

                case TabStripButton.Home:
                case TabStripButton.End:
                    return !b;
            }
            return false;
        }

        /// <summary>
        /// TabStrip MouseMove
        /// </summary>
        /// <param name="x">x</param>
        /// <param name="y">y</param>
        void UpdateTabButtonHover(int x, int y)
        {
            // The button stays hot only while the pointer is over the pressed button; it is
            // repainted only when the hot state actually changes.
            TabStripButtonLayout buttonLayout = GetColumnHeaderPane().GetButtonAt(x, y);
            if (buttonLayout != null && buttonLayout.Button == HoveredTabButton)
            {
                if (!isButtonHot)
                {
                    isButtonHot = true;
                    this.InvalidateTabButton(HoveredTabButton);
                }
            }
            else if (isButtonHot)
            {
                isButtonHot = false;
                this.InvalidateTabButton(HoveredTabButton);
            }
        }

        /// <summary>
        /// TabStrip Timer
        /// </summary>
        void OnTabButtonRepeat()
        {
            // With the delay of 2 set on press, the first two ticks only count down and the third
            // tick starts repeating.
            if (this.tabButtonRepeatDelay > 0)
            {
                this.tabButtonRepeatDelay--;
            }
            else
            {
                // Repeats run only while the pointer stays on the pressed button; over a button
                // whose layout is not visible, the press is released.
                if (isButtonHot)
                {
                    Point point = this.spreadControl.PointToClient(Cursor.Position);
                    TabStripButtonLayout buttonLayout = GetColumnHeaderPane().GetButtonAt(point.X, point.Y);
                    if ((buttonLayout != null) && !buttonLayout.Visible)
                    {
                        this.ReleaseTabButton();
                    }
                    else
                    {
                        // Repeated actions ignore modifier keys and skip the activation check made
                        // on press: Previous scrolls left, Next moves right, and the hidden-sheet
                        // buttons refresh or scroll directly.
                        if (IsTabButtonActive(HoveredTabButton, true) && !this.spreadControl.TabStrip.IsButtonDisabled(HoveredTabButton))
                        {
                            switch (HoveredTabButton)
                            {
                                case TabStripButton.Previous:
                                {
                                    this.ScrollTabLeft();
                                    break;
                                }
                                case TabStripButton.Next:
                                {
                                    this.MoveLeftTabToNextVisible();
                                    break;
                                }
                                case TabStripButton.PrevHiddenSheet:
                                {
                                    this.RefreshLeftTabPosition();
                                    break;
                                }
                                case TabStripButton.NextHiddenSheet:
                                {
                                    this.ScrollToNextTab();
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// TabStrip MouseUp
        /// </summary>
        void ReleaseTabButton()
        {
            // The button is saved first because the state is cleared below, and it must still be
            // repainted afterwards.
            TabStripButton releasedButton = this.HoveredTabButton;
            // Home and End act only when the pointer is still on them at release and they are not
            // disabled; press-acting buttons do nothing here.
            if (this.isButtonHot && this.IsTabButtonActive(this.HoveredTabButton, false) && !this.spreadControl.TabStrip.IsButtonDisabled(this.HoveredTabButton))
            {
                switch (this.HoveredTabButton)
                {
                    case TabStripButton.Home:
                        this.MoveLeftTabToFirstVisible();
                        break;

                    case TabStripButton.End:
                        this.SelectLastVisibleTab(true);
                        break;
                }
            }
            // Release clears the active, hot and hovered state and stops the repeat timer for
            // every button; OnTabButtonRepeat also calls this when the pointer is over an
            // invisible button.
            this.isButtonActive = false;
            this.isButtonHot = false;
            this.HoveredTabButton = TabStripButton.None;
            this.StopScrollTimer();
            this.InvalidateTabButton(releasedButton);
        }

        int GetPreviousVisibleSheetIndex()
        {
            // The search starts one left of LeftTab, clamped to the last sheet index. With LeftTab
            // 4 and sheets 3 and 2 hidden it checks 3, 2 and 1 and returns 1; it returns -1 when
            // no earlier sheet is visible.
            int index = LeftTab - 1;
            index = Math.Min(this.sheetViews.Count - 1, index);
            while (index >= 0)
            {
                if (this.IsSheetVisible(this.sheetViews[index]))
                {
                    break;
                }
                index--;
            }
            return index;
        }

        /// <summary>
        /// Scrolls the tab strip to the previous visible sheet.
        /// </summary>
        void ScrollTabLeft()
        {
            // A result of -1 leaves LeftTab unchanged, so at the first visible sheet the strip
            // does not scroll.
            int index = GetPreviousVisibleSheetIndex();
            if (index >= 0)
            {
                LeftTab = index;
            }
        }

    }
}
