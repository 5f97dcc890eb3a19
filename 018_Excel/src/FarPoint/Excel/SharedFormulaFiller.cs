/*
 * Fills shared-formula text into row formula arrays for one slice of rows, run as a thread-pool
 * work item. Run takes a start row and count from the pool data and passes them to ExecuteCalc.
 * For each row group in the context that has pending cell references, it fetches the row's formula
 * array and writes in the text looked up by each formula's si key.
 */
using System.Collections;
using System.Collections.Generic;

using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;

using GrapeCity.Spreadsheet;
using GrapeCity.Win.Spread.CalcEngine.Expressions;

#pragma warning disable 1591

namespace FarPoint.Excel
{
    internal class SharedFormulaFiller : PoolWorkItem
    {
        private FormulaSheetContext m_ParserData;

        public FormulaSheetContext Context
        {
            get
            {
                return m_ParserData;
            }
            set
            {
                m_ParserData = value;
            }
        }
        
        public SharedFormulaFiller(FormulaSheetContext arrayData, IOptimizedExcel2 xls)
        {
            _c = new List<TriCoord>();
            _d = new object();

            m_ParserData = arrayData;
            _b = xls;
        }

        public override void Run(IThreadPoolData data)
        {
            RowRangeData totalInfo = data as RowRangeData;
            ExecuteCalc(totalInfo._a, totalInfo._b);
        }

        private void ExecuteCalc(int startRowIndex, int count)
        {
            List<RowFormulaGroup> arrRowList = m_ParserData._f;
            short sheetIndex = m_ParserData._e;
            object sheetView = _b.GetSheetView(sheetIndex);

            // The end is exclusive, so start 10 with count 5 covers rows 10 to 14.
            int endCount = startRowIndex + count;
            Hashtable txtInfo = m_ParserData._d;

            // for row
            for (int i = startRowIndex; i < endCount; i++)
            {
                RowFormulaGroup rowInfo = arrRowList[i];
                List<FormulaCellRef> arrUserRef = rowInfo._d;
                int userRefCount = arrUserRef.Count;

                // Rows without pending references skip fetching their formula array.
                if (userRefCount != 0)
                {
                    object[] rowFormula = _b.ExcelGetRowFormula(sheetView, rowInfo._c);
                    // For user (shared formula)
                    for (int j = 0; j < userRefCount; j++)
                    {
                        int cellIndex = arrUserRef[j]._a;
                        CT_CellFormula f = arrUserRef[j]._b;
                        // The slot is offset by one from cellIndex, so cell 0 writes
                        // rowFormula[1].
                        rowFormula[cellIndex + 1] = txtInfo[f.si];
                    }

                    // Emptying the list means a later pass over the same row does no work.
                    arrUserRef.Clear();
                }
            }
        }
    }
}
