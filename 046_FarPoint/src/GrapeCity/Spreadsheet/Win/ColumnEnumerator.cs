namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// Walks, top to bottom, the cells of one column of a worksheet between two rows that hold a value
    /// or a formula (the rows whose header text is to be measured, for instance).
    /// </summary>
    public sealed class ColumnEnumerator
    {
        private readonly Worksheet sheet;
        private readonly int row2;
        private readonly int column;
        private int next;

        public ColumnEnumerator(Worksheet sheet, int row, int row2, int column)
        {
            this.sheet = sheet;
            this.row2 = row2;
            this.column = column;
            next = row;
        }

        /// <summary>The row of the current cell; -1 before the first MoveNext.</summary>
        public int RowIndex { get; private set; } = -1;

        /// <summary>Moves to the next cell with contents; false when there is none up to the last row.</summary>
        public bool MoveNext()
        {
            for (int row = next; sheet != null && row <= row2; row++)
            {
                if (sheet.GetValue(row, column) != null || sheet.GetFormula(row, column) != null)
                {
                    RowIndex = row;
                    next = row + 1;
                    return true;
                }
            }
            next = row2 + 1;
            return false;
        }
    }
}
