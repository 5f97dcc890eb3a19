/*
 * Indexes calculation entries by the sheet rectangles they depend on, so a change to a region can
 * find every entry it affects. Cell, row, column and object entries each go into an "all" R-tree.
 * Entries added with skipTracking false also go into a matching "tracked" R-tree, and removal
 * clears both. Update and collect queries search the "all" trees, while invalidate and dirty-flag
 * queries search only the "tracked" ones. Every call passes coordinates to RTree with the column
 * first and the row second, then the column count and the row count.
 */
using System;
using System.Collections.Generic;

using FarPoint.Win.Spread.Model;

/// <summary>
/// Keeps spatial indexes of the calculation nodes that depend on cell regions.
/// </summary>
internal class DependencyTracker
{
    /// <summary>
    /// Read only in GetDependentRanges, where its RowCount and ColumnCount stand in for an axis
    /// stored as -1.
    /// </summary>
    private DefaultSheetDataModel model;
    /// <summary>
    /// The tracked trees hold only entries added with skipTracking false, and invalidation and the
    /// dirty-flag walks search only these trees.
    /// </summary>
    private RTree<CellCalc> trackedCells = new RTree<CellCalc>();
    private RTree<RowCalc> trackedRows = new RTree<RowCalc>();
    private RTree<ColumnCalc> trackedColumns = new RTree<ColumnCalc>();
    private RTree<CalcNode> trackedObjects = new RTree<CalcNode>();
    /// <summary>
    /// The all trees hold every entry, tracked or not, and UpdateDependentsInRange and
    /// CollectFormulaDependents search these.
    /// </summary>
    private RTree<CellCalc> allCells = new RTree<CellCalc>();
    private RTree<RowCalc> allRows = new RTree<RowCalc>();
    private RTree<ColumnCalc> allColumns = new RTree<ColumnCalc>();
    private RTree<CalcNode> allObjects = new RTree<CalcNode>();
    /// <summary>
    /// Keyed by rows only: each entry goes in with -1 as its column start and column count.
    /// </summary>
    private RTree<object> looseObjects = new RTree<object>();

    public DependencyTracker(DefaultSheetDataModel model)
    {
        this.model = model;
    }

    internal void AddLooseObject(int row, int rowCount, object item)
    {
        // Passing -1 for the column and column count gives the entry no column position;
        // GetDependentRanges reads a -1 on an axis as the whole sheet.
        this.looseObjects.Insert(-1, row, -1, rowCount, item);
    }

    internal void RemoveLooseObject(int row, int rowCount, object item)
    {
        // Removal is skipped when the tree is null; insertion has no such check.
        if (this.looseObjects != null)
        {
            this.looseObjects.RemoveItem(-1, row, -1, rowCount, item);
        }
    }

    internal void DetachObjectsAt(int row, int rowCount)
    {
        // A null result means nothing overlaps the rows, and the loop is skipped. For each item,
        // the first type test that matches picks the single call made on it.
        List<object> items = this.looseObjects.SearchItems(-1, row, -1, rowCount);
        if (items != null)
        {
            foreach (object item in items)
            {
                if (item is CellCalc)
                    ((CellCalc)item).UnregisterCalc();
                else if (item is RowCalc)
                    ((RowCalc)item).Calculate();
                else if (item is ColumnCalc)
                    ((ColumnCalc)item).UnregisterCalc();
                else if (item is CalcNode)
                    ((CalcNode)item).QueueForRecalc();
            }
        }
    }

    /// <summary>
    /// Finds the tracked cell entries owned by the cell at (row, column) whose rectangles overlap
    /// range, turns each rectangle into a CellRange and clips the list to range. Returns null when
    /// no entry matches or nothing survives the clip, and never returns an empty list.
    /// </summary>
    internal List<CellRange> GetDependentRanges(int row, int column, CellRange range)
    {
        if (this.trackedCells == null)
            return null;
        List<RTree<CellCalc>.DataEntry> entries = this.trackedCells.SearchEntries(range.Column, range.Row, range.ColumnCount, range.RowCount);
        if (entries != null)
        {
            List<CellRange> ranges = new List<CellRange>();
            foreach (RTree<CellCalc>.DataEntry entry in entries)
            {
                // The search matches on area alone, so entries owned by other cells are dropped
                // here.
                if (entry.Item.Row == row && entry.Item.Column == column)
                {
                    RTree<CellCalc>.Rect2 bounds = entry.Bounds;
                    // A -1 edge turns into the full axis. For example, Top -1 gives rows 0 through
                    // model.RowCount, and Left 2 with Right 5 gives start column 2 and count 3.
                    int startRow = bounds.Top == -1 ? 0 : bounds.Top;
                    int rowCount = bounds.Top == -1 ? this.model.RowCount : bounds.Bottom - startRow;
                    int startColumn = bounds.Left == -1 ? 0 : bounds.Left;
                    int columnCount = bounds.Left == -1 ? this.model.ColumnCount : bounds.Right - startColumn;
                    ranges.Add(new CellRange(startRow, startColumn, rowCount, columnCount));
                }
            }
            // The clip keeps each returned range inside the queried range; a null result from it
            // is caught by the next check.
            if (ranges.Count > 0)
                ranges = CellRangeListOps.IntersectRangeList(ranges, range);
            if (ranges != null && ranges.Count > 0)
                return ranges;
        }
        return null;
    }

    /// <summary>
    /// The row and column arguments are swapped into column-first order for the tree. The all tree
    /// always gets the entry; the tracked tree gets it only when skipTracking is false.
    /// </summary>
    public void AddCellDependency(int row, int column, int rowCount, int columnCount, CellCalc cell, bool skipTracking)
    {
        this.allCells.Insert(column, row, columnCount, rowCount, cell);
        if (!skipTracking)
            this.trackedCells.Insert(column, row, columnCount, rowCount, cell);
    }

    /// <summary>
    /// Removes the entry from both trees whatever skipTracking was when it was added, so pass the
    /// same rectangle used to add it.
    /// </summary>
    public void RemoveCellDependency(int row, int column, int rowCount, int columnCount, CellCalc cell)
    {
        this.allCells.RemoveItem(column, row, columnCount, rowCount, cell);
        this.trackedCells.RemoveItem(column, row, columnCount, rowCount, cell);
    }

    /// <summary>
    /// Follows the same all-then-tracked insertion rule as AddCellDependency, with RowCalc entries.
    /// </summary>
    public void AddRowDependency(int row, int column, int rowCount, int columnCount, RowCalc rowCalc, bool isRange, int anchorRow, int anchorColumn, bool skipTracking)
    {
        this.allRows.Insert(column, row, columnCount, rowCount, rowCalc);
        if (!skipTracking)
            this.trackedRows.Insert(column, row, columnCount, rowCount, rowCalc);
    }

    /// <summary>
    /// Clears both row trees, as RemoveCellDependency does for cells.
    /// </summary>
    public void RemoveRowDependency(int row, int column, int rowCount, int columnCount, RowCalc rowCalc, bool isRange, int anchorRow, int anchorColumn)
    {
        this.allRows.RemoveItem(column, row, columnCount, rowCount, rowCalc);
        this.trackedRows.RemoveItem(column, row, columnCount, rowCount, rowCalc);
    }

    /// <summary>
    /// Follows the same all-then-tracked insertion rule, with ColumnCalc entries.
    /// </summary>
    public void AddColumnDependency(int row, int column, int rowCount, int columnCount, ColumnCalc columnCalc, bool isRange, int anchorRow, int anchorColumn, bool skipTracking)
    {
        this.allColumns.Insert(column, row, columnCount, rowCount, columnCalc);
        if (!skipTracking)
            this.trackedColumns.Insert(column, row, columnCount, rowCount, columnCalc);
    }

    public void RemoveColumnDependency(int row, int column, int rowCount, int columnCount, ColumnCalc columnCalc, bool isRange, int anchorRow, int anchorColumn)
    {
        this.allColumns.RemoveItem(column, row, columnCount, rowCount, columnCalc);
        this.trackedColumns.RemoveItem(column, row, columnCount, rowCount, columnCalc);
    }

    /// <summary>
    /// Follows the same all-then-tracked insertion rule, with CalcNode entries.
    /// </summary>
    public void AddObjectDependency(int row, int column, int rowCount, int columnCount, CalcNode node, bool skipTracking)
    {
        this.allObjects.Insert(column, row, columnCount, rowCount, node);
        if (!skipTracking)
            this.trackedObjects.Insert(column, row, columnCount, rowCount, node);
    }

    public void RemoveObjectDependency(int row, int column, int rowCount, int columnCount, CalcNode node)
    {
        this.allObjects.RemoveItem(column, row, columnCount, rowCount, node);
        this.trackedObjects.RemoveItem(column, row, columnCount, rowCount, node);
    }

    /// <summary>
    /// Searches the all trees, so untracked entries are reached as well. Cells and columns get
    /// RegisterCalc, rows get QueueRecalc, and objects are handed to UpdateObjectsInRange last.
    /// </summary>
    public void UpdateDependentsInRange(int row, int column, int rowCount, int columnCount)
    {
        if (this.allCells != null)
        {
            List<CellCalc> cells = this.allCells.SearchItems(column, row, columnCount, rowCount);
            if (cells != null)
            {
                foreach (CellCalc cell in cells)
                    cell.RegisterCalc();
            }
        }
        if (this.allRows != null)
        {
            List<RowCalc> rows = this.allRows.SearchItems(column, row, columnCount, rowCount);
            if (rows != null)
            {
                foreach (RowCalc rowCalc in rows)
                    rowCalc.QueueRecalc();
            }
        }
        if (this.allColumns != null)
        {
            List<ColumnCalc> columns = this.allColumns.SearchItems(column, row, columnCount, rowCount);
            if (columns != null)
            {
                foreach (ColumnCalc columnCalc in columns)
                    columnCalc.RegisterCalc();
            }
        }
        UpdateObjectsInRange(row, column, rowCount, columnCount);
    }

    /// <summary>
    /// Calls RemoveFromOwner on every object entry in the all tree that overlaps the rectangle.
    /// </summary>
    public void UpdateObjectsInRange(int row, int column, int rowCount, int columnCount)
    {
        if (this.allObjects != null)
        {
            List<CalcNode> nodes = this.allObjects.SearchItems(column, row, columnCount, rowCount);
            if (nodes != null)
            {
                foreach (CalcNode node in nodes)
                    node.RemoveFromOwner();
            }
        }
    }

    /// <summary>
    /// Collects the entries overlapping the rectangle into infos, grouped by sheet name, for each
    /// kind whose include flag is set. The cached info carries over from one hit to the next, even
    /// across kinds. GetOrCreate runs only when the sheet name differs from the cached one. For
    /// example, cells on Sheet1, Sheet1, Sheet2 and then a row on Sheet2 make two GetOrCreate
    /// calls.
    /// </summary>
    public void CollectFormulaDependents(int row, int column, int rowCount, int columnCount, Dictionary<string, FormulaDependentInfos> infos, bool includeCells, bool includeRows, bool includeColumns, bool includeObjects)
    {
        FormulaDependentInfos info = null;
        if (includeCells && this.allCells != null)
        {
            List<CellCalc> cells = this.allCells.SearchItems(column, row, columnCount, rowCount);
            if (cells != null)
            {
                foreach (CellCalc cell in cells)
                {
                    if (info == null || info.ModelName != cell.SheetModel.Name)
                        info = FormulaDependentInfos.GetOrCreate(infos, cell.SheetModel.Name, true);
                    info.AddCell(cell.Row, cell.Column);
                }
            }
        }
        if (includeRows && this.allRows != null)
        {
            List<RowCalc> rows = this.allRows.SearchItems(column, row, columnCount, rowCount);
            if (rows != null)
            {
                foreach (RowCalc rowCalc in rows)
                {
                    // Row entries take the sheet name from Sheet, while the other kinds use
                    // SheetModel.
                    if (info == null || info.ModelName != rowCalc.Sheet.Name)
                        info = FormulaDependentInfos.GetOrCreate(infos, rowCalc.Sheet.Name, true);
                    info.AddRow(rowCalc.Row);
                }
            }
        }
        if (includeColumns && this.allColumns != null)
        {
            List<ColumnCalc> columns = this.allColumns.SearchItems(column, row, columnCount, rowCount);
            if (columns != null)
            {
                foreach (ColumnCalc columnCalc in columns)
                {
                    if (info == null || info.ModelName != columnCalc.SheetModel.Name)
                        info = FormulaDependentInfos.GetOrCreate(infos, columnCalc.SheetModel.Name, true);
                    info.AddColumn(columnCalc.Column);
                }
            }
        }
        if (includeObjects && this.allObjects != null)
        {
            List<CalcNode> nodes = this.allObjects.SearchItems(column, row, columnCount, rowCount);
            if (nodes != null)
            {
                foreach (CalcNode node in nodes)
                {
                    // Objects are grouped by the sheet model of their owner.
                    if (info == null || info.ModelName != node.Owner.SheetModel.Name)
                        info = FormulaDependentInfos.GetOrCreate(infos, node.Owner.SheetModel.Name, true);
                    // An object is recorded by its owner's Source together with its own Index.
                    info.AddObject(node.Owner.Source, node.Index);
                }
            }
        }
    }

    /// <summary>
    /// Searches only the tracked trees, so entries added with skipTracking true are left alone.
    /// Cells and columns get UnregisterCalc and rows get Calculate, then objects are queued through
    /// InvalidateObjectsInRange.
    /// </summary>
    public void InvalidateDependentsInRange(int row, int column, int rowCount, int columnCount)
    {
        if (this.trackedCells != null)
        {
            List<CellCalc> cells = this.trackedCells.SearchItems(column, row, columnCount, rowCount);
            if (cells != null)
            {
                foreach (CellCalc cell in cells)
                    cell.UnregisterCalc();
            }
        }
        if (this.trackedRows != null)
        {
            List<RowCalc> rows = this.trackedRows.SearchItems(column, row, columnCount, rowCount);
            if (rows != null)
            {
                foreach (RowCalc rowCalc in rows)
                    rowCalc.Calculate();
            }
        }
        if (this.trackedColumns != null)
        {
            List<ColumnCalc> columns = this.trackedColumns.SearchItems(column, row, columnCount, rowCount);
            if (columns != null)
            {
                foreach (ColumnCalc columnCalc in columns)
                    columnCalc.UnregisterCalc();
            }
        }
        InvalidateObjectsInRange(row, column, rowCount, columnCount);
    }

    /// <summary>
    /// Queues every tracked object node that overlaps the rectangle for recalculation.
    /// </summary>
    public void InvalidateObjectsInRange(int row, int column, int rowCount, int columnCount)
    {
        if (this.trackedObjects != null)
        {
            List<CalcNode> nodes = this.trackedObjects.SearchItems(column, row, columnCount, rowCount);
            if (nodes != null)
            {
                foreach (CalcNode node in nodes)
                    node.QueueForRecalc();
            }
        }
    }

    /// <summary>
    /// A 1-by-1 search at (column, row) returns every tracked entry whose rectangle covers that
    /// cell. Each of the four kinds gets one call, and the last sets IsDirty on object nodes.
    /// </summary>
    public void MarkCellDirty(int row, int column)
    {
        if (this.trackedCells != null)
        {
            List<CellCalc> cells = this.trackedCells.SearchItems(column, row, 1, 1);
            if (cells != null)
            {
                foreach (CellCalc cell in cells)
                    cell.Lock();
            }
        }
        if (this.trackedRows != null)
        {
            List<RowCalc> rows = this.trackedRows.SearchItems(column, row, 1, 1);
            if (rows != null)
            {
                foreach (RowCalc rowCalc in rows)
                    rowCalc.InsertRow();
            }
        }
        if (this.trackedColumns != null)
        {
            List<ColumnCalc> columns = this.trackedColumns.SearchItems(column, row, 1, 1);
            if (columns != null)
            {
                foreach (ColumnCalc columnCalc in columns)
                    columnCalc.InvalidateColumn();
            }
        }
        if (this.trackedObjects != null)
        {
            List<CalcNode> nodes = this.trackedObjects.SearchItems(column, row, 1, 1);
            if (nodes != null)
            {
                foreach (CalcNode node in nodes)
                    node.IsDirty = true;
            }
        }
    }

    /// <summary>
    /// Mirrors MarkCellDirty kind by kind over the same 1-by-1 search. Cells get Unlock, rows get
    /// RemoveRow and columns get RefreshColumn, and object nodes have IsDirty cleared.
    /// </summary>
    public void ClearCellDirty(int row, int column)
    {
        if (this.trackedCells != null)
        {
            List<CellCalc> cells = this.trackedCells.SearchItems(column, row, 1, 1);
            if (cells != null)
            {
                foreach (CellCalc cell in cells)
                    cell.Unlock();
            }
        }
        if (this.trackedRows != null)
        {
            List<RowCalc> rows = this.trackedRows.SearchItems(column, row, 1, 1);
            if (rows != null)
            {
                foreach (RowCalc rowCalc in rows)
                    rowCalc.RemoveRow();
            }
        }
        if (this.trackedColumns != null)
        {
            List<ColumnCalc> columns = this.trackedColumns.SearchItems(column, row, 1, 1);
            if (columns != null)
            {
                foreach (ColumnCalc columnCalc in columns)
                    columnCalc.RefreshColumn();
            }
        }
        if (this.trackedObjects != null)
        {
            List<CalcNode> nodes = this.trackedObjects.SearchItems(column, row, 1, 1);
            if (nodes != null)
            {
                foreach (CalcNode node in nodes)
                    node.IsDirty = false;
            }
        }
    }
}
