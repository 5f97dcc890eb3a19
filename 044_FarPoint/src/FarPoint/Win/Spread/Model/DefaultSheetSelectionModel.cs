/*
 * Keeps a sheet's list of selected cell ranges together with an anchor and a lead cell, and
 * applies the selection policy and unit rules when ranges are added, removed or extended. It works
 * in two modes: while no worksheet is attached the ranges live in the private items list, and once
 * one is attached every read and write goes to the worksheet view, with the pending items pushed
 * into the view and dropped. Ranges here are start plus count, where -1 means whole rows or
 * columns, and they are turned into start and last indices (start + count - 1, or -1) for the
 * view. Adding, removing, clearing and extending raise change notifications through FireChanged or
 * OnChanged, while the anchor and lead are always kept by this model. Binary and XML serialization
 * write a snapshot of the current list, and binary deserialization restores it into the detached
 * list.
 */
using System;
using System.Collections;
using System.Xml;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents the default selection model of a sheet.
    /// </summary>
    [Serializable]
    public class DefaultSheetSelectionModel : BaseSheetSelectionModel, ISerializeSupport, IEnumerable, System.Runtime.Serialization.ISerializable, IDisjointSelections, IQuerySelection, INotifySelectionChanged, ICellShifter, System.Runtime.Serialization.IDeserializationCallback
    {
        /// <summary>
        /// Ranges held while no sheet is attached; AttachSheet empties it, and from then on the
        /// view holds the selections instead.
        /// </summary>
        private ArrayList items;
        /// <summary>
        /// Cell the selection grows from; ExtendSelection builds the rectangle between it and the
        /// lead. A -1 start passed to AddSelectionCore is stored here as 0.
        /// </summary>
        private int anchorRow;
        private int anchorColumn;
        /// <summary>
        /// Opposite corner to the anchor: the last cell of the most recently added range, or the
        /// cell passed to ExtendSelection, clamped to 0 or more.
        /// </summary>
        private int leadRow;
        private int leadColumn;
        /// <summary>
        /// Range is the default, and it is the value Serialize leaves out of the XML.
        /// </summary>
        private SelectionPolicy selectionPolicy = SelectionPolicy.Range;
        /// <summary>
        /// Row and Column widen ranges to whole rows or columns in AddSelectionCore and
        /// ExtendSelection; Serialize omits the value when it is Cell.
        /// </summary>
        private SelectionUnit selectionUnit;
        /// <summary>
        /// Null means detached mode; within this class it is set only through AttachSheet, and it
        /// is cast to GrapeCity.Spreadsheet.Worksheet to reach its View.
        /// </summary>
        internal global::SpreadWorksheet2 sheet;

        /// <summary>
        /// Starts detached with an empty list, so selections added before AttachSheet are kept in
        /// items.
        /// </summary>
        public DefaultSheetSelectionModel()
        {
            items = new ArrayList();
        }

        /// <summary>
        /// Builds the empty list first through this(), so the attach that follows has nothing to
        /// copy into the view.
        /// </summary>
        internal DefaultSheetSelectionModel(global::SpreadWorksheet2 sheet):this()
        {
            AttachSheet(sheet);
        }

        /// <summary>
        /// Switches to attached mode: the detached ranges are replayed into the sheet's view and
        /// the list is then cleared. Replaying goes through ApplySelections, which does not call
        /// FireChanged.
        /// </summary>
        internal void AttachSheet(global::SpreadWorksheet2 sheet)
        {
            // Must be set before ApplySelections runs, because that method reads the view through
            // this field.
            this.sheet = sheet;
            ApplySelections(items);
            // Once sheet is set, Count and the indexer no longer read the list, so anything left
            // in it would only be stale.
            items.Clear();
        }

        /// <summary>
        /// Adds each range to the attached view, converting start plus count into last indices
        /// through Row2 and Column2. Selections already in the view are kept. An attached sheet is
        /// needed, and a null list does nothing.
        /// </summary>
        private void ApplySelections(ArrayList ranges)
        {
            if (ranges != null)
            {
                var view = ((GrapeCity.Spreadsheet.Worksheet)sheet).View;
                var count = ranges.Count;
                if (count > 0)
                {
                    for (var j = 0; j < count; j++)
                    {
                        var cellRange = (CellRange)ranges[j];
                        view.AddSelection(cellRange.Row, cellRange.Column, cellRange.Row2, cellRange.Column2, false, false);
                    }
                }
            }
        }

        /// <summary>
        /// This applies the source model's current list to this model's attached view.
        /// </summary>
        internal void CopySelectionsFrom(DefaultSheetSelectionModel source)
        {
            // The source's list is a fresh copy when the source is attached, or its own items list
            // when it is detached. These ranges are added to this model's view on top of what it
            // already holds, and no change event is fired.
            var values = source.GetSelectionList();
            ApplySelections(values);
        }

        /// <summary>
        /// Attached: builds a new list of CellRange objects read from the view. Detached: returns
        /// the items list itself, so a caller that changes the result changes this model.
        /// </summary>
        private ArrayList GetSelectionList()
        {
            if (sheet != null)
            {
                var arrayList = new ArrayList();
                int selectionCount = ((GrapeCity.Spreadsheet.Worksheet)sheet).View.SelectionCount;
                for (int j = 0; j < selectionCount; j++)
                {
                    arrayList.Add(this[j]);
                }
                return arrayList;
            }
            return items;
        }

        /// <summary>
        /// Removes a range from the view's selections but never leaves the view empty. Counts of -1
        /// give last indices of -1, meaning whole rows or columns. An attached sheet is needed.
        /// </summary>
        internal bool DeselectRange(int row, int column, int rowCount, int columnCount)
        {
            // Bounds are taken before deselecting, so the change event covers what was selected
            // rather than what is left.
            var reference = GetSelectionBounds();
            int lastRow = rowCount == -1 ? -1 : row + rowCount - 1;
            int lastColumn = columnCount == -1 ? -1 : column + columnCount - 1;
            // If the range ends on the anchor row, its start and end are swapped so the anchor
            // side comes first: row 5 with rowCount 3 and anchorRow 7 is passed as 7 to 5. Columns
            // are handled the same way.
            if (lastRow == anchorRow)
            {
                int temp = row;
                row = lastRow;
                lastRow = temp;
            }
            if (lastColumn == anchorColumn)
            {
                int temp = column;
                column = lastColumn;
                lastColumn = temp;
            }
            ((GrapeCity.Spreadsheet.Worksheet)sheet).View.GetActiveCell(out var activeRow, out var activeColumn);
            // Deselect reports whether anything changed; when it returns false, no event is fired
            // and nothing else happens.
            var flag = ((GrapeCity.Spreadsheet.Worksheet)sheet).View.Deselect(activeRow, activeColumn, row, column, lastRow, lastColumn, false);
            if (flag)
            {
                // An empty view is not left behind: the active cell, read again after the
                // deselect, becomes a one-cell selection.
                if (((GrapeCity.Spreadsheet.Worksheet)sheet).View.SelectionCount == 0)
                {
                    ((GrapeCity.Spreadsheet.Worksheet)sheet).View.GetActiveCell(out activeRow, out activeColumn);
                    ((GrapeCity.Spreadsheet.Worksheet)sheet).View.AddSelection(activeRow, activeColumn, activeRow, activeColumn, false, false);
                }
                FireChanged(reference.Row, reference.Column, reference.RowCount, reference.ColumnCount);
            }
            return flag;
        }

        /// <summary>
        /// Binary deserialization restores the saved list into items and leaves sheet null, so the
        /// model comes back detached until a sheet is attached. The version number is read and
        /// ignored.
        /// </summary>
        protected DefaultSheetSelectionModel(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            info.GetInt32("DefaultSheetSelectionModel_saveVersion");
            items = (ArrayList)info.GetValue("items", typeof(ArrayList));
            anchorRow = info.GetInt32("anchorRow");
            anchorColumn = info.GetInt32("anchorColumn");
            leadRow = info.GetInt32("leadRow");
            leadColumn = info.GetInt32("leadColumn");
            selectionPolicy = (SelectionPolicy)info.GetValue("selectionPolicy", typeof(SelectionPolicy));
            selectionUnit = (SelectionUnit)info.GetValue("selectionUnit", typeof(SelectionUnit));
        }

        /// <summary>
        /// Writes a snapshot of the current selections from whichever mode is active, so an
        /// attached model saves the view's ranges. The anchor, lead, policy and unit go in under
        /// the names the serialization constructor reads.
        /// </summary>
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            var list = GetSelectionList();
            info.AddValue("DefaultSheetSelectionModel_saveVersion", 0);
            info.AddValue("items", list);
            info.AddValue("anchorRow", anchorRow);
            info.AddValue("anchorColumn", anchorColumn);
            info.AddValue("leadRow", leadRow);
            info.AddValue("leadColumn", leadColumn);
            info.AddValue("selectionPolicy", selectionPolicy);
            info.AddValue("selectionUnit", selectionUnit);
        }

        /// <summary>
        /// Gets the zero-based index of the Anchor row.
        /// </summary>
        public override int AnchorRow => anchorRow;

        /// <summary>
        /// Gets the zero-based index of the Anchor column.
        /// </summary>
        public override int AnchorColumn => anchorColumn;

        /// <summary>
        /// Sets the anchor.
        /// </summary>
        public override void SetAnchor(int row, int column)
        {
            // Setting the anchor collapses the lead onto it, so a later ExtendSelection measures
            // from this cell. The selection list itself is not changed.
            anchorRow = row;
            anchorColumn = column;
            leadRow = row;
            leadColumn = column;
        }

        /// <summary>
        /// Sets both corners directly, without checking or clamping them, without touching the
        /// selections and without firing events.
        /// </summary>
        internal void SetAnchorAndLead(int anchorRow, int anchorColumn, int leadRow, int leadColumn)
        {
            this.anchorRow = anchorRow;
            this.anchorColumn = anchorColumn;
            this.leadRow = leadRow;
            this.leadColumn = leadColumn;
        }

        /// <summary>
        /// Gets the zero-based index of the Lead row.
        /// </summary>
        public override int LeadRow => leadRow;

        /// <summary>
        /// Gets the zero-based index of the Lead column.
        /// </summary>
        public override int LeadColumn => leadColumn;

        /// <summary>
        /// Gets or sets the selection policy.
        /// </summary>
        public override SelectionPolicy SelectionPolicy
        {
            get
            {
                return selectionPolicy;
            }
            set
            {
                selectionPolicy = value;
            }
        }

        /// <summary>
        /// Gets or sets the selection unit.
        /// </summary>
        public override SelectionUnit SelectionUnit
        {
            get
            {
                return selectionUnit;
            }
            set
            {
                selectionUnit = value;
            }
        }

        /// <summary>
        /// Gets the number of selections in this selection model.
        /// </summary>
        public override int Count
        {
            get
            {
                // Count drives the indexer's range check and most loops in this class, so it
                // follows the active mode.
                if (sheet != null)
                {
                    return ((GrapeCity.Spreadsheet.Worksheet)sheet).View.SelectionCount;
                }
                return items.Count;
            }
        }

        /// <summary>
        /// The policy the selections follow: the one this model keeps (the worksheet view of the
        /// engine has no selection policy of its own).
        /// </summary>
        internal SelectionPolicy EffectivePolicy
        {
            get { return selectionPolicy; }
        }

        /// <summary>
        /// The unit the selections follow, kept by this model like the policy.
        /// </summary>
        internal SelectionUnit EffectiveUnit
        {
            get { return selectionUnit; }
        }

        /// <summary>
        /// Gets a selection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the selection to retrieve.</param>
        public override CellRange this[int index]
        {
            get
            {
                // An out-of-range index gives null rather than throwing.
                if (index >= 0 && index < Count)
                {
                    if (sheet != null)
                    {
                        // Each read builds a new CellRange from the view's selection at that
                        // index.
                        return new CellRange(((GrapeCity.Spreadsheet.Worksheet)sheet).View.GetSelection(index));
                    }
                    // Detached: returns the stored object itself.
                    return (CellRange)items[index];
                }
                return null;
            }
        }

        /// <summary>
        /// Selects the specified range and adds it to the current selection.
        /// </summary>
        public override void AddSelection(int row, int column, int rowCount, int columnCount)
        {
            ((INotifySelectionChanged)this).AddSelection(row, column, rowCount, columnCount);
        }

        /// <summary>
        /// Interface form used by AddSelection; it always asks AddSelectionCore to skip a request
        /// equal to the one existing selection.
        /// </summary>
        bool INotifySelectionChanged.AddSelection(int row, int column, int rowCount, int columnCount)
        {
            return AddSelectionCore(row, column, rowCount, columnCount, true);
        }

        /// <summary>
        /// Adds a range after applying the policy and unit, sets the anchor and lead from it, fires
        /// one change event and returns true. It returns false without doing anything when
        /// skipUnchanged is set and the model holds exactly one selection equal to the request;
        /// this check runs before validation.
        /// </summary>
        internal bool AddSelectionCore(int row, int column, int rowCount, int columnCount, bool skipUnchanged = true)
        {
            if (Count == 1)
            {
                var cellRange = this[0];
                if (skipUnchanged && cellRange.Row == row && cellRange.Column == column && cellRange.RowCount == rowCount && cellRange.ColumnCount == columnCount)
                {
                    return false;
                }
            }
            // Throws ArgumentOutOfRangeException when a start is below -1, or when a real start
            // comes with a count below 1. A -1 start accepts any count.
            if (row < -1)
            {
                throw new ArgumentOutOfRangeException("row");
            }
            if (column < -1)
            {
                throw new ArgumentOutOfRangeException("column");
            }
            if (row != -1 && rowCount < 1)
            {
                throw new ArgumentOutOfRangeException("rowCount");
            }
            if (column != -1 && columnCount < 1)
            {
                throw new ArgumentOutOfRangeException("columnCount");
            }
            // The anchor becomes the first cell and the lead the last: row 2 with rowCount 3 gives
            // anchorRow 2 and leadRow 4. A -1 start puts both at 0. These use the counts from
            // before the Single policy cuts them.
            anchorRow = ((row >= 0) ? row : 0);
            anchorColumn = ((column >= 0) ? column : 0);
            leadRow = ((row >= 0) ? (row + rowCount - 1) : 0);
            leadColumn = ((column >= 0) ? (column + columnCount - 1) : 0);
            var policy = EffectivePolicy;
            // Single cuts counts above 1 down to 1 (a -1 count stays -1) and clears everything
            // else; Range also clears, so only the new range remains; any other policy keeps
            // earlier selections. ClearSelection fires its own events before this add.
            if (policy == SelectionPolicy.Single)
            {
                rowCount = Math.Min(rowCount, 1);
                columnCount = Math.Min(columnCount, 1);
                ClearSelection();
            }
            else if (policy == SelectionPolicy.Range)
            {
                ClearSelection();
            }
            var unit = EffectiveUnit;
            // The Row unit widens the range to whole rows by setting the column side to -1; the
            // Column unit does the same for rows.
            if (unit == SelectionUnit.Row)
            {
                column = -1;
                columnCount = -1;
            }
            else if (unit == SelectionUnit.Column)
            {
                row = -1;
                rowCount = -1;
            }
            // Attached ranges go to the view as last indices, with -1 kept for whole rows or
            // columns; detached ranges are stored as given.
            if (sheet != null)
            {
                ((GrapeCity.Spreadsheet.Worksheet)sheet).View.AddSelection(row, column, (row == -1 || rowCount == -1) ? -1 : (row + rowCount - 1), (column == -1 || columnCount == -1) ? -1 : (column + columnCount - 1), false, false);
            }
            else
            {
                items.Add(new CellRange(row, column, rowCount, columnCount));
            }
            // The event carries the range after the policy and unit changes, for example -1
            // columns under the Row unit.
            FireChanged(row, column, rowCount, columnCount);
            return true;
        }

        /// <summary>
        /// Replaces the last selection in place, so at least one selection must exist. A -1 count
        /// stays -1 in the last index. No event is fired here; ExtendSelection fires its own.
        /// </summary>
        private void ModifyLastSelection(int row, int column, int rowCount, int columnCount)
        {
            if (sheet != null)
            {
                ((GrapeCity.Spreadsheet.Worksheet)sheet).View.ModifySelection(row, column, (rowCount == -1) ? -1 : (row + rowCount - 1), (columnCount == -1) ? -1 : (column + columnCount - 1), Count - 1, false, false);
            }
            else
            {
                items[Count - 1] = new CellRange(row, column, rowCount, columnCount);
            }
        }

        /// <summary>
        /// Removes the specified range from the current selection.
        /// </summary>
        public override void RemoveSelection(int row, int column, int rowCount, int columnCount)
        {
            ((INotifySelectionChanged)this).RemoveSelection(row, column, rowCount, columnCount);
        }

        /// <summary>
        /// Removes a range and returns whether anything changed. Attached mode hands the work to
        /// the view; detached mode edits items itself, by rows under the Row unit and by exact
        /// match otherwise.
        /// </summary>
        bool INotifySelectionChanged.RemoveSelection(int row, int column, int rowCount, int columnCount)
        {
            var flag = false;
            if (sheet != null)
            {
                ((GrapeCity.Spreadsheet.Worksheet)sheet).View.GetActiveCell(out var activeRow, out var activeColumn);
                var clearedAll = false;
                // A count of -1 keeps the end index at -1.
                var lastRow = (rowCount == -1) ? -1 : (row + rowCount - 1);
                var lastColumn = (columnCount == -1) ? -1 : (column + columnCount - 1);
                // A single overlapped selection is cleared entirely instead of being split.
                if (Count == 1)
                {
                    var reference = ((GrapeCity.Spreadsheet.Worksheet)sheet).View.GetSelection(0);
                    if (reference.IsOverlapped(row, column, lastRow, lastColumn))
                    {
                        ((GrapeCity.Spreadsheet.Worksheet)sheet).View.ClearSelections(false);
                        flag = true;
                        clearedAll = true;
                    }
                }
                if (!clearedAll)
                {
                    // Otherwise the view cuts the range out of its selections, using the saved
                    // active cell.
                    flag = ((GrapeCity.Spreadsheet.Worksheet)sheet).View.Deselect(activeRow, activeColumn, row, column, lastRow, lastColumn, false);
                }
                if (flag)
                {
                    ((GrapeCity.Spreadsheet.Worksheet)sheet).View.SetActiveCell(activeRow, activeColumn, false, false);
                    // The event reports the requested range, not the parts that were actually cut.
                    FireChanged(row, column, rowCount, columnCount);
                }
            }
            else
            {
                // Row unit: each stored range is treated as a band of rows ending before Row +
                // RowCount and is trimmed or split against the removed band from row up to row +
                // rowCount. Column values are not compared here.
                if (selectionUnit == SelectionUnit.Row)
                {
                    for (var index = 0; index < items.Count; index++)
                    {
                        var cellRange = (CellRange)items[index];
                        if (row <= cellRange.Row)
                        {
                            // The removed band starts at or before this range and reaches its end,
                            // so the whole range goes. index-- makes the loop look next at the
                            // item that moved into this slot.
                            if (cellRange.Row + cellRange.RowCount <= row + rowCount)
                            {
                                items.RemoveAt(index--);
                                FireChanged(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
                                flag = true;
                            }
                            else if (cellRange.Row < row + rowCount)
                            {
                                // The removed band covers only the top, so the range keeps the
                                // rows from row + rowCount on. Rows 3..9 minus rows 2..5 leaves
                                // Row 6 with RowCount 4, and the event reports rows 3..5.
                                items[index] = new CellRange(row + rowCount, cellRange.Column, cellRange.Row + cellRange.RowCount - (row + rowCount), cellRange.ColumnCount);
                                FireChanged(cellRange.Row, cellRange.Column, row + rowCount - cellRange.Row, cellRange.ColumnCount);
                                flag = true;
                            }
                        }
                        else if (row < cellRange.Row + cellRange.RowCount)
                        {
                            // The removed band starts inside this range and runs past its end, so
                            // the range is cut to the rows before row.
                            if (cellRange.Row + cellRange.RowCount <= row + rowCount)
                            {
                                items[index] = new CellRange(cellRange.Row, cellRange.Column, row - cellRange.Row, cellRange.ColumnCount);
                                FireChanged(row, cellRange.Column, cellRange.Row + cellRange.RowCount - row, cellRange.ColumnCount);
                                flag = true;
                            }
                            else
                            {
                                // The removed band lies strictly inside, so the range is split.
                                // Rows 0..9 minus rows 3..4 keeps rows 0..2 here and inserts rows
                                // 5..9 after it; the index++ plus the loop's own step skips the
                                // inserted piece.
                                items[index++] = new CellRange(cellRange.Row, cellRange.Column, row - cellRange.Row, cellRange.ColumnCount);
                                items.Insert(index, new CellRange(row + rowCount, cellRange.Column, cellRange.Row + cellRange.RowCount - (row + rowCount), cellRange.ColumnCount));
                                FireChanged(row, cellRange.Column, rowCount, cellRange.ColumnCount);
                                flag = true;
                            }
                        }
                    }
                    return flag;
                }
                // Other units remove only ranges exactly equal to the request. Every equal copy
                // goes, each with its own event, and a partial overlap removes nothing.
                for (var j = 0; j < items.Count; j++)
                {
                    if (((CellRange)items[j]).Equals(row, column, rowCount, columnCount))
                    {
                        items.RemoveAt(j--);
                        FireChanged(row, column, rowCount, columnCount);
                        flag = true;
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// Covers all view selections by starting from the first and combining each later one
        /// through Union; returns Empty when detached or when nothing is selected.
        /// </summary>
        private GrapeCity.Spreadsheet.Reference GetSelectionBounds()
        {
            var result = GrapeCity.Spreadsheet.Reference.Empty;
            if (sheet != null)
            {
                var num = Count;
                var view = ((GrapeCity.Spreadsheet.Worksheet)sheet).View;
                for (var j = 0; j < num; j++)
                {
                    var selection = view.GetSelection(j);
                    if (result.IsEmpty())
                    {
                        result = selection;
                    }
                    else
                    {
                        result.Union(selection);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Clears all of the current selections.
        /// </summary>
        public override void ClearSelection()
        {
            ((INotifySelectionChanged)this).ClearSelection();
        }

        /// <summary>
        /// Returns whether there was anything to clear. Attached mode fires one event for the
        /// bounds of all selections; detached mode removes ranges from the end and fires one event
        /// per range.
        /// </summary>
        bool INotifySelectionChanged.ClearSelection()
        {
            var num = Count > 0;
            if (sheet != null)
            {
                if (num)
                {
                    var reference = GetSelectionBounds();
                    ((GrapeCity.Spreadsheet.Worksheet)sheet).View.ClearSelections(false);
                    FireChanged(reference.Row, reference.Column, reference.RowCount, reference.ColumnCount);
                }
            }
            else
            {
                while (Count > 0)
                {
                    var cellRange = (CellRange)items[items.Count - 1];
                    items.RemoveAt(items.Count - 1);
                    FireChanged(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
                }
            }
            return num;
        }

        /// <summary>
        /// Clears the current selections and then selects the specified range.
        /// </summary>
        public override void SetSelection(int row, int column, int rowCount, int columnCount)
        {
            ((INotifySelectionChanged)this).SetSelection(row, column, rowCount, columnCount);
        }

        bool INotifySelectionChanged.SetSelection(int row, int column, int rowCount, int columnCount)
        {
            // When the model already holds exactly this one range, nothing happens and false is
            // returned.
            var flag = Count != 1 || !this[0].Equals(row, column, rowCount, columnCount);
            if (flag)
            {
                // After the clear Count is 0, so the no-change check in AddSelectionCore cannot
                // skip the add.
                ClearSelection();
                AddSelection(row, column, rowCount, columnCount);
            }
            return flag;
        }

        /// <summary>
        /// Extends the current selection through the specified range.
        /// </summary>
        public override void ExtendSelection(int extendRow, int extendColumn)
        {
            ((INotifySelectionChanged)this).ExtendSelection(extendRow, extendColumn);
        }

        /// <summary>
        /// Moves the lead to the given cell and reshapes the last selection into the rectangle
        /// between anchor and lead, firing events for the cells that leave or join it. Returns
        /// false when the lead does not move or the policy is Single.
        /// </summary>
        bool INotifySelectionChanged.ExtendSelection(int row, int column)
        {
            if (leadRow != row || leadColumn != column)
            {
                var flag = false;
                // The lead is clamped to 0 and stored before the policy check, so under Single the
                // lead still moves even though the selections stay as they are.
                leadRow = ((row >= 0) ? row : 0);
                leadColumn = ((column >= 0) ? column : 0);
                // Rectangle between anchor and lead in either direction: anchor (2,5) and lead
                // (6,1) give start (2,1) with spans of 5 by 5.
                var startRow = Math.Min(anchorRow, leadRow);
                var startColumn = Math.Min(anchorColumn, leadColumn);
                var rowSpan = Math.Max(anchorRow, leadRow) - startRow + 1;
                var columnSpan = Math.Max(anchorColumn, leadColumn) - startColumn + 1;
                var policy = EffectivePolicy;
                if (policy == SelectionPolicy.Single)
                {
                    return false;
                }
                // The Range policy keeps only the last selection before extending. Attached, this
                // clears the view with one event and adds the last range back; detached, earlier
                // ranges are dropped from the front with one event each.
                if (policy == SelectionPolicy.Range)
                {
                    if (sheet != null)
                    {
                        if (Count > 1)
                        {
                            var lastSelection = ((GrapeCity.Spreadsheet.Worksheet)sheet).View.GetSelection(Count - 1);
                            ClearSelection();
                            ((GrapeCity.Spreadsheet.Worksheet)sheet).View.AddSelection(lastSelection.Row, lastSelection.Column, lastSelection.Row2, lastSelection.Column2, false, false);
                            flag = true;
                        }
                    }
                    else
                    {
                        while (Count > 1)
                        {
                            var cellRange = this[0];
                            FireChanged(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
                            items.RemoveAt(0);
                            flag = true;
                        }
                    }
                }
                // Row and Column units widen the rectangle to whole rows or whole columns.
                var unit = EffectiveUnit;
                if (unit == SelectionUnit.Row)
                {
                    startColumn = -1;
                    columnSpan = -1;
                }
                else if (unit == SelectionUnit.Column)
                {
                    startRow = -1;
                    rowSpan = -1;
                }
                // With the Row unit and the anchor cell outside every selection, the rows between
                // anchor and lead are removed instead of selected. If trimming already changed
                // something, or nothing is selected, true is returned without removing.
                if (unit == SelectionUnit.Row && !IsSelected(anchorRow, anchorColumn))
                {
                    if (flag || Count == 0)
                    {
                        return true;
                    }
                    return ((INotifySelectionChanged)this).RemoveSelection(startRow, startColumn, rowSpan, columnSpan);
                }
                if (Count > 0)
                {
                    var last = this[Count - 1];
                    // If the last selection spans whole rows or whole columns, the new rectangle
                    // keeps that -1 side.
                    if (last.Row == -1)
                    {
                        startRow = -1;
                        rowSpan = -1;
                    }
                    if (last.Column == -1)
                    {
                        startColumn = -1;
                        columnSpan = -1;
                    }
                    var extended = new CellRange(startRow, startColumn, rowSpan, columnSpan);
                    flag |= !this[Count - 1].Equals(extended);
                    ModifyLastSelection(startRow, startColumn, rowSpan, columnSpan);
                    var changes = new ArrayList();
                    // Cells of the old last range that fall outside the new one are reported as
                    // removed, each event naming the old range; then cells of the new range
                    // outside the old one are reported as added with the new range. With anchor
                    // (0,0) and old rows 0..2 by columns 0..2, a lead of (1,3) removes row 2
                    // columns 0..2 and adds rows 0..1 column 3.
                    SubtractRange(changes, extended, last);
                    flag |= (changes.Count > 0);
                    foreach (CellRange removed in changes)
                    {
                        FireRangeChanged(removed.Row, removed.Column, removed.RowCount, removed.ColumnCount, last);
                    }
                    changes.Clear();
                    SubtractRange(changes, last, extended);
                    flag |= (changes.Count > 0);
                    foreach (CellRange added in changes)
                    {
                        FireRangeChanged(added.Row, added.Column, added.RowCount, added.ColumnCount, extended);
                    }
                }
                else
                {
                    // With no selection at all, the rectangle is added as a new range and true is
                    // returned.
                    var newRange = new CellRange(startRow, startColumn, rowSpan, columnSpan);
                    if (sheet != null)
                    {
                        ((GrapeCity.Spreadsheet.Worksheet)sheet).View.AddSelection(startRow, startColumn, (rowSpan == -1) ? -1 : (startRow + rowSpan - 1), (columnSpan == -1) ? -1 : (startColumn + columnSpan - 1), false, false);
                    }
                    else
                    {
                        items.Add(newRange);
                    }
                    FireChanged(newRange.Row, newRange.Column, newRange.RowCount, newRange.ColumnCount);
                    flag = true;
                }
                return flag;
            }
            return false;
        }

        /// <summary>
        /// Raises a change event that also carries a range: ExtendSelection passes the old range
        /// with removed cells and the new range with added cells.
        /// </summary>
        private void FireRangeChanged(int row, int column, int rowCount, int columnCount, CellRange range)
        {
            var args = new SelectionRangeEventArgs(row, column, rowCount, columnCount, range);
            OnChanged(args);
        }

        /// <summary>
        /// Determines whether the specified row and column are in the selection range.
        /// </summary>
        /// <param name="row">The zero-based index of the row in the cell being evaluated.</param>
        /// <param name="column">The zero-based index of the column in the cell being evaluated.</param>
        /// <returns><strong>true</strong> if the specified row and column are in the selection range; otherwise, <strong>false</strong>.</returns>
        public override bool IsSelected(int row, int column)
        {
            // Linear scan over all selections; in attached mode each one read builds a new
            // CellRange. The row and column checks below work the same way.
            for (var i = 0; i < Count; i++)
            {
                if (this[i].Contains(row, column))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Determines whether the specified row is in the selection range.
        /// </summary>
        /// <param name="row">The zero-based index of the row in the cell being evaluated.</param>
        /// <returns><strong>true</strong> if the specified row is in the selection range; otherwise, <strong>false</strong>.</returns>
        public override bool IsAnyCellInRowSelected(int row)
        {
            for (var i = 0; i < Count; i++)
            {
                if (this[i].IntersectRow(row))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Determines whether the specified column is in the selection range.
        /// </summary>
        /// <param name="column">The zero-based index of the column in the cell being evaluated.</param>
        /// <returns><strong>true</strong> if the specified column is in the selection range; otherwise, <strong>false</strong>.</returns>
        public override bool IsAnyCellInColumnSelected(int column)
        {
            for (var i = 0; i < Count; i++)
            {
                if (this[i].IntersectColumn(column))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Indicates whether the selection model is empty.
        /// </summary>
        /// <returns><strong>true</strong> if the selection model is empty; otherwise, <strong>false</strong>.</returns>
        public override bool IsEmpty()
        {
            return Count == 0;
        }

        /// <summary>
        /// Returns an enumerator that can iterate through a collection.
        /// </summary>
        /// <returns>The <see cref="T:System.Collections.IEnumerator"></see> for the entire collection.</returns>
        public override IEnumerator GetEnumerator()
        {
            // Attached: enumerates a snapshot copy. Detached: enumerates the live items list, so
            // changing the model during enumeration makes the ArrayList enumerator throw.
            var list = GetSelectionList();
            return list.GetEnumerator();
        }

        /// <summary>
        /// Serialize to Xml.
        /// </summary>
        public bool Serialize(XmlTextWriter w)
        {
            // Writes only values that differ from the Range policy, an anchor of 0 and the Cell
            // unit. Deserialize depends on the order: the policy comes before the ranges so they
            // are re-added under it, and the unit comes last because its end tag stops reading.
            if (SelectionPolicy != SelectionPolicy.Range)
            {
                Serializer.SerializeEnum(SelectionPolicy, "SelectionPolicy", w);
            }
            // Enumerates a snapshot in attached mode, or the items list itself when detached.
            foreach (CellRange cellRange in this)
            {
                w.WriteStartElement("CellRange");
                w.WriteAttributeString("Row", cellRange.Row.ToString(System.Globalization.CultureInfo.InvariantCulture));
                w.WriteAttributeString("Column", cellRange.Column.ToString(System.Globalization.CultureInfo.InvariantCulture));
                w.WriteAttributeString("RowCount", cellRange.RowCount.ToString(System.Globalization.CultureInfo.InvariantCulture));
                w.WriteAttributeString("ColumnCount", cellRange.ColumnCount.ToString(System.Globalization.CultureInfo.InvariantCulture));
                w.WriteEndElement();
            }
            if (AnchorRow > 0)
            {
                w.WriteElementString("AnchorRow", AnchorRow.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            if (AnchorColumn > 0)
            {
                w.WriteElementString("AnchorColumn", AnchorColumn.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            if (SelectionUnit != SelectionUnit.Cell)
            {
                Serializer.SerializeEnum(SelectionUnit, "SelectionUnit", w);
            }
            return true;
        }

        /// <summary>
        /// Deserialize from Xml.
        /// </summary>
        public bool Deserialize(XmlNodeReader r)
        {
            // Reads elements until the reader ends or the SelectionUnit end tag is met. Each
            // CellRange goes through AddSelection, so the current policy and unit apply and the
            // anchor and lead are reset each time. A missing attribute returns false and keeps the
            // ranges read so far.
            var inPolicy = false;
            var inUnit = false;
            var inAnchorRow = false;
            var inAnchorColumn = false;
            if (!r.IsEmptyElement)
            {
                while (r.Read())
                {
                    switch (r.NodeType)
                    {
                        case XmlNodeType.Element:
                            if (r.Name.Equals("CellRange"))
                            {
                                if (!r.MoveToAttribute("Row"))
                                {
                                    return false;
                                }
                                var row = XmlConvert.ToInt32(r.Value);
                                if (!r.MoveToAttribute("Column"))
                                {
                                    return false;
                                }
                                var column = XmlConvert.ToInt32(r.Value);
                                if (!r.MoveToAttribute("RowCount"))
                                {
                                    return false;
                                }
                                var rowCount = XmlConvert.ToInt32(r.Value);
                                if (!r.MoveToAttribute("ColumnCount"))
                                {
                                    return false;
                                }
                                var columnCount = XmlConvert.ToInt32(r.Value);
                                // Under the Range policy each AddSelection clears the previous
                                // range, so only the last saved range remains.
                                AddSelection(row, column, rowCount, columnCount);
                                // Returns from the attributes to the element before reading on.
                                r.MoveToElement();
                            }
                            else if (r.Name.Equals("SelectionPolicy"))
                            {
                                inPolicy = true;
                            }
                            else if (r.Name.Equals("SelectionUnit"))
                            {
                                inUnit = true;
                            }
                            else if (r.Name.Equals("AnchorRow"))
                            {
                                inAnchorRow = true;
                            }
                            else if (r.Name.Equals("AnchorColumn"))
                            {
                                inAnchorColumn = true;
                            }
                            break;
                        // Text goes to whichever element flag is open; each flag is cleared on its
                        // matching end tag.
                        case XmlNodeType.Text:
                            if (inPolicy)
                            {
                                SelectionPolicy = (SelectionPolicy)Serializer.DeserializeEnumValue(r.Value, typeof(SelectionPolicy));
                            }
                            else if (inUnit)
                            {
                                SelectionUnit = (SelectionUnit)Serializer.DeserializeEnumValue(r.Value, typeof(SelectionUnit));
                            }
                            else if (inAnchorRow)
                            {
                                // Set directly, overwriting the anchor that the last AddSelection
                                // put there; the lead is not restored.
                                anchorRow = XmlConvert.ToInt32(r.Value);
                            }
                            else if (inAnchorColumn)
                            {
                                anchorColumn = XmlConvert.ToInt32(r.Value);
                            }
                            break;
                        case XmlNodeType.EndElement:
                            if (inPolicy && r.Name.Equals("SelectionPolicy"))
                            {
                                inPolicy = false;
                            }
                            else if (inAnchorRow && r.Name.Equals("AnchorRow"))
                            {
                                inAnchorRow = false;
                            }
                            else if (inAnchorColumn && r.Name.Equals("AnchorColumn"))
                            {
                                inAnchorColumn = false;
                            }
                            else if (inUnit && r.Name.Equals("SelectionUnit"))
                            {
                                // The unit is written last, so its end tag ends the read.
                                return true;
                            }
                            break;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Gets the extended selection.
        /// </summary>
        /// <param name="extendRow">The extend row.</param>
        /// <param name="extendColumn">The extend column.</param>
        public CellRange GetExtendedSelection(int extendRow, int extendColumn)
        {
            // Computes the range ExtendSelection would give the last selection for this lead,
            // without changing any state: it works on local copies of the corners and of the list.
            // Returns null when the lead would not move, under the Single policy, or when the Row
            // unit would remove rows instead of selecting them.
            var lead = leadRow;
            var leadCol = leadColumn;
            var anchor = anchorRow;
            var anchorCol = anchorColumn;
            var arrayList = GetSelectionList();
            var ranges = new ArrayList(arrayList);
            if (lead != extendRow || leadCol != extendColumn)
            {
                lead = ((extendRow >= 0) ? extendRow : 0);
                leadCol = ((extendColumn >= 0) ? extendColumn : 0);
                var startRow = Math.Min(anchor, lead);
                var startColumn = Math.Min(anchorCol, leadCol);
                var rowSpan = Math.Max(anchor, lead) - startRow + 1;
                var columnSpan = Math.Max(anchorCol, leadCol) - startColumn + 1;
                if (selectionPolicy == SelectionPolicy.Single)
                {
                    return null;
                }
                // This trimming follows ExtendSelection's Range rule and keeps the last range,
                // which is the only one read below.
                if (selectionPolicy == SelectionPolicy.Range)
                {
                    while (ranges.Count > 1)
                    {
                        ranges.RemoveAt(0);
                    }
                }
                if (selectionUnit == SelectionUnit.Row)
                {
                    startColumn = -1;
                    columnSpan = -1;
                }
                else if (selectionUnit == SelectionUnit.Column)
                {
                    startRow = -1;
                    rowSpan = -1;
                }
                // IsSelected looks at the live model, not at the trimmed copy.
                if (selectionUnit == SelectionUnit.Row && !IsSelected(anchor, anchorCol))
                {
                    return null;
                }
                // Whole-row or whole-column sides of the last range carry over to the result, as
                // in ExtendSelection.
                if (ranges.Count > 0)
                {
                    var last = (CellRange)ranges[ranges.Count - 1];
                    if (last.Row == -1)
                    {
                        startRow = -1;
                        rowSpan = -1;
                    }
                    if (last.Column == -1)
                    {
                        startColumn = -1;
                        columnSpan = -1;
                    }
                    return new CellRange(startRow, startColumn, rowSpan, columnSpan);
                }
                return new CellRange(startRow, startColumn, rowSpan, columnSpan);
            }
            return null;
        }

        /// <summary>
        /// Snapshot of all selections as an array; it is empty, not null, when there are none.
        /// </summary>
        internal CellRange[] ToRangeArray()
        {
            var selectionCnt = Count;
            if(selectionCnt > 0)
            {
                var rngs = new CellRange[selectionCnt];
                for (var j = 0; j < selectionCnt; j++)
                {
                    rngs[j] = this[j];
                }
                return rngs;
            }
            return new CellRange[0];
        }

        /// <summary>
        /// Gets the ranges that do not overlap.
        /// </summary>
        /// <param name="rowCount">The maximum row count.</param>
        /// <param name="columnCount">The maximum column count.</param>
        public CellRange[] GetSelections(int rowCount, int columnCount)
        {
            // Splits the selections into ranges that do not overlap, largest first. Each pass
            // keeps the largest pending range and replaces every pending range that intersects it
            // with its parts outside it, until nothing is pending. rowCount and columnCount give
            // the sheet size for ranges that use -1.
            var pending = new ArrayList(GetSelectionList());
            var result = new ArrayList();
            while (pending.Count > 0)
            {
                long largestSize = 0L;
                var largestIndex = -1;
                for (var i = 0; i < pending.Count; i++)
                {
                    var cellRange = (CellRange)pending[i];
                    long size;
                    // Size is columns times rows, held as a long. A -1 count means the range runs
                    // to the sheet edge: the whole width when the start is also -1, otherwise from
                    // the start up to columnCount. Row 2 with count -1 on 10 rows counts 8 rows.
                    if (cellRange.ColumnCount == -1)
                    {
                        if (cellRange.Column == -1)
                        {
                            size = columnCount;
                        }
                        else
                        {
                            size = columnCount - cellRange.Column;
                        }
                    }
                    else
                    {
                        size = cellRange.ColumnCount;
                    }
                    if (cellRange.RowCount == -1)
                    {
                        if (cellRange.Row == -1)
                        {
                            size *= rowCount;
                        }
                        else
                        {
                            size *= rowCount - cellRange.Row;
                        }
                    }
                    else
                    {
                        size *= cellRange.RowCount;
                    }
                    // Strictly greater, so on a tie the earliest range wins.
                    if (size > largestSize)
                    {
                        largestIndex = i;
                        largestSize = size;
                    }
                }
                // If no size is above 0, the last pending range is taken so the loop still makes
                // progress.
                if (largestIndex < 0)
                {
                    largestIndex = pending.Count - 1;
                }
                var largest = (CellRange)pending[largestIndex];
                var kept = new CellRange(largest.Row, largest.Column, largest.RowCount, largest.ColumnCount);
                result.Add(kept);
                pending.RemoveAt(largestIndex);
                // count drops on each removal, so the pieces SubtractRange appends to the end are
                // not looked at in this pass but weighed in the next one. j stays put after a
                // removal because the next item moves into its slot.
                var j = 0;
                var count = pending.Count;
                while (j < count)
                {
                    var other = (CellRange)pending[j];
                    if (kept.Intersects(other.Row, other.Column, other.RowCount, other.ColumnCount))
                    {
                        var item = new CellRange(other.Row, other.Column, other.RowCount, other.ColumnCount);
                        pending.RemoveAt(j);
                        // Example: rows 0..9 by columns 0..9 and rows 5..14 by columns 5..14 both
                        // have size 100, so the earlier one is kept. The other becomes rows 5..14
                        // by columns 10..14 and rows 10..14 by columns 5..9, which later passes
                        // keep, for three ranges in all.
                        SubtractRange(pending, kept, item);
                        count--;
                    }
                    else
                    {
                        j++;
                    }
                }
            }
            // Empty array, not null, when there were no selections.
            var array = new CellRange[result.Count];
            if (result.Count > 0)
            {
                result.CopyTo(array);
            }
            return array;
        }

        /// <summary>
        /// Appends to result the parts of range outside bounds, as up to four pieces in this order:
        /// rows above, columns to the left, columns to the right, rows below. Each step narrows the
        /// remaining area so the pieces do not overlap. Rows 0..9 by columns 0..9 minus rows 3..5
        /// by columns 2..4 gives 0..2 x 0..9, 3..9 x 0..1, 3..9 x 5..9 and 6..9 x 2..4, 91 cells in
        /// all.
        /// </summary>
        private void SubtractRange(ArrayList result, CellRange bounds, CellRange range)
        {
            CellRange piece;
            var row = range.Row;
            var column = range.Column;
            // Last indices; a -1 start keeps -1 as the last index.
            var row2 = (range.Row == -1) ? -1 : (range.Row + range.RowCount - 1);
            var column2 = (range.Column == -1) ? -1 : (range.Column + range.ColumnCount - 1);
            if (row < bounds.Row)
            {
                piece = new CellRange(row, column, Math.Min(row2, bounds.Row - 1) - row + 1, column2 - column + 1);
                result.Add(piece);
                row = bounds.Row;
            }
            if (column < bounds.Column)
            {
                piece = new CellRange(row, column, row2 - row + 1, Math.Min(column2, bounds.Column - 1) - column + 1);
                result.Add(piece);
                column = bounds.Column;
            }
            // The right and bottom pieces are skipped when bounds has a -1 start on that side,
            // meaning it spans whole columns or rows.
            if (bounds.Column != -1 && column2 > bounds.Column + bounds.ColumnCount - 1)
            {
                piece = new CellRange(row, Math.Max(column, bounds.Column + bounds.ColumnCount), row2 - row + 1, column2 - Math.Max(column, bounds.Column + bounds.ColumnCount) + 1);
                result.Add(piece);
                column2 = bounds.Column + bounds.ColumnCount - 1;
            }
            if (bounds.Row != -1 && row2 > bounds.Row + bounds.RowCount - 1)
            {
                piece = new CellRange(Math.Max(row, bounds.Row + bounds.RowCount), column, row2 - Math.Max(row, bounds.Row + bounds.RowCount) + 1, column2 - column + 1);
                result.Add(piece);
            }
        }

        /// <summary>
        /// Moves only the anchor; the lead and the selections stay as they are.
        /// </summary>
        void ICellShifter.ShiftCell(int row, int column)
        {
            anchorColumn = column;
            anchorRow = row;
        }

        /// <summary>
        /// Re-attaches only if a sheet is already set when deserialization completes, replaying the
        /// deserialized items into its view; otherwise the model stays detached.
        /// </summary>
        void System.Runtime.Serialization.IDeserializationCallback.OnDeserialization(object sender)
        {
            if (sheet != null)
            {
                AttachSheet(sheet);
            }
        }
    }
}
