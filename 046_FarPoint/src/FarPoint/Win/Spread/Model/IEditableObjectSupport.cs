namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents a set of editable objects.
    /// </summary>
    public interface IEditableObjectSupport : IDataSourceSupport
    {
        /// <summary>
        /// Gets the editable object in the specified zero-based row.
        /// </summary>
        /// <param name="row">The zero-based row index of the row to get.</param>
        /// <returns>The editable object.</returns>
        System.ComponentModel.IEditableObject GetItem(int row);

    }
}
