/*
 * A WinForms panel that edits how a chart series draws its data labels. SetSeries wraps the series
 * in a SeriesLabelOptions and fills the controls through ResetUI. It then enables and lays out the
 * controls through SetControls, and only after that sets _isReady. While _isReady is false, every
 * change handler returns at once, so loading values into the controls never writes them back. Once
 * ready, any edit calls UpdateLabelSettings, which copies every control's state into the options,
 * redraws and raises SettingsChanged. The optional per-value checkboxes are built once and swapped
 * in as a subset that depends on the series type. The number-format row is moved down to sit below
 * that subset.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Chart;
using FarPoint.Win.Chart.Design;

internal class GeneralLabelControl : UserControl
{
    #region Fields
    /// <summary>
    /// Y coordinate just below the last optional checkbox plus one margin, set by _AddCheckBoxes.
    /// _AdjustOffsetTop uses it as the target top of the number-format row.
    /// </summary>
    private int _offsetTop;
    private int _controlHeight;
    /// <summary>
    /// Gate for every change handler. It is false during construction and while SetSeries loads
    /// values, so control changes made by code do not reach the series.
    /// </summary>
    private bool _isReady;
    private Series _series;
    /// <summary>
    /// Options for the current series. A new instance is created on each SetSeries, so any edits
    /// pending in the old one are dropped.
    /// </summary>
    private SeriesLabelOptions _generalLabelController;
    private System.Windows.Forms.CheckBox checkBoxLblIndCategory;
    private System.Windows.Forms.CheckBox checkBoxLblHighValue;
    private System.Windows.Forms.CheckBox checkBoxLblLowValue;
    private System.Windows.Forms.CheckBox checkBoxLblCloseValue;
    private System.Windows.Forms.CheckBox checkBoxLblOpenValue;
    private System.Windows.Forms.CheckBox checkBoxLblIndSize;
    private System.Windows.Forms.CheckBox checkBoxLblIndValue;
    private System.Windows.Forms.CheckBox checkBoxLblIndX;
    private System.Windows.Forms.CheckBox checkBoxLblIndY;
    private System.Windows.Forms.CheckBox checkBoxLblIndZ;
    private System.Windows.Forms.CheckBox checkBoxLblPercent;
    /// <summary>
    /// Clone of the last registered formatter plugin. UpdateLabelSettings uses it only when no
    /// formatter is set and the number-format text is not empty.
    /// </summary>
    private ILabelFormatterPlugin _labelFormatterPlugin;
    /// <summary>
    /// The subset of optional checkboxes currently placed on the control. When it is replaced,
    /// their handlers are detached first.
    /// </summary>
    private System.Windows.Forms.CheckBox[] _availableCheckBoxes;
    /// <summary>
    /// The formatter in effect, taken from the series or chosen in the dialog. While it is
    /// non-null, the number-format text box is read-only and its text is not written as a number
    /// format.
    /// </summary>
    private ILabelFormatter _iLabelFormatter;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label labelHeader;
    private System.Windows.Forms.CheckBox checkBoxLablesContainSeriesName;
    private System.Windows.Forms.TextBox textBoxLablesNumberFormat;
    private System.Windows.Forms.Label labelNumberFormat;
    private System.Windows.Forms.TextBox textBoxLablesSeparator;
    private System.Windows.Forms.Label labelSeparator;
    private System.Windows.Forms.CheckBox checkBoxLablesVisibel;
    private System.Windows.Forms.Button btnLabelNumberFormat;
    private System.Windows.Forms.CheckBox checkBoxLablesNegativeRed;
    #endregion

    #region Changed
    /// <summary>
    /// Occurs when value changed
    /// <remarks>
    /// Raise as soon as value of any input related with the Labels changed
    /// </remarks>
    /// </summary>
    public event EventHandler SettingsChanged;

    /// <summary>
    /// Raise SettingsChanged event
    /// </summary>
    /// <param name="e">event args instance</param>
    private void OnChanged(EventArgs e)
    {
        // With no subscriber, raising the event does nothing.
        if (this.SettingsChanged != null)
        {
            this.SettingsChanged(this, e);
        }
    }
    #endregion

    #region Constructor
    public GeneralLabelControl()
    {
        // InitializeComponent must run first: CreateOptionalCheckBoxes reads the series-name
        // checkbox's TabIndex, and ResetResources sets text on the designer controls.
        InitializeComponent();
        CreateOptionalCheckBoxes();
        ResetResources();
        _isReady = false;
    }

    /// <summary>
    /// Creates all eleven optional checkboxes but does not add them to Controls; _AddCheckBoxes
    /// places only the subset a series type needs. Tab indexes continue from the series-name
    /// checkbox: with its designer index 1, category gets 2 and Z gets 12. That stays below the
    /// number-format label's 13.
    /// </summary>
    private void CreateOptionalCheckBoxes()
    {
        int tabIndex = this.checkBoxLablesContainSeriesName.TabIndex + 1;
        this.checkBoxLblIndCategory = new System.Windows.Forms.CheckBox();
        this.checkBoxLblIndCategory.Text = DefaultResources.LabelsContainCategoryName;
        this.checkBoxLblIndCategory.TabIndex = tabIndex++;
        this.checkBoxLblOpenValue = new System.Windows.Forms.CheckBox();
        this.checkBoxLblOpenValue.Text = DefaultResources.LabelsContainValueOpen;
        this.checkBoxLblOpenValue.TabIndex = tabIndex++;
        this.checkBoxLblHighValue = new System.Windows.Forms.CheckBox();
        this.checkBoxLblHighValue.Text = DefaultResources.LabelsContainValueHigh;
        this.checkBoxLblHighValue.TabIndex = tabIndex++;
        this.checkBoxLblLowValue = new System.Windows.Forms.CheckBox();
        this.checkBoxLblLowValue.Text = DefaultResources.LabelsContainValueLow;
        this.checkBoxLblLowValue.TabIndex = tabIndex++;
        this.checkBoxLblCloseValue = new System.Windows.Forms.CheckBox();
        this.checkBoxLblCloseValue.Text = DefaultResources.LabelsContainValueClose;
        this.checkBoxLblCloseValue.TabIndex = tabIndex++;
        this.checkBoxLblIndValue = new System.Windows.Forms.CheckBox();
        this.checkBoxLblIndValue.Text = DefaultResources.LabelsContainValue;
        this.checkBoxLblIndValue.TabIndex = tabIndex++;
        this.checkBoxLblPercent = new System.Windows.Forms.CheckBox();
        this.checkBoxLblPercent.Text = DefaultResources.LabelsContainPercentage;
        this.checkBoxLblPercent.TabIndex = tabIndex++;
        this.checkBoxLblIndX = new System.Windows.Forms.CheckBox();
        this.checkBoxLblIndX.Text = DefaultResources.LabelsContainValueX;
        this.checkBoxLblIndX.TabIndex = tabIndex++;
        this.checkBoxLblIndY = new System.Windows.Forms.CheckBox();
        this.checkBoxLblIndY.Text = DefaultResources.LabelsContainValueY;
        this.checkBoxLblIndY.TabIndex = tabIndex++;
        this.checkBoxLblIndSize = new System.Windows.Forms.CheckBox();
        this.checkBoxLblIndSize.Text = DefaultResources.LabelsContainValueSize;
        this.checkBoxLblIndSize.TabIndex = tabIndex++;
        this.checkBoxLblIndZ = new System.Windows.Forms.CheckBox();
        this.checkBoxLblIndZ.Text = DefaultResources.LabelsContainValueZ;
        this.checkBoxLblIndZ.TabIndex = tabIndex++;
    }
    #endregion

    #region Public Property


    /// <summary> gets or sets the Series </summary>
    public Series CurrentSeries
    {
        get { return _series; }
        private set
        {

            // A new options object is built only when the reference actually changes, so assigning
            // the same series keeps pending edits.
            if (!(Object.ReferenceEquals(CurrentSeries, value)))
            {
                _series = value;

                //This will wipe out any changes made to the GeneralLabelController
                _generalLabelController = new SeriesLabelOptions(_series);
            }
        }
    }
    /// <summary> Sets the series whose labels are edited </summary>
    /// <param name="c">The series</param>
    public void SetSeries(Series c)
    {
        // The order matters. _isReady goes false before ResetUI assigns Checked and Text,
        // otherwise each assignment would push half-loaded values back into the series. It becomes
        // true only after layout is done.
        _isReady = false;
        _series = c;
        _generalLabelController = new SeriesLabelOptions(c);
        _iLabelFormatter = _generalLabelController.LabelFormatter;
        ResetUI();
        SetControls();
        _isReady = true;
        // Runs after _isReady is set, but it only prepares the plugin and does not touch the
        // series.
        CheckLabelFormatterPlugin();
    }
    /// <summary>
    /// Create label format plugin if has custom label formatters and there was no plugin option
    /// </summary>
    void CheckLabelFormatterPlugin()
    {
        // The plugin is created at most once per control, and only when more than one plugin is
        // registered. With a count of 2 it clones index 1; with a count of 1 no plugin exists, and
        // typed formats go to LabelNumberFormat.
        if (_labelFormatterPlugin == null)
        {
            if (ChartModel.LabelFormatterPlugins != null && ChartModel.LabelFormatterPlugins.Count > 1)
            {
                _labelFormatterPlugin = ChartModel.LabelFormatterPlugins[ChartModel.LabelFormatterPlugins.Count - 1].Clone();
            }
        }
    }
    #endregion

    #region Private Methods / Event Handlers


    #region ResetUI
    private void ResetResources()
    {
        System.Resources.ResourceManager res_man = null; // The XML file manager.
        string resource = "FarPoint.Win.Chart.GeneralLabelControl";

        // ResourceManager.GetString returns null for a name that is missing from the found
        // resource set, which leaves that control with empty text.
        res_man = new ResourceManager(resource, this.GetType().Assembly);

        if (res_man != null)
        {
            btnLabelNumberFormat.Text = res_man.GetString("btnLabelNumberFormat");
            checkBoxLablesContainSeriesName.Text = res_man.GetString("checkBoxLabelsContainSeriesName");
            checkBoxLablesVisibel.Text = res_man.GetString("checkBoxLabelsVisibel");
            
            labelHeader.Text = res_man.GetString("labelHeader");
            labelNumberFormat.Text = res_man.GetString("labelNumberFormat");
            labelSeparator.Text = res_man.GetString("labelSeparator");

            this.checkBoxLablesNegativeRed.Text = res_man.GetString("checkBoxLabelsNegativeRed");
        }
    }
    /// <summary>
    /// Shows the label-content checkboxes that fit the series type, then loads every option value
    /// into the controls. It must run with _isReady false.
    /// </summary>
    private void ResetUI()
    {
        this.checkBoxLablesVisibel.Checked = _series.LabelVisible;
        this.checkBoxLablesContainSeriesName.Checked = this._generalLabelController.LabelContainsSeriesName;


        if (CurrentSeries is YSeries || CurrentSeries is RadarSeries || CurrentSeries is PieSeries || CurrentSeries is SunburstSeries || CurrentSeries is TreemapSeries)
        {
            // yseries is null for radar, pie, sunburst and treemap series that are not YSeries, so
            // the high/low checks fail and control reaches the PieSeries test or the default
            // category/value pair.
            var yseries = CurrentSeries as YSeries;
            if (yseries is HighLowAreaSeries || yseries is HighLowBarSeries)
            {
                this._AddCheckBoxes(new CheckBox[] { 
                    this.checkBoxLblIndCategory,
                    this.checkBoxLblHighValue,
                    this.checkBoxLblLowValue});
            }
            else if (yseries is HighLowCloseSeries)
            {
                this._AddCheckBoxes(new CheckBox[] { 
                    this.checkBoxLblIndCategory,
                    this.checkBoxLblHighValue,
                    this.checkBoxLblLowValue,
                    this.checkBoxLblCloseValue});
            }
            else if (yseries is CandlestickSeries || yseries is OpenHighLowCloseSeries)
            {
                // Example: a CandlestickSeries gets five rows in this order: category, open, high,
                // low, close.
                this._AddCheckBoxes(new CheckBox[] { 
                    this.checkBoxLblIndCategory,
                    this.checkBoxLblOpenValue,
                    this.checkBoxLblHighValue,
                    this.checkBoxLblLowValue,
                    this.checkBoxLblCloseValue});
            }
            else if (CurrentSeries is PieSeries)
            {
                this._AddCheckBoxes(new CheckBox[] { 
                    this.checkBoxLblIndCategory,
                    this.checkBoxLblIndValue,
                    this.checkBoxLblPercent});

            }
            else
            {
                this._AddCheckBoxes(new CheckBox[] { this.checkBoxLblIndCategory, this.checkBoxLblIndValue });
            }
        }
        else if (CurrentSeries is PolarSeries || CurrentSeries is XYSeries)
        {
            if (CurrentSeries is XYBubbleSeries)
            {
                this._AddCheckBoxes(new CheckBox[] { this.checkBoxLblIndX, this.checkBoxLblIndY, this.checkBoxLblIndSize });
            }
            else
            {
                this._AddCheckBoxes(new CheckBox[] { this.checkBoxLblIndX, this.checkBoxLblIndY });
            }
        }
        else if (CurrentSeries is XYZSeries && !(CurrentSeries is XYZSurfaceSeries))
        {
            this._AddCheckBoxes(new CheckBox[] { this.checkBoxLblIndX, this.checkBoxLblIndY, this.checkBoxLblIndZ });
        }
        else
        {
            this._AddCheckBoxes(new CheckBox[0]);
        }

        // All checkboxes are loaded, hidden ones too. UpdateLabelSettings writes every one back,
        // so the hidden options round-trip unchanged.
        this.checkBoxLblIndCategory.Checked = this._generalLabelController.LabelContainsCategoryName;
        this.checkBoxLblHighValue.Checked = this._generalLabelController.LabelContainsHighValue;
        this.checkBoxLblLowValue.Checked = this._generalLabelController.LabelContainsLowValue;
        this.checkBoxLblOpenValue.Checked = this._generalLabelController.LabelContainsOpenValue;
        this.checkBoxLblCloseValue.Checked = this._generalLabelController.LabelContainsCloseValue;
        this.checkBoxLblIndValue.Checked = this._generalLabelController.LabelContainsValue;
        this.checkBoxLblPercent.Checked = this._generalLabelController.LabelContainsPercentage;
        this.checkBoxLblIndX.Checked = this._generalLabelController.LabelContainsXValue;
        this.checkBoxLblIndY.Checked = this._generalLabelController.LabelContainsYValue;
        this.checkBoxLblIndSize.Checked = this._generalLabelController.LabelContainsSizeValue;
        this.checkBoxLblIndZ.Checked = this._generalLabelController.LabelContainsZValue;

        // When a formatter exists, its FormatString is shown read-only; otherwise the plain number
        // format is shown and can be edited.
        if (this._generalLabelController.LabelFormatter != null)
        {
            this.textBoxLablesNumberFormat.ReadOnly = true;
            this.textBoxLablesNumberFormat.Text = this._generalLabelController.LabelFormatter.FormatString;
        }
        else
        {
            this.textBoxLablesNumberFormat.ReadOnly = false;
            this.textBoxLablesNumberFormat.Text = this._generalLabelController.LabelNumberFormat;
        }

        
        this.textBoxLablesSeparator.Text = this._generalLabelController.LabelSeparator;
        this.checkBoxLablesNegativeRed.Checked = this._generalLabelController.LabelNegativeRed;

    }
    /// <summary>
    /// Replaces the shown optional checkboxes and stacks them under the series-name checkbox. Old
    /// ones are unsubscribed before removal so that reusing the same box does not double its
    /// handler.
    /// </summary>
    private void _AddCheckBoxes(CheckBox[] availableCheckBoxes)
    {
        if (_availableCheckBoxes != null)
        {
            foreach (CheckBox oldCheckBox in _availableCheckBoxes)
            {
                oldCheckBox.CheckedChanged -= new EventHandler(CheckedChanged_EventHandler);
                this.Controls.Remove(oldCheckBox);
            }
        }
        _availableCheckBoxes = availableCheckBoxes;
        bool enabled = this.checkBoxLablesVisibel.Checked;
        // The row spacing is copied from the designer gap. With designer values, visible ends at
        // 28+17=45 and series name starts at 50, so the margin is 5. The first box goes at
        // 67+5=72, and each row adds 17+5=22. Three boxes land at 72, 94 and 116, leaving
        // _offsetTop at 138. An empty array leaves it at 72.
        int marginTop = this.checkBoxLablesContainSeriesName.Top - this.checkBoxLablesVisibel.Bottom;
        _offsetTop = this.checkBoxLablesContainSeriesName.Bottom + marginTop;
        _controlHeight = this.checkBoxLablesContainSeriesName.Height;

        this.SuspendLayout();
        for (int i = 0; i < availableCheckBoxes.Length; i++)
        {
            System.Windows.Forms.CheckBox checkBox = availableCheckBoxes[i];

            checkBox.Left = this.checkBoxLablesVisibel.Left;
            checkBox.Top = _offsetTop;
            checkBox.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            // New boxes start enabled only if labels are visible, matching what SetControls
            // applies later.
            checkBox.Enabled = enabled;
            checkBox.AutoSize = true;
            checkBox.CheckedChanged += new EventHandler(CheckedChanged_EventHandler);
            this.Controls.Add(checkBox);

            _offsetTop += _controlHeight + marginTop;
        }
        this.ResumeLayout();
    }
    

    /// <summary>
    /// Enables or disables every label input according to the visible checkbox. It then shifts the
    /// number-format block below the current checkbox subset.
    /// </summary>
    private void SetControls()
    {
        bool enabled = this.checkBoxLablesVisibel.Checked;

        this.SuspendLayout();
        this._SetCheckBox(enabled);
        this.checkBoxLablesContainSeriesName.Enabled = enabled;
        this._SetLabelNumberFormat(enabled);
        

        // Must follow _AddCheckBoxes, which sets _offsetTop.
        this._AdjustOffsetTop();
        this.checkBoxLablesNegativeRed.Enabled = enabled;
        this.ResumeLayout();
    }
    #endregion
    #region SetControls

    private void _SetCheckBox(bool enabled)
    {
        for (int i = _availableCheckBoxes.Length - 1; i >= 0; --i)
        {
            System.Windows.Forms.CheckBox checkBox = _availableCheckBoxes[i];
            checkBox.Enabled = enabled;
        }
    }

    private void _SetLabelNumberFormat(bool enabled)
    {
        this.textBoxLablesNumberFormat.Enabled =
        this.btnLabelNumberFormat.Enabled =
        this.textBoxLablesSeparator.Enabled =
        this.labelSeparator.Enabled =
        this.labelNumberFormat.Enabled = enabled;                       
        
    }
    #endregion
    #region Event Handlers
    /// <summary>
    /// Toggling visibility both saves the settings and re-enables or disables the dependent inputs.
    /// </summary>
    private void checkBoxLabelsVisibel_CheckedChanged(object sender, EventArgs e)
    {
        if (!_isReady)
            return;

        UpdateLabelSettings((sender as System.Windows.Forms.Control));
        SetControls();
    }
    private void checkBoxLabelsNegativeRed_CheckedChanged(object sender, EventArgs e)
    {
        if (!_isReady)
            return;

        UpdateLabelSettings((sender as System.Windows.Forms.Control));
    }
    private void textBoxLabelsNumberFormat_TextChanged(object sender, EventArgs e)
    {
        if (!_isReady)
            return;

        UpdateLabelSettings((sender as System.Windows.Forms.Control));
    }
    private void textBoxLabelsSeparator_TextChanged(object sender, EventArgs e)
    {
        if (!_isReady)
            return;

        UpdateLabelSettings((sender as System.Windows.Forms.Control));
    }
    /// <summary>
    /// Moves the number-format label, box, button, separator row and negative-red checkbox by the
    /// same delta, so they keep their relative positions. Example: with three optional boxes,
    /// 138-109 moves them all down 29. A second call with the same subset computes 0 and changes
    /// nothing.
    /// </summary>
    private void _AdjustOffsetTop()
    {
        int offset = _offsetTop - this.labelNumberFormat.Top;
        if (offset != 0)
        {
            this.labelNumberFormat.Top += offset;
            this.textBoxLablesNumberFormat.Top += offset;
            btnLabelNumberFormat.Top += offset;
            labelSeparator.Top += offset;
            textBoxLablesSeparator.Top += offset;
            checkBoxLablesNegativeRed.Top += offset;
        }
    }

    private void CheckedChanged_EventHandler(object sender, EventArgs e)
    {
        if (!_isReady)
            return;

        UpdateLabelSettings((sender as System.Windows.Forms.Control));
    }
    /// <summary>
    /// Rewrites every option from every control, not just the one that changed. It then redraws and
    /// notifies listeners. The early return repeats the callers' gate, so direct calls are also
    /// blocked before SetSeries.
    /// </summary>
    private void UpdateLabelSettings(Control control)
    {
        if (!_isReady)
        {
            return;
        }

        this._generalLabelController.LabelNegativeRed = this.checkBoxLablesNegativeRed.Checked;

        this._generalLabelController.LabelVisible = this.checkBoxLablesVisibel.Checked;
        this._generalLabelController.LabelContainsSeriesName = this.checkBoxLablesContainSeriesName.Checked;
        this._generalLabelController.LabelContainsCategoryName = this.checkBoxLblIndCategory.Checked;
        this._generalLabelController.LabelContainsLowValue = this.checkBoxLblLowValue.Checked;
        this._generalLabelController.LabelContainsHighValue = this.checkBoxLblHighValue.Checked;
        this._generalLabelController.LabelContainsOpenValue = this.checkBoxLblOpenValue.Checked;
        this._generalLabelController.LabelContainsCloseValue = this.checkBoxLblCloseValue.Checked;
        this._generalLabelController.LabelContainsValue = this.checkBoxLblIndValue.Checked;
        this._generalLabelController.LabelContainsPercentage = this.checkBoxLblPercent.Checked;
        this._generalLabelController.LabelContainsXValue = this.checkBoxLblIndX.Checked;
        this._generalLabelController.LabelContainsYValue = this.checkBoxLblIndY.Checked;
        this._generalLabelController.LabelContainsSizeValue = this.checkBoxLblIndSize.Checked;
        this._generalLabelController.LabelContainsZValue = this.checkBoxLblIndZ.Checked;

        // Surrounding whitespace is dropped, so " , " is stored as ",".
        this._generalLabelController.LabelSeparator = this.textBoxLablesSeparator.Text.Trim();

        // Three cases. A formatter in effect is re-applied as is. With no formatter, no plugin or
        // an empty box, the text becomes the plain number format. Otherwise the text is handed to
        // the plugin, and the plugin's formatter becomes the label formatter.
        if (this._iLabelFormatter != null || this._labelFormatterPlugin == null || string.IsNullOrEmpty(this.textBoxLablesNumberFormat.Text))
        {
            if (this._iLabelFormatter != null)
            {
                this._generalLabelController.LabelFormatter = this._iLabelFormatter;
            }
            else
            {
                this._generalLabelController.LabelNumberFormat = this.textBoxLablesNumberFormat.Text;
            }
        }
        else
        {
            this._labelFormatterPlugin.SetFormatCode(this.textBoxLablesNumberFormat.Text);
            this._generalLabelController.LabelFormatter = this._labelFormatterPlugin.Formatter;
        }

        this._generalLabelController.Draw();
        this.OnChanged(EventArgs.Empty);
    }

    /// <summary>
    /// Opens the number-format dialog, seeded with the current formatter or the typed code. Cancel
    /// changes nothing.
    /// </summary>
    private void btnLabelNumberFormat_Click(object sender, EventArgs e)
    {
        
        LabelNumberFormatDialog dlg = new LabelNumberFormatDialog();
        if (this._iLabelFormatter != null)
        {
            dlg.LoadFormatter(this._iLabelFormatter);
        }
        else
        {
            dlg.SetFormatCode(this.textBoxLablesNumberFormat.Text);
        }
        
        DialogResult result = dlg.ShowDialog();
        if (result == DialogResult.OK)
        {
            object selected = dlg.Formatter;
            if (selected is ILabelFormatter)
            {
                // The formatter is stored before Text is set, so the TextChanged handler that the
                // assignment may raise applies this formatter.
                this._iLabelFormatter = (ILabelFormatter)selected;
                this.textBoxLablesNumberFormat.Text = _iLabelFormatter.FormatString;
                this.textBoxLablesNumberFormat.ReadOnly = true;
            }
            else
            {
                // the selection is not a label formatter, so release the current one.
                if (this._iLabelFormatter != null)
                {
                    // A non-formatter choice replaces the formatter, which is disposed when it
                    // supports IDisposable.
                    if (this._iLabelFormatter is IDisposable)
                    {
                        ((IDisposable)this._iLabelFormatter).Dispose();
                    }
                    // Must be cleared before Text is set, so the resulting TextChanged saves the
                    // text as a plain number format instead of re-applying the old formatter.
                    this._iLabelFormatter = null;
                }
                this.textBoxLablesNumberFormat.Text = (selected != null) ? selected.ToString() : string.Empty;
                this.textBoxLablesNumberFormat.ReadOnly = false;
            }
            
        }
    }
    #endregion
    #endregion

    #region Component Designer generated code
    /// <summary>
    /// Disposes designer-owned components, then the base control.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout. The positions of the visible and series-name checkboxes set the row spacing
    /// that _AddCheckBoxes copies. The number-format label's top is the baseline that
    /// _AdjustOffsetTop moves from.
    /// </summary>
    private void InitializeComponent()
    {
        this.labelHeader = new System.Windows.Forms.Label();
        this.checkBoxLablesContainSeriesName = new System.Windows.Forms.CheckBox();
        this.btnLabelNumberFormat = new System.Windows.Forms.Button();
        this.textBoxLablesNumberFormat = new System.Windows.Forms.TextBox();
        this.labelNumberFormat = new System.Windows.Forms.Label();
        this.textBoxLablesSeparator = new System.Windows.Forms.TextBox();
        this.labelSeparator = new System.Windows.Forms.Label();
        this.checkBoxLablesVisibel = new System.Windows.Forms.CheckBox();
        this.checkBoxLablesNegativeRed = new System.Windows.Forms.CheckBox();
        this.SuspendLayout();
        // 
        // labelHeader
        // 
        this.labelHeader.AutoSize = true;
        this.labelHeader.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.labelHeader.Location = new System.Drawing.Point(2, 1);
        this.labelHeader.Name = "labelHeader";
        this.labelHeader.Size = new System.Drawing.Size(67, 18);
        this.labelHeader.TabIndex = 0;
        this.labelHeader.Text = "General";
        // 
        // checkBoxLablesContainSeriesName
        // 
        this.checkBoxLablesContainSeriesName.AutoSize = true;
        this.checkBoxLablesContainSeriesName.Location = new System.Drawing.Point(3, 50);
        this.checkBoxLablesContainSeriesName.Name = "checkBoxLabelsContainSeriesName";
        this.checkBoxLablesContainSeriesName.Size = new System.Drawing.Size(159, 17);
        this.checkBoxLablesContainSeriesName.TabIndex = 1;
        this.checkBoxLablesContainSeriesName.Text = "Labels Contain S&eries Name";
        this.checkBoxLablesContainSeriesName.UseVisualStyleBackColor = true;
        this.checkBoxLablesContainSeriesName.CheckedChanged += new System.EventHandler(this.CheckedChanged_EventHandler);
        // 
        // btnLabelNumberFormat
        // 
        this.btnLabelNumberFormat.Location = new System.Drawing.Point(227, 104);
        this.btnLabelNumberFormat.Name = "btnLabelNumberFormat";
        this.btnLabelNumberFormat.Size = new System.Drawing.Size(25, 23);
        this.btnLabelNumberFormat.TabIndex = 15;
        this.btnLabelNumberFormat.Text = "...";
        this.btnLabelNumberFormat.AutoSize = true;
        this.btnLabelNumberFormat.UseVisualStyleBackColor = true;
        this.btnLabelNumberFormat.Click += new System.EventHandler(this.btnLabelNumberFormat_Click);
        // 
        // textBoxLablesNumberFormat
        // 
        this.textBoxLablesNumberFormat.Location = new System.Drawing.Point(144, 105);
        this.textBoxLablesNumberFormat.Name = "textBoxLabelsNumberFormat";
        this.textBoxLablesNumberFormat.Size = new System.Drawing.Size(77, 20);
        this.textBoxLablesNumberFormat.TabIndex = 14;
        this.textBoxLablesNumberFormat.TextChanged += new System.EventHandler(this.textBoxLabelsNumberFormat_TextChanged);
        // 
        // labelNumberFormat
        // 
        this.labelNumberFormat.AutoSize = true;
        this.labelNumberFormat.Location = new System.Drawing.Point(3, 109);
        this.labelNumberFormat.Name = "labelNumberFormat";
        this.labelNumberFormat.Size = new System.Drawing.Size(116, 13);
        this.labelNumberFormat.TabIndex = 13;
        this.labelNumberFormat.Text = "Labels &Number Format:";
        // 
        // textBoxLablesSeparator
        // 
        this.textBoxLablesSeparator.Location = new System.Drawing.Point(134, 136);
        this.textBoxLablesSeparator.Name = "textBoxLabelsSeparator";
        this.textBoxLablesSeparator.Size = new System.Drawing.Size(77, 20);
        this.textBoxLablesSeparator.TabIndex = 17;
        this.textBoxLablesSeparator.TextChanged += new System.EventHandler(this.textBoxLabelsSeparator_TextChanged);
        // 
        // labelSeparator
        // 
        this.labelSeparator.AutoSize = true;
        this.labelSeparator.Location = new System.Drawing.Point(3, 139);
        this.labelSeparator.Name = "labelSeparator";
        this.labelSeparator.Size = new System.Drawing.Size(90, 13);
        this.labelSeparator.TabIndex = 16;
        this.labelSeparator.Text = "Labels &Separator:";
        // 
        // checkBoxLablesVisibel
        // 
        this.checkBoxLablesVisibel.AutoSize = true;
        this.checkBoxLablesVisibel.Checked = true;
        this.checkBoxLablesVisibel.CheckState = System.Windows.Forms.CheckState.Checked;
        this.checkBoxLablesVisibel.Location = new System.Drawing.Point(3, 28);
        this.checkBoxLablesVisibel.Name = "checkBoxLabelsVisibel";
        this.checkBoxLablesVisibel.Size = new System.Drawing.Size(90, 17);
        this.checkBoxLablesVisibel.TabIndex = 0;
        this.checkBoxLablesVisibel.Text = "Labels &Visible";
        this.checkBoxLablesVisibel.UseVisualStyleBackColor = true;
        this.checkBoxLablesVisibel.CheckedChanged += new System.EventHandler(this.checkBoxLabelsVisibel_CheckedChanged);
        // 
        // checkBoxLablesNegativeRed
        // 
        this.checkBoxLablesNegativeRed.AutoSize = true;
        this.checkBoxLablesNegativeRed.Location = new System.Drawing.Point(6, 172);
        this.checkBoxLablesNegativeRed.Name = "checkBoxLabelNegativeRed";
        this.checkBoxLablesNegativeRed.Size = new System.Drawing.Size(126, 17);
        this.checkBoxLablesNegativeRed.TabIndex = 18;
        this.checkBoxLablesNegativeRed.Text = "Labels Negative &Red";
        this.checkBoxLablesNegativeRed.UseVisualStyleBackColor = true;
        this.checkBoxLablesNegativeRed.CheckedChanged += new System.EventHandler(this.checkBoxLabelsNegativeRed_CheckedChanged);
        // 
        // GeneralLabelControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.BackColor = System.Drawing.Color.White;
        this.Controls.Add(this.checkBoxLablesNegativeRed);
        this.Controls.Add(this.checkBoxLablesContainSeriesName);
        this.Controls.Add(this.btnLabelNumberFormat);
        this.Controls.Add(this.checkBoxLablesVisibel);
        this.Controls.Add(this.textBoxLablesNumberFormat);
        this.Controls.Add(this.labelNumberFormat);
        this.Controls.Add(this.textBoxLablesSeparator);
        this.Controls.Add(this.labelSeparator);
        this.Controls.Add(this.labelHeader);
        this.DoubleBuffered = true;
        this.Name = "GeneralLabelControl";
        this.Size = new System.Drawing.Size(252, 643);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
    #endregion

}
