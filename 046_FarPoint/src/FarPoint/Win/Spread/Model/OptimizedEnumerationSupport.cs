using System;
using System.ComponentModel;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Specifies the contents that are ignored when searching for non-empty cells.
    /// </summary>
    [Flags]
    public enum ExcludeContents
    {
        /// <summary>
        /// No contents are ignored.
        /// </summary>
        None = 0,

        /// <summary>
        /// Formulas are ignored.
        /// </summary>
        Formula = 1,

        /// <summary>
        /// Tags are ignored.
        /// </summary>
        Tag = 2,

        /// <summary>
        /// Notes are ignored.
        /// </summary>
        Note = 4,

        /// <summary>
        /// Error texts are ignored.
        /// </summary>
        ErrorText = 8,
    }

    /// <summary>
    /// Provides optimized methods to enumerate the used cells of a data model.
    /// </summary>
    public interface IOptimizedEnumerationSupport
    {
        /// <summary>
        /// Determines whether the specified row is used.
        /// </summary>
        /// <param name="row">The row index to inquire about.</param>
        /// <returns>true if the row is used; otherwise, false.</returns>
        [Obsolete("This API is obsoleted because of its performance.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        bool IsRowUsed(int row);

        /// <summary>
        /// Gets the next non-empty column in the specified row.
        /// </summary>
        /// <param name="row">The row index to search.</param>
        /// <param name="column">The column index after which to search.</param>
        /// <returns>The index of the next non-empty column.</returns>
        [Obsolete("This API is obsoleted because of its performance.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        int NextNonEmptyColumnInRow(int row, int column);
    }

    /// <summary>
    /// Provides optimized methods to enumerate the used rows of a data model.
    /// </summary>
    public interface IOptimizedEnumerationSupport2 : IOptimizedEnumerationSupport
    {
        /// <summary>
        /// Gets the next non-empty row.
        /// </summary>
        /// <param name="row">The row index after which to search.</param>
        /// <returns>The index of the next non-empty row.</returns>
        [Obsolete("This API is obsoleted because of its performance.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        int NextNonEmptyRow(int row);
    }

    /// <summary>
    /// Provides the option to ignore formulas while enumerating.
    /// </summary>
    public interface IOptimizedEnumerationSupport3 : IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport
    {
        /// <summary>
        /// Gets or sets whether formulas are ignored.
        /// </summary>
        bool IgnoreFormula { get; set; }
    }

    /// <summary>
    /// Provides the option to choose which contents make a row used.
    /// </summary>
    public interface IOptimizedEnumerationSupport5 : IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport
    {
        /// <summary>
        /// Determines whether the specified row is used.
        /// </summary>
        /// <param name="row">The row index to inquire about.</param>
        /// <param name="includeFormula">Whether formulas count as contents.</param>
        /// <param name="includeTag">Whether tags count as contents.</param>
        /// <param name="includeNote">Whether notes count as contents.</param>
        /// <returns>true if the row is used; otherwise, false.</returns>
        [Obsolete("This API is obsoleted because of its performance.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        bool IsRowUsed(int row, bool includeFormula, bool includeTag, bool includeNote);
    }

    /// <summary>
    /// Provides optimized methods to search non-empty rows and columns in both directions.
    /// </summary>
    public interface IOptimizedEnumerationSupport6 : IOptimizedEnumerationSupport5, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport
    {
        /// <summary>
        /// Gets the next non-empty row, ignoring the specified contents.
        /// </summary>
        int NextNonEmptyRow(int row, ExcludeContents excludeContents);

        /// <summary>
        /// Gets the previous non-empty row.
        /// </summary>
        int PreviousNonEmptyRow(int row);

        /// <summary>
        /// Gets the previous non-empty row, ignoring the specified contents.
        /// </summary>
        int PreviousNonEmptyRow(int row, ExcludeContents excludeContents);

        /// <summary>
        /// Gets the previous non-empty column in the specified row.
        /// </summary>
        int PreviousNonEmptyColumnInRow(int row, int column);

        /// <summary>
        /// Gets the previous non-empty column in the specified row, ignoring the specified contents.
        /// </summary>
        int PreviousNonEmptyColumnInRow(int row, int column, ExcludeContents excludeContents);

        /// <summary>
        /// Gets the next non-empty column in the specified row, ignoring the specified contents.
        /// </summary>
        int NextNonEmptyColumnInRow(int row, int column, ExcludeContents excludeContents);

        /// <summary>
        /// Gets the next row that has a row formula.
        /// </summary>
        int NextNonEmptyRowFormula(int row);

        /// <summary>
        /// Gets the next column that has a column formula.
        /// </summary>
        int NextNonEmptyColumnFormula(int column);
    }

    /// <summary>
    /// Provides the contents that are ignored while enumerating.
    /// </summary>
    public interface IOptimizedEnumerationSupport7
    {
        /// <summary>
        /// Gets or sets the contents that are ignored.
        /// </summary>
        ExcludeContents ExcludeContents { get; set; }
    }
}
