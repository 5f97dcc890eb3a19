using System;
using System.Collections;
using System.Drawing;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using System.Collections.Generic;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;

namespace FarPoint.Excel
{
    /// <summary>
    /// Core contract for the XML spreadsheet format, covering layout, styles, names, filters,
    /// formulas and shapes.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CLSCompliant(false)]
    public interface JalneFenXml
    {
        /// <summary>
        /// Reports whether the sheet is laid out right to left.
        /// </summary>
        bool ExcelGetRightToLeft();

        /// <summary>
        /// Reports whether the XML format is in use.
        /// </summary>
        bool ExcelXML();

        bool ExcelSetStyle(ExcelXMLStyle style, string name, int id);

        /// <summary>
        /// Gets the default row height.
        /// </summary>
        /// <param name="sheet">The index of the sheet in the spreadsheet</param>
        /// <param name="rowHeight">The default row height.</param>
        bool ExcelGetDefaultRowHeight(short sheet, ref double rowHeight);

        /// <summary>
        /// Sets the default row height.
        /// </summary>
        /// <param name="sheet">The index of the sheet in the spreadsheet</param>
        /// <param name="height">The default row height.</param>
        bool ExcelSetDefaultRowHeight(short sheet, double height);

        /// <summary>
        /// Gets the default Column width.
        /// </summary>
        /// <param name="sheet">The index of the sheet in the spreadsheet</param>
        /// <param name="colWidth">The default Column width.</param>
        bool ExcelGetDefColWidth(short sheet, ref double colWidth);

        /// <summary>
        /// Sets the default Column width.
        /// </summary>
        /// <param name="sheet">The index of the sheet in the spreadsheet</param>
        /// <param name="width">The default  Column width.</param>
        bool ExcelSetDefColWidth(short sheet, double width);

        /// <summary>
        /// Sets the width and visibility of the Column
        /// </summary>
        /// <param name="sheet">The index of the sheet in the spreadsheet</param>
        /// <param name="colFirst">The first Column to set</param>
        /// <param name="colLast">The last Column to set</param>
        /// <param name="styleId">The style id.</param>
        ///  <param name="width">The Column width.</param>
        /// <param name="hidden">The hidden flag.</param>
        /// <param name="outlineLevel">The outline level.</param>
        /// <param name="collapsed">The collapsed indicator.</param>
        /// <param name="needExtend">A bool value to indicate whether need extend the columns or not from 0.</param>
        bool ExcelSetColInfo(short sheet, int colFirst, int colLast, int styleId, double width, bool hidden,
                                   byte outlineLevel, bool collapsed, bool needExtend);

        /// <summary>
        /// Sets the Row information.
        /// </summary>
        /// <param name="sheet">The index of the sheet in the spreadsheet.</param>
        /// <param name="row">The index of the Row</param>
        /// <param name="colFirstDef">The first Column with a default Row height and flags</param>
        /// <param name="colLastDefPlus1">The last Column with a default Row height and flags</param>
        /// <param name="styleIndex">The index of the row's style.</param>
        /// <param name="height">The Row height.</param>
        /// <param name="hidden">The hidden flag.</param>
        /// <param name="outlineLevel">The outline level.</param>
        /// <param name="collapsed">The collapsed indicator.</param>
        bool ExcelSetRowInfo(short sheet, int row, int colFirstDef, int colLastDefPlus1, int styleIndex,
            double height, bool hidden, byte outlineLevel, bool collapsed);

        /// <summary>
        /// Sets the style for the specified Row and Column
        /// </summary>
        /// <param name="sheet">The index of the sheet in the spreadsheet.</param>
        /// <param name="row">The Row index of the cell.</param>
        /// <param name="col">The Column index of the cell.</param>
        /// <param name="styleIndex">The index of the row's style.</param>
        bool ExcelSetCellFormat(short sheet, int row, int col, int styleIndex);

        /// <summary>
        /// Sets a sheet to be visible.
        /// </summary>
        /// <param name="sheet">The index of the sheet in the spreadsheet.</param>
        ///  <param name="isSheetVisible">Indicates if the sheet is visible.</param>
        bool ExcelSetVisible(short sheet, bool isSheetVisible);

        /// <summary>
        /// The three lists are matched by position: sheet, name and definition.
        /// </summary>
        bool ExcelSetCustomNames(ArrayList sheetIndexList, ArrayList customNameList, ArrayList customNameDefinitionList);

        /// <summary>
        /// Returns the default column width as a short, unlike the double returned by
        /// ExcelGetDefColWidth.
        /// </summary>
        bool ExcelGetDefColWidthXML(short sheet, ref short colWidth);

        /// <summary>
        /// Returns the cell formula for export operations
        /// </summary>
        string ExcelGetCellFormulaString(object forumla, int row, int column);

        /// <summary>
        /// Sets page setup
        /// </summary>
        bool ExcelSetPageSetup(short sheet, short paperSize, short scale, short pageStart, short fitWidth, short fitHeight, bool leftToRight, bool isPortrait, bool noPls, bool noColor, bool draft, byte notes, bool noOrient, bool usePage, short printRes, short vertPrintRes, double numHdr, double numFtr, short copies, bool useSmartPrint);

        /// <summary>
        /// Every value is passed by ref, so the caller's values stay as they were unless the grid
        /// sets them.
        /// </summary>
        bool ExcelGetPageSetup(short sheet, ref short paperSize, ref short scale, ref short pageStart, ref short fitWidth, ref short fitHeight, ref bool leftToRight, ref bool isPortrait, ref bool noPls, ref bool noColor, ref bool draft, ref byte notes, ref bool noOrient, ref bool usePage, ref short printRes, ref short vertPrintRes, ref double numHdr, ref double numFtr, ref short copies, ref bool fitToPage);

        /// <summary>
        /// The caller's hashtable is filled with the custom names.
        /// </summary>
        bool ExcelGetCustomNames(Hashtable customNames);

        /// <summary>
        /// Set conditional format..
        /// </summary>
        /// <param name="sheet">The sheetindex to specify the sheet.</param>
        /// <param name="firstRows">The array of first rows of the specified range of cond rule.</param>
        /// <param name="lastRows">The array of last rows of the specified range of cond rule.</param>
        /// <param name="firstCols">The array of first colums of the specified range of cond rule.</param>
        /// <param name="lastCols">The array of last columns of the specified range of cond rule.</param>
        /// <param name="comparisonOperator">Indicate the type of compareing.</param>
        /// <param name="xf">The top left of the xf of th first cell in the range of rule.</param>
        /// <param name="isFontSet">Whether the font is set.</param>
        /// <param name="fontStyle">The font style.</param>
        /// <param name="fontHeight">The font height.</param>
        /// <param name="firstCondition">The first condition expression.</param>
        /// <param name="lastCondition">The second condition expression.</param>
        /// <returns>Indicate whether the conditional format is set successfully.</returns>
        bool ExcelSetConditionalFormat(short sheet, ArrayList firstRows, ArrayList lastRows, ArrayList firstCols, ArrayList lastCols, byte comparisonOperator, JalneFenXF xf, bool isFontSet, System.Drawing.FontStyle fontStyle, int fontHeight, string firstCondition, string lastCondition);

        /// <summary>
        /// The arrays run in parallel, each entry lining up with the same cell in rows and columns.
        /// </summary>
        bool ExcelGetConditionalFormatsXML(short sheet, ref int[] rows, ref int[] columns, ref ArrayList[] xfLists, ref ArrayList[] firstConditionLists, ref ArrayList[] lastConditionLists, ref ArrayList[] opLists);

        /// <summary>
        /// The column bounds come before the row bounds here.
        /// </summary>
        bool ExcelSetAutoFilter(short sheet, int startColumn,int endColumn, int startRow, int endRow, ArrayList filterString);

        /// <summary>
        /// filterOutRows collects the rows the filter hides.
        /// </summary>
        bool ExcelGetAutoFilter(short sheet, ref int startColumn, ref int endColumn, ref int startRow, ref int endRow, ref ArrayList filterStringList, ref Hashtable filterOutRows);

        /// <summary>
        /// Header rows are counted apart from data rows, so cell positions can be shifted on
        /// export.
        /// </summary>
        int ExcelGetColumnHeaderRowCount(short sheet);

        int ExcelGetRowHeaderColumnCount(short sheet);

        bool ExcelSetValidationData(short sheet, ArrayList cellRgnList, string formula, bool isEditable);

        /// <summary>
        /// sharedList carries data for shared formulas.
        /// </summary>
        bool ExcelSetCellFormula(short sheet, int row, int col, string formula, ArrayList sharedList);

        /// <summary>
        /// To support lossless import and export, using this function to retrieve the picture information for export operations.
        /// </summary>
        /// <param name="sheet">The index of the sheet in the workbook.</param>
        /// <param name="themes">The theme of the sheet.</param>
        /// <param name="drawing">The drawing object of the sheet.</param>
        /// <param name="blips">The blip list of the sheet.</param>
        /// <returns>if there is any shape definition, return true; otherwise, return false</returns>
        bool ExcelSetShapes(short sheet, CT_OfficeStyleSheet themes, CT_Drawing1 drawing, List<Blip> blips);


        /// <summary>
        /// The caller's lists are filled, grouped by anchor kind.
        /// </summary>
        bool ExcelGetShapes(short sheet, List<CT_AbsoluteAnchor> absoluteAnchorList, List<CT_OneCellAnchor> oneCellAnchorList, List<CT_TwoCellAnchor> twoCellAnchorList, List<Blip> blips);

        /// <summary>
        /// Returns the position index.
        /// </summary>
        int ExcelGetOffset(short sheet, double index, bool isRowOffset);
    }
}
