namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// A cursor over the cells of a sparse store (values, notes, spans, styles...) that steps only
    /// through the cells holding something, row by row and column by column within a row.
    /// </summary>
    internal interface ICursorPosition
    {
        /// <summary>
        /// The row the cursor is on; -1 before the first row and after the last.
        /// </summary>
        int CurrentRow { get; set; }

        /// <summary>
        /// The column the cursor is on in the current row; -1 when there is none.
        /// </summary>
        int CurrentColumn { get; set; }

        /// <summary>
        /// Moves to the first row after row that holds something and returns it, or -1 when there
        /// is none.
        /// </summary>
        int NextRow(int row);

        /// <summary>
        /// Moves to the first column after column in the row that holds something and returns it,
        /// or -1 when there is none.
        /// </summary>
        int NextColumnInRow(int row, int column);
    }
}
