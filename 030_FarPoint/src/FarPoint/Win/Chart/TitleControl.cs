/*
 * Edits an axis title through a panel of controls bound to an AxisTitleSettings object built from
 * the axis. SetAxis creates the settings, copies them into the checkbox, offset box, title box,
 * font picker and fill control, then sets which controls are enabled. The initialized flag stays
 * false during this load, so change events raised by filling the controls do not write back. After
 * that, each user edit goes through SaveToSettings, which copies every control back into the
 * settings, applies them to the axis and raises SettingsChanged. Nothing is saved until SetAxis
 * has finished, because only SetAxis sets initialized to true.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Resources;

namespace FarPoint.Win.Chart
{
    /// <summary>
    /// User control
    /// </summary>
    internal partial class TitleControl : System.Windows.Forms.UserControl
    {
        private FontPicker fontPicker = new FontPicker();
        private FillControl fillControl = new FillControl();
        private Axis axis;
        private AxisTitleSettings settings;
        internal bool isDirty;
        /// <summary>
        /// False until SetAxis finishes loading; while it is false, SaveToSettings and the checkbox
        /// handler return without doing anything.
        /// </summary>
        private bool initialized;
        /// <summary>
        /// When false, UpdateEnabledState keeps the title label and title text box disabled, so
        /// title text can be edited only for an X axis.
        /// </summary>
        private bool isXAxis = true;

        /// <summary>
        /// Occurs when the settings inside UserControl are changed.
        /// </summary>
        public event EventHandler SettingsChanged;

        /// <summary>
        /// Gets or sets the Axis.
        /// </summary>
        /// <value>
        /// The Axis
        /// </value>
        public Axis TargetAxis
        {
            get => this.axis;
            set
            {
                if (this.axis != value)
                {
                    this.axis = value;
                    // Builds new settings with the current isXAxis value but does not reload the
                    // controls or change initialized; only SetAxis refreshes the displayed values.
                    this.settings = new AxisTitleSettings(this.axis, this.isXAxis);
                    OnSettingsChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TitleControl"/> class.
        /// </summary>
        public TitleControl()
        {
            this.InitializeComponent();
            this.initialized = false;
            this.fpTabUserControl.AddTab(this.fontPicker, DefaultResources.Font);
            this.fpTabUserControl.AddTab(this.fillControl, DefaultResources.Fill);
            this.fontPicker.Dock = DockStyle.Fill;
            this.fillControl.Dock = DockStyle.Fill;
            this.fillControl.Caption = "";
            // Font and fill edits share the handler used for title text edits, so they are saved
            // with ContentChanging set.
            this.fontPicker.SelectedFontChanged += OnContentChanged;
            this.fillControl.FillChanged += OnContentChanged;
            this.txtTitleOffset.SetFloatRange(typeof(float), 1584f, true, 0f, true);
            SetText();
        }

        /// <summary>
        /// Sets the text.
        /// </summary>
        private void SetText()
        {
            ResourceManager resourceManager = null;
            string name = "FarPoint.Win.Chart.TitleControl";
            // Looks up captions under the control's full type name in its own assembly; these
            // replace the designer text, so this must run after InitializeComponent.
            resourceManager = new ResourceManager(name, this.GetType().Assembly);
            if (resourceManager != null)
            {
                this.checkBoxTitleVisible.Text = resourceManager.GetString("checkBoxTitleVisible");
                this.labelHeader.Text = resourceManager.GetString("labelHeader");
                this.labelTitle.Text = resourceManager.GetString("labelTitle");
                this.labelTitleOffSet.Text = resourceManager.GetString("labelTitleOffSet");
            }
        }

        /// <summary>
        /// Sets the data.
        /// </summary>
        /// <param name="axis">The axis.</param>
        /// <param name="xaxis">if set to <c>true</c> X axis.</param>
        public void SetAxis(Axis axis, bool xaxis)
        {
            // Cleared first because LoadFromSettings sets the controls, which fires
            // CheckedChanged, TextChanged and the picker events; without this, half-loaded values
            // would be saved back to the axis.
            this.initialized = false;
            this.axis = axis;
            this.settings = new AxisTitleSettings(axis, xaxis);
            // Must be set before UpdateEnabledState, which reads it to decide whether the title
            // text can be edited.
            this.isXAxis = xaxis;
            this.LoadFromSettings();
            this.UpdateEnabledState();
            this.initialized = true;
        }

        /// <summary>
        /// Updates the enabled status of UserControl controls.
        /// </summary>
        private void UpdateEnabledState()
        {
            bool c = this.checkBoxTitleVisible.Checked;
            this.labelTitle.Enabled = c && this.isXAxis;
            this.labelTitleOffSet.Enabled = c;
            this.txtTitleOffset.Enabled = c;
            this.textBoxTitle.Enabled = c && this.isXAxis;
            // The font and fill tabs follow the visibility checkbox only, whichever axis is shown.
            this.fpTabUserControl.Enabled = c;
        }

        /// <summary>
        /// Sets data from axis to UserControl controls.
        /// </summary>
        private void LoadFromSettings()
        {
            this.checkBoxTitleVisible.Checked = this.settings.TitleVisible;
            this.txtTitleOffset.NumericValue = this.settings.TitleOffset;
            this.textBoxTitle.Text = this.settings.Title;
            this.fontPicker.LoadFont(this.settings.TitleTextFont);
            this.fillControl.LoadFill(this.settings.TitleTextFill);
        }

        /// <summary>
        /// Sets data from controls to axis.
        /// </summary>
        private void SaveToSettings()
        {
            if (!this.initialized)
            {
                return;
            }
            this.settings.TitleVisible = this.checkBoxTitleVisible.Checked;
            this.settings.TitleOffset = Convert.ToSingle(this.txtTitleOffset.NumericValue);
            this.settings.TitleTextFont = this.fontPicker.SelectedFont;
            this.settings.TitleTextFill = this.fillControl.CurrentFill;
            // Trimmed, so a title of only spaces is stored as an empty string.
            this.settings.Title = this.textBoxTitle.Text.Trim();
            // Every control value is written before ApplyToAxis, so a change to one control also
            // re-applies the current values of all the others.
            this.settings.ApplyToAxis();
            this.OnSettingsChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Occurs when the settings are changed.
        /// </summary>
        /// <param name="a">Provides data for the event.</param>
        private void OnSettingsChanged(EventArgs e)
        {
            if ((object)this.SettingsChanged != null)
            {
                this.SettingsChanged(this, e);
            }
        }

        private void checkBoxTitleVisible_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.initialized)
            {
                return;
            }
            this.SaveToSettings();
            // The save happens before the enabled state changes, so unchecking visibility still
            // reaches the axis even though it then disables the other controls.
            this.UpdateEnabledState();
        }

        private void OnContentChanged(object sender, EventArgs e)
        {
            // ContentChanging is true only while this save runs and is reset afterwards.
            this.settings.ContentChanging = true;
            this.SaveToSettings();
            this.settings.ContentChanging = false;
        }

        private void txtTitleOffset_StoredTextChanged(object sender, EventArgs e)
        {
            // Offset edits are saved without setting ContentChanging, unlike text, font and fill
            // edits.
            this.SaveToSettings();
        }
    }
}
