/*
 * Holds sheets of cells in memory; the handler's load callbacks fill them and its save callbacks
 * read them back. Each sheet keeps its cells in a sorted dictionary keyed by row and column packed
 * into one long, so the save side walks them row by row. Formats read from a file go to ReadXFs or
 * ReadStyles, while saves draw on Formats. Only sheets, cell values, formulas, formats, notes and
 * note object ids are kept; most other callbacks report success and keep or answer nothing. A
 * sheet's index is its position in Sheets, so it must be added before any callback that names that
 * index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;

namespace FarPoint.Excel.Tests
{
    /// <summary>
    /// A small in-memory workbook that answers the file handler's read and write calls the way the
    /// grid and the web control do: sheets of cells holding a value, a formula and a format index.
    /// Formulas are kept as parsed expression bytes for .xls and as text for .xlsx.
    /// </summary>
    public class WorkbookHost : JalneFenBiffRead, JalneFenBiffWrite, JalneFenXml, ISupportedProduct
    {
        /// <summary>
        /// Each Cell holds one cell's value, formula, format index and note, and a cell exists only
        /// once it has been touched.
        /// </summary>
        public class Cell
        {
            public object Value;
            /// <summary>
            /// Holds a byte[] of parsed expression after a .xls load or a string after a .xlsx
            /// load; the save callbacks cast it back to the type they expect.
            /// </summary>
            public object Formula;
            /// <summary>
            /// Style -1, the default, selects Formats[0] on save, since a Style of i uses Formats[i
            /// + 1]; after a load it holds the index the reader gave.
            /// </summary>
            public int Style = -1;
            public string Note;
        }

        public class Sheet
        {
            public string Name;
            public bool Hidden;
            /// <summary>
            /// The key is the row shifted left 16 bits, ORed with the column: row 3, column 2 gives
            /// 196610. The column is decoded from the low 16 bits, so columns run from 0 to 65535,
            /// and within that range the sorted keys put cells in row-major order.
            /// </summary>
            public SortedDictionary<long, Cell> Cells = new SortedDictionary<long, Cell>();

            /// <summary>
            /// Reading a missing cell adds an empty one, so even a lookup makes the cell appear in
            /// later saves; Find looks without adding.
            /// </summary>
            public Cell this[int row, int column]
            {
                get
                {
                    Cell cell;
                    long key = ((long)row << 16) | (uint)column;
                    if (!Cells.TryGetValue(key, out cell))
                        Cells.Add(key, cell = new Cell());
                    return cell;
                }
            }

            /// <summary>
            /// Returns null for a missing cell and never adds one.
            /// </summary>
            public Cell Find(int row, int column)
            {
                Cell cell;
                return Cells.TryGetValue(((long)row << 16) | (uint)column, out cell) ? cell : null;
            }
        }

        /// <summary>The sheets, in order.</summary>
        public List<Sheet> Sheets = new List<Sheet>();

        /// <summary>The formats written: Formats[0] is the default, a cell with Style i uses Formats[i + 1].</summary>
        public List<ExcelXFormat> Formats = new List<ExcelXFormat> { new ExcelXFormat { Font = new Font("Arial", 10f) } };

        /// <summary>The cell formats read from a .xls file, by XF index.</summary>
        public List<JalneFenXF> ReadXFs = new List<JalneFenXF>();

        /// <summary>The cell formats read from a .xlsx file, by cell format index.</summary>
        public Dictionary<int, ExcelXMLStyle> ReadStyles = new Dictionary<int, ExcelXMLStyle>();

        /// <summary>
        /// Appends the sheet, so its index for the callbacks is its position in Sheets.
        /// </summary>
        public Sheet AddSheet(string name)
        {
            Sheet sheet = new Sheet { Name = name };
            Sheets.Add(sheet);
            return sheet;
        }

        public SupportedProduct Product => SupportedProduct.Desktop;

        /// <summary>
        /// Any sheetState other than zero marks the sheet hidden.
        /// </summary>
        public bool ExcelAddSheet(string sheetName, byte sheetState)
        {
            Sheet sheet = AddSheet(sheetName);
            sheet.Hidden = sheetState != 0;
            return true;
        }

        /// <summary>
        /// sheetIndex must name a sheet already added, or the List indexer throws; the cell is
        /// created if it is missing.
        /// </summary>
        public bool ExcelSetCellValue(short sheetIndex, int row, int column, object value)
        {
            Sheets[sheetIndex][row, column].Value = value;
            return true;
        }

        /// <summary>
        /// XFs are appended in arrival order, so each XF's position in ReadXFs is the number of XFs
        /// read before it.
        /// </summary>
        public bool ExcelSetXF(JalneFenXF xf)
        {
            ReadXFs.Add(xf);
            return true;
        }

        /// <summary>
        /// Only unnamed styles are kept, keyed by id, and a repeated id overwrites; named styles
        /// are dropped.
        /// </summary>
        public bool ExcelSetStyle(ExcelXMLStyle xmlStyle, string name, int id)
        {
            if (name == null)
                ReadStyles[id] = xmlStyle;
            return true;
        }

        /// <summary>
        /// Both overloads store the reader's style index as given; owningType is ignored.
        /// </summary>
        public bool ExcelSetCellFormat(short sheetIndex, int row, int column, int styleIndex, Type owningType)
        {
            Sheets[sheetIndex][row, column].Style = styleIndex;
            return true;
        }

        public bool ExcelSetCellFormat(short sheet, int row, int col, int styleIndex)
        {
            Sheets[sheet][row, col].Style = styleIndex;
            return true;
        }

        /// <summary>
        /// Reads as many bytes as the stream's total length, so the whole expression arrives only
        /// when the reader sits at the start of its stream; extraData and the anchor cell are
        /// ignored.
        /// </summary>
        public bool ExcelSetCellFormula(short sheetIndex, int row, int column, BinaryReader formulaData, BinaryReader extraData, int anchorRow, int anchorColumn)
        {
            Sheets[sheetIndex][row, column].Formula = formulaData.ReadBytes((int)formulaData.BaseStream.Length);
            return true;
        }

        /// <summary>
        /// Gives every cell listed in sharedList, each as {row, column} boxed ints, the same
        /// formula text; row and col set no formula unless that cell is in the list.
        /// </summary>
        public bool ExcelSetCellFormula(short sheet, int row, int col, string formula, ArrayList sharedList)
        {
            foreach (object[] cell in sharedList)
                Sheets[sheet][(int)cell[0], (int)cell[1]].Formula = formula;
            return true;
        }

        public bool ExcelSetCellFormula(short sheetIndex, int row, int column, string formula)
        {
            Sheets[sheetIndex][row, column].Formula = formula;
            return true;
        }

        public bool ExcelGetFontInfo(ref bool useFonts)
        {
            useFonts = true;
            return true;
        }

        public bool ExcelGetSheetCount(ref short sheetCount)
        {
            sheetCount = (short)Sheets.Count;
            return true;
        }

        /// <summary>
        /// Answers the sheet's name and, through hidden, its hidden flag.
        /// </summary>
        public string ExcelGetSheetInfo(short sheetIndex, ref bool hidden)
        {
            hidden = Sheets[sheetIndex].Hidden;
            return Sheets[sheetIndex].Name;
        }

        /// <summary>
        /// Formats are added in list order, so Formats[0], the default, comes first.
        /// </summary>
        public bool ExcelGetFormats(ArrayList formats)
        {
            formats.AddRange(Formats);
            return true;
        }

        /// <summary>
        /// Walks the cells in key order and appends coordinates, value, formula and style to four
        /// lists that stay aligned by index. Cells made by the indexer with nothing set still
        /// appear, with a null value and formula and a style of -1.
        /// </summary>
        public bool ExcelGetCellInfo(short sheetIndex, ArrayList cellCoord, ArrayList cellValue, ArrayList cellFormula, ArrayList formatIndex)
        {
            foreach (KeyValuePair<long, Cell> entry in Sheets[sheetIndex].Cells)
            {
                // Row is the key shifted right 16 bits and column its low 16 bits, undoing the
                // packing done by the sheet indexer.
                cellCoord.Add(new TriCoord(sheetIndex, (int)(entry.Key >> 16), (int)(entry.Key & 0xFFFF)));
                cellValue.Add(entry.Value.Value);
                cellFormula.Add(entry.Value.Formula);
                formatIndex.Add((short)entry.Value.Style);
            }
            return true;
        }

        /// <summary>
        /// The formula must be the byte[] stored by a .xls load; it comes back as the single item
        /// of a new list.
        /// </summary>
        public ArrayList ExcelGetCellFormula(short sheetIndex, int row, int column, object formula)
        {
            return new ArrayList { (byte[])formula };
        }

        /// <summary>
        /// The formula must be the string stored by a .xlsx load.
        /// </summary>
        public string ExcelGetCellFormulaString(object forumla, int row, int column)
        {
            return (string)forumla;
        }

        /// <summary>
        /// Counts are one past the highest row and column used, and they only grow from the
        /// caller's values: cells at (0, 0) and (4, 2) give 5 rows and 3 columns. A sheet with no
        /// cells leaves both counts as passed in.
        /// </summary>
        public bool ExcelGetDimensions(short sheetIndex, ref int columnCount, ref int rowCount)
        {
            foreach (long key in Sheets[sheetIndex].Cells.Keys)
            {
                rowCount = Math.Max(rowCount, (int)(key >> 16) + 1);
                columnCount = Math.Max(columnCount, (int)(key & 0xFFFF) + 1);
            }
            return true;
        }

        public bool ExcelGetSelectionList(short sheetIndex, ArrayList selectionList, ref Point activeCell, ref byte pane)
        {
            return pane == 3;
        }

        // The calls below carry settings the tests do not look at: the host keeps the defaults.
        public void Finish() { }
        /// <summary>
        /// No chart reader or writer is offered.
        /// </summary>
        public JalneFenChartReader ExcelChartReader { get { return null; } }
        public JalneFenChartWriter ExcelChartWriter { get { return null; } }
        public bool ExcelBof(short sheetIndex) { return true; }
        /// <summary>
        /// default here is null, so no shared formula is answered.
        /// </summary>
        public ArrayList ExcelGetSharedFormula(int row, int column) { return default; }
        /// <summary>
        /// This base keeps no 1904 flag; SettingsHost hides this member to store it.
        /// </summary>
        public bool ExcelSet1904(bool is1904) { return true; }
        public bool ExcelSetArrayFormula(int sheetIndex, int firstRow, int lastRow, short firstColumn, short lastColumn, byte[] parsedExpression, byte[] extra) { return true; }
        public bool ExcelSetBottomMargin(short sheetIndex, double margin) { return true; }
        public bool ExcelSetCalcCount(short sheetIndex, int iterations) { return true; }
        public bool ExcelSetCalcMode(short sheetIndex, short calcMode) { return true; }
        /// <summary>The object ids of the notes read, in order: each note's text comes with the next one.</summary>
        private readonly Queue<short> commentObjIds = new Queue<short>();
        /// <summary>
        /// Enqueue and Dequeue pair up first in, first out, so each id must be set before it is
        /// asked for; Dequeue on an empty queue throws InvalidOperationException.
        /// </summary>
        public bool ExcelSetCommentObjId(short objId) { commentObjIds.Enqueue(objId); return true; }
        public short ExcelGetCommentObjId() { return commentObjIds.Dequeue(); }

        /// <summary>
        /// Stores the note on the cell, adding the cell if needed; show is ignored.
        /// </summary>
        public bool ExcelSetCellNote(short sheetIndex, int row, int column, bool show, string note)
        {
            Sheets[sheetIndex][row, column].Note = note;
            return true;
        }

        /// <summary>
        /// Builds one note shape per cell with a note, in row-major key order, decoding row and
        /// column from the key; a sheet without notes gives an empty array.
        /// </summary>
        public ExcelShape[] ExcelGetNoteAsShape(int sheetIndex)
        {
            List<ExcelShape> notes = new List<ExcelShape>();
            foreach (KeyValuePair<long, Cell> entry in Sheets[sheetIndex].Cells)
            {
                if (entry.Value.Note != null)
                    notes.Add(new ExcelNoteShape { Row = (int)(entry.Key >> 16), Column = (int)(entry.Key & 0xFFFF), Text = entry.Value.Note });
            }
            return notes.ToArray();
        }
        public bool ExcelSetColInfo(short sheetIndex, short firstColumn, short lastColumn, short styleIndex, int width, bool hidden, byte outlineLevel, bool collapsed, bool isDataCell) { return true; }
        public bool ExcelSetColumnPageBreaks(short sheetIndex, int[] pageBreaks) { return true; }
        public bool ExcelSetConditionalFormat(short sheetIndex, int[] firstRows, int[] lastRows, int[] firstColumns, int[] lastColumns, byte condition, JalneFenXF format, bool isFontSet, FontStyle fontStyle, int fontHeight, int backColorIndex, byte[] operand1, byte[] operand2) { return true; }
        public bool ExcelSetCustomNames(short sheetIndex, ArrayList customNames) { return true; }
        public bool ExcelSetDefColWidth(short sheetIndex, short width) { return true; }
        public bool ExcelSetDefaultRowHeight(short sheetIndex, short height) { return true; }
        public bool ExcelSetDelta(short sheetIndex, double delta) { return true; }
        public bool ExcelSetDimensions(short sheetIndex, int firstRow, int lastRowPlus1, short firstColumn, short lastColumnPlus1) { return true; }
        public bool ExcelSetDisplayElements(short sheetIndex, bool showFormulas, bool showZeros, bool showGridLines, bool showHeaders, bool defaultGridColor) { return true; }
        public bool ExcelSetExternName(string name) { return true; }
        public bool ExcelSetExternSheet2(string fileName, string beginSheet, string endSheet) { return true; }
        public bool ExcelSetExternSheet2(short firstSheet, short lastSheet) { return true; }
        public bool ExcelSetFilePass() { return true; }
        public bool ExcelSetFooter(short sheetIndex, string footer) { return true; }
        public bool ExcelSetHCenter(short sheetIndex, bool center) { return true; }
        public bool ExcelSetHeader(short sheetIndex, string header) { return true; }
        public bool ExcelSetIteration(short sheetIndex, short iteration) { return true; }
        public bool ExcelSetLeftMargin(short sheetIndex, double margin) { return true; }
        public bool ExcelSetMergeCells(short sheetIndex, int firstRow, int lastRow, int firstColumn, int lastColumn) { return true; }
        public bool ExcelSetPageSetup(short sheetIndex, short paperSize, short scale, short pageStart, short fitWidth, short fitHeight, bool leftToRight, bool portrait, bool noPls, bool noColor, bool draft, bool notes, bool noOrient, bool usePage, short horizontalResolution, short verticalResolution, double headerMargin, double footerMargin, short copies) { return true; }
        public bool ExcelSetPane(short sheetIndex, int x, int y, int topRow, int leftColumn, int activePane, bool isFrozen) { return true; }
        public bool ExcelSetPassword(bool isSheet, int passwordKey) { return true; }
        public bool ExcelSetPrintArea(short sheetIndex, ArrayList printArea) { return true; }
        public bool ExcelSetPrintGridlines(short sheetIndex, bool print) { return true; }
        public bool ExcelSetPrintHeaders(short sheetIndex, bool print) { return true; }
        public bool ExcelSetPrintTitles(short sheetIndex, Hashtable printTitles) { return true; }
        public bool ExcelSetProtect(short sheetIndex, bool isProtected) { return true; }
        public bool ExcelSetSheetTabColor(short sheetIndex, Color color) { return true; }
        public bool ExcelSetPageSetup(short sheetIndex, short paperSize, short scale, short pageStart, short fitWidth, short fitHeight, bool leftToRight, bool portrait, bool noPls, bool noColor, bool draft, bool notes, bool noOrient, bool usePage, bool endNotes, short horizontalResolution, short verticalResolution, double headerMargin, double footerMargin, short copies, bool useSmartPrint) { return true; }
        public bool ExcelSetRefMode(short sheetIndex, int refMode) { return true; }
        public bool ExcelSetRightMargin(short sheetIndex, double margin) { return true; }
        public bool ExcelSetRowColGridColor(short sheetIndex, Color color) { return true; }
        public bool ExcelSetRowColumnHeaders(short sheetIndex, bool setRowHeaders, bool setColumnHeaders) { return true; }
        public bool ExcelSetRowInfo(short sheetIndex, int row, int firstColumn, int lastColumnPlus1, short styleIndex, int height, byte outlineLevel, bool collapsed, bool hidden, bool customHeight, bool isFormatted) { return true; }
        public bool ExcelSetRowPageBreaks(short sheetIndex, int[] pageBreaks) { return true; }
        public bool ExcelSetSaveExtLinks(bool saveLinks) { return true; }
        public bool ExcelSetScroll(bool showHorizontal, bool showVertical) { return true; }
        public bool ExcelSetSelection(short sheetIndex, byte pane, int activeRow, int activeColumn, int refCount, ArrayList firstRows, ArrayList lastRows, ArrayList firstColumns, ArrayList lastColumns) { return true; }
        public bool ExcelSetSharedFormula(int sheetIndex, int firstRow, int lastRow, short firstColumn, short lastColumn, byte[] parsedExpression, byte[] extra) { return true; }
        public bool ExcelSetSupbook2(short sheetCount, ArrayList supBooks) { return true; }
        public bool ExcelSetTabs(bool showTabs, int activeTab, int firstVisibleTab, int selectedTabCount, int tabRatio) { return true; }
        public bool ExcelSetTopLeft(short sheetIndex, int topRow, int leftColumn) { return true; }
        public bool ExcelSetTopMargin(short sheetIndex, double margin) { return true; }
        public bool ExcelSetVCenter(short sheetIndex, bool center) { return true; }
        /// <summary>
        /// The .xls validation-list setter keeps nothing, and its getter below adds nothing to the
        /// caller's lists.
        /// </summary>
        public void ExcelSetValidationData(int validationSheet, int inputSheet, ArrayList inputRanges, string[] items, ArrayList validationRanges) { }
        public bool ExcelSetWindow(Rectangle window, bool hidden, bool iconic) { return true; }
        public bool ExcelSetZoom(short sheetIndex, float zoom) { return true; }
        /// <summary>
        /// No value is ever reported as a calculation error.
        /// </summary>
        public bool ExcelIsCalcError(object value, ref short errorValue) { return false; }
        public bool ExcelGetExternNames(ArrayList externNames) { return true; }
        public bool ExcelGetNames(ArrayList names, ArrayList definitions, ArrayList uniqueSheets, bool haveExternNames) { return true; }
        public bool ExcelGetPrintTitles(short sheetIndex, ref int row, ref int column, ref int rowCount, ref int columnCount) { return true; }
        public bool ExcelGetAxisInfo(short sheetIndex, ArrayList indexList, ArrayList sizeList, ArrayList hiddenList, ArrayList styleIndexList, ArrayList styleHasDirectList, ArrayList outlineLevelList, ArrayList outlineCollapsedList, ArrayList groupCollapsedList, bool horizontal, ref int boundLevelCount) { return true; }
        public bool ExcelGetTabs(ref bool showTabs, ref int activeSheet, ref int firstSheet, ref int selectedSheetCount, ref int tabRatio) { return true; }
        public bool ExcelGetScroll(ref bool horizontal, ref bool vertical) { return true; }
        public bool ExcelGetDisplayElements(short sheetIndex, ref bool showFormulas, ref bool showZeros, ref bool showGridLines, ref bool showHeaders, ref bool rightToLeft) { return true; }
        public bool ExcelGetTopLeft(short sheetIndex, ref int topRow, ref int leftColumn) { return true; }
        public bool ExcelGetFrozen(short sheetIndex, ref int frozenRows, ref int frozenColumns, ref int trailingRows, ref int trailingColumns) { return true; }
        public bool ExcelGetZoom(short sheetIndex, ref float zoom) { return true; }
        public bool ExcelGetMergeCells(short sheetIndex, ref int count, ArrayList firstRows, ArrayList lastRows, ArrayList firstColumns, ArrayList lastColumns) { return true; }
        public Color ExcelGetRowColGridColor(short sheetIndex) { return default; }
        public bool ExcelGetLeftMargin(short sheetIndex, ref double margin) { return true; }
        public bool ExcelGetRightMargin(short sheetIndex, ref double margin) { return true; }
        public bool ExcelGetTopMargin(short sheetIndex, ref double margin) { return true; }
        public bool ExcelGetBottomMargin(short sheetIndex, ref double margin) { return true; }
        public bool ExcelGetHeader(short sheetIndex, StringBuilder header) { return true; }
        public bool ExcelGetFooter(short sheetIndex, StringBuilder footer) { return true; }
        public bool ExcelGetHCenter(short sheetIndex, ref bool center) { return true; }
        public bool ExcelGetVCenter(short sheetIndex, ref bool center) { return true; }
        public bool ExcelGetPrintGridlines(short sheetIndex, ref bool print) { return true; }
        public bool ExcelGetPrintHeaders(short sheetIndex, ref bool print) { return true; }
        public bool ExcelGetCalcCount(short sheetIndex, ref short count) { return true; }
        public bool ExcelGetIteration(short sheetIndex, ref short iteration) { return true; }
        public bool ExcelGetDelta(short sheetIndex, ref double delta) { return true; }
        public bool ExcelGetRefMode(short sheetIndex, ref int refMode) { return true; }
        public bool ExcelGetDefaultRowHeight(short sheetIndex, ref short height) { return true; }
        public bool ExcelGetDefColWidth(short sheetIndex, ref short width) { return true; }
        public bool ExcelGetProtect(short sheetIndex, ref bool isProtected) { return true; }
        /// <summary>
        /// Reports no tab colour: the colour is Color.Empty and the call returns false.
        /// </summary>
        public bool ExcelGetSheetTabColor(short sheetIndex, out Color color) { color = Color.Empty; return false; }
        public bool ExcelGetRowPageBreaks(short sheetIndex, ArrayList pageBreaks) { return true; }
        public bool ExcelGetColumnPageBreaks(short sheetIndex, ArrayList pageBreaks) { return true; }
        public bool ExcelGetPane(short sheetIndex, ref int x, ref int y, ref int topRow, ref int leftColumn, ref int activePane) { return true; }
        public bool ExcelGetConditionalFormats(short sheetIndex, ref int[] rows, ref int[] columns, ref ArrayList[] formats, ref ArrayList[] firstConditions, ref ArrayList[] lastConditions, ref ArrayList[] operators) { return true; }
        public void ExcelGetValidationData(int sheetIndex, ArrayList items, ArrayList rows, ArrayList columns, ArrayList editable) { }
        public bool ExcelGetRightToLeft() { return true; }
        public bool ExcelXML() { return true; }
        public bool ExcelGetDefaultRowHeight(short sheet, ref double rowHeight) { return true; }
        public bool ExcelSetDefaultRowHeight(short sheet, double height) { return true; }
        public bool ExcelGetDefColWidth(short sheet, ref double colWidth) { return true; }
        public bool ExcelSetDefColWidth(short sheet, double width) { return true; }
        public bool ExcelSetColInfo(short sheet, int colFirst, int colLast, int styleId, double width, bool hidden, byte outlineLevel, bool collapsed, bool needExtend) { return true; }
        public bool ExcelSetRowInfo(short sheet, int row, int colFirstDef, int colLastDefPlus1, int styleIndex, double height, bool hidden, byte outlineLevel, bool collapsed) { return true; }
        public bool ExcelSetVisible(short sheet, bool isSheetVisible) { return true; }
        public bool ExcelSetCustomNames(ArrayList sheetIndexList, ArrayList customNameList, ArrayList customNameDefinitionList) { return true; }
        public bool ExcelGetDefColWidthXML(short sheet, ref short colWidth) { return true; }
        public bool ExcelSetPageSetup(short sheet, short paperSize, short scale, short pageStart, short fitWidth, short fitHeight, bool leftToRight, bool isPortrait, bool noPls, bool noColor, bool draft, byte notes, bool noOrient, bool usePage, short printRes, short vertPrintRes, double numHdr, double numFtr, short copies, bool useSmartPrint) { return true; }
        public bool ExcelGetPageSetup(short sheet, ref short paperSize, ref short scale, ref short pageStart, ref short fitWidth, ref short fitHeight, ref bool leftToRight, ref bool isPortrait, ref bool noPls, ref bool noColor, ref bool draft, ref byte notes, ref bool noOrient, ref bool usePage, ref short printRes, ref short vertPrintRes, ref double numHdr, ref double numFtr, ref short copies, ref bool fitToPage) { return true; }
        public bool ExcelGetCustomNames(Hashtable customNames) { return true; }
        public bool ExcelSetConditionalFormat(short sheet, ArrayList firstRows, ArrayList lastRows, ArrayList firstCols, ArrayList lastCols, byte comparisonOperator, JalneFenXF xf, bool isFontSet, System.Drawing.FontStyle fontStyle, int fontHeight, string firstCondition, string lastCondition) { return true; }
        public bool ExcelGetConditionalFormatsXML(short sheet, ref int[] rows, ref int[] columns, ref ArrayList[] xfLists, ref ArrayList[] firstConditionLists, ref ArrayList[] lastConditionLists, ref ArrayList[] opLists) { return true; }
        public bool ExcelSetAutoFilter(short sheet, int startColumn,int endColumn, int startRow, int endRow, ArrayList filterString) { return true; }
        public bool ExcelGetAutoFilter(short sheet, ref int startColumn, ref int endColumn, ref int startRow, ref int endRow, ref ArrayList filterStringList, ref Hashtable filterOutRows) { return true; }
        /// <summary>
        /// Both header counts answer 0, the default int.
        /// </summary>
        public int ExcelGetColumnHeaderRowCount(short sheet) { return default; }
        public int ExcelGetRowHeaderColumnCount(short sheet) { return default; }
        public bool ExcelSetValidationData(short sheet, ArrayList cellRgnList, string formula, bool isEditable) { return true; }
        /// <summary>
        /// Drawings and pictures are neither kept nor answered here; SettingsHost hides both
        /// members to store them.
        /// </summary>
        public bool ExcelSetShapes(short sheet, CT_OfficeStyleSheet themes, CT_Drawing1 drawing, List<Blip> blips) { return true; }
        public bool ExcelGetShapes(short sheet, List<CT_AbsoluteAnchor> absoluteAnchorList, List<CT_OneCellAnchor> oneCellAnchorList, List<CT_TwoCellAnchor> twoCellAnchorList, List<Blip> blips) { return true; }
        /// <summary>
        /// Every offset is answered as 0.
        /// </summary>
        public int ExcelGetOffset(short sheet, double index, bool isRowOffset) { return default; }
    }
}
