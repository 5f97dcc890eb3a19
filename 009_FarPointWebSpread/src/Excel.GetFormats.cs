using System.Collections;
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Xml.Serialization;
using FarPoint.Excel;
using FarPoint.Web.Spread.Design;
using FarPoint.CalcEngine;

namespace FarPoint.Web.Spread
{
    /// <remarks>
    /// The Excel object is an independent Excel parser in the sense that this class handles the mapping between the spread and the excel object mode.
    /// In order to accomplish this the excel object implements and registers for the read and write interface.
    /// The typical sequence of events is as follows::
    /// 1. Create an Excel object
    ///	2. Call Open or Save on the excel object
    /// (Open) Read all pertinent data from the excel form (styles, rows, columns, etc.)
    /// (Save) Call GetInfo on the excel object, the excel object will then call back to this object and we must fill in the relevent
    /// write values to allow the excel object to write those values to the excel form
    /// </remarks>
    internal partial class Excel : FarPoint.Excel.JalneFenRead, FarPoint.Excel.JalneFenBiffRead, FarPoint.Excel.JalneFenWrite, FarPoint.Excel.JalneFenXml, FarPoint.Excel.JalneFenBiffWrite, IParseFormatHandler
    {
        /// <summary>
        /// This method returns if the font name information is vailable or not.
        /// </summary>
        /// <param name="getDefaultFontNameFromResource">if true, the default font name is taken from a resource
        /// </param>
        /// <returns>true, if info is available
        /// </returns>
        public bool ExcelGetFontInfo(ref bool getDefaultFontNameFromResource)
        {
            // Font info is always reported as available, with the default name taken from a
            // resource.
            getDefaultFontNameFromResource = true;

            return true;
        }
        /// <summary>
        /// Fills in the formats to write.
        /// </summary>
        /// <param name="formats">array list of formats<see cref="FarPoint.Excel.ExcelXFormat"/> is array element
        /// formats[0] is the default format used for any blank cell not explicitly defined elsewhere
        /// formats[i] is explicitly defined formats
        /// </param>
        /// <returns>Returns true when this info is valid</returns>
        public bool ExcelGetFormats(System.Collections.ArrayList formats)
        {
            int sheetCount = this.spread.Sheets.Count;
            FarPoint.Excel.ExcelXFormat format = new ExcelXFormat();
            ArrayList fonts = new ArrayList();
            StyleInfo stDefault = new StyleInfo();
            StyleInfo[] dataStyles = new StyleInfo[sheetCount];

            // formats[0] is the default format for blank cells. It is built from the data area
            // default against itself, and the formats added later follow styleList order.
            stDefault = (StyleInfo)DefaultStyleCollection.DataAreaDefault.Clone();
            format = (ExcelXFormat)XFFromStyle(stDefault, stDefault, false);
            formats.Add(format);
            for (int sheet = 0; sheet < sheetCount; sheet++)
            {
                //default is that there is one non-default cell
                int cornerRowCount = 1;
                int cornerColCount = 1;
                int rowCount;
                int colCount;
                SheetView st = this.spread.Sheets[sheet];
                bool saveRowHeader = this.IsSaveRowHeaders();
                bool saveColHeader = this.IsSaveColumnHeaders();
                short index = -1;
                // Entry (sheet, -1, -1) holds the sheet-wide data style. Its value and formula are
                // null, and it is marked as composed. The parallel lists cellNotDefaultList,
                // cellStyleIndexList, isStyleComposedList, cellValueList and cellFormulaList must
                // always grow together so one index describes one cell.
                dataStyles[sheet] = st.StyleModel.GetCompositeInfo(-1, -1, -1, null);
                // The sheet's back color only fills in when the composite style has no back color
                // of its own.
                if (st.BackColor != Color.Empty && dataStyles[sheet].BackColor == Color.Empty)
                    dataStyles[sheet].BackColor = st.BackColor;
                index = this.FindStyleInList(this.styleList, dataStyles[sheet]);
                if (index == -1)
                    index = (short)this.styleList.Add(dataStyles[sheet]);
                TriCoord point = new TriCoord(sheet, -1, -1);
                this.cellStyleIndexList.Add(index);
                this.isStyleComposedList.Add(true);
                this.cellNotDefaultList.Add(point);
                this.cellValueList.Add(null);
                this.cellFormulaList.Add(null);
                if (saveColHeader)
                {
                    colCount = st.ColumnCount;
                    rowCount = cornerRowCount = st.ColumnHeader.RowCount;
                    int startRow = 0;
                    // Column header cells are shifted right by the row header width when row
                    // headers are also written. The corner then sits at the top left.
                    int startColumn = saveRowHeader ? st.RowHeader.ColumnCount : 0;
                    this.FindModifiedCells(st.ColumnHeaderStyleModel, st.ColumnHeaderDataModel, sheet, rowCount, colCount, 0, 0, startRow, startColumn, false, true);
                }
                if (saveRowHeader)
                {
                    cornerColCount = colCount = st.RowHeader.ColumnCount;
                    rowCount = st.RowCount;
                    // Row header cells are shifted down by the column header height when column
                    // headers are also written.
                    int startRow = saveColHeader ? st.ColumnHeader.RowCount : 0;
                    int startColumn = 0;
                    this.FindModifiedCells(st.RowHeaderStyleModel, st.RowHeaderDataModel, sheet, rowCount, colCount, 0, 0, startRow, startColumn, true, false);
                }
                if (saveRowHeader && saveColHeader)
                {
                    // cornerRowCount and cornerColCount default to 1. Here both headers are saved,
                    // so both were set to the header sizes above.
                    for (int r = 0; r < cornerRowCount; r++)
                    {
                        for (int col = 0; col < cornerColCount; col++)
                        {
                            point = new TriCoord(sheet, r, col);
                            // Corner cells are added without a duplicate lookup, so each corner
                            // cell gets its own style entry. They are marked as not composed and
                            // keep their corner values.
                            index = (short)this.styleList.Add(st.SheetCornerStyleModel.GetCompositeInfo(r, col, -1, null));
                            this.cellStyleIndexList.Add(index);
                            this.cellNotDefaultList.Add(point);
                            this.cellValueList.Add(st.SheetCornerDataModel.GetValue(r, col));
                            this.cellFormulaList.Add(null);
                            this.isStyleComposedList.Add(false);
                        }
                    }
                }
                colCount = st.ColumnCount;
                rowCount = st.RowCount;
                int startNonHeaderCell = 0;
                int startNonHeaderCol = 0;
                // Data cells start after any saved header rows and columns, so Excel row 0 is a
                // header row when headers are saved.
                int startHeaderRow = saveColHeader ? st.ColumnHeader.RowCount : 0;
                int startHeaderCol = saveRowHeader ? st.RowHeader.ColumnCount : 0;
                this.FindModifiedCells(st.StyleModel, st.DataModel, sheet, rowCount, colCount, startNonHeaderCell, startNonHeaderCol, startHeaderRow, startHeaderCol, false, false);
                if (saveRowHeader)
                {
                    // The count is taken before the loop, so entries added below are not scanned
                    // again. Duplicate checks only compare against entries that existed before
                    // this pass.
                    int cnt = this.cellNotDefaultList.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        point = (TriCoord)this.cellNotDefaultList[i];
                        // A data-area entry with column -1 stands for a whole row. For each such
                        // row, every row header cell in that row is added unless the header pass
                        // already listed it. This keeps the header cells beside a styled row
                        // present in the output.
                        if ((((point.Sheet == sheet) && (point.Row >= startNonHeaderCell)) && (point.Col == -1)))
                        {
                            for (int col = 0; col < st.RowHeader.ColumnCount; col++)
                            {
                                bool alreadyFound = false;
                                point = new TriCoord(sheet, point.Row, col);
                                for (int j = 0; j < cnt; j++)
                                {
                                    if (TriCoordCompare.Compare(point, (TriCoord)this.cellNotDefaultList[j]) == 0)
                                    {
                                        alreadyFound = true;
                                        break;
                                    }
                                }
                                if (!alreadyFound)
                                {
                                    // Sheet rows include the column header rows when those are
                                    // saved. Subtracting startHeaderRow turns the row back into a
                                    // row header row. For example, with 2 header rows, sheet row 5
                                    // reads row header row 3.
                                    StyleInfo styleInfo = st.RowHeaderStyleModel.GetCompositeInfo(point.Row - startHeaderRow, col, -1, null);
                                    index = this.FindStyleInList(this.styleList, styleInfo);
                                    if (index == -1)
                                        index = (short)this.styleList.Add(styleInfo);
                                    this.cellNotDefaultList.Add(point);
                                    this.cellStyleIndexList.Add(index);
                                    this.isStyleComposedList.Add(true);
                                    this.cellValueList.Add(null);
                                    this.cellFormulaList.Add(null);
                                }
                            }
                        }
                    }
                }
            }
            for (int i = 0; i < sheetCount; i++)
            {
                // Window and Transparent back colors are cleared to Empty, and any other color is
                // kept. This runs after the style list is built, so the cleared value shows only
                // in formats built from these same objects.
                if ((dataStyles[i].BackColor != SystemColors.Window) && (dataStyles[i].BackColor != Color.Transparent))
                {
                    continue;
                }
                dataStyles[i].BackColor = Color.Empty;
            }

            int c = this.styleList.Count;
            for (int i = 0; i < c; i++)
            {
                format = (ExcelXFormat)XFFromStyle((StyleInfo)this.styleList[i], stDefault, false);
                // FormatID 49 is the built-in text format. A text-formatted cell holding a string
                // longer than 255 characters is written with the general format (0) and wrapping
                // instead, so the whole value stays visible. One long string changes the shared
                // format for every cell using this style.
                if (format.FormatID == 49)
                {
                    int index;
                    // Walks every cell entry that uses style i. Each search starts one past the
                    // previous hit, so each entry is checked once and the loop ends when IndexOf
                    // returns -1.
                    int lastIndex = index = this.cellStyleIndexList.IndexOf(i);
                    while (index != -1)
                    {
                        if (this.cellValueList[index] is string && ((String)this.cellValueList[index]).Length > 255)
                        {
                            format.FormatID = 0;
                            format.Wrap = true;
                        }
                        index = this.cellStyleIndexList.IndexOf(i, lastIndex + 1);
                        lastIndex = index;
                    }
                }
                formats.Add(format);
            }
            return true;

        }
        /// <summary>
        /// Gets the frozen row and column counts of a sheet.
        /// </summary>
        /// <param name="sheet">Sheet index</param>
        /// <param name="frozenRowCount">The number of frozen rows on the sheet</param>
        /// <param name="frozenColumnCount">The number of frozen columns on the sheet</param>
        /// <param name="frozenTrailingRowCount">The number of frozen trailing rows on the sheet</param>
        /// <param name="frozenTrailingColumnCount">The number of frozen trailing columns on the sheet</param>
        /// <returns>Returns true when this info is valid</returns>
        public bool ExcelGetFrozen(short sheet, ref int frozenRowCount, ref int frozenColumnCount, ref int frozenTrailingRowCount, ref int frozenTrailingColumnCount)
        {
            // The incoming sheet index is mapped through IndexMap before the sheet lookup.
            SheetView sv = this.spread.Sheets[IndexMap(sheet)];
            bool saveColumnHeader = this.IsSaveColumnHeaders();
            bool saveRowHeader = this.IsSaveRowHeaders();
            // Saved header rows and columns become ordinary frozen cells in the sheet. For
            // example, 1 frozen row plus 2 header rows gives 3 frozen rows. Trailing counts are
            // left unchanged.
            frozenRowCount = sv.FrozenRowCount + (saveColumnHeader ? sv.ColumnHeader.RowCount : 0);
            frozenColumnCount = sv.FrozenColumnCount + (saveRowHeader ? sv.RowHeader.ColumnCount : 0);
            return true;
        }

        /// <summary>
        /// Gets the function names to write.
        /// </summary>
        /// <param name="fnNames">an array list of function names</param>
        /// <returns>Returns true when this info is valid</returns>
        public bool ExcelGetFunctions(System.Collections.ArrayList fnNames)
        {
            return true;
        }
        /// <summary>
        /// Gets whether iteration is enabled on a sheet.
        /// </summary>
        /// <param name="sheet">Sheet index</param>
        /// <param name="iteration">iteration true or false(the values should be either 1 or 0)</param>
        /// <returns>Returns true when this info is valid</returns>
        public bool ExcelGetIteration(short sheet, ref short iteration)
        {
            // Excel expects 1 or 0 rather than a bool.
            iteration = (short)(this.spread.Sheets[sheet].Iteration ? 1 : 0);

            return true;
        }
        /// <summary>
        /// Gets the maximum iteration count of a sheet.
        /// </summary>
        /// <param name="sheet">Sheet index</param>
        /// <param name="iterCount">the iteration count to use to calculate a formula </param>
        /// <returns>Returns true when this info is valid</returns>
        public bool ExcelGetIterationCount(short sheet, ref int iterCount)
        {
            iterCount = this.spread.Sheets[sheet].MaximumIterations;

            return true;
        }

    }
}
