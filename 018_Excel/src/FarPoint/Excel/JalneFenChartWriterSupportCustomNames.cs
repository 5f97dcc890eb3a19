/*
 * Exchanges custom names for ChartEx charts: the getter returns an untyped ArrayList, while the
 * setter takes an array of CT_DefinedName entries.
 */
using System;
using System.Collections;

using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;

namespace FarPoint.Excel
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CLSCompliant(false)]
    public interface JalneFenChartWriterSupportCustomNames
    {
        ArrayList GetCustomNamesForChartEx();

        void SetCustomNamesForChartEx(CT_DefinedName[] definedNames);
        
    }
}
