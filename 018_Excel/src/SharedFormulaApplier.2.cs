/*
 * Writes shared formulas into a block of rows of one sheet. Execute takes the work item's row
 * span, and ApplyFormulas fetches each row's formula array, stores the formula found under each
 * listed cell's si key, then empties that cell list.
 */
using System.Collections;
using System.Collections.Generic;
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;

internal class SharedFormulaApplier : WorkItemBase
{
    private SharedFormulaContext _context;

    public SharedFormulaContext Context
    {
        get { return _context; }
        set { _context = value; }
    }

    public SharedFormulaApplier(SharedFormulaContext context, IOptimizedExcel2 excel)
    {
        this._c = new List<TriCoord>();
        this._d = new object();
        _context = context;
        _b = excel;
    }

    public override void Execute(IThreadPoolData data)
    {
        // data must be a RowRange; _a is the first row index and _b the row count.
        RowRange range = data as RowRange;
        this.ApplyFormulas(range._a, range._b);
    }

    private void ApplyFormulas(int startRow, int count)
    {
        List<RowFormulaInfo> rows = _context._f;
        short sheetIndex = _context._e;
        object sheetView = this._b.GetSheetView(sheetIndex);

        int tempi = startRow;
        // The end is exclusive: start 10 with count 5 covers rows 10 to 14.
        int tempLen = startRow + count;
        Hashtable sharedFormulas = _context._d;
        for (int i = tempi; i < tempLen; i++)
        {
            RowFormulaInfo rowInfo = rows[i];
            List<CellFormulaRef> cells = rowInfo._d;
            int cellCount = cells.Count;
            // Rows with no listed cells skip fetching their formula array.
            if (cellCount != 0)
            {
                object[] rowFormulas = this._b.ExcelGetRowFormula(sheetView, rowInfo._c);
                for (int j = 0; j < cellCount; j++)
                {
                    int column = cells[j]._a;
                    CT_CellFormula formula = cells[j]._b;
                    // Slot column + 1 is written, so column 0 lands in slot 1; an si missing from
                    // the Hashtable stores null.
                    rowFormulas[column + 1] = sharedFormulas[formula.si];
                }
                cells.Clear();
            }
        }
    }
}
