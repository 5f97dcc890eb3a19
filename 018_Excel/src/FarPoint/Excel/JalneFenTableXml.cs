using System;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
using System.Collections;

namespace FarPoint.Excel
{
    /// <summary>
    /// JalneFenTableXml
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CLSCompliant(false)]
    public interface JalneFenTableXml : JalneFenXml
    {
        /// <summary>
        /// Theme and indexed colors are passed in so table colors can be resolved while loading.
        /// </summary>
        bool ExcelSetTables(short sheet, CT_Table[] tables, ArrayList themeColors, CT_RgbColor[] indexedRgbColors);

        /// <summary>
        /// From the table ref, we can get the range, then according to the range and the cell formula, we can load the formula into the table.
        /// It should be executed before setting the shared formula.
        /// </summary>
        /// <param name="sheet">The index of the sheet in workbook.</param>
        /// <returns>Return true if the table are successfully loaded. Otherwise, it should return false.</returns>
        bool ExcelLoadFormulaInTables(short sheet);

        bool ExcelGetTables(short sheet, out CT_Table[] tables);

        /// <summary>
        /// Sets the default table and pivot style names along with the style list.
        /// </summary>
        bool ExcelSetTableStyles(CT_TableStyle[] tableStyles, string defaultTableStyleName, string defaultPivotStyleName, ArrayList themeColors, CT_RgbColor[] indexedRgbColors);

        bool ExcelGetTableStyles(out CT_TableStyle[] tableStyles, out string defaultTableStyleName, out string defaultPivotStyleName);
        
    }
}
