/*
 * Loads Excel workbooks from a file or a stream into either a whole spread control or a single
 * sheet, saves them back, and reports sheet info or the detected stream type; it also holds
 * helpers that attach conditional formats and build font styles during import. Each open sets up
 * per-call state (grid flag dictionaries, sheet-name prefix, open flags, timestamp suffix) and
 * hands the data to the shared FileHandler. It then post-processes sheets, reloads formulas and
 * restores layout, and clears that state in finally. Each save resets the exporter, pulls charts
 * into the drawing containers, switches the workbook set to the English language package, calls
 * the handler's Save, then disposes background images and removes the charts again. Both paths set
 * the parser's ignoreLocalSupport flag to true while they run and restore its earlier value
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using System.Drawing.Printing;
using System.Globalization;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

using System.Runtime.InteropServices;

internal partial class SpreadExcelExporter : JalneFenWrite, JalneFenBiffWrite, JalneFenRead, JalneFenBiffRead, JalneFenXml, JalneFenBiffRead3, IProtectionSupport, JalneFenSheetBackgroundSupport, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenWrite2, JalneFenBiffWrite2, JalneFenRead3, JalneFenXml2, JalneFenBiffRead2, IProtectionSupport2, JalneFenXml3, JalneFenLossless, JalneFenLossless2, JalneFenBiffWrite3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenXml5, JalneFenBiffWrite4, JalneFenBiffWrite5, IOptimizedExcel, IOptimizedExcel2, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, ISupportMultiThreading, JalneFenBiffRead8, FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData, IBackwardCompatibility, IOptimizedExcel3, ISupportedProduct, JalneFenBiffRead4, IOptimizedExcel4, IFormatApplier
{
    /// <summary>
    /// Opens a workbook file into the control or into the single active sheet. sheetIndex and
    /// startRow select the mode: both -1 is a full open, and any other value targets an existing
    /// sheet or row position. Returns the handler's success value, which can be false without an
    /// exception. When that happens and the control has no sheets, the control is reset.
    /// </summary>
    public bool OpenFile(string strFileName, int sheetIndex, int startRow, ExcelOpenFlags excelOpenFlag, string password)
    {
        // Picks the workbook from the control if one is set, otherwise from the sheet's worksheet.
        // The UI manager exists only if one of them exists, so every later use of it is
        // null-checked.
        SpreadWorkbookImpl workbook = (spreadControl != null) ? spreadControl.Workbook :
            (activeSheet != null) ? activeSheet.Worksheet.WorkbookImpl : null;
        SpreadWinUIManager customUIManager = (workbook != null) ? ((CustomWorkbookSet)workbook.WorkbookSet).WinUIManager : null;
        bool openSuccess = true;
        // Fresh dictionaries for each call. The finally block clears them, so no grid-flag state
        // carries over between opens.
        sheetGridFlags = new Dictionary<SheetView, bool>();
        pendingSheetFlags = new Dictionary<SheetView, bool>();

        // Saves the shared parser flag so the finally block can restore exactly the value seen on
        // entry, even when the open throws.
        bool ignoreLocalSupport = FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport;
        bool except = false;
        bool sheetSuspended = false;
        try
        {
            // Set flag to get model from workbook
            FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = true;

            // Mode (-1, -1): a control is reset and loading starts with ActiveSheetIndex -1. A
            // lone sheet instead gets a new name prefix and ActiveSheetIndex 0.
            if (sheetIndex == -1 && startRow == -1)
            {
                if (spreadControl != null)
                {
                    Reset();
                    ActiveSheetIndex = -1;
                }
                else if (activeSheet != null)
                {
                    // The counter makes each open into a lone sheet produce a distinct prefix. For
                    // example, a counter of 2 becomes 3 and the prefix becomes "x3-".
                    activeSheetIndex++;
                    sheetNamePrefix = "x" + activeSheetIndex.ToString(CultureInfo.InvariantCulture) + "-";
                    ActiveSheetIndex = 0;
                }
            }
            else if (sheetIndex == -1)
            {
                // Mode (-1, r): no target sheet, so a new prefix is made and row r becomes
                // ActiveSheetIndex.
                activeSheetIndex++;
                sheetNamePrefix = "x" + activeSheetIndex.ToString(CultureInfo.InvariantCulture) + "-";
                ActiveSheetIndex = startRow;
            }
            else if (sheetIndex != -1)
            {
                // Mode (s, r): the prefix comes from the sheet's position inside its owning
                // control, when it has one.
                if (activeSheet != null && activeSheet.RalraNo != null)
                    activeSheetIndex = activeSheet.RalraNo.Sheets.IndexOf(activeSheet);
                sheetNamePrefix = "x" + activeSheetIndex.ToString(CultureInfo.InvariantCulture) + "-";
                // IndexOf returns -1 when the sheet is not in its owner's collection. The counter
                // may also still be -1 here. In that case a lone sheet gets a random hash-based
                // number, and a control uses sheetIndex instead.
                if (activeSheetIndex == -1)
                {
                    activeSheetIndex = (spreadControl == null) ? Guid.NewGuid().GetHashCode() : sheetIndex;
                    sheetNamePrefix = "x" + activeSheetIndex.ToString(CultureInfo.InvariantCulture) + "-";
                }
                // A missing start row means row 0 in this mode. Because startRow is now
                // non-negative, the DefaultStyleName step after the try block always runs for a
                // control. For example, (1, -1) becomes (1, 0).
                if (startRow == -1)
                    startRow = 0;
                ActiveSheetIndex = startRow;
                // Remembered so that, after loading, DefaultStyleName can be applied to this sheet
                // of the control.
                existingSheetIndex = sheetIndex;
            }

            // Layout and UI processing are suspended during the load. Overflow is turned off here
            // and back on after loading. Cross-sheet references are enabled before the handler
            // runs.
            if (spreadControl != null)
            {
                spreadControl.SuspendLayout();
                if (customUIManager != null) customUIManager.SuspendProcessUIManager();
                spreadControl.AllowCellOverflow = false;
                spreadControl.EnableCrossSheetReference = true;
            }
            // Every view showing the sheet is suspended. sheetSuspended tells finally to resume
            // them if an exception escapes before the normal resume below.
            if (activeSheet != null)
            {
                foreach (SpreadView spreadView in activeSheet.SpreadViews)
                {
                    spreadView.Owner.SuspendLayout();
                }
                if (customUIManager != null) customUIManager.SuspendProcessUIManager();
                sheetSuspended = true;
            }

            openFlags = excelOpenFlag;
            // When numbered named styles exist, a suffix made of "-" plus the current tick count
            // is built. An example is "-123".
            appendTimestamp = HasNumberedNamedStyles();

            if (appendTimestamp) suffix = "-" + DateTime.Now.Ticks.ToString();

            ExcelFileHandler handler = FileHandler;

            // The file name is passed with a null stream and a null info list, so this is a full
            // load rather than a sheet-info read. Warnings collect non-fatal problems.
            openSuccess = handler.Open(strFileName, null,
                null, startRow, excelOpenFlag, password, warnings);

            // This is a bit test, so the flag is honoured when combined with other flags. It
            // switches the workbook set's calculation engine to manual.
            if (((ExcelOpenFlags.DoNotRecalculateAfterLoad & excelOpenFlag) != 0) && spreadControl != null)
                spreadControl.Workbook.WorkbookSet.CalculationEngine.Calculation = GrapeCity.Spreadsheet.Calculation.Manual;

            // With document caching, the handler's opened workbook and file objects are stored on
            // the control. SaveFileWithOptions copies them back to the handler when it is given
            // the same flag.
            if ((ExcelOpenFlags.DocumentCaching & excelOpenFlag) == ExcelOpenFlags.DocumentCaching && spreadControl != null)
            {
                spreadControl.CustomData = handler.OpeningXlsWorkbook;
                spreadControl.ActiveState = handler.OpeningXlsFile;
            }

            // Runs only when the read succeeded and the Exchangeable flag is set.
            ProcessSheets(spreadControl, activeSheet, openSuccess);

            // Background transparency is applied only when the handler reports that the last
            // workbook it opened was OOXML, not BIFF.
            if (handler.LastOpeningWorkbookType == ExcelWorkbookType.OOXML)
            {
                MakeBackgroundsTransparent();
            }

            HideStaleCameraShapes();
            NamedStyleNames.Clear();

            // This is the normal resume for the suspended views. Clearing sheetSuspended stops
            // finally from resuming them a second time. Notes are then refreshed for the whole
            // sheet with -1, -1.
            if (activeSheet != null)
            {
                foreach (SpreadView spreadView in activeSheet.SpreadViews)
                {
                    spreadView.Owner.ResumeLayout();
                }
                if (customUIManager != null) customUIManager.ResumeProcessUIManager();
                sheetSuspended = false;
                activeSheet.UpdateNotes(-1, -1);
            }

            // The sheet whose formulas are reloaded is the lone sheet, or else the control's sheet
            // at sheetIndex. A full open into a control (sheetIndex -1) has no target here.
            SheetView targetSheet = (activeSheet != null) ? activeSheet :
                (spreadControl != null && sheetIndex != -1) ? spreadControl.Sheets[sheetIndex] : null;
            if (targetSheet != null)
            {
                // isCloning is raised around the reload and put back in finally, so its previous
                // value survives even if the reload throws.
                bool orgIgnoreMarkerInvalidating = targetSheet.isCloning;
                targetSheet.isCloning = true;
                try
                {
                    targetSheet.ReloadFormulas();
                    targetSheet.RefreshSelectionModel();
                }
                finally
                {
                    targetSheet.isCloning = orgIgnoreMarkerInvalidating;
                }
            }

            // Overflow is turned back on and the control gets collapsed borders and current-cell
            // button drawing. UI processing and layout then resume, and formula entry and sheet
            // moving are allowed.
            if (spreadControl != null)
            {
                spreadControl.AllowCellOverflow = true;
                spreadControl.BorderCollapse = BorderCollapse.Collapse;
                spreadControl.ButtonDrawMode = ButtonDrawModes.CurrentCell;
                if (customUIManager != null) customUIManager.ResumeProcessUIManager();
                spreadControl.ResumeLayout();
                spreadControl.AllowUserFormulas = true;
                spreadControl.AllowSheetMove = true;

                // Every sheet leaves the deserializing state and has its worksheet layout
                // refreshed.
                foreach (SheetView sheet in spreadControl.Sheets)
                {
                    sheet.deserializing = false;
                    // Only when both a sheet and a row were given is each sheet's formula set
                    // reloaded under the same isCloning guard as above.
                    if (sheetIndex != -1 && startRow != -1)
                    {
                        bool orgIgnoreMarkerInvalidating = sheet.isCloning;
                        sheet.isCloning = true;
                        try
                        {
                            sheet.ReloadFormulas();
                            sheet.RefreshSelectionModel();
                        }
                        finally
                        {
                            sheet.isCloning = orgIgnoreMarkerInvalidating;
                        }
                    }

                    sheet.Worksheet.RefreshLayout();
                }

                // A failed read that produced no sheets resets the control instead of leaving it
                // half-configured.
                if (!openSuccess && spreadControl.Sheets.Count == 0)
                {
                    spreadControl.Reset();
                }
            }
            else if (activeSheet != null)
            {
                activeSheet.Worksheet.RefreshLayout();
            }
        }
        catch (ExcelException ex)
        {
            except = true;

            if (ex.Code == ExcelExceptionCode.IncorrectPassword)
                throw;  // re-throw exception so 'PasswordProtected' may be handled

            // Other Excel errors are rethrown as a new ExcelException whose resource message is
            // formatted with the original message. The original stays as the inner exception.
            ExcelException er = new ExcelException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.OpenFileError2"), ex.Message), ex);
            throw er;
        }
        catch (Exception ex)
        {
            except = true;
            // Exceptions whose message is exactly "PasswordProtected" pass through unchanged. All
            // others are wrapped in an ApplicationException with a resource message.
            if (ex.Message == "PasswordProtected")
                throw;

            ApplicationException er = new ApplicationException(SpreadResources.ResourceStrings2.GetString("RalraNo.OpenFileError"), ex);
            throw er;
        }
        finally
        {
            // Runs on success and on failure: it restores the parser flag and drops the per-call
            // dictionaries.
            FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = ignoreLocalSupport;
            sheetGridFlags.Clear();
            pendingSheetFlags.Clear();
            // True only if an exception escaped between suspending the sheet views and the normal
            // resume, so this balances those suspends.
            if (sheetSuspended)
            {
                foreach (SpreadView spreadView in activeSheet.SpreadViews)
                    spreadView.Owner.ResumeLayout();
                if (customUIManager != null) customUIManager.ResumeProcessUIManager();
            }

            // Grid-line updates are turned back on for every sheet. After an exception, the
            // control is also resumed and reset, so a partly loaded workbook does not remain.
            if (spreadControl != null)
            {
                foreach (SheetView sheet in spreadControl.Sheets)
                    sheet.SkipGridLineUpdate = false;
                if (except)
                {
                    if (customUIManager != null) customUIManager.ResumeProcessUIManager();
                    spreadControl.ResumeLayout();
                    spreadControl.Reset();
                }
            }
            else if (activeSheet != null)
            {
                // For a lone sheet, the grid-line flag is cleared only when its style model is a
                // DefaultSheetStyleModel.
                if (activeSheet.StyleModel is DefaultSheetStyleModel)
                    activeSheet.SkipGridLineUpdate = false;
            }

            // Per-open style state and cached values are cleared on every exit path.
            pendingNamedStyle = null;
            activeStyleIndex = -1;
            cachedValues.Clear();
        }
        // Runs only after a successful return from the try block. It writes DefaultStyleName onto
        // the sheet at existingSheetIndex.
        if (startRow != -1 && spreadControl != null)
            spreadControl.Sheets[existingSheetIndex].DefaultStyleName = DefaultStyleName;

        return openSuccess;
    }

    /// <summary>
    /// Trims every sheet of the control to its data, using the sheet's position as its index. The
    /// early return also skips clearing the merge row and column lists.
    /// </summary>
    private void ProcessSheets(RalraNo spread, SheetView sheet, bool isReadSuccessfully)
    {
        if (!isReadSuccessfully ||
            ((openFlags & ExcelOpenFlags.Exchangeable) != ExcelOpenFlags.Exchangeable)) return;

        if (spread != null)
        {
            for (int i = 0; i < spread.Sheets.Count; i++)
                ProcessSheet(spread.Sheets[i], i);
        }
        MergeRowData.Clear();
        MergeColumnData.Clear();
    }

    private void ProcessSheet(SheetView sheet, int sheetIndex)
    {
        ExcelLayoutHelper.TrimSheetToData(sheet, sheetIndex);
    }

    /// <summary>
    /// Reads only sheet information. The handler gets a list to fill, start row -1 and no open
    /// flags. Any failure, including a wrong password, becomes an ApplicationException with the
    /// open-error resource message.
    /// </summary>
    public ArrayList ReadFileInfo(string strFileName, string password)
    {
        ExcelFileHandler handler = FileHandler;
        ArrayList sheetInfo = new ArrayList();
        try
        {
            handler.Open(strFileName, null, sheetInfo, -1, 0, password);
        }
        catch (Exception ex)
        {
            ApplicationException er = new ApplicationException(SpreadResources.ResourceStrings2.GetString("RalraNo.OpenFileError"), ex);
            throw er;
        }

        return sheetInfo;
    }

    /// <summary>
    /// Saves with no flags and no sheet name.
    /// </summary>
    public bool SaveFile(string strFileName)
    {
        return SaveFileWithOptions(strFileName, 0, null);
    }

    /// <summary>
    /// Saves with the given flags and no sheet name.
    /// </summary>
    public bool SaveFileWithFlags(string strFileName, ExcelSaveFlags excelSaveFlag)
    {
        return SaveFileWithOptions(strFileName, excelSaveFlag, null);
    }

    /// <summary>
    /// Saves the workbook to a file. It resets the exporter and records the flags, then loads
    /// charts into each drawing container before the save. The charts are removed afterwards, after
    /// drawingSaveFlags is cleared.
    /// </summary>
    public bool SaveFileWithOptions(string strFileName, ExcelSaveFlags excelSaveFlags, string sheetName)
    {
        bool retValue = true;

        Reset();
        saveFlags = excelSaveFlags;

        bool ignoreLocalSupport = FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport;

        // The current language package is captured so finally can restore it. The save runs under
        // the English package.
        GrapeCity.Spreadsheet.IWorkbookSet workbookSet = spreadControl.AsWorkbook().WorkbookSet;
        GrapeCity.Spreadsheet.Localization.LanguagePackage curPackage = workbookSet.LanguagePackage;

        try
        {
            workbookSet.LanguagePackage = GrapeCity.Spreadsheet.Localization.LanguagePackage.English;

            if (spreadControl != null)
            {
                foreach (SheetView sheet in spreadControl.Sheets)
                {
                    if (sheet.DrawingContainer != null)
                    {
                        sheet.DrawingContainer.AddInAllCharts();
                    }
                }
            }

            // Mirrors the caching in OpenFile. The objects stored on the control at open time are
            // handed back to the handler before Save.
            if ((ExcelSaveFlags.DocumentCaching & excelSaveFlags) == ExcelSaveFlags.DocumentCaching)
            {
                FileHandler.OpeningXlsWorkbook = spreadControl.CustomData;
                FileHandler.OpeningXlsFile = spreadControl.ActiveState;
            }

            FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = true;

            ExcelFileHandler handler = FileHandler;
            retValue = handler.Save(strFileName, excelSaveFlags, sheetName);
        }
        finally
        {
            // These restores run even if Save throws. Background images of every sheet, or of the
            // lone sheet, are disposed here.
            workbookSet.LanguagePackage = curPackage;
            FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = ignoreLocalSupport;

            if (spreadControl != null)
            {
                foreach (SheetView sheet in spreadControl.Sheets)
                {
                    sheet.DisposeBackgroundImage();
                }
            }
            else if (activeSheet != null)
            {
                activeSheet.DisposeBackgroundImage();
            }
        }

        // The chart removal below runs only when the save returned normally. An exception from
        // Save leaves the charts added.
        drawingSaveFlags.Clear();

        if (spreadControl != null)
        {
            foreach (SheetView sheet in spreadControl.Sheets)
            {
                if (sheet.DrawingContainer != null)
                {
                    sheet.DrawingContainer.RemoveOutAllCharts();
                }
            }
        }

        return retValue;
    }

    /// <summary>
    /// Checks whether the stream holds an Excel workbook. It uses a new handler rather than the
    /// shared FileHandler. isBiff starts as true, and the handler's answer picks BIFF or OOXML. A
    /// non-Excel stream sets type to None and returns false.
    /// </summary>
    public bool DetectExcelStream(Stream strm, ref ExcelWorkbookType type, out bool Excel2007)
    {
        ExcelFileHandler handler = new ExcelFileHandler(this, (spreadControl != null) ? spreadControl.Workbook : null);

        bool isBiff = true;
        Excel2007 = false;
        bool retValue = handler.IsExcelStream(strm, ref isBiff, out Excel2007);

        if (retValue)
        {
            if (isBiff)
                type = ExcelWorkbookType.BIFF;
            else
                type = ExcelWorkbookType.OOXML;
        }
        else
        {
            type = ExcelWorkbookType.None;
        }

        return retValue;
    }

    /// <summary>
    /// Stream counterpart of OpenFile with the same sheetIndex and startRow modes. Here the target
    /// sheet's formulas are reloaded before loading. There is no UI-manager suspend, no document
    /// caching and no background-transparency step. After loading, recalculation follows the flags.
    /// </summary>
    public bool OpenStream(Stream strm, int sheetIndex, int startRow, ExcelOpenFlags excelOpenFlag, string password)
    {
        bool isSuccess = true;
        sheetGridFlags = new Dictionary<SheetView, bool>();
        pendingSheetFlags = new Dictionary<SheetView, bool>();

        bool ignoreLocalSupport = FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport;
        bool except = false;

        try
        {
            // Set flag to get model from workbook
            FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = true;

            if (sheetIndex == -1 && startRow == -1)
            {
                if (spreadControl != null)
                {
                    Reset();
                    ActiveSheetIndex = -1;
                }
                else if (activeSheet != null)
                {
                    activeSheetIndex++;
                    sheetNamePrefix = "x" + activeSheetIndex.ToString(CultureInfo.InvariantCulture) + "-";
                    ActiveSheetIndex = 0;
                }
            }
            else if (sheetIndex == -1)
            {
                activeSheetIndex++;
                sheetNamePrefix = "x" + activeSheetIndex.ToString(CultureInfo.InvariantCulture) + "-";
                ActiveSheetIndex = startRow;
            }
            else if (sheetIndex != -1)
            {
                // Unlike the file version, the prefix is rebuilt here only when the sheet belongs
                // to a control.
                if (activeSheet != null && activeSheet.RalraNo != null)
                {
                    activeSheetIndex = activeSheet.RalraNo.Sheets.IndexOf(activeSheet);
                    sheetNamePrefix = "x" + activeSheetIndex.ToString(CultureInfo.InvariantCulture) + "-";
                }

                if (activeSheetIndex == -1)
                {
                    activeSheetIndex = (spreadControl == null) ? Guid.NewGuid().GetHashCode() : sheetIndex;
                    sheetNamePrefix = "x" + activeSheetIndex.ToString(CultureInfo.InvariantCulture) + "-";
                }
                if (startRow == -1)
                    startRow = 0;
                ActiveSheetIndex = startRow;
                existingSheetIndex = sheetIndex;
            }

            // This reload runs before the handler loads the stream, under the same isCloning guard
            // used elsewhere.
            SheetView targetSheet = (activeSheet != null) ? activeSheet :
                (spreadControl != null && sheetIndex != -1) ? spreadControl.Sheets[sheetIndex] : null;
            if (targetSheet != null)
            {
                bool orgIgnoreMarkerInvalidating = targetSheet.isCloning;
                targetSheet.isCloning = true;
                try
                {
                    targetSheet.ReloadFormulas();
                    targetSheet.RefreshSelectionModel();
                }
                finally
                {
                    targetSheet.isCloning = orgIgnoreMarkerInvalidating;
                }
            }

            if (spreadControl != null)
            {
                spreadControl.SuspendLayout();
                spreadControl.AllowCellOverflow = false;

                spreadControl.EnableCrossSheetReference = true;
            }

            openFlags = excelOpenFlag;
            appendTimestamp = HasNumberedNamedStyles();

            if (appendTimestamp) suffix = "-" + DateTime.Now.Ticks.ToString();

            ExcelFileHandler handler = FileHandler;
            // A null file name with a stream makes the handler read from the stream. The null info
            // list keeps this a full load.
            isSuccess = handler.Open(null, strm,
                null, startRow, excelOpenFlag, password, warnings);

            if (((ExcelOpenFlags.DoNotRecalculateAfterLoad & excelOpenFlag) != 0) && spreadControl != null)
                spreadControl.Workbook.WorkbookSet.CalculationEngine.Calculation = GrapeCity.Spreadsheet.Calculation.Manual;

            ProcessSheets(spreadControl, activeSheet, isSuccess);
            HideStaleCameraShapes();
            NamedStyleNames.Clear();

            if (spreadControl != null)
            {
                spreadControl.AllowCellOverflow = true;
                spreadControl.BorderCollapse = BorderCollapse.Collapse;
                spreadControl.ButtonDrawMode = ButtonDrawModes.CurrentCell;
                spreadControl.ResumeLayout();
                spreadControl.AllowUserFormulas = true;

                // When cross-sheet references are on and recalculation is not suppressed, every
                // sheet's formulas are reloaded. The active sheet, if any, is then recalculated.
                if (spreadControl.EnableCrossSheetReference &&
                    ((openFlags & ExcelOpenFlags.DoNotRecalculateAfterLoad) != ExcelOpenFlags.DoNotRecalculateAfterLoad))
                {
                    foreach (SheetView sheet in spreadControl.Sheets)
                    {
                        sheet.deserializing = false;
                        bool orgIgnoreMarkerInvalidating = sheet.isCloning;
                        sheet.isCloning = true;
                        try
                        {
                            sheet.ReloadFormulas();
                            sheet.RefreshSelectionModel();
                        }
                        finally
                        {
                            sheet.isCloning = orgIgnoreMarkerInvalidating;
                        }
                    }

                    // This compares for equality, but inside this branch the
                    // DoNotRecalculateAfterLoad bit is already known to be clear. The test
                    // therefore depends only on whether an active sheet exists.
                    if (openFlags != ExcelOpenFlags.DoNotRecalculateAfterLoad &&
                        spreadControl.ActiveSheet != null)
                    {
                        spreadControl.ActiveSheet.Recalculate();
                    }
                }
                else
                {
                    // Every sheet leaves deserializing. Formulas are reloaded only when
                    // recalculation is not suppressed.
                    foreach (SheetView sheet in spreadControl.Sheets)
                    {
                        sheet.deserializing = false;
                        if ((openFlags & ExcelOpenFlags.DoNotRecalculateAfterLoad) != ExcelOpenFlags.DoNotRecalculateAfterLoad)
                        {
                            bool orgIgnoreMarkerInvalidating = sheet.isCloning;
                            sheet.isCloning = true;
                            try
                            {
                                sheet.ReloadFormulas();
                                sheet.RefreshSelectionModel();
                            }
                            finally
                            {
                                sheet.isCloning = orgIgnoreMarkerInvalidating;
                            }
                        }
                    }
                }
            }
            else if (activeSheet != null)
            {
                // A lone sheet is fully recalculated only when its AutoCalculation is on and the
                // flags do not suppress it.
                if (activeSheet.AutoCalculation && (openFlags & ExcelOpenFlags.DoNotRecalculateAfterLoad) != ExcelOpenFlags.DoNotRecalculateAfterLoad)
                    activeSheet.RecalculateAll();
            }
        }
        catch (ExcelException ex)
        {
            except = true;
            if (ex.Code == ExcelExceptionCode.IncorrectPassword)
                throw;
            ExcelException er = new ExcelException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.OpenFileError2"), ex.Message), ex);
            throw er;
        }
        catch (Exception ex)
        {
            except = true;
            ApplicationException er = new ApplicationException(SpreadResources.ResourceStrings2.GetString("RalraNo.OpenFileError"), ex);
            throw er;
        }
        finally
        {
            FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = ignoreLocalSupport;
            sheetGridFlags.Clear();
            pendingSheetFlags.Clear();

            if (spreadControl != null)
            {
                foreach (SheetView sheet in spreadControl.Sheets)
                    sheet.SkipGridLineUpdate = false;
                // After an exception, the workbook set's UI manager is resumed through the cast,
                // and the control's layout is resumed and reset.
                if (except)
                {
                    ((CustomWorkbookSet)spreadControl.Workbook.WorkbookSet).WinUIManager.ResumeProcessUIManager();
                    spreadControl.ResumeLayout();
                    spreadControl.Reset();
                }
            }
            else if (activeSheet != null)
            {
                if (activeSheet.StyleModel is DefaultSheetStyleModel)
                    activeSheet.SkipGridLineUpdate = false;
            }

            pendingNamedStyle = null;
            activeStyleIndex = -1;
            cachedValues.Clear();
        }

        // Same rule as in OpenFile: a defined start row on a control applies DefaultStyleName to
        // the sheet at existingSheetIndex.
        if (startRow != -1 && spreadControl != null)
            spreadControl.Sheets[existingSheetIndex].DefaultStyleName = DefaultStyleName;

        return isSuccess;
    }

    /// <summary>
    /// Stream version of ReadFileInfo. It fills and returns the sheet-info list and wraps any
    /// failure.
    /// </summary>
    public ArrayList ReadStreamInfo(Stream input, string password)
    {
        ExcelFileHandler handler = FileHandler;
        ArrayList sheetInfo = new ArrayList();
        try
        {
            handler.Open(null, input, sheetInfo, -1, 0, password);
        }
        catch (Exception ex)
        {
            ApplicationException er = new ApplicationException(SpreadResources.ResourceStrings2.GetString("RalraNo.OpenFileError"), ex);
            throw er;
        }

        return sheetInfo;
    }

    /// <summary>
    /// Saves to the stream with no flags and no sheet name.
    /// </summary>
    public bool SaveStream(Stream ostream)
    {
        return SaveStreamWithOptions(ostream, 0, null);
    }

    /// <summary>
    /// Saves to the stream with the given flags and no sheet name.
    /// </summary>
    public bool SaveStreamWithFlags(Stream ostream, ExcelSaveFlags excelSaveFlag)
    {
        return SaveStreamWithOptions(ostream, excelSaveFlag, null);
    }

    /// <summary>
    /// Saves to a stream. Charts are added before the try block here, and the language package is
    /// restored right after Save instead of in finally. Background disposal, flag clearing and
    /// chart removal follow the file version.
    /// </summary>
    public bool SaveStreamWithOptions(Stream ostream, ExcelSaveFlags excelSaveFlags, string sheetName)
    {
        bool retValue = true;

        Reset();
        saveFlags = excelSaveFlags;

        if (spreadControl != null)
        {
            foreach (SheetView sheet in spreadControl.Sheets)
            {
                if (sheet.DrawingContainer != null)
                {
                    sheet.DrawingContainer.AddInAllCharts();
                }
            }
        }

        bool ignoreLocalSupport = FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport;
        try
        {
            FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = true;
            ExcelFileHandler handler = FileHandler;
            GrapeCity.Spreadsheet.IWorkbookSet workbookSetTemp = spreadControl.AsWorkbook().WorkbookSet;
            GrapeCity.Spreadsheet.Localization.LanguagePackage currentLanguage = workbookSetTemp.LanguagePackage;
            workbookSetTemp.LanguagePackage = GrapeCity.Spreadsheet.Localization.LanguagePackage.English;
            retValue = handler.Save(ostream, excelSaveFlags, sheetName);

            workbookSetTemp.LanguagePackage = currentLanguage;
        }
        finally
        {
            FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = ignoreLocalSupport;

            if (spreadControl != null)
            {
                foreach (SheetView sheet in spreadControl.Sheets)
                {
                    sheet.DisposeBackgroundImage();
                }
            }
            else if (activeSheet != null)
            {
                activeSheet.DisposeBackgroundImage();
            }
        }
        drawingSaveFlags.Clear();

        if (spreadControl != null)
        {
            foreach (SheetView sheet in spreadControl.Sheets)
            {
                if (sheet.DrawingContainer != null)
                {
                    sheet.DrawingContainer.RemoveOutAllCharts();
                }
            }
        }
        return retValue;
    }

    /// <summary>
    /// Records the given flag in hasPendingStyles and always reports success.
    /// </summary>
    public bool ExcelSet1904(bool b1904)
    {
        hasPendingStyles = b1904;
        return true;
    }

    public bool ExcelSetExternName(string exName)
    {
        // Names are appended to the last supbook list. For example, with an empty list a new list
        // is added at position 0 and the name goes there. With a Count of 3, the name goes into
        // the list at position 2, which is created first if null.
        short extIndex = (short)SupbookPlaceholders.Count;
        // extIndex start from 1
        if (extIndex == 0)
        {
            SupbookPlaceholders.Add(new ArrayList());
            extIndex = 1;
        }
        else
        {
            if (SupbookPlaceholders[extIndex - 1] == null)
                SupbookPlaceholders[extIndex - 1] = new ArrayList();
        }
        ((ArrayList)SupbookPlaceholders[extIndex - 1]).Add(exName);

        return true;
    }

    /// <summary>
    /// Attaches one conditional-formatting rule to the view for the given ranges. Null or empty
    /// ranges return before anything is added. Each formula of a formula-based rule is parsed and
    /// checked for restricted conditions, and any formula that fails either check is replaced by
    /// "#REF!".
    /// </summary>
    private void ApplyConditionalFormulas(SheetView view, CellRange[] cellRanges, IConditionalFormattingRule cfRule)
    {
        if (cellRanges == null || (cellRanges.Length == 0))
            return;

        IStopablePrePaintConditionalFormattingRule scfRule = cfRule as IStopablePrePaintConditionalFormattingRule;
        if (scfRule != null)
        {
            // Stoppable rules always get StopIfTrue set to true, whatever value they arrived with.
            scfRule.StopIfTrue = true;
        }

        if (cfRule is IFormulaSource)
        {
            IFormulaSource rule = ((IFormulaSource)cfRule);
            // Formulas are checked only when the data model is a DefaultSheetDataModel, because
            // its reference style and calc settings drive the parser.
            if (rule.FormulaCount > 0 && view.DataModel is DefaultSheetDataModel)
            {
                DefaultSheetDataModel dataModel = (DefaultSheetDataModel)view.DataModel;

                ReferenceStyle style = dataModel.ReferenceStyle;
                Parser parser = new Parser();
                DefaultSheetDataModel.CalcSettings controller = dataModel.CalcController;

                int formulaCount = rule.FormulaCount;
                if (rule.FormulaCount > 0)
                {
                    for (int i = 0; i < formulaCount; i++)
                    {
                        string formula = rule.GetFormula(i);
                        FarPoint.CalcEngine.Expression ex = null;
                        bool hasParseException = false;
                        FormulaRestrictedCondition restrictedValue = FormulaRestrictedCondition.None;
                        try
                        {
                            // Parsed relative to row 0, column 0, in R1C1 mode when the model uses
                            // that reference style. Names are resolved through the model's
                            // function, cell, sheet and lookup tables.
                            ex = parser.Parse(formula, 0, 0, style == ReferenceStyle.R1C1, controller.functions, controller.cells, controller.sheets, controller.CellLookup);
                            restrictedValue = dataModel.GetRestrictedConditions(ex, rule.GetRestrictions());
                        }
                        catch (ParseException)
                        {
                            // Parse and format errors are recorded as formula-evaluation warnings,
                            // and loading continues. restrictedValue stays None in that case, so
                            // only this warning is added.
                            warnings.AddWarning(
                                resourceManager.GetString("errExcelFormulaEvaluationError"),
                                ExcelWarningCode.FormulaEvaluationError,
                                formula);
                            hasParseException = true;
                        }
                        catch (System.FormatException)
                        {
                            warnings.AddWarning(
                                resourceManager.GetString("errExcelFormulaEvaluationError"),
                                ExcelWarningCode.FormulaEvaluationError,
                                formula);
                            hasParseException = true;
                        }
                        catch (Exception ex2)
                        {
                            // Any other exception aborts the call, wrapped in an
                            // ApplicationException with the set-formula error message.
                            ApplicationException er1 = new ApplicationException(SpreadResources.ResourceStrings2.GetString("RalraNo.SetCellFormulaError"), ex2);
                            throw er1;
                        }
                        // A restricted or unparsable formula is replaced. One warning is added for
                        // each restriction bit set. For example, CustomName together with
                        // ArrayExpression gives two warnings and one "#REF!".
                        if (restrictedValue != FormulaRestrictedCondition.None || hasParseException)
                        {
                            //Not support Formula Restricted Codition.
                            rule.SetFormula(i, "#REF!");

                            if ((restrictedValue & FormulaRestrictedCondition.CustomName) == FormulaRestrictedCondition.CustomName)
                            {
                                warnings.AddWarning(resourceManager.GetString("CF_NotSupportCustomNameFormula"),
                                ExcelWarningCode.FormulaEvaluationError, formula);
                            }

                            if ((restrictedValue & FormulaRestrictedCondition.RangeResult) == FormulaRestrictedCondition.RangeResult)
                            {
                                warnings.AddWarning(resourceManager.GetString("CF_NotSupportRangeResultFormula"),
                                ExcelWarningCode.FormulaEvaluationError, formula);
                            }

                            if ((restrictedValue & FormulaRestrictedCondition.RelativeFormula) == FormulaRestrictedCondition.RelativeFormula)
                            {
                                warnings.AddWarning(resourceManager.GetString("CF_NotSupportRelativeFormulaFormula"),
                                ExcelWarningCode.FormulaEvaluationError, formula);
                            }
                            if ((restrictedValue & FormulaRestrictedCondition.MultiRangeExpression) == FormulaRestrictedCondition.MultiRangeExpression)
                            {
                                warnings.AddWarning(resourceManager.GetString("CF_NotSupportMultiRangeFormula"),
                                ExcelWarningCode.FormulaEvaluationError, formula);
                            }
                            if ((restrictedValue & FormulaRestrictedCondition.ArrayExpression) == FormulaRestrictedCondition.ArrayExpression)
                            {
                                warnings.AddWarning(resourceManager.GetString("CF_NotSupportArrayFormula"),
                                 ExcelWarningCode.FormulaEvaluationError, formula);
                            }
                        }
                    }
                }
            }
        }
        // The rule is added even when some of its formulas were replaced.
        ConditionalFormattingUtils.AddRulesToModel(view.conditionalFormattingModel, cellRanges, true, true, true, false, new IConditionalFormattingRule[] { cfRule });
    }

    #region Helper functions

    /// <summary>
    /// Converts the import font flags into a SpreadFontStyle. Bold wins over italic, and the two
    /// combine into BoldItalic. Regular applies only when neither bold nor italic is set. A null
    /// input leaves every part NotSet. If the built style reports that nothing is set, null is
    /// returned instead of an empty style.
    /// </summary>
    private SpreadFontStyle BuildFontStyle(JalneFenSupportFontStyle ieFont)
    {
        RegularBoldItalicFontStyle bold = RegularBoldItalicFontStyle.NotSet;
        UnderlineFontStyle underline = UnderlineFontStyle.NotSet;
        StrikeoutFontStyle strike = StrikeoutFontStyle.NotSet;

        if (ieFont != null)
        {
            if (ieFont.IsBoldFontStyleSet)
            {
                if (ieFont.IsItalicFontStyleSet)
                {
                    bold = RegularBoldItalicFontStyle.BoldItalic;
                }
                else
                {
                    bold = RegularBoldItalicFontStyle.Bold;
                }
            }
            else if (ieFont.IsItalicFontStyleSet)
            {
                bold = RegularBoldItalicFontStyle.Italic;
            }
            else if (ieFont.IsRegularFontStyleSet)
            {
                bold = RegularBoldItalicFontStyle.Regular;
            }

            // An explicit underline takes precedence over an explicit no-underline. When neither
            // flag is present, the value stays NotSet.
            if (ieFont.IsUnderlineFontStyleSet)
            {
                underline = UnderlineFontStyle.Underline;
            }
            else if (ieFont.IsNoUnderlineFontStyleSet)
            {
                underline = UnderlineFontStyle.None;
            }

            // Strikeout follows the same precedence as underline.
            if (ieFont.IsStrikeoutFontStyleSet)
            {
                strike = StrikeoutFontStyle.Strikeout;
            }
            else if (ieFont.IsNoStrikeoutFontStyle)
            {
                strike = StrikeoutFontStyle.None;
            }
        }

        SpreadFontStyle fontStyle = new SpreadFontStyle(bold, strike, underline);
        if (!fontStyle.IsFontStyleSet())
            return null;

        return fontStyle;
    }

    #endregion
}
