namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>What inserting and deleting cells of the selection asks of a sheet (shared by the insert and delete commands).</summary>
    internal static class InsertDeleteRules
    {
        internal static bool Check(Worksheet worksheet, out string reason, out Reference block)
        {
            reason = null;
            block = Reference.Empty;
            if (worksheet == null || worksheet.View.SelectionCount == 0) return false;
            if (worksheet.IsProtected)
            {
                reason = "The cell or chart is on a protected sheet.";
                return false;
            }
            if (worksheet.View.SelectionCount > 1)
            {
                reason = "This command cannot be used on multiple selections.";
                return false;
            }
            block = Whole(worksheet, worksheet.View.GetSelection(0));
            return true;
        }

        /// <summary>The block with whole-row or whole-column parts (-1) made concrete.</summary>
        internal static Reference Whole(Worksheet worksheet, Reference r)
        {
            int row = r.Row < 0 ? 0 : r.Row, column = r.Column < 0 ? 0 : r.Column;
            int row2 = r.Row < 0 ? worksheet.RowCount - 1 : r.Row2, column2 = r.Column < 0 ? worksheet.ColumnCount - 1 : r.Column2;
            return new Reference(row, column, row2, column2);
        }

        /// <summary>Moves the cells of a block as <see cref="Worksheet.ShiftCells"/> does; when the sheet refuses, <paramref name="result"/> fails with the reason.</summary>
        internal static bool ShiftCells(Worksheet worksheet, Reference block, bool vertical, bool delete, ref CommandResult result)
        {
            var done = worksheet.ShiftCells(block, vertical, delete);
            if (done.Success) return true;
            result = CommandResult.Failed;
            result.CustomData = done.Details;
            return false;
        }

        internal static bool IsWholeRows(Worksheet worksheet, Reference b) => b.Column == 0 && b.Column2 >= worksheet.ColumnCount - 1;

        internal static bool IsWholeColumns(Worksheet worksheet, Reference b) => b.Row == 0 && b.Row2 >= worksheet.RowCount - 1;
    }
}
