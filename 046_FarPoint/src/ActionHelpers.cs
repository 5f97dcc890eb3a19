using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Dialogs;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;

/// <summary>
/// The delete-cells action of the grid (SpreadActions.DeleteCells): asks which way the cells close
/// up (shift left or up, entire rows or columns) and deletes the selected block with the worksheet's
/// delete command; also the dialog that asks the shift direction of an insert or a delete.
/// </summary>
internal sealed class ActionHelpers : CommandAction
{
    /// <summary>
    /// Asks the shift direction of a delete (<paramref name="deleteType"/>) or an insert of cells on
    /// the sheet's control; true with the chosen DeleteShiftDirection or InsertShiftDirection, false
    /// when the user cancelled.
    /// </summary>
    internal static bool ShowShiftDirectionDialog(SpreadWorksheet2 sheet, bool deleteType, out object direction)
    {
        direction = null;
        RalraNo spread = sheet != null && sheet.SheetView != null ? sheet.SheetView.RalraNo : null;
        bool rightToLeft = spread != null && spread.RightToLeft == RightToLeft.Yes;
        using (var form = new InsertOptionsForm(deleteType, true, false, rightToLeft))
        {
            form.ShowDialog(spread);
            direction = form.SelectedDirection;
        }
        return direction != null;
    }

    private protected override Command CreateCommand(SpreadView view)
    {
        SheetView sheet = view.GetSheetView();
        if (sheet == null || view.EditMode || sheet.Protect)
            return null;
        Reference selection = sheet.Worksheet.View.GetSelection(-1);
        if (selection.IsEmpty())
            return null;
        object direction;
        if (!ShowShiftDirectionDialog(sheet.Worksheet, true, out direction))
            return null;
        return DeleteCellsRangeCommand.Create(sheet.Worksheet, (DeleteShiftDirection)direction, selection.Row, selection.Column, selection.Row2, selection.Column2);
    }
}
