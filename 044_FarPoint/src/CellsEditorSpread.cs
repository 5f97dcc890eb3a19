/*
 * A spreadsheet control hosted by an editor form. Escape pressed outside edit mode closes that
 * form rather than being handled as input. GetSpanAdjustedRange shrinks a range to its anchor cell
 * when the range fits inside that cell's span.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using System.Windows.Forms;

internal class CellsEditorSpread : RalraNo
{
    private CellsEditorForm editorForm;

    public CellsEditorSpread(CellsEditorForm form, LegacyBehaviors legacyBehaviors)
        : base(legacyBehaviors)
    {
        this.editorForm = form;
    }
    protected override bool IsInputKey(Keys keyData)
    {
        // Returning false outside edit mode stops the grid from taking Escape as input, so it goes
        // on to ProcessDialogKey.
        if ((keyData == Keys.Escape) && !this.EditMode)
        {
            return false;
        }
        return base.IsInputKey(keyData);
    }
    protected override bool ProcessDialogKey(Keys keyData)
    {
        if ((keyData == Keys.Escape) && !this.EditMode)
        {
            // The key is still passed to the base after the form is asked to close.
            this.editorForm.Close();
        }
        return base.ProcessDialogKey(keyData);
    }
    internal CellRange GetSpanAdjustedRange(CellRange range, bool keepRange = false)
    {
        if (range == null)
        {
            return null;
        }
        CellRange result = null;
        if ((range.Row == -1) && (range.Column == -1))
        {
            // Without the Style flag, a whole-sheet range becomes a header-row range over all
            // columns, which the check below returns as it is.
            if ((base.LegacyBehaviors & LegacyBehaviors.Style) == 0)
            {
                range = new CellRange(-1, 0, -1, base.ActiveSheet.ColumnCount);
            }
        }
        int row = range.Row;
        int column = range.Column;
        int rowCount = range.RowCount;
        int columnCount = range.ColumnCount;
        // A -1 header index or an anchor past the sheet's bounds skips the span lookup.
        if (((range.Row == -1) || (range.Column == -1)) || ((range.Row >= base.ActiveSheet.RowCount) || (range.Column >= base.ActiveSheet.ColumnCount)))
        {
            return range;
        }
        int rowSpan = base.ActiveSheet.Cells[row, column].RowSpan;
        int columnSpan = base.ActiveSheet.Cells[row, column].ColumnSpan;
        if ((rowSpan == 1) && (columnSpan == 1))
        {
            return range;
        }
        if (!keepRange)
        {
            // Example: an anchor spanning 2 rows by 3 columns with a 2×2 range gives 1×1 at the
            // anchor, while a 3×2 range comes back unchanged.
            if ((rowCount <= rowSpan) && (columnCount <= columnSpan))
            {
                result = new CellRange(row, column, 1, 1);
            }
            else
            {
                result = range;
            }
            return result;
        }
        return range;
    }
}
