/*
 * Turns the grouping action chosen at construction into a command for the active sheet, or returns
 * null. Group and ungroup share the code after the switch and differ only in the showGroup flag;
 * show detail, hide detail and clear all groups build their command inside the switch and return
 * there. Group and ungroup act on the first selection only and refuse several selections with a
 * warning. They group whole rows or columns directly, and for a cell block they ask the user
 * through a dialog whether rows or columns are meant.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Dialogs;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet.Commands;
using System.Resources;
using System.Windows.Forms;

internal class RowColumnGroupAction : CommandAction
{
    /// <summary>
    /// Which grouping operation this action performs; Clone passes it to the new instance.
    /// </summary>
    private RowColumnActionsCommand.GroupActions _action;

    internal RowColumnGroupAction(RowColumnActionsCommand.GroupActions action)
    {
        _action = action;
    }

    private protected override Command CreateCommand(SpreadView v)
    {
        var spread = v.Owner;
        var sheetView = spread.ActiveView2.GetSheetView();

        if (sheetView == null)
        {
            return null;
        }

        var worksheet = sheetView.Worksheet;
        Command command = null;
        bool showGroup;

        // Actions not listed yield null.
        switch (_action)
        {
            case RowColumnActionsCommand.GroupActions.GroupRowColumn:
                showGroup = true;
                break;
            case RowColumnActionsCommand.GroupActions.UngroupRowColumn:
                showGroup = false;
                break;
            case RowColumnActionsCommand.GroupActions.ShowDetail:
            case RowColumnActionsCommand.GroupActions.HideDetail:
                {
                    spread = v.Owner;
                    var rm2 = SpreadResources.ResourceStrings2;

                    sheetView = spread.ActiveView2.GetSheetView();

                    // Several selections are refused, since only selection 0 is used.
                    if (sheetView.SelectionCount > 1)
                    {
                        MessageBox.Show(rm2.GetString("RangeGroupMultipleWarning"), rm2.GetString("RangeGroupMultipleWarningTitle"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return null;
                    }
                    else if (sheetView != null && sheetView.SelectionCount > 0)
                    {
                        bool fixGroup = _action == RowColumnActionsCommand.GroupActions.ShowDetail;
                        var range1 = sheetView.GetSelection(0);
                        range1 = FarPoint.Win.Spread.SpreadView.BuiltInAction.NormalizeCellRange(range1, spread, false, true);
                        worksheet = sheetView.Worksheet;
                        // Show detail passes false and hide detail passes true as the last
                        // argument; whole rows or columns keep -1 as the end index, alongside the
                        // -1 start.
                        command = new RowColumnActionsCommand(worksheet, range1.Row, range1.Column, range1.Row == -1 ? -1 : range1.Row2, range1.Column == -1 ? -1 : range1.Column2, !fixGroup);
                    }
                    return command;
                }
            case RowColumnActionsCommand.GroupActions.ClearAllGroups:
                {
                    spread = v.Owner;
                    sheetView = spread.ActiveView2.GetSheetView();
                    worksheet = sheetView.Worksheet;
                    // Clearing all groups ignores the selection.
                    command = RowColumnActionsCommand.ClearOutline(worksheet);
                    return command;
                }
            default:
                return null;
        }

        var rm = SpreadResources.ResourceStrings2;

        if (sheetView.SelectionCount > 1)
        {
            MessageBox.Show(rm.GetString("RangeGroupMultipleWarning"), rm.GetString("RangeGroupMultipleWarningTitle"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return null;
        }
        else if (sheetView != null && sheetView.SelectionCount > 0)
        {
            var range = sheetView.GetSelection(0);
            range = FarPoint.Win.Spread.SpreadView.BuiltInAction.NormalizeCellRange(range, spread, false, true);
            // Column -1 means whole rows are selected and Row -1 whole columns; both mean the
            // whole sheet.
            var rows = range.Column == -1;
            var columns = range.Row == -1;
            var sheet = sheetView.Worksheet;

            if (rows)
            {
                if (columns)
                {
                    // For the whole sheet, the axis is chosen here only when one axis has no
                    // visible cells: no visible columns groups rows 0 to RowCount - 1, and no
                    // visible rows groups every column; otherwise the dialog decides.
                    if (sheetView.GetVisibleColumnCount() == 0)
                    {
                        command = new RowColumnActionsCommand(false, sheet, 0, sheet.RowCount - 1, showGroup);
                    }
                    else if (sheetView.GetVisibleRowCount() == 0)
                    {
                        command = new RowColumnActionsCommand(true, sheet, 0, sheet.ColumnCount - 1, showGroup);
                    }
                }
                else
                {
                    // The first constructor argument is false with row indexes and true with
                    // column indexes throughout.
                    command = new RowColumnActionsCommand(false, sheet, range.Row, range.Row2, showGroup);
                }
            }
            else if (columns)
            {
                command = new RowColumnActionsCommand(true, sheet, range.Column, range.Column2, showGroup);
            }

            // A cell block, or a whole sheet with both axes visible, leaves command null and asks
            // the user; cancelling returns null.
            if (command == null)
            {
                var frmGroupOption = new FrmGroupOption(showGroup);
                frmGroupOption.Title = showGroup ? rm.GetString("GroupDlgTitle") : rm.GetString("UnGroupDlgTitle");

                if (frmGroupOption.ShowDialog(spread.TopLevelControl) == DialogResult.OK)
                {
                    // A -1 row or column widens to the full axis; rows 3 to 7 with Rows picked
                    // give start 3 and end 7, and the whole sheet gives 0 to RowCount - 1.
                    int start = frmGroupOption.RowSelected ? (range.Row == -1 ? 0 : range.Row) : (range.Column == -1 ? 0 : range.Column);
                    int end = frmGroupOption.RowSelected ? (range.Row == -1 ? sheet.RowCount - 1 : range.Row2) : (range.Column == -1 ? sheet.ColumnCount - 1 : range.Column2);
                    command = new RowColumnActionsCommand(!frmGroupOption.RowSelected, sheet, start, end, showGroup);
                }
            }
        }

        return command;
    }

    public override UndoAction Clone() => new RowColumnGroupAction(_action);

    internal override bool IsUndoable => true;
}
