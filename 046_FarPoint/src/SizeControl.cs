using MultilingualResourcesManager = FarPoint.MultilingualResourcesManager;
using System;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.Drawing;
using Rectangle = GrapeCity.Drawing.Rectangle;

/// <summary>
/// The Size tab of the shape and comment format dialogs: height and width (pixels at 100%), with
/// the aspect ratio kept when locked, and the rotation.
/// </summary>
internal class SizeControl : UserControl
{
    private readonly WorksheetDrawing drawing;
    private readonly double originalWidth;
    private readonly double originalHeight;
    private bool updating;

    private Label lblHeight;
    private NumericUpDown nudHeight;
    private Label lblWidth;
    private NumericUpDown nudWidth;
    private Label lblRotation;
    private NumericUpDown nudRotation;
    private CheckBox chkLockAspectRatio;

    /// <summary>The shape's sheet gives its size; a shape not placed yet is measured on the active sheet of <paramref name="spread"/>.</summary>
    public SizeControl(RalraNo spread, IShape shapeBase)
    {
        Shape shape = (Shape)shapeBase;
        InitializeComponent();
        drawing = shape.WorksheetDrawing;
        if (drawing == null && spread != null && spread.ActiveSheet != null)
            drawing = spread.ActiveSheet.Worksheet.Drawing;
        Rectangle bounds = drawing != null ? drawing.GetRectangle(shape.StartAnchorPoint, shape.EndAnchorPoint) : Rectangle.Empty;
        originalWidth = bounds.Width;
        originalHeight = bounds.Height;
        updating = true;
        // Rounded to the two decimal places the box shows and clipped to its Maximum of 100000.
        nudHeight.Value = (decimal)Math.Min((double)nudHeight.Maximum, Math.Round(originalHeight, 2));
        nudWidth.Value = (decimal)Math.Min((double)nudWidth.Maximum, Math.Round(originalWidth, 2));
        // Brings any rotation into 0 to 360: -90 becomes 270, and 450 becomes 90.
        nudRotation.Value = (decimal)(((shape.Rotation % 360) + 360) % 360);
        chkLockAspectRatio.Checked = shape.LockAspectRatio;
        updating = false;
        // Attached only after the initial values are in, so filling the boxes never rescales one
        // side from the other.
        nudHeight.ValueChanged += OnHeightChanged;
        nudWidth.ValueChanged += OnWidthChanged;
    }

    /// <summary>Writes the rotation, the aspect lock and a changed size (the end anchor moves) into <paramref name="target"/>.</summary>
    internal void AcceptData(Shape target)
    {
        target.Rotation = (double)nudRotation.Value;
        target.LockAspectRatio = chkLockAspectRatio.Checked;
        double width = (double)nudWidth.Value, height = (double)nudHeight.Value;
        // The 0.005 tolerance is half the two-place step, so a size that was only rounded for
        // display (120.004 shown as 120.00) is not taken as a change and the anchors stay put.
        if (drawing != null && (Math.Abs(width - originalWidth) > 0.005 || Math.Abs(height - originalHeight) > 0.005))
        {
            Rectangle bounds = drawing.GetRectangle(target.StartAnchorPoint, target.EndAnchorPoint);
            // The start anchor stays and the end is placed width and height from it: a start at
            // (50, 30) with 200 × 80 gives an end at (250, 110).
            target.EndAnchorPoint = drawing.GetAnchorPoint(bounds.X + width, bounds.Y + height);
        }
    }

    private void OnHeightChanged(object sender, EventArgs e)
    {
        // The ratio comes from the original size, not the current boxes, so repeated edits don't
        // drift: with 200 × 100, a height of 50 gives a width of 100. The zero check avoids
        // dividing by zero.
        if (updating || !chkLockAspectRatio.Checked || originalHeight <= 0)
            return;
        // Keeps the width change from calling OnWidthChanged back into this handler.
        updating = true;
        nudWidth.Value = (decimal)Math.Min((double)nudWidth.Maximum, Math.Round((double)nudHeight.Value * originalWidth / originalHeight, 2));
        updating = false;
    }

    private void OnWidthChanged(object sender, EventArgs e)
    {
        if (updating || !chkLockAspectRatio.Checked || originalWidth <= 0)
            return;
        updating = true;
        nudHeight.Value = (decimal)Math.Min((double)nudHeight.Maximum, Math.Round((double)nudWidth.Value * originalHeight / originalWidth, 2));
        updating = false;
    }

    private void InitializeComponent()
    {
        MultilingualResourcesManager resources = new MultilingualResourcesManager(typeof(FormatCells));
        this.lblHeight = new Label();
        this.nudHeight = new NumericUpDown();
        this.lblWidth = new Label();
        this.nudWidth = new NumericUpDown();
        this.lblRotation = new Label();
        this.nudRotation = new NumericUpDown();
        this.chkLockAspectRatio = new CheckBox();
        this.SuspendLayout();
        this.lblHeight.AutoSize = true;
        this.lblHeight.Location = new System.Drawing.Point(12, 18);
        this.lblHeight.Name = "lblHeight";
        this.lblHeight.Text = "H&eight:";
        resources.ApplyResources(this.lblHeight, "lblHeight");
        this.nudHeight.Location = new System.Drawing.Point(100, 16);
        this.nudHeight.Size = new System.Drawing.Size(90, 20);
        this.nudHeight.Name = "nudHeight";
        this.nudHeight.DecimalPlaces = 2;
        this.nudHeight.Maximum = 100000;
        this.lblWidth.AutoSize = true;
        this.lblWidth.Location = new System.Drawing.Point(220, 18);
        this.lblWidth.Name = "lblWidth";
        this.lblWidth.Text = "Wi&dth:";
        resources.ApplyResources(this.lblWidth, "lblWidth");
        this.nudWidth.Location = new System.Drawing.Point(300, 16);
        this.nudWidth.Size = new System.Drawing.Size(90, 20);
        this.nudWidth.Name = "nudWidth";
        this.nudWidth.DecimalPlaces = 2;
        this.nudWidth.Maximum = 100000;
        this.lblRotation.AutoSize = true;
        this.lblRotation.Location = new System.Drawing.Point(12, 52);
        this.lblRotation.Name = "lblRotation";
        this.lblRotation.Text = "Rota&tion:";
        resources.ApplyResources(this.lblRotation, "lblRotation");
        this.nudRotation.Location = new System.Drawing.Point(100, 50);
        this.nudRotation.Size = new System.Drawing.Size(90, 20);
        this.nudRotation.Name = "nudRotation";
        this.nudRotation.Maximum = 359;
        this.chkLockAspectRatio.AutoSize = true;
        this.chkLockAspectRatio.Location = new System.Drawing.Point(12, 88);
        this.chkLockAspectRatio.Name = "chkLockAspectRatio";
        this.chkLockAspectRatio.Text = "Lock &aspect ratio";
        resources.ApplyResources(this.chkLockAspectRatio, "chkLockAspectRatio");
        this.Controls.Add(this.lblHeight);
        this.Controls.Add(this.nudHeight);
        this.Controls.Add(this.lblWidth);
        this.Controls.Add(this.nudWidth);
        this.Controls.Add(this.lblRotation);
        this.Controls.Add(this.nudRotation);
        this.Controls.Add(this.chkLockAspectRatio);
        this.Name = "SizeControl";
        this.Text = resources.GetString("tabPageSize.Text") ?? "Size";
        this.Size = new System.Drawing.Size(524, 376);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
