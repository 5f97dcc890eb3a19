using System;

namespace FarPoint.Excel
{
    /// <summary>
    /// Supplies what the BIFF8 writer puts into a .xls workbook stream.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [CLSCompliant(false)]
    public interface JalneFenBiffWrite : JalneFenWrite
    {
        /// <summary>The default row height of a sheet, in twips.</summary>
        bool ExcelGetDefaultRowHeight(short sheetIndex, ref short height);
        /// <summary>The default column width of a sheet, in characters.</summary>
        bool ExcelGetDefColWidth(short sheetIndex, ref short width);
        /// <summary>Whether the sheet is protected.</summary>
        bool ExcelGetProtect(short sheetIndex, ref bool isProtected);
        /// <summary>The colour of the sheet's tab; false when it has none.</summary>
        bool ExcelGetSheetTabColor(short sheetIndex, out System.Drawing.Color color);
        /// <summary>The 0-based rows of a sheet that begin a new printed page.</summary>
        bool ExcelGetRowPageBreaks(short sheetIndex, System.Collections.ArrayList pageBreaks);
        /// <summary>The 0-based columns of a sheet that begin a new printed page.</summary>
        bool ExcelGetColumnPageBreaks(short sheetIndex, System.Collections.ArrayList pageBreaks);
        /// <summary>The split of a sheet's panes when they are not frozen: the width (x) and height (y) of the first pane in twips (0 for no split), the top row and left column of the other panes, and the active pane (0 bottom right, 1 top right, 2 bottom left, 3 top left).</summary>
        bool ExcelGetPane(short sheetIndex, ref int x, ref int y, ref int topRow, ref int leftColumn, ref int activePane);
        /// <summary>
        /// The conditional formats of a sheet, one block for each range: rows and columns hold the
        /// first and last of each range (-1 for an open end); for each block the formats, the
        /// first and last conditions (parsed token lists) and the operators of its rules (0 a
        /// formula, 1 to 8 a comparison of the cell value).
        /// </summary>
        bool ExcelGetConditionalFormats(short sheetIndex, ref int[] rows, ref int[] columns, ref System.Collections.ArrayList[] formats, ref System.Collections.ArrayList[] firstConditions, ref System.Collections.ArrayList[] lastConditions, ref System.Collections.ArrayList[] operators);
    }
}
