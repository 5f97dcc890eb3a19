namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// Sizes of the grid's built-in normal style.
    /// </summary>
    internal static class SpreadStyles
    {
        /// <summary>The default width of a column in the normal style, in pixels (the sheet layout's default).</summary>
        internal const int DefaultNormalColumnWidth = 64;
    }
}
