/*
 * Wraps each table in the sheet's worksheet table collection in a TableView, wires that view's
 * name and range events into this manager's item events, and forwards those events to the owning
 * SheetView. AddTable and CreateTable create the table through TableCommonExtensions.Create; when
 * that fails, they re-run their own checks so the caller gets the most specific exception. Move
 * and copy validation shifts each table by the source-to-destination offset and sorts the tables
 * into moving or source, destination and overlapping lists. It then asks the data model, through
 * VerifyFormulaRange, whether sheet row or column formulas would collide, and the ShouldStop
 * overrides turn the resulting code into an error message and exception type. AddTable fills
 * savedHeaderNames and RestoreSavedHeaders consumes and clears it, so the capture must come before
 * the restore.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Serves as the ITableRangeManager that the sheet's data model calls and overrides the
/// SpreadTableManager hooks that the table engine calls during create, clear, copy, move and
/// formula adjustment; most lookups go through the worksheet's Tables.Query with inclusive bounds.
/// </summary>
internal class SheetTableManager : SpreadTableManager, ITableRangeManager
{
    /// <summary>
    /// Owning sheet, set only in the constructor; it supplies the worksheet, the row and column
    /// counts, the data model and the handlers that receive forwarded events.
    /// </summary>
    private SheetView sheetView;
    [NonSerialized]
    private bool isCreatingTable;
    [NonSerialized]
    internal string[] savedHeaderNames;
    /// <summary>
    /// Plain delegate fields behind the explicit ITableRangeManager name events;
    /// RaiseItemNameChanged and RaiseItemNameChanging invoke them only when they are non-null.
    /// </summary>
    private TableItemNameChangedEventHandler itemNameChanged;
    private TableItemNameChangingEventHandler itemNameChanging;

    /// <summary>
    /// Shared by SubscribeItemEvents, which adds the sheet's handlers, and by the explicit
    /// ITableRangeManager accessors, so the sheet's handlers and outside handlers sit on one
    /// invocation list.
    /// </summary>
    private event TableItemChangedEventHandler itemChanged;
    private event TableItemChangingEventHandler itemChanging;

    /// <summary>
    /// Casts the sheet's Worksheet to Worksheet on every access; every name and index lookup in
    /// this class reads tables through this property or through the same cast.
    /// </summary>
    internal GrapeCity.Spreadsheet.Tables WorksheetTables
    {
        get
        {
            return ((Worksheet)this.sheetView.Worksheet).Tables;
        }
    }
    /// <summary>
    /// Registers this manager as the data model's TableRangeManager only when the model implements
    /// ITableModelSupport; with any other model, VerifyFormulaRange accepts every range.
    /// </summary>
    public SheetTableManager(SheetView owner)
    {
        this.sheetView = owner;
        if (this.sheetView.DataModel is ITableModelSupport)
        {
            ((ITableModelSupport)this.sheetView.DataModel).TableRangeManager = this;
        }
    }
    /// <summary>
    /// Builds a TableView for every table already in the worksheet. It gives each view the same
    /// name, range and property wiring that AddTable and EnsureTableViews give to a single table.
    /// </summary>
    public void CreateTableViews()
    {
        // The count is read once, so the loop walks the tables present when it starts.
        int count = ((Worksheet)this.sheetView.Worksheet).Tables.Count;

        for (int i = 0; i < count; i++)
        {
            TableView view = new TableView(this.sheetView, ((Worksheet)this.sheetView.Worksheet).Tables[i]);
            view.NameChanging += new TableNameChangingEventHandler(this.OnTableNameChanging);
            view.NameChanged += new TableNameChangedEventHandler(this.OnTableNameChanged);
            view.TableRangeChanged += new TableRangeChangedEventHandler(this.OnTableRangeChanged);
            view.TableRangeChanging += new TableRangeChangingEventHandler(this.OnTableRangeChanging);
            view.PropertyChanged += new TablePropertyChangedEventHandler(sheetView.OnTablePropertyChanged);
        }
    }

    /// <summary>
    /// Routes the changed, changing and name-changed item events to the sheet; name-changing is not
    /// routed here. Calling this twice adds each handler twice, and the sheet then receives every
    /// event twice.
    /// </summary>
    internal void SubscribeItemEvents()
    {
        if (this.sheetView != null)
        {
            this.itemChanged += new TableItemChangedEventHandler(sheetView.OnTableItemChanged);
            this.itemChanging += new TableItemChangingEventHandler(sheetView.OnTableItemChanging);
            this.itemNameChanged += new TableItemNameChangedEventHandler(sheetView.OnTableItemNameChanged);
        }
    }

    /// <summary>
    /// Removal works with freshly built delegates because delegate equality compares the target and
    /// the method, so these match the ones added by SubscribeItemEvents.
    /// </summary>
    internal void UnsubscribeItemEvents()
    {
        if (this.sheetView != null)
        {
            this.itemChanged -= new TableItemChangedEventHandler(sheetView.OnTableItemChanged);
            this.itemChanging -= new TableItemChangingEventHandler(sheetView.OnTableItemChanging);
            this.itemNameChanged -= new TableItemNameChangedEventHandler(sheetView.OnTableItemNameChanged);
        }
    }

    public int TableCount
    {
        get
        {
            return WorksheetTables.Count;
        }
    }

    /// <summary>
    /// Passes the flags straight to AddTable, which allows events and the create option to be set
    /// from inside the assembly.
    /// </summary>
    internal void AddTableView(TableView view, bool raiseEvents, bool createOption)
    {
        AddTable(view, raiseEvents, createOption);
    }

    /// <summary>
    /// Used for range and add notifications that carry no convert-to-range arguments.
    /// </summary>
    private void RaiseItemChanged(int row, int column, int rowCount, int columnCount, ITableRange range, TableItemChangeEventType type)
    {
        RaiseItemChanged(row, column, rowCount, columnCount, range, type, null);
    }

    /// <summary>
    /// Does nothing when no handler is attached; the sender is this manager and not the table
    /// range.
    /// </summary>
    private void RaiseItemChanged(int row, int column, int rowCount, int columnCount, ITableRange range, TableItemChangeEventType type, ConvertTableToRangeEventArgs convertArgs)
    {
        if (this.itemChanged != null)
        {
            TableItemChangedEventArgs tableItemChangedEventArgs = new TableItemChangedEventArgs(row, column, rowCount, columnCount, range, type, convertArgs);
            this.itemChanged(this, tableItemChangedEventArgs);
        }
    }

    /// <summary>
    /// Raised before the change takes effect, so handlers see the table in its old state; no
    /// arguments object is built when nothing is subscribed.
    /// </summary>
    private void RaiseItemChanging(int row, int column, int rowCount, int columnCount, ITableRange range, TableItemChangeEventType type)
    {
        if (this.itemChanging != null)
        {
            TableItemChangingEventArgs tableItemChangingEventArgs = new TableItemChangingEventArgs(row, column, rowCount, columnCount, range, type);
            this.itemChanging(this, tableItemChangingEventArgs);
        }
    }

    /// <summary>
    /// A srcRow of -1 selects whole columns and a srcColumn of -1 selects whole rows. The method
    /// returns Custom with both out lists set to null when a formula check fails; otherwise it
    /// returns Default with movingTables holding tables that lie fully inside the source area and
    /// destinationTables holding tables that are hit at the destination.
    /// </summary>
    internal SortMode ValidateMoveRange(int srcRow, int srcColumn, int dstRow, int dstColumn, int rowCount, int columnCount, out List<ITableRange> movingTables, out List<ITableRange> destinationTables)
    {
        destinationTables = new List<ITableRange>();
        movingTables = new List<ITableRange>();
        // Find returns null when no table touches the area, which is why source is null-checked
        // below.
        List<ITableRange> source = Find(srcRow, srcColumn, rowCount, columnCount);
        // A -1 index or count means every row; for example, srcRow -1 gives sourceRowCount =
        // sheetView.RowCount and a sourceRange that starts at row 0.
        int sourceRowCount = ((srcRow == -1 || rowCount == -1) ? this.sheetView.RowCount : rowCount);
        int sourceColumnCount = ((srcColumn == -1 || columnCount == -1) ? this.sheetView.ColumnCount : columnCount);
        // Destination tables come from GetTableRangesInArea, which returns a sorted list and never
        // null.
        destinationTables = GetTableRangesInArea(dstRow, dstColumn, rowCount, columnCount);
        CellRange sourceRange = new CellRange((srcRow == -1 || rowCount == -1) ? 0 : srcRow, (srcColumn == -1 || columnCount == -1) ? 0 : srcColumn, sourceRowCount, sourceColumnCount);
        // A -1 index counts as 0 here, so a whole-column move has rowOffset 0; moving from row 3
        // to row 7 gives rowOffset 4.
        int rowOffset = Math.Max(dstRow, 0) - Math.Max(srcRow, 0);
        int columnOffset = Math.Max(dstColumn, 0) - Math.Max(srcColumn, 0);
        if (source != null && source.Count > 0)
        {
            foreach (ITableRange item in source)
            {
                // Only tables whose whole data range lies inside the source area move with the
                // block; a table the area covers only in part does not join movingTables.
                if (sourceRange.Contains(item.DataRange))
                {
                    movingTables.Add(item);
                }
            }
        }

        // Tables that Find reports at the destination, minus those already in destinationTables,
        // are the overlapping tables that a relocated table might collide with.
        List<ITableRange> overlappingTables = Find(dstRow, dstColumn, rowCount, columnCount);
        if (overlappingTables != null)
        {
            if (overlappingTables.Count > 0)
            {
                foreach (ITableRange destination in destinationTables)
                {
                    overlappingTables.Remove(destination);
                }
            }
        }
        else
        {
            // Replaced with an empty list so the Contains and Count calls below need no null
            // checks.
            overlappingTables = new List<ITableRange>();
        }

        // A moving table is relocated, not overwritten, so it is taken out of both the destination
        // and overlapping lists before collision testing.
        if (movingTables.Count > 0)
        {
            foreach (ITableRange moving in movingTables)
            {
                if (destinationTables.Contains(moving))
                {
                    destinationTables.Remove(moving);
                }

                if (overlappingTables.Contains(moving))
                {
                    overlappingTables.Remove(moving);
                }
            }

            // Moving tables whose shifted range would intersect a remaining overlapping table;
            // they are reclassified below.
            List<ITableRange> conflicting = new List<ITableRange>();
            // The per-table formula check runs only for a cell-block move, where both source
            // indexes are non-negative.
            bool isCellRange = srcRow > -1 && srcColumn > -1;
            foreach (ITableRange moving in movingTables)
            {
                // Shifted bounds: a table on rows 2..6 moved with rowOffset 3 ends up on rows
                // 5..9.
                int firstRow = moving.FirstRowIndex + rowOffset;
                int lastRow = moving.LastRowIndex + rowOffset;
                int firstColumn = moving.FirstColumnIndex + columnOffset;
                int lastColumn = moving.LastColumnIndex + columnOffset;
                bool intersects = false;
                foreach (ITableRange other in overlappingTables)
                {
                    // A table shifted entirely into negative rows or columns is not tested; one
                    // shifted partly off the sheet is clamped to start at 0, so firstRow -2 and
                    // lastRow 1 give a two-row range from row 0.
                    if (lastRow >= 0 && lastColumn >= 0)
                    {
                        int startRow = Math.Max(0, firstRow);
                        int startColumn = Math.Max(0, firstColumn);
                        CellRange movedRange = new CellRange(startRow, startColumn, lastRow - startRow + 1, lastColumn - startColumn + 1);
                        if (movedRange.Intersects(other.DataRange))
                        {
                            conflicting.Add(moving);
                            intersects = true;
                        }
                    }
                }

                // A cell-block move with no collision must still leave the table's new rows and
                // columns clear of sheet row and column formulas; the first failure aborts the
                // whole validation.
                if (!intersects && isCellRange)
                {
                    if (!VerifyFormulaRange(firstRow, lastRow, firstColumn, lastColumn))
                    {
                        destinationTables = null;
                        movingTables = null;
                        return SortMode.Custom;
                    }
                }
            }

            // Colliding tables are treated as destination tables rather than moved tables, so the
            // caller handles them as tables hit by the move.
            if (conflicting.Count > 0)
            {
                foreach (ITableRange item in conflicting)
                {
                    movingTables.Remove(item);
                    destinationTables.Add(item);
                }
            }
        }

        // Tables that still overlap the destination are checked for formula conflicts only when
        // whole columns or whole rows move.
        if (overlappingTables.Count > 0)
        {
            // For a whole-column move, the overlapping table's columns are mapped back by
            // columnOffset and clipped to the source columns. With srcColumn 2, columnCount 3 and
            // columnOffset 5, a table on columns 8..12 maps to 3..7, and columns 3..4 are
            // verified.
            if (srcRow == -1)
            {
                foreach (ITableRange other in overlappingTables)
                {
                    int firstColumn = Math.Max(srcColumn, other.FirstColumnIndex - columnOffset);
                    int lastColumn = Math.Min(srcColumn + columnCount - 1, other.LastColumnIndex - columnOffset);
                    if (firstColumn <= lastColumn)
                    {
                        // The last argument passed here is a last column index, as in the
                        // cell-block calls.
                        if (!VerifyFormulaRange(-1, -1, firstColumn, lastColumn))
                        {
                            destinationTables = null;
                            movingTables = null;
                            return SortMode.Custom;
                        }
                    }
                }
            }
            else if (srcColumn == -1)
            {
                // For a whole-row move, a visible header row or total row is mapped back by
                // rowOffset; a hidden one becomes -1. The check runs only when one of them falls
                // inside the moved rows: with a header row at 10, rowOffset 4 and source rows
                // 5..7, row 6 qualifies.
                foreach (ITableRange other in overlappingTables)
                {
                    int headerRow = (other.HeaderRowVisible ? Math.Max(-1, other.FirstRowIndex - rowOffset) : (-1));
                    int totalRow = (other.TotalRowVisible ? Math.Max(-1, other.LastRowIndex - rowOffset) : (-1));
                    if ((headerRow >= srcRow && headerRow < srcRow + rowCount) || (totalRow >= srcRow && totalRow < srcRow + rowCount))
                    {
                        if (!VerifyFormulaRange(headerRow, totalRow, -1, -1))
                        {
                            destinationTables = null;
                            movingTables = null;
                            return SortMode.Custom;
                        }
                    }
                }
            }
        }

        // Default means no formula conflict was found; the out lists hold the classification.
        return SortMode.Default;
    }

    /// <summary>
    /// Works like ValidateMoveRange, but sourceTables holds every table that GetTableRangesInArea
    /// reports for the source area, with no containment test. Colliding tables are only removed
    /// from sourceTables, not added to destinationTables, and the return value is Custom on a
    /// formula failure or Default otherwise.
    /// </summary>
    internal SortMode ValidateCopyRange(int srcRow, int srcColumn, int dstRow, int dstColumn, int rowCount, int columnCount, out List<ITableRange> sourceTables, out List<ITableRange> destinationTables)
    {
        sourceTables = GetTableRangesInArea(srcRow, srcColumn, rowCount, columnCount);
        destinationTables = GetTableRangesInArea(dstRow, dstColumn, rowCount, columnCount);
        // Unlike the move path, this list is left null when Find finds nothing, so each later use
        // checks for null.
        List<ITableRange> overlappingTables = Find(dstRow, dstColumn, rowCount, columnCount);
        // The same clamped offsets as the move: a -1 index counts as row or column 0.
        int rowOffset = Math.Max(dstRow, 0) - Math.Max(srcRow, 0);
        int columnOffset = Math.Max(dstColumn, 0) - Math.Max(srcColumn, 0);
        if (overlappingTables != null && overlappingTables.Count > 0)
        {
            foreach (ITableRange destination in destinationTables)
            {
                overlappingTables.Remove(destination);
            }
        }

        if (sourceTables != null && sourceTables.Count > 0)
        {
            List<ITableRange> conflicting = new List<ITableRange>();
            bool isCellRange = srcRow > -1 && srcColumn > -1;
            foreach (ITableRange copied in sourceTables)
            {
                int firstRow = copied.FirstRowIndex + rowOffset;
                int lastRow = copied.LastRowIndex + rowOffset;
                int firstColumn = copied.FirstColumnIndex + columnOffset;
                int lastColumn = copied.LastColumnIndex + columnOffset;
                bool intersects = false;
                if (overlappingTables != null && overlappingTables.Count > 0)
                {
                    foreach (ITableRange other in overlappingTables)
                    {
                        // The copied range is clipped to start at row and column 0 before the
                        // intersection test; a copy placed wholly in negative space is skipped.
                        if (lastRow >= 0 && lastColumn >= 0)
                        {
                            int startRow = Math.Max(0, firstRow);
                            int startColumn = Math.Max(0, firstColumn);
                            CellRange copiedRange = new CellRange(startRow, startColumn, lastRow - startRow + 1, lastColumn - startColumn + 1);
                            if (copiedRange.Intersects(other.DataRange))
                            {
                                conflicting.Add(copied);
                                intersects = true;
                            }
                        }
                    }
                }

                // The header and total rows are passed only when they are visible; otherwise -1
                // goes in their place, so only the rows the copy actually shows are checked
                // against the formulas.
                if (!intersects && isCellRange && !VerifyFormulaRange(copied.HeaderRowVisible ? firstRow : (-1), copied.TotalRowVisible ? lastRow : (-1), firstColumn, lastColumn))
                {
                    destinationTables = null;
                    sourceTables = null;
                    return SortMode.Custom;
                }
            }

            // Tables that would collide at the destination are not treated as copied tables.
            if (conflicting.Count > 0)
            {
                foreach (ITableRange item in conflicting)
                {
                    sourceTables.Remove(item);
                }
            }
        }

        // The same whole-column and whole-row formula checks as ValidateMoveRange, applied to the
        // tables that still overlap the destination.
        if (overlappingTables != null && overlappingTables.Count > 0)
        {
            if (srcRow == -1)
            {
                foreach (ITableRange other in overlappingTables)
                {
                    int firstColumn = Math.Max(srcColumn, other.FirstColumnIndex - columnOffset);
                    int lastColumn = Math.Min(srcColumn + columnCount - 1, other.LastColumnIndex - columnOffset);
                    if (firstColumn <= lastColumn)
                    {
                        if (!VerifyFormulaRange(-1, -1, firstColumn, lastColumn))
                        {
                            destinationTables = null;
                            sourceTables = null;
                            return SortMode.Custom;
                        }
                    }
                }
            }
            else if (srcColumn == -1)
            {
                foreach (ITableRange other in overlappingTables)
                {
                    int headerRow = (other.HeaderRowVisible ? Math.Max(-1, other.FirstRowIndex - rowOffset) : (-1));
                    int totalRow = (other.TotalRowVisible ? Math.Max(-1, other.LastRowIndex - rowOffset) : (-1));
                    if ((headerRow >= srcRow && headerRow < srcRow + rowCount) || (totalRow >= srcRow && totalRow < srcRow + rowCount))
                    {
                        if (!VerifyFormulaRange(headerRow, totalRow, -1, -1))
                        {
                            destinationTables = null;
                            sourceTables = null;
                            return SortMode.Custom;
                        }
                    }
                }
            }
        }

        return SortMode.Default;
    }

    /// <summary>
    /// Returns true when the row filter's autofilter range or the worksheet's autofilter range
    /// intersects the table's data range without lying wholly inside it. For a table on rows 0..9,
    /// a filter on rows 5..14 returns true, while a filter on rows 2..4 inside the table's columns
    /// does not.
    /// </summary>
    internal bool IsRangeAffectedByFilter(ITableRange tableRange)
    {
        CellRange dataRange = tableRange.DataRange;
        if ((this.sheetView.RowFilter is DefaultRowFilter) && ((DefaultRowFilter)this.sheetView.RowFilter).SpreadCommonAutoFilter != null)
        {
            RangeReference range = (RangeReference)((GrapeCity.Spreadsheet.AutoFilter)((DefaultRowFilter)this.sheetView.RowFilter).SpreadCommonAutoFilter).Range;
            if (dataRange.IntersectsReference(range) && !dataRange.Contains(new CellRange(range)))
            {
                return true;
            }
        }

        if (((Worksheet)this.sheetView.Worksheet).AutoFilter != null)
        {
            RangeReference range = (RangeReference)((Worksheet)this.sheetView.Worksheet).AutoFilter.Range;
            if (dataRange.IntersectsReference(range) && !dataRange.Contains(new CellRange(range)))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Any table that Find reports over the data range counts, including this table itself if it is
    /// already in the collection.
    /// </summary>
    internal bool ContainsTableAt(ITableRange tableRange)
    {
        CellRange dataRange = tableRange.DataRange;
        if (Find(dataRange.Row, dataRange.Column, dataRange.RowCount, dataRange.ColumnCount) != null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Hooks only the name and range events; PropertyChanged is wired separately by each caller,
    /// and DetachTable removes both sets.
    /// </summary>
    internal void SubscribeTableEvents(ITableRange tableRange)
    {
        tableRange.NameChanging += new TableNameChangingEventHandler(this.OnTableNameChanging);
        tableRange.NameChanged += new TableNameChangedEventHandler(this.OnTableNameChanged);
        tableRange.TableRangeChanged += new TableRangeChangedEventHandler(OnTableRangeChanged);
        tableRange.TableRangeChanging += new TableRangeChangingEventHandler(OnTableRangeChanging);
    }

    /// <summary>
    /// The range must be a TableView, because its DataRange and Model are read through that cast.
    /// The order of events is: the changing event, header capture, engine creation, and the changed
    /// event only after the view is bound.
    /// </summary>
    internal void AddTable(ITableRange tableRange, bool raiseEvents = true, bool createOption = true)
    {
        if (tableRange == null)
        {
            throw new ArgumentException(SpreadResources.Strings.GetString("ITableModelSupport.NotAttachException"));
        }

        TableView tableView = tableRange as TableView;
        CellRange dataRange = tableView.DataRange;
        // A table with a total row but no header row needs more than one row; one row here would
        // leave no data row.
        if (tableRange.TotalRowVisible && !tableRange.HeaderRowVisible && dataRange.RowCount == 1)
        {
            throw new ArgumentOutOfRangeException(SpreadResources.Strings.GetString("Table.Exp_TableSizeOutOfRange"));
        }

        // Raised before anything changes, so a handler that throws stops the add with the
        // worksheet untouched.
        if (raiseEvents)
        {
            RaiseItemChanging(-1, -1, -1, -1, tableRange, TableItemChangeEventType.AddItem);
        }

        // Indexes model columns 0..ColumnCount-1, so the view's column collection must have at
        // least as many entries as the data range has columns.
        if (tableView.HeaderRowVisible && dataRange.ColumnCount > 0)
        {
            TableColumnCollection columns = tableView.Model.Columns;
            this.savedHeaderNames = new string[dataRange.ColumnCount];
            bool hasNames = false;
            for (int i = 0; i < dataRange.ColumnCount; i++)
            {
                TableColumn column = columns[i];
                if (column.Id > -1)
                {
                    this.savedHeaderNames[i] = column.Name;
                    hasNames = true;
                }
            }

            if (!hasNames)
            {
                this.savedHeaderNames = null;
            }
        }
        else
        {
            this.savedHeaderNames = null;
        }

        // Create takes inclusive corners, so a range that starts at row 3 and spans 4 rows is
        // passed as rows 3..6.
        ActionResult<Table> actionResult = TableCommonExtensions.Create(WorksheetTables, dataRange.Row, dataRange.Column, dataRange.Row + dataRange.RowCount - 1, dataRange.Column + dataRange.ColumnCount - 1, createOption, tableView.HeaderRowVisible, tableView.TotalRowVisible, tableView.Name, tableView.StyleName);
        // When creation fails, a detail message from the engine takes precedence: it is thrown as
        // its typed exception or wrapped in an ArgumentException. Otherwise the checks below run
        // in order, and the first one that matches picks the exception.
        if (!actionResult.Success)
        {
            if (!string.IsNullOrEmpty(actionResult.Details))
            {
                Type exceptionType = actionResult.GetExceptionType();
                if (exceptionType != null)
                {
                    ActionResultThrower.ThrowIfFailed(ref actionResult);
                }
                else
                {
                    throw new ArgumentException(string.Format(SpreadResources.Strings.GetString("Table.CannotCreateWithReason"), actionResult.Details));
                }
            }

            RalraNoWorkbook workbook = this.sheetView.Worksheet.p_f;
            // Needs one data row plus one for each visible header or total row; with both visible,
            // at least 3 rows.
            int minRowCount = 1 + ((tableRange.HeaderRowVisible ? 1 : 0) + (tableRange.TotalRowVisible ? 1 : 0));
            if (dataRange.Row < 0 || dataRange.Column < 0 || dataRange.RowCount < minRowCount || dataRange.ColumnCount < 1)
            {
                throw new ArgumentOutOfRangeException(SpreadResources.Strings.GetString("Table.Exp_TableSizeOutOfRange"));
            }

            string name = tableView.Name;
            if (!string.IsNullOrEmpty(name))
            {
                // A new name may not match an existing table or a workbook defined name, and it
                // must also be a valid name for this worksheet.
                if (workbook.FindTable(name) != null || ((WorkbookBase)workbook).Names.Get(name) != null)
                {
                    throw new ArgumentException(SpreadResources.Strings.GetString("ITableModelSupport.NameExist"));
                }

                if (!Workbook.IsValidName(name, this.sheetView.Worksheet))
                {
                    throw new ArgumentException(SpreadResources.p_z.GetString("Message.InvalidName"));
                }
            }

            // A -1 start becomes 0 and a -1 count makes the inclusive end sheetView.RowCount or
            // sheetView.ColumnCount; any table found in the area means the new table would overlap
            // it.
            Table[] array = ((Worksheet)this.sheetView.Worksheet).Tables.Query((dataRange.Row == -1) ? 0 : dataRange.Row, (dataRange.Column == -1) ? 0 : dataRange.Column, (dataRange.RowCount == -1) ? this.sheetView.RowCount : (dataRange.Row + dataRange.RowCount - 1), (dataRange.ColumnCount == -1) ? this.sheetView.ColumnCount : (dataRange.Column + dataRange.ColumnCount - 1), true);
            if (array.Length != 0)
            {
                throw new ArgumentOutOfRangeException(SpreadResources.Strings.GetString("Table.ExistTableInRange"));
            }

            // The table's last row and last column must fall inside the sheet's current row and
            // column counts.
            if (tableRange.LastRowIndex >= this.sheetView.RowCount || tableRange.LastColumnIndex >= this.sheetView.ColumnCount)
            {
                throw new ArgumentOutOfRangeException(SpreadResources.Strings.GetString("Table.CountOutOfRange"));
            }

            if (IsRangeAffectedByFilter(tableView))
            {
                throw new NotSupportedException(SpreadResources.Strings.GetString("TableCollection.AddRangeObject.CanNotAddWhenHasFilter"));
            }

            // Compares columns against Column + ColumnCount, one past the table's last column. A
            // table on columns 2..4 and a filter starting at column 5 still match the second test,
            // so the add throws.
            if (this.sheetView.RowFilter is DefaultRowFilter && ((DefaultRowFilter)this.sheetView.RowFilter).SpreadCommonAutoFilter != null)
            {
                RangeReference range = (RangeReference)((GrapeCity.Spreadsheet.AutoFilter)((DefaultRowFilter)this.sheetView.RowFilter).SpreadCommonAutoFilter).Range;
                if ((range.Column <= dataRange.Column && range.Column2 >= dataRange.Column + dataRange.ColumnCount) || (range.Column >= dataRange.Column && range.Column <= dataRange.Column + dataRange.ColumnCount) || (range.Column2 >= dataRange.Column && range.Column2 <= dataRange.Column + dataRange.ColumnCount))
                {
                    throw new NotSupportedException(SpreadResources.Strings.GetString("TableCollection.AddRangeObject.CanNotAddWhenHasFilter"));
                }
            }

            // Reached when none of the diagnostics explain the failure.
            throw new ArgumentException(SpreadResources.Strings.GetString("Table.CannotCreate"));
        }
        Table value = actionResult.Value;
        // Event wiring happens only after the engine has created the table, so a failed add leaves
        // no handlers attached.
        SubscribeTableEvents(tableRange);
        if (tableView != null)
        {
            tableView.Owner = this.sheetView;
            tableView.PropertyChanged += new TablePropertyChangedEventHandler(this.sheetView.OnTablePropertyChanged);
            // Binds the view to the newly created engine table; Owner is set first so the view
            // belongs to this sheet when it is bound.
            tableView.PushToTable(value);
        }

        // Raised only after the view is bound, so handlers can read the live table through the
        // range.
        if (raiseEvents)
        {
            RaiseItemChanged(-1, -1, -1, -1, tableRange, TableItemChangeEventType.AddItem);
        }
    }

    /// <summary>
    /// Builds a new TableView from the parameters and creates its table. Unlike AddTable, it always
    /// raises both events, binds with Attach instead of PushToTable, runs its structural checks
    /// before the engine's detail message, and has no IsRangeAffectedByFilter check.
    /// </summary>
    internal TableView CreateTable(string name, int row, int column, int rowCount, int columnCount, string styleName, bool headerVisible, bool totalsVisible, bool viewOption, bool createOption)
    {
        TableView tableView = new TableView(name, styleName, row, column, rowCount, columnCount, headerVisible, totalsVisible, true, viewOption, false);
        CellRange dataRange = tableView.DataRange;
        // The same one-row rule as AddTable: totals without a header need at least one data row
        // besides the total row.
        if (tableView.TotalRowVisible && !tableView.HeaderRowVisible && dataRange.RowCount == 1)
        {
            throw new ArgumentOutOfRangeException(SpreadResources.Strings.GetString("Table.Exp_TableSizeOutOfRange"));
        }

        this.isCreatingTable = true;
        RaiseItemChanging(-1, -1, -1, -1, tableView, TableItemChangeEventType.AddItem);
        // Inclusive corners again: Row + RowCount - 1 and Column + ColumnCount - 1.
        ActionResult<Table> actionResult = TableCommonExtensions.Create(WorksheetTables, dataRange.Row, dataRange.Column, dataRange.Row + dataRange.RowCount - 1, dataRange.Column + dataRange.ColumnCount - 1, createOption, tableView.HeaderRowVisible, tableView.TotalRowVisible, tableView.Name, tableView.StyleName);
        if (!actionResult.Success)
        {
            RalraNoWorkbook workbook = this.sheetView.Worksheet.p_f;
            int minRowCount = 1 + ((tableView.HeaderRowVisible ? 1 : 0) + (tableView.TotalRowVisible ? 1 : 0));
            if (dataRange.Row < 0 || dataRange.Column < 0 || dataRange.RowCount < minRowCount || dataRange.ColumnCount < 1)
            {
                throw new ArgumentOutOfRangeException(SpreadResources.Strings.GetString("Table.Exp_TableSizeOutOfRange"));
            }

            string tableName = tableView.Name;
            if (!string.IsNullOrEmpty(tableName))
            {
                if (workbook.FindTable(tableName) != null || ((WorkbookBase)workbook).Names.Get(tableName) != null)
                {
                    throw new ArgumentException(SpreadResources.Strings.GetString("ITableModelSupport.NameExist"));
                }

                if (!Workbook.IsValidName(tableName, this.sheetView.Worksheet))
                {
                    throw new ArgumentException(SpreadResources.p_z.GetString("Message.InvalidName"));
                }
            }

            // An existing table anywhere in the area causes ExistTableInRange, with -1 arguments
            // widened to the sheet edges as in Find.
            Table[] array = ((Worksheet)this.sheetView.Worksheet).Tables.Query((dataRange.Row == -1) ? 0 : dataRange.Row, (dataRange.Column == -1) ? 0 : dataRange.Column, (dataRange.RowCount == -1) ? this.sheetView.RowCount : (dataRange.Row + dataRange.RowCount - 1), (dataRange.ColumnCount == -1) ? this.sheetView.ColumnCount : (dataRange.Column + dataRange.ColumnCount - 1), true);
            if (array.Length != 0)
            {
                throw new ArgumentOutOfRangeException(SpreadResources.Strings.GetString("Table.ExistTableInRange"));
            }

            if (tableView.LastRowIndex >= this.sheetView.RowCount || tableView.LastColumnIndex >= this.sheetView.ColumnCount)
            {
                throw new ArgumentOutOfRangeException(SpreadResources.Strings.GetString("Table.CountOutOfRange"));
            }

            if (this.sheetView.RowFilter is DefaultRowFilter && ((DefaultRowFilter)this.sheetView.RowFilter).SpreadCommonAutoFilter != null)
            {
                RangeReference range = (RangeReference)((GrapeCity.Spreadsheet.AutoFilter)((DefaultRowFilter)this.sheetView.RowFilter).SpreadCommonAutoFilter).Range;
                if ((range.Column <= dataRange.Column && range.Column2 >= dataRange.Column + dataRange.ColumnCount) || (range.Column >= dataRange.Column && range.Column <= dataRange.Column + dataRange.ColumnCount) || (range.Column2 >= dataRange.Column && range.Column2 <= dataRange.Column + dataRange.ColumnCount))
                {
                    throw new NotSupportedException(SpreadResources.Strings.GetString("TableCollection.AddRangeObject.CanNotAddWhenHasFilter"));
                }
            }

            // The engine's own reason is used only when none of the size, name, overlap, bounds or
            // filter checks above matched.
            if (!string.IsNullOrEmpty(actionResult.Details))
            {
                Type exceptionType = actionResult.GetExceptionType();
                if (exceptionType != null)
                {
                    ActionResultThrower.ThrowIfFailed(ref actionResult);
                }
                else
                {
                    throw new ArgumentException(string.Format(SpreadResources.Strings.GetString("Table.CannotCreateWithReason"), actionResult.Details));
                }
            }

            throw new ArgumentException(SpreadResources.Strings.GetString("Table.CannotCreate"));
        }
        Table value = actionResult.Value;
        // Same wiring as AddTable: range and name events to this manager and property changes to
        // the sheet, followed by Attach to the engine table.
        SubscribeTableEvents(tableView);
        tableView.Owner = this.sheetView;
        tableView.PropertyChanged += new TablePropertyChangedEventHandler(this.sheetView.OnTablePropertyChanged);
        tableView.Attach(value);
        RaiseItemChanged(-1, -1, -1, -1, tableView, TableItemChangeEventType.AddItem);
        return tableView;
    }

    /// <summary>
    /// Forwards the view's current name as the new name, so it must run after the rename has taken
    /// effect.
    /// </summary>
    private void OnTableNameChanged(object sender, TableNameChangedEventArgs e)
    {
        ITableRange range = (ITableRange)sender;
        this.RaiseItemNameChanged((ITableRange)sender, e.OldName, range.Name);
    }

    /// <summary>
    /// Forwards the proposed name from the view's changing arguments.
    /// </summary>
    private void OnTableNameChanging(object sender, TableNameChangingEventArgs e)
    {
        ITableRange range = (ITableRange)sender;
        this.RaiseItemNameChanging(range, e);
    }

    /// <summary>
    /// The range change type is converted with TableUtils.ToTableItemChangeType, so item handlers
    /// receive table-level change kinds.
    /// </summary>
    private void OnTableRangeChanging(object sender, TableRangeChangingEventArgs e)
    {
        ITableRange range = (ITableRange)sender;
        this.RaiseItemChanging(e.Row, e.Column, e.RowCount, e.ColumnCount, range, TableUtils.ToTableItemChangeType(e.Type));
    }

    private void OnTableRangeChanged(object sender, TableRangeChangedEventArgs e)
    {
        ITableRange range = (ITableRange)sender;
        this.RaiseItemChanged(e.Row, e.Column, e.RowCount, e.ColumnCount, range, TableUtils.ToTableItemChangeType(e.Type));
    }

    /// <summary>
    /// Callers pass -1 for header or total rows that are not involved, and -1 for both columns in
    /// whole-row checks. Without an ITableModelSupport data model, the method returns true.
    /// </summary>
    internal bool VerifyFormulaRange(int headerRow, int totalRow, int firstColumn, int lastColumn)
    {
        ITableModelSupport dataModel = this.sheetView.DataModel as ITableModelSupport;
        return dataModel == null || dataModel.VerifyTableCellRangeAndRowOrColumnFormula(headerRow, totalRow, firstColumn, lastColumn);
    }

    /// <summary>
    /// Returns the view only for tables that are ViewBoundTable; for other tables and unknown names
    /// it returns null.
    /// </summary>
    public ITableRange FindTableByName(string name)
    {
        Table table = WorksheetTables[name];
        if (table != null && table is ViewBoundTable)
        {
            return ((ViewBoundTable)table).View;
        }

        return null;
    }

    /// <summary>
    /// Keys are table names compared case-insensitively under the current culture; Hashtable.Add
    /// throws on a duplicate key, so two names that differ only in case make this throw. Every
    /// table is treated as a ViewBoundTable.
    /// </summary>
    public Hashtable GetTables()
    {
        Hashtable hashtable = new Hashtable(StringComparer.Create(CultureInfo.CurrentCulture, true));
        int index = 0;
        int count = WorksheetTables.Count;
        while (index < count)
        {
            ViewBoundTable table = WorksheetTables[index] as ViewBoundTable;
            TableView view = table.View;
            hashtable.Add(((GrapeCity.Spreadsheet.Table)table).Name, view);
            index++;
        }

        return hashtable;
    }

    /// <summary>
    /// An unknown name does nothing. Otherwise it raises RemoveItem changing with the table's
    /// range, unlists the table, and then detaches the view without a changed event.
    /// </summary>
    public void ConvertTableToRange(string name, ConvertTableToRangeEventArgs args)
    {
        TableView tableView = FindTableByName(name) as TableView;
        if (tableView != null)
        {
            ViewBoundTable table = tableView.BoundTable as ViewBoundTable;
            CellRange dataRange = tableView.DataRange;
            RaiseItemChanging(dataRange.Row, dataRange.Column, dataRange.RowCount, dataRange.ColumnCount, tableView, TableItemChangeEventType.RemoveItem);
            ((GrapeCity.Spreadsheet.ITable)table).Unlist();
            this.DetachTable(table, false, args);
        }
    }

    /// <summary>
    /// Raises only the changing half of a removal; DetachTable raises the matching changed event.
    /// </summary>
    internal void NotifyTableRemoving(ViewBoundTable table)
    {
        TableView view = table.View;
        CellRange dataRange = view.DataRange;
        RaiseItemChanging(dataRange.Row, dataRange.Column, dataRange.RowCount, dataRange.ColumnCount, view, TableItemChangeEventType.RemoveItem);
    }

    /// <summary>
    /// Copies the tables into an array first, so the deletion loop does not index the live
    /// collection while deletions may alter it.
    /// </summary>
    public void DeleteAllTables()
    {
        if (this.sheetView.Worksheet != null)
        {
            int count = WorksheetTables.Count;
            ViewBoundTable[] array = new ViewBoundTable[count];
            for (int i = 0; i < count; i++)
            {
                array[i] = WorksheetTables[i] as ViewBoundTable;
            }

            for (int i = 0; i < count; i++)
            {
                ViewBoundTable table = array[i];
                ((GrapeCity.Spreadsheet.ITable)table).Delete(false);
            }
        }
    }

    /// <summary>
    /// Deletes every table the query reports in the area, with -1 indexes and counts widened to the
    /// sheet as in Find; the query uses false as its last flag, as GetTableRangesInArea does.
    /// </summary>
    public void ClearTableFromRange(int rowIndex, int columnIndex, int rowCount, int columnCount)
    {
        Table[] array = ((Worksheet)this.sheetView.Worksheet).Tables.Query((rowIndex == -1) ? 0 : rowIndex, (columnIndex == -1) ? 0 : columnIndex, (rowCount == -1) ? this.sheetView.RowCount : (rowIndex + rowCount - 1), (columnCount == -1) ? this.sheetView.ColumnCount : (columnIndex + columnCount - 1), false);
        if (array.Length != 0)
        {
            foreach (Table item in array)
            {
                ViewBoundTable table = item as ViewBoundTable;
                ((GrapeCity.Spreadsheet.ITable)table).Delete(false);
            }
        }
    }

    /// <summary>
    /// A missing worksheet or an unknown name is ignored; deleteOption is passed straight to the
    /// table's Delete.
    /// </summary>
    public void RemoveTable(string name, bool deleteOption = false)
    {
        if (this.sheetView.Worksheet != null)
        {
            ViewBoundTable table = WorksheetTables[name] as ViewBoundTable;
            if (table == null)
            {
                return;
            }

            ((GrapeCity.Spreadsheet.ITable)table).Delete(deleteOption);
        }
    }

    /// <summary>
    /// Returns null when no table covers the cell; a table found there is treated as a
    /// ViewBoundTable.
    /// </summary>
    public ITableRange FindTableAt(int row, int column)
    {
        Table table = TableCommonExtensions.Get(WorksheetTables, row, column);
        if (table == null)
        {
            return null;
        }

        return (table as ViewBoundTable).View;
    }

    /// <summary>
    /// Unlike Find, this returns an empty list instead of null and sorts the tables with
    /// Array.Sort, so callers get a stable order.
    /// </summary>
    internal List<ITableRange> GetTableRangesInArea(int row, int column, int rowCount, int columnCount)
    {
        List<ITableRange> list = new List<ITableRange>();
        Table[] array = ((Worksheet)this.sheetView.Worksheet).Tables.Query((row == -1) ? 0 : row, (column == -1) ? 0 : column, (rowCount == -1) ? this.sheetView.RowCount : (row + rowCount - 1), (columnCount == -1) ? this.sheetView.ColumnCount : (column + columnCount - 1), false);
        if (array.Length == 0)
        {
            return list;
        }

        Array.Sort(array);
        foreach (Table value in array)
        {
            list.Add((value as ViewBoundTable).View);
        }

        return list;
    }

    /// <summary>
    /// The changed event is raised while the view is still wired, then this manager's handlers are
    /// removed. The property handler is unhooked through the view's Owner before Owner is cleared,
    /// which is why that order matters.
    /// </summary>
    internal void DetachTable(ViewBoundTable table, bool raiseEvents = true, ConvertTableToRangeEventArgs args = null)
    {
        ITableRange view = table.View;
        CellRange dataRange = view.DataRange;
        if (raiseEvents)
        {
            RaiseItemChanged(dataRange.Row, dataRange.Column, dataRange.RowCount, dataRange.ColumnCount, view, TableItemChangeEventType.RemoveItem);
        }

        view.NameChanging -= new TableNameChangingEventHandler(this.OnTableNameChanging);
        view.NameChanged -= new TableNameChangedEventHandler(this.OnTableNameChanged);
        view.TableRangeChanged -= new TableRangeChangedEventHandler(this.OnTableRangeChanged);
        view.TableRangeChanging -= new TableRangeChangingEventHandler(this.OnTableRangeChanging);
        TableView tableView = view as TableView;
        if (tableView != null && tableView.Owner != null)
        {
            tableView.PropertyChanged -= new TablePropertyChangedEventHandler(tableView.Owner.OnTablePropertyChanged);
            tableView.Owner = null;
        }
    }

    /// <summary>
    /// When the table's view still has an owner, the view is detached from its bound table.
    /// </summary>
    internal void ActivateTable(ViewBoundTable table)
    {
        ITableRange view = table.View;
        TableView tableView = view as TableView;
        if (tableView != null && tableView.Owner != null)
        {
            tableView.Detach();
        }
    }

    /// <summary>
    /// The interface add always raises events and uses the default create option.
    /// </summary>
    void ITableRangeManager.AddRangeObject(ITableRange tableRange)
    {
        this.AddTable(tableRange);
    }

    void ITableRangeManager.RemoveRangeObject(string name)
    {
        this.RemoveTable(name);
    }

    ITableRange ITableRangeManager.Find(string name)
    {
        return this.FindTableByName(name);
    }

    ITableRange ITableRangeManager.Find(int row, int column)
    {
        return this.FindTableAt(row, column);
    }

    /// <summary>
    /// Asks the worksheet whether a row can be inserted at row across all columns; the final true
    /// marks a row operation.
    /// </summary>
    bool ITableRangeManager.CanAddRows(int row)
    {
        SpreadWorksheet worksheet = this.sheetView.Worksheet;
        return worksheet.CanInsertRowsOrColumns(row, 0, row, ((WorksheetBase)worksheet).ColumnCount, true);
    }

    /// <summary>
    /// The column counterpart of CanAddRows, checked across all rows with false for a column
    /// operation.
    /// </summary>
    bool ITableRangeManager.CanAddColumns(int column)
    {
        SpreadWorksheet worksheet = this.sheetView.Worksheet;
        return worksheet.CanInsertRowsOrColumns(0, column, ((WorksheetBase)worksheet).RowCount, column, false);
    }

    /// <summary>
    /// Converts the count to an inclusive last column: column 4 with count 2 checks columns 4..5.
    /// </summary>
    bool ITableRangeManager.CanRemoveColumns(int column, int count)
    {
        SpreadWorksheet worksheet = this.sheetView.Worksheet;
        return worksheet.CanRemoveRowsOrColumns(0, column, ((WorksheetBase)worksheet).RowCount, column + count - 1, false);
    }

    /// <summary>
    /// The inclusive last row is row + count - 1, checked across every column.
    /// </summary>
    bool ITableRangeManager.CanRemoveRows(int row, int count)
    {
        SpreadWorksheet worksheet = this.sheetView.Worksheet;
        return worksheet.CanRemoveRowsOrColumns(row, 0, row + count - 1, ((WorksheetBase)worksheet).ColumnCount, true);
    }

    /// <summary>
    /// Explicit accessors that add to and remove from the same fields SubscribeItemEvents uses.
    /// </summary>
    event TableItemChangedEventHandler ITableRangeManager.ItemChanged
    {
        add
        {
            this.itemChanged += value;
        }
        remove
        {
            this.itemChanged -= value;
        }
    }

    event TableItemChangingEventHandler ITableRangeManager.ItemChanging
    {
        add
        {
            this.itemChanging += value;
        }
        remove
        {
            this.itemChanging -= value;
        }
    }

    event TableItemNameChangedEventHandler ITableRangeManager.ItemNameChanged
    {
        add
        {
            this.itemNameChanged += value;
        }
        remove
        {
            this.itemNameChanged -= value;
        }
    }

    event TableItemNameChangingEventHandler ITableRangeManager.ItemNameChanging
    {
        add
        {
            this.itemNameChanging += value;
        }
        remove
        {
            this.itemNameChanging -= value;
        }
    }

    /// <summary>
    /// The sender passed to handlers is the table range itself, unlike the other item events, which
    /// pass this manager.
    /// </summary>
    private void RaiseItemNameChanged(ITableRange tableRange, string oldName, string newName)
    {
        if (this.itemNameChanged != null)
        {
            TableItemNameChangedEventArgs tableItemNameChangedEventArgs = new TableItemNameChangedEventArgs(tableRange, oldName, newName);
            this.itemNameChanged(tableRange, tableItemNameChangedEventArgs);
        }
    }

    /// <summary>
    /// Passes only the proposed new name along with the range; the sender is this manager.
    /// </summary>
    private void RaiseItemNameChanging(ITableRange tableRange, TableNameChangingEventArgs e)
    {
        if (this.itemNameChanging != null)
        {
            TableItemNameChangingEventArgs tableItemNameChangingEventArgs = new TableItemNameChangingEventArgs(tableRange, e.NewName);
            this.itemNameChanging(this, tableItemNameChangingEventArgs);
        }
    }

    /// <summary>
    /// Returns null rather than an empty list when nothing is found, and the result is not sorted.
    /// A -1 index starts at 0, and a -1 count makes the inclusive end the sheet's RowCount or
    /// ColumnCount.
    /// </summary>
    public List<ITableRange> Find(int rowIndex, int columnIndex, int rowCount, int columnCount)
    {
        Table[] array = ((Worksheet)this.sheetView.Worksheet).Tables.Query((rowIndex == -1) ? 0 : rowIndex, (columnIndex == -1) ? 0 : columnIndex, (rowCount == -1) ? this.sheetView.RowCount : (rowIndex + rowCount - 1), (columnCount == -1) ? this.sheetView.ColumnCount : (columnIndex + columnCount - 1), true);
        if (array.Length == 0)
        {
            return null;
        }

        List<ITableRange> list = new List<ITableRange>(array.Length);
        foreach (Table value in array)
        {
            list.Add((value as ViewBoundTable).View);
        }

        return list;
    }

    /// <summary>
    /// Collects every table's data range and merges them with CellRangeListOps.UnionRanges; each
    /// table is treated as a ViewBoundTable.
    /// </summary>
    internal CellRange GetTablesBounds()
    {
        List<CellRange> list = new List<CellRange>();
        for (int i = 0; i < WorksheetTables.Count; i++)
        {
            ViewBoundTable table = WorksheetTables[i] as ViewBoundTable;
            list.Add(table.View.DataRange);
        }

        return CellRangeListOps.UnionRanges(list);
    }

    /// <summary>
    /// Blocks table creation when row or column view indexes are mapped, when the data model has a
    /// data source, or when it supports grouping, checked in that order; the first match supplies
    /// the message and NotSupportedException.
    /// </summary>
    internal override bool ShouldStopCreateTable(out string err, out Type exType)
    {
        if (this.sheetView.Models.IsAnyColumnViewIndexSet() || this.sheetView.Models.IsAnyRowViewIndexSet())
        {
            err = SpreadResources.Strings.GetString("TableCollection.AddRangeObject.CanNotAddWhenHaveMapping");
            exType = typeof(NotSupportedException);
            return true;
        }

        if (this.sheetView.DataModel is IDataSourceSupport && ((IDataSourceSupport)this.sheetView.DataModel).DataSource != null)
        {
            err = SpreadResources.Strings.GetString("TableCollection.AddRangeObject.CanNotAddWhenUseDataSource");
            exType = typeof(NotSupportedException);
            return true;
        }

        if (this.sheetView.DataModel is IGroupSupport)
        {
            err = SpreadResources.Strings.GetString("TableCollection.AddRangeObject.CanNotAddWhenUseGroupModel");
            exType = typeof(NotSupportedException);
            return true;
        }

        err = null;
        exType = null;
        return false;
    }

    /// <summary>
    /// Detaches each cleared table without raising events; a null or empty list does nothing, and a
    /// table that is not a ViewBoundTable makes the cast throw.
    /// </summary>
    internal override void ProcessClearTables(List<Table> tables)
    {
        if (tables != null && tables.Count > 0)
        {
            foreach (Table item in tables)
            {
                ViewBoundTable table = (ViewBoundTable)item;
                this.DetachTable(table, false, null);
            }
        }
    }

    /// <summary>
    /// Only a table that shows totals and whose top or bottom row would change is checked; such a
    /// shift is refused while the table's own row filter has a filter applied.
    /// </summary>
    internal override bool HasTableFilterApplied(SpreadTable t, int row, int col, int bottom, int right, out string err, out Type type)
    {
        ViewBoundTable table = t as ViewBoundTable;
        if (((GrapeCity.Spreadsheet.Table)table).ShowTotals && (((GrapeCity.Spreadsheet.Table)table).Range.Row != row || ((GrapeCity.Spreadsheet.Table)table).Range.Row2 != bottom))
        {
            HideRowFilter rowFilter = table.View.TableRowFilterInternal;
            if (rowFilter != null && rowFilter.IsAnyFilterApplied())
            {
                err = SpreadResources.Strings.GetString("Table.CannotShiftTable");
                type = typeof(InvalidOperationException);
                return true;
            }
        }

        err = null;
        type = null;
        return false;
    }

    /// <summary>
    /// Options 1 and 3 skip validation; all others run ValidateCopyRange with counts from the
    /// inclusive corners, so srcRow 2 and srcBottom 5 give 4 rows. Each failure code maps to its
    /// own message and exception type.
    /// </summary>
    internal override bool ShouldStopCopyRange(int srcRow, int srcColumn, int dstRow, int dstColumn, int srcBottom, int srcRight, out string err, out Type type, ManipulationOptions options)
    {
        switch (options)
        {
            case (ManipulationOptions)1:
            case (ManipulationOptions)3:
                break;
            default:
                switch (this.ValidateCopyRange(srcRow, srcColumn, dstRow, dstColumn, srcBottom - srcRow + 1, srcRight - srcColumn + 1, out var _, out var _))
                {
                    case SortMode.Ascending:
                        err = SpreadResources.Strings.GetString("Table.CanNotShiftPartOfTable");
                        type = typeof(Exception);
                        return true;
                    case SortMode.Descending:
                        err = SpreadResources.Strings.GetString("Table.Exp_TableSizeOutOfRange");
                        type = typeof(ArgumentOutOfRangeException);
                        return true;
                    case SortMode.Custom:
                        err = SpreadResources.Strings.GetString("ITableModelSupport.SheetRowColumnFormulaRangeOverLap");
                        type = typeof(Exception);
                        return true;
                }
                break;
        }

        err = null;
        type = null;
        return false;
    }

    internal override bool ShouldStopMoveRange(int srcRow, int srcColumn, int dstRow, int dstColumn, int srcBottom, int srcRight, Table movingTable, out string err, out Type type)
    {
        // Inclusive corners become counts: srcRight 6 and srcColumn 3 give 4 columns.
        int rowCount = srcBottom - srcRow + 1;
        int columnCount = srcRight - srcColumn + 1;
        // Reads the innermost action scope, or 0 when none is open, as a ChartMode value.
        ChartMode mode = (ChartMode)((this.sheetView.actionScopes.Count > 0) ? (int)this.sheetView.actionScopes.Peek() : 0);
        // A whole-column move inside a Mode6 scope, or a whole-row move inside a Mode5 scope,
        // skips table validation.
        if (srcRow == -1 && mode == ChartMode.Mode6)
        {
            err = null;
            type = null;
            return false;
        }

        if (srcColumn == -1 && mode == ChartMode.Mode5)
        {
            err = null;
            type = null;
            return false;
        }

        List<ITableRange> srcTableRanges;
        List<ITableRange> dstTableRanges;
        // The lists are discarded; only the result code decides whether the move stops.
        switch (ValidateMoveRange(srcRow, srcColumn, dstRow, dstColumn, rowCount, columnCount, out srcTableRanges, out dstTableRanges))
        {
            case SortMode.Ascending:
                err = SpreadResources.Strings.GetString("Table.CanNotShiftPartOfTable");
                type = typeof(Exception);
                return true;
            case SortMode.Descending:
                err = SpreadResources.Strings.GetString("Table.Exp_TableSizeOutOfRange");
                type = typeof(ArgumentOutOfRangeException);
                return true;
            case SortMode.Custom:
                err = SpreadResources.Strings.GetString("ITableModelSupport.SheetRowColumnFormulaRangeOverLap");
                type = typeof(Exception);
                return true;
            default:
                err = null;
                type = null;
                return false;
        }
    }

    /// <summary>
    /// Rebinds every table in the area whose view has lost its bound table: it clears the view's
    /// row filter, sets the owner, attaches the view and wires both event sets. The sheet's
    /// isDataDirty flag is held true while this runs and restored in finally, even when an attach
    /// throws.
    /// </summary>
    internal void EnsureTableViews(int row, int column, int rowCount, int columnCount)
    {
        Table[] array = ((Worksheet)this.sheetView.Worksheet).Tables.Query((row == -1) ? 0 : row, (column == -1) ? 0 : column, (rowCount == -1) ? this.sheetView.RowCount : (row + rowCount - 1), (columnCount == -1) ? this.sheetView.ColumnCount : (column + columnCount - 1), true);
        int count;
        if ((count = array.Length) == 0)
        {
            return;
        }

        SheetView owner = this.sheetView;
        bool wasDirty = owner.isDataDirty;
        try
        {
            owner.isDataDirty = true;
            for (int i = 0; i < count; i++)
            {
                ViewBoundTable table = array[i] as ViewBoundTable;
                TableView view = table.View;
                if (view.BoundTable == null)
                {
                    view.TableRowFilterInternal = null;
                    view.Owner = owner;
                    view.Attach(table);
                    view.PropertyChanged += new TablePropertyChangedEventHandler(owner.OnTablePropertyChanged);
                    this.SubscribeTableEvents(view);
                }
            }
        }
        finally
        {
            owner.isDataDirty = wasDirty;
        }
    }

    /// <summary>
    /// Any table in the source area blocks the operation. Otherwise only a whole-column or
    /// whole-row destination is checked, by querying a one-column or one-row strip and allowing a
    /// crossing table only when the strip lies at or beyond its edge in the direction of travel.
    /// </summary>
    internal bool IsInsertionBlockedByTable(int srcRow, int srcColumn, int dstRow, int dstColumn, int rowCount, int columnCount)
    {
        Table[] array = ((Worksheet)this.sheetView.Worksheet).Tables.Query((srcRow == -1) ? 0 : srcRow, (srcColumn == -1) ? 0 : srcColumn, (rowCount == -1) ? this.sheetView.RowCount : (srcRow + rowCount - 1), (columnCount == -1) ? this.sheetView.ColumnCount : (srcColumn + columnCount - 1), true);
        if (array.Length != 0)
        {
            return true;
        }

        CellRange cellRange;
        if (dstRow == -1)
        {
            cellRange = new CellRange(0, dstColumn, this.sheetView.RowCount, 1);
        }
        else if (dstColumn == -1)
        {
            cellRange = new CellRange(dstRow, 0, 1, this.sheetView.ColumnCount);
        }
        else
        {
            return false;
        }

        Table[] crossing = ((Worksheet)this.sheetView.Worksheet).Tables.Query(cellRange.Row, cellRange.Column, cellRange.Row + cellRange.RowCount - 1, cellRange.Column + cellRange.ColumnCount - 1, true);
        if (crossing.Length != 0)
        {
            // The direction decides which edge counts as outside. For a table starting at column 5
            // with dstColumn 5, moving left (dstColumn < srcColumn) passes, while moving right
            // makes outsideColumns false and blocks.
            bool afterRow = dstRow > srcRow;
            bool afterColumn = dstColumn > srcColumn;
            foreach (Table table in crossing)
            {
                bool outsideColumns = (cellRange.Column <= table.Range.Column && (!afterColumn || cellRange.Column != table.Range.Column)) || (cellRange.Column >= table.Range.Column2 && (afterColumn || cellRange.Column != table.Range.Column2));
                if (outsideColumns)
                {
                    if (cellRange.Row <= table.Range.Row && (!afterRow || cellRange.Row != table.Range.Row))
                    {
                        continue;
                    }

                    if (cellRange.Row >= table.Range.Row2 && (afterRow || cellRange.Row != table.Range.Row2))
                    {
                        continue;
                    }
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Writes each saved name into the given row starting at column, skipping null slots, then
    /// clears the array so the names are written once per capture.
    /// </summary>
    internal void RestoreSavedHeaders(int row, int column, int rowCount, int columnCount)
    {
        if (this.savedHeaderNames != null)
        {
            SpreadWorksheet worksheet = this.sheetView.Worksheet;
            int count = this.savedHeaderNames.Length;
            for (int i = 0; i < count; i++)
            {
                string headerName = this.savedHeaderNames[i];
                if (headerName != null)
                {
                    worksheet.SetValue(row, column + i, headerName);
                }
            }

            this.savedHeaderNames = null;
        }
    }

    internal void RefreshTableAfterMove(int row, int column, int bottom, int right, ViewBoundTable table)
    {
        // When the refreshed area misses the table and starts below it, the start row is pulled up
        // to the table's last row so the invalidated region reaches it; a row of 20 for a table
        // ending at 15 becomes 15.
        RangeReference range = (RangeReference)((GrapeCity.Spreadsheet.Table)table).Range;
        if (!range.IsIntersected(row, column, bottom, right))
        {
            if (row > range.Row2)
            {
                row = range.Row2;
            }

            if (column > range.Column2)
            {
                column = range.Column;
            }
        }

        ArrayList spreadViews = this.sheetView.SpreadViews;
        TableView view = table.View;
        // Each spread view drops its cached cell buttons, repaints and resets its focus overlay,
        // and forgets the table's bounds, so nothing drawn at the old position stays.
        foreach (SpreadView item in spreadViews)
        {
            item.buttonsByCell.Clear();
            if (!item.focusOverlay.Bounds2.IsEmpty)
            {
                item.Invalidate(item.focusOverlay.Bounds2);
            }

            item.focusOverlay = new SpreadView.DropDownButtonInfo();
            item.RemoveTableRangeBounds(view);
            item.InvalidateCachedRects();
        }

        // The region size comes from the inclusive corners; header cells are repainted separately
        // only when the table shows headers.
        this.sheetView.InvalidateViewRegion(row, column, bottom - row + 1, right - column + 1, 0, 0);
        if (((GrapeCity.Spreadsheet.Table)table).ShowHeaders)
        {
            this.sheetView.InvalidateTableHeaders(table, column, right);
        }
    }

    /// <summary>
    /// Converts the inclusive corners to counts for the sheet's MoveData: rows srcRow..bottom give
    /// bottom - srcRow + 1 rows.
    /// </summary>
    internal override void MoveExtraData(int srcRow, int srcColumn, int dstRow, int dstColumn, int bottom, int right)
    {
        this.sheetView.MoveData(srcRow, srcColumn, dstRow, dstColumn, bottom - srcRow + 1, right - srcColumn + 1);
    }

    /// <summary>
    /// Uses the same classification as ValidateMoveRange but never checks formulas. The return
    /// value is the same list as the destinationTables out parameter.
    /// </summary>
    internal List<ITableRange> GetTableRangesForMove(int srcRow, int srcColumn, int dstRow, int dstColumn, int rowCount, int columnCount, out List<ITableRange> destinationTables, out List<ITableRange> movingTables)
    {
        destinationTables = new List<ITableRange>();
        movingTables = new List<ITableRange>();
        List<ITableRange> source = Find(srcRow, srcColumn, rowCount, columnCount);
        int sourceRowCount = ((srcRow == -1 || rowCount == -1) ? this.sheetView.RowCount : rowCount);
        int sourceColumnCount = ((srcColumn == -1 || columnCount == -1) ? this.sheetView.ColumnCount : columnCount);
        destinationTables = GetTableRangesInArea(dstRow, dstColumn, rowCount, columnCount);
        CellRange sourceRange = new CellRange((srcRow == -1 || rowCount == -1) ? 0 : srcRow, (srcColumn == -1 || columnCount == -1) ? 0 : srcColumn, sourceRowCount, sourceColumnCount);
        int rowOffset = Math.Max(dstRow, 0) - Math.Max(srcRow, 0);
        int columnOffset = Math.Max(dstColumn, 0) - Math.Max(srcColumn, 0);
        if (source != null && source.Count > 0)
        {
            foreach (ITableRange item in source)
            {
                if (sourceRange.Contains(item.DataRange))
                {
                    movingTables.Add(item);
                }
            }
        }

        List<ITableRange> overlappingTables = Find(dstRow, dstColumn, rowCount, columnCount);
        if (overlappingTables != null)
        {
            if (overlappingTables.Count > 0)
            {
                foreach (ITableRange destination in destinationTables)
                {
                    overlappingTables.Remove(destination);
                }
            }
        }
        else
        {
            overlappingTables = new List<ITableRange>();
        }

        if (movingTables.Count > 0)
        {
            foreach (ITableRange moving in movingTables)
            {
                if (destinationTables.Contains(moving))
                {
                    destinationTables.Remove(moving);
                }

                if (overlappingTables.Contains(moving))
                {
                    overlappingTables.Remove(moving);
                }
            }

            List<ITableRange> conflicting = new List<ITableRange>();
            // Unlike ValidateMoveRange, there is no per-table formula check here, so the loop only
            // collects collisions.
            foreach (ITableRange moving in movingTables)
            {
                int firstRow = moving.FirstRowIndex + rowOffset;
                int lastRow = moving.LastRowIndex + rowOffset;
                int firstColumn = moving.FirstColumnIndex + columnOffset;
                int lastColumn = moving.LastColumnIndex + columnOffset;
                foreach (ITableRange other in overlappingTables)
                {
                    if (lastRow >= 0 && lastColumn >= 0)
                    {
                        int startRow = Math.Max(0, firstRow);
                        int startColumn = Math.Max(0, firstColumn);
                        CellRange movedRange = new CellRange(startRow, startColumn, lastRow - startRow + 1, lastColumn - startColumn + 1);
                        if (movedRange.Intersects(other.DataRange))
                        {
                            conflicting.Add(moving);
                        }
                    }
                }
            }

            if (conflicting.Count > 0)
            {
                foreach (ITableRange item in conflicting)
                {
                    movingTables.Remove(item);
                    destinationTables.Add(item);
                }
            }
        }

        return destinationTables;
    }

    /// <summary>
    /// Before table rows or columns are added or removed, sheet formulas over the table's rows (row
    /// case) or the table's columns (column case) are processed.
    /// RestoreRowColumnFormulaAfterAddRemoveTableRowColumn must run afterwards with the same
    /// arguments.
    /// </summary>
    internal override void AdjustRowColumnFormulaBeforeAddRemoveTableRowColumn(int delCol, int delColCount, int delRow, int delRowCount, SpreadTable tr, bool isRow)
    {
        if (isRow)
        {
            this.sheetView.ProcessFormulaRange(((GrapeCity.Spreadsheet.Table)tr).Range.Row, ((GrapeCity.Spreadsheet.Table)tr).Range.Row2, delColCount, this.sheetView.ColumnCount, true);
        }
        else
        {
            this.sheetView.ProcessFormulaRange(delCol, this.sheetView.RowCount, ((GrapeCity.Spreadsheet.Table)tr).Range.Column, ((GrapeCity.Spreadsheet.Table)tr).Range.Column2, false);
        }
    }

    /// <summary>
    /// Mirrors the adjustment above with ApplyFormulaToRange over the same rows or columns.
    /// </summary>
    internal override void RestoreRowColumnFormulaAfterAddRemoveTableRowColumn(int delCol, int delColCount, int delRow, int delRowCount, SpreadTable tr, bool isRow)
    {
        if (isRow)
        {
            this.sheetView.ApplyFormulaToRange(((GrapeCity.Spreadsheet.Table)tr).Range.Row, ((GrapeCity.Spreadsheet.Table)tr).Range.Row2, delColCount, this.sheetView.ColumnCount, true);
        }
        else
        {
            this.sheetView.ApplyFormulaToRange(delCol, this.sheetView.RowCount, ((GrapeCity.Spreadsheet.Table)tr).Range.Column, ((GrapeCity.Spreadsheet.Table)tr).Range.Column2, false);
        }
    }

    /// <summary>
    /// Turning totals on processes column formulas from row to the sheet's end across the table's
    /// columns. Turning them off first writes the totals-row formulas at row, then processes from
    /// row + 1 down.
    /// </summary>
    internal override void AdjustRowColumnFormulaBeforeTogglingTotalsRow(int row, SpreadTable table, bool on)
    {
        if (on)
        {
            this.sheetView.ProcessFormulaRange(row, this.sheetView.RowCount, ((GrapeCity.Spreadsheet.Table)table).Range.Column, ((GrapeCity.Spreadsheet.Table)table).Range.Column2, false);
        }
        else
        {
            this.sheetView.SetTotalsRowFormulas(row, ((GrapeCity.Spreadsheet.Table)table).Range.Column, ((GrapeCity.Spreadsheet.Table)table).Range.Column2, table as ViewBoundTable);
            this.sheetView.ProcessFormulaRange(row + 1, this.sheetView.RowCount, ((GrapeCity.Spreadsheet.Table)table).Range.Column, ((GrapeCity.Spreadsheet.Table)table).Range.Column2, false);
        }
    }
}
