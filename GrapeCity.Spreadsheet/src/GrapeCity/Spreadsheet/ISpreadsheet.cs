namespace GrapeCity.Spreadsheet
{
    /// <summary>A grid of cells rows and columns are inserted in and copied within.</summary>
    public interface ISpreadsheet
    {
        int RowCount { get; }

        int ColumnCount { get; }

        string GetFormula(int row, int column);

        void InsertRows(int row, int count);

        void InsertColumns(int column, int count);

        void RemoveRows(int row, int count, bool shift);

        void RemoveColumns(int column, int count, bool shift);

        ActionResult<object> Copy(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, ManipulationOptions options);
    }
}
