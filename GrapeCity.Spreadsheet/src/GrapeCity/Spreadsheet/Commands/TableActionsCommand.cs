using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Changes to a table that can be undone: turning its header, totals, stripes, first/last column and filter buttons on or
    /// off, resizing it, inserting and deleting its rows and columns, converting it to a plain range, creating one.
    /// Undo puts the table's settings and cells back.
    /// </summary>
    public class TableActionsCommand : Command
    {
        private Table table;
        private readonly Action<Table> change;
        private readonly Func<Table> create;
        private object saved, shift;
        private CellsSnapshot cells;
        private bool removed;
        private bool headerRowInserted;

        private TableActionsCommand(Table table, Action<Table> change)
            : base(table?.GetWorksheet())
        {
            this.table = table;
            this.change = change;
        }

        private TableActionsCommand(Worksheet worksheet, Func<Table> create)
            : base(worksheet)
        {
            this.create = create;
        }

        /// <summary>Turns a part of the table's look on or off.</summary>
        public TableActionsCommand(Table table, TableActions action, bool value)
            : this(table, t => Apply(t, action, value))
        {
        }

        /// <summary>Converts the table to a plain range (its cells and formats stay).</summary>
        public TableActionsCommand(Table table)
            : this(table, (Action<Table>)null)
        {
            removed = true;
        }

        /// <summary>Resizes the table to <paramref name="range"/> (same header row).</summary>
        public TableActionsCommand(Table table, Reference range)
            : this(table, t => t.Resize(range))
        {
        }

        /// <summary>Resizes the table to columns <paramref name="column"/>..<paramref name="column2"/> and <paramref name="rowCount"/> rows.</summary>
        public TableActionsCommand(Table table, int column, int column2, int rowCount)
            : this(table, t => t.Resize(new Reference(t.Location.Row, column, t.Location.Row + rowCount - 1, column2)))
        {
        }

        public Table Table => table;

        private static void Apply(Table t, TableActions action, bool value)
        {
            switch (action)
            {
                case TableActions.HeaderRowVisibility: if (t.ShowHeaders != value) t.ToggleHeaders(); break;
                case TableActions.TotalRowVisibility: t.ShowTotals = value; break;
                case TableActions.BandedRowsVisibility: t.ShowTableStyleRowStripes = value; break;
                case TableActions.BandedColumnsVisibility: t.ShowTableStyleColumnStripes = value; break;
                case TableActions.FirstColumnVisibility: t.ShowTableStyleFirstColumn = value; break;
                case TableActions.LastColumnVisibility: t.ShowTableStyleLastColumn = value; break;
                case TableActions.FilterButtonVisibility: t.ShowAutoFilterDropDown = value; t.ShowAutoFilter = value; break;
            }
        }

        public static TableActionsCommand ToggleTotalRow(Table table) => new TableActionsCommand(table, t => t.ShowTotals = !t.ShowTotals);

        /// <summary>Inserts rows: <paramref name="counts"/>[i] rows before data row <paramref name="indexes"/>[i] (0-based, the data row count appends).</summary>
        public static TableActionsCommand InsertRows(Table table, int[] indexes, int[] counts)
            => new TableActionsCommand(table, t =>
            {
                for (int i = indexes.Length - 1; i >= 0; i--) t.InsertRows(indexes[i], counts[i]).ThrowIfFailed();
            });

        public static TableActionsCommand DeleteRows(Table table, int[] indexes, int[] counts)
            => new TableActionsCommand(table, t =>
            {
                // From the last block up, so the earlier indexes stay right.
                var order = new List<int>();
                for (int i = 0; i < indexes.Length; i++) order.Add(i);
                order.Sort((a, b) => indexes[b].CompareTo(indexes[a]));
                foreach (int i in order) t.RemoveRows(indexes[i], counts[i]).ThrowIfFailed();
            });

        public static TableActionsCommand InsertColumns(Table table, int index, int count) => new TableActionsCommand(table, t => t.InsertColumns(index, count).ThrowIfFailed());

        public static TableActionsCommand DeleteColumns(Table table, int index, int count) => new TableActionsCommand(table, t => t.RemoveColumns(index, count).ThrowIfFailed());

        /// <summary>
        /// Makes a table over <paramref name="range"/> with a table style: its first row is the header when
        /// <paramref name="header"/> is Yes, else the data moves one row down (in its columns) for a new header row.
        /// </summary>
        public static TableActionsCommand Create(Worksheet worksheet, Reference range, YesNoGuess header, string styleName, bool isReadOnly)
        {
            TableActionsCommand command = null;
            command = new TableActionsCommand(worksheet, () =>
            {
                int rows = range.RowCount;
                if (header != YesNoGuess.Yes)
                {
                    Table.InsertHeaderRow(worksheet, range.Row, range.Column, range.Column2);
                    command.headerRowInserted = true;
                    rows++;
                }
                var t = worksheet.Tables.Add(range.Row, range.Column, rows, range.ColumnCount, true);
                if (!string.IsNullOrEmpty(styleName)) t.ApplyTableStyle(styleName);
                return t;
            });
            return command;
        }

        private Reference Area()
        {
            var l = table.Location;
            var sheet = table.GetWorksheet();
            return new Reference(Math.Max(0, l.Row - 1), l.Column, Math.Min(sheet.RowCount - 1, l.Row2 + 1000), Math.Min(sheet.ColumnCount - 1, l.Column2 + 100));
        }

        public override void SaveUndoState()
        {
            if (create != null) return;
            if (table == null) return;
            saved = table.SaveState();
            // Showing the headers moves the tables and shapes below in the table's columns too.
            shift = table.GetWorksheet().SaveShiftState();
            cells = new CellsSnapshot(table.GetWorksheet(), new[] { Area() });
        }

        protected override CommandResult BeforeExecute(bool preCheck) => table == null && create == null ? CommandResult.Failed : CommandResult.Succeed;

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            try
            {
                if (create != null) table = create();
                else if (removed) table.GetWorksheet().Tables.Remove(table);
                else change(table);
            }
            catch (Exception e) when (e is InvalidOperationException || e is ArgumentException)
            {
                result.Success = false;
                return;
            }
            result.Worksheet = table.GetWorksheet();
            var l = table.Location;
            table.GetWorksheet().WorkbookSet?.UIManager?.NotifyDataChanged(table.GetWorksheet(), l.Row, l.Column, l.Row2, l.Column2, UI.ActionCategory.Value);
        }

        public override CommandResult Undo(bool notify = true)
        {
            if (table == null) return CommandResult.Failed;
            var sheet = table.GetWorksheet();
            if (create != null)
            {
                sheet.Tables.Remove(table);
                // The header row made for data without one goes, the data moving back up.
                if (headerRowInserted) sheet.ShiftCells(new Reference(table.Location.Row, table.Location.Column, table.Location.Row, table.Location.Column2), true, true);
                headerRowInserted = false;
            }
            else
            {
                if (saved == null) return CommandResult.Failed;
                cells.Restore();
                sheet.RestoreShiftState(shift);
                if (removed) sheet.Tables.Restore(table);
                table.RestoreState(saved);
            }
            if (notify) sheet.WorkbookSet?.UIManager?.NotifyInvalidate(sheet.Workbook, UI.ActionCategory.Value);
            var result = CommandResult.Succeed;
            result.Worksheet = sheet;
            return result;
        }
    }
}
