using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The tables of a sheet view: the worksheet's tables (each a <see cref="TableHandle"/>) seen through
/// their <see cref="TableView"/>s. Finds tables by name, cell or area, adds, creates, removes and
/// converts them, and raises the table item events the sheet view listens to.
/// A row or column of -1 means the whole axis, and a count of -1 runs to the sheet's row or column count.
/// </summary>
internal class TableManager : ITableRangeManager
{
    private readonly SheetView sheetView;
    private TableItemNameChangedEventHandler itemNameChanged;
    private TableItemNameChangingEventHandler itemNameChanging;
    private TableItemChangedEventHandler itemChanged;
    private TableItemChangingEventHandler itemChanging;

    /// <summary>
    /// Registers itself with the data model only when the model supports tables. Otherwise the
    /// model never calls back into this manager.
    /// </summary>
    public TableManager(SheetView owner)
    {
        this.sheetView = owner;
        if (this.sheetView.DataModel is ITableModelSupport)
        {
            ((ITableModelSupport)this.sheetView.DataModel).TableRangeManager = this;
        }
    }

    /// <summary>The worksheet's tables.</summary>
    internal Tables Tables
    {
        get { return this.sheetView.Worksheet.Tables; }
    }

    /// <summary>The number of tables on the sheet.</summary>
    public int Count
    {
        get { return Tables.Count; }
    }

    /// <summary>
    /// Makes a view for each worksheet table that has none yet and hooks its events. The views
    /// are not stored here; each one is reached through its table.
    /// </summary>
    internal void Initialize()
    {
        int count = Tables.Count;
        for (int i = 0; i < count; i++)
        {
            TableHandle table = Tables[i] as TableHandle;
            if (table == null)
                continue;
            TableView view = table.TableView;
            if (view == null)
                continue;
            SubscribeTableEvents(view);
            view.PropertyChanged -= new TablePropertyChangedEventHandler(this.sheetView.OnTablePropertyChanged);
            view.PropertyChanged += new TablePropertyChangedEventHandler(this.sheetView.OnTablePropertyChanged);
        }
    }

    /// <summary>Forwards the item events to the sheet view (paired with <see cref="Detach"/>).</summary>
    internal void Attach()
    {
        this.itemChanged += new TableItemChangedEventHandler(this.sheetView.OnTableRangeChanged);
        this.itemChanging += new TableItemChangingEventHandler(this.sheetView.OnTableRangeChanging);
        this.itemNameChanged += new TableItemNameChangedEventHandler(this.sheetView.OnTableNameChanged);
    }

    internal void Detach()
    {
        this.itemChanged -= new TableItemChangedEventHandler(this.sheetView.OnTableRangeChanged);
        this.itemChanging -= new TableItemChangingEventHandler(this.sheetView.OnTableRangeChanging);
        this.itemNameChanged -= new TableItemNameChangedEventHandler(this.sheetView.OnTableNameChanged);
    }

    private int Bottom(int row, int rowCount)
    {
        return rowCount == -1 ? this.sheetView.RowCount - 1 : (row == -1 ? 0 : row) + rowCount - 1;
    }

    private int Right(int column, int columnCount)
    {
        return columnCount == -1 ? this.sheetView.ColumnCount - 1 : (column == -1 ? 0 : column) + columnCount - 1;
    }

    /// <summary>The tables of an area (contained ones only when <paramref name="contained"/>).</summary>
    private Table[] Query(int row, int column, int rowCount, int columnCount, bool contained)
    {
        return Tables.Query(row == -1 ? 0 : row, column == -1 ? 0 : column, Bottom(row, rowCount), Right(column, columnCount), contained);
    }

    private static TableView ViewOf(Table table)
    {
        TableHandle handle = table as TableHandle;
        return handle == null ? null : handle.TableView;
    }

    /// <summary>
    /// The tables meeting the area, or null (not an empty list) when none does.
    /// </summary>
    public List<ITableRange> Find(int rowIndex, int columnIndex, int rowCount, int columnCount)
    {
        Table[] array = Query(rowIndex, columnIndex, rowCount, columnCount, false);
        if (array.Length == 0)
            return null;
        List<ITableRange> list = new List<ITableRange>(array.Length);
        foreach (Table table in array)
        {
            TableView view = ViewOf(table);
            if (view != null)
                list.Add(view);
        }
        return list;
    }

    /// <summary>
    /// The tables lying inside the area, top-left first; an empty list when there are none.
    /// </summary>
    internal List<ITableRange> GetTablesInRange(int row, int column, int rowCount, int columnCount)
    {
        List<ITableRange> list = new List<ITableRange>();
        Table[] array = Query(row, column, rowCount, columnCount, true);
        Array.Sort(array, (a, b) => a.Location.Row != b.Location.Row ? a.Location.Row.CompareTo(b.Location.Row) : a.Location.Column.CompareTo(b.Location.Column));
        foreach (Table table in array)
        {
            TableView view = ViewOf(table);
            if (view != null)
                list.Add(view);
        }
        return list;
    }

    public ITableRange GetTableAt(int row, int column)
    {
        Table table = Tables.Get(row, column);
        return table == null ? null : ViewOf(table);
    }

    public ITableRange FindTableByName(string name)
    {
        Table table = Tables[name];
        return table == null ? null : ViewOf(table);
    }

    /// <summary>
    /// The views by table name; keys are compared without case under the current culture.
    /// </summary>
    public Hashtable GetTables()
    {
        Hashtable hashtable = new Hashtable(StringComparer.Create(CultureInfo.CurrentCulture, true));
        int count = Tables.Count;
        for (int i = 0; i < count; i++)
        {
            Table table = Tables[i];
            hashtable.Add(table.Name, ViewOf(table));
        }
        return hashtable;
    }

    internal void SubscribeTableEvents(ITableRange tableRange)
    {
        tableRange.NameChanging -= new TableNameChangingEventHandler(this.OnTableNameChanging);
        tableRange.NameChanged -= new TableNameChangedEventHandler(this.OnTableNameChanged);
        tableRange.TableRangeChanged -= new TableRangeChangedEventHandler(this.OnTableRangeChanged);
        tableRange.TableRangeChanging -= new TableRangeChangingEventHandler(this.OnTableRangeChanging);
        tableRange.NameChanging += new TableNameChangingEventHandler(this.OnTableNameChanging);
        tableRange.NameChanged += new TableNameChangedEventHandler(this.OnTableNameChanged);
        tableRange.TableRangeChanged += new TableRangeChangedEventHandler(this.OnTableRangeChanged);
        tableRange.TableRangeChanging += new TableRangeChangingEventHandler(this.OnTableRangeChanging);
    }

    private void UnsubscribeTableEvents(ITableRange tableRange)
    {
        tableRange.NameChanging -= new TableNameChangingEventHandler(this.OnTableNameChanging);
        tableRange.NameChanged -= new TableNameChangedEventHandler(this.OnTableNameChanged);
        tableRange.TableRangeChanged -= new TableRangeChangedEventHandler(this.OnTableRangeChanged);
        tableRange.TableRangeChanging -= new TableRangeChangingEventHandler(this.OnTableRangeChanging);
    }

    /// <summary>
    /// Makes the worksheet table of a view's range (header and totals rows as the view shows them,
    /// its name and style). A failure throws the reason found for it.
    /// </summary>
    private Table CreateWorksheetTable(TableView tableView)
    {
        CellRange dataRange = tableView.DataRange;
        int minRowCount = 1 + (tableView.HeaderRowVisible ? 1 : 0) + (tableView.TotalRowVisible ? 1 : 0);
        if (dataRange.Row < 0 || dataRange.Column < 0 || dataRange.RowCount < minRowCount || dataRange.ColumnCount < 1)
            throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("Table.Exp_TableSizeOutOfRange"));
        string name = tableView.Name;
        if (!string.IsNullOrEmpty(name))
        {
            foreach (Worksheet sheet in this.sheetView.Worksheet.Workbook.Worksheets)
                if (sheet.Tables[name] != null)
                    throw new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("ITableModelSupport.NameExist"));
        }
        if (Query(dataRange.Row, dataRange.Column, dataRange.RowCount, dataRange.ColumnCount, false).Length != 0)
            throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("Table.ExistTableInRange"));
        if (tableView.LastRowIndex >= this.sheetView.RowCount || tableView.LastColumnIndex >= this.sheetView.ColumnCount)
            throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("Table.CountOutOfRange"));
        if (IsRangeAffectedByFilter(tableView))
            throw new NotSupportedException(global::SpreadResources.ResourceStrings2.GetString("TableCollection.AddRangeObject.CanNotAddWhenHasFilter"));

        Table table;
        try
        {
            table = Tables.Add(dataRange.Row, dataRange.Column, dataRange.RowCount, dataRange.ColumnCount, tableView.HeaderRowVisible);
        }
        catch (InvalidOperationException ex)
        {
            throw new ArgumentException(string.Format(global::SpreadResources.ResourceStrings2.GetString("Table.CannotCreateWithReason"), ex.Message));
        }
        if (!string.IsNullOrEmpty(name))
            table.Name = name;
        if (tableView.TotalRowVisible)
            table.ShowTotals = true;
        if (!string.IsNullOrEmpty(tableView.StyleName))
            table.ApplyTableStyle(tableView.StyleName);
        return table;
    }

    /// <summary>
    /// Adds an existing view as a worksheet table. With raiseEvents, ItemChanging comes before the
    /// create attempt and ItemChanged after success only.
    /// </summary>
    internal void AddTable(ITableRange tableRange, bool raiseEvents = true, bool createOption = true)
    {
        TableView tableView = tableRange as TableView;
        if (tableView == null)
            throw new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("ITableModelSupport.NotAttachException"));
        CellRange dataRange = tableView.DataRange;
        // With totals showing and no header, a single row would leave no data row.
        if (tableRange.TotalRowVisible && !tableRange.HeaderRowVisible && dataRange.RowCount == 1)
            throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("Table.Exp_TableSizeOutOfRange"));
        if (raiseEvents)
            RaiseItemChanging(-1, -1, -1, -1, tableRange, TableItemChangeEventType.AddItem);

        Table table = CreateWorksheetTable(tableView);
        SubscribeTableEvents(tableRange);
        tableView.Owner = this.sheetView;
        tableView.PropertyChanged += new TablePropertyChangedEventHandler(this.sheetView.OnTablePropertyChanged);
        tableView.PushToTable(table);
        if (raiseEvents)
            RaiseItemChanged(-1, -1, -1, -1, tableRange, TableItemChangeEventType.AddItem);
    }

    /// <summary>Builds a new view over a new worksheet table; the item events are always raised.</summary>
    internal TableView CreateTable(string name, int row, int column, int rowCount, int columnCount, string styleName, bool headerVisible, bool totalsVisible, bool viewOption, bool createOption)
    {
        TableView tableView = new TableView(name, styleName, row, column, rowCount, columnCount, headerVisible, totalsVisible, true, viewOption, false);
        CellRange dataRange = tableView.DataRange;
        if (tableView.TotalRowVisible && !tableView.HeaderRowVisible && dataRange.RowCount == 1)
            throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("Table.Exp_TableSizeOutOfRange"));
        RaiseItemChanging(-1, -1, -1, -1, tableView, TableItemChangeEventType.AddItem);
        Table table = CreateWorksheetTable(tableView);
        SubscribeTableEvents(tableView);
        tableView.Owner = this.sheetView;
        tableView.PropertyChanged += new TablePropertyChangedEventHandler(this.sheetView.OnTablePropertyChanged);
        tableView.Attach(table);
        RaiseItemChanged(-1, -1, -1, -1, tableView, TableItemChangeEventType.AddItem);
        return tableView;
    }

    /// <summary>
    /// True when an AutoFilter, the sheet's row filter or the worksheet's own, partly overlaps the
    /// table. A filter lying wholly inside the table does not count.
    /// </summary>
    internal bool IsRangeAffectedByFilter(ITableRange tableRange)
    {
        CellRange dataRange = tableRange.DataRange;
        Reference tableBlock = new Reference(dataRange.Row, dataRange.Column, dataRange.Row + dataRange.RowCount - 1, dataRange.Column + dataRange.ColumnCount - 1);
        DefaultRowFilter rowFilter = this.sheetView.RowFilter as DefaultRowFilter;
        if (rowFilter != null && rowFilter.SpreadCommonAutoFilter != null)
        {
            Reference range = rowFilter.SpreadCommonAutoFilter.Range;
            if (tableBlock.Intersects(range) && !(tableBlock.Contains(range.Row, range.Column) && tableBlock.Contains(range.Row2, range.Column2)))
                return true;
        }
        GrapeCity.Spreadsheet.AutoFilter autoFilter = this.sheetView.Worksheet.AutoFilter;
        if (autoFilter != null)
        {
            Reference range = autoFilter.Range;
            if (tableBlock.Intersects(range) && !(tableBlock.Contains(range.Row, range.Column) && tableBlock.Contains(range.Row2, range.Column2)))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Whether a table of the given header row, totals row (-1: none) and columns still lies inside
    /// the sheet; without a table-aware data model the range counts as inside.
    /// </summary>
    internal bool IsInSheetRange(int headerRow, int totalRow, int firstColumn, int lastColumn)
    {
        ITableModelSupport dataModel = this.sheetView.DataModel as ITableModelSupport;
        return dataModel == null || dataModel.VerifyTableCellRangeAndRowOrColumnFormula(headerRow, totalRow, firstColumn, lastColumn);
    }

    /// <summary>Whether the table's rows run past the sheet's rows (or begin above the first).</summary>
    internal bool IsRowOverflow(ITableRange table)
    {
        return table.FirstRowIndex < 0 || table.LastRowIndex >= this.sheetView.RowCount;
    }

    /// <summary>Whether the table's columns run past the sheet's columns (or begin left of the first).</summary>
    internal bool IsColumnOverflow(ITableRange table)
    {
        return table.FirstColumnIndex < 0 || table.LastColumnIndex >= this.sheetView.ColumnCount;
    }

    /// <summary>
    /// Turns the table back into plain cells (its cells keep their values), then detaches the view
    /// without raising ItemChanged. An unknown name does nothing.
    /// </summary>
    public void ConvertTableToRange(string name, ConvertTableToRangeEventArgs args)
    {
        TableView tableView = FindTableByName(name) as TableView;
        if (tableView == null)
            return;
        Table table = tableView.BoundTable;
        CellRange dataRange = tableView.DataRange;
        RaiseItemChanging(dataRange.Row, dataRange.Column, dataRange.RowCount, dataRange.ColumnCount, tableView, TableItemChangeEventType.RemoveItem);
        Tables.Remove(table);
        DetachTable(tableView, false);
    }

    /// <summary>Removes every table of the sheet.</summary>
    internal void ClearTables()
    {
        if (this.sheetView.Worksheet == null)
            return;
        Table[] array = new Table[Tables.Count];
        for (int i = 0; i < array.Length; i++)
            array[i] = Tables[i];
        foreach (Table table in array)
            DeleteTable(table, false);
    }

    /// <summary>Removes the tables lying inside the area (their cells stay).</summary>
    public void ClearTableFromRange(int rowIndex, int columnIndex, int rowCount, int columnCount)
    {
        foreach (Table table in Query(rowIndex, columnIndex, rowCount, columnCount, true))
            DeleteTable(table, false);
    }

    /// <summary>Removes the named table; <paramref name="clearCells"/> empties its cells too. An unknown name is ignored.</summary>
    public void RemoveTable(string name, bool clearCells = false)
    {
        if (this.sheetView.Worksheet == null)
            return;
        Table table = Tables[name];
        if (table != null)
            DeleteTable(table, clearCells);
    }

    private void DeleteTable(Table table, bool clearCells)
    {
        TableView view = ViewOf(table);
        Reference range = table.Location;
        if (view != null)
        {
            CellRange dataRange = view.DataRange;
            RaiseItemChanging(dataRange.Row, dataRange.Column, dataRange.RowCount, dataRange.ColumnCount, view, TableItemChangeEventType.RemoveItem);
        }
        table.Delete();
        if (clearCells)
            ((Worksheet)this.sheetView.Worksheet).Clear(range.Row, range.Column, range.RowCount, range.ColumnCount, ManipulationOptions.All);
        if (view != null)
            DetachTable(view, true);
    }

    /// <summary>
    /// Unhooks the manager and the owner's handlers from a table's view and clears its owner;
    /// ItemChanged with RemoveItem comes first, while the view still reports its range.
    /// </summary>
    private void DetachTable(TableView view, bool raiseEvents)
    {
        CellRange dataRange = view.DataRange;
        if (raiseEvents)
            RaiseItemChanged(dataRange.Row, dataRange.Column, dataRange.RowCount, dataRange.ColumnCount, view, TableItemChangeEventType.RemoveItem);
        UnsubscribeTableEvents(view);
        if (view.Owner != null)
        {
            view.PropertyChanged -= new TablePropertyChangedEventHandler(view.Owner.OnTablePropertyChanged);
            view.Owner = null;
        }
    }

    /// <summary>
    /// Binds again the views of the tables meeting the area that have lost their table (after
    /// their cells were copied or moved under them, an undo or a load).
    /// </summary>
    internal void RefreshRange(int row, int column, int rowCount, int columnCount)
    {
        foreach (Table table in Query(row, column, rowCount, columnCount, false))
        {
            TableView view = ViewOf(table);
            if (view == null || view.BoundTable != null)
                continue;
            // The old row filter is cleared before Attach so the view does not keep filter
            // state from its earlier binding.
            view.TableRowFilterInternal = null;
            view.Owner = this.sheetView;
            view.Attach(table);
            view.PropertyChanged += new TablePropertyChangedEventHandler(this.sheetView.OnTablePropertyChanged);
            SubscribeTableEvents(view);
        }
    }

    /// <summary>
    /// Whether moving or inserting cut cells would cut through a table: any table inside the source
    /// area does; then, for whole rows or columns, a table on the destination line does unless the
    /// line touches only its outer edge on the side the cells come from.
    /// </summary>
    internal bool IntersectsMovedRange(int srcRow, int srcColumn, int dstRow, int dstColumn, int rowCount, int columnCount)
    {
        if (Query(srcRow, srcColumn, rowCount, columnCount, false).Length != 0)
            return true;
        CellRange line;
        if (dstRow == -1)
            line = new CellRange(0, dstColumn, this.sheetView.RowCount, 1);
        else if (dstColumn == -1)
            line = new CellRange(dstRow, 0, 1, this.sheetView.ColumnCount);
        else
            return false;
        Table[] crossing = Query(line.Row, line.Column, line.RowCount, line.ColumnCount, false);
        bool afterRow = dstRow > srcRow;
        bool afterColumn = dstColumn > srcColumn;
        foreach (Table table in crossing)
        {
            Reference range = table.Location;
            bool outsideColumns = (line.Column <= range.Column && (!afterColumn || line.Column != range.Column)) || (line.Column >= range.Column2 && (afterColumn || line.Column != range.Column2));
            if (outsideColumns)
            {
                if (line.Row <= range.Row && (!afterRow || line.Row != range.Row))
                    continue;
                if (line.Row >= range.Row2 && (afterRow || line.Row != range.Row2))
                    continue;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Repaints a table after a table action moved its cells: the views forget their cached button
    /// states, then the area (drawn toward the table when it no longer meets it) and the header row
    /// are invalidated.
    /// </summary>
    internal void RefreshTableAfterMove(int row, int column, int bottom, int right, TableHandle table)
    {
        Reference range = table.Location;
        if (!range.Intersects(new Reference(row, column, bottom, right)))
        {
            if (row > range.Row2)
                row = range.Row2;
            if (column > range.Column2)
                column = range.Column;
        }
        ArrayList spreadViews = this.sheetView.SpreadViews;
        if (spreadViews != null)
        {
            foreach (SpreadView view in spreadViews)
            {
                view.publicStateByCellKey.Clear();
                if (!view.ActiveButton.Area2.IsEmpty)
                    view.Invalidate(view.ActiveButton.Area2);
                view.ActiveButton = new SpreadView.BoundsInfo();
            }
        }
        this.sheetView.InvalidateRange(row, column, bottom - row + 1, right - column + 1, 0, 0);
        if (table.ShowHeaders)
            this.sheetView.InvalidateTableHeaders(table, column, right);
    }

    /// <summary>
    /// Sorts the tables of a cell move: <paramref name="movingTables"/> gets the tables carried whole
    /// by the source block, <paramref name="destinationTables"/> those in the target area plus moving
    /// tables that would land on another table. Returns the destination list.
    /// </summary>
    internal List<ITableRange> EnsureTableRangesInternal(int srcRow, int srcColumn, int dstRow, int dstColumn, int rowCount, int columnCount, out List<ITableRange> destinationTables, out List<ITableRange> movingTables)
    {
        destinationTables = GetTablesInRange(dstRow, dstColumn, rowCount, columnCount);
        movingTables = new List<ITableRange>();
        List<ITableRange> source = Find(srcRow, srcColumn, rowCount, columnCount);
        int sourceRowCount = (srcRow == -1 || rowCount == -1) ? this.sheetView.RowCount : rowCount;
        int sourceColumnCount = (srcColumn == -1 || columnCount == -1) ? this.sheetView.ColumnCount : columnCount;
        CellRange sourceRange = new CellRange((srcRow == -1 || rowCount == -1) ? 0 : srcRow, (srcColumn == -1 || columnCount == -1) ? 0 : srcColumn, sourceRowCount, sourceColumnCount);
        int rowOffset = Math.Max(dstRow, 0) - Math.Max(srcRow, 0);
        int columnOffset = Math.Max(dstColumn, 0) - Math.Max(srcColumn, 0);
        if (source != null)
        {
            foreach (ITableRange item in source)
                if (sourceRange.Contains(item.DataRange))
                    movingTables.Add(item);
        }
        List<ITableRange> overlapping = Find(dstRow, dstColumn, rowCount, columnCount) ?? new List<ITableRange>();
        foreach (ITableRange destination in destinationTables)
            overlapping.Remove(destination);
        foreach (ITableRange moving in movingTables)
        {
            destinationTables.Remove(moving);
            overlapping.Remove(moving);
        }
        List<ITableRange> conflicting = new List<ITableRange>();
        foreach (ITableRange moving in movingTables)
        {
            int firstRow = Math.Max(0, moving.FirstRowIndex + rowOffset);
            int firstColumn = Math.Max(0, moving.FirstColumnIndex + columnOffset);
            int lastRow = moving.LastRowIndex + rowOffset;
            int lastColumn = moving.LastColumnIndex + columnOffset;
            if (lastRow < 0 || lastColumn < 0)
                continue;
            CellRange moved = new CellRange(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1);
            foreach (ITableRange other in overlapping)
            {
                if (moved.Intersects(other.DataRange))
                {
                    conflicting.Add(moving);
                    break;
                }
            }
        }
        foreach (ITableRange item in conflicting)
        {
            movingTables.Remove(item);
            destinationTables.Add(item);
        }
        return destinationTables;
    }

    #region events

    private void OnTableNameChanged(object sender, TableNameChangedEventArgs e)
    {
        ITableRange range = (ITableRange)sender;
        if (this.itemNameChanged != null)
            // The sender passed to the handlers is the table.
            this.itemNameChanged(range, new TableItemNameChangedEventArgs(range, e.OldName, range.Name));
    }

    private void OnTableNameChanging(object sender, TableNameChangingEventArgs e)
    {
        if (this.itemNameChanging != null)
            this.itemNameChanging(this, new TableItemNameChangingEventArgs((ITableRange)sender, e.NewName));
    }

    private void OnTableRangeChanging(object sender, TableRangeChangingEventArgs e)
    {
        RaiseItemChanging(e.Row, e.Column, e.RowCount, e.ColumnCount, (ITableRange)sender, TableUtils.ToTableItemChangeType(e.Type));
    }

    private void OnTableRangeChanged(object sender, TableRangeChangedEventArgs e)
    {
        RaiseItemChanged(e.Row, e.Column, e.RowCount, e.ColumnCount, (ITableRange)sender, TableUtils.ToTableItemChangeType(e.Type));
    }

    private void RaiseItemChanged(int row, int column, int rowCount, int columnCount, ITableRange range, TableItemChangeEventType type)
    {
        if (this.itemChanged != null)
            this.itemChanged(this, new TableItemChangedEventArgs(row, column, rowCount, columnCount, range, type));
    }

    private void RaiseItemChanging(int row, int column, int rowCount, int columnCount, ITableRange range, TableItemChangeEventType type)
    {
        if (this.itemChanging != null)
            this.itemChanging(this, new TableItemChangingEventArgs(row, column, rowCount, columnCount, range, type));
    }

    #endregion

    #region ITableRangeManager

    void ITableRangeManager.AddRangeObject(ITableRange tableRange)
    {
        AddTable(tableRange);
    }

    void ITableRangeManager.RemoveRangeObject(string name)
    {
        RemoveTable(name);
    }

    ITableRange ITableRangeManager.Find(string name)
    {
        return FindTableByName(name);
    }

    ITableRange ITableRangeManager.Find(int row, int column)
    {
        return GetTableAt(row, column);
    }

    // Whole rows or columns may be inserted or removed inside the sheet; the tables they cross grow
    // or shrink with them.
    bool ITableRangeManager.CanAddRows(int row)
    {
        return row >= 0 && row <= this.sheetView.RowCount;
    }

    bool ITableRangeManager.CanAddColumns(int column)
    {
        return column >= 0 && column <= this.sheetView.ColumnCount;
    }

    bool ITableRangeManager.CanRemoveColumns(int column, int count)
    {
        return column >= 0 && count > 0 && column + count <= this.sheetView.ColumnCount;
    }

    bool ITableRangeManager.CanRemoveRows(int row, int count)
    {
        return row >= 0 && count > 0 && row + count <= this.sheetView.RowCount;
    }

    event TableItemChangedEventHandler ITableRangeManager.ItemChanged
    {
        add { this.itemChanged += value; }
        remove { this.itemChanged -= value; }
    }

    event TableItemChangingEventHandler ITableRangeManager.ItemChanging
    {
        add { this.itemChanging += value; }
        remove { this.itemChanging -= value; }
    }

    event TableItemNameChangedEventHandler ITableRangeManager.ItemNameChanged
    {
        add { this.itemNameChanged += value; }
        remove { this.itemNameChanged -= value; }
    }

    event TableItemNameChangingEventHandler ITableRangeManager.ItemNameChanging
    {
        add { this.itemNameChanging += value; }
        remove { this.itemNameChanging -= value; }
    }

    #endregion
}
