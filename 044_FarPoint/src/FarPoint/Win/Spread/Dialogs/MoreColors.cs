/*
 * A color-picker dialog that keeps one chosen color in _color and mirrors it as hue, saturation
 * and luminosity fractions in _h, _s and _l. Input arrives from the hexagon and hex box through
 * SetColor, from the gradient and slider panels through the ColorHue, ColorSaturation and
 * ColorLuminosity setters, and from the three spinners through SpinVert_ValueChanged. Each path
 * rebuilds _color and calls RefreshControls or TxtUpdate so the other controls follow. The
 * _updating flag stops the spinner writes inside RefreshControls from feeding back into the
 * handlers. _book must be set before SetColor runs, which ShowPicker and the two-argument
 * constructor do.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using GrapeCity.Spreadsheet.Imaging;

namespace FarPoint.Win.Spread.Dialogs
{
    using GrapeCity.Spreadsheet;

    public partial class MoreColors : Form
    {
        /// <summary>
        /// Builds the controls and then localizes them; _book stays null here until the other
        /// constructor or ShowPicker assigns it.
        /// </summary>
        internal MoreColors() {
            InitializeComponent();

            // Do Localization
            LocalizeText();
        }
        internal MoreColors(GrapeCity.Spreadsheet.Color color, IWorkbook book)
            : this()
        {
            // An undefined color becomes opaque black (alpha 0xFF, zero RGB). Any other color is
            // resolved to plain ARGB through the workbook's color manager, and an empty one stays
            // Empty.
            if (color.IsNoDefinedColor())
                color = GrapeCity.Spreadsheet.Color.FromArgb(-0x1000000);
            else
                color = book.WorkbookSet.ColorManager.ToArgbColor(book, color);
            _color = color.IsEmpty() ? System.Drawing.Color.Empty : System.Drawing.Color.FromArgb(color.ToArgb());
            _book = book;
        }

        void LocalizeText()
        {
            FarPoint.MultilingualResourcesManager rm = new MultilingualResourcesManager(typeof(MoreColors));

            this.Text = Localizer.Instance.GetLocalizedText(this, "MoreColors.Caption", rm.GetString("Form.Title"));

            btnOK.Text = Localizer.Instance.GetLocalizedText(this, "MoreColors.OK", rm.GetString("OK.Text"));

            btnCancel.Text = Localizer.Instance.GetLocalizedText(this, "MoreColors.Cancel", rm.GetString("Cancel.Text"));
            lblNew.Text = Localizer.Instance.GetLocalizedText(this, "MoreColors.New", rm.GetString("New.Text"));
            lblCurrent.Text = Localizer.Instance.GetLocalizedText(this, "MoreColors.Current", rm.GetString("Current.Text"));
            tabStandard.Text = Localizer.Instance.GetLocalizedText(this, "MoreColors.Standard", rm.GetString("Standard.Text"));
            lblColors.Text = Localizer.Instance.GetLocalizedText(this, "MoreColors.Colors", rm.GetString("Colors.Text"));
            tabCustom.Text = Localizer.Instance.GetLocalizedText(this, "MoreColors.Custom", rm.GetString("Custom.Text"));
            lblColors2.Text = Localizer.Instance.GetLocalizedText(this, "MoreColors.Colors", rm.GetString("Colors.Text"));
            lblColorModel.Text = Localizer.Instance.GetLocalizedText(this, "MoreColors.ColorModel", rm.GetString("ColorModel.Text"));
            // The red, green and blue captions are also kept in fields so that switching the color
            // model can swap the spinner labels back and forth without another resource lookup.
            lblRedHue.Text = _r_Text = Localizer.Instance.GetLocalizedText(this, "MoreColors.Red", rm.GetString("Red.Text"));
            lblGreenSat.Text = _g_Text = Localizer.Instance.GetLocalizedText(this, "MoreColors.Green", rm.GetString("Green.Text"));
            lblBlueLum.Text = _b_Text = Localizer.Instance.GetLocalizedText(this, "MoreColors.Blue", rm.GetString("Blue.Text"));
            lblHex.Text = Localizer.Instance.GetLocalizedText(this, "MoreColors.Hex", rm.GetString("Hex.Text"));

            _h_Text = Localizer.Instance.GetLocalizedText(this, "MoreColors.Hue", rm.GetString("Hue.Text"));
            _s_Text = Localizer.Instance.GetLocalizedText(this, "MoreColors.Sat", rm.GetString("Sat.Text"));
            _l_Text = Localizer.Instance.GetLocalizedText(this, "MoreColors.Lum", rm.GetString("Lum.Text"));
        }
        /// <summary>
        /// Pixel margin at the top and bottom of the luminosity slider; HueSatSpan, SliderTop and
        /// the ArrowPanel hit tests all subtract it.
        /// </summary>
        const int PNL_SLIDERWIDTH = 5;

        IWorkbook _book = null;

        System.Drawing.Color _color = System.Drawing.Color.Empty;
        System.Drawing.Color _prevColor;

        /// <summary>
        /// Each value is a fraction from 0 to 1; _h is the hue in degrees divided by 360.
        /// </summary>
        float _h, _s, _l;
        /// <summary>
        /// True while RefreshControls writes to the spinners, so their ValueChanged events and
        /// UpdateFromComponents do nothing.
        /// </summary>
        bool _updating;
        string _r_Text, _g_Text, _b_Text, _h_Text, _s_Text, _l_Text;


        #region Drawing

        /// <summary>
        /// Splits the clip rectangle into halves, with the new color on top and the color captured
        /// when the picker opened below. For a height of 67, the top gets 33 rows and the bottom
        /// gets 34 rows starting at Y+33.
        /// </summary>
        void HuePanel_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle bounds = e.ClipRectangle;
            Rectangle lower = bounds;
            bounds.Height /= 2;
            lower.Height -= bounds.Height;
            lower.Y = bounds.Bottom;

            Brush bBrush = new SolidBrush(_color);
            g.FillRectangle(bBrush, bounds);
            bBrush.Dispose();

            bBrush = new SolidBrush(_prevColor);
            g.FillRectangle(bBrush, lower);
            bBrush.Dispose();
        }

        #endregion

        public GrapeCity.Spreadsheet.Color Color
        {
            // Exposes _color as a spreadsheet color. It is rebuilt from the ARGB integer on every
            // read.
            get { return GrapeCity.Spreadsheet.Color.FromArgb(_color.ToArgb()); }
        }

        internal int HueSatSpan
        {
            get
            {
                // Vertical travel of the luminosity slider in pixels. For a 294-pixel hue panel
                // this is 294 - 10 - 1 = 283.
                return (pnlHueSat.Height - 2 * PNL_SLIDERWIDTH - 1);
            }
        }

        int SliderTop
        {
            get
            {
                float comp = 1.0f - ColorLuminosity;
                // Luminosity 1 puts the arrow at y 5 and luminosity 0 puts it at 5 + span. With a
                // span of 283 and luminosity 0.5, 141.5 rounds away from zero to 142, giving 147.
                return PNL_SLIDERWIDTH + (int)Math.Round(HueSatSpan * comp, MidpointRounding.AwayFromZero);
            }
        }

        void cmbColorModel_Load(object sender, EventArgs e)
        {
            // Selecting the first entry raises SelectedIndexChanged, which loads the spinners and
            // sets their labels before the form appears.
            cmbColorModel.SelectedIndex = 0;
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            return base.ProcessDialogKey(keyData);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            return base.IsInputKey(keyData);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            return base.ProcessCmdKey(ref msg, keyData);
        }

        #region Public Interaction

        internal DialogResult ShowPicker(IWin32Window owner, GrapeCity.Spreadsheet.Color currentColor, IWorkbook book)
        {
            // _book has to be assigned first because SetColor resolves the color through it.
            // _prevColor is taken afterwards, so the lower preview half shows the color the picker
            // opened with.
            _book = book;
            SetColor(currentColor);
            _prevColor = _color;

            return base.ShowDialog(owner);
        }
        public new DialogResult ShowDialog(IWin32Window owner)
        {
            // Hides Form.ShowDialog so that a plain call still goes through ShowPicker, reusing
            // the current color and book and resetting the previous color.
            return ShowPicker(owner, GrapeCity.Spreadsheet.Color.FromArgb(_color.ToArgb()), _book);
        }
        #endregion

        void btnOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        void SetColor(GrapeCity.Spreadsheet.Color color)
        {
            // An empty color is ignored and leaves every control as it is.
            if (!color.IsEmpty())
            {
                color = _book.WorkbookSet.ColorManager.ToArgbColor(_book, color);
                int i = color.ToArgb();
                if (i != _color.ToArgb())
                {
                    // The OR forces the alpha byte to 0xFF, so the picker always holds an opaque
                    // color. Nothing is pushed to the hexagon or refreshed when the ARGB value is
                    // unchanged.
                    _color = System.Drawing.Color.FromArgb(
                        i | (unchecked((int)0xff000000)));

                    colorHexagon1.Color = _color;

                    RefreshControls(false);
                }
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            pnlPreviewColor.Invalidate();
        }

        protected override void OnShown(EventArgs e)
        {
            // Runs a full refresh so that _h, _s and _l are derived from the starting color before
            // the user interacts.
            RefreshControls(false);
            if (!_color.IsEmpty)
            {
                this.colorHexagon1.Color = System.Drawing.Color.FromArgb(_color.ToArgb());
                // When the hexagon still reports Empty after the assignment, the color is not one
                // of its cells, so the Custom tab is shown instead.
                if (this.colorHexagon1.Color.IsEmpty) { tabControl1.SelectedTab = tabCustom; }
            }

            base.OnShown(e);
        }

        internal void RefreshControls(bool onlyRGB)
        {
            // The guard makes nested calls from the component setters return at once. Those
            // setters run during the onlyRGB = false pass below.
            if (_updating) { return; }
            _updating = true;
            var hslc = HslColor.FromRGB(_color.ToArgb());

            if (!onlyRGB)
            {
                // HslColor reports hue in degrees, so dividing by 360 brings it into the same 0 to
                // 1 range that the panels use.
                ColorHue = hslc.Hue / 360;
                ColorSaturation = hslc.Saturation;
                ColorLuminosity = hslc.Luminosity;
            }

            if (cmbColorModel.SelectedIndex == 0)
            {
                numRedHue.Value = _color.R;
                numGreenSat.Value = _color.G;
                numBlueLum.Value = _color.B;
            }
            else
            {
                // Components are shown on a 0 to 255 scale. For example, 0.5 gives 127.5, which
                // rounds away from zero to 128.
                int ch = (int)Math.Round(ColorHue * 255, MidpointRounding.AwayFromZero);
                int cs = (int)Math.Round(ColorSaturation * 255, MidpointRounding.AwayFromZero);
                int cl = (int)Math.Round(ColorLuminosity * 255, MidpointRounding.AwayFromZero);
                numRedHue.Value = ch;
                numGreenSat.Value = cs;
                numBlueLum.Value = cl;
            }
            // The flag is cleared before TxtUpdate and the repaints, because those run only on
            // their own and do not write back to the spinners.
            _updating = false;
            TxtUpdate();
            pnlArrow.Invalidate();
            pnlHueSat.Invalidate();
        }

        void UpdateFromComponents()
        {
            // Skipped during RefreshControls so that quantized component values set there do not
            // replace the exact _color they were derived from.
            if (_updating) { return; }

            // Set RGB from this new values
            HslColor hslc = new HslColor(_h * 360, _s, _l);
            _color = System.Drawing.Color.FromArgb(hslc.ToArgb());
        }
        void TxtUpdate()
        {
            txtHex.Text = ColorTranslator.ToHtml(_color);
            pnlPreviewColor.Invalidate();
        }
        internal float QuantizeComponent(float val)
        {
            // Snaps a fraction to the nearest of 256 steps. For example, 0.3 gives 76.5, which
            // rounds to 77, and 77/255 is about 0.30196. This keeps the panel values in step with
            // the spinner values.
            return (float)(Math.Round(val * 255, MidpointRounding.AwayFromZero) / 255);
        }

        float ColorHue
        {
            get { return _h; }
            set
            {
                value = QuantizeComponent(value);
                // Only a change that survives quantization rebuilds _color. In RGBMode the hue
                // spinner is set directly; otherwise RefreshControls(true) shows the new red,
                // green and blue values.
                if (_h != value)
                {
                    _h = value;
                    UpdateFromComponents();
                    if (RGBMode)
                    {
                        decimal change = (decimal)Math.Round(value * 255, MidpointRounding.AwayFromZero);
                        if (numRedHue.Value != change)
                            numRedHue.Value = change;
                        TxtUpdate();
                        pnlHueSat.Invalidate();
                    }
                    else
                    {
                        RefreshControls(true);
                    }
                    pnlHueSat.Invalidate();
                }
            }
        }

        float ColorSaturation
        {
            get { return _s; }
            set
            {
                value = QuantizeComponent(value);
                // Follows the same sequence as ColorHue but drives the middle spinner.
                if (_s != value)
                {
                    _s = value;
                    UpdateFromComponents();
                    if (RGBMode)
                    {
                        decimal change = (decimal)Math.Round(value * 255, MidpointRounding.AwayFromZero);
                        if (numGreenSat.Value != change)
                            numGreenSat.Value = change;
                        TxtUpdate();
                        pnlHueSat.Invalidate();
                    }
                    else
                    {
                        RefreshControls(true);
                    }
                    pnlHueSat.Invalidate();
                }
            }
        }

        float ColorLuminosity
        {
            get { return _l; }
            set
            {
                value = QuantizeComponent(value);
                // Follows the same sequence as ColorHue but drives the bottom spinner and repaints
                // the slider arrow.
                if (_l != value)
                {
                    _l = value;
                    UpdateFromComponents();
                    if (RGBMode)
                    {
                        decimal change = (decimal)Math.Round(value * 255, MidpointRounding.AwayFromZero);
                        if (numBlueLum.Value != change)
                            numBlueLum.Value = change;
                        TxtUpdate();
                        pnlArrow.Invalidate();
                    }
                    else
                    {
                        RefreshControls(true);
                    }
                    pnlArrow.Invalidate();
                }
            }
        }

        bool RGBMode
        {
            // True when the second combo entry is selected. In that state the spinners carry hue,
            // saturation and luminosity scaled to 0 to 255.
            get { return cmbColorModel.SelectedIndex == 1; }
        }

        void cmbColorModel_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Refreshing with onlyRGB set to true reloads the spinners in the new scale from the
            // existing _color and fractions, without recomputing _h, _s and _l.
            RefreshControls(true);
            if (RGBMode)
            {
                lblRedHue.Text = _h_Text;
                lblGreenSat.Text = _s_Text;
                lblBlueLum.Text = _l_Text;
            }
            else
            {
                lblRedHue.Text = _r_Text;
                lblGreenSat.Text = _g_Text;
                lblBlueLum.Text = _b_Text;
            }
        }

        void SpinVert_ValueChanged(object sender, EventArgs e)
        {
            if (_updating)
            {
                return;
            }
            // Each spinner updates one component. In RGBMode the value divided by 255 is written
            // straight into the fraction and _color is rebuilt. Otherwise one channel of _color is
            // replaced and the result goes through SetColor.
            if (sender == numRedHue)
            {
                if (RGBMode)
                {
                    // The division happens in decimal before the cast. For example, 128 gives
                    // about 0.50196.
                    float newVal = (float)(numRedHue.Value / 255);
                    if (newVal != _h)
                    {
                        _h = newVal;
                        UpdateFromComponents();   // update color property from h and s l
                        RefreshControls(true);
                    }
                }
                else
                {
                    int ind = (int)numRedHue.Value;
                    var newCol = GrapeCity.Spreadsheet.Color.FromArgb(
                        ind, (int)_color.G, (int)_color.B);
                    SetColor(newCol);
                }
            }
            else if (sender == numGreenSat)
            {
                if (RGBMode)
                {
                    float newVal = (float)(numGreenSat.Value / 255);
                    if (newVal != _s)
                    {
                        _s = newVal;
                        UpdateFromComponents();   // update color property from h and s l
                        RefreshControls(true);
                    }
                }
                else
                {
                    int ind = (int)numGreenSat.Value;
                    var newCol = GrapeCity.Spreadsheet.Color.FromArgb(
                        _color.R, ind, _color.B);
                    SetColor(newCol);
                }
            }
            else
            {
                if (RGBMode)
                {
                    float newVal = (float)(numBlueLum.Value / 255);
                    if (newVal != _l)
                    {
                        _l = newVal;
                        UpdateFromComponents();   // update color property from h and s l
                        RefreshControls(true);
                    }
                }
                else
                {
                    int ind = (int)numBlueLum.Value;
                    var newCol = GrapeCity.Spreadsheet.Color.FromArgb(
                        _color.R, _color.G, ind);
                    SetColor(newCol);
                }
            }
        }

        void txtHex_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Only text typed by the user is parsed, which is tested through Modified. Text set by
            // TxtUpdate is not parsed.
            if (txtHex.Modified)
            {
                var cl = (GrapeCity.Spreadsheet.Color)GrapeCity.Spreadsheet.Data.BuiltInConverters.ColorConverter.Convert(txtHex.Text, _book);
                // An empty result means the text was not a color. The controls are restored from
                // _color, the text is selected, and cancelling the event keeps focus in the box.
                if (cl.IsEmpty())
                {
                    RefreshControls(false);
                    txtHex.SelectAll();
                    MessageBox.Show("This is not a valid color.");
                    e.Cancel = true;
                }
                else
                {
                    this.SetColor(cl);
                }
            }
        }
    }
}
