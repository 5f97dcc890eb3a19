namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// What a formatter (a cell type or a custom formatter) tells the grid beyond formatting and
    /// parsing: whether it hides the text (as a password), whether a formula can be typed in its
    /// editor, how its values go to the clipboard and to Excel files, and whether it understands
    /// .NET standard format strings.
    /// </summary>
    public interface IFormatter2 : IFormatter
    {
        /// <summary>
        /// Gets whether the formatted text hides the value (like a password): such cells are not
        /// copied, saved as text or shown in filters.
        /// </summary>
        bool ContainsPassword { get; }

        /// <summary>
        /// Gets whether the editor of the formatter accepts a formula typed into it.
        /// </summary>
        bool CanEditFormula { get; }

        /// <summary>
        /// Gets whether an Excel export writes the formatted text instead of the value.
        /// </summary>
        bool ShouldExportFormattedValue { get; }

        /// <summary>
        /// Gets whether the formatter formats with .NET standard format strings, so that dates it
        /// formats can be parsed back as dates.
        /// </summary>
        bool SupportStandardFormatString { get; }

        /// <summary>
        /// Formats the value as it is copied to the clipboard.
        /// </summary>
        string FormatToClipboard(object value);
    }
}
