/*
 * Keeps, for one row of a sheet model, the sets of things that depend on it: cells, other rows,
 * row spans, columns and linked objects. Each set is created on first use. A separate flagged set,
 * shared by all kinds, marks dependents that Invalidate, InvalidateRows with all false,
 * ShiftDependents and ShiftDependentsBack pass over, while MarkAllDirty and
 * CollectFormulaDependents ignore the flags. The actual work goes to each dependent's own methods,
 * to the sheet model for this row's range calls, and to the sheet's CalcController for MarkDirty
 * and Recalculate. Previous, Next, Successor and Predecessor are links that this class stores but
 * never reads itself.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

[Serializable()]
class RowCalc
{
    /// <summary>
    /// The sheet model that every row-level call is sent to; rowIndex is this row's position within
    /// it.
    /// </summary>
    private DefaultSheetDataModel sheet;
    private int rowIndex;
    private RowCalc previous;
    private RowCalc next;
    private RowCalc successor;
    private RowCalc predecessor;
    /// <summary>
    /// Each dependent set stays null until the first Set call of its kind, and every reader checks
    /// for null first.
    /// </summary>
    private HashSet<CellCalc> cellDependents;
    private HashSet<RowCalc> rowDependents;
    private HashSet<RowSpan> spanDependents;
    private HashSet<ColumnCalc> columnDependents;
    /// <summary>
    /// Holds items from all five dependent sets, compared by their own equality, so one set serves
    /// every kind. It is created only when something is first flagged.
    /// </summary>
    private HashSet<Object> flaggedDependents;
    private HashSet<CalcLink> objectDependents;

    /// <summary>
    /// Adds item to the flagged set only when flagged is true and the item is new to its dependent
    /// set; existing says whether the Set method's Contains check already found it. A false flag
    /// removes the item in either case.
    /// </summary>
    private void UpdateFlagged(Object item, bool flagged, bool existing)
    {
        if (flagged)
        {
            if (!existing)
            {
                if (flaggedDependents == null)
                {
                    flaggedDependents = new HashSet<Object>();
                }
                flaggedDependents.Add(item);
            }
        }
        else if (flaggedDependents != null)
        {
            flaggedDependents.Remove(item);
        }
    }

    internal HashSet<CellCalc> CellDependents
    {
        get { return cellDependents; }
    }
    public RowCalc(DefaultSheetDataModel sheet, int rowIndex)
    {
        this.sheet = sheet;
        this.rowIndex = rowIndex;
    }

    public DefaultSheetDataModel Sheet
    {
        get { return sheet; }
    }

    public int RowIndex
    {
        get { return rowIndex; }
    }

    public RowCalc Previous
    {
        get { return previous; }
        set { previous = value; }
    }

    public RowCalc Next
    {
        get { return this.next; }
        set { this.next = value; }
    }

    public RowCalc Successor
    {
        get { return successor; }
        set { successor = value; }
    }

    public RowCalc Predecessor
    {
        get { return predecessor; }
        set { predecessor = value; }
    }

    /// <summary>
    /// Object dependents are not counted here.
    /// </summary>
    public bool HasDependents
    {
        get
        {
            if (cellDependents != null && cellDependents.Count > 0)
                return true;
            if (this.rowDependents != null && this.rowDependents.Count > 0)
                return true;
            if (spanDependents != null && spanDependents.Count > 0)
                return true;
            return this.columnDependents != null && this.columnDependents.Count > 0;
        }
    }

    /// <summary>
    /// True only for a non-null sheet and 0 &lt;= rowIndex &lt; sheet.RowCount, so an index equal
    /// to RowCount is out of range.
    /// </summary>
    public bool IsRowInRange()
    {
        return sheet != null && rowIndex >= 0 && rowIndex < sheet.RowCount;
    }

    /// <summary>
    /// Passes -1 for the column and the column count, where InsertRowRange passes a given span.
    /// RemoveRow and RemoveRowRange make the same two kinds of call to UnlockRange.
    /// </summary>
    public void InsertRow()
    {
        sheet.LockRange(rowIndex, -1, 1, -1);
    }

    public void InsertRowRange(int column, int columnCount)
    {
        sheet.LockRange(rowIndex, column, 1, columnCount);
    }

    public void RemoveRow()
    {
        sheet.UnlockRange(rowIndex, -1, 1, -1);
    }

    public void RemoveRowRange(int column, int columnCount)
    {
        sheet.UnlockRange(rowIndex, column, 1, columnCount);
    }

    public void SetLocked(bool value)
    {
        sheet.NotifyRows(rowIndex, 1, value);
    }

    public void SetHidden(bool value)
    {
        sheet.ResetRows(rowIndex, 1, value);
    }

    /// <summary>
    /// Adding the same link again keeps one entry in the set, but it still passes through
    /// UpdateFlagged.
    /// </summary>
    public void SetObjectDependent(CalcLink link, bool flagged)
    {
        if (objectDependents == null)
        {
            objectDependents = new HashSet<CalcLink>();
        }
        if (objectDependents.Contains(link))
        {
            UpdateFlagged(link, flagged, true);
        }
        else
        {
            UpdateFlagged(link, flagged, false);
            objectDependents.Add(link);
        }
    }

    /// <summary>
    /// Removing a link also clears its flag, so a later re-add is flagged only if flagged is passed
    /// then.
    /// </summary>
    public void RemoveObjectDependent(CalcLink link)
    {
        if (objectDependents != null)
        {
            objectDependents.Remove(link);
        }
        if (flaggedDependents != null)
        {
            flaggedDependents.Remove(link);
        }
    }

    /// <summary>
    /// Calls RemoveFromDirty on every object dependent, whether or not it is flagged.
    /// </summary>
    public void RecalculateObjects()
    {
        if (objectDependents != null)
        {
            foreach (CalcLink link in objectDependents)
            {
                link.RemoveFromDirty();
            }
        }
    }

    public void SetCellDependent(CellCalc cell, bool flagged)
    {
        if (cellDependents == null)
        {
            cellDependents = new HashSet<CellCalc>();
        }
        if (cellDependents.Contains(cell))
        {
            UpdateFlagged(cell, flagged, true);
        }
        else
        {
            UpdateFlagged(cell, flagged, false);
            cellDependents.Add(cell);
        }
    }

    public void RemoveCellDependent(CellCalc cell)
    {
        if (cellDependents != null)
        {
            cellDependents.Remove(cell);
        }
        if (flaggedDependents != null)
        {
            flaggedDependents.Remove(cell);
        }
    }

    public void SetRowDependent(RowCalc row, bool flagged)
    {
        if (this.rowDependents == null)
        {
            this.rowDependents = new HashSet<RowCalc>();
        }
        if (this.rowDependents.Contains(row))
        {
            UpdateFlagged(row, flagged, true);
        }
        else
        {
            UpdateFlagged(row, flagged, false);
            this.rowDependents.Add(row);
        }
    }

    public void RemoveRowDependent(RowCalc row)
    {
        if (this.rowDependents != null)
        {
            this.rowDependents.Remove(row);
        }
        if (flaggedDependents != null)
        {
            flaggedDependents.Remove(row);
        }
    }

    /// <summary>
    /// A span dependent is stored as a value of row, offset and a count of 1, so a second call with
    /// the same row and offset finds the existing entry.
    /// </summary>
    public void SetSpanDependent(RowCalc row, int offset, bool flagged)
    {
        if (spanDependents == null)
        {
            spanDependents = new HashSet<RowSpan>();
        }
        RowSpan span = new RowSpan(row, offset, 1);
        if (spanDependents.Contains(span))
        {
            UpdateFlagged(span, flagged, true);
        }
        else
        {
            UpdateFlagged(span, flagged, false);
            spanDependents.Add(span);
        }
    }

    /// <summary>
    /// Builds a span equal by value to the stored one so that HashSet can find it. An offset that
    /// was never added is simply not found.
    /// </summary>
    public void RemoveSpanDependent(RowCalc row, int offset)
    {
        RowSpan span = new RowSpan(row, offset, 1);
        if (spanDependents != null)
        {
            spanDependents.Remove(span);
        }
        if (flaggedDependents != null)
        {
            flaggedDependents.Remove(span);
        }
    }

    public void SetColumnDependent(ColumnCalc column, bool flagged)
    {
        if (this.columnDependents == null)
        {
            this.columnDependents = new HashSet<ColumnCalc>();
        }
        if (this.columnDependents.Contains(column))
        {
            UpdateFlagged(column, flagged, true);
        }
        else
        {
            UpdateFlagged(column, flagged, false);
            this.columnDependents.Add(column);
        }
    }

    public void RemoveColumnDependent(ColumnCalc column)
    {
        if (this.columnDependents != null)
        {
            this.columnDependents.Remove(column);
        }
        if (flaggedDependents != null)
        {
            flaggedDependents.Remove(column);
        }
    }

    /// <summary>
    /// MarkDirty and Recalculate both hand this row to the sheet's CalcController, through
    /// AddPendingRow and MarkDirtyRow respectively.
    /// </summary>
    public void MarkDirty()
    {
        sheet.CalcController.AddPendingRow(this);
    }

    public void Recalculate()
    {
        sheet.CalcController.MarkDirtyRow(this);
    }

    public void ResetRowRange(int column, int columnCount)
    {
        sheet.CollectRangeCells(rowIndex, column, 1, columnCount);
    }

    /// <summary>
    /// Reaches every dependent regardless of flags. For a dependent span it marks the whole row,
    /// not a range of it.
    /// </summary>
    public void MarkAllDirty(int offset)
    {
        if (cellDependents != null)
        {
            foreach (CellCalc cell in cellDependents)
            {
                cell.RegisterCalc();
            }
        }
        if (this.rowDependents != null)
        {
            foreach (RowCalc row in this.rowDependents)
            {
                row.MarkDirty();
            }
        }
        if (spanDependents != null)
        {
            foreach (RowSpan span in spanDependents)
            {
                span.Row.MarkDirty();
            }
        }
        if (this.columnDependents != null)
        {
            foreach (ColumnCalc column in this.columnDependents)
            {
                column.RegisterCalc();
            }
        }
        if (objectDependents != null)
        {
            foreach (CalcLink link in objectDependents)
            {
                link.RemoveFromDirty();
            }
        }
    }

    /// <summary>
    /// Groups dependents by sheet model name into infos, one kind at a time and only where that
    /// kind's include flag is true. info is kept across items and across kinds, and GetOrCreate is
    /// called again only when the model name changes. For example, cells on sheets A, A and B cost
    /// two lookups, not three.
    /// </summary>
    public void CollectFormulaDependents(Dictionary<string, FormulaDependentInfos> infos, bool includeCells, bool includeRows, bool includeColumns, bool includeObjects)
    {
        FormulaDependentInfos info = null;
        if (includeCells && cellDependents != null)
        {
            foreach (CellCalc cell in cellDependents)
            {
                if ((info == null) || (info.ModelName != cell.SheetModel.Name))
                {
                    info = FormulaDependentInfos.GetOrCreate(infos, cell.SheetModel.Name, true);
                }

                // GetOrCreate may return null, in which case that dependent is left out.
                if (info != null)
                {
                    info.AddCell(cell.Row, cell.Column);
                }
            }
        }
        if (includeRows && this.rowDependents != null)
        {
            foreach (RowCalc row in this.rowDependents)
            {
                if ((info == null) || (info.ModelName != row.Sheet.Name))
                {
                    info = FormulaDependentInfos.GetOrCreate(infos, row.Sheet.Name, true);
                }

                if (info != null)
                {
                    info.AddRow(row.RowIndex);
                }
            }
        }
        if (includeColumns && this.columnDependents != null)
        {
            foreach (ColumnCalc column in this.columnDependents)
            {
                if ((info == null) || (info.ModelName != column.SheetModel.Name))
                {
                    info = FormulaDependentInfos.GetOrCreate(infos, column.SheetModel.Name, true);
                }

                if (info != null)
                {
                    info.AddColumn(column.Column);
                }
            }

        }
        if (includeObjects && this.objectDependents != null)
        {
            foreach (CalcLink link in objectDependents)
            {
                if ((info == null) || (info.ModelName != link.Sheet.Model.Name))
                {
                    info = FormulaDependentInfos.GetOrCreate(infos, link.Sheet.Model.Name, true);
                }

                if (info != null)
                {
                    info.AddObject(link.Sheet.Consumer, link.Index);
                }
            }
        }
    }

    /// <summary>
    /// Same as InvalidateRows with all false, so flagged dependents are left untouched.
    /// </summary>
    public void Invalidate(int offset)
    {
        InvalidateRows(offset, false);
    }

    /// <summary>
    /// With all true every dependent is reached; otherwise flagged ones are skipped.
    /// </summary>
    public void InvalidateRows(int offset, bool all)
    {
        if (cellDependents != null)
        {
            foreach (CellCalc cell in cellDependents)
            {
                if (all || flaggedDependents == null || (!flaggedDependents.Contains(cell)))
                {
                    cell.UnregisterCalc();
                }
            }
        }
        if (this.rowDependents != null)
        {
            foreach (RowCalc row in this.rowDependents)
            {
                if (all || flaggedDependents == null || (!flaggedDependents.Contains(row)))
                {
                    row.Recalculate();
                }
            }
        }
        if (spanDependents != null)
        {
            foreach (RowSpan span in spanDependents)
            {
                if (all || flaggedDependents == null || (!flaggedDependents.Contains(span)))
                {
                    // An offset of -1 recalculates the whole dependent row. Otherwise the column
                    // is offset + span.Offset with the span's count, and a negative column is
                    // skipped. Offset 3 with a span offset of -2 gives ResetRowRange(1, 1), while
                    // offset 1 gives -1 and is skipped.
                    if (offset == -1)
                    {
                        span.Row.Recalculate();
                    }
                    else if (offset + span.Offset >= 0)
                    {
                        span.Row.ResetRowRange(offset + span.Offset, span.Count);
                    }
                }
            }
        }
        if (this.columnDependents != null)
        {
            foreach (ColumnCalc column in this.columnDependents)
            {
                if (all || flaggedDependents == null || (!flaggedDependents.Contains(column)))
                {
                    column.UnregisterCalc();
                }
            }
        }
        if (objectDependents != null)
        {
            foreach (CalcLink link in objectDependents)
            {
                if (all || flaggedDependents == null || (!flaggedDependents.Contains(link)))
                {
                    link.UnregisterCalc();
                }
            }
        }
    }

    /// <summary>
    /// Makes the forward call on each unflagged dependent: Lock on cells, InsertRow on rows,
    /// InsertRowRange on spans, ExpandColumn on columns, and Dirty true on links.
    /// ShiftDependentsBack makes the opposite call on each of them.
    /// </summary>
    public void ShiftDependents(int offset)
    {
        if (cellDependents != null)
        {
            foreach (CellCalc cell in cellDependents)
            {
                if (flaggedDependents == null || (!flaggedDependents.Contains(cell)))
                {
                    cell.Lock();
                }
            }
        }
        if (this.rowDependents != null)
        {
            foreach (RowCalc row in this.rowDependents)
            {
                if (flaggedDependents == null || (!flaggedDependents.Contains(row)))
                {
                    row.InsertRow();
                }
            }
        }
        if (spanDependents != null)
        {
            foreach (RowSpan span in spanDependents)
            {
                if (flaggedDependents == null || (!flaggedDependents.Contains(span)))
                {
                    // Unlike InvalidateRows, -1 has no special meaning here. It gives a column of
                    // span.Offset - 1, so only spans whose offset is at least 1 are updated.
                    if (offset + span.Offset >= 0)
                    {
                        span.Row.InsertRowRange(offset + span.Offset, span.Count);
                    }
                }
            }
        }
        if (this.columnDependents != null)
        {
            foreach (ColumnCalc column in this.columnDependents)
            {
                if (flaggedDependents == null || (!flaggedDependents.Contains(column)))
                {
                    column.ExpandColumn();
                }
            }
        }
        if (objectDependents != null)
        {
            foreach (CalcLink link in objectDependents)
            {
                if (flaggedDependents == null || (!flaggedDependents.Contains(link)))
                {
                    link.Dirty = true;
                }
            }
        }
    }

    public void ShiftDependentsBack(int offset)
    {
        if (cellDependents != null)
        {
            foreach (CellCalc cell in cellDependents)
            {
                if (flaggedDependents == null || (!flaggedDependents.Contains(cell)))
                {
                    cell.Unlock();
                }
            }
        }
        if (this.rowDependents != null)
        {
            foreach (RowCalc row in this.rowDependents)
            {
                if (flaggedDependents == null || (!flaggedDependents.Contains(row)))
                {
                    row.RemoveRow();
                }
            }
        }
        if (spanDependents != null)
        {
            foreach (RowSpan span in spanDependents)
            {
                if (flaggedDependents == null || (!flaggedDependents.Contains(span)))
                {
                    // Uses the same column rule as ShiftDependents, so a range that was skipped
                    // there is skipped here too.
                    if (offset + span.Offset >= 0)
                    {
                        span.Row.RemoveRowRange(offset + span.Offset, span.Count);
                    }
                }
            }
        }
        if (this.columnDependents != null)
        {
            foreach (ColumnCalc column in this.columnDependents)
            {
                if (flaggedDependents == null || (!flaggedDependents.Contains(column)))
                {
                    column.ShrinkColumn();
                }
            }
        }
        if (objectDependents != null)
        {
            foreach (CalcLink link in objectDependents)
            {
                if (flaggedDependents == null || (!flaggedDependents.Contains(link)))
                {
                    link.Dirty = false;
                }
            }
        }
    }

    public override string ToString()
    {
        return "{RowCalc}";
    }

    /// <summary>
    /// A value type used as a HashSet key. Equality comes from the default field-by-field struct
    /// comparison and the hash from the override below, so two spans match when row, offset and
    /// count are all equal.
    /// </summary>
    private struct RowSpan
    {

        private RowCalc row;

        private int offset;

        private int count;

        public RowSpan(RowCalc row, int offset, int count)
        {
            this.row = row;
            this.offset = offset;
            this.count = count;
        }

        public RowCalc Row
        {
            get { return row; }
        }

        public int Offset
        {
            get { return offset; }
        }

        public int Count
        {
            get { return count; }
        }

        /// <summary>
        /// Combines the row's hash with offset and count by multiplying by 31. A row hash of 7 with
        /// offset 2 and count 1 gives (31*7+2)*31+1 = 6790. Overflow wraps in an unchecked context.
        /// </summary>
        public override int GetHashCode()
        {
            int num = this.row.GetHashCode();
            num = (31 * num) + offset;
            return ((31 * num) + count);
        }
    }
}
