/*
 * Performs a clipboard paste as an undoable action and chooses between a chart paste and a
 * worksheet paste command. When the clipboard holds the spread chart format, the work goes to a
 * ClipboardPasteUndoAction kept in chartPasteAction, which Undo later reverses. Otherwise
 * CreateCommand builds a ClipboardPasteCommand and the base class runs it. GetCopySelectingState
 * finds which control owns the workbook being copied from and reads its copy-selection state.
 * ExecuteUndo uses that state to refuse the paste, to clear the copy marker, or to pass the pasted
 * range back to that owner.
 */
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using System;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.UI;

internal sealed class ClipboardPasteAction : CommandUndoAction
{
    /// <summary>
    /// Set again by each PerformUndoAction and ExecuteUndo call, and null when the clipboard has no
    /// chart data; Undo checks it to choose which path to reverse.
    /// </summary>
    private FarPoint.Win.Spread.UndoRedo.UndoAction chartPasteAction;

    public ClipboardPasteAction() : base((GrapeCity.Spreadsheet.Commands.Command)null)
    {
    }

    /// <summary>
    /// Unlike CommandUndoAction2, this action reports itself as revertible.
    /// </summary>
    internal override bool IsRevertible
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Returns a new chart paste action only when the clipboard data object offers the spread chart
    /// clipboard format; otherwise returns null.
    /// </summary>
    private FarPoint.Win.Spread.UndoRedo.UndoAction GetChartPasteAction()
    {
        System.Windows.Forms.IDataObject dataObject = System.Windows.Forms.Clipboard.GetDataObject();
        if (dataObject.GetDataPresent(FarPoint.Win.Spread.Chart.SpreadChartClipboardInfo.ClipboardFormat.Name))
        {
            return new FarPoint.Win.Spread.UndoRedo.ClipboardPasteUndoAction();
        }
        return null;
    }

    public override bool PerformUndoAction(object sender)
    {
        // The assignment inside the condition stores the chart action so that Undo can reverse it
        // later; with no chart data the base command path runs.
        if (null != (this.chartPasteAction = this.GetChartPasteAction()))
        {
            return this.chartPasteAction.PerformUndoAction(sender);
        }
        return base.PerformUndoAction(sender);
    }

    internal override bool TryUndo(object sender)
    {
        return this.ExecuteUndo(sender, true, true).Success;
    }

    /// <summary>
    /// Reads the copy-selecting state before doing any work, so the paste can be refused up front.
    /// On success it resets the copy marker when the command clears its source, shows the active
    /// cell's comment according to the 65536 bit of the result's ActionCategory, and, when the
    /// state is 0, calls owner.m_gl with the pasted range and the current clipboard data.
    /// </summary>
    internal override CommandResult ExecuteUndo(object sender, bool undoable, bool redo)
    {
        FarPoint.Win.Spread.SpreadView view = (FarPoint.Win.Spread.SpreadView)sender;
        FarPoint.Win.Spread.RalraNo owner;
        byte copySelecting = this.GetCopySelectingState(view, out owner);
        // A state of 0 together with owner.m_gj() returning true fails the paste immediately.
        if (copySelecting == 0 && owner.m_gj())
        {
            return CommandResult.Failed;
        }
        CommandResult result;
        // Chart data on the clipboard takes precedence over the worksheet command; its boolean
        // outcome is mapped to Succeed or Failed.
        if (null != (this.chartPasteAction = this.GetChartPasteAction()))
        {
            if (this.chartPasteAction.PerformUndoAction(sender))
            {
                result = CommandResult.Succeed;
            }
            else
            {
                result = CommandResult.Failed;
            }
        }
        else
        {
            result = base.ExecuteUndo(sender, undoable, redo);
        }
        if (result.Success)
        {
            // The as-cast yields null when the command is not a paste command, and then the reset
            // is skipped.
            ClipboardPasteCommand pasteCommand = this.GetOrCreateCommand(view) as ClipboardPasteCommand;
            if (pasteCommand != null && pasteCommand.ClearSource)
            {
                view.ResetCopySelecting();
            }
            view.ShowCommentForActiveCell(0u != ((uint)result.ActionCategory & 65536u));
            if (copySelecting == 0)
            {
                FarPoint.Win.Spread.Model.CellRange range = null;
                GrapeCity.Spreadsheet.Reference reference;
                // CustomData is used only when it is a Reference; any other value leaves range
                // null.
                object customData = result.CustomData;
                if (customData is GrapeCity.Spreadsheet.Reference)
                {
                    reference = (GrapeCity.Spreadsheet.Reference)customData;
                    range = new FarPoint.Win.Spread.Model.CellRange(reference);
                }
                owner.m_gl(view.GetSheetView(), ClipboardPasteOptions.All, range, System.Windows.Forms.Clipboard.GetDataObject());
            }
        }
        else if (view.IsUICopySelecting == 2)
        {
            // A failed paste while IsUICopySelecting is 2 clears the spreadsheet clipboard and
            // resets the copy marker.
            GrapeCity.Spreadsheet.UI.Clipboard.Clear();
            view.ResetCopySelecting();
        }
        return result;
    }

    /// <summary>
    /// When the copying workbook is a RalraNoWorkbook, the owner is its SpreadControl and the state
    /// is that control's active view IsUICopySelecting. For any other workbook, including null, the
    /// owner is the view's own Owner and the state is 0.
    /// </summary>
    private byte GetCopySelectingState(FarPoint.Win.Spread.SpreadView view, out FarPoint.Win.Spread.RalraNo owner)
    {
        FarPoint.Win.Spread.SheetView sheetView = view.GetSheetView();
        GrapeCity.Spreadsheet.Worksheet worksheet = sheetView.Worksheet;
        GrapeCity.Spreadsheet.Workbook copyingWorkbook = worksheet.WorkbookSet.CopyingWorkbook;
        byte copySelecting;
        RalraNoWorkbook spreadWorkbook = copyingWorkbook as RalraNoWorkbook;
        if (spreadWorkbook != null)
        {
            owner = spreadWorkbook.SpreadControl;
            copySelecting = owner.ActiveView.IsUICopySelecting;
        }
        else
        {
            owner = view.Owner;
            copySelecting = 0;
        }
        return copySelecting;
    }

    /// <summary>
    /// Returns null when there is no active cell, that is, when the row or the column is below 0.
    /// </summary>
    private protected override GrapeCity.Spreadsheet.Commands.Command CreateCommand(FarPoint.Win.Spread.SpreadView view)
    {
        FarPoint.Win.Spread.SheetView sheetView = view.GetSheetView();
        GrapeCity.Spreadsheet.Worksheet worksheet = (GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet;
        int row;
        int column;
        worksheet.View.GetActiveCell(out row, out column);
        if (row < 0 || column < 0)
        {
            return null;
        }
        FarPoint.Win.Spread.RalraNo owner;
        byte copySelecting = this.GetCopySelectingState(view, out owner);
        // Only a pending copy selection, meaning a nonzero state, enables the same-cell check and
        // the picture paste below; only the first copying range is examined.
        if (copySelecting != 0)
        {
            GrapeCity.Spreadsheet.WorksheetReference copyingRange = ((GrapeCity.Spreadsheet.Workbook)owner.Workbook).CopyingRanges[0];
            GrapeCity.Spreadsheet.Worksheet sourceSheet = (GrapeCity.Spreadsheet.Worksheet)copyingRange.Worksheet;
            GrapeCity.Spreadsheet.Reference sourceRange = copyingRange.Range;
            // When no drawing is selected and the paste target is the source's top-left cell on
            // the same sheet, no command is built. This rule has one exception:
            // PasteSkipInvisibleRange is on and either axis visibility reports IsEmpty false over
            // the source span. Negative source starts count as 0, so a source range beginning at
            // row -1 matches an active row of 0.
            if (!worksheet.Drawing.ContainsSelectedDrawingObjects && sourceSheet == worksheet && System.Math.Max(0, sourceRange.Row) == row && System.Math.Max(0, sourceRange.Column) == column)
            {
                if (!sourceSheet.Workbook.Features.PasteSkipInvisibleRange || sourceSheet.LayoutManager.GetRowAxisVisibility().IsEmpty(sourceRange.Row, sourceRange.Row2) && sourceSheet.LayoutManager.GetColumnAxisVisibility().IsEmpty(sourceRange.Column, sourceRange.Column2))
                {
                    return null;
                }
            }
            // Selected drawing objects turn the paste into a picture paste, but only while a copy
            // selection is pending; every other case falls through to Paste with all options.
            if (worksheet.Drawing.ContainsSelectedDrawingObjects)
            {
                return ClipboardPasteCommand.PastePicture(worksheet, false);
            }
        }
        return ClipboardPasteCommand.Paste(worksheet, ManipulationOptions.All);
    }

    /// <summary>
    /// A chart paste is reversed by its own action. Otherwise, after a successful base undo of a
    /// command that cleared its source, the copy marker is set to 0, the source sheet's selection
    /// is set to pasteCommand.From, and the marker is set to 2 on that sheet.
    /// </summary>
    public override bool Undo(object sender)
    {
        if (this.chartPasteAction != null)
        {
            return this.chartPasteAction.Undo(sender);
        }
        if (base.Undo(sender))
        {
            FarPoint.Win.Spread.SpreadView view = (FarPoint.Win.Spread.SpreadView)sender;
            ClipboardPasteCommand pasteCommand = (ClipboardPasteCommand)this.GetOrCreateCommand(view);
            if (pasteCommand.ClearSource)
            {
                // The restore runs only for a SpreadWorksheetAdapter worksheet; for any other
                // worksheet it is skipped, and the undo still returns true.
                SpreadWorksheetAdapter adapter = pasteCommand.Worksheet as SpreadWorksheetAdapter;
                if (adapter != null)
                {
                    FarPoint.Win.Spread.SheetView sheetView = adapter.ActiveView;
                    FarPoint.Win.Spread.RalraNo spread = sheetView.RalraNo;
                    spread.ActiveView.IsUICopySelecting = 0;
                    sheetView.SelectedRanges = new FarPoint.Win.Spread.Model.CellRange[]
                    {
                        new FarPoint.Win.Spread.Model.CellRange(pasteCommand.From)
                    };
                    spread.ActiveView.SetCopySelecting(2, sheetView);
                }
            }
            view.ShowCommentForActiveCell(false);
            return true;
        }
        return false;
    }

    public override FarPoint.Win.Spread.UndoRedo.UndoAction Clone()
    {
        return new ClipboardPasteAction();
    }

    /// <summary>
    /// Enabled only when a command can be built and it clears its source; a null command, for
    /// example when there is no active cell, disables the action.
    /// </summary>
    internal override bool IsEnabledForView(FarPoint.Win.Spread.SpreadView view)
    {
        ClipboardPasteCommand pasteCommand = (ClipboardPasteCommand)this.GetOrCreateCommand(view);
        return pasteCommand != null && pasteCommand.ClearSource;
    }
}
