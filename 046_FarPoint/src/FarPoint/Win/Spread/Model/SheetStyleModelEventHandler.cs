namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Handles the events of the SheetStyleModel.
    /// </summary>
    /// <param name="sender">Source of the event.</param>
    /// <param name="e">A SheetStyleModelEventArgs that contains the event data.</param>
    public delegate void SheetStyleModelEventHandler( object sender, SheetStyleModelEventArgs e );

    /// <summary>
    /// Represents the enumerated list of code that defines the style model event types.
    /// </summary>
    public enum SheetStyleModelEventType
    {
        /// <summary>
        /// The style of cells are updated.
        /// </summary>
        CellsUpdated,
        /// <summary>
        /// Rows are added.
        /// </summary>
        RowsAdded,
        /// <summary>
        /// Rows are removed.
        /// </summary>
        RowsRemoved,
        /// <summary>
        /// Columns are added.
        /// </summary>
        ColumnsAdded,
        /// <summary>
        /// Columns are removed.
        /// </summary>
        ColumnsRemoved,
        /// <summary>
        /// The sheet style model is updated.
        /// </summary>
        ModelUpdated,
        /// <summary>
        /// A style of cells is modified in place; reported to listeners as CellsUpdated with no
        /// changed style property flags.
        /// </summary>
        InfoModified
    }
}
