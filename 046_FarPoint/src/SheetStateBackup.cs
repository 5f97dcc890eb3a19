/*
 * Saves per-sheet state of a workbook's spread control and writes it back later, choosing what to
 * keep from a set of Excel save flags. BackupSheetState must run first: it sizes the per-sheet
 * arrays from the current sheet count, and RestoreSheetState reads those arrays by the same
 * positions, so the sheet count and order must not change in between. With flag 32 set, only
 * outline storage and views are kept; otherwise styles, header and footer styles, conditional
 * formats, default size flags and views are kept, plus row axes under flag 4096 and validations
 * under flag 16384. Restore suspends the set's UI manager while it writes state back.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using ExcelSaveFlags = FarPoint.Excel.ExcelSaveFlags;
using RalraNoWinUIManager = FarPoint.Win.Spread.SpreadWinUIManager;
using ConditionalFormatting = GrapeCity.Spreadsheet.ConditionalFormatting;
using TableColumn = GrapeCity.Spreadsheet.TableColumn;

internal class SheetStateBackup
{
    /// <summary>
    /// Per sheet: [i,0] holds the sheet's style storage, [i,1] its row header's, and [i,2] its
    /// column header's.
    /// </summary>
    private object[,] styleBackups;
    private object[] aggregationStyleBackups;
    private object workbookStyleBackup;
    private object[] rowAxisBackups;
    private object[] extraBackups;
    private object[] outlineBackups;
    private object[] viewBackups;
    /// <summary>
    /// int.MaxValue marks a sheet whose default row height was explicitly set at backup,
    /// int.MinValue one where it was not; the column width array uses the same encoding.
    /// </summary>
    private int[] defaultRowHeightStates;
    private int[] defaultColumnWidthStates;
    private List<ConditionalFormatting>[] conditionalFormattings;
    /// <summary>
    /// Keyed by sheet index; created only when some sheet has validations to keep, so it can stay
    /// null.
    /// </summary>
    private Dictionary<int, DataValidations> validationBackups;
    private Dictionary<string, TableColumn[]> tableColumnBackups;
    private Dictionary<string, AutoFilter> autoFilterBackups;
    private ExcelSaveFlags saveFlags;
    private SpreadWorkbookImpl workbook;

    public SheetStateBackup(SpreadWorkbookImpl workbook, ExcelSaveFlags saveFlags)
    {
        this.workbook = workbook;
        this.saveFlags = saveFlags;
    }

    public void BackupSheetState()
    {
        var spreadReference = workbook.spreadControl;
        var sheetCount = spreadReference.Sheets.Count;
        // Every array is sized to the sheet count at backup time and indexed by the control's
        // sheet position.
        styleBackups = new object[sheetCount, 3];
        conditionalFormattings = new List<ConditionalFormatting>[sheetCount];
        aggregationStyleBackups = new object[sheetCount];
        defaultRowHeightStates = new int[sheetCount];
        defaultColumnWidthStates = new int[sheetCount];
        outlineBackups = new object[sheetCount];
        viewBackups = new object[sheetCount];

        // Each flag is a bit of the save flags; for example 32 | 4096 = 4128 makes isNoRowOutline
        // and isNoCustomRowHeight true, so only the outline-only branch below runs and the
        // row-height flag has no effect.
        bool isNoValidation = ((int)saveFlags & 16384) == 16384;
        bool isNoUnsupportedFeatures = ((int)saveFlags & 8) == 8;
        bool isNoRowOutline = ((int)saveFlags & 32) == 32;
        bool isNoCustomRowHeight = ((int)saveFlags & 4096) == 4096;

        if (!isNoRowOutline)
        {
            // Workbook-level style storage is backed up only in this branch.
            workbookStyleBackup = workbook.BackUpStyleStorage();
            if (isNoCustomRowHeight)
            {
                // Allocated only when flag 4096 is set; restore uses a null array to skip row axis
                // restore.
                rowAxisBackups = new object[sheetCount];
            }
            for (int i = 0; i < sheetCount; ++i)
            {
                var sheetView = spreadReference.Sheets[i];
                // The view comes by index but the wrapper sheet is looked up by the view's name,
                // so both must refer to the same sheet.
                var wrapperSheet = (SpreadWorksheet2)(workbook).Sheets[sheetView.SheetName];

                styleBackups[i, 0] = wrapperSheet.Export_BackupStyleStorage();
                styleBackups[i, 1] = (wrapperSheet.RowHeader as SpreadWorksheet).Export_BackupStyleStorage();
                styleBackups[i, 2] = (wrapperSheet.ColumnHeader as SpreadWorksheet).Export_BackupStyleStorage();
                // Only sheets whose column footer model is an AggregationDataModel get a footer
                // style entry; the others stay null and are skipped on restore.
                var aggDataModel = sheetView.Models.ColumnFooterDataModel3 as AggregationDataModel;
                if (aggDataModel != null)
                {
                    aggregationStyleBackups[i] = aggDataModel.footerSheet.Export_BackupStyleStorage();
                }
                if (isNoCustomRowHeight)
                {
                    rowAxisBackups[i] = wrapperSheet.Export_BackupRowAxisStorage();
                }

                if (wrapperSheet.Layout.IsDefaultRowHeightSet())
                    defaultRowHeightStates[i] = int.MaxValue;
                else
                    defaultRowHeightStates[i] = int.MinValue;

                if (wrapperSheet.Layout.IsDefaultColumnWidthSet())
                    defaultColumnWidthStates[i] = int.MaxValue;
                else
                    defaultColumnWidthStates[i] = int.MinValue;

                wrapperSheet.OffsetTableRanges(saveFlags);
                viewBackups[i] = wrapperSheet.Export_BackupView();
                conditionalFormattings[i] = wrapperSheet.Export_BackupConditionalFormats();

                if (isNoValidation)
                {
                    // A sheet with null validations gets no entry, which restore later treats as
                    // restoring null.
                    var validations = wrapperSheet.Export_BackUpValidations();
                    if (validations != null)
                    {
                        if (validationBackups == null)
                            validationBackups = new Dictionary<int, DataValidations>();

                        validationBackups.Add(i, validations);
                    }
                }
            }

        }
        else
        {
            // Under flag 32 only the outline storage and the view are kept for each sheet.
            for (int i = 0; i < sheetCount; ++i)
            {
                var sheetView = spreadReference.Sheets[i];
                var wrapperSheet = (SpreadWorksheet2)(workbook).Sheets[sheetView.SheetName];
                outlineBackups[i] = wrapperSheet.Export_BackupOutlineStorage();
                viewBackups[i] = wrapperSheet.Export_BackupView();
            }

        }
    }

    public void RestoreSheetState(Action<SheetView> afterRestore)
    {
        var spreadReference = workbook.spreadControl;
        // UI processing is suspended while state is written back and resumed after the workbook
        // style storage is reattached.
        var winUIManager = workbook != null ? ((CustomWorkbookSet)(workbook).WorkbookSet).WinUIManager : null;
        if (winUIManager != null)
        {
            winUIManager.SuspendProcessUIManager();
        }

        var sheetCount = spreadReference.Sheets.Count;
        List<ConditionalFormatting> cfList;
        bool isNoRowOutline = ((int)saveFlags & 32) == 32;
        bool isNoValidation = ((int)saveFlags & 16384) == 16384;
        bool isNoUnsupportedFeatures = ((int)saveFlags & 8) == 8;
        if (!isNoRowOutline)
        {

            // Cached sheet styles are cleared before any style storage is restored.
            workbook.ClearSheetStyleCaches(true);

            for (int i = 0; i < sheetCount; ++i)
            {
                var sheetView = spreadReference.Sheets[i];
                var wrapperSheet = sheetView.Worksheet;
                // If the sheet view's style model has a parent that holds a style id, that id is
                // cleared before the sheet's styles are restored.
                var modelLayerSheetView = sheetView != null ? sheetView.StyleModel as IParentStyleModelSupport : null;
                if (modelLayerSheetView != null)
                {
                    var modelLayerSheetViewParent = modelLayerSheetView.Parent as IStyleIdHolder;
                    if (modelLayerSheetViewParent != null)
                    {
                        var styleId = modelLayerSheetViewParent.StyleId;
                        modelLayerSheetViewParent.ClearStyleId();
                    }
                }

                wrapperSheet.ClearDefaultNamedStyles(true);
                // Named default styles are cleared first, then the sheet, row header and column
                // header storages from styleBackups are put back.
                wrapperSheet.Export_RestoreStyleStorage(styleBackups[i, 0]);
                (wrapperSheet.RowHeader as SpreadWorksheet).Export_RestoreStyleStorage(styleBackups[i, 1]);
                (wrapperSheet.ColumnHeader as SpreadWorksheet).Export_RestoreStyleStorage(styleBackups[i, 2]);
                // A sheet with no saved conditional formats is left as it is.
                if ((cfList = conditionalFormattings[i]) != null)
                {
                    wrapperSheet.Export_RestoreConditionalFormats(cfList);
                }

                if (aggregationStyleBackups != null && aggregationStyleBackups[i] != null)
                {
                    ((sheetView.Models.ColumnFooterDataModel3 as AggregationDataModel).footerSheet).Export_RestoreStyleStorage(aggregationStyleBackups[i]);
                }

                // Only a sheet stored as int.MaxValue keeps its default row height flag; a sheet
                // stored as int.MinValue has the flag reset, which drops a default set since the
                // backup.
                if (defaultRowHeightStates[i] != int.MaxValue)
                {
                    wrapperSheet.Layout.ResetDefaultRowHeightFlag();
                }

                if (defaultColumnWidthStates[i] != int.MaxValue)
                {
                    wrapperSheet.Layout.ResetDefaultColumnWidthFlag();
                }

                // Non-null only when the backup ran with flag 4096.
                if (rowAxisBackups != null)
                {
                    wrapperSheet.Export_RestoreRowAxisStorage(rowAxisBackups[i]);
                }

                // Under flag 16384 a sheet with no saved entry has its validations restored with
                // null.
                if (isNoValidation)
                {
                    if (validationBackups != null && validationBackups.ContainsKey(i))
                        wrapperSheet.Export_RestoreValidations(validationBackups[i]);
                    else
                        wrapperSheet.Export_RestoreValidations(null);
                }

                wrapperSheet.Export_RestoreSheetView(viewBackups[i]);

                // Each table whose name is a key in the auto filter backups gets that filter back;
                // tables not in the dictionary keep their current filter.
                if (autoFilterBackups != null)
                {
                    var tables = wrapperSheet.Tables;
                    if (tables.Count > 0)
                    {
                        var tableCount = tables.Count;
                        for (int t = 0; t < tableCount; t++)
                        {
                            var table = (TableHandle)tables[t];
                            AutoFilter autoFilter;
                            if (autoFilterBackups.TryGetValue(table.Name, out autoFilter))
                            {
                                table.Export_RestoreAutoFilter(autoFilter);
                            }
                        }
                    }
                }

                // Called once per sheet after all of that sheet's state is back; the outline-only
                // branch never calls it.
                afterRestore(sheetView);
            }
        }
        else
        {
            // With flag 32 set, only outline storage and the view are put back for each sheet.
            for (int i = 0; i < sheetCount; ++i)
            {
                var sheetView = spreadReference.Sheets[i];
                var ws = sheetView.Worksheet;
                ws.Export_RestoreOutlineStorage(outlineBackups[i]);
                ws.Export_RestoreSheetView(viewBackups[i]);
            }
        }

        // The workbook style storage is reattached after all sheets, whichever branch ran.
        workbook.AttachStyleStorage(workbookStyleBackup);
        if (winUIManager != null)
        {
            winUIManager.ResumeProcessUIManager();
        }
    }
}
