namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// A data model that takes one formula for a block of cells (the sheet's own model and the
    /// header and footer models): the formula is written for the first cell and moved relatively to
    /// the others, as filling or pasting one formula over a range does.
    /// </summary>
    internal interface IRangeFormulaSetter
    {
        /// <summary>
        /// Sets the formula (text, with or without "=") for the cells from (row, column) to
        /// (row2, column2).
        /// </summary>
        void SetFormula(int row, int column, int row2, int column2, string value);
    }
}
