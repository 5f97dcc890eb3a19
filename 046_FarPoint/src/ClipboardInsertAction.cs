/*
 * Builds the command that inserts copied or cut cells into the active sheet and shifts the
 * existing cells aside, or returns null when the view's state rules the insert out. With the rich
 * clipboard feature on and exactly one range copied in a workbook of this control type, the target
 * is checked against the source's size and position, and the selection may be resized to the
 * source's shape. A cut within one row or column of the same sheet gets its shift direction
 * without asking. Other cases go through ClipboardInsertCommand.CanExecute, and the user picks the
 * direction through a dialog wired to the command's QueryData event.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Core;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using System;
using System.Windows.Forms;
using DM = FarPoint.Win.Spread.Model;
using RM = System.Resources.ResourceManager;

internal class ClipboardInsertAction : CommandAction
{
    /// <summary>
    /// Answers the command's request for a shift direction by showing the dialog. It unsubscribes
    /// first, so one command asks at most once; when the dialog is not confirmed, e.g.Result is
    /// left as it was.
    /// </summary>
    private void ClipboardInsertCommand_QueryData(object s, ReturnEventArgs<InsertShiftDirection?> e)
    {
        var command = (ClipboardInsertCommand)s;

        command.QueryData -= ClipboardInsertCommand_QueryData;

        if (ActionHelpers.ShowShiftDirectionDialog((SpreadWorksheet2)command.TargetWorksheet, false, out var direction))
        {
            e.Result = (InsertShiftDirection)direction;
        }
    }

    private protected override Command CreateCommand(SpreadView view)
    {
        var sheet = view.GetSheetView();
        if (sheet == null)
            return null;

        // Any of these states returns null without a message: another operation mode, cell
        // editing, an active child or windowless object, selected drawings, no selection, a parent
        // or child sheet, grouped data or protection.
        if (view.OperationMode != OperationMode.Normal || view.EditMode || view.Owner.ActiveChildControl != null || sheet.Worksheet.View.SelectionCount == 0
            || sheet.Parent != null || sheet.ChildRelationCount > 0 || view.Owner.ActiveWindowlessObject != null
            || (view.Owner.Features.EnhancedShapeEngine && sheet.Worksheet.Drawing.ContainsSelectedDrawingObjects)
            || sheet.DataModel is DM.IGroupSupport || view.IsEditorVisible() || sheet.Protect)
        {
            return null;
        }

        Command command = null;
        var handled = false;
        var allowDialog = true;

        if (view.Owner.Features.RichClipboard)
        {
            var sheet2 = sheet.Worksheet;
            var cellRange = sheet2.View.GetSelection(-1);
            if (!cellRange.IsEmpty())
            {
                var startRow = cellRange.Row;
                var startColumn = cellRange.Column;

                // Only a copy made in a workbook of this control type is handled here; other
                // clipboard contents fall through to the fallback below.
                if (sheet2.WorkbookSet.CopyingWorkbook is SpreadWorkbookImpl gcWorkbook)
                {
                    var spread = gcWorkbook.spreadControl;
                    // The view keeps 0 (not the copy source), 1 (copied) or 2 (cut): the values of CutCopyMode.
                    var copyMode = (GrapeCity.Spreadsheet.CutCopyMode)spread.ActiveView.IsUICopySelecting;

                    if (copyMode != GrapeCity.Spreadsheet.CutCopyMode.None && gcWorkbook.CopyingRanges.Length == 1)
                    {
                        var sourceSheet = (Worksheet)gcWorkbook.CopyingRanges[0].Worksheet;
                        var destRange = gcWorkbook.CopyingRanges[0].Range;

                        // A negative count marks a whole-row or whole-column source, so the source
                        // sheet's full size is used: columns 2 to 3 copied whole from a 1000-row
                        // sheet give rows 1000 and columns 2.
                        var rows = destRange.RowCount >= 0 ? destRange.RowCount : sourceSheet.RowCount;
                        var columns = destRange.ColumnCount >= 0 ? destRange.ColumnCount : sourceSheet.ColumnCount;

                        // Rejected with a message: a block running past the sheet edge (start row
                        // 995 plus 10 rows on 1000), whole columns or rows not pasted at row or
                        // column 0, a whole-sheet source, or a cut pasted inside its own source.
                        if (startRow + rows > sheet.RowCount || startColumn + columns > sheet.ColumnCount
                            || (destRange.Column < 0 && startColumn > 0) || (destRange.Row < 0 && startRow > 0)
                            || (destRange.Column < 0 && destRange.Row < 0 || (gcWorkbook.IsClipboardCutting && sourceSheet == sheet2 && destRange.Contains(startRow, startColumn))))
                        {
                            MessageBox.Show(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidSelection"), sheet.RalraNo.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return null;
                        }                            
                        else if (destRange.Row != -1 && destRange.Column != -1 &&
                            (destRange.RowCount != sourceSheet.RowCount && destRange.ColumnCount != sourceSheet.ColumnCount))
                        {
                            startRow = Math.Max(0, startRow);
                            startColumn = Math.Max(0, startColumn);
                            sheet.SetActiveCell(startRow, startColumn);
                            sheet.ClearSelection();
                            sheet.AddSelection(startRow, startColumn, rows, columns);
                            view.Owner.Update();
                            cellRange = sheet2.View.GetSelection(-1);

                            if (sheet2 == sourceSheet)
                            {
                                // On the source sheet, an anchor inside the source is allowed only
                                // for a copy whose resized selection equals the source exactly.
                                if (destRange.Contains(startRow, startColumn))
                                {
                                    if (copyMode != GrapeCity.Spreadsheet.CutCopyMode.Copy || !destRange.Equals(cellRange))
                                    {
                                        MessageBox.Show(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidSelection"), sheet.RalraNo.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                        return null;
                                    }
                                }
                                if (copyMode == GrapeCity.Spreadsheet.CutCopyMode.Cut)
                                {
                                    // A same-sheet cut sharing the anchor's row shifts right, one
                                    // sharing only its column shifts down; e.g. a source at row 2
                                    // with the anchor at row 2, column 5 gives Right, with no
                                    // dialog.
                                    if (destRange.Row == startRow || destRange.Column == startColumn)
                                    {
                                        handled = true;
                                        command = ClipboardInsertCommand.InsertCells(sourceSheet, destRange.Row, destRange.Column, sheet2, ManipulationOptions.All, true, (destRange.Row == startRow) ? InsertShiftDirection.Right : InsertShiftDirection.Down, true);
                                    }
                                }
                            }
                        }

                        if (command == null)
                        {
                            var dir = InsertShiftDirection.Right;
                            var useDestRange = true;

                            // Whole-row or whole-column cases rebuild the selection at the anchor
                            // and get no dialog handler, keeping Right; plain blocks get the
                            // handler.
                            if (startRow == -1 || startColumn == -1 || destRange.Row == -1 || destRange.Column == -1)
                            {
                                sheet.ClearSelection();
                                sheet.AddSelection(startRow, startColumn, rows, columns);

                                cellRange = sheet2.View.GetSelection(-1);
                                useDestRange = false;
                            }

                            if (allowDialog)
                            {
                                command = ClipboardInsertCommand.InsertCells(sourceSheet, destRange.Row, destRange.Column, sheet2, ManipulationOptions.All, copyMode == GrapeCity.Spreadsheet.CutCopyMode.Cut, dir, true);

                                if (useDestRange && command is ClipboardInsertCommand cmd)
                                {
                                    cmd.QueryData += ClipboardInsertCommand_QueryData;
                                }
                            }

                            handled = true;
                        }
                    }
                }
            }
        }

        if (!handled)
        {
            InsertShiftDirection? direction = null;

            var worksheet = sheet.Worksheet;
            // A non-empty error is shown, an empty one returns null silently; CanExecute may also
            // supply the direction.
            if (!ClipboardInsertCommand.CanExecute(worksheet, out var error, ref direction))
            {
                if (!string.IsNullOrEmpty(error))
                {
                    MessageBox.Show(error, sheet.RalraNo.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }

                return null;
            }

            if (allowDialog)
            {
                // A direction from CanExecute is used directly; without one, the command is built
                // with the dialog handler.
                command = direction != null ? ClipboardInsertCommand.InsertCells(worksheet, 0, 0, worksheet, ManipulationOptions.All, false, direction.Value, false)
                    : ClipboardInsertCommand.InsertCells(worksheet, ClipboardInsertCommand_QueryData);
            }
        }
        return command;
    }

    /// <summary>
    /// The action holds no state, so a new instance is a full copy.
    /// </summary>
    public override UndoAction Clone()
    {
        return new ClipboardInsertAction();
    }

    internal override bool IsUndoable => true;
}
