/*
 * Button that previews a solid, gradient or image fill and edits it when clicked. OnPaint fills
 * the client area from the FillSettings in FillEffect and then draws a border and a focus
 * rectangle. OnClick opens a color dialog, a gradient dialog or an image file dialog, depending on
 * the fill kind. UseHandCursor both picks the cursor and gates whether a click opens any dialog.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Reflection;
using GradientStyle = FarPoint.Win.Chart.GradientStyle;

internal class FillEffectButton : Button
{

    /// <summary>
    /// The image picker is created once, in InitializeComponent, and its filter is read from
    /// resources. The same dialog is reused on every image click.
    /// </summary>
    private OpenFileDialog openImageFileDialog;

    public FillEffectButton()
    {         
        // UseHandCursor is set before InitializeComponent, so a new button opens dialogs on click
        // by default.
        this.FlatStyle = FlatStyle.Popup;
        this.UseHandCursor = true;
        InitializeComponent();
    }

    /// <summary>
    /// FillEffect starts as a default FillSettings rather than null, so OnPaint can read it right
    /// away.
    /// </summary>
    FillSettings _selectItem = new FillSettings();
    public FillSettings FillEffect
    {
        get
        {
            return this._selectItem;
        }
        set
        {
            this._selectItem = value;
            this.Invalidate();
        }
    }

    /// <summary>
    /// Despite its name, this field backs UseHandCursor. When false, OnClick skips every dialog.
    /// </summary>
    bool isButtonEnabled = false;
    public bool UseHandCursor
    {
        get
        {
            return this.isButtonEnabled;
        }
        set
        {
            this.isButtonEnabled = value;
        }
    }
    protected override void OnMouseMove(MouseEventArgs e)
    {
        // The cursor is set on every mouse move, so a change to UseHandCursor shows at the next
        // movement.
        if(this.UseHandCursor)            
            this.Cursor = Cursors.Hand;            
        else
            this.Cursor = Cursors.Arrow;             
        base.OnMouseMove(e);
    }
    #region PaintDrawingDesignButton
    protected override void OnPaint(PaintEventArgs e)
    {
        Rectangle r = this.ClientRectangle;
        Brush brush = null;
        // For a gradient, the four GradientStyle values map one to one onto LinearGradientMode,
        // and the brush spans the whole client rectangle.
        if (FillEffect.FillType == FillSettings.FillKind.Gradient)
        {
            switch (FillEffect.Style)
            {
                case GradientStyle.Horizontal:
                    brush = new LinearGradientBrush(r, FillEffect.StartColor, FillEffect.EndColor, LinearGradientMode.Horizontal);
                    break;
                case GradientStyle.Vertical:
                    brush = new LinearGradientBrush(r, FillEffect.StartColor, FillEffect.EndColor, LinearGradientMode.Vertical);
                    break;
                case GradientStyle.ForwardDiagonal:
                    brush = new LinearGradientBrush(r, FillEffect.StartColor, FillEffect.EndColor, LinearGradientMode.ForwardDiagonal);
                    break;
                case GradientStyle.BackwardDiagonal:
                    brush = new LinearGradientBrush(r, FillEffect.StartColor, FillEffect.EndColor, LinearGradientMode.BackwardDiagonal);
                    break;
            }
            e.Graphics.FillRectangle(brush, r);
            brush.Dispose();
        }

        else if (FillEffect.FillType == FillSettings.FillKind.Solid)
        {
            brush = new SolidBrush(FillEffect.SolidColor);
            e.Graphics.FillRectangle(brush, r);
            brush.Dispose();
        }
        else if (FillEffect.FillType == FillSettings.FillKind.Image)
        {
            // A white background shows through any transparent parts of the image, which is
            // stretched to fill the rectangle.
            e.Graphics.FillRectangle(Brushes.White, r);
            e.Graphics.DrawImage(_selectItem.Image, r);
        }

        Pen rectanglePen = new Pen(Color.FromArgb(79, 107, 160));
        // Shrinking by one pixel keeps the right and bottom edges of the border inside the client
        // area. A 50 by 20 button draws a 49 by 19 outline.
        r.Width -= 1;
        r.Height -= 1;
        e.Graphics.DrawRectangle(rectanglePen, r);
        if (this.Focused)
        {
            ControlPaint.DrawFocusRectangle(e.Graphics, r, this.ForeColor, this.BackColor);
        }
        rectanglePen.Dispose();
    }

    #endregion

    #region InitializeComponent
    private void InitializeComponent()
    {
        System.Resources.ResourceManager resources = new System.Resources.ResourceManager("FarPoint.Win.Chart.Design.DesignFillEffectButton", this.GetType().Assembly);
        this.openImageFileDialog = new System.Windows.Forms.OpenFileDialog();
        this.SuspendLayout();
        // 
        // openImageFileDialog
        // 
        this.openImageFileDialog.Filter = resources.GetString("openImageFileDialog.Filter");
        this.ResumeLayout(false);
    }
    #endregion

    protected override void OnClick(EventArgs e)
    {
        if (this.UseHandCursor)
        {
            // Each fill kind opens its own editor. Solid and image changes alter the current
            // FillSettings in place, while a gradient replaces it with the dialog's result.
            switch (FillEffect.FillType)
            {
                case FillSettings.FillKind.Solid:
                    ColorDialog colorDialog = new ColorDialog();
                    colorDialog.Color = FillEffect.SolidColor;
                    colorDialog.FullOpen = true;
                    DialogResult dr = colorDialog.ShowDialog();
                    if (dr == DialogResult.OK)
                    {
                        FillEffect.SolidColor = colorDialog.Color;
                    }
                    // Refresh repaints at once, whether or not the color changed.
                    this.Refresh();
                    break;
                case FillSettings.FillKind.Gradient:
                    GradientFillDialog f = new GradientFillDialog();
                    f.Gradient = FillEffect;
                    f.StartPosition = FormStartPosition.CenterScreen;
                    DialogResult r = f.ShowDialog();
                    if (r == DialogResult.OK)
                    {
                        // Assigning through the property calls Invalidate, so the new gradient is
                        // redrawn.
                        this.FillEffect = f.Gradient;                            
                    }
                    break;
                case FillSettings.FillKind.Image:
                    DialogResult res = openImageFileDialog.ShowDialog();
                    if (res == DialogResult.OK)
                    {
                        string fil = openImageFileDialog.FileName;
                        Image image = ChartHelper.LoadImageFromFile(fil);
                        if (image != null)
                        {
                            // A null result from LoadImageFromFile leaves the previous image
                            // unchanged.
                            this.FillEffect.Image = image;                             
                        }
                    }
                    break;
            }
        }
        base.OnClick(e);
    }
}
