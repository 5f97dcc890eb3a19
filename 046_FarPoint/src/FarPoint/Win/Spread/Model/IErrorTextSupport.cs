namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Provides the support for the text which is displayed in spreadsheet cell when it is invalid.
    /// </summary>
    public interface IErrorTextSupport
    {
        //General

        /// <summary>
        /// Sets the text to be displayed when the cell is invalid.
        /// </summary>
        /// <param name="row">The row index of the cell to set.</param>
        /// <param name="column">The column index of the cell to set.</param>
        /// <param name="value">The text to be displayed when the cell is invalid.</param>
        void SetCellErrorText(int row, int column, string value);

        /// <summary>
        /// Gets the text to be displayed when the cell is invalid.
        /// </summary>
        /// <param name="row">The row index of the cell to get.</param>
        /// <param name="column">The column index of the cell to get.</param>
        /// <returns>The text of cell to be displayed when the cell is invalid.</returns>
        string GetCellErrorText(int row, int column);

        /// <summary>
        /// Gets the text to be displayed when the row is invalid.
        /// </summary>
        /// <param name="row">The row index to get.</param>
        /// <returns>The text of row to be displayed when the row is invalid.</returns>
        string GetRowErrorText(int row);

        /// <summary>
        /// Sets the text to be displayed when the row is invalid.
        /// </summary>
        /// <param name="row">The row index to set.</param>
        /// <param name="value">The text to be displayed when the row is invalid.</param>
        void SetRowErrorText(int row, string value);
        //End General
        //General

        /// <summary>
        /// Occurs when the text to be displayed when the cell is invalid in the data model has changed.
        /// </summary>
        event DefaultSheetDataModel.DataModelCellErrorTextEventHandler CellErrorTextChanged;
        //End General
        //General

        /// <summary>
        /// Occurs when the text to be displayed when the row is invalid in the data model has changed.
        /// </summary>
        event DefaultSheetDataModel.DataModelRowErrorTextEventHandler RowErrorTextChanged;
        //End General
    }
}
