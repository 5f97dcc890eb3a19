namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// A table of a grid workbook: the worksheet table whose filter is the grid's filter kind (made by
    /// the set's factory when the table is put on its sheet). The grid's tables (TableHandle) are of
    /// this kind.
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
    }
}
