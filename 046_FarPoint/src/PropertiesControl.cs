/*
 * Reads the shape's Placement and PrintObject into three radio buttons and a check box when the
 * page is built, and AcceptData writes the checked state back into the target shape. Texts and
 * positions are set in InitializeComponent, and FormatCells resources are then applied over the
 * English defaults.
 */
using MultilingualResourcesManager = FarPoint.MultilingualResourcesManager;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.Drawing;

/// <summary>
/// The Properties tab of the shape and comment format dialogs: how the object follows the cells
/// under it (move and size with them, move only, or neither) and whether it is printed.
/// </summary>
internal class PropertiesControl : UserControl
{
    private GroupBox grpPlacement;
    private RadioButton rbMoveAndSize;
    private RadioButton rbMove;
    private RadioButton rbFreeFloating;
    private CheckBox chkPrintObject;

    public PropertiesControl(Shape shape)
    {
        InitializeComponent();
        switch (shape.Placement)
        {
            case Placement.MoveAndSize:
                rbMoveAndSize.Checked = true;
                break;
            case Placement.Move:
                rbMove.Checked = true;
                break;
            // Any placement other than MoveAndSize or Move lands on this button, so AcceptData
            // writes it back as FreeFloating.
            default:
                rbFreeFloating.Checked = true;
                break;
        }
        chkPrintObject.Checked = shape.PrintObject;
    }

    /// <summary>Writes the placement and the print setting into <paramref name="target"/>.</summary>
    internal void AcceptData(Shape target)
    {
        target.Placement = rbMoveAndSize.Checked ? Placement.MoveAndSize : rbMove.Checked ? Placement.Move : Placement.FreeFloating;
        target.PrintObject = chkPrintObject.Checked;
    }

    private void InitializeComponent()
    {
        MultilingualResourcesManager resources = new MultilingualResourcesManager(typeof(FormatCells));
        this.grpPlacement = new GroupBox();
        this.rbMoveAndSize = new RadioButton();
        this.rbMove = new RadioButton();
        this.rbFreeFloating = new RadioButton();
        this.chkPrintObject = new CheckBox();
        this.SuspendLayout();
        this.grpPlacement.Location = new System.Drawing.Point(12, 12);
        this.grpPlacement.Size = new System.Drawing.Size(490, 110);
        this.grpPlacement.Name = "grpPlacement";
        this.grpPlacement.Text = "Object positioning";
        resources.ApplyResources(this.grpPlacement, "grpObjectPositioning");
        this.rbMoveAndSize.AutoSize = true;
        this.rbMoveAndSize.Location = new System.Drawing.Point(12, 22);
        this.rbMoveAndSize.Name = "rbMoveAndSize";
        this.rbMoveAndSize.Text = "Move and &size with cells";
        resources.ApplyResources(this.rbMoveAndSize, "rbMoveAndSize");
        this.rbMove.AutoSize = true;
        this.rbMove.Location = new System.Drawing.Point(12, 50);
        this.rbMove.Name = "rbMove";
        this.rbMove.Text = "&Move but don't size with cells";
        resources.ApplyResources(this.rbMove, "rbMove");
        this.rbFreeFloating.AutoSize = true;
        this.rbFreeFloating.Location = new System.Drawing.Point(12, 78);
        this.rbFreeFloating.Name = "rbFreeFloating";
        this.rbFreeFloating.Text = "&Don't move or size with cells";
        resources.ApplyResources(this.rbFreeFloating, "rbFreeFloating");
        this.grpPlacement.Controls.Add(this.rbMoveAndSize);
        this.grpPlacement.Controls.Add(this.rbMove);
        this.grpPlacement.Controls.Add(this.rbFreeFloating);
        this.chkPrintObject.AutoSize = true;
        this.chkPrintObject.Location = new System.Drawing.Point(12, 136);
        this.chkPrintObject.Name = "chkPrintObject";
        this.chkPrintObject.Text = "&Print object";
        resources.ApplyResources(this.chkPrintObject, "chkPrintObject");
        this.Controls.Add(this.grpPlacement);
        this.Controls.Add(this.chkPrintObject);
        this.Name = "PropertiesControl";
        this.Text = resources.GetString("tabPageProperties.Text") ?? "Properties";
        this.Size = new System.Drawing.Size(524, 376);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
