/// <summary>
/// Fills a sheet's formula cells with shared formulas, working as a work item over one slice of
/// rows. Execute reads the start row and row count from RowRangeData and passes them to ApplyRows.
/// ApplyRows takes the row list, sheet index and shared-formula table from the SheetFormulaState in
/// _context, and gets each row's formula array through _b.
/// </summary>
internal class SharedFormulaApplier : WorkItemBase
{
    private SheetFormulaState _context;

    public SheetFormulaState Context {get{return this._context;}set{this._context = value;}}

    public SharedFormulaApplier(SheetFormulaState state, FarPoint.Excel.IOptimizedExcel2 excel)
    {
        _c = new System.Collections.Generic.List<FarPoint.Excel.TriCoord>();
        _d = new object();
        this._context = state;
        this._b = excel;
    }

    public override void Execute(FarPoint.Excel.IThreadPoolData data)
    {
        RowRangeData range = data as RowRangeData;
        this.ApplyRows(range._a, range._b);
    }

    private void ApplyRows(int start, int count)
    {
        System.Collections.Generic.List<RowFormulaEntry> rows = this._context._f;
        short sheetIndex = this._context._e;
        object sheetView = this._b.GetSheetView(sheetIndex);
        // The end is exclusive: start 4 and count 3 handle rows 4, 5 and 6.
        int end = start + count;
        System.Collections.Hashtable sharedFormulas = this._context._d;
        for (int rowIndex= start; rowIndex < end; rowIndex++)
        {
            RowFormulaEntry row = rows[rowIndex];
            System.Collections.Generic.List<FormulaCellRef> cells = row._d;
            int cellCount = cells.Count;
            // Rows with no pending cells skip fetching the formula array.
            if (cellCount != 0)
            {
                object[] rowFormulas = this._b.ExcelGetRowFormula(sheetView, row._c);
                for (int j = 0; j < cellCount; j++)
                {
                    int column = cells[j]._a;
                    FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_CellFormula formula = cells[j]._b;
                    // Slots are offset by one, so column 0 writes index 1. The value is looked up
                    // by the formula's si key; a missing key gives null.
                    rowFormulas[column + 1] = sharedFormulas[formula.si];
                }
                // Emptying the list means a later pass over this row finds no cells and skips it.
                cells.Clear();
            }
        }
    }
}
