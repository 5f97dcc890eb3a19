namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// A style model that composes the full style of a cell from its own levels (cell, row,
    /// column, sheet defaults and named styles).
    /// </summary>
    internal interface ICompositeStyleProvider
    {
        /// <summary>
        /// Composes the style of the cell (-1 for a whole row, column or the sheet) into destInfo
        /// (a new style when null) and returns it; altIndex picks the alternating row style unless
        /// ignoreAlternateRow.
        /// </summary>
        StyleInfo GetCompositeInfo(int row, int column, int altIndex, StyleInfo destInfo, bool ignoreAlternateRow);
    }
}
