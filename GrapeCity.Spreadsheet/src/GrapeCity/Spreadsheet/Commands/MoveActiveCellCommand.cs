/*
 * Moves the active cell one step in a Direction. SaveUndoState records the active cell, the
 * selections and the active selection index. ExecuteCore works out the new cell and either moves
 * inside the active block or makes the new cell the selection. Undo restores the saved selections
 * and then the active cell. With skipHidden set, stepping repeats until the cell lies in a visible
 * row and a visible column.
 */
using System;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Moves the active cell one cell (Enter, Tab and the arrow keys): inside a selection of more than one cell it
    /// stays in the active block, wrapping at its edges; elsewhere it selects the new cell alone. Undo puts the
    /// active cell and the selection back.
    /// </summary>
    public class MoveActiveCellCommand : Command
    {
        private readonly Direction direction;
        private readonly bool withinSelection;
        private readonly bool skipHidden;
        private int oldRow, oldColumn, oldActive;
        private Reference[] oldSelections;

        public MoveActiveCellCommand(Worksheet worksheet, Direction direction, bool withinSelection, bool skipHidden)
            : base(worksheet)
        {
            this.direction = direction;
            this.withinSelection = withinSelection;
            this.skipHidden = skipHidden;
        }

        public override bool StopClipboardCopying => false;

        public override void SaveUndoState()
        {
            var view = Worksheet.View;
            view.GetActiveCell(out oldRow, out oldColumn);
            oldSelections = view.GetSelections(false);
            oldActive = view.ActiveCellIndex;
        }

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            var view = Worksheet.View;
            var layout = Worksheet.LayoutManager;
            view.GetActiveCell(out int row, out int column);
            var block = view.ActiveSelection;
            // Stays inside the block only when asked to, when the active selection spans more than
            // one cell, and when it contains the active cell; otherwise the move is clamped to the
            // sheet.
            bool inBlock = withinSelection && (block.RowCount > 1 || block.ColumnCount > 1) && block.Contains(row, column);
            bool down = (direction & (Direction.Down | Direction.Up)) != 0 && (direction & (Direction.Forward | Direction.Backward)) == 0;
            int step = (direction & (Direction.Up | Direction.Left | Direction.Backward)) != 0 ? -1 : 1;
            // Up and Left, and Backward, step by -1. For example, Forward alone gives step 1 and a
            // column move. Forward combined with Down also moves by column, because down is then
            // false and byRow is cleared below.
            bool byRow = down || (direction & (Direction.Up | Direction.Down)) != 0;
            if ((direction & (Direction.Left | Direction.Right | Direction.Forward | Direction.Backward)) != 0 && !down) byRow = false;
            int guard = 0;
            do
            {
                int prevRow = row, prevColumn = column;
                if (inBlock)
                {
                    if (byRow)
                    {
                        row += step;
                        // Past the block's bottom edge the cell wraps to the top of the next
                        // column, and past the last column back to the first. For example, in rows
                        // 2-4 and columns 1-2, moving down from (4,1) gives (2,2), and from (4,2)
                        // gives (2,1).
                        if (row > block.Row2) { row = block.Row; column = column + 1 > block.Column2 ? block.Column : column + 1; }
                        else if (row < block.Row) { row = block.Row2; column = column - 1 < block.Column ? block.Column2 : column - 1; }
                    }
                    else
                    {
                        column += step;
                        if (column > block.Column2) { column = block.Column; row = row + 1 > block.Row2 ? block.Row : row + 1; }
                        else if (column < block.Column) { column = block.Column2; row = row - 1 < block.Row ? block.Row2 : row - 1; }
                    }
                }
                else if (byRow) row = Math.Max(0, Math.Min(Worksheet.RowCount - 1, row + step));
                else column = Math.Max(0, Math.Min(Worksheet.ColumnCount - 1, column + step));
                // Stops when the cell did not move, which happens at a sheet edge outside a block,
                // so hidden edge cells cannot loop forever. The guard caps the loop at 100000
                // steps when every cell the move reaches is hidden. Either way the cell may end up
                // hidden.
                if (row == prevRow && column == prevColumn) break;
            }
            while (skipHidden && (!layout.IsRowVisible(row) || !layout.IsColumnVisible(column)) && ++guard < 100000);
            if (inBlock) view.SetActive(row, column);
            else view.SetActiveCell(row, column, false, true);
            result.ActiveCell = new CalcEngine.CellReference(row, column);
            // The UI is told only for UI actions; Undo notifies according to its notify argument
            // instead.
            if (IsUIAction) Worksheet.WorkbookSet?.UIManager?.NotifyActiveCellChanged(Worksheet, row, column);
        }

        public override CommandResult Undo(bool notify = true)
        {
            if (oldSelections == null) return CommandResult.Failed;
            var view = Worksheet.View;
            // The saved active cell is set after the selections are restored, so it ends where it
            // was.
            view.RestoreSelections(oldSelections, oldActive);
            view.SetActive(oldRow, oldColumn);
            if (notify) Worksheet.WorkbookSet?.UIManager?.NotifyActiveCellChanged(Worksheet, oldRow, oldColumn);
            var result = CommandResult.Succeed;
            result.Worksheet = Worksheet;
            return result;
        }
    }
}
