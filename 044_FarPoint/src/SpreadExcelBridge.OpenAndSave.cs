/*
 * Loads Excel workbooks from a path or a stream into either a whole spread control or a single
 * sheet view, reads workbook info lists, saves to a path or a stream, detects whether a stream
 * holds an Excel workbook, and converts conditional-formatting rules and font styles while
 * reading. The open methods set per-open state (name prefix, active and mapped sheet indexes,
 * openFlags), turn on the global LocalSupport.ignoreLocalSupport flag, suspend layout, and pass
 * the work to the shared FileHandler. They then refresh the sheets and restore the flag and layout
 * in finally blocks. The layoutSuspended and SheetFlags dictionaries are recreated at the start of
 * each open and cleared at its end. The save methods reset state, record saveFlags, force the
 * workbook set's language to English around FileHandler.Save, and call m_ch on each drawing
 * container before the save and m_cg after it.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Resources;
using System.Windows.Forms;
using System.IO;
using System.Linq;
using FarPoint.PluginCalendar;
using FarPoint.PluginCalendar.BackWorks;
using FarPoint.PluginCalendar.BackWorks.Type;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Excel.EntityClassLibrary.Ink;
using FarPoint.Excel.EntityClassLibrary.Ink.Annotation;
using FarPoint.Excel.EntityClassLibrary.Ink.Annotation.Xml;
using FarPoint.Excel.EntityClassLibrary.Ink.Xml;
using FarPoint.Excel.EntityClassLibrary.OleObject;
using FarPoint.Excel.EntityClassLibrary.VML;
using FarPoint.Excel.EntityClassLibrary.ThreadedComment;
using FarPoint.Excel.EntityClassLibrary.ThreadedComment.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

internal partial class SpreadExcelBridge : FarPoint.Excel.JalneFenRead, FarPoint.Excel.JalneFenXml, FarPoint.Excel.JalneFenBiffRead, FarPoint.Excel.JalneFenWrite, FarPoint.Excel.JalneFenBiffWrite, IFormattedValueWriter, FarPoint.Excel.JalneFenBiffRead3, FarPoint.Excel.JalneFenBiffRead2, FarPoint.Excel.JalneFenXml2, FarPoint.Excel.JalneFenWrite2, FarPoint.Excel.JalneFenRead3, FarPoint.Excel.JalneFenReadOptimized, FarPoint.Excel.JalneFenXMlOptimized, FarPoint.Excel.JalneFenLossless2, FarPoint.Excel.JalneFenLossless, FarPoint.Excel.JalneFenXml3, FarPoint.Excel.ISupportedProduct, FarPoint.Excel.IProtectionSupport2, FarPoint.Excel.IProtectionSupport, FarPoint.Excel.JalneFenBiffWrite3, FarPoint.Excel.JalneFenBiffWrite2, FarPoint.Excel.JalneFenBiffWrite4, FarPoint.Excel.JalneFenBiffWrite5, FarPoint.Excel.JalneFenBiffWrite6, FarPoint.Excel.JalneFenXml7, FarPoint.Excel.JalneFenXml6, FarPoint.Excel.JalneFenSheetBackgroundSupport, FarPoint.Excel.IOptimizedExcel, FarPoint.Excel.ISupportMultiThreading, FarPoint.Excel.JalneFenXml5, FarPoint.Excel.IOptimizedExcel3, FarPoint.Excel.IOptimizedExcel2, FarPoint.Excel.IOptimizedMemoryExcelExport, FarPoint.Excel.JalneFenRangeGroupSupport, FarPoint.Excel.JalneFenBiffRead8, FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData, FarPoint.Excel.IBackwardCompatibility, FarPoint.Excel.IOptimizedExcel4
{
    /// <summary>
    /// Loads the workbook at path a and returns what FileHandler.Open reports. b selects the target
    /// sheet, with -1 meaning no single target. c is passed to the handler as the sheet index. d
    /// holds the open flags, and e is passed to the handler unchanged. When this object targets the
    /// whole control and both b and c are -1, its state is reset first. Other combinations advance
    /// or look up currentSheet to build a unique "x{n}-" name prefix. If the handler throws, the
    /// control is reset and the exception is rethrown, wrapped unless the cause is password
    /// protection.
    /// </summary>
    public bool OpenFile(string a, int b, int c, FarPoint.Excel.ExcelOpenFlags d, string e)
    {
        // The workbook comes from the control if there is one, otherwise from the lone sheet. With
        // neither, both values are null, and every suspend or resume of the UI manager below is
        // skipped.
        var workbookBase = this.spreadControl != null ? this.spreadControl.Workbook : this.sheetView?.Worksheet.p_f;
        FarPoint.Win.Spread.SpreadWinUIManager processUIManager = workbookBase is null ? null : ((AppWorkbookSet)workbookBase.WorkbookSet).WinUIManager;
        bool r = true;
        this.layoutSuspended = new Dictionary<SheetView, bool>();
        this.SheetFlags = new Dictionary<SheetView, bool>();
        // The process-wide parser flag is saved in C so the finally block can put it back, even
        // when the load throws.
        bool C = FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport;
        bool setIgnoreSupport = false;
        bool sheetLayoutSuspended = false;
        try
        {
            FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = true;
            // There are three cases. First, both b and c are -1: a fresh whole-workbook load.
            // Second, only b is -1: a load into a new prefix slot with c as the active sheet.
            // Third, b is set: the target sheet is known.
            if (b == -1)
            {
                if (c == -1)
                {
                    if (this.spreadControl != null)
                    {
                        // ResetState runs only for a whole-control load, so earlier per-load state
                        // is discarded before sheets are replaced.
                        this.ResetState();
                        this.activeSheetIndex = -1;
                    }
                    else if (this.sheetView != null)
                    {
                        // Each load into a lone sheet gets the next number. For example,
                        // currentSheet 2 becomes 3, and the prefix becomes "x3-". This keeps
                        // generated names from clashing with those of earlier loads.
                        this.currentSheet += 1;
                        this.namePrefix = "x" + this.currentSheet.ToString(CultureInfo.InvariantCulture) + "-";
                        this.activeSheetIndex = 0;
                    }
                }
                else
                {
                    this.currentSheet += 1;
                    this.namePrefix = "x" + this.currentSheet.ToString(CultureInfo.InvariantCulture) + "-";
                    this.activeSheetIndex = c;
                }
            }
            else if (b != -1)
            {
                // The prefix number is the sheet's position in its owning control. If the sheet is
                // not in that collection, IndexOf gives -1 and the fallback below applies. Without
                // an owner, currentSheet keeps its previous value.
                if (this.sheetView != null && this.sheetView.RalraNo != null)
                {
                    this.currentSheet = this.sheetView.RalraNo.Sheets.IndexOf(this.sheetView);
                }

                this.namePrefix = "x" + this.currentSheet.ToString(CultureInfo.InvariantCulture) + "-";
                if (this.currentSheet == -1)
                {
                    // Without a control, a random hash stands in as the number, so the prefix may
                    // look like "x-1234-". With a control, b itself is used.
                    this.currentSheet = (spreadControl == null) ? Guid.NewGuid().GetHashCode() : b;
                    this.namePrefix = "x" + this.currentSheet.ToString(CultureInfo.InvariantCulture) + "-";
                }
                // A target sheet always needs an active index, so -1 becomes 0. From here on, c is
                // -1 only when b is -1.
                if (c == -1)
                {
                    c = 0;
                }
                this.activeSheetIndex = c;
                this.mappedSheetIndex = b;
            }
            else
            {
                return false;
            }

            // Layout and the UI manager stay suspended for the whole load so that the many cell
            // writes do not trigger repaints. Cell overflow is off until the load ends.
            if (this.spreadControl != null)
            {
                this.spreadControl.SuspendLayout();
                if (processUIManager != null)
                    processUIManager.SuspendProcessUIManager();
                this.spreadControl.AllowCellOverflow = false;
                this.spreadControl.EnableCrossSheetReference = true;
            }
            if (this.sheetView != null)
            {
                foreach (SpreadView spreadView in this.sheetView.SpreadViews)
                {
                    spreadView.Owner.SuspendLayout();
                }
                if (processUIManager != null)
                    processUIManager.SuspendProcessUIManager();
                // This flag tells the finally block to resume the lone sheet's views if an
                // exception occurs before the normal resume below.
                sheetLayoutSuspended = true;
            }
            this.openFlags = d;
            // When legacy named styles exist, a suffix built from the current tick count is
            // prepared. Ticks of 1234 would give "-1234".
            this.hasSuffix = this.HasLegacyNamedStyles();
            if (this.hasSuffix)
            {
                this.sheetNameSuffix = "-" + DateTime.Now.Ticks.ToString();
            }
            FarPoint.Excel.ExcelFileHandler excelFileHandler = FileHandler;
            // The path is passed with a null stream and a null info list, which makes this a full
            // load rather than an info read. Warnings collect in this.warnings.
            r = excelFileHandler.Open(a, null, null, c, d, e, this.warnings);
            // Recalculation is cleared only when the caller asks for it. This path uses
            // spreadControl directly, so it runs only when there is a control.
            if (this.spreadControl != null && (d & FarPoint.Excel.ExcelOpenFlags.DoNotRecalculateAfterLoad) == FarPoint.Excel.ExcelOpenFlags.DoNotRecalculateAfterLoad)
            {
                this.spreadControl.Workbook.WorkbookSet.CalculationEngine.Calculation = default(GrapeCity.Spreadsheet.Calculation);
            }
            // With DocumentCaching, the handler's opened workbook and file are stored on the
            // control. SaveWorkbook hands them back to the handler when it is called with the same
            // flag.
            if (this.spreadControl != null && (d & FarPoint.Excel.ExcelOpenFlags.DocumentCaching) == FarPoint.Excel.ExcelOpenFlags.DocumentCaching)
            {
                this.spreadControl.EditorControl2 = excelFileHandler.OpeningXlsWorkbook;
                this.spreadControl.ComplexDataSource = excelFileHandler.OpeningXlsFile;
            }
            // ProcessSheets acts only when the load succeeded and
            // SetDataFormulaGeneralToDetermineValueType is in d.
            this.ProcessSheets(this.spreadControl, this.sheetView, r);
            // Background styles are made transparent only for the Excel 2007 workbook type, not
            // for BIFF workbooks.
            if (excelFileHandler.LastOpeningWorkbookType == FarPoint.Excel.ExcelWorkbookType.Excel2007Workbook)
            {
                this.MakeBackgroundStylesTransparent();
            }
            this.HideCameraShapes();
            this.generatedStyleNames.Clear();
            // The lone sheet's layout resumes before its notes update. Clearing
            // sheetLayoutSuspended keeps the finally block from resuming a second time.
            if (this.sheetView != null)
            {
                this.ResumeSheetViewLayout(processUIManager);
                sheetLayoutSuspended = false;
                this.sheetView.UpdateNotes(-1, -1);
            }

            // The sheet whose sparkline formulas and selection handler need refreshing is the lone
            // sheet, or the control's sheet at b when b is set. A whole-control load with b of -1
            // refreshes no single sheet here.
            var view = this.sheetView ?? ((this.spreadControl != null && b != -1) ? spreadControl.Sheets[b] : null);
            if (view != null)
            {
                // isCellBusy is held true during the refresh and restored to its prior value in
                // finally, even if the refresh throws.
                var flag = view.isCellBusy;
                view.isCellBusy = true;
                try
                {
                    view.ReloadSparklineFormulas();
                    view.RefreshSelectionHandler();
                }
                finally
                {
                    view.isCellBusy = flag;
                }
            }

            // The control's settings are restored after the load. The UI manager resumes before
            // the control's layout, which reverses the order in which they were suspended.
            if (this.spreadControl != null)
            {
                this.spreadControl.AllowCellOverflow = true;
                this.spreadControl.BorderCollapse = FarPoint.Win.Spread.BorderCollapse.Collapse;
                this.spreadControl.ButtonDrawMode = FarPoint.Win.Spread.ButtonDrawModes.CurrentCell;
                if (processUIManager != null)
                    processUIManager.ResumeProcessUIManager();
                this.spreadControl.ResumeLayout();
                this.spreadControl.AllowUserFormulas = true;
                this.spreadControl.AllowSheetMove = true;
                foreach (SheetView sheet in this.spreadControl.Sheets)
                {
                    sheet.isFreezing = false;
                    // Because c was replaced by 0 whenever b is set, this test holds exactly when
                    // b is not -1. A whole-workbook load skips the per-sheet refresh.
                    if (c != -1 && b != -1)
                    {
                        var sheetFlag = sheet.isCellBusy;
                        sheet.isCellBusy = true;
                        try
                        {
                            sheet.ReloadSparklineFormulas();
                            sheet.RefreshSelectionHandler();
                        }
                        finally
                        {
                            sheet.isCellBusy = sheetFlag;
                        }
                    }
                    sheet.Worksheet.m_f();
                }
                // A failed load that produced no sheets leaves the control reset rather than
                // empty.
                if (!r && this.spreadControl.Sheets.Count == 0)
                {
                    this.spreadControl.Reset();
                }
            }
            else if (this.sheetView != null)
            {
                this.sheetView.Worksheet.m_f();
            }
        }
        catch (FarPoint.Excel.ExcelException ex)
        {
            setIgnoreSupport = true;
            if (ex.Code == FarPoint.Excel.ExcelExceptionCode.PasswordProtected)
            {
                throw;
            }
            FarPoint.Excel.ExcelException openError = new FarPoint.Excel.ExcelException(string.Format(SpreadResources.Strings.GetString("RalraNo.OpenFileError2"), ex.Message), ex);
            throw openError;
        }
        catch (Exception e2)
        {
            setIgnoreSupport = true;
            // Any other exception whose message text is exactly "PasswordProtected" is also
            // rethrown unchanged. All others become an ApplicationException that keeps the cause
            // as its inner exception.
            if (e2.Message == "PasswordProtected")
            {
                throw;
            }
            ApplicationException r2 = new ApplicationException(SpreadResources.Strings.GetString("RalraNo.OpenFileError"), e2);
            throw r2;
        }
        finally
        {
            // The global parser flag and the per-open dictionaries are restored or cleared on
            // every exit, whether it is a success, a failure or an early return.
            FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = C;
            layoutSuspended.Clear();
            SheetFlags.Clear();
            if (sheetLayoutSuspended)
            {
                this.ResumeSheetViewLayout(processUIManager);
            }

            // Each sheet of the control is marked as not layout-dirty after any outcome.
            if (this.spreadControl != null)
            {
                foreach (SheetView sheet in this.spreadControl.Sheets)
                {
                    sheet.isLayoutDirty = false;
                }

                // On failure, the UI manager and layout resume before the control is reset, so the
                // partly loaded workbook is discarded.
                if (setIgnoreSupport)
                {
                    if (processUIManager != null)
                        processUIManager.ResumeProcessUIManager();
                    this.spreadControl.ResumeLayout();
                    this.spreadControl.Reset();
                }
            }
            else if (this.sheetView != null && this.sheetView.StyleModel is DefaultSheetStyleModel)
            {
                this.sheetView.isLayoutDirty = false;
            }
            // Per-open caches are cleared here so the next open starts without leftovers: the
            // current named style, the last sheet index and the images.
            this.currentNamedStyle = null;
            this.lastSheetIndex = -1;
            this.imageCache.Clear();
        }
        // This step runs only after a load that did not throw. It applies the loaded default style
        // name to the sheet at mappedSheetIndex, which is assigned only when b is not -1.
        if ((c != -1) && (this.spreadControl != null))
        {
            this.spreadControl.Sheets[this.mappedSheetIndex].DefaultStyleName = this.defaultStyleName;
        }
        return r;
    }

    /// <summary>
    /// Undoes the lone sheet's suspension in OpenFile: the owner of every view resumes layout, then
    /// the UI manager resumes.
    /// </summary>
    private void ResumeSheetViewLayout(FarPoint.Win.Spread.SpreadWinUIManager processUIManager)
    {
        foreach (SpreadView spreadView in this.sheetView.SpreadViews)
        {
            spreadView.Owner.ResumeLayout();
        }
        if (processUIManager != null)
            processUIManager.ResumeProcessUIManager();
    }

    /// <summary>
    /// Runs only when the open succeeded and the SetDataFormulaGeneralToDetermineValueType flag is
    /// in openFlags. In that case, each sheet of the control is trimmed through ApplySheetStyle.
    /// With only a lone sheet, no sheet is trimmed. The two index lists are cleared only past the
    /// early return, so they keep their contents when the method returns early.
    /// </summary>
    private void ProcessSheets(FarPoint.Win.Spread.RalraNo fpStread, FarPoint.Win.Spread.SheetView sheetView, bool r)
    {
        if (!r || (this.openFlags & FarPoint.Excel.ExcelOpenFlags.SetDataFormulaGeneralToDetermineValueType) != FarPoint.Excel.ExcelOpenFlags.SetDataFormulaGeneralToDetermineValueType)
            return;
        if (fpStread != null)
        {
            for (int tab = 0; tab < fpStread.Sheets.Count; ++tab)
            {
                this.ApplySheetStyle(fpStread.Sheets[tab], tab);
            }
        }
        this.deferredIndexes.Clear();
        this.columnIndexes.Clear();
    }

    /// <summary>
    /// Passes the sheet and its tab index to SheetWriter.TrimSheetToUsedArea.
    /// </summary>
    private void ApplySheetStyle(FarPoint.Win.Spread.SheetView sheet, int tab)
    {
        SheetWriter.TrimSheetToUsedArea(sheet, tab);
    }

    /// <summary>
    /// Asks the handler to fill an info list from path a instead of loading cells. The list is
    /// passed as the third argument, the sheet index is -1, and no flags are set. b is passed
    /// through. Unlike OpenFile, no state is reset, and every exception, including password
    /// protection, is wrapped in an ApplicationException.
    /// </summary>
    public ArrayList ReadWorkbookInfo(string a, string b)
    {
        FarPoint.Excel.ExcelFileHandler excelFileHandler = FileHandler;
        ArrayList arrayList = new ArrayList();
        try
        {
            excelFileHandler.Open(a, null, arrayList, -1, FarPoint.Excel.ExcelOpenFlags.NoFlagsSet, b);
        }
        catch (Exception e)
        {
            ApplicationException ex = new ApplicationException(SpreadResources.Strings.GetString("RalraNo.OpenFileError"), e);
            throw ex;
        }

        return arrayList;
    }

    /// <summary>
    /// Saves with no flags and a null third argument.
    /// </summary>
    public bool SaveFile(string a)
    {
        return this.SaveWorkbook(a, FarPoint.Excel.ExcelSaveFlags.NoFlagsSet, null);
    }

    /// <summary>
    /// Saves with the given flags and a null third argument.
    /// </summary>
    public bool SaveFile(string a, FarPoint.Excel.ExcelSaveFlags b)
    {
        return this.SaveWorkbook(a, b, null);
    }

    /// <summary>
    /// Saves the workbook to path a with flags b, passes c to the handler, and returns the
    /// handler's result. The workbook set's language package is forced to English for the save and
    /// restored in finally, even if Save throws. Each drawing container gets m_ch before the save.
    /// Because m_cg and the clearing of definedNameFlags come after the finally block, they run
    /// only when Save returns normally.
    /// </summary>
    public bool SaveWorkbook(string a, FarPoint.Excel.ExcelSaveFlags b, string c)
    {
        bool r = true;
        this.ResetState();
        this.saveFlags = b;
        bool ignoreSupport = FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport;
        var wbSet = spreadControl?.AsWorkbook().WorkbookSet;
        // Without a control, English is only a default value here and is never applied or
        // restored.
        var previousLanguage = wbSet != null ? wbSet.LanguagePackage : GrapeCity.Spreadsheet.Localization.LanguagePackage.English;
        try
        {
            if (wbSet != null)
                wbSet.LanguagePackage = GrapeCity.Spreadsheet.Localization.LanguagePackage.English;

            if (this.spreadControl != null)
            {
                foreach (SheetView sheet in this.spreadControl.Sheets)
                {
                    if (sheet.DrawingContainer != null)
                    {
                        sheet.DrawingContainer.m_ch();
                    }
                }
            }

            // With DocumentCaching, the workbook and file cached on the control by OpenFile are
            // handed back to the handler before saving. This branch expects a control.
            if ((b & FarPoint.Excel.ExcelSaveFlags.DocumentCaching) == FarPoint.Excel.ExcelSaveFlags.DocumentCaching)
            {
                FileHandler.OpeningXlsWorkbook = spreadControl.EditorControl2;
                FileHandler.OpeningXlsFile = spreadControl.ComplexDataSource;
            }
            // The parser flag is set true only around Save. The finally block restores its earlier
            // value.
            FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = true;
            FarPoint.Excel.ExcelFileHandler excelFileHandler = FileHandler;
            r = excelFileHandler.Save(a, b, c);
        }
        finally
        {
            if (wbSet != null)
                wbSet.LanguagePackage = previousLanguage;
            FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = ignoreSupport;

            // Background image caches are cleared on every sheet after any outcome. With no
            // control, only the lone sheet's cache is cleared.
            if (this.spreadControl != null)
            {
                foreach (SheetView view in this.spreadControl.Sheets)
                {
                    view.ClearBackgroundImageCache();
                }
            }
            else if (this.sheetView != null)
            {
                this.sheetView.ClearBackgroundImageCache();
            }
        }
        this.definedNameFlags.Clear();
        if (this.spreadControl != null)
        {
            foreach (SheetView sheet in this.spreadControl.Sheets)
            {
                if (sheet.DrawingContainer != null)
                {
                    sheet.DrawingContainer.m_cg();
                }
            }
        }

        return r;
    }

    /// <summary>
    /// Checks whether the stream holds an Excel workbook and sets workbookType. A new handler is
    /// built here, so the shared FileHandler's state is left alone. The handler sets r to true for
    /// the Excel 2007 format, which gives Excel2007Workbook; false gives BiffWorkbook, and a
    /// non-Excel stream gives Unknown. hasExternalLink is whatever the handler reports, and it is
    /// false beforehand.
    /// </summary>
    public bool DetectExcelStream(Stream stream, ref FarPoint.Excel.ExcelWorkbookType workbookType, out bool hasExternalLink)
    {
        FarPoint.Excel.ExcelFileHandler excelFileHandler = new FarPoint.Excel.ExcelFileHandler(this, spreadControl == null ? null : spreadControl.Workbook);
        bool r = true;
        hasExternalLink = false;
        bool isExcel = excelFileHandler.IsExcelStream(stream, ref r, out hasExternalLink);
        if (isExcel)
        {
            if (r)
            {
                workbookType = FarPoint.Excel.ExcelWorkbookType.Excel2007Workbook;
            }
            else
            {
                workbookType = FarPoint.Excel.ExcelWorkbookType.BiffWorkbook;
            }
        }
        else
        {
            workbookType = FarPoint.Excel.ExcelWorkbookType.Unknown;
        }
        return isExcel;
    }

    /// <summary>
    /// The stream counterpart of OpenFile, with the same index, prefix and error handling but
    /// several differences. The UI manager and the lone sheet's layout are not suspended. The
    /// target sheet is refreshed before the load instead of after it. Background transparency and
    /// m_f are not applied. A failed load with no sheets does not reset the control. Any non-Excel
    /// exception is wrapped, even one whose message is "PasswordProtected".
    /// </summary>
    public bool OpenStream(Stream a, int b, int c, FarPoint.Excel.ExcelOpenFlags d, string e)
    {
        bool r = true;
        this.layoutSuspended = new Dictionary<SheetView, bool>();
        this.SheetFlags = new Dictionary<SheetView, bool>();
        bool C = FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport;
        bool setIgnoreSupport = false;
        try
        {
            FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = true;
            if (b == -1)
            {
                if (c == -1)
                {
                    if (this.spreadControl != null)
                    {
                        this.ResetState();
                        this.activeSheetIndex = -1;
                    }
                    else if (this.sheetView != null)
                    {
                        this.currentSheet += 1;
                        this.namePrefix = "x" + this.currentSheet.ToString(CultureInfo.InvariantCulture) + "-";
                        this.activeSheetIndex = 0;
                    }
                }
                else
                {
                    this.currentSheet += 1;
                    this.namePrefix = "x" + this.currentSheet.ToString(CultureInfo.InvariantCulture) + "-";
                    this.activeSheetIndex = c;
                }
            }
            else if (b != -1)
            {
                // Unlike OpenFile, the prefix is recomputed only when the sheet has an owner.
                // Otherwise, it keeps the value from the earlier call unless the -1 fallback below
                // runs.
                if (this.sheetView != null && this.sheetView.RalraNo != null)
                {
                    this.currentSheet = this.sheetView.RalraNo.Sheets.IndexOf(this.sheetView);
                    this.namePrefix = "x" + this.currentSheet.ToString(CultureInfo.InvariantCulture) + "-";
                }

                if (this.currentSheet == -1)
                {
                    this.currentSheet = (spreadControl == null) ? Guid.NewGuid().GetHashCode() : b;
                    this.namePrefix = "x" + this.currentSheet.ToString(CultureInfo.InvariantCulture) + "-";
                }
                if (c == -1)
                {
                    c = 0;
                }
                this.activeSheetIndex = c;
                this.mappedSheetIndex = b;
            }
            else
            {
                return false;
            }

            // This refresh runs before the handler loads data into the sheet. It uses the same
            // choice of sheet and the same isCellBusy save and restore as in OpenFile.
            var view = this.sheetView ?? ((this.spreadControl != null && b != -1) ? spreadControl.Sheets[b] : null);
            if (view != null)
            {
                var flag = view.isCellBusy;
                view.isCellBusy = true;
                try
                {
                    view.ReloadSparklineFormulas();
                    view.RefreshSelectionHandler();
                }
                finally
                {
                    view.isCellBusy = flag;
                }
            }

            if (this.spreadControl != null)
            {
                this.spreadControl.SuspendLayout();
                this.spreadControl.AllowCellOverflow = false;
                this.spreadControl.EnableCrossSheetReference = true;
            }
            this.openFlags = d;
            this.hasSuffix = this.HasLegacyNamedStyles();
            if (this.hasSuffix)
            {
                this.sheetNameSuffix = "-" + DateTime.Now.Ticks.ToString();
            }
            FarPoint.Excel.ExcelFileHandler excelFileHandler = FileHandler;
            // A null path and the stream a select stream loading. The other arguments match
            // OpenFile's.
            r = excelFileHandler.Open(null, a, null, c, d, e, this.warnings);
            // This check uses the control without a null test, so a stream open with
            // DoNotRecalculateAfterLoad is meant for a control-backed bridge.
            if ((d & FarPoint.Excel.ExcelOpenFlags.DoNotRecalculateAfterLoad) == FarPoint.Excel.ExcelOpenFlags.DoNotRecalculateAfterLoad)
            {
                this.spreadControl.Workbook.WorkbookSet.CalculationEngine.Calculation = default(GrapeCity.Spreadsheet.Calculation);
            }
            this.ProcessSheets(this.spreadControl, this.sheetView, r);
            this.HideCameraShapes();
            this.generatedStyleNames.Clear();

            if (this.spreadControl != null)
            {
                this.spreadControl.AllowCellOverflow = true;
                this.spreadControl.BorderCollapse = FarPoint.Win.Spread.BorderCollapse.Collapse;
                this.spreadControl.ButtonDrawMode = FarPoint.Win.Spread.ButtonDrawModes.CurrentCell;
                this.spreadControl.ResumeLayout();
                this.spreadControl.AllowUserFormulas = true;
                // Cross-sheet references were switched on above, so this branch normally runs
                // whenever recalculation is wanted. Every sheet is refreshed, and then the active
                // sheet is recalculated.
                if (this.spreadControl.EnableCrossSheetReference && (d & FarPoint.Excel.ExcelOpenFlags.DoNotRecalculateAfterLoad) != FarPoint.Excel.ExcelOpenFlags.DoNotRecalculateAfterLoad)
                {
                    foreach (SheetView sheet in this.spreadControl.Sheets)
                    {
                        sheet.isFreezing = false;
                        var sheetFlag = sheet.isCellBusy;
                        sheet.isCellBusy = true;
                        try
                        {
                            sheet.ReloadSparklineFormulas();
                            sheet.RefreshSelectionHandler();
                        }
                        finally
                        {
                            sheet.isCellBusy = sheetFlag;
                        }
                    }
                    // Inside this branch d lacks the DoNotRecalculateAfterLoad bit, so the
                    // inequality always holds. Only a null active sheet skips Recalculate.
                    if (d != FarPoint.Excel.ExcelOpenFlags.DoNotRecalculateAfterLoad && this.spreadControl.ActiveSheet != null)
                    {
                        this.spreadControl.ActiveSheet.Recalculate();
                    }
                }
                else
                {
                    // When recalculation is suppressed, sheets only lose isFreezing. The per-sheet
                    // refresh runs only when the flag is absent and cross-sheet references were
                    // turned off.
                    foreach (SheetView sheet in this.spreadControl.Sheets)
                    {
                        sheet.isFreezing = false;
                        if ((d & FarPoint.Excel.ExcelOpenFlags.DoNotRecalculateAfterLoad) != FarPoint.Excel.ExcelOpenFlags.DoNotRecalculateAfterLoad)
                        {
                            var sheetFlag = sheet.isCellBusy;
                            sheet.isCellBusy = true;
                            try
                            {
                                sheet.ReloadSparklineFormulas();
                                sheet.RefreshSelectionHandler();
                            }
                            finally
                            {
                                sheet.isCellBusy = sheetFlag;
                            }
                        }
                    }
                }
            }
        }
        catch (FarPoint.Excel.ExcelException ex)
        {
            setIgnoreSupport = true;
            if (ex.Code == FarPoint.Excel.ExcelExceptionCode.PasswordProtected)
            {
                throw;
            }
            FarPoint.Excel.ExcelException openError = new FarPoint.Excel.ExcelException(string.Format(SpreadResources.Strings.GetString("RalraNo.OpenFileError2"), ex.Message), ex);
            throw openError;
        }
        catch (Exception e2)
        {
            setIgnoreSupport = true;
            ApplicationException r2 = new ApplicationException(SpreadResources.Strings.GetString("RalraNo.OpenFileError"), e2);
            throw r2;
        }
        finally
        {
            FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = C;
            layoutSuspended.Clear();
            SheetFlags.Clear();
            if (this.spreadControl != null)
            {
                foreach (SheetView sheet in this.spreadControl.Sheets)
                {
                    sheet.isLayoutDirty = false;
                }

                // On failure, the UI manager is taken straight from the control's workbook set and
                // resumed, then layout resumes and the control is reset.
                if (setIgnoreSupport)
                {
                    ((AppWorkbookSet)this.spreadControl.Workbook.WorkbookSet).WinUIManager.ResumeProcessUIManager();
                    this.spreadControl.ResumeLayout();
                    this.spreadControl.Reset();
                }
            }
            else if (this.sheetView != null && this.sheetView.StyleModel is DefaultSheetStyleModel)
            {
                this.sheetView.isLayoutDirty = false;
            }
            this.currentNamedStyle = null;
            this.lastSheetIndex = -1;
            this.imageCache.Clear();
        }
        // As in OpenFile, this runs only after a load that did not throw, and it writes the
        // default style name to the sheet at mappedSheetIndex.
        if ((c != -1) && (this.spreadControl != null))
        {
            this.spreadControl.Sheets[this.mappedSheetIndex].DefaultStyleName = this.defaultStyleName;
        }
        return r;
    }

    /// <summary>
    /// The stream counterpart of ReadWorkbookInfo. It passes a null path, the stream a and a new
    /// list. Every failure is wrapped in an ApplicationException.
    /// </summary>
    public ArrayList ReadStreamInfo(Stream a, string b)
    {
        FarPoint.Excel.ExcelFileHandler excelFileHandler = FileHandler;
        ArrayList arrayList = new ArrayList();
        try
        {
            excelFileHandler.Open(null, a, arrayList, -1, FarPoint.Excel.ExcelOpenFlags.NoFlagsSet, b);
        }
        catch (Exception e)
        {
            ApplicationException ex = new ApplicationException(SpreadResources.Strings.GetString("RalraNo.OpenFileError"), e);
            throw ex;
        }

        return arrayList;
    }

    /// <summary>
    /// Saves to the stream with no flags and a null third argument.
    /// </summary>
    public bool SaveToStream(System.IO.Stream a)
    {
        return this.SaveToStreamWithOptions(a, FarPoint.Excel.ExcelSaveFlags.NoFlagsSet, null);
    }

    /// <summary>
    /// Saves to the stream with the given flags and a null third argument.
    /// </summary>
    public bool SaveToStream(System.IO.Stream a, FarPoint.Excel.ExcelSaveFlags b)
    {
        return this.SaveToStreamWithOptions(a, b, null);
    }

    /// <summary>
    /// The stream counterpart of SaveWorkbook. m_ch is called before the try block. The language
    /// package is switched and restored inside the try block, around Save. The DocumentCaching flag
    /// is only passed on to Save; no cached objects are handed to the handler. As in SaveWorkbook,
    /// m_cg and the clearing of definedNameFlags run only when Save returns normally.
    /// </summary>
    public bool SaveToStreamWithOptions(System.IO.Stream a, FarPoint.Excel.ExcelSaveFlags b, string c)
    {
        bool r = true;
        this.ResetState();
        this.saveFlags = b;
        if (this.spreadControl != null)
        {
            foreach (SheetView sheet in this.spreadControl.Sheets)
            {
                if (sheet.DrawingContainer != null)
                {
                    sheet.DrawingContainer.m_ch();
                }

            }
        }
        bool ignoreSupport = FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport;
        try
        {
            FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = true;
            FarPoint.Excel.ExcelFileHandler excelFileHandler = FileHandler;
            var wbSet = spreadControl?.AsWorkbook().WorkbookSet;
            var previousLanguage = wbSet != null ? wbSet.LanguagePackage : GrapeCity.Spreadsheet.Localization.LanguagePackage.English;
            if (wbSet != null)
                wbSet.LanguagePackage = GrapeCity.Spreadsheet.Localization.LanguagePackage.English;
            r = excelFileHandler.Save(a, b, c);
            if (wbSet != null)
                wbSet.LanguagePackage = previousLanguage;
        }
        finally
        {
            // The parser flag and the background image caches are restored or cleared whatever the
            // outcome of Save.
            FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = ignoreSupport;

            if (this.spreadControl != null)
            {
                foreach (SheetView view in this.spreadControl.Sheets)
                {
                    view.ClearBackgroundImageCache();
                }
            }
            else if (this.sheetView != null)
            {
                this.sheetView.ClearBackgroundImageCache();
            }
        }
        this.definedNameFlags.Clear();
        if (this.spreadControl != null)
        {
            foreach (SheetView sheet in this.spreadControl.Sheets)
            {
                if (sheet.DrawingContainer != null)
                {
                    sheet.DrawingContainer.m_cg();
                }
            }
        }

        return r;
    }

    /// <summary>
    /// Stores f in isFinished and always reports success.
    /// </summary>
    public bool ExcelSet1904(bool f)
    {
        isFinished = f;
        return true;
    }

    /// <summary>
    /// Appends name a to the last inner list of externNames2 and always returns true. An empty
    /// outer list first gets a new inner list. A null last entry is replaced by a new list. For
    /// example, with [[A],[B]], adding "C" gives [[A],[B,C]].
    /// </summary>
    public bool ExcelSetExternName(string a)
    {
        short inb = (short)this.externNames2.Count;
        if (inb == 0)
        {
            this.externNames2.Add(new ArrayList());
            inb = 1;
        }
        else if (this.externNames2[inb - 1] == null)
        {
            this.externNames2[inb - 1] = new ArrayList();
        }
        ((ArrayList)this.externNames2[inb - 1]).Add(a);

        return true;
    }

    /// <summary>
    /// Adds rule c to sheet a for ranges b. Null or empty ranges add nothing. A rule that can stop
    /// is set to StopIfTrue. For a formula rule on a DefaultSheetDataModel, each formula is parsed
    /// and checked against the rule's restrictions. A formula that fails to parse, or that hits a
    /// restriction, is replaced by "#REF!" and logged as a warning. The rule is still added to the
    /// model afterwards.
    /// </summary>
    private void ApplyConditionalFormatting(FarPoint.Win.Spread.SheetView a, FarPoint.Win.Spread.Model.CellRange[] b, FarPoint.Win.Spread.IConditionalFormattingRule c)
    {
        if ((b != null) && (b.Length != 0))
        {
            FarPoint.Win.Spread.IStopablePrePaintConditionalFormattingRule stopableRule = c as FarPoint.Win.Spread.IStopablePrePaintConditionalFormattingRule;
            if (stopableRule != null)
            {
                stopableRule.StopIfTrue = true;
            }
            if ((c is IFormulaAccessor) && (a.DataModel is FarPoint.Win.Spread.Model.DefaultSheetDataModel))
            {
                IFormulaAccessor formulaRule = (IFormulaAccessor)c;
                FarPoint.Win.Spread.Model.DefaultSheetDataModel dataModel = (FarPoint.Win.Spread.Model.DefaultSheetDataModel)a.DataModel;
                FarPoint.Win.Spread.Model.Parser parser = new FarPoint.Win.Spread.Model.Parser();
                FarPoint.Win.Spread.Model.DefaultSheetDataModel.CalcSettings calcSettings = dataModel.CalcController;
                int formulaCount = formulaRule.FormulaCount;
                // This test only guards the loop, since a count of zero would run no iterations
                // anyway.
                if (formulaRule.FormulaCount > 0)
                {
                    for (int i = 0; i < formulaCount; i++)
                    {
                        string formula = formulaRule.GetFormula(i);
                        FarPoint.CalcEngine.Expression expression = null;
                        bool hasError = false;
                        FarPoint.Win.Spread.Model.FormulaRestrictedCondition restrictions = FarPoint.Win.Spread.Model.FormulaRestrictedCondition.None;
                        try
                        {
                            // Each formula is parsed as if at row 0, column 0, using the sheet's
                            // R1C1 or A1 style and the calc controller's functions, names, sheets
                            // and lookup.
                            expression = parser.Parse(formula, 0, 0, dataModel.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1, calcSettings.functions, calcSettings.NamedFormulas, calcSettings.Sheets, calcSettings.Lookup);
                            restrictions = dataModel.GetRestrictedConditions(expression, formulaRule.GetRestrictions());
                        }
                        catch (FarPoint.Win.Spread.Model.ParseException)
                        {
                            this.warnings.AddWarning(resourceManager.GetString("errExcelFormulaEvaluationError"), FarPoint.Excel.ExcelWarningCode.ConditionalFormattingFormulaInvalid, formula);
                            hasError = true;
                        }
                        catch (System.FormatException)
                        {
                            this.warnings.AddWarning(resourceManager.GetString("errExcelFormulaEvaluationError"), FarPoint.Excel.ExcelWarningCode.ConditionalFormattingFormulaInvalid, formula);
                            hasError = true;
                        }
                        catch (Exception ex)
                        {
                            ApplicationException error = new ApplicationException(SpreadResources.Strings.GetString("RalraNo.SetCellFormulaError"), ex);
                            throw (error);
                        }
                        // When parsing failed, restrictions stays None, so only the parse warning
                        // is issued. Otherwise, each restriction bit adds its own warning. For
                        // example, CustomName together with ArrayExpression gives "#REF!" plus two
                        // warnings.
                        if (restrictions != FarPoint.Win.Spread.Model.FormulaRestrictedCondition.None || hasError)
                        {
                            formulaRule.SetFormula(i, "#REF!");
                            if ((restrictions & FarPoint.Win.Spread.Model.FormulaRestrictedCondition.CustomName) == FarPoint.Win.Spread.Model.FormulaRestrictedCondition.CustomName)
                            {
                                this.warnings.AddWarning(resourceManager.GetString("CF_NotSupportCustomNameFormula"), FarPoint.Excel.ExcelWarningCode.ConditionalFormattingFormulaInvalid, formula);
                            }
                            if ((restrictions & FarPoint.Win.Spread.Model.FormulaRestrictedCondition.RangeResult) == FarPoint.Win.Spread.Model.FormulaRestrictedCondition.RangeResult)
                            {
                                this.warnings.AddWarning(resourceManager.GetString("CF_NotSupportRangeResultFormula"), FarPoint.Excel.ExcelWarningCode.ConditionalFormattingFormulaInvalid, formula);
                            }
                            if ((restrictions & FarPoint.Win.Spread.Model.FormulaRestrictedCondition.RelativeFormula) == FarPoint.Win.Spread.Model.FormulaRestrictedCondition.RelativeFormula)
                            {
                                this.warnings.AddWarning(resourceManager.GetString("CF_NotSupportRelativeFormulaFormula"), FarPoint.Excel.ExcelWarningCode.ConditionalFormattingFormulaInvalid, formula);
                            }
                            if ((restrictions & FarPoint.Win.Spread.Model.FormulaRestrictedCondition.MultiRangeExpression) == FarPoint.Win.Spread.Model.FormulaRestrictedCondition.MultiRangeExpression)
                            {
                                this.warnings.AddWarning(resourceManager.GetString("CF_NotSupportMultiRangeFormula"), FarPoint.Excel.ExcelWarningCode.ConditionalFormattingFormulaInvalid, formula);
                            }
                            if ((restrictions & FarPoint.Win.Spread.Model.FormulaRestrictedCondition.ArrayExpression) == FarPoint.Win.Spread.Model.FormulaRestrictedCondition.ArrayExpression)
                            {
                                this.warnings.AddWarning(resourceManager.GetString("CF_NotSupportArrayFormula"), FarPoint.Excel.ExcelWarningCode.ConditionalFormattingFormulaInvalid, formula);
                            }
                        }
                    }
                }
            }
            // The rule is added whether or not its formulas were replaced, so an invalid rule
            // survives as a "#REF!" rule.
            FarPoint.Win.Spread.ConditionalFormattingUtils.AddRulesToModel(a.conditionalFormatting, b, true, true, true, false, new FarPoint.Win.Spread.IConditionalFormattingRule[] { c });
        }
    }

    /// <summary>
    /// Maps the reader's font style flags to a SpreadFontStyle. Bold together with italic gives
    /// BoldItalic. Italic alone gives Italic. Regular is used only when neither bold nor italic is
    /// set. Underline wins over no-underline, and strikeout wins over no-strikeout. A null style
    /// leaves all three parts NotSet.
    /// </summary>
    private FarPoint.Win.Spread.SpreadFontStyle BuildFontStyle(FarPoint.Excel.JalneFenSupportFontStyle style)
    {
        var boldItalic = FarPoint.Win.Spread.RegularBoldItalicFontStyle.NotSet;
        var underline = FarPoint.Win.Spread.UnderlineFontStyle.NotSet;
        var strikeout = FarPoint.Win.Spread.StrikeoutFontStyle.NotSet;

        if (style != null)
        {
            if (style.IsBoldFontStyleSet)
            {
                if (style.IsItalicFontStyleSet)
                {
                    boldItalic = (FarPoint.Win.Spread.RegularBoldItalicFontStyle.BoldItalic);
                }
                else
                {
                    boldItalic = (FarPoint.Win.Spread.RegularBoldItalicFontStyle.Bold);
                }
            }
            else if (style.IsItalicFontStyleSet)
            {
                boldItalic = (FarPoint.Win.Spread.RegularBoldItalicFontStyle.Italic);
            }
            else if (style.IsRegularFontStyleSet)
            {
                boldItalic = (FarPoint.Win.Spread.RegularBoldItalicFontStyle.Regular);
            }

            if (style.IsUnderlineFontStyleSet)
            {
                underline = (FarPoint.Win.Spread.UnderlineFontStyle.Underline);
            }
            else if (style.IsNoUnderlineFontStyleSet)
            {
                underline = (FarPoint.Win.Spread.UnderlineFontStyle.None);
            }

            if (style.IsStrikeoutFontStyleSet)
            {
                strikeout = (FarPoint.Win.Spread.StrikeoutFontStyle.Strikeout);
            }
            else if (style.IsNoStrikeoutFontStyle)
            {
                strikeout = (FarPoint.Win.Spread.StrikeoutFontStyle.None);
            }
        }

        FarPoint.Win.Spread.SpreadFontStyle fontStyle = new FarPoint.Win.Spread.SpreadFontStyle(boldItalic, strikeout, underline);

        // When IsFontStyleSet reports false, null is returned instead of a style.
        if (!fontStyle.IsFontStyleSet())
            return null;

        return fontStyle;
    }
}
