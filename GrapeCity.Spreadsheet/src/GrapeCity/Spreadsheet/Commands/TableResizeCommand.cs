/*
 * Resizes a table to a new block, and undo resizes it back to its old one. SaveUndoState must run
 * before ExecuteCore so that oldBlock still holds the location from before the change. Both
 * directions notify the UI over the new block with the Table category.
 */
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>Gives a table a new block (a table growing over a cell typed next to it); undo gives it back its old one.</summary>
    public class TableResizeCommand : Command
    {
        private readonly Table table;
        private readonly Reference block;
        private Reference oldBlock;

        public TableResizeCommand(Worksheet worksheet, Table table, Reference block)
            : base(worksheet)
        {
            this.table = table;
            this.block = block;
        }

        /// <summary>
        /// This must run before ExecuteCore, because Resize changes Location. Reading it afterwards
        /// would capture the new block instead of the old one.
        /// </summary>
        public override void SaveUndoState() => oldBlock = table.Location;

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            table.Resize(block);
            NotifyChanged(block.Row, block.Column, block.Row2, block.Column2, ActionCategory.Table);
            result.ActionCategory = ActionCategory.Table;
        }

        public override CommandResult Undo(bool notify = true)
        {
            table.Resize(oldBlock);
            // The notification covers the block from execution, not oldBlock. Only the UI refresh
            // is skipped when notify is false.
            if (notify) NotifyChanged(block.Row, block.Column, block.Row2, block.Column2, ActionCategory.Table);
            var result = CommandResult.Succeed;
            result.Worksheet = Worksheet;
            return result;
        }
    }
}
