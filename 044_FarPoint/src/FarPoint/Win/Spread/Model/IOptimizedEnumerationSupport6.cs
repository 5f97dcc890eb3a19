namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Define the methods that are used to enumurate the model.
    /// </summary>
    public interface IOptimizedEnumerationSupport6 : IOptimizedEnumerationSupport5
    {
        /// <summary>
        /// Returns the next non-empty row after the specified row.
        /// </summary>
        /// <param name="row">Index of the row.</param>
        /// <param name="excludeContents">Specifies what is excluded when detecting whether cells are empty.</param>
        int NextNonEmptyRow(int row, ExcludeContents excludeContents);

        /// <summary>
        /// Returns the previous non-empty row after the specified row.
        /// </summary>
        /// <param name="row">Index of the row.</param>
        int PreviousNonEmptyRow(int row);

        /// <summary>
        /// Returns the previous non-empty row after the specified row.
        /// </summary>
        /// <param name="row">Index of the row.</param>
        /// <param name="excludeContents">Specifies what is excluded when detecting whether cells are empty.</param>
        int PreviousNonEmptyRow(int row, ExcludeContents excludeContents);

        /// <summary>
        /// Returns the index of the non-empty column in the specified row after the target column index.
        /// </summary>
        /// <param name="row">Index of the current row.</param>
        /// <param name="column">Index of the current column.</param>
        /// <returns>Index of the non-empty column. -1 if no column was found.</returns>
        int PreviousNonEmptyColumnInRow(int row, int column);

        /// <summary>
        /// Returns the index of the non-empty column in the specified row after the target column index.
        /// </summary>
        /// <param name="row">Index of the current row.</param>
        /// <param name="column">Index of the current column.</param>
        /// <returns>Index of the non-empty column. -1 if no column was found.</returns>
        /// <param name="excludeContents">Specifies what is excluded when detecting whether cells are empty.</param>
        int PreviousNonEmptyColumnInRow(int row, int column, ExcludeContents excludeContents);

        /// <summary>
        /// Returns the index of the non-empty column in the specified row after the target column index.
        /// </summary>
        /// <param name="row">Index of the row to include empty column.</param>
        /// <param name="column">Index of the column to include empty column.</param>
        /// <param name="excludeContents">Specifies what is excluded when detecting whether cells are empty.</param>
        /// <returns>Index of the non-empty column. -1 if no column was found.</returns>
        int NextNonEmptyColumnInRow(int row, int column, ExcludeContents excludeContents);

        /// <summary>
        /// Returns the next non-empty row after the specified row.
        /// </summary>
        /// <param name="row">Index of the row.</param>
        int NextNonEmptyRowFormula(int row);

        /// <summary>
        /// Returns the next non-empty column after the specified row.
        /// </summary>
        /// <param name="column">Index of the column.</param>
        int NextNonEmptyColumnFormula(int column);
    }
}
