/*
 * A WinForms control that lets the user pick a chart Fill: automatic (null), no fill, solid,
 * two-colour gradient or image. LoadFill pushes an existing Fill into the radio buttons, colour
 * buttons, track bars and preview while isLoaded is false, so control events fired during loading
 * do not rebuild the fill. After loading, each user edit ends in UpdateFill, which builds a new
 * Fill from the current control state and assigns CurrentFill, which raises FillChanged.
 * Transparency is edited as a 0–100 percent value on a track bar paired with an up-down box, kept
 * in step through the isSyncing flag, and converted to a 0–255 alpha. The fill-type radio decides
 * which of the overlapping option panels is shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace FarPoint.Win.Chart
{
    internal class FillControl : UserControl
    {
        /// <summary>
        /// Backing delegate for FillChanged; read by OnFillChanged and swapped atomically by the
        /// accessors below.
        /// </summary>
        private EventHandler fillChanged;

        public event EventHandler FillChanged
        {
            // Retries until CompareExchange finds the delegate unchanged since it was read, so
            // concurrent subscribers are not lost without taking a lock.
            add
            {
                EventHandler _;
                EventHandler __ = fillChanged;
                do
                {
                    _ = __;
                    EventHandler d = (EventHandler) Delegate.Combine(_, value);

                    __ = System.Threading.Interlocked.CompareExchange(ref fillChanged, d, _);
                }
                while (__ != _);
            }
            // Same compare-and-swap loop as add, using Delegate.Remove; removing a handler that
            // was never added leaves the list as it was.
            remove
            {
                EventHandler _;
                EventHandler __ = fillChanged;
                do
                {
                    _ = __;
                    EventHandler d = (EventHandler) Delegate.Remove(_, value);

                    __ = System.Threading.Interlocked.CompareExchange(ref fillChanged, d, _);
                }
                while (__ != _);
            }
        }
        Font labelFont;

        public Font LabelFont
        {
            get { return labelFont; }
            set
            {
                // Only a different Font is applied, and it is pushed straight to the caption
                // label's Font.
                if (labelFont != value)
                {
                    labelFont = value;
                    labelFill.Font = value;
                }
            }
        }

        string caption;

        public string Caption
        {
            get { return caption; }
            set
            {
                // UpdateCaption runs only when the text actually changes, so setting the same
                // empty caption twice cannot repeat its side effects.
                if (caption != value)
                {
                    caption = value;
                    UpdateCaption(value);
                }
            }
        }

        /// <summary>
        /// Sets the label text. An empty or null caption hides the label and moves every child
        /// control up by 20 pixels. The move is applied only the first time the label is hidden.
        /// </summary>
        void UpdateCaption(string text)
        {
            labelFill.Text = text;
            if (String.IsNullOrEmpty(text) && !captionHidden)
            {
                captionHidden = true;
                labelFill.Visible = false;
                foreach (Control c in Controls)
                {
                    c.Location = new System.Drawing.Point(c.Location.X, c.Location.Y - 20);
                }
            }
        }

        /// <summary>
        /// Set once the caption label has been hidden; it keeps the 20-pixel shift in UpdateCaption
        /// from being applied again.
        /// </summary>
        bool captionHidden;
        /// <summary>
        /// False until LoadFill finishes; while false, UpdateFill does nothing, so events fired by
        /// programmatic control changes create no Fill.
        /// </summary>
        bool isLoaded;
        /// <summary>
        /// True while one of the paired transparency controls is being updated from the other; the
        /// paired handler then returns at once, which stops the two from feeding back into each
        /// other.
        /// </summary>
        bool isSyncing;

        Fill currentFill;

        public Fill CurrentFill
        {
            get { return currentFill; }
            // Raises FillChanged only when the new value compares unequal to the stored one;
            // UpdateFill always passes a newly built object or null.
            private set
            {
                if (currentFill != value)
                {
                    currentFill = value;
                    OnFillChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Writes the field, not the property, so loading a fill never raises FillChanged; isLoaded
        /// stays false until the controls and panels reflect the fill.
        /// </summary>
        public void LoadFill(Fill fill)
        {
            isLoaded = false;

            currentFill = fill;
            ApplyFillToControls();
            UpdatePanelVisibility();

            isLoaded = true;
        }

        void OnFillChanged(EventArgs e)
        {
            // Reads the field once per call and invokes the current subscriber list with this
            // control as sender.
            if (fillChanged != null)
                fillChanged(this, e);
        }

        void ApplyFillToControls()
        {
            // Assigns the caption and font fields directly, bypassing their setters, so the label
            // text and font are not touched here.
            caption = DefaultResources.Fill;
            FontConverter c = new FontConverter();
            labelFont = (Font) c.ConvertFromString(DefaultResources.DefaultFont);

            // Resets all three colour buttons to white first, so colours from a previously loaded
            // fill do not carry over into fill types that are not being loaded.
            btnSolidColor.SelectedColor = Color.White;
            buttonColor0.SelectedColor = Color.White;
            buttonColor1.SelectedColor = Color.White;

            // A null fill is treated as the automatic fill type.
            if (currentFill == null)
            {
                radioButtonFillAutomatic.Checked = true;
                return;
            }

            if (currentFill is NoFill)
            {
                radioButtonFillNo.Checked = true;
                return;
            }

            if (currentFill is SolidFill)
            {
                SolidFill f = (SolidFill) currentFill;
                // The button shows the opaque RGB colour; the alpha channel goes to the
                // transparency track bar, whose ValueChanged also updates the paired up-down box.
                btnSolidColor.SelectedColor = Color.FromArgb(f.Color.R, f.Color.G, f.Color.B);
                trackBarSolidTransparency.Value = AlphaToTransparency(f.Color.A);
                radioButtonFillSolid.Checked = true;
                return;
            }

            if (currentFill is GradientFill)
            {
                GradientFill f = (GradientFill) currentFill;
                buttonColor0.SelectedColor = Color.FromArgb(f.Color0.R, f.Color0.G, f.Color0.B);
                trackBarGradientTransparency0.Value = AlphaToTransparency(f.Color0.A);
                buttonColor1.SelectedColor = Color.FromArgb(f.Color1.R, f.Color1.G, f.Color1.B);
                trackBarGradientTransparency1.Value = AlphaToTransparency(f.Color1.A);
                radioButtonFillGradient.Checked = true;
                SelectGradientStyle(f.Style);
                return;
            }

            // A Fill that matches none of these types leaves the fill-type radio buttons as they
            // were.
            if (currentFill is ImageFill)
            {
                ImageFill f = currentFill as ImageFill;
                pbImagePreview.Image = f.Image;
                radioButtonImageFill.Checked = true;
            }
        }

        /// <summary>
        /// Maps alpha 0–255 to a 0–100 transparency, truncating: alpha 255 gives 0, alpha 0 gives
        /// 100, alpha 204 gives 20, alpha 128 gives 49 (127 / 2.55 = 49.8).
        /// </summary>
        int AlphaToTransparency(byte alpha)
        {
            return (int) ((255 - alpha) / 2.55);
        }

        void SelectGradientStyle(GradientStyle style)
        {
            // Matches by enum name with Contains, tested in this order; a style whose name
            // contains none of the four names leaves the style radios unchanged.
            string w = style.ToString();
            if (w.Contains(GradientStyle.Horizontal.ToString()))
            {
                radioButtonHorizontal.Checked = true;
                return;
            }

            if (w.Contains(GradientStyle.Vertical.ToString()))
            {
                radioButtonVertical.Checked = true;
                return;
            }

            if (w.Contains(GradientStyle.BackwardDiagonal.ToString()))
            {
                radioButtonBackwardDiagonal.Checked = true;
                return;
            }

            if (w.Contains(GradientStyle.ForwardDiagonal.ToString()))
            {
                radioButtonForwardDiagonal.Checked = true;
                return;
            }
        }

        #region 初期化

        public FillControl()
        {
            InitializeComponent();

            // Runs after InitializeComponent, so the resource strings replace the designer's
            // default texts.
            LoadLocalizedStrings();
            isLoaded = false;
        }

        void LoadLocalizedStrings()
        {
            System.Resources.ResourceManager d = null;
            string assemblyName = $@"FarPoint.Win.Chart.FillEffectControl";
            // The resources are looked up in this control's own assembly under the base name
            // above, and each key is the control's name (or the dialog's Filter property name).
            d = new System.Resources.ResourceManager(assemblyName, GetType().Assembly);
            if (d != null)
            {
                btnOpenImageFileDialog.Text = d.GetString(nameof(btnOpenImageFileDialog));
                labelColor.Text = d.GetString("labelColor");
                labelColor0.Text = d.GetString("labelColor0");
                labelColor1.Text = d.GetString("labelColor1");
                labelFill.Text = d.GetString("labelFill");
                labelStyle.Text = d.GetString("labelStyle");
                labelTransparency.Text = d.GetString("labelTransparency");
                labelTransparency0.Text = d.GetString("labelTransparency0");
                labelTransparency1.Text = d.GetString("labelTransparency1");
                radioButtonBackwardDiagonal.Text = d.GetString(nameof(radioButtonBackwardDiagonal));
                radioButtonFillAutomatic.Text = d.GetString(nameof(radioButtonFillAutomatic));
                radioButtonFillGradient.Text = d.GetString(nameof(radioButtonFillGradient));
                radioButtonFillNo.Text = d.GetString(nameof(radioButtonFillNo));
                radioButtonFillSolid.Text = d.GetString(nameof(radioButtonFillSolid));
                radioButtonForwardDiagonal.Text = d.GetString(nameof(radioButtonForwardDiagonal));
                radioButtonHorizontal.Text = d.GetString(nameof(radioButtonHorizontal));
                radioButtonImageFill.Text = d.GetString(nameof(radioButtonImageFill));
                radioButtonVertical.Text = d.GetString(nameof(radioButtonVertical));
                openImageFileDialog.Filter = d.GetString("openImageFileDialog.Filter");
            }
        }

        #endregion 初期化

        /// <summary>
        /// All three option panels sit at the same location, so at most one is shown; automatic and
        /// no fill show none, and if no fill-type radio is checked the panels are left as they are.
        /// </summary>
        void UpdatePanelVisibility()
        {
            if (radioButtonFillAutomatic.Checked)
            {
                pnlSolidFill.Visible = false;
                pnlGradientFill.Visible = false;
                pnlImageFill.Visible = false;
                return;
            }

            if (radioButtonFillNo.Checked)
            {
                pnlSolidFill.Visible = false;
                pnlGradientFill.Visible = false;
                pnlImageFill.Visible = false;
                return;
            }

            if (radioButtonFillSolid.Checked)
            {
                pnlSolidFill.Visible = true;
                pnlGradientFill.Visible = false;
                pnlImageFill.Visible = false;
                return;
            }

            if (radioButtonFillGradient.Checked)
            {
                pnlSolidFill.Visible = false;
                pnlGradientFill.Visible = true;
                pnlImageFill.Visible = false;
                return;
            }

            if (radioButtonImageFill.Checked)
            {
                pnlSolidFill.Visible = false;
                pnlGradientFill.Visible = false;
                pnlImageFill.Visible = true;
                return;
            }
        }

        void UpdateFill()
        {
            // Skipped until LoadFill has completed, see isLoaded.
            if (!isLoaded)
                return;

            if (radioButtonFillAutomatic.Checked)
            {
                CurrentFill = null;
                return;
            }

            if (radioButtonFillNo.Checked)
            {
                CurrentFill = new NoFill();
                return;
            }

            if (radioButtonFillSolid.Checked)
            {
                // Combines the track bar's transparency, converted to alpha, with the button's
                // RGB; for example, transparency 20 gives alpha 204.
                Color k = Color.FromArgb(TransparencyToAlpha(trackBarSolidTransparency.Value), btnSolidColor.SelectedColor);
                CurrentFill = new SolidFill(k);
                return;
            }

            if (radioButtonFillGradient.Checked)
            {
                Color color0 = Color.FromArgb(TransparencyToAlpha(trackBarGradientTransparency0.Value), buttonColor0.SelectedColor);
                Color color1 = Color.FromArgb(TransparencyToAlpha(trackBarGradientTransparency1.Value), buttonColor1.SelectedColor);
                // The style comes from the style radios; GetGradientStyle falls back to
                // BackwardDiagonal when none of the others is checked.
                CurrentFill = new GradientFill(color0, color1, GetGradientStyle());
                return;
            }

            if (radioButtonImageFill.Checked)
            {
                // With no image chosen yet, a 1×1 white bitmap is used, so ImageFill is always
                // given an image.
                Image q = null;
                if (pbImagePreview.Image != null)
                {
                    q = pbImagePreview.Image;
                }
                else
                {
                    Bitmap d = new Bitmap(1, 1);
                    d.SetPixel(0, 0, Color.White);
                    q = d;
                }
                CurrentFill = new ImageFill(q);
            }
        }

        /// <summary>
        /// Inverse of AlphaToTransparency over 0–100: 0 gives 255, 100 gives 0, 49 gives 130, so
        /// loading alpha 128 and saving it again yields 130.
        /// </summary>
        int TransparencyToAlpha(int transparency)
        {
            return (int) (255 - (transparency * 2.55));
        }

        /// <summary>
        /// Checks Horizontal, Vertical and ForwardDiagonal in turn; anything else, including no
        /// style checked, yields BackwardDiagonal.
        /// </summary>
        GradientStyle GetGradientStyle()
        {
            GradientStyle s;

            if (radioButtonHorizontal.Checked)
            {
                s = GradientStyle.Horizontal;
            }
            else if (radioButtonVertical.Checked)
            {
                s = GradientStyle.Vertical;
            }
            else if (radioButtonForwardDiagonal.Checked)
            {
                s = GradientStyle.ForwardDiagonal;
            }
            else
            {
                s = GradientStyle.BackwardDiagonal;
            }

            return s;
        }

        #region コントロールイベント

        /// <summary>
        /// Shared by all four style radios; each change in the checked radio triggers a rebuild,
        /// which stays harmless while isLoaded is false.
        /// </summary>
        void GradientStyle_CheckedChanged(object sender, EventArgs e)
        {
            UpdateFill();
        }

        /// <summary>
        /// Copies the track bar value into the up-down box; that box's own ValueChanged then sees
        /// isSyncing and returns, so UpdateFill runs once per change.
        /// </summary>
        void trackBarSolidTransparency_ValueChanged(object sender, EventArgs e)
        {
            if (!isSyncing)
            {
                isSyncing = true;
                numericUpDownSolidTransparency.Value = Convert.ToDecimal(trackBarSolidTransparency.Value);
                UpdateFill();
                isSyncing = false;
            }
        }

        void numericUpDownGradientTransparency0_ValueChanged(object sender, EventArgs e)
        {
            if (!isSyncing)
            {
                isSyncing = true;
                // Convert.ToInt16 rounds the decimal to the nearest whole number before it becomes
                // the track bar value, whose range is 0–100.
                trackBarGradientTransparency0.Value = Convert.ToInt16(numericUpDownGradientTransparency0.Value);
                UpdateFill();
                isSyncing = false;
            }
        }

        void trackBarGradientTransparency0_ValueChanged(object sender, EventArgs e)
        {
            if (!isSyncing)
            {
                isSyncing = true;
                numericUpDownGradientTransparency0.Value = Convert.ToDecimal(trackBarGradientTransparency0.Value);
                UpdateFill();
                isSyncing = false;
            }
        }

        void numericUpDownGradientTransparency1_ValueChanged(object sender, EventArgs e)
        {
            if (!isSyncing)
            {
                isSyncing = true;
                trackBarGradientTransparency1.Value = Convert.ToInt16(numericUpDownGradientTransparency1.Value);
                UpdateFill();
                isSyncing = false;
            }
        }

        void trackBarGradientTransparency1_ValueChanged(object sender, EventArgs e)
        {
            if (!isSyncing)
            {
                isSyncing = true;
                numericUpDownGradientTransparency1.Value = Convert.ToDecimal(trackBarGradientTransparency1.Value);
                UpdateFill();
                isSyncing = false;
            }
        }

        void numericUpDownSolidTransparency_ValueChanged(object sender, EventArgs e)
        {
            if (!isSyncing)
            {
                isSyncing = true;
                trackBarSolidTransparency.Value = Convert.ToInt16(numericUpDownSolidTransparency.Value);
                UpdateFill();
                isSyncing = false;
            }
        }

        /// <summary>
        /// Shared by the fill-type radios; panel visibility is updated before the fill is rebuilt.
        /// </summary>
        void FillType_CheckedChanged(object sender, EventArgs e)
        {
            UpdatePanelVisibility();
            UpdateFill();
        }

        /// <summary>
        /// Shared by the three colour buttons; it rebuilds the fill from each button's
        /// SelectedColor as it stands after the click.
        /// </summary>
        void ColorButton_Click(object sender, EventArgs e)
        {
            UpdateFill();
        }

        void btnOpenImageFileDialog_Click(object sender, EventArgs e)
        {
            // Nothing changes if the dialog is cancelled.
            DialogResult result = openImageFileDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                string fileName = openImageFileDialog.FileName;
                try
                {
                    Image image = ChartHelpers.LoadImageFromFile(fileName);
                    // A null result from the loader is ignored; the preview and the fill keep
                    // their previous image.
                    if (image != null)
                    {
                        pbImagePreview.Image = image;
                        UpdateFill();
                    }
                }
                catch
                {
                    // Any exception from loading the file ends here with a message box; the
                    // preview and the fill stay unchanged.
                    MessageBox.Show(DefaultResources.OpenFileErrorMessage, DefaultResources.OpenFileTitle);
                }
            }
        }

        #endregion コントロールイベント


        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            // Releases the designer component container when it exists, then lets the base class
            // dispose the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: the fill-type radios are stacked at the top, and the solid, gradient
        /// and image panels all start at (0, 134) and overlap. The Automatic and Horizontal radios
        /// start out checked.
        /// </summary>
        void InitializeComponent()
        {
            radioButtonFillGradient = new System.Windows.Forms.RadioButton();
            radioButtonFillSolid = new System.Windows.Forms.RadioButton();
            radioButtonFillNo = new System.Windows.Forms.RadioButton();
            radioButtonFillAutomatic = new System.Windows.Forms.RadioButton();
            labelFill = new System.Windows.Forms.Label();
            pnlSolidFill = new System.Windows.Forms.Panel();
            numericUpDownSolidTransparency = new PercentNumericUpDown();
            trackBarSolidTransparency = new System.Windows.Forms.TrackBar();
            labelTransparency = new System.Windows.Forms.Label();
            btnSolidColor = new ColorPickerButton();
            labelColor = new System.Windows.Forms.Label();
            pnlGradientFill = new System.Windows.Forms.Panel();
            panelStyle = new System.Windows.Forms.Panel();
            radioButtonBackwardDiagonal = new System.Windows.Forms.RadioButton();
            radioButtonForwardDiagonal = new System.Windows.Forms.RadioButton();
            radioButtonVertical = new System.Windows.Forms.RadioButton();
            radioButtonHorizontal = new System.Windows.Forms.RadioButton();
            labelStyle = new System.Windows.Forms.Label();
            numericUpDownGradientTransparency1 = new PercentNumericUpDown();
            trackBarGradientTransparency1 = new System.Windows.Forms.TrackBar();
            labelTransparency1 = new System.Windows.Forms.Label();
            buttonColor1 = new ColorPickerButton();
            labelColor1 = new System.Windows.Forms.Label();
            numericUpDownGradientTransparency0 = new PercentNumericUpDown();
            trackBarGradientTransparency0 = new System.Windows.Forms.TrackBar();
            labelTransparency0 = new System.Windows.Forms.Label();
            buttonColor0 = new ColorPickerButton();
            labelColor0 = new System.Windows.Forms.Label();
            radioButtonImageFill = new System.Windows.Forms.RadioButton();
            groupBoxImageFill = new System.Windows.Forms.GroupBox();
            btnOpenImageFileDialog = new System.Windows.Forms.Button();
            pbImagePreview = new System.Windows.Forms.PictureBox();
            openImageFileDialog = new System.Windows.Forms.OpenFileDialog();
            pnlImageFill = new System.Windows.Forms.Panel();
            pnlSolidFill.SuspendLayout();
            numericUpDownSolidTransparency.BeginInit();
            trackBarSolidTransparency.BeginInit();
            pnlGradientFill.SuspendLayout();
            panelStyle.SuspendLayout();
            numericUpDownGradientTransparency1.BeginInit();
            trackBarGradientTransparency1.BeginInit();
            numericUpDownGradientTransparency0.BeginInit();
            trackBarGradientTransparency0.BeginInit();
            groupBoxImageFill.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize) (pbImagePreview)).BeginInit();
            pnlImageFill.SuspendLayout();
            SuspendLayout();
            // 
            // radioButtonFillGradient
            // 
            radioButtonFillGradient.AutoSize = true;
            radioButtonFillGradient.Location = new System.Drawing.Point(4, 88);
            radioButtonFillGradient.Name = "radioButtonFillGradient";
            radioButtonFillGradient.Size = new System.Drawing.Size(81, 17);
            radioButtonFillGradient.TabIndex = 3;
            radioButtonFillGradient.Text = "&Gradient Fill";
            radioButtonFillGradient.UseVisualStyleBackColor = true;
            radioButtonFillGradient.CheckedChanged += new System.EventHandler(FillType_CheckedChanged);
            // 
            // radioButtonFillSolid
            // 
            radioButtonFillSolid.AutoSize = true;
            radioButtonFillSolid.Location = new System.Drawing.Point(4, 67);
            radioButtonFillSolid.Name = "radioButtonFillSolid";
            radioButtonFillSolid.Size = new System.Drawing.Size(62, 17);
            radioButtonFillSolid.TabIndex = 2;
            radioButtonFillSolid.Text = "&Solid Fill";
            radioButtonFillSolid.UseVisualStyleBackColor = true;
            radioButtonFillSolid.CheckedChanged += new System.EventHandler(FillType_CheckedChanged);
            // 
            // radioButtonFillNo
            // 
            radioButtonFillNo.AutoSize = true;
            radioButtonFillNo.Location = new System.Drawing.Point(4, 46);
            radioButtonFillNo.Name = "radioButtonFillNo";
            radioButtonFillNo.Size = new System.Drawing.Size(53, 17);
            radioButtonFillNo.TabIndex = 1;
            radioButtonFillNo.Text = "&No Fill";
            radioButtonFillNo.UseVisualStyleBackColor = true;
            radioButtonFillNo.CheckedChanged += new System.EventHandler(FillType_CheckedChanged);
            // 
            // radioButtonFillAutomatic
            // 
            radioButtonFillAutomatic.AutoSize = true;
            radioButtonFillAutomatic.Checked = true;
            radioButtonFillAutomatic.Location = new System.Drawing.Point(4, 25);
            radioButtonFillAutomatic.Name = "radioButtonFillAutomatic";
            radioButtonFillAutomatic.Size = new System.Drawing.Size(73, 17);
            radioButtonFillAutomatic.TabIndex = 0;
            radioButtonFillAutomatic.TabStop = true;
            radioButtonFillAutomatic.Text = "A&utomatic";
            radioButtonFillAutomatic.UseVisualStyleBackColor = true;
            radioButtonFillAutomatic.CheckedChanged += new System.EventHandler(FillType_CheckedChanged);
            // 
            // labelFill
            // 
            labelFill.AutoSize = true;
            labelFill.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            labelFill.Location = new System.Drawing.Point(2, 1);
            labelFill.Name = "labelFill";
            labelFill.Size = new System.Drawing.Size(32, 18);
            labelFill.TabIndex = 44;
            labelFill.Text = "Fill";
            // 
            // pnlSolidFill
            // 
            pnlSolidFill.Controls.Add(numericUpDownSolidTransparency);
            pnlSolidFill.Controls.Add(trackBarSolidTransparency);
            pnlSolidFill.Controls.Add(labelTransparency);
            pnlSolidFill.Controls.Add(btnSolidColor);
            pnlSolidFill.Controls.Add(labelColor);
            pnlSolidFill.Location = new System.Drawing.Point(0, 134);
            pnlSolidFill.Name = "pnlSolidFill";
            pnlSolidFill.Size = new System.Drawing.Size(265, 100);
            pnlSolidFill.TabIndex = 10;
            pnlSolidFill.Visible = false;
            // 
            // numericUpDownSolidTransparency
            // 
            numericUpDownSolidTransparency.Location = new System.Drawing.Point(186, 52);
            numericUpDownSolidTransparency.Name = "numericUpDownSolidTransparency";
            numericUpDownSolidTransparency.Size = new System.Drawing.Size(58, 21);
            numericUpDownSolidTransparency.TabIndex = 15;
            numericUpDownSolidTransparency.ShowPercent = true;
            numericUpDownSolidTransparency.ValueChanged += new System.EventHandler(numericUpDownSolidTransparency_ValueChanged);
            // 
            // trackBarSolidTransparency
            // 
            trackBarSolidTransparency.AutoSize = false;
            trackBarSolidTransparency.Location = new System.Drawing.Point(94, 51);
            trackBarSolidTransparency.Maximum = 100;
            trackBarSolidTransparency.Name = "trackBarSolidTransparency";
            trackBarSolidTransparency.Size = new System.Drawing.Size(80, 30);
            trackBarSolidTransparency.TabIndex = 14;
            trackBarSolidTransparency.TickStyle = System.Windows.Forms.TickStyle.None;
            trackBarSolidTransparency.ValueChanged += new System.EventHandler(trackBarSolidTransparency_ValueChanged);
            // 
            // labelTransparency
            // 
            labelTransparency.AutoSize = true;
            labelTransparency.Location = new System.Drawing.Point(16, 54);
            labelTransparency.Name = "labelTransparency";
            labelTransparency.Size = new System.Drawing.Size(77, 13);
            labelTransparency.TabIndex = 13;
            labelTransparency.Text = "T&ransparency:";
            // 
            // btnSolidColor
            // 
            btnSolidColor.BackColor = System.Drawing.SystemColors.Control;
            btnSolidColor.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            btnSolidColor.SelectedColor = System.Drawing.SystemColors.Control;
            btnSolidColor.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            btnSolidColor.FlatAppearance.BorderSize = 0;
            btnSolidColor.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            btnSolidColor.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            btnSolidColor.Location = new System.Drawing.Point(110, 18);
            btnSolidColor.Name = "btnSolidColor";
            btnSolidColor.Size = new System.Drawing.Size(42, 27);
            btnSolidColor.TabIndex = 12;
            btnSolidColor.UseVisualStyleBackColor = false;
            btnSolidColor.Click += new System.EventHandler(ColorButton_Click);
            // 
            // labelColor
            // 
            labelColor.AutoSize = true;
            labelColor.Location = new System.Drawing.Point(15, 25);
            labelColor.Name = "labelColor";
            labelColor.Size = new System.Drawing.Size(36, 13);
            labelColor.TabIndex = 11;
            labelColor.Text = "&Color:";
            // 
            // pnlGradientFill
            // 
            pnlGradientFill.Controls.Add(trackBarGradientTransparency1);
            pnlGradientFill.Controls.Add(panelStyle);
            pnlGradientFill.Controls.Add(labelStyle);
            pnlGradientFill.Controls.Add(numericUpDownGradientTransparency1);
            pnlGradientFill.Controls.Add(labelTransparency1);
            pnlGradientFill.Controls.Add(buttonColor1);
            pnlGradientFill.Controls.Add(labelColor1);
            pnlGradientFill.Controls.Add(numericUpDownGradientTransparency0);
            pnlGradientFill.Controls.Add(trackBarGradientTransparency0);
            pnlGradientFill.Controls.Add(labelTransparency0);
            pnlGradientFill.Controls.Add(buttonColor0);
            pnlGradientFill.Controls.Add(labelColor0);
            pnlGradientFill.Location = new System.Drawing.Point(0, 134);
            pnlGradientFill.Name = "pnlGradientFill";
            pnlGradientFill.Size = new System.Drawing.Size(265, 267);
            pnlGradientFill.TabIndex = 20;
            pnlGradientFill.Visible = false;
            // 
            // panelStyle
            // 
            panelStyle.Controls.Add(radioButtonBackwardDiagonal);
            panelStyle.Controls.Add(radioButtonForwardDiagonal);
            panelStyle.Controls.Add(radioButtonVertical);
            panelStyle.Controls.Add(radioButtonHorizontal);
            panelStyle.Location = new System.Drawing.Point(64, 115);
            panelStyle.Name = "panelStyle";
            panelStyle.Size = new System.Drawing.Size(200, 105);
            panelStyle.TabIndex = 31;
            // 
            // radioButtonBackwardDiagonal
            // 
            radioButtonBackwardDiagonal.AutoSize = true;
            radioButtonBackwardDiagonal.Location = new System.Drawing.Point(0, 75);
            radioButtonBackwardDiagonal.Name = "radioButtonBackwardDiagonal";
            radioButtonBackwardDiagonal.Size = new System.Drawing.Size(115, 17);
            radioButtonBackwardDiagonal.TabIndex = 34;
            radioButtonBackwardDiagonal.Text = "&Backward Diagonal";
            radioButtonBackwardDiagonal.UseVisualStyleBackColor = true;
            radioButtonBackwardDiagonal.CheckedChanged += new System.EventHandler(GradientStyle_CheckedChanged);
            // 
            // radioButtonForwardDiagonal
            // 
            radioButtonForwardDiagonal.AutoSize = true;
            radioButtonForwardDiagonal.Location = new System.Drawing.Point(0, 52);
            radioButtonForwardDiagonal.Name = "radioButtonForwardDiagonal";
            radioButtonForwardDiagonal.Size = new System.Drawing.Size(109, 17);
            radioButtonForwardDiagonal.TabIndex = 33;
            radioButtonForwardDiagonal.Text = "&Forward Diagonal";
            radioButtonForwardDiagonal.UseVisualStyleBackColor = true;
            radioButtonForwardDiagonal.CheckedChanged += new System.EventHandler(GradientStyle_CheckedChanged);
            // 
            // radioButtonVertical
            // 
            radioButtonVertical.AutoSize = true;
            radioButtonVertical.Location = new System.Drawing.Point(0, 29);
            radioButtonVertical.Name = "radioButtonVertical";
            radioButtonVertical.Size = new System.Drawing.Size(60, 17);
            radioButtonVertical.TabIndex = 32;
            radioButtonVertical.Text = "&Vertical";
            radioButtonVertical.UseVisualStyleBackColor = true;
            radioButtonVertical.CheckedChanged += new System.EventHandler(GradientStyle_CheckedChanged);
            // 
            // radioButtonHorizontal
            // 
            radioButtonHorizontal.AutoSize = true;
            radioButtonHorizontal.Checked = true;
            radioButtonHorizontal.Location = new System.Drawing.Point(0, 6);
            radioButtonHorizontal.Name = "radioButtonHorizontal";
            radioButtonHorizontal.Size = new System.Drawing.Size(73, 17);
            radioButtonHorizontal.TabIndex = 31;
            radioButtonHorizontal.TabStop = true;
            radioButtonHorizontal.Text = "&Horizontal";
            radioButtonHorizontal.UseVisualStyleBackColor = true;
            radioButtonHorizontal.CheckedChanged += new System.EventHandler(GradientStyle_CheckedChanged);
            // 
            // labelStyle
            // 
            labelStyle.AutoSize = true;
            labelStyle.Location = new System.Drawing.Point(15, 123);
            labelStyle.Name = "labelStyle";
            labelStyle.Size = new System.Drawing.Size(35, 13);
            labelStyle.TabIndex = 52;
            labelStyle.Text = "Style:";
            // 
            // numericUpDownGradientTransparency1
            // 
            numericUpDownGradientTransparency1.Location = new System.Drawing.Point(192, 89);
            numericUpDownGradientTransparency1.Name = "numericUpDownGradientTransparency1";
            numericUpDownGradientTransparency1.Size = new System.Drawing.Size(58, 21);
            numericUpDownGradientTransparency1.TabIndex = 30;
            numericUpDownGradientTransparency1.ShowPercent = true;
            numericUpDownGradientTransparency1.ValueChanged += new System.EventHandler(numericUpDownGradientTransparency1_ValueChanged);
            // 
            // trackBarGradientTransparency1
            // 
            trackBarGradientTransparency1.AutoSize = false;
            trackBarGradientTransparency1.Location = new System.Drawing.Point(96, 89);
            trackBarGradientTransparency1.Maximum = 100;
            trackBarGradientTransparency1.Name = "trackBarGradientTransparency1";
            trackBarGradientTransparency1.Size = new System.Drawing.Size(80, 30);
            trackBarGradientTransparency1.TabIndex = 29;
            trackBarGradientTransparency1.TickStyle = System.Windows.Forms.TickStyle.None;
            trackBarGradientTransparency1.ValueChanged += new System.EventHandler(trackBarGradientTransparency1_ValueChanged);
            // 
            // labelTransparency1
            // 
            labelTransparency1.AutoSize = true;
            labelTransparency1.Location = new System.Drawing.Point(15, 93);
            labelTransparency1.Name = "labelTransparency1";
            labelTransparency1.Size = new System.Drawing.Size(77, 13);
            labelTransparency1.TabIndex = 28;
            labelTransparency1.Text = "Transparenc&y:";
            // 
            // buttonColor1
            // 
            buttonColor1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            buttonColor1.SelectedColor = System.Drawing.Color.White;
            buttonColor1.Location = new System.Drawing.Point(85, 58);
            buttonColor1.Name = "buttonColor1";
            buttonColor1.Size = new System.Drawing.Size(42, 27);
            buttonColor1.TabIndex = 27;
            buttonColor1.UseVisualStyleBackColor = true;
            buttonColor1.Click += new System.EventHandler(ColorButton_Click);
            // 
            // labelColor1
            // 
            labelColor1.AutoSize = true;
            labelColor1.Location = new System.Drawing.Point(15, 63);
            labelColor1.Name = "labelColor1";
            labelColor1.Size = new System.Drawing.Size(45, 13);
            labelColor1.TabIndex = 26;
            labelColor1.Text = "Co&lor 1:";
            // 
            // numericUpDownGradientTransparency0
            // 
            numericUpDownGradientTransparency0.Location = new System.Drawing.Point(192, 30);
            numericUpDownGradientTransparency0.Name = "numericUpDownGradientTransparency0";
            numericUpDownGradientTransparency0.Size = new System.Drawing.Size(58, 21);
            numericUpDownGradientTransparency0.TabIndex = 25;
            numericUpDownGradientTransparency0.ShowPercent = true;
            numericUpDownGradientTransparency0.ValueChanged += new System.EventHandler(numericUpDownGradientTransparency0_ValueChanged);
            // 
            // trackBarGradientTransparency0
            // 
            trackBarGradientTransparency0.AutoSize = false;
            trackBarGradientTransparency0.Location = new System.Drawing.Point(96, 30);
            trackBarGradientTransparency0.Maximum = 100;
            trackBarGradientTransparency0.Name = "trackBarGradientTransparency0";
            trackBarGradientTransparency0.Size = new System.Drawing.Size(80, 30);
            trackBarGradientTransparency0.TabIndex = 24;
            trackBarGradientTransparency0.TickStyle = System.Windows.Forms.TickStyle.None;
            trackBarGradientTransparency0.ValueChanged += new System.EventHandler(trackBarGradientTransparency0_ValueChanged);
            // 
            // labelTransparency0
            // 
            labelTransparency0.AutoSize = true;
            labelTransparency0.Location = new System.Drawing.Point(15, 35);
            labelTransparency0.Name = "labelTransparency0";
            labelTransparency0.Size = new System.Drawing.Size(77, 13);
            labelTransparency0.TabIndex = 23;
            labelTransparency0.Text = "T&ransparency:";
            // 
            // buttonColor0
            // 
            buttonColor0.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            buttonColor0.SelectedColor = System.Drawing.Color.White;
            buttonColor0.Location = new System.Drawing.Point(85, 2);
            buttonColor0.Name = "buttonColor0";
            buttonColor0.Size = new System.Drawing.Size(42, 27);
            buttonColor0.TabIndex = 22;
            buttonColor0.UseVisualStyleBackColor = true;
            buttonColor0.Click += new System.EventHandler(ColorButton_Click);
            // 
            // labelColor0
            // 
            labelColor0.AutoSize = true;
            labelColor0.Location = new System.Drawing.Point(15, 8);
            labelColor0.Name = "labelColor0";
            labelColor0.Size = new System.Drawing.Size(45, 13);
            labelColor0.TabIndex = 21;
            labelColor0.Text = "&Color 0:";
            // 
            // radioButtonImageFill
            // 
            radioButtonImageFill.AutoSize = true;
            radioButtonImageFill.Location = new System.Drawing.Point(4, 109);
            radioButtonImageFill.Name = "radioButtonImageFill";
            radioButtonImageFill.Size = new System.Drawing.Size(69, 17);
            radioButtonImageFill.TabIndex = 4;
            radioButtonImageFill.Text = "&Image Fill";
            radioButtonImageFill.UseVisualStyleBackColor = true;
            // 
            // groupBoxImageFill
            // 
            groupBoxImageFill.BackColor = System.Drawing.Color.White;
            groupBoxImageFill.Controls.Add(btnOpenImageFileDialog);
            groupBoxImageFill.Controls.Add(pbImagePreview);
            groupBoxImageFill.Location = new System.Drawing.Point(13, 3);
            groupBoxImageFill.Name = "groupBoxImageFill";
            groupBoxImageFill.Size = new System.Drawing.Size(237, 176);
            groupBoxImageFill.TabIndex = 40;
            groupBoxImageFill.TabStop = false;
            // 
            // btnOpenImageFileDialog
            // 
            btnOpenImageFileDialog.BackColor = System.Drawing.SystemColors.Control;
            btnOpenImageFileDialog.Location = new System.Drawing.Point(6, 15);
            btnOpenImageFileDialog.Name = nameof(btnOpenImageFileDialog);
            btnOpenImageFileDialog.Size = new System.Drawing.Size(75, 23);
            btnOpenImageFileDialog.AutoSize = true;
            btnOpenImageFileDialog.TabIndex = 41;
            btnOpenImageFileDialog.Text = "&File...";
            btnOpenImageFileDialog.UseVisualStyleBackColor = false;
            btnOpenImageFileDialog.Click += new System.EventHandler(btnOpenImageFileDialog_Click);
            // 
            // pbImagePreview
            // 
            pbImagePreview.BackColor = System.Drawing.Color.White;
            pbImagePreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            pbImagePreview.Location = new System.Drawing.Point(7, 44);
            pbImagePreview.Name = "pbImagePreview";
            pbImagePreview.Size = new System.Drawing.Size(223, 126);
            pbImagePreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            pbImagePreview.TabIndex = 0;
            pbImagePreview.TabStop = false;
            // 
            // pnlImageFill
            // 
            pnlImageFill.Controls.Add(groupBoxImageFill);
            pnlImageFill.Location = new System.Drawing.Point(0, 134);
            pnlImageFill.Name = "pnlImageFill";
            pnlImageFill.Size = new System.Drawing.Size(265, 184);
            pnlImageFill.TabIndex = 48;
            pnlImageFill.Visible = false;
            // 
            // FillControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((byte)(255)), ((byte)(255)), ((byte)(255)));
            this.Controls.Add(pnlGradientFill);
            this.Controls.Add(pnlSolidFill);
            this.Controls.Add(radioButtonImageFill);
            this.Controls.Add(labelFill);
            this.Controls.Add(radioButtonFillGradient);
            this.Controls.Add(radioButtonFillSolid);
            this.Controls.Add(radioButtonFillNo);
            this.Controls.Add(radioButtonFillAutomatic);
            this.Controls.Add(pnlImageFill);
            this.DoubleBuffered = true;
            this.Name = "FillControl";
            this.Size = new System.Drawing.Size(265, 639);
            pnlSolidFill.ResumeLayout(false);
            pnlSolidFill.PerformLayout();
            numericUpDownSolidTransparency.EndInit();
            trackBarSolidTransparency.EndInit();
            pnlGradientFill.ResumeLayout(false);
            pnlGradientFill.PerformLayout();
            panelStyle.ResumeLayout(false);
            panelStyle.PerformLayout();
            numericUpDownGradientTransparency1.EndInit();
            trackBarGradientTransparency1.EndInit();
            numericUpDownGradientTransparency0.EndInit();
            trackBarGradientTransparency0.EndInit();
            groupBoxImageFill.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize) (pbImagePreview)).EndInit();
            pnlImageFill.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        private System.Windows.Forms.RadioButton radioButtonFillGradient;
        private System.Windows.Forms.RadioButton radioButtonFillSolid;
        private System.Windows.Forms.RadioButton radioButtonFillNo;
        private System.Windows.Forms.RadioButton radioButtonFillAutomatic;
        /// <summary>
        /// Caption label; LabelFont and Caption write to it, and UpdateCaption hides it when the
        /// caption is empty.
        /// </summary>
        private System.Windows.Forms.Label labelFill;
        /// <summary>
        /// The three option panels below share one position; UpdatePanelVisibility decides which of
        /// them is visible.
        /// </summary>
        private System.Windows.Forms.Panel pnlSolidFill;
        /// <summary>
        /// Percent box paired with trackBarSolidTransparency; both hold the same 0–100
        /// transparency.
        /// </summary>
        private PercentNumericUpDown numericUpDownSolidTransparency;
        private System.Windows.Forms.TrackBar trackBarSolidTransparency;
        private System.Windows.Forms.Label labelTransparency;
        private ColorPickerButton btnSolidColor;
        private System.Windows.Forms.Label labelColor;
        private System.Windows.Forms.Panel pnlGradientFill;
        private System.Windows.Forms.Panel panelStyle;
        private System.Windows.Forms.RadioButton radioButtonBackwardDiagonal;
        private System.Windows.Forms.RadioButton radioButtonForwardDiagonal;
        private System.Windows.Forms.RadioButton radioButtonVertical;
        private System.Windows.Forms.RadioButton radioButtonHorizontal;
        private System.Windows.Forms.Label labelStyle;
        private PercentNumericUpDown numericUpDownGradientTransparency1;
        private System.Windows.Forms.TrackBar trackBarGradientTransparency1;
        private System.Windows.Forms.Label labelTransparency1;
        private ColorPickerButton buttonColor1;
        private System.Windows.Forms.Label labelColor1;
        private PercentNumericUpDown numericUpDownGradientTransparency0;
        private System.Windows.Forms.TrackBar trackBarGradientTransparency0;
        private System.Windows.Forms.Label labelTransparency0;
        private ColorPickerButton buttonColor0;
        private System.Windows.Forms.Label labelColor0;
        private System.Windows.Forms.RadioButton radioButtonImageFill;
        private System.Windows.Forms.GroupBox groupBoxImageFill;
        private System.Windows.Forms.Button btnOpenImageFileDialog;
        /// <summary>
        /// Holds the chosen image; UpdateFill reads it when building an ImageFill, and LoadFill
        /// writes it from an existing ImageFill.
        /// </summary>
        private System.Windows.Forms.PictureBox pbImagePreview;
        private System.Windows.Forms.OpenFileDialog openImageFileDialog;
        private System.Windows.Forms.Panel pnlImageFill;
    }
}
