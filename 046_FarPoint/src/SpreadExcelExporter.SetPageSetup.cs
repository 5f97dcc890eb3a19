/*
 * Carries worksheet settings read from an Excel file onto Spread sheets: margins, print area,
 * repeating titles, centering, page setup, protection, cell styles, and cell notes with their
 * sticky-note placement. Each Excel callback finds its sheet through GetSheetView, or through
 * spreadControl with MapSheetIndex or activeSheet, and writes into that sheet's PrintInfo, styles
 * or notes. Inch values are turned into sheet units by multiplying with GetDpiX or GetDpiY. The
 * page setup overloads all end in ApplyPageSetup, and the byte-coded one passes through
 * SetPageSetup. Instance fields link calls: pendingFormats queues comment object ids, and
 * activeStyleIndex with pendingNamedStyle caches the current sheet's default style.
 */
using System;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.CalcEngine;
using FarPoint.Excel;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using FarPoint.Win;
using System.Drawing.Imaging;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using FarPoint.Win.Spread.DrawingSpace.Internal;

internal partial class SpreadExcelExporter : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormatApplier, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3,
     JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3,
     JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenBiffRead4, JalneFenSheetBackgroundSupport, IOptimizedExcel,
     ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8,
    FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
    /// <summary>
    /// Sets the left margin of the specified worksheet in Excel workbook file.
    /// </summary>
    /// <param name="sheetIndex">The index of Excel worksheet.</param>
    /// <param name="margin">The left margin setting in inches.</param>
    /// <returns>Always returns true.</returns>
    public bool ExcelSetLeftMargin(short sheetIndex, double margin)
    {
        // Passing no sheet makes SetLeftMargin look the sheet up by sheetIndex.
        return SetLeftMargin(sheetIndex, margin, null);
    }

    internal bool SetLeftMargin(short sheetIndex, double margin, SheetView sheet)
    {
        // The left and right margins use the horizontal DPI; the top, bottom, header and footer
        // values use the vertical one.
        float ptPerInch = GetDpiX();
        // Inches times DPI, truncated toward zero: with 96 per inch, 0.75 gives 72 and 0.7 gives
        // 67 (67.2 cut down).
        int val = (int)(margin * ptPerInch);
        // A sheet passed by the caller wins; sheetIndex is only used to find one when sheet is
        // null.
        SheetView view = sheet ?? GetSheetView(sheetIndex);
        view.PrintInfo.Margin.Left = val;
        return true;
    }
    /// <summary>
    /// Sets the top margin of the specified worksheet in Excel workbook file.
    /// </summary>
    /// <param name="sheetIndex">The index of Excel worksheet.</param>
    /// <param name="margin">The top margin setting in inches.</param>
    /// <returns>Always returns true.</returns>
    public bool ExcelSetTopMargin(short sheetIndex, double margin)
    {
        // Passing no sheet makes SetTopMargin look the sheet up by sheetIndex.
        return SetTopMargin(sheetIndex, margin, null);
    }
    internal bool SetTopMargin(short sheetIndex, double margin, SheetView sheet)
    {
        float ptPerInch = GetDpiY();
        // Same truncating conversion as the left margin but with the vertical DPI: 1.0 inch at 96
        // gives 96.
        int val = (int)(margin * ptPerInch);
        SheetView view = sheet ?? GetSheetView(sheetIndex);
        view.PrintInfo.Margin.Top = val;
        return true;
    }

    /// <summary>
    /// Sets the right margin of the specified worksheet in Excel workbook file.
    /// </summary>
    /// <param name="sheetIndex">The index of Excel worksheet.</param>
    /// <param name="margin">The right margin setting in inches.</param>
    /// <returns>Always returns true.</returns>
    public bool ExcelSetRightMargin(short sheetIndex, double margin)
    {
        // Passing no sheet makes SetRightMargin look the sheet up by sheetIndex.
        return SetRightMargin(sheetIndex, margin, null);
    }
    internal bool SetRightMargin(short sheetIndex, double margin, SheetView sheet)
    {
        // Uses the horizontal DPI, like the left margin, since both are widths.
        float ptPerInch = GetDpiX();
        int val = (int)(margin * ptPerInch);
        SheetView view = sheet ?? GetSheetView(sheetIndex);
        view.PrintInfo.Margin.Right = val;
        return true;
    }
    /// <summary>
    /// Sets the bottom margin of the specified worksheet in Excel workbook file.
    /// </summary>
    /// <param name="sheetIndex">The index of Excel worksheet.</param>
    /// <param name="margin">The bottom margin setting in inches.</param>
    /// <returns>Always returns true.</returns>
    public bool ExcelSetBottomMargin(short sheetIndex, double margin)
    {
        // Passing no sheet makes SetBottomMargin look the sheet up by sheetIndex.
        return SetBottomMargin(sheetIndex, margin, null);
    }
    internal bool SetBottomMargin(short sheetIndex, double margin, SheetView sheet)
    {
        // Uses the vertical DPI, like the top margin, since both are heights.
        float ptPerInch = GetDpiY();
        int val = (int)(margin * ptPerInch);
        SheetView view = sheet ?? GetSheetView(sheetIndex);
        view.PrintInfo.Margin.Bottom = val;
        return true;
    }
    /// <summary>
    /// Defines the print area of the worksheet.
    /// </summary>
    /// <param name="sheetIndex">The index of Excel worksheet.</param>
    /// <param name="printArea">The parsed or raw print area references.</param>
    /// <returns>Always returns true.</returns>
    public bool ExcelSetPrintArea(short sheetIndex, ArrayList printArea)
    {
        // The sheet is resolved once, and every entry of printArea is then checked in list order.
        SheetView sheet = GetSheetView(sheetIndex);
        for (int i = 0; i < printArea.Count; i++)
        {
            // A byte[] entry holds BIFF formula bytes. It is parsed and written back into the
            // caller's list, so the list holds the parsed expression afterwards and the type test
            // below sees the parsed result.
            if (printArea[i] is byte[])
            {
                byte[] byteTemp = (byte[])printArea[i];
                MemoryStream mem = new MemoryStream(byteTemp);
                BinaryReader biff = new BinaryReader(mem);
                FormulaParser bytes = new FormulaParser(biff);
                CalcError error = null;
                int refRemov = -1;
                printArea[i] = bytes.Parse(SupbookPlaceholders, SharedFormulaIndexes, SharedFormulas, ExternSheetRanges, false, ref error, ref refRemov, FormulaObjects);
            }
            // Only an external reference whose source is a data model with this sheet's name is
            // applied. Entries naming other sheets, and expressions of other kinds, are skipped.
            // If several entries match, the last one wins, because each one overwrites the same
            // PrintInfo fields.
            if (printArea[i] is ExternalReferenceExpression)
            {
                ExternalReferenceExpression tempExpr = (ExternalReferenceExpression)printArea[i];
                if (tempExpr.Source is DefaultSheetDataModel)
                {
                    DefaultSheetDataModel table = (DefaultSheetDataModel)tempExpr.Source;
                    if (table.Name.Equals(sheet.SheetName))
                    {
                        sheet.PrintInfo.PrintType = FarPoint.Win.Spread.PrintType.CellRange;
                        sheet.PrintInfo.RowStart = tempExpr.Row;
                        // A start of -1 is kept as -1 for the end too. Otherwise the end is
                        // inclusive: Row 4 with RowCount 3 gives RowEnd 6, and the columns work
                        // the same way.
                        sheet.PrintInfo.RowEnd = tempExpr.Row == -1 ? -1 : tempExpr.Row + tempExpr.RowCount - 1;
                        sheet.PrintInfo.ColStart = tempExpr.Column;
                        sheet.PrintInfo.ColEnd = tempExpr.Column == -1 ? -1 : tempExpr.Column + tempExpr.ColumnCount - 1;
                    }
                }
            }
        }

        return true;
    }
    /// <summary>
    /// Gets the rows and columns of the repeating row and column titles.
    /// </summary>
    /// <returns>False if the titles equal the existing print titles name, otherwise true.</returns>
    public bool ExcelGetPrintTitles(short sheetIndex, ref int rowStart, ref int colStart, ref int rowCount, ref int colCount)
    {
        SheetView sheet = GetSheetView(sheetIndex);
        PrintInfo printInfo = sheet.PrintInfo;
        int columnHeaderRowCount = 0;
        // Header offsets are added only when the matching save flag is set; otherwise they stay 0
        // and the titles come out in sheet coordinates. With one column header row and repeat rows
        // starting at 2, rowStart becomes 3.
        if (IsSaveCompatibilityFlagSet())
        {
            columnHeaderRowCount = sheet.ColumnHeader.RowCount;
        }
        int rowHeaderColumnCount = 0;
        if (IsSaveStylesFlagSet())
        {
            rowHeaderColumnCount = sheet.RowHeader.ColumnCount;
        }

        // GetPrintTitleRange leaves an output untouched when its repeat range is not set, so the
        // caller's initial values pass through the -1 checks below.
        GetPrintTitleRange(sheet, false, ref rowStart, ref colStart, ref rowCount, ref colCount);

        if (rowStart > -1)
        {
            rowStart = rowStart + columnHeaderRowCount;
        }
        if (colStart > -1)
        {
            colStart = colStart + rowHeaderColumnCount;
        }

        // The custom name is PrintTitlesName without its "_xlnm." prefix. If it is a range with
        // exactly these four values, all outputs are reset to -1 and false is returned.
        ExternalRangeExpression expr = sheet.GetCustomName(PrintTitlesName.Replace("_xlnm.", string.Empty)) as ExternalRangeExpression;
        if (expr != null &&
            expr.Row == rowStart &&
            expr.Column == colStart &&
            expr.RowCount == rowCount &&
            expr.ColumnCount == colCount)
        {
            rowStart = colStart = rowCount = colCount = -1;
            return false;
        }

        return true;
    }

    // Gets the repeating row and column ranges of the sheet, limited to the Excel row and column limits.
    static public void GetPrintTitleRange(SheetView sheet, bool useExcel2007Limits, ref int rowStart, ref int colStart, ref int rowCount, ref int colCount)
    {
        // The flag chooses between the two pairs of row and column limits; the largest index
        // allowed is the limit minus one.
        int maxRows = useExcel2007Limits ? Excel2007MaxRows : Excel2003MaxRows;
        int maxColumns = useExcel2007Limits ? Excel2007ColumnCount : ColumnLimit;
        PrintInfo printInfo = sheet.PrintInfo;

        if (printInfo.RepeatRowStart > -1 && printInfo.RepeatRowEnd > -1)
        {
            // Start and end may come in either order. The smaller one, capped at the last allowed
            // row, is the start. Example: RepeatRowStart 5 and RepeatRowEnd 2 give rowStart 2 and
            // rowCount 5 - 2 + 1 = 4.
            rowStart = Math.Min(Math.Min(printInfo.RepeatRowStart, printInfo.RepeatRowEnd), (maxRows - 1));
            rowCount = Math.Min(Math.Min(Math.Max(printInfo.RepeatRowStart, printInfo.RepeatRowEnd), (maxRows - 1)) - rowStart + 1, maxRows - 1); ;
        }
        // Columns follow the same rule as rows, capped by maxColumns instead.
        if (printInfo.RepeatColStart > -1 && printInfo.RepeatColEnd > -1)
        {
            colStart = Math.Min(Math.Min(printInfo.RepeatColStart, printInfo.RepeatColEnd), (maxColumns - 1));
            colCount = Math.Min(Math.Min(Math.Max(printInfo.RepeatColStart, printInfo.RepeatColEnd), (maxColumns - 1)) - colStart + 1, maxColumns - 1); ;
        }
    }

    /// <summary>
    /// Repeating title rows and columns come from the raw name bytes stored for this sheet in
    /// showSheets. Contains is given a boxed short, so only keys stored as short match. Sheets
    /// without an entry are left alone, and the method returns true.
    /// </summary>
    public bool ExcelSetPrintTitles(short sheetIndex, Hashtable showSheets)
    {
        // A DataOnly load skips print titles entirely and still reports success.
        if ((openFlags & ExcelOpenFlags.DataOnly) == ExcelOpenFlags.DataOnly)
        {
            return true;
        }

        SheetView sheet = GetSheetView(sheetIndex);
        if (showSheets.Contains(sheetIndex))
        {
            byte[] printTitlesData = (byte[])showSheets[sheetIndex];
            MemoryStream mem = null;
            BinaryReader biff = null;
            FormulaParser bytes = null;
            CalcError error = null;
            int refRemov = -1;
            Expression[] titleRanges = null;

            // The byte length picks the layout. Up to 11 bytes are parsed as one expression. From
            // 12 to 26 bytes, two 11-byte expressions are read starting at offsets 3 and 14.
            // Anything longer is not applied, and true is returned.
            if (printTitlesData.Length <= 11)
            {
                titleRanges = new Expression[1];
                mem = new MemoryStream(printTitlesData);
                biff = new BinaryReader(mem);
                bytes = new FormulaParser(biff);

                titleRanges[0] = bytes.Parse(SharedFormulaRecords, this.SharedFormulaIndexes, SharedFormulas, ExternSheetRanges, false, ref error, ref refRemov, FormulaObjects);
            }
            else if (printTitlesData.Length > 11 && printTitlesData.Length <= 26)
            {
                // A parse failure in the two-range layout returns false. The single-range parse
                // above has no catch, so its exceptions reach the caller.
                try
                {
                    titleRanges = new Expression[2];
                    byte[] titleRange = new byte[11];
                    for (int i = 0; i < 11; i++)
                    {
                        // The first slice copies bytes 3 through 13 of the stored data.
                        titleRange[i] = printTitlesData[i + 3];
                    }
                    mem = new MemoryStream(titleRange);
                    biff = new BinaryReader(mem);
                    bytes = new FormulaParser(biff);
                    titleRanges[0] = bytes.Parse(SharedFormulaRecords, this.SharedFormulaIndexes, SharedFormulas, ExternSheetRanges, false, ref error, ref refRemov, FormulaObjects);
                    for (int i = 0; i < 11; i++)
                    {
                        // The same array is reused for bytes 14 through 24; the first expression
                        // has already been parsed from it.
                        titleRange[i] = printTitlesData[i + 14];
                    }
                    mem = new MemoryStream(titleRange);
                    biff = new BinaryReader(mem);
                    bytes = new FormulaParser(biff);
                    titleRanges[1] = bytes.Parse(SharedFormulaRecords, this.SharedFormulaIndexes, SharedFormulas, ExternSheetRanges, false, ref error, ref refRemov, FormulaObjects);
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

            // Null results are skipped. A range covering whole columns (Row -1, RowCount 0,
            // ColumnCount above 0) sets the repeat columns. A range covering whole rows (Column
            // -1, ColumnCount 0, RowCount above 0) sets the repeat rows. Any other shape changes
            // nothing, so with two ranges one can give the columns and the other the rows.
            for (int i = 0; i < titleRanges.Length; i++)
            {
                if (titleRanges[i] != null)
                {
                    if (titleRanges[i] is ExternalRangeExpression)
                    {
                        ExternalRangeExpression range = (ExternalRangeExpression)titleRanges[i];

                        if (titleRanges.Length <= 2 && range.ColumnCount > 0 && range.Row == -1 && range.RowCount == 0)
                        {
                            // The end is inclusive: Column 0 with ColumnCount 2 gives
                            // RepeatColStart 0 and RepeatColEnd 1.
                            sheet.PrintInfo.RepeatColStart = range.Column;
                            sheet.PrintInfo.RepeatColEnd = range.Column + range.ColumnCount - 1;
                        }
                        else if (titleRanges.Length <= 2 && range.RowCount > 0 && range.Column == -1 && range.ColumnCount == 0)
                        {
                            sheet.PrintInfo.RepeatRowStart = range.Row;
                            sheet.PrintInfo.RepeatRowEnd = range.Row + range.RowCount - 1;
                        }
                    }
                    else if (titleRanges[i] is RangeExpression)
                    {
                        // A sheet-local RangeExpression is handled exactly like the external form
                        // above.
                        RangeExpression range = (RangeExpression)titleRanges[i];

                        if (titleRanges.Length <= 2 && range.ColumnCount > 0 && range.Row == -1 && range.RowCount == 0)
                        {
                            sheet.PrintInfo.RepeatColStart = range.Column;
                            sheet.PrintInfo.RepeatColEnd = range.Column + range.ColumnCount - 1;
                        }
                        else if (titleRanges.Length <= 2 && range.RowCount > 0 && range.Column == -1 && range.ColumnCount == 0)
                        {
                            sheet.PrintInfo.RepeatRowStart = range.Row;
                            sheet.PrintInfo.RepeatRowEnd = range.Row + range.RowCount - 1;
                        }
                    }
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Sets a value that indicates whether the gridlines will be printed. 
    /// </summary>
    /// <param name="sheetIndex">The index of Excel worksheet.</param>
    /// <param name="value">Whether gridlines and borders are printed.</param>
    /// <returns>Always returns true.</returns>
    public bool ExcelSetPrintGridlines(short sheetIndex, bool value)
    {
        // One flag controls both gridline and border printing.
        SheetView sheet = GetSheetView(sheetIndex);
        sheet.PrintInfo.ShowGrid = value;
        sheet.PrintInfo.ShowBorder = value;
        return true;
    }

    /// <summary>
    /// Sets a value that indicates whether row headers and column headers are printed.
    /// </summary>
    /// <param name="sheetIndex">The index of Excel worksheet.</param>
    /// <param name="value">Whether the headers are printed.</param>
    /// <returns>Always returns true.</returns>
    public bool ExcelSetPrintHeaders(short sheetIndex, bool value)
    {
        // Column and row headers are always switched on or off together.
        SheetView sheet = GetSheetView(sheetIndex);
        sheet.PrintInfo.SetColumnHeaderVisible(value);
        sheet.PrintInfo.SetRowHeaderVisible(value);
        return true;
    }
    /// <summary>
    /// Sets a value indicating whether to center the printout horizontally between the horizontal margins. 
    /// </summary>
    /// <param name="sheetIndex">The index of Excel worksheet.</param>
    /// <param name="value">The value that indicates whether to center the printout horizontally.</param>
    /// <returns>Always returns true.</returns>
    public bool ExcelSetHCenter(short sheetIndex, bool value)
    {
        SheetView sheet = GetSheetView(sheetIndex);
        // Setting horizontal centering combines with existing vertical centering into Both.
        // Clearing it turns Both into Vertical.
        if (value)
        {
            if (sheet.PrintInfo.Centering == Centering.Vertical)
            {
                sheet.PrintInfo.Centering = Centering.Both;
            }
            else
            {
                sheet.PrintInfo.Centering = Centering.Horizontal;
            }
        }
        else
        {
            if (sheet.PrintInfo.Centering == Centering.Both)
            {
                sheet.PrintInfo.Centering = Centering.Vertical;
            }
            else
            {
                sheet.PrintInfo.Centering = Centering.None;
            }
        }

        return true;
    }

    /// <summary>
    /// Sets a value indicating whether to center the printout vertically between the vertical margins.
    /// </summary>
    /// <param name="sheetIndex">The index of Excel worksheet.</param>
    /// <param name="value">The value that indicates whether to center the printout vertically.</param>
    /// <returns>Always returns true.</returns>
    public bool ExcelSetVCenter(short sheetIndex, bool value)
    {
        SheetView sheet = GetSheetView(sheetIndex);
        // Setting vertical centering combines with Horizontal into Both. Clearing removes only the
        // vertical part: Both becomes Horizontal and Vertical becomes None, while Horizontal and
        // None stay as they are.
        if (value)
        {
            if (sheet.PrintInfo.Centering == Centering.Horizontal)
            {
                sheet.PrintInfo.Centering = Centering.Both;
            }
            else
            {
                sheet.PrintInfo.Centering = Centering.Vertical;
            }
        }
        else
        {
            if (sheet.PrintInfo.Centering == Centering.Both)
            {
                sheet.PrintInfo.Centering = Centering.Horizontal;
            }
            else if (sheet.PrintInfo.Centering == Centering.Vertical)
            {
                sheet.PrintInfo.Centering = Centering.None;
            }
        }
        return true;
    }

    /// <summary>The page setup of a binary file: no end notes, and its scale is not a fit-to-page one.</summary>
    public bool ExcelSetPageSetup(short sheetIndex, short paperSize, short scale, short firstPageNumber, short fitWidth, short fitHeight, bool leftToRight,
        bool portraitOrientation, bool usePrinterDefaults, bool blackAndWhite, bool draftQuality, bool printNotes, bool autoOrientation,
        bool useFirstPageNumber, short vertResolutions, short horzResolutions, double header, double footer, short numberOfCopies)
    {
        // The bool printNotes is forwarded with endNotes false and bUsingScale false. Notes are
        // therefore printed as displayed when enabled, and smart print is switched off.
        return this.ExcelSetPageSetup(sheetIndex, paperSize, scale, firstPageNumber, fitWidth, fitHeight, leftToRight, portraitOrientation, usePrinterDefaults,
            blackAndWhite, draftQuality, printNotes, autoOrientation, useFirstPageNumber, false, vertResolutions, horzResolutions, header, footer, numberOfCopies, false);
    }

    public bool ExcelSetPageSetup(short sheetIndex, short paperSize, short scale, short firstPageNumber, short fitWidth, short fitHeight, bool leftToRight,
        bool portraitOrientation, bool usePrinterDefaults, bool blackAndWhite, bool draftQuality, byte printNotes, bool autoOrientation,
        bool useFirstPageNumber, short vertResolutions, short horzResolutions, double header, double footer, short numberOfCopies, bool bUsingScale)
    {
        // The byte-coded notes value goes through SetPageSetup with no explicit sheet, so the
        // sheet is found by index.
        return SetPageSetup(sheetIndex, paperSize, scale, firstPageNumber, fitWidth, fitHeight, leftToRight, portraitOrientation, usePrinterDefaults, blackAndWhite,
            draftQuality, printNotes, autoOrientation, useFirstPageNumber, vertResolutions, horzResolutions, header, footer, numberOfCopies, bUsingScale, null);
    }
    internal bool SetPageSetup(short sheetIndex, short paperSize, short scale, short firstPageNumber, short fitWidth, short fitHeight, bool leftToRight, bool portraitOrientation,
        bool usePrinterDefaults, bool blackAndWhite, bool draftQuality, byte printNotes, bool autoOrientation, bool useFirstPageNumber, short vertResolutions, short horzResolutions,
        double header, double footer, short numberOfCopies, bool bUsingScale,
        SheetView sheet = null)
    {
        // SetPageSetup turns the byte notes code into the two flags that ApplyPageSetup expects.
        bool notesFlag = false;
        bool notesAtEnd = false;
        SheetView view = sheet ?? GetSheetView(sheetIndex);
        // Code 0 means none, 1 means as displayed and 2 means at end. Any other code leaves both
        // flags false, which ApplyPageSetup turns into PrintNotes.None. The value written here is
        // written again, unchanged, by ApplyPageSetup.
        switch (printNotes)
        {
            case 0:
                view.PrintInfo.PrintNotes = PrintNotes.None;
                break;
            case 1:
                view.PrintInfo.PrintNotes = PrintNotes.AsDisplayed;
                notesFlag = true;
                notesAtEnd = false;
                break;
            case 2:
                view.PrintInfo.PrintNotes = PrintNotes.AtEnd;
                notesFlag = true;
                notesAtEnd = true;
                break;
        }
        // The original sheet argument, not view, is passed on, so ApplyPageSetup resolves the
        // sheet again when none was given.
        return ApplyPageSetup(sheetIndex, paperSize, scale, firstPageNumber, fitWidth, fitHeight, leftToRight, portraitOrientation, usePrinterDefaults, blackAndWhite,
            draftQuality, notesFlag, autoOrientation, useFirstPageNumber, notesAtEnd, vertResolutions, horzResolutions, header, footer, numberOfCopies, bUsingScale, sheet);
    }

    /// <summary>
    /// Applies the page setup of an Excel worksheet to the sheet.
    /// </summary>
    /// <param name="sheetIndex">The index of Excel worksheet.</param>
    /// <param name="paperSize">The paper kind.</param>
    /// <param name="scale">The print scale in percent.</param>
    /// <param name="firstPageNumber">The first page number.</param>
    /// <param name="fitWidth">The number of pages wide to fit to.</param>
    /// <param name="fitHeight">The number of pages tall to fit to.</param>
    /// <param name="leftToRight">Whether pages are printed over then down.</param>
    /// <param name="portraitOrientation">Whether the orientation is portrait.</param>
    /// <param name="usePrinterDefaults">Whether orientation and scale are left unchanged.</param>
    /// <param name="blackAndWhite">Whether the printout is black and white.</param>
    /// <param name="draftQuality">Not used.</param>
    /// <param name="printNotes">Whether notes are printed.</param>
    /// <param name="autoOrientation">Whether the orientation is chosen automatically.</param>
    /// <param name="useFirstPageNumber">Whether the first page number is applied.</param>
    /// <param name="endNotes">Whether notes are printed at the end.</param>
    /// <param name="vertResolutions">Not used.</param>
    /// <param name="horzResolutions">Not used.</param>
    /// <param name="header">The header margin setting within the printed page.</param>
    /// <param name="footer">The footer margin setting within the printed page.</param>
    /// <param name="numberOfCopies">Not used.</param>
    /// <param name="bUsingScale">Whether smart print is used.</param>
    /// <returns>Always returns true.</returns>
    public bool ExcelSetPageSetup(short sheetIndex, short paperSize, short scale, short firstPageNumber, short fitWidth, short fitHeight,
                bool leftToRight, bool portraitOrientation, bool usePrinterDefaults, bool blackAndWhite, bool draftQuality,
                bool printNotes, bool autoOrientation, bool useFirstPageNumber, bool endNotes, short vertResolutions,
                short horzResolutions, double header, double footer, short numberOfCopies, bool bUsingScale)
    {
        // Passing no sheet makes ApplyPageSetup look the sheet up by sheetIndex.
        return ApplyPageSetup(sheetIndex, paperSize, scale, firstPageNumber, fitWidth, fitHeight, leftToRight, portraitOrientation, usePrinterDefaults, blackAndWhite,
            draftQuality, printNotes, autoOrientation, useFirstPageNumber, endNotes, vertResolutions, horzResolutions, header, footer, numberOfCopies, bUsingScale, null);
    }
    internal bool ApplyPageSetup(short sheetIndex, short paperSize, short scale, short firstPageNumber, short fitWidth, short fitHeight, bool leftToRight,
        bool portraitOrientation, bool usePrinterDefaults, bool blackAndWhite, bool draftQuality, bool printNotes, bool autoOrientation, bool useFirstPageNumber, bool endNotes,
        short vertResolutions, short horzResolutions, double header,
        double footer, short numberOfCopies, bool bUsingScale, SheetView sheet)
    {
        SheetView view = sheet ?? GetSheetView(sheetIndex);
        // The first page number is written only when useFirstPageNumber is set; otherwise the
        // sheet keeps its current value.
        if (useFirstPageNumber)
        {
            view.PrintInfo.FirstPageNumber = firstPageNumber;
        }
        // With printer defaults, both orientation and zoom are left unchanged. Otherwise
        // autoOrientation overrides portraitOrientation.
        if (!usePrinterDefaults)
        {
            if (!autoOrientation)
            {
                view.PrintInfo.Orientation = portraitOrientation ? PrintOrientation.Portrait : PrintOrientation.Landscape;
            }
            else
            {
                view.PrintInfo.Orientation = PrintOrientation.Auto;
            }

            // Scale is a percentage: 75 becomes ZoomFactor 0.75, and 0 would become 0.
            view.PrintInfo.ZoomFactor = scale / 100f;
        }

        // Colour and page order are always written, whatever usePrinterDefaults says.
        view.PrintInfo.ShowColor = !blackAndWhite;
        view.PrintInfo.PageOrder = leftToRight ? PrintPageOrder.OverThenDown : PrintPageOrder.DownThenOver;

        float ptPerInch = GetDpiY();

        // A value of zero keeps the current header or footer margin. Any other value is inches
        // times the vertical DPI, truncated: 0.3 at 96 gives 28 (28.8 cut down).
        if (header != 0)
        {
            view.PrintInfo.Margin.Header = (int)(header * ptPerInch);
        }
        if (footer != 0)
        {
            view.PrintInfo.Margin.Footer = (int)(footer * ptPerInch);
        }
        // Notes are set from two flags; endNotes matters only when printNotes is true.
        if (printNotes)
        {
            if (endNotes)
            {
                view.PrintInfo.PrintNotes = PrintNotes.AtEnd;
            }
            else
            {
                view.PrintInfo.PrintNotes = PrintNotes.AsDisplayed;
            }
        }
        else
        {
            view.PrintInfo.PrintNotes = PrintNotes.None;
        }

        // LoadPaperSizes runs before paperSizes is read on every call. The code is cast straight
        // to PaperKind, and it must lie in 0 to 118 and be in the dictionary; otherwise the paper
        // size stays unchanged.
        LoadPaperSizes();

        if (paperSize <= 118 && paperSize >= 0)
        {
            PaperKind kind = (PaperKind)paperSize;
            if (paperSizes.ContainsKey(kind))
            {
                PaperSize temp = paperSizes[kind];
                // A new PaperSize is built from the cached entry's name and dimensions, with its
                // RawKind copied, so the sheet is not given the dictionary's instance.
                view.PrintInfo.PaperSize = new PaperSize(temp.PaperName, temp.Width, temp.Height);
                view.PrintInfo.PaperSize.RawKind = temp.RawKind;
            }
        }
        // The page counts are written even when bUsingScale is false; they then apply only if
        // smart print is later switched on.
        view.PrintInfo.UseSmartPrint = bUsingScale;
        view.PrintInfo.SmartPrintPagesWide = fitWidth;
        view.PrintInfo.SmartPrintPagesTall = fitHeight;

        return true;
    }

    /// <summary>
    /// Gets the commentObID.
    /// </summary>
    /// <returns></returns>
    public short ExcelGetCommentObjId()
    {
        // pendingFormats works as a first-in, first-out queue of comment object ids:
        // ExcelSetCommentObjId appends and this method takes the oldest. It returns -1 only while
        // the list has never been created.
        if (pendingFormats == null)
            return -1;

        short ID = (short)pendingFormats[0];
        pendingFormats.RemoveAt(0);
        return ID;
    }

    /// <summary>
    /// Sets the commentObId.
    /// </summary>
    /// <param name="commentObjId"></param>
    /// <returns></returns>
    public bool ExcelSetCommentObjId(short commentObjId)
    {
        // The list is created when the first id arrives.
        if (pendingFormats == null)
            pendingFormats = new ArrayList();
        pendingFormats.Add(commentObjId);
        return true;
    }
    /// <summary>
    /// Sets a value that indicates whether a worksheet is protected.
    /// </summary>
    /// <param name="sheetIndex">The index of Excel worksheet.</param>
    /// <param name="value">The protect state value.</param>
    /// <returns>Always returns true.</returns>
    public bool ExcelSetProtect(short sheetIndex, bool value)
    {
        // With a spreadControl the index goes through MapSheetIndex. Without one, only activeSheet
        // is changed, whatever sheetIndex says.
        if (spreadControl != null)
        {
            spreadControl.Sheets[MapSheetIndex(sheetIndex)].Protect = value;
            // CacheProtected runs only when protection is being turned on.
            if (value)
                spreadControl.Sheets[MapSheetIndex(sheetIndex)].Worksheet.CacheProtected();
        }
        else
        {
            activeSheet.Protect = value;
            if (value)
                activeSheet.Worksheet.CacheProtected();
        }
        return true;
    }
    /// <summary>
    /// Accepts the protection options of an Excel worksheet without applying them.
    /// </summary>
    /// <returns>Always returns true.</returns>
    public bool ExcelSetProtectOptions(short sheetIndex, short protectContents, short protectObjects, short protectScenarios,
                        bool allowFormatCells, bool allowSort) { return true; }

    /// <summary>
    /// Sets whether the sheet tabs are displayed and which sheets are selected and active.
    /// </summary>
    /// <param name="flag">The value that indicates whether the sheet tabs are being displayed.</param>
    /// <param name="firstSheetIndex">Position within the self-referential sheet indexes of the first sheet displayed in the tab bar of the active workbook window.</param>
    /// <param name="sheetIndex"> The index to the sheet that is the active sheet.</param>
    /// <param name="tabFocus">Sheet position within all selected sheets that has the focus.</param>
    /// <param name="numberofSheet">The number of sheets</param>
    /// <returns></returns>
    public bool ExcelSetTabs(bool flag, int firstSheetIndex, int sheetIndex, int tabFocus, int numberofSheet)
    {
        // Only flag (wrapped as a nullable), firstSheetIndex, tabFocus and the sheet count reach
        // ApplyTabStrip; sheetIndex is not passed on.
        return WorkbookWriter.ApplyTabStrip(new bool?(flag), firstSheetIndex, tabFocus, numberofSheet, spreadControl);
    }

    /// <summary>
    /// Sets whether the workbook window has scrollbars.
    /// </summary>
    /// <param name="horzScrollbar">The value that indicates whether the horizontal scrollbar is displayed.</param>
    /// <param name="vertScrollbar">The value that indicates whether the vertical scrollbar is displayed.</param>
    /// <returns></returns>
    public bool ExcelSetScroll(bool horzScrollbar, bool vertScrollbar)
    {
        // Both scrollbar flags go to WorkbookWriter together with the control; its result is
        // returned as is.
        return WorkbookWriter.ApplyScrollBarPolicies(horzScrollbar, vertScrollbar, spreadControl);
    }

    public bool ExcelBof(short sheetIndex)
    {
        // Shared formula state is cleared for every sheet index other than -1, so each such sheet
        // starts with an empty set.
        if (sheetIndex != -1 && SharedFormulas != null)
            SharedFormulas.Reset();
        SheetView sheet = GetSheetView(sheetIndex);
        // ExcelData is created once per sheet and reused; its active pane is reset to 3 on every call.
        if (sheet.ExcelData == null)
            sheet.ExcelData = new ExcelDataHelper(sheet);
        sheet.ExcelData.ActivePane = 3;
        return true;
    }

    public bool ExcelSetCellFormat(short sheetIndex, int row, int column, int pos, Type owningType)
    {
        object tempObj;
        // This overload throws away the style object that the full overload returns.
        return ExcelSetCellFormat(sheetIndex, row, column, pos, owningType, out tempObj);
    }

    public bool ExcelSetCellFormat(short sheetIndex, int row, int column, int pos, Type owningType, out object formatObj)
    {
        formatObj = null;
        NamedStyle style = null;
        bool styleChange = false;

        // activeStyleIndex persists across calls. When the sheet changes, pendingNamedStyle is
        // reloaded from the new sheet's sheet-level style at (-1, -1). While calls stay on one
        // sheet, the cached value is reused.
        if (sheetIndex != activeStyleIndex)
        {
            activeStyleIndex = sheetIndex;
            styleChange = true;
        }
        SheetView sheet = GetSheetView(sheetIndex);
        // The collection is created when needed so that the Find and Add calls below have
        // something to work on.
        if (sheet.NamedStyles == null)
            sheet.NamedStyles = new NamedStyleCollection();
        // excelInfo is the helper that ExcelBof created; it holds StyleStore and the row and
        // column default style indexes.
        ExcelDataHelper excelInfo = sheet.ExcelData;
        try
        {

            if (styleChange)
                pendingNamedStyle = sheet.StyleModel.GetDirectInfo(-1, -1, null) as NamedStyle;

            // A pos equal to DefaultStyleIndex means the cell uses the default style.
            if (pos == (DefaultStyleIndex))
            {
                NamedStyle namedStyle = sheet.NamedStyles.Find(DefaultStyleName);
                // The sheet default is set only when the cached style is not already the default
                // one, so a run of default cells calls SetDirectInfo once.
                if (pendingNamedStyle == null || !pendingNamedStyle.Name.Equals(DefaultStyleName))
                {
                    sheet.StyleModel.SetDirectInfo(-1, -1, namedStyle);
                    pendingNamedStyle = namedStyle;
                }
                // The column's own style (-1, column) and the row's own style (row, -1) are read.
                // If either is a named style other than the default, the cell needs an explicit
                // style that brings it back to default.
                object rowInfo = sheet.StyleModel.GetDirectInfo(-1, column, null);
                object columnInfo = sheet.StyleModel.GetDirectInfo(row, -1, null);
                NamedStyle tempColInfo = rowInfo as NamedStyle;
                NamedStyle tempRowInfo = columnInfo as NamedStyle;
                if ((tempColInfo != null && !tempColInfo.Name.Equals(DefaultStyleName)) || (tempRowInfo != null && !tempRowInfo.Name.Equals(DefaultStyleName)))
                {
                    // "ExcelDefaultStyle" is created once per sheet, with DataAreaDefault as
                    // parent and an empty border. It is based on the default named style, or on a
                    // reset StyleInfo when DefaultStyleName is null. Later cells reuse it by name.
                    NamedStyle outNamedStyle = sheet.NamedStyles.Find("ExcelDefaultStyle");
                    if (outNamedStyle == null)
                    {
                        StyleInfo info = null;
                        if (DefaultStyleName != null)
                            info = sheet.NamedStyles.Find(DefaultStyleName);
                        else
                        {
#pragma warning disable 0618 // Suppress warning CS0618 as StyleInfo.Reset is Obsolete
                            info = new StyleInfo();
                            info.Reset();
#pragma warning restore 0618
                        }
                        outNamedStyle = new FarPoint.Win.Spread.NamedStyle("ExcelDefaultStyle", "DataAreaDefault", info);
                        ((NamedStyle)outNamedStyle).Border = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(0));
                        sheet.NamedStyles.Add(((NamedStyle)outNamedStyle));
                    }
                    // StyleStore records only the style name; the style object itself goes out
                    // through formatObj. If neither the row nor the column has its own style,
                    // nothing is recorded and formatObj stays null.
                    excelInfo.StyleStore[row, column] = outNamedStyle.Name;
                    formatObj = outNamedStyle;
                }
            }
            else
            {
                bool bCreateStyle = true;
                string userName = null;
                // pos is an offset from DefaultStyleIndex into NamedStyleNames: one above
                // DefaultStyleIndex gives index 1. An index out of range, or a null name, returns
                // true with no style.
                int index = pos - (DefaultStyleIndex);
                if (index < NamedStyleNames.Count && index > -1)
                    userName = NamedStyleNames[index];
                if (userName == null)
                    return true;

                int tempIndex;
                // When the row has a default style index, the column one is not consulted. A cell
                // whose row or column default already equals pos gets no style of its own.
                if (excelInfo.RowStyleIndexes != null && excelInfo.RowStyleIndexes.TryGetValue(row, out tempIndex))
                {
                    if (tempIndex == pos)
                        bCreateStyle = false;
                }
                else if (excelInfo.ColumnStyleIndexes != null && excelInfo.ColumnStyleIndexes.TryGetValue(column, out tempIndex) && tempIndex == pos)
                    bCreateStyle = false;

                if (bCreateStyle)
                {
                    // The style comes from the control's collection or the active sheet's. The
                    // name is recorded in StyleStore even when Find returns null.
                    if (spreadControl != null)
                    {
                        style = spreadControl.NamedStyles.Find(userName);
                    }
                    else
                    {
                        style = activeSheet.NamedStyles.Find(userName);
                    }
                    excelInfo.StyleStore[row, column] = userName;
                    formatObj = style;
                }
            }
            return true;
        }
        catch (Exception e)
        {
            // Any failure is wrapped in an ExcelException whose message carries the sheet index,
            // row and column, with the original exception as inner exception.
            ExcelException ex = new ExcelException(string.Format(
                SpreadResources.ResourceStrings2.GetString("RalraNo.ExcelSetCellFormatError"), sheetIndex.ToString(), row.ToString(), column.ToString()), e);
            throw ex;
        }
    }

    public void ExcelSetStickyNoteShapeInfo(short sheetIndex, ExcelShape shape, int row, int col)
    {
        // A null shape, or no note at the cell, leaves everything unchanged.
        if (shape == null)
            return;
        SheetView view = null;
        if (spreadControl != null)
        {
            view = spreadControl.Sheets[MapSheetIndex(sheetIndex)];
        }
        else
            view = activeSheet;

        if (view != null)
        {
            CellNote note = view.NotesContainer.FindNoteAt(row, col);
            if (note != null)
            {
                // The factor returned by ResetTemporaryZoomFactor is passed back to
                // ReverTemporaryZoomFactor after the four assignments, so the note's zoom state
                // around them is put back.
                RectangleF bound = GetShapeBounds(view, shape);
                float temporaryZoomFactor = note.ResetTemporaryZoomFactor();
                // Convert.ToInt32 rounds a float to the nearest integer, with ties to even: 140.5
                // gives 140 and 141.5 gives 142.
                note.Top = Convert.ToInt32(bound.Top);
                note.Left = Convert.ToInt32(bound.Left);
                note.Width = Convert.ToInt32(bound.Width);
                note.Height = Convert.ToInt32(bound.Height);
                // Only visible notes anchored to move and size with cells get the hidden-cell
                // correction.
                if (note.Visible && shape.Anchor == AnchorProperties.MOVE_AND_SIZE_WITH_CELLS)
                {
                    OffsetNoteForHiddenCells(note, view, row, col);
                }
                note.ReverTemporaryZoomFactor(temporaryZoomFactor);
            }
        }
    }

    private void OffsetNoteForHiddenCells(CellNote temNote, SheetView view, int row, int col)
    {
        if (temNote != null)
        {
            int currentSize = 0;
            // Runs only when the anchor row itself is hidden. The size of each hidden row before
            // it, but not the row itself, is taken off Top.
            if (!view.GetRowVisible(row))
            {
                for (int i = 0; i < row; i++)
                {
                    // A visible row adds 0. A hidden row adds its model size, or the default size
                    // GetSize(-1) when that model size is 0.
                    currentSize = !view.GetRowVisible(i) ? (currentSize = view.RowAxisModel.GetSize(view.GetModelRowFromViewRow(i))) == 0 ? view.RowAxisModel.GetSize(-1) : currentSize : 0;
                    temNote.Top -= currentSize;
                }
            }

            // Unlike the row loop, this one includes col itself. Example: columns 1 and 3 hidden,
            // anchor column 3, column 1 size 0, default 64 and column 3 size 50: Left drops by 64
            // + 50 = 114.
            if (!view.GetColumnVisible(col))
            {
                for (int i = 0; i <= col; i++)
                {
                    currentSize = !view.GetColumnVisible(i) ? (currentSize = view.ColumnAxisModel.GetSize(view.GetModelColumnFromViewColumn(i))) == 0 ? view.ColumnAxisModel.GetSize(-1) : currentSize : 0;
                    temNote.Left -= currentSize;
                }
            }
        }
    }


    private RectangleF GetShapeBounds(SheetView sheet, FarPoint.Excel.ExcelShape shape)
    {
        // The note rectangle comes from the shape's anchor cells plus fractional offsets into
        // them.
        RectangleF bounds = new RectangleF();

        int currentColumn = 0;
        float currentLeft = 0;
        int colIndex = shape.Left_New;

        // X is the sum of GetColumnWidth for the columns before Left_New, plus LeftOffset times
        // the anchor column's size, capped at that size. Example: widths 60 and 60, anchor size 80
        // and offset 0.25 give 140; an offset of 1.5 is capped to 80, giving 200.
        for (int i = 0; i < colIndex; i++)
        {
            currentLeft += sheet.GetColumnWidth(i);
        }
        currentColumn = sheet.ColumnAxisModel.GetSize(colIndex);
        // tempLeft keeps the anchor column's left edge for the width fallback below.
        float tempLeft = currentLeft;
        currentLeft += Math.Min((float)currentColumn, (float)(currentColumn * shape.LeftOffset));
        bounds.X = currentLeft;

        int currentRow = 0;
        float currentTop = 0;
        int rowIndex = shape.Top_New;
        // Y is built the same way from row heights, Top_New and TopOffset, and tempTop keeps the
        // anchor row's top edge.
        for (int i = 0; i < rowIndex; i++)
        {
            currentTop += sheet.GetRowHeight(i);
        }
        currentRow = sheet.RowAxisModel.GetSize(rowIndex);
        float tempTop = currentTop;
        currentTop += Math.Min((float)currentRow, (float)(currentRow * shape.TopOffset));
        bounds.Y = currentTop;

        int rightIndex = shape.Right_New;
        float right = 0;
        for (int i = 0; i < rightIndex; i++)
        {
            right += sheet.GetColumnWidth(i);
        }

        int rightCol = sheet.ColumnAxisModel.GetSize(rightIndex);

        right += Math.Min((float)rightCol, (float)(rightCol * shape.RightOffset));
        // If the right edge falls left of X, it is rebuilt from tempLeft. It adds the whole left
        // anchor column when the right anchor is a later column, then the widths of the columns
        // between, then RightOffset times the right anchor column's size, with no cap this time.
        if ((right - bounds.Left) < 0)
        {
            right = tempLeft;
            if (colIndex < rightIndex)
                right += currentColumn;

            for (int i = colIndex + 1; i < rightIndex; ++i)
            {
                right += sheet.GetColumnWidth(i);
            }
            right += (float)(sheet.ColumnAxisModel.GetSize(rightIndex) * shape.RightOffset);
        }
        bounds.Width = right - bounds.Left;

        int bottomIndex = shape.Bottom_New;
        float bottom = 0;
        for (int i = 0; i < bottomIndex; i++)
        {
            bottom += sheet.GetRowHeight(i);
        }

        int yRow = sheet.RowAxisModel.GetSize(bottomIndex);

        bottom += Math.Min((float)yRow, (float)(yRow * shape.BottomOffset));
        // If the bottom falls above Y, it is rebuilt from tempTop, adding the whole top anchor row
        // when the bottom anchor is later, then the heights of the rows between.
        if ((bottom - bounds.Top) < 0)
        {
            bottom = tempTop;
            if (rowIndex < bottomIndex)
                bottom += currentRow;
            for (int i = rowIndex + 1; i < bottomIndex; ++i)
            {
                bottom += sheet.GetRowHeight(i);
            }
        }
        bounds.Height = bottom - bounds.Top;

        return bounds;
    }

    public bool ExcelSetCellNote(short sheetIndex, int row, int col, bool bDisplayComment, string commentText)
    {
        // When the workbook being opened is OOXML, the sticky-note style is always applied at once
        // and never deferred.
        bool bSave = FileHandler.OpeningWorkbookType == ExcelWorkbookType.OOXML;

        if (spreadControl != null)
        {
            // row and col arrive as model indexes and are turned into view indexes before the note
            // text and style are set.
            row = spreadControl.Sheets[MapSheetIndex(sheetIndex)].GetViewRowFromModelRow(row);
            col = spreadControl.Sheets[MapSheetIndex(sheetIndex)].GetViewColumnFromModelColumn(col);

            spreadControl.Sheets[MapSheetIndex(sheetIndex)].SetNote(row, col, commentText);

            if (bDisplayComment)
            {
                SheetView view = spreadControl.Sheets[MapSheetIndex(sheetIndex)];
                if (!bSave && view.ExcelData != null)
                {
                    if (view.ExcelData.IsOptimizing || view.ExcelData.FormulaModel != null)
                    {
                        // For sheets whose ExcelData is optimizing or importing formulas, the sticky style
                        // is not applied now. Instead it is queued per sheet in namedRanges, keyed
                        // by the short sheet index.
                        List<CellNoteInfo> delayList = namedRanges[sheetIndex] as List<CellNoteInfo>;
                        if (delayList == null)
                        {
                            delayList = new List<CellNoteInfo>();
                            namedRanges.Add(sheetIndex, delayList);
                        }
                        delayList.Add(new CellNoteInfo(row, col, NoteStyle.StickyNote));
                    }
                    else
                        spreadControl.Sheets[MapSheetIndex(sheetIndex)].Cells[row, col].NoteStyle = NoteStyle.StickyNote;
                }
                else
                    spreadControl.Sheets[MapSheetIndex(sheetIndex)].Cells[row, col].NoteStyle = NoteStyle.StickyNote;
            }
        }
        else
        {
            // Without a spreadControl, the indexes are used as given, deferred notes are stored
            // under key (short)0, and the note text is set after the style.
            if (bDisplayComment)
            {
                if (!bSave && activeSheet.ExcelData != null)
                {
                    if (activeSheet.ExcelData.IsOptimizing || activeSheet.ExcelData.FormulaModel != null)
                    {
                        List<CellNoteInfo> delayList = namedRanges[(short)0] as List<CellNoteInfo>;
                        if (delayList == null)
                        {
                            delayList = new List<CellNoteInfo>();
                            namedRanges.Add((short)0, delayList);
                        }
                        delayList.Add(new CellNoteInfo(row, col, NoteStyle.StickyNote));
                    }
                    else
                        activeSheet.Cells[row, col].NoteStyle = NoteStyle.StickyNote;
                }
                else
                    activeSheet.Cells[row, col].NoteStyle = NoteStyle.StickyNote;
            }
            activeSheet.SetNote(row, col, commentText);
        }

        return true;
    }

    private StyleInfo GetSheetDefaultStyle(SheetView sheet)
    {
        if (styleNameMap == null)
        {
            styleNameMap = new Hashtable();
        }

        // Each sheet's sheet-level style is cached by SheetName in styleNameMap. The first call
        // stores the current (-1, -1) style, and later calls return that stored object even if the
        // sheet's style has changed since. Sheets with the same name share one entry.
        if (styleNameMap.Contains(sheet.SheetName))
        {
            return (StyleInfo)styleNameMap[sheet.SheetName];
        }
        else
        {
            StyleInfo style1 = sheet.StyleModel.GetDirectInfo(-1, -1, null);
            styleNameMap.Add(sheet.SheetName, style1);
            return style1;
        }
    }

    /// <summary>
    /// Accepts the call and does nothing.
    /// </summary>
    public void FlushSheetInfo(short sheetIndex)
    {
    }

    private static Image CreateOpaqueBackgroundImage(SheetView sheetView, ImageFormat format)
    {

        // The result is a 24-bit bitmap of the same size as the background image, so it carries no
        // alpha channel.
        Bitmap bitmap = new Bitmap(sheetView.BackgroundImage.Width, sheetView.BackgroundImage.Height, PixelFormat.Format24bppRgb);
        using (Graphics g = Graphics.FromImage(bitmap))
        {
            Rectangle imageBound = new Rectangle(0, 0, sheetView.BackgroundImage.Width, sheetView.BackgroundImage.Height);
            RalraNo parentForm = sheetView.GetFirstOwnerSpread();

            // Back colours are collected from the owning spread up through its parent controls,
            // stopping after the first fully opaque one (alpha 255).
            List<Color> colors = new List<Color>();
            colors.Add(parentForm.BackColor);
            bool bStop = parentForm.BackColor.A == 255;
            Control c;
            for (c = parentForm.Parent; c != null && bStop == false; c = c.Parent)
            {
                colors.Add(c.BackColor);
                bStop = c.BackColor.A == 255;
            }
            int count = colors.Count;

            Brush brush1;
            // If no colour in the chain is opaque, the window system colour is painted first as a
            // base.
            if (bStop == false)
            {
                brush1 = new SolidBrush(SystemColors.Window);
                g.FillRectangle(brush1, 0, 0, sheetView.BackgroundImage.Width, sheetView.BackgroundImage.Height);
                brush1.Dispose();
            }

            // Colours are painted from the outermost parent inward, so the spread's own colour
            // lies on top; the image is then drawn over them.
            for (int i = count - 1; i >= 0; i--)
            {
                brush1 = new SolidBrush(colors[i]);
                g.FillRectangle(brush1, 0, 0, sheetView.BackgroundImage.Width, sheetView.BackgroundImage.Height);
                brush1.Dispose();
            }
            g.DrawImage(sheetView.BackgroundImage, imageBound);
        }
        // Formats other than BMP are encoded into a MemoryStream and loaded back. The stream stays
        // open, as Image.FromStream requires for as long as the image is used.
        if (format != ImageFormat.Bmp)
        {
            MemoryStream mem = new MemoryStream();
            bitmap.Save(mem, format);
            return Image.FromStream(mem);
        }
        return bitmap;
    }
}
