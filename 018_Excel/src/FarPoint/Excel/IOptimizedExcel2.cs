/*
 * Extends IOptimizedExcel with whole-row and packed-row transfers, setters that address a cell by
 * sheet index, row metadata and shape images. The row methods come in three parallel groups for
 * values, formats and formulas, and each group has a row setter, a packed setter and a finish call
 * that takes a row count and an end row.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Security.Cryptography;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;

namespace FarPoint.Excel
{
    /// <summary>
    /// IOptimizedExcel offers methods for getting/setting cell data directly.
    /// It is not for user to use.
    /// </summary>
    [CLSCompliantAttribute(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public interface IOptimizedExcel2 : IOptimizedExcel
    {
        // draw
        bool ExcelSetShapeBlips(short sheet, CT_OfficeStyleSheet themes, CT_Drawing1 drawing,
            Hashtable blipTable);

        #region for get/set whole row

        /// <summary>
        /// Overload of the base ExcelSetCellValue that also takes row info and a flag for cell-type
        /// checking, and hands back a value through outValue.
        /// </summary>
        bool ExcelSetCellValue(object sheetView, int row, int col, object value, object styleInfo, object rowInfo,
            bool needCheckCellType, out object outValue);

        /// <summary>
        /// Takes a shared flag and the uint si along with the formula text, and returns both an
        /// expression object and a value as outputs.
        /// </summary>
        bool ExcelSetCellFormula(short sheet, int row, int col, string formula, bool shared, uint si,
            out object outExpression, out object outValue);

        void SetRowValue(object sheetView,
            int row, object[] values);

        void SetRowFormat(object sheetView,
            int row, object[] formats);

        void SetRowFormula(object sheetView,
            int row, object[] formulas);

        void FinishImportDataTable(object sheetView,
            int rowCount, int endRow);

        void FinishImportStyleTable(object sheetView,
            int rowCount, int endRow);

        void FinishImportFormulaTable(object sheetView,
            int rowCount, int endRow);

        /// <summary>
        /// Takes element counts and end indexes for each of the three groups and updates the three
        /// column-used arrays in place through ref.
        /// </summary>
        void SetColumnUsed(object sheetView,
            int valueElementCount, int styleElementCount, int formulaElementCount,
            int valueColElementCount, int styleColElementCount, int formulaColElementCount,
            int valueEndIndex, int styleEndIndex, int formulaEndIndex,
            ref Object[] valueColUsed, ref Object[] styleColUsed, ref Object[] formulaColUsed);

        object[] ExcelGetRowFormula(object sheetView, int rowIndex);

        void SetTableRowCount(object sheetView, int count);

        void CreateComposeSheetInfo(object sheetView);

        void ExcelSetPackedDataRows(object sheetView, RowElement[] values, int startIndex);

        void ExcelSetPackedFormatRows(object sheetView, RowElement[] formats, int startIndex);

        void ExcelSetPackedFormulaRows(object sheetView, RowElement[] formulas, int startIndex);

        /// <summary>
        /// Sets the row counts for values, formats and formulas separately, one for each of the
        /// three ExcelSetPacked*Rows calls.
        /// </summary>
        void ExcelSetPackedRowCount(object sheetView, int valueCount, int formatCount, int formulaCount);

        #endregion

        #region for cell format and row info

        /// <summary>
        /// Unlike the sheet-view overloads, this one addresses the cell by sheet index and also
        /// takes a Type.
        /// </summary>
        bool ExcelSetCellFormat(short sheet, int row, int col, int ixf, Type type, out object styleInfo);

        /// <summary>
        /// Unlike JalneFenXml4.ExcelSetRowInfo, this overload has no customHeight flag, and the row
        /// info comes back as an opaque object.
        /// </summary>
        bool ExcelSetRowInfo(short sheet, int row, int colFirstDef, int colLastDefPlus1, int styleIndex, double height, 
            bool hidden, byte outlineLevel, bool collapsed, out object rowInfo);

        void StopImportFormula(short sheetIndex);

        /// <summary>
        /// Takes the same inputs as the base sheet-view ExcelSetCellFormat but also returns a style
        /// name.
        /// </summary>
        bool ExcelSetCellFormat(object sheetViewObj, int row, int col, int styleIndex, out object styleInfo, out string styleName);


        #endregion

    }
}
