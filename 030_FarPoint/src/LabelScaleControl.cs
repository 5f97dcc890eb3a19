/*
 * A WinForms user control that edits the scale settings of one chart axis. LoadAxis binds an axis
 * through TargetAxis, which subscribes to the axis's Changed event. axis_Changed then copies the
 * axis into a ScaleOptions snapshot and from there into the checkboxes, text boxes and log-base
 * pair, and DisabledControl shows or hides groups by axis type. User edits flow back through
 * SetTag, which writes the control values into the snapshot and into the type-specific axis
 * properties, then raises ScaleChanged. The loaded flag blocks this write-back while controls are
 * being refilled, and the resetting flag stops the trackbar and numeric box from echoing each
 * other.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Collections.Generic;
using FarPoint.Win.Chart;

internal class LabelScaleControl : UserControl
{
    #region Fields

    /// <summary>
    /// These bounds match the Minimum and Maximum of 2 and 1000 that the designer gives both the
    /// trackbar and the numeric box. SetControlValue passes them, with the default of 10, to
    /// ParseDecimalOrDefault as limits and fallback.
    /// </summary>
    private static readonly decimal LOG_BASE_MAX = 1000.0m;
    private static readonly decimal LOG_BASE_MIN = 2;
    private static readonly decimal LOG_BASE_DEFAULT = 10.0m;
    private static readonly int OffsetFix = 27;
    /// <summary>
    /// Horizontal shift in pixels applied by ArrangeItemsWidth to the four unit and range labels.
    /// </summary>
    private static readonly int OffsetPolar = 30;

    /// <summary>
    /// Backing delegate for ScaleChanged, invoked only through OnChangeEvent.
    /// </summary>
    private EventHandler ChangedEvent;
    private Axis axis;
    /// <summary>
    /// Snapshot built from the current axis and rebuilt on every axis_Changed. SetTag writes the
    /// control values into it and then calls its own SetTag.
    /// </summary>
    private ScaleOptions labelScaleAxis;
    /// <summary>
    /// False while LoadAxis or axis_Changed refills the controls. The checkbox handler, the
    /// trackbar handler and SetTag all return early while it is false.
    /// </summary>
    private bool loaded;
    /// <summary>
    /// Reentrancy guard: each log-base handler sets the other control, and this flag makes the
    /// resulting echo event return at once.
    /// </summary>
    private bool resetting;

    #endregion Fields 

    #region Events (1) 

    /// <summary>
    /// Changedイベント
    /// </summary>
    public event EventHandler ScaleChanged
    {
        add { this.ChangedEvent += value; }
        remove { this.ChangedEvent -= value; }
    }
    #endregion Events 

    /// <summary>
    /// 対象の Axis を取得します。
    /// </summary>
    public Axis TargetAxis
    {
        get { return this.axis; }
        private set
        {
            // Unsubscribes from the old axis before switching, so later changes to that axis no
            // longer refresh this control. Assigning the same axis again does nothing at all.
            if (this.TargetAxis != value)
            {
                if (this.axis != null)
                {
                    this.axis.Changed -= new EventHandler(this.axis_Changed);
                }
                this.axis = value;
                if (this.axis != null)
                {
                    this.axis.Changed += new EventHandler(this.axis_Changed);
                }
                // Fires on every axis swap, including a swap to null, before the controls show the
                // new axis. LoadAxis refreshes them afterwards.
                this.OnChangeEvent(EventArgs.Empty);
            }
        }
    }

    #region Methods

    /// <summary>
    /// 新しい LabelScaleControl クラスのインスタンスを初期化します。
    /// </summary>
    public LabelScaleControl()
    {
        this.InitializeComponent();

        this.loaded = false;
        // Gives the unit text boxes a lower bound of 0; Maximum and Minimum get no bound here.
        this.txtMajorUnit.SetDoubleMinimum(0d, false);
        this.txtMinorUnit.SetDoubleMinimum(0d, false);
        this.txtDisplayUnits.SetDoubleMinimum(0d, false);
        // Replaces the designer's English texts with strings from the assembly's resources.
        this.SetLabel();
    }

    /// <summary>
    /// Axisを設定します。
    /// </summary>
    /// <param name="axis">Axis オブジェクト</param>
    public void LoadAxis(Axis axis)
    {
        // Stays false for the whole load, so refilling the controls cannot write back into the
        // axis.
        this.loaded = false;
        if (this.axis != axis)
        {
            this.TargetAxis = axis;
        }
        else
        {
            // The TargetAxis setter skips an unchanged axis, so this branch rebuilds the snapshot
            // directly.
            this.labelScaleAxis = new ScaleOptions(axis);
        }
        // Fills the controls. axis_Changed restores loaded to the false set above, so write-back
        // is only enabled at the last line.
        this.axis_Changed(axis, EventArgs.Empty);
        // The handler detaches the axis subscription when the control is disposed.
        this.Disposed += new EventHandler(LabelScaleControl_Disposed);
        this.loaded = true;
    }

    public void ApplyEnableFlags(Dictionary<string, object> list)
    {
        // Unknown keys are ignored. Each known key's value must be a boxed bool, or the cast
        // throws.
        if (list == null) return;

        foreach (KeyValuePair<string, object> kvp in list)
        {
            switch (kvp.Key)
            {
                case "INDEX_MAXIMUM_ENABLE":
                    this.checkBoxAutoMaximum.Enabled = (bool)kvp.Value;
                    break;
                case "INDEX_MINIMUM_ENABLE":
                    this.checkBoxAutoMinimum.Enabled = (bool)kvp.Value;
                    break;
                case "REVERSE_ENABLE":
                    this.checkBoxReverse.Enabled = (bool)kvp.Value;
                    break;
                case "TICKS_BETWEEN_ENABLE":
                    this.checkBoxTickBetween.Enabled = (bool)kvp.Value;
                    break;
                case "LOGARITHMIC_ENABLE":
                    this.checkBoxLogarithmic.Enabled = (bool)kvp.Value;
                    break;
                default:
                    break;
            }
        }

    }

    private void axis_Changed(object sender, EventArgs e)
    {
        // Refilling the controls raises their change events; loaded stays false meanwhile so
        // SetTag does not write half-refreshed values back into the axis.
        bool wasLoaded = this.loaded;
        this.loaded = false;
        this.labelScaleAxis = new ScaleOptions(this.axis);

        this.SetControlValue();
        this.DisabledControl();
        this.loaded = wasLoaded;
    }

    /// <summary>
    /// 各項目サイズを変更します。
    /// </summary>
    private void ArrangeItemsWidth()
    {
        // Each call adds the offset again, e.g. labelMaximum at X 148 moves to 178, then to 208 on
        // a second call.
        int offset = LabelScaleControl.OffsetPolar;

        this.labelMajorUnit.Location = new Point(
            this.labelMajorUnit.Location.X + offset,
            this.labelMajorUnit.Location.Y);
        this.labelMaximum.Location = new Point(
            this.labelMaximum.Location.X + offset,
            this.labelMaximum.Location.Y);
        this.labelMinimum.Location = new Point(
            this.labelMinimum.Location.X + offset,
            this.labelMinimum.Location.Y);
        this.labelMinorUnit.Location = new Point(
            this.labelMinorUnit.Location.X + offset,
            this.labelMinorUnit.Location.Y);
    }

    /// <summary>
    /// Picks which groups are visible from the axis type, then ties each value box's enabled state
    /// to its Auto checkbox. An axis matching none of the three branches only gets the
    /// enabled-state update at the end.
    /// </summary>
    private void DisabledControl()
    {
        if (this.axis is IndexAxis)
        {
            this.checkBoxTickBetween.Visible = true;
            this.SetLogarithmicControls(false);
        }
        else if (this.axis is ValueAxis || this.TargetAxis is PolarRadiusAxis || this.TargetAxis is RadarValueAxis)
        {
            this.SetLogarithmicControls(true);
            this.checkBoxTickBetween.Visible = false;
        }
        else if (this.axis is PolarAngleAxis || this.axis is RadarIndexAxis)
        {
            this.SetPolarControls(false);
            this.SetLogarithmicControls(false);

            // With the maximum and minimum rows hidden, Reverse moves up to the maximum row's top
            // (71 in the designer) to close the gap.
            this.checkBoxReverse.Top = this.checkBoxAutoMaximum.Top;

            this.LocateLogarithmicControls();
        }
        // An Auto checkbox that is checked disables its label and box, since the axis computes
        // that value itself.
        this.labelMajorUnit.Enabled = this.txtMajorUnit.Enabled = !this.checkBoxAutoMajorUnit.Checked;
        this.labelMinorUnit.Enabled = this.txtMinorUnit.Enabled = !this.checkBoxAutoMinorUnit.Checked;
        this.labelMaximum.Enabled = this.txtMaximum.Enabled = !this.checkBoxAutoMaximum.Checked;
        this.labelMinimum.Enabled = this.txtMinimum.Enabled = !this.checkBoxAutoMinimum.Checked;
        // The log-base label, trackbar and numeric box are usable only while Logarithmic is
        // checked.
        this.labelLogarithmicBase.Enabled = this.fpNumericUpDownLogarithmicBase.Enabled = this.trackBarLogarithmicBase.Enabled = this.checkBoxLogarithmic.Checked;
    }

    private void LocateLogarithmicControls()
    {
        // Vertical distance needed to put Logarithmic 5 pixels below Reverse. With designer sizes,
        // Reverse at top 71 has bottom 88, so the target is 93 and Logarithmic at 140 gives -47.
        // All six controls below then move up 47.
        int location = this.checkBoxReverse.Bottom + 5 - this.checkBoxLogarithmic.Top;

        // 指定する位置が場所が変更されてないば、変更の必要がない
        if (location == 0)
        {
            return;
        }

        this.checkBoxLogarithmic.Top += location;
        this.labelLogarithmicBase.Top += location;
        this.trackBarLogarithmicBase.Top += location;
        this.fpNumericUpDownLogarithmicBase.Top += location;
        this.labelDisplayUnit.Top += location;
        this.txtDisplayUnits.Top += location;
    }

    /// <summary>
    /// Covers the Logarithmic checkbox, the base row and the display-unit row together.
    /// </summary>
    private void SetLogarithmicControls(bool visible)
    {
        this.checkBoxLogarithmic.Visible = visible;
        this.labelLogarithmicBase.Visible = this.trackBarLogarithmicBase.Visible = this.fpNumericUpDownLogarithmicBase.Visible = visible;
        this.labelDisplayUnit.Visible = this.txtDisplayUnits.Visible = visible;
    }

    /// <summary>
    /// Hides or shows the Auto Maximum and Auto Minimum rows with their labels and boxes.
    /// </summary>
    private void SetPolarControls(bool visible)
    {
        this.checkBoxAutoMaximum.Visible = this.labelMaximum.Visible = this.txtMaximum.Visible = visible;
        this.checkBoxAutoMinimum.Visible = this.labelMinimum.Visible = this.txtMinimum.Visible = visible;
    }

    private void SetControlValue()
    {
        // Common scale values come first. The branches below add the fields that only some axis
        // types have, casting the axis separately for each type.
        this.SetScaleValue(this.labelScaleAxis);

        if (this.TargetAxis is IndexAxis)
        {
            IndexAxis axis = (IndexAxis)this.axis;
            this.checkBoxTickBetween.Checked = axis.TickBetween;
        }
        else if (this.TargetAxis is ValueAxis)
        {
            ValueAxis axis = (ValueAxis)this.axis;
            this.checkBoxLogarithmic.Checked = axis.Logarithmic;
            this.txtDisplayUnits.NumericValue = axis.DisplayUnits;
            // Setting the numeric box raises its ValueChanged, which moves the trackbar. Its
            // SetTag call returns early because loaded is false here.
            this.fpNumericUpDownLogarithmicBase.Value = ChartDataHelper.ParseDecimalOrDefault(axis.LogarithmicBase, true, LOG_BASE_MIN, true, LOG_BASE_MAX, LOG_BASE_DEFAULT);
        }
        else if (this.TargetAxis is PolarRadiusAxis)
        {
            PolarRadiusAxis axis = (PolarRadiusAxis)this.axis;
            this.checkBoxLogarithmic.Checked = axis.Logarithmic;
            this.txtDisplayUnits.NumericValue = axis.DisplayUnits;
            this.fpNumericUpDownLogarithmicBase.Value = ChartDataHelper.ParseDecimalOrDefault(axis.LogarithmicBase, true, LOG_BASE_MIN, true, LOG_BASE_MAX, LOG_BASE_DEFAULT);
        }
        else if (this.TargetAxis is RadarValueAxis)
        {
            RadarValueAxis axis = (RadarValueAxis)this.axis;
            this.checkBoxLogarithmic.Checked = axis.Logarithmic;
            this.txtDisplayUnits.NumericValue = axis.DisplayUnits;
            this.fpNumericUpDownLogarithmicBase.Value = ChartDataHelper.ParseDecimalOrDefault(axis.LogarithmicBase, true, LOG_BASE_MIN, true, LOG_BASE_MAX, LOG_BASE_DEFAULT);
        }
    }

    /// <summary>
    /// Each assignment may raise a CheckedChanged or StoredTextChanged handler. Those handlers end
    /// in SetTag, which does nothing while loaded is false.
    /// </summary>
    private void SetScaleValue(ScaleOptions scaleOptions)
    {
        this.checkBoxAutoMajorUnit.Checked = scaleOptions.AutoMajorUnit;
        this.checkBoxAutoMaximum.Checked = scaleOptions.AutoMaximum;
        this.checkBoxAutoMinimum.Checked = scaleOptions.AutoMinimum;
        this.checkBoxAutoMinorUnit.Checked = scaleOptions.AutoMinorUnit;
        this.checkBoxReverse.Checked = scaleOptions.Reverse;
        this.txtMajorUnit.NumericValue = scaleOptions.MajorUnit;
        this.txtMinorUnit.NumericValue = scaleOptions.MinorUnit;
        this.txtMaximum.NumericValue = scaleOptions.Maximum;
        this.txtMinimum.NumericValue = scaleOptions.Minimum;
    }

    private void LabelScaleControl_Disposed(object sender, EventArgs e)
    {
        if (this.axis != null)
        {
            this.axis.Changed -= new EventHandler(this.axis_Changed);
        }
    }

    /// <summary>
    /// ResourceManager.GetString returns null for a missing key, leaving that control's text empty.
    /// It throws MissingManifestResourceException if no resource set exists under this base name.
    /// </summary>
    private void SetLabel()
    {
        System.Resources.ResourceManager rm = null;
        string baseName = "FarPoint.Win.Chart.LabelScaleControl";
        rm = new System.Resources.ResourceManager(
            baseName,
            this.GetType().Assembly);
        if (rm != null)
        {
            this.checkBoxAutoMajorUnit.Text = rm.GetString("checkBoxAutoMajorUnit");
            this.checkBoxAutoMaximum.Text = rm.GetString("checkBoxAutoMaximum");
            this.checkBoxAutoMinimum.Text = rm.GetString("checkBoxAutoMinimum");
            this.checkBoxAutoMinorUnit.Text = rm.GetString("checkBoxAutoMinorUnit");
            this.checkBoxLogarithmic.Text = rm.GetString("checkBoxLogarithmic");
            this.checkBoxReverse.Text = rm.GetString("checkBoxReverse");
            this.checkBoxTickBetween.Text = rm.GetString("checkBoxTickBetween");
            this.labelDisplayUnit.Text = rm.GetString("labelDisplayUnit");
            this.labelHeader.Text = rm.GetString("labelHeader");
            this.labelLogarithmicBase.Text = rm.GetString("labelLogarithmicBase");
            this.labelMajorUnit.Text = rm.GetString("labelMajorUnit");
            this.labelMaximum.Text = rm.GetString("labelMaximum");
            this.labelMinimum.Text = rm.GetString("labelMinimum");
            this.labelMinorUnit.Text = rm.GetString("labelMinorUnit");
        }
    }
    /// <summary>
    /// Shared CheckedChanged handler for all seven checkboxes. SetTag runs before DisabledControl,
    /// so the axis gets the new value before the enabled states are recomputed.
    /// </summary>
    private void fpCheckBoxAutoMajorUnit_CheckedChanged(object sender, EventArgs e)
    {
        if (!this.loaded) return;
        this.SetTag();
        this.DisabledControl();
    }

    private void OnChangeEvent(EventArgs e)
    {
        if (this.ChangedEvent != null)
        {
            this.ChangedEvent(this, e);
        }
    }

    /// <summary>
    /// No loaded check here, because SetTag performs its own.
    /// </summary>
    private void fpNumericUpDownLogarithmicBase_ValueChanged(object sender, EventArgs e)
    {
        if (this.resetting) return;            
        this.resetting = true;
        // The cast truncates the one-decimal value, so 2.5 moves the trackbar to 2. The trackbar's
        // echo event returns on resetting, so the box keeps 2.5.
        this.trackBarLogarithmicBase.Value = (int)this.fpNumericUpDownLogarithmicBase.Value;
        this.SetTag();
        this.resetting = false;
    }

    private void trackBarLogarithmicBase_ValueChanged(object sender, EventArgs e)
    {
        // The trackbar accepts only integers, so the numeric box receives a whole number such as
        // 10.0.
        if (!this.loaded) return;

        if (this.resetting) return;
        this.resetting = true;
        this.fpNumericUpDownLogarithmicBase.Value = Convert.ToDecimal(this.trackBarLogarithmicBase.Value);
        this.SetTag();
        this.resetting = false;
    }

    /// <summary>
    /// Writes every control value back. The scale values go through the snapshot's SetTag, and the
    /// type-specific values go straight to the axis. ScaleChanged is raised last, after the axis is
    /// updated.
    /// </summary>
    private void SetTag()
    {
        if (!this.loaded) return;

        this.labelScaleAxis.AutoMajorUnit = this.checkBoxAutoMajorUnit.Checked;
        this.labelScaleAxis.AutoMaximum = this.checkBoxAutoMaximum.Checked;
        this.labelScaleAxis.AutoMinimum = this.checkBoxAutoMinimum.Checked;
        this.labelScaleAxis.AutoMinorUnit = this.checkBoxAutoMinorUnit.Checked;
        this.labelScaleAxis.Reverse = this.checkBoxReverse.Checked;
        this.labelScaleAxis.MajorUnit = Convert.ToDouble(this.txtMajorUnit.NumericValue);
        this.labelScaleAxis.MinorUnit = Convert.ToDouble(this.txtMinorUnit.NumericValue);
        this.labelScaleAxis.Maximum = Convert.ToDouble(this.txtMaximum.NumericValue);
        this.labelScaleAxis.Minimum = Convert.ToDouble(this.txtMinimum.NumericValue);

        this.labelScaleAxis.SetTag();

        if (this.TargetAxis is IndexAxis)
        {
            IndexAxis axis = (IndexAxis)this.axis;
            axis.TickBetween = this.checkBoxTickBetween.Checked;
        }
        else if (this.TargetAxis is ValueAxis)
        {
            ValueAxis axis = (ValueAxis)this.axis;
            axis.Logarithmic = this.checkBoxLogarithmic.Checked;
            // A log base that cannot be converted falls back to 10.
            axis.LogarithmicBase = ChartDataHelper.ToDoubleOrDefault(this.fpNumericUpDownLogarithmicBase.Value, LOG_BASE_DEFAULT);
            axis.DisplayUnits = Convert.ToDouble(this.txtDisplayUnits.NumericValue);
        }
        else if (this.TargetAxis is PolarRadiusAxis)
        {
            PolarRadiusAxis axis = this.TargetAxis as PolarRadiusAxis;
            axis.Logarithmic = this.checkBoxLogarithmic.Checked;
            axis.LogarithmicBase = ChartDataHelper.ToDoubleOrDefault(this.fpNumericUpDownLogarithmicBase.Value, LOG_BASE_DEFAULT);
            axis.DisplayUnits = Convert.ToDouble(this.txtDisplayUnits.NumericValue);
        }
        else if (this.TargetAxis is RadarValueAxis)
        {
            RadarValueAxis axis = this.TargetAxis as RadarValueAxis;
            axis.Logarithmic = this.checkBoxLogarithmic.Checked;
            axis.LogarithmicBase = ChartDataHelper.ToDoubleOrDefault(this.fpNumericUpDownLogarithmicBase.Value, LOG_BASE_DEFAULT);
            axis.DisplayUnits = Convert.ToDouble(this.txtDisplayUnits.NumericValue);
        }
        this.OnChangeEvent(EventArgs.Empty);
    }

    /// <summary>
    /// StoredTextChanged handler shared by all five text boxes.
    /// </summary>
    private void txt_ValidatedChanged(object sender, EventArgs e)
    {
        this.SetTag();
    }

    /// <summary>
    /// 使用する資源をすべてクリーンアップします。
    /// </summary>
    /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
    protected override void Dispose(bool disposing)
    {
        // Releases designer components only when disposing from managed code.
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// このメソッドのコンテンツをコード エディタで変更しないでください。
    /// </summary>
    private void InitializeComponent()
    {
        this.checkBoxAutoMaximum = new System.Windows.Forms.CheckBox();
        this.checkBoxAutoMinimum = new System.Windows.Forms.CheckBox();
        this.labelMaximum = new System.Windows.Forms.Label();
        this.labelMinimum = new System.Windows.Forms.Label();
        this.checkBoxAutoMinorUnit = new System.Windows.Forms.CheckBox();
        this.checkBoxAutoMajorUnit = new System.Windows.Forms.CheckBox();
        this.labelHeader = new System.Windows.Forms.Label();
        this.checkBoxReverse = new System.Windows.Forms.CheckBox();
        this.checkBoxTickBetween = new System.Windows.Forms.CheckBox();
        this.labelMajorUnit = new System.Windows.Forms.Label();
        this.labelMinorUnit = new System.Windows.Forms.Label();
        this.labelDisplayUnit = new System.Windows.Forms.Label();
        this.trackBarLogarithmicBase = new System.Windows.Forms.TrackBar();
        this.labelLogarithmicBase = new System.Windows.Forms.Label();
        this.checkBoxLogarithmic = new System.Windows.Forms.CheckBox();
        this.fpNumericUpDownLogarithmicBase = new PercentNumericUpDown();
        this.txtDisplayUnits = new BoundedMaskedTextBox();
        this.txtMinimum = new BoundedMaskedTextBox();
        this.txtMinorUnit = new BoundedMaskedTextBox();
        this.txtMaximum = new BoundedMaskedTextBox();
        this.txtMajorUnit = new BoundedMaskedTextBox();
        ((System.ComponentModel.ISupportInitialize)(this.trackBarLogarithmicBase)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.fpNumericUpDownLogarithmicBase)).BeginInit();
        this.SuspendLayout();
        // 
        // checkBoxAutoMaximum
        // 
        this.checkBoxAutoMaximum.AutoSize = true;
        this.checkBoxAutoMaximum.Checked = true;
        this.checkBoxAutoMaximum.CheckState = System.Windows.Forms.CheckState.Checked;
        this.checkBoxAutoMaximum.Location = new System.Drawing.Point(5, 71);
        this.checkBoxAutoMaximum.Name = "checkBoxAutoMaximum";
        this.checkBoxAutoMaximum.Size = new System.Drawing.Size(95, 17);
        this.checkBoxAutoMaximum.TabIndex = 6;
        this.checkBoxAutoMaximum.Text = "Auto Ma&ximum";
        this.checkBoxAutoMaximum.UseVisualStyleBackColor = true;
        this.checkBoxAutoMaximum.CheckedChanged += new System.EventHandler(this.fpCheckBoxAutoMajorUnit_CheckedChanged);
        // 
        // checkBoxAutoMinimum
        // 
        this.checkBoxAutoMinimum.AutoSize = true;
        this.checkBoxAutoMinimum.Checked = true;
        this.checkBoxAutoMinimum.CheckState = System.Windows.Forms.CheckState.Checked;
        this.checkBoxAutoMinimum.Location = new System.Drawing.Point(5, 94);
        this.checkBoxAutoMinimum.Name = "checkBoxAutoMinimum";
        this.checkBoxAutoMinimum.Size = new System.Drawing.Size(92, 17);
        this.checkBoxAutoMinimum.TabIndex = 9;
        this.checkBoxAutoMinimum.Text = "Auto Mi&nimum";
        this.checkBoxAutoMinimum.UseVisualStyleBackColor = true;
        this.checkBoxAutoMinimum.CheckedChanged += new System.EventHandler(this.fpCheckBoxAutoMajorUnit_CheckedChanged);
        // 
        // labelMaximum
        // 
        this.labelMaximum.AutoSize = true;
        this.labelMaximum.Location = new System.Drawing.Point(148, 72);
        this.labelMaximum.Name = "labelMaximum";
        this.labelMaximum.Size = new System.Drawing.Size(55, 13);
        this.labelMaximum.TabIndex = 7;
        this.labelMaximum.Text = "Maxi&mum:";
        // 
        // labelMinimum
        // 
        this.labelMinimum.AutoSize = true;
        this.labelMinimum.Location = new System.Drawing.Point(148, 95);
        this.labelMinimum.Name = "labelMinimum";
        this.labelMinimum.Size = new System.Drawing.Size(51, 13);
        this.labelMinimum.TabIndex = 10;
        this.labelMinimum.Text = "Minim&um:";
        // 
        // checkBoxAutoMinorUnit
        // 
        this.checkBoxAutoMinorUnit.AutoSize = true;
        this.checkBoxAutoMinorUnit.Location = new System.Drawing.Point(5, 48);
        this.checkBoxAutoMinorUnit.Name = "checkBoxAutoMinorUnit";
        this.checkBoxAutoMinorUnit.Size = new System.Drawing.Size(99, 17);
        this.checkBoxAutoMinorUnit.TabIndex = 3;
        this.checkBoxAutoMinorUnit.Text = "Auto M&inor Unit";
        this.checkBoxAutoMinorUnit.UseVisualStyleBackColor = true;
        this.checkBoxAutoMinorUnit.CheckedChanged += new System.EventHandler(this.fpCheckBoxAutoMajorUnit_CheckedChanged);
        // 
        // checkBoxAutoMajorUnit
        // 
        this.checkBoxAutoMajorUnit.AutoSize = true;
        this.checkBoxAutoMajorUnit.Location = new System.Drawing.Point(5, 25);
        this.checkBoxAutoMajorUnit.Name = "checkBoxAutoMajorUnit";
        this.checkBoxAutoMajorUnit.Size = new System.Drawing.Size(99, 17);
        this.checkBoxAutoMajorUnit.TabIndex = 0;
        this.checkBoxAutoMajorUnit.Text = "Auto M&ajor Unit";
        this.checkBoxAutoMajorUnit.UseVisualStyleBackColor = true;
        this.checkBoxAutoMajorUnit.CheckedChanged += new System.EventHandler(this.fpCheckBoxAutoMajorUnit_CheckedChanged);
        // 
        // labelHeader
        // 
        this.labelHeader.AutoSize = true;
        this.labelHeader.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.labelHeader.Location = new System.Drawing.Point(2, 1);
        this.labelHeader.Name = "labelHeader";
        this.labelHeader.Size = new System.Drawing.Size(49, 18);
        this.labelHeader.TabIndex = 83;
        this.labelHeader.Text = "Scale";
        // 
        // checkBoxReverse
        // 
        this.checkBoxReverse.AutoSize = true;
        this.checkBoxReverse.Location = new System.Drawing.Point(5, 117);
        this.checkBoxReverse.Name = "checkBoxReverse";
        this.checkBoxReverse.Size = new System.Drawing.Size(66, 17);
        this.checkBoxReverse.TabIndex = 12;
        this.checkBoxReverse.Text = "&Reverse";
        this.checkBoxReverse.UseVisualStyleBackColor = true;
        this.checkBoxReverse.CheckedChanged += new System.EventHandler(this.fpCheckBoxAutoMajorUnit_CheckedChanged);
        // 
        // checkBoxTickBetween
        // 
        this.checkBoxTickBetween.AutoSize = true;
        this.checkBoxTickBetween.Location = new System.Drawing.Point(5, 140);
        this.checkBoxTickBetween.Name = "checkBoxTickBetween";
        this.checkBoxTickBetween.Size = new System.Drawing.Size(92, 17);
        this.checkBoxTickBetween.TabIndex = 85;
        this.checkBoxTickBetween.Text = "&Tick Between";
        this.checkBoxTickBetween.UseVisualStyleBackColor = true;
        this.checkBoxTickBetween.Visible = false;
        this.checkBoxTickBetween.CheckedChanged += new System.EventHandler(this.fpCheckBoxAutoMajorUnit_CheckedChanged);
        // 
        // labelMajorUnit
        // 
        this.labelMajorUnit.AutoSize = true;
        this.labelMajorUnit.Location = new System.Drawing.Point(148, 26);
        this.labelMajorUnit.Name = "labelMajorUnit";
        this.labelMajorUnit.Size = new System.Drawing.Size(60, 13);
        this.labelMajorUnit.TabIndex = 1;
        this.labelMajorUnit.Text = "Major Uni&t:";
        // 
        // labelMinorUnit
        // 
        this.labelMinorUnit.AutoSize = true;
        this.labelMinorUnit.Location = new System.Drawing.Point(148, 49);
        this.labelMinorUnit.Name = "labelMinorUnit";
        this.labelMinorUnit.Size = new System.Drawing.Size(59, 13);
        this.labelMinorUnit.TabIndex = 4;
        this.labelMinorUnit.Text = "Min&or Unit:";
        // 
        // labelDisplayUnit
        // 
        this.labelDisplayUnit.AutoSize = true;
        this.labelDisplayUnit.Location = new System.Drawing.Point(3, 190);
        this.labelDisplayUnit.Name = "labelDisplayUnit";
        this.labelDisplayUnit.Size = new System.Drawing.Size(67, 13);
        this.labelDisplayUnit.TabIndex = 18;
        this.labelDisplayUnit.Text = "&Display Unit:";
        // 
        // trackBarLogarithmicBase
        // 
        this.trackBarLogarithmicBase.AutoSize = false;
        this.trackBarLogarithmicBase.Location = new System.Drawing.Point(88, 157);
        this.trackBarLogarithmicBase.Maximum = 1000;
        this.trackBarLogarithmicBase.Minimum = 2;
        this.trackBarLogarithmicBase.Name = "trackBarLogarithmicBase";
        this.trackBarLogarithmicBase.Size = new System.Drawing.Size(76, 25);
        this.trackBarLogarithmicBase.TabIndex = 16;
        this.trackBarLogarithmicBase.TickStyle = System.Windows.Forms.TickStyle.None;
        this.trackBarLogarithmicBase.Value = 10;
        this.trackBarLogarithmicBase.ValueChanged += new System.EventHandler(this.trackBarLogarithmicBase_ValueChanged);
        // 
        // labelLogarithmicBase
        // 
        this.labelLogarithmicBase.AutoSize = true;
        this.labelLogarithmicBase.Location = new System.Drawing.Point(3, 160);
        this.labelLogarithmicBase.Name = "labelLogarithmicBase";
        this.labelLogarithmicBase.Size = new System.Drawing.Size(91, 13);
        this.labelLogarithmicBase.TabIndex = 15;
        this.labelLogarithmicBase.Text = "Logarithmic &Base:";
        // 
        // checkBoxLogarithmic
        // 
        this.checkBoxLogarithmic.AutoSize = true;
        this.checkBoxLogarithmic.Checked = true;
        this.checkBoxLogarithmic.CheckState = System.Windows.Forms.CheckState.Checked;
        this.checkBoxLogarithmic.Location = new System.Drawing.Point(5, 140);
        this.checkBoxLogarithmic.Name = "checkBoxLogarithmic";
        this.checkBoxLogarithmic.Size = new System.Drawing.Size(80, 17);
        this.checkBoxLogarithmic.TabIndex = 14;
        this.checkBoxLogarithmic.Text = "&Logarithmic";
        this.checkBoxLogarithmic.UseVisualStyleBackColor = true;
        this.checkBoxLogarithmic.CheckedChanged += new System.EventHandler(this.fpCheckBoxAutoMajorUnit_CheckedChanged);
        // 
        // fpNumericUpDownLogarithmicBase
        // 
        this.fpNumericUpDownLogarithmicBase.DecimalPlaces = 1;
        this.fpNumericUpDownLogarithmicBase.Location = new System.Drawing.Point(170, 158);
        this.fpNumericUpDownLogarithmicBase.Maximum = new decimal(new int[] {
        1000,
        0,
        0,
        0});
        this.fpNumericUpDownLogarithmicBase.Minimum = new decimal(new int[] {
        2,
        0,
        0,
        0});
        this.fpNumericUpDownLogarithmicBase.Name = "fpNumericUpDownLogarithmicBase";
        this.fpNumericUpDownLogarithmicBase.Size = new System.Drawing.Size(58, 20);
        this.fpNumericUpDownLogarithmicBase.TabIndex = 17;
        this.fpNumericUpDownLogarithmicBase.ShowPercent = false;
        this.fpNumericUpDownLogarithmicBase.Value = new decimal(new int[] {
        100,
        0,
        0,
        65536});
        this.fpNumericUpDownLogarithmicBase.ValueChanged += new System.EventHandler(this.fpNumericUpDownLogarithmicBase_ValueChanged);
        // 
        // txtDisplayUnits
        // 
        this.txtDisplayUnits.StoredText = null;
        this.txtDisplayUnits.Location = new System.Drawing.Point(88, 187);
        this.txtDisplayUnits.Name = "txtDisplayUnits";
        this.txtDisplayUnits.Size = new System.Drawing.Size(58, 20);
        this.txtDisplayUnits.TabIndex = 19;
        this.txtDisplayUnits.ValidatingType = typeof(double);
        this.txtDisplayUnits.StoredTextChanged += new System.EventHandler(this.txt_ValidatedChanged);
        // 
        // txtMinimum
        // 
        this.txtMinimum.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
        this.txtMinimum.StoredText = null;
        this.txtMinimum.Location = new System.Drawing.Point(230, 92);
        this.txtMinimum.Name = "txtMinimum";
        this.txtMinimum.Size = new System.Drawing.Size(40, 20);
        this.txtMinimum.TabIndex = 11;
        this.txtMinimum.ValidatingType = typeof(double);
        this.txtMinimum.StoredTextChanged += new System.EventHandler(this.txt_ValidatedChanged);
        // 
        // txtMinorUnit
        // 
        this.txtMinorUnit.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
        this.txtMinorUnit.StoredText = null;
        this.txtMinorUnit.Location = new System.Drawing.Point(230, 46);
        this.txtMinorUnit.Name = "txtMinorUnit";
        this.txtMinorUnit.Size = new System.Drawing.Size(40, 20);
        this.txtMinorUnit.TabIndex = 5;
        this.txtMinorUnit.ValidatingType = typeof(double);
        this.txtMinorUnit.StoredTextChanged += new System.EventHandler(this.txt_ValidatedChanged);
        // 
        // txtMaximum
        // 
        this.txtMaximum.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
        this.txtMaximum.StoredText = null;
        this.txtMaximum.Location = new System.Drawing.Point(230, 69);
        this.txtMaximum.Name = "txtMaximum";
        this.txtMaximum.Size = new System.Drawing.Size(40, 20);
        this.txtMaximum.TabIndex = 8;
        this.txtMaximum.ValidatingType = typeof(double);
        this.txtMaximum.StoredTextChanged += new System.EventHandler(this.txt_ValidatedChanged);
        // 
        // txtMajorUnit
        // 
        this.txtMajorUnit.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
        this.txtMajorUnit.StoredText = null;
        this.txtMajorUnit.Location = new System.Drawing.Point(230, 23);
        this.txtMajorUnit.Name = "txtMajorUnit";
        this.txtMajorUnit.Size = new System.Drawing.Size(40, 20);
        this.txtMajorUnit.TabIndex = 2;
        this.txtMajorUnit.ValidatingType = typeof(double);
        this.txtMajorUnit.StoredTextChanged += new System.EventHandler(this.txt_ValidatedChanged);
        // 
        // LabelScaleControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.BackColor = System.Drawing.Color.White;
        this.Controls.Add(this.fpNumericUpDownLogarithmicBase);
        this.Controls.Add(this.txtDisplayUnits);
        this.Controls.Add(this.txtMinimum);
        this.Controls.Add(this.labelDisplayUnit);
        this.Controls.Add(this.txtMinorUnit);
        this.Controls.Add(this.txtMaximum);
        this.Controls.Add(this.trackBarLogarithmicBase);
        this.Controls.Add(this.txtMajorUnit);
        this.Controls.Add(this.labelLogarithmicBase);
        this.Controls.Add(this.checkBoxLogarithmic);
        this.Controls.Add(this.checkBoxAutoMaximum);
        this.Controls.Add(this.checkBoxAutoMinimum);
        this.Controls.Add(this.labelMaximum);
        this.Controls.Add(this.labelMinimum);
        this.Controls.Add(this.labelMinorUnit);
        this.Controls.Add(this.labelMajorUnit);
        this.Controls.Add(this.checkBoxTickBetween);
        this.Controls.Add(this.checkBoxReverse);
        this.Controls.Add(this.labelHeader);
        this.Controls.Add(this.checkBoxAutoMinorUnit);
        this.Controls.Add(this.checkBoxAutoMajorUnit);
        this.Name = "LabelScaleControl";
        this.Size = new System.Drawing.Size(300, 515);
        this.AutoSize = true;
        this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        ((System.ComponentModel.ISupportInitialize)(this.trackBarLogarithmicBase)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.fpNumericUpDownLogarithmicBase)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion Methods 

    /// <summary>
    /// Designer container, disposed in Dispose when non-null.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.CheckBox checkBoxAutoMinimum;
    private System.Windows.Forms.CheckBox checkBoxAutoMinorUnit;
    private System.Windows.Forms.CheckBox checkBoxAutoMaximum;
    private System.Windows.Forms.CheckBox checkBoxAutoMajorUnit;
    private System.Windows.Forms.Label labelHeader;
    private System.Windows.Forms.CheckBox checkBoxReverse;
    private System.Windows.Forms.CheckBox checkBoxTickBetween;
    private System.Windows.Forms.Label labelMaximum;
    private System.Windows.Forms.Label labelMajorUnit;
    private System.Windows.Forms.Label labelMinimum;
    private System.Windows.Forms.Label labelMinorUnit;
    private System.Windows.Forms.Label labelDisplayUnit;
    private System.Windows.Forms.TrackBar trackBarLogarithmicBase;
    private System.Windows.Forms.Label labelLogarithmicBase;
    private System.Windows.Forms.CheckBox checkBoxLogarithmic;
    private BoundedMaskedTextBox txtMajorUnit;
    private BoundedMaskedTextBox txtMinorUnit;
    private BoundedMaskedTextBox txtMaximum;
    private BoundedMaskedTextBox txtMinimum;
    private BoundedMaskedTextBox txtDisplayUnits;
    /// <summary>
    /// Numeric box for the log base, with ShowPercent set to false and one decimal place.
    /// </summary>
    private PercentNumericUpDown fpNumericUpDownLogarithmicBase;
}
