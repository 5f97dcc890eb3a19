namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Reports how far data actually extends, letting callers stop at the last used row or column
    /// instead of scanning the full sheet.
    /// </summary>
    public interface INonEmptyCells
    {
        /// <summary>
        /// Specifies the number of rows in the Spread that have data in one or more columns.
        /// </summary>
        int NonEmptyRowCount{ get;}
        /// <summary>
        /// Specifies the number of columns in the Spread that have data in one or more rows.
        /// </summary>
        int NonEmptyColumnCount { get;}
    }
}
