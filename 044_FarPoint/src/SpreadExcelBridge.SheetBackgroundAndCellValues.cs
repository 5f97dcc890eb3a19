/*
 * Connects Excel read and write callbacks to spread sheet views. It chooses image formats for
 * tiled sheet backgrounds, stores cell values and formulas that come from an Excel reader as text
 * or binary token streams, and applies column info and the default column width. An optimized load
 * runs in a bracket. PerformSheetView caches the sheet's data model, style model and sizes in its
 * ExcelSheetData. ExcelSetCellValue then writes through those cached references. Stop hands the
 * style store back, reloads expressions and applies the note styles and cell ranges queued per
 * sheet. StartImporting and StopImporting save and restore the sheet's Importing flag. Formula
 * parse and format failures become warnings or error values, and other failures are rethrown
 * wrapped.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using FarPoint.CalcEngine;

/// <summary>
/// Reads Microsoft Excel data into the spreadsheet control.
/// </summary>
internal partial class SpreadExcelBridge :
    JalneFenRead,
    JalneFenXml,
    JalneFenBiffRead,
    JalneFenWrite,
    JalneFenBiffWrite,
    IFormattedValueWriter,
    JalneFenBiffRead3,
    JalneFenBiffRead2,
    JalneFenXml2,
    JalneFenWrite2,
    JalneFenRead3,
    JalneFenReadOptimized,
    JalneFenXMlOptimized,
    JalneFenLossless2,
    JalneFenLossless,
    JalneFenXml3,
    ISupportedProduct,
    IProtectionSupport2,
    IProtectionSupport,
    JalneFenBiffWrite3,
    JalneFenBiffWrite2,
    JalneFenBiffWrite4,
    JalneFenBiffWrite5,
    JalneFenBiffWrite6,
    JalneFenXml7,
    JalneFenXml6,
    JalneFenSheetBackgroundSupport,
    IOptimizedExcel,
    ISupportMultiThreading,
    JalneFenXml5,
    IOptimizedExcel3,
    IOptimizedExcel2,
    IOptimizedMemoryExcelExport,
    JalneFenRangeGroupSupport,
    JalneFenBiffRead8,
    FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData,
    IBackwardCompatibility,
    IOptimizedExcel4
{
    #region JalneFenInterface Members

    /// <summary>
    /// Keeps the image's own format only for Emf, Jpeg and Tiff; every other raw format, Bmp and
    /// Gif included, is reported as Png. A null image or a null RawFormat gives null.
    /// </summary>
    static System.Drawing.Imaging.ImageFormat GetImageFormat(System.Drawing.Image image)
    {
        if (image == null || image.RawFormat == null)
        {
            return null;
        }

        if (image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Emf))
        {
            return System.Drawing.Imaging.ImageFormat.Emf;
        }
        if (image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Jpeg))
        {
            return System.Drawing.Imaging.ImageFormat.Jpeg;
        }
        if (image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Tiff))
        {
            return System.Drawing.Imaging.ImageFormat.Tiff;
        }

        return System.Drawing.Imaging.ImageFormat.Png;
    }

    internal static System.Drawing.Image GetImage(SheetView sheetview, out System.Drawing.Imaging.ImageFormat format, bool IsWrite)
    {
        // This default is what the caller receives when no image is produced: Png when writing,
        // Bmp when reading.
        format = IsWrite ? ImageFormat.Png : ImageFormat.Bmp;
        System.Drawing.Image backImage = null;
        // Only a Tile layout background is handled; any other layout, or a missing sheet or image,
        // returns null with the default format.
        if (sheetview != null && sheetview.BackgroundImage != null && sheetview.BackgroundImageLayout == SheetView.ImageLayout.Tile)
        {
            if (IsWrite)
            {
                // This format only lasts until CopyImageWithFormat overwrites it through its out
                // parameter. If the copy throws, the catch below replaces it with Png.
                format = GetBackImageFormat(sheetview.BackgroundImage);
            }
            try
            {
                if (IsWrite)
                {
                    backImage = CopyImageWithFormat(sheetview.BackgroundImage, out format);
                }
                else
                {
                    backImage = RenderBackgroundImage(sheetview, format);
                }
            }
            catch
            {
                // Set format to PNG for a picture converted to BMP
                if (IsWrite)
                {
                    // Only the write path retries, rendering the background again as Png; a second
                    // failure returns null. A failed read render is swallowed, leaving a null
                    // image and the Bmp format.
                    try
                    {
                        format = System.Drawing.Imaging.ImageFormat.Png;
                        backImage = RenderBackgroundImage(sheetview, format);
                    }
                    catch
                    {
                        return null;
                    }
                }
            }
        }
        return backImage;
    }

    /// <summary>
    /// Tests the raw format against nine known formats in order, and anything unmatched falls
    /// through to Wmf. GetImage only calls this with a sheet's non-null BackgroundImage, and
    /// RawFormat is read here without a null check.
    /// </summary>
    internal static System.Drawing.Imaging.ImageFormat GetBackImageFormat(System.Drawing.Image image)
    {
        if (image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Jpeg))
        {
            return System.Drawing.Imaging.ImageFormat.Jpeg;
        }
        else if (image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Bmp))
        {
            return System.Drawing.Imaging.ImageFormat.Bmp;
        }
        else if (image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Png))
        {
            return System.Drawing.Imaging.ImageFormat.Png;
        }
        else if (image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Emf))
        {
            return System.Drawing.Imaging.ImageFormat.Emf;
        }
        else if (image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Exif))
        {
            return System.Drawing.Imaging.ImageFormat.Exif;
        }
        else if (image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Gif))
        {
            return System.Drawing.Imaging.ImageFormat.Gif;
        }
        else if (image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Icon))
        {
            return System.Drawing.Imaging.ImageFormat.Icon;
        }
        else if (image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.MemoryBmp))
        {
            return System.Drawing.Imaging.ImageFormat.MemoryBmp;
        }
        else if (image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Tiff))
        {
            return System.Drawing.Imaging.ImageFormat.Tiff;
        }
        return System.Drawing.Imaging.ImageFormat.Wmf;
    }

    /// <summary>
    /// Whether SaveFlags contains SaveBackgroundImage is passed as a boolean to
    /// GetTiledBackgroundImage. The format returned is whatever the view holds in exportImageFormat
    /// once that call returns.
    /// </summary>
    Image JalneFenSheetBackgroundSupport.ExcelGetSheetBackground(short sheetIndex, out ImageFormat format)
    {
        SheetView view = GetSheet(sheetIndex);

        Image image = view.GetTiledBackgroundImage(((SaveFlags & ExcelSaveFlags.SaveBackgroundImage) == ExcelSaveFlags.SaveBackgroundImage));

        format = view.exportImageFormat;

        return image;
    }

    void JalneFenSheetBackgroundSupport.ExcelSetSheetBackground(short sheetIndex, Image backImage)
    {
        // In a single-workbook open with an active sheet index set (not -1), only that sheet takes
        // a background and every other index is ignored. Multiple-workbook opens apply to any
        // sheet.
        bool multiWorkbook = FileHandler.OpeningWorkbookType == ExcelWorkbookType.Multiple;
        if (!multiWorkbook && activeSheetIndex != -1 && activeSheetIndex != sheetIndex)
        {
            return;
        }

        SheetView sheetView = GetSheet(sheetIndex);

        // An index with no sheet is skipped silently.
        if (sheetView != null)
            sheetView.m_ax(backImage);
    }

    /// <summary>
    /// Returns the sheet view typed as object, or whatever GetSheet yields for an unknown index.
    /// </summary>
    object IOptimizedExcel.GetSheetView(short sheetIndex)
    {
        return GetSheet(sheetIndex);
    }

    void IOptimizedExcel.PerformSheetView(short sheetIndex)
    {
        // Uses the same active-sheet filter as ExcelSetSheetBackground, so in a single-workbook
        // open only the active sheet gets its models cached.
        bool multiWorkbook = FileHandler.OpeningWorkbookType == ExcelWorkbookType.Multiple;
        if (!multiWorkbook && activeSheetIndex > -1 && sheetIndex != activeSheetIndex)
        {
            return;
        }

        SheetView sheetView = GetSheet(sheetIndex);

        if (sheetView != null)
        {
            ExcelSheetData oed = sheetView.ExcelData;

            int col;
            int row;

            // A second call for the same sheet finds _c set and grows the sizes to the larger of
            // the stored and current counts. For example, 100 stored rows against a 50-row sheet
            // keeps row at 100.
            if (oed._c != null)
            {
                col = Math.Max(oed._f, sheetView.ColumnCount);
                row = Math.Max(oed._e, sheetView.RowCount);

                if (multiWorkbook)
                {
                    oed._l.p_c = row;
                    oed._l.m_j(col);
                }
            }
            else
            {
                // The first call stores the sheet's data model. The cast requires a
                // DefaultSheetDataModel and throws InvalidCastException for any other model type.
                oed._c = (DefaultSheetDataModel)sheetView.DataModel;
                col = sheetView.ColumnCount;
                row = sheetView.RowCount;

                if (multiWorkbook)
                {
                    oed._l = new aiy(row, col);
                }
            }

            // The style side follows the same pattern: a repeat call resizes the existing aiy in
            // _k to the current row and column counts.
            if (oed._j != null)
            {
                oed._k.p_c = row;
                oed._k.m_j(col);
            }
            else
            {
                // The style model and a fresh aiy sized row by col are kept until Stop hands the
                // aiy back. In single-workbook opens, a WorksheetDataModel also has its _worksheet
                // kept in _d, and ExcelSetCellValue then routes values through ImportValue on it
                // instead of SetValue on the data model.
                oed._j = (DefaultSheetStyleModel)sheetView.StyleModel;
                oed._k = new aiy(row, col);
                if (!multiWorkbook)
                {
                    oed._k.m_k();
                    if (oed._c is WorksheetDataModel)
                    {
                        oed._d = ((WorksheetDataModel)oed._c)._worksheet;
                    }
                }
            }

            // The stored sizes are updated so a later call compares against them; Stop resets _b
            // to false.
            oed._b = true;
            oed._e = row;
            oed._f = col;
        }
    }

    void IOptimizedExcel.Stop(short sheetIndex)
    {
        // Same active-sheet filter as PerformSheetView, so Stop only undoes what that method set
        // up.
        bool multiWorkbook = FileHandler.OpeningWorkbookType == ExcelWorkbookType.Multiple;
        if (!multiWorkbook && activeSheetIndex > -1 && sheetIndex != activeSheetIndex)
        {
            return;
        }

        SheetView targetSheetView;

        // An index of -1 means all sheets. With a spread control, Stop recurses once per sheet
        // index and each call applies the filter above. Without a control, it works on the single
        // sheetView field, and a missing field ends the call.
        if (sheetIndex == -1)
        {
            if (spreadControl != null)
            {
                for (short sheetCount = 0, count = (short)spreadControl.Sheets.Count; sheetCount < count; sheetCount++)
                {
                    ((IOptimizedExcel)this).Stop(sheetCount);
                }
                return;
            }
            else if (sheetView != null)
            {
                targetSheetView = sheetView;
            }
            else
            {
                return;
            }
        }
        else
        {
            targetSheetView = GetSheet(sheetIndex);
        }
        ExcelSheetData oed = targetSheetView.ExcelData;

        if (oed == null)
            return;

        // Returns without restoring anything when the data model or style model reference is
        // missing.
        if (oed._c == null || oed._j == null)
            return;

        // Single-workbook opens drop the worksheet and data-model references and call m_l on the
        // aiy. Multiple-workbook opens keep _c and _d so a later PerformSheetView for the sheet
        // can reuse them.
        if (!multiWorkbook)
        {
            oed._d = null;
        }

        if (!multiWorkbook)
        {
            oed._c = null;
        }

        if (!multiWorkbook)
        {
            oed._k.m_l();
        }
        // The aiy must be handed to the style model before _k is cleared on the next line,
        // otherwise the style store built during the load would be lost.
        oed._j.SetInnerDataStore(oed._k);

        oed._j = null;
        oed._k = null;

        oed._b = false;

        // Runs only after the style model has its store back and the cached references are
        // cleared.
        targetSheetView.LoadExpressionECF();

        // sheetCache is keyed by sheet index and holds NoteEntry lists queued during the load.
        // Each note style is applied to its cell, and the entry is removed so a repeat Stop does
        // not apply it twice.
        List<NoteEntry> noteStyles = sheetCache[sheetIndex] as List<NoteEntry>;
        if (noteStyles != null && noteStyles.Count > 0)
        {
            foreach (NoteEntry noteStyle in noteStyles)
            {
                targetSheetView.Cells[noteStyle.Row, noteStyle.Column].NoteStyle = noteStyle.NoteStyle;
            }
            sheetCache.Remove(sheetIndex);
        }

        // The key into cellRangesBySheet is the sheet index when a spread control exists and 0
        // otherwise. In the second case the writer's defaultSheet is pointed at the single
        // sheetView first.
        short sheet = 0;
        if (spreadControl != null)
        {
            sheet = sheetIndex;
        }
        else
        {
            this.SheetWriter.defaultSheet = sheetView;
        }

        List<CellRange> romanges = this.SheetWriter.cellRangesBySheet[sheet] as List<CellRange>;
        if (romanges != null && romanges.Count > 0)
        {
            foreach (CellRange range in romanges)
            {
                // Ranges store a start and a count, and the expansion takes inclusive ends. For
                // example, Row 2 with RowCount 3 covers rows 2 through 4. Bit 8192 of openFlags is
                // passed as a flag. columnIndexes and deferredIndexes are refreshed from the
                // writer after each range.
                SheetWriter.ExpandRangeAndBorders(sheet, range.Row, range.Row + range.RowCount - 1, range.Column, range.Column + range.ColumnCount - 1, spreadControl, (((int)openFlags & 8192) == 8192), multiWorkbook);
                this.columnIndexes = SheetWriter.maxRowsPerSheet;
                this.deferredIndexes = SheetWriter.maxColumnsPerSheet;
            }
            // Removing the entry keeps a later Stop for the same sheet from expanding the ranges
            // again.
            this.SheetWriter.cellRangesBySheet.Remove(sheet);
        }
    }

    void IOptimizedExcel.StartImporting(short sheetIndex)
    {
        SheetView sheetView = GetSheet(sheetIndex);
        // SheetView converts to IImportState, so importAccess is null only when GetSheet returns
        // null, and the check also guards sheetView.
        IImportState importAccess = sheetView;
        if (importAccess != null)
        {
            ExcelSheetData oed = sheetView.ExcelData;
            // The previous Importing value is saved in _g so StopImporting can restore it. Calls
            // must pair, because a second StartImporting before StopImporting would overwrite the
            // saved value with true.
            oed._g = importAccess.Importing;
            importAccess.Importing = true;
        }
    }

    void IOptimizedExcel.StopImporting(short sheetIndex)
    {
        SheetView sheetView = GetSheet(sheetIndex);
        IImportState importAccess = sheetView;
        if (importAccess != null)
        {
            ExcelSheetData oed = sheetView.ExcelData;
            // Restores the value saved by StartImporting; calling this without a prior
            // StartImporting writes whatever _g holds.
            importAccess.Importing = oed._g;
        }
    }

    public bool ExcelSetCellValueAndFormula(short sheetIndex, int row, int col, object objValue, object styleID, System.IO.BinaryReader reader, System.IO.BinaryReader reader1, int dataLen1, int dataLen2)
    {
        SheetView sheetView = GetSheet(sheetIndex);
        bool isset = false;
        // The order depends on the model. A worksheet data model gets the formula first and then
        // the value; any other model gets the value first and then the formula. A null value skips
        // the value step in either order. Because the binary formula setter either returns true or
        // throws, the result is true whenever this method returns.
        if (sheetView.IsWorksheetDataModel)
        {
            isset |= this.ExcelSetCellFormula(sheetIndex, row, col, reader, reader1, dataLen1, dataLen2);
            if (objValue != null)
            {
                isset |= this.ExcelSetCellValue(sheetView, row, col, objValue, styleID);
            }
        }
        else
        {
            if (objValue != null)
            {
                isset |= this.ExcelSetCellValue(sheetView, row, col, objValue, styleID);
            }
            isset |= this.ExcelSetCellFormula(sheetIndex, row, col, reader, reader1, dataLen1, dataLen2);
        }

        return isset;
    }

    public bool ExcelSetCellValue(short sheetIndex, int row, int col, object objValue)
    {
        // Passes a null style, so the cell type comes from the composite cell type at row and col.
        return this.ExcelSetCellValue(sheetIndex, row, col, objValue, null);
    }

    public bool ExcelSetCellValue(short sheetIndex, int row, int col, object objValue, object styleID)
    {
        SheetView sheetView = GetSheet(sheetIndex);
        object notUse;
        // Passes no old style and a true isUsexlValue, and discards the returned value.
        return this.ExcelSetCellValue(sheetView, row, col, objValue, styleID, null, true, out notUse);
    }

    public bool ExcelSetCellValue(object obj, int row, int col, object objValue, object styleID)
    {
        object notUse;
        // Takes the sheet view as object; the cast in the main overload requires a SheetView.
        return this.ExcelSetCellValue(obj, row, col, objValue, styleID, null, true, out notUse);
    }

    public bool ExcelSetCellValue(object obj, int row, int col, object objValue, object styleID, object oldStyle, bool isUsexlValue, out object newValue)
    {
        // Converts an incoming Excel value to the type the cell's format implies, then stores it.
        // In multiple-workbook opens the value is only returned through newValue and nothing is
        // stored.
        SheetView sheetView = (SheetView)obj;
        ExcelSheetData oed = sheetView.ExcelData;
        var sheetModel = sheetView.StyleModel as WorksheetStyleModel;
        newValue = null;

        bool multiWorkbook = FileHandler.OpeningWorkbookType == ExcelWorkbookType.Multiple;
        // In multiple-workbook opens isUsexlValue decides whether conversion is tried. Otherwise
        // conversion is tried only for double, int, short, float and long values. Only a double is
        // actually converted below.
        bool convertToDoubleFromNumeric = multiWorkbook ? isUsexlValue : ((objValue != null) && ((objValue is double) || (objValue is int) || (objValue is short) || (objValue is float) || (objValue is long)));
        // Returns false without storing anything when the style model is not a
        // WorksheetStyleModel.
        if (sheetModel == null)
        {
            return false;
        }
        if (convertToDoubleFromNumeric)
        {
            GeneralCellType cellType;
            // The cell type comes from the composite of styleID, oldStyle and col in
            // multiple-workbook opens. Otherwise it comes from the StyleInfo's own cell type (the
            // cast requires a StyleInfo), falling back to the composite cell type at row and col.
            // Types other than GeneralCellType leave the value unchanged.
            if (multiWorkbook)
            {
                cellType = sheetModel.GetCompositeCellType(styleID, oldStyle, col) as GeneralCellType;
            }
            else if (styleID != null)
            {
                ICellType celltype = ((StyleInfo)styleID).CellType;
                if (celltype != null)
                {
                    cellType = celltype as GeneralCellType;
                }
                else
                {
                    cellType = sheetModel.GetCompositeCellType(row, col, true) as GeneralCellType;
                }
            }
            else
            {
                cellType = sheetModel.GetCompositeCellType(row, col, true) as GeneralCellType;
            }

            if (cellType != null)
            {
                string fs = cellType.FormatString;
                if (!string.IsNullOrEmpty(fs))
                {
                    // Only a double is converted; ints, shorts, floats and longs pass through
                    // unchanged.
                    if (objValue is double)
                    {
                        double d = (double)objValue;
                        // A "C" format string (compared case-insensitively) with a NumberFormat
                        // turns the double into a decimal. For example, 12.5 becomes 12.5m. Values
                        // outside the decimal range stay as doubles because the conversion would
                        // overflow.
                        if (cellType.NumberFormat != null && fs.ToUpper(CultureInfo.InvariantCulture) == "C")
                        {
                            double dmax = 7.9228162514264338E+28;    //maximum value of decimal
                            double dmin = -7.9228162514264338E+28; //minimum value of decimal
                            if (d >= dmin && d <= dmax)
                            {
                                decimal decimalvalue = System.Convert.ToDecimal(d, CultureInfo.InvariantCulture);

                                objValue = decimalvalue;
                            }
                        }
                        else if ((cellType.DateTimeFormat != null
                                        && fs != null
                                        && fs.Length == 1
                                        && -1 != dateFormatChars.IndexOf(fs))
                            || (cellType.IsDateFormat && fs != null && fs.Length > 0))
                        {
                            // A serial that FromOADate rejects throws, and the empty catch keeps
                            // the original double.
                            try
                            {
                                DateTime dt = DateTime.FromOADate(d);
                                // dates before March 1900 are shifted by one day
                                if (!isFinished)
                                {
                                    // Unless isFinished is set, dates before 1 March 1900 move
                                    // forward a day. For example, serial 1 gives 31 December 1899
                                    // and becomes 1 January 1900.
                                    if (dt.Year < 1900 || (dt.Year == 1900 && dt.Month < 3))
                                    {
                                        dt = dt.AddDays(1);
                                    }
                                }
                                objValue = dt;
                            }
                            catch
                            {
                            }
                        }
                        else if (fs == "t" && cellType.DateTimeFormat == null && cellType.NumberFormat == null)
                        {
                            // A "t" format with neither a date-time nor a number format turns the
                            // serial into a TimeSpan measured from 31 December 1899. For example,
                            // 1.5 gives 31 December 1899 at noon, which is shifted to 1 January
                            // 1900 at noon, a span of one day and twelve hours. With isFinished
                            // set it is twelve hours.
                            DateTime baseTime = new DateTime(1899, 12, 31);
                            DateTime dt = DateTime.FromOADate(d);
                            if (!isFinished)
                            {
                                if (dt.Year < 1900 || (dt.Year == 1900 && dt.Month < 3))
                                {
                                    dt = dt.AddDays(1);
                                }
                            }
                            objValue = new TimeSpan(dt.Ticks - baseTime.Ticks);
                        }
                    }
                }
            }
        }

        // Values go through the cached worksheet in _d when PerformSheetView set one, with a
        // CalcError unwrapped to its Error value. Otherwise they go through the cached data model
        // in _c.
        if (multiWorkbook)
        {
            newValue = objValue;
        }
        else
        {
            if (oed._d != null)
            {
                CalcError err = objValue as CalcError;
                if (err != null)
                {
                    oed._d.ImportValue(row, col, err.Error);
                }
                else
                {
                    oed._d.ImportValue(row, col, objValue);
                }
            }
            else
            {
                oed._c.SetValue(row, col, objValue);
            }
        }
        return true;
    }

    /// <summary>
    /// Returns false when s cannot be a name. That covers null or empty text, "c" or "r", a first
    /// character that is not a letter or underscore, or any character other than a letter, digit,
    /// '_', '.', '\' or '?'. It also returns false when s parses as a cell reference inside the row
    /// and column limits. strictCheck picks MaxRows and MaxColumns as limits, otherwise
    /// ExcelMaxRows and ExcelMaxColumns.
    /// </summary>
    public static bool TestFormula(string s, bool strictCheck)
    {
        if (string.IsNullOrEmpty(s))
            return false;
        if (s.ToLower() == "c" || s.ToLower() == "r")
            return false;
        char ch = s[0];
        if (!Char.IsLetter(ch) && ch != '_')
            return false;
        int len = s.Length;
        int idxl = -1, idxd = -1;
        bool digflag = false;
        for (int i = 0; i < len; i++)
        {
            char cur = s[i];
            if (Char.IsLetter(cur))
            {
                // idxl ends as the index of the last letter and idxd as the index of the first
                // digit. A letters-then-digits string such as "B4" has idxl 0 and idxd 1.
                idxl = i;
            }
            else if (Char.IsDigit(cur))
            {
                if (!digflag)
                {
                    idxd = i;
                    digflag = true;
                }
            }
            else if (cur != '_' && cur != '.' && cur != '\\' && cur != '?')
            {
                return false;
            }
        }
        // Text containing an underscore skips both reference checks and is accepted.
        if (!s.Contains("_"))
        {
            Parser parser = new Parser();
            int maxRow = 0, maxCol = 0;
            if (strictCheck)
            {
                maxRow = MaxRows;
                maxCol = MaxColumns;
            }
            else
            {
                maxRow = ExcelMaxRows;
                maxCol = ExcelMaxColumns;
            }

            Expression exp = null;
            // Because idxl is the last letter and idxd the first digit, "B4" passes this test,
            // while "R1C1" does not (idxl 2, idxd 1) and goes on to the R1C1 check below.
            if (idxl < idxd) // a1, b4 ...
            {
                try
                {
                    exp = parser.Parse(s, 0, 0, false, null, null, null);
                    if (exp is CellExpression)
                    {
                        CellExpression ocell = (CellExpression)exp;
                        if (ocell.Row < maxRow && ocell.Column < maxCol)
                        {
                            return false; // in target excel file region,return false, for r123, "r" is row function,not means R1C1 style
                        }
                    }
                }
                catch { }
            }

            // Parse errors in either check are swallowed and fall through to true.
            if (Char.ToLower(ch) == 'r' && Char.IsDigit(s[s.Length - 1])) // r1c34
            {
                try
                {
                    exp = parser.Parse(s, 0, 0, true, null, null, null);
                    if (exp is CellExpression)
                    {
                        CellExpression ocell = (CellExpression)exp;
                        if (ocell.Row < maxRow && ocell.Column < maxCol)
                        {
                            return false; // in target excel file region,return false, for r123, "r" is row function,not means R1C1 style
                        }
                    }
                }
                catch { }
            }
        }
        return true;
    }

    /// <summary>
    /// Strips the six-character "_xlnm." prefix from name expressions, so "_xlnm.Print_Area"
    /// becomes "Print_Area", and recurses into argument lists. A new expression is built only when
    /// something changed, so an unchanged tree comes back as the same reference.
    /// ExcelSetCellFormula relies on that reference comparison.
    /// </summary>
    Expression CorrectFunctionName(Expression expression)
    {
        NameExpression ne = expression as NameExpression;
        if (ne != null)
        {
            string name = ne.Name;
            if (name != null && name.StartsWith("_xlnm.", StringComparison.Ordinal))
            {
                return new NameExpression(name.Substring(6));
            }
        }
        else
        {
            IArgumentExpressionSupport args = expression as IArgumentExpressionSupport;
            if (args != null)
            {
                List<Expression> list = new List<Expression>();
                bool changed = false;
                foreach (Expression subexp in args.Arguments)
                {
                    Expression subCorrectedExp = CorrectFunctionName(subexp);
                    if (subCorrectedExp != subexp)
                    {
                        changed = true;
                    }
                    list.Add(subCorrectedExp);
                }
                if (changed)
                {
                    return args.ReplaceArguments(list.ToArray());
                }
            }
        }
        return expression;
    }

    public bool ExcelSetCellFormula(short sheetIndex, int row, int col, string formula)
    {
        object notUse1;
        object notUse2;
        // Not an array formula, with dimension 0, and both outputs are discarded.
        return this.ExcelSetCellFormula(sheetIndex, row, col, formula, false, 0, out notUse1, out notUse2);
    }

    public bool ExcelSetCellFormula(short sheetIndex, int row, int col, string formula, bool formulaArray, uint dimension, out object newNameExpression, out object value)
    {
        SheetView sheetView = GetSheet(sheetIndex);
        newNameExpression = null;
        value = null;
        ExcelSheetData oed = sheetView.ExcelData;

        // An empty formula is processed only for an array formula. Otherwise the cell gets
        // CalcError.Value through the value output.
        bool formulaIsNullOrEmpty = (null == formula || formula.Length <= 0);
        if (!formulaIsNullOrEmpty || formulaArray)
        {
            try
            {
                if (!formulaIsNullOrEmpty)
                {
                    formula = this.Helper.GetCorrectFormula(formula);
                }

                IExpressionSupport2 expressionSupport2 = sheetView.DataModel as IExpressionSupport2;
                IFormulaParser iim = sheetView.DataModel as IFormulaParser;
                // Models that parse formulas themselves, preferring IFormulaParser, do not store
                // anything here. The parsed expression goes back through newNameExpression, and
                // for an empty array formula the boxed dimension is returned instead.
                if (expressionSupport2 != null || iim != null)
                {
                    Expression exp;
                    if (iim != null && !formulaIsNullOrEmpty)
                    {
                        exp = iim.ParseFormula(row, col, formula); // faster than inner process.
                    }
                    else if (!formulaIsNullOrEmpty)
                    {
                        exp = expressionSupport2.ParseFormula(row, col, formula);
                    }
                    else
                    {
                        exp = null;
                        newNameExpression = (object)dimension;
                    }
                    if (exp != null)
                    {
                        newNameExpression = exp;
                    }
                }
                else
                {
                    // Other models get the formula set directly on the sheet with Importing forced
                    // true. The finally block restores Importing even when SetFormula throws.
                    IImportState iim2 = sheetView.DataModel as IImportState;
                    bool temp = false;
                    if (iim2 != null)
                    {
                        temp = iim2.Importing;
                        iim2.Importing = true;
                    }
                    try
                    {
                        sheetView.SetFormula(row, col, formula);
                        Expression exp = sheetView.GetExpression(row, col);
                        Expression correctedExp = CorrectFunctionName(exp);
                        // newNameExpression is set only when CorrectFunctionName removed an
                        // "_xlnm." prefix somewhere in the tree.
                        if (correctedExp != exp)
                        {
                            newNameExpression = correctedExp;
                        }
                    }
                    finally
                    {
                        if (iim2 != null)
                        {
                            iim2.Importing = temp;
                        }
                    }
                }
            }
            catch (ParseException)
            {
                // A parse failure is reported as a warning and the caller receives a #REF! error
                // expression. A format failure below gives #VALUE!, and any other exception is
                // rethrown as an ApplicationException.
                this.warnings.AddWarning(
                    resourceManager.GetString("errExcelFormulaEvaluationError"),
                    ExcelWarningCode.Error_Formula, formula);
                newNameExpression = new ErrorExpression(CalcError.Reference);
            }
            catch (FormatException)
            {
                this.warnings.AddWarning(
                    resourceManager.GetString("errExcelFormulaEvaluationError"),
                    ExcelWarningCode.Error_Formula, formula);
                newNameExpression = new ErrorExpression(CalcError.Value);
            }
            catch (Exception ex)
            {
                ApplicationException appex = new ApplicationException(SpreadResources.Strings.GetString("RalraNo.SetCellFormulaError"), ex);
                throw (appex);
            }
        }
        else
        {
            value = CalcError.Value;
        }
        return true;
    }

    /// <summary>
    /// Decodes a binary token stream into objs, which is cleared first and stays empty for null
    /// bytes. A name gives one string. A reference gives the sheet, a CellRange and two flags: the
    /// third item is true for a reference on this sheet and the fourth is true for a multi-cell
    /// range. Anything else gives a #REF! error expression.
    /// </summary>
    void ParserInt(SheetView sheetView, int read, byte[] bytes, List<object> objs)
    {
        CalcError tempCalcError = null;
        bool bShR1c1 = false;
        ExcelWarningList temporalWarningList = null;
        FormulaParser2 InputRangeInfo = null;
        BinaryReader Breader = null;

        objs.Clear();
        if (bytes != null)
        {
            Breader = new BinaryReader(new MemoryStream(bytes));
            try
            {
                // The parser receives true when the sheet is not in R1C1 style. read goes in the
                // position that ExcelSetCellFormula fills with the sheet index, at row 0 and
                // column 0.
                bShR1c1 = sheetView.ReferenceStyle != ReferenceStyle.R1C1;
                InputRangeInfo = new FormulaParser2(Breader, null, read, 0, 0, bShR1c1);
                InputRangeInfo.ExternalNames = namedRangeList;
                Expression expression = InputRangeInfo.ParseExpression(externNames2, customNameList, formulaContext, rangeNames, true, ref tempCalcError, cellValues);
                temporalWarningList = InputRangeInfo.Warnings;
                if (temporalWarningList != null)
                {
                    this.warnings.AddWarnings(temporalWarningList);
                }
                if (expression is NameExpression)
                {
                    objs.Add(((NameExpression)expression).Name);
                }
                else if (expression is ExternalRangeExpression)
                {
                    ExternalRangeExpression extRange = (ExternalRangeExpression)expression;
                    RalraNo fp = sheetView.GetFirstOwner();
                    // An external reference switches to the named sheet when the owner exists and
                    // Sheets.m_a accepts the source name; otherwise the current sheet is kept.
                    if (fp != null && extRange.Source is INameSupport)
                    {
                        if (spreadControl.Sheets.m_a(((INameSupport)extRange.Source).Name))
                        {
                            sheetView = spreadControl.Sheets[((INameSupport)extRange.Source).Name];
                        }
                    }
                    objs.Add(sheetView);
                    objs.Add(new CellRange(extRange.Row, extRange.Column, extRange.RowCount, extRange.ColumnCount));
                    objs.Add(false);
                    objs.Add(true);
                }
                else if (expression is CellExpression)
                {
                    CellExpression cell = (CellExpression)expression;
                    objs.Add(sheetView);
                    objs.Add(new CellRange(cell.Row, cell.Column, 1, 1));
                    objs.Add(true);
                    objs.Add(false);
                }
                else if (expression is ExternalCellExpression)
                {
                    ExternalCellExpression extCell = (ExternalCellExpression)expression;
                    RalraNo fp = sheetView.GetFirstOwner();
                    if (fp != null && extCell.Source is INameSupport)
                    {
                        if (spreadControl.Sheets.m_a(((INameSupport)extCell.Source).Name))
                        {
                            sheetView = spreadControl.Sheets[((INameSupport)extCell.Source).Name];
                        }
                    }
                    objs.Add(sheetView);
                    objs.Add(new CellRange(extCell.Row, extCell.Column, 1, 1));
                    objs.Add(false);
                    objs.Add(false);
                }
                else if (expression is RangeExpression)
                {
                    RangeExpression range = (RangeExpression)expression;
                    objs.Add(sheetView);
                    objs.Add(new CellRange(range.Row, range.Column, range.RowCount, range.ColumnCount));
                    objs.Add(true);
                    objs.Add(true);
                }
                else
                {
                    objs.Add(new ErrorExpression(CalcError.Reference));
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one from the parser, is rethrown wrapped in an
                // ExcelException.
                ExcelException ee = new ExcelException(SpreadResources.Strings.GetString("RalraNo.ExcelSetFormulaError"), ex);
                throw (ee);
            }
        }
    }

    public bool ExcelSetCellFormula(short sheetIndex, int row, int col, BinaryReader reader, BinaryReader reader1, int dataLen1, int dataLen2)
    {
        CalcError value = null;
        ExcelWarningList temporalWarningList = null;

        bool bShR1c1 = false;
        FormulaParser2 inputRangeInfo;

        SheetView sheetView = null;
        sheetView = GetSheet(sheetIndex);
        ExcelSheetData oed = sheetView.ExcelData;

        try
        {
            bShR1c1 = sheetView.ReferenceStyle != ReferenceStyle.R1C1;
            // The parser reads both readers at this cell's position, and the boolean passed to
            // ParseExpression is true only when dataLen1 is -2.
            inputRangeInfo = new FormulaParser2(reader, reader1, (int)sheetIndex, row, col, bShR1c1);
            inputRangeInfo.ExternalNames = namedRangeList;
            Expression expression = inputRangeInfo.ParseExpression(externNames2, customNameList, formulaContext, rangeNames, (dataLen1 == -2), ref value, cellValues);
            temporalWarningList = inputRangeInfo.Warnings;
            if (expression != null)
            {
                try
                {
                    if (expression is ExternalNameExpression)
                    {
                        ExternalNameExpression externalName = (ExternalNameExpression)expression;
                        if (externalName.Source is int)
                        {
                            // An external name whose source is a sheet number is rebuilt to point
                            // at that sheet's data model. The number is parsed back from its text.
                            expression = new ExternalNameExpression(GetSheet(Int16.Parse(externalName.Source.ToString())).DataModel, externalName.Name);
                        }
                    }

                    // Models without IExpressionSupport leave the cell untouched, though parser
                    // warnings are still added in the finally block below.
                    IExpressionSupport expressionSupport = sheetView.DataModel as IExpressionSupport;
                    if (expressionSupport != null)
                    {
                        IImportState iim = sheetView.DataModel as IImportState;
                        bool temp = false;
                        if (iim != null)
                        {
                            temp = iim.Importing;
                            iim.Importing = true;
                        }
                        GrapeCity.CalcEngine.FormulaEngine formulaEngine = null;
                        try
                        {
                            // Sheets that support Excel save parse under the invariant culture on
                            // the workbook's formula engine. The finally block restores the
                            // engine's default culture after the expression is set, even when
                            // setting it throws.
                            if (sheetView.SupportsExcelSave(saveFlags))
                            {
                                formulaEngine = ((GrapeCity.Spreadsheet.WorkbookBase)sheetView.Worksheet.p_f).FormulaEngine;
                                formulaEngine.SetExplicitCulture(CultureInfo.InvariantCulture);
                            }
                            WorksheetDataModel wdm = sheetView.DataModel as WorksheetDataModel;
                            if (wdm != null)
                            {
                                // The reference-style flag is inverted here, so a
                                // WorksheetDataModel receives true when the sheet uses R1C1.
                                wdm.SetExpression(row, col, expression, !bShR1c1, false);
                            }
                            else
                            {
                                expressionSupport.SetExpression(row, col, expression);
                            }
                        }
                        finally
                        {
                            if (iim != null)
                                iim.Importing = temp;
                            if (sheetView.SupportsExcelSave(saveFlags) && formulaEngine != null)
                            {
                                formulaEngine.RestoreDefaultCulture();
                            }
                        }
                    }
                }
                catch (ParseException)
                {
                    // A parse failure leaves the cell without a formula and only records a
                    // warning. A format failure also writes the #VALUE! text as the cell's
                    // formula.
                    this.warnings.AddWarning(
                        resourceManager.GetString("errExcelFormulaEvaluationError"),
                        ExcelWarningCode.Error_Formula, null);
                }
                catch (FormatException)
                {
                    this.warnings.AddWarning(
                        resourceManager.GetString("errExcelFormulaEvaluationError"),
                        ExcelWarningCode.Error_Formula, null);
                    sheetView.SetFormula(row, col, CalcError.Value.ToString());
                }
                catch (Exception ex)
                {
                    // The wrapped exception is caught by the outer handler and wrapped again in an
                    // ExcelException naming the sheet, row and column.
                    ApplicationException appex = new ApplicationException(SpreadResources.Strings.GetString("RalraNo.SetCellFormulaError"), ex);
                    throw (appex);
                }
                finally
                {
                    if (temporalWarningList != null)
                    {
                        this.warnings.AddWarnings(temporalWarningList);
                    }
                }
            }
            else if (value != null)
            {
                // When parsing yields no expression but reports an error value, that error is
                // stored as the cell's value. When neither is present the cell is left untouched.
                sheetView.SetValue(row, col, value);
                if (inputRangeInfo.Warnings != null)
                {
                    this.warnings.AddWarnings(inputRangeInfo.Warnings);
                }
            }
        }
        catch (Exception ex)
        {
            ExcelException ee = new ExcelException(String.Format(SpreadResources.Strings.GetString("RalraNo.ExcelSetCellFormatError"), sheetIndex.ToString(), row.ToString(), col.ToString()), ex);
            throw (ee);
        }
        return true;
    }
    #endregion

    #region 	excel column info

    /// <summary>
    /// With readAfterBiff set, the column record is only queued in pendingItems as a FormatEntry
    /// and nothing is applied now. Otherwise the style, visibility, width, outline level and
    /// collapse state are applied to each column in the range.
    /// </summary>
    public bool ExcelSetColInfo(short sheetIndex, short firstcol, short lastcol, short xf, int width, bool userDefined, byte level, bool collapsed, bool readAfterBiff)
    {
        SheetView sheetView = GetSheet(sheetIndex);

        if (readAfterBiff)
        {
            FormatEntry col = new FormatEntry(firstcol, lastcol, xf, width, userDefined, level, collapsed);
            this.pendingItems.Add(col);
        }
        else
        {
            NamedStyle pNamedStyle = null;

            int lastColNo = 0;
            // The range is clamped to the model's columns. For example, a 10-column sheet with
            // lastcol 255 stops at column 9. The outline groups below still use the unclamped
            // lastcol.
            lastColNo = Math.Min(sheetView.DataModel.ColumnCount - 1, (int)lastcol);
            if (xf != -1)
            {
                // Style indexes are offset by ErrorRuleCode. An xf below that offset finds no
                // style, so the loop applies a null style. The lookup uses the control's named
                // styles or, with no control, the single sheetView's.
                int styleXFFormat = xf - ErrorRuleCode;
                if (styleXFFormat > -1)
                {
                    if (spreadControl != null)
                    {
                        pNamedStyle = spreadControl.NamedStyles.Find(generatedStyleNames[styleXFFormat]);
                    }
                    else
                    {
                        pNamedStyle = this.sheetView.NamedStyles.Find(generatedStyleNames[styleXFFormat]);
                    }
                }
            }

            for (short col = firstcol; col <= (short)lastColNo; col++)
            {
                // The column-wide style (row -1) is skipped only when xf equals ErrorRuleCode or
                // -1.
                if (xf != ErrorRuleCode && xf != -1)
                {
                    sheetView.StyleModel.SetDirectInfo(-1, col, pNamedStyle);
                }
                // When userDefined is true, a column with an outline level gets Expands called
                // with false, and a column without a level is hidden.
                if (userDefined)
                {
                    if (level > 0)
                    {
                        sheetView.RangeGroupModel.Expands(col, false, false);
                    }
                    else
                    {
                        sheetView.ColumnAxisModel.SetVisible(col, false);
                    }
                }
                // A non-zero width is stored one unit larger, so 64 becomes 65; zero stays zero.
                if (width != 0)
                {
                    sheetView.SetColumnWidth(col, (width) + 1);
                }
                else
                {
                    sheetView.SetColumnWidth(col, 0);
                }
            }

            if (level > 0)
            {
                // One range group over the whole column span is added per outline level. For
                // example, level 2 with columns 2 to 4 adds two groups of three columns each.
                for (int i = 0; i < level; i++)
                {
                    ((IRangeGroupSupport)sheetView).AddRangeGroup(firstcol, lastcol - firstcol + 1, false);
                }
            }
            if (collapsed)
            {
                // A collapsed record passes the level and last column to ExpandParentGroups with
                // false.
                ExpandParentGroups(sheetView, level, lastcol, false);
            }
        }
        return true;
    }
    #endregion


    #region 	excel default column width
    public bool ExcelSetDefColWidth(short sheetIndex, short width)
    {
        // Index -1 on the column axis sets the default column size. With a control, the sheet
        // index goes through MapSheetIndex. Without one, the single sheetView field is used and
        // sheetIndex is ignored.
        if (spreadControl != null)
        {
            spreadControl.Sheets[MapSheetIndex(sheetIndex)].ColumnAxisModel.SetSize(-1, width);
        }
        else
        {
            sheetView.ColumnAxisModel.SetSize(-1, width);
        }
        return true;
    }
    #endregion
}
