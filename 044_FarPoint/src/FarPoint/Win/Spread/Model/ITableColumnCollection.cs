using System.Linq;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Defines the collection of table columns.
    /// </summary>
    public interface ITableColumnCollection
    {
        /// <summary>
        /// Gets the count of columns
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets the specified column from the index.
        /// </summary>
        /// <param name="index">The index of the column to search for.</param>
        /// <returns>The <see cref="ITableColumn"/> or null with given index.</returns>
        ITableColumn this[int index] { get; }

        /// <summary>
        /// Gets the specified column from the name.
        /// </summary>
        /// <param name="name">The name must belong to a column.</param>
        /// <returns>The <see cref="ITableColumn"/> or null with given name.</returns>
        ITableColumn this[string name] { get; }
    }
}
