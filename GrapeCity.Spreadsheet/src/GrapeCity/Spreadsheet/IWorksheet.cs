namespace GrapeCity.Spreadsheet
{
    /// <summary>A worksheet as programs use it.</summary>
    public interface IWorksheet
    {
        string Name { get; set; }

        IWorkbook Workbook { get; }

        int RowCount { get; }

        int ColumnCount { get; }

        /// <summary>All cells; index it with an address ("B2", "A1:C3") or (row, column).</summary>
        IRange Cells { get; }

        IRange UsedRange { get; }

        ITables Tables { get; }

        INames Names { get; }

        bool AutoFilterMode { get; set; }

        IRange Range(string address);

        IRange Range(int row, int column, int rowCount, int columnCount);

        object GetValue(int row, int column);

        /// <summary>Sets one value, or a block of values from the cell (row, column) when given object[,].</summary>
        void SetValue(int row, int column, object value);

        string GetFormula(int row, int column);

        void SetFormula(int row, int column, string formula);

        void Calculate();
    }
}
