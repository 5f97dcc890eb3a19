/*
 * Records and carries out a drag-and-drop move or copy of a cell block on a sheet view, and
 * reverses it. PerformUndoAction checks the source and target, checks protection and scans the
 * target for values. It then raises the drag-drop block event, whose handlers may change the copy
 * mode, the protection flag and the source-content flag, and calls SaveUndoState to snapshot state
 * before anything changes. The change runs either through a RangeActionsCommand, whose own Undo is
 * used later, or through CopyRangeWithSnapshots or MoveRange. In that second case Undo pastes the
 * saved target snapshot, and for a move the saved source snapshot, back through
 * PasteClipboardData. Both paths reapply the floating-shape anchors gathered by
 * CollectDrawingAnchors and then reset the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.Win.AutoFilter;
using CellRange = FarPoint.Win.Spread.Model.CellRange;
using ITableRange = FarPoint.Win.Spread.Model.ITableRange;


namespace FarPoint.Win.Spread.UndoRedo
{ 	
    /// <summary>
    /// UndoAction for dragdrop
    /// </summary>
	public class CellDragDropUndoAction:UndoAction
	{
        /// <summary>
        /// Option values passed unchanged to RangeActionsCommand: SaveUndoState uses
        /// TargetManipulationOptions when _includeTarget is set and FullManipulationOptions
        /// otherwise.
        /// </summary>
        private const ManipulationOptions TargetManipulationOptions = (ManipulationOptions)3;
        private const ManipulationOptions FullManipulationOptions = (ManipulationOptions)2047;
        /// <summary>
        /// Passed to both PasteClipboardData calls in Undo.
        /// </summary>
        private const ManipulationOptions NoManipulationOptions = 0;
        /// <summary>
        /// Action values for RangeActionsCommand: CopyRangeActions is chosen when isCutPaste is set
        /// (the event left copyStatus at 1), MoveRangeActions otherwise.
        /// </summary>
        private const RangeActionsCommand.Actions CopyRangeActions = (RangeActionsCommand.Actions)2;
        private const RangeActionsCommand.Actions MoveRangeActions = (RangeActionsCommand.Actions)3;

        /// <summary>
        /// Column names captured per table name through CaptureColumnNames, first for tables in the
        /// target block and then, for a move, for tables in the source block; Undo puts them back
        /// with RestoreColumnNames and then drops the dictionary.
        /// </summary>
        private Dictionary<string, object> _accessories;
        /// <summary>
        /// Formula snapshot of cells, tables and defined names that depend on the affected tables;
        /// Undo reapplies it under R1C1 reference style and then sets it to null.
        /// </summary>
        private Dictionary<string, FormulaSnapshot> _tableViewSnapshotsAll = null;
        /// <summary>
        /// Deep copies of tables overlapping the target block, keyed by table name; Undo gives
        /// those whose data range lies in the target block to the target paste, and those lying in
        /// the source block to the source paste.
        /// </summary>
        private Dictionary<string, ITableRange> _tableSnapshotsClipboard = null;
        /// <summary>
        /// Deep copies of the tables that a move carries out of the source block, keyed by the
        /// clone's name; Undo adds every one of them to the source paste.
        /// </summary>
        private Dictionary<string, ITableRange> _tableSnapshotsEntireObject = null;
        /// <summary>
        /// Copy of the sheet's AutoFilter, held on a separate worksheet and taken only when its
        /// range meets the source or target block; Undo rebuilds the sheet's AutoFilter from it.
        /// </summary>
        private GrapeCity.Spreadsheet.AutoFilter _oldAutoFilter;
		/// <summary>
		/// Set from the sender in PerformUndoAction; SaveUndoState returns false while it is null.
		/// </summary>
		private SpreadView _spreadView;
        private int[] _autoHeightsCache = null;
        /// <summary>
        /// Set when a captured table has a row filter applied; Undo resets it to false.
        /// </summary>
        private bool _hasAnyTableViewRowFilter = false;

        /// <summary>
        /// Sheet view
        /// </summary>
        protected SheetView		sheetView;

        /// <summary>
        /// Row
        /// </summary>
        protected int			row;

        /// <summary>
        /// Column
        /// </summary>
        protected int			column;
        
        /// <summary>
        /// Row count
        /// </summary>
        protected int			rowCount;
        
        /// <summary>
        /// Column count
        /// </summary>
		protected int			columnCount;

        /// <summary>
        /// Target row
        /// </summary>
        protected int			targetRow;

        /// <summary>
        /// Column target
        /// </summary>
		protected int			targetColumn;

        /// <summary>
        /// Copy flag
        /// </summary>
		protected bool			copy;

        /// <summary>
        /// Cell info
        /// </summary>
        protected CellInfoRange cellInfo;

        /// <summary>
        /// Column info
        /// </summary>
        protected ColumnClipInfoRange columnInfo;
        
        /// <summary>
        /// Row info
        /// </summary>
		protected RowClipInfoRange rowInfo;

        /// <summary>
        /// Cell info of range
        /// </summary>
        protected CellInfoRange cellInfoSource;

        /// <summary>
        /// Columns info of range
        /// </summary>
        protected ColumnClipInfoRange columnInfoSource;

        /// <summary>
        /// Rows info of range
        /// </summary>
        protected RowClipInfoRange rowInfoSource;

        /// <summary>
        /// Built by SaveUndoState on the command path. When it is non-null, PerformUndoAction
        /// executes it and Undo calls its Undo instead of pasting snapshots.
        /// </summary>
        private Command _cellMoveOnlyCommand;
        /// <summary>
        /// Auto row heights of the source and target rows, read before the change unless the
        /// AutoRowHeight legacy bit is set; Undo writes each back starting at its range's first
        /// row.
        /// </summary>
        private int[] _sourceAutoHeightsCache = null;
        private int[] _targetAutoHeightsCache = null;
        /// <summary>
        /// Sort settings captured relative to whichever block (source for a move, else target)
        /// contains the AutoFilter sort range.
        /// </summary>
        private ColumnSortClipInfo _enhancedSortInfo = null;
        /// <summary>
        /// Set from copyStatus after the drag-drop event. It must be set before SaveUndoState runs,
        /// because that method reads it to choose the command's action.
        /// </summary>
        private bool isCutPaste = false;
        /// <summary>
        /// True when the sort snapshot was taken against the target block, so Undo sends it with
        /// the target paste; false sends it with the source paste.
        /// </summary>
        private bool _includeSource = false; 
        /// <summary>
        /// Copied from the event's checkSourceContent flag. It picks the command's manipulation
        /// options, and while set it stops the data-validation capture and the MoveShapes call.
        /// </summary>
        private bool _includeTarget = false;

        /// <summary>
        /// RangeGroupInfos of source
        /// </summary>
        protected RangeGroupInfo[] rangeGroupInfosSource;
        
        /// <summary>
        /// RangeGroupInfos of target
        /// </summary>
        protected RangeGroupInfo[] rangeGroupInfosTarget;
        
        /// <summary>
        /// Data validations over the source and target blocks, captured by CaptureDataValidations
        /// before a non-command change and handed to RestoreDataValidations in Undo.
        /// </summary>
        private SheetDataSnapshot _drawingsInfo;

        /// <summary>
        /// Builds the shape-layout list that Undo reapplies through ApplyShapeLayoutEntries. Shapes
        /// that do not move with cells go in with a null anchor; moving shapes go in with a cloned
        /// anchor only if they fall in the block, or past the cut for whole rows or columns.
        /// </summary>
        List<DrawingShapeComparer> CollectDrawingAnchors()
        {
            List<DrawingShapeComparer> list = new List<DrawingShapeComparer>();
            bool hasFrozenTrailingRow = this.sheetView.HasFrozenTrailingRow;
            bool hasFrozenTrailingColumn = this.sheetView.HasFrozenTrailingColumn;
            int firstFrozenTrailingRowIndex = this.sheetView.FirstFrozenTrailingRowIndex;
            int firstFrozenTrailingColumnIndex = this.sheetView.FirstFrozenTrailingColumnIndex;
            // For whole-column blocks (row -1), any shape ending at or right of the leftmost of
            // source and target may shift. Example: column 4 dragged to column 1 gives threshold
            // 1, lowered further to the first frozen trailing column if that is smaller.
            int horizonCutThreshold = System.Math.Min(this.column, this.targetColumn);
            if (this.row == -1 && this.sheetView.HasFrozenTrailingColumn)
            {
                horizonCutThreshold = System.Math.Min(horizonCutThreshold, this.sheetView.FirstFrozenTrailingColumnIndex);
            }
            // Same rule for whole-row blocks (column -1): the threshold is the upper of source and
            // target row, lowered to the first frozen trailing row when one exists.
            int verticalCutThreshold = System.Math.Min(this.row, this.targetRow);
            if (this.column == -1 && this.sheetView.HasFrozenTrailingRow)
            {
                verticalCutThreshold = System.Math.Min(verticalCutThreshold, this.sheetView.FirstFrozenTrailingRowIndex);
            }
            // Inclusive last indexes; column 3 with columnCount 2 gives lastColumn 4.
            int lastColumn = this.column + this.columnCount - 1;
            int lastRow = this.row + this.rowCount - 1;
            foreach (DrawingSpace.PSShape shape in this.sheetView.DrawingContainer.ContainedObjects)
            {
                // Shapes without DynamicMove are stored with a null anchor and are not filtered by
                // position.
                if (!shape.DynamicMove)
                {
                    list.Add(new DrawingShapeComparer(shape, null));
                }
                else
                {
                    CellAnchor storedAnchor = sheetView.DrawingContainer.GetCellRange(shape.UniqueIdentifier.ToString());
                    CellAnchor anchor = shape.ShapeLocator;
                    // Falls back to an anchor worked out from the stored cell range when the shape
                    // has no ShapeLocator.
                    anchor = (anchor != null) ? anchor : sheetView.DrawingContainer.GetShapeRange(shape, storedAnchor, 0, -1, false);
                    // With both row and column at -1 the whole sheet is the block, and moving
                    // shapes are left out of the list.
                    if ((this.row == -1) && (this.column == -1))
                    {
                        continue;
                    }
                    bool include = false;
                    // Whole-column block: the shape is kept when its last column reaches the
                    // horizontal threshold.
                    if (this.row == -1)
                    {
                        if (anchor.EndColumn >= horizonCutThreshold)
                        {
                            include = true;
                        }
                    }
                    else if (this.column == -1)
                    {
                        // Whole-row block: the shape is kept when its last row reaches the
                        // vertical threshold.
                        if (anchor.EndRow >= verticalCutThreshold)
                        {
                            include = true;
                        }
                    }
                    else
                    {
                        // Cell block: the shape must start inside the block. A resizing shape must
                        // also end inside it, or end exactly one past the last row or column with
                        // no extra span, or end at count+1 inside a frozen trailing area that
                        // starts no later than one past the block.
                        bool rowMatches = false;
                        if (anchor.StartRow >= this.row)
                        {
                            if (shape.DynamicSize)
                            {
                                if (anchor.EndRow <= lastRow)
                                {
                                    rowMatches = true;
                                }
                                else if (anchor.RowSpanExtra == 0)
                                {
                                    // Example: row 2, rowCount 3 gives lastRow 4; a resizing shape
                                    // with StartRow 3, EndRow 5 and RowSpanExtra 0 ends on the row
                                    // just after the block and still matches.
                                    if (anchor.EndRow == (lastRow + 1))
                                    {
                                        rowMatches = true;
                                    }
                                    else if (((hasFrozenTrailingRow && (anchor.EndRow == (sheetView.RowCount + 1))) && (firstFrozenTrailingRowIndex <= (lastRow + 1))))
                                    {
                                        // Covers a shape stretched to RowCount + 1 in frozen
                                        // trailing rows when those rows begin at or above the row
                                        // just after the block.
                                        rowMatches = true;
                                    }
                                }
                            }
                            else if (anchor.StartRow <= lastRow)
                            {
                                rowMatches = true;
                            }
                        }
                        // Columns use the same tests as rows, checked only once the rows have
                        // matched.
                        if (rowMatches && (anchor.StartColumn >= this.column))
                        {
                            if (shape.DynamicSize)
                            {
                                if (anchor.EndColumn <= lastColumn)
                                {
                                    include = true;
                                }
                                else if (anchor.ColumnSpanExtra == 0)
                                {
                                    if (anchor.EndColumn == (lastColumn + 1))
                                    {
                                        include = true;
                                    }
                                    else if (((hasFrozenTrailingColumn && (anchor.EndColumn == (sheetView.ColumnCount + 1))) && (firstFrozenTrailingColumnIndex <= (lastColumn + 1))))
                                    {
                                        include = true;
                                    }
                                }
                            }
                            else if (anchor.StartColumn <= lastColumn)
                            {
                                include = true;
                            }
                        }
                    }
                    if (include)
                    {
                        // A clone of the anchor is stored rather than the live locator object.
                        list.Add(new DrawingShapeComparer(shape, anchor.Clone()));
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Initializes an instance of <see cref="CellDragDropUndoAction"/>.
        /// </summary>
        public CellDragDropUndoAction( SheetView sheetView, int row, int column, int rowCount, int columnCount, int targetRow, int targetColumn, bool copy)
            : this (sheetView, row, column, rowCount, columnCount, targetRow, targetColumn, copy, false)
        {
        }

        /// <summary>
        /// Starts empty so the Count checks in Undo hold even when SaveUndoState never reached
        /// CollectDrawingAnchors.
        /// </summary>
        private List<DrawingShapeComparer> _sourceDrawingsInfo = new List<DrawingShapeComparer>();

        /// <summary>
        /// Stores the block geometry. The SaveUndoState call here returns false at once because
        /// _spreadView is still null; the real snapshot is taken when PerformUndoAction calls it
        /// again after setting _spreadView.
        /// </summary>
        internal CellDragDropUndoAction( SheetView sheetView, int row, int column, int rowCount, int columnCount, int targetRow, int targetColumn, bool copy, bool autoUndo)
            : base(autoUndo)
        {
            this.sheetView = sheetView;
            this.row = row;
            this.column = column;
            this.rowCount = rowCount;
            this.columnCount = columnCount;
            this.targetRow = targetRow;
            this.targetColumn = targetColumn;
            this.copy = copy;
            //record data of source data range and target data range
            SaveUndoState();
        }

        /// <summary>
        /// Copies outline groups only for blocks spanning whole rows or whole columns, and returns
        /// a two-slot array [rowGroups, columnGroups] in which either slot may be null. It returns
        /// null when neither copy has children.
        /// </summary>
        private RangeGroupInfo[] GetRangeGroupCopies(CellRange range)
        {
            int rangeRow = range.Row;
            int rangeColumn = range.Column;
            int rangeRowCount = range.RowCount;
            int rangeColumnCount = range.ColumnCount;

            // allColumns means the block spans every column (whole rows), so row groups are
            // copied; allRows means whole columns, so column groups are copied.
            bool allColumns = (rangeColumn == -1) && (rangeColumnCount == -1);
            bool allRows = (rangeRow == -1) && (rangeRowCount == -1);
            bool allCells = allColumns && allRows;
            RangeGroupInfo rowGroups = null;
            RangeGroupInfo columnGroups = null;
            if (allCells)
            {
                // For the whole sheet the -1 counts are passed on to GetCopy as they are.
                rowGroups = sheetView.RangeGroupModel.GetCopy(0, rangeRowCount, true);
                columnGroups = sheetView.RangeGroupModel.GetCopy(0, rangeColumnCount, false);
            }
            else if (allColumns)
            {
                if ((rangeRow != -1) && (rangeRowCount != -1))
                {
                    rowGroups = sheetView.RangeGroupModel.GetCopy(rangeRow, rangeRowCount, true);
                }
            }
            else if (allRows && ((rangeColumn != -1) && (rangeColumnCount != -1)))
            {
                columnGroups = sheetView.RangeGroupModel.GetCopy(rangeColumn, rangeColumnCount, false);
            }
            // An empty or missing group copy is not worth pasting back, so null tells Undo to
            // leave groups out of the clipboard data.
            if (((rowGroups != null) && rowGroups.HasChildren()) || ((columnGroups != null) && columnGroups.HasChildren()))
            {
                return new RangeGroupInfo[] { rowGroups, columnGroups };
            }
            return null;
        }

        /// <summary>
        /// Saves the undo state.
        /// </summary>
        protected override bool SaveUndoState()
        {
            // Returns false before PerformUndoAction has set _spreadView, which also happens on
            // the constructor's call.
            if (_spreadView == null || this.sheetView == null)
                return false;

            Worksheet sheet = this.sheetView.Worksheet;
            int rowEnd = this.row + this.rowCount - 1;
            int columnEnd = this.column + this.columnCount - 1;
            //save source data range data
            RalraNo ralraNo = this.sheetView.GetFirstOwnerSpread();
            // The command path needs a first owner spread without the Style legacy bit, and a
            // sheet with no horizontal grid lines and no column mapping.
            bool useCache = ralraNo != null && (ralraNo.LegacyBehaviors & LegacyBehaviors.Style) == 0;
            bool hasContent = false;

            if (useCache && !this.sheetView.HasHorizontalGridLines && !this.sheetView.HasColumnMapping)
            {
                // isCutPaste and _includeTarget are read here, so PerformUndoAction sets them from
                // the event before calling this method.
                _cellMoveOnlyCommand = new RangeActionsCommand(sheet, this.row, this.column, this.rowCount, this.columnCount, sheet, this.targetRow, this.targetColumn, this._includeTarget ? TargetManipulationOptions : FullManipulationOptions, this.isCutPaste ? CopyRangeActions : MoveRangeActions, true);
                _cellMoveOnlyCommand.IsUIAction = Enabled;
                // BeforeExecute is called now, before any cell changes; Undo later relies on this
                // command's Undo(true).
                _cellMoveOnlyCommand.BeforeExecute();
                // hasContent marks the command path. The table, AutoFilter, outline-group and sort
                // snapshots below are then skipped, as are the auto-height reads.
                hasContent = true;
            }

            CellRange sourceDataRange = new CellRange(this.row, this.column, this.rowCount, this.columnCount);
            CellRange targetDataRange = new CellRange(this.targetRow, this.targetColumn, sourceDataRange.RowCount, sourceDataRange.ColumnCount);
            List<Model.ITableRange> tableViewSource = null;
            List<Model.ITableRange> tableViewTarget = null;
            _hasAnyTableViewRowFilter = false;
            bool hasTableView = sheetView.TableViewManager.Count > 0;

            List<ITableRange> targets = null;

            if (!hasContent)
            {
                if (!this.copy)
                {
                    if (hasTableView)
                    {
                        // Returns the tables affected at the target and at the source through the
                        // out parameters, either of which may be null.
                        sheetView.TableViewManager.EnsureTableRangesInternal(row, column, targetRow, targetColumn, rowCount, columnCount, out tableViewTarget, out tableViewSource);

                        HashSet<System.Drawing.Point> impactedOliceIds = new HashSet<System.Drawing.Point>();
                        HashSet<string> impactedTableNames = new HashSet<string>();
                        HashSet<string> impactedDefinedNames = new HashSet<string>();
                        Dictionary<string, HashSet<System.Drawing.Point>> impactedCellAddresses = new Dictionary<string, HashSet<System.Drawing.Point>>();
                        // Seeds one empty address set per sheet name, so dependents found on any
                        // sheet have a set to land in.
                        foreach (SheetView sv in this._spreadView.Owner.Sheets)
                        {
                            impactedCellAddresses.Add(sv.SheetName, new HashSet<System.Drawing.Point>());
                        }
                        //snapshots of table of source
                        if (tableViewSource != null && tableViewSource.Count > 0)
                        {
                            this._tableSnapshotsEntireObject = new Dictionary<string, ITableRange>();
                            foreach (var tv in tableViewSource)
                            {
                                var table = tv as TableView;
                                // Adds the cells, table names and defined names that depend on
                                // this table to the sets shared with the target loop, so one
                                // formula snapshot covers both.
                                sheetView.Worksheet.GetDependentCellsAndDefinedNames(table.BoundTable, ref impactedCellAddresses, ref impactedTableNames, ref impactedDefinedNames);

                                if (tv is ICloneable)
                                {
                                    if (!_hasAnyTableViewRowFilter && tv is TableView && ((TableView)tv).TableRowFilterInternal != null)
                                    {
                                        _hasAnyTableViewRowFilter = ((TableView)tv).TableRowFilterInternal.IsAnyFilterApplied();
                                    }

                                    var clone = (tv as ICloneable).Clone() as ITableRange;
                                    // Dictionary.Add throws if two cloned tables share a name.
                                    this._tableSnapshotsEntireObject.Add(clone.Name, clone); //save a deep copy of source table which will be moved to target
                                }
                            }
                        }
                        //snapshots of data of target
                        if (tableViewTarget != null && tableViewTarget.Count > 0)
                        {
                            this._tableSnapshotsClipboard = new Dictionary<string, ITableRange>();
                            foreach (var tv in tableViewTarget)
                            {
                                if (!_hasAnyTableViewRowFilter && tv is TableView && ((TableView)tv).TableRowFilterInternal != null)
                                {
                                    _hasAnyTableViewRowFilter = ((TableView)tv).TableRowFilterInternal.IsAnyFilterApplied();
                                }

                                if (tv is ICloneable)
                                {
                                    // Keyed by table name; Undo picks entries by data range, not
                                    // by name.
                                    this._tableSnapshotsClipboard.Add(tv.Name, (tv as ICloneable).Clone() as ITableRange);//save a deep copy of table which will be replaced
                                }

                                var table = tv as TableView;
                                sheetView.Worksheet.GetDependentCellsAndDefinedNames(table.BoundTable, ref impactedCellAddresses, ref impactedTableNames, ref impactedDefinedNames);
                            }
                        }
                        //save the formulas of impacted cells
                        this._tableViewSnapshotsAll = FormulaSnapshot.CreateFromCells(_spreadView.Owner, impactedCellAddresses, impactedTableNames, impactedDefinedNames);
                    }
                    //snapshot of range used for auto filter
                    var autoFilter = sheetView.Worksheet.AutoFilter;
                    if (autoFilter != null)
                    {
                        // A range row of -1 skips the overlap check and no AutoFilter copy is
                        // kept.
                        if (autoFilter.Range.Row != -1)
                        {
                            //check any overlapping between AutoFilter range and source/target range
                            RangeReference afr = (RangeReference)autoFilter.Range;
                            var afsr = sourceDataRange.ToRangeReference();
                            var aftr = targetDataRange.ToRangeReference();
                            // IsIntersected takes its argument by ref, hence the locals for the
                            // source and target references.
                            if (afr.IsIntersected(ref afsr) || afr.IsIntersected(ref aftr))
                            {
                                // The copy lives on a new worksheet from WorksheetFactory so later
                                // edits to this sheet do not reach it; it is created over the same
                                // corners before the settings are copied in.
                                this._oldAutoFilter = WorksheetFactory.CreateWorksheet(null).CreateAutoFilter(afr.Row, afr.Column, afr.Row2, afr.Column2) as GrapeCity.Spreadsheet.AutoFilter;
                                ((SpreadAutoFilterBase)autoFilter).CopyToInternal(_oldAutoFilter);
                            }
                        }
                    }
                }

                //save a deep copy of accessories for table, which will be replaced by tables being moved
                if (hasTableView)
                {
                    // Target tables are captured first; the source loop below skips names already
                    // present, so a table in both blocks keeps its target-time column names.
                    targets = sheetView.TableViewManager.Find(targetRow, targetColumn, sourceDataRange.RowCount, sourceDataRange.ColumnCount);
                    if (targets != null && targets.Count > 0)
                    {
                        this._accessories = new Dictionary<string, object>();
                        foreach (TableView tv in targets) // cell range is closed range.
                        {
                            if (tv != null)
                            {
                                this._accessories.Add(tv.Name, tv.CaptureColumnNames());
                            }
                        }
                    }
                }

                if (!this.copy)
                {
                    //save a deep copy of accessories for table, which will be moved
                    if (hasTableView)
                    {
                        targets = sheetView.TableViewManager.Find(row, column, rowCount, columnCount);
                        if (targets != null && targets.Count > 0)
                        {
                            //save a deep copy of accessories for table, which will be moved
                            if (this._accessories == null)
                            {
                                this._accessories = new Dictionary<string, object>();
                            }
                            foreach (TableView tv in targets) // cell range is closed range.
                            {
                                // The ContainsKey check avoids the exception Dictionary.Add throws
                                // on a duplicate name.
                                if (tv != null && !this._accessories.ContainsKey(tv.Name))
                                {
                                    this._accessories.Add(tv.Name, tv.CaptureColumnNames());
                                }
                            }
                        }
                    }
                }
                //snapshot of cell/column/row info
                this.rangeGroupInfosSource = GetRangeGroupCopies(sourceDataRange);
                // A null result means the block has no outline groups worth restoring.
                this.rangeGroupInfosTarget = GetRangeGroupCopies(targetDataRange);

                // The sort snapshot is taken against the source only for a move whose source holds
                // the whole sort range; otherwise it is taken against the target if the target
                // holds it, and with neither none is taken.
                if (sheetView.HasAutoFilterSort())
                {
                    CellRange sortRange = new CellRange(sheetView.Worksheet.AutoFilter.Sort.Range);
                    if (sortRange != null)
                    {
                        if (!copy && sourceDataRange.Contains(sortRange))
                        {
                            this._enhancedSortInfo = new ColumnSortClipInfo(sheetView.EnhancedSortInfo, sourceDataRange);
                            _includeSource = false;
                        }
                        else if (targetDataRange.Contains(sortRange))
                        {
                            // _includeSource = true makes Undo pass this snapshot with the target
                            // paste rather than the source paste.
                            this._enhancedSortInfo = new ColumnSortClipInfo(sheetView.EnhancedSortInfo, targetDataRange);
                            _includeSource = true;
                        }
                    }
                }
            }

            //save the data of source/target data range
            if (this.cellInfo == null &&
                sourceDataRange != null && sourceDataRange.IsValidRange(sheetView, false) &&
                targetDataRange != null && targetDataRange.IsValidRange(sheetView, false))
            {
                //Store Auto Row Heights 
                bool wasLoading = sheetView.IsLoading;
                // IsLoading is raised while reading the snapshot and restored in finally, even if
                // the read throws.
                sheetView.IsLoading = true;
                try
                {
                    // Reads the target block's current cells and fills rowInfo and columnInfo
                    // through the ref parameters; the cellInfo == null guard above means the first
                    // capture is kept on later calls.
                    cellInfo = CellInfoRange.FromCellRange(sheetView, targetDataRange, ref rowInfo, ref columnInfo);

                    // Auto heights are only read off the command path; a set AutoRowHeight legacy
                    // bit leaves the cache null so Undo does not write heights back.
                    if (!hasContent && ralraNo != null)
                    {
                        if ((ralraNo.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
                        {
                            _targetAutoHeightsCache = GrapeCity.Spreadsheet.Win.WorksheetExtension.GetAutoHeights(sheetView.Worksheet as Worksheet, targetDataRange.Row, targetDataRange.Row2, true);
                        }
                        else
                        {
                            _targetAutoHeightsCache = null;
                        }
                    }
                }
                finally
                {
                    sheetView.IsLoading = wasLoading;
                }

                // Sparkline copy mode is set to false on every captured cell that has sparkline
                // info.
                SetSparklineCopyMode(cellInfo, false);

                // A copy leaves the source unchanged, so the source block is captured only for a
                // move.
                if (!this.copy)
                {
                    wasLoading = sheetView.IsLoading;
                    sheetView.IsLoading = true;
                    try
                    {
                        cellInfoSource = CellInfoRange.FromCellRange(sheetView, sourceDataRange, ref rowInfoSource, ref columnInfoSource);
                        if (!hasContent && ralraNo != null)
                        {
                            if ((ralraNo.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
                            {
                                _sourceAutoHeightsCache = GrapeCity.Spreadsheet.Win.WorksheetExtension.GetAutoHeights(sheetView.Worksheet as Worksheet, sourceDataRange.Row, sourceDataRange.Row2, true);
                            }
                            else
                            {
                                _sourceAutoHeightsCache = null;
                            }
                        }
                    }
                    finally
                    {
                        sheetView.IsLoading = wasLoading;
                    }
                    SetSparklineCopyMode(cellInfoSource, false);
                }

                //save undo for floatingObjects
                this._sourceDrawingsInfo = CollectDrawingAnchors();
            }
            // True when the target snapshot exists and, for a move, the source snapshot too;
            // PerformUndoAction only selects the target and stops when this is false.
            return (this.cellInfo != null) && (this.copy || (this.cellInfoSource != null));
        }

        /// <summary>
        /// Accepts a null range; cells without sparkline info are skipped.
        /// </summary>
        private void SetSparklineCopyMode(CellInfoRange cells, bool copyMode)
        {
            if (cells != null)
            {
                for (int i = 0; i < cells.RowCount; i++)
                {
                    for (int j = 0; j < cells.ColumnCount; j++)
                    {
                        CellInfo info = cells[i, j];
                        if ((info != null) && (info.SparklineInfo != null))
                        {
                            info.SparklineInfo.CopyMode = copyMode;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Undo the operation.
        /// </summary>
        public override bool Undo(object sender)
        {
            // Start indexes are clamped to 0 and a -1 target spans the whole sheet: targetRow -1
            // on a 500-row sheet gives start 0 and count 500. These feed
            // AdjustNamesWhenUndoDragDrop.
            int targetStartRow = Math.Max(0, this.targetRow);
            int targetRowCount = (this.targetRow == -1) ? sheetView.RowCount : this.rowCount;
            int targetStartColumn = Math.Max(0, this.targetColumn);
            int targetColumnCount = (this.targetColumn == -1) ? sheetView.ColumnCount : this.columnCount;
            int sourceStartRow = Math.Max(0, this.row);
            int sourceStartColumn = Math.Max(0, this.column);
            bool undone = false;
            // Command path: the command's Undo reverses the change, and no clipboard snapshots are
            // pasted.
            if (this._cellMoveOnlyCommand != null)
            {
                undone = _cellMoveOnlyCommand.Undo(true).Success;
                //undo the change on the floating objects
                if (this._sourceDrawingsInfo.Count != 0)
                    sheetView.DrawingContainer.ApplyShapeLayoutEntries(this._sourceDrawingsInfo);
                // Shape layouts are reapplied before the success check, so a failed undo still
                // puts the saved shapes back.
                if (!undone)
                {
                    return false;
                }
            }
            else
            {
                // The same ranges PerformUndoAction used, rebuilt from the stored fields.
                CellRange targetDataRange = new CellRange(this.targetRow, this.targetColumn, this.rowCount, this.columnCount);
                CellRange sourceDataRange = new CellRange(this.row, this.column, this.rowCount, this.columnCount);
                if ((sourceDataRange != null) && sourceDataRange.IsValidRange(sheetView, false) &&
                    (targetDataRange != null) && targetDataRange.IsValidRange(sheetView, false))
                {
                    // IsUndoRedoInProgress stays set on the drawing container for the whole
                    // restore; finally puts back its earlier value.
                    bool oldUndo = sheetView.DrawingContainer.IsUndoRedoInProgress;
                    try
                    {
                        sheetView.DrawingContainer.IsUndoRedoInProgress = true;
                        //get the data
                        System.Windows.Forms.IDataObject oldClip = new System.Windows.Forms.DataObject();

                        if (this.cellInfo != null)
                        {
                            // The Undo behavior flag is added only while the target paste runs and
                            // is removed in the finally below.
                            this.cellInfo.ClipboardBehavior |= ClipboardBehavior.Undo;
                            oldClip.SetData(this.cellInfo);

                        }
                        if (this.rowInfo != null)
                        {
                            oldClip.SetData(this.rowInfo);

                        }
                        if (this.columnInfo != null)
                        {
                            oldClip.SetData(this.columnInfo);
                        }
                        // Outline groups travel with the target paste only when
                        // GetRangeGroupCopies found groups with children.
                        if (rangeGroupInfosTarget != null)
                        {
                            oldClip.SetData(rangeGroupInfosTarget);
                        }
                        // A sort snapshot taken against the target goes with the target paste.
                        if (_includeSource && this._enhancedSortInfo != null)
                        {
                            oldClip.SetData(this._enhancedSortInfo);
                        }
                        // Table payload for the target paste; it holds only saved target-table
                        // snapshots whose data range lies fully inside the target block.
                        TableViewClipboardInfo info = new TableViewClipboardInfo(targetRow, targetColumn);
                        info.tables = new List<TableView>();
                        //tables of the target range saved before they were replaced
                        if (_tableSnapshotsClipboard != null && _tableSnapshotsClipboard.Count > 0)
                        {
                            foreach (var tv in this._tableSnapshotsClipboard.Values)
                            {
                                if (tv is TableView && targetDataRange.Contains(tv.DataRange))
                                {
                                    info.tables.Add(tv as TableView);
                                }
                            }
                        }
                        oldClip.SetData(info);
                        // For a copy the table snapshots are used up once the target clipboard is
                        // built, since no source paste follows.
                        if (this.copy)
                        {
                            this._tableSnapshotsClipboard = null;
                            this._tableSnapshotsEntireObject = null;
                        }
                        //paste the data back
                        bool oldInternal = sheetView.IsLoading;
                        sheetView.IsLoading = true;
                        // With no saved sort snapshot, an active AutoFilter sort is removed during
                        // the paste and a copy of it is set back in finally.
                        bool hadSort = sheetView.HasAutoFilterSort();
                        EnhancedSortSettings enhancedSortInfo = !hadSort ? null : new EnhancedSortSettings(sheetView.EnhancedSortInfo);
                        bool setEnhSort = false;
                        var hasNonRel = this._cellMoveOnlyCommand != null;
                        try
                        {
                            if (this._enhancedSortInfo == null && hadSort)
                            {
                                sheetView.EnhancedSortInfo = null;
                                setEnhSort = true;
                            }
                            bool targetPasted = false;

                            // Writes the saved target state back over the target block.
                            sheetView.PasteClipboardData(ClipboardPasteOptions.All, oldClip, targetDataRange, this.targetRow, this.targetColumn, true, null, null, out targetPasted, true, hasNonRel, NoManipulationOptions);

                            // The target-side sort snapshot is used up by this paste.
                            if (_includeSource && this._enhancedSortInfo != null)
                                this._enhancedSortInfo = null;
                        }
                        finally
                        {
                            if (this.cellInfo != null)
                            {
                                this.cellInfo.ClipboardBehavior &= ~ClipboardBehavior.Undo;
                            }
                            sheetView.IsLoading = oldInternal;
                            if (setEnhSort)
                            {
                                sheetView.EnhancedSortInfo = new EnhancedSortSettings(enhancedSortInfo);
                            }
                        }

                        // A move also has to restore the source block, built from the source
                        // snapshots in the same way.
                        if (!this.copy)
                        {
                            oldClip = new System.Windows.Forms.DataObject();
                            if (this.cellInfoSource != null)
                            {
                                this.cellInfoSource.ClipboardBehavior |= ClipboardBehavior.Undo;
                                oldClip.SetData(this.cellInfoSource);
                            }
                            if (this.rowInfoSource != null)
                            {
                                oldClip.SetData(this.rowInfoSource);
                            }
                            if (this.columnInfoSource != null)
                            {
                                oldClip.SetData(this.columnInfoSource);
                            }
                            if (rangeGroupInfosSource != null)
                            {
                                oldClip.SetData(rangeGroupInfosSource);
                            }

                            if (!_includeSource && this._enhancedSortInfo != null)
                            {
                                oldClip.SetData(this._enhancedSortInfo);
                            }

                            // Source payload: target-table snapshots lying inside the source block
                            // plus every moved-table snapshot.
                            info = new TableViewClipboardInfo(row, column);
                            info.tables = new List<TableView>();
                            //tables of the target range that lie within the source range
                            if (_tableSnapshotsClipboard != null && _tableSnapshotsClipboard.Count > 0)
                            {
                                foreach (var tv in this._tableSnapshotsClipboard.Values)
                                {
                                    if (tv is TableView && sourceDataRange.Contains(tv.DataRange))
                                    {
                                        info.tables.Add(tv as TableView);
                                    }
                                }
                            }
                            // The moved tables are put back at their source position from their
                            // deep copies.
                            if (!copy && _tableSnapshotsEntireObject != null && _tableSnapshotsEntireObject.Count > 0)
                            {
                                foreach (var tv in this._tableSnapshotsEntireObject.Values)
                                {
                                    if(tv is TableView)
                                        info.tables.Add(tv as TableView); //restore saved table snapshots data
                                }
                            }
                            oldClip.SetData(info);
                            // Both table dictionaries are set to null so a later Undo has no table
                            // snapshots to add again.
                            this._tableSnapshotsClipboard = null;
                            this._tableSnapshotsEntireObject = null;

                            //paste the data back to source
                            oldInternal = sheetView.IsLoading;
                            sheetView.IsLoading = true;
                            hadSort = sheetView.HasAutoFilterSort();
                            enhancedSortInfo = !hadSort ? null : new EnhancedSortSettings(sheetView.EnhancedSortInfo);
                            setEnhSort = false;
                            try
                            {
                                if (this._enhancedSortInfo == null && hadSort)
                                {
                                    sheetView.EnhancedSortInfo = null;
                                    setEnhSort = true;
                                }
                                bool sourcePasted;
                                // Writes the saved source state back over the source block, again
                                // under IsLoading and the same sort handling.
                                sheetView.PasteClipboardData(ClipboardPasteOptions.All, oldClip, sourceDataRange, this.row, this.column, true, null, null, out sourcePasted, false, hasNonRel, NoManipulationOptions);
                            }
                            finally
                            {
                                sheetView.IsLoading = oldInternal;
                                if (setEnhSort)
                                {
                                    sheetView.EnhancedSortInfo = new EnhancedSortSettings(enhancedSortInfo);
                                }
                            }

                            if (this.cellInfoSource != null)
                            {
                                this.cellInfoSource.ClipboardBehavior &= ~ClipboardBehavior.Undo;
                            }

                            var mgr = this.sheetView.DataModel as Spread.Model.DefaultSheetDataModel;
                            var sheet = this.sheetView.Worksheet;
                            if (mgr != null && sheet != null)
                            {
                                // Defined names are adjusted only when the data model is a
                                // DefaultSheetDataModel and a worksheet exists, using the clamped
                                // starts and counts worked out at the top of Undo.
                                sheet.AdjustNamesWhenUndoDragDrop(targetStartRow, targetStartColumn, sourceStartRow, sourceStartColumn, targetRowCount, targetColumnCount);
                            }
                        }

                        //restore accessories for options associated to the table being moved
                        if (this._accessories != null)
                        {
                            // Tables no longer found by name are skipped; the dictionary is
                            // cleared and set to null afterward.
                            foreach (KeyValuePair<string, object> kvp in this._accessories)
                            {
                                TableView tv = sheetView.GetTable(kvp.Key);
                                if (tv != null)
                                {
                                    tv.RestoreColumnNames(kvp.Value);
                                }
                            }
                            this._accessories.Clear();
                            this._accessories = null;
                        }

                        // Formulas are reapplied with the reference style switched to R1C1, and
                        // the earlier style is put back right after.
                        var oldReferenceStyle = this.sheetView.ReferenceStyle;
                        this.sheetView.ReferenceStyle = Spread.Model.ReferenceStyle.R1C1;
                        //restore the formulas of impacted cells
                        FormulaSnapshot.ApplyToSpread(_spreadView.Owner, this._tableViewSnapshotsAll, null);
                        this.sheetView.ReferenceStyle = oldReferenceStyle;
                        this._tableViewSnapshotsAll = null;

                        // Reapplies the data validations captured in PerformUndoAction.
                        SheetView.RestoreDataValidations(this._drawingsInfo);

                        undone = true;
                    }
                    finally
                    {
                        sheetView.DrawingContainer.IsUndoRedoInProgress = oldUndo;
                        // Auto heights and the AutoFilter are restored in finally, so they run
                        // even when a paste throws.
                        this._autoHeightsCache = null;
                        this._hasAnyTableViewRowFilter = false;

                        if (_sourceAutoHeightsCache != null)
                        {
                            GrapeCity.Spreadsheet.Win.WorksheetExtension.SetAutoHeights(sheetView.Worksheet as Worksheet, _sourceAutoHeightsCache, sourceDataRange.Row);
                        }

                        if (_targetAutoHeightsCache != null)
                        {
                            GrapeCity.Spreadsheet.Win.WorksheetExtension.SetAutoHeights(sheetView.Worksheet as Worksheet, _targetAutoHeightsCache, targetDataRange.Row);
                        }
                        // Any current AutoFilter is deleted, a new one is created over the saved
                        // range, and the saved settings are copied into it; the rows are then
                        // marked dirty and their visibility recomputed.
                        if (this._oldAutoFilter != null)//restore old AutoFilter
                        {
                            var range = this._oldAutoFilter.Range;
                            var oldW = sheetView.Worksheet as Worksheet;
                            oldW.AutoFilter?.Delete();
                            oldW.Cells[range.Row, range.Column, range.Row2, range.Column2].AutoFilter(false, true);
                            ((SpreadAutoFilterBase)_oldAutoFilter).CopyToInternal(oldW.AutoFilter);
                            sheetView.Worksheet.Layout.MarkRowRangeDirty(range.Row, range.Row2);
                            //trigger recalc of auto filter
                            sheetView.Worksheet.Layout.NotifyRowVisibilityChangedInternal(range.Row, range.Row2, true);

                            this._oldAutoFilter = null;
                        }
                        // Redraws every view of the sheet after the restore.
                        sheetView.RefreshSpreadViews();
                    }
                    //move FloatingObjects
                    if (this._sourceDrawingsInfo.Count != 0)
                        sheetView.DrawingContainer.ApplyShapeLayoutEntries(this._sourceDrawingsInfo);
                }
            }

            //should update selection
            if (undone)
            {
                // After a successful undo the active cell and selection return to the source
                // block, shaped by the operation mode, when there is no view or the view allows
                // cell selection blocks.
                sheetView.SelectionModel.ClearSelection();
                sheetView.SetActiveCell(this.row, this.column);
                if ((_spreadView == null) || ((_spreadView.SelectionBlockOptionsInternal & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells))
                {
                    if (sheetView.OperationModeInternal == OperationMode.Normal)
                    {
                        sheetView.SelectionModel.AddSelection(row, column, this.rowCount, this.columnCount);
                    }
                    else if ((sheetView.OperationModeInternal == OperationMode.SingleSelect) || (sheetView.OperationModeInternal == OperationMode.MultiSelect))
                    {
                        // Single and multi select modes select only the first source row across
                        // all columns.
                        sheetView.SelectionModel.AddSelection(row, -1, 1, -1);
                    }
                    else if (sheetView.OperationModeInternal == OperationMode.ExtendedSelect)
                    {
                        sheetView.SelectionModel.AddSelection(row, -1, this.rowCount, -1);
                    }
                    else if (sheetView.OperationModeInternal == OperationMode.RowMode)
                    {
                        // RowMode sets only the anchor at the source's top-left cell.
                        sheetView.SelectionModel.SetAnchor(row, this.column);
                    }
                }
            }
            return undone;
        }

        /// <summary>
        /// Performs the undo action.
        /// </summary>
        public override bool PerformUndoAction(object sender)
        {
            // Checks the drag, lets event handlers adjust it, snapshots through SaveUndoState,
            // then runs the command path or the copy/move path and selects the target. It returns
            // false when range, restriction, span or command checks fail, and true once the target
            // is selected.
            CellRange sourceDataRange = new CellRange(this.row, this.column, this.rowCount, this.columnCount);
            CellRange targetDataRange = new CellRange(this.targetRow, this.targetColumn,this.rowCount, this.columnCount);
            bool performedAction = false;
            // A sender that is not a SpreadView leaves _spreadView null, so SaveUndoState returns
            // false and only the target gets selected.
            _spreadView = (sender as SpreadView);

            if ((sourceDataRange != null) && sourceDataRange.IsValidRange(sheetView, false) &&
                    (targetDataRange != null) && targetDataRange.IsValidRange(sheetView, false) &&
                    (_spreadView == null || _spreadView.CanSelectRange(sheetView, targetRow, targetColumn, targetRow + rowCount - 1, targetColumn + columnCount - 1)))
            {
                //the source or target is out of the column range.
                if (!(sheetView.RestrictColumnsInternal &&
                        (targetColumn > (sheetView.NonEmptyColumnCount))))
                {

                    //the source or target is out of the row range.
                    if (!(sheetView.RestrictRowsInternal &&
                        (targetRow > (sheetView.NonEmptyRowCount))))
                    {
                        // The restriction checks above fail when the target begins past the
                        // non-empty count: with NonEmptyColumnCount 10, target column 11 is
                        // refused and 10 is allowed. A span conflict also returns false, with no
                        // selection.
                        if (this.sheetView.HasMoveSpanConflict(this.row, this.column, this.targetRow, this.targetColumn, this.rowCount, this.columnCount, this.copy))
                        {
                            return false;//no point to select
                        }
                        // Dropping onto the source position changes nothing and only selects the
                        // target.
                        if ((this.row != this.targetRow) || (this.column != this.targetColumn))
                        {
                            //check if protected
                            bool isProtected = false;
                            if (this.Enabled)
                            {
                                // Protected when the target bounds are locked and the sheet has
                                // Protect set. Example: targetRow 5, rowCount 3, targetColumn 2,
                                // columnCount 4 checks (5,2) to (7,5); a -1 count stretches to the
                                // sheet's row or column count.
                                isProtected = sheetView.IsBoundsLocked((targetRow == -1) ? 0 : targetRow, (targetColumn == -1) ? 0 : this.targetColumn, (rowCount == -1) ? sheetView.RowCount : targetRow + rowCount - 1, (this.columnCount == -1) ? sheetView.ColumnCount : this.targetColumn + this.columnCount - 1) && sheetView.Protect;
                            }

                            bool sheetHasContent = false;
                            bool checkSourceContent = false;
                            // copyStatus starts as 1 for a copy and 0 for a move; event handlers
                            // may change it.
                            int copyStatus = this.copy ? 1 : 0;

                            int targetStartRow = (this.targetRow == -1) ? 0 : this.targetRow;
                            int targetRowCount = (this.targetRow == -1) ? sheetView.RowCount : this.rowCount;
                            int targetStartColumn = (this.targetColumn == -1) ? 0 : this.targetColumn;
                            int targetColumnCount = (this.targetColumn == -1) ? sheetView.ColumnCount : this.columnCount;
                            int sourceStartRow = Math.Max(0, this.row);
                            int sourceStartColumn = Math.Max(0, this.column);
                            // Each header or footer check runs only while nothing has been found
                            // protected and only for the -1 side it concerns.
                            if (this.Enabled && this.targetRow == -1 && !isProtected)
                            {
                                isProtected = sheetView.IsHeaderRangeLocked(targetDataRange) || sheetView.IsFooterRangeLocked(targetDataRange);
                            }
                            if (this.Enabled && this.row == -1 && !isProtected)
                            {
                                isProtected = sheetView.IsHeaderRangeLocked(sourceDataRange) || sheetView.IsFooterRangeLocked(sourceDataRange);
                            }
                            if (this.Enabled && this.targetColumn == -1 && !isProtected)
                            {
                                isProtected = sheetView.IsRowHeaderRangeLocked(targetDataRange);
                            }
                            if (this.Enabled && this.column == -1 && !isProtected)
                            {
                                isProtected = sheetView.IsRowHeaderRangeLocked(sourceDataRange);
                            }

                            var model = sheetView.DataModel;
                            // Scans the target block for any non-null value and stops at the first
                            // one; the result goes to both drag-drop events.
                            for (int i = targetStartRow; i < targetStartRow + targetRowCount && !sheetHasContent; i++)
                            {
                                for (int j = targetStartColumn; j < targetStartColumn + targetColumnCount; j++)
                                {
                                    if (model.GetValue(i, j) != null)
                                    {
                                        sheetHasContent = true;
                                        break;
                                    }
                                }
                            }

                            // A move also needs the source bounds unlocked, checked with the
                            // target-side counts starting at the clamped source start.
                            if (this.Enabled && !isProtected && !copy)
                            {
                                isProtected = sheetView.IsBoundsLocked(sourceStartRow, sourceStartColumn, sourceStartRow + targetRowCount - 1, sourceStartColumn + targetColumnCount - 1) && sheetView.Protect;
                            }

                            if (_spreadView != null)
                            {
                                // Handlers may change copyStatus, checkSourceContent and
                                // isProtected through the ref parameters.
                                _spreadView.Owner.RaiseDragDropBlock(_spreadView, this.row, this.column, (rowCount == -1) ? -1 : row + rowCount - 1, (this.columnCount == -1) ? -1 : this.column + this.columnCount - 1, this.targetRow, this.targetColumn, (rowCount == -1) ? -1 : this.targetRow + rowCount - 1, (this.columnCount == -1) ? -1 : this.targetColumn + this.columnCount - 1, sheetHasContent, ref copyStatus, ref checkSourceContent, ref isProtected);
                            }
                            // These two fields must be set before SaveUndoState, which reads them
                            // to build the command.
                            this.isCutPaste = copyStatus == 1;
                            this._includeTarget = checkSourceContent;

                            // Protection or a failed snapshot stops the change, but the target is
                            // still selected and true is returned.
                            if (isProtected || !SaveUndoState())
                            {
                                return SelectTargetRange();
                            }
                            //Close any active editor
                            if (_spreadView != null)
                            {
                                // Any open cell editor or filter-bar editor is stopped before
                                // cells change.
                                if (_spreadView.EditingControl != null)
                                {
                                    _spreadView.StopCellEditing();
                                }
                                if (_spreadView.FilterBarEditingControl != null)
                                {
                                    _spreadView.StopFilterBarEditing();
                                }
                            }

                            if (this._cellMoveOnlyCommand != null)
                            {
                                // Drawings are updated for the move before the command runs; a
                                // failed Execute returns false with no selection and no completed
                                // event.
                                sheetView.UpdateDrawingForMove(row, column, row + rowCount - 1, column + columnCount - 1, rowCount, columnCount, checkSourceContent);
                                var executed = _cellMoveOnlyCommand.Execute().Success;

                                if (!executed)
                                {
                                    return false;
                                }

                                // Shapes are moved only when checkSourceContent is off and every
                                // index lies from -1 up to below the model's row or column count.
                                if (!checkSourceContent && -1 <= row && row < model.RowCount && -1 <= column && column < model.ColumnCount && -1 <= targetRow && targetRow < model.RowCount && -1 <= targetColumn && targetColumn < model.ColumnCount)
                                {
                                    //change the floating objects
                                    sheetView.DrawingContainer.MoveShapes(row, column, targetRow, targetColumn, rowCount, columnCount);
                                }
                                if (_spreadView != null)
                                {
                                    _spreadView.Owner.RaiseDragDropBlockCompleted(_spreadView, this.row, this.column, (rowCount == -1) ? -1 : row + rowCount - 1, (columnCount == -1) ? -1 : column + columnCount - 1, targetRow, targetColumn, (rowCount == -1) ? -1 : targetRow + rowCount - 1, (columnCount == -1) ? -1 : targetColumn + columnCount - 1, sheetHasContent, copyStatus, checkSourceContent);
                                }
                            }
                            else
                            {

                                // The event's copyStatus, not the constructor's copy flag, decides
                                // between copy and move here.
                                if (copyStatus == 1)//copy
                                {
                                    //save redo info
                                    if (!checkSourceContent)
                                    {
                                        // Validations on both blocks are captured for Undo unless
                                        // checkSourceContent is set.
                                        SheetView.CaptureDataValidations(sheetView, ref this._drawingsInfo, new List<CellRange> { new CellRange(row,column, rowCount, columnCount), new CellRange(targetRow, targetColumn, rowCount, columnCount) });
                                    }

                                    // CopyRangeWithSnapshots fills the three table and formula snapshot
                                    // dictionaries through out parameters, replacing anything
                                    // SaveUndoState stored there.
                                    sheetView.CopyRangeWithSnapshots(row, column, targetRow, targetColumn, rowCount, columnCount, ModifierFlags.AllModifiers, false, true, out _tableViewSnapshotsAll, out _tableSnapshotsEntireObject, out _tableSnapshotsClipboard, false);

                                    // Auto row heights follow the copied cells unless the owner
                                    // spread has the AutoRowHeight legacy bit.
                                    var ralraNo = sheetView.GetFirstOwnerSpread();
                                    if (ralraNo != null && (ralraNo.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
                                    {
                                        sheetView.Worksheet.CopyAutoRowHeights(sourceDataRange, targetDataRange, false);
                                    }
                                }
                                else
                                {
                                    // isMovingRange is raised for the move and its earlier value
                                    // is restored in finally.
                                    var mova = sheetView.isMovingRange;
                                    sheetView.isMovingRange = true;
                                    try
                                    {
                                        if (!checkSourceContent)
                                        {
                                            SheetView.CaptureDataValidations(sheetView,  ref this._drawingsInfo, new List<CellRange> { new CellRange(row, column, rowCount, columnCount), new CellRange(targetRow, targetColumn, rowCount, columnCount) });
                                        }
                                        // checkSourceContent is passed on to MoveRange unchanged.
                                        sheetView.MoveRange(this.row, this.column, this.targetRow, this.targetColumn, this.rowCount, this.columnCount, checkSourceContent);

                                        var ralraNo = sheetView.GetFirstOwnerSpread();
                                        if (ralraNo != null && (ralraNo.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
                                        {
                                            sheetView.Worksheet.CopyAutoRowHeights(sourceDataRange, targetDataRange, false);
                                        }
                                    }
                                    finally
                                    {
                                        sheetView.isMovingRange = mova;
                                    }
                                }

                                if (_spreadView != null)
                                {
                                    _spreadView.Owner.RaiseDragDropBlockCompleted(_spreadView, this.row, this.column, (rowCount == -1) ? -1 : this.row + this.rowCount - 1, (this.columnCount == -1) ? -1 : this.column + this.columnCount - 1, this.targetRow, this.targetColumn, (rowCount == -1) ? -1 : this.targetRow + this.rowCount - 1, (this.columnCount == -1) ? -1 : this.targetColumn + this.columnCount - 1, sheetHasContent, copyStatus, checkSourceContent);
                                }
                            }
                        }
                        // Reached on success and when the drop position equals the source; either
                        // way the target is selected and true returned.
                        return SelectTargetRange();
                    }
                }
            }

            // Reached only when the range or restriction checks fail; performedAction is still
            // false.
            return performedAction;
        }

        /// <summary>
        /// Puts the active cell on the target and selects the target block as the operation mode
        /// allows, when there is no view or the owner's selection block options are not None. It
        /// returns true in every case.
        /// </summary>
        private bool SelectTargetRange()
        {
            //should update selection
            sheetView.SelectionModel.ClearSelection();
            bool inEditingMode = false;
            // inEditingMode reports whether setting the active cell left the view editing; RowMode
            // skips its anchor step when it did.
            sheetView.SetActiveCellWithResult(targetRow, targetColumn, true, ref inEditingMode);
            if ((_spreadView == null) || (_spreadView.Owner.SelectionBlockOptions) != SelectionBlockOptions.None)
            {
                if (sheetView.OperationModeInternal == OperationMode.Normal)
                {
                    AddTargetSelection(targetRow, targetColumn, rowCount, columnCount);
                }
                else if ((sheetView.OperationModeInternal == OperationMode.SingleSelect) || (sheetView.OperationModeInternal == OperationMode.MultiSelect))
                {
                    AddTargetSelection(targetRow, -1, 1, -1);
                }
                else if (sheetView.OperationModeInternal == OperationMode.ExtendedSelect)
                {
                    AddTargetSelection(targetRow, -1, rowCount, -1);
                }
                else if ((sheetView.OperationModeInternal == OperationMode.RowMode) && !inEditingMode)
                {
                    // RowMode clamps and overwrites the targetRow and targetColumn fields, so
                    // later calls see the clamped values; targetRow -1 becomes 0.
                    targetRow = Math.Max(0, Math.Min(targetRow, sheetView.RowCount - 1));
                    targetColumn = Math.Max(0, Math.Min(targetColumn, sheetView.ColumnCount - 1));
                    // On a sheet with no rows or columns no anchor is set.
                    if (sheetView.ColumnCount > 0 && sheetView.RowCount > 0)
                    {
                        if (sheetView.Models.Data is Spread.Model.IGroupSupport)
                        {
                            targetRow = Math.Min(targetRow, sheetView.RowCount - 1);
                        }
                        sheetView.SelectionModel.SetAnchor(targetRow, targetColumn);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Adds the selection and raises SelectionChanged through the sheet's RalraNo when one
        /// exists, passing _spreadView even if it is null.
        /// </summary>
        private void AddTargetSelection(int selectionRow, int selectionColumn, int selectionRowCount, int selectionColumnCount)
        {
            sheetView.SelectionModel.AddSelection(selectionRow, selectionColumn, selectionRowCount, selectionColumnCount);
            RalraNo ralraNo = sheetView.RalraNo;
            if (ralraNo != null)
            {
                ralraNo.RaiseSelectionChanged(_spreadView, new CellRange(selectionRow, selectionColumn, selectionRowCount, selectionColumnCount));
            }
        }

        /// <summary>
        /// Returns a string representation of this action.
        /// </summary>
        public override string ToString()
        {
            // Localized action description looked up by resource key.
            return GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Range.DragDrop");
        }
	}
}
