/*
 * Fills shared formulas into worksheet rows for one slice of the context's row list, run as a
 * pooled task. For each row in the slice with pending references, it fetches the row's formula
 * array, stores each reference's formula found by its si key in the context's table, then clears
 * that row's pending list.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
using FarPoint.Excel;

internal class FormulaLoader : LoaderTask {

    public FormulaContext Context {
        get {
            return mTimeTrial;
        }
        set {
            mTimeTrial = value;
        }
    }

    public FormulaLoader(FormulaContext context, IOptimizedExcel2 excel) {
        m_lsApplyFormula = new List<TriCoord>();
        oLock = new Object();
        mTimeTrial = context;
        m_OExcel2 = excel;
    }

    public override void Execute(IThreadPoolData data) {
        RowRange range = data as RowRange;
        ApplySharedFormulas(range.Start, range.Count);
    }

    private void ApplySharedFormulas(int start, int count) {
        List<RowFormulas> lsSharedFormulaInfo = mTimeTrial.m_lsSharedFormulaInfo;
        Int16 shtIndex = mTimeTrial.mshtIndex;
        object oSheet = m_OExcel2.GetSheetView(shtIndex);
        int Temp = start + count;
        Hashtable hsTemp = mTimeTrial.m_hsSharedFormulas;
        // Covers list entries start through start + count - 1; start 10 and count 5 handles
        // entries 10 to 14.
        for (Int32 j = start; j < Temp; j++) {
            RowFormulas rowFormulas = lsSharedFormulaInfo[j];
            List<CellFormulaRef> siFormulaIndex = rowFormulas.m_lsSiFormulaIndex;
            int siFormulaCount = siFormulaIndex.Count;
            if (siFormulaCount != 0) {
                object[] oFormulas = m_OExcel2.ExcelGetRowFormula(oSheet, rowFormulas.m_iCurrentRow);
                for (int k = 0; k < siFormulaCount; k++) {
                    Int32 index = siFormulaIndex[k]._siFormulaIndex;
                    CT_CellFormula aFormula = siFormulaIndex[k]._siFormula;
                    // Writes one slot past the stored index, so index 3 fills element 4; an si key
                    // missing from the Hashtable stores null.
                    oFormulas[index + 1] = hsTemp[aFormula.si];
                }
                // After this, a later pass over the same row writes nothing.
                siFormulaIndex.Clear();
            }
        }
    }

}
