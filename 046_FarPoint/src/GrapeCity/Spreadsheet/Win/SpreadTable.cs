namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// A table of a grid workbook: the worksheet table whose filter is the grid's filter kind (made by
    /// the set's factory). The grid's tables (TableHandle) are of this kind.
    /// </summary>
    public class SpreadTable : Table
    {
        protected internal SpreadTable()
        {
        }

        protected internal SpreadTable(string name, int row1, int column1, int row2, int column2, bool hasHeader, bool hasTotal)
            : base(name, row1, column1, row2, column2, hasHeader, hasTotal)
        {
        }

        /// <summary>
        /// A new filter over the table's range, of the kind the set's factory makes for tables (the
        /// table keeps its own filter; undo actions keep the new one as a copy to put back).
        /// </summary>
        internal GrapeCity.Spreadsheet.AutoFilter CreateAutoFilterInternal()
        {
            Worksheet sheet = Worksheet as Worksheet;
            SpreadsheetFactoryBridge factory = sheet != null && sheet.WorkbookSet != null ? sheet.WorkbookSet.Factory : DefaultSpreadsheetFactory.Instance;
            Reference range = Location;
            return factory.GetAutoFilterInternal(this, new GrapeCity.CalcEngine.RangeReference(range.Row, range.Column, range.Row2, range.Column2), null);
        }
    }
}
