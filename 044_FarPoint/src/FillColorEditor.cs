/*
 * Lets the user pick a background fill colour from an Office2010ColorPicker and shows that colour
 * in a preview panel. SelectedColor reads and writes the picker's colour directly. Each
 * SelectedColorChanged from the picker invalidates the preview, and its Paint handler fills the
 * area being repainted with the picker's current colour.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;

internal class LegacyFillColorEditor : System.Windows.Forms.UserControl
{
    private System.ComponentModel.IContainer myComponents = null;
    private FarPoint.Win.Spread.Office2010ColorPicker colorPicker;
    private System.Windows.Forms.Label labelBackgroundColor;
    private System.Windows.Forms.GroupBox groupBoxPreview;
    private System.Windows.Forms.Panel panelPreview;

    public LegacyFillColorEditor()
    {
        InitializeComponent();
        LocalizeText();
    }

    private void LocalizeText()
    {
        this.labelBackgroundColor.Text = LocalizedText.Localize("FillColorEditorControl.BackgroundColor");
        this.groupBoxPreview.Text = LocalizedText.Localize("FontEditorControl.GroupPreview");
    }

    private void panelPreview_Paint(object sender, PaintEventArgs e)
    {
        // A new brush is made on every paint from the picker's colour at that moment. Only the
        // clip rectangle is filled, and after an Invalidate that rectangle covers the whole panel.
        Brush brush = new SolidBrush(this.colorPicker.Color);
        e.Graphics.FillRectangle(brush, e.ClipRectangle);
        brush.Dispose();
    }

    private void colorPicker_SelectedColorChanged(object sender, EventArgs e)
    {
        this.panelPreview.Invalidate();
    }

    public Color SelectedColor
    {
        get { return this.colorPicker.Color; }
        set { this.colorPicker.Color = value; }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (myComponents != null))
        {
            this.Font.Dispose();
            myComponents.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.Font = new Font("Meiryo UI", 9f);
        this.colorPicker = new FarPoint.Win.Spread.Office2010ColorPicker();
        this.labelBackgroundColor = new System.Windows.Forms.Label();
        this.groupBoxPreview = new System.Windows.Forms.GroupBox();
        this.panelPreview = new System.Windows.Forms.Panel();
        this.groupBoxPreview.SuspendLayout();
        this.SuspendLayout();
        // 
        // colorPicker
        // 
        this.colorPicker.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
        | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
        this.colorPicker.Color = System.Drawing.Color.Empty;
        this.colorPicker.HasNoColorButton = true;
        this.colorPicker.Location = new System.Drawing.Point(6, 28);
        this.colorPicker.Name = "colorPicker";
        this.colorPicker.OwnerControl = null;
        this.colorPicker.Size = new System.Drawing.Size(185, 180);
        this.colorPicker.TabIndex = 0;
        this.colorPicker.Text = "office2010ColorPicker1";
        this.colorPicker.SelectedColorChanged += new System.EventHandler(this.colorPicker_SelectedColorChanged);
        // 
        // labelBackgroundColor
        // 
        this.labelBackgroundColor.AutoSize = true;
        this.labelBackgroundColor.Location = new System.Drawing.Point(3, 9);
        this.labelBackgroundColor.Name = "labelBackgroundColor";
        this.labelBackgroundColor.Size = new System.Drawing.Size(95, 13);
        this.labelBackgroundColor.TabIndex = 1;
        this.labelBackgroundColor.Text = "Background &Color:";
        // 
        // groupBoxPreview
        // 
        this.groupBoxPreview.AutoSize = true;
        this.groupBoxPreview.Controls.Add(this.panelPreview);
        this.groupBoxPreview.Location = new System.Drawing.Point(237, 9);
        this.groupBoxPreview.Name = "groupBoxPreview";
        this.groupBoxPreview.Size = new System.Drawing.Size(235, 213);
        this.groupBoxPreview.TabIndex = 2;
        this.groupBoxPreview.TabStop = false;
        this.groupBoxPreview.Text = "Preview";
        // 
        // panelPreview
        // 
        this.panelPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
        | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
        this.panelPreview.AutoSize = true;
        this.panelPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.panelPreview.Location = new System.Drawing.Point(6, 19);
        this.panelPreview.Name = "panelPreview";
        this.panelPreview.Size = new System.Drawing.Size(223, 188);
        this.panelPreview.TabIndex = 0;
        this.panelPreview.Paint += new System.Windows.Forms.PaintEventHandler(this.panelPreview_Paint);
        // 
        // FillColorEditor
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.AutoSize = true;
        this.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this.Controls.Add(this.groupBoxPreview);
        this.Controls.Add(this.labelBackgroundColor);
        this.Controls.Add(this.colorPicker);
        this.Name = "FillColorEditorControl";
        this.Size = new System.Drawing.Size(489, 318);
        this.groupBoxPreview.ResumeLayout(false);
        this.groupBoxPreview.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

    }
}
