using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Handles the events of the data model.
    /// </summary>
    /// <param name="sender">Source of the event.</param>
    /// <param name="e">A SheetDataModelEventArgs that contains the event data.</param>
    [Serializable]
    public delegate void SheetDataModelEventHandler(object sender, SheetDataModelEventArgs e);

    /// <summary>
    /// Represents the enumerated list of code that defines the sheet model event types.
    /// </summary>
    public enum SheetDataModelEventType
    {
        /// <summary>
        /// Cells are updated.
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
        /// The sheet model is updated.
        /// </summary>
        ModelUpdated,
        /// <summary>
        /// Aggregation output is updated.
        /// </summary>
        AggregationUpdate,
        /// <summary>
        /// Cell notes are updated.
        /// </summary>
        CellNotesUpdated,
        /// <summary>
        /// Cell error texts are updated.
        /// </summary>
        CellErrorTextUpdated,
        /// <summary>
        /// Row error texts are updated.
        /// </summary>
        RowErrorTextUpdated,
        /// <summary>
        /// Cell tags are updated.
        /// </summary>
        CellTagUpdated
    }
}
