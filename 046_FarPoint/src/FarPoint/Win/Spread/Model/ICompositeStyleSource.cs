namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// A style model that filters and row filters read cell styles from quickly: the composed
    /// style of a cell, taken from cached named styles where it can.
    /// </summary>
    internal interface ICompositeStyleSource
    {
        /// <summary>
        /// Composes the style of the cell into destInfo (a new style when null) and returns it;
        /// altRowIndex picks the alternating row style unless ignoreAlternateRow.
        /// </summary>
        StyleInfo GetCompositeInfo(int row, int column, int altRowIndex, StyleInfo destInfo, bool ignoreAlternateRow);
    }
}
