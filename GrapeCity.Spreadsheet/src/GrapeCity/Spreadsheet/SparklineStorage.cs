/*
 * Keeps a sheet's sparklines in a cell matrix and their groups in a separate list. Put and
 * AddSparklineGroup write both, Clear and Move drop cells and then the groups left empty, and
 * AdjustData rewrites data and date formulas after rows or columns move. SaveState captures each
 * group with its sparklines' cells and formulas so that RestoreState can rebuild both stores. Copy
 * and the block Move carry sparklines to another block or sheet.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The sparklines of a sheet by cell, and their groups.</summary>
    public class SparklineStorage
    {
        /// <summary>
        /// Each cell holds at most one sparkline; null means none.
        /// </summary>
        private readonly CellMatrix<Sparkline> cells = new CellMatrix<Sparkline>();
        /// <summary>
        /// GetSparklineGroup indexes this list, and the Contains checks keep a group from being
        /// listed twice.
        /// </summary>
        private readonly List<SparklineGroup> groups = new List<SparklineGroup>();

        public SparklineStorage(Worksheet worksheet)
        {
            Worksheet = worksheet;
        }

        public Worksheet Worksheet { get; }

        public Sparkline this[int row, int column] => cells[row, column];

        public int SparklineGroupCount => groups.Count;

        public SparklineGroup GetSparklineGroup(int index) => groups[index];

        /// <summary>
        /// A listed group with no sparklines does not count.
        /// </summary>
        public bool IsAvailable() => !cells.IsEmpty();

        /// <summary>The sparklines in the block (row, column)-(row2, column2), with their cells.</summary>
        public IEnumerable<KeyValuePair<Reference, Sparkline>> EnumerateNonEmptyItems(int row, int column, int row2, int column2)
        {
            // Scans every stored item against inclusive bounds, so the cost follows the number of
            // sparklines, not the size of the block.
            foreach (var item in cells.Items())
                if (item.Key.Row >= row && item.Key.Row <= row2 && item.Key.Column >= column && item.Key.Column <= column2)
                    yield return item;
        }

        public bool IsAvailable(int row, int column) => cells[row, column] != null;

        /// <summary>True when some cell of the block (row, column)-(row2, column2) holds a sparkline.</summary>
        public bool IsAvailable(int row, int column, int row2, int column2)
        {
            // Returns at the first item, so the lazy enumeration goes no further.
            foreach (var item in EnumerateNonEmptyItems(row, column, row2, column2))
                return true;
            return false;
        }

        public void AddSparklineGroup(SparklineGroup group)
        {
            // A group already listed is not added again, but its sparklines are still written into
            // their cells. Whatever those cells held is overwritten.
            if (!groups.Contains(group)) groups.Add(group);
            foreach (var s in group) cells[s.Row, s.Column] = s;
        }

        /// <summary>Puts a group's changed sparklines in place (a group of another sheet is copied here).</summary>
        public void UpdateSparklineGroup(Worksheet sheet, SparklineGroup group)
        {
            AddSparklineGroup(group);
            // The notification is skipped when sheet or its WorkbookSet is null. The sparklines
            // are put in place either way.
            sheet?.WorkbookSet?.NotifyState(new UI.CellStateEventArgs { Sparkline = true });
        }

        internal void Put(Sparkline s)
        {
            var old = cells[s.Row, s.Column];
            // Takes any other sparkline in the cell out of its group first, so that no group keeps
            // a sparkline the matrix has dropped. Putting the same object again skips this step.
            if (old != null && old != s) old.Group?.Remove(old);
            cells[s.Row, s.Column] = s;
            // A sparkline with no group is stored in its cell, but no group is listed.
            if (s.Group != null && !groups.Contains(s.Group)) groups.Add(s.Group);
        }

        /// <summary>
        /// Clears only the cell. The sparkline stays in its group and the group stays listed.
        /// </summary>
        internal void Remove(int row, int column) => cells[row, column] = null;

        internal void RemoveGroup(SparklineGroup group)
        {
            // Clears a cell only while it still holds this group's sparkline, so a cell since
            // taken by another sparkline keeps it.
            foreach (var s in group) if (cells[s.Row, s.Column] == s) cells[s.Row, s.Column] = null;
            groups.Remove(group);
        }

        public void Clear()
        {
            cells.Clear();
            groups.Clear();
        }

        public void Clear(int row, int column) => Clear(row, column, row, column, true, true);

        /// <summary>Removes the sparklines of a block (groups left empty go too).</summary>
        public void Clear(int row, int column, int row2, int column2, bool removeEmptyGroups, bool notify)
        {
            // Iterates a snapshot because the loop writes null into the matrix it reads.
            foreach (var kv in new List<KeyValuePair<Reference, Sparkline>>(cells.Items()))
            {
                if (!new Reference(row, column, row2, column2).Contains(kv.Key.Row, kv.Key.Column)) continue;
                cells[kv.Key.Row, kv.Key.Column] = null;
                kv.Value.Group?.Remove(kv.Value);
            }
            // With removeEmptyGroups false, groups emptied here stay listed.
            if (removeEmptyGroups) groups.RemoveAll(g => g.Count == 0);
        }

        /// <summary>Moves the sparklines with cells inserted or deleted (those of deleted cells go, and groups left empty).</summary>
        internal void Move(CellMove move)
        {
            var all = new List<KeyValuePair<Reference, Sparkline>>(cells.Items());
            // All items are copied out and the matrix is emptied before re-inserting. This way a
            // sparkline moved onto a cell that another has not yet left cannot be overwritten
            // because of loop order.
            cells.Clear();
            foreach (var kv in all)
            {
                int r = kv.Key.Row, c = kv.Key.Column;
                // When Map returns false, the sparkline is taken out of its group and not put
                // back.
                if (move.Map(ref r, ref c))
                {
                    // Updates the sparkline's own Row and Column along with its key, since
                    // SaveState, Copy and the group code read s.Row and s.Column.
                    kv.Value.Row = r;
                    kv.Value.Column = c;
                    cells[r, c] = kv.Value;
                }
                else kv.Value.Group?.Remove(kv.Value);
            }
            // Unlike the block Clear, this always drops groups left empty.
            groups.RemoveAll(g => g.Count == 0);
        }

        /// <summary>Rewrites the cells the sparklines and their date axes read after rows or columns of <paramref name="target"/> moved.</summary>
        internal void AdjustData(Worksheet target, bool rows, int index, int count, bool delete, int bandStart, int bandEnd)
        {
            string Adjust(SparklineDataSource source)
            {
                // Parses relative to (0, 0). A formula that does not parse is returned unchanged.
                var re = source.Parse(source.Formula, 0, 0, null);
                if (re == null) return source.Formula;
                var e = ReferenceAdjuster.Adjust(re, source.Worksheet, target, 0, 0, 0, 0, rows, index, count, delete, bandStart, bandEnd);
                // Writes the adjusted references back in the workbook's current reference style.
                return source.Worksheet.UnparseFormula(e, 0, 0, source.Worksheet.Workbook.FormulaEngine.IsA1Reference);
            }
            foreach (var g in groups)
            {
                // For each listed group, adjusts every sparkline's data formula, then the group's
                // date range.
                foreach (var s in g) s.DataRange.Formula = Adjust(s.DataRange);
                g.DateRange.Formula = Adjust(g.DateRange);
            }
        }

        /// <summary>The groups with their sparklines, cells and data, to put back with <see cref="RestoreState"/>.</summary>
        internal object SaveState()
        {
            // Keeps the objects themselves along with their row, column and formulas, because Move
            // and AdjustData change those fields in place on the same objects.
            var saved = new List<Tuple<SparklineGroup, string, List<object[]>>>();
            foreach (var g in groups)
            {
                var items = new List<object[]>();
                foreach (var s in g) items.Add(new object[] { s, s.Row, s.Column, s.DataRange.Formula });
                saved.Add(Tuple.Create(g, g.DateRange.Formula, items));
            }
            return saved;
        }

        internal void RestoreState(object state)
        {
            // Empties both stores first, so sparklines and groups added since the save are gone.
            cells.Clear();
            groups.Clear();
            foreach (var g in (List<Tuple<SparklineGroup, string, List<object[]>>>)state)
            {
                // Empties each group and refills it from its saved list, dropping sparklines added
                // to it later.
                g.Item1.RemoveAll();
                g.Item1.DateRange.Formula = g.Item2;
                foreach (var item in g.Item3)
                {
                    var s = (Sparkline)item[0];
                    s.Row = (int)item[1];
                    s.Column = (int)item[2];
                    s.DataRange.Formula = (string)item[3];
                    g.Item1.Restore(s);
                }
                // Lists the group and writes each restored sparkline into its cell.
                AddSparklineGroup(g.Item1);
            }
        }

        public int NextNonEmptyRow(int row) => cells.NextNonEmptyRow(row);

        /// <summary>The last row before <paramref name="row"/> holding a sparkline (with -1, the last of all), or -1.</summary>
        public int PreviousNonEmptyRow(int row)
        {
            int found = -1;
            foreach (var item in cells.Items())
                if ((row < 0 || item.Key.Row < row) && item.Key.Row > found) found = item.Key.Row;
            return found;
        }

        /// <summary>The last column holding a sparkline, or -1.</summary>
        public int LastNonEmptyColumn()
        {
            int found = -1;
            foreach (var item in cells.Items())
                if (item.Key.Column > found) found = item.Key.Column;
            return found;
        }

        public int NextNonEmptyColumnInRow(int row, int column) => cells.NextNonEmptyColumnInRow(row, column);

        /// <summary>Copies the sparklines of a block to (toRow, toColumn) of <paramref name="target"/>.</summary>
        public void Copy(int row, int column, SparklineStorage target, int toRow, int toColumn, int rowCount, int columnCount)
        {
            foreach (var kv in new List<KeyValuePair<Reference, Sparkline>>(cells.Items()))
            {
                // Offsets into the source block. For example, copying a 3 x 2 block from (10, 2),
                // a sparkline at (11, 3) gets r = 1, c = 1 and lands at (toRow + 1, toColumn + 1).
                int r = kv.Key.Row - row, c = kv.Key.Column - column;
                if (r < 0 || c < 0 || r >= rowCount || c >= columnCount) continue;
                var group = kv.Value.Group;
                // Within one sheet, the copy joins the sparkline's own group. For another sheet,
                // each copied sparkline gets a new group with the same type and a cloned setting.
                if (target.Worksheet != Worksheet)
                {
                    group = new SparklineGroup(target.Worksheet) { Type = group.Type, Setting = group.Setting.Clone() };
                    var dates = kv.Value.Group.DateRange.Parse(kv.Value.Group.DateRange.Formula, 0, 0, null);
                    // Adds the source sheet's name to a date reference that has none, so the new
                    // group still reads its dates from the source sheet. A formula that does not
                    // parse is kept as it is.
                    group.ModifyDateRange(dates == null ? kv.Value.Group.DateRange.Formula : Worksheet.UnparseFormula(new GrapeCity.CalcEngine.ReferenceExpression(dates.Reference, dates.SheetName ?? Worksheet.Name), 0, 0, Worksheet.Workbook.FormulaEngine.IsA1Reference));
                    target.AddSparklineGroup(group);
                }
                // Gets the data formula for the new cell from the old and new positions.
                group.Add(toRow + r, toColumn + c, kv.Value.DataRange.MovedFormula(kv.Key.Row, kv.Key.Column, toRow + r, toColumn + c));
            }
        }

        public void Move(int row, int column, SparklineStorage target, int toRow, int toColumn, int rowCount, int columnCount)
        {
            // Copies first, then clears the source block without notifying and drops any groups
            // left empty.
            Copy(row, column, target, toRow, toColumn, rowCount, columnCount);
            Clear(row, column, row + rowCount - 1, column + columnCount - 1, true, false);
        }
    }
}
