/*
 * Edits a chart fill in a modal Windows Forms dialog. Setting Fill maps null, NoFill, SolidFill,
 * GradientFill or ImageFill to one checked radio button and loads that kind's controls, and
 * UpdatePanel then shows only the group box for the checked option. Each color button keeps the
 * chosen color in its BackColor, with the alpha channel driven by a transparency track bar that is
 * kept in step with a percent up-down. On OK a new fill is built from the controls only when the
 * kind or a value differs from the stored one; otherwise the same instance is kept. Cancel leaves
 * the field as it was.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Chart.Design
{
    public class FillDialog : Form
    {
        /// <summary>
        /// Backing value for Fill; it changes only through the Fill setter or buttonOK_Click.
        /// </summary>
        private Fill fill;
        private IContainer components;
        private Button buttonOK;
        private Button buttonCancel;
        private RadioButton radioButtonAutomatic;
        private RadioButton radioButtonGradientFill;
        private RadioButton radioButtonSolidFill;
        private Panel panel;
        private GroupBox groupBoxGradientFill;
        private ComboBox comboBoxStyle;
        private Label labelStyle;
        private Button buttonColor1;
        private Label labelColor1;
        private Button buttonColor0;
        private Label labelColor0;
        private RadioButton radioButtonNoFill;
        private GroupBox groupBoxSolidFill;
        private Button buttonColor;
        private Label labelColor;
        private PercentNumericUpDown numericUpDownGradientTransparency0;
        private TrackBar trackBarGradientTransparency0;
        private Label lblGradientTransparancy0;
        private PercentNumericUpDown numericUpDownSolidTransparence;
        private TrackBar trackBarSolidTransparence;
        private Label lblSolidTransparence;
        private PercentNumericUpDown numericUpDownGradientTransparency1;
        private TrackBar trackBarGradientTransparency1;
        private Label lblGradientTransparency1;
        private RadioButton radioButtonImageFill;
        private GroupBox groupBoxImageFill;
        private PictureBox pbImagePreview;
        private Button btnOpenImageFileDialog;
        private OpenFileDialog openFileDialog;

        #region Properties

        /// <summary>
        /// InitializeComponent must run first because it creates every control the later lines
        /// touch; SetResource then overwrites the designer's literal captions.
        /// </summary>
        public FillDialog()
        {
            InitializeComponent();
            SetResource();
            openFileDialog.Filter = DefaultResources.ImageFillFileFilter;
            // Set button backcolor to white to be able to 
            // differ it from the form backcolor
            buttonColor.BackColor = Color.White;
            buttonColor0.BackColor = Color.White;
            buttonColor1.BackColor = Color.White;
            // GradientStyle
            comboBoxStyle.Items.AddRange(new object[] {GradientStyle.Horizontal, GradientStyle.Vertical, GradientStyle.ForwardDiagonal, GradientStyle.BackwardDiagonal});
            // Preselecting a style keeps SelectedItem non-null, so the unboxing cast in
            // buttonOK_Click also works when gradient is chosen without a GradientFill having been
            // loaded.
            comboBoxStyle.SelectedItem = GradientStyle.Horizontal;
            // The three option group boxes are stacked at one spot; UpdatePanel makes sure at most
            // one is visible.
            groupBoxSolidFill.Location = groupBoxGradientFill.Location;
            groupBoxImageFill.Location = groupBoxGradientFill.Location;
        }

        /// <summary>
        /// Replaces the designer's literal texts with resource strings; the dialog title comes from
        /// a different resource key than the button and label captions.
        /// </summary>
        private void SetResource()
        {
            btnOpenImageFileDialog.Text = DefaultResources.FillEffectDialog_BtnOpenImageFileDialog_Text;
            buttonCancel.Text = DefaultResources.FillEffectDialog_ButtonCancel_Text;
            buttonOK.Text = DefaultResources.FillEffectDialog_ButtonOK_Text;
            labelColor.Text = DefaultResources.FillEffectDialog_LabelColor_Text;
            labelColor0.Text = DefaultResources.FillEffectDialog_LabelColor0_Text;
            labelColor1.Text = DefaultResources.FillEffectDialog_LabelColor1_Text;
            labelStyle.Text = DefaultResources.FillEffectDialog_LabelStyle_Text;
            lblGradientTransparancy0.Text = DefaultResources.FillEffectDialog_LabelGradientTransparancy0_Text;
            lblGradientTransparency1.Text = DefaultResources.FillEffectDialog_LabelGradientTransparency1_Text;
            lblSolidTransparence.Text = DefaultResources.FillEffectDialog_LabelSolidTransparence_Text;
            radioButtonAutomatic.Text = DefaultResources.FillEffectDialog_RadioButtonAutomatic_Text;
            radioButtonGradientFill.Text = DefaultResources.FillEffectDialog_RadioButtonGradientFill_Text;
            radioButtonImageFill.Text = DefaultResources.FillEffectDialog_RadioButtonImageFill_Text;
            radioButtonNoFill.Text = DefaultResources.FillEffectDialog_RadioButtonNoFill_Text;
            radioButtonSolidFill.Text = DefaultResources.FillEffectDialog_RadioButtonSolidFill_Text;
            Text = DefaultResources.FillTitle;
        }

        /// <summary>
        /// Gets or sets the current fill.
        /// </summary>
        public Fill Fill
        {
            get { return fill; }
            // Null selects Automatic. An unrecognised Fill subtype checks no button here, so the
            // previously checked option stays.
            set
            {
                fill = value;
                if (fill == null)
                {
                    radioButtonAutomatic.Checked = true;
                }
                else if (fill is NoFill)
                {
                    radioButtonNoFill.Checked = true;
                }
                else if (fill is SolidFill)
                {
                    SolidFill f = (SolidFill) fill;
                    radioButtonSolidFill.Checked = true;
                    buttonColor.BackColor = f.Color;
                    // Converts alpha to percent transparency: A=255 gives 0, A=0 gives 100, A=128
                    // gives (127/2.55)=49.8, truncated to 49. If this changes the track bar, its
                    // ValueChanged handler rewrites the button alpha from the track value,
                    // (int)(255-49*2.55)=130.
                    trackBarSolidTransparence.Value = (int) ((255 - f.Color.A)/2.55);
                }
                else if (fill is GradientFill)
                {
                    GradientFill f = (GradientFill) fill;
                    radioButtonGradientFill.Checked = true;
                    buttonColor0.BackColor = f.Color0;
                    // Each gradient color is set before its track bar, so the track bar's
                    // ValueChanged handler reapplies alpha on top of the new color rather than the
                    // old one.
                    trackBarGradientTransparency0.Value = (int) ((255 - f.Color0.A)/2.55);
                    buttonColor1.BackColor = f.Color1;
                    trackBarGradientTransparency1.Value = (int) ((255 - f.Color1.A)/2.55);
                    comboBoxStyle.SelectedItem = f.Style;
                }
                else if (fill is ImageFill)
                {
                    radioButtonImageFill.Checked = true;
                    var f = (ImageFill) fill;
                    pbImagePreview.Image = f.Image;
                }
                // Called explicitly because checking a radio button that is already checked, such
                // as the default Automatic with a null fill, raises no CheckedChanged.
                UpdatePanel();
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// Automatic and No Fill both hide all three group boxes; the branches differ only in which
        /// radio button they test.
        /// </summary>
        private void UpdatePanel()
        {
            if (radioButtonAutomatic.Checked)
            {
                groupBoxSolidFill.Visible = false;
                groupBoxGradientFill.Visible = false;
                groupBoxImageFill.Visible = false;
            }
            else if (radioButtonNoFill.Checked)
            {
                groupBoxSolidFill.Visible = false;
                groupBoxGradientFill.Visible = false;
                groupBoxImageFill.Visible = false;
            }
            else if (radioButtonSolidFill.Checked)
            {
                groupBoxSolidFill.Visible = true;
                groupBoxGradientFill.Visible = false;
                groupBoxImageFill.Visible = false;
            }
            else if (radioButtonGradientFill.Checked)
            {
                groupBoxSolidFill.Visible = false;
                groupBoxGradientFill.Visible = true;
                groupBoxImageFill.Visible = false;
            }
            else if (radioButtonImageFill.Checked)
            {
                groupBoxSolidFill.Visible = false;
                groupBoxGradientFill.Visible = false;
                groupBoxImageFill.Visible = true;
            }
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// CheckedChanged fires for the button being unchecked as well as the one being checked, so
        /// UpdatePanel runs twice per switch and reads only the final Checked states.
        /// </summary>
        private void radioButtonAutomatic_CheckedChanged(object sender, EventArgs e)
        {
            UpdatePanel();
        }

        private void radioButtonNoFill_CheckedChanged(object sender, EventArgs e)
        {
            UpdatePanel();
        }

        private void radioButtonSolidFill_CheckedChanged(object sender, EventArgs e)
        {
            UpdatePanel();
        }

        private void radioButtonGradientFill_CheckedChanged(object sender, EventArgs e)
        {
            UpdatePanel();
        }

        private void radioButtonImageFill_CheckedChanged(object sender, EventArgs e)
        {
            UpdatePanel();
        }

        /// <summary>
        /// The picked color is recombined with the alpha from the track bar, e.g. a transparency of
        /// 40 gives alpha (int)(255-102)=153.
        /// </summary>
        private void buttonColor_Click(object sender, EventArgs e)
        {
            var dialog = new ColorDialog();
            dialog.Color = buttonColor.BackColor;
            dialog.FullOpen = true;
            DialogResult dr = dialog.ShowDialog();
            if (dr == DialogResult.OK)
            {
                buttonColor.BackColor = Color.FromArgb((int) (255 - trackBarSolidTransparence.Value*2.55), dialog.Color);
            }
        }

        private void buttonColor0_Click(object sender, EventArgs e)
        {
            var dialog = new ColorDialog();
            dialog.Color = buttonColor0.BackColor;
            dialog.FullOpen = true;
            DialogResult dr = dialog.ShowDialog();
            if (dr == DialogResult.OK)
            {
                buttonColor0.BackColor = Color.FromArgb((int)(255 - trackBarGradientTransparency0.Value * 2.55), dialog.Color);
            }
        }

        private void buttonColor1_Click(object sender, EventArgs e)
        {
            var dialog = new ColorDialog();
            dialog.Color = buttonColor1.BackColor;
            dialog.FullOpen = true;
            DialogResult dr = dialog.ShowDialog();
            if (dr == DialogResult.OK)
            {
                buttonColor1.BackColor = Color.FromArgb((int)(255 - trackBarGradientTransparency1.Value * 2.55), dialog.Color);
            }
        }

        /// <summary>
        /// Each branch keeps the existing instance when kind and values match, so a caller reading
        /// Fill after OK gets the same object if nothing was edited.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (radioButtonAutomatic.Checked)
            {
                if (fill != null)
                {
                    fill = null;
                }
            }
            else if (radioButtonNoFill.Checked)
            {
                if (!(fill is NoFill))
                {
                    fill = new NoFill();
                }
            }
            else if (radioButtonSolidFill.Checked)
            {
                if (!(fill is SolidFill))
                {
                    fill = new SolidFill(buttonColor.BackColor);
                }
                else
                {
                    var f = (SolidFill) fill;
                    // The button color already carries the track bar alpha, so a change in
                    // transparency alone also produces a new SolidFill.
                    if ((f.Color != buttonColor.BackColor))
                    {
                        fill = new SolidFill(buttonColor.BackColor);
                    }
                }
            }
            else if (radioButtonGradientFill.Checked)
            {
                if (!(fill is GradientFill))
                {
                    fill = new GradientFill(buttonColor0.BackColor, buttonColor1.BackColor, (GradientStyle) comboBoxStyle.SelectedItem);
                }
                else
                {
                    var f = (GradientFill) fill;
                    // A change in either color, including its alpha, or in the style creates a new
                    // GradientFill.
                    if ((f.Color0 != buttonColor0.BackColor || f.Color1 != buttonColor1.BackColor || f.Style != (GradientStyle) comboBoxStyle.SelectedItem))
                    {
                        fill = new GradientFill(buttonColor0.BackColor, buttonColor1.BackColor, (GradientStyle) comboBoxStyle.SelectedItem);
                    }
                }
            }
            else if (radioButtonImageFill.Checked)
            {
                // With no image loaded, a 1x1 white bitmap is used so ImageFill always receives a
                // non-null image.
                Image img = pbImagePreview.Image;
                if (img == null)
                {
                    var bmp = new Bitmap(1, 1);
                    bmp.SetPixel(0, 0, Color.White);
                    img = bmp;
                }
                if (!(fill is ImageFill))
                {
                    fill = new ImageFill(img);
                }
                else
                {
                    var f = (ImageFill) fill;
                    // Image does not override Equals, so this is a reference comparison; the fresh
                    // placeholder bitmap never matches and always yields a new ImageFill.
                    if (!f.Image.Equals(img))
                    {
                        fill = new ImageFill(img);
                    }
                }
            }
            // Setting DialogResult on a modal form already ends ShowDialog; Close also covers a
            // dialog shown modelessly.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// The fill field is not touched, so Fill still returns whatever was last set.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Track bar and up-down update each other; the loop stops because setting TrackBar.Value
        /// to its current value raises no ValueChanged. Transparency 100 gives alpha 0,
        /// transparency 0 gives alpha 255.
        /// </summary>
        private void trackBarSolidTransparence_ValueChanged(object sender, EventArgs e)
        {
            numericUpDownSolidTransparence.Value = Convert.ToDecimal(trackBarSolidTransparence.Value);
            buttonColor.BackColor = Color.FromArgb((int) (255 - trackBarSolidTransparence.Value*2.55), buttonColor.BackColor);
        }

        private void numericUpDownSolidTransparence_ValueChanged(object sender, EventArgs e)
        {
            // Convert.ToInt16 rounds a fractional decimal to the nearest whole number, with halves
            // going to the even value, before it reaches the 0 to 100 track bar.
            trackBarSolidTransparence.Value = Convert.ToInt16(numericUpDownSolidTransparence.Value);
        }

        /// <summary>
        /// Same pairing as the solid controls, applied to the first gradient color.
        /// </summary>
        private void trackBarGradientTransparency0_ValueChanged(object sender, EventArgs e)
        {
            numericUpDownGradientTransparency0.Value = Convert.ToDecimal(trackBarGradientTransparency0.Value);
            buttonColor0.BackColor = Color.FromArgb((int) (255 - trackBarGradientTransparency0.Value*2.55), buttonColor0.BackColor);
        }

        private void numericUpDownGradientTransparency0_ValueChanged(object sender, EventArgs e)
        {
            trackBarGradientTransparency0.Value = Convert.ToInt16(numericUpDownGradientTransparency0.Value);
        }

        /// <summary>
        /// Same pairing as above, applied to the second gradient color.
        /// </summary>
        private void numericUpDownGradientTransparency1_ValueChanged(object sender, EventArgs e)
        {
            trackBarGradientTransparency1.Value = Convert.ToInt16(numericUpDownGradientTransparency1.Value);
        }

        private void trackBarGradientTransparency1_ValueChanged(object sender, EventArgs e)
        {
            numericUpDownGradientTransparency1.Value = Convert.ToDecimal(trackBarGradientTransparency1.Value);
            buttonColor1.BackColor = Color.FromArgb((int) (255 - trackBarGradientTransparency1.Value*2.55), buttonColor1.BackColor);
        }

        /// <summary>
        /// Any exception from loading shows an error box and keeps the previous preview; a null
        /// result also keeps it unchanged.
        /// </summary>
        private void btnOpenImageFileDialog_Click(object sender, EventArgs e)
        {
            DialogResult dr = openFileDialog.ShowDialog();
            if (dr == DialogResult.OK)
            {
                string fileName = openFileDialog.FileName;
                try
                {
                    // The loaded image replaces the preview, and buttonOK_Click reads the image
                    // back from the preview box, so the preview is the only place the pending
                    // image is held.
                    Image img = ChartHelpers.LoadImageFromFile(fileName);
                    if (img != null)
                    {
                        pbImagePreview.Image = img;
                    }
                }
                catch
                {
                    MessageBox.Show(DefaultResources.OpenFileErrorMessage, DefaultResources.OpenFileTitle);
                }
            }
        }

        #endregion

        #region Dispose

        /// <summary>
        /// InitializeComponent never assigns components, so the null check is what keeps this from
        /// throwing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout. The group box positions set here are overridden in the constructor,
        /// which moves the solid and image boxes onto the gradient box. buttonCancel has
        /// DialogResult Cancel and is also the CancelButton, so Escape closes the dialog as Cancel.
        /// AcceptButton makes Enter run buttonOK_Click. Each transparency track bar has Maximum
        /// 100, matching the percent arithmetic.
        /// </summary>
        private void InitializeComponent()
        {
            buttonOK = new Button();
            buttonCancel = new Button();
            radioButtonAutomatic = new RadioButton();
            radioButtonGradientFill = new RadioButton();
            radioButtonSolidFill = new RadioButton();
            panel = new Panel();
            groupBoxGradientFill = new GroupBox();
            numericUpDownGradientTransparency1 = new PercentNumericUpDown();
            trackBarGradientTransparency1 = new TrackBar();
            lblGradientTransparency1 = new Label();
            numericUpDownGradientTransparency0 = new PercentNumericUpDown();
            trackBarGradientTransparency0 = new TrackBar();
            lblGradientTransparancy0 = new Label();
            comboBoxStyle = new ComboBox();
            labelStyle = new Label();
            buttonColor1 = new Button();
            labelColor1 = new Label();
            buttonColor0 = new Button();
            labelColor0 = new Label();
            groupBoxImageFill = new GroupBox();
            btnOpenImageFileDialog = new Button();
            pbImagePreview = new PictureBox();
            radioButtonImageFill = new RadioButton();
            groupBoxSolidFill = new GroupBox();
            numericUpDownSolidTransparence = new PercentNumericUpDown();
            trackBarSolidTransparence = new TrackBar();
            lblSolidTransparence = new Label();
            buttonColor = new Button();
            labelColor = new Label();
            radioButtonNoFill = new RadioButton();
            openFileDialog = new OpenFileDialog();
            panel.SuspendLayout();
            groupBoxGradientFill.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize) (numericUpDownGradientTransparency1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize) (trackBarGradientTransparency1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize) (numericUpDownGradientTransparency0)).BeginInit();
            ((System.ComponentModel.ISupportInitialize) (trackBarGradientTransparency0)).BeginInit();
            groupBoxImageFill.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize) (pbImagePreview)).BeginInit();
            groupBoxSolidFill.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize) (numericUpDownSolidTransparence)).BeginInit();
            ((System.ComponentModel.ISupportInitialize) (trackBarSolidTransparence)).BeginInit();
            SuspendLayout();
            // 
            // buttonOK
            // 
            buttonOK.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            buttonOK.Location = new Point(125, 320);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new Size(75, 25);
            buttonOK.TabIndex = 1;
            buttonOK.Text = "OK";
            buttonOK.UseVisualStyleBackColor = true;
            buttonOK.Click += buttonOK_Click;
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new Point(206, 320);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(75, 25);
            buttonCancel.TabIndex = 2;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += buttonCancel_Click;
            // 
            // radioButtonAutomatic
            // 
            radioButtonAutomatic.AutoSize = true;
            radioButtonAutomatic.Checked = true;
            radioButtonAutomatic.Location = new Point(4, 4);
            radioButtonAutomatic.Name = "radioButtonAutomatic";
            radioButtonAutomatic.Size = new Size(72, 17);
            radioButtonAutomatic.TabIndex = 0;
            radioButtonAutomatic.TabStop = true;
            radioButtonAutomatic.Text = "A&utomatic";
            radioButtonAutomatic.UseVisualStyleBackColor = true;
            radioButtonAutomatic.CheckedChanged += radioButtonAutomatic_CheckedChanged;
            // 
            // radioButtonGradientFill
            // 
            radioButtonGradientFill.AutoSize = true;
            radioButtonGradientFill.Location = new Point(4, 76);
            radioButtonGradientFill.Name = "radioButtonGradientFill";
            radioButtonGradientFill.Size = new Size(80, 17);
            radioButtonGradientFill.TabIndex = 3;
            radioButtonGradientFill.Text = "&Gradient Fill";
            radioButtonGradientFill.UseVisualStyleBackColor = true;
            radioButtonGradientFill.CheckedChanged += radioButtonGradientFill_CheckedChanged;
            // 
            // radioButtonSolidFill
            // 
            radioButtonSolidFill.AutoSize = true;
            radioButtonSolidFill.Location = new Point(4, 52);
            radioButtonSolidFill.Name = "radioButtonSolidFill";
            radioButtonSolidFill.Size = new Size(63, 17);
            radioButtonSolidFill.TabIndex = 2;
            radioButtonSolidFill.Text = "&Solid Fill";
            radioButtonSolidFill.UseVisualStyleBackColor = true;
            radioButtonSolidFill.CheckedChanged += radioButtonSolidFill_CheckedChanged;
            // 
            // panel
            // 
            panel.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            panel.Controls.Add(groupBoxGradientFill);
            panel.Controls.Add(groupBoxImageFill);
            panel.Controls.Add(radioButtonImageFill);
            panel.Controls.Add(groupBoxSolidFill);
            panel.Controls.Add(radioButtonNoFill);
            panel.Controls.Add(radioButtonSolidFill);
            panel.Controls.Add(radioButtonAutomatic);
            panel.Controls.Add(radioButtonGradientFill);
            panel.Location = new Point(12, 12);
            panel.Name = "panel";
            panel.Size = new Size(266, 302);
            panel.TabIndex = 0;
            // 
            // groupBoxGradientFill
            // 
            groupBoxGradientFill.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            groupBoxGradientFill.Controls.Add(numericUpDownGradientTransparency1);
            groupBoxGradientFill.Controls.Add(trackBarGradientTransparency1);
            groupBoxGradientFill.Controls.Add(lblGradientTransparency1);
            groupBoxGradientFill.Controls.Add(numericUpDownGradientTransparency0);
            groupBoxGradientFill.Controls.Add(trackBarGradientTransparency0);
            groupBoxGradientFill.Controls.Add(lblGradientTransparancy0);
            groupBoxGradientFill.Controls.Add(comboBoxStyle);
            groupBoxGradientFill.Controls.Add(labelStyle);
            groupBoxGradientFill.Controls.Add(buttonColor1);
            groupBoxGradientFill.Controls.Add(labelColor1);
            groupBoxGradientFill.Controls.Add(buttonColor0);
            groupBoxGradientFill.Controls.Add(labelColor0);
            groupBoxGradientFill.Location = new Point(16, 124);
            groupBoxGradientFill.Name = "groupBoxGradientFill";
            groupBoxGradientFill.Size = new Size(237, 175);
            groupBoxGradientFill.TabIndex = 5;
            groupBoxGradientFill.TabStop = false;
            // 
            // numericUpDownGradientTransparency1
            // 
            numericUpDownGradientTransparency1.Location = new Point(178, 103);
            numericUpDownGradientTransparency1.Name = "numericUpDownGradientTransparency1";
            numericUpDownGradientTransparency1.Size = new Size(46, 20);
            numericUpDownGradientTransparency1.TabIndex = 9;
            numericUpDownGradientTransparency1.ShowPercent = true;
            numericUpDownGradientTransparency1.ValueChanged += numericUpDownGradientTransparency1_ValueChanged;
            // 
            // trackBarGradientTransparency1
            // 
            trackBarGradientTransparency1.AutoSize = false;
            trackBarGradientTransparency1.Location = new Point(81, 103);
            trackBarGradientTransparency1.Maximum = 100;
            trackBarGradientTransparency1.Name = "trackBarGradientTransparency1";
            trackBarGradientTransparency1.Size = new Size(91, 27);
            trackBarGradientTransparency1.TabIndex = 8;
            trackBarGradientTransparency1.TickStyle = TickStyle.None;
            trackBarGradientTransparency1.ValueChanged += trackBarGradientTransparency1_ValueChanged;
            // 
            // lblGradientTransparency1
            // 
            lblGradientTransparency1.AutoSize = true;
            lblGradientTransparency1.Location = new Point(4, 105);
            lblGradientTransparency1.Name = "lblGradientTransparency1";
            lblGradientTransparency1.Size = new Size(75, 13);
            lblGradientTransparency1.TabIndex = 7;
            lblGradientTransparency1.Text = "Tr&ansparency:";
            // 
            // numericUpDownGradientTransparency0
            // 
            numericUpDownGradientTransparency0.Location = new Point(178, 43);
            numericUpDownGradientTransparency0.Name = "numericUpDownGradientTransparency0";
            numericUpDownGradientTransparency0.Size = new Size(46, 20);
            numericUpDownGradientTransparency0.TabIndex = 4;
            numericUpDownGradientTransparency0.ShowPercent = true;
            numericUpDownGradientTransparency0.ValueChanged += numericUpDownGradientTransparency0_ValueChanged;
            // 
            // trackBarGradientTransparency0
            // 
            trackBarGradientTransparency0.AutoSize = false;
            trackBarGradientTransparency0.Location = new Point(81, 39);
            trackBarGradientTransparency0.Maximum = 100;
            trackBarGradientTransparency0.Name = "trackBarGradientTransparency0";
            trackBarGradientTransparency0.Size = new Size(91, 27);
            trackBarGradientTransparency0.TabIndex = 3;
            trackBarGradientTransparency0.TickStyle = TickStyle.None;
            trackBarGradientTransparency0.ValueChanged += trackBarGradientTransparency0_ValueChanged;
            // 
            // lblGradientTransparancy0
            // 
            lblGradientTransparancy0.AutoSize = true;
            lblGradientTransparancy0.Location = new Point(4, 43);
            lblGradientTransparancy0.Name = "lblGradientTransparancy0";
            lblGradientTransparancy0.Size = new Size(75, 13);
            lblGradientTransparancy0.TabIndex = 2;
            lblGradientTransparancy0.Text = "T&ransparency:";
            // 
            // comboBoxStyle
            // 
            comboBoxStyle.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxStyle.FormattingEnabled = true;
            comboBoxStyle.Location = new Point(89, 138);
            comboBoxStyle.Name = "comboBoxStyle";
            comboBoxStyle.Size = new Size(135, 21);
            comboBoxStyle.TabIndex = 11;
            // 
            // labelStyle
            // 
            labelStyle.AutoSize = true;
            labelStyle.Location = new Point(4, 141);
            labelStyle.Name = "labelStyle";
            labelStyle.Size = new Size(33, 13);
            labelStyle.TabIndex = 10;
            labelStyle.Text = "Styl&e:";
            // 
            // buttonColor1
            // 
            buttonColor1.Location = new Point(89, 76);
            buttonColor1.Name = "buttonColor1";
            buttonColor1.Size = new Size(75, 17);
            buttonColor1.TabIndex = 6;
            buttonColor1.UseVisualStyleBackColor = true;
            buttonColor1.Click += buttonColor1_Click;
            // 
            // labelColor1
            // 
            labelColor1.AutoSize = true;
            labelColor1.Location = new Point(4, 78);
            labelColor1.Name = "labelColor1";
            labelColor1.Size = new Size(43, 13);
            labelColor1.TabIndex = 5;
            labelColor1.Text = "Co&lor 1:";
            // 
            // buttonColor0
            // 
            buttonColor0.Location = new Point(89, 14);
            buttonColor0.Name = "buttonColor0";
            buttonColor0.Size = new Size(75, 17);
            buttonColor0.TabIndex = 1;
            buttonColor0.UseVisualStyleBackColor = true;
            buttonColor0.Click += buttonColor0_Click;
            // 
            // labelColor0
            // 
            labelColor0.AutoSize = true;
            labelColor0.Location = new Point(4, 16);
            labelColor0.Name = "labelColor0";
            labelColor0.Size = new Size(43, 13);
            labelColor0.TabIndex = 0;
            labelColor0.Text = "C&olor 0:";
            // 
            // groupBoxImageFill
            // 
            groupBoxImageFill.Controls.Add(btnOpenImageFileDialog);
            groupBoxImageFill.Controls.Add(pbImagePreview);
            groupBoxImageFill.Location = new Point(10, 123);
            groupBoxImageFill.Name = "groupBoxImageFill";
            groupBoxImageFill.Size = new Size(237, 176);
            groupBoxImageFill.TabIndex = 7;
            groupBoxImageFill.TabStop = false;
            // 
            // btnOpenImageFileDialog
            // 
            btnOpenImageFileDialog.Location = new Point(6, 15);
            btnOpenImageFileDialog.Name = "btnOpenImageFileDialog";
            btnOpenImageFileDialog.Size = new Size(75, 23);
            btnOpenImageFileDialog.TabIndex = 1;
            btnOpenImageFileDialog.Text = "&File...";
            btnOpenImageFileDialog.UseVisualStyleBackColor = true;
            btnOpenImageFileDialog.Click += btnOpenImageFileDialog_Click;
            btnOpenImageFileDialog.AutoSize = true;
            // 
            // pbImagePreview
            // 
            pbImagePreview.BackColor = Color.White;
            pbImagePreview.Location = new Point(7, 44);
            pbImagePreview.Name = "pbImagePreview";
            pbImagePreview.Size = new Size(223, 126);
            pbImagePreview.SizeMode = PictureBoxSizeMode.StretchImage;
            pbImagePreview.TabIndex = 0;
            pbImagePreview.TabStop = false;
            // 
            // radioButtonImageFill
            // 
            radioButtonImageFill.AutoSize = true;
            radioButtonImageFill.Location = new Point(4, 100);
            radioButtonImageFill.Name = "radioButtonImageFill";
            radioButtonImageFill.Size = new Size(69, 17);
            radioButtonImageFill.TabIndex = 6;
            radioButtonImageFill.Text = "&Image Fill";
            radioButtonImageFill.UseVisualStyleBackColor = true;
            radioButtonImageFill.CheckedChanged += radioButtonImageFill_CheckedChanged;
            // 
            // groupBoxSolidFill
            // 
            groupBoxSolidFill.Controls.Add(numericUpDownSolidTransparence);
            groupBoxSolidFill.Controls.Add(trackBarSolidTransparence);
            groupBoxSolidFill.Controls.Add(lblSolidTransparence);
            groupBoxSolidFill.Controls.Add(buttonColor);
            groupBoxSolidFill.Controls.Add(labelColor);
            groupBoxSolidFill.Location = new Point(61, 10);
            groupBoxSolidFill.Name = "groupBoxSolidFill";
            groupBoxSolidFill.Size = new Size(237, 80);
            groupBoxSolidFill.TabIndex = 4;
            groupBoxSolidFill.TabStop = false;
            // 
            // numericUpDownSolidTransparence
            // 
            numericUpDownSolidTransparence.Location = new Point(178, 43);
            numericUpDownSolidTransparence.Name = "numericUpDownSolidTransparence";
            numericUpDownSolidTransparence.Size = new Size(46, 20);
            numericUpDownSolidTransparence.TabIndex = 4;
            numericUpDownSolidTransparence.ShowPercent = true;
            numericUpDownSolidTransparence.ValueChanged += numericUpDownSolidTransparence_ValueChanged;
            // 
            // trackBarSolidTransparence
            // 
            trackBarSolidTransparence.AutoSize = false;
            trackBarSolidTransparence.Location = new Point(81, 39);
            trackBarSolidTransparence.Maximum = 100;
            trackBarSolidTransparence.Name = "trackBarSolidTransparence";
            trackBarSolidTransparence.Size = new Size(91, 27);
            trackBarSolidTransparence.TabIndex = 3;
            trackBarSolidTransparence.TickStyle = TickStyle.None;
            trackBarSolidTransparence.ValueChanged += trackBarSolidTransparence_ValueChanged;
            // 
            // lblSolidTransparence
            // 
            lblSolidTransparence.AutoSize = true;
            lblSolidTransparence.Location = new Point(4, 43);
            lblSolidTransparence.Name = "lblSolidTransparence";
            lblSolidTransparence.Size = new Size(75, 13);
            lblSolidTransparence.TabIndex = 2;
            lblSolidTransparence.Text = "&Transparency:";
            // 
            // buttonColor
            // 
            buttonColor.Location = new Point(89, 14);
            buttonColor.Name = "buttonColor";
            buttonColor.Size = new Size(75, 17);
            buttonColor.TabIndex = 1;
            buttonColor.UseVisualStyleBackColor = true;
            buttonColor.Click += buttonColor_Click;
            // 
            // labelColor
            // 
            labelColor.AutoSize = true;
            labelColor.Location = new Point(4, 16);
            labelColor.Name = "labelColor";
            labelColor.Size = new Size(34, 13);
            labelColor.TabIndex = 0;
            labelColor.Text = "&Color:";
            // 
            // radioButtonNoFill
            // 
            radioButtonNoFill.AutoSize = true;
            radioButtonNoFill.Location = new Point(4, 28);
            radioButtonNoFill.Name = "radioButtonNoFill";
            radioButtonNoFill.Size = new Size(54, 17);
            radioButtonNoFill.TabIndex = 1;
            radioButtonNoFill.Text = "&No Fill";
            radioButtonNoFill.UseVisualStyleBackColor = true;
            radioButtonNoFill.CheckedChanged += radioButtonNoFill_CheckedChanged;
            // 
            // FillDialog
            // 
            AcceptButton = buttonOK;
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            CancelButton = buttonCancel;
            ClientSize = new Size(290, 352);
            Controls.Add(panel);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FillDialog";
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Fill";
            panel.ResumeLayout(false);
            panel.PerformLayout();
            groupBoxGradientFill.ResumeLayout(false);
            groupBoxGradientFill.PerformLayout();
            ((System.ComponentModel.ISupportInitialize) (numericUpDownGradientTransparency1)).EndInit();
            ((System.ComponentModel.ISupportInitialize) (trackBarGradientTransparency1)).EndInit();
            ((System.ComponentModel.ISupportInitialize) (numericUpDownGradientTransparency0)).EndInit();
            ((System.ComponentModel.ISupportInitialize) (trackBarGradientTransparency0)).EndInit();
            groupBoxImageFill.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize) (pbImagePreview)).EndInit();
            groupBoxSolidFill.ResumeLayout(false);
            groupBoxSolidFill.PerformLayout();
            ((System.ComponentModel.ISupportInitialize) (numericUpDownSolidTransparence)).EndInit();
            ((System.ComponentModel.ISupportInitialize) (trackBarSolidTransparence)).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
