/*
 * Edits a gradient fill through two color buttons, whose back colors hold the start and end
 * colors, and a list of four gradient styles. Setting Gradient loads a fill into these controls;
 * only OK copies them back into that same FillSettings object, so Cancel leaves it as it was.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Chart;
using GradientStyle = FarPoint.Win.Chart.GradientStyle;

/// <summary>
/// Edits the gradient of a <see cref="FillSettings"/>: its start and end colors and its
/// direction. The settings passed in are edited in place.
/// </summary>
internal class GradientFillDialog : Form
{
    /// <summary>
    /// Until Gradient is set, OK writes into this fill made here.
    /// </summary>
    private FillSettings gradient = new FillSettings(FillSettings.FillKind.Gradient, Color.Empty);
    private Button buttonStartColor;
    private Button buttonEndColor;
    private ComboBox comboBoxStyle;
    private Button buttonOK;
    private Button buttonCancel;

    public GradientFillDialog()
    {
        InitializeComponent();
        this.comboBoxStyle.Items.AddRange(new object[] { GradientStyle.Horizontal, GradientStyle.Vertical, GradientStyle.ForwardDiagonal, GradientStyle.BackwardDiagonal });
        // A style is selected from the start so OK has one to read when Gradient is never set.
        this.comboBoxStyle.SelectedItem = GradientStyle.Horizontal;
    }

    /// <summary>
    /// Gets or sets the gradient edited.
    /// </summary>
    public FillSettings Gradient
    {
        get { return this.gradient; }
        set
        {
            this.gradient = value;
            this.buttonStartColor.BackColor = value.StartColor;
            this.buttonEndColor.BackColor = value.EndColor;
            this.comboBoxStyle.SelectedItem = value.Style;
        }
    }

    private void InitializeComponent()
    {
        Label labelStart = new Label();
        Label labelEnd = new Label();
        Label labelStyle = new Label();
        this.buttonStartColor = new Button();
        this.buttonEndColor = new Button();
        this.comboBoxStyle = new ComboBox();
        this.buttonOK = new Button();
        this.buttonCancel = new Button();
        this.SuspendLayout();

        labelStart.Location = new Point(12, 15);
        labelStart.Size = new Size(80, 20);
        labelStart.Text = FarPoint.Win.Chart.DefaultResources.FillEffectDialog_LabelColor0_Text;
        this.buttonStartColor.Location = new Point(100, 12);
        this.buttonStartColor.Size = new Size(120, 23);
        this.buttonStartColor.FlatStyle = FlatStyle.Popup;
        this.buttonStartColor.Click += new EventHandler(this.buttonStartColor_Click);

        labelEnd.Location = new Point(12, 44);
        labelEnd.Size = new Size(80, 20);
        labelEnd.Text = FarPoint.Win.Chart.DefaultResources.FillEffectDialog_LabelColor1_Text;
        this.buttonEndColor.Location = new Point(100, 41);
        this.buttonEndColor.Size = new Size(120, 23);
        this.buttonEndColor.FlatStyle = FlatStyle.Popup;
        this.buttonEndColor.Click += new EventHandler(this.buttonEndColor_Click);

        labelStyle.Location = new Point(12, 73);
        labelStyle.Size = new Size(80, 20);
        labelStyle.Text = FarPoint.Win.Chart.DefaultResources.FillEffectDialog_LabelStyle_Text;
        this.comboBoxStyle.Location = new Point(100, 70);
        this.comboBoxStyle.Size = new Size(120, 21);
        this.comboBoxStyle.DropDownStyle = ComboBoxStyle.DropDownList;

        this.buttonOK.Location = new Point(64, 108);
        this.buttonOK.Size = new Size(75, 23);
        this.buttonOK.Text = FarPoint.Win.Chart.DefaultResources.FillEffectDialog_ButtonOK_Text;
        this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
        this.buttonCancel.Location = new Point(145, 108);
        this.buttonCancel.Size = new Size(75, 23);
        this.buttonCancel.Text = FarPoint.Win.Chart.DefaultResources.FillEffectDialog_ButtonCancel_Text;
        this.buttonCancel.DialogResult = DialogResult.Cancel;

        this.AcceptButton = this.buttonOK;
        this.CancelButton = this.buttonCancel;
        this.ClientSize = new Size(234, 143);
        this.Controls.AddRange(new Control[] { labelStart, this.buttonStartColor, labelEnd, this.buttonEndColor, labelStyle, this.comboBoxStyle, this.buttonOK, this.buttonCancel });
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.ShowInTaskbar = false;
        this.Text = FarPoint.Win.Chart.DefaultResources.FillEffectDialog_RadioButtonGradientFill_Text;
        this.ResumeLayout(false);
    }

    private void buttonStartColor_Click(object sender, EventArgs e)
    {
        PickColor(this.buttonStartColor);
    }

    private void buttonEndColor_Click(object sender, EventArgs e)
    {
        PickColor(this.buttonEndColor);
    }

    private static void PickColor(Button button)
    {
        using (ColorDialog colorDialog = new ColorDialog())
        {
            // The picker opens at the current color; cancelling it keeps the button's color.
            colorDialog.Color = button.BackColor;
            colorDialog.FullOpen = true;
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                button.BackColor = colorDialog.Color;
            }
        }
    }

    private void buttonOK_Click(object sender, EventArgs e)
    {
        // Writes into the object Gradient returns; the OK button has no DialogResult of its own,
        // so setting it afterwards is what closes the dialog.
        this.gradient.StartColor = this.buttonStartColor.BackColor;
        this.gradient.EndColor = this.buttonEndColor.BackColor;
        this.gradient.Style = (GradientStyle)this.comboBoxStyle.SelectedItem;
        this.DialogResult = DialogResult.OK;
    }
}
