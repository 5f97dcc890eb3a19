using System;
using GrapeCity.Core;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Deletes the selected cells (or given blocks), moving the cells below up or those on the right to the left, or deletes
    /// their whole rows or columns; without a direction it asks through <see cref="QueryData"/>. Undone by putting back the
    /// cells of the workbook.
    /// </summary>
    public class DeleteCellsRangeCommand : Command
    {
        private DeleteShiftDirection? direction;
        private readonly Reference[] ranges;
        private WorkbookCellsSnapshot snapshot;

        private DeleteCellsRangeCommand(Worksheet worksheet, DeleteShiftDirection? direction, Reference[] ranges) : base(worksheet)
        {
            this.direction = direction;
            this.ranges = ranges;
        }

        /// <summary>Asks for the direction when the command has none (the handler sets <see cref="ReturnEventArgs{T}.Result"/>; null cancels).</summary>
        public event EventHandler<ReturnEventArgs<DeleteShiftDirection?>> QueryData;

        public static DeleteCellsRangeCommand Create(Worksheet worksheet, DeleteShiftDirection direction) => new DeleteCellsRangeCommand(worksheet, direction, null);

        public static DeleteCellsRangeCommand Create(Worksheet worksheet, DeleteShiftDirection direction, int row, int column, int row2, int column2)
            => new DeleteCellsRangeCommand(worksheet, direction, new[] { new Reference(row, column, row2, column2) });

        /// <summary>The command over <paramref name="ranges"/> (null: the selection) asking the direction through <paramref name="queryData"/>.</summary>
        public static DeleteCellsRangeCommand Create(IWorksheet worksheet, EventHandler<ReturnEventArgs<DeleteShiftDirection?>> queryData, Reference[] ranges)
        {
            var command = new DeleteCellsRangeCommand((Worksheet)worksheet, null, ranges);
            if (queryData != null) command.QueryData += queryData;
            return command;
        }

        /// <summary>
        /// True when the selection can be deleted: one block, of an unprotected sheet or of one whose protection lets its whole rows (columns) be deleted; whole rows or columns set
        /// <paramref name="direction"/> to <see cref="DeleteShiftDirection.EntireRow"/> or <see cref="DeleteShiftDirection.EntireColumn"/>.
        /// </summary>
        public static bool CanExecute(Worksheet worksheet, out string reason, ref DeleteShiftDirection? direction)
        {
            bool ok = InsertDeleteRules.Check(worksheet, false, WholeRows(direction), out reason, out Reference block);
            if (ok && direction == null)
            {
                if (InsertDeleteRules.IsWholeRows(worksheet, block)) direction = DeleteShiftDirection.EntireRow;
                else if (InsertDeleteRules.IsWholeColumns(worksheet, block)) direction = DeleteShiftDirection.EntireColumn;
            }
            return ok;
        }

        private Reference[] Blocks() => ranges ?? Worksheet.View.GetSelections(true);

        protected override CommandResult BeforeExecute(bool preCheck)
        {
            if (Worksheet == null) return CommandResult.Failed;
            var blocks = Blocks();
            if (blocks == null || blocks.Length != 1) return CommandResult.Failed;
            if (direction == null && !preCheck)
            {
                var e = new ReturnEventArgs<DeleteShiftDirection?>();
                QueryData?.Invoke(this, e);
                direction = e.Result;
            }
            return direction == null ? (preCheck && !Worksheet.IsProtected ? CommandResult.Succeed : CommandResult.Failed)
                : InsertDeleteRules.Allows(Worksheet, false, WholeRows(direction)) ? CommandResult.Succeed : CommandResult.Failed;
        }

        /// <summary>True for whole rows, false for whole columns, null for cells shifted (or no direction yet).</summary>
        private static bool? WholeRows(DeleteShiftDirection? direction)
            => direction == DeleteShiftDirection.EntireRow ? true : direction == DeleteShiftDirection.EntireColumn ? false : (bool?)null;

        public override void SaveUndoState() => snapshot = new WorkbookCellsSnapshot(Worksheet, 0, 0);

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            var b = InsertDeleteRules.Whole(Worksheet, Blocks()[0]);
            switch (direction.Value)
            {
                case DeleteShiftDirection.EntireRow: Worksheet.DeleteRows(b.Row, b.RowCount); break;
                case DeleteShiftDirection.EntireColumn: Worksheet.DeleteColumns(b.Column, b.ColumnCount); break;
                default:
                    if (!InsertDeleteRules.ShiftCells(Worksheet, b, direction.Value == DeleteShiftDirection.ShiftUp, true, ref result)) return;
                    break;
            }
            result.Worksheet = Worksheet;
            Worksheet.WorkbookSet?.UIManager?.NotifyInvalidate(Worksheet.Workbook, UI.ActionCategory.Value);
        }

        public override CommandResult Undo(bool notify = true)
        {
            if (snapshot == null) return CommandResult.Failed;
            snapshot.Restore();
            Worksheet.Workbook.Invalidate();
            if (notify) Worksheet.WorkbookSet?.UIManager?.NotifyInvalidate(Worksheet.Workbook, UI.ActionCategory.Value);
            var result = CommandResult.Succeed;
            result.Worksheet = Worksheet;
            return result;
        }
    }
}
