/*
 * Moves data read from spreadsheet files into sheet views: tiled background images, converted cell
 * values and parsed formulas. PerformSheetView fills each sheet's ExcelData helper with its data
 * and style models and sparse stores. The value and formula setters then write through those
 * models or the captured worksheet, and Stop hands the style store back and applies pending notes
 * and borders. The mode comes from FileHandler.OpeningWorkbookType. When it is SingleSheetEntity,
 * converted values are handed back to the caller rather than stored. Otherwise, when an active
 * sheet index is set, work for the other sheets is skipped.
 */
using System;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using System.IO;
using System.Drawing;
using FarPoint.Excel;
using FarPoint.CalcEngine;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using GrapeCity.Spreadsheet;
using ICellType = FarPoint.Win.Spread.CellType.ICellType;
using ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle;

internal partial class SpreadExcelExporter : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormatApplier, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenBiffRead4, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
    #region Save Image

    /// <summary>
    /// Copies an image by saving it to a memory stream and decoding a new Image from that stream,
    /// so the result does not share the source's GDI+ object. A null image gives null, with the
    /// format left as PNG. On success the stream stays open, because Image.FromStream needs its
    /// stream for the image's lifetime. It is closed only when saving fails, just before the
    /// exception is rethrown.
    /// </summary>
    private static Image CloneImage(Image img, out System.Drawing.Imaging.ImageFormat format)
    {
        format = System.Drawing.Imaging.ImageFormat.Png;
        if (img != null)
        {
            format = GetSaveFormat(img);

            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            try
            {
                img.Save(stream, format);
            }
            catch (Exception)
            {
                stream.Close();
                throw;
            }
            return Image.FromStream(stream);
        }
        return null;
    }
    /// <summary>
    /// Only EMF, JPEG and TIFF keep their own format; any other raw format, such as BMP or GIF, is
    /// re-encoded as PNG. Null is returned only for a null image or a null raw format.
    /// </summary>
    private static System.Drawing.Imaging.ImageFormat GetSaveFormat(Image img)
    {
        if (img == null || img.RawFormat == null)
            return null;
        if (img.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Emf))
            return System.Drawing.Imaging.ImageFormat.Emf;
        if (img.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Jpeg))
            return System.Drawing.Imaging.ImageFormat.Jpeg;
        if (img.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Tiff))
            return System.Drawing.Imaging.ImageFormat.Tiff;
        return System.Drawing.Imaging.ImageFormat.Png;
    }
    /// <summary>
    /// Produces an image only for a tiled background. A null sheet, no image or any other layout
    /// returns null, with format left at PNG for a normal save and BMP otherwise. A normal save
    /// copies the image, and if copying throws it falls back to an opaque rendering as PNG,
    /// returning null if that also throws. A non-normal save renders the opaque BMP, and a failure
    /// there is swallowed, so null comes back.
    /// </summary>
    internal static Image GetBackgroundImage(SheetView sheet, out System.Drawing.Imaging.ImageFormat format, bool normalSave)
    {
        format = normalSave ? System.Drawing.Imaging.ImageFormat.Png : System.Drawing.Imaging.ImageFormat.Bmp;

        Image image = null;
        if (sheet != null && sheet.BackgroundImage != null && sheet.BackgroundImageLayout == SheetView.ImageLayout.Tile)
        {
            if (normalSave)
            {
                format = GetImageFormat(sheet.BackgroundImage);
            }
            try
            {
                if (normalSave)
                {
                    image = CloneImage(sheet.BackgroundImage, out format);
                }
                else
                {
                    image = CreateOpaqueBackgroundImage(sheet, format);
                }
            }
            catch
            {
                if (normalSave)
                {
                    try
                    {
                        format = System.Drawing.Imaging.ImageFormat.Png;
                        image = CreateOpaqueBackgroundImage(sheet, format);
                    }
                    catch
                    {
                        return null;
                    }
                }
            }
        }
        return image;
    }

    /// <summary>
    /// Maps the image's raw format onto the matching static ImageFormat by Equals, checking nine
    /// formats in turn. Anything else falls through to Wmf, so the method never returns null for a
    /// non-null image.
    /// </summary>
    internal static System.Drawing.Imaging.ImageFormat GetImageFormat(Image backgroundImage)
    {
        if (backgroundImage.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Jpeg))
            return System.Drawing.Imaging.ImageFormat.Jpeg;
        if (backgroundImage.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Bmp))
            return System.Drawing.Imaging.ImageFormat.Bmp;
        if (backgroundImage.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Png))
            return System.Drawing.Imaging.ImageFormat.Png;
        if (backgroundImage.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Emf))
            return System.Drawing.Imaging.ImageFormat.Emf;
        if (backgroundImage.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Exif))
            return System.Drawing.Imaging.ImageFormat.Exif;
        if (backgroundImage.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Gif))
            return System.Drawing.Imaging.ImageFormat.Gif;
        if (backgroundImage.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Icon))
            return System.Drawing.Imaging.ImageFormat.Icon;
        if (backgroundImage.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.MemoryBmp))
            return System.Drawing.Imaging.ImageFormat.MemoryBmp;
        if (backgroundImage.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Tiff))
            return System.Drawing.Imaging.ImageFormat.Tiff;
        return System.Drawing.Imaging.ImageFormat.Wmf;
    }

    #endregion

    #region JalneFenSheetBackgroundSupport Members

    /// <summary>
    /// Reads the background through the sheet's own GetBackgroundImage, passing whether the
    /// EnablePreTransformExport save flag is set. It then reports the format from the sheet's
    /// imageFormat field as read after that call.
    /// </summary>
    Image JalneFenSheetBackgroundSupport.ExcelGetSheetBackground(short sheetIndex, out System.Drawing.Imaging.ImageFormat format)
    {
        SheetView sheet = GetSheetView(sheetIndex);
        Image img = sheet.GetBackgroundImage(SaveFlags.HasFlag(ExcelSaveFlags.EnablePreTransformExport));
        format = sheet.imageFormat;
        return img;
    }

    void JalneFenSheetBackgroundSupport.ExcelSetSheetBackground(short sheetIndex, Image image)
    {
        // Outside single-sheet-entity loading, when an active sheet index is set (not -1), a
        // background meant for any other sheet is dropped without error.
        bool isOptimized = FileHandler.OpeningWorkbookType == ExcelWorkbookType.SingleSheetEntity;

        if (!isOptimized && -1 != ActiveSheetIndex && ActiveSheetIndex != sheetIndex)
            return;

        SheetView sheet = GetSheetView(sheetIndex);
        if (sheet != null)
        {
            sheet.SetBackgroundImage(image);
        }
    }
    #endregion

    #region IOptimizedExcel Members

    object IOptimizedExcel.GetSheetView(short sheetIndex)
    {
        return GetSheetView(sheetIndex);
    }

    /// <summary>
    /// Prepares the sheet's ExcelData helper before values and formulas arrive. ExcelSetCellValue
    /// writes through the DataModel or Worksheet captured here, so this must run first and Stop
    /// must follow. As in the background setter, sheets other than a set active sheet are skipped
    /// unless loading single-sheet entities.
    /// </summary>
    void IOptimizedExcel.PerformSheetView(short sheetIndex)
    {
        bool isOptimized = FileHandler.OpeningWorkbookType == ExcelWorkbookType.SingleSheetEntity;

        if (!isOptimized && ActiveSheetIndex > -1 && sheetIndex != this.ActiveSheetIndex)
            return;

        SheetView sheet = GetSheetView(sheetIndex);
        if (sheet != null)
        {
            ExcelDataHelper optimizeData = sheet.ExcelData;
            int rowCount, colCount;
            // A data model already captured means an earlier call for this sheet. The sizes grow
            // to the larger of the recorded and current counts: a recorded 100 rows against a
            // sheet of 50 gives 100. In single-sheet-entity mode the data store is resized to
            // match.
            if (optimizeData.DataModel != null)
            {
                colCount = Math.Max(optimizeData.ColumnCount, sheet.ColumnCount);
                rowCount = Math.Max(optimizeData.RowCount, sheet.RowCount);

                if (isOptimized)
                {
                    optimizeData.DataStore.RowCount = rowCount;
                    optimizeData.DataStore.ColumnCount = colCount;
                }
            }
            else
            {
                // First call: cache the sheet's data model and take its current size. A sparse
                // data store is created only in single-sheet-entity mode; the normal path writes
                // values through the model or worksheet instead.
                optimizeData.DataModel = (DefaultSheetDataModel)sheet.DataModel;

                colCount = sheet.ColumnCount;
                rowCount = sheet.RowCount;

                if (isOptimized)
                {
                    optimizeData.DataStore = new SparseMatrix(rowCount, colCount);
                }
            }

            // The style store is resized the same way. On the first call it is created at the
            // chosen size, with the sheet's style model cached beside it.
            if (optimizeData.StyleModel != null)
            {
                optimizeData.StyleStore.RowCount = rowCount;
                optimizeData.StyleStore.ColumnCount = colCount;
            }
            else
            {
                optimizeData.StyleModel = (DefaultSheetStyleModel)sheet.StyleModel;
                optimizeData.StyleStore = new SparseMatrix(rowCount, colCount);
                if (!isOptimized)
                {
                    // In the normal path the style store is switched into its internal style-model
                    // mode. A worksheet-backed data model also exposes its worksheet, which
                    // ExcelSetCellValue then uses for direct imports.
                    optimizeData.StyleStore.OptimizeExcelInternalStyleModel();
                    if (optimizeData.DataModel is WorksheetDataModel)
                    {
                        optimizeData.Worksheet = ((WorksheetDataModel)optimizeData.DataModel)._worksheet;
                    }
                }
            }
            // The helper's counts are set last, so they reflect the sizes chosen in either branch
            // above.
            optimizeData.IsOptimizing = true;
            optimizeData.RowCount = rowCount;
            optimizeData.ColumnCount = colCount;
        }
    }

    /// <summary>
    /// Ends what PerformSheetView started. It finishes the style store and gives it to the style
    /// model as its inner store, then calls LoadExpressionECF on the sheet. It then applies any
    /// stored cell notes and pending border ranges for the sheet, removing each list once applied.
    /// </summary>
    void IOptimizedExcel.Stop(short sheetIndex)
    {
        bool isOptimized = FileHandler.OpeningWorkbookType == ExcelWorkbookType.SingleSheetEntity;

        if (!isOptimized && ActiveSheetIndex > -1 && sheetIndex != this.ActiveSheetIndex)
            return;

        SheetView sheet;
        // Because of the check above, an index of -1 reaches here only in single-sheet-entity mode
        // or with no active sheet index. It stops every sheet of the control in turn, or the
        // standalone active sheet when there is no control.
        if (sheetIndex == -1)
        {
            if (spreadControl is not null)
            {
                for (short i = 0, n = (short)spreadControl.Sheets.Count; i < n; i++)
                {
                    ((IOptimizedExcel)this).Stop(i);
                }
                return;
            }
            else if (activeSheet is not null)
            {
                sheet = activeSheet;
            }
            else
            {
                return;
            }
        }
        else
        {
            sheet = GetSheetView(sheetIndex);
        }
        ExcelDataHelper optimizeData = sheet.ExcelData;
        // Nothing to finish when PerformSheetView never ran for this sheet or the style model was
        // already cleared, so a second Stop call does nothing.
        if (optimizeData == null || optimizeData.DataModel == null || optimizeData.StyleModel == null)
            return;

        // The normal path drops the worksheet and data model references and finishes optimization
        // before the handover below. Single-sheet-entity mode keeps its data model and store.
        if (!isOptimized)
            optimizeData.Worksheet = null;
        if (!isOptimized)
            optimizeData.DataModel = null;
        if (!isOptimized)
            optimizeData.StyleStore.FinishOptimization();
        // The style model takes ownership of the store built during import. The helper's style
        // fields are then cleared, which also makes a repeated Stop return at the null check
        // above.
        optimizeData.StyleModel.SetInnerDataStore(optimizeData.StyleStore);

        optimizeData.StyleModel = null;
        optimizeData.StyleStore = null;
        optimizeData.IsOptimizing = false;

        sheet.LoadExpressionECF();

        //assign stored cell notes.
        List<CellNoteInfo> notes = namedRanges[sheetIndex] as List<CellNoteInfo>;
        // Notes are kept in namedRanges under the sheet index as a list of CellNoteInfo. Each
        // note's style is set on its cell, and the entry is removed so a later Stop does not apply
        // it again.
        if (notes != null && notes.Count > 0)
        {
            foreach (CellNoteInfo n in notes)
            {
                sheet.Cells[n.Row, n.Column].NoteStyle = n.Style;
            }
            this.namedRanges.Remove(sheetIndex);
        }

        // Pending border ranges are keyed by the sheet index when a control holds the sheets. A
        // standalone sheet uses key 0 and is first made the layout helper's default sheet.
        short sheetIdx = 0;
        if (this.spreadControl != null)
            sheetIdx = sheetIndex;
        else
            ExcelLayoutHelper.DefaultSheet = activeSheet;
        List<FarPoint.Win.Spread.Model.CellRange> cellrange = ExcelLayoutHelper.PendingRanges[sheetIdx] as List<FarPoint.Win.Spread.Model.CellRange>;
        if (cellrange != null && cellrange.Count > 0)
        {
            foreach (FarPoint.Win.Spread.Model.CellRange crenge in cellrange)
            {
                // Each range's inclusive end is start plus count minus one, so Row 2 with RowCount
                // 3 covers rows 2 to 4. The multithreaded open flag and the loading mode are
                // passed on. The merge row and column data are refreshed from the helper's
                // per-sheet maxima after each range.
                ExcelLayoutHelper.ApplyCellBorders(sheetIdx, crenge.Row, crenge.Row + crenge.RowCount - 1, crenge.Column, crenge.Column + crenge.ColumnCount - 1, spreadControl, (openFlags & ExcelOpenFlags.MultiThreaded) == ExcelOpenFlags.MultiThreaded, isOptimized);
                this.MergeColumnData = ExcelLayoutHelper.MaxColumnsBySheet;
                this.MergeRowData = ExcelLayoutHelper.MaxRowsBySheet;
            }
            ExcelLayoutHelper.PendingRanges.Remove(sheetIdx);
        }

    }

    /// <summary>
    /// Saves the sheet's previous importing flag in its ExcelData helper and turns importing on.
    /// StopImporting restores the saved flag, so calls must pair; a second StartImporting before
    /// StopImporting overwrites the saved value.
    /// </summary>
    void IOptimizedExcel.StartImporting(short sheetIndex)
    {
        SheetView sheet = GetSheetView(sheetIndex);
        IImportState importState = sheet;
        if (importState != null)
        {
            ExcelDataHelper optimizeData = sheet.ExcelData;
            optimizeData.WasImporting = importState.Importing;
            importState.Importing = true;
        }
    }

    void IOptimizedExcel.StopImporting(short sheetIndex)
    {
        SheetView sheet = GetSheetView(sheetIndex);
        IImportState importState = sheet;
        if (importState != null)
        {
            ExcelDataHelper optimizeData = sheet.ExcelData;
            importState.Importing = optimizeData.WasImporting;
        }
    }

    #endregion

    #region Set Value
    /// <summary>
    /// A worksheet-backed sheet gets its formula before its value, and any other sheet gets the
    /// value first. A null value is skipped in both orders. The formula setter returns true or
    /// throws, so this method returns true whenever it returns.
    /// </summary>
    public bool ExcelSetCellValueAndFormula(short sheetIndex, int row, int column, object value, object style, System.IO.BinaryReader formulaData, System.IO.BinaryReader data, int recordOffset, int sharedFormulaOptions)
    {
        SheetView sheet = GetSheetView(sheetIndex);
        bool processed = false;
        if (sheet.IsWorksheetDataModel)
        {
            //for safety set formula 1st and then value is required.
            processed = this.ExcelSetCellFormula(sheetIndex, row, column, formulaData, data, recordOffset, sharedFormulaOptions);
            if (value != null)
                processed |= ExcelSetCellValue(sheet, row, column, value, style);
        }
        else
        {
            if (value != null)
                processed |= ExcelSetCellValue(sheet, row, column, value, style);
            processed |= this.ExcelSetCellFormula(sheetIndex, row, column, formulaData, data, recordOffset, sharedFormulaOptions);
        }
        return processed;
    }

    /// <summary>
    /// Store the Excel cell value in the Spread sheet
    /// </summary>
    /// <param name="sheetIndex">Sheet index of the worksheet where the cell belongs</param>
    /// <param name="row">Row of the cell</param>
    /// <param name="column">Column of the cell</param>
    /// <param name="value">The Excel cell value.</param>
    /// <returns></returns>
    public bool ExcelSetCellValue(short sheetIndex, int row, int column, object value)
    {
        return ExcelSetCellValue(sheetIndex, row, column, value, null);
    }

    /// <summary>
    /// Store the Excel cell value in the Spread sheet.
    /// </summary>
    /// <param name="sheetIndex">Sheet index of the worksheet where the cell belongs</param>
    /// <param name="row">Row of the cell</param>
    /// <param name="column">Column of the cell</param>
    /// <param name="value">The Excel cell value.</param>
    /// <param name="style">StyleInfo of the Excel cell.</param>
    /// <returns></returns>
    public bool ExcelSetCellValue(short sheetIndex, int row, int column, object value, object style)
    {
        SheetView view = GetSheetView(sheetIndex);
        object dataValue;
        // Resolves the sheet by index and passes no raw style data, with isARAddress true, which
        // only the single-sheet-entity path reads.
        return ExcelSetCellValue(view, row, column, value, style, null, true, out dataValue);
    }
    /// <summary>
    /// Store the Excel cell value in the Spread sheet.
    /// </summary>
    /// <param name="sheet">SheetView where the cell belongs</param>
    /// <param name="row">Row of the cell</param>
    /// <param name="column">Column of the cell</param>
    /// <param name="value">The Excel cell value.</param>
    /// <returns></returns>
    public bool ExcelSetCellValue(object sheet, int row, int column, object value, object style)
    {
        object dataValue;
        return ExcelSetCellValue(sheet, row, column, value, style, null, true, out dataValue);
    }
    /// <summary>
    /// Store the Excel cell value in the Spread sheet.
    /// </summary>
    /// <param name="sheet">SheetView where the cell belongs</param>
    /// <param name="row">Row of the cell</param>
    /// <param name="column">Column of the cell</param>
    /// <param name="value">The Excel cell value.</param>
    /// <param name="rawAddress">Style data passed to the style model, in case of optimized import.</param>
    /// <param name="isARAddress">True if the cell value is numeric, in case of optimized import.</param>
    /// <param name="dataValue">returns the cellvalue same as value, in case of optimized export</param>
    /// <returns></returns>
    public bool ExcelSetCellValue(object sheet, int row, int column, object value, object style, object rawAddress, bool isARAddress, out object dataValue)
    {
        // Converts a raw value by its cell's number format, then stores it or returns it. Only
        // doubles with a non-empty format string are converted: a currency format to decimal, date
        // formats to DateTime, and the bare 't' format to TimeSpan. A sheet whose style model is
        // not a WorksheetStyleModel stores nothing and returns false; otherwise the result is
        // true.
        SheetView sheetView = (SheetView)sheet;
        ExcelDataHelper optimizeData = sheetView.ExcelData;
        WorksheetStyleModel model = sheetView.StyleModel as WorksheetStyleModel;
        dataValue = null;

        bool isOptimized = FileHandler.OpeningWorkbookType == ExcelWorkbookType.SingleSheetEntity;

        // In single-sheet-entity mode the caller says whether the value is numeric; otherwise the
        // runtime type decides, accepting double, int, short, float or long.
        bool isNumber = isOptimized ? isARAddress : value != null && (value is double || value is int || value is short || value is float || value is long);

        if (model == null)
            return false;
        // The cell type that supplies the format comes from one of three places.
        // Single-sheet-entity mode uses the style model's composite lookup on the raw style data.
        // Otherwise the passed StyleInfo's own cell type is used when it has one, or else the
        // composite type at the cell.
        if (isNumber)
        {
            GeneralCellType formattedValue;
            if (isOptimized)
            {
                formattedValue = model.GetCompositeCellType(style, rawAddress, column) as GeneralCellType;
            }
            else if (style != null)
            {
                ICellType type = ((StyleInfo)style).CellType;
                if (type != null)
                {
                    formattedValue = type as GeneralCellType;
                }
                else
                {
                    formattedValue = model.GetCompositeCellType(row, column, true) as GeneralCellType;
                }
            }
            else
            {
                formattedValue = model.GetCompositeCellType(row, column, true) as GeneralCellType;
            }
            if (formattedValue != null)
            {
                string pattern = formattedValue.FormatString;
                if (!string.IsNullOrEmpty(pattern) && value is double)
                {
                    double v = (double)value;
                    // The currency pattern compares as upper-case "C". The double becomes a
                    // decimal only inside decimal's range of about ±7.92e28, where
                    // Convert.ToDecimal cannot overflow; larger values stay double.
                    if (formattedValue.NumberFormat != null && pattern.ToUpper(System.Globalization.CultureInfo.InvariantCulture) == "C")
                    {
                        if (v >= -7.922816251426434E+28 && v <= 7.922816251426434E+28)
                        {
                            decimal dec = System.Convert.ToDecimal(v, System.Globalization.CultureInfo.InvariantCulture);
                            value = dec;
                        }
                    }
                    else if (formattedValue.DateTimeFormat != null && pattern != null && pattern.Length == 1 && -1 != this.DateFormatChars.IndexOf(pattern) || formattedValue.IsDateFormat && pattern != null && pattern.Length > 0)
                    {
                        try
                        {
                            // FromOADate throws for serials outside its range, and the empty catch
                            // then keeps the double. Without pending styles, dates before March
                            // 1900 move one day later: serial 1.0 gives 31 Dec 1899 and becomes 1
                            // Jan 1900.
                            DateTime dt = DateTime.FromOADate(v);
                            if (!hasPendingStyles)
                            {
                                if (dt.Year < 1900 || (dt.Year == 1900 && dt.Month < 3))
                                    dt = dt.AddDays(1.0);
                            }
                            value = dt;
                        }
                        catch
                        {
                        }
                    }
                    else if (pattern == "t" && formattedValue.DateTimeFormat == null && formattedValue.NumberFormat == null)
                    {
                        // The 't' pattern turns the serial into elapsed time from 31 Dec 1899
                        // after the same early-date shift. For example, 1.25 gives 31 Dec 1899
                        // 06:00, shifted to 1 Jan 1900 06:00, which is 1 day 6 hours; 0.5 gives 12
                        // hours.
                        DateTime startDate = new DateTime(1899, 12, 31);
                        DateTime dt = DateTime.FromOADate(v);
                        if (!hasPendingStyles)
                        {
                            if (dt.Year < 1900 || (dt.Year == 1900 && dt.Month < 3))
                                dt = dt.AddDays(1.0);
                        }
                        value = new TimeSpan(dt.Ticks - startDate.Ticks);
                    }
                }
            }
        }
        // Single-sheet-entity mode stores nothing and hands the converted value back through
        // dataValue. Otherwise a captured worksheet imports it directly, and failing that the
        // cached data model sets it, which needs PerformSheetView to have run.
        if (isOptimized)
        {
            dataValue = value;
        }
        else if (optimizeData.Worksheet != null)
        {
            // A CalcError is imported as the engine's own error code, found by parsing the error's
            // text form.
            CalcError error = value as CalcError;
            if (error != null)
            {
                GrapeCity.CalcEngine.CalcErrors.TryParse(error.ToString(), out GrapeCity.CalcEngine.CalcError errorCode);
                optimizeData.Worksheet.ImportValue(row, column, errorCode);
            }
            else
            {
                optimizeData.Worksheet.ImportValue(row, column, value);
            }
        }
        else
        {
            optimizeData.DataModel.SetValue(row, column, value);
        }

        return true;
    }
    #endregion

    #region IOptimizedExcel3

    /// <summary>
    /// Decides whether text can be a defined name. It must start with a letter or underscore, hold
    /// only letters, digits, '_', '.', '\' and '?', and not be 'c' or 'r' in any case. A name
    /// without an underscore is also refused when it parses as a cell reference within the sheet
    /// limits of the chosen file version. So 'A1' and 'R1C1' fail while 'Sales' passes.
    /// </summary>
    public static bool IsValidName(string value, bool excel2007)
    {
        if (string.IsNullOrEmpty(value))
            return false;

        if (value.ToLower() == "c" || value.ToLower() == "r")
            return false;

        char firstChar = value[0];
        if (!char.IsLetter(firstChar) && firstChar != '_')
        {
            return false;
        }

        int length = value.Length;

        int firstLetterPosition = -1;
        int firstDigitPosition = -1;
        bool hasDigit = false;

        // The loop leaves firstLetterPosition at the last letter seen, and firstDigitPosition at
        // the first digit or at -1 when there is none.
        for (int i = 0; i < length; i++)
        {
            char c = value[i];

            if (char.IsLetter(c))
            {
                firstLetterPosition = i;
                continue;
            }

            if (char.IsDigit(c))
            {
                if (!hasDigit)
                {
                    firstDigitPosition = i;
                    hasDigit = true;
                }
                continue;
            }

            if (c != '_' && c != '.' && c != '\\' && c != '?')
            {
                return false;
            }
        }

        if (!value.Contains("_"))
        {
            FarPoint.Win.Spread.Model.Parser testParser = new FarPoint.Win.Spread.Model.Parser();

            // The row and column limits depend on the file version: the 2007 constants when
            // excel2007 is set, otherwise the 2003 row limit and ColumnLimit.
            int maxRow = 0;
            int maxCol = 0;
            if (excel2007)
            {
                maxRow = Excel2007MaxRows;
                maxCol = Excel2007ColumnCount;
            }
            else
            {
                maxRow = Excel2003MaxRows;
                maxCol = ColumnLimit;
            }
            Expression refEx = null;
            // The A1 test runs only when every letter comes before the first digit, as in 'AB12'
            // (last letter 1, first digit 2). A name with no digit skips it, because its digit
            // position is -1. A reference below both limits makes the name invalid, and parse
            // failures are swallowed, leaving it valid.
            if (firstLetterPosition < firstDigitPosition)
            {
                try
                {
                    refEx = testParser.Parse(value, 0, 0, false, null, null, null);
                    if (refEx is CellExpression)
                    {
                        CellExpression cellExpression = (CellExpression)refEx;
                        if (cellExpression.Row < maxRow && cellExpression.Column < maxCol)
                        {
                            return false;
                        }
                    }
                }
                catch
                {
                }
            }
            // Names starting with 'r' or 'R' and ending in a digit are also parsed in R1C1 style.
            // This catches 'R1C1', whose letters and digits interleave and so skip the A1 test.
            if (char.ToLower(firstChar) == 'r' && char.IsDigit(value[value.Length - 1]))
            {
                try
                {
                    refEx = testParser.Parse(value, 0, 0, true, null, null, null);
                    if (refEx is CellExpression)
                    {
                        CellExpression cellExpression = (CellExpression)refEx;
                        if (cellExpression.Row < maxRow && cellExpression.Column < maxCol)
                        {
                            return false;
                        }
                    }
                }
                catch
                {
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Removes the six-character '_xlnm.' prefix from built-in names and recurses through function
    /// arguments, so '_xlnm.Print_Area' becomes 'Print_Area'. It returns the same instance when
    /// nothing changed. A new expression comes from ReplaceArguments only when some argument was
    /// replaced, so callers detect a change by reference comparison.
    /// </summary>
    private Expression StripBuiltinNamePrefix(Expression exp)
    {
        NameExpression name = exp as NameExpression;
        if (name != null)
        {
            string nm = name.Name;
            if (nm != null && nm.StartsWith("_xlnm.", StringComparison.Ordinal))
                return new NameExpression(nm.Substring(6));
        }
        else if (exp is IArgumentExpressionSupport)
        {
            IArgumentExpressionSupport a = (IArgumentExpressionSupport)exp;
            List<Expression> args = new List<Expression>();
            Expression ex;
            bool replaced = false;
            foreach (Expression v in a.Arguments)
            {
                ex = StripBuiltinNamePrefix(v);
                if (ex != v)
                    replaced = true;
                args.Add(ex);
            }
            if (replaced)
            {
                return a.ReplaceArguments(args.ToArray());
            }
        }
        return exp;
    }

    public bool ExcelSetCellFormula(short sheetIndex, int row, int column, string formula)
    {
        object refobj;
        object value;
        // Treats the text as an ordinary cell formula and discards the parsed object and fallback
        // value.
        return ExcelSetCellFormula(sheetIndex, row, column, formula, false, 0, out refobj, out value);
    }

    /// <summary>
    /// A formula of an .xlsx file on the cells that share it: the text is parsed at the anchor
    /// cell and the expression set on every {row, column} pair of sharedList, so its relative
    /// references follow each cell.
    /// </summary>
    public bool ExcelSetCellFormula(short sheetIndex, int row, int column, string formula, System.Collections.ArrayList sharedList)
    {
        object refobj;
        object value;
        // The main overload runs with isARAddress false. So refobj holds an Expression only when a
        // data-model parser produced one or the fallback path stripped a built-in prefix.
        bool result = ExcelSetCellFormula(sheetIndex, row, column, formula, false, 0, out refobj, out value);
        Expression exp = refobj as Expression;
        IExpressionSupport support = GetSheetView(sheetIndex).DataModel as IExpressionSupport;
        if (exp != null && support != null && sharedList != null)
        {
            foreach (object[] cell in sharedList)
            {
                // Each entry is an object array with the row at index 0 and the column at index 1,
                // and every cell receives the same expression instance.
                support.SetExpression((int)cell[0], (int)cell[1], exp);
            }
        }
        return result;
    }

    public bool ExcelSetCellFormula(short sheetIndex, int row, int column, string formula, bool isARAddress, uint sheetid, out object refobj, out object value)
    {
        // Parses formula text for a cell and, when the data model can parse, returns the
        // expression through refobj without storing it. A model implementing IFormulaParser is
        // preferred over one implementing IExpressionSupport2. Only when neither exists is the
        // formula set on the sheet directly, with importing switched on and restored in finally.
        // Empty text with isARAddress false returns CalcError.Value through value. The result is
        // true unless an unexpected exception is rethrown wrapped.
        SheetView sheet = GetSheetView(sheetIndex);
        refobj = null;
        value = null;
        ExcelDataHelper optimizeData = sheet.ExcelData;
        bool isUnShared = (formula != null && formula.Length > 0);
        if (isUnShared || isARAddress)
        {
            try
            {
                Expression exp;
                IExpressionSupport2 expression = sheet.DataModel as IExpressionSupport2;
                if (isUnShared)
                {
                    formula = Helper.GetCorrectFormula(formula);
                }
                bool isOptEng = sheet.DataModel as IFormulaParser != null;
                if (expression != null || isOptEng)
                {
                    if (isOptEng && isUnShared)
                        exp = ((IFormulaParser)sheet.DataModel).ParseFormula(row, column, formula);
                    else if (isUnShared)
                        exp = expression.ParseFormula(row, column, formula);
                    else
                    {
                        // With no formula text but isARAddress set, nothing is parsed, and the
                        // sheet id is boxed into refobj instead.
                        exp = null;
                        refobj = sheetid;
                    }

                    if (exp != null)
                    {
                        refobj = exp;
                    }
                }
                else
                {
                    IImportState expModel = sheet.DataModel as IImportState;
                    bool old = false;
                    if (expModel != null)
                    {
                        old = expModel.Importing;
                        expModel.Importing = true;
                    }
                    try
                    {
                        sheet.SetFormula(row, column, formula);
                        exp = sheet.GetExpression(row, column);
                        // The sheet keeps the expression as set. A prefix-stripped copy is
                        // returned only when the prefix existed, leaving refobj null otherwise.
                        Expression rep = StripBuiltinNamePrefix(exp);
                        if (rep != exp)
                        {
                            refobj = rep;
                        }
                    }
                    finally
                    {
                        if (expModel != null)
                            expModel.Importing = old;
                    }
                }
            }
            catch (FarPoint.Win.Spread.Model.ParseException)
            {
                // A parse error becomes a #REF! error expression and a format error becomes
                // #VALUE!, each with a formula-evaluation warning carrying the text. Any other
                // failure is rethrown as an ApplicationException around the original.
                this.warnings.AddWarning(resourceManager.GetString("errExcelFormulaEvaluationError"), ExcelWarningCode.FormulaEvaluationError, formula);
                refobj = new ErrorExpression(CalcError.Reference);
            }
            catch (FormatException)
            {
                this.warnings.AddWarning(resourceManager.GetString("errExcelFormulaEvaluationError"), ExcelWarningCode.FormulaEvaluationError, formula);
                refobj = new ErrorExpression(CalcError.Value);
            }
            catch (Exception ex)
            {
                ApplicationException ex1 = new ApplicationException(SpreadResources.ResourceStrings2.GetString("RalraNo.SetCellFormulaError"), ex);
                throw ex1;
            }
        }
        else
        {
            value = CalcError.Value;
        }
        return true;
    }

    private void BuildReferenceList(SheetView sheet, int FormulaOffset, byte[] formulaData, List<object> ret)
    {
        // Parses binary formula tokens from formulaData into ret, which is cleared first and left
        // empty for null data. A name gives a single entry, the name text. A reference gives four:
        // the sheet, the CellRange, then two flags. The first flag is true for references on the
        // current sheet and the second is true for multi-cell ranges, so a local cell gives
        // [sheet, 1x1 range, true, false]. Any other expression gives a #REF! error expression.
        CalcError error = null;
        bool refStyleA1;
        ExcelWarningList warnings = null;
        FormulaParser formulaReader = null;
        System.IO.BinaryReader bonus = null;
        ret.Clear();
        if (formulaData != null)
        {
            bonus = new BinaryReader(new MemoryStream(formulaData));
            try
            {
                // The parser reads references in A1 style unless the sheet uses R1C1, and it
                // resolves external and shared references from the exporter's supporting-book and
                // shared-formula tables.
                refStyleA1 = sheet.ReferenceStyle != ReferenceStyle.R1C1;
                formulaReader = new FormulaParser(bonus, null, FormulaOffset, 0, 0, refStyleA1);
                formulaReader.ArgumentList = SupbookNames;
                Expression exp = formulaReader.ParseExpression(SupbookPlaceholders, SharedFormulaIndexes, SharedFormulas, ExternSheetRanges, true, ref error, FormulaObjects);
                warnings = formulaReader.Warnings;
                if (warnings != null)
                {
                    this.warnings.AddWarnings(warnings);
                }
                if (exp is NameExpression)
                {
                    ret.Add(((NameExpression)exp).Name);
                }
                else if (exp is ExternalRangeExpression)
                {
                    ExternalRangeExpression external = (ExternalRangeExpression)exp;
                    RalraNo thisSpread = sheet.GetFirstOwnerSpread();
                    // An external reference whose source names a sheet of this control is resolved
                    // to that sheet. Otherwise, including when the sheet has no owner spread, the
                    // current sheet is reported.
                    if (thisSpread != null && external.Source is FarPoint.Win.Spread.Model.INameSupport)
                    {
                        if (spreadControl.Sheets.HasSheetName(((INameSupport)external.Source).Name))
                            sheet = spreadControl.Sheets[((INameSupport)external.Source).Name];
                    }
                    ret.Add(sheet);
                    ret.Add(new FarPoint.Win.Spread.Model.CellRange(external.Row, external.Column, external.RowCount, external.ColumnCount));
                    ret.Add(false);
                    ret.Add(true);
                }
                else if (exp is CellExpression)
                {
                    CellExpression cells = (CellExpression)exp;
                    ret.Add(sheet);
                    ret.Add(new FarPoint.Win.Spread.Model.CellRange(cells.Row, cells.Column, 1, 1));
                    ret.Add(true);
                    ret.Add(false);
                }
                else if (exp is ExternalCellExpression)
                {
                    ExternalCellExpression external = (ExternalCellExpression)exp;
                    RalraNo thisSpread = sheet.GetFirstOwnerSpread();
                    if (thisSpread != null && external.Source is FarPoint.Win.Spread.Model.INameSupport)
                    {
                        if (spreadControl.Sheets.HasSheetName(((INameSupport)external.Source).Name))
                            sheet = spreadControl.Sheets[((INameSupport)external.Source).Name];
                    }
                    ret.Add(sheet);
                    ret.Add(new FarPoint.Win.Spread.Model.CellRange(external.Row, external.Column, 1, 1));
                    ret.Add(false);
                    ret.Add(false);
                }
                else if (exp is RangeExpression)
                {
                    RangeExpression range = (RangeExpression)exp;
                    ret.Add(sheet);
                    ret.Add(new FarPoint.Win.Spread.Model.CellRange(range.Row, range.Column, range.RowCount, range.ColumnCount));
                    ret.Add(true);
                    ret.Add(true);
                }
                else
                {
                    ret.Add(new ErrorExpression(CalcError.Reference));
                }
            }
            catch (Exception ex)
            {
                // Any failure, parser warnings already merged or not, leaves as an ExcelException
                // wrapping the original.
                ExcelException ex1 = new ExcelException(SpreadResources.ResourceStrings2.GetString("RalraNo.ExcelSetFormulaError"), ex);
                throw ex1;
            }
        }
    }
    /// <summary>
    /// Set the Excel cell formula into the Spread sheet.
    /// </summary>
    /// <param name="sheetIndex">Sheet index of the worksheet where the cell belongs</param>
    /// <param name="row">Row of the cell</param>
    /// <param name="column">Column of the cell</param>
    /// <param name="formulaData">Unevaluated formula expression.</param>
    /// <param name="record">ptg's corresponding to the rowReader</param>
    /// <param name="recordOffset">Offset of the Formula</param>
    /// <param name="sharedFormulaOptions">Options representing if it is shared, not-shared, arrayed or a reference</param>
    /// <returns></returns>
    public bool ExcelSetCellFormula(short sheetIndex, int row, int column, BinaryReader formulaData, BinaryReader record, int recordOffset, int sharedFormulaOptions)
    {
        // Decodes a cell's binary formula tokens at its position and stores the resulting
        // expression in the sheet's data model. The reader's shared-formula, supporting-book and
        // formula-object tables feed the parser, and recordOffset -2 sets its fifth argument. When
        // parsing yields no expression but an error, the error becomes the cell's value. With
        // neither, nothing is stored.
        CalcError error = null;
        ExcelWarningList warnings = null;
        bool refStyleA1 = false;
        FormulaParser formulaReader = null;
        SheetView sheet = null;
        sheet = GetSheetView(sheetIndex);
        ExcelDataHelper optimizeData = sheet.ExcelData;
        try
        {
            refStyleA1 = sheet.ReferenceStyle != ReferenceStyle.R1C1;
            formulaReader = new FormulaParser(formulaData, record, sheetIndex, row, column, refStyleA1);
            formulaReader.ArgumentList = SupbookNames;

            Expression exp = formulaReader.ParseExpression(SupbookPlaceholders, SharedFormulaIndexes, SharedFormulas, ExternSheetRanges, recordOffset == -2, ref error, FormulaObjects);
            warnings = formulaReader.Warnings;
            if (exp != null)
            {
                try
                {
                    // An external name whose source is a sheet index is rebuilt to point at that
                    // sheet's data model, using the index's text parsed as a short.
                    if (exp is ExternalNameExpression)
                    {
                        ExternalNameExpression tmp = (ExternalNameExpression)exp;
                        if (tmp.Source is int)
                        {
                            exp = new ExternalNameExpression(GetSheetView(short.Parse((tmp.Source).ToString())).DataModel, tmp.Name);
                        }
                    }
                    IExpressionSupport expression2 = sheet.DataModel as IExpressionSupport;
                    if (expression2 != null)
                    {
                        // Importing is switched on while the expression is set and restored in
                        // finally, so an exception cannot leave the flag changed.
                        IImportState expModel = sheet.DataModel as IImportState;
                        bool old = false;
                        if (expModel != null)
                        {
                            old = expModel.Importing;
                            expModel.Importing = true;
                        }
                        GrapeCity.CalcEngine.FormulaEngine formulaEngine = null;
                        try
                        {
                            // When the sheet can be saved in Excel form, the formula engine's
                            // culture is fixed to the invariant culture while the expression is
                            // set. It is restored in finally, with formulaEngine serving only as
                            // the marker that the culture was changed.
                            if (sheet.CanSaveAsExcel(saveFlags))
                            {
                                formulaEngine = sheet.Worksheet.Workbook.FormulaEngine;
                                GrapeCity.CalcEngine.FormulaEngine.SetExplicitCulture(System.Globalization.CultureInfo.InvariantCulture);
                            }
                            WorksheetDataModel dataModel = sheet.DataModel as WorksheetDataModel;
                            // A worksheet data model receives the R1C1 flag, which is true when
                            // the sheet uses R1C1 style, plus false as its last argument. Other
                            // models take the plain IExpressionSupport call.
                            if (dataModel != null)
                                dataModel.SetExpression(row, column, exp, !refStyleA1, false);
                            else
                            {
                                ((IExpressionSupport)sheet.DataModel).SetExpression(row, column, exp);
                            }
                        }
                        finally
                        {
                            if (expModel != null)
                                expModel.Importing = old;
                            if (sheet.CanSaveAsExcel(saveFlags) && formulaEngine != null)
                            {
                                GrapeCity.CalcEngine.FormulaEngine.RestoreDefaultCulture();
                            }
                        }
                    }
                }
                catch (FarPoint.Win.Spread.Model.ParseException)
                {
                    // A ParseException only adds a warning and leaves the cell unchanged. A
                    // FormatException also writes the #VALUE! text as the cell's formula.
                    this.warnings.AddWarning(resourceManager.GetString("errExcelFormulaEvaluationError"), ExcelWarningCode.FormulaEvaluationError, null);
                }
                catch (FormatException)
                {
                    this.warnings.AddWarning(resourceManager.GetString("errExcelFormulaEvaluationError"), ExcelWarningCode.FormulaEvaluationError, null);
                    sheet.SetFormula(row, column, CalcError.Value.ToString());
                }
                catch (Exception ex)
                {
                    ApplicationException ex1 = new ApplicationException(SpreadResources.ResourceStrings2.GetString("RalraNo.SetCellFormulaError"), ex);
                    throw ex1;
                }
                finally
                {
                    // Parser warnings join the exporter's list whether setting succeeded or
                    // failed.
                    if (warnings != null)
                    {
                        this.warnings.AddWarnings(warnings);
                    }
                }
            }
            else
            {
                if (error != null)
                {
                    // The parse error itself is stored as the cell's value, and the parser's
                    // warnings are merged.
                    sheet.SetValue(row, column, error);
                    if (formulaReader.Warnings != null)
                    {
                        this.warnings.AddWarnings(formulaReader.Warnings);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // This outer catch also wraps the ApplicationException thrown above, so failures while
            // parsing or setting reach callers as an ExcelException naming the sheet, row and
            // column.
            ExcelException ex1 = new ExcelException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.ExcelSetCellFormatError"), sheetIndex.ToString(), row.ToString(), column.ToString()), ex);
            throw ex1;
        }
        return true;
    }


    #endregion
}
