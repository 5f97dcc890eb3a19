namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Lets a model store style names instead of style objects, per cell and per alternating row.
    /// Names are looked up in NamedStyles, so a name set here should match an entry in that
    /// collection. Only the directly assigned name is read or written; names inherited from row,
    /// column or sheet are not resolved here.
    /// </summary>
    public interface INamedStyleSupport
    {
        /// <summary>
        /// Specifies a <see cref="NamedStyleCollection"/> object.
        /// </summary>
        NamedStyleCollection NamedStyles { get; set; }
        
        /// <summary>
        /// Returns the style name in the cell(row, index).
        /// </summary>
        /// <param name="row">Row index.</param>
        /// <param name="column">Column index.</param>
        string GetDirectName(int row, int column);

        /// <summary>
        /// Sets the style name in the cell(row, index).
        /// </summary>
        /// <param name="row">Row index.</param>
        /// <param name="column">Column index.</param>
        /// <param name="styleName">Style name.</param>
        void SetDirectName(int row, int column, string styleName);

        /// <summary>
        /// Returns the style name for the alternating rows in the alt axis.
        /// </summary>
        /// <param name="index">Index of alternating row.</param>
        string GetDirectAltRowName(int index);

        /// <summary>
        /// Sets the style name for the alternating rows in alt axis.
        /// </summary>
        /// <param name="index">Index of alternating row.</param>
        /// <param name="styleName">Style name for alternating Rows.</param>
        void SetDirectAltRowName(int index, string styleName);
    }
}
