using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.PivotTables;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A worksheet as programs use it.</summary>
    public interface IWorksheet
    {
        string Name { get; set; }

        IWorkbook Workbook { get; }

        /// <summary>The charts on the sheet, in z-order.</summary>
        System.Collections.Generic.IList<Charts.IChartObject> ChartObjects { get; }

        int Index { get; }

        WorksheetType Type { get; }

        SheetVisibility Visible { get; set; }

        ProtectionMode ProtectionMode { get; }

        int RowCount { get; }

        int ColumnCount { get; }

        /// <summary>All cells; index it with an address ("B2", "A1:C3") or (row, column).</summary>
        IRange Cells { get; }

        IRange UsedRange { get; }

        IRange ActiveCell { get; }

        IRange Selection { get; }

        Worksheet.RowsAccessor Rows { get; }

        Worksheet.RowsAccessor Columns { get; }

        IColumnHeader ColumnHeader { get; }

        IRowHeader RowHeader { get; }

        IColumnFooter ColumnFooter { get; }

        IWorksheetView View { get; }

        /// <summary>The styles the sheet keeps for itself (alternating row styles).</summary>
        IWorksheetStyles Styles { get; }

        ITables Tables { get; }

        INames Names { get; }

        IComments Comments { get; }

        IShapes Shapes { get; }

        IPivotTables PivotTables { get; }

        bool AutoFilterMode { get; set; }

        bool DisplayPageBreaks { get; set; }

        IRange Range(string address);

        IRange Range(int row, int column, int rowCount, int columnCount);

        IRange Range(Reference reference);

        IRange Range(Reference[] references);

        int[] GetPinnedRows();

        int[] GetPinnedColumns();

        void RefineAccessibleRangeReference(ref Reference reference);

        object GetValue(int row, int column);

        /// <summary>Sets one value, or a block of values from the cell (row, column) when given object[,].</summary>
        void SetValue(int row, int column, object value);

        string GetFormula(int row, int column);

        void SetFormula(int row, int column, string formula);

        /// <summary>Pastes the cells of <paramref name="source"/> at the active cell (values only when <paramref name="valuesOnly"/>).</summary>
        void Paste(IRange source, bool valuesOnly);

        void Activate();

        void Delete();

        void Calculate();
    
        /// <summary>A formula (with or without "=") parsed as written in cell (row, column), A1 when <paramref name="a1"/>, else R1C1; null when it does not parse.</summary>
        GrapeCity.CalcEngine.Expression ParseFormula(string formula, int row, int column, bool a1);

        /// <summary>A parsed formula as text (without "=") as written in cell (row, column), A1 when <paramref name="a1"/>, else R1C1.</summary>
        string UnparseFormula(GrapeCity.CalcEngine.Expression expression, int row, int column, bool a1);
    }
}
