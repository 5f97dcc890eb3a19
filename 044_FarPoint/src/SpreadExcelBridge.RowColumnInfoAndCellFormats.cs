/*
 * Moves row, column, cell-format and formula data between Spread sheets and an Excel
 * reader/writer. The ExcelSet* methods apply incoming records to a sheet chosen by GetSheet, and
 * the ExcelGet* methods gather outgoing records for a sheet of spreadControl into ArrayLists the
 * caller supplies. Incoming format indices become style names through generatedStyleNames and then
 * NamedStyle objects. On the export side, cellDataList holds the entries of all sheets back to
 * back, with pendingRows giving each sheet's count, so ExcelGetCellInfo and ExcelGetAxisInfo first
 * sum the counts of earlier sheets to find their slice. Bits in saveFlags, tested against the
 * constants below and through HasSaveFlag2 and HasSaveFlag4, decide how headers, filtered rows,
 * view order and automatic row heights shape the axis output.
 */
using System;
using System.Collections; 
using System.Collections.Generic;
using System.Globalization;

using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

using Spread    = FarPoint.Win.Spread; 

internal partial class SpreadExcelBridge
{
    /// <summary>
    /// Bit masks tested against saveFlags in ExcelGetAxisInfo. Each test passes only when every bit
    /// of the constant is set in saveFlags, not just any one of them.
    /// </summary>
    private const int SaveAsFilteredFlag = 8;
    private const int SaveAsViewedFlags = 136;
    private const int AutoRowHeightFlag = 4096;

    #region SetColInfoBiff8
    /// <summary>
    /// Set columns information
    /// </summary>
    /// <param name="sheetIndex">Index of the sheet</param>
    /// <param name="colIndex">First column index</param>
    /// <param name="lastColIndex">Last column index</param>
    /// <param name="xfIndex">Index of the shared format</param>
    /// <param name="colWidth">Width of the column</param>
    /// <param name="hidden">Is the column hidden</param>
    /// <param name="outlineLevel">Outline level</param>
    /// <param name="isMarked">Is Marked for outlining</param>
    /// <param name="collapsed">Allows the column count to grow up to the last column</param>
    /// <returns>True if succeeded</returns>
    public bool ExcelSetColInfo(short sheetIndex, int colIndex, int lastColIndex, int xfIndex, double colWidth, bool hidden, byte outlineLevel, bool isMarked, bool collapsed)
    {
        NamedStyle style = null;
        int lastCol = 0;
        
        // GetSheet may ignore sheetIndex and use mappedSheetIndex instead, so every ExcelSet* call
        // made while a sheet is mapped lands on that sheet.
        SheetView sheet = GetSheet(sheetIndex);

        // An out-of-range end column is either trimmed or honoured. Example: with ColumnCount 10
        // and lastColIndex 15, collapsed false trims lastColIndex to 9, and collapsed true grows
        // the sheet to 16 columns.
        if (lastColIndex >= sheet.ColumnCount)
        {
            if (!collapsed)
                lastColIndex = sheet.ColumnCount - 1;
            else
            {
                // isFreezing is cleared only for the count change and is then set to true,
                // whatever it was before.
                sheet.isFreezing = false;
                sheet.ColumnCount = lastColIndex + 1;
                sheet.isFreezing = true;
            }
        }

        // This also caps the loop at the data model's column count, which can be smaller than the
        // sheet's, so the loop never touches a column the model lacks.
        lastCol = Math.Min(sheet.DataModel.ColumnCount - 1, lastColIndex);

        // An xfIndex of -1, or a missing or empty style name, leaves style null. The loop below
        // then writes null as each column's direct style.
        if (xfIndex != -1)
        {
            string format = generatedStyleNames[xfIndex];

            if (format != null && format.Length > 0)
            {
                // The name is looked up in the control's named styles when a control exists,
                // otherwise in the single sheetView's.
                if (spreadControl != null)
                    style = spreadControl.NamedStyles.Find(format);
                else
                    style = sheetView.NamedStyles.Find(format);
            }
        }

        ISheetStyleModel styleModel = sheet.StyleModel;

        for (int i = colIndex; i <= lastCol; i++)
        {
            // The row index -1 addresses the whole column.
            styleModel.SetDirectInfo(-1, i, style);

            // A hidden column that belongs to an outline is collapsed through its range group
            // rather than made invisible directly, so the group state and the visibility stay
            // consistent.
            if (hidden)
            {
                if (outlineLevel > 0)
                    sheet.RangeGroupModel.Expands(i, false, false);
                else
                    sheet.ColumnAxisModel.SetVisible(i, false);
            }

            // Convert.ToInt32 rounds half to even, so 64.5 becomes 64 and 65.5 becomes 66. A
            // non-positive width sets 0 only for visible columns; a hidden column keeps its
            // current width.
            if (colWidth > 0)
                sheet.SetColumnWidth(i, Convert.ToInt32(colWidth));
            else if (!hidden)
                sheet.SetColumnWidth(i, 0);
        }

        // One group is added over the whole column span per outline level. Level 3 calls
        // AddRangeGroup three times, nesting three groups over colIndex..lastCol.
        for (int i = 0; i < outlineLevel; i++)
        {
            ((IRangeGroupSupport)sheet).AddRangeGroup(colIndex, lastCol - colIndex + 1, false);
        }

        // ExpandParentGroups is called only after all levels exist, because it works on groups
        // that these AddRangeGroup calls may have just created.
        if (isMarked)
            ExpandParentGroups(sheet, outlineLevel, colIndex, false);

        return true;
    }     

    /// <summary>
    /// Whenever activeSheetIndex is not -1, the control sheet at mappedSheetIndex is returned
    /// regardless of sheetIndex. Without a control, the one sheetView is always returned.
    /// </summary>
    private SheetView GetSheet(short sheetIndex)
    {
        if (spreadControl != null)
            return spreadControl.Sheets[activeSheetIndex != -1 ? this.mappedSheetIndex : sheetIndex];

        return sheetView;
    }
    #endregion
    #region SetRowInfo
    /// <summary>
    /// Both short-index overloads funnel into the object overload below; this one discards the
    /// style it reports.
    /// </summary>
    public bool ExcelSetRowInfo(short sheet, int rowIndex, int lastRowIndex, int xfIndex, int ifmt, double rowHeight, bool hidden, byte outlineLevel, bool isMarked)
    {
        object userData;
        return ExcelSetRowInfo(sheet, rowIndex, lastRowIndex, xfIndex, ifmt, rowHeight, hidden, outlineLevel, isMarked, out userData);
    }

    public bool ExcelSetRowInfo(short sheet, int rowIndex, int lastRowIndex, int xfIndex, int ifmt, double rowHeight, bool hidden, byte outlineLevel, bool isMarked, out object userData)
    {
        SheetView worksheet = GetSheet(sheet);

        return ExcelSetRowInfo(worksheet, rowIndex, lastRowIndex, xfIndex, ifmt, rowHeight, hidden, outlineLevel, isMarked, out userData);
    }      

    /// <summary>
    /// The row style comes from ifmt. userData receives that NamedStyle so the caller can hand it
    /// back later, and stays null when ifmt is -1.
    /// </summary>
    public bool ExcelSetRowInfo(object worksheet, int rowIndex, int lastRowIndex, int xfIndex, int ifmt, double rowHeight, bool hidden, byte outlineLevel, bool isMarked, out object userData)
    {
        NamedStyle rowStyle = null;
        SheetView sheet = worksheet as SheetView;

        userData = null;

        // Unlike columns, rows always grow: a rowIndex past the end raises RowCount to rowIndex +
        // 1, with isFreezing cleared during the change and set to true afterwards.
        if (rowIndex >= sheet.RowCount)
        {
            sheet.isFreezing = false;
            sheet.RowCount = rowIndex + 1;
            sheet.isFreezing = true;
        }

        if (ifmt != -1)
        {
            // Only the sheet's own NamedStyles are searched here, even when a control exists. The
            // name is not checked for null or emptiness before Find.
            string format = generatedStyleNames[ifmt];

            rowStyle = sheet.NamedStyles.Find(format);
            // The column index -1 applies the style to the whole row.
            sheet.StyleModel.SetDirectInfo(rowIndex, -1, rowStyle);

            userData = rowStyle;
        }     
 
        // A rowHeight of -1 leaves the height alone. Otherwise the height is rowHeight *
        // RowEmuFactor / 72, rounded half to even by Convert.ToInt32.
        if (rowHeight != -1)
        {
            double rowHeightInches = Convert.ToDouble(rowHeight, CultureInfo.InvariantCulture) * RowEmuFactor / 72;
            int height = Convert.ToInt32(rowHeightInches, CultureInfo.InvariantCulture);

            // only actual row size can change RowAxisModel height
            if (height != sheet.RowAxisModel.GetSize(-1))
                sheet.RowAxisModel.SetSize(rowIndex, height);
        }

        // As with columns, a hidden row inside an outline is collapsed through its range group
        // instead of being set invisible.
        if (hidden)
        {
            if (outlineLevel > 0)
                sheet.RangeGroupModel.Expands(rowIndex, true, false);
            else
                sheet.RowAxisModel.SetVisible(rowIndex, false);
        }

        // Each outline level adds a one-row group at rowIndex. Level 2 adds two nested single-row
        // groups; the range group model decides how they combine with neighbours.
        for (int i = 0; i < outlineLevel; i++)
        {
            ((IRangeGroupSupport)sheet).AddRangeGroup(rowIndex, 1, true);
        }

        if (isMarked)
            ExpandParentGroups(sheet, outlineLevel, rowIndex, true);

        return true;
    }
    #endregion SetRowInfo
    #region SetCellFormat

    /// <summary>
    /// The short-index overloads resolve the sheet through GetSheet, and the object overloads end
    /// in the four-out-parameter version, which does the work.
    /// </summary>
    public bool ExcelSetCellFormat(short sheet, int rowIndex, int colIndex, int cellIndex)
    {
        object usrObj;
        return ExcelSetCellFormat(sheet, rowIndex, colIndex, cellIndex, out usrObj);
    }

    public bool ExcelSetCellFormat(short sheet, int rowIndex, int colIndex, int cellIndex, out object usrObj)
    {
        SheetView worksheet = GetSheet(sheet);

        return ExcelSetCellFormat(worksheet, rowIndex, colIndex, cellIndex, out usrObj);
    }

    public bool ExcelSetCellFormat(object worksheet, int rowIndex, int colIndex, int cellIndex, out object usrObj)
    {
        string format;
        return ExcelSetCellFormat(worksheet, rowIndex, colIndex, cellIndex, out usrObj, out format);
    }

    public bool ExcelSetCellFormat(object worksheet, int rowIndex, int colIndex, int cellIndex, out object usrObj, out string format)
    {
        // The cast throws InvalidCastException if worksheet is not a SheetView, unlike
        // ExcelSetRowInfo, which uses as.
        SheetView sheet = (SheetView)worksheet;

        ExcelSheetData oldExcelDataSheet = sheet.ExcelData;

        format = null;

        // No cell is changed here. The named style for cellIndex is only looked up and handed back
        // through usrObj, with its name through format. A cellIndex of -1 returns null for both.
        if (cellIndex != -1)
        {
            format = generatedStyleNames[cellIndex];

            NamedStyle defaultStyle = sheet.NamedStyles.Find(format);

            usrObj = defaultStyle;
        }
        else
        {
            usrObj = null;

        }

        return true;
    }

    /// <summary>
    /// Set the sheet's visibility
    /// </summary>
    /// <param name="sheet">Index of the sheet</param>
    /// <param name="visible">True if sheet is visible</param>
    /// <returns>True if succeeded</returns>
    public bool ExcelSetVisible(short sheet, bool visible)
    {
        // The sheet is resolved through GetSheet, so a mapped sheet index applies here too.
        SheetView worksheet = GetSheet(sheet);
        worksheet.Visible = visible;
        return true;
    }
    #endregion
    #region SetCustomName

    /// <summary>
    /// Forwards to the four-argument overload with null as the last argument.
    /// </summary>
    public bool ExcelSetCustomNames(System.Collections.ArrayList name, System.Collections.ArrayList area, System.Collections.ArrayList indexToEXTERNSHEET)
    {
        return ExcelSetCustomNames(name, area, indexToEXTERNSHEET, null);
    }
    #endregion
    #region GetHeaderInfo
    /// <summary>
    /// Get the count of row in column header.
    /// </summary>
    /// <param name="sheetIndex">The index of sheet</param>
    /// <returns>Count of row in column header</returns>
    public int ExcelGetColumnHeaderRowCount(short sheetIndex)
    {
        // Both header getters go through GetSheet, so they report the mapped sheet when a mapping
        // is active.
        SheetView sheet = GetSheet(sheetIndex);
        return sheet.ColumnHeader.RowCount;
    }

    /// <summary>
    /// Get the count of column in row header.
    /// </summary>
    /// <param name="sheetIndex">The index of sheet</param>
    /// <returns>Count of column in row header</returns>
    public int ExcelGetRowHeaderColumnCount(short sheetIndex)
    {
        SheetView sheet = GetSheet(sheetIndex);
        return sheet.RowHeader.ColumnCount;
    }
    #endregion
    #region SetValidationData

    public bool ExcelSetValidationData(short sheet, System.Collections.ArrayList cels, string value, bool isFormula)
    {
        // Validation handling lives in SheetWriter. It receives both the single sheetView and the
        // control, and can add to the shared warnings list.
        return this.SheetWriter.ApplyFormula(sheet, cels, value, isFormula, sheetView, spreadControl, this.warnings, this);
    }
    #endregion

    #region GetCellFormula
    /// <summary>
    /// Builds three per-sheet lists, indexed by sheet position, that FormulaParser2 receives for
    /// whole-sheet requests. columnHeaderRowCounts holds column header row counts, pendingNotes
    /// holds row header column counts, and pendingShapes holds data models.
    /// </summary>
    private void EnsureSheetHeaderCache()
    {
        // Only pendingShapes decides whether to rebuild. With zero sheets it stays empty, so the
        // lists are recreated on every call.
        if (this.pendingShapes == null || this.pendingShapes.Count == 0)
        {
            this.pendingShapes = new System.Collections.ArrayList();
            this.columnHeaderRowCounts = new System.Collections.ArrayList();
            this.pendingNotes = new System.Collections.ArrayList();
            for (short i = 0; i < spreadControl.Sheets.Count; i++)
            {
                SheetView sheetView = spreadControl.Sheets[i] as SheetView;

                // With the relevant flag off, a sheet's header count is recorded as 0, as if it
                // had no header.
                if (this.HasSaveFlag4())
                    this.columnHeaderRowCounts.Add(sheetView.ColumnHeader.RowCount);
                else
                    this.columnHeaderRowCounts.Add(0);

                if (this.HasSaveFlag2())
                    this.pendingNotes.Add(sheetView.RowHeader.ColumnCount);
                else
                    this.pendingNotes.Add(0);

                // spreadControl must be non-null here; this code has no single-sheetView path.
                this.pendingShapes.Add(sheetView.DataModel);
            }
        }

    }
    /// <summary>
    /// Creates the two lists of zeros, one entry per sheet, that stand in for header counts on
    /// ordinary cell requests. They are built once while both lists exist.
    /// </summary>
    private void EnsureZeroHeaderCache()
    {
        if (this.columnBreaks == null || this.pageBreaks == null)
        {
            this.columnBreaks = new System.Collections.ArrayList();
            this.pageBreaks = new System.Collections.ArrayList();
            for (short i = 0; i < spreadControl.Sheets.Count; i++)
            {
                this.columnBreaks.Add(0);
                this.pageBreaks.Add(0);
            }
        }
    }

    /// <summary>
    /// Dropping both lists makes the next EnsureZeroHeaderCache call rebuild them from the current
    /// sheet count.
    /// </summary>
    internal void ClearZeroHeaderCache()
    {
        if (this.columnBreaks != null)
        {
            this.columnBreaks.Clear();
            this.columnBreaks = null;
        }

        if (this.pageBreaks != null)
        {
            this.pageBreaks.Clear();
            this.pageBreaks = null;
        }

    }

    /// <summary>
    /// Get the formula of cell.
    /// </summary>
    /// <param name="sheet">The index of sheet</param>
    /// <param name="row">The row index of cell</param>
    /// <param name="col">The column index of cell</param>
    /// <param name="userData">The first array of user data which returned from ExcelSetCellFormat. The user data will be null when the style of cell has been changed because the API don't call ExcelSetCellFormat method.</param>
    public ArrayList ExcelGetCellFormula(short sheet, int row, int col, object userData)
    {
        // The sheet index goes straight to spreadControl.Sheets without the GetSheet mapping, and
        // the parser also receives it unmapped.
        SheetView worksheet = spreadControl.Sheets[sheet] as SheetView;
        ArrayList ret = null;

        EnsureSheetHeaderCache();

        FormulaParser2 ioItem = null;
        // A request with row and column both -1 gives the parser the real header counts. Any other
        // cell gives it the all-zero lists, so header offsets apply only to the whole-sheet case.
        if (row == -1 && col == -1)
        {
            ioItem = new FormulaParser2(sheet, row, col, this.columnHeaderRowCounts, this.pendingNotes, this.pendingShapes);
        }
        else
        {
            EnsureZeroHeaderCache();

            ioItem = new FormulaParser2(sheet, row, col, this.columnBreaks, this.pageBreaks, this.pendingShapes);
        }

        // Names are exported lazily on the first request that finds customNameList empty, and the
        // same list then serves every later parser.
        if (this.customNameList.Count == 0)
            this.ExportNames();
        ioItem.ExternalSheets = this.customNameList;
        ioItem.ShortValues = this.nameSheetIndexes;           
        ioItem.IsSharedFormula = this.compatibilityMode;

        // A formula is built only when userData is an Expression; any other object, including
        // null, skips straight to the fallback below.
        Expression expression = userData as Expression;

        // The data model list is rebuilt whenever the sheet count differs from the cached count. A
        // same-size change in sheets would keep the old models.
        if (this.allSheetDataModels == null || this.allSheetDataModels.Count != spreadControl.SheetCount)
        {
            this.allSheetDataModels = new ArrayList();
            for (int i = 0; i < spreadControl.SheetCount; i++)
            {
                this.allSheetDataModels.Add(spreadControl.Sheets[i].DataModel);
            }
        }

        if (expression != null)
        {
            ret = ioItem.BuildFormula(
                sheet,
                expression,
                externNames,
                this.allSheetDataModels
                );
        }

        // When no tokens were produced, the caller still gets a one-element list holding a fixed
        // two-byte array, so it never receives null or an empty list.
        if (ret == null || ret.Count == 0)
        {
            byte[] ptg = new byte[2] { 0x1C, 0x1D };
            ret = new ArrayList();
            ret.Add(ptg);
        }

        return ret;
    }

    /// <summary>
    /// Get the external sheet range used by formulas.
    /// </summary>
    /// <param name="indexToEXTERNSHEET">The ArrayList of value ((rangname,lastrangname) pairs) that your program wants to transform into formula name</param>
    /// <returns>Always null</returns>
    public ArrayList ExcelGetExternSheetInfo(ArrayList indexToEXTERNSHEET)
    {
        return null;
    }
    #endregion GetCellFormula  

    /// <summary>
    /// Get the calculation mode of sheet.
    /// </summary>
    /// <param name="sheet">index of the sheet</param>
    /// <param name="mode">calculation mode: 0 - manual; 1 - auto</param>
    public bool ExcelGetCalcMode(short sheet, ref short mode)
    {
        // Reads the sheet directly from spreadControl without the GetSheet mapping and reports 1
        // when AutoCalculation is on, 0 otherwise.
        SheetView worksheet = spreadControl.Sheets[sheet] as SheetView;
        mode = (short)(worksheet.AutoCalculation ? 1 : 0);
        return true;
    }
    #region SetCellInfo Common Methods

    /// <summary>
    ///  quickly locate row and col
    /// </summary>
    private bool FindCellIndex(int row, int col, int lastRow, int lastCol, ArrayList cellInfo, ref int endIndex)
    {
        // Binary search over cellInfo, which must be sorted by Row, then Col. It returns whether
        // (row, col) is present, and leaves in endIndex the position where it should be inserted,
        // just after an equal entry. The previous coordinate and endIndex act as a hint that
        // narrows the search.
        bool bReturn;
        int cnt = cellInfo.Count;
        // An empty list has position 0 and no match.
        if (cnt == 0)
        {
            endIndex = 0;
            bReturn = false;
        }
        else
        {
            int startIndex;

            // A negative endIndex means no hint, for example on the first call, and the whole list
            // is searched.
            if (endIndex >= 0)
            {
                // The caller has just inserted the previous coordinate at endIndex, so the search
                // starts one past it. If the column is unchanged, the cell counts as found without
                // searching.
                if (row == lastRow && col >= lastCol)
                {
                    endIndex = endIndex + 1;
                    startIndex = endIndex;

                    bReturn = col == lastCol;
                }
                else if (row > lastRow)
                {
                    // A later row also sorts after the previous entry, so only the tail of the
                    // list is searched.
                    endIndex = endIndex + 1;
                    startIndex = endIndex;
                    bReturn = false;
                }
                else
                {
                    // A coordinate that sorts before the previous one is searched only in the part
                    // of the list before the previous position.
                    startIndex = 0;
                    cnt = endIndex;
                    bReturn = false;
                }
            }
            else
            {
                startIndex = 0;
                bReturn = false;
            }

            // Worked example: entries (0,0), (0,2), (1,1) and key (0,1) with no hint. middle 1 at
            // (0,2) is greater, so cnt becomes 1 and endIndex 1. middle 0 at (0,0) is smaller, so
            // startIndex becomes 1 and endIndex 1. The search ends with insertion position 1 and
            // no match.
            int flag = 0;
            while (startIndex < cnt)
            {
                int middle = (startIndex + cnt) / 2;
                TriCoord coord = (TriCoord)cellInfo[middle];
                int currow = coord.Row;
                // After the first match, equal entries are treated as greater, so the search keeps
                // narrowing toward the position right after the match.
                if (!bReturn && currow == row && coord.Col == col)
                {
                    bReturn = true;
                    startIndex = middle + 1;
                    flag = 1;
                }
                else
                {
                    if (currow < row || (currow == row && coord.Col < col))
                    {
                        startIndex = middle + 1;
                        flag = 1;
                    }
                    else
                    {
                        cnt = middle;
                        flag = 0;
                    }
                }
                // flag adds 1 when the search moved right, keeping endIndex on the first position
                // not yet known to be smaller than the key.
                endIndex = middle + flag;
            }
        }
               
       return bReturn;   
    }
    #endregion

    #region GetCellInfo
    /// <summary>
    /// Get the cell information in the specified sheet.
    /// You can store these information in an ArrayList.
    /// The cell informations must be in order. 
    /// The cell information of same row index must be stored together.
    /// </summary>
    /// <param name="sheet">The index of sheet</param>
    /// <param name="cellInfo">the data of the cell information</param>
    /// <param name="cellNumber">storage the cell information for the number of cell in the row</param>
    /// <param name="cellFormat">storage the cell information for the xf index(cell format) of the cell</param>
    /// <param name="fomula">storage the cell information for if the cell is a formula</param>    
    /// <returns>Always return true</returns>
    public bool ExcelGetCellInfo(short sheet, ArrayList cellInfo, ArrayList cellNumber, ArrayList cellFormat, ArrayList fomula)
    {

        // The sheet index is used as given, without GetSheet. The same index selects this sheet's
        // slice of cellDataList.
        SheetView view = spreadControl.Sheets[sheet] as SheetView;
        int oldCellCount = this.cellDataList.Count;
        List<TriCoordCellData> dataCache = new List<TriCoordCellData>();
        ISheetSpanModel spanModel = view.SpanModel;

        int startIndex = 0;
        int endIndex;
        int lastRow;
        int lastCol;
        int lastIndex;

        // Summing earlier sheets' counts locates the slice. Example: pendingRows 3, 5, 2 and sheet
        // 1 give startIndex 3 and endIndex 7. A sheet with a count of 0 gives endIndex below
        // startIndex and an empty loop.
        for (int i = 0; i < sheet; i++)
        {
            startIndex += this.pendingRows[i];
        }
        endIndex = startIndex + this.pendingRows[sheet] - 1;
        lastRow = -1;
        lastCol = -1;
        lastIndex = -1;
        int count = cellInfo.Count;
        for (int i = startIndex; i <= endIndex; i++)
        {
            TriCoordCellData data = this.cellDataList[i];
            int curRow = data.Row;
            int curCol = data.Col;
            // Entries with both coordinates -1 are skipped. Entries with only one -1, which
            // describe whole rows or columns, are merged in alongside cells.
            if (curRow != -1 || curCol != -1)
            {
                // The match result is ignored here, so every entry in the slice is inserted, even
                // one equal to an entry already in cellInfo.
                FindCellIndex(curRow, curCol, lastRow, lastCol, cellInfo, ref lastIndex);                 
                lastRow = curRow;
                lastCol = curCol;

                // count mirrors cellInfo.Count after each insertion, so the insert-or-append
                // choice follows the growing list.
                if ((lastIndex) < count)
                {
                    TriCoordCellData val0 = this.cellDataList[i];
                    cellInfo.Insert(lastIndex, val0);
                }
                else
                {
                    TriCoordCellData val1 = this.cellDataList[i];
                    cellInfo.Add(val1);
                }
                
                count++;
                if (curRow != -1 && curCol != -1)
                {
                    // Only real cells are checked for spans. Each covered cell of a span, other
                    // than the span's anchor, is queued with the anchor's style so the whole
                    // merged area is exported formatted.
                    CellRange range = spanModel.Find(curRow, curCol);
                    if (range != null)
                    {
                        // The queue runs from the current cell to the span's last row and column.
                        // Starting from a non-anchor cell would queue only the part of the span to
                        // its lower right.
                        for (int k = curRow; k < range.Row + range.RowCount; k++)
                        {
                            for (int m = curCol; m < range.Column + range.ColumnCount; m++)
                            {
                                if (k != range.Row || m != range.Column)
                                {
                                    TriCoordCellData cachedData = new TriCoordCellData(sheet, k, m);
                                    dataCache.Add(cachedData);
                                    cachedData.StyleIndex = data.StyleIndex;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Span cells are merged after the main pass, and the search hint carries on from the last
        // cell of that pass.
        for (int i = 0, count2 = dataCache.Count; i < count2; i++)
        {
            
            TriCoordCellData val = dataCache[i];
            int row = val.Row;
            int col = val.Col;
            bool bFind = FindCellIndex(row, col, lastRow, lastCol, cellInfo, ref lastIndex);               
            lastRow = row;
            lastCol = col;
            // Unlike the first pass, a span cell whose coordinate already exists in cellInfo is
            // not added, so real cell data wins over the copied style.
            if (!bFind)
            {
                if ((lastIndex) < cellInfo.Count)
                {
                    cellInfo.Insert(lastIndex, val);
                }
                else
                {
                    cellInfo.Add(val);
                }
            }
        }

        // The whole of cellInfo is scanned, including entries that were in the list before this
        // call.
        if (!isFinished)
        {
            for (int j = 0, count3 = cellInfo.Count; j < count3; j++)
            {
                object v = ((TriCoordCellData)cellInfo[j]).Value;
                if (v is System.DateTime)
                {
                    // Example: 1900-02-15 is sent as 1900-02-14, while 1900-03-01 passes
                    // unchanged.
                    System.DateTime dto = (System.DateTime)v;
                    if (dto.Year == 1900 && dto.Month < 3)          // excel 1900/1/1 is regarded as 1900/1/0 
                        ((TriCoordCellData)cellInfo[j]).Value = dto.AddDays(-1);
                }
            }
        }
        return true;
    }
    #endregion GetCellInfo
    #region GetAxisInfo
    /// <summary>
    /// This shorter overload only returns false and fills nothing.
    /// </summary>
    public bool ExcelGetAxisInfo(short sheet, ArrayList rowIndex, ArrayList axisInfo, ArrayList outlineLevel, ArrayList cellFormat, ArrayList isMarked, bool isRow, ref int endRowIndex)
    {
        return false;
    }


    /// <summary>
    /// Fills parallel lists for one axis of a sheet: header entries first, then each data row or
    /// column that needs a record, up to the format's limit. isRow selects rows or columns. For
    /// columns, endRowIndex ends as the highest model index that had a reason to be exported.
    /// </summary>
    public bool ExcelGetAxisInfo(short sheet, ArrayList rowIndex, ArrayList axisInfo, ArrayList isHidden,
        ArrayList cellFormat, ArrayList isMarked, ArrayList outlineLevel, ArrayList IsSizedByNoChange,
        ArrayList collapsedStates, bool isRow, ref int endRowIndex)
    {
        Spread.Model.ISheetAxisModel axisModel = null;
        SheetView worksheet = spreadControl.Sheets[sheet] as SheetView;

        StyleInfo directInfo = null;

        int initCount;
        int maxRowCount;

        // HasSaveFlag4 controls exporting column header rows on the row axis, and HasSaveFlag2
        // controls row header columns on the column axis.
        bool isSetHeaderCol = this.HasSaveFlag4();
        bool isSetHeaderRow = this.HasSaveFlag2();

        int cellCount = this.cellDataList.Count;

        ArrayList filteredIndex = new ArrayList();
        short lastCellFormatIndex = -1;

        bool matchDefault = true;

        int defaultFormatIndex = 0;
        int colIndex;
        int visibleCount = 0;

        int row;
        int endIndex;
        int watchRow;

        int spans;
        int size;


        endRowIndex = 0;

        // initCount is the number of header lines written before data. Data indices in
        // cellDataList and in rowIndex are shifted by it.
        if (isSetHeaderCol && isRow)
        {
            initCount = worksheet.ColumnHeader.RowCount;
        }
        else if (isSetHeaderRow && !isRow)
        {
            initCount = worksheet.RowHeader.ColumnCount;
        }
        else
            initCount = 0;


        // Rows and columns are capped by different limits, and the Custom export mode uses the
        // MaxRows or MaxColumns values instead of the Excel ones.
        if (isRow)
        {
            if (this.ExportMode == ExcelFormatVersion.Custom)
                maxRowCount = Math.Min(MaxRows, worksheet.RowCount);
            else
                maxRowCount = Math.Min(ExcelMaxRows, worksheet.RowCount);

            axisModel = worksheet.RowAxisModel;                           
        }
        else
        {                
            if (this.ExportMode == ExcelFormatVersion.Custom)
                maxRowCount = Math.Min(MaxColumns, worksheet.ColumnCount);
            else
                maxRowCount = Math.Min(ExcelMaxColumns, worksheet.ColumnCount);

            axisModel = worksheet.ColumnAxisModel;

            //
            // Only record default style in style index -1 case
            //
            directInfo = worksheet.StyleModel.GetDirectInfo(-1, -1, null);              

            matchDefault = true;

            if (directInfo != null)
            {
                StyleInfo shareStyle = null;
                if (worksheet.NamedStyles != null)
                    shareStyle = worksheet.NamedStyles.Find(directInfo.Parent);

                if (shareStyle != null)
                {
                    if (shareStyle.IsPropertySet(Spread.SheetStyleProperty.BackColor) ||
                        shareStyle.IsPropertySet(Spread.SheetStyleProperty.Border) ||
                        shareStyle.IsPropertySet(Spread.SheetStyleProperty.Font) ||
                        shareStyle.IsPropertySet(Spread.SheetStyleProperty.ForeColor) ||
                        shareStyle.IsPropertySet(Spread.SheetStyleProperty.Formatter) ||
                        shareStyle.IsPropertySet(Spread.SheetStyleProperty.HorizontalAlignment) ||
                        shareStyle.IsPropertySet(Spread.SheetStyleProperty.VerticalAlignment) ||
                        shareStyle.IsPropertySet(Spread.SheetStyleProperty.Locked))
                    {
                        matchDefault = false;
                    }
                }

            }

            if (directInfo == null ||
                directInfo.IsPropertySet(Spread.SheetStyleProperty.BackColor) ||
                directInfo.IsPropertySet(Spread.SheetStyleProperty.Border) ||
                directInfo.IsPropertySet(Spread.SheetStyleProperty.Font) ||
                directInfo.IsPropertySet(Spread.SheetStyleProperty.ForeColor) ||
                directInfo.IsPropertySet(Spread.SheetStyleProperty.Formatter) ||
                directInfo.IsPropertySet(Spread.SheetStyleProperty.HorizontalAlignment) ||
                directInfo.IsPropertySet(Spread.SheetStyleProperty.VerticalAlignment) ||
                directInfo.IsPropertySet(Spread.SheetStyleProperty.Locked) ||
                !matchDefault)
            {
                matchDefault = false;
            }
        }


        // The same slice arithmetic as in ExcelGetCellInfo finds this sheet's entries in
        // cellDataList.
        row = 0;
        for (; row < sheet; row++)
        {
            defaultFormatIndex += this.pendingRows[row];
        }
        endIndex = defaultFormatIndex + this.pendingRows[sheet] - 1;
        row = defaultFormatIndex;

        for (; row <= endIndex; row++)
        {
            TriCoordCellData data = this.cellDataList[row];
            // Whole-row entries (column -1) are the row axis records, and whole-column entries
            // (row -1) are the column records. The entry with both -1 gives the sheet default
            // format, and if there are several, the last one wins.
            if (isRow && data.Col == -1)
            {
                if (data.Row != -1)
                    filteredIndex.Add(row);
                else
                    lastCellFormatIndex = data.StyleIndex;
            }
            else if (!isRow && data.Row == -1)
            {
                if (data.Col != -1)
                    filteredIndex.Add(row);
                else
                    lastCellFormatIndex = data.StyleIndex;
            }
        }

        visibleCount = filteredIndex.Count;

        //
        // Header
        //            
        if (isSetHeaderCol && isRow || isSetHeaderRow && !isRow)
        {
            // Header lines use the header's own axis model, not the data axis, for visibility and
            // size.
            Spread.Model.ISheetAxisModel axisModelHeader;

            if (isRow)
                axisModelHeader = worksheet.ColumnHeaderRowAxisModel;
            else
                axisModelHeader = worksheet.RowHeaderColumnAxisModel;

            RalraNo fp = worksheet.GetFirstOwner();

            // Without an owner, -1 is passed as the fallback size.
            int defaultHeight = fp != null
                                    ? isRow
                                          ? fp.ActiveSkin.DefaultColumnHeaderRowHeight
                                          : fp.ActiveSkin.DefaultRowHeaderColumnWidth
                                    : -1;

            for (row = 0; row < initCount; row++)
            {
                bool bCellInfoSheet = false;

                // Header entries are matched on the unshifted header index, since headers occupy
                // the first initCount positions.
                for (spans = 0; spans < visibleCount; spans++)
                {
                    int filteredRow = (int)filteredIndex[spans];
                    TriCoordCellData data = this.cellDataList[filteredRow];

                    if (isRow)
                    {
                        if (data.Row != row)
                            continue;

                        short rowCellFormatIdx = data.StyleIndex;

                        bCellInfoSheet = true;

                        // A style index of -2 is written as -1 with no mark. Because of continue,
                        // the search goes on and a later entry for the same index can add another
                        // format.
                        if (rowCellFormatIdx == -2)
                        {
                            cellFormat.Add((short)-1);
                            isMarked.Add(false);
                            continue;
                        }

                        StyleInfo defaultStyle = worksheet.StyleModel.GetDirectInfo(-1, -1, null);

                        cellFormat.Add(rowCellFormatIdx);

                        StyleInfo style = this.StyleInfos[rowCellFormatIdx];

                        // A header row is marked when there is no sheet default style, or when its
                        // style sets a checked property to a value different from the default's.
                        // For column headers only the format is added, and isMarked gets nothing.
                        if (defaultStyle == null ||
                            ((
                                 style.IsPropertySet(Spread.SheetStyleProperty.BackColor) &&
                                 style.BackColor != defaultStyle.BackColor) ||
                             (style.IsPropertySet(Spread.SheetStyleProperty.Border) &&
                              style.Border != defaultStyle.Border) ||
                             (style.IsPropertySet(Spread.SheetStyleProperty.ForeColor) &&
                              style.ForeColor != defaultStyle.ForeColor) ||
                             (style.IsPropertySet(Spread.SheetStyleProperty.Locked) &&
                              style.Locked != defaultStyle.Locked) ||
                             (style.IsPropertySet(Spread.SheetStyleProperty.HorizontalAlignment) &&
                              style.HorizontalAlignment != defaultStyle.HorizontalAlignment) ||
                             (style.IsPropertySet(Spread.SheetStyleProperty.VerticalAlignment) &&
                              style.VerticalAlignment != defaultStyle.VerticalAlignment) ||
                             ((style.IsPropertySet(Spread.SheetStyleProperty.Font)) && style.Font != defaultStyle.Font)))
                        {
                            isMarked.Add(true);
                        }
                        else
                        {
                            isMarked.Add(false);
                        }
                        break;
                    }
                    else
                    {
                        if (data.Col != row)
                            continue;
                        bCellInfoSheet = true;
                        cellFormat.Add(data.StyleIndex);
                        break;
                    }

                }

                bool visible;
                if (isRow)
                {
                    visible = worksheet.ColumnHeaderVisible;
                }
                else
                {
                    visible = worksheet.RowHeaderVisible;
                }

                // A header line is skipped only when it is entirely default: no cell data, a plain
                // default style, no explicit Visible or Size on the header axis, and the header
                // shown.
                if (
                    !(
                        !bCellInfoSheet
                        && (
                               matchDefault
                               && !axisModelHeader.IsPropertySet(row, Spread.Model.SheetAxisProperty.Visible)
                               && visible != false
                               && !axisModelHeader.IsPropertySet(row, Spread.Model.SheetAxisProperty.Size)
                           )
                        )
                    )
                {
                    // A header line without its own entry takes -1 under a plain default style,
                    // otherwise the sheet default format.
                    if (!bCellInfoSheet)
                    {
                        if (matchDefault)
                            cellFormat.Add((short)-1);
                        else
                            cellFormat.Add(lastCellFormatIndex);
                    }
                    size = isRow ? worksheet.GetSizeOrFallback(axisModelHeader, row, defaultHeight) : worksheet.GetSizeOrDefault(axisModelHeader, row, defaultHeight);

                    rowIndex.Add(row);

                    // A hidden header line reports the default header size when its own size is 0,
                    // so a hidden line never carries a zero size.
                    if (!(axisModelHeader as Spread.Model.ISheetAxisModel).GetVisible(row) || visible == false)
                    {
                        if (size == 0)
                            size = isRow ? worksheet.GetSizeOrFallback(axisModelHeader, -1, defaultHeight) : worksheet.GetSizeOrDefault(axisModelHeader, -1, defaultHeight);
                        isHidden.Add(true);
                    }
                    else
                    {
                        isHidden.Add(false);
                    }

                    if(isRow)
                    {
                        // Row sizes are scaled by 1440 / RowEmuFactor, the reverse of
                        // ExcelSetRowInfo's RowEmuFactor / 72. A 15 given at import comes back
                        // near 15 * 1440 / 72 = 300. Convert.ToUInt16 throws OverflowException
                        // above 65535, and rows go into axisInfo as boxed ushort while columns go
                        // in as int.
                        double dbSize = Convert.ToDouble(size);
                        dbSize = dbSize * 1440 / RowEmuFactor ;
                        size = Convert.ToUInt16(dbSize);
                        axisInfo.Add(size);
                    }
                    else
                    {
                        axisInfo.Add(size);
                    }
                    
                }

                // These three lists get one entry for every header index, even when the header
                // line itself was skipped, so they can be longer than rowIndex.
                outlineLevel.Add((byte)0);

                collapsedStates.Add(false);

                IsSizedByNoChange.Add(false);
            }

        }

        colIndex = 0;

        // row is the index handed to the models, and watchRow the position being walked. The loop
        // steps from watchRow, so remapping row never skips or repeats a position.
        for (row = 0; row < maxRowCount; row = watchRow + 1)
        {
            watchRow = row;
            bool matchCol2 = false;

            // In view-order export, each view position is translated to its model row before any
            // lookup.
            if ((((int)saveFlags) & SaveAsViewedFlags) == SaveAsViewedFlags)
            {
                if (isRow)
                    row = worksheet.GetModelRowFromViewRow(row);
            }

            // matchCol2 - filter by col index
            if (visibleCount > 0)
            {
                if (isRow)
                {
                    for (colIndex = 0; colIndex < visibleCount; colIndex++)
                    {
                        TriCoordCellData models = (TriCoordCellData)this.cellDataList[(int)filteredIndex[colIndex]];
                        // Cell-data row and column indices include the header offset, so the model
                        // index is shifted by initCount before comparing.
                        if (models.Row == (row + initCount))
                        {
                            matchCol2 = true;
                            short xfIndex = models.StyleIndex;
                            cellFormat.Add(xfIndex);

                            directInfo = this.StyleInfos[xfIndex];
                            // Here a row is marked when its style sets any checked property at
                            // all, without comparing against the sheet default as header rows do.
                            if (directInfo.IsPropertySet(SheetStyleProperty.BackColor)
                                || directInfo.IsPropertySet(SheetStyleProperty.Border)
                                || directInfo.IsPropertySet(SheetStyleProperty.ForeColor)
                                || directInfo.IsPropertySet(SheetStyleProperty.Border)
                                || directInfo.IsPropertySet(SheetStyleProperty.Locked)
                                || directInfo.IsPropertySet(SheetStyleProperty.HorizontalAlignment)
                                || directInfo.IsPropertySet(SheetStyleProperty.VerticalAlignment)
                                || directInfo.IsPropertySet(SheetStyleProperty.Font)
                                )
                                isMarked.Add(true);
                            else
                                isMarked.Add(false);

                            break;
                        }
                    }
                }
                else
                {
                    for (colIndex = 0; colIndex < visibleCount; colIndex++)
                    {
                        TriCoordCellData models = (TriCoordCellData)this.cellDataList[(int)filteredIndex[colIndex]];
                        if (models.Col == (row + initCount))
                        {
                            matchCol2 = true;
                            cellFormat.Add(models.StyleIndex);
                            break;
                        }
                    }
                }
            }

            bool isRowFilteredByAxisInfo1 = true; // true means " row not filtered "
            if (isRow && (((int)saveFlags) & SaveAsFilteredFlag) == SaveAsFilteredFlag)
            {
                // With filtered saving in view order, visibility is read by view position. In
                // model order, a row counts as hidden when its axis is invisible or a filter hides
                // its view row.
                if ((((int)saveFlags) & SaveAsViewedFlags) == SaveAsViewedFlags)
                {
                    if (worksheet.GetRowVisible(watchRow) == false)
                        isRowFilteredByAxisInfo1 = false;
                }
                else
                {
                    int viewRow = worksheet.GetViewRowFromModelRow(row);
                    if (axisModel.GetVisible(row) == false)
                        isRowFilteredByAxisInfo1 = false;
                    else if (worksheet.IsRowHiddenByFilter(viewRow) == true)
                        isRowFilteredByAxisInfo1 = false;
                }

            }
            else
            {
                if (axisModel.GetVisible(row) == false)
                    isRowFilteredByAxisInfo1 = false;
            }

            // The outline level, and whether the nearby group is collapsed or part-collapsed, go
            // into outlineLevel and collapsedStates.
            byte rangeGroupLevel = worksheet.RangeGroupModel.GetOutLineLevel(isRow, row);

            bool isCollapsed = false;

            // The group looked up is one level deeper than this line's own, at the preceding
            // index. When it is not collapsed, its last nested group is used instead if that has
            // any state.
            RangeGroupInfo rangeGroupInfo = worksheet.RangeGroupModel.FindGroup(rangeGroupLevel + 1, row - 1, isRow);

            if ((rangeGroupInfo != null) && (rangeGroupInfo.State != GroupState.Collapsed))
            {
                RangeGroupInfo rangeGroupInfo2 = rangeGroupInfo.GetLastNestedGroup();
                if (rangeGroupInfo2.State != GroupState.None)
                    rangeGroupInfo = rangeGroupInfo2;
            }

            if (rangeGroupInfo != null)
            {
                isCollapsed = (rangeGroupInfo.State == GroupState.Collapsed || rangeGroupInfo.State == GroupState.PartCollapsed);
            }

            // Rows count as sized by no change when hidden or of zero height, and columns when
            // their width is 0.
            bool isSizedByNoChange = isRow ? !isRowFilteredByAxisInfo1 || worksheet.RowAxisModel.GetSize(row) == 0
                : worksheet.GetColumnWidth(row) == 0;

            // Automatic row height clears the flag for rows, but the collapsed-parent check below
            // can set it again.
            if (isRow && (((int)saveFlags) & AutoRowHeightFlag) == AutoRowHeightFlag)
            {
                isSizedByNoChange = false;
            }


            // For a visible grouped row, the walk goes up through parent groups, and any fully
            // collapsed ancestor marks the row.
            if ((isRow && rangeGroupLevel > 0) && isRowFilteredByAxisInfo1)
            {
                RangeGroupInfo findedRangeGroupInfo = null;
                IRangeGroupModel3 rangeGroupInfoModel3 = worksheet.RangeGroupModel as IRangeGroupModel3;
                if (rangeGroupInfoModel3 != null)
                    findedRangeGroupInfo = rangeGroupInfoModel3.FindGroupByIndex(rangeGroupLevel, row, isRow);

                // check parent collapsed group row
                while (findedRangeGroupInfo != null)
                {
                    if (GroupState.Collapsed == findedRangeGroupInfo.State)
                    {
                        isSizedByNoChange = true;
                        break;
                    }
                    else
                    {
                        findedRangeGroupInfo = findedRangeGroupInfo.Parent;
                    }
                }
            }

            bool bCellInfo = false;
            // Any of these conditions, or an explicitly set size, makes the line need a record.
            if (matchCol2 || rangeGroupLevel != 0 || isCollapsed || isSizedByNoChange || !isRowFilteredByAxisInfo1 || axisModel.IsPropertySet(row, Spread.Model.SheetAxisProperty.Size))
            {
                bCellInfo = true;

                // endRowIndex is raised only for columns and only when a record is needed, so it
                // tracks the last such model column.
                if (!isRow && (row > endRowIndex))
                    endRowIndex = row;

            }

            // Under automatic row height, a row with no other reason is still exported when it has
            // content.
            if (isRow && ((((int)saveFlags) & AutoRowHeightFlag) == AutoRowHeightFlag) && bCellInfo == false)
            {
                bCellInfo = worksheet.HasRowContent(row, (((int)saveFlags) & SaveAsViewedFlags) == SaveAsViewedFlags);
            }

            // for formatndx item is necessary 
            if (matchDefault == false || bCellInfo == true)
            {
                // A non-plain default style forces a record for every line. Lines without their
                // own entry then get the default format and are marked.
                if (!matchCol2)
                {
                    if (matchDefault)
                    {
                        cellFormat.Add((short)-1);
                        isMarked.Add(false);
                    }
                    else
                    {
                        cellFormat.Add(lastCellFormatIndex); //default 
                        isMarked.Add(true);
                    }
                }

                // Automatic row height takes the preferred height the sheet computes for the row
                // instead of the stored axis size.
                if (((((int)saveFlags) & AutoRowHeightFlag) == AutoRowHeightFlag) && isRow)
                {
                    size = (int)worksheet.BuildPreferredRowHeightOptions(row, false, false, false, false, true);
                }
                else
                    size = axisModel.GetSize(row);



                // A hidden line, or a row of zero height, is written as hidden with the default
                // size in place of 0.
                if (!isRowFilteredByAxisInfo1 || (isRow && size == 0))
                {
                    if (size == 0)
                    {
                        size = axisModel.GetSize(-1);
                    }
                    isHidden.Add(true);
                }
                else
                {
                    isHidden.Add(false);
                }

                if (isRow)
                {
                    double dbSize = Convert.ToDouble(size);
                    dbSize = dbSize * 1440 / RowEmuFactor;
                    size = Convert.ToUInt16(dbSize);
                    axisInfo.Add(size);
                }
                else
                {
                    axisInfo.Add(size);
                }
                

                try
                {
                    outlineLevel.Add(rangeGroupLevel);
                    collapsedStates.Add(isCollapsed);
                    IsSizedByNoChange.Add(isSizedByNoChange);
                }
                catch
                {
                }

                // rowIndex records the walked position plus the header offset, not the model
                // index, so output follows view order when remapping is on.
                rowIndex.Add(watchRow + initCount);
            }

        }

        // When the column limit is not reached, a closing record is appended: the default format
        // and size, not hidden, with a null index. cellFormat also gets an extra -1, so it gains
        // two entries while axisInfo, isHidden and rowIndex gain one.
        if ((!isRow) && (maxRowCount > 0))
        {
            if (maxRowCount < (ExportMode == ExcelFormatVersion.Custom ? MaxColumns : ExcelMaxColumns))
            {
                cellFormat.Add(lastCellFormatIndex); //add current Last format
                size = axisModel.GetSize(-1); //actual size of -1 row                                        
                axisInfo.Add(size);
                isHidden.Add(false);
                rowIndex.Add(null);

                cellFormat.Add((short)-1); //always -1 for default                        
            }

        }
        return true;
    }
    #endregion

    /// <summary>
    /// Returns true only when the sheet default style exists and neither it nor its named parent
    /// style sets BackColor, Border, Font, ForeColor, Formatter, either alignment, or Locked.
    /// </summary>
    internal bool HasPlainDefaultStyle( SheetView s)
    {
        bool matchDefault = true;

        StyleInfo directInfo = s.StyleModel.GetDirectInfo(-1, -1, null);

        bool matchDefaultNamedStyle = true;

        if (directInfo != null)
        {
            StyleInfo shareStyle = null;
            if (s.NamedStyles != null)
                shareStyle = s.NamedStyles.Find(directInfo.Parent);

            if (shareStyle != null)
            {
                if (shareStyle.IsPropertySet(Spread.SheetStyleProperty.BackColor) ||
                    shareStyle.IsPropertySet(Spread.SheetStyleProperty.Border) ||
                    shareStyle.IsPropertySet(Spread.SheetStyleProperty.Font) ||
                    shareStyle.IsPropertySet(Spread.SheetStyleProperty.ForeColor) ||
                    shareStyle.IsPropertySet(Spread.SheetStyleProperty.Formatter) ||
                    shareStyle.IsPropertySet(Spread.SheetStyleProperty.HorizontalAlignment) ||
                    shareStyle.IsPropertySet(Spread.SheetStyleProperty.VerticalAlignment) ||
                    shareStyle.IsPropertySet(Spread.SheetStyleProperty.Locked))
                {
                    matchDefaultNamedStyle = false;
                }
            }

        }

        // A missing default style counts as not plain, as does any checked property set directly
        // or on the parent.
        if (directInfo == null ||
            directInfo.IsPropertySet(Spread.SheetStyleProperty.BackColor) ||
            directInfo.IsPropertySet(Spread.SheetStyleProperty.Border) ||
            directInfo.IsPropertySet(Spread.SheetStyleProperty.Font) ||
            directInfo.IsPropertySet(Spread.SheetStyleProperty.ForeColor) ||
            directInfo.IsPropertySet(Spread.SheetStyleProperty.Formatter) ||
            directInfo.IsPropertySet(Spread.SheetStyleProperty.HorizontalAlignment) ||
            directInfo.IsPropertySet(Spread.SheetStyleProperty.VerticalAlignment) ||
            directInfo.IsPropertySet(Spread.SheetStyleProperty.Locked) ||
            !matchDefaultNamedStyle)
        {
            matchDefault = false;
        }

        return matchDefault;
    }
}
