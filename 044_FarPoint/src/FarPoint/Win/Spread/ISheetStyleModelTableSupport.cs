namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Sheet StyleModel Table Support
    /// </summary>
    [System.Obsolete("This interface has been deprecated.")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public interface ISheetStyleModelTableSupport
    {
        /// <summary>
        /// Gets the Lower CompositeStyleInfo of the specific cell.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <param name="altIndex">The alternative index.</param>
        /// <param name="destInfo">The StyleInfo object to override the return value.</param>
        /// <returns>The CompositeStyleInfo of the specific cell.</returns>
        [System.Obsolete("This method has been deprecated.")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        StyleInfo GetLowerCompositeStyleInfo(int row, int column, int altIndex, StyleInfo destInfo);

        /// <summary>
        /// Gets the Higher CompositeStyleInfo of the specific cell.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <param name="altIndex">The alternative index.</param>
        /// <param name="destInfo">The StyleInfo object to override the return value.</param>
        /// <returns>The CompositeStyleInfo of the specific cell.</returns>
        [System.Obsolete("This method has been deprecated.")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        StyleInfo GetHigherCompositeStyleInfo(int row, int column, int altIndex, StyleInfo destInfo);
    }
}
