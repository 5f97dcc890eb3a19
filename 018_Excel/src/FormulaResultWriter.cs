/*
 * Fills in shared-formula results for a slice of rows as a thread-pool work item. Execute takes
 * the slice from RangeWorkData, then WriteRowFormulas walks the context's row list, gets each
 * row's formula array from the excel object and copies values from the context's shared-formula
 * table into the referenced cells.
 */
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;

internal partial class FormulaResultWriter : ThreadPoolWorkBase
{
    public FormulaContext Context
    {
        get
        {
            return bwy;
        }
        set
        {
            bwy = value;
        }
    }
    public FormulaResultWriter(FormulaContext context, IOptimizedExcel2 excel)
    {
        this._c = new System.Collections.Generic.List<TriCoord>();
        this._d = new object();
        bwy = context;
        this._b = excel;
    }
    public override void Execute(IThreadPoolData data)
    {
        // Other data types are ignored; _a is the first row index and _b the row count.
        RangeWorkData work = data as RangeWorkData;
        if (work == null)
        {
            return;
        }
        this.WriteRowFormulas(work._a, work._b);
    }
    private void WriteRowFormulas(int start, int count)
    {
        System.Collections.Generic.List<RowFormulaInfo> rows = bwy._f;
        if (rows == null)
        {
            return;
        }
        short sheetIndex = bwy._e;
        object sheetView = this._b.GetSheetView(sheetIndex);
        // This bound is exclusive: start 4 and count 3 cover rows 4 to 6.
        int end = start + count;
        System.Collections.Hashtable sharedFormulas = bwy._d;
        if (sharedFormulas == null)
        {
            return;
        }
        for (int rowIndex=start;rowIndex<end;rowIndex++)
        {
            RowFormulaInfo row = rows[rowIndex];
            System.Collections.Generic.List<CellFormulaRef> refs = row._d;
            if (refs == null)
            {
                continue;
            }
            int refCount = refs.Count;
            if (refCount==0)
            {
                continue;
            }
            object[] rowFormulas = this._b.ExcelGetRowFormula(sheetView, row._c);
            for (int m=0;m<refCount;m++)
            {
                int column = refs[m]._a;
                CT_CellFormula formula = refs[m]._b;
                if (formula==null)
                {
                    continue;
                }
                // Column 0 lands in element 1; the value is looked up by the formula's si key.
                rowFormulas[column + 1] = sharedFormulas[formula.si];
            }
            // A later run over this row then finds no references and skips it.
            refs.Clear();
        }
    }
}
