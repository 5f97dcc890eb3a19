namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Provides the runtime information of each column in a table range on SheetView.
    /// </summary>
    public interface ITableColumn
    {
        /// <summary>
        /// Gets the related <see cref="ITableDataColumn"/> that contains design-time table column data.
        /// </summary>
        ITableDataColumn Source { get; }
    }
}
