/*
 * Provides a WinForms panel of general series options that edits a chart Series through a
 * SeriesSettings wrapper. These options are color variation, smoothing, origin, bubble size, gap
 * depth and gap width. LoadSeries is the entry point: with control events gated off, it wraps the
 * series, copies the settings into the controls, then shows and stacks only the options that
 * series type supports. After loading, changes in the check boxes, text boxes, trackbars and
 * numeric boxes lead to ApplySettings, which copies every control back into the wrapper, calls
 * Draw and raises SettingsChanged. Each gap trackbar and its numeric box mirror one another,
 * holding the same gap as hundredths and as a decimal fraction.
 */
using System;
using System.Windows.Forms;
using FarPoint.Win.Chart;

internal class GeneralSeriesControl2 : UserControl
{
    /// <summary>
    /// Backing delegate for SettingsChanged; the accessors update it with compare-and-swap rather
    /// than a lock.
    /// </summary>
    private EventHandler _settingsChanged;
    private Series _currentSeries;
    /// <summary>
    /// Wrapper around _currentSeries, rebuilt on every LoadSeries; LoadSettings reads from it and
    /// ApplySettings writes into it. It is null until the first LoadSeries.
    /// </summary>
    private SeriesSettings _settings;
    /// <summary>
    /// Only ChartViewType.View3D enables the gap depth controls; any other value leaves them
    /// disabled even when the layout shows them.
    /// </summary>
    private ChartViewType _viewType;
    /// <summary>
    /// When true, bar, point, line and area series get a shorter option list; the other series
    /// types ignore it.
    /// </summary>
    private bool _reducedOptions;
    /// <summary>
    /// Gate for writing control changes back. It is false from construction until the end of the
    /// first LoadSeries and again during each later load, so programmatic updates to the controls
    /// do not feed back into the settings.
    /// </summary>
    private bool _eventsEnabled;
    /// <summary>
    /// Vertical gap between option rows, measured once by LayoutOptions and reused afterwards.
    /// </summary>
    private int? _rowSpacing;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TrackBar trackBarGapDepth;
    private System.Windows.Forms.CheckBox checkBoxSmoothedLine;
    private System.Windows.Forms.CheckBox checkBoxVaryColors;
    private System.Windows.Forms.Label labelGapDepth;
    private System.Windows.Forms.Label labelHeader;
    private System.Windows.Forms.TrackBar trackBarGapWidth;
    private System.Windows.Forms.Label labelGapWidth;
    private System.Windows.Forms.CheckBox checkBoxAutoOrigin;
    private System.Windows.Forms.Label labelOrigin;
    private System.Windows.Forms.Label labelBubbleSize;
    private System.Windows.Forms.CheckBox checkBoxNegativeVisible;
    private System.Windows.Forms.CheckBox checkBoxSizeRepresentsArea;
    private System.Windows.Forms.CheckBox checkBoxCloseContour;
    private System.Windows.Forms.CheckBox checkBoxPercent;
    private BoundedMaskedTextBox txtBubbleSize;
    private BoundedMaskedTextBox txtOrigin;
    private PercentNumericUpDown numericUpDownGapDepth;
    private PercentNumericUpDown numericUpDownGapWidth;

    private const int FirstRowTop = 27;

    private const int RowHeight = 32;

    public event EventHandler SettingsChanged
    {
        add
        {
            // If another thread replaced the delegate between the read and the exchange,
            // CompareExchange returns that newer delegate, which becomes the base of the next
            // combine attempt. The loop ends once the exchange lands on the value it read.
            EventHandler current = this._settingsChanged;
            EventHandler original;
            do
            {
                original = current;
                EventHandler combined = (EventHandler)Delegate.Combine(original, value);
                current = System.Threading.Interlocked.CompareExchange(ref this._settingsChanged, combined, original);
            }
            while (current != original);
        }
        remove
        {
            // Same compare-and-swap loop as add; removing a handler that is not present leaves the
            // delegate unchanged and ends after one pass.
            EventHandler current = this._settingsChanged;
            EventHandler original;
            do
            {
                original = current;
                EventHandler combined = (EventHandler)Delegate.Remove(original, value);
                current = System.Threading.Interlocked.CompareExchange(ref this._settingsChanged, combined, original);
            }
            while (current != original);
        }
    }

    public Series CurrentSeries
    {
        get
        {
            return this._currentSeries;
        }
        private set
        {
            // Only a different reference rebuilds the wrapper and notifies; assigning the same
            // series does nothing. RaiseSettingsChanged does not consult _eventsEnabled, so a
            // series switch made inside LoadSeries still notifies subscribers once.
            if (this._currentSeries != value)
            {
                this._currentSeries = value;
                this._settings = new SeriesSettings(this._currentSeries);
                RaiseSettingsChanged(EventArgs.Empty);
            }
        }
    }

    internal void LoadSeries(Series series, bool reducedOptions, ChartViewType viewType)
    {
        // Turned off first, so the change events raised while LoadSettings fills the controls are
        // ignored by ApplySettings and by the auto-origin handler.
        this._eventsEnabled = false;
        if (this._currentSeries != series)
        {
            this.CurrentSeries = series;
        }
        else
        {
            // Same series: the wrapper is still rebuilt from it, but no SettingsChanged is raised
            // here.
            this._settings = new SeriesSettings(series);
        }
        this._reducedOptions = reducedOptions;
        this._viewType = viewType;
        // Layout is suspended while ApplySeriesLayout hides and moves many controls, so the panel
        // lays itself out once at ResumeLayout.
        base.SuspendLayout();
        // Settings are loaded before the layout because ApplySeriesLayout reads
        // checkBoxAutoOrigin.Checked to enable or disable the origin box.
        LoadSettings();
        ApplySeriesLayout();
        base.ResumeLayout();
        this._eventsEnabled = true;
    }

    internal void ApplySeriesLayout()
    {
        // The text is reset on every call because the waterfall branch relabels this same check
        // box as the connector-lines option. Without the reset, a later non-waterfall series would
        // keep that label.
        this.checkBoxSmoothedLine.Text = GetResourceManager().GetString("checkBoxSmoothedLine");
        // Series types are tested in order and the first match wins; within a group, subtypes such
        // as HistogramBar are tested before the fallback branch. The bool array gives visibility
        // for vary colors, smoothed line, close contour and percent, in that order, and new
        // bool[4] hides all four. A type matching no branch keeps the previous layout.
        if (this.CurrentSeries is PieSeries)
        {
            this.LayoutOptions(true, new bool[4]
            {
                true,
                false,
                false,
                false
            }, false, false, false, false);
        }
        else if (this.CurrentSeries is SunburstSeries)
        {
            this.LayoutOptions(true, new bool[4], false, false, false, false);
        }
        else if (this.CurrentSeries is TreemapSeries)
        {
            this.LayoutOptions(true, new bool[4], false, false, false, false);
        }
        else if (this.CurrentSeries is YSeries)
        {
            // Waterfall shows only the second check box, relabeled. LoadSettings reads it from
            // ShowConnectorLine for this type, and ApplySettings writes it to both SmoothedLine
            // and ShowConnectorLine.
            if (this.CurrentSeries is WaterfallSeries)
            {
                this.LayoutOptions(true, new bool[4]
                {
                    false,
                    true,
                    false,
                    false
                }, false, false, true, false);
                System.Resources.ResourceManager resourceManager = GetResourceManager();
                this.checkBoxSmoothedLine.Text = resourceManager.GetString("checkBoxShowConnectorLines");
            }
            else if (this.CurrentSeries is BarSeries)
            {
                // _reducedOptions is tested before the subtype checks below, so a reduced
                // HistogramBar or FunnelSeries gets the plain vary-colors layout.
                if (this._reducedOptions)
                {
                    this.LayoutOptions(true, new bool[4]
                    {
                        true,
                        false,
                        false,
                        false
                    }, false, false, false, false);
                }
                else if (this.CurrentSeries is HistogramBar)
                {
                    this.LayoutOptions(false, new bool[4]
                    {
                        true,
                        false,
                        false,
                        false
                    }, false, false, true, false);
                }
                else if (this.CurrentSeries is FunnelSeries)
                {
                    this.LayoutOptions(false, new bool[4]
                    {
                        true,
                        false,
                        false,
                        false
                    }, false, true, true, false);
                }
                else
                {
                    // Plain bar series get the fullest layout: vary colors, origin, gap depth and
                    // gap width.
                    this.LayoutOptions(true, new bool[4]
                    {
                        true,
                        false,
                        false,
                        false
                    }, true, true, true, false);
                }
            }
            else if (this.CurrentSeries is PointSeries)
            {
                if (this._reducedOptions)
                {
                    this.LayoutOptions(true, new bool[4]
                    {
                        true,
                        false,
                        false,
                        false
                    }, false, false, false, false);
                }
                else
                {
                    this.LayoutOptions(true, new bool[4]
                    {
                        true,
                        false,
                        false,
                        false
                    }, false, true, false, false);
                }
            }
            else if (this.CurrentSeries is LineSeries)
            {
                if (this._reducedOptions)
                {
                    this.LayoutOptions(true, new bool[4]
                    {
                        true,
                        false,
                        false,
                        false
                    }, false, false, false, false);
                }
                else if (this.CurrentSeries is HistogramLine)
                {
                    this.LayoutOptions(true, new bool[4], false, false, false, false);
                }
                else
                {
                    this.LayoutOptions(true, new bool[4]
                    {
                        true,
                        true,
                        false,
                        false
                    }, false, true, false, false);
                }
            }
            else if (this.CurrentSeries is AreaSeries)
            {
                if (this._reducedOptions)
                {
                    this.LayoutOptions(true, new bool[4], false, false, false, false);
                }
                else
                {
                    this.LayoutOptions(true, new bool[4]
                    {
                        false,
                        true,
                        false,
                        false
                    }, true, true, false, false);
                }
            }
            else if (this.CurrentSeries is HighLowAreaSeries)
            {
                this.LayoutOptions(false, new bool[4]
                {
                    false,
                    true,
                    false,
                    false
                }, false, true, false, false);
            }
            else if (this.CurrentSeries is HighLowBarSeries)
            {
                this.LayoutOptions(true, new bool[4]
                {
                    true,
                    false,
                    false,
                    false
                }, false, true, true, false);
            }
            else if (this.CurrentSeries is HighLowCloseSeries || this.CurrentSeries is OpenHighLowCloseSeries)
            {
                this.LayoutOptions(false, new bool[4]
                {
                    false,
                    true,
                    false,
                    false
                }, false, false, true, false);
            }
            else if (this.CurrentSeries is CandlestickSeries)
            {
                this.LayoutOptions(false, new bool[4]
                {
                    false,
                    true,
                    false,
                    false
                }, false, true, true, false);
            }
        }
        else if (this.CurrentSeries is XYSeries)
        {
            if (this.CurrentSeries is XYLineSeries)
            {
                this.LayoutOptions(true, new bool[4]
                {
                    true,
                    true,
                    false,
                    false
                }, false, true, false, false);
            }
            else if (this.CurrentSeries is XYPointSeries)
            {
                this.LayoutOptions(true, new bool[4]
                {
                    true,
                    false,
                    false,
                    false
                }, false, true, false, false);
            }
            else if (this.CurrentSeries is XYBubbleSeries)
            {
                this.LayoutOptions(true, new bool[4]
                {
                    true,
                    false,
                    false,
                    false
                }, false, true, false, true);
            }
        }
        else if (this.CurrentSeries is XYZSeries)
        {
            if (this.CurrentSeries is XYZLineSeries)
            {
                this.LayoutOptions(true, new bool[4]
                {
                    true,
                    true,
                    false,
                    false
                }, false, false, false, false);
            }
            else if (this.CurrentSeries is XYZPointSeries)
            {
                this.LayoutOptions(true, new bool[4]
                {
                    true,
                    false,
                    false,
                    false
                }, false, false, false, false);
            }
        }
        else if (this.CurrentSeries is PolarSeries || this.CurrentSeries is RadarSeries)
        {
            if (this.CurrentSeries is PolarLineSeries || this.CurrentSeries is RadarLineSeries)
            {
                this.LayoutOptions(true, new bool[4]
                {
                    true,
                    false,
                    true,
                    false
                }, false, true, false, false);
            }
            else if (this.CurrentSeries is PolarPointSeries || this.CurrentSeries is RadarPointSeries)
            {
                this.LayoutOptions(true, new bool[4]
                {
                    true,
                    false,
                    false,
                    false
                }, false, true, false, false);
            }
            else if (this.CurrentSeries is PolarAreaSeries || this.CurrentSeries is RadarAreaSeries)
            {
                this.LayoutOptions(true, new bool[4]
                {
                    false,
                    false,
                    true,
                    false
                }, false, true, false, false);
            }
        }
        // Applied after every layout: the origin box is editable only while auto origin is off.
        this.txtOrigin.Enabled = !this.checkBoxAutoOrigin.Checked;
        // Gap depth is enabled only in a 3D view, whether or not the layout made it visible.
        this.labelGapDepth.Enabled = this.trackBarGapDepth.Enabled = this.numericUpDownGapDepth.Enabled = this._viewType == ChartViewType.View3D;
    }

    /// <summary>
    /// Shows the requested option groups and stacks them in a fixed order: check boxes, origin,
    /// bubble, gap depth, gap width; hidden groups take no space. checkBoxVisibility needs four
    /// entries when showCheckBoxes is true and is not read otherwise. With designer sizes (spacing
    /// 7, rowHeight 28), a plain bar series traces as follows: vary colors stays at 27 and top
    /// becomes 55. Auto origin goes to 55, the origin box to 83 and its label to 85. Gap depth goes
    /// to 83+22+7=112 and gap width to 112+37+7=156.
    /// </summary>
    public void LayoutOptions(bool showCheckBoxes, bool[] checkBoxVisibility, bool showOrigin, bool showGapDepth, bool showGapWidth, bool showBubble)
    {
        // All four check boxes first get the same visibility; when they are shown, the array then
        // overrides each one.
        this.SetCheckBoxesVisible(showCheckBoxes);
        // Row pitch comes from the controls' designer positions, read on the first call. With the
        // designer layout, spacing = 55 - (27 + 21) = 7 and rowHeight = 21 + 7 = 28.
        if (!this._rowSpacing.HasValue)
        {
            // Cached because this method later moves checkBoxSmoothedLine, so measuring again on a
            // later call would read its moved position instead of the designer one.
            this._rowSpacing = this.checkBoxSmoothedLine.Top - this.checkBoxVaryColors.Bottom;
        }
        int spacing = this._rowSpacing.Value;
        int rowHeight = this.checkBoxVaryColors.Height + spacing;
        // Without check boxes, the first group starts one row height down (28 with designer sizes)
        // rather than at the vary-colors row.
        int top = showCheckBoxes ? this.checkBoxVaryColors.Top : rowHeight;
        if (showCheckBoxes)
        {
            // The vary-colors box is never moved; it keeps its designer Top and only claims a row
            // when visible.
            this.checkBoxVaryColors.Visible = checkBoxVisibility[0];
            if (checkBoxVisibility[0])
            {
                top += rowHeight;
            }
            this.checkBoxSmoothedLine.Visible = checkBoxVisibility[1];
            if (checkBoxVisibility[1])
            {
                this.checkBoxSmoothedLine.Top = top;
                top += rowHeight;
            }
            this.checkBoxCloseContour.Visible = checkBoxVisibility[2];
            if (checkBoxVisibility[2])
            {
                this.checkBoxCloseContour.Top = top;
                top += rowHeight;
            }
            this.checkBoxPercent.Visible = checkBoxVisibility[3];
            if (checkBoxVisibility[3])
            {
                this.checkBoxPercent.Top = top;
                top += rowHeight;
            }
        }
        this.checkBoxAutoOrigin.Visible = this.labelOrigin.Visible = this.txtOrigin.Visible = showOrigin;
        if (showOrigin)
        {
            this.checkBoxAutoOrigin.Top = top;
            top += rowHeight;
            this.txtOrigin.Top = top;
            // Centers the label on the taller text box: with designer heights, (22 - 17) / 2 = 2
            // pixels, since integer division rounds down.
            this.labelOrigin.Top = top + (this.txtOrigin.Height - this.labelOrigin.Height) / 2;
            // Text box rows advance by the box's own height plus spacing, not by rowHeight.
            top += this.txtOrigin.Height + spacing;
        }
        this.checkBoxNegativeVisible.Visible = this.checkBoxSizeRepresentsArea.Visible = this.labelBubbleSize.Visible = this.txtBubbleSize.Visible = showBubble;
        if (showBubble)
        {
            this.checkBoxNegativeVisible.Top = top;
            top += rowHeight;
            this.checkBoxSizeRepresentsArea.Top = top;
            top += rowHeight;
            this.txtBubbleSize.Top = top;
            this.labelBubbleSize.Top = top + (this.txtBubbleSize.Height - this.labelBubbleSize.Height) / 2;
            top += this.txtBubbleSize.Height + spacing;
        }
        this.labelGapDepth.Visible = this.trackBarGapDepth.Visible = this.numericUpDownGapDepth.Visible = showGapDepth;
        if (showGapDepth)
        {
            this.labelGapDepth.Top = this.trackBarGapDepth.Top = this.numericUpDownGapDepth.Top = top;
        }
        // Gap width is the last row, so nothing advances top after it.
        top += (showGapDepth ? (this.trackBarGapDepth.Height + spacing) : 0);
        this.labelGapWidth.Visible = this.trackBarGapWidth.Visible = this.numericUpDownGapWidth.Visible = showGapWidth;
        if (showGapWidth)
        {
            this.labelGapWidth.Top = this.trackBarGapWidth.Top = this.numericUpDownGapWidth.Top = top;
        }
    }

    private void SetCheckBoxesVisible(bool visible)
    {
        this.checkBoxVaryColors.Visible = this.checkBoxSmoothedLine.Visible = this.checkBoxCloseContour.Visible = this.checkBoxPercent.Visible = visible;
    }

    public GeneralSeriesControl2()
    {
        this.InitializeComponent();
        // Kept false so that no control event reaches the still-null _settings before LoadSeries
        // has run.
        this._eventsEnabled = false;
        this.txtBubbleSize.SetFloatRange(typeof(float), 1f, true, 0f, false);
        this.txtOrigin.SetTypedRange(typeof(double), double.MaxValue, true, double.MinValue, true);
        // Replaces the designer's literal texts with the strings from the resource manager.
        this.LoadResourceStrings();
    }

    private void LoadResourceStrings()
    {
        System.Resources.ResourceManager resourceManager = GetResourceManager();
        if (resourceManager != null)
        {
            this.checkBoxAutoOrigin.Text = resourceManager.GetString("checkBoxAutoOrigin");
            this.checkBoxCloseContour.Text = resourceManager.GetString("checkBoxCloseContour");
            this.checkBoxNegativeVisible.Text = resourceManager.GetString("checkBoxNegativeVisible");
            this.checkBoxPercent.Text = resourceManager.GetString("checkBoxPercent");
            this.checkBoxSizeRepresentsArea.Text = resourceManager.GetString("checkBoxSizeRepresentsArea");
            this.checkBoxSmoothedLine.Text = resourceManager.GetString("checkBoxSmoothedLine");
            this.checkBoxVaryColors.Text = resourceManager.GetString("checkBoxVaryColors");
            this.labelBubbleSize.Text = resourceManager.GetString("labelBubbleSize");
            this.labelGapDepth.Text = resourceManager.GetString("labelGapDepth");
            this.labelGapWidth.Text = resourceManager.GetString("labelGapWidth");
            this.labelHeader.Text = resourceManager.GetString("labelHeader");
            this.labelOrigin.Text = resourceManager.GetString("labelOrigin");
        }
    }

    /// <summary>
    /// A new ResourceManager is built on every call. It looks up the fixed base name in the
    /// assembly of the runtime type, so a subclass in another assembly searches that assembly.
    /// </summary>
    private System.Resources.ResourceManager GetResourceManager()
    {
        string baseName = "FarPoint.Win.Chart.GeneralSeriesControl";
        return new System.Resources.ResourceManager(baseName, base.GetType().Assembly);
    }

    /// <summary>
    /// Runs while _eventsEnabled is false, so each assignment below raises its change event without
    /// writing back. Gaps are stored as fractions and shown as hundredths on the trackbars.
    /// </summary>
    private void LoadSettings()
    {
        this.checkBoxAutoOrigin.Checked = this._settings.AutoOrigin;
        this.checkBoxCloseContour.Checked = this._settings.CloseContour;
        this.checkBoxNegativeVisible.Checked = this._settings.NegativeVisible;
        this.checkBoxPercent.Checked = this._settings.ReservedFlag;
        this.checkBoxSizeRepresentsArea.Checked = this._settings.SizeRepresentsArea;
        // The second check box stands for ShowConnectorLine on waterfall series and for
        // SmoothedLine on all others.
        if (this.CurrentSeries is WaterfallSeries)
        {
            this.checkBoxSmoothedLine.Checked = this._settings.ShowConnectorLine;
        }
        else
        {
            this.checkBoxSmoothedLine.Checked = this._settings.SmoothedLine;
        }
        this.checkBoxVaryColors.Checked = this._settings.VaryColors;
        this.txtBubbleSize.NumericValue = this._settings.BubbleSize;
        // For example, a GapDepth of 1.5 gives 150. Convert.ToInt32 rounds to the nearest integer,
        // with halves going to even.
        int gapDepth = Convert.ToInt32(this._settings.GapDepth * 100f);
        // A value outside the trackbar range (0 to 500 as designed) would make the Value setter
        // throw. Such a value, for example a gap of 6 giving 600, leaves the trackbar and its
        // numeric box at their previous value.
        if (gapDepth >= this.trackBarGapDepth.Minimum && gapDepth <= this.trackBarGapDepth.Maximum)
        {
            // This raises trackBarGapDepth_ValueChanged, which also updates the numeric box; its
            // ApplySettings call returns early while loading.
            this.trackBarGapDepth.Value = gapDepth;
        }
        int gapWidth = Convert.ToInt32(this._settings.GapWidth * 100f);
        if (gapWidth >= this.trackBarGapWidth.Minimum && gapWidth <= this.trackBarGapWidth.Maximum)
        {
            this.trackBarGapWidth.Value = gapWidth;
        }
        this.txtOrigin.NumericValue = this._settings.Origin;
    }

    /// <summary>
    /// Shared change handler for most check boxes and for the origin text box.
    /// </summary>
    private void OnOptionChanged(object sender, EventArgs e)
    {
        if (this._eventsEnabled)
        {
            this.ApplySettings();
        }
    }

    /// <summary>
    /// Runs without checking _eventsEnabled, so each caller decides when subscribers are notified.
    /// </summary>
    private void RaiseSettingsChanged(EventArgs e)
    {
        if (this._settingsChanged != null)
        {
            this._settingsChanged(this, e);
        }
    }

    /// <summary>
    /// Copies every option from the controls into the wrapper, including options the current series
    /// does not show, then redraws and notifies.
    /// </summary>
    private void ApplySettings()
    {
        if (!this._eventsEnabled)
        {
            return;
        }
        this._settings.VaryColors = this.checkBoxVaryColors.Checked;
        this._settings.SmoothedLine = this.checkBoxSmoothedLine.Checked;
        // This one check box serves both meanings, so both properties receive its state whatever
        // the series type.
        this._settings.ShowConnectorLine = this.checkBoxSmoothedLine.Checked;
        this._settings.AutoOrigin = this.checkBoxAutoOrigin.Checked;
        this._settings.CloseContour = this.checkBoxCloseContour.Checked;
        this._settings.NegativeVisible = this.checkBoxNegativeVisible.Checked;
        this._settings.ReservedFlag = this.checkBoxPercent.Checked;
        this._settings.SizeRepresentsArea = this.checkBoxSizeRepresentsArea.Checked;
        this._settings.BubbleSize = Convert.ToSingle(this.txtBubbleSize.NumericValue);
        // Trackbar hundredths back to fractions: 150 becomes 1.5.
        this._settings.GapDepth = this.trackBarGapDepth.Value / 100f;
        this._settings.GapWidth = this.trackBarGapWidth.Value / 100f;
        this._settings.Origin = Convert.ToDouble(this.txtOrigin.NumericValue);
        this._settings.Draw();
        this.RaiseSettingsChanged(EventArgs.Empty);
    }

    private void trackBarGapDepth_ValueChanged(object sender, EventArgs e)
    {
        // The trackbar and numeric box update each other. The round trip stops because setting a
        // control to the value it already holds raises no ValueChanged. For example, 150 on the
        // trackbar shows as 1.50.
        this.numericUpDownGapDepth.Value = Convert.ToDecimal(this.trackBarGapDepth.Value / 100f);
        this.ApplySettings();
    }

    private void trackBarGapWidth_ValueChanged(object sender, EventArgs e)
    {
        this.numericUpDownGapWidth.Value = Convert.ToDecimal(this.trackBarGapWidth.Value / 100f);
        this.ApplySettings();
    }

    private void numericUpDownGapDepth_ValueChanged(object sender, EventArgs e)
    {
        // Decimal to hundredths by truncation: 1.50 becomes 150. The numeric box's designer range
        // (maximum 5, step 0.01) matches the trackbar's 0 to 500.
        this.trackBarGapDepth.Value = (int)(this.numericUpDownGapDepth.Value * 100m);
        this.ApplySettings();
    }

    private void numericUpDownGapWidth_ValueChanged(object sender, EventArgs e)
    {
        this.trackBarGapWidth.Value = (int)(this.numericUpDownGapWidth.Value * 100m);
        this.ApplySettings();
    }

    private void checkBoxAutoOrigin_CheckedChanged(object sender, EventArgs e)
    {
        // Returns before touching txtOrigin during loading; ApplySeriesLayout sets its enabled
        // state at that point instead.
        if (!this._eventsEnabled)
        {
            return;
        }
        this.txtOrigin.Enabled = !this.checkBoxAutoOrigin.Checked;
        this.ApplySettings();
    }

    private void txtBubbleSize_StoredTextChanged(object sender, EventArgs e)
    {
        // Gated inside ApplySettings, so edits made before or during loading are ignored.
        this.ApplySettings();
    }

    protected override void Dispose(bool disposing)
    {
        // Designer components are disposed only on explicit disposal; base.Dispose also disposes
        // the child controls.
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The designer positions set here are the baseline that LayoutOptions measures its row spacing
    /// from. Every option control's change event is wired to a handler that leads to ApplySettings.
    /// In the numeric boxes' decimal constants, the last element 131072 encodes a scale of 2, so
    /// 150 becomes 1.50 and the step is 0.01.
    /// </summary>
    private void InitializeComponent()
    {
        this.trackBarGapDepth = new System.Windows.Forms.TrackBar();
        this.checkBoxSmoothedLine = new System.Windows.Forms.CheckBox();
        this.checkBoxVaryColors = new System.Windows.Forms.CheckBox();
        this.labelGapDepth = new System.Windows.Forms.Label();
        this.labelHeader = new System.Windows.Forms.Label();
        this.trackBarGapWidth = new System.Windows.Forms.TrackBar();
        this.labelGapWidth = new System.Windows.Forms.Label();
        this.checkBoxAutoOrigin = new System.Windows.Forms.CheckBox();
        this.labelOrigin = new System.Windows.Forms.Label();
        this.labelBubbleSize = new System.Windows.Forms.Label();
        this.checkBoxNegativeVisible = new System.Windows.Forms.CheckBox();
        this.checkBoxSizeRepresentsArea = new System.Windows.Forms.CheckBox();
        this.checkBoxCloseContour = new System.Windows.Forms.CheckBox();
        this.checkBoxPercent = new System.Windows.Forms.CheckBox();
        this.numericUpDownGapWidth = new PercentNumericUpDown();
        this.numericUpDownGapDepth = new PercentNumericUpDown();
        this.txtOrigin = new BoundedMaskedTextBox();
        this.txtBubbleSize = new BoundedMaskedTextBox();
        ((System.ComponentModel.ISupportInitialize)(this.trackBarGapDepth)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.trackBarGapWidth)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGapWidth)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGapDepth)).BeginInit();
        base.SuspendLayout();
        this.trackBarGapDepth.AutoSize = false;
        this.trackBarGapDepth.Location = new System.Drawing.Point(108, 144);
        this.trackBarGapDepth.Margin = new Padding(4, 4, 4, 4);
        this.trackBarGapDepth.Maximum = 500;
        this.trackBarGapDepth.Name = "trackBarGapDepth";
        this.trackBarGapDepth.Size = new System.Drawing.Size(107, 37);
        this.trackBarGapDepth.TabIndex = 13;
        this.trackBarGapDepth.TickStyle = TickStyle.None;
        this.trackBarGapDepth.Value = 150;
        this.trackBarGapDepth.ValueChanged += new EventHandler(this.trackBarGapDepth_ValueChanged);
        this.checkBoxSmoothedLine.AutoSize = true;
        this.checkBoxSmoothedLine.Location = new System.Drawing.Point(5, 55);
        this.checkBoxSmoothedLine.Margin = new Padding(4, 4, 4, 4);
        this.checkBoxSmoothedLine.Name = "checkBoxSmoothedLine";
        this.checkBoxSmoothedLine.Size = new System.Drawing.Size(125, 21);
        this.checkBoxSmoothedLine.TabIndex = 1;
        this.checkBoxSmoothedLine.Text = "&Smoothed Line";
        this.checkBoxSmoothedLine.UseVisualStyleBackColor = true;
        this.checkBoxSmoothedLine.CheckedChanged += new EventHandler(this.OnOptionChanged);
        this.checkBoxVaryColors.AutoSize = true;
        this.checkBoxVaryColors.Location = new System.Drawing.Point(5, FirstRowTop);
        this.checkBoxVaryColors.Margin = new Padding(4, 4, 4, 4);
        this.checkBoxVaryColors.Name = "checkBoxVaryColors";
        this.checkBoxVaryColors.Size = new System.Drawing.Size(158, 21);
        this.checkBoxVaryColors.TabIndex = 0;
        this.checkBoxVaryColors.Text = "&Vary Colors by Point";
        this.checkBoxVaryColors.UseVisualStyleBackColor = true;
        this.checkBoxVaryColors.CheckedChanged += new EventHandler(this.OnOptionChanged);
        this.labelGapDepth.AutoSize = true;
        this.labelGapDepth.Location = new System.Drawing.Point(4, 145);
        this.labelGapDepth.Margin = new Padding(4, 0, 4, 0);
        this.labelGapDepth.Name = "labelGapDepth";
        this.labelGapDepth.Size = new System.Drawing.Size(81, 17);
        this.labelGapDepth.TabIndex = 12;
        this.labelGapDepth.Text = "Gap &Depth:";
        this.labelHeader.AutoSize = true;
        this.labelHeader.Font = new System.Drawing.Font("Tahoma", 11.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.labelHeader.Location = new System.Drawing.Point(3, 1);
        this.labelHeader.Margin = new Padding(4, 0, 4, 0);
        this.labelHeader.Name = "labelHeader";
        this.labelHeader.Size = new System.Drawing.Size(83, 23);
        this.labelHeader.TabIndex = 100;
        this.labelHeader.Text = "General";
        this.trackBarGapWidth.AutoSize = false;
        this.trackBarGapWidth.Location = new System.Drawing.Point(108, 188);
        this.trackBarGapWidth.Margin = new Padding(4, 4, 4, 4);
        this.trackBarGapWidth.Maximum = 500;
        this.trackBarGapWidth.Name = "trackBarGapWidth";
        this.trackBarGapWidth.Size = new System.Drawing.Size(107, 37);
        this.trackBarGapWidth.TabIndex = 16;
        this.trackBarGapWidth.TickStyle = TickStyle.None;
        this.trackBarGapWidth.Value = 150;
        this.trackBarGapWidth.ValueChanged += new EventHandler(this.trackBarGapWidth_ValueChanged);
        this.labelGapWidth.AutoSize = true;
        this.labelGapWidth.Location = new System.Drawing.Point(4, 189);
        this.labelGapWidth.Margin = new Padding(4, 0, 4, 0);
        this.labelGapWidth.Name = "labelGapWidth";
        this.labelGapWidth.Size = new System.Drawing.Size(79, 17);
        this.labelGapWidth.TabIndex = 15;
        this.labelGapWidth.Text = "Gap &Width:";
        this.checkBoxAutoOrigin.AutoSize = true;
        this.checkBoxAutoOrigin.Location = new System.Drawing.Point(5, 233);
        this.checkBoxAutoOrigin.Margin = new Padding(4, 4, 4, 4);
        this.checkBoxAutoOrigin.Name = "checkBoxAutoOrigin";
        this.checkBoxAutoOrigin.Size = new System.Drawing.Size(101, 21);
        this.checkBoxAutoOrigin.TabIndex = 4;
        this.checkBoxAutoOrigin.Text = "A&uto Origin";
        this.checkBoxAutoOrigin.UseVisualStyleBackColor = true;
        this.checkBoxAutoOrigin.CheckedChanged += new EventHandler(this.checkBoxAutoOrigin_CheckedChanged);
        this.labelOrigin.AutoSize = true;
        this.labelOrigin.Location = new System.Drawing.Point(28, 263);
        this.labelOrigin.Margin = new Padding(4, 0, 4, 0);
        this.labelOrigin.Name = "labelOrigin";
        this.labelOrigin.Size = new System.Drawing.Size(50, 17);
        this.labelOrigin.TabIndex = 5;
        this.labelOrigin.Text = "&Origin:";
        this.labelBubbleSize.AutoSize = true;
        this.labelBubbleSize.Location = new System.Drawing.Point(4, 357);
        this.labelBubbleSize.Margin = new Padding(4, 0, 4, 0);
        this.labelBubbleSize.Name = "labelBubbleSize";
        this.labelBubbleSize.Size = new System.Drawing.Size(87, 17);
        this.labelBubbleSize.TabIndex = 9;
        this.labelBubbleSize.Text = "&Bubble Size:";
        this.checkBoxNegativeVisible.AutoSize = true;
        this.checkBoxNegativeVisible.Location = new System.Drawing.Point(5, 293);
        this.checkBoxNegativeVisible.Margin = new Padding(4, 4, 4, 4);
        this.checkBoxNegativeVisible.Name = "checkBoxNegativeVisible";
        this.checkBoxNegativeVisible.Size = new System.Drawing.Size(131, 21);
        this.checkBoxNegativeVisible.TabIndex = 7;
        this.checkBoxNegativeVisible.Text = "&Negative Visible";
        this.checkBoxNegativeVisible.UseVisualStyleBackColor = true;
        this.checkBoxNegativeVisible.CheckedChanged += new EventHandler(this.OnOptionChanged);
        this.checkBoxSizeRepresentsArea.AutoSize = true;
        this.checkBoxSizeRepresentsArea.Location = new System.Drawing.Point(5, 324);
        this.checkBoxSizeRepresentsArea.Margin = new Padding(4, 4, 4, 4);
        this.checkBoxSizeRepresentsArea.Name = "checkBoxSizeRepresentsArea";
        this.checkBoxSizeRepresentsArea.Size = new System.Drawing.Size(168, 21);
        this.checkBoxSizeRepresentsArea.TabIndex = 8;
        this.checkBoxSizeRepresentsArea.Text = "Size Represents &Area";
        this.checkBoxSizeRepresentsArea.UseVisualStyleBackColor = true;
        this.checkBoxSizeRepresentsArea.CheckedChanged += new EventHandler(this.OnOptionChanged);
        this.checkBoxCloseContour.AutoSize = true;
        this.checkBoxCloseContour.Location = new System.Drawing.Point(5, 84);
        this.checkBoxCloseContour.Margin = new Padding(4, 4, 4, 4);
        this.checkBoxCloseContour.Name = "checkBoxCloseContour";
        this.checkBoxCloseContour.Size = new System.Drawing.Size(119, 21);
        this.checkBoxCloseContour.TabIndex = 2;
        this.checkBoxCloseContour.Text = "Close &Contour";
        this.checkBoxCloseContour.UseVisualStyleBackColor = true;
        this.checkBoxCloseContour.CheckedChanged += new EventHandler(this.OnOptionChanged);
        this.checkBoxPercent.AutoSize = true;
        this.checkBoxPercent.Location = new System.Drawing.Point(5, 112);
        this.checkBoxPercent.Margin = new Padding(4, 4, 4, 4);
        this.checkBoxPercent.Name = "checkBoxPercent";
        this.checkBoxPercent.Size = new System.Drawing.Size(79, 21);
        this.checkBoxPercent.TabIndex = 3;
        this.checkBoxPercent.Text = "&Percent";
        this.checkBoxPercent.UseVisualStyleBackColor = true;
        this.checkBoxPercent.CheckedChanged += new EventHandler(this.OnOptionChanged);
        this.numericUpDownGapWidth.DecimalPlaces = 2;
        this.numericUpDownGapWidth.Increment = new decimal(new int[]
        {
            1,
            0,
            0,
            131072
        });
        this.numericUpDownGapWidth.Location = new System.Drawing.Point(236, 187);
        this.numericUpDownGapWidth.Margin = new Padding(4);
        this.numericUpDownGapWidth.Maximum = new decimal(new int[]
        {
            5,
            0,
            0,
            0
        });
        this.numericUpDownGapWidth.Name = "fpNumericUpDownGapWidth";
        this.numericUpDownGapWidth.Size = new System.Drawing.Size(77, 22);
        this.numericUpDownGapWidth.TabIndex = 17;
        this.numericUpDownGapWidth.ShowPercent = false;
        this.numericUpDownGapWidth.Value = new decimal(new int[]
        {
            150,
            0,
            0,
            131072
        });
        this.numericUpDownGapWidth.ValueChanged += new EventHandler(this.numericUpDownGapWidth_ValueChanged);
        this.numericUpDownGapDepth.DecimalPlaces = 2;
        this.numericUpDownGapDepth.Increment = new decimal(new int[]
        {
            1,
            0,
            0,
            131072
        });
        this.numericUpDownGapDepth.Location = new System.Drawing.Point(236, 143);
        this.numericUpDownGapDepth.Margin = new Padding(4);
        this.numericUpDownGapDepth.Maximum = new decimal(new int[]
        {
            5,
            0,
            0,
            0
        });
        this.numericUpDownGapDepth.Name = "fpNumericUpDownGapDepth";
        this.numericUpDownGapDepth.Size = new System.Drawing.Size(77, 22);
        this.numericUpDownGapDepth.TabIndex = 14;
        this.numericUpDownGapDepth.ShowPercent = false;
        this.numericUpDownGapDepth.Value = new decimal(new int[]
        {
            150,
            0,
            0,
            131072
        });
        this.numericUpDownGapDepth.ValueChanged += new EventHandler(this.numericUpDownGapDepth_ValueChanged);
        this.txtOrigin.StoredText = null;
        this.txtOrigin.Location = new System.Drawing.Point(108, 260);
        this.txtOrigin.Margin = new Padding(4);
        this.txtOrigin.Name = "txtOrigin";
        this.txtOrigin.Size = new System.Drawing.Size(68, 22);
        this.txtOrigin.TabIndex = 6;
        this.txtOrigin.ValidatingType = typeof(double);
        this.txtOrigin.StoredTextChanged += new EventHandler(this.OnOptionChanged);
        this.txtBubbleSize.StoredText = null;
        this.txtBubbleSize.Location = new System.Drawing.Point(120, 353);
        this.txtBubbleSize.Margin = new Padding(4);
        this.txtBubbleSize.Name = "txtBubbleSize";
        this.txtBubbleSize.Size = new System.Drawing.Size(132, 22);
        this.txtBubbleSize.TabIndex = 10;
        this.txtBubbleSize.ValidatingType = typeof(double);
        this.txtBubbleSize.StoredTextChanged += new EventHandler(this.txtBubbleSize_StoredTextChanged);
        base.AutoScaleDimensions = new System.Drawing.SizeF(8f, 16f);
        base.AutoScaleMode = AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.White;
        base.Controls.Add(this.numericUpDownGapWidth);
        base.Controls.Add(this.numericUpDownGapDepth);
        base.Controls.Add(this.txtOrigin);
        base.Controls.Add(this.txtBubbleSize);
        base.Controls.Add(this.labelBubbleSize);
        base.Controls.Add(this.labelOrigin);
        base.Controls.Add(this.trackBarGapWidth);
        base.Controls.Add(this.checkBoxSizeRepresentsArea);
        base.Controls.Add(this.checkBoxNegativeVisible);
        base.Controls.Add(this.checkBoxAutoOrigin);
        base.Controls.Add(this.labelGapWidth);
        base.Controls.Add(this.trackBarGapDepth);
        base.Controls.Add(this.labelGapDepth);
        base.Controls.Add(this.checkBoxVaryColors);
        base.Controls.Add(this.checkBoxSmoothedLine);
        base.Controls.Add(this.checkBoxCloseContour);
        base.Controls.Add(this.checkBoxPercent);
        base.Controls.Add(this.labelHeader);
        base.Margin = new Padding(4, 4, 4, 4);
        base.Name = "GeneralSeriesControl";
        base.Size = new System.Drawing.Size(336, 709);
        ((System.ComponentModel.ISupportInitialize)(this.trackBarGapDepth)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.trackBarGapWidth)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGapWidth)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGapDepth)).EndInit();
        base.ResumeLayout(false);
        base.PerformLayout();
    }
}
