/*
 * Runs a paste as an undoable command action on a sheet view. It takes one of two paths: a chart
 * paste when the clipboard holds the spread chart format, or a cell paste through
 * ClipboardPasteCommand. ExecuteUndo picks the path and sizes the target range from the copy
 * source or from the clipboard. After a successful paste it clears a cut source and can raise the
 * pasted event. Undo reverses through whichever path the last run took. DetachedPasteUndoAction
 * wraps a command that is recorded but not undoable.
 */
#nullable enable
using System;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using ActionCategory = GrapeCity.Spreadsheet.UI.ActionCategory;

/// <summary>
/// Performs the ClipboardPaste undo action
/// </summary>
internal sealed class SpreadClipboardPasteAction : CommandAction
{
    /// <summary>
    /// Set by PerformUndoAction and ExecuteUndo to the chart paste action when the clipboard holds
    /// chart data, or to null otherwise. Undo delegates to it when it is non-null, so it reflects
    /// the last paste run by this instance.
    /// </summary>
    UndoAction? action;

    /// <summary>
    /// Initializes a new instance of the SpreadClipboardPasteAction class.
    /// </summary>
    public SpreadClipboardPasteAction() : base(null)
    {
    }

    internal override bool IsUndoable => true;

    private UndoAction? GetAPActionFromClipboard()
    {
        IDataObject data = Clipboard.GetDataObject();
        // Only the spread chart clipboard format selects the chart path; any other content returns
        // null and leaves the paste to the command.
        if(data.GetDataPresent(SpreadChartClipboardInfo.ClipboardFormat.Name))
        {
            return new ClipboardPasteUndoAction();
        }
        return null;
    }

    /// <summary>
    /// Performs the undo procedure.
    /// </summary>
    /// <param name="sender">The Spread sheet.</param>
    /// <returns>true if the undo action was successful.</returns>
    public override bool PerformUndoAction(object sender)
    {
        // The assignment refreshes the cached action on every run, so a later Undo follows
        // whichever path this call took.
        if ((action = GetAPActionFromClipboard()) != null)
        {
            return action.PerformUndoAction(sender);
        }
        return base.PerformUndoAction(sender);
    }

    internal override bool TryExecuteUndo(object sender)
    {
        // Runs as notify-only and as a redo, and reports only whether the result succeeded.
        var result = ExecuteUndo(sender, true, true);
        return result.Success;
    }

    internal override CommandResult ExecuteUndo(object sender, bool notifyOnly, bool isRedo)
    {
        SpreadView view = (SpreadView)sender;
        // op is the copy-selection state of the control that owns the copying workbook, or 0 when
        // there is no such control. It decides both how the target is sized and whether
        // ClipboardPasted is raised.
        byte op = GetRalraNoAndCheckUI(view, out RalraNo spread);

        CommandResult result = CommandResult.Failed;
        CommandResult result2;
        var sheetView = view.GetSheetView();
        ClipboardPasteCommand? pasteCommand = null;
        if ((action = GetAPActionFromClipboard()) != null)
        {
            // When the copy state is 0 and the behavior-aware paste returns true, the Failed
            // result is returned at once and the chart action does not run.
            if (op == 0 && spread.PasteClipboardWithBehavior(FarPoint.Win.Spread.ClipboardBehavior.Unknown, sheetView.DrawingContainer, null))
            {
                return result;
            }
            if (action.PerformUndoAction(sender))
            {
                result2 = CommandResult.Succeed;
            }
            else
            {
                result2 = CommandResult.Failed;
            }
        }
        else
        {
            pasteCommand = GetCommand(view) as ClipboardPasteCommand;
            CellRange? cld = null;
            if (pasteCommand != null)
            {
                // With a copy state set, the target takes its size from the command's copy source,
                // anchored at the active cell. For example, active cell (3, 2) and a 2 x 4 source
                // give CellRange(3, 2, 2, 4).
                if (op != 0)
                {
                    var reference = pasteCommand.From;
                    cld = new CellRange(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex,
                        reference.RowCount, reference.ColumnCount);
                }
                else
                {
                    // Otherwise the size comes from re-reading the clipboard into a worksheet. If
                    // that yields null, cld stays null and PasteClipboard gets no target range.
                    if (ClipboardPasteCommand.LoadWorksheetFromClipboard_ReCheck(
                            sheetView.Worksheet, out _, out _,
                            out int cldRowCount, out int cldColumnCount) is { })
                    {
                        int row = sheetView.ActiveRowIndex;
                        int column = sheetView.ActiveColumnIndex;
                        cld = new CellRange(row, column, cldRowCount, cldColumnCount);
                    }
                }
            }

            // A true return from the control's own paste ends the method with the Failed result,
            // and the base execution is skipped.
            if (spread.PasteClipboard(cld))
            {
                return result;
            }

            result2 = base.ExecuteUndo(sender, notifyOnly, isRedo);
        }

        if (result2.Success)
        {
            // ClearSource marks a cut, so the copy marquee is removed after a successful paste.
            if (pasteCommand != null && pasteCommand.ClearSource)
            {
                view.ClearCopyingSelection();
            }

            // The comment popup is told whether the paste modified charts, read from the result's
            // action category flags.
            view.UpdateCommentPopup((result2.ActionCategory & ActionCategory.ModifyCharts) != 0);
            // ClipboardPasted is raised only when the copy state is 0. Its range comes from the
            // result's CustomData when that is a Reference, and is null otherwise.
            if (op == 0)
            {
                CellRange? cr1 = null;
                object data = result2.CustomData;
                if (data is Reference r)
                {
                    cr1 = new CellRange(r);
                }

                spread.RaiseClipboardPasted(view.GetSheetView(), FarPoint.Win.Spread.ClipboardPasteOptions.All, cr1,
                    Clipboard.GetDataObject());
            }
        }
        else
        {
             // On failure with copy state 2, both the UI clipboard and the copy marquee are
             // cleared.
             if (view.IsUICopySelecting == 2)
             {
                 GrapeCity.Spreadsheet.UI.Clipboard.Clear();
                 view.ClearCopyingSelection();
             }
        }

        return result2;
    }

    /// <summary>
    /// Looks through the sheet's workbook set to the workbook currently being copied from. Only
    /// when that is a SpreadWorkbookImpl does it return that control and its active view's
    /// IsUICopySelecting; otherwise it returns the sender's owner and 0.
    /// </summary>
    private byte GetRalraNoAndCheckUI(SpreadView view, out RalraNo spread)
    {
        SheetView sheetView = view.GetSheetView();
        var worksheet = sheetView.Worksheet;
        Workbook workbook = worksheet.WorkbookSet.CopyingWorkbook;
        byte operatorType;
        if (workbook is SpreadWorkbookImpl ins)
        {
            spread = ins.spreadControl;
            operatorType = spread.ActiveView.IsUICopySelecting;
        }
        else
        {
            spread = view.Owner;
            operatorType = 0;
        }

        return operatorType;
    }

    /// <summary>
    /// Returns null when there is no active cell or when the paste would land on its own source.
    /// </summary>
    private protected override Command? CreateCommand(SpreadView view)
    {
        SheetView sheetView = view.GetSheetView();
        Worksheet worksheet = sheetView.Worksheet;
        sheetView.Worksheet.View.GetActiveCell(out int row, out int column);
        if (row < 0 || column < 0)
        {
            return null;
        }

        byte op = GetRalraNoAndCheckUI(view, out RalraNo spread);
        if (op != 0)
        {
            // Only the first copying range is examined.
            WorksheetReference copying = spread.Workbook.CopyingRanges[0];
            Worksheet source = (Worksheet)(object)copying.Worksheet;
            Reference range = copying.Range;
            // A paste on the same sheet whose top-left matches the source's, with no drawing
            // objects selected, lands on its own source. Negative source coordinates count as 0,
            // so a range starting at row -1 matches active row 0.
            if (!worksheet.Drawing.ContainsSelectedDrawingObjects && ReferenceEquals(source, worksheet)
                && Math.Max(0, range.Row) == row && Math.Max(0, range.Column) == column)
            {
                // Such a paste yields null unless the PasteSkipInvisibleRange feature is on and
                // either axis visibility over the source range is non-empty. The condition reads
                // as !feature || (rows empty && columns empty).
                if (!source.Workbook.Features.PasteSkipInvisibleRange
                    || source.LayoutManager.GetRowAxisVisibility().IsEmpty(range.Row, range.Row2)
                    && source.LayoutManager.GetColumnAxisVisibility().IsEmpty(range.Column, range.Column2))
                {
                    return null;
                }
            }

            // Selected drawing objects turn this copy-state paste into a picture paste; every
            // other case pastes with ManipulationOptions.All.
            if (worksheet.Drawing.ContainsSelectedDrawingObjects)
            {
                return ClipboardPasteCommand.PastePicture(worksheet, false);
            }
        }

        return ClipboardPasteCommand.Paste(worksheet, ManipulationOptions.All);
    }

    /// <summary>
    /// Executes the undo procedure for the <see cref="ClipboardPasteCommand"/> after performing the undo action.
    /// </summary>
    /// <param name="sender">The Spread sheet.</param>
    /// <returns>true if the undo action was successful.</returns>
    public override bool Undo(object sender)
    {
        // A chart paste is undone by its own action, bypassing the command undo.
        if (action != null)
        {
            return action.Undo(sender);
        }
        if (base.Undo(sender))
        {
            SpreadView view = (SpreadView)sender;
            var pasteRangeCommand = (ClipboardPasteCommand) GetCommand(view);
            // After undoing a cut, the source is restored as the copy selection. The copy state is
            // reset to 0, the copy ranges are set to the command's source, and the clipboard copy
            // state is set to 2 for that sheet.
            if (pasteRangeCommand.ClearSource && pasteRangeCommand.Worksheet is SpreadWorksheet2 _x && _x.SheetView is {} sheetView)
            {
                RalraNo ralraNo = sheetView.RalraNo;
                ralraNo.ActiveView.IsUICopySelecting = 0;
                sheetView.CopyCellRanges = new CellRange[] { new CellRange(pasteRangeCommand.From) };
                ralraNo.ActiveView.SetClipboardCopyState(2, sheetView);
            }
            view.UpdateCommentPopup(false);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Creates a cloned version of this UndoAction.
    /// </summary>
    /// <returns>A clone of this UndoAction.</returns>
    public override UndoAction Clone()
    {
        // The clone starts without a cached chart action; the path is chosen afresh on its next
        // run.
        return new SpreadClipboardPasteAction();
    }

    internal override bool CanPerformInView(SpreadView view)
    {
        var pasteCommand = (ClipboardPasteCommand?)GetCommand(view);
        // Only a cut paste (ClearSource) can be performed in a view; a missing command gives
        // false.
        return pasteCommand != null && pasteCommand.ClearSource;
    }
}

/// <summary>
/// Wraps an existing command as an action that is not undoable. Clone copies the wrapped command,
/// or keeps null when none is set.
/// </summary>
internal class DetachedPasteUndoAction : CommandAction
{
    public DetachedPasteUndoAction(Command? command) : base(command)
    {

    }

    internal override bool IsUndoable => false;

    public override UndoAction Clone()
    {
        return new DetachedPasteUndoAction(Command?.Clone());
    }
}
