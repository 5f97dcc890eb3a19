using System;
using System.Collections;
using System.Drawing;
using System.IO;

namespace FarPoint.Excel
{
    /// <summary>
    /// Receives what the BIFF8 reader finds in a .xls workbook stream, record by record.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [CLSCompliant(false)]
    public interface JalneFenBiffRead : JalneFenRead
    {
        /// <summary>A BOF record starts the substream of the given sheet.</summary>
        bool ExcelBof(short sheetIndex);
        short ExcelGetCommentObjId();
        /// <summary>Tells whether the host wants the fonts of the file; useFonts comes back set.</summary>
        bool ExcelGetFontInfo(ref bool useFonts);
        /// <summary>The shared formula (parsed expression bytes and extra bytes) that covers the cell.</summary>
        ArrayList ExcelGetSharedFormula(int row, int column);
        bool ExcelSet1904(bool is1904);
        bool ExcelSetArrayFormula(int sheetIndex, int firstRow, int lastRow, short firstColumn, short lastColumn, byte[] parsedExpression, byte[] extra);
        bool ExcelSetBottomMargin(short sheetIndex, double margin);
        bool ExcelSetCalcCount(short sheetIndex, int iterations);
        bool ExcelSetCalcMode(short sheetIndex, short calcMode);
        /// <summary>Applies XF index styleIndex to a cell whose value is of owningType (null for none).</summary>
        bool ExcelSetCellFormat(short sheetIndex, int row, int column, int styleIndex, Type owningType);
        /// <summary>Sets a cell formula from its parsed expression; the last two are the shared formula's anchor, or -2.</summary>
        bool ExcelSetCellFormula(short sheetIndex, int row, int column, BinaryReader formulaData, BinaryReader extraData, int anchorRow, int anchorColumn);
        /// <summary>Sets a cell formula from its text.</summary>
        bool ExcelSetCellFormula(short sheetIndex, int row, int column, string formula);
        bool ExcelSetCellNote(short sheetIndex, int row, int column, bool show, string note);
        bool ExcelSetColInfo(short sheetIndex, short firstColumn, short lastColumn, short styleIndex, int width, bool hidden, byte outlineLevel, bool collapsed, bool isDataCell);
        bool ExcelSetColumnPageBreaks(short sheetIndex, int[] pageBreaks);
        bool ExcelSetCommentObjId(short objId);
        bool ExcelSetConditionalFormat(short sheetIndex, int[] firstRows, int[] lastRows, int[] firstColumns, int[] lastColumns, byte condition, JalneFenXF format, bool isFontSet, FontStyle fontStyle, int fontHeight, int backColorIndex, byte[] operand1, byte[] operand2);
        bool ExcelSetCustomNames(short sheetIndex, ArrayList customNames);
        bool ExcelSetDefColWidth(short sheetIndex, short width);
        bool ExcelSetDefaultRowHeight(short sheetIndex, short height);
        bool ExcelSetDelta(short sheetIndex, double delta);
        bool ExcelSetDimensions(short sheetIndex, int firstRow, int lastRowPlus1, short firstColumn, short lastColumnPlus1);
        bool ExcelSetDisplayElements(short sheetIndex, bool showFormulas, bool showZeros, bool showGridLines, bool showHeaders, bool defaultGridColor);
        bool ExcelSetExternName(string name);
        bool ExcelSetExternSheet2(string fileName, string beginSheet, string endSheet);
        /// <summary>An EXTERNSHEET entry on sheets of this workbook: the first and last sheet index.</summary>
        bool ExcelSetExternSheet2(short firstSheet, short lastSheet);
        bool ExcelSetFilePass();
        bool ExcelSetFooter(short sheetIndex, string footer);
        bool ExcelSetHCenter(short sheetIndex, bool center);
        bool ExcelSetHeader(short sheetIndex, string header);
        bool ExcelSetIteration(short sheetIndex, short iteration);
        bool ExcelSetLeftMargin(short sheetIndex, double margin);
        bool ExcelSetMergeCells(short sheetIndex, int firstRow, int lastRow, int firstColumn, int lastColumn);
        bool ExcelSetPageSetup(short sheetIndex, short paperSize, short scale, short pageStart, short fitWidth, short fitHeight, bool leftToRight, bool portrait, bool noPls, bool noColor, bool draft, bool notes, bool noOrient, bool usePage, short horizontalResolution, short verticalResolution, double headerMargin, double footerMargin, short copies);
        /// <summary>The page setup of a chart sheet: notes printed at the end (endNotes), and whether its scale is a fit-to-page one.</summary>
        bool ExcelSetPageSetup(short sheetIndex, short paperSize, short scale, short pageStart, short fitWidth, short fitHeight, bool leftToRight, bool portrait, bool noPls, bool noColor, bool draft, bool notes, bool noOrient, bool usePage, bool endNotes, short horizontalResolution, short verticalResolution, double headerMargin, double footerMargin, short copies, bool useSmartPrint);
        bool ExcelSetPane(short sheetIndex, int x, int y, int topRow, int leftColumn, int activePane, bool isFrozen);
        bool ExcelSetPassword(bool isSheet, int passwordKey);
        bool ExcelSetPrintArea(short sheetIndex, ArrayList printArea);
        bool ExcelSetPrintGridlines(short sheetIndex, bool print);
        bool ExcelSetPrintHeaders(short sheetIndex, bool print);
        bool ExcelSetPrintTitles(short sheetIndex, Hashtable printTitles);
        bool ExcelSetProtect(short sheetIndex, bool isProtected);
        /// <summary>The colour of the sheet's tab (a chart sheet's SHEETEXT record).</summary>
        bool ExcelSetSheetTabColor(short sheetIndex, Color color);
        bool ExcelSetRefMode(short sheetIndex, int refMode);
        bool ExcelSetRightMargin(short sheetIndex, double margin);
        bool ExcelSetRowColGridColor(short sheetIndex, Color color);
        bool ExcelSetRowColumnHeaders(short sheetIndex, bool setRowHeaders, bool setColumnHeaders);
        bool ExcelSetRowInfo(short sheetIndex, int row, int firstColumn, int lastColumnPlus1, short styleIndex, int height, byte outlineLevel, bool collapsed, bool hidden, bool customHeight, bool isFormatted);
        bool ExcelSetRowPageBreaks(short sheetIndex, int[] pageBreaks);
        bool ExcelSetSaveExtLinks(bool saveLinks);
        bool ExcelSetScroll(bool showHorizontal, bool showVertical);
        bool ExcelSetSelection(short sheetIndex, byte pane, int activeRow, int activeColumn, int refCount, ArrayList firstRows, ArrayList lastRows, ArrayList firstColumns, ArrayList lastColumns);
        bool ExcelSetSharedFormula(int sheetIndex, int firstRow, int lastRow, short firstColumn, short lastColumn, byte[] parsedExpression, byte[] extra);
        bool ExcelSetSupbook2(short sheetCount, ArrayList supBooks);
        bool ExcelSetTabs(bool showTabs, int activeTab, int firstVisibleTab, int selectedTabCount, int tabRatio);
        bool ExcelSetTopLeft(short sheetIndex, int topRow, int leftColumn);
        bool ExcelSetTopMargin(short sheetIndex, double margin);
        bool ExcelSetVCenter(short sheetIndex, bool center);
        void ExcelSetValidationData(int validationSheet, int inputSheet, ArrayList inputRanges, string[] items, ArrayList validationRanges);
        bool ExcelSetWindow(Rectangle window, bool hidden, bool iconic);
        bool ExcelSetXF(JalneFenXF xf);
        bool ExcelSetZoom(short sheetIndex, float zoom);
    }
}
