namespace FarPoint.Win.Spread.Model
{
    #region ISheetStyleModel
    /// <summary>
    /// Represents a conceptual model for a UI representative object, styles.
    /// </summary>  
    public interface ISheetStyleModel
    {
        /// <summary>
        /// Determines whether the model contains any data in its range.
        /// </summary>
        /// <returns>true if the model does not contain anything in its range; otherwise, false.</returns>
        bool IsEmpty();

        //General
        /// <summary>
        /// Gets the style information of the specified cell.
        /// </summary>        
        /// <param name="row">The row index of cell within SheetView to apply its style information.</param>
        /// <param name="column">The column index of cell within SheetView to apply its style information.</param>
        /// <param name="altIndex">A specified alterantive row index of the SheetView.</param>
        /// <param name="destInfo">The current cell's style information against which the direct style information is merged.</param>
        /// <returns>The StyleInfo merged the destInfo argument with the direct style information and alternating style information to apply them to cell. </returns>
        StyleInfo GetCompositeInfo(int row, int column, int altIndex, StyleInfo destInfo);

        //General
        /// <summary>
        /// Gets the direct style information of the specified cell.
        /// </summary>
        /// <param name="row">The row index of the cell.</param>
        /// <param name="column">The column index of the cell.</param>       
        /// <param name="destInfo">A StyleInfo that specified the destination information to apply the style.</param>
        /// <returns>A StyleInfo that specified the information applies to direct style.</returns>
        StyleInfo GetDirectInfo(int row, int column, StyleInfo destInfo);

        /// <summary>
        /// Gets the direct alternating row style information of the cell.
        /// </summary>
        /// <param name="index">The zero-based index of the alternating row.</param>
        /// <param name="destInfo">The current alternating row information against which the direct style information is merged.</param>
        /// <returns>The StyleInfo showing direct alternating row information.</returns>
        StyleInfo GetDirectAltRowInfo(int index, StyleInfo destInfo);


        /// <summary>
        /// Applies style information to the specified cell.
        /// </summary>
        /// <param name="row">The row index of the cell to set.</param>
        /// <param name="column">The column index of the cell to set.</param>
        /// <param name="info">The StyleInfo to set the style information to the cell.</param>
        void SetDirectInfo(int row, int column, StyleInfo info);

        /// <summary>
        /// Applies direct alternating row information to the specifed cell. 
        /// </summary>
        /// <param name="index">The zero-based alternating row index of the SheetView.</param>
        /// <param name="info">The direct style information to set.</param>
        void SetDirectAltRowInfo(int index, StyleInfo info);

        /// <summary>
        /// Gets or sets the number of rows to alternate colors for distinction. 
        /// </summary>
        int AltRowCount { get; set; }
        //End General

        //General
        /// <summary>
        /// Checks for the usage of a specified row.
        /// </summary>
        /// <param name="row">The row index within the SheetView to check the usage.</param>
        /// <returns>true if the speified row is in use, false if the specified row is not in use.</returns>
        bool IsRowUsed(int row);
        //End General

        //General
        /// <summary>
        /// Occurs when something in an instance of ISheetStyleModel has been changed.
        /// </summary>
        event SheetStyleModelEventHandler Changed;
        //End General
    }
    #endregion
}
