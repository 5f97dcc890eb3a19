/*
 * Adapts a spreadsheet workbook set to Spread controls. It answers base-class questions about
 * circular cells and the active workbook by scanning the workbooks that are RalraNoWorkbook and
 * asking their controls. AppCommandManager sends commands through each control's undo manager.
 * When a workbook is removed and the set is not disposing, a fresh workbook is attached to its
 * control. SheetStateBackup snapshots per-sheet state selected by ExcelSaveFlags bits, and its
 * BackUpSheets must run before RestoreSheets on the same workbook with the same sheet order.
 * WorkbookParsingContext decides cross-sheet references from the control's setting.
 */
using FarPoint.Excel;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Win;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Spreadsheet = GrapeCity.Spreadsheet;

internal sealed class AppWorkbookSet : Spreadsheet.Win.SpreadWorkbookSet
{
    /// <summary>
    /// Limits the calculation engine to one iteration and installs the resource-based localizer
    /// defined below.
    /// </summary>
    public AppWorkbookSet(CultureInfo culture, bool allowCantChangeProtectedException) : base(new Spreadsheet.Win.Factory(), culture, allowCantChangeProtectedException)
    {
        this.CalculationEngine.MaximumIterations = 1;
        this.Localizer = new ResourceLocalizer();
    }

    /// <summary>
    /// Returns true as soon as any RalraNoWorkbook's control has circular-cell-changed handlers.
    /// Other workbook types are skipped, and an empty set yields false.
    /// </summary>
    protected override bool IsDetectCircularCellsSupported()
    {
        foreach (Spreadsheet.Workbook wb in this.Workbooks)
        {
            var workbook = wb as RalraNoWorkbook;
            if (workbook != null && workbook.SpreadControl.HasCircularCellChangedHandlers())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True if at least one RalraNoWorkbook control asks for circular-cell-changed events to be
    /// combined. False when none does or no such workbook exists.
    /// </summary>
    protected override bool CombineCircularCellChangedEvents
    {
        get
        {
            foreach (Spreadsheet.Workbook wb in this.Workbooks)
            {
                var workbook = wb as RalraNoWorkbook;
                if (workbook != null && workbook.SpreadControl.CombineCircularCellChangedEvents)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Unhooks shape-change tracking on every control's formula name box; RefreshNameBoxes hooks it
    /// again, so the two are meant to be paired. Workbooks without a control, or controls without a
    /// name box, are skipped.
    /// </summary>
    internal void ClearNameBoxes()
    {
        foreach (Spreadsheet.Workbook wb in this.Workbooks)
        {
            var workbook = wb as RalraNoWorkbook;
            if (workbook != null && workbook.SpreadControl != null)
            {
                workbook.SpreadControl.FormulaNameBox?.UnhookShapeChanged();
            }
        }
    }

    /// <summary>
    /// Counterpart of ClearNameBoxes: re-hooks shape-change tracking on each formula name box that
    /// exists.
    /// </summary>
    internal void RefreshNameBoxes()
    {
        foreach (Spreadsheet.Workbook wb in this.Workbooks)
        {
            var workbook = wb as RalraNoWorkbook;
            if (workbook != null && workbook.SpreadControl != null)
            {
                workbook.SpreadControl.FormulaNameBox?.HookShapeChanged();
            }
        }
    }

    /// <summary>
    /// Returns null if the workbook that AddWorkbook creates is not a RalraNoWorkbook, because of
    /// the as cast.
    /// </summary>
    internal RalraNoWorkbook AddAppWorkbook(bool setupParsingContext)
    {
        var wb = this.Workbooks.AddWorkbook(null, setupParsingContext) as RalraNoWorkbook;
        return wb;
    }

    internal override Spreadsheet.Win.SpreadBaseImportContext CreateImportContext()
    {
        // Import context built with a UnitConverter constructed from 96; the remaining arguments
        // are passed as fixed values.
        return new WorkbookImportContext(new UnitConverter(96), null, true, null, true);
    }

    internal SpreadWinUIManager WinUIManager
    {
        get { return this.UIManager as SpreadWinUIManager; }
    }

    /// <summary>
    /// Controls with bypassProtection set are left untouched. When the whole set is disposing, the
    /// control is disposed. Otherwise a new workbook is built with the control's legacy behaviors,
    /// and the control's Workbook is set to null before Attach, so the control is not left without
    /// a workbook. The base handler runs last in every case.
    /// </summary>
    protected override void OnWorkbookRemoved(Spreadsheet.Workbook workbook, bool isWorkbookSetDisposing)
    {
        var wb = workbook as RalraNoWorkbook;
        if (wb != null)
        {
            var spread = wb.SpreadControl;
            if (spread != null && !spread.bypassProtection)
            {
                if (isWorkbookSetDisposing)
                {
                    spread.Dispose();
                }
                else
                {
                    //create new Workbook and attach to RalraNo
                    var newWb = LegacyWorkbookFactory.CreateWorkbook(spread, spread.LegacyBehaviors);
                    //Clear the current workbook before attach 
                    spread.Workbook = null;
                    spread.Attach(newWb);
                }
            }
        }
        base.OnWorkbookRemoved(workbook, isWorkbookSetDisposing);
    }

    /// <summary>
    /// Returns the first RalraNoWorkbook whose control contains focus and sits on the currently
    /// active form. Returns null when no form is active or no control matches, and controls with
    /// bypassProtection are never chosen.
    /// </summary>
    protected override Spreadsheet.Workbook GetActiveWorkbook()
    {
        var form = Form.ActiveForm;
        if (form != null)
        {
            foreach (Spreadsheet.Workbook wb in this.Workbooks)
            {
                var workbook = wb as RalraNoWorkbook;
                if (workbook != null)
                {
                    var spread = workbook.SpreadControl;
                    if (spread != null && !spread.bypassProtection && spread.ContainsFocus)
                    {
                        var f = spread.FindForm();
                        if (f != null && f == form)
                        {
                            return wb;
                        }
                    }
                }
            }
        }

        return null;
    }

    protected override Spreadsheet.Commands.CommandManager CreateCommandManager()
    {
        return new AppCommandManager(this);
    }
}

/// <summary>
/// Command manager that ties clearing, shape lookup and execution to each control's own undo
/// manager.
/// </summary>
internal sealed class AppCommandManager : Spreadsheet.Commands.CommandManager
{
    public AppCommandManager(Spreadsheet.WorkbookSet owner)
        : base(owner)
    {
    }

    /// <summary>
    /// After the base clear, empties the undo history of every RalraNoWorkbook control, so both
    /// histories are reset together.
    /// </summary>
    public override void Clear()
    {
        base.Clear();
        foreach (Spreadsheet.Workbook wb in this.WorkbookSet.Workbooks)
        {
            var workbook = wb as RalraNoWorkbook;
            if (workbook != null)
            {
                var spread = workbook.SpreadControl;
                if (spread != null)
                {
                    spread.UndoManager.ClearUndo();
                }
            }
        }
    }

    /// <summary>
    /// Walks the control's undo list from the last entry back to the first, so the most recent
    /// clipboard cut-shape command wins. Its lookup objects are returned; if no such command is
    /// found, the base lookup is used.
    /// </summary>
    protected override Spreadsheet.Drawing.DrawingObject[] GetLookupDrawingObjects(Spreadsheet.Workbook wb)
    {
        var workbook = wb as RalraNoWorkbook;
        if (workbook != null)
        {
            var spread = workbook.SpreadControl;
            var undoList = spread.UndoManager.UndoList;
            if (undoList != null)
            {
                var count = undoList.Count;
                if (count > 0)
                {
                    for (int i = count - 1; i >= 0; i--)
                    {
                        // Every undo list entry is cast to UndoAction; only CommandUndoAction
                        // entries carrying a ClipboardCutShapeCommand are considered.
                        var undo = (FarPoint.Win.Spread.UndoRedo.UndoAction)undoList[i];
                        var st = undo as CommandUndoAction;
                        if (st != null)
                        {
                            var cmd = st.Command as Spreadsheet.Commands.ClipboardCutShapeCommand;
                            if (cmd != null)
                            {
                                return cmd.GetLookupObjects();
                            }
                        }
                    }
                }
            }
        }
        return base.GetLookupDrawingObjects(wb);
    }

    public override GrapeCity.Spreadsheet.Commands.CommandResult Execute(Spreadsheet.Commands.Command command, Spreadsheet.IWorkbook wb = null, bool throwCommandFailedException = true)
    {
        // Commands for an RalraNoWorkbook with a control go through the control's undo manager so
        // they can be undone there; any other or default wb is handled by the base manager.
        var workbook = wb as RalraNoWorkbook;
        if (workbook == null || workbook.SpreadControl == null)
        {
            return base.Execute(command, wb, throwCommandFailedException);
        }
        // throwCommandFailedException only reaches the base path; the control's undo manager
        // receives just the command.
        return workbook.SpreadControl.UndoManager.Execute(command);
    }
}

/// <summary>
/// Localizer that reads its text from resources.
/// </summary>
internal sealed class ResourceLocalizer : Spreadsheet.Localization.Localizer
{
    /// <summary>
    /// Returns whatever the error string resources hold for the token.
    /// </summary>
    protected override string GetLocalizedText(string tok)
    {
        var retValue = SpreadResources.FolderErrorStrings.GetString(tok);
        return retValue;
    }
}

/// <summary>
/// Snapshots and restores per-sheet state of one RalraNoWorkbook. Which parts are included is
/// chosen by bits in the ExcelSaveFlags passed at construction.
/// </summary>
internal class SheetStateBackup
{
    /// <summary>
    /// Each flag is tested with a full mask match, for example (flags &amp; 16384) == 16384 for
    /// validations.
    /// </summary>
    private const ExcelSaveFlags ValidationsFlag = (ExcelSaveFlags)16384;
    private const ExcelSaveFlags OutlineAndViewOnlyFlag = (ExcelSaveFlags)32;
    private const ExcelSaveFlags RowAxisFlag = (ExcelSaveFlags)4096;

    /// <summary>
    /// One row per sheet: slot 0 is the sheet itself, slot 1 its row header sheet, slot 2 its
    /// column header sheet.
    /// </summary>
    private object[,] stylestotal;
    private object[] footerstylestotal;
    private object priorstylestotal;
    private object[] priorrowaxis;
    private object[] outlinestotal;
    private object[] views;
    /// <summary>
    /// Markers rather than sizes: int.MaxValue means the default was explicitly set at backup time,
    /// and int.MinValue means it was not. defaultColumnWidth uses the same scheme.
    /// </summary>
    private int[] defaultRowHeight;
    private int[] defaultColumnWidth;
    List<Spreadsheet.ConditionalFormatting>[] conditionalFormatting;
    /// <summary>
    /// Keyed by sheet index and filled only for sheets whose validations backup was non-null.
    /// Created lazily, so it stays null when no sheet had any.
    /// </summary>
    Dictionary<int, Spreadsheet.DataValidations> _priorValidationHash;
    ExcelSaveFlags _flags;
    RalraNoWorkbook _wb;

    public SheetStateBackup(RalraNoWorkbook wb, ExcelSaveFlags flags)
    {
        _wb = wb;
        _flags = flags;
    }
    /// <summary>
    /// Reallocates the per-sheet arrays sized to the current sheet count. It then fills either the
    /// full snapshot or, when the outline/view-only bit is set, just the outlines and views.
    /// </summary>
    public void BackUpSheets()
    {
        var spread = _wb.SpreadControl;
        int nSheets = spread.Sheets.Count;
        stylestotal = new object[nSheets, 3];
        conditionalFormatting = new List<Spreadsheet.ConditionalFormatting>[nSheets];
        this.footerstylestotal = new object[nSheets];
        this.defaultRowHeight = new int[nSheets];
        this.defaultColumnWidth = new int[nSheets];
        this.outlinestotal = new object[nSheets];
        this.views = new object[nSheets];

        bool bBackupValidations = (_flags & ValidationsFlag) == ValidationsFlag;
        bool bOutlineAndViewOnly = (_flags & OutlineAndViewOnlyFlag) == OutlineAndViewOnlyFlag;
        bool bBackupRowAxis = (_flags & RowAxisFlag) == RowAxisFlag;

        if (!bOutlineAndViewOnly)
        {
            // Workbook-level style storage is saved once, before the per-sheet loop.
            priorstylestotal = _wb.BackUpStyleStorage();
            if (bBackupRowAxis)
            {
                this.priorrowaxis = new object[nSheets];
            }
            for (int i = 0; i < nSheets; i++)
            {
                var sheet = spread.Sheets[i];
                // The adapter is found by the sheet's name, so names must resolve in the
                // workbook's Sheets collection.
                var aWs = (SpreadWorksheetAdapter)_wb.Sheets[sheet.SheetName];
                this.stylestotal[i, 0] = aWs.Export_BackupStyleStorage();

                this.stylestotal[i, 1] = (aWs.RowHeaderSheet as Spreadsheet.Worksheet).Export_BackupStyleStorage();

                this.stylestotal[i, 2] = (aWs.ColumnHeaderSheet as Spreadsheet.Worksheet).Export_BackupStyleStorage();

                // A footer style snapshot is kept only when the row footer model is an
                // AggregationDataModel; otherwise that slot stays null.
                var model = sheet.Models.RowFooter as FarPoint.Win.Spread.Model.AggregationDataModel;
                if (model != null)
                {
                    this.footerstylestotal[i] = ((Spreadsheet.Worksheet)model.footerSheet).Export_BackupStyleStorage();
                }

                if (bBackupRowAxis)
                {
                    this.priorrowaxis[i] = aWs.Export_BackupRowAxisStorage();
                }

                // A sheet with an explicitly set default row height stores int.MaxValue, so
                // RestoreSheets leaves the flag alone. A sheet without one stores int.MinValue,
                // and RestoreSheets resets the flag.
                if(aWs.SpreadLayout.IsDefaultRowHeightSet())
                {
                    this.defaultRowHeight[i] = int.MaxValue;
                }
                else
                {
                    this.defaultRowHeight[i] = int.MinValue;
                }

                if(aWs.SpreadLayout.IsDefaultColumnWidthSet())
                {
                    this.defaultColumnWidth[i] = int.MaxValue;
                }
                else
                {
                    this.defaultColumnWidth[i] = int.MinValue;
                }

                // Adjusts table ranges on the sheet using the flags, after the style and row-axis
                // snapshots and before the view is captured.
                aWs.OffsetTableRanges(_flags);
                this.views[i] = aWs.Export_BackupView();
                conditionalFormatting[i] = ConditionalFormatBridge.GetConditionalFormattings(aWs);

                if (bBackupValidations)
                {
                    var validations = aWs.Export_BackUpValidations();
                    if (validations != null)
                    {
                        if (this._priorValidationHash == null)
                        {
                            this._priorValidationHash = new Dictionary<int, Spreadsheet.DataValidations>();
                        }
                        this._priorValidationHash.Add(i, validations);
                    }
                }
            }
        }
        else
        {
            // Outline/view-only mode: styles, footers, layout markers and validations are not
            // captured, and priorstylestotal keeps any earlier value.
            for (int i = 0; i < nSheets; i++)
            {
                var sheet = spread.Sheets[i];
                var aWs = (SpreadWorksheetAdapter)_wb.Sheets[sheet.SheetName];
                this.outlinestotal[i] = aWs.Export_BackupOutlineStorage();
                this.views[i] = aWs.Export_BackupView();
            }
        }
    }
    /// <summary>
    /// Suspends the UI manager, restores each sheet in index order, reattaches the workbook style
    /// storage and then resumes. perSheetAction is invoked once per sheet, only in full mode.
    /// </summary>
    public void RestoreSheets(Action<FarPoint.Win.Spread.SheetView> perSheetAction)
    {
        var spread = _wb.SpreadControl;
        var uIManager = this._wb != null ? ((AppWorkbookSet)this._wb.WorkbookSet).WinUIManager : null;
        if (uIManager != null)
        {
            uIManager.SuspendProcessUIManager();
        }

        int nSheets = spread.Sheets.Count;
        List<Spreadsheet.ConditionalFormatting> cfs;
        bool bOutlineAndViewOnly = (_flags & OutlineAndViewOnlyFlag) == OutlineAndViewOnlyFlag;
        bool bRestoreValidations = (_flags & ValidationsFlag) == ValidationsFlag;

        if (!bOutlineAndViewOnly)
        {
            // Cached sheet styles are cleared before any per-sheet style storage is restored.
            _wb.ClearCachedSheetStyles(true);

            for (int i = 0; i < nSheets; i++)
            {
                var sheet = spread.Sheets[i];
                var aWs = sheet.Worksheet;

                // If the sheet's style model exposes a parent that holds a style id, that id is
                // cleared before the default named styles and the storages are restored.
                var argb = sheet != null ? sheet.StyleModel as FarPoint.Win.Spread.Model.IParentStyleModelSupport : null;
                if (argb != null)
                {
                    var ad = argb.Parent as IStyleIdHolder;
                    if (ad != null)
                    {
                        ad.ClearStyleId();
                    }
                }
                
                aWs.ClearDefaultNamedStyles(true);

                aWs.Export_RestoreStyleStorage(this.stylestotal[i, 0]);
                (aWs.RowHeaderSheet as Spreadsheet.Worksheet).Export_RestoreStyleStorage(this.stylestotal[i, 1]);
                (aWs.ColumnHeaderSheet as Spreadsheet.Worksheet).Export_RestoreStyleStorage(this.stylestotal[i, 2]);
                // Hands the conditional formattings captured at backup time to
                // RemoveConditionalFormattings for this sheet.
                cfs = conditionalFormatting[i];
                if (cfs != null)
                {
                    ConditionalFormatBridge.RemoveConditionalFormattings(aWs, cfs);
                }

                // Footer styles are restored only where a footer snapshot was taken; the model is
                // then cast directly to AggregationDataModel.
                if (this.footerstylestotal != null && this.footerstylestotal[i] != null)
                {
                    var model = (FarPoint.Win.Spread.Model.AggregationDataModel)sheet.Models.RowFooter;
                    var worksheet = (Spreadsheet.Worksheet)model.footerSheet;
                    worksheet.Export_RestoreStyleStorage(this.footerstylestotal[i]);
                }

                // Only a sheet whose marker is not int.MaxValue, meaning no default row height was
                // set at backup, has its default-row-height flag reset.
                if(this.defaultRowHeight[i] != int.MaxValue)
                {
                    aWs.SpreadLayout.ResetDefaultRowHeightFlag();
                }

                if (this.defaultColumnWidth[i] != int.MaxValue)
                {
                    aWs.SpreadLayout.ResetDefaultColumnWidthFlag();
                }

                // The row-axis array exists only if the row-axis bit was set during backup, so
                // this doubles as that check.
                if (this.priorrowaxis != null)
                {
                    aWs.Export_RestoreRowAxisStorage(this.priorrowaxis[i]);
                }

                // With the validations bit set, sheets that had no stored validations get null
                // passed in.
                if (bRestoreValidations)
                {
                    if (this._priorValidationHash != null && this._priorValidationHash.ContainsKey(i))
                    {
                        aWs.Export_RestoreValidations(this._priorValidationHash[i]);
                    }
                    else
                    {
                        aWs.Export_RestoreValidations(null);
                    }
                }

                aWs.Export_RestoreSheetView(this.views[i]);

                // Runs after all of this sheet's state is restored, so the callback sees the
                // restored sheet.
                perSheetAction(sheet);
            }
        }
        else
        {
            for (int i = 0; i < nSheets; i++)
            {
                var sheet = spread.Sheets[i];
                var aWs = sheet.Worksheet;
                aWs.Export_RestoreOutlineStorage(this.outlinestotal[i]);
                aWs.Export_RestoreSheetView(this.views[i]);
            }
        }

        // Runs in both modes. In outline/view-only mode it reattaches whatever priorstylestotal
        // already held, which is null if no full backup ran.
        _wb.AttachStyleStorage(this.priorstylestotal);

        if (uIManager != null)
        {
            uIManager.ResumeProcessUIManager();
        }
    }
}

/// <summary>
/// Parsing context whose wb must be a RalraNoWorkbook; the constructor's cast throws otherwise.
/// </summary>
internal sealed class WorkbookParsingContext : Spreadsheet.Win.SpreadWinParsingContext
{
    RalraNoWorkbook _wb;
    public WorkbookParsingContext(Spreadsheet.Workbook wb, bool parseAsFormulaLocal, bool detectLocalAndInvariantCultureRefsWhenParse) : base(wb, parseAsFormulaLocal, detectLocalAndInvariantCultureRefsWhenParse)
    {
        _wb = (RalraNoWorkbook)wb;
    }

    public override bool EnableCrossSheetReference
    {
        get
        {
            // Cross-sheet references are allowed when the workbook has no control; otherwise the
            // control's EnableCrossSheetReference decides.
            return this._wb.SpreadControl == null || this._wb.SpreadControl.EnableCrossSheetReference;
        }
    }
}
