namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents an interface for adding a new row for unbound mode.
    /// </summary>
    public interface IUnboundRowAddNewRowSupport : IUnboundRowSupport
    {
        /// <summary>
        /// Gets or sets the new row index in unbound mode.
        /// </summary>
        int UnBoundNewRowIndex { get; set; }
    }

    /// <summary>
    /// Represents an interface for working with the Spread component in unbound mode.
    /// </summary>
    public interface IUnboundRowSupport
    {
        /// <summary>
        /// Adds rows for unbound mode.
        /// </summary>
        /// <param name="row">The row index to add rows.</param>
        /// <param name="count">The row count.</param>
        void AddUnboundRows(int row, int count);

        /// <summary>
        /// Adds a row to the unbound data source.
        /// </summary>
        /// <param name="row">The index to insert a row.</param>
        /// <param name="autoFillData">true to fill in the data with automatically generated values; otherwise, false.</param>
        void AddRowToDataSource(int row, bool autoFillData);

        /// <summary>
        /// Gets the unbound value at the specified row and column.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <returns>The specified value.</returns>
        object GetUnboundValue(int row, int column);

        /// <summary>
        /// Determines whether the specified row is bound.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <returns>Returns true if the row is bound; otherwise false.</returns>
        bool IsRowBound(int row);
    }
}
