/*
 * Turns Excel workbook records into Spread sheet settings and, in the Get methods, reads those
 * settings back out. Imported settings include default and per-row sizes, column formats queued in
 * pendingItems, merges, panes, selections, styles built from XF records, shared and array
 * formulas, extern sheet slots and conditional formats. Most setters use the mapped sheet of
 * spreadControl when it exists and fall back to the single sheetView otherwise. Styles must be
 * registered through ExcelSetXF before row and column records use them, because those look names
 * up in generatedStyleNames by their offset from ErrorRuleCode. ExcelGetPane, ExcelGetAutoFilter
 * and ExcelGetCustomNames read views, filters, defined names, print areas and print titles into
 * ref arguments or a Hashtable.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;

using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using GrapeCity.Spreadsheet;

using FarPoint.Win.Spread.ExcelChartConverters;
using FarPoint.Excel.Metafile;
using FarPoint.Win.Spread.ExcelControlConverters;
using GrapeCity.Spreadsheet.Win;

internal partial class SpreadExcelBridge
{
    #region JalneFenRead
    /// <summary>
    /// Multiplies the given height by RowEmuFactor, divides by 1440 and sets the result on row -1,
    /// the axis default. Convert.ToInt32 rounds half to even, so 2.5 becomes 2. ExcelGetPane
    /// applies the inverse conversion when reading a split back.
    /// </summary>
    public bool ExcelSetDefaultRowHeight(Int16 iSheetIndex, Int16 twDefaultRowHeight)
    {
        SheetView sheet = null;
        if (spreadControl != null)
            sheet = spreadControl.Sheets[MapSheetIndex(iSheetIndex)];
        else
            sheet = sheetView;
        double d = Convert.ToDouble(twDefaultRowHeight, System.Globalization.CultureInfo.InvariantCulture) * RowEmuFactor / 1440d;
        sheet.RowAxisModel.SetSize(-1, Convert.ToInt32(d, System.Globalization.CultureInfo.InvariantCulture));
        return true;
    }

    /// <summary>
    /// Stores the delta as MaximumChange on the mapped workbook sheet, or on sheetView when there
    /// is no control. It always returns true.
    /// </summary>
    public bool ExcelSetDelta(Int16 iSheetIndex, double dblDelta)
    {
        if (spreadControl != null)
            spreadControl.Sheets[MapSheetIndex(iSheetIndex)].MaximumChange = dblDelta;
        else
            sheetView.MaximumChange = dblDelta;
        return true;
    }

    /// <summary>
    /// Restores row and column counts to the limits of the workbook type being opened: MaxRows and
    /// MaxColumns for Excel 2007 files, ExcelMaxRows and ExcelMaxColumns for Excel 97 files. Any
    /// other type keeps its counts. isFreezing is cleared around the change and set back to true
    /// afterwards.
    /// </summary>
    private void ResetSheetDimensions(FarPoint.Win.Spread.SheetView sheet)
    {
        sheet.isFreezing = false;
        if (FileHandler.OpeningWorkbookType == FarPoint.Excel.ExcelWorkbookType.Excel2007)
        {
            sheet.DataModel.RowCount = MaxRows;
            sheet.DataModel.ColumnCount = MaxColumns;
        }
        else if (FileHandler.OpeningWorkbookType == FarPoint.Excel.ExcelWorkbookType.Excel97)
        {
            sheet.DataModel.RowCount = ExcelMaxRows;
            sheet.DataModel.ColumnCount = ExcelMaxColumns;
        }
        sheet.isFreezing = true;
    }
    /// <summary>
    /// Sizes the sheet, then applies every queued column format in pendingItems and clears the
    /// queue, so column records must be queued before this call. Counts never drop below the type's
    /// limit: with Excel 97 limits, a lastRow smaller than ExcelMaxRows still leaves ExcelMaxRows
    /// rows. firstRow and firstCol do not affect the counts.
    /// </summary>
    public bool ExcelSetDimensions(Int16 iSheetIndex, int firstRow, int lastRow, Int16 firstCol, Int16 lastCol)
    {
        bool bBuiltInStyleSet = false;
        SheetView sheet = GetSheet(iSheetIndex);

        sheet.isFreezing = false;
        if (FileHandler.OpeningWorkbookType == FarPoint.Excel.ExcelWorkbookType.Excel2007)
        {
            sheet.DataModel.RowCount = Math.Max(lastRow, MaxRows);
            sheet.DataModel.ColumnCount = Math.Max(lastCol, MaxColumns);
        }
        else if (FileHandler.OpeningWorkbookType == FarPoint.Excel.ExcelWorkbookType.Excel97)
        {
            sheet.DataModel.RowCount = Math.Max(lastRow, ExcelMaxRows);
            sheet.DataModel.ColumnCount = Math.Max(lastCol, ExcelMaxColumns);
        }
        sheet.isFreezing = true;

        // columnStyles maps a column index to the level stored for it. Dictionary.Add throws if
        // the same column is recorded twice.
        Dictionary<int, int> columnStyles = sheet.ExcelData._h;
        // This is null when the column axis is not a WorksheetAxisModel, and the hidden-column
        // code then falls back to SetVisible.
        WorksheetAxisModel wsm_col = sheet.ColumnAxisModel as WorksheetAxisModel;

        foreach (FormatEntry col in pendingItems)
        {
            FarPoint.Win.Spread.NamedStyle style = null;
            int lastIndex = 0;

            // Sometimes there is extra information to handle empty cell.
            // Make sure lastIndex is smaller than the number of column.
            lastIndex = Math.Min(sheet.DataModel.ColumnCount - 1, col.lastIndex);

            // Levels at or above ErrorRuleCode index generatedStyleNames from its start, in the
            // order ExcelSetXF added them. For example, level ErrorRuleCode + 3 finds the fourth
            // generated style. Any other level leaves style null.
            if (col.level != -1 && col.level >= ErrorRuleCode)
            {
                if (spreadControl != null)
                    style = spreadControl.NamedStyles.Find(generatedStyleNames[col.level - ErrorRuleCode]);
                else
                    style = sheetView.NamedStyles.Find(generatedStyleNames[col.level - ErrorRuleCode]);
            }

            // An entry spanning columns 0 through 255 after clamping sets the style, width and
            // visibility of the default column -1 instead of each column.
            if (col.firstIndex == 0 && lastIndex == 255)
            {
                // default column
                sheet.StyleModel.SetDirectInfo(-1, -1, style);
                sheet.Columns[-1].Width = col.count;
                sheet.Columns[-1].Visible = !col.hidden;
            }
            else
            {
                // flags gives how many nested range groups to add over the entry's columns, one
                // AddRangeGroup call per level. A value of 2 groups the same span twice.
                if (col.flags > 0)
                {
                    for (int j = 0; j < col.flags; j++)
                    {
                        ((IRangeGroupSupport)sheet).AddRangeGroup(col.firstIndex, col.lastIndex - col.firstIndex + 1, false);

                    }
                }
                for (short i = col.firstIndex; i <= lastIndex; i++)
                {

                    if (col.level == ErrorRuleCode)
                    { //Whole column style if style index is 0(Built-in style has been applied to whole sheet at this point)
                        // bBuiltInStyleSet makes the sheet-wide style be set at most once per
                        // call, however many columns carry this level.
                        if (bBuiltInStyleSet == false)
                        {
                            FarPoint.Win.Spread.NamedStyle builtinstyle = null;
                            object styleObj = sheet.StyleModel.GetDirectInfo(-1, -1, null);
                            if (styleObj is FarPoint.Win.Spread.NamedStyle)
                            {
                                builtinstyle = ((FarPoint.Win.Spread.NamedStyle)(styleObj));
                            }
                            //Do not override built-in style
                            if (builtinstyle == null || builtinstyle.Name.Equals(defaultStyleName) == false)
                                sheet.StyleModel.SetDirectInfo(-1, -1, style);
                            bBuiltInStyleSet = true;
                        }
                    }
                    else
                        if (col.level != -1)
                        {
                            // Any level other than -1 gets a per-column style, which is null when
                            // the level is below ErrorRuleCode, and the level is recorded in
                            // columnStyles.
                            sheet.StyleModel.SetDirectInfo(-1, i, style);
                            columnStyles.Add(i, (int)col.level);
                        }

                    // A nonzero count is used as the width. A zero count on a visible column sets
                    // width 0, and a zero count on a hidden column leaves the width unchanged.
                    if (col.count != 0)
                        sheet.SetColumnWidth(i, col.count);
                    else if (col.hidden == false)
                        sheet.SetColumnWidth(i, 0); //autofit 

                    if (col.hidden)
                    {
                        // Grouped columns are hidden through SetVisibleInternal when the axis
                        // model is a WorksheetAxisModel; ungrouped columns always use SetVisible.
                        if (col.flags > 0)
                        {
                            if (wsm_col != null)
                                wsm_col.SetVisibleInternal(i, false);
                            else
                                sheet.ColumnAxisModel.SetVisible(i, false);
                        }
                        else
                        {
                            sheet.ColumnAxisModel.SetVisible(i, false);
                        }
                    }
                }
                // For a locked entry, ExpandGroupAt receives the sheet, the group depth from flags
                // and the unclamped last index, with false where ExcelSetRowInfo passes true for
                // rows.
                if (col.locked)
                    ExpandGroupAt(sheet, col.flags, col.lastIndex, false);
            }
        }
        pendingItems.Clear();
        return true;
    }

    /// <summary>
    /// Hands the header, zero-value, paginator and horizontal line settings to
    /// ExcelSheetImporter.ApplyGridAndHeaders for the sheet from GetSheet, and returns its result.
    /// </summary>
    public bool ExcelSetDisplayElements(Int16 iSheetIndex, bool hasColumnHeader, bool hasRowHeader, bool showZeroValue, bool displayPaginator, bool displayHorizontalLine)
    {
        return ExcelSheetImporter.ApplyGridAndHeaders(hasColumnHeader, showZeroValue, displayPaginator, displayHorizontalLine, GetSheet(iSheetIndex));
    }

    /// <summary>
    /// Accepts the file-password record without changing anything and reports success.
    /// </summary>
    public bool ExcelSetFilePass()
    {
        return true;
    }

    /// <summary>
    /// [EXCEL BIFF8 API]
    /// Set Externsheet address with sheet name, name of first sheet and name of last sheet
    /// </summary>
    public bool ExcelSetExternSheet2(string strBook, string strFirstSheetName, string strLastSheetName)
    {
        rangeNames.Add(null); // allocate index for this entry
        return true;
    }

    /// <summary>
    /// Records iSheetIndex in fontIndexes and appends exactly one rangeNames slot when a control or
    /// sheetView exists. An index of -2, a -1 in either argument, or an index at or past the sheet
    /// count gives a null slot; a valid index gives that sheet's DataModel. With a single
    /// sheetView, only activeSheetIndex resolves. When both targets are null, fontIndexes grows but
    /// rangeNames does not.
    /// </summary>
    public bool ExcelSetExternSheet2(Int16 iSheetIndex, Int16 iSupbookIndex)
    {
        fontIndexes.Add(iSheetIndex);
        if (spreadControl != null)
        {
            if (iSheetIndex == (short)-2)
            {
                rangeNames.Add(null); // allocate index for this entry
            }
            else if (iSheetIndex == (short)-1 || iSupbookIndex == (short)-1)
            {
                rangeNames.Add(null); // #REF
            }
            else if (iSheetIndex < spreadControl.Sheets.Count)
            {
                // A sheet index inside the sheet count gets the sheet's data model as its slot.
                rangeNames.Add(spreadControl.Sheets[iSheetIndex].DataModel);  // sheet

            }
            else
            {
                rangeNames.Add(null); // #REF
            }
        }
        else if (sheetView != null)
        {
            if (activeSheetIndex == iSheetIndex) // that means the external reference point in this single sheet.
            {
                rangeNames.Add(this.sheetView.DataModel);
            }
            else
            {
                rangeNames.Add(null); // #REF
            }
        }
        return true;
    }

    /// <summary>
    /// Accepts the packet without using it.
    /// </summary>
    public bool ExcelSetExternSheet(object externSheetPacket)
    {
        return true;
    }

    /// <summary>
    /// Enables iterative calculation only when iEnableIter is exactly 1; any other value disables
    /// it.
    /// </summary>
    public bool ExcelSetIteration(Int16 iSheetIndex, Int16 iEnableIter)
    {
        if (spreadControl != null)
            spreadControl.Sheets[MapSheetIndex(iSheetIndex)].Iteration = (iEnableIter == 1);
        else
            sheetView.Iteration = (iEnableIter == 1);
        return true;
    }

    public bool ExcelSetMergeCells(short iSheetIndex, int iRow1, int iRow2, int iCol1, int iCol2)
    {
        // Whether ReadOptimized is in openFlags is passed to SheetWriter.QueueOrApplyRange with
        // the range. Only on a true result are columnIndexes and deferredIndexes refreshed from
        // SheetWriter's maxRowsPerSheet and maxColumnsPerSheet; otherwise false is returned.
        bool bReadOptimized = (openFlags & ImportTypes.ReadOptimized) == ImportTypes.ReadOptimized;
        if (SheetWriter.QueueOrApplyRange(iSheetIndex, iRow1, iRow2, iCol1, iCol2, GetSheet(iSheetIndex), spreadControl, bReadOptimized))
        {
            columnIndexes = SheetWriter.maxRowsPerSheet;
            deferredIndexes = SheetWriter.maxColumnsPerSheet;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Accepts the window settings without applying any of them.
    /// </summary>
    public bool ExcelSetPageSetup2( int iSheetIndex, int isTrulySel, int curRow, int curCol, int selCount, bool fHidden, bool fScrollIntoView, bool fShowHScrollbar, bool fShowVScrollbar, bool fFreezePanes, bool fFrozenNoSplit, bool fSelected, bool fDspGutsRw, int iPaneStyle, int iUngrPaneStyle, double dblZoomFactor, double dblPageScale, int iPaneLocation)
    {
        return true;
    }
    /// <summary>
    /// Reads a split back from the root workbook's viewport info for the mapped sheet, so
    /// spreadControl must be set. With no viewport info, or with no axis split into two panes, it
    /// returns true and leaves every ref argument unchanged.
    /// </summary>
    public bool ExcelGetPane(Int16 iSheetIndex, ref int split_position_px_width, ref int split_position_px_height, ref int top_row, ref int left_col, ref int active_pane)
    {
        SheetView sheet = spreadControl.Sheets[MapSheetIndex(iSheetIndex)];
        SpreadViewportInfo vpInfo = spreadControl.GetRootWorkbook().GetViewportInfo(sheet);
        double dValue = 0;
        double dValue2 = 0;
        if (vpInfo == null)
            return true;

        int rowCount = vpInfo.RowPaneCount;
        int colCount = vpInfo.ColumnPaneCount;

        // Only two-pane layouts are reported. An axis with a single pane gets split position 0 and
        // leaves its top row or left column unchanged.
        if (rowCount == 2 || colCount == 2)
        {
            bool isSplitRow = true;
            bool isSplitCol = true;

            if (rowCount == 2)
            {
                int activeRowPane = vpInfo.ActiveRowPane;
                if (activeRowPane == 1)
                {
                    isSplitRow = false;
                }

                // When PreferredHeight is -1, the height of viewport 0 from GetViewportHeight is
                // used instead. Either way 18 is added, and the sum is multiplied by 1440 and
                // divided by RowEmuFactor. For example, a preferred height of 100 converts 118.
                if (vpInfo.PreferredHeight[0] == -1)
                {
                    split_position_px_height = spreadControl.GetRootWorkbook().GetViewportHeight((int)iSheetIndex, 0) + 18;                        
                }
                else
                {
                    split_position_px_height = vpInfo.PreferredHeight[0] + 18;
                }
                dValue = Convert.ToDouble(split_position_px_height, System.Globalization.CultureInfo.InvariantCulture) * 1440d / RowEmuFactor;
                split_position_px_height = Convert.ToInt32(dValue, System.Globalization.CultureInfo.InvariantCulture);

                // The reported top row comes from the second row pane.
                top_row = vpInfo.TopRow[1];

            }
            else
            {
                split_position_px_height = 0;
            }

            if (colCount == 2)
            {
                int activeColumnPane = vpInfo.ActiveColumnPane;
                if (activeColumnPane == 1)
                {
                    isSplitCol = false;
                }

                // Same as for rows, but 34 is added and ColumnEmuFactor is the divisor. For
                // example, a preferred width of 200 converts 234.
                if (vpInfo.PreferredWidth[0] == -1)
                {
                    split_position_px_width = spreadControl.GetRootWorkbook().GetViewportWidth((int)iSheetIndex, 0) + 34;
                }
                else
                {
                    split_position_px_width = vpInfo.PreferredWidth[0] + 34;
                }
                dValue2 = Convert.ToDouble(split_position_px_width, System.Globalization.CultureInfo.InvariantCulture) * 1440d / ColumnEmuFactor;
                split_position_px_width = Convert.ToInt32(dValue2, System.Globalization.CultureInfo.InvariantCulture);
                left_col = vpInfo.LeftColumn[1];

            }
            else
            {
                split_position_px_width = 0;
            }

            // Both axes on their first pane give 3, only the row axis on its first pane gives 1,
            // only the column axis gives 2, and both on the second pane give 0. An unsplit axis
            // counts as on its first pane, so a row-only split with ActiveRowPane 1 gives 2.
            if (isSplitRow)
            {
                if (isSplitCol)
                {
                    active_pane = 3;
                }
                else
                {
                    active_pane = 1;
                }
            }
            else
            {
                if (isSplitCol)
                {
                    active_pane = 2;
                }
                else
                {
                    active_pane = 0;
                }
            }

        }
        return true;
    }

    /// <summary>
    /// Delegates to SheetWriter.ApplyViewportLayout with the split sizes, top-left cell, active
    /// pane and frozen flag for the sheet from GetSheet.
    /// </summary>
    public bool ExcelSetPane(Int16 iSheetIndex, int split_position_px_width, int split_position_px_height, int top_row, int left_col, int active_pane, bool frozenSplit)
    {
        return SheetWriter.ApplyViewportLayout(split_position_px_width, split_position_px_height, top_row, left_col, active_pane, frozenSplit, GetSheet(iSheetIndex));
    }

    /// <summary>
    /// Accepts the password record without storing the hash.
    /// </summary>
    public bool ExcelSetPassword(bool fReadOnlyRecommended, int iOriginalPasswordHash)
    {

        return true;
    }

    /// <summary>
    /// iRefStyle 1 selects A1 references with lettered column headers. Any other value selects R1C1
    /// with numbered headers, so 0 and 2 behave alike.
    /// </summary>
    public bool ExcelSetRefMode(Int16 iSheetIndex, int iRefStyle)
    {
        SheetView sheet = GetSheet(iSheetIndex);
        sheet.ReferenceStyle = (iRefStyle == 1) ? FarPoint.Win.Spread.Model.ReferenceStyle.A1 : FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
        sheet.ColumnHeaderAutoText = (iRefStyle == 1) ? HeaderAutoText.Letters : HeaderAutoText.Numbers;

        return true;
    }

    /// <summary>
    /// An empty color falls back to the default skin's grid line color. New GridLine objects keep
    /// each direction's current line type and change only the color.
    /// </summary>
    public bool ExcelSetRowColGridColor(Int16 iSheetIndex, System.Drawing.Color c)
    {
        SheetView sheet = GetSheet(iSheetIndex);
        if (c.IsEmpty)
        {
            c = DefaultSkins.Default.GridLineColor;
        }

        sheet.HorizontalGridLine = new GridLine(sheet.HorizontalGridLine.Type, c);
        sheet.VerticalGridLine = new GridLine(sheet.VerticalGridLine.Type, c);

        return true;
    }

    /// <summary>
    /// SheetWriter's freezeTracker and shapesBySheet are assigned from this bridge before
    /// ConvertFrozenToHeaders runs for the sheet and supplies the result.
    /// </summary>
    public bool ExcelSetRowColumnHeaders(Int16 iSheetIndex, bool fManSelDisplay, bool fSelOnlyCellsWithinRange)
    {
        SheetWriter.freezeTracker = ExportContext;
        SheetWriter.shapesBySheet = deferredShapesBySheet;
        return SheetWriter.ConvertFrozenToHeaders(iSheetIndex, fManSelDisplay, fSelOnlyCellsWithinRange, GetSheet(iSheetIndex));
    }


    /// <summary>
    /// Applies one row record: it grows the sheet if needed, styles the row when fUnsynced is set,
    /// then sizes, groups, hides and collapses it. Like ExcelSetDimensions, it expects ExcelSetXF
    /// to have filled generatedStyleNames already.
    /// </summary>
    public bool ExcelSetRowInfo(Int16 iSheetIndex, int row, int firstColumn, int lastColumn, short xfIndex, int miyRw, byte outlineLevel, bool fCollapsed, bool fHiddenRow, bool fDyZero, bool fUnsynced)
    {
        FarPoint.Win.Spread.StyleInfo si = null;
        SheetView sheet = GetSheet(iSheetIndex);
        // Row numbers are zero based, so row 100 on a 100-row sheet grows it to 101 rows.
        // isFreezing is lowered during the change, as in ExcelSetDimensions.
        if (sheet.RowCount <= row)
        {
            sheet.isFreezing = false;
            sheet.RowCount = row + 1;
            sheet.isFreezing = true;
        }

        if (fUnsynced)
        {
            // An xfIndex equal to ErrorRuleCode puts the default style on the whole sheet unless
            // the sheet-wide style is already the named default style. Nothing is recorded in
            // ExcelData._i in that case.
            if (xfIndex == ErrorRuleCode)
            {
                object styleObj = sheet.StyleModel.GetDirectInfo(-1, -1, null);

                FarPoint.Win.Spread.NamedStyle builtinstyle = null;
                if (styleObj is FarPoint.Win.Spread.NamedStyle)
                {
                    builtinstyle = ((FarPoint.Win.Spread.NamedStyle)(styleObj));
                    si = builtinstyle;
                }
                //Do not override built-in style
                if(builtinstyle == null || builtinstyle.Name.Equals(defaultStyleName) == false)
                {
                    // Sets built-in style to the default style
                    si = sheet.NamedStyles.Find(defaultStyleName);
                    sheet.StyleModel.SetDirectInfo(-1, -1, si);
                }
            }
            else if (xfIndex != -1)
            {
                // Below ErrorRuleCode si stays null, so SetDirectInfo receives null for the row.
                // The row's xfIndex is then stored, and Add throws if the same row was recorded
                // earlier.
                if (xfIndex >= ErrorRuleCode)
                    si = sheet.NamedStyles.Find(generatedStyleNames[xfIndex - ErrorRuleCode]);
                sheet.StyleModel.SetDirectInfo(row, -1, si);

                sheet.ExcelData._i.Add(row, (int)xfIndex);
            }
        }


        // Converts the height as in ExcelSetDefaultRowHeight. A height equal to the default row
        // size is not stored, so such rows keep following the default.
        double d = Convert.ToDouble(miyRw, System.Globalization.CultureInfo.InvariantCulture) * RowEmuFactor / 1440d;
        int size = Convert.ToInt32(d, System.Globalization.CultureInfo.InvariantCulture);

        if (size != sheet.RowAxisModel.GetSize(-1))
        {
            if (size > 0)
                sheet.RowAxisModel.SetSize(row, size);
            else if (fHiddenRow == false)
                sheet.RowAxisModel.SetSize(row, 0); //autofit
        }

        // outlineLevel nested one-row groups are added, so level 3 wraps the row in three groups.
        if (outlineLevel > 0)
        {
            for (int i = 0; i < outlineLevel; i++)
            {
                ((IRangeGroupSupport)sheet).AddRangeGroup(row, 1, true);
            }
        }

        // Rows inside an outline are hidden through SetVisibleInternal when the axis is a
        // WorksheetAxisModel; ungrouped rows use SetVisible.
        if (fHiddenRow)
        {
            if (outlineLevel > 0)
            {
                WorksheetAxisModel wsm = sheet.RowAxisModel as WorksheetAxisModel;
                if (wsm != null)
                    wsm.SetVisibleInternal(row, false);
                else
                    sheet.RowAxisModel.SetVisible(row, false);
            }
            else
            {
                sheet.RowAxisModel.SetVisible(row, false);
            }
        }

        if (fCollapsed)
        {
            ExpandGroupAt(sheet, outlineLevel, row, true);
        }

        return true;
    }

    /// <summary>
    /// Passes the pane number, active cell, active reference index and the parallel bound lists to
    /// ExcelSheetImporter.RestoreSelections for the sheet from GetSheet.
    /// </summary>
    public bool ExcelSetSelection(Int16 iSheetIndex, byte pnn, int rwAct, int colAct, int irefAct, ArrayList rwFirst, ArrayList colFirst, ArrayList rwLast, ArrayList colLast)
    {
        return ExcelSheetImporter.RestoreSelections(pnn, rwAct, colAct, irefAct, rwFirst, colFirst, rwLast, colLast, GetSheet(iSheetIndex));
    }

    /// <summary>
    /// Fills every cell of the inclusive rectangle with a Value error expression when the data
    /// model supports expressions. For rows 1 to 2 and columns 0 to 1 that is four cells. A model
    /// without IExpressionSupport is left unchanged, and true is returned either way.
    /// </summary>
    public bool ExcelSetArrayFormula(int iSheetIndex, int firstRow, int lastRow, Int16 firstCol, Int16 lastCol, byte[] rgbExp, byte[] rgb)
    {

        SheetView worksheet = GetSheet((short)iSheetIndex);

        if (worksheet.DataModel is IExpressionSupport)
        {
            for (int i = firstRow; i <= lastRow; i++)
            {
                for (int j = firstCol; j <= lastCol; j++)
                    ((IExpressionSupport)worksheet.DataModel).SetExpression(i, j, new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Value));
            }

        }
        return true;
    }

    /// <summary>
    /// Passes the range, the two byte arrays and the bridge's externNames, customNameList,
    /// rangeNames, warnings and cellValues collections to formulaContext.m_a. It always returns
    /// true.
    /// </summary>
    public bool ExcelSetSharedFormula(int iSheetIndex, int firstRow, int lastRow, Int16 firstCol, Int16 lastCol, byte[] rgbExp, byte[] rgb)
    {
        SheetView worksheet = GetSheet((short)iSheetIndex);

        formulaContext.m_a(iSheetIndex, firstRow, lastRow, firstCol, lastCol, rgbExp, rgb, externNames, customNameList, rangeNames, warnings, cellValues);
        return true;
    }

    /// <summary>
    /// Returns a two-element list with rgbExp first and rgb second, as filled by formulaContext.m_c
    /// for the cell and offset. An element stays null if m_c does not set it.
    /// </summary>
    public ArrayList ExcelGetSharedFormula(int iSheetIndex, int row, int col, int exceldataOffset)
    {
        byte[] rgbExp = null;
        byte[] rgb = null;
        ArrayList list = new ArrayList();

        formulaContext.m_c(iSheetIndex, row, col, exceldataOffset, ref rgbExp, ref rgb);

        list.Add(rgbExp);
        list.Add(rgb);
        return list;
    }


    /// <summary>
    /// Gives the same two-element result as the cell overload, filled by formulaContext.m_b from
    /// the arrayCell value.
    /// </summary>
    public ArrayList ExcelGetSharedFormula(int iSheetIndex, int arrayCell)
    {
        byte[] rgbExp = null;
        byte[] rgb = null;
        ArrayList list = new ArrayList();

        formulaContext.m_b(iSheetIndex, arrayCell, ref rgbExp, ref rgb);

        list.Add(rgbExp);
        list.Add(rgb);
        return list;
    }

    /// <summary>
    /// Keeps the supbook list in namedRangeList and appends cSheets null slots to externNames2,
    /// creating the list on first use. A zero or negative cSheets adds none.
    /// </summary>
    public bool ExcelSetSupbook2(Int16 cSheets, ArrayList strSupbook)
    {
        namedRangeList = strSupbook;

        if (externNames2 == null)
            externNames2 = new ArrayList();
        for (int i = 0; i < cSheets; i++)
            externNames2.Add(null);
        return true;
    }

    /// <summary>
    /// Accepts the raw supbook bytes without using them.
    /// </summary>
    public bool ExcelSetSupbook(Int16 cSheets, byte[] strSupbook)
    {
        return true;
    }

    /// <summary>
    /// Nothing changes when no SpreadView is attached to the sheet. Otherwise each view gets
    /// single-pane viewport info for the given top row and left column with zero offsets, replacing
    /// any pane arrays it had.
    /// </summary>
    public bool ExcelSetTopLeft(Int16 iSheetIndex, int iTopRow, int iLeftCol)
    {
        SheetView sheet = null;
        if (spreadControl != null)
            sheet = spreadControl.Sheets[MapSheetIndex(iSheetIndex)];
        else
            sheet = sheetView;

        if (sheet.SpreadViews.Count == 0)
            return true;

        // A top row of -1 hides every row of the sheet and scrolls to row 0.
        if (iTopRow == -1)
        {
            iTopRow = 0;
            
            for (int i = 0; i < sheet.RowCount; i++)
            {
                sheet.Rows[i].Visible = false;
            }

        }

        foreach (FarPoint.Win.Spread.SpreadView spreadView in sheet.SpreadViews)
        {
            // Some sheet has no viewport info even if it has viewport.
            SpreadViewportInfo vpInfo = spreadView.GetViewportInfo(sheet);
            if (vpInfo == null)
                vpInfo = new SpreadViewportInfo(); // reset viewport info.
            vpInfo.TopRow = new int[1] { iTopRow };
            vpInfo.LeftColumn = new int[1] { iLeftCol };
            vpInfo.TopOffset = new int[1] {0};
            vpInfo.LeftOffset = new int[1] { 0 };
            spreadView.SetViewportInfo(sheet, vpInfo, false);
        }
        return true;
    }

    /// <summary>
    /// Accepts the window rectangle and state without applying them.
    /// </summary>
    public bool ExcelSetWindow(Rectangle rect, bool fIconic, bool fMaximized)
    {
        return true;
    }

    /// <summary>
    /// Turns XF records into NamedStyles, counting every record in sheetCounter. Records before
    /// ErrorRuleCode only advance the counter. The record at ErrorRuleCode becomes the default
    /// style: its name goes to defaultStyleName, and its font becomes defaultFont and the control
    /// font. Each generated name is appended to generatedStyleNames, so record ErrorRuleCode + k
    /// sits at index k, which ExcelSetDimensions and ExcelSetRowInfo rely on.
    /// </summary>
    public bool ExcelSetXF(JalneFenXF xf)
    {
        if (sheetCounter >= ErrorRuleCode)
        {
            bool defaultStyle = (sheetCounter == ErrorRuleCode);
            if (defaultStyle)
            {
                xf.IsLockedOrHiddenSet = true; // locked, hidden flag is unimportant for built-in style.
                defaultStyleName = BuildSheetName(sheetCounter);
            }

            string name = string.Empty;
            name = BuildSheetName(sheetCounter);
            generatedStyleNames.Add(name);
            FarPoint.Win.Spread.NamedStyle namedStyle = new FarPoint.Win.Spread.NamedStyle(name, null, ToStyleInfo(xf));

            if (defaultStyle)
            {
                this.defaultFont = namedStyle.Font;
                if (spreadControl != null)
                    spreadControl.Font = this.defaultFont;
            }

            // The style goes to the workbook's collection, or to the single sheet's collection,
            // which is created if it is absent.
            if (spreadControl != null)
                spreadControl.NamedStyles.Add(namedStyle);
            else
            {
                if (this.sheetView.NamedStyles == null)
                    this.sheetView.NamedStyles = new NamedStyleCollection();
                this.sheetView.NamedStyles.Add(namedStyle);
            }
        }
         sheetCounter++;
        return true;
    }

    /// <summary>
    /// Sets the zoom factor on the sheet from GetSheet and reports success.
    /// </summary>
    public bool ExcelSetZoom(Int16 iSheetIndex, float dblZoomFactor)
    {
        // The sheet is found through GetSheet, like the other setters.
        GetSheet(iSheetIndex).ZoomFactor = dblZoomFactor;
        return true;
    }

    /// <summary>
    /// Accepts the autofilter record without applying it.
    /// </summary>
    public bool ExcelSetAutoFilter(Int16 iSheetIndex, int minColumn, int maxColumn, int minRow, int maxRow, ArrayList filterConditions)
    {
        return true;
    }

    /// <summary>
    /// Reports the sheet's HideRowFilter as an Excel autofilter, with rows from 0 to the last
    /// non-empty row. It returns false when there is no HideRowFilter or no column allows
    /// filtering, and by then some ref values have already been written.
    /// </summary>
    public bool ExcelGetAutoFilter(Int16 iSheetIndex, ref int minColumn, ref int maxColumn, ref int minRow, ref int maxRow, ref ArrayList filterConditions, ref Hashtable hiddenRows)
    {
        SheetView sheet = null;
        if (spreadControl != null)
            sheet = spreadControl.Sheets[iSheetIndex];
        else
            sheet = sheetView;

        // Assume that filter is attached to the whole range. Not sure if this assumption is OK, though.
        minRow = 0;
        maxRow = ((INonEmptyCells)sheet.DataModel).NonEmptyRowCount - 1;

        // Search columns to which the filter is attached.
        HideRowFilter filter = sheet.RowFilter as HideRowFilter;
        if (filter == null)
            return false; // no valid filter
        minColumn = -1;
        maxColumn = -1;
        // The filter columns are the first unbroken run of AllowAutoFilter columns. A run that
        // reaches the last column ends at the last column.
        for (int i = 0; i < sheet.Columns.Count; i++)
        {
            // With AllowAutoFilter on for columns 2, 3 and 4 and off for column 5, minColumn
            // becomes 2 and maxColumn 4.
            if (sheet.Columns[i].AllowAutoFilter && minColumn < 0)
                minColumn = i;
            if ((minColumn >= 0) && (!sheet.Columns[i].AllowAutoFilter))
            {
                maxColumn = i - 1;
                break;
            }
        }
        if (minColumn < 0)
            return false; // no valid filter
        if (maxColumn < 0)
            maxColumn = sheet.Columns.Count - 1;

        // Let ColumnHeader of Excel empty.
        filterConditions = new ArrayList();
        // Each filter column starts with an empty condition. Each definition whose column is in
        // range and has filters then contributes its first DefaultFilterItem's FilterByString, so
        // columns 2 to 4 with a filter on column 3 give "", the text, "". Other item types keep
        // the empty string.
        for (int i = minColumn; i <= maxColumn; i++)
        {
            filterConditions.Add(string.Empty);
        }
        foreach (FarPoint.Win.Spread.FilterColumnDefinition fcd in filter.ColumnDefinitions)
        {
            if (fcd != null)
            {
                int index = fcd.ColumnIndex - minColumn;
                if (index >= 0 && index < filterConditions.Count && fcd.Filters.Count > 0)
                {
                    DefaultFilterItem fi = fcd.Filters[0] as DefaultFilterItem;
                    if (fi != null)
                    {
                        filterConditions[index] = fi.FilterByString;
                    }
                }
            }
        }

        // hiddenRows maps each filtered-out row index to itself.
        hiddenRows = new Hashtable();
        for (int i = minRow; i <= maxRow; i++)
        {
            if (i != 0 && filter.IsRowFilteredOut(i))
            {
                // 0th row could be filtered out depending on the condition... so don't add 0th row as filtered out.
                hiddenRows.Add(i, i);
            }
        }

        return true;
    }
    /// <summary>
    /// Builds resultStyle from the XF and passes it to SheetWriter.ApplyConditionalFormats,
    /// together with the range lists, operator, formulas and the RefExpression2003 and
    /// RefExpressionXP flags from openFlags. It returns that call's result.
    /// </summary>
    public bool ExcelSetConditionalFormat(Int16 iSheetIndex, ArrayList minColumn, ArrayList maxRow, ArrayList maxColumn, ArrayList minRow,
                            byte bOperation, JalneFenXF xf, bool beyond97, System.Drawing.FontStyle fontStyle,
                            int beyondFontColor, string formula1, string formula2)
    {
        FarPoint.Win.Spread.StyleInfo si = null;
        // Only colors, border and font are copied into resultStyle. Without an xf it stays null.
        FarPoint.Win.Spread.StyleInfo resultStyle = null;
        if (xf != null)
        {
            si = ToStyleInfo(xf);
            resultStyle = new FarPoint.Win.Spread.StyleInfo();
            resultStyle.BackColor = si.BackColor;
            resultStyle.ForeColor = si.ForeColor;
            resultStyle.Border = si.Border;
            resultStyle.Font = si.Font;
        }

        bool fRefExpression2003 = ((openFlags & ImportTypes.RefExpression2003) == ImportTypes.RefExpression2003);
        bool fRefExpressionXP = ((openFlags & ImportTypes.RefExpressionXP) == ImportTypes.RefExpressionXP);

        return SheetWriter.ApplyConditionalFormats(GetSheet(iSheetIndex), minColumn, maxRow, maxColumn, minRow, bOperation, resultStyle, beyond97, fontStyle, beyondFontColor,
             formula1, formula2, fRefExpression2003, fRefExpressionXP);
    }
    #endregion JalneFenRead Members


    /// <summary>
    /// Creates the ExcelHelper on first use, with a double-checked lock on this instance so that
    /// concurrent first calls share one helper.
    /// </summary>
    private ExcelHelper Helper
    {
        get
        {
            if (excelHelper == null)
            {
                lock (this)
                {
                    if (excelHelper == null)
                        excelHelper = new ExcelHelper();
                }
            }
            return excelHelper;
        }
    }

    /// <summary>
    /// True only when saveFlags has neither AttachedData nor SlimFormat.
    /// </summary>
    private bool ShouldExportCustomNames()
    {
        return (!((saveFlags & ExportTypes.AttachedData) == ExportTypes.AttachedData) && !((saveFlags & ExportTypes.SlimFormat) == ExportTypes.SlimFormat));//export without attached data and not slim export
    }

    /// <summary>
    /// Gets the custom names to write out as Excel named ranges.
    /// </summary>
    public bool ExcelGetCustomNames(Hashtable nameList)
    {
        if (nameList == null)
            nameList = new Hashtable();

        // spreadControl must be set here. When custom names are exported, a first pass gathers
        // every model-scope and workbook name of all sheets, case-insensitively, and renames the
        // ones that could be read as cell references. A second pass then collects names per sheet
        // through CollectDefinedNames.
        int cSheets = spreadControl.Sheets.Count;
        FarPoint.Win.Spread.Model.Parser parser = new FarPoint.Win.Spread.Model.Parser();

        if (ShouldExportCustomNames())
        {
            //Create a list of all names that need to be checked for conflicts
            Dictionary<string, string> allNames = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
            for (short sheetIndex = 0; sheetIndex < cSheets; sheetIndex++)
            {
                SheetView sheetView = spreadControl.Sheets[sheetIndex];
                if (sheetView.DataModel is IEnhancedCustomNameSupport)
                {
                    IEnhancedCustomNameSupport enhCustomSupport = (IEnhancedCustomNameSupport)sheetView.DataModel;
                    System.Collections.IEnumerator enumerator = enhCustomSupport.GetModelScopeNameEnumerator();
                    if (enumerator != null)
                    {
                        while (enumerator.MoveNext())
                        {
                            string name = (string)enumerator.Current;
                            allNames[name] = name;
                        }
                    }
                    enumerator = enhCustomSupport.GetCustomNameEnumerator();
                    if (enumerator != null)
                    {
                        while (enumerator.MoveNext())
                        {
                            string name = (string)enumerator.Current;
                            allNames[name] = name;
                        }
                    }
                }
            }

            //Check for Range Names that conflict with parser cell references (R# / C#)
            foreach (KeyValuePair<string, string> keyVal in allNames)
            {
                string strDefinedName = keyVal.Key;

                // Names such as R2D2 or c1x get underscores until the result is unused: R2D2
                // becomes _R2D2, or __R2D2 if _R2D2 already exists. The mapping in
                // nameReplacements is applied later, in CollectDefinedNames.
                if (strDefinedName.Length >= 2 && (
                        strDefinedName[0] == 'R' || strDefinedName[0] == 'r' ||
                        strDefinedName[0] == 'C' || strDefinedName[0] == 'c'
                  ) && char.IsDigit(strDefinedName, 1))
                {
                    //Name needs to be changed to avoid being read as a cell reference by the parser
                    do
                    {
                        strDefinedName = "_" + strDefinedName;
                    } while (allNames.ContainsKey(strDefinedName));
                    nameReplacements[keyVal.Key] = strDefinedName;
                }
            }
        }


        // Each sheet contributes its model-scope names with isSheetName true before its
        // workbook-level names with false. Print area and print titles are added on each of those
        // calls whose enumerator is not null.
        for (short sheetIndex = 0; sheetIndex < cSheets; sheetIndex++)
        {
            SheetView sheetView = spreadControl.Sheets[sheetIndex];
            if (sheetView.DataModel is IEnhancedCustomNameSupport)
            {
                IEnhancedCustomNameSupport enhCustomSupport = (IEnhancedCustomNameSupport)sheetView.DataModel;

                System.Collections.IEnumerator enumerator = enhCustomSupport.GetModelScopeNameEnumerator();
                CollectDefinedNames(enumerator, parser, sheetView.DataModel, nameList, sheetView, sheetIndex, true);

                enumerator = enhCustomSupport.GetCustomNameEnumerator();
                CollectDefinedNames(enumerator, parser, sheetView.DataModel, nameList, sheetView, sheetIndex, false);
            }
        }
        return true;
    }

    /// <summary>
    /// Adds one Hashtable entry per exportable name from the enumerator, then the sheet's print
    /// area and print titles. It returns before doing anything, print areas included, when the
    /// enumerator is null or the model lacks IEnhancedCustomNameSupport. rows and cols shift
    /// references by the header sizes when HasSaveFlag4 and HasSaveFlag2 return true.
    /// </summary>
    private void CollectDefinedNames(System.Collections.IEnumerator enumerator, FarPoint.Win.Spread.Model.Parser parser, ISheetDataModel model, Hashtable nameList, SheetView sheetView, short sheetIndex, bool isSheetName)
    {
      if (enumerator == null)
            return;

      IEnhancedCustomNameSupport dataModel = model as IEnhancedCustomNameSupport;
      if (dataModel == null)
          return;

      parser.IsExcel12 = true;
      parser.Source = dataModel as INameSupport;

      int rows = 0;
      if (HasSaveFlag4())
          rows = sheetView.ColumnHeader.RowCount;

      int cols = 0;
      if (HasSaveFlag2())
          cols = sheetView.RowHeader.ColumnCount;

      ExcelHelper helper = Helper;

        // Names are processed only when custom names are exported. CheckValidName's verdict is
        // cached in definedNameFlags, so a name rejected once is skipped on every later sheet and
        // call.
        bool fRefExpression2003 = ShouldExportCustomNames();
        if (fRefExpression2003)
        {
            while (enumerator.MoveNext())
            {
                string name = (string)enumerator.Current;
                if (definedNameFlags.ContainsKey(name))
                {
                    if (definedNameFlags[name] == false)
                        continue;
                }
                else
                {
                    bool isValid = CheckValidName(name, true);
                    definedNameFlags.Add(name, isValid);
                    if (!isValid)
                        continue;
                }
              //Get custom name information
              object customName = isSheetName ? dataModel.GetModelScopeCustomName(name) : ((ICustomNameSupport)dataModel).GetCustomName(name);
              string customNameComment = isSheetName ? dataModel.GetModelScopeCustomNameComment(name) : dataModel.GetCustomNameComment(name);

              // The replacement is looked up after the expression and comment were fetched under
              // the original name, so only the exported name changes.
              string fixedName = null;
              if (nameReplacements.TryGetValue(name, out fixedName))
              {
                  name = fixedName;
              }

              FarPoint.CalcEngine.Expression expression = customName as FarPoint.CalcEngine.Expression;
              expression = ShiftExpression(expression, cols, rows);

              if (expression != null)
              {
                  //Check if expression is a formula that needs a scope name in the output
                  bool isFormula = ContainsCellReference(expression, model);
                  bool hasNameInScope = FarPoint.Win.Spread.Model.Parser.HasScopeName(dataModel, name);
                  // Sheet-scope names, and workbook formulas without a same-named scope name, are
                  // keyed by name plus sheet index, for example Total0. Other names are keyed by
                  // name alone. Workbook formulas that share their name with a scope name are not
                  // added.
                  bool addCustomName = isSheetName || (isFormula && !hasNameInScope);

                  // Built-in defined names get the _xlnm. prefix, and the prefixed name is also
                  // used in the key.
                  if (helper.GetBuiltInDefinedNameCode(name) >= 0)
                      name = "_xlnm." + name;

                  if (isSheetName || !isFormula || !hasNameInScope)
                  {
                    if ((addCustomName && !nameList.Contains(name + sheetIndex)) || 
                        (!addCustomName && !nameList.Contains(name))
                       )
                    {
                      // Each entry holds the scope sheet index (-1 for a workbook-level
                      // non-formula), the name, the formula text unparsed at 0,0, the comment, and
                      // a list filled by CollectNameReferences. The first entry for a key wins.
                      object[] comments = new object[]
                      {
                          (isSheetName || isFormula ? sheetIndex : (short)-1),
                          name,
                          parser.Unparse(expression, 0, 0, false),
                          customNameComment,
                          new List<string>()
                      };
                      CollectNameReferences(expression, (List<string>)comments[4]);
                      if (addCustomName)
                          nameList.Add(name + sheetIndex, comments);
                      else
                          nameList.Add(name, comments);
                    }
                  }
              }
            }
        }

        //Add Print Area
        if (sheetView.PrintInfo != null && sheetView.PrintInfo.PrintType == FarPoint.Win.Spread.PrintType.CellRange && ((saveFlags & ExportTypes.SlimFormat) != ExportTypes.SlimFormat))
        {
            // Skipped when all four bounds are -1. A -1 start keeps that axis whole with count -1;
            // otherwise the count is End - Start + 1 and the start moves by the header offset. For
            // example, RowStart 2 and RowEnd 5 with one header row give row 3 and count 4.
            if (sheetView.PrintInfo.RowStart != -1 || sheetView.PrintInfo.RowEnd != -1 || sheetView.PrintInfo.ColStart != -1 || sheetView.PrintInfo.ColEnd != -1)
            {
                //Create a print area expression that references to the model.
                //Take the row and column index and offset it by the data model's offset
                int rowIndex = sheetView.PrintInfo.RowStart;
                int rowCount = rowIndex == -1 ? -1 : sheetView.PrintInfo.RowEnd - rowIndex + 1;
                if (rowIndex > -1)
                {
                    rowIndex += rows;
                }

                int columnIndex = sheetView.PrintInfo.ColStart;
                int columnCount = columnIndex == -1 ? -1 : sheetView.PrintInfo.ColEnd - columnIndex + 1;
                if (columnIndex > -1)
                {
                    columnIndex += cols;
                }
                ExternalRangeExpression expr = new ExternalRangeExpression(sheetView.DataModel, rowIndex, columnIndex, rowCount, columnCount);
                string printArea = PrintAreaName;
                FarPoint.CalcEngine.Expression sheetExpr = sheetView.GetCustomName(PrintAreaName.Replace("_xlnm.", string.Empty));
                bool exists = false;
                // An existing print-area custom name with the same position, size, source and
                // relative flags suppresses the entry.
                if (sheetExpr != null && sheetExpr is ExternalRangeExpression)
                {
                    ExternalRangeExpression exprPrintArea = (ExternalRangeExpression)sheetExpr;
                    exists = exprPrintArea.Row == expr.Row && exprPrintArea.Column == expr.Column &&
                             exprPrintArea.RowCount == expr.RowCount && exprPrintArea.ColumnCount == expr.ColumnCount &&
                             exprPrintArea.Source == expr.Source &&
                             exprPrintArea.RowRelative == expr.RowRelative && exprPrintArea.ColumnRelative == expr.ColumnRelative;
                }
                if (!exists)
                {
                    //Parse as a range expression and add to the appropriate sheet (to avoid name conflicts with a "print_area" name on another sheet)                  
                    object[] comment = new object[]
                          {
                              sheetIndex,
                              printArea,
                              parser.Unparse(expr, 0, 0, false)
                          };
                    // The three-element entry is keyed by the print area name plus the sheet index
                    // and overwrites an earlier one for that key.
                    nameList[printArea + sheetIndex] = comment;
                }
            }
        }

        //Add Print Titles
        if (sheetView.PrintInfo != null && ((saveFlags & ExportTypes.SlimFormat) != ExportTypes.SlimFormat))
        {

            int headerRowIndex = -1;
            int headerRowCount = -1;
            int headerColumnIndex = -1;
            int headerColumnCount = -1;
            // GetPrintTitleRepeats fills in the repeated rows and columns, with -1 meaning none.
            // The indexes are then shifted by the header sizes, as for the print area.
            GetPrintTitleRepeats(sheetView, true, ref headerRowIndex, ref headerColumnIndex, ref headerRowCount, ref headerColumnCount);
            
            if (headerRowIndex > -1)
            {
                headerRowIndex += rows;
            }
            if (headerColumnIndex > -1)
            {
                headerColumnIndex += cols;
            }
            ExternalRangeExpression exprPrintTitles = sheetView.GetCustomName(PrintTitlesName.Replace("_xlnm.", string.Empty)) as ExternalRangeExpression;
            // A new entry is written unless an existing print-titles name already has the same
            // shifted position and size.
            if (exprPrintTitles == null ||
                exprPrintTitles.Row != headerRowIndex || exprPrintTitles.Column != headerColumnIndex ||
                exprPrintTitles.RowCount != headerRowCount || exprPrintTitles.ColumnCount != headerColumnCount)
            {
                //Create a print titles expression that references to the model.
                //Take the row and column index and offset it by the data model's offset
                ExternalRangeExpression rowExpr = headerRowIndex != -1 ? new ExternalRangeExpression(sheetView.DataModel, headerRowIndex, -1, headerRowCount, -1) : null;
                ExternalRangeExpression colExpr = headerColumnIndex != -1 ? new ExternalRangeExpression(sheetView.DataModel, -1, headerColumnIndex, -1, headerColumnCount) : null;

                string printTitle = PrintTitlesName;
                // With both rows and columns repeated, the text is the row range, a comma, then
                // the column range; with only one, it is just that range. Nothing is written when
                // neither repeats.
                if (rowExpr != null || colExpr != null)
                {
                    //Parse as a range expression and add to the appropriate sheet (to avoid name conflicts with a "print_area" name on another sheet)                  
                    object[] comment = new object[]
                  {
                      sheetIndex,
                      printTitle,
                      (rowExpr != null ? parser.Unparse(rowExpr, 0, 0, false) : "") + (colExpr != null ? (rowExpr != null ? "," : "") + parser.Unparse(colExpr, 0, 0, false) : "")
                  };
                    nameList[printTitle + sheetIndex] = comment;
                }
            }
        }
    }

}
