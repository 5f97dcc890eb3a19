namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Defines the methods and properties of a table column.
    /// </summary>
    public interface ITableColumn
    {
        /// <summary>
        /// Gets the source of the column.
        /// </summary>
        ITableDataColumn Source { get; }
    }
}
