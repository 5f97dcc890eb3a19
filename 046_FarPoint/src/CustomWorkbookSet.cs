/*
 * Builds the workbook set behind the Windows spread controls and ties set-wide behaviour back to
 * each workbook's spread control. Each query loops over Workbooks, treats entries that are
 * SpreadWorkbookImpl as wrappers holding a spreadControl, and skips other workbooks. The controls
 * decide circular-cell detection and event combining, and they also decide the active workbook
 * through focus. ClearNameBoxes and RefreshNameBoxes are a pair that unhook and re-hook every
 * control's name box from the UI manager. Commands and undo go through an UndoCommandManager
 * created for this set.
 */
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.Win;
using System.Globalization;

internal sealed class CustomWorkbookSet : SpreadWorkbookSet
{
    #region ctor

    public CustomWorkbookSet(CultureInfo culture, bool shouldAttachCulture) : base(new GrapeCity.Spreadsheet.Win.Factory(), culture, shouldAttachCulture)
    {
        // Iterative calculation is capped at one iteration for every workbook in the set.
        CalculationEngine.MaximumIterations = 1;
        // Localized text for the engine comes from the resource strings through ResourceLocalizer.
        Localizer = new ResourceLocalizer();
    }

    #endregion

    #region protected override

    protected override bool IsDetectCircularCellsSupported()
    {
        // Returns true at the first wrapped control that has a circular-cell-changed handler; with
        // no workbooks, or none wrapped, the answer is false.
        foreach (Workbook workbook in Workbooks)
        {
            var wrapper = workbook as SpreadWorkbookImpl;
            if (wrapper != null && wrapper.spreadControl.HasCircularCellChangedHandlers())
            {
                return true;
            }
        }

        return false;
    }

    protected override bool CombineCircularCellChangedEvents
    {
        get
        {
            // One control asking to combine events is enough to turn combining on for the whole
            // set.
            foreach (Workbook workbook in Workbooks)
            {
                var wrapper = workbook as SpreadWorkbookImpl;
                if (wrapper != null && wrapper.spreadControl.CombineCircularCellChangedEvents)
                {
                    return true;
                }
            }
            return false;
        }
    }

    #endregion


    #region _

    internal void ClearNameBoxes()
    {
        var workbooks = Workbooks;
        var count = Workbooks.Count;
        NameBox nameBox;
        // Workbooks that are not SpreadWorkbookImpl, or that have no control or no name box, are
        // skipped.
        for (int i = 0; i < count; ++i)
        {
            var workbookWrapper = workbooks[i] as SpreadWorkbookImpl;
            if (workbookWrapper != null && workbookWrapper.spreadControl != null)
            {
                nameBox = workbookWrapper.spreadControl.NameBoxControl;
                if (nameBox != null)
                {
                    // RefreshNameBoxes reverses this by hooking the same name boxes again.
                    nameBox.UnhookUIManager();
                }
            }
        }
    }

    internal void RefreshNameBoxes()
    {
        var workbooks = Workbooks;
        var count = Workbooks.Count;
        NameBox nameBox;
        for (int i = 0; i < count; ++i)
        {
            var workbookWrapper = workbooks[i] as SpreadWorkbookImpl;
            if (workbookWrapper != null && workbookWrapper.spreadControl != null)
            {
                nameBox = workbookWrapper.spreadControl.NameBoxControl;
                if (nameBox != null)
                {
                    nameBox.HookUIManager();
                }
            }
        }
    }

    internal SpreadWorkbookImpl AddSpreadWorkbook(bool doNotSuspendEvent)
    {
        // The UI manager is held back while the workbook is made, unless the caller wants its events.
        var uiManager = doNotSuspendEvent ? null : UIManager;
        uiManager?.SuspendProcessUIManager();
        try
        {
            // The as cast yields null if the added workbook is not a SpreadWorkbookImpl.
            return Workbooks.Add() as SpreadWorkbookImpl;
        }
        finally
        {
            // Resuming in finally keeps suspend and resume balanced even when Add throws.
            uiManager?.ResumeProcessUIManager();
        }
    }

    internal override SpreadBaseImportContext CreateImportContext()
    {
        return new WorkbookImportContext(new GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter(96), null, true, null, true);
    }

    #endregion

    #region utils

    /// <summary>
    /// Null when the set's UI manager is not a SpreadWinUIManager.
    /// </summary>
    internal SpreadWinUIManager WinUIManager
    {
        get { return UIManager as SpreadWinUIManager; }
    }

    #endregion

    protected override void OnWorkbookRemoved(Workbook workbook, bool disposeFarpointSpread)
    {
        var wrapper = workbook as SpreadWorkbookImpl;
        if (wrapper != null)
        {
            var spread = wrapper.spreadControl;
            // Controls with BypassProtection set are left untouched; otherwise the control is
            // either disposed or kept alive with a fresh legacy workbook.
            if(spread != null && !spread.BypassProtection)
            {
                if (disposeFarpointSpread)
                    spread.Dispose();
                else
                {
                    var wb = LegacyWorkbookFactory.CreateWorkbook(spread, spread.LegacyBehaviors);
                    // The removed workbook is detached from the control before the new legacy
                    // workbook is attached.
                    spread.Workbook = null;
                    spread.Attach(wb);
                }
            }
        }
        // The base removal runs for every workbook, wrapped or not.
        base.OnWorkbookRemoved(workbook, disposeFarpointSpread);
    }

    protected override Workbook GetActiveWorkbook()
    {
        // The active workbook is the first wrapped one whose control contains focus and lives on
        // the application's active form; with no active form or no match, null is returned.
        var form = Form.ActiveForm;
        if (form != null)
        {
            foreach (Workbook workbook in Workbooks)
            {
                var wrapper = workbook as SpreadWorkbookImpl;
                if (wrapper != null)
                {
                    var spread = wrapper.spreadControl;
                    if (spread != null && !spread.BypassProtection && spread.ContainsFocus)
                    {
                        var spreadForm = spread.FindForm();
                        if (spreadForm != null)
                            if (spreadForm == form) return workbook;
                    }
                }
            }
        }
        return null;
    }

    protected override CommandManager CreateCommandManager()
    {
        // Command execution and undo go through the controls' own undo managers via
        // UndoCommandManager.
        return new UndoCommandManager(this);
    }
}
