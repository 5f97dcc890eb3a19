internal partial class FormulaRowWorker : ThreadPoolJob
{
    private FormulaContext context;

    public FormulaContext Context
    {
        get
        {
            return this.context;
        }
        set
        {
            this.context = value;
        }
    }
    public FormulaRowWorker(FormulaContext context, FarPoint.Excel.IOptimizedExcel2 excel)
    {
        this._c = new System.Collections.Generic.List<FarPoint.Excel.TriCoord>();
        this._d = new object();
        this.context = context;
        this._b = excel;
    }

    /// <summary>
    /// data must be a RowRange: its _a is the first index into the context's row list, and its _b
    /// is the row count.
    /// </summary>
    public override void Execute(FarPoint.Excel.IThreadPoolData data)
    {
        RowRange ciw = data as RowRange;
        this.ProcessRows(ciw._a, ciw._b);
    }

    /// <summary>
    /// Covers indices startRow to startRow + count - 1, so startRow 10 with count 5 handles rows 10
    /// through 14.
    /// </summary>
    private void ProcessRows(int startRow, int count)
    {
        System.Collections.Generic.List<SharedFormulaRow> rows = this.context._f;
        short sh = this.context._e;
        object sheetView = this._b.GetSheetView(sh);
        int num = startRow + count;
        System.Collections.Hashtable nh = this.context._d;
        for (int i = startRow; i < num; i++)
        {
            SharedFormulaRow y = rows[i];
            System.Collections.Generic.List<FormulaCellRef> construct = y._d;
            int num2 = construct.Count;
            if (num2 != 0)
            {
                object[] formulas = this._b.ExcelGetRowFormula(sheetView, y._c);
                for (int j = 0; j < num2; j++)
                {
                    int num3 = construct[j]._a;
                    FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_CellFormula formula = construct[j]._b;
                    // Each ref's _a is shifted by one, so an _a of 0 writes slot 1. The value is
                    // looked up by the formula's si, and a missing key gives null.
                    formulas[num3 + 1] = nh[formula.si];
                }
                // Emptying the list makes a later pass over this row skip it at the zero-count
                // check.
                construct.Clear();
            }
        }
    }
}
