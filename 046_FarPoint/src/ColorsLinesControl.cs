/*
 * Edits a shape's fill and line. The constructor copies the shape's settings into the controls,
 * moving the fill colour's alpha into a transparency percentage and showing the colour button
 * opaque. AcceptData rebuilds the alpha from that percentage when it writes the settings back.
 * Both colour buttons share one click handler.
 */
using MultilingualResourcesManager = FarPoint.MultilingualResourcesManager;
using System;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GdiColor = System.Drawing.Color;

/// <summary>
/// The Colors and Lines tab of the shape and comment format dialogs: fill colour and its
/// transparency, line colour and weight, each with a switch to show it.
/// </summary>
internal class ColorsLinesControl : UserControl
{
    private CheckBox chkFill;
    private Button btnFillColor;
    private Label lblTransparency;
    private NumericUpDown nudTransparency;
    private CheckBox chkLine;
    private Button btnLineColor;
    private Label lblWeight;
    private NumericUpDown nudWeight;

    public ColorsLinesControl(Shape shape)
    {
        InitializeComponent();
        chkFill.Checked = shape.FillFormat.Visible;
        btnFillColor.BackColor = GdiColor.FromArgb(shape.FillFormat.ForeColor.ToArgb());
        // An alpha of 191 gives (255 - 191) * 100 / 255 = 25.1, which rounds to 25%.
        nudTransparency.Value = (decimal)Math.Round((255 - btnFillColor.BackColor.A) * 100.0 / 255.0);
        // The button is shown opaque with the same RGB, because the alpha now lives in
        // nudTransparency.
        btnFillColor.BackColor = GdiColor.FromArgb(255, btnFillColor.BackColor);
        chkLine.Checked = shape.LineFormat.Visible;
        btnLineColor.BackColor = GdiColor.FromArgb(255, GdiColor.FromArgb(shape.LineFormat.ForeColor.ToArgb()));
        // Clamped to 0..100 because NumericUpDown throws when Value falls outside Minimum (default
        // 0) and Maximum (100).
        nudWeight.Value = (decimal)Math.Max(0, Math.Min(100, shape.LineFormat.Weight));
    }

    /// <summary>
    /// How transparent a fill is, 0 (opaque) to 1: of the first (<paramref name="start"/>) or the last colour stop of a
    /// gradient (its alpha), otherwise of the whole fill.
    /// </summary>
    internal static double GetTransparency(Brush brush, bool start)
    {
        GradientBrush gradient = brush as GradientBrush;
        if (gradient != null && gradient.GradientStops.Count > 0)
        {
            SchemeGradientStop stop = gradient.GradientStops[start ? 0 : gradient.GradientStops.Count - 1];
            if (stop.Color != null)
            {
                // Walks the transforms from last to first, so the last alpha transform decides; an
                // alpha value of 0.75 gives a transparency of 0.25.
                for (int i = stop.Color.GetColorTransformCount() - 1; i >= 0; i--)
                {
                    GrapeCity.Core.ColorTransform transform = stop.Color.GetColorTransform(i);
                    if (transform.Type == GrapeCity.Core.ColorTransformType.Alpha)
                        return 1 - transform.Value;
                }
            }
            // A gradient stop with no colour or no alpha transform counts as opaque; the brush's
            // own Transparency is not read.
            return 0;
        }
        return brush != null ? brush.Transparency : 0;
    }

    /// <summary>Writes the fill and line settings into <paramref name="target"/>.</summary>
    internal void AcceptData(Shape target)
    {
        GdiColor fill = btnFillColor.BackColor;
        // 25% gives 255 - 63.75 = 191.25, which rounds to 191, the alpha the constructor started
        // from.
        int alpha = (int)Math.Round(255 - (double)nudTransparency.Value * 255.0 / 100.0);
        target.FillFormat.Visible = chkFill.Checked;
        target.FillFormat.ForeColor = GrapeCity.Spreadsheet.Color.FromArgb(alpha, fill.R, fill.G, fill.B);
        GdiColor line = btnLineColor.BackColor;
        target.LineFormat.Visible = chkLine.Checked;
        // The line colour is written without alpha, so the line is always opaque.
        target.LineFormat.ForeColor = GrapeCity.Spreadsheet.Color.FromArgb(line.R, line.G, line.B);
        target.LineFormat.Weight = (double)nudWeight.Value;
    }

    private void OnColorButtonClick(object sender, EventArgs e)
    {
        Button button = (Button)sender;
        using (ColorDialog dialog = new ColorDialog())
        {
            // The picked colour replaces the button colour only on OK; the using block disposes
            // the dialog either way.
            dialog.Color = button.BackColor;
            if (dialog.ShowDialog(this) == DialogResult.OK)
                button.BackColor = dialog.Color;
        }
    }

    private void InitializeComponent()
    {
        MultilingualResourcesManager resources = new MultilingualResourcesManager(typeof(FormatCells));
        this.chkFill = new CheckBox();
        this.btnFillColor = new Button();
        this.lblTransparency = new Label();
        this.nudTransparency = new NumericUpDown();
        this.chkLine = new CheckBox();
        this.btnLineColor = new Button();
        this.lblWeight = new Label();
        this.nudWeight = new NumericUpDown();
        this.SuspendLayout();
        this.chkFill.AutoSize = true;
        this.chkFill.Location = new System.Drawing.Point(12, 16);
        this.chkFill.Name = "chkFill";
        this.chkFill.Text = "&Fill color:";
        resources.ApplyResources(this.chkFill, "chkFillColor");
        this.btnFillColor.Location = new System.Drawing.Point(140, 12);
        this.btnFillColor.Size = new System.Drawing.Size(80, 23);
        this.btnFillColor.Name = "btnFillColor";
        this.btnFillColor.Click += OnColorButtonClick;
        this.lblTransparency.AutoSize = true;
        this.lblTransparency.Location = new System.Drawing.Point(12, 48);
        this.lblTransparency.Name = "lblTransparency";
        this.lblTransparency.Text = "&Transparency (%):";
        resources.ApplyResources(this.lblTransparency, "lblTransparency");
        this.nudTransparency.Location = new System.Drawing.Point(140, 46);
        this.nudTransparency.Size = new System.Drawing.Size(80, 20);
        this.nudTransparency.Name = "nudTransparency";
        this.nudTransparency.Maximum = 100;
        this.chkLine.AutoSize = true;
        this.chkLine.Location = new System.Drawing.Point(12, 92);
        this.chkLine.Name = "chkLine";
        this.chkLine.Text = "&Line color:";
        resources.ApplyResources(this.chkLine, "chkLineColor");
        this.btnLineColor.Location = new System.Drawing.Point(140, 88);
        this.btnLineColor.Size = new System.Drawing.Size(80, 23);
        this.btnLineColor.Name = "btnLineColor";
        this.btnLineColor.Click += OnColorButtonClick;
        this.lblWeight.AutoSize = true;
        this.lblWeight.Location = new System.Drawing.Point(12, 124);
        this.lblWeight.Name = "lblWeight";
        this.lblWeight.Text = "&Weight (pt):";
        resources.ApplyResources(this.lblWeight, "lblWeight");
        this.nudWeight.Location = new System.Drawing.Point(140, 122);
        this.nudWeight.Size = new System.Drawing.Size(80, 20);
        this.nudWeight.Name = "nudWeight";
        this.nudWeight.DecimalPlaces = 2;
        this.nudWeight.Increment = 0.25m;
        this.nudWeight.Maximum = 100;
        this.Controls.Add(this.chkFill);
        this.Controls.Add(this.btnFillColor);
        this.Controls.Add(this.lblTransparency);
        this.Controls.Add(this.nudTransparency);
        this.Controls.Add(this.chkLine);
        this.Controls.Add(this.btnLineColor);
        this.Controls.Add(this.lblWeight);
        this.Controls.Add(this.nudWeight);
        this.Name = "ColorsLinesControl";
        this.Text = resources.GetString("tabPageColorsLines.Text") ?? "Colors and Lines";
        this.Size = new System.Drawing.Size(524, 376);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
