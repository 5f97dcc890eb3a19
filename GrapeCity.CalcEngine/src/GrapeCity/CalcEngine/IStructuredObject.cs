namespace GrapeCity.CalcEngine
{
    /// <summary>An object whose columns structured references name (a table).</summary>
    public interface IStructuredObject
    {
        int GetColumnIndex(string columnName);

        string GetColumnId(string columnName);

        /// <summary>
        /// The cells of the parts <paramref name="specifiers"/> names (none: the data) of columns
        /// <paramref name="firstColumn"/>..<paramref name="lastColumn"/> (-1: all), on the object's sheet; for
        /// <see cref="StructuredItemSpecifiers.ThisRow"/> the data row <paramref name="row"/>. False when there are none.
        /// </summary>
        bool TryGetRange(StructuredItemSpecifiers specifiers, int firstColumn, int lastColumn, int row, out RangeReference range);
    }
}
