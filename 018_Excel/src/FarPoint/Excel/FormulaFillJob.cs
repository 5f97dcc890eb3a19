/*
 * Copies shared formulas into per-row formula arrays for one slice of rows, run as a thread-pool
 * job. Process reads a start and count from RangeArgs, and FillRange walks that slice of the
 * FillState's rows, looks each cell's formula up by its si key and empties the row's pending list.
 */
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
using System.Collections;
using System.Collections.Generic;

namespace FarPoint.Excel
{
    internal class FormulaFillJob : PoolJob
    {
        private FillState _state;

        public FillState State
        {
            get { return _state; }
            set { _state = value; }
        }

        public FormulaFillJob(FillState state, IOptimizedExcel2 excel)
        {
            this._c = new List<TriCoord>();
            this._d = new object();
            _state = state;
            this._b = excel;
        }

        public override void Process(IThreadPoolData data)
        {
            RangeArgs args = data as RangeArgs;
            this.FillRange(args._a, args._b);
        }

        private void FillRange(int start, int count)
        {
            List<RowFormulas> rows = _state._f;
            short sheetIndex = _state._e;
            object sheetView = this._b.GetSheetView(sheetIndex);
            // The end is exclusive: start 10 and count 5 covers rows 10 through 14.
            int end = start + count;
            Hashtable sharedFormulas = _state._d;

            for (int rowIndex = start; rowIndex < end; rowIndex++)
            {
                RowFormulas row = rows[rowIndex];
                List<CellFormulaRef> refs = row._d;
                int refCount = refs.Count;
                // Rows with nothing pending are skipped without fetching their formula array.
                if (refCount == 0) continue;
                object[] rowFormula = this._b.ExcelGetRowFormula(sheetView, row._c);
                for (int i = 0; i < refCount; i++)
                {
                    int column = refs[i]._a;
                    CT_CellFormula formula = refs[i]._b;
                    // Each column's value goes one slot higher, so column 0 is written at index 1.
                    // A missing si key writes null.
                    rowFormula[column + 1] = sharedFormulas[formula.si];
                }
                // Emptying the list means a later pass over this row writes nothing.
                refs.Clear();
            }
        }
    }
}
