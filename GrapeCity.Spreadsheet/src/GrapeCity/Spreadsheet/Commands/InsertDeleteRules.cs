namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>What inserting and deleting cells of the selection asks of a sheet (shared by the insert and delete commands).</summary>
    internal static class InsertDeleteRules
    {
        /// <summary>
        /// True when the selection is one block and the sheet's protection (if any) lets it be inserted (deleted): only whole
        /// rows or columns (<paramref name="rows"/> true or false; null: decided by the block), and only where the protection
        /// leaves their insert (delete) unlocked.
        /// </summary>
        internal static bool Check(Worksheet worksheet, bool insert, bool? rows, out string reason, out Reference block)
        {
            reason = null;
            block = Reference.Empty;
            if (worksheet == null || worksheet.View.SelectionCount == 0) return false;
            var first = Whole(worksheet, worksheet.View.GetSelection(0));
            if (!Allows(worksheet, insert, rows ?? (IsWholeRows(worksheet, first) ? true : IsWholeColumns(worksheet, first) ? false : (bool?)null)))
            {
                reason = "The cell or chart is on a protected sheet.";
                return false;
            }
            if (worksheet.View.SelectionCount > 1)
            {
                reason = "This command cannot be used on multiple selections.";
                return false;
            }
            block = first;
            return true;
        }

        /// <summary>
        /// True when the sheet is unprotected, or its protection lets whole rows (<paramref name="rows"/> true) or columns (false)
        /// be inserted (deleted); shifting cells (null) a protected sheet never lets.
        /// </summary>
        internal static bool Allows(Worksheet worksheet, bool insert, bool? rows)
        {
            if (!worksheet.IsProtected) return true;
            if (rows == null) return false;
            var locked = insert ? (rows.Value ? WorksheetLocks.InsertRows : WorksheetLocks.InsertColumns) : (rows.Value ? WorksheetLocks.DeleteRows : WorksheetLocks.DeleteColumns);
            return (worksheet.Locks & locked) == 0;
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
