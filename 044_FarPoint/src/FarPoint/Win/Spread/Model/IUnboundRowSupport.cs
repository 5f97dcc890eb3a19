namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Supports the unbound rows.
    /// </summary>
    public interface IUnboundRowSupport
    {
        ///<summary>
        /// Adds the specified number of unbound rows.
        ///</summary>
        void AddUnboundRows(int row, int count);

        ///<summary>
        /// Abstracts an unbound new row to the sheet.
        ///</summary>
        void AddRowToDataSource(int row, bool autoFillData);

        ///<summary>
        /// Gets the unbound rows which are included in the dataset.
        ///</summary>
        object GetUnboundValue(int row, int column);

        ///<summary>
        /// Returns if requested row is a bound or an unbound row.
        ///</summary>
        bool IsRowBound(int row);
    }
}
