using System.Windows.Forms;
using FarPoint.Win.Spread;

/// <summary>
/// The grid a dialog hosts to edit a sheet (the default group footer editor): like the grid, except
/// that Escape, when no cell is being edited, closes the dialog instead of going to the grid.
/// </summary>
internal class SpreadControl : RalraNo
{
    private readonly Form owner;

    public SpreadControl(Form owner)
    {
        this.owner = owner;
    }

    protected override bool IsInputKey(Keys keyData)
    {
        if (keyData == Keys.Escape && !EditMode)
        {
            return false;
        }

        return base.IsInputKey(keyData);
    }

    protected override bool ProcessDialogKey(Keys keyData)
    {
        if (keyData == Keys.Escape && !EditMode && owner != null)
        {
            owner.Close();
            return true;
        }

        return base.ProcessDialogKey(keyData);
    }
}
