using System;
using System.Collections;
using System.Drawing;
using System.Text;

namespace FarPoint.Excel
{
    /// <summary>
    /// Supplies what is written to a workbook file, whatever its format; the host (the grid or the
    /// web control) answers these calls from its sheets.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [CLSCompliant(false)]
    public interface JalneFenWrite
    {
        bool ExcelGetSheetCount(ref short sheetCount);
        /// <summary>The notes of a sheet as note shapes (cell, text, shown or not), for its comments and VML drawing parts.</summary>
        ExcelShape[] ExcelGetNoteAsShape(int sheetIndex);
        /// <summary>The sheet's name; hidden comes back set for hidden sheets.</summary>
        string ExcelGetSheetInfo(short sheetIndex, ref bool hidden);
        /// <summary>The used size of the sheet: the column count and the row count.</summary>
        bool ExcelGetDimensions(short sheetIndex, ref int columnCount, ref int rowCount);
        /// <summary>Fills cellCoord with the cells that hold something and, when the other lists are given, their values, formulas and style indexes.</summary>
        bool ExcelGetCellInfo(short sheetIndex, ArrayList cellCoord, ArrayList cellValue, ArrayList cellFormula, ArrayList formatIndex);
        /// <summary>The formula of a cell as parsed expression bytes and extra bytes.</summary>
        ArrayList ExcelGetCellFormula(short sheetIndex, int row, int column, object formula);
        /// <summary>True when value is a calc error; errorValue comes back as its BIFF error code.</summary>
        bool ExcelIsCalcError(object value, ref short errorValue);
        bool ExcelGetExternNames(ArrayList externNames);
        bool ExcelGetNames(ArrayList names, ArrayList definitions, ArrayList uniqueSheets, bool haveExternNames);
        bool ExcelGetPrintTitles(short sheetIndex, ref int row, ref int column, ref int rowCount, ref int columnCount);
        bool ExcelGetSelectionList(short sheetIndex, ArrayList selectionList, ref Point activeCell, ref byte pane);
        /// <summary>Fills formats with the cell formats (JalneFenXF): formats[0] is the default format, formats[i + 1] the format a cell with format index i has.</summary>
        bool ExcelGetFormats(ArrayList formats);
        /// <summary>The row (horizontal true) or column information of a sheet, one entry per row or column in the parallel lists: index, size (rows in twips, columns in pixels), hidden, format index (-1 none), whether the format is set directly, outline level, collapsed, group collapsed; boundLevelCount comes back as the deepest outline level.</summary>
        bool ExcelGetAxisInfo(short sheetIndex, ArrayList indexList, ArrayList sizeList, ArrayList hiddenList, ArrayList styleIndexList, ArrayList styleHasDirectList, ArrayList outlineLevelList, ArrayList outlineCollapsedList, ArrayList groupCollapsedList, bool horizontal, ref int boundLevelCount);
        bool ExcelGetTabs(ref bool showTabs, ref int activeSheet, ref int firstSheet, ref int selectedSheetCount, ref int tabRatio);
        bool ExcelGetScroll(ref bool horizontal, ref bool vertical);
        bool ExcelGetDisplayElements(short sheetIndex, ref bool showFormulas, ref bool showZeros, ref bool showGridLines, ref bool showHeaders, ref bool rightToLeft);
        bool ExcelGetTopLeft(short sheetIndex, ref int topRow, ref int leftColumn);
        bool ExcelGetFrozen(short sheetIndex, ref int frozenRows, ref int frozenColumns, ref int trailingRows, ref int trailingColumns);
        bool ExcelGetZoom(short sheetIndex, ref float zoom);
        /// <summary>The merged areas of a sheet: their count and, in the lists, each area's first row, last row, first column and last column.</summary>
        bool ExcelGetMergeCells(short sheetIndex, ref int count, ArrayList firstRows, ArrayList lastRows, ArrayList firstColumns, ArrayList lastColumns);
        Color ExcelGetRowColGridColor(short sheetIndex);
        bool ExcelGetLeftMargin(short sheetIndex, ref double margin);
        bool ExcelGetRightMargin(short sheetIndex, ref double margin);
        bool ExcelGetTopMargin(short sheetIndex, ref double margin);
        bool ExcelGetBottomMargin(short sheetIndex, ref double margin);
        bool ExcelGetHeader(short sheetIndex, StringBuilder header);
        bool ExcelGetFooter(short sheetIndex, StringBuilder footer);
        bool ExcelGetHCenter(short sheetIndex, ref bool center);
        bool ExcelGetVCenter(short sheetIndex, ref bool center);
        bool ExcelGetPrintGridlines(short sheetIndex, ref bool print);
        bool ExcelGetPrintHeaders(short sheetIndex, ref bool print);
        bool ExcelGetCalcCount(short sheetIndex, ref short count);
        bool ExcelGetIteration(short sheetIndex, ref short iteration);
        bool ExcelGetDelta(short sheetIndex, ref double delta);
        bool ExcelGetRefMode(short sheetIndex, ref int refMode);
        void Finish();

        /// <summary>The host's source of the charts written; null when the host writes no charts.</summary>
        JalneFenChartWriter ExcelChartWriter { get; }
    }
}
