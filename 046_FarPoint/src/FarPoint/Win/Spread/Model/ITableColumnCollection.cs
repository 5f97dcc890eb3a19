using FarPoint.CalcEngine;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents a set of <see cref="ITableColumn "/>.
    /// </summary>
    public interface ITableColumnCollection
    {
        /// <summary>
        /// Gets the number of this column collection.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets the <see cref="ITableColumn"/> of this collection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index position of the column.</param>
        /// <returns>ITableColumn instance at the index.</returns>
        ITableColumn this[int index]{ get;}
       
        /// <summary>
        /// Gets the <see cref="ITableColumn"/> of this collection with the specified name.
        /// </summary>
        /// <param name="name">The name of the column to find.</param>
        /// <returns>The first <see cref="ITableColumn"/> instance if the specified name matches with ITableColumn names in the collection; otherwise, null.</returns>
        ITableColumn this[string name]{ get; }
    }
}
