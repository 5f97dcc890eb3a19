/*
 * Thread-pool work item that fills shared formulas into a sheet's row formula arrays for one slice
 * of rows. ProcessItem takes a RowRange whose _a and _b are used as start index and count, and
 * FillRowFormulas walks those rows of the context's _f list. For each row with pending cell refs,
 * it fetches the row's array from excelApi and writes into each listed slot the value looked up in
 * the context Hashtable _d by the formula's si. It then clears the row's pending list.
 */
using System.Collections;
using System.Collections.Generic;
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;

internal partial class SharedFormulaRefresher : ThreadPoolWorkItem
{
    public SharedFormulaContext Context
    {
        get
        {
            return formulaContext;
        }
        set
        {
            formulaContext = value;
        }
    }

    public SharedFormulaRefresher(SharedFormulaContext job, IOptimizedExcel2 optExcel)
    {
        this.triCoords = new List<TriCoord>();
        this.syncRoot = new object();
        formulaContext = job;
        base.excelApi = optExcel;
    }

    /// <summary>
    /// The pool data must be a RowRange.
    /// </summary>
    public override void ProcessItem(IThreadPoolData context)
    {
        RowRange paramData = context as RowRange;
        this.FillRowFormulas(paramData._a, paramData._b);
    }

    private void FillRowFormulas(int index, int count)
    {
        List<FormulaRow> rowFormulaGroupList = this.formulaContext._f;
        short sheetIdx = this.formulaContext._e;
        object sheetView = this.excelApi.GetSheetView(sheetIdx);
        // The end is exclusive: index 10 with count 5 covers rows 10 through 14.
        int num = index + count;
        Hashtable cellForumlaDict = this.formulaContext._d;
        for (int i = index; i < num; i++)
        {
            FormulaRow rowFormulaGroup = rowFormulaGroupList[i];
            List<FormulaCellRef> cellFormulaGroupList = rowFormulaGroup._d;
            int cellFormulaGroupCount = cellFormulaGroupList.Count;
            if (cellFormulaGroupCount != 0)
            {
                object[] rowFormulaArray = this.excelApi.ExcelGetRowFormula(sheetView, rowFormulaGroup._c);
                for (int j = 0; j < cellFormulaGroupCount; j++)
                {
                    int insertPos = cellFormulaGroupList[j]._a;
                    CT_CellFormula cellFormula = cellFormulaGroupList[j]._b;
                    // Slots are shifted by one, so a cell ref whose _a is 3 writes array slot 4.
                    // An si missing from the Hashtable writes null.
                    rowFormulaArray[insertPos + 1] = cellForumlaDict[cellFormula.si];
                }
                // Clearing the list makes a later pass skip this row.
                cellFormulaGroupList.Clear();
            }
        }
    } 
}
