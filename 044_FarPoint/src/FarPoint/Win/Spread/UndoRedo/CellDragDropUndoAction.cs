/*
 * Records a drag-and-drop of a block of cells on a SheetView, as either a copy or a move, and puts
 * the earlier state back on undo. PerformUndoAction checks the source and target blocks,
 * protection and whether the target already holds values. It then raises the drag-drop block
 * event, which may switch between copy and cut or ask for a row/column move. Next it calls
 * SaveUndoState to take snapshots, and only then changes the sheet. SaveUndoState either prepares
 * a RangeActionsCommand that later executes and undoes everything, or stores cell, row, column,
 * group, table, sort, autofilter, row-height and shape-anchor snapshots in fields that Undo pastes
 * back. The methods share state only through these instance fields, so Undo depends on
 * SaveUndoState having run inside PerformUndoAction first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.DrawingSpace;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win.AutoFilter;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.Commands;

namespace FarPoint.Win.Spread.UndoRedo
{
    /// <summary>
    /// Undo action for one dragged block. A targetRow or targetColumn of -1 is treated as spanning
    /// the whole sheet in that direction: Undo substitutes RowCount or ColumnCount, and
    /// PerformUndoAction starts the scan at index 0.
    /// </summary>
    public class CellDragDropUndoAction : UndoAction
    {
        /// <summary>
        /// Stores the source block, target corner and copy flag, and hands isMoveRowColumnOperation
        /// to the base class. spreadView is assigned only in PerformUndoAction, so the
        /// SaveUndoState call here returns false at its first check and captures nothing; the real
        /// capture happens later.
        /// </summary>
        internal CellDragDropUndoAction(SheetView sheetView, int row, int column, int rowCount, int columnCount, int targetRow, int targetColumn, bool copy, bool isMoveRowColumnOperation)
            : base(isMoveRowColumnOperation)
        {
            this.sheetView = sheetView;
            this.row = row;
            this.column = column;
            this.rowCount = rowCount;
            this.columnCount = columnCount;
            this.targetRow = targetRow;
            this.targetColumn = targetColumn;
            this.copy = copy;
            SaveUndoState();
        }

        /// <summary>
        /// Public entry point, for plain drags that are not row/column move operations.
        /// </summary>
        public CellDragDropUndoAction(SheetView sheetView, int row, int column, int rowCount, int columnCount, int targetRow, int targetColumn, bool copy)
            : this(sheetView, row, column, rowCount, columnCount, targetRow, targetColumn, copy, false)
        {
        }

        /// <summary>
        /// Returns true only when a target snapshot exists and, for a move (copy false), a source
        /// snapshot exists as well. On the command path, cellInfo still has to be captured for the
        /// result to be true.
        /// </summary>
        protected override bool SaveUndoState()
        {
            // Both the view (set by PerformUndoAction) and the sheet must be present, because the
            // table code below enumerates spreadView.Owner.Sheets.
            if (spreadView == null || sheetView == null)
                return false;

            var _book = sheetView.Worksheet;

            RalraNo spreadInfo = sheetView.GetFirstOwner();
            // True only when an owner exists and its Style legacy flag is cleared, which is one of
            // the conditions for the command path.
            bool behaviorValidStyle = spreadInfo != null && (spreadInfo.LegacyBehaviors & LegacyBehaviors.Style) == 0;
            bool useRangeActions = false;
            // Mapped rows or columns always force the snapshot path, even with the legacy flag
            // cleared.
            if (behaviorValidStyle && !sheetView.HasMappedRow && !sheetView.HasMappedColumn)
            {
                // Source and destination are in the same worksheet. isMoveRowColumn selects
                // CutAndPasteShiftImpacts instead of the predefined options. isCopyOperation,
                // which came from the drag-drop event, passes Paste alone; otherwise Copy and
                // Paste are combined.
                this.rangeCommand = new RangeActionsCommand(
                    _book, row, column, rowCount, columnCount,
                    _book, targetRow, targetColumn,
                    this.isMoveRowColumn ? ManipulationOptions.CutAndPasteShiftImpacts : ManipulationOptions.UsePredefinedOptions,
                    this.isCopyOperation ? RangeActionsCommand.Actions.Paste : RangeActionsCommand.Actions.Copy | RangeActionsCommand.Actions.Paste,
                    true
                );
                ((GrapeCity.Spreadsheet.Commands.Command)(RangeActionsCommand)this.rangeCommand).IsUIAction = this.Enabled;
                // BeforeExecute runs now, before PerformUndoAction calls Execute, so the command
                // records the sheet as it was before the drag.
                this.rangeCommand.BeforeExecute();
                useRangeActions = true;
            }

            CellRange item = new CellRange(row, column, rowCount, columnCount);
            // The target block always takes the source block's size; only its top-left corner
            // differs.
            CellRange item2 = new CellRange(targetRow, targetColumn, item.RowCount, item.ColumnCount);

            List<ITableRange> deletedList = null, movedList = null;
            // Reset on every call; it is set only when a moved or deleted table has an active row
            // filter.
            hasFilterApplied = false;

            bool hasTablesInWorksheet = sheetView.TableViewManager.Count > 0;
            List<ITableRange> listOfTables = null;
            // Everything inside this block is skipped on the command path, because the command
            // keeps its own undo state.
            if (useRangeActions == false)
            {
                // Moved and deleted tables, and the autofilter, matter only for a move; a copy
                // leaves the source untouched.
                if (copy == false)
                {
                    if (hasTablesInWorksheet)
                    {
                        // Splits the tables touched by the move into those that move with the
                        // block and those the move removes.
                        sheetView.TableViewManager.GetTablesForMove(row, column,
                            targetRow, targetColumn,
                            rowCount, columnCount, out movedList, out deletedList);

                        // These accumulators are shared across every moved and deleted table, so
                        // dependencies from all of them end up in one dependencyNames result.
                        var dependentNamedRangesInDataTable = new HashSet<string>();
                        var dependentNamedFormulasInDataTable = new HashSet<string>();
                        var dependentCellsInDataRows = new Dictionary<string, HashSet<Point>>();
                        // Each sheet name gets an empty set in advance, so dependent cells can be
                        // added for any sheet. Dictionary.Add throws if two sheets have the same
                        // name.
                        foreach (SheetView sv in this.spreadView.Owner.Sheets)
                        {
                            dependentCellsInDataRows.Add(sv.SheetName, new HashSet<Point>());
                        }

                        if (deletedList != null && deletedList.Count > 0)
                        {
                            // Keyed by table name. Add throws if two deleted tables share a name.
                            this.deletedTables = new Dictionary<string, ITableRange>();
                            foreach (var tr in deletedList)
                            {
                                TableView tv = tr as TableView;
                                //get all dependent cells and namedranges etc. so that we can adjust the undo
                                // dependencies after the move.
                                this.sheetView.Worksheet.GetDependentCellsAndDefinedNames(tv.BoundTable, ref dependentCellsInDataRows,
                                    ref dependentNamedRangesInDataTable, ref dependentNamedFormulasInDataTable);
                                if (tr is ICloneable)
                                {
                                    // Once one table reports an applied filter, the flag stays
                                    // true and later tables are not checked.
                                    if (this.hasFilterApplied == false && tr is TableView && ((TableView)(tr)).TableRowFilterInternal != null)
                                        this.hasFilterApplied = ((TableView)(tr)).TableRowFilterInternal.IsAnyFilterApplied();
                                    // A clone is stored, not the live table. Undo later passes
                                    // these clones to the paste so the tables can be re-created.
                                    ITableRange toAdd = (tr as ICloneable).Clone() as ITableRange;
                                    this.deletedTables.Add(toAdd.Name, toAdd);
                                }
                            }
                        }

                        if (movedList != null && movedList.Count > 0)
                        {
                            this.movedTables = new Dictionary<string, ITableRange>();
                            foreach (var tr in movedList)
                            {
                                if (this.hasFilterApplied == false && tr is TableView && ((TableView)(tr)).TableRowFilterInternal != null)
                                    this.hasFilterApplied = ((TableView)(tr)).TableRowFilterInternal.IsAnyFilterApplied();

                                if (tr is ICloneable)
                                    this.movedTables.Add(tr.Name, (tr as ICloneable).Clone() as ITableRange);
                                // The as-cast is used without a null check, so each entry of
                                // movedList is expected to be a TableView.
                                TableView tv = tr as TableView;
                                //get all dependent cells and namedranges etc. so that we can adjust the undo
                                // dependencies after the move.
                                this.sheetView.Worksheet.GetDependentCellsAndDefinedNames(tv.BoundTable, ref dependentCellsInDataRows,
                                    ref dependentNamedRangesInDataTable, ref dependentNamedFormulasInDataTable);
                            }
                        }

                        // Converted into a form Undo can replay with RestoreDependencies once the
                        // cells are back in place.
                        this.dependencyNames = DependencyNameHelper.CollectDependencies(this.spreadView.Owner, dependentCellsInDataRows, dependentNamedRangesInDataTable, dependentNamedFormulasInDataTable);
                    }

                    var af = this.sheetView.Worksheet.AutoFilter;
                    // A Row of -1 is treated as having no autofilter range, so nothing is saved.
                    if (af != null && af.Range.Row != -1)
                    {
                        var src = (GrapeCity.CalcEngine.RangeReference)af.Range;
                        var undo = item.ToRangeReference();
                        var red = item2.ToRangeReference();
                        // The filter is saved only if its range overlaps the source block or the
                        // target block. For example, a filter on rows 0–10 overlaps a move from
                        // rows 20–25 to rows 5–10, but not a move to rows 30–35.
                        if (src.IsIntersected(ref undo) || src.IsIntersected(ref red))
                        {
                            // The copy lives in an autofilter created on a separate worksheet with
                            // the same bounds, then filled through CopyToInternal. Undo uses it to
                            // rebuild the filter on this sheet.
                            this.savedAutoFilter = (SpreadAutoFilterBase)((GrapeCity.Spreadsheet.Worksheet)WorksheetFactory.CreateWorksheet(null)).CreateAutoFilter(src.Row, src.Column, src.Row2, src.Column2);
                            ((SpreadAutoFilterBase)af).CopyToInternal(this.savedAutoFilter);
                        }
                    }
                }

                if (hasTablesInWorksheet)
                {
                    // Tables that overlap the target block have their column names captured, so
                    // Undo can put the names back after pasting.
                    listOfTables = sheetView.TableViewManager.Find(targetRow, targetColumn, item.RowCount, item.ColumnCount);
                    if (listOfTables != null && listOfTables.Count > 0)
                    {
                        this.savedTableColumnNames = new Dictionary<string, object>();
                        foreach (var tv in listOfTables)
                        {
                            if (tv != null)
                            {
                                this.savedTableColumnNames.Add(tv.Name, (tv as TableView).CaptureColumnNames());
                            }
                        }
                    }
                }

                // For a move, tables inside the source block are captured as well. The ContainsKey
                // check skips a table already stored from the target pass, which would otherwise
                // make Add throw.
                if (copy == false && hasTablesInWorksheet)
                {
                    // check for the tables that are the source
                    listOfTables = sheetView.TableViewManager.FindTablesInRange(row, column, rowCount, columnCount);
                    if (listOfTables != null && listOfTables.Count > 0)
                    {
                        if (this.savedTableColumnNames == null)
                            this.savedTableColumnNames = new Dictionary<string, object>();
                        foreach (var tv in listOfTables)
                        {
                            if (tv != null)
                            {
                                if (this.savedTableColumnNames.ContainsKey(tv.Name) == false)
                                {
                                    this.savedTableColumnNames.Add(tv.Name, (tv as TableView).CaptureColumnNames());
                                }
                            }
                        }
                    }
                }

                // Either array is null when the block has no row or column outline groups with
                // children, and Undo then pastes no group data.
                this.rangeGroupInfosSource = this.GetRangeGroupInfos(item);
                this.rangeGroupInfosTarget = this.GetRangeGroupInfos(item2);

                // check table/cppg sorting. If anything is required to do, we'll do it in the
                // SaveUndoState and copy. Here only starting point can be calculated as operations 
                //will be performed later.
                if (sheetView.HasAutoFilterSort() == true)
                {
                    // Wraps the autofilter sort range, so the containment tests below can compare
                    // it with the two blocks.
                    CellRange sortedRange = new CellRange(sheetView.Worksheet.AutoFilter.Sort.Range);
                    if (sortedRange != null)
                    {
                        // The sort info is tied to the source only for a move whose source
                        // contains the sorted range; otherwise the target is tried.
                        // sortInfoInTarget tells Undo which of its two pastes should carry the
                        // sort info.
                        if (copy == false && item.Contains(sortedRange))
                        {
                            this.sortClipboardInfo = new EnhancedSortClipboardInfo(sheetView.EnhancedSortInfo, item);
                            sortInfoInTarget = false;
                        }
                        else if (item2.Contains(sortedRange))
                        {
                            this.sortClipboardInfo = new EnhancedSortClipboardInfo(sheetView.EnhancedSortInfo, item2);
                            sortInfoInTarget = true;
                        }
                    }
                }
            }

            // The cellInfo == null test means the snapshot is taken only once per instance. Later
            // calls keep the first capture and only return the result.
            if (this.cellInfo == null && item != null && item.IsValidRange(sheetView, false) &&
                item2 != null && item2.IsValidRange(sheetView, false))
            {
                bool saveRowStates = sheetView.IsSerializationPending;
                // IsSerializationPending is forced to true while cells are captured. The finally
                // restores the caller's value even if FromCellRange throws.
                sheetView.IsSerializationPending = true;
                try
                {
                    // Captures the target block's current contents, which Undo pastes back. The
                    // row and column header data come back through the ref arguments.
                    this.cellInfo = CellInfoRange.FromCellRange(sheetView, item2, ref this.rowInfo, ref this.columnInfo);
                    if (useRangeActions == false && spreadInfo != null)
                    {
                        // Target row heights are saved only on the snapshot path, and only when
                        // the AutoRowHeight legacy flag is cleared. With the flag set, the field
                        // is set to null, so Undo skips it.
                        if ((spreadInfo.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
                            targetAutoHeights = _book.GetAutoHeights(item2.Row, item2.Row2, true);
                        else
                            targetAutoHeights = null;
                    }
                }
                finally
                {
                    sheetView.IsSerializationPending = saveRowStates;
                }
                // Every captured sparkline gets CopyMode false before the snapshot is stored.
                SetSparklineCopyMode(cellInfo, false);

                // A move also empties the source block, so its contents must be saved too; a copy
                // only changes the target.
                if (!this.copy)
                {
                    saveRowStates = sheetView.IsSerializationPending;
                    sheetView.IsSerializationPending = true;
                    try
                    {
                        this.cellInfoSource = CellInfoRange.FromCellRange(sheetView, item, ref this.rowInfoSource, ref this.columnInfoSource);
                        if (useRangeActions == false && spreadInfo != null)
                        {
                            if ((spreadInfo.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
                                sourceAutoHeights = _book.GetAutoHeights(item.Row, item.Row2, true);
                            else
                                sourceAutoHeights = null;
                        }
                    }
                    finally
                    {
                        sheetView.IsSerializationPending = saveRowStates;
                    }
                    SetSparklineCopyMode(cellInfoSource, false);
                }
                // Shape anchors are captured only when the snapshot is taken. Otherwise the field
                // keeps its empty list, and Undo restores nothing.
                shapeAnchors = this.CaptureShapeAnchors();
            }
            return this.cellInfo != null && (this.copy || this.cellInfoSource != null);
        }

        /// <summary>
        /// Builds the list of shapes whose anchors Undo restores. Shapes that do not move with
        /// cells are always listed, with a null anchor. Shapes that move with cells are listed,
        /// with a cloned anchor, only if the drag can affect them. For whole columns (row -1) that
        /// means the shape ends at or right of undoColumn. For whole rows it means the shape ends
        /// at or below undoRow. For a block, the shape must lie inside the source block.
        /// </summary>
        private List<ShapeAnchorComparer> CaptureShapeAnchors()
        {
            var list = new List<ShapeAnchorComparer>();
            var frozenRow = this.sheetView.HasFrozenTrailingRow;
            var trailRow = this.sheetView.FirstFrozenTrailingRowIndex;
            var frozenCol = this.sheetView.HasFrozenTrailingColumn;
            var trailCol = this.sheetView.FirstFrozenTrailingColumnIndex;
            // The leftmost of the source and target columns. When whole columns are dragged and
            // trailing columns are frozen, the first frozen trailing column can lower this bound
            // further.
            var undoColumn = Math.Min(this.column, this.targetColumn);
            if (this.row == -1 && this.sheetView.HasFrozenTrailingColumn)
            {
                undoColumn = Math.Min(undoColumn, this.sheetView.FirstFrozenTrailingColumnIndex);
            }
            // The topmost of the source and target rows, lowered to the first frozen trailing row
            // in the same way when whole rows are dragged.
            var undoRow = Math.Min(this.row, this.targetRow);
            if (this.column == -1 && this.sheetView.HasFrozenTrailingRow)
            {
                undoRow = Math.Min(undoRow, this.sheetView.FirstFrozenTrailingRowIndex);
            }

            // Last row and column of the source block. For example, row 2 with rowCount 3 gives
            // row2 = 4.
            int col2 = this.column + this.columnCount - 1;
            int row2 = this.row + this.rowCount - 1;
            foreach (PSShape pShape in this.sheetView.DrawingContainer.ContainedObjects)
            {
                if (!pShape.DynamicMove)
                {
                    list.Add(new ShapeAnchorComparer(pShape, null));
                }
                else
                {
                    var rd = this.sheetView.DrawingContainer.GetShapeAnchor(pShape.UniqueIdentifier.ToString());
                    var rd2 = pShape.dynamicMoveRe;
                    // The shape's own dynamicMoveRe is used when set; otherwise an anchor is
                    // calculated from the stored anchor.
                    rd2 = (rd2 != null) ? rd2 : this.sheetView.DrawingContainer.CalculateShapeAnchor(pShape, rd, 0, -1, false);
                    // When both row and column are -1 (the whole sheet), no shape that moves with
                    // cells is listed.
                    if (this.row != -1 || this.column != -1)
                    {
                        bool flag = false;
                        if (this.row == -1)
                        {
                            if (rd2.EndColumn >= undoColumn)
                            {
                                flag = true;
                            }
                        }
                        else if (this.column == -1)
                        {
                            if (rd2.EndRow >= undoRow)
                            {
                                flag = true;
                            }
                        }
                        else
                        {
                            bool flag2 = false;
                            // Row test for a block. The shape must start at or below the block's
                            // top row. A shape that resizes with cells must also end by row2, or
                            // end exactly at row2 + 1 with a zero offset. With row2 = 4, EndRow 5
                            // and offset 0 passes, while offset 10 fails.
                            if (rd2.StartRow >= this.row)
                            {
                                if (pShape.DynamicSize)
                                {
                                    if (rd2.EndRow <= row2)
                                    {
                                        flag2 = true;
                                    }
                                    else if (rd2.EndRowOffset == 0)
                                    {
                                        if (rd2.EndRow == row2 + 1)
                                        {
                                            flag2 = true;
                                        }
                                        else if (frozenRow && rd2.EndRow == this.sheetView.RowCount + 1 && trailRow <= row2 + 1)
                                        {
                                            flag2 = true;
                                        }
                                    }
                                }
                                else if (rd2.StartRow <= row2)
                                {
                                    flag2 = true;
                                }
                            }
                            // The column test runs only after the row test passes. It mirrors the
                            // row test, using col2 and the frozen trailing columns.
                            if (flag2 && rd2.StartColumn >= this.column)
                            {
                                if (pShape.DynamicSize)
                                {
                                    if (rd2.EndColumn <= col2)
                                    {
                                        flag = true;
                                    }
                                    else if (rd2.EndColumnOffset == 0)
                                    {
                                        if (rd2.EndColumn == col2 + 1)
                                        {
                                            flag = true;
                                        }
                                        else if (frozenCol && rd2.EndColumn == this.sheetView.ColumnCount + 1 && trailCol <= col2 + 1)
                                        {
                                            flag = true;
                                        }
                                    }
                                }
                                else if (rd2.StartColumn <= col2)
                                {
                                    flag = true;
                                }
                            }
                        }
                        if (flag)
                        {
                            // A clone is stored, so later changes to the live anchor do not change
                            // the saved one.
                            list.Add(new ShapeAnchorComparer(pShape, rd2.Clone()));
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Returns a two-element array holding copies of the row group info and the column group
        /// info from RangeGroupModel, or null when neither has child groups. A column and column
        /// count of -1 mean whole rows, so only row groups are copied. A row and row count of -1
        /// mean whole columns, so only column groups are copied. A plain cell block copies neither
        /// and always returns null.
        /// </summary>
        private RangeGroupInfo[] GetRangeGroupInfos(CellRange range)
        {
            var row = range.Row;
            var column = range.Column;
            var rowCount = range.RowCount;
            var colCount = range.ColumnCount;
            var isFragmentedRowSelection = column == -1 && colCount == -1;
            var isFragmentedColumnSelection = row == -1 && rowCount == -1;
            var isFragmentedRowAndColumnSelection = isFragmentedRowSelection && isFragmentedColumnSelection;
            RangeGroupInfo rowGroupInfo = null;
            RangeGroupInfo columnGroupInfo = null;

            // When all four values are -1, both copies start at index 0 and the -1 counts are
            // passed through unchanged.
            if (isFragmentedRowAndColumnSelection)
            {
                rowGroupInfo = this.sheetView.RangeGroupModel.GetCopy(0, rowCount, true);
                columnGroupInfo = this.sheetView.RangeGroupModel.GetCopy(0, colCount, false);
            }
            else if (isFragmentedRowSelection)
            {
                // Whole rows still need a real start row and count before a row copy is made.
                if (row != -1 && rowCount != -1)
                    rowGroupInfo = this.sheetView.RangeGroupModel.GetCopy(row, rowCount, true);
            }
            else if (isFragmentedColumnSelection)
            {
                if (column != -1 && colCount != -1)
                    columnGroupInfo = this.sheetView.RangeGroupModel.GetCopy(column, colCount, false);
            }

            // The array is returned when at least one side has children; the other entry may still
            // be null.
            if ((rowGroupInfo == null || !rowGroupInfo.HasChildren()) && (columnGroupInfo == null || !columnGroupInfo.HasChildren()))
            {
                return null;
            }

            return new RangeGroupInfo[] { rowGroupInfo, columnGroupInfo };
        }

        /// <summary>
        /// Sets CopyMode on the sparkline of every cell in the range. A null range, and cells that
        /// are null or have no sparkline, are skipped.
        /// </summary>
        private void SetSparklineCopyMode(CellInfoRange range, bool copyMode)
        {
            if (range != null)
            {
                for (int i = 0; i < range.RowCount; i++)
                {
                    for (int j = 0; j < range.ColumnCount; j++)
                    {
                        CellInfo cellInfo = range[i, j];
                        if (cellInfo != null && cellInfo.SparklineInfo != null)
                        {
                            cellInfo.SparklineInfo.CopyMode = copyMode;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Undoes the drag in one of two ways. On the command path, rangeCommand reverses it.
        /// Otherwise the saved target snapshot is pasted back over the target and, for a move, the
        /// source snapshot over the source; then table names, dependencies, conditional formats,
        /// row heights, the autofilter and shape anchors are restored. On success the selection
        /// returns to the source block.
        /// </summary>
        public override bool Undo(object sender)
        {
            // -1 becomes index 0 with a count covering the whole sheet. For example, targetColumn
            // -1 gives tColumn 0 and tColumnCount = ColumnCount. These values feed
            // AdjustNamesWhenUndoDragDrop.
            int tRow = Math.Max(0, this.targetRow);
            int tRowCount = this.targetRow == -1 ? this.sheetView.RowCount : this.rowCount;
            int tColumn = Math.Max(0, this.targetColumn);
            int tColumnCount = this.targetColumn == -1 ? this.sheetView.ColumnCount : this.columnCount;

            int sRow = Math.Max(0, this.row);
            int sColumn = Math.Max(0, this.column);

            bool retVal = false;

            if(rangeCommand != null)
            {
                // Shape anchors are restored even when the command's undo fails; the failure is
                // reported only after that.
                retVal = rangeCommand.Undo(true).Success;
                if(shapeAnchors.Count != 0)
                    sheetView.DrawingContainer.RestoreShapeAnchors(shapeAnchors);
                if (retVal == false)
                    return false;
            }
            else
            {
                // The redo region is the target block and the undo region is the source block;
                // both use the source size.
                CellRange redoRegion = new CellRange(targetRow, targetColumn, this.rowCount, this.columnCount);
                CellRange undoRegion = new CellRange(this.row, this.column, this.rowCount, this.columnCount);
                if (undoRegion != null && undoRegion.IsValidRange(this.sheetView, false) && redoRegion != null && redoRegion.IsValidRange(sheetView, false))
                {
                    bool saveInDesignMode = sheetView.DrawingContainer.IsDesignMode;
                    try
                    {
                        // Design mode is on during the restore; the outer finally puts back the
                        // previous value.
                        sheetView.DrawingContainer.IsDesignMode = true;
                        // A DataObject serves as a local container for PasteFromClipboard. Each
                        // snapshot is added under its own type.
                        IDataObject clips = new DataObject();
                        if (this.cellInfo != null)
                        {
                            // The Undo flag marks this paste as an undo replay; the finally clears
                            // it again.
                            this.cellInfo.ClipboardBehavior |= ClipboardBehavior.Undo;
                            clips.SetData(this.cellInfo);
                        }

                        if (this.rowInfo != null)
                            clips.SetData(this.rowInfo);

                        if (this.columnInfo != null)
                            clips.SetData(this.columnInfo);

                        if (this.rangeGroupInfosTarget != null)
                            clips.SetData(this.rangeGroupInfosTarget);

                        // Sort info goes with the target paste only if it was captured from the
                        // target.
                        if (this.sortInfoInTarget && this.sortClipboardInfo != null)
                            clips.SetData(this.sortClipboardInfo);

                        // Only moved tables whose data range lies inside the target block go with
                        // this paste.
                        var tvci = new TableViewClipboardInfo(this.targetRow, this.targetColumn);
                        tvci.tables = new List<TableView>();
                        if (this.movedTables != null && this.movedTables.Count > 0)
                        {
                            foreach (ITableRange tr in this.movedTables.Values)
                            {
                                if(tr is TableView && redoRegion.Contains(tr.DataRange))
                                {
                                    tvci.tables.Add(tr as TableView);
                                }
                            }
                        }
                        clips.SetData(tvci);

                        // For a copy, the table dictionaries are cleared before the paste.
                        if(this.copy == true)
                        {
                            this.deletedTables = null;
                            this.movedTables = null;
                        }

                        bool saveRowStates = sheetView.IsSerializationPending;
                        sheetView.IsSerializationPending = true;
                        var isTableOrCppgSortingPresent = sheetView.HasAutoFilterSort();
                        EnhancedSortInfo tsi = isTableOrCppgSortingPresent ? new EnhancedSortInfo(sheetView.EnhancedSortInfo) : null;
                        bool sortingWasReseted = false;
                        // Always false here, because this branch runs only when rangeCommand is
                        // null.
                        var isCommandUsed = this.rangeCommand != null;
                        try
                        {
                            //undo table/cppg sorting
                            if (this.sortClipboardInfo == null && isTableOrCppgSortingPresent)
                            {
                                sheetView.EnhancedSortInfo = null;
                                sortingWasReseted = true;
                            }

                            sheetView.PasteFromClipboard(ClipboardPasteOptions.All, clips, redoRegion, this.targetRow, this.targetColumn, true, null, null, out bool handled, true, isCommandUsed);

                            // Target sort info is consumed by this paste, so the source paste
                            // below does not attach it again.
                            if (this.sortInfoInTarget == true)
                                this.sortClipboardInfo = null;
                        }
                        finally
                        {
                            if (this.cellInfo != null)
                            {
                                this.cellInfo.ClipboardBehavior &= ~ClipboardBehavior.Undo;
                            }
                            sheetView.IsSerializationPending = saveRowStates;

                            if (sortingWasReseted)
                            {
                                sheetView.EnhancedSortInfo = new EnhancedSortInfo(tsi);
                            }
                        }

                        // A move also restores the source block, using the same sequence as the
                        // target paste.
                        if (!this.copy)
                        {
                            clips = new DataObject();
                            if (this.cellInfoSource != null)
                            {
                                this.cellInfoSource.ClipboardBehavior |= ClipboardBehavior.Undo;
                                clips.SetData(this.cellInfoSource);
                            }

                            if (this.rowInfoSource != null)
                                clips.SetData(this.rowInfoSource);

                            if (this.columnInfoSource != null)
                                clips.SetData(this.columnInfoSource);

                            if (this.rangeGroupInfosSource != null)
                                clips.SetData(this.rangeGroupInfosSource);

                            if (this.sortInfoInTarget == false && this.sortClipboardInfo != null)
                                clips.SetData(this.sortClipboardInfo);

                            tvci = new TableViewClipboardInfo(this.row, this.column);
                            tvci.tables = new List<TableView>();
                            if (this.movedTables != null && this.movedTables.Count > 0)
                            {
                                foreach (ITableRange tr in this.movedTables.Values)
                                {
                                    if (tr is TableView && undoRegion.Contains(tr.DataRange))
                                    {
                                        tvci.tables.Add(tr as TableView);
                                    }
                                }
                            }

                            // Tables removed by the move are added here as well, so the paste can
                            // re-create them.
                            if (copy == false && this.deletedTables != null && this.deletedTables.Count > 0)
                            {
                                // add tables - if we deleted as part of redo we know about them allow them to be re-created.
                                foreach (ITableRange tr in this.deletedTables.Values)
                                {
                                    if (tr is TableView)
                                    {
                                        tvci.tables.Add(tr as TableView);
                                    }
                                }
                            }

                            clips.SetData(tvci);
                            

                            // Cleared after use, so later undo runs carry no tables.
                            this.deletedTables = null;
                            this.movedTables = null;

                            saveRowStates = sheetView.IsSerializationPending;
                            sheetView.IsSerializationPending = true;
                            isTableOrCppgSortingPresent = sheetView.HasAutoFilterSort();
                            tsi = isTableOrCppgSortingPresent ? new EnhancedSortInfo(sheetView.EnhancedSortInfo) : null;
                            sortingWasReseted = false;
                            try
                            {
                                //undo table/cppg sorting
                                if (this.sortClipboardInfo == null && isTableOrCppgSortingPresent)
                                {
                                    sheetView.EnhancedSortInfo = null;
                                    sortingWasReseted = true;
                                }
                                sheetView.PasteFromClipboard(ClipboardPasteOptions.All, clips, undoRegion, this.row, this.column, true, null, null, out bool handled, false, isCommandUsed);
							}
                            finally
                            {
                                sheetView.IsSerializationPending = saveRowStates;
                                if (sortingWasReseted)
                                {
                                    sheetView.EnhancedSortInfo = new EnhancedSortInfo(tsi);
                                }
                            }

                            if (cellInfoSource != null)
                            {
                                cellInfoSource.ClipboardBehavior &= ~ClipboardBehavior.Undo;
                            }

                            // Names are adjusted only when the data model is a
                            // DefaultSheetDataModel and a worksheet exists; the values clamped at
                            // the top of Undo are used.
                            var dataModel = sheetView.DataModel as DefaultSheetDataModel;
                            var worksheet = sheetView.Worksheet;
                            if(dataModel != null && worksheet != null)
                            {
                                worksheet.AdjustNamesWhenUndoDragDrop(tRow, tColumn, sRow, sColumn, tRowCount, tColumnCount);
                            }
                        }


                        //restore table column names.
                        if (this.savedTableColumnNames != null)
                        {
                            // A table missing from the sheet by now is skipped, and its saved
                            // names are dropped along with the dictionary.
                            foreach (var tp in this.savedTableColumnNames)
                            {
                                var tview = sheetView.GetTable(tp.Key);
                                if (tview != null)
                                {
                                    tview.RestoreColumnNames(tp.Value);
                                }
                            }

                            this.savedTableColumnNames.Clear();
                            this.savedTableColumnNames = null;
                        }

                        var refStyle = sheetView.ReferenceStyle;
                        // The reference style is switched to R1C1 only for RestoreDependencies and
                        // then set back.
                        sheetView.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
                        DependencyNameHelper.RestoreDependencies(this.spreadView.Owner, this.dependencyNames, null);
                        sheetView.ReferenceStyle = refStyle;
                        this.dependencyNames = null;
                        // Restores the conditional formatting and validation that
                        // PerformUndoAction captured for both blocks before changing them.
                        SheetView.RestoreConditionalAndValidation(this.rangeUndoState);
                        retVal = true;
                    }
                    finally
                    {
                        // This cleanup runs whether or not the restore succeeded. Row heights are
                        // written back starting at each block's first row.
                        sheetView.DrawingContainer.IsDesignMode = saveInDesignMode;
                        this.savedIndexes = null;
                        this.hasFilterApplied = false;
                        if (this.sourceAutoHeights != null)
                        {
                            sheetView.Worksheet.SetAutoHeights(this.sourceAutoHeights, undoRegion.Row);
                        }
                        if (this.targetAutoHeights != null)
                        {
                            sheetView.Worksheet.SetAutoHeights(this.targetAutoHeights, redoRegion.Row);
                        }
                        if(this.savedAutoFilter != null)
                        {
                            // The current filter is deleted and rebuilt on the saved bounds. The
                            // saved settings are then copied in, and the rows are marked dirty
                            // with a visibility notice so that hidden rows are evaluated again.
                            var oldRange = this.savedAutoFilter.Range;
                            this.sheetView.Worksheet.AutoFilter?.Delete();
                            this.sheetView.Worksheet.Cells[oldRange.Row, oldRange.Column, oldRange.Row2, oldRange.Column2].AutoFilter(false, true);
                            ((SpreadAutoFilterBase)savedAutoFilter).CopyToInternal(this.sheetView.Worksheet.AutoFilter);
                            this.sheetView.Worksheet.SpreadLayout.MarkRowRangeDirty(oldRange.Row, oldRange.Row2);
                            this.sheetView.Worksheet.SpreadLayout.NotifyRowVisibilityChangedInternal(oldRange.Row, oldRange.Row2, meaningfulChange: true);
                            this.savedAutoFilter = null;
                        }
                        sheetView.RefreshOwningViews();
                    }
                    // Shape anchors are restored after the view refresh in the finally.
                    if (this.shapeAnchors.Count != 0)
                        sheetView.DrawingContainer.RestoreShapeAnchors(this.shapeAnchors);
                }
            }
            // The active cell goes back to the source corner. A selection is added only when there
            // is no view or the Cells selection-block flag is set, and its shape depends on the
            // operation mode.
            if(retVal == true)
            {
                sheetView.SelectionModel.ClearSelection();
                sheetView.SetActiveCell(row, column);
                if (spreadView == null || (spreadView.SelectionBlockFlags & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells)
                {// Handle SelectionBlockOptions when selection block options being changed between dragdrop, redo, and undo.
                    // Example: from "All" to "Cells", or from "All" to "None"
                    switch (sheetView.EffectiveOperationMode)
                    {
                        case OperationMode.Normal:
                            sheetView.SelectionModel.AddSelection(row, column, rowCount, columnCount);
                            break;
                        case OperationMode.SingleSelect:
                        case OperationMode.MultiSelect:
                            sheetView.SelectionModel.AddSelection(row, -1, 1, -1);
                            break;
                        case OperationMode.ExtendedSelect:
                            sheetView.SelectionModel.AddSelection(row, -1, rowCount, -1);
                            break;
                        case OperationMode.RowMode:
                            sheetView.SelectionModel.SetAnchor(row, column);
                            break;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Runs the drag. It checks both blocks, that the target can be selected, the row and
        /// column limits, and span conflicts. A drop onto the same position only selects the
        /// target. It then works out protection and overwrite, raises the drag-drop block event,
        /// takes snapshots, and copies, moves or executes the command. It returns false only when a
        /// check fails or the command's Execute fails.
        /// </summary>
        public override bool PerformUndoAction(object sender)
        {
            CellRange item = new CellRange(this.row, this.column, rowCount, columnCount);
            CellRange item2 = new CellRange(this.targetRow, this.targetColumn, this.rowCount, this.columnCount);
            // The sender is expected to be a SpreadView; SaveUndoState and Undo read it through
            // the spreadView field.
            this.spreadView = (sender as SpreadView);

            if (item != null && item.IsValidRange(this.sheetView, false) &&
                item2 != null && item2.IsValidRange(this.sheetView, false) &&
                this.spreadView.IsCellSelectionAllowed(this.sheetView, targetRow, targetColumn, targetRow + rowCount - 1, targetColumn + columnCount - 1) == true)
            {
                // When column data is restricted, the target column may not go past
                // NonEmptyColumnCount; RuntimeAllowFlag sets the same limit on rows.
                if (!this.sheetView.IsColumnDataRestricted || this.targetColumn <= this.sheetView.NonEmptyColumnCount)
                {
                    if (!this.sheetView.RuntimeAllowFlag || this.targetRow <= this.sheetView.NonEmptyRowCount)
                    {
                        if (!this.sheetView.HasSpanConflictOnCopy(row, column, targetRow, targetColumn, rowCount, columnCount, copy))
                        {
                            if (this.row == this.targetRow && this.column == this.targetColumn)
                                return SelectTargetRange(); //cell didn't move

                            bool isprotected = false;
                            // Protection is checked only when the action is Enabled. The target
                            // counts as protected only if its cells are locked and the sheet's
                            // Protect is set.
                            if (this.Enabled == true)
                            {
                                isprotected = this.sheetView.IsCellRangeLocked(
                                    this.targetRow == -1 ? 0 : this.targetRow,
                                    this.targetColumn == -1 ? 0 : this.targetColumn,
                                    this.rowCount == -1 ? this.sheetView.RowCount : this.targetRow + this.rowCount - 1,
                                    this.columnCount == -1 ? this.sheetView.ColumnCount : this.targetColumn + this.columnCount - 1) && this.sheetView.Protect;
                            }

                            bool overwrite = false;
                            bool moveRowColumn = false;
                            int cutCopy = copy ? 1 : 0;

                            // The second value in each pair is a count, not an end index. For
                            // example, targetRow 5 with rowCount 3 scans rows 5 to 7.
                            int rowTopIndex = targetRow == -1 ? 0 : targetRow;
                            int rowBottomIndex = targetRow == -1 ? sheetView.RowCount : this.rowCount;
                            int columnLeftIndex = targetColumn == -1 ? 0 : targetColumn;
                            int columnRightIndex = targetColumn == -1 ? sheetView.ColumnCount : this.columnCount;
                            int undoRow = Math.Max(0, this.row);
                            int undoColumn = Math.Max(0, this.column);


                            // When whole columns or whole rows are dragged, locked header and
                            // footer ranges on either side also count as protection.
                            if (Enabled && targetRow == -1 && !isprotected)
                                isprotected = sheetView.IsColumnHeaderRangeLocked(item2) || sheetView.IsColumnFooterRangeLocked(item2);

                            if (Enabled && row == -1 && !isprotected)
                                isprotected = sheetView.IsColumnHeaderRangeLocked(item) || sheetView.IsColumnFooterRangeLocked(item);

                            if (Enabled && targetColumn == -1 && !isprotected)
                                isprotected = sheetView.IsRowHeaderRangeLocked(item2);

                            if (Enabled && column == -1 && !isprotected)
                                isprotected = sheetView.IsRowHeaderRangeLocked(item);


                            ISheetDataModel dataModel = sheetView.DataModel;
                            // overwrite becomes true at the first non-null value in the target.
                            // The break leaves the inner loop, and the !overwrite condition stops
                            // the outer loop.
                            for (int i = rowTopIndex; i < rowTopIndex + rowBottomIndex && !overwrite; i++)
                            {
                                for (int j = columnLeftIndex; j < columnLeftIndex + columnRightIndex; j++)
                                {
                                    if (dataModel.GetValue(i, j) != null)
                                    {
                                        overwrite = true;
                                        break;
                                    }
                                }
                            }

                            // A move also changes the source, so locked source cells block it as
                            // well.
                            if (Enabled && !isprotected && !copy)
                            {
                                isprotected = sheetView.IsCellRangeLocked(undoRow, undoColumn, rowBottomIndex, columnRightIndex) && sheetView.Protect;
                            }

                            // Handlers may change cutCopy, moveRowColumn and isprotected through
                            // the ref arguments. Whole rows or whole columns report -1 end
                            // indexes.
                            if (spreadView != null)
                                this.spreadView.Owner.RaiseDragDropBlock(this.spreadView, this.row, this.column,
                                    this.rowCount == -1 ? -1 : this.row + this.rowCount - 1,
                                    this.columnCount == -1 ? -1 : this.column + this.columnCount - 1,
                                    this.targetRow, this.targetColumn,
                                    this.rowCount == -1 ? -1 : this.targetRow + this.rowCount - 1,
                                    this.columnCount == -1 ? -1 : this.targetColumn + this.columnCount - 1,
                                    overwrite,
                                    ref cutCopy, ref moveRowColumn, ref isprotected);

                            // These results are stored before SaveUndoState, because the command
                            // path reads them to choose its options and actions.
                            this.isCopyOperation = (cutCopy == 1);
                            this.isMoveRowColumn = moveRowColumn;
                            // When the block is protected or nothing was captured, the sheet is
                            // left unchanged, but the target is still selected and true is
                            // returned.
                            if (!isprotected && this.SaveUndoState())
                            {
                                if (this.spreadView != null)
                                {
                                    // Editing in a cell or in the filter bar is stopped before the
                                    // cells are changed.
                                    if (this.spreadView.EditingControl != null)
                                    {
                                        this.spreadView.StopCellEditing();
                                    }
                                    if (this.spreadView.FilterBarEditingControl != null)
                                    {
                                        this.spreadView.StopFilterBarEditing();
                                    }
                                }

                                if(rangeCommand != null)
                                {
                                    // Drawings are notified before the command executes.
                                    sheetView.NotifyDrawingOnMove(row, column, row + rowCount - 1, column + columnCount - 1, rowCount, columnCount, moveRowColumn);
                                    bool retVal = rangeCommand.Execute(null).Success;
                                    if (retVal == true)
                                    {
                                        // Shapes are moved only when this is not a row/column move
                                        // and every index lies between -1 and the data model's
                                        // count minus one.
                                        if (!moveRowColumn &&
                                            -1 <= this.row && this.row < dataModel.RowCount && -1 <= this.column && this.column < dataModel.ColumnCount &&
                                            -1 <= this.targetRow && this.targetRow < dataModel.RowCount && -1 <= this.targetColumn && this.targetColumn < dataModel.ColumnCount)
                                            sheetView.DrawingContainer.MoveShapes(this.row, this.column, this.targetRow, this.targetColumn, this.rowCount, this.columnCount);
                                        if(this.spreadView != null)
                                            this.spreadView.Owner.RaiseDragDropBlockCompleted(this.spreadView, this.row, this.column,
                                                this.rowCount == -1 ? -1 : this.row + this.rowCount - 1,
                                                this.columnCount == -1 ? -1 : this.column + this.columnCount - 1,
                                                this.targetRow, this.targetColumn,
                                                this.rowCount == -1 ? -1 : this.targetRow + this.rowCount - 1,
                                                this.columnCount == -1 ? -1 : this.targetColumn + this.columnCount - 1,
                                                overwrite, cutCopy, moveRowColumn);
                                        return SelectTargetRange();
                                    }
                                    else
                                        return false;
                                }

                                // The event's result (cutCopy), not the constructor's copy flag,
                                // decides between copy and cut here.
                                if (cutCopy == 1)
                                {// This is Copy
                                    if (!moveRowColumn)
                                    {
                                        SheetView.CaptureConditionalAndValidation(this.sheetView, ref this.rangeUndoState, new List<CellRange>
                                        {
                                            new CellRange(this.row, this.column, this.rowCount, this.columnCount),
                                            new CellRange(this.targetRow, this.targetColumn, this.rowCount, this.columnCount)
                                        });
                                    }

                                    // CopyRange2 returns the dependency names and the table
                                    // dictionaries through its out arguments; Undo later uses
                                    // them.
                                    this.sheetView.CopyRange2(this.row, this.column, this.targetRow, this.targetColumn, this.rowCount, this.columnCount, ModifierFlags.AllModifiers, false, true, out this.dependencyNames, out this.deletedTables, out this.movedTables, false);
                                    var sp = sheetView.GetFirstOwner();
                                    if (sp != null && (sp.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
                                    {
                                        sheetView.Worksheet.AutoFitMergedRows(item, item2, false);
                                    }
                                }
                                else
                                {  // This is Cut
                                    // isUndoing is true during MoveRange and is restored in the
                                    // finally, even if the move throws.
                                    bool wasUndoing = this.sheetView.isUndoing;
                                    this.sheetView.isUndoing = true;
                                    try
                                    {
                                        if (!moveRowColumn)
                                        {
                                            SheetView.CaptureConditionalAndValidation(this.sheetView, ref this.rangeUndoState, new List<CellRange>
                                            {
                                                new CellRange(this.row, this.column, this.rowCount, this.columnCount),
                                                new CellRange(this.targetRow, this.targetColumn, this.rowCount, this.columnCount)
                                            });
                                        }
                                        sheetView.MoveRange(this.row, this.column, this.targetRow, this.targetColumn, this.rowCount, this.columnCount, moveRowColumn);
                                        var sp = sheetView.GetFirstOwner();
                                        if (sp != null && (sp.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
                                        {
                                            sheetView.Worksheet.AutoFitMergedRows(item, item2, false);
                                        }
                                    }
                                    finally
                                    {
                                        this.sheetView.isUndoing = wasUndoing;
                                    }
                                }

                                // Raised after a copy or a move, with the same arguments as the
                                // block event.
                                if (this.spreadView != null)
                                    this.spreadView.Owner.RaiseDragDropBlockCompleted(this.spreadView, this.row, this.column,
                                this.rowCount == -1 ? -1 : this.row + this.rowCount - 1,
                                this.columnCount == -1 ? -1 : this.column + this.columnCount - 1,
                                this.targetRow, this.targetColumn,
                                this.rowCount == -1 ? -1 : this.targetRow + this.rowCount - 1,
                                this.columnCount == -1 ? -1 : this.targetColumn + this.columnCount - 1,
                                overwrite, cutCopy, moveRowColumn);
                            }
                            return SelectTargetRange();
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Clears the selection, moves the active cell to the target corner, and selects according
        /// to the operation mode unless selection blocks are turned off. It always returns true.
        /// </summary>
        private bool SelectTargetRange()
        {
            sheetView.SelectionModel.ClearSelection();

            bool isActiveCellMoved = false;
            sheetView.SetActiveCellWithFlag(targetRow, targetColumn, true, ref isActiveCellMoved);

            var isSelectionBlockEnable = (spreadView == null || spreadView.Owner.SelectionBlockOptions != SelectionBlockOptions.None);
            if (isSelectionBlockEnable) // Handle SelectionBlockOptions when selection block options being changed between dragdrop, redo, and undo.
            {
                // Example: from "All" to "Cells", or from "All" to "None"
                if (sheetView.EffectiveOperationMode == OperationMode.Normal)
                {
                    AddSelectionWithUndo(this.targetRow, this.targetColumn, this.rowCount, this.columnCount);
                }
                else if (sheetView.EffectiveOperationMode == OperationMode.SingleSelect || sheetView.EffectiveOperationMode == OperationMode.MultiSelect)
                {
                    AddSelectionWithUndo(this.targetRow, -1, 1, -1);
                }
                else if (sheetView.EffectiveOperationMode == OperationMode.ExtendedSelect)
                {
                    AddSelectionWithUndo(this.targetRow, -1, this.rowCount, -1);
                }
                else if (sheetView.EffectiveOperationMode == OperationMode.RowMode)
                {
                    if (!isActiveCellMoved)
                    {
                        // In row mode, when the active cell did not move, the target is clamped
                        // into the sheet and written back to the fields, so later calls see the
                        // clamped values. For example, -1 becomes 0, and 120 on a 100-row sheet
                        // becomes 99.
                        this.targetRow = Math.Max(0, Math.Min(this.targetRow, this.sheetView.RowCount - 1));
                        this.targetColumn = Math.Max(0, Math.Min(this.targetColumn, this.sheetView.ColumnCount - 1));

                        // An empty sheet gets no anchor.
                        if ((this.sheetView.ColumnCount > 0) && (this.sheetView.RowCount > 0))
                        {
                            // when grouping is enabled. If the number of rows increased (due to upward move) and thats spill into a grouped row. OOB error.
                            if (this.sheetView.Models.Data is IGroupSupport)
                                this.targetRow = Math.Min(this.targetRow, this.sheetView.RowCount - 1);

                            this.sheetView.SelectionModel.SetAnchor(this.targetRow, this.targetColumn);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Adds the selection and raises SelectionChanged for the same block through the sheet's
        /// RalraNo when one is present.
        /// </summary>
        private void AddSelectionWithUndo(int row, int column, int rows, int cols)
        {
            sheetView.SelectionModel.AddSelection(row, column, rows, cols);

            RalraNo spread = sheetView.RalraNo;
            if (spread != null)
            {
                spread.RaiseSelectionChanged(this.spreadView, new CellRange(row, column, rows, cols));
            }
        }

        /// <summary>
        /// Gets a string that represent the undo action
        /// </summary>
        /// <returns>A string that represent the undo action</returns>
        public override string ToString()
        {
            // The description comes from the localized resource key for a range drag-drop.
            return GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Range.DragDrop");
        }

        /// <summary>
        /// Table name mapped to the captured column names; filled by SaveUndoState, then consumed
        /// and cleared by Undo.
        /// </summary>
        private Dictionary<string, object> savedTableColumnNames;
        private Dictionary<string, DependencyNameHelper> dependencyNames;
        /// <summary>
        /// Clones of tables kept by name. Undo passes them with its pastes so the tables are put
        /// back or re-created.
        /// </summary>
        private Dictionary<string, ITableRange> movedTables;
        private Dictionary<string, ITableRange> deletedTables;
        private GrapeCity.Spreadsheet.AutoFilter savedAutoFilter;
        private SpreadView spreadView;
        private int[] savedIndexes;
        /// <summary>
        /// Set while saving a move whose tables have an active row filter; reset in Undo's finally.
        /// </summary>
        private bool hasFilterApplied; 
        
        protected SheetView sheetView;
        protected int row;
        protected int column;
        protected int rowCount;
        protected int columnCount;
        protected int targetRow;
        protected int targetColumn;
        protected bool copy;
        protected CellInfoRange cellInfo;
        protected ColumnClipInfoRange columnInfo;
        protected RowClipInfoRange rowInfo;
        protected CellInfoRange cellInfoSource;
        protected ColumnClipInfoRange columnInfoSource;
        protected RowClipInfoRange rowInfoSource;
        /// <summary>
        /// When non-null, PerformUndoAction executes this command and Undo reverses it, so the
        /// snapshot fields are not pasted back.
        /// </summary>
        private GrapeCity.Spreadsheet.Commands.Command rangeCommand;
        private int[] sourceAutoHeights;
        private int[] targetAutoHeights;
        private EnhancedSortClipboardInfo sortClipboardInfo;
        /// <summary>
        /// True when sortClipboardInfo was taken from the target block, false when taken from the
        /// moved source.
        /// </summary>
        private bool sortInfoInTarget;
        /// <summary>
        /// Both are set from the drag-drop event's result just before SaveUndoState and choose the
        /// command's actions and options.
        /// </summary>
        private bool isCopyOperation;
        private bool isMoveRowColumn;
        protected RangeGroupInfo[] rangeGroupInfosSource;
        protected RangeGroupInfo[] rangeGroupInfosTarget;
        private RangeUndoState rangeUndoState;
        /// <summary>
        /// Starts empty and is replaced only by the non-null list from CaptureShapeAnchors, so
        /// Undo's Count checks need no null test.
        /// </summary>
        private List<ShapeAnchorComparer> shapeAnchors = new List<ShapeAnchorComparer>();
    }
}
