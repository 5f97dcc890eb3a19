using System;
using GrapeCity.Core;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Inserts cells at the selection, moving the cells there down or to the right (or whole rows or columns), and fills them
    /// with the copied (or cut) cells when asked; without a direction it asks through <see cref="QueryData"/>. Undone by
    /// putting back the cells of the workbook.
    /// </summary>
    public class ClipboardInsertCommand : Command
    {
        private InsertShiftDirection? direction;
        private readonly Worksheet source;
        private readonly int sourceRow, sourceColumn;
        private readonly ManipulationOptions options;
        private readonly bool cut, paste;
        private WorkbookCellsSnapshot snapshot, sourceSnapshot;

        private ClipboardInsertCommand(Worksheet target, InsertShiftDirection? direction, Worksheet source, int sourceRow, int sourceColumn,
            ManipulationOptions options, bool cut, bool paste) : base(target)
        {
            this.direction = direction;
            this.source = source;
            this.sourceRow = sourceRow;
            this.sourceColumn = sourceColumn;
            this.options = options;
            this.cut = cut;
            this.paste = paste;
        }

        /// <summary>Asks for the direction when the command has none (the handler sets <see cref="ReturnEventArgs{T}.Result"/>; null cancels).</summary>
        public event EventHandler<ReturnEventArgs<InsertShiftDirection?>> QueryData;

        /// <summary>The sheet cells are inserted into.</summary>
        public Worksheet TargetWorksheet => Worksheet;

        /// <summary>Inserts whole rows over the selected rows.</summary>
        public static ClipboardInsertCommand InsertRows(Worksheet worksheet)
            => new ClipboardInsertCommand(worksheet, InsertShiftDirection.EntireRow, worksheet, 0, 0, ManipulationOptions.All, false, false);

        /// <summary>Inserts whole columns over the selected columns.</summary>
        public static ClipboardInsertCommand InsertColumns(Worksheet worksheet)
            => new ClipboardInsertCommand(worksheet, InsertShiftDirection.EntireColumn, worksheet, 0, 0, ManipulationOptions.All, false, false);

        /// <summary>
        /// Inserts cells the size of the selection of <paramref name="target"/>; when <paramref name="paste"/>, fills them with the cells of
        /// <paramref name="source"/> from (<paramref name="sourceRow"/>, <paramref name="sourceColumn"/>), emptied afterwards when <paramref name="cut"/>.
        /// </summary>
        public static ClipboardInsertCommand InsertCells(Worksheet source, int sourceRow, int sourceColumn, Worksheet target, ManipulationOptions options,
            bool cut, InsertShiftDirection direction, bool paste)
            => new ClipboardInsertCommand(target, direction, source, sourceRow, sourceColumn, options, cut, paste);

        /// <summary>Inserts empty cells at the selection, asking the direction through <paramref name="queryData"/>.</summary>
        public static ClipboardInsertCommand InsertCells(Worksheet worksheet, EventHandler<ReturnEventArgs<InsertShiftDirection?>> queryData)
        {
            var command = new ClipboardInsertCommand(worksheet, null, worksheet, 0, 0, ManipulationOptions.All, false, false);
            if (queryData != null) command.QueryData += queryData;
            return command;
        }

        /// <summary>
        /// True when cells can be inserted at the selection: one block, of an unprotected sheet or of one whose protection lets its whole rows (columns) be inserted; whole rows or columns set
        /// <paramref name="direction"/> to <see cref="InsertShiftDirection.EntireRow"/> or <see cref="InsertShiftDirection.EntireColumn"/>.
        /// </summary>
        public static bool CanExecute(Worksheet worksheet, out string reason, ref InsertShiftDirection? direction)
        {
            bool ok = InsertDeleteRules.Check(worksheet, true, WholeRows(direction), out reason, out Reference block);
            if (ok && direction == null)
            {
                if (InsertDeleteRules.IsWholeRows(worksheet, block)) direction = InsertShiftDirection.EntireRow;
                else if (InsertDeleteRules.IsWholeColumns(worksheet, block)) direction = InsertShiftDirection.EntireColumn;
            }
            return ok;
        }

        protected override CommandResult BeforeExecute(bool preCheck)
        {
            if (Worksheet == null || Worksheet.View.SelectionCount == 0) return CommandResult.Failed;
            if (direction == null && !preCheck)
            {
                var e = new ReturnEventArgs<InsertShiftDirection?>();
                QueryData?.Invoke(this, e);
                direction = e.Result;
            }
            return direction == null ? (preCheck && !Worksheet.IsProtected ? CommandResult.Succeed : CommandResult.Failed)
                : InsertDeleteRules.Allows(Worksheet, true, WholeRows(direction)) ? CommandResult.Succeed : CommandResult.Failed;
        }

        /// <summary>True for whole rows, false for whole columns, null for cells shifted (or no direction yet).</summary>
        private static bool? WholeRows(InsertShiftDirection? direction)
            => direction == InsertShiftDirection.EntireRow ? true : direction == InsertShiftDirection.EntireColumn ? false : (bool?)null;

        private Reference Block() => InsertDeleteRules.Whole(Worksheet, Worksheet.View.GetSelection(Worksheet.View.SelectionCount - 1));

        public override void SaveUndoState()
        {
            var b = Block();
            snapshot = new WorkbookCellsSnapshot(Worksheet, b.RowCount, b.ColumnCount);
            if (paste && cut && source != null && source.Workbook != Worksheet.Workbook) sourceSnapshot = new WorkbookCellsSnapshot(source, 0, 0);
        }

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            var b = Block();
            bool vertical = direction == InsertShiftDirection.Down || direction == InsertShiftDirection.EntireRow;
            switch (direction.Value)
            {
                case InsertShiftDirection.EntireRow: Worksheet.InsertRows(b.Row, b.RowCount); break;
                case InsertShiftDirection.EntireColumn: Worksheet.InsertColumns(b.Column, b.ColumnCount); break;
                default:
                    if (!InsertDeleteRules.ShiftCells(Worksheet, b, vertical, false, ref result)) return;
                    break;
            }
            if (paste && source != null)
            {
                // The source moved with the insert when it lay in the moved cells of the same sheet.
                int row = sourceRow, column = sourceColumn;
                if (source == Worksheet)
                {
                    bool whole = direction == InsertShiftDirection.EntireRow || direction == InsertShiftDirection.EntireColumn;
                    if (vertical && row >= b.Row && (whole || (column >= b.Column && column + b.ColumnCount - 1 <= b.Column2))) row += b.RowCount;
                    else if (!vertical && column >= b.Column && (whole || (row >= b.Row && row + b.RowCount - 1 <= b.Row2))) column += b.ColumnCount;
                }
                source.Copy(row, column, b.Row, b.Column, b.RowCount, b.ColumnCount, options, Worksheet);
                if (cut) source.Clear(row, column, b.RowCount, b.ColumnCount, options);
            }
            result.Worksheet = Worksheet;
            Worksheet.WorkbookSet?.UIManager?.NotifyInvalidate(Worksheet.Workbook, UI.ActionCategory.Value);
        }

        public override CommandResult Undo(bool notify = true)
        {
            if (snapshot == null) return CommandResult.Failed;
            snapshot.Restore();
            sourceSnapshot?.Restore();
            Worksheet.Workbook.Invalidate();
            if (notify) Worksheet.WorkbookSet?.UIManager?.NotifyInvalidate(Worksheet.Workbook, UI.ActionCategory.Value);
            var result = CommandResult.Succeed;
            result.Worksheet = Worksheet;
            return result;
        }
    }
}
