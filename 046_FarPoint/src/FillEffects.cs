/*
 * Edits a gradient held in three fields, two colours and a shading style, which the
 * GradientFillEffect setter fills from an effect and the getter turns back into a new one. Colour
 * buttons and radio buttons write those fields, and UpdateControls pushes them back into the
 * controls under the updating flag so the radio events do not echo. The sample is painted from the
 * current fields through the workbook, so it stays blank until AttachWorkbook supplies one.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Extensions.Gdi;
using Color = GrapeCity.Spreadsheet.Color;

/// <summary>
/// The fill effects dialog of the cell fill page: a two-colour gradient (first colour to second
/// colour) with a shading style (horizontal, vertical, diagonal up, diagonal down, from the
/// centre), shown in a sample. The page keeps one dialog and reseeds it through GradientFillEffect.
/// </summary>
internal class FillEffects : Form
{
    private enum ShadingStyle
    {
        Horizontal,
        Vertical,
        DiagonalUp,
        DiagonalDown,
        FromCenter
    }

    /// <summary>
    /// Null until AttachWorkbook; while null, the sample is left unpainted.
    /// </summary>
    private GrapeCity.Spreadsheet.Workbook workbook;
    /// <summary>
    /// The getter builds effects from these three fields; the setter and the colour pickers write
    /// them.
    /// </summary>
    private Color color1 = Color.FromArgb(255, 255, 255);
    private Color color2 = Color.FromArgb(91, 155, 213);
    private ShadingStyle shading = ShadingStyle.Horizontal;
    private readonly Button buttonColor1 = new Button();
    private readonly Button buttonColor2 = new Button();
    private readonly RadioButton[] shadingButtons = new RadioButton[5];
    private readonly Panel panelSample = new Panel();
    private readonly Button buttonOk = new Button();
    private readonly Button buttonCancel = new Button();
    /// <summary>
    /// Set while UpdateControls checks a radio button, so the resulting CheckedChanged does not
    /// write back to shading.
    /// </summary>
    private bool updating;

    public FillEffects(GradientFillEffect effect)
    {
        InitializeComponent();
        // The effect is read in after the controls exist, since the setter refreshes them.
        GradientFillEffect = effect;
    }

    /// <summary>
    /// The workbook whose theme and palette resolve the colours of the sample.
    /// </summary>
    internal void AttachWorkbook(GrapeCity.Spreadsheet.Workbook book)
    {
        this.workbook = book;
        UpdateControls();
    }

    /// <summary>
    /// The gradient of the dialog. An empty effect starts from white to blue, shaded horizontally;
    /// a path gradient reads as "from the centre", a linear one by its angle (0 vertical, 90
    /// horizontal, 45 diagonal down, 135 diagonal up).
    /// </summary>
    internal GradientFillEffect GradientFillEffect
    {
        get
        {
            // Each read builds a new effect with exactly two stops, the first colour at 0 and the
            // second at 1.
            var effect = new GradientFillEffect();
            if (shading == ShadingStyle.FromCenter)
            {
                effect.IsPath = true;
                // All four edges at 0.5 centre the path gradient.
                effect.Left = effect.Top = effect.Right = effect.Bottom = 0.5;
            }
            else
            {
                // Diagonal up is the remaining case and takes 135.
                effect.Degree = shading == ShadingStyle.Horizontal ? 90 : shading == ShadingStyle.Vertical ? 0 : shading == ShadingStyle.DiagonalDown ? 45 : 135;
            }
            effect.Add(0, color1);
            effect.Add(1, color2);
            return effect;
        }
        set
        {
            // An effect with no stops leaves the current colours and shading unchanged.
            if (value.Count > 0)
            {
                // Only the first and last stops are kept, so a three-stop gradient comes back with
                // two.
                color1 = value[0].Color;
                color2 = value[value.Count - 1].Color;
                // Any linear angle other than 0, 45 or 135 reads as horizontal, so 30 is written
                // back as 90.
                if (value.IsPath)
                    shading = ShadingStyle.FromCenter;
                else if (value.Degree == 0)
                    shading = ShadingStyle.Vertical;
                else if (value.Degree == 45)
                    shading = ShadingStyle.DiagonalDown;
                else if (value.Degree == 135)
                    shading = ShadingStyle.DiagonalUp;
                else
                    shading = ShadingStyle.Horizontal;
            }
            UpdateControls();
        }
    }

    /// <summary>
    /// Paints a cell fill (pattern or gradient) into a rectangle, in gray when asked.
    /// </summary>
    internal static void FillRectangle(Graphics g, Rectangle rect, Fill fill, GrapeCity.Spreadsheet.Workbook workbook, bool grayscale)
    {
        bool dispose;
        // The brush call may adjust rect before it is filled; dispose says whether freeing the
        // brush falls to this method. A null brush paints nothing.
        Brush brush = grayscale ? fill.ToGdiGrayscaleBrush(workbook, ref rect, out dispose) : fill.ToGdiBrush(workbook, ref rect, out dispose);
        if (brush == null)
            return;
        g.FillRectangle(brush, rect);
        if (dispose)
            brush.Dispose();
    }

    /// <summary>
    /// Each radio button's Tag is its ShadingStyle in enum order, which UpdateControls relies on
    /// when it indexes shadingButtons by the style.
    /// </summary>
    private void InitializeComponent()
    {
        this.Text = "Fill Effects";
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.ShowInTaskbar = false;
        this.StartPosition = FormStartPosition.CenterParent;
        this.AutoScaleMode = AutoScaleMode.Dpi;
        this.AutoScaleDimensions = new SizeF(96F, 96F);
        this.ClientSize = new Size(360, 250);

        var labelColor1 = new Label { Text = "Color &1:", Location = new Point(12, 15), AutoSize = true };
        buttonColor1.Location = new Point(80, 10);
        buttonColor1.Size = new Size(90, 24);
        buttonColor1.Click += (s, e) => PickColor(ref color1);
        var labelColor2 = new Label { Text = "Color &2:", Location = new Point(12, 47), AutoSize = true };
        buttonColor2.Location = new Point(80, 42);
        buttonColor2.Size = new Size(90, 24);
        buttonColor2.Click += (s, e) => PickColor(ref color2);

        var groupShading = new GroupBox { Text = "Shading styles", Location = new Point(12, 76), Size = new Size(158, 160) };
        string[] names = { "Hori&zontal", "&Vertical", "Diagonal &up", "Diagonal &down", "&From center" };
        for (int i = 0; i < shadingButtons.Length; i++)
        {
            var radio = new RadioButton { Text = names[i], Location = new Point(10, 22 + i * 26), AutoSize = true, Tag = (ShadingStyle)i };
            radio.CheckedChanged += OnShadingChanged;
            shadingButtons[i] = radio;
            groupShading.Controls.Add(radio);
        }

        var labelSample = new Label { Text = "Sample:", Location = new Point(190, 15), AutoSize = true };
        panelSample.Location = new Point(190, 36);
        panelSample.Size = new Size(158, 120);
        panelSample.BorderStyle = BorderStyle.FixedSingle;
        panelSample.Paint += OnSamplePaint;

        buttonOk.Text = "OK";
        buttonOk.DialogResult = DialogResult.OK;
        buttonOk.Location = new Point(190, 212);
        buttonOk.Size = new Size(75, 24);
        buttonCancel.Text = "Cancel";
        buttonCancel.DialogResult = DialogResult.Cancel;
        buttonCancel.Location = new Point(273, 212);
        buttonCancel.Size = new Size(75, 24);
        this.AcceptButton = buttonOk;
        this.CancelButton = buttonCancel;

        this.Controls.AddRange(new Control[] { labelColor1, buttonColor1, labelColor2, buttonColor2, groupShading, labelSample, panelSample, buttonOk, buttonCancel });
    }

    private void PickColor(ref Color color)
    {
        // The field is taken by ref so one method serves both colour buttons; on Cancel the colour
        // stays as it was.
        using (var dialog = new ColorDialog { FullOpen = true, Color = ToGdi(color) })
        {
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                System.Drawing.Color picked = dialog.Color;
                // The picked colour is stored as plain ARGB.
                color = Color.FromArgb(picked.A, picked.R, picked.G, picked.B);
                UpdateControls();
            }
        }
    }

    private void OnShadingChanged(object sender, EventArgs e)
    {
        var radio = (RadioButton)sender;
        // CheckedChanged also fires for the button being unchecked; only the newly checked one,
        // outside UpdateControls, sets the style.
        if (updating || !radio.Checked)
            return;
        shading = (ShadingStyle)radio.Tag;
        panelSample.Invalidate();
    }

    private void OnSamplePaint(object sender, PaintEventArgs e)
    {
        Rectangle bounds = panelSample.ClientRectangle;
        // Each paint builds a fresh gradient fill from the current fields.
        if (workbook != null)
            FillRectangle(e.Graphics, bounds, workbook.Styles.CreateGradientFill(GradientFillEffect), workbook, false);
    }

    private void UpdateControls()
    {
        // The flag brackets the check so OnShadingChanged ignores it; the sample is invalidated
        // afterwards.
        updating = true;
        buttonColor1.BackColor = ToGdi(color1);
        buttonColor2.BackColor = ToGdi(color2);
        shadingButtons[(int)shading].Checked = true;
        updating = false;
        panelSample.Invalidate();
    }

    private System.Drawing.Color ToGdi(Color color)
    {
        return color.ToGdiColor(workbook);
    }
}
