namespace FarPoint.Excel
{
    /// <summary>
    /// The kind of a warning collected in an ExcelWarningList.
    /// </summary>
    public enum ExcelWarningCode
    {
        /// <summary>A warning of no particular kind.</summary>
        General = 0,
        /// <summary>The file could not be opened.</summary>
        CannotOpen = 1,
    }
}
