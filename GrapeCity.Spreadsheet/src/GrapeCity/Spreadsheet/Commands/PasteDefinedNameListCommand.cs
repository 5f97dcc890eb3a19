using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Writes the list of names a sheet can use into a block: each name in the first column, what it refers to (as text) in
    /// the second, one name a row, as many as the block has rows. Undone by putting back the block.
    /// </summary>
    public class PasteDefinedNameListCommand : Command
    {
        private readonly int row, column, rowCount, columnCount;
        private CellsSnapshot snapshot;

        public PasteDefinedNameListCommand(Worksheet worksheet, int row, int column, int rowCount, int columnCount) : base(worksheet)
        {
            this.row = row;
            this.column = column;
            this.rowCount = rowCount;
            this.columnCount = columnCount;
        }

        protected override CommandResult BeforeExecute(bool preCheck)
            => Worksheet != null && rowCount > 0 && columnCount > 0 && row >= 0 && column >= 0
               && row + rowCount <= Worksheet.RowCount && column + columnCount <= Worksheet.ColumnCount
                ? CommandResult.Succeed : CommandResult.Failed;

        public override void SaveUndoState()
            => snapshot = new CellsSnapshot(Worksheet, new[] { new Reference(row, column, row + rowCount - 1, column + columnCount - 1) });

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            var names = UI.UIHelper.GetPastingNameList(Worksheet, FilterOptions.Default, true) ?? new IName[0];
            for (int i = 0; i < names.Length && i < rowCount; i++)
            {
                Worksheet.SetValue(row + i, column, names[i].Name);
                if (columnCount > 1) Worksheet.SetValue(row + i, column + 1, names[i].RefersTo);
            }
            result.Worksheet = Worksheet;
            Worksheet.WorkbookSet?.UIManager?.NotifyInvalidate(Worksheet.Workbook, UI.ActionCategory.Value);
        }

        public override CommandResult Undo(bool notify = true)
        {
            if (snapshot == null) return CommandResult.Failed;
            snapshot.Restore();
            var result = CommandResult.Succeed;
            result.Worksheet = Worksheet;
            return result;
        }
    }
}
