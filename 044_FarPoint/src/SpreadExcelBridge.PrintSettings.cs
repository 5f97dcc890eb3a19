/*
 * Copies print, page-setup, protection, tab and scroll, cell-style and cell-note settings from a
 * workbook being read onto Spread sheets. The public Excel* entry points find the target sheet,
 * through GetSheet or through spreadControl and MapSheetIndex, or else use the single sheetView;
 * several pass to internal Apply* helpers that also accept an explicit SheetView in place of a
 * sheet number. Margins are scaled by screen DPI into whole numbers. Print areas and print titles
 * arrive as encoded formula bytes that FormulaParser2 turns into CalcEngine range expressions,
 * whose bounds are then written into PrintInfo. Comment object ids pass through a first-in,
 * first-out list. Sticky-note rectangles are worked out from a shape's anchor cells and fractional
 * offsets.
 */
using System;
using System.Collections.Generic;
using System.Data;

internal partial class SpreadExcelBridge : FarPoint.Excel.JalneFenRead, FarPoint.Excel.JalneFenXml, FarPoint.Excel.JalneFenBiffRead, FarPoint.Excel.JalneFenWrite, FarPoint.Excel.JalneFenBiffWrite, IFormattedValueWriter, FarPoint.Excel.JalneFenBiffRead3, FarPoint.Excel.JalneFenBiffRead2, FarPoint.Excel.JalneFenXml2, FarPoint.Excel.JalneFenWrite2, FarPoint.Excel.JalneFenRead3, FarPoint.Excel.JalneFenReadOptimized, FarPoint.Excel.JalneFenXMlOptimized, FarPoint.Excel.JalneFenLossless2, FarPoint.Excel.JalneFenLossless, FarPoint.Excel.JalneFenXml3, FarPoint.Excel.ISupportedProduct, FarPoint.Excel.IProtectionSupport2, FarPoint.Excel.IProtectionSupport, FarPoint.Excel.JalneFenBiffWrite3, FarPoint.Excel.JalneFenBiffWrite2, FarPoint.Excel.JalneFenBiffWrite4, FarPoint.Excel.JalneFenBiffWrite5, FarPoint.Excel.JalneFenBiffWrite6, FarPoint.Excel.JalneFenXml7, FarPoint.Excel.JalneFenXml6, FarPoint.Excel.JalneFenSheetBackgroundSupport, FarPoint.Excel.IOptimizedExcel, FarPoint.Excel.ISupportMultiThreading, FarPoint.Excel.JalneFenXml5, FarPoint.Excel.IOptimizedExcel3, FarPoint.Excel.IOptimizedExcel2, FarPoint.Excel.IOptimizedMemoryExcelExport, FarPoint.Excel.JalneFenRangeGroupSupport, FarPoint.Excel.JalneFenBiffRead8, FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData, FarPoint.Excel.IBackwardCompatibility, FarPoint.Excel.IOptimizedExcel4 {

    /// <summary>
    /// Multiplies the margin by the vertical screen DPI and truncates the result toward zero. For
    /// example, 0.75 at 96 dpi gives 72, and 0.7 at 96 dpi gives 67.2, stored as 67. A non-null
    /// view is used directly and sheetnum is then ignored. The method returns true in every case.
    /// </summary>
    internal bool ApplyTopMargin(short sheetnum, double margin, FarPoint.Win.Spread.SheetView view)
    {
        float dpy = this.GetScreenDpiY();
        int value = (int)(margin * dpy);
        // This is the same view-or-sheetnum choice used by every Apply* helper here. It lets
        // callers that already hold a SheetView skip the lookup by index.
        var sheet = view != null ? view : this.GetSheet(sheetnum);
        sheet.PrintInfo.Margin.Top = value;
        return true;
    }

    /// <summary>
    /// Sets the page right margin.
    /// </summary>
    /// <param name="sheetnum">
    /// sheet number
    /// </param>
    /// <param name="value">
    /// margins value
    /// </param>
    /// <returns>
    /// status flag
    /// </returns>
    public bool ExcelSetRightMargin(short sheetnum, double value)
    {
        // A null view makes ApplyRightMargin find the sheet through GetSheet(sheetnum).
        return this.ApplyRightMargin(sheetnum, value, null);
    }

    /// <summary>
    /// Left and right margins are horizontal distances, so this helper scales by GetScreenDpiX,
    /// while the top and bottom helpers use the Y resolution.
    /// </summary>
    internal bool ApplyRightMargin(short sheetnum, double margin, FarPoint.Win.Spread.SheetView view)
    {
        float dpx = this.GetScreenDpiX();
        // The cast truncates. For example, 1.25 at 120 dpi gives 150 exactly, and 1.3 at 96 dpi
        // gives 124.8, stored as 124.
        int value = (int)(margin * dpx);
        var sheet = view != null ? view : this.GetSheet(sheetnum);
        sheet.PrintInfo.Margin.Right = value;
        return true;
    }

    /// <summary>
    /// Sets the page bottom margin.
    /// </summary>
    /// <param name="sheetnum">
    /// sheet number
    /// </param>
    /// <param name="value">
    /// margins bottom
    /// </param>
    /// <returns>
    /// status flag
    /// </returns>
    public bool ExcelSetBottomMargin(short sheetnum, double value)
    {
        // A null view makes ApplyBottomMargin find the sheet through GetSheet(sheetnum).
        return this.ApplyBottomMargin(sheetnum, value, null);
    }

    /// <summary>
    /// Uses the same scaling as the top margin: the value is multiplied by the vertical DPI,
    /// truncated, and stored in Margin.Bottom.
    /// </summary>
    internal bool ApplyBottomMargin(short sheetnum, double margin, FarPoint.Win.Spread.SheetView view)
    {
        float dpy = this.GetScreenDpiY();
        int value = (int)(margin * dpy);
        var sheet = view != null ? view : this.GetSheet(sheetnum);
        sheet.PrintInfo.Margin.Bottom = value;
        return true;
    }

    /// <summary>
    ///     This method sets the print area from the byte stream or the custom name for non-binary data 
    /// sources
    /// </summary>
    /// <param name="sheetnum">sheet number</param>
    /// <param name="areas">byte[] or expression objects which hold the print area range.</param>
    /// <returns>status flag</returns>
    public bool ExcelSetPrintArea(short sheetnum, System.Collections.ArrayList areas)
    {
        // Each list entry is either raw formula bytes or an Expression that has already been
        // parsed. Only an entry that points at this sheet's own name changes the print area. When
        // several entries qualify, the last one wins.
        var sheet = this.GetSheet(sheetnum);
        for (int i = 0; i < areas.Count; i++)
        {
            // The parsed Expression replaces the byte array in the caller's list. A later pass
            // over the same ArrayList therefore finds an Expression and skips parsing.
            if (areas[i] is byte[])
            {
                byte[] info = (byte[])areas[i];
                System.IO.MemoryStream ms = new System.IO.MemoryStream(info);
                System.IO.BinaryReader br = new System.IO.BinaryReader(ms);
                FormulaParser2 biffReader = new FormulaParser2(br);
                FarPoint.CalcEngine.CalcError err = null;
                int nextIndex = -1;
                // Print-area formulas resolve external names through externNames2, whereas print
                // titles use externNames. The error and next-index values returned here are not
                // examined.
                areas[i] = biffReader.ParseFormula(this.externNames2, this.customNameList, this.formulaContext, this.rangeNames, false, ref err, ref nextIndex, this.cellValues);
            }
            // An entry that is neither a byte array nor an Expression makes this cast throw. A
            // null parse result passes the cast and then fails the type test below, so it is
            // skipped.
            var obj = (FarPoint.CalcEngine.Expression)areas[i];
            if (obj is FarPoint.CalcEngine.ExternalReferenceExpression)
            {
                FarPoint.CalcEngine.ExternalReferenceExpression re = (FarPoint.CalcEngine.ExternalReferenceExpression)obj;
                // Only a reference whose Source is a DefaultSheetDataModel, with a Name exactly
                // equal to this sheet's SheetName, is applied. References to any other sheet leave
                // PrintInfo unchanged.
                if (re.Source is FarPoint.Win.Spread.Model.DefaultSheetDataModel)
                {
                    FarPoint.Win.Spread.Model.DefaultSheetDataModel model = (FarPoint.Win.Spread.Model.DefaultSheetDataModel)re.Source;
                    if (model.Name.Equals(sheet.SheetName))
                    {
                        sheet.PrintInfo.PrintType = FarPoint.Win.Spread.PrintType.CellRange;
                        sheet.PrintInfo.RowStart = re.Row;
                        // A Row of -1 marks a whole-column reference, and the end then stays -1.
                        // Otherwise the end is inclusive: Row 4 with RowCount 3 gives RowEnd 6.
                        sheet.PrintInfo.RowEnd = re.Row == -1 ? -1 : re.Row + re.RowCount - 1;
                        sheet.PrintInfo.ColStart = re.Column;
                        // Column bounds follow the same rule: Column 2 with ColumnCount 5 gives
                        // ColEnd 6, and Column -1 keeps ColEnd at -1.
                        sheet.PrintInfo.ColEnd = re.Column == -1 ? -1 : re.Column + re.ColumnCount - 1;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    ///     This method gets the print titles of the sheet
    /// </summary>
    /// <param name="sheetnum">sheet number</param>
    /// <param name="startrow">print title start row</param>
    /// <param name="startcol">print title start column</param>
    /// <param name="rowcount">print title row count</param>
    /// <param name="columncount">print title column count</param>
    /// <returns>status flag</returns>
    public bool ExcelGetPrintTitles(short sheetnum, ref int startrow, ref int startcol, ref int rowcount, ref int columncount)
    {
        // The four ref values are only written when the sheet has both repeat bounds set. Callers
        // should therefore start them at -1, which is the value the checks below treat as "none".
        var sheet = this.GetSheet(sheetnum);
        FarPoint.Win.Spread.PrintInfo pi = sheet.PrintInfo;
        int rowHeaderOffset = 0;
        // When HasSaveFlag4 is set, the title start row moves down by the number of column header
        // rows. When HasSaveFlag2 is set, the start column moves right by the number of row header
        // columns.
        if (this.HasSaveFlag4())
        {
            rowHeaderOffset = sheet.ColumnHeader.RowCount;
        }
        int colHeaderOffset = 0;
        if (this.HasSaveFlag2())
        {
            colHeaderOffset = sheet.RowHeader.ColumnCount;
        }
        // false selects the ExcelMaxRows and ExcelMaxColumns limits, not MaxRows and MaxColumns.
        SpreadExcelBridge.GetPrintTitleRepeats(sheet, false, ref startrow, ref startcol, ref rowcount, ref columncount);
        // A start still at -1 means no titles on that axis, and it must not be offset. Rows 2 to 3
        // with one column header row come out as startrow 3.
        if (startrow > -1)
        {
            startrow = startrow + rowHeaderOffset;
        }
        if (startcol > -1)
        {
            startcol = startcol + colHeaderOffset;
        }
        // Looks up the sheet's custom name under PrintTitlesName with the "_xlnm." prefix removed.
        // The comparison uses the header-adjusted start values.
        FarPoint.CalcEngine.ExternalRangeExpression obj = sheet.GetCustomName(SpreadExcelBridge.PrintTitlesName.Replace("_xlnm.", string.Empty)) as FarPoint.CalcEngine.ExternalRangeExpression;
        // When an existing named range already matches all four values, every output is reset to
        // -1 and the method returns false. Callers then get no title range from this call.
        if (obj != null && obj.Row == startrow && obj.Column == startcol && obj.RowCount== rowcount && obj.ColumnCount == columncount)
        {
            startrow = startcol = rowcount = columncount = -1;
            return false;
        }
        return true;
    }

    /// <summary>
    /// Accepts repeat bounds in either order, clamps them to the row and column limits of the
    /// chosen format, and writes only the axes whose start and end are both set. For example,
    /// RepeatRowStart 10 and RepeatRowEnd 5 give row 5 and rowCount 6.
    /// </summary>
    public static void GetPrintTitleRepeats(FarPoint.Win.Spread.SheetView view, bool isExcel2007, ref int row, ref int column, ref int rowCount, ref int columnCount)
    {
        int maxrow = isExcel2007 ? SpreadExcelBridge.MaxRows : SpreadExcelBridge.ExcelMaxRows;
        int maxcol = isExcel2007 ? SpreadExcelBridge.MaxColumns : SpreadExcelBridge.ExcelMaxColumns;
        var pi = view.PrintInfo;
        // If either bound of an axis is -1, that axis's ref values keep whatever the caller passed
        // in.
        if (pi.RepeatRowStart > -1 && pi.RepeatRowEnd > -1)
        {
            // Min of the two bounds is the start, capped at the last valid index. A start beyond
            // the limit is pulled back to maxrow - 1.
            row = System.Math.Min(System.Math.Min(pi.RepeatRowStart, pi.RepeatRowEnd), maxrow - 1);
            // The count runs from row to the larger bound, itself capped at maxrow - 1, and is
            // inclusive. The result is then capped again at maxrow - 1.
            rowCount = System.Math.Min(System.Math.Min(System.Math.Max(pi.RepeatRowStart, pi.RepeatRowEnd), maxrow - 1) - row + 1, maxrow - 1);
        }
        if (pi.RepeatColStart > -1 && pi.RepeatColEnd > -1)
        {
            column = System.Math.Min(System.Math.Min(pi.RepeatColStart, pi.RepeatColEnd), maxcol - 1);
            // Same inclusive count for columns: bounds 7 and 3 give column 3 and columnCount 5,
            // within maxcol - 1.
            columnCount = System.Math.Min(System.Math.Min(System.Math.Max(pi.RepeatColStart, pi.RepeatColEnd), maxcol - 1) - column + 1, maxcol - 1);
        }
    }

    /// <summary>
    /// This method sets the print titles of the sheet
    /// </summary>
    /// <param name="sheetnum">sheet number</param>
    /// <param name="titles">print title ranges as byte streams, keyed by sheet number.</param>
    /// <returns>status flag</returns>
    public bool ExcelSetPrintTitles(short sheetnum, System.Collections.Hashtable titles)
    {
        // When bit 0 of openFlags is set, print titles are skipped entirely and the call still
        // reports success.
        if (((int)openFlags & 1) == 1)
        {
            return true;
        }
        var sheet = this.GetSheet(sheetnum);
        // The Hashtable lookup uses the boxed short sheetnum. A key stored as an int with the same
        // value would not match, because a boxed Int16 is not equal to a boxed Int32.
        if (titles.Contains(sheetnum))
        {
            byte[] info = (byte[])titles[sheetnum];
            System.IO.MemoryStream ms = null;
            System.IO.BinaryReader br = null;
            FormulaParser2 biffReader = null;
            FarPoint.CalcEngine.CalcError err = null;
            int nextIndex = -1;
            FarPoint.CalcEngine.Expression[] exprs = null;
            // The byte length picks the layout. Up to 11 bytes is parsed as one range. 12 to 26
            // bytes is read as two 11-byte pieces at offsets 3 and 14. Anything longer is left
            // alone and true is returned.
            if (info.Length <= 11)
            {
                exprs = new FarPoint.CalcEngine.Expression[1];
                ms = new System.IO.MemoryStream(info);
                br = new System.IO.BinaryReader(ms);
                biffReader = new FormulaParser2(br);
                // This single-range parse is outside any try block, so a parse exception here goes
                // back to the caller.
                exprs[0] = biffReader.ParseFormula(this.externNames, this.customNameList, this.formulaContext, this.rangeNames, false, ref err, ref nextIndex, this.cellValues);
            }
            else if (info.Length > 11 && info.Length <= 26)
            {
                try
                {
                    exprs = new FarPoint.CalcEngine.Expression[2];
                    // One 11-byte buffer holds bytes 3 to 13 and is then refilled with bytes 14 to
                    // 24. The refill happens only after the first parse has consumed its stream.
                    byte[] arr = new byte[11];
                    for (int j = 0; j < 11; j++)
                    {
                        arr[j] = info[j + 3];
                    }
                    ms = new System.IO.MemoryStream(arr);
                    br = new System.IO.BinaryReader(ms);
                    biffReader = new FormulaParser2(br);
                    // err and nextIndex are shared by both parses, so the second parse starts with
                    // whatever the first left in them.
                    exprs[0] = biffReader.ParseFormula(this.externNames, this.customNameList, this.formulaContext, this.rangeNames, false, ref err, ref nextIndex, this.cellValues);
                    for (int j = 0; j < 11; j++)
                    {
                        arr[j] = info[j + 14];
                    }
                    ms = new System.IO.MemoryStream(arr);
                    br = new System.IO.BinaryReader(ms);
                    biffReader = new FormulaParser2(br);
                    exprs[1] = biffReader.ParseFormula(this.externNames, this.customNameList, this.formulaContext, this.rangeNames, false, ref err, ref nextIndex, this.cellValues);
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
            // Each parsed range is checked on its own, so a two-piece title can set repeat columns
            // from one piece and repeat rows from the other. Null parse results are skipped.
            for (int i = 0; i < exprs.Length; i++)
            {
                if (exprs[i] != null)
                {
                    if (exprs[i] is FarPoint.CalcEngine.ExternalRangeExpression)
                    {
                        FarPoint.CalcEngine.ExternalRangeExpression re = (FarPoint.CalcEngine.ExternalRangeExpression)exprs[i];
                        // A whole-column range has Row -1, RowCount 0 and a positive ColumnCount.
                        // Column 0 with ColumnCount 2 sets repeat columns 0 to 1.
                        if (exprs.Length <= 2 && re.ColumnCount > 0 && re.Row == -1 && re.RowCount == 0)
                        {
                            sheet.PrintInfo.RepeatColStart = re.Column;
                            sheet.PrintInfo.RepeatColEnd = re.Column + re.ColumnCount - 1;
                        }
                        else if (exprs.Length <= 2 && re.RowCount > 0 && re.Column == -1 && re.ColumnCount == 0)
                        {
                            sheet.PrintInfo.RepeatRowStart = re.Row;
                            sheet.PrintInfo.RepeatRowEnd = re.Row + re.RowCount - 1;
                        }
                    }
                    else if (exprs[i] is FarPoint.CalcEngine.RangeExpression)
                    {
                        FarPoint.CalcEngine.RangeExpression re = (FarPoint.CalcEngine.RangeExpression)exprs[i];
                        if (exprs.Length <= 2 && re.ColumnCount > 0 && re.Row == -1 && re.RowCount == 0)
                        {
                            sheet.PrintInfo.RepeatColStart = re.Column;
                            sheet.PrintInfo.RepeatColEnd = re.Column + re.ColumnCount - 1;
                        }
                        else if (exprs.Length <= 2 && re.RowCount > 0 && re.Column == -1 && re.ColumnCount == 0)
                        {
                            sheet.PrintInfo.RepeatRowStart = re.Row;
                            sheet.PrintInfo.RepeatRowEnd = re.Row + re.RowCount - 1;
                        }
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// sets the print gridline flag.
    /// </summary>
    /// <param name="sheetnum">sheet number</param>
    /// <param name="flag">flag </param>
    /// <returns>status flag</returns>
    public bool ExcelSetPrintGridlines(short sheetnum, bool flag)
    {
        // The one Excel gridline flag drives both cell grid lines and the outer border when
        // printing.
        var sheet = this.GetSheet(sheetnum);
        sheet.PrintInfo.ShowGrid = flag;
        sheet.PrintInfo.ShowBorder = flag;
        return true;
    }
    /// <summary>
    /// Sets the Print Headers property.
    /// </summary>
    /// <param name="sheetnum">sheet number</param>
    /// <param name="flag">flag</param>
    /// <returns>status flag</returns>
    public bool ExcelSetPrintHeaders(short sheetnum, bool flag)
    {
        var sheet = this.GetSheet(sheetnum);
        // Excel's single print-headings flag turns column and row headers on or off together.
        sheet.PrintInfo.SetShowColumnHeader(flag);
        sheet.PrintInfo.SetShowRowHeader(flag);
        return true;
    }

    /// <summary>
    /// Sets the center horizontally flag
    /// </summary>
    /// <param name="sheetnum">sheet number</param>
    /// <param name="flag">flag</param>
    /// <returns>status flag</returns>
    public bool ExcelSetHCenter(short sheetnum, bool flag)
    {
        // Horizontal centering is combined with the current Centering value. Turning it on
        // upgrades Vertical to Both and sets None to Horizontal. Turning it off lowers Both to
        // Vertical and sets Horizontal to None.
        var sheet = this.GetSheet(sheetnum);
        if (flag)
        {
            if (sheet.PrintInfo.Centering == FarPoint.Win.Spread.Centering.Vertical)
            {
                sheet.PrintInfo.Centering = FarPoint.Win.Spread.Centering.Both;
            }
            else
            {
                sheet.PrintInfo.Centering = FarPoint.Win.Spread.Centering.Horizontal;
            }
        }
        else
        {
            if (sheet.PrintInfo.Centering == FarPoint.Win.Spread.Centering.Both)
            {
                sheet.PrintInfo.Centering = FarPoint.Win.Spread.Centering.Vertical;
            }
            else
            {
                sheet.PrintInfo.Centering = FarPoint.Win.Spread.Centering.None;
            }
        }
        return true;
    }
    /// <summary>
    /// Sets the center vertically flag.
    /// </summary>
    /// <param name="sheetnum">sheet number</param>
    /// <param name="flag">flag</param>
    /// <returns>status flag</returns>
    public bool ExcelSetVCenter(short sheetnum, bool flag)
    {
        // Vertical centering is combined with the current Centering value. Turning it on upgrades
        // Horizontal to Both and sets None to Vertical.
        var sheet = this.GetSheet(sheetnum);
        if (flag)
        {
            if (sheet.PrintInfo.Centering == FarPoint.Win.Spread.Centering.Horizontal)
            {
                sheet.PrintInfo.Centering = FarPoint.Win.Spread.Centering.Both;
            }
            else
            {
                sheet.PrintInfo.Centering = FarPoint.Win.Spread.Centering.Vertical;
            }
        }
        else
        {
            // When clearing, Both drops to Horizontal and Vertical drops to None. Horizontal and
            // None are left as they are.
            if (sheet.PrintInfo.Centering == FarPoint.Win.Spread.Centering.Both)
            {
                sheet.PrintInfo.Centering = FarPoint.Win.Spread.Centering.Horizontal;
            }
            else if (sheet.PrintInfo.Centering == FarPoint.Win.Spread.Centering.Vertical)
            {
                sheet.PrintInfo.Centering = FarPoint.Win.Spread.Centering.None;
            }
        }
        return true;
    }
    /// <summary>
    ///  This method sets the page setup attributes asscociated with the worksheet.
    /// </summary>
    /// <param name="sheetnum">sheet number</param>
    /// <param name="paperSize">paper size</param>
    /// <param name="scale">print scale in percent</param>
    /// <param name="startPageNumber">print area starting page number</param>
    /// <param name="fitWidth">number of pages wide for smart print</param>
    /// <param name="fitHeight">number of pages tall for smart print</param>
    /// <param name="leftToRight">flag for printing pages over then down</param>
    /// <param name="portrait">flag for print in portrait mode</param>
    /// <param name="noPrinterSettings">flag for ignoring orientation and scale</param>
    /// <param name="blackAndWhite">flag for printing without color</param>
    /// <param name="draft">flag for print with draft quality</param>
    /// <param name="notes">print notes mode</param>
    /// <param name="noOrientation">flag for no orientation</param>
    /// <param name="useStartPageNumber">flag for customized starting page number</param>
    /// <param name="horizResolution">horizontal printer resolution in dpi</param>
    /// <param name="vertResolution">vertical printer resolution in dpi</param>
    /// <param name="headMargin">head margin</param>
    /// <param name="footMargin">foot margin</param>
    /// <param name="copies">number of copies</param>
    /// <param name="fitToPage">flag for smart print</param>
    /// <returns>status flag</returns>    
    public bool ExcelSetPageSetup(short sheetnum, short paperSize, short scale, short startPageNumber, short fitWidth, short fitHeight, bool leftToRight, bool portrait, bool noPrinterSettings, bool blackAndWhite, bool draft, byte notes, bool noOrientation, bool useStartPageNumber, short horizResolution, short vertResolution, double headMargin, double footMargin, short copies, bool fitToPage)
    {
        // This overload takes the notes mode as a byte. ApplyPageSetupWithNotes turns it into the
        // pair of flags that the detailed overload uses.
        return ApplyPageSetupWithNotes(sheetnum, paperSize, scale, startPageNumber, fitWidth, fitHeight, leftToRight, portrait, noPrinterSettings, blackAndWhite, draft, notes, noOrientation, useStartPageNumber, horizResolution, vertResolution, headMargin, footMargin, copies, fitToPage);
    }

    /// <summary>
    /// Maps notes to PrintNotes, then passes on c1 (print notes) and c2 (notes at end).
    /// ApplyPageSetupDetails sets PrintNotes again from those flags, giving the same result for 0,
    /// 1 and 2. Any other value matches no case, leaves c1 false, and ends as PrintNotes.None.
    /// </summary>
    internal bool ApplyPageSetupWithNotes(short sheetnum, short paperSize, short scale, short startPageNumber, short fitWidth, short fitHeight, bool leftToRight, bool portrait, bool noPrinterSettings, bool blackAndWhite, bool draft, byte notes, bool noOrientation, bool useStartPageNumber, short horizResolution, short vertResolution, double headMargin, double footMargin, short copies, bool fitToPage, FarPoint.Win.Spread.SheetView view = null)
    {
        bool c1 = false;
        bool c2 = false;

        var sheet = view != null ? view : this.GetSheet(sheetnum);
        switch (notes)
        {
            case 0:
                // Case 0 leaves both flags false, so the detailed pass also writes None.
                sheet.PrintInfo.PrintNotes = FarPoint.Win.Spread.PrintNotes.None;
                break;
            case 1:
                sheet.PrintInfo.PrintNotes = FarPoint.Win.Spread.PrintNotes.AsDisplayed;
                c1 = true;
                c2 = false;
                break;
            case 2:
                sheet.PrintInfo.PrintNotes = FarPoint.Win.Spread.PrintNotes.AtEnd;
                c1 = true;
                c2 = true;
                break;
        }
        // Note that c1 lands in the printNotes slot and c2 in the notesAtEnd slot. These sit on
        // either side of noOrientation and useStartPageNumber in the argument order.
        return this.ApplyPageSetupDetails(sheetnum, paperSize, scale, startPageNumber, fitWidth, fitHeight, leftToRight, portrait, noPrinterSettings, blackAndWhite, draft, c1, noOrientation, useStartPageNumber, c2, horizResolution, vertResolution, headMargin, footMargin, copies, fitToPage, view);
    }

    /// <summary>
    /// Sets the page setup attributes associated with the worksheet.
    /// </summary>
    /// <param name="sheetnum">sheet number</param>
    /// <param name="paperSize">paper size</param>
    /// <param name="scale">print scale in percent</param>
    /// <param name="startPageNumber">print area starting page number</param>
    /// <param name="fitWidth">number of pages wide for smart print</param>
    /// <param name="fitHeight">number of pages tall for smart print</param>
    /// <param name="leftToRight">flag for printing pages over then down</param>
    /// <param name="portrait">flag for print in portrait mode</param>
    /// <param name="noPrinterSettings">flag for ignoring orientation and scale</param>
    /// <param name="blackAndWhite">flag for printing without color</param>
    /// <param name="draft">flag for print with draft quality</param>
    /// <param name="printNotes">flag for print notes</param>
    /// <param name="noOrientation">flag for no orientation</param>
    /// <param name="useStartPageNumber">flag for customized starting page number</param>
    /// <param name="notesAtEnd">flag for print notes at end</param>
    /// <param name="horizResolution">horizontal printer resolution in dpi</param>
    /// <param name="vertResolution">vertical printer resolution in dpi</param>
    /// <param name="headMargin">head margin</param>
    /// <param name="footMargin">foot margin</param>
    /// <param name="copies">number of copies</param>
    /// <param name="fitToPage">flag for smart print</param>
    /// <returns>status flag</returns>
    public bool ExcelSetPageSetup(short sheetnum, short paperSize, short scale, short startPageNumber, short fitWidth, short fitHeight, bool leftToRight, bool portrait, bool noPrinterSettings, bool blackAndWhite, bool draft, bool printNotes, bool noOrientation, bool useStartPageNumber, bool notesAtEnd, short horizResolution, short vertResolution, double headMargin, double footMargin, short copies, bool fitToPage)
    {
        // A null view makes ApplyPageSetupDetails find the sheet through GetSheet(sheetnum).
        return this.ApplyPageSetupDetails(sheetnum, paperSize, scale, startPageNumber, fitWidth, fitHeight, leftToRight, portrait, noPrinterSettings, blackAndWhite, draft, printNotes, noOrientation, useStartPageNumber, notesAtEnd, horizResolution, vertResolution, headMargin, footMargin, copies, fitToPage, null);
    }

    /// <summary>
    /// Writes page-setup values into the sheet's PrintInfo. Some values are written only when
    /// flagged, such as the start page number, orientation and zoom, and non-zero header and footer
    /// margins. The others, such as color, page order, notes and smart print, are written on every
    /// call. The method returns true.
    /// </summary>
    internal bool ApplyPageSetupDetails(short sheetnum, short paperSize, short scale, short startPageNumber, short fitWidth, short fitHeight, bool leftToRight, bool portrait, bool noPrinterSettings, bool blackAndWhite, bool draft, bool printNotes, bool noOrientation, bool useStartPageNumber, bool notesAtEnd, short horizResolution, short vertResolution, double headMargin, double footMargin, short copies, bool fitToPage, FarPoint.Win.Spread.SheetView view)
    {
        var sheet = view != null ? view : this.GetSheet(sheetnum);
        // Without useStartPageNumber, the existing FirstPageNumber stays, whatever startPageNumber
        // holds.
        if (useStartPageNumber)
        {
            sheet.PrintInfo.FirstPageNumber = startPageNumber;
        }
        // noPrinterSettings suppresses both orientation and zoom, leaving the sheet's current
        // values.
        if (!noPrinterSettings)
        {
            if (!noOrientation)
            {
                // Orientation is taken from portrait only when noOrientation is false. Otherwise
                // it becomes Auto.
                sheet.PrintInfo.Orientation = portrait ? FarPoint.Win.Spread.PrintOrientation.Portrait : FarPoint.Win.Spread.PrintOrientation.Landscape;
            }
            else
            {
                sheet.PrintInfo.Orientation = FarPoint.Win.Spread.PrintOrientation.Auto;
            }
            // Scale is a percentage divided in floating point: 85 gives 0.85 and 100 gives 1.0. A
            // scale of 0 would store a zoom of 0.
            sheet.PrintInfo.ZoomFactor = (float)scale / 100;
        }
        // Excel's black-and-white flag is the inverse of Spread's ShowColor.
        sheet.PrintInfo.ShowColor = (bool)!blackAndWhite;
        // leftToRight true maps to OverThenDown, meaning across first and then down.
        sheet.PrintInfo.PageOrder = leftToRight ? FarPoint.Win.Spread.PrintPageOrder.OverThenDown : FarPoint.Win.Spread.PrintPageOrder.DownThenOver;
        // Header and footer margins use the vertical DPI, like the top and bottom margins.
        float temp = this.GetScreenDpiY();
        // A value of exactly 0.0 counts as not given, so these margins can be raised here but
        // never set to zero.
        if (headMargin != 0.0)
            sheet.PrintInfo.Margin.Header = (int)(headMargin * temp);
        if (footMargin != 0.0)
            sheet.PrintInfo.Margin.Footer = (int)(footMargin * temp);
        if (printNotes)
        {
            if (notesAtEnd)
            {
                sheet.PrintInfo.PrintNotes = FarPoint.Win.Spread.PrintNotes.AtEnd;
            }
            else
            {
                sheet.PrintInfo.PrintNotes = FarPoint.Win.Spread.PrintNotes.AsDisplayed;
            }
        }
        else
        {
            sheet.PrintInfo.PrintNotes = FarPoint.Win.Spread.PrintNotes.None;
        }
        // The paper-size cache must be filled before the lookup below. A kind missing from the
        // cache leaves PaperSize unchanged.
        this.LoadStandardPaperSizes();
        // Only values from PaperKind.Custom up to PaperKind.PrcEnvelopeNumber10Rotated are cast to
        // PaperKind. Values outside that span are ignored.
        if (paperSize <= (short)System.Drawing.Printing.PaperKind.PrcEnvelopeNumber10Rotated && paperSize >= (short)System.Drawing.Printing.PaperKind.Custom)
        {
            System.Drawing.Printing.PaperKind pk = (System.Drawing.Printing.PaperKind)paperSize;
            if (this.paperSizeCache.ContainsKey(pk))
            {
                System.Drawing.Printing.PaperSize cachedSize = this.paperSizeCache[pk];
                // Builds a new PaperSize from the cached entry's name, width and height, so the
                // sheet never holds the cached object itself. The three-argument constructor
                // produces a custom size, so the standard RawKind is copied over afterwards.
                sheet.PrintInfo.PaperSize = new System.Drawing.Printing.PaperSize(cachedSize.PaperName, cachedSize.Width, cachedSize.Height);
                sheet.PrintInfo.PaperSize.RawKind = cachedSize.RawKind;
            }
        }
        // Smart-print values are written even when fitToPage is false, so fitWidth and fitHeight
        // overwrite earlier values either way.
        sheet.PrintInfo.UseSmartPrint = fitToPage;
        sheet.PrintInfo.SmartPrintPagesWide = fitWidth;
        sheet.PrintInfo.SmartPrintPagesTall = fitHeight;
        return true;
    }

    /// <summary>
    /// This method returns the next stored comment obj id.        
    /// </summary>
    /// <returns>obj id, or -1 when none was stored</returns>
    public short ExcelGetCommentObjId()
    {
        // Ids come out in the order ExcelSetCommentObjId stored them. -1 is returned only while
        // the list has never been created. Once it exists, every call must be preceded by a
        // matching store, because reading index 0 of an empty list throws.
        if (this.commentObjIds == null)
        {
            return (short)-1;
        }
        else
        {
            // Unboxing to short succeeds because only boxed short values are added.
            short info = (short)this.commentObjIds[0];
            this.commentObjIds.RemoveAt(0);
            return info;
        }
    }

    /// <summary>
    /// This method stores an obj id to help identify the object id following the obj record for a comment record.
    /// </summary>
    /// <param name="objId">id of the comment record</param>
    /// <returns>status flag</returns>
    public bool ExcelSetCommentObjId(short objId)
    {
        // The list is created on the first stored id and is never set back to null here.
        if (this.commentObjIds == null)
        {
            this.commentObjIds = new System.Collections.ArrayList();
        }
        this.commentObjIds.Add(objId);
        return true;
    }

    /// <summary>
    /// Sets the protection for the spreadsheet.
    /// </summary>
    /// <param name="sheetnum">sheet number</param>
    /// <param name="flag">protect flag</param>
    /// <returns>status flag</returns>
    public bool ExcelSetProtect(short sheetnum, bool flag)
    {
        // With a spread control, the sheet is found through MapSheetIndex. Without one, the single
        // sheetView is protected and sheetnum is ignored.
        if (this.spreadControl != null)
        {
            this.spreadControl.Sheets[this.MapSheetIndex(sheetnum)].Protect = flag;
            if (flag)
            {
                // CacheProtected runs only when protection is turned on. Turning it off does no
                // caching step.
                this.spreadControl.Sheets[this.MapSheetIndex(sheetnum)].Worksheet.CacheProtected();
            }
        }
        else
        {
            this.sheetView.Protect = flag;
            if (flag)
            {
                this.sheetView.Worksheet.CacheProtected();
            }
        }
        return true;
    }

    public bool SetUnsupportedPageBreaks(short sheetnum, short first, short last, short count, bool vertical, bool manual)
    {
        return true;
    }

    /// <summary>
    /// Applies the sheet tab settings to the spread control.
    /// </summary>
    public bool ExcelSetTabs(bool showTabs, int tabRatio, int tabCount, int activeTab, int firstTab)
    {
        // showTabs is wrapped as a nullable bool. The tab ratio and the active and first tab
        // indexes go to ExcelSheetImporter together with the spread control.
        return ExcelSheetImporter.ApplyTabStripSettings(new System.Nullable<bool>(showTabs), tabRatio, activeTab, firstTab, this.spreadControl);
    }

    /// <summary>
    /// Applies the scroll bar settings to the spread control.
    /// </summary>
    public bool ExcelSetScroll(bool showHorizontal, bool showVertical)
    {
        // The scroll-bar visibility flags go to ExcelSheetImporter together with the spread
        // control.
        return ExcelSheetImporter.ApplyScrollBarPolicies(showHorizontal, showVertical, this.spreadControl);
    }

    /// <summary>
    ///     Starts reading a worksheet.
    /// </summary>
    /// <param name="sheetnum">The sheet.</param>
    /// <returns>status flag</returns>
    public bool ExcelBof(short sheetnum)
    {
        // -1 does not clear the formula context. Any real sheet number clears it before that
        // sheet's records are read.
        if (sheetnum != -1 && this.formulaContext != null)
        {
            this.formulaContext.Clear();
        }
        var sheet = this.GetSheet(sheetnum);
        // ExcelData is created once per sheet and reused. ExcelSetCellFormat reads its members
        // without a null check, so this call must come first for each sheet.
        if (sheet.ExcelData == null)
        {
            sheet.ExcelData = new ExcelSheetData(sheet);
        }
        sheet.ExcelData._a = 3;
        return true;
    }

    public bool ExcelSetCellFormat(short sheetnum, int row, int col, int format, System.Type type)
    {
        object newFormat;
        // This overload discards the style that the full overload reports through newFormat.
        return this.ExcelSetCellFormat(sheetnum, row, col, format, type, out newFormat);
    }

    /// <summary>
    /// This method sets the specified cell with the NamedStyle of the specified xf index.
    /// </summary>
    /// <param name="sheetnum">sheet number</param>
    /// <param name="row">row number in worksheet</param>
    /// <param name="col">column number in worksheet</param>
    /// <param name="format">the format information</param>
    /// <param name="type">the type of the format which is being set for this cell</param>
    /// <param name="newFormat">the style applied to the cell</param>
    /// <returns>status flag</returns>
    public bool ExcelSetCellFormat(short sheetnum, int row, int col, int format, Type type, out object newFormat)
    {
        // newFormat stays null unless a style is applied. The early returns below therefore still
        // leave it null.
        newFormat = null;
        FarPoint.Win.Spread.NamedStyle namedStyle = null;
        bool isNewSheet = false;
        // lastSheetIndex remembers the sheet of the previous call. Moving to another sheet
        // re-reads that sheet's default style into currentNamedStyle.
        if (sheetnum != this.lastSheetIndex)
        {
            this.lastSheetIndex = sheetnum;
            isNewSheet = true;
        }
        var sheet = this.GetSheet(sheetnum);
        // Sheets without a named-style collection get an empty one, so the Find calls below do not
        // meet a null collection.
        if (sheet.NamedStyles == null)
        {
            sheet.NamedStyles = new FarPoint.Win.Spread.NamedStyleCollection();
        }

        ExcelSheetData excelSheetData = sheet.ExcelData;

        try
        {
            if (isNewSheet)
            {
                this.currentNamedStyle = sheet.StyleModel.GetDirectInfo(-1, -1, null) as FarPoint.Win.Spread.NamedStyle;
            }

            // A format equal to ErrorRuleCode takes this branch. Any other value is turned into an
            // index into generatedStyleNames further down.
            if (format == SpreadExcelBridge.ErrorRuleCode)
            {
                FarPoint.Win.Spread.NamedStyle normalStyle = sheet.NamedStyles.Find(this.defaultStyleName);
                // The sheet default is set to the defaultStyleName style only when
                // currentNamedStyle differs. Repeated cells on the same sheet therefore do not
                // reset it each time.
                if (this.currentNamedStyle == null || !this.currentNamedStyle.Name.Equals(this.defaultStyleName))
                {
                    sheet.StyleModel.SetDirectInfo(-1, -1, normalStyle);
                    this.currentNamedStyle = normalStyle;
                }
                var colStyle = sheet.StyleModel.GetDirectInfo(-1, col, null);
                var rowStyle = sheet.StyleModel.GetDirectInfo(row, -1, null);
                FarPoint.Win.Spread.NamedStyle colNamedStyle = colStyle as FarPoint.Win.Spread.NamedStyle;
                FarPoint.Win.Spread.NamedStyle rowNamedStyle = rowStyle as FarPoint.Win.Spread.NamedStyle;

                // A style is recorded for the cell only when its column or its row carries a named
                // style other than the default. Otherwise the cell is left to the sheet default.
                if ((colNamedStyle != null && !colNamedStyle.Name.Equals(this.defaultStyleName)) || (rowNamedStyle != null && !rowNamedStyle.Name.Equals(this.defaultStyleName)))
                {
                    // ExcelDefaultStyle is created at most once per sheet collection. It is based
                    // on the defaultStyleName style, or on a reset StyleInfo when no default name
                    // exists, under the parent "DataAreaDefault" and with every border side set to
                    // None.
                    FarPoint.Win.Spread.NamedStyle targetStyle = sheet.NamedStyles.Find("ExcelDefaultStyle");
                    if (targetStyle == null)
                    {
                        FarPoint.Win.Spread.StyleInfo info = null;
                        if (this.defaultStyleName != null)
                        {
                            info = sheet.NamedStyles.Find(this.defaultStyleName);
                        }
                        else
                        {
                            info = new FarPoint.Win.Spread.StyleInfo();
                            info.Reset();
                        }
                        targetStyle = new FarPoint.Win.Spread.NamedStyle("ExcelDefaultStyle", "DataAreaDefault", info);
                        targetStyle.Border = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None));
                        sheet.NamedStyles.Add(targetStyle);
                    }
                    excelSheetData._k.m_m(row, col, targetStyle.Name);
                    newFormat = targetStyle;
                }
            }
            else
            {
                bool localOverride = true;
                string localName = null;
                // The index is format minus ErrorRuleCode. For example, ErrorRuleCode + 2 selects
                // the third generated name. Negative or too-large indexes leave localName null,
                // and the method returns true without recording anything.
                int tempFormat = format - SpreadExcelBridge.ErrorRuleCode;
                if (tempFormat < this.generatedStyleNames.Count && tempFormat > -1)
                {
                    localName = this.generatedStyleNames[tempFormat];
                }
                if (localName == null)
                {
                    return true;
                }
                int cStyle;
                int rStyle;
                //local override
                if (excelSheetData._i != null && excelSheetData._i.TryGetValue(row, out cStyle))
                {
                    if (cStyle == format)
                    {
                        localOverride = false;
                    }
                }
                else if (excelSheetData._h != null && excelSheetData._h.TryGetValue(col, out rStyle))
                {
                    if (rStyle == format)
                    {
                        localOverride = false;
                    }
                }
                if (localOverride)
                {
                    // The named style is looked up in the control's or the view's collection, not
                    // in sheet.NamedStyles. The name is recorded even when Find returns null.
                    if (this.spreadControl != null)
                    {
                        namedStyle = this.spreadControl.NamedStyles.Find(localName);
                    }
                    else
                    {
                        namedStyle = this.sheetView.NamedStyles.Find(localName);
                    }
                    excelSheetData._k.m_m(row, col, localName);
                    newFormat = namedStyle;
                }
            }
            return true;
        }
        catch (System.Exception ex)
        {
            // Any exception from the steps above is wrapped in an ExcelException. The message
            // comes from the resource string filled with the sheet, row and column, and the
            // original exception is kept as the inner one.
            FarPoint.Excel.ExcelException eex = new FarPoint.Excel.ExcelException(string.Format(SpreadResources.Strings.GetString("RalraNo.ExcelSetCellFormatError"), sheetnum.ToString(), row.ToString(), col.ToString()), ex);
            throw eex;
        }
    }

    /// <summary>
    /// Sets the shape info for the sticky notes.
    /// </summary>
    /// <param name="sheetnum">The sheetnumber.</param>
    /// <param name="shape">The shape.</param>
    /// <param name="row">The row.</param>
    /// <param name="column">The column.</param>
    public void ExcelSetStickyNoteShapeInfo(short sheetnum, FarPoint.Excel.ExcelShape shape, int row, int column)
    {
        // Positions a note that already exists at row and column from the shape's anchor cells. A
        // null shape, a missing view or a cell without a note leaves everything unchanged.
        if (shape == null)
        {
            return;
        }
        FarPoint.Win.Spread.SheetView sheetview = null;
        if (this.spreadControl != null)
        {
            sheetview = this.spreadControl.Sheets[this.MapSheetIndex(sheetnum)];
        }
        else
        {
            sheetview = this.sheetView;
        }
        if (sheetview != null)
        {
            FarPoint.Win.Spread.DrawingSpace.Internal.CellNote note = sheetview.NotesContainer.m_aa(row, column);
            if (note != null)
            {
                System.Drawing.RectangleF boundRect = this.CalculateShapeBounds(sheetview, shape);
                // The note's temporary zoom factor is reset before the bounds are assigned and
                // restored afterwards. The geometry must be set between those two calls.
                float oldFactor = note.ResetTemporaryZoomFactor();
                // Convert.ToInt32 rounds to the nearest integer, with ties going to the even
                // number: 10.5 becomes 10 and 11.5 becomes 12.
                note.Top = System.Convert.ToInt32(boundRect.Top);
                note.Left = System.Convert.ToInt32(boundRect.Left);
                note.Width = System.Convert.ToInt32(boundRect.Width);
                note.Height = System.Convert.ToInt32(boundRect.Height); 
                // Only visible notes whose shape Anchor is None are shifted for hidden rows and
                // columns.
                if (note.Visible && shape.Anchor == FarPoint.Excel.AnchorProperties.None)
                {
                    this.AdjustNoteForHiddenCells(note, sheetview, row, column);
                }
                note.ReverTemporaryZoomFactor(oldFactor);
            }
        }
    }

    /// <summary>
    /// Moves the note up and left by the sizes of the hidden rows and columns before its cell.
    /// </summary>
    /// <param name="note"></param>
    /// <param name="view"></param>
    /// <param name="row"></param>
    /// <param name="col"></param>
    private void AdjustNoteForHiddenCells(FarPoint.Win.Spread.DrawingSpace.Internal.CellNote note, FarPoint.Win.Spread.SheetView view, int row, int col)
    {
        // Rows are adjusted only when the note's own row is hidden, subtracting the size of each
        // hidden row before it. Columns are adjusted only when the note's column is hidden, and
        // the loop includes that column itself. A hidden size of 0 is replaced by the default size
        // from GetSize(-1).
        if (note != null)
        {
            int totalSize = 0;
            if (!view.GetRowVisible(row))
            {
                for (int r = 0; r < row; r++)
                {
                    if (view.GetRowVisible(r))
                    {
                        continue;
                    }
                    // totalSize holds the size of a single row at each step, not a running sum.
                    // For example, hidden row 2 of size 20 and hidden note row 5 lower Top by 20.
                    totalSize = view.RowAxisModel.GetSize(view.GetModelRowFromViewRow(r));                   
                    note.Top -= totalSize == 0 ? view.RowAxisModel.GetSize(-1) : totalSize; 
                }
            }
            if (!view.GetColumnVisible(col))
            {
                for (int c = 0; c <= col; c++)
                {
                    if (view.GetColumnVisible(c))
                    {
                        continue;
                    }
                    totalSize = view.ColumnAxisModel.GetSize(view.GetModelColumnFromViewColumn(c));                   
                    // For example, with hidden columns 1 and 3 (the note's column), where column 1
                    // has size 0, column 3 has size 64 and the default is 64, Left drops by 128.
                    note.Left -= totalSize == 0 ? view.ColumnAxisModel.GetSize(-1) : totalSize;
                }
            }
        }
    }

    /// <summary>
    /// Calculates the bound rect.
    /// </summary>
    /// <param name="view">The view.</param>
    /// <param name="shape">The shape.</param>
    /// <returns></returns>
    private System.Drawing.RectangleF CalculateShapeBounds(FarPoint.Win.Spread.SheetView view, FarPoint.Excel.ExcelShape shape)
    {
        // X is the sum of widths of the columns before Left_New plus LeftOffset times that
        // column's size, capped at the full column. For example, two 64-wide columns and an
        // 80-wide anchor column with offset 0.5 give 168.
        System.Drawing.RectangleF bound = new System.Drawing.RectangleF();
        float ptX = 0;
        int leftCol = shape.Left_New;
        for (int i = 0; i < leftCol; i++)
        {
            ptX += view.GetColumnWidth(i);
        }
        int leftColSize = view.ColumnAxisModel.GetSize(leftCol);
        float leftOffset = ptX;
        // Min caps the offset part at one column. An offset of 1.5 on an 80-wide column adds 80,
        // not 120.
        ptX += System.Math.Min((float)leftColSize, (float)(leftColSize * shape.LeftOffset));
        bound.X = ptX;

        float ptY = 0;
        int topRow = shape.Top_New;
        for (int i = 0; i < topRow; i++)
        {
            ptY += view.GetRowHeight(i);
        }
        // Y follows the same rule with row heights and TopOffset. leftOffset and topOffset keep
        // the anchor cell's start for the fallbacks below.
        int topRowSize = view.RowAxisModel.GetSize(topRow);
        float topOffset = ptY;
        ptY += System.Math.Min((float)topRowSize, (float)(topRowSize * shape.TopOffset));
        bound.Y = ptY;

        int rightCol = shape.Right_New;
        float right = 0;
        for (int i = 0; i < rightCol; i++)
        {
            right += view.GetColumnWidth(i);
        }
        int rightColSize = view.ColumnAxisModel.GetSize(rightCol);   
        right += System.Math.Min((float)rightColSize, (float)(rightColSize * shape.RightOffset));
        // When the capped right edge falls left of X, the edge is rebuilt from the left column's
        // start. It adds the whole left column when it lies before the right column, then the
        // columns in between, then the uncapped RightOffset share of the right column.
        if (right - bound.Left < 0)
        {
            right = leftOffset;
            if (leftCol < rightCol)
            {
                right += leftColSize;
            }
            for (int i = leftCol + 1; i < rightCol; i++)
            {
                right += view.GetColumnWidth(i);
            }
            right += (float)(view.ColumnAxisModel.GetSize(rightCol) * shape.RightOffset);
        }
        bound.Width = right - bound.Left;

        int bottomRow = shape.Bottom_New;
        float bottom = 0;
        for (int i = 0; i < bottomRow; i++)
        {
            bottom += view.GetRowHeight(i);
        }
        int bottomRowSize = view.RowAxisModel.GetSize(bottomRow);
        bottom += System.Math.Min((float)bottomRowSize, (float)(bottomRowSize * shape.BottomOffset));
        // When the bottom edge falls above Y, it is rebuilt from the top row's start. It adds the
        // whole top row when it lies above the bottom row, then the rows in between.
        if (bottom - bound.Top < 0)
        {
            bottom = topOffset;
            if (topRow < bottomRow)
            {
                bottom += topRowSize;
            }
            for (int i = topRow + 1; i < bottomRow; i++)
            {
                bottom += view.GetRowHeight(i);
            }
        }
        bound.Height = bottom - bound.Top;
        return bound;
    }

    /// <summary>
    /// set the cell note information
    /// </summary>
    /// <param name="sheetnum">sheet number</param>
    /// <param name="row">row number</param>
    /// <param name="col">column number</param>
    /// <param name="visible">whether the cell note is visible</param>
    /// <param name="text">the note text string</param>
    /// <returns>whether the cell note is set successfully</returns>
    public bool ExcelSetCellNote(short sheetnum, int row, int col, bool visible, string text)
    {
        // A Roaming2007 workbook never queues sticky notes. For other workbooks, sticky styles may
        // be queued in sheetCache under the sheet's key when ExcelData has _b set or a non-null
        // _c.
        bool isRoamingWorkbook24 = this.FileHandler.OpeningWorkbookType == FarPoint.Excel.ExcelWorkbookType.Roaming2007;
        if (this.spreadControl != null)
        {
            // Incoming coordinates are model indexes and are converted to view indexes before the
            // note is set. The single-sheetView path uses them unconverted.
            row = this.spreadControl.Sheets[this.MapSheetIndex(sheetnum)].GetViewRowFromModelRow(row);
            col = this.spreadControl.Sheets[this.MapSheetIndex(sheetnum)].GetViewColumnFromModelColumn(col);
            this.spreadControl.Sheets[this.MapSheetIndex(sheetnum)].SetNote(row, col, text);
            if (visible)
            {
                FarPoint.Win.Spread.SheetView sheet = this.spreadControl.Sheets[this.MapSheetIndex(sheetnum)];
                if (!isRoamingWorkbook24 && sheet.ExcelData != null)
                {
                    // When queued, the NoteEntry is stored and the method returns before NoteStyle
                    // is touched. The note text has already been set above.
                    if (sheet.ExcelData._b || sheet.ExcelData._c != null)
                    {
                        // sheetCache is keyed by the boxed short sheet number. The first sticky
                        // note for a sheet creates its list.
                        List<SpreadExcelBridge.NoteEntry> noteList = this.sheetCache[sheetnum] as List<SpreadExcelBridge.NoteEntry>;
                        if (noteList == null)
                        {
                            noteList = new List<SpreadExcelBridge.NoteEntry>();
                            this.sheetCache.Add(sheetnum, noteList);
                        }
                        noteList.Add(new SpreadExcelBridge.NoteEntry(row, col, FarPoint.Win.Spread.NoteStyle.StickyNote));
                        return true;
                    }
                }

                // Without queueing, the visible note is made sticky at once on the converted cell.
                this.spreadControl.Sheets[this.MapSheetIndex(sheetnum)].Cells[row, col].NoteStyle = FarPoint.Win.Spread.NoteStyle.StickyNote;
            }
        }
        else
        {
            if (visible)
            {
                bool deferred = false;
                if (!isRoamingWorkbook24 && this.sheetView.ExcelData != null)
                {
                    if (this.sheetView.ExcelData._b || this.sheetView.ExcelData._c != null)
                    {
                        // The single-view path always queues under key 0, whatever sheetnum is.
                        List<SpreadExcelBridge.NoteEntry> noteList = this.sheetCache[(short)0] as List<SpreadExcelBridge.NoteEntry>;
                        if (noteList == null)
                        {
                            noteList = new List<SpreadExcelBridge.NoteEntry>();
                            this.sheetCache.Add((short)0, noteList);
                        }
                        noteList.Add(new SpreadExcelBridge.NoteEntry(row, col, FarPoint.Win.Spread.NoteStyle.StickyNote));
                        deferred = true;
                    }
                }
                if (!deferred)
                {
                    this.sheetView.Cells[row, col].NoteStyle = FarPoint.Win.Spread.NoteStyle.StickyNote;
                }
            }
            // In this path the text is set after the sticky-style decision, and it is set whether
            // or not the style was queued.
            this.sheetView.SetNote(row, col, text);
        }
        return true;
    }

    //function will return styleinfo for sheet.
    private FarPoint.Win.Spread.StyleInfo GetSheetStyleInfo(FarPoint.Win.Spread.SheetView view)
    {
        // Caches each sheet's default StyleInfo by SheetName, created on first use. Later calls
        // return the cached object even if the sheet's default style has changed, and sheets with
        // the same name share one entry.
        if (this.sheetNameMap == null)
        {
            this.sheetNameMap = new System.Collections.Hashtable();
        }
        if (this.sheetNameMap.Contains(view.SheetName))
        {
            return (FarPoint.Win.Spread.StyleInfo)this.sheetNameMap[view.SheetName];
        }
        FarPoint.Win.Spread.StyleInfo styleInfo = view.StyleModel.GetDirectInfo(-1, -1, null);
        this.sheetNameMap.Add(view.SheetName, styleInfo);
        return styleInfo;
    }

    public void FlushSheetInfo(short sheetnum)
    {
    }

    /// <summary>
    /// Converts Image to Bitmap.
    /// The conversion includes the colors of the control in which the picture is drawn.
    /// </summary>
    /// <param name="view">The sheet view.</param>
    /// <param name="format">Image format.</param>
    /// <returns>Bitmap with the colors of the control.</returns>
    private static System.Drawing.Image RenderBackgroundImage(FarPoint.Win.Spread.SheetView view, System.Drawing.Imaging.ImageFormat format)
    {
        // The 24 bpp pixel format has no alpha channel, so the result is opaque. It is sized to
        // match the background image.
        System.Drawing.Bitmap source = new System.Drawing.Bitmap(view.BackgroundImage.Width, view.BackgroundImage.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

        using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(source))
        {
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, view.BackgroundImage.Width, view.BackgroundImage.Height);

            FarPoint.Win.Spread.RalraNo spread = view.GetFirstOwner();

            List<System.Drawing.Color> colors = new List<System.Drawing.Color>();
            colors.Add(spread.BackColor);
            // Collects the back colors of the spread and its parents until an opaque one is found.
            // For example, a spread color with alpha 128 inside an opaque white form gives two
            // colors.
            bool isOpaque = spread.BackColor.A == 255;
            System.Windows.Forms.Control control;
            for (control = spread.Parent; control != null && !isOpaque; control = control.Parent)
            {
                colors.Add(control.BackColor);
                isOpaque = control.BackColor.A == 255;
            }
            int items = colors.Count;

            System.Drawing.Brush brush;
            // If no opaque color exists anywhere in the chain, the system window color is painted
            // first as the base.
            if (!isOpaque)
            {
                brush = new System.Drawing.SolidBrush(System.Drawing.SystemColors.Window);
                graphics.FillRectangle(brush, 0, 0, view.BackgroundImage.Width, view.BackgroundImage.Height);
                brush.Dispose();
            }

            // Painting runs from the outermost collected color inwards, so partly transparent
            // inner colors blend over the outer ones before the image is drawn on top.
            for (int i = items - 1; i >= 0; i--)
            {
                brush = new System.Drawing.SolidBrush(colors[i]);
                // Fills the entire drawing surface with background color of the specific control
                graphics.FillRectangle(brush, 0, 0, view.BackgroundImage.Width, view.BackgroundImage.Height);
                brush.Dispose();
            }
            graphics.DrawImage(view.BackgroundImage, rect);
        }

        // Formats other than Bmp are re-encoded through a memory stream. The stream is left open
        // because GDI+ requires the stream behind Image.FromStream to stay open for the life of
        // the image.
        if (format != System.Drawing.Imaging.ImageFormat.Bmp)
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            source.Save(ms, format);
            return System.Drawing.Image.FromStream(ms);
        }

        return source;
    }

    /// <summary>
    /// Gets the image format of the specified image and produces a new 
    /// image (suitable for export) from it.
    /// </summary>
    /// <param name="image">Image.</param>
    /// <param name="format">Image format.</param>
    /// <returns>A new image.</returns>
    private static System.Drawing.Image CopyImageWithFormat(System.Drawing.Image image, out System.Drawing.Imaging.ImageFormat format)
    {
        // A null image returns null, with the format set to Png. Otherwise the format comes from
        // GetImageFormat and the image is re-encoded into a new Image.
        format = System.Drawing.Imaging.ImageFormat.Png;
        if (image != null)
        {
            format = GetImageFormat(image);
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            try
            {
                image.Save(ms, format);
            }
            catch (System.Exception)
            {
                // On a failed save the stream is closed and the same exception is rethrown with
                // its original stack.
                ms.Close();
                throw;
            }
            // The stream stays open after a successful save, because the returned image depends on
            // it.
            return System.Drawing.Image.FromStream(ms);
        }
        return null;
    }
}
