/*
 * Tracks which formula cells, row and column calculations and linked objects depend on which sheet
 * ranges, so an edit to a range can find and update them. Each registration goes into an "all"
 * index and, unless skipNotify is set, into a second notify index. Change notification and the
 * single-cell reset/release pair search only the notify indexes, while DetachRange and
 * CollectFormulaDependents search the "all" ones. A separate index of arbitrary objects is
 * invalidated by row span. RangeIndex takes column, row, column count, row count, so every method
 * swaps its row-first parameters when calling it.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Spread.Model;

internal class FormulaDependencyTracker
{
    /// <summary>
    /// The four notify indexes (cells, rows, columns, objects) hold only registrations made without
    /// skipNotify. NotifyRangeChanged, ResetRangeDependents and ReleaseRangeDependents search
    /// these, and GetDependentRanges searches cellRanges.
    /// </summary>
    RangeIndex<CellCalc> cellRanges = new RangeIndex<CellCalc>();

    RangeIndex<RowCalc> rowRanges = new RangeIndex<RowCalc>();

    RangeIndex<ColumnCalc> columnRanges = new RangeIndex<ColumnCalc>();

    RangeIndex<CalcLink> objectRanges = new RangeIndex<CalcLink>();

    /// <summary>
    /// These mirror indexes receive every registration, with or without skipNotify, and DetachRange
    /// and CollectFormulaDependents search them. Each Remove method clears an entry from both its
    /// mirror and its notify index.
    /// </summary>
    RangeIndex<CellCalc> allCellRanges = new RangeIndex<CellCalc>();

    RangeIndex<RowCalc> allRowRanges = new RangeIndex<RowCalc>();

    RangeIndex<ColumnCalc> allColumnRanges = new RangeIndex<ColumnCalc>();

    RangeIndex<CalcLink> allObjectRanges = new RangeIndex<CalcLink>();

    /// <summary>
    /// Row-span index of arbitrary objects. Column and column count are always passed as -1, and
    /// InvalidateRange queries with the same -1 values.
    /// </summary>
    RangeIndex<object> rangeObjects = new RangeIndex<object>();

    private DefaultSheetDataModel model;

    public FormulaDependencyTracker(DefaultSheetDataModel model)
    {
        this.model = model;
    }

    /// <summary>
    /// Removal through RemoveRangeObject takes the same row, count and item.
    /// </summary>
    internal void AddRangeObject(int row, int rowCount, object item)
    {
        this.rangeObjects.Add(-1, row, -1, rowCount, item);
    }

    internal void RemoveRangeObject(int row, int rowCount, object item)
    {
        if (this.rangeObjects != null)
            this.rangeObjects.Remove(-1, row, -1, rowCount, item);
    }

    /// <summary>
    /// Acts on each found object by its runtime type: cell, column and link calculations are
    /// unregistered and row calculations recalculated. Objects of any other type are ignored. The
    /// chain tests CellCalc first, so an object that matches several types gets only the first
    /// action.
    /// </summary>
    internal void InvalidateRange(int row, int rowCount)
    {
        List<object> list = this.rangeObjects.FindValues(-1, row, -1, rowCount);
        if (list != null)
        {
            foreach (object obj in list)
            {
                if (obj is CellCalc)
                    ((CellCalc)obj).UnregisterCalc();
                else if (obj is RowCalc)
                    ((RowCalc)obj).Recalculate();
                else if (obj is ColumnCalc)
                    ((ColumnCalc)obj).UnregisterCalc();
                else if (obj is CalcLink)
                    ((CalcLink)obj).UnregisterCalc();
            }
        }
    }

    /// <summary>
    /// Returns the parts of range that the formula cell at (row, column) depends on. It finds
    /// entries overlapping range, keeps only those owned by that cell, turns each entry's bounds
    /// into a CellRange, then intersects the list with range. It returns null when nothing overlaps
    /// or nothing is left after intersecting.
    /// </summary>
    internal List<CellRange> GetDependentRanges(int row, int column, global::FarPoint.Win.Spread.Model.CellRange range)
    {
        if (this.cellRanges == null)
            return null;

        List<RangeIndex<CellCalc>.IndexEntry> list = this.cellRanges.FindEntries(range.Column, range.Row, range.ColumnCount, range.RowCount);
        if (list != null)
        {
            List<global::FarPoint.Win.Spread.Model.CellRange> ranges = new List<global::FarPoint.Win.Spread.Model.CellRange>();
            foreach (RangeIndex<CellCalc>.IndexEntry entry in list)
            {
                if (entry.Value.Row == row && entry.Value.Column == column)
                {
                    RangeIndex<CellCalc>.RangeBounds bounds = entry.Bounds;
                    // A Top of -1 marks a span over all rows and becomes start 0 with a count of
                    // model.RowCount. Left is treated the same way for columns: Left = -1 gives
                    // startColumn 0 and columnCount = model.ColumnCount.
                    int startRow = (bounds.Top == -1 ? 0 : bounds.Top);
                    // The end bound is exclusive: Top = 2, Bottom = 5 gives rows 2..4, count 3.
                    int rowCount = (bounds.Top == -1 ? this.model.RowCount : bounds.Bottom - startRow);
                    int startColumn = (bounds.Left == -1 ? 0 : bounds.Left);
                    int columnCount = (bounds.Left == -1 ? this.model.ColumnCount : bounds.Right - startColumn);
                    ranges.Add(new global::FarPoint.Win.Spread.Model.CellRange(startRow, startColumn, rowCount, columnCount));
                }
            }
            // Entries can reach past range, so the rectangles are clipped to it. A null or empty
            // result from the clip both lead to a null return.
            if (ranges.Count > 0)
                ranges = CellRangeConverter2.IntersectRangeList(ranges, range);

            if (ranges != null && ranges.Count > 0)
                return ranges;
        }
        return null;
    }

    /// <summary>
    /// Every dependency goes into allCellRanges. With skipNotify it stays out of cellRanges, so
    /// DetachRange and CollectFormulaDependents find it, but NotifyRangeChanged, the reset/release
    /// pair and GetDependentRanges do not.
    /// </summary>
    public void AddCellDependency(int row, int column, int rowCount, int columnCount, CellCalc cell, bool skipNotify)
    {
        allCellRanges.Add(column, row, columnCount, rowCount, cell);
        if (skipNotify)
            return;

        this.cellRanges.Add(column, row, columnCount, rowCount, cell);
    }

    /// <summary>
    /// Removal is attempted on both indexes, whatever skipNotify was at registration.
    /// </summary>
    public void RemoveCellDependency(int row, int column, int rowCount, int columnCount, CellCalc cell)
    {
        allCellRanges.Remove(column, row, columnCount, rowCount, cell);
        this.cellRanges.Remove(column, row, columnCount, rowCount, cell);
    }

    /// <summary>
    /// Same two-index pattern as AddCellDependency, keyed only by the rectangle and the RowCalc.
    /// </summary>
    public void AddRowDependency(int row, int column, int rowCount, int columnCount, RowCalc rowCalc, bool absolute, int rowOffset, int columnOffset, bool skipNotify)
    {
        this.allRowRanges.Add(column, row, columnCount, rowCount, rowCalc);
        if (skipNotify)
            return;

        this.rowRanges.Add(column, row, columnCount, rowCount, rowCalc);
    }

    public void RemoveRowDependency(int row, int column, int rowCount, int columnCount, RowCalc rowCalc, bool absolute, int rowOffset, int columnOffset)
    {
        this.allRowRanges.Remove(column, row, columnCount, rowCount, rowCalc);
        this.rowRanges.Remove(column, row, columnCount, rowCount, rowCalc);
    }

    /// <summary>
    /// Same two-index pattern for column calculations.
    /// </summary>
    public void AddColumnDependency(int row, int column, int rowCount, int columnCount, ColumnCalc columnCalc, bool absolute, int rowOffset, int columnOffset, bool skipNotify)
    {
        this.allColumnRanges.Add(column, row, columnCount, rowCount, columnCalc);
        if (skipNotify)
            return;

        this.columnRanges.Add(column, row, columnCount, rowCount, columnCalc);
    }

    public void RemoveColumnDependency(int row, int column, int rowCount, int columnCount, ColumnCalc columnCalc, bool absolute, int rowOffset, int columnOffset)
    {
        this.allColumnRanges.Remove(column, row, columnCount, rowCount, columnCalc);
        this.columnRanges.Remove(column, row, columnCount, rowCount, columnCalc);
    }

    /// <summary>
    /// Same two-index pattern for linked objects.
    /// </summary>
    public void AddObjectDependency(int row, int column, int rowCount, int columnCount, CalcLink link, bool skipNotify)
    {
        this.allObjectRanges.Add(column, row, columnCount, rowCount, link);
        if (skipNotify)
            return;

        this.objectRanges.Add(column, row, columnCount, rowCount, link);
    }

    public void RemoveObjectDependency(int row, int column, int rowCount, int columnCount, CalcLink link)
    {
        this.allObjectRanges.Remove(column, row, columnCount, rowCount, link);
        this.objectRanges.Remove(column, row, columnCount, rowCount, link);
    }

    /// <summary>
    /// Walks the all-registration indexes, skipNotify entries included. Cell and column
    /// calculations are re-registered and row calculations marked dirty. DetachObjects then removes
    /// the linked objects from the dirty set.
    /// </summary>
    public void DetachRange(int row, int column, int rowCount, int columnCount)
    {
        if (this.allCellRanges != null)
        {
            List<CellCalc> list = this.allCellRanges.FindValues(column, row, columnCount, rowCount);
            if (list != null)
            {
                foreach (CellCalc cell in list)
                    cell.RegisterCalc();
            }
        }
        if (this.allRowRanges != null)
        {
            List<RowCalc> list2 = this.allRowRanges.FindValues(column, row, columnCount, rowCount);
            if (list2 != null)
            {
                foreach (RowCalc rowCalc in list2)
                    rowCalc.MarkDirty();
            }
        }
        if (this.allColumnRanges != null)
        {
            List<ColumnCalc> list3 = this.allColumnRanges.FindValues(column, row, columnCount, rowCount);
            if (list3 != null)
            {
                foreach (ColumnCalc columnCalc in list3)
                    columnCalc.RegisterCalc();
            }
        }
        this.DetachObjects(row, column, rowCount, columnCount);
    }

    public void DetachObjects(int row, int column, int rowCount, int columnCount)
    {
        if (this.allObjectRanges != null)
        {
            List<CalcLink> list = this.allObjectRanges.FindValues(column, row, columnCount, rowCount);
            if (list != null)
            {
                foreach (CalcLink link in list)
                    link.RemoveFromDirty();
            }
        }
    }

    /// <summary>
    /// Adds to dependents one FormulaDependentInfos per sheet name for everything in the
    /// all-indexes that overlaps the rectangle, filtered by the four include flags. infos keeps the
    /// last sheet's entry across all four loops, so GetOrCreate runs only when the sheet name
    /// changes. For example, three cells on Sheet1 followed by a row on Sheet1 need a single
    /// lookup.
    /// </summary>
    public void CollectFormulaDependents(int row, int column, int rowCount, int columnCount, Dictionary<string, FormulaDependentInfos> dependents, bool includeCells, bool includeRows, bool includeColumns, bool includeObjects)
    {
        FormulaDependentInfos infos = null;
        if (includeCells && this.allCellRanges != null)
        {
            List<CellCalc> list = this.allCellRanges.FindValues(column, row, columnCount, rowCount);
            if (list != null)
            {
                foreach (CellCalc cell in list)
                {
                    if (infos == null || infos.ModelName != cell.SheetModel.Name)
                        infos = FormulaDependentInfos.GetOrCreate(dependents, cell.SheetModel.Name, true);

                    infos.AddCell(cell.Row, cell.Column);
                }
            }
        }
        if (includeRows && this.allRowRanges != null)
        {
            List<RowCalc> list2 = this.allRowRanges.FindValues(column, row, columnCount, rowCount);
            if (list2 != null)
            {
                foreach (RowCalc rowCalc in list2)
                {
                    if (infos == null || infos.ModelName != rowCalc.Sheet.Name)
                        infos = FormulaDependentInfos.GetOrCreate(dependents, rowCalc.Sheet.Name, true);

                    infos.AddRow(rowCalc.RowIndex);
                }
            }
        }

        if (includeColumns && this.allColumnRanges != null)
        {
            List<ColumnCalc> list3 = this.allColumnRanges.FindValues(column, row, columnCount, rowCount);
            if (list3 != null)
            {
                foreach (ColumnCalc columnCalc in list3)
                {
                    if (infos == null || infos.ModelName != columnCalc.SheetModel.Name)
                        infos = FormulaDependentInfos.GetOrCreate(dependents, columnCalc.SheetModel.Name, true);

                    infos.AddColumn(columnCalc.Column);
                }
            }
        }
        if (includeObjects && this.allObjectRanges != null)
        {
            List<CalcLink> list4 = this.allObjectRanges.FindValues(column, row, columnCount, rowCount);
            if (list4 != null)
            {
                foreach (CalcLink link in list4)
                {
                    if (infos == null || infos.ModelName != link.Sheet.Model.Name)
                        infos = FormulaDependentInfos.GetOrCreate(dependents, link.Sheet.Model.Name, true);

                    // Objects are keyed by their sheet's Consumer plus the link index, not by row and
                    // column.
                    infos.AddObject(link.Sheet.Consumer, link.Index);
                }
            }
        }
    }

    /// <summary>
    /// Handles a change inside the rectangle using only the notify indexes. Cells and columns are
    /// unregistered and rows recalculated, then NotifyObjectsChanged unregisters the links.
    /// </summary>
    public void NotifyRangeChanged(int row, int column, int rowCount, int columnCount)
    {
        if (this.cellRanges != null)
        {
            List<CellCalc> list = this.cellRanges.FindValues(column, row, columnCount, rowCount);
            if (list != null)
            {
                foreach (CellCalc cell in list)
                    cell.UnregisterCalc();
            }
        }
        if (this.rowRanges != null)
        {
            List<RowCalc> list2 = this.rowRanges.FindValues(column, row, columnCount, rowCount);
            if (list2 != null)
            {
                foreach (RowCalc rowCalc in list2)
                    rowCalc.Recalculate();
            }
        }

        if (this.columnRanges != null)
        {
            List<ColumnCalc> list3 = this.columnRanges.FindValues(column, row, columnCount, rowCount);
            if (list3 != null)
            {
                foreach (ColumnCalc columnCalc in list3)
                    columnCalc.UnregisterCalc();
            }
        }
        this.NotifyObjectsChanged(row, column, rowCount, columnCount);
    }

    public void NotifyObjectsChanged(int row, int column, int rowCount, int columnCount)
    {
        if (this.objectRanges != null)
        {
            List<CalcLink> list = this.objectRanges.FindValues(column, row, columnCount, rowCount);
            if (list != null)
            {
                foreach (CalcLink link in list)
                    link.UnregisterCalc();
            }
        }
    }

    /// <summary>
    /// Looks up the single cell (row, column) as a 1-by-1 rectangle and puts its notify-side
    /// dependents into a held state: cells are locked, rows get InsertRow, columns get ExpandColumn
    /// and links are marked dirty. ReleaseRangeDependents applies the opposite action to each kind
    /// over the same lookup.
    /// </summary>
    public void ResetRangeDependents(int row, int column)
    {
        if (this.cellRanges != null)
        {
            List<CellCalc> list = this.cellRanges.FindValues(column, row, 1, 1);
            if (list != null)
            {
                foreach (CellCalc cell in list)
                    cell.Lock();
            }
        }
        if (this.rowRanges != null)
        {
            List<RowCalc> list2 = this.rowRanges.FindValues(column, row, 1, 1);
            if (list2 != null)
            {
                foreach (RowCalc rowCalc in list2)
                    rowCalc.InsertRow();
            }
        }

        if (this.columnRanges != null)
        {
            List<ColumnCalc> list3 = this.columnRanges.FindValues(column, row, 1, 1);
            if (list3 != null)
            {
                foreach (ColumnCalc columnCalc in list3)
                    columnCalc.ExpandColumn();
            }
        }

        if (this.objectRanges != null)
        {
            List<CalcLink> list4 = this.objectRanges.FindValues(column, row, 1, 1);
            if (list4 != null)
            {
                foreach (CalcLink link in list4)
                    link.Dirty = true;
            }
        }
    }

    /// <summary>
    /// Counterpart of ResetRangeDependents over the same 1-by-1 query: it unlocks cells, calls
    /// RemoveRow and ShrinkColumn, and clears the Dirty flag on links. Each category is handled
    /// only when its lookup returns a list.
    /// </summary>
    public void ReleaseRangeDependents(int row, int column)
    {
        if (this.cellRanges != null)
        {
            List<CellCalc> list = this.cellRanges.FindValues(column, row, 1, 1);
            if (list != null)
            {
                foreach (CellCalc cell in list)
                    cell.Unlock();
            }
        }

        if (this.rowRanges != null)
        {
            List<RowCalc> list2 = this.rowRanges.FindValues(column, row, 1, 1);
            if (list2 != null)
            {
                foreach (RowCalc rowCalc in list2)
                    rowCalc.RemoveRow();
            }
        }

        if (this.columnRanges != null)
        {
            List<ColumnCalc> list3 = this.columnRanges.FindValues(column, row, 1, 1);
            if (list3 != null)
            {
                foreach (ColumnCalc columnCalc in list3)
                    columnCalc.ShrinkColumn();
            }
        }

        if (this.objectRanges != null)
        {
            List<CalcLink> list4 = this.objectRanges.FindValues(column, row, 1, 1);
            if (list4 != null)
            {
                foreach (CalcLink link in list4)
                    link.Dirty = false;
            }
        }
    }
}
