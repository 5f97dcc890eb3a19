/*
 * Shows a modeless dialog that previews a forecast built from a worksheet timeline range and a
 * value range. When the user clicks Create, it runs a CreateForecastSheetCommand through the
 * workbook's undo manager. The constructor builds the controls, splits the starting selection into
 * two ranges and calls AddInvalidationFlag. That method is the shared refresh path: it can rebuild
 * the IEtsModel (trimming ranges, detecting headers, evaluating the step and seasonality formulas,
 * setting the start and end limits), and it then refills a private preview sheet and chart through
 * CreateForecastSheetCommand.FillForecast. Every input control's event ends in AddInvalidationFlag
 * with a different set of flags. m_invalidateFlags records which inputs are unusable and blocks
 * Create while it is non-zero, and m_bClickButtonDate suppresses handler re-entry while code
 * itself writes to controls.
 */
using GrapeCity.CalcEngine;
using GrapeCity.CalcEngine.Forecast;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Win.Chart;
using FarPoint.Win.Chart.Design;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using CellRange = FarPoint.Win.Spread.Model.CellRange;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using Label = System.Windows.Forms.Label;
using Reference = GrapeCity.Spreadsheet.Reference;
using Worksheet = GrapeCity.Spreadsheet.Worksheet;

/// <summary>
/// Relies on ModelessFormBase for the source spread wrapper (this.spread), the GetFormula helper
/// and the ShouldRestoreStartSheet hook; the preview spread m_previewSpread is a separate control
/// that this dialog owns.
/// </summary>
internal class ForecastDialog : ModelessFormBase
{
    #region constants
    /// <summary>
    /// Precision used when typed up-down text is compared with limits and when DecimalPlaces is
    /// derived, so 10.0000001 and 10 compare equal after rounding to six digits.
    /// </summary>
    const int RoundingDigits = 6;
    /// <summary>
    /// Appended as the last argument of the FORECAST.ETS.STAT formula in AddInvalidationFlag; the
    /// number that formula returns is kept as the timeline step and becomes the up-down increment
    /// for numeric timelines.
    /// </summary>
    const int ForecastStatisticType = 8;

    const int OPTYPE_CREATE = 0;
    const int OPTYPE_CHART_SERIES = 1;
    const int OPTYPE_SPARKLINE = 2;
    const int OPTYPE_PREVIEW = 3;
    const int OPTYPE_OPTION = 4;

    /// <summary>
    /// Starting capacity requested from StringBuilderCache for the two formula strings; it is only
    /// a size hint, and longer formulas still build correctly.
    /// </summary>
    const int InitialFormulaStringBuilderCapacity = 64;

    /// <summary>
    /// Number of timeline steps past the last data point that the forecast end may reach, and the
    /// spare rows added to the preview sheet: 20 data rows give max(20, 20) + 50 + 1 = 71 sheet
    /// rows.
    /// </summary>
    const int ExtendedRowCountFromDataRow = 50;

    /// <summary>
    /// Prefixes of the two worksheet formulas built in AddInvalidationFlag; the value range,
    /// timeline range, the extra argument and the closing parenthesis are appended there.
    /// </summary>
    const string FormulaFormat = "FORECAST.ETS.SEASONALITY(";
    const string StattFormat   = "FORECAST.ETS.STAT(";

    /// <summary>
    /// Bits of m_invalidateFlags: Model marks an unusable timeline range text, View an unusable
    /// value range text, and Chart an error shown by ShowMessageLbl with isError; btnCreate_Click
    /// only creates when all three are clear.
    /// </summary>
    const int InvalidateFlag_Model = 1;
    const int InvalidateFlag_View = 2;
    const int InvalidateFlag_Chart = 4;
    #endregion

    #region fields
    /// <summary>
    /// Chart type of the preview: true for the line chart, false for the column chart; read and
    /// written through P_AreaChartRequested.
    /// </summary>
    bool m_bHasChart;
    bool m_isCollapsed;
    /// <summary>
    /// Re-entrancy guard: while true, the date, up-down and formula handlers return at once, so
    /// values the code writes into controls do not start another refresh.
    /// </summary>
    bool m_bClickButtonDate;
    /// <summary>
    /// True when the next model rebuild must fully lay out the start and end controls; set for a
    /// new timeline range and cleared after the first successful rebuild.
    /// </summary>
    bool m_bAutoSeason;
    /// <summary>
    /// Set when the preview chart was regenerated with only one series, which removes its label
    /// areas; a later regeneration with more series reapplies series styles and clears it.
    /// </summary>
    bool m_bDbgLg_ChartCreateFailed;
    /// <summary>
    /// Edge size in pixels of the options expand/collapse triangle, 8 at 96 DPI and rescaled in
    /// ScaleControl.
    /// </summary>
    float m_scaledMargin;
    /// <summary>
    /// Timeline and value ranges as last accepted from the range boxes or the initial selection; a
    /// default WorksheetReference marks a range that failed to parse.
    /// </summary>
    WorksheetReference _timelineRef;
    WorksheetReference _valueRef;
    /// <summary>
    /// End timeline index minus one from the last refresh, so a later end change can refill only
    /// from the old end forward.
    /// </summary>
    int m_lastEndIndex;
    int m_invalidateFlags;
    /// <summary>
    /// Header strings taken from the first cell of the timeline and value ranges, or null when the
    /// timeline's first cell is not a string; btnCreate_Click uses them to choose the start row.
    /// </summary>
    string m_timelineHeader;
    string m_valueHeader;
    Form m_calendarForm;
    /// <summary>
    /// Date window of the end picker, from the last data date to ExtendedRowCountFromDataRow steps
    /// past it.
    /// </summary>
    DateTime m_editableMinValue;
    DateTime m_editableMaxValue;
    /// <summary>
    /// Currently chosen forecast end date; written by the calendar, the end text box and
    /// SetupDateLimits.
    /// </summary>
    DateTime m_timelineMax;
    /// <summary>
    /// Date window of the start picker, from the first to the last data date.
    /// </summary>
    DateTime m_actualMinValue;
    DateTime m_actualMaxValue;
    /// <summary>
    /// Currently chosen forecast start date, read by GetValues for date timelines.
    /// </summary>
    DateTime m_timelineMin;
    /// <summary>
    /// Bounds used for the preview chart, captured from pnlPreview before the preview spread is
    /// docked into it.
    /// </summary>
    Rectangle m_expandedPreviewRect;
    /// <summary>
    /// Model built from the two ranges on the last successful rebuild; view-only refreshes and
    /// Create reuse it.
    /// </summary>
    IEtsModel m_etsModel;
    /// <summary>
    /// Number formats of the first timeline and value cells; GetValues reads the timeline one to
    /// decide between date, time and number handling.
    /// </summary>
    GrapeCity.Spreadsheet.NumberFormat m_timeNumberFormat;
    GrapeCity.Spreadsheet.NumberFormat m_valueNumberFormat;
    FarPoint.MultilingualResourcesManager m_resManager;
    LockedSpread m_previewSpread;
    IContainer components;
    private Panel pnlCollapsed;
    private Label lbForecastStart;
    private CheckBox chkConfidenceInterval;
    private CheckBox chkIncludeStatistic;
    private NumericUpDown updownSeasonalManual;
    private RadioButton rdoSeasonalManual;
    private RadioButton rdoSeasonalAuto;
    private Label lbSeasonality;
    private SuffixNumericUpDown updownConfidence;
    private Label lbAggregateDup;
    private Label lbFillMissingPoint;
    private Label lbValueRange;
    private Label lbTimelineRange;
    private Button btnCreate;
    private Button btnCancel;
    private Panel pnlTop;
    private Panel pnlPreview;
    private Label lbDesciption;
    private Button btnLineChart;
    private Button btnColumnChart;
    private Label lbForecastEnd;
    private Panel pnlButtons;
    private ComboBox cboAggregateDup;
    private ComboBox cboFillMissingPoint;
    private ModelessTextBox mdtValueRange;
    private ModelessTextBox mdtTimelineRange;
    private NumericUpDown updownForecastStart;
    private NumericUpDown updownForecastEnd;
    private Label lbForecastError;
    private ToolTip toolTip;
    private FocusableLabel lbOption;
    private Control collapsedIcon;
    private ComboBox cboForecastStart;
    private Label lbDayStart;
    private ComboBox cboForecastEnd;
    private Label lbDayEnd;
    private Panel pnlDateStart;
    private TextBox txtDateStart;
    private Control btnDateStart;
    private Panel pnlDateEnd;
    private TextBox txtDateEnd;
    private Control btnDateEnd;
    #endregion

    #region properties
    /// <summary>
    /// Returns true unless the dialog closed with OK, so the base class restores the starting sheet
    /// on Cancel or Ignore but not after a forecast sheet was created.
    /// </summary>
    private protected override bool ShouldRestoreStartSheet
    {
        get
        {
            return (this.DialogResult != DialogResult.OK);
        }
    }

    /// <summary>
    /// Confidence level as a fraction, or NaN when the interval is unchecked: 95.00% becomes 0.95.
    /// AddInvalidationFlag treats NaN or infinity as no confidence bounds.
    /// </summary>
    double P_Level
    {
        get
        {
            if (!this.chkConfidenceInterval.Checked)
                return double.NaN;
            return Convert.ToDouble(this.updownConfidence.Value / 100.0M);
        }
    }

    /// <summary>
    /// In auto mode this returns 1, while the detected season is kept separately in the manual box.
    /// In manual mode it prefers Tag, the last value ValueUpDowns_TextChanged accepted, over Value,
    /// and rounds half away from zero: 12.5 gives 13.
    /// </summary>
    int P_Season
    {
        get
        {
            if (this.rdoSeasonalAuto.Checked)
                return 1;
            decimal dTemp = (decimal)(this.updownSeasonalManual.Tag ?? this.updownSeasonalManual.Value);
            return (int)decimal.Round(dTemp, 0, MidpointRounding.AwayFromZero); //round again for unexpected input
        }
    }

    /// <summary>
    /// Index into the list filled by ApplyLocalizedTexts: 0 for zeros, 1 for interpolation;
    /// InitializeSpread selects 1 by default.
    /// </summary>
    int P_FillMissing => this.cboFillMissingPoint.SelectedIndex;

    /// <summary>
    /// Shifted by one to match GetDuplAggFunctionByOption: index 0 (Average) gives 1 and falls to
    /// the default branch, and index 6 (Sum) gives 7 and returns Sum.
    /// </summary>
    int P_Dup => this.cboAggregateDup.SelectedIndex + 1;

    bool P_IncludeStat => this.chkIncludeStatistic.Checked;

    /// <summary>
    /// True means the line chart. The setter removes the existing preview chart so the next refresh
    /// creates one of the new type, and highlights the matching button.
    /// </summary>
    bool P_AreaChartRequested
    {
        get
        {
            return this.m_bHasChart;
        }
        set
        {
            if (this.m_bHasChart != value)
            {
                this.m_bHasChart = value;

                var col = this.m_previewSpread.ActiveSheet.Charts;
                if (col.Count != 0)
                    col.RemoveAt(0);

                if (value)
                {
                    this.btnLineChart.BackColor = Color.FromArgb(157, 216, 255);
                    this.btnColumnChart.BackColor = Color.White;
                }
                else
                {
                    this.btnColumnChart.BackColor = Color.FromArgb(157, 216, 255);
                    this.btnLineChart.BackColor = Color.White;
                }

                // Skipped while a message covers the preview; otherwise it refreshes the chart and
                // clears the preview block only when switching to the column chart (clearPreview =
                // !value).
                if (!this.lbForecastError.Visible)
                    this.AddInvalidationFlag(false, false, false, true, !value, false, false, false);
            }
        }
    }

    /// <summary>
    /// m_isCollapsed true hides pnlCollapsed, the options panel; the icon is repainted so it draws
    /// the matching triangle.
    /// </summary>
    bool P_IsCollapsed
    {
        get
        {
            return this.m_isCollapsed;
        }
        set
        {
            this.m_isCollapsed = value;
            this.pnlCollapsed.Visible = !value;
            this.collapsedIcon.Invalidate();

            //when expanding form, height may exceed maximum value
            this.AutoScroll = this.Height >= Screen.FromControl(this).WorkingArea.Height;
        }
    }
    #endregion

    #region ctor
    /// <summary>
    /// The resource manager must exist before InitializeComponent, because ApplyLocalizedTexts and
    /// the first refresh read messages from it. HookEvents runs last, so values set during
    /// initialisation do not reach the handlers it attaches.
    /// </summary>
    public ForecastDialog(RalraNo spread, Reference[] selection)
        : base(spread)
    {
        this.m_bAutoSeason = true;
        this.m_bClickButtonDate = false;
        // Starts with the line chart and the options panel collapsed.
        this.m_bHasChart = this.m_isCollapsed = true;
        this.m_scaledMargin = 8;

        this.m_resManager = new FarPoint.MultilingualResourcesManager(typeof(ForecastDialog));
        this.InitializeComponent(spread.ActiveSheet.Worksheet, selection);

        // Set after InitializeComponent, so the confidence box shows values such as 95.00 % with
        // two decimals.
        this.updownConfidence.Suffix = "%";
        this.updownConfidence.CurrencyFormat = true;
        this.updownConfidence.DecimalPlaces = 2;

        this.HookEvents();
    }
    #endregion

    #region overrides
    /// <summary>
    /// Limits height to the screen working area once the real size is known. If the dialog reaches
    /// that height, AutoScroll lets it scroll instead of clipping the options.
    /// </summary>
    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);

        //achive 2 goals: 1.fit display area (wide screen) 2.spread no AutoSize problem (small screen)
        int screenHeight = Screen.FromControl(this).WorkingArea.Height;
        this.MaximumSize = new Size(this.Width, screenHeight);

        //when dialog is too high, VerticalScroll will be Visible
        this.AutoScroll = (this.Height >= screenHeight);
    }
    #endregion

    #region private methods

    #region common
    /// <summary>
    /// Builds the borderless, auto-sized popup that hosts a single-date MonthCalendar. The end
    /// picker is bounded by the editable window and the start picker by the actual data window;
    /// each opens on the current choice and reports the picked date to its own handler.
    /// </summary>
    Form CreateCalendarForm(bool isEndDate)
    {
        #region form
        Form form = new Form();

        form.FormBorderStyle = FormBorderStyle.None;
        form.MaximizeBox = false;
        form.MinimizeBox = false;
        form.ControlBox = false;
        form.AutoScaleMode = AutoScaleMode.None;
        form.StartPosition = FormStartPosition.Manual;
        form.ShowInTaskbar = false;

        form.AutoSize = true;
        form.AutoSizeMode = AutoSizeMode.GrowAndShrink;

        form.Font = this.Font;
        #endregion

        #region MonthCalendar
        MonthCalendar clendar = new MonthCalendar();

        clendar.Margin = new Padding(0);
        clendar.MaxSelectionCount = 1;
        clendar.ShowTodayCircle = false;
        clendar.ShowToday = false;

        form.Controls.Add(clendar);
        #endregion

        #region values
        if (isEndDate)
        {
            clendar.MinDate = this.m_editableMinValue;
            clendar.MaxDate = this.m_editableMaxValue;
            clendar.SelectionStart = this.m_timelineMax;

            clendar.DateSelected += new DateRangeEventHandler(OnDateEnd_Selected);
        }
        else
        {
            clendar.MinDate = this.m_actualMinValue;
            clendar.MaxDate = this.m_actualMaxValue;
            clendar.SelectionStart = this.m_timelineMin;

            clendar.DateSelected += new DateRangeEventHandler(OnDateStart_Selected);
        }
        #endregion

        return form;
    }

    /// <summary>
    /// Stores the picked end date and closes the popup. The text box is written under the guard so
    /// TxtDateEnd_TextChanged ignores it, then ForecastEnd_Changed is called directly, so one pick
    /// triggers exactly one refresh.
    /// </summary>
    void OnDateEnd_Selected(object sender, DateRangeEventArgs e)
    {
        DateTime assignValue = e.Start;
        this.m_timelineMax = assignValue;
        this.m_calendarForm.Close();

        this.m_bClickButtonDate = true;
        this.txtDateEnd.Text = assignValue.ToShortDateString();
        this.m_bClickButtonDate = false;

        ForecastEnd_Changed(sender, e);
    }

    /// <summary>
    /// Same flow as the end date, but it calls updown_ValueChanged with txtDateStart as sender, so
    /// the change is treated as a start change and the preview is cleared and refilled.
    /// </summary>
    void OnDateStart_Selected(object sender, DateRangeEventArgs e)
    {
        DateTime assignValue = e.Start;
        this.m_timelineMin = assignValue;
        this.m_calendarForm.Close();

        this.m_bClickButtonDate = true;
        this.txtDateStart.Text = assignValue.ToShortDateString();
        this.m_bClickButtonDate = false;

        updown_ValueChanged(this.txtDateStart, e);
    }

    /// <summary>
    /// Several controls share handlers. Typed text on the up-downs goes through
    /// ValueUpDowns_TextChanged, which validates before refreshing, while ValueChanged on the
    /// forecast start/end up-downs only adjusts DecimalPlaces. Seasonal and confidence changes
    /// refresh through updown_ValueChanged.
    /// </summary>
    void HookEvents()
    {
        this.updownConfidence.ValueChanged += new EventHandler(this.updown_ValueChanged);
        this.updownSeasonalManual.ValueChanged += new EventHandler(this.updown_ValueChanged);
        this.updownSeasonalManual.TextChanged += new EventHandler(this.ValueUpDowns_TextChanged);
        this.updownSeasonalManual.LostFocus += new EventHandler(this.ValueUpDowns_LostFocus);

        this.mdtTimelineRange.TextBox.FormulaChanged += new EventHandler(this.ModelessTextBox_FormulaChanged);
        this.mdtValueRange.TextBox.FormulaChanged += new EventHandler(this.ModelessTextBox_FormulaChanged);

        this.cboAggregateDup.SelectedIndexChanged += new EventHandler(this.ComboBox_SelectedIndexChanged);
        this.cboFillMissingPoint.SelectedIndexChanged += new EventHandler(this.ComboBox_SelectedIndexChanged);

        this.updownForecastStart.TextChanged += new EventHandler(this.ValueUpDowns_TextChanged);
        this.updownForecastEnd.TextChanged += new EventHandler(this.ValueUpDowns_TextChanged);

        this.updownForecastEnd.LostFocus += new EventHandler(this.ValueUpDowns_LostFocus);

        this.updownForecastStart.ValueChanged += new EventHandler(this.nudDecimalPlace_ValueChanged);
        this.updownForecastEnd.ValueChanged += new EventHandler(this.nudDecimalPlace_ValueChanged);

        this.updownForecastStart.LostFocus += new EventHandler(this.ValueUpDowns_LostFocus);

        this.cboForecastStart.TextChanged += new EventHandler(this.updown_ValueChanged);
        this.cboForecastEnd.TextChanged += new EventHandler(this.ForecastEnd_Changed);

        this.btnDateEnd.Click += BtnDateEnd_Click;
        this.btnDateStart.Click += BtnDateStart_Click;

        this.txtDateStart.TextChanged += TxtDateStart_TextChanged;
        this.txtDateEnd.TextChanged += TxtDateEnd_TextChanged;
    }

    /// <summary>
    /// Alt+F or Alt+G, with or without Shift, focuses and drops down the fill-missing or
    /// duplicate-aggregation combo box, handling keys that these combos do not receive as label
    /// mnemonics.
    /// </summary>
    protected override bool ProcessDialogKey(Keys keyData)
    {
        if ((keyData & Keys.Alt) == Keys.Alt)
        {
            Keys key = keyData & (~Keys.Alt);
            if (key == Keys.F || key == (Keys.F | Keys.Shift))
            {
                this.cboFillMissingPoint.Focus();
                this.cboFillMissingPoint.DroppedDown = true;
                return true;
            }
            else if (key == Keys.G || key == (Keys.G | Keys.Shift))
            {
                this.cboAggregateDup.Focus();
                this.cboAggregateDup.DroppedDown = true;
                return true;
            }
        }
        return base.ProcessDialogKey(keyData);
    }

    /// <summary>
    /// Tag holds the last value ValueUpDowns_TextChanged accepted. Between BeginInit and EndInit
    /// the Value setter skips its range check, so Minimum - 1 can be written first; this makes the
    /// final write of Tag a real change, and the text is redrawn with the current DecimalPlaces
    /// when focus leaves.
    /// </summary>
    void ValueUpDowns_LostFocus(object sender, EventArgs e)
    {
        NumericUpDown updown = (NumericUpDown)sender;
        object tag = updown.Tag;

        if (tag != null) //refresh DecimalPlaces
        {
            updown.BeginInit();
            {
                updown.Value = updown.Minimum - 1M;
                updown.Value = (decimal)tag;
            }
            updown.EndInit();
        }
    }

    /// <summary>
    /// Runs on each keystroke. With Minimum 10, Maximum 60 and Tag 30: typing 3 is rejected (below
    /// range), 35 is accepted, and 30 is rejected because it equals Tag. Out-of-range text is
    /// ignored, so Tag keeps the last accepted value.
    /// </summary>
    void ValueUpDowns_TextChanged(object sender, EventArgs e)
    {
        #region validate sender
        NumericUpDown updown = (NumericUpDown)sender;
        object previousValue = updown.Tag;
        const int cTrackDigitCount = RoundingDigits;
        #endregion

        decimal value;
        if (decimal.TryParse(updown.Text, out value))
        {
            // Rounding to six digits lets text such as 60.0000001 match the rounded Maximum below
            // and snap to the exact limit.
            value = Math.Round(value, cTrackDigitCount, MidpointRounding.AwayFromZero);

            #region check if can assign value
            decimal minValue = updown.Minimum;
            decimal maxValue = updown.Maximum;
            bool bIsValidValue;

            if (value == Math.Round(minValue, cTrackDigitCount, MidpointRounding.AwayFromZero))
            {
                bIsValidValue = true;
                value = minValue; //avoid slight different
            }
            else if (value == Math.Round(maxValue, cTrackDigitCount, MidpointRounding.AwayFromZero))
            {
                bIsValidValue = true;
                value = maxValue;
            }
            else if (value > minValue && value < maxValue)
            {
                // A value equal to the previous Tag is rejected, so retyping the same number does
                // not refresh the preview again.
                if (previousValue == null ||
                    value != (decimal)previousValue)
                    bIsValidValue = true;
                else
                    bIsValidValue = false;
            }
            else
                bIsValidValue = false;
            #endregion

            if (bIsValidValue)
            {
                // The accepted value goes into Tag, because Value itself is not committed while
                // the user types; GetValues and P_Season read Tag.
                updown.Tag = value;

                //process final result
                if (updown == this.updownForecastEnd)
                    this.ForecastEnd_Changed(sender, EventArgs.Empty);
                else
                    this.updown_ValueChanged(sender, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Sets DecimalPlaces to what UIHelper.GetFractionDigits reports for the new value rounded to
    /// six digits. It is skipped under the guard, where the Setup*Limits methods set DecimalPlaces
    /// themselves.
    /// </summary>
    void nudDecimalPlace_ValueChanged(object sender, EventArgs e)
    {
        if (this.m_bClickButtonDate)
            return;
        NumericUpDown udUpDown = (NumericUpDown)sender;

        double nValue = (double)Math.Round(udUpDown.Value, RoundingDigits, MidpointRounding.AwayFromZero);
        int decimalPlaces = UIHelper.GetFractionDigits(nValue, false, out bool bIgnored);

        if (decimalPlaces != udUpDown.DecimalPlaces)
            udUpDown.DecimalPlaces = decimalPlaces;
    }

    void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Only when neither the Model nor the View bit is set (both range texts parsed) does a
        // combo change rebuild the model and rewrite the range texts; a Chart bit left by an
        // earlier error does not block the rebuild.
        if ((this.m_invalidateFlags & ~InvalidateFlag_Chart) == 0)
        {
            this.AddInvalidationFlag(true, false, false, false, false, false, false, true);
            return;
        }

        // Otherwise it shows the guide message without the error bit, leaving the invalid range
        // flags as they are.
        if (!this.lbForecastError.Visible)
            this.ShowMessageLbl(this.m_resManager.GetString("forecastGuide.Desc"), true);
    }

    /// <summary>
    /// A typed end date takes effect only when it parses and falls inside the editable window;
    /// partial or out-of-window text is ignored, and m_timelineMax keeps its last value.
    /// </summary>
    void TxtDateEnd_TextChanged(object sender, EventArgs e)
    {
        DateTime temp;
        if (!this.m_bClickButtonDate)
            if (DateTime.TryParse(this.txtDateEnd.Text, out temp))
                if (temp >= this.m_editableMinValue && temp <= this.m_editableMaxValue)
                {
                    this.m_timelineMax = temp;
                    this.ForecastEnd_Changed(sender, e);
                }
    }

    /// <summary>
    /// Same rule for the start date, checked against the actual data window m_actualMinValue to
    /// m_actualMaxValue.
    /// </summary>
    void TxtDateStart_TextChanged(object sender, EventArgs e)
    {
        DateTime temp;
        if (!this.m_bClickButtonDate)
            if (DateTime.TryParse(this.txtDateStart.Text, out temp))
                if (temp >= this.m_actualMinValue && temp <= this.m_actualMaxValue)
                {
                    this.m_timelineMin = temp;
                    this.updown_ValueChanged(sender, e);
                }
    }

    void BtnDateEnd_Click(object sender, EventArgs e) => this.ShowCalendar((Control)sender, true);

    void BtnDateStart_Click(object sender, EventArgs e) => this.ShowCalendar((Control)sender, false);

    /// <summary>
    /// Acts as a toggle: if the popup is still open, clicking either date button closes it instead
    /// of opening a second one. A new popup is placed just below the button in screen coordinates.
    /// </summary>
    void ShowCalendar(Control button, bool isEndDate)
    {
        Form form = this.m_calendarForm;
        if (form != null && !form.IsDisposed)
        {
            form.Close();
            return;
        }

        Point location = button.Parent.PointToScreen(new Point(button.Left, button.Bottom));
        FarPoint.Win.PopupWindowHelper popup = new FarPoint.Win.PopupWindowHelper(button);
        this.m_calendarForm = form = this.CreateCalendarForm(isEndDate);
        ((NativeWindow)popup).AssignHandle(this.Handle);
        popup.ShowPopup(this, form, location);
    }
    #endregion

    #region collapsed box
    /// <summary>
    /// The clip rectangle is passed as the drawing area, so both symbols are positioned relative to
    /// what is being repainted.
    /// </summary>
    void CollapsedIcon_Paint(object sender, PaintEventArgs e)
    {
        if (this.m_isCollapsed)
            this.DrawCollapsedSymbol(e.Graphics, e.ClipRectangle);
        else
            this.DrawExpandedSymbol(e.Graphics, e.ClipRectangle);
    }

    void lbOption_Click(object sender, EventArgs e)
    {
        this.P_IsCollapsed = !this.m_isCollapsed;
    }

    /// <summary>
    /// The message label and the preview spread are shown one at a time, and Create is enabled only
    /// while no message is shown.
    /// </summary>
    void lbForecastError_VisibleChanged(object sender, EventArgs e)
    {
        this.btnCreate.Enabled
            = this.m_previewSpread.Visible
            = !this.lbForecastError.Visible;
    }

    /// <summary>
    /// Places the range boxes and combo boxes just right of the wider label in each pair and
    /// stretches them to the panel edge. The margin is 10 pixels scaled for DPI, so it is 15 at a
    /// 1.5 scale factor.
    /// </summary>
    void pnlCollapsed_ClientSizeChanged(object sender, EventArgs e)
    {
        int margin = (int)Math.Round((double)(10f * DPIUtils.ScaleFactor), MidpointRounding.AwayFromZero);

        int left = this.lbTimelineRange.Left + Math.Max(this.lbTimelineRange.Width, this.lbValueRange.Width) + margin;
        this.mdtTimelineRange.Left = this.mdtValueRange.Left = left;
        this.mdtTimelineRange.Width = this.mdtValueRange.Width = this.pnlCollapsed.ClientSize.Width - left - margin;

        left = this.lbFillMissingPoint.Left + Math.Max(this.lbFillMissingPoint.Width, this.lbAggregateDup.Width) + margin;
        this.cboFillMissingPoint.Left = this.cboAggregateDup.Left = left;
        this.cboFillMissingPoint.Width = this.cboAggregateDup.Width = this.pnlCollapsed.ClientSize.Width - left - margin;

        this.updownSeasonalManual.Left = this.rdoSeasonalManual.Right + margin;
    }
    #endregion

    #region common misc
    /// <summary>
    /// The line button selects the line chart and any other sender selects the column chart; the
    /// property setter skips everything when the type does not change.
    /// </summary>
    void ChartButton_Click(object sender, EventArgs e)
    {
        this.P_AreaChartRequested = sender == this.btnLineChart;
    }

    /// <summary>
    /// Enables the confidence box to match the check box, then refreshes the view with no extra
    /// flags, so the forecast is refilled with the new level (NaN when unchecked).
    /// </summary>
    void chkConfidenceInterval_CheckedChanged(object sender, EventArgs e)
    {
        bool isChecked = this.chkConfidenceInterval.Checked;
        this.updownConfidence.Enabled = isChecked;

        if (this.lbForecastError.Visible)
            return;

        this.AddInvalidationFlag(false, false, false, false, false, false, false, false);

        // Turning the interval back on for a line chart restyles the bound series right away,
        // unless m_bDbgLg_ChartCreateFailed is set, in which case the next regeneration restores
        // styles.
        if (isChecked && this.P_AreaChartRequested && !this.m_bDbgLg_ChartCreateFailed)
            this.ApplySeriesStyles(isChecked);
    }

    /// <summary>
    /// Restyles the existing preview chart. For a line chart, markers are removed from series 1 to
    /// 3 (only series 1 without confidence); series 1 gets a 2-point orange line and series 2 and 3
    /// a 1-point one, while series 0 keeps its default style. For a column chart, the second bar
    /// series is filled orange.
    /// </summary>
    void ApplySeriesStyles(bool hasConfidence)
    {
        SheetView views = this.m_previewSpread.ActiveSheet;
        if (views.Charts.Count <= 0)
            return;

        Color orangeClr = Color.FromArgb(237, 125, 49);
        SpreadChart chart = views.Charts[0];

        YPlotArea plot = (YPlotArea)chart.Model.PlotAreas[0];

        SeriesCollection ser = ((PlotArea)plot).Series;
        if (this.m_bHasChart)
        {
            NoMarker noMarker = new NoMarker();
            SolidLine upperLine = new SolidLine(orangeClr, 1.0f);

            int range = hasConfidence ? 3 : 1;
            LineSeries lowerLine;

            for (int i = 1; i <= range; i++)
            {
                lowerLine = (LineSeries)ser[i];
                lowerLine.PointMarker = noMarker;

                lowerLine.LineBorder = (i == 1) ?
                    new SolidLine(orangeClr, 2.0f) : upperLine;
            }
            return;
        }

        ClusteredBarSeries columns = (ClusteredBarSeries)ser[0];
        if (columns.Series.Count > 1)
            columns.Series[1].BarFill = new SolidFill(orangeClr);
    }

    /// <summary>
    /// Only the enabled state changes here; switching to manual does not refresh, because the
    /// manual box already holds the detected value.
    /// </summary>
    void rdoSeasonalManual_CheckedChanged(object sender, EventArgs e)
    {
        this.updownSeasonalManual.Enabled = this.rdoSeasonalManual.Checked;
    }

    /// <summary>
    /// Switching back to auto restores the season detected on the last rebuild, which was saved in
    /// the radio button's Tag. It is written under the guard, then one refill and chart refresh
    /// runs.
    /// </summary>
    void rdoSeasonalAuto_CheckedChanged(object sender, EventArgs e)
    {
        if (this.rdoSeasonalAuto.Checked)
        {
            object value = this.rdoSeasonalAuto.Tag;

            if (value is decimal)
            {
                decimal decValue = (decimal)value;

                this.m_bClickButtonDate = true;
                this.updownSeasonalManual.Value = decValue; //assign saved SeasonalAuto value
                this.m_bClickButtonDate = false;

                this.AddInvalidationFlag(false, false, true, true, false, false, false, false);
            }
        }
    }

    /// <summary>
    /// Creates only when m_invalidateFlags is zero. Otherwise it closes with Ignore, which makes
    /// ShouldRestoreStartSheet restore the starting sheet.
    /// </summary>
    void btnCreate_Click(object sender, EventArgs e)
    {
        if (this.m_invalidateFlags == 0)
        {
            #region local values
            Worksheet activeSheet = this.m_previewSpread.ActiveSheet.Worksheet;
            RalraNo wrapper = this.spread;
            #endregion

            // Converts the chosen start and end back to dates, honouring the workbook's 1904 date
            // base and overflow option, so the command receives the same bounds the preview used.
            GetValues(out double pMin, out double pMax);

            int ct = this.m_etsModel.Count;
            FormatOptions options = activeSheet.Workbook.FormatOptions;
            bool use1904 = (options & FormatOptions.Date1904) == FormatOptions.Date1904;
            bool allowOverFlow = (options & FormatOptions.AllowOverflow) == FormatOptions.AllowOverflow;

            // The two references point into the preview sheet: they start at row 0 when a header
            // string was found and at row 1 otherwise, and both end at the model's point count ct.
            wrapper.UndoManager.Execute(new CreateForecastSheetCommand(wrapper.Workbook,
                                                                       CalcHelper.ToDate(pMin, use1904, allowOverFlow),
                                                                       CalcHelper.ToDate(pMax, use1904, allowOverFlow),
                                                                       new WorksheetReference(activeSheet, string.IsNullOrEmpty(this.m_timelineHeader) ? 1 : 0, 1, ct, 1),
                                                                       new WorksheetReference(activeSheet, string.IsNullOrEmpty(this.m_valueHeader) ? 1 : 0, 0, ct, 0),
                                                                       this.P_Season,
                                                                       this.P_FillMissing == 1,
                                                                       AggregateFunction.Average,
                                                                       this.P_Level,
                                                                       this.P_IncludeStat,
                                                                       this.P_AreaChartRequested));
            this.DialogResult = DialogResult.OK;
        }
        else
            this.DialogResult = DialogResult.Ignore;

        this.Close();
    }

    void btnCancel_Click(object sender, EventArgs e)
    {
        this.DialogResult = DialogResult.Cancel;
        this.Close();
    }
    #endregion

    #region common forecast core
    /// <summary>
    /// Walks up from the inner text box to its ModelessTextBox to tell which range changed. Nothing
    /// happens while the user is still picking a range by pointing.
    /// </summary>
    void ModelessTextBox_FormulaChanged(object sender, EventArgs e)
    {
        if (this.m_bClickButtonDate)
            return;

        Control control = (Control)sender;
        for (; !(control is ModelessTextBox); control = control.Parent) ;
        bool isTimelineTextBox = control == this.mdtTimelineRange;

        ModelessTextBox mdbTextBox = (ModelessTextBox)control;
        if (mdbTextBox.TextBox.IsChoosing)
            return;

        string expString = mdbTextBox.Text;

        #region check expression
        // Empty text only marks the box invalid; no message is shown until the user enters
        // something.
        if (string.IsNullOrEmpty(expString))
        {
            this.m_invalidateFlags |= (isTimelineTextBox ? InvalidateFlag_Model : InvalidateFlag_View);
            return;
        }

        Worksheet worksheet = this.spread.ActiveSheet.Worksheet;
        // The text is parsed and evaluated as a formula at cell (0, 0) of the active source sheet.
        // Only results that are references are accepted, so a defined name that resolves to a
        // range works as well as direct range text.
        GrapeCity.CalcEngine.Expression expression = worksheet.ParseFormula(expString, 0, 0, null, false);
        if (expression != null)
        {
            worksheet.Evaluate(0, 0, expression, out IValue expressionValue, true);
            GrapeCity.CalcEngine.ValueType valueType = expressionValue.ValueType;
            if (valueType == GrapeCity.CalcEngine.ValueType.Reference || valueType == GrapeCity.CalcEngine.ValueType.ReferenceArray)
            {
                Worksheet refWorkSheet
                    = (Worksheet)expressionValue.GetReferenceSource(null);

                bool hasError = this.lbForecastError.Visible;

                GrapeCity.CalcEngine.RangeReference reference = expressionValue.GetReference(null, 0);
                GrapeCity.CalcEngine.CellReference first = reference.TopLeft;
                GrapeCity.CalcEngine.CellReference last = reference.BottomRight;

                Reference refRef = new Reference(first.Row, first.Column, last.Row, last.Column);

                // Clamps the reference to the sheet's accessible area, so a whole-column entry
                // shrinks to the used size before the one-row or one-column test.
                refWorkSheet.RefineAccessibleRangeReference(ref refRef);

                // Only a single row or a single column is accepted; a 2x2 block falls through to
                // the invalid path below.
                if (refRef.RowCount == 1 || refRef.ColumnCount == 1)
                {
                    if (isTimelineTextBox)
                    {
                        WorksheetReference worksheetRef = this._timelineRef;
                        // An unchanged range with no message showing is ignored, so retyping the
                        // same text does not rebuild the model.
                        if (!hasError
                            && ReferenceEquals(refWorkSheet, worksheetRef.Worksheet)
                            && worksheetRef.Range.Equals(refRef))
                            return;

                        // A new timeline range makes the next rebuild lay out the start and end
                        // controls again.
                        this.m_bAutoSeason = true;
                        this._timelineRef = new WorksheetReference(refWorkSheet, refRef);
                        this.m_invalidateFlags &= ~InvalidateFlag_Model;
                    }
                    else
                    {
                        WorksheetReference worksheetRef = this._valueRef;
                        if (!hasError
                            && ReferenceEquals(refWorkSheet, worksheetRef.Worksheet)
                            && worksheetRef.Range.Equals(refRef))
                            return;

                        this._valueRef = new WorksheetReference(refWorkSheet, refRef);
                        this.m_invalidateFlags &= ~InvalidateFlag_View;
                    }

                    // The model is rebuilt, with the preview block cleared, only once both range
                    // boxes hold valid ranges; until then the guide message stays.
                    if ((this.m_invalidateFlags & ~InvalidateFlag_Chart) == 0)
                    {
                        this.AddInvalidationFlag(true, false, false, false, true, false, false, false);
                        return;
                    }

                    if (!this.lbForecastError.Visible)
                        this.ShowMessageLbl(this.m_resManager.GetString("forecastGuide.Desc"));
                    return;
                }
            }
        }

        // Reaching here means the text did not evaluate to a usable one-row or one-column
        // reference; the stored range is reset so the rebuild sees a null sheet.
        if (isTimelineTextBox)
            this._timelineRef = new WorksheetReference();
        else
            this._valueRef = new WorksheetReference();

        this.m_invalidateFlags |= isTimelineTextBox ? InvalidateFlag_Model : InvalidateFlag_View;
        this.ShowMessageLbl(this.m_resManager.GetString("forecastGuide.Desc"));
        #endregion
    }

    /// <summary>
    /// Start changes (up-down, time combo or date text) refill the forecast and clear the preview;
    /// a manual seasonal change refills without clearing; any other sender, such as the confidence
    /// box, only refreshes the chart.
    /// </summary>
    void updown_ValueChanged(object sender, EventArgs e)
    {
        if (this.m_bClickButtonDate)
            return;

        bool startChanged = sender == this.updownForecastStart
                         || sender == this.cboForecastStart
                         || sender == this.txtDateStart;

        this.AddInvalidationFlag(false, false, startChanged || sender == this.updownSeasonalManual, true, startChanged, false, false, false);
    }

    /// <summary>
    /// A new end sets endChanged so AddInvalidationFlag refills from the previous end onward.
    /// </summary>
    void ForecastEnd_Changed(object sender, EventArgs e)
    {
        if (this.m_bClickButtonDate)
            return;

        this.AddInvalidationFlag(false, true, true, false, false, false, false, false);
    }

    /// <summary>
    /// Shows msg in place of the preview, which disables Create through the VisibleChanged handler.
    /// The guard is reset because AddInvalidationFlag returns through here with it still set. With
    /// isError, the Chart bit makes later non-rebuilding refreshes return early.
    /// </summary>
    void ShowMessageLbl(string msg, bool isError = false)
    {
        this.lbForecastError.Text = msg;
        this.lbForecastError.Visible = true;

        this.m_bClickButtonDate = false;
        if (isError)
            this.m_invalidateFlags |= InvalidateFlag_Chart;
    }
    #endregion

    #region common forecast method
    /// <summary>
    /// Narrows a one-row or one-column range to its data. The start moves to the first non-empty
    /// cell, and the end moves back to the last numeric cell (timeline) or last non-empty cell
    /// (values). It fails when no data is left, fewer than two cells remain, or the numeric tail is
    /// too short; on failure the range is not changed.
    /// </summary>
    bool TrimRange(Worksheet sheet, ref Reference range, bool isHorizontal, bool requireNumericEnd)
    {
        WorksheetBase baseSheet = sheet;

        if (isHorizontal)
        {
            int first = range.Column;
            int last = range.Column2;
            int row = range.Row;

            if (baseSheet.GetValue(row, first) == null)
            {
                // If the first cell is empty, the search jumps to the next non-empty cell; a
                // result past the range end means the range holds no data.
                first = sheet.NextNonEmptyDataColumnInRow(row, first, true);
                if (first < 0 || first > range.Column2)
                    return false;
            }

            if (requireNumericEnd)
            {
                // For the timeline, trailing text or empty cells are skipped until a numeric cell
                // is found; a negative index stops the loop.
                while (last >= 0 && !CalcHelper.IsNumericValue(baseSheet.GetValue(row, last)))
                    last = sheet.PreviousNonEmptyColumnInRow(row, last, false, true, true);
            }
            else if (baseSheet.GetValue(row, last) == null)
                last = sheet.PreviousNonEmptyColumnInRow(row, last, false, true, true);

            // Fewer than two cells left, e.g. first and last on the same column, means there is
            // nothing to forecast from.
            if (last <= first)
                return false;

            int previous = sheet.PreviousNonEmptyColumnInRow(row, last, false, true, true);
            if (previous < 0)
                return false;

            if (requireNumericEnd)
            {
                bool isNumeric = CalcHelper.IsNumericValue(baseSheet.GetValue(row, previous));
                // The cell index from PreviousNonEmptyColumnInRow must leave at least two numeric
                // points at the tail: with last = 8, a numeric previous at 7 gives 8 - 7 + 1 = 2
                // and passes, while a text cell at 7 gives 1 and fails.
                if (last - previous + (isNumeric ? 1 : 0) < 2)
                    return false;
            }

            range.Column = first;
            range.Column2 = last;
        }
        else
        {
            int first = range.Row;
            int last = range.Row2;
            int column = range.Column;

            if (baseSheet.GetValue(first, column) == null)
            {
                first = sheet.NextNonEmptyRowInColumn(column, first, true);
                if (first < 0 || first > range.Row2)
                    return false;
            }

            if (requireNumericEnd)
            {
                while (last >= 0 && !CalcHelper.IsNumericValue(baseSheet.GetValue(last, column)))
                    last = sheet.PreviousNonEmptyRowInColumn(column, last, true);
            }
            else if (baseSheet.GetValue(last, column) == null)
                last = sheet.PreviousNonEmptyRowInColumn(column, last, true);

            // Same checks as the horizontal branch, applied to rows of one column.
            if (last <= first)
                return false;

            int previous = sheet.PreviousNonEmptyRowInColumn(column, last, true);
            if (previous < 0)
                return false;

            if (requireNumericEnd)
            {
                bool isNumeric = CalcHelper.IsNumericValue(baseSheet.GetValue(previous, column));
                if (last - previous + (isNumeric ? 1 : 0) < 2)
                    return false;
            }

            range.Row = first;
            range.Row2 = last;
        }
        return true;
    }

    /// <summary>
    /// Turns a range into reference text for the range boxes through the base class GetFormula,
    /// using the SheetView of the worksheet the range came from.
    /// </summary>
    string GetRangeFormula(Reference range, SpreadWorksheet2 sheet)
    {
        return GetFormula(new CellRange[] { new CellRange(range.Row, range.Column, range.RowCount, range.ColumnCount) },
                          false, false, false, (SheetView)null, sheet.SheetView);
    }

    /// <summary>
    /// A date format wins over a time-only format, and SetupDateLimits is told whether times are
    /// shown too; plain numeric timelines use the step value as the up-down increment.
    /// </summary>
    void SetupForecastLimits(bool hasDate, bool hasTime, double first, double last, double step, double season, bool rangeOnly)
    {
        if (hasDate)
        {
            this.SetupDateLimits(hasTime, first, last, season, rangeOnly);
            return;
        }
        if (hasTime)
        {
            this.SetupTimeLimits(first, last, season, rangeOnly);
            return;
        }
        this.SetupNumberLimits(first, last, step, season, rangeOnly);
    }

    /// <summary>
    /// A single-cell timeline is reported as weak data, and ranges of different shape get the guide
    /// message; both set the Chart bit through isError.
    /// </summary>
    bool CheckTimelineAndValue(ref Reference timelineExtent, ref Reference valueExtent)
    {
        FarPoint.MultilingualResourcesManager res = this.m_resManager;
        if (timelineExtent.ColumnCount == 1 && timelineExtent.RowCount == 1)
        {
            this.ShowMessageLbl(res.GetString("forecastErr.WeakData"), true);
            return false;
        }

        if (timelineExtent.ColumnCount != valueExtent.ColumnCount ||
            timelineExtent.RowCount != valueExtent.RowCount)
        {
            this.ShowMessageLbl(res.GetString("forecastGuide.Desc"), true);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Takes P_Dup, which is one higher than the combo index; 1 and any value outside 2 to 7 give
    /// Average.
    /// </summary>
    AggregateFunction GetDuplAggFunctionByOption(int dupOptionIndex)
    {
        switch (dupOptionIndex)
        {
        case 2:
          return AggregateFunction.Count;
        case 3:
          return AggregateFunction.CountA;
        case 4:
          return AggregateFunction.Maximum;
        case 5:
          return AggregateFunction.Median;
        case 6:
          return AggregateFunction.Minimum;
        case 7:
          return AggregateFunction.Sum;
        default://average
          return AggregateFunction.Average;
        }
    }

    /// <summary>
    /// Turns the current start and end choices into timeline numbers. Dates come from m_timelineMin
    /// and m_timelineMax, and their time of day comes from the combos when both parse. For
    /// time-only timelines, the up-down Tag holds the day part and the combo's fraction is added,
    /// so Tag 45000 with 6:00 AM gives 45000.25. Numeric timelines use the Tags directly.
    /// </summary>
    bool GetValues(out double pMin, out double pMax)
    {
        Worksheet sheet = this.m_previewSpread.ActiveSheet.Worksheet;

        GrapeCity.Spreadsheet.NumberFormat numberFormat = this.m_timeNumberFormat;
        GrapeCity.Spreadsheet.IFormatter formatter = numberFormat.GetFormatter(sheet.Workbook, sheet.WorkbookSet.Culture);

        // The General format never counts as date or time, even for cells holding date serials.
        bool hasDate = !formatter.IsGeneral() && formatter.ContainsDateFormat();
        bool hasTime = !formatter.IsGeneral() && formatter.ContainsTimeFormat();

        bool DATE_BASE_1904 = sheet.Workbook.Date1904;
        bool ALLOW_OVERFLOW = (sheet.Workbook.FormatOptions & FormatOptions.AllowOverflow) != 0;

        if (hasDate)
        {
            // If either time combo fails to parse, the date-only values are used silently rather
            // than failing.
            if (hasTime && DateTime.TryParse(this.cboForecastStart.Text, out DateTime startTime) &&
                DateTime.TryParse(this.cboForecastEnd.Text, out DateTime endTime))
            {
                pMin = CalcHelper.ToNumber(this.m_timelineMin.Date.Add(startTime.TimeOfDay), DATE_BASE_1904, ALLOW_OVERFLOW);
                pMax = CalcHelper.ToNumber(this.m_timelineMax.Date.Add(endTime.TimeOfDay), DATE_BASE_1904, ALLOW_OVERFLOW);
            }
            else
            {
                pMin = CalcHelper.ToNumber(this.m_timelineMin, DATE_BASE_1904, ALLOW_OVERFLOW);
                pMax = CalcHelper.ToNumber(this.m_timelineMax, DATE_BASE_1904, ALLOW_OVERFLOW);
            }
        }
        else if (hasTime)
        {
            pMin = Convert.ToDouble((decimal)this.updownForecastStart.Tag);
            pMax = Convert.ToDouble((decimal)this.updownForecastEnd.Tag);
            // Here an unparseable time makes the whole call fail, with pMax zeroed, so the caller
            // shows the invalid message.
            if (!DateTime.TryParse(this.cboForecastStart.Text, out DateTime startTime) ||
                !DateTime.TryParse(this.cboForecastEnd.Text, out DateTime endTime))
            {
                pMax = 0d;
                return false;
            }

            double startTime1 = CalcHelper.ToNumber(startTime, DATE_BASE_1904, ALLOW_OVERFLOW);
            double endTime1   = CalcHelper.ToNumber(endTime, DATE_BASE_1904, ALLOW_OVERFLOW);

            // Subtracting the truncated value keeps only the time fraction of the parsed time,
            // dropping the date DateTime.TryParse attached to it.
            pMin += startTime1 - Math.Truncate(startTime1);
            pMax += endTime1 - Math.Truncate(endTime1);
        }
        else
        {
            pMin = Convert.ToDouble((decimal)this.updownForecastStart.Tag);
            pMax = Convert.ToDouble((decimal)this.updownForecastEnd.Tag);
        }

        return true;
    }

    /// <summary>
    /// Sets up the date pickers. With rangeOnly, only the start window and the end minimum move to
    /// the new data bounds. Otherwise the date panels are shown, the start defaults to the last
    /// data date, the end to two seasons later (two steps when season is 0), and the end window
    /// reaches 50 steps past the last point.
    /// </summary>
    void SetupDateLimits(bool hasTime, double first, double last, double season, bool rangeOnly)
    {
        Workbook workbook = ((RalraNo)this.m_previewSpread).Workbook;
        bool date1904 = workbook.Date1904;
        bool allowOverflow = (workbook.FormatOptions & FormatOptions.AllowOverflow) != 0;
        DateTime lastDate = CalcHelper.ToDate(last, date1904, allowOverflow);
        DateTime firstDate = CalcHelper.ToDate(first, date1904, allowOverflow);

        if (rangeOnly)
        {
            this.m_actualMinValue = firstDate;
            this.m_actualMaxValue = this.m_editableMinValue = lastDate;
            return;
        }

        IEtsModel model = this.m_etsModel;
        Panel startPanel = this.pnlDateStart;
        Panel endPanel = this.pnlDateEnd;
        ComboBox startTime = this.cboForecastStart;
        ComboBox endTime = this.cboForecastEnd;

        this.updownForecastStart.Visible = this.updownForecastEnd.Visible = false;
        startPanel.Left = endPanel.Left = Math.Max(this.lbForecastEnd.Right, this.lbForecastStart.Right) + 20;
        startPanel.Visible = endPanel.Visible = true;

        // The default start is the last data date, which is also the lower bound of the end window
        // and the top of the start window.
        this.m_timelineMin = this.m_actualMaxValue = this.m_editableMinValue = lastDate;
        this.txtDateStart.Text = lastDate.ToShortDateString();

        int lastIndex = model.GetTimelineIndex(last);
        DateTime endDate;
        // With season 12 and the last point at index 35, the end default is the timeline value at
        // index 35 + 24 = 59, and the end window ends at index 85.
        if (season > 0d)
            endDate = CalcHelper.ToDate(model.GetTimeline(lastIndex + 2 * Convert.ToInt32(season)), date1904, allowOverflow);
        else
            endDate = CalcHelper.ToDate(model.GetTimeline(lastIndex + 2), date1904, allowOverflow);

        this.m_timelineMax = endDate;
        this.txtDateEnd.Text = endDate.ToShortDateString();
        this.m_editableMaxValue = CalcHelper.ToDate(model.GetTimeline(lastIndex + ExtendedRowCountFromDataRow), date1904, allowOverflow);
        this.m_actualMinValue = firstDate;

        this.lbDayStart.Visible = this.lbDayEnd.Visible = false;

        // When the format also shows times, the time combos are placed after the date panels and
        // take tab stops 3 and 7, so the tab order goes date then time.
        if (hasTime)
        {
            startTime.TabIndex = 3;
            endTime.TabIndex = 7;
            startTime.Left = endTime.Left = Math.Max(endPanel.Right, startPanel.Right) + 20;
            startTime.Visible = endTime.Visible = true;
            startTime.Text = lastDate.ToShortTimeString();
            endTime.Text = endDate.ToShortTimeString();
            return;
        }

        startPanel.TabIndex = 1;
        endPanel.TabIndex = 5;
        startTime.Visible = endTime.Visible = false;
    }

    /// <summary>
    /// For time-only formats, the up-downs hold whole day numbers and the combos hold times of day.
    /// With rangeOnly, only the truncated limits and tooltips change. Otherwise the controls are
    /// shown, the start is set to the last day and the end to two seasons ahead, within 50 steps
    /// past the last point.
    /// </summary>
    void SetupTimeLimits(double first, double last, double season, bool rangeOnly)
    {
        Workbook workbook = ((RalraNo)this.m_previewSpread).Workbook;
        bool date1904 = workbook.Date1904;
        bool allowOverflow = (workbook.FormatOptions & FormatOptions.AllowOverflow) != 0;
        DateTime lastDate = CalcHelper.ToDate(last, date1904, allowOverflow);

        NumericUpDown start = this.updownForecastStart;
        NumericUpDown end = this.updownForecastEnd;
        string template = this.m_resManager.GetString("LimitRangeDataTemplate.Tooltip");

        if (rangeOnly)
        {
            start.Minimum = Math.Truncate(Convert.ToDecimal(first));
            start.Maximum = end.Minimum = Math.Truncate(Convert.ToDecimal(last));
            this.SetLimitTooltip(start, template);
            this.SetLimitTooltip(end, template);
            return;
        }

        ComboBox startTime = this.cboForecastStart;
        ComboBox endTime = this.cboForecastEnd;

        start.TabIndex = 3;
        end.TabIndex = 7;
        start.Left = end.Left = this.lbDayStart.Right + 10;
        start.Visible = end.Visible = true;
        this.pnlDateStart.Visible = this.pnlDateEnd.Visible = false;
        this.lbDayStart.Visible = this.lbDayEnd.Visible = true;

        startTime.Left = endTime.Left = Math.Max(this.lbForecastEnd.Right, this.lbForecastStart.Right) + 20;
        startTime.TabIndex = 1;
        endTime.TabIndex = 5;
        startTime.Visible = endTime.Visible = true;
        // Seconds are shown only when they are non-zero, so 6:00 PM stays short while 6:00:30 PM
        // uses the long format.
        startTime.Text = lastDate.Second != 0 ? lastDate.ToLongTimeString() : lastDate.ToShortTimeString();

        decimal lastDay = decimal.Truncate(Convert.ToDecimal(last));
        start.Minimum = Math.Truncate(Convert.ToDecimal(first));
        // Maximum is set before Value, so lastDay lies inside the range when it is assigned; Tag
        // is set to the same value so GetValues can read it before any typing.
        start.Maximum = end.Minimum = lastDay;
        start.Tag = start.Value = lastDay;
        start.Increment = end.Increment = decimal.One;

        IEtsModel model = this.m_etsModel;
        int lastIndex = model.GetTimelineIndex(last);
        // The end limit is the truncated timeline value 50 steps past the last data point; the end
        // value two seasons ahead is truncated the same way, and its fraction goes to the time
        // combo.
        end.Maximum = Convert.ToDecimal(Math.Truncate(model.GetTimeline(lastIndex + ExtendedRowCountFromDataRow)));

        double endValue;
        if (season > 0d)
            endValue = model.GetTimeline(lastIndex + 2 * Convert.ToInt32(season));
        else
            endValue = model.GetTimeline(lastIndex + 2);

        decimal endDay = Convert.ToDecimal(Math.Truncate(endValue));
        end.Tag = end.Value = endDay;

        DateTime endDate = CalcHelper.ToDate(endValue, date1904, allowOverflow);
        endTime.Text = endDate.Second != 0 ? endDate.ToLongTimeString() : endDate.ToShortTimeString();

        end.DecimalPlaces = start.DecimalPlaces = 0;
        this.SetLimitTooltip(start, template);
        this.SetLimitTooltip(end, template);
    }

    /// <summary>
    /// For plain numbers the start runs from the first to the last timeline value, and the end runs
    /// from the last value to 50 steps beyond it, in increments of the detected step. With
    /// rangeOnly, only the limits and tooltips are updated.
    /// </summary>
    void SetupNumberLimits(double first, double last, double step, double season, bool rangeOnly)
    {
        NumericUpDown start = this.updownForecastStart;
        NumericUpDown end = this.updownForecastEnd;
        decimal lastValue = Convert.ToDecimal(last);
        string template = this.m_resManager.GetString("LimitRangeDataTemplate.Tooltip");

        if (rangeOnly)
        {
            start.Minimum = Convert.ToDecimal(first);
            start.Maximum = end.Minimum = lastValue;
            this.SetLimitTooltip(start, template);
            this.SetLimitTooltip(end, template);
            return;
        }

        IEtsModel model = this.m_etsModel;

        this.lbDayStart.Visible = this.lbDayEnd.Visible = false;
        this.pnlDateStart.Visible = this.pnlDateEnd.Visible = false;
        this.cboForecastStart.Visible = this.cboForecastEnd.Visible = false;

        start.Left = end.Left = Math.Max(this.lbForecastEnd.Right, this.lbForecastStart.Right) + 20;
        start.TabIndex = 1;
        end.TabIndex = 5;
        start.Visible = end.Visible = true;

        // Maximum is set before Value and Minimum after, so lastValue is inside the range when it
        // is assigned, whatever limits the previous timeline left.
        start.Maximum = end.Minimum = lastValue;
        start.Tag = start.Value = lastValue;
        start.Increment = end.Increment = Convert.ToDecimal(step);
        start.Minimum = Convert.ToDecimal(first);

        int lastIndex = model.GetTimelineIndex(last);
        end.Maximum = Convert.ToDecimal(model.GetTimeline(lastIndex + ExtendedRowCountFromDataRow));

        decimal endValue;
        if (season > 0d)
            endValue = Convert.ToDecimal(model.GetTimeline(lastIndex + 2 * Convert.ToInt32(season)));
        else
            endValue = Convert.ToDecimal(model.GetTimeline(lastIndex + 2));
        end.Tag = end.Value = endValue;

        bool ignored;
        // DecimalPlaces follows the fraction digits UIHelper.GetFractionDigits reports for each
        // value rounded to six digits, so a step of 0.25 is not shown rounded to whole numbers.
        end.DecimalPlaces = UIHelper.GetFractionDigits((double)Math.Round(end.Value, RoundingDigits, MidpointRounding.AwayFromZero), false, out ignored);
        start.DecimalPlaces = UIHelper.GetFractionDigits((double)Math.Round(lastValue, RoundingDigits, MidpointRounding.AwayFromZero), false, out ignored);

        this.SetLimitTooltip(start, template);
        this.SetLimitTooltip(end, template);
    }

    /// <summary>
    /// Fills the shared template with the control's current Minimum and Maximum, so it must be
    /// called after the limits are set.
    /// </summary>
    void SetLimitTooltip(NumericUpDown updown, string template)
    {
        this.toolTip.SetToolTip(updown, string.Format(template, updown.Minimum, updown.Maximum));
    }

    /// <summary>
    /// Evaluates a formula at cell (0, 0) of the given sheet; only a Number result succeeds.
    /// Errors, text or parse failures return false with value 0.
    /// </summary>
    bool GetValueFromFormulaString(Worksheet sheet, string formula, out double value)
    {
        GrapeCity.CalcEngine.Expression expression = sheet.ParseFormula(formula, 0, 0, null, false);
        if (expression != null)
        {
            sheet.Evaluate(0, 0, expression, out IValue result, true);
            if (result.ValueType == GrapeCity.CalcEngine.ValueType.Number)
            {
                value = ((IReadonlyPrimitiveValue)result).GetNumber(null, true);
                return true;
            }
        }

        value = 0d;
        return false;
    }
    #endregion

    #region static core
    /// <summary>
    /// Adds a line or clustered column chart over the legend range (header row plus series columns)
    /// and styles it. Series 1 gets the thick orange line or orange bars, later series the thin
    /// orange line, and series 0 keeps its default style. A single-column legend also removes the
    /// label areas.
    /// </summary>
    internal static void CreateForecastChart(bool isLineChart, SheetView view,
                            Reference legend, Reference timeline, Rectangle bounds, bool isSplit, string index)
    {
        ChartModel generator;
        ChartViewType rule;

        FarPoint.Win.Chart.Design.ChartType type = isLineChart ? FarPoint.Win.Chart.Design.ChartType.LineIn2DChart : FarPoint.Win.Chart.Design.ChartType.ClusteredColumnChart;
        InsertChart.GetChartModel(type, out generator, out rule);

        SpreadChart chart = view.AddChart(new CellRange(legend.Row, legend.Column, legend.RowCount, legend.ColumnCount),
                                              generator.PlotAreas[0].Series[0].GetType(),
                                              bounds.Width, bounds.Height, bounds.X, bounds.Y, rule, true);

        Worksheet sheet = view.Worksheet;

        // Picks how categories are bound: a 3x5 legend gives 2 <= 5 and generates from explicit
        // ranges with the first row as header, while a 21x3 legend gives 20 <= 3 false and only
        // sets CategoryFormula to the timeline reference.
        bool catVal_same_row = legend.RowCount - 1 <= legend.ColumnCount;
        if (catVal_same_row)
        {
            CellRange head = new CellRange(legend.Row, legend.Column, 1, legend.ColumnCount);

            ++legend.Row;
            chart.GenerateFromCellRanges(view, new CellRange(timeline.Row, timeline.Column,
            timeline.RowCount, timeline.ColumnCount), head, new CellRange(legend.Row, legend.Column,
            legend.RowCount, legend.ColumnCount), true, false);
        }
        else
        {
            bool isA1Mode = (sheet.WorkbookSet.CalculationEngine.ReferenceStyle
                     == ReferenceStyle.A1);

            // The category text follows the workbook's reference style, so it parses the same way
            // as formulas typed in that workbook.
            chart.CategoryFormula = isA1Mode ?
                GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(new GrapeCity.CalcEngine.RangeReference(timeline.Row, timeline.Column, timeline.Row2, timeline.Column2), sheet, null) :
                GrapeCity.CalcEngine.FormulaEngine.UnparseR1C1Reference(new GrapeCity.CalcEngine.RangeReference(timeline.Row, timeline.Column, timeline.Row2, timeline.Column2), sheet, null);
        }

        if (!isSplit)
            chart.ShapeOutlineThickness = 0F;

        chart.DataSetting.EmptyValueStyle = EmptyValueStyle.Gaps;
        LegendArea legendArea = chart.Model.LegendAreas[0];
        legendArea.Vertical = false;
        legendArea.LegendPos = FarPoint.Win.Chart.LegendPos.Top;

        YPlotArea plot = (YPlotArea)chart.Model.PlotAreas[0];
        IndexAxis xAxis = plot.XAxis;
        xAxis.MajorTickVisible = false;
        xAxis.MinorGridVisible = false;
        xAxis.RulerVisible = false;
        xAxis.LabelTextFont = new Font("Arial", 8);

        var workbook = sheet.Workbook;
        GrapeCity.Spreadsheet.NumberFormat numberFormat = sheet.GetNumberFormat(timeline.Row, timeline.Column);
        GrapeCity.Spreadsheet.IFormatter formatter = numberFormat.GetFormatter(workbook, workbook.WorkbookSet.Culture);

        // A General-formatted timeline gets its axis labels from the index string returned by
        // FillForecast, passed to a GeneralFormatter; a formatted timeline keeps the cell format.
        if (formatter.IsGeneral() && index != null)
            ((Axis)xAxis).LabelFormatter = new FarPoint.Win.Spread.Model.GeneralFormatter(index, false);

        setIndexAxisLabelRotationFromRowCount(xAxis, timeline.RowCount);

        ValueAxis yAxis = plot.YAxes[0];
        yAxis.RulerVisible = false;
        yAxis.MajorTickVisible = false;

        Color materialColor = Color.FromArgb(237, 125, 49);
        bool isSingleColumnCnt = legend.ColumnCount == 1;

        if (isLineChart)
        {
            NoMarker none = new NoMarker();
            SeriesCollection ser = ((PlotArea)plot).Series;
            SolidLine upperLine = new SolidLine(materialColor, 1.0f);
            SolidLine mainLine = new SolidLine(materialColor, 2.0f);

            for (int i = 0; i < ser.Count; i++)
            {
                LineSeries line = (LineSeries)ser[i];
                line.PointMarker = none;

                if (i == 1)
                    line.LineBorder = mainLine;
                else if (i > 1)
                    line.LineBorder = upperLine;
            }
        }
        else
        {
            ClusteredBarSeries bar = (ClusteredBarSeries)((PlotArea)plot).Series[0];
            bar.GapWidth = 0;
            bar.Overlap = 1;

            if (!isSingleColumnCnt)
                bar.Series[1].BarFill = new SolidFill(materialColor);
        }

        if (isSingleColumnCnt)
            chart.Model.LabelAreas.Clear();
    }

    /// <summary>
    /// Rotates category labels by count: up to 5 rows stay level, 6 to 30 rows tilt to -45 degrees,
    /// and more than 30 rows turn to -90 degrees.
    /// </summary>
    static void setIndexAxisLabelRotationFromRowCount(IndexAxis xAxis, int dataRowLength)
    {
        int labelAngle = dataRowLength <= 5 ? 0 : (dataRowLength > 30 ? -90 : -45);

        xAxis.LabelTextDirection = FarPoint.Win.Chart.TextDirection.Horizontal;
        xAxis.LabelRotationAngle = labelAngle;
    }
    #endregion

    #region icon
    /// <summary>
    /// Fills a right triangle for the expanded state. With m_scaledMargin 8 and a 13-pixel clip
    /// height: height = (13 + 8) / 2 = 10.5, bottom = 2.5, and the points are (8, 10.5), (0, 10.5)
    /// and (8, 2.5) from the left edge.
    /// </summary>
    private void DrawExpandedSymbol(System.Drawing.Graphics g, System.Drawing.Rectangle rect)
    {
        float scaledFontSize = this.m_scaledMargin;
        float height = (rect.Bottom - rect.Top + scaledFontSize) / 2;
        float left = rect.Left;
        float right = left + scaledFontSize;
        float bottom = height - scaledFontSize;

        var pts = new PointF[3];
        pts[0].X = right;
        pts[0].Y = height;
        pts[1].X = left;
        pts[1].Y = height;
        pts[2].X = right;
        pts[2].Y = bottom;

        using (var brs = new SolidBrush(this.ForeColor))
            g.FillPolygon(brs, pts);
    }

    /// <summary>
    /// Outlines a triangle pointing right for the collapsed state. With m_scaledMargin 8: margin 4,
    /// tip at left + 6.928 on the middle line, base from middle - 4 to middle + 4 on the left edge.
    /// </summary>
    private void DrawCollapsedSymbol(System.Drawing.Graphics g, System.Drawing.Rectangle rect)
    {
        float scaledFontSize = this.m_scaledMargin;
        float height = (rect.Bottom - rect.Top) / 2f;
        float left = rect.Left;

        float margin = scaledFontSize / 2;

        float right = left + margin * 1.732f;

        var pts = new PointF[3];

        pts[0].X = right;
        pts[0].Y = height;

        pts[1].X = left;
        pts[1].Y = height - margin;

        pts[2].X = left;
        pts[2].Y = height + margin;

        using (var pen = new Pen(this.ForeColor))
            g.DrawPolygon(pen, pts);
    }
    #endregion

    #region Form resize
    /// <summary>
    /// Keeps the icon size in step with DPI scaling: a factor of 1.5 gives 12 pixels.
    /// </summary>
    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        base.ScaleControl(factor, specified);
        this.m_scaledMargin = 8 * factor.Height;
    }

    /// <summary>
    /// The calendar popup is not in Controls, so it is disposed here explicitly if it is still
    /// open.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            this.components?.Dispose();

            if (this.m_calendarForm != null && !this.m_calendarForm.IsDisposed)
                this.m_calendarForm.Dispose();
        }

        base.Dispose(disposing);
    }
    #endregion

    /// <summary>
    /// Splits the starting selection into timeline and value ranges, then runs the first model
    /// build with isInitial set. No selection shows the guide as an error. Several areas use the
    /// first and last areas. A single one-row or one-column area is given to both ranges and
    /// separated later by splitSelection.
    /// </summary>
    void CheckForOpenWorkbook(Worksheet workingSheet, Reference[] selection)
    {
        #region validate values
        if (selection == null || selection.Length == 0)
        {
            this.ShowMessageLbl(this.m_resManager.GetString("forecastGuide.Desc"), true);
            return;
        }

        Reference firstReference, lastReference;
        bool assignDefaultRangeToTimeline;
        if (selection.Length == 1)
        {
            assignDefaultRangeToTimeline = true;

            Reference range = selection[0];
            ((WorksheetBase)workingSheet).RefineAccessibleRangeReference(ref range);

            bool rowLen1 = range.RowCount == 1;
            bool colLen1 = range.ColumnCount == 1;

            if (rowLen1 || colLen1)
            {
                firstReference = lastReference = range;
            }
            else if (range.ColumnCount > 2 && range.RowCount == 2)
            {
                firstReference = new Reference(range.Row, range.Column, range.Row, range.Column2);
                lastReference = new Reference(range.Row2, range.Column, range.Row2, range.Column2);
            }
            else
            {
                // Any other block, e.g. B2:D20, uses its first column B2:B20 as timeline and its
                // last column D2:D20 as values; middle columns are dropped.
                firstReference = new Reference(range.Row, range.Column, range.Row2, range.Column);
                lastReference = new Reference(range.Row, range.Column2, range.Row2, range.Column2);
            }
        }
        else
        {
            assignDefaultRangeToTimeline = false;

            firstReference = selection[0];
            lastReference = selection[selection.Length - 1];

            ((WorksheetBase)workingSheet).RefineAccessibleRangeReference(ref firstReference);
            ((WorksheetBase)workingSheet).RefineAccessibleRangeReference(ref lastReference);
        }
        #endregion

        this._timelineRef = new WorksheetReference(workingSheet, firstReference);
        this._valueRef = new WorksheetReference(workingSheet, lastReference);

        this.AddInvalidationFlag(true, false, false, false, false, true, assignDefaultRangeToTimeline, false);
    }

    #region Invalidate
    /// <summary>
    /// The refresh path: rebuildModel re-reads both ranges and rebuilds the model; endChanged,
    /// refillForecast and refreshChart control how much of the preview is rewritten. clearPreview
    /// empties the preview block first, isInitial marks the first build, splitSelection marks a
    /// single starting area, and updateRangeText rewrites the range boxes.
    /// </summary>
    void AddInvalidationFlag(bool rebuildModel, bool endChanged, bool refillForecast, bool refreshChart,
               bool clearPreview = false, bool isInitial = false,
               bool splitSelection = false, bool updateRangeText = false)
    {
        // While a message is showing and any invalid bit is set, only a model rebuild can run;
        // view-only refreshes would work from stale or absent data.
        if (!rebuildModel && this.lbForecastError.Visible && this.m_invalidateFlags > 0)
            return;

        // Set for the whole refresh so the control writes below do not re-enter; it is cleared on
        // success at the end and by ShowMessageLbl on every error exit.
        this.m_bClickButtonDate = true;

        RalraNo spread = this.m_previewSpread;
        SheetView view = spread.ActiveSheet;
        Worksheet activeSheet = view.Worksheet;
        FarPoint.MultilingualResourcesManager res = this.m_resManager;
        const int HeaderRowCount = 1;
        const ManipulationOptions ClearOptions = (ManipulationOptions)3;
        // The argument separator comes from the workbook's formula engine, so the STAT and
        // SEASONALITY formulas parse under the current separator settings.
        string separator = ((WorkbookBase)activeSheet.Workbook).FormulaEngine.ColumnSeparator.ToString();

        IEtsModel etsModel;
        double pMin, pMax;

        #region refresh Model
        if (rebuildModel)
        {
            WorksheetReference timelineRef = this._timelineRef;
            WorksheetReference valueRef = this._valueRef;
            SpreadWorksheet2 timelineSheet = (SpreadWorksheet2)timelineRef.Worksheet;
            SpreadWorksheet2 valueSheet = (SpreadWorksheet2)valueRef.Worksheet;
            // A range box that failed to parse leaves a default reference whose worksheet is null.
            if (timelineSheet == null || valueSheet == null)
            {
                this.ShowMessageLbl(res.GetString("forecastGuide.Desc"), true);
                return;
            }

            Reference timelineRange_ = timelineRef.Range;
            Reference valueRange_ = valueRef.Range;
            // Any range more than one column wide is treated as a row of points.
            bool timelineHorizontal = timelineRange_.ColumnCount != 1;
            bool valueHorizontal = valueRange_.ColumnCount != 1;

            bool hasRangeError = false;
            string errorMessage = null;
            // The timeline must end in numbers while values only need to be non-empty; the
            // timeline is checked first, so its weak-data message takes precedence.
            if (!this.TrimRange(timelineSheet, ref timelineRange_, timelineHorizontal, true))
            {
                hasRangeError = true;
                errorMessage = res.GetString("forecastErr.WeakData");
            }
            else if (!this.TrimRange(valueSheet, ref valueRange_, valueHorizontal, false))
            {
                hasRangeError = true;
                errorMessage = res.GetString("forecastGuide.Desc");
            }

            if (hasRangeError)
            {
                this.ShowMessageLbl(errorMessage, true);
                // On the first build the range boxes are filled even on error, so the user sees
                // and can correct what was taken from the selection.
                if (isInitial)
                {
                    this.mdtTimelineRange.Text = this.GetRangeFormula(timelineRange_, timelineSheet);
                    this.mdtValueRange.Text = this.GetRangeFormula(valueRange_, valueSheet);
                }
                return;
            }

            int timelineCount = timelineRange_.RowCount * timelineRange_.ColumnCount;
            int valueCount = valueRange_.RowCount * valueRange_.ColumnCount;

            // On the first build the larger range becomes the timeline: trimmed counts of 8
            // timeline cells against 10 value cells swap the two ranges and the stored references.
            if (isInitial && timelineCount < valueCount)
            {
                Reference swapRange = timelineRange_;
                timelineRange_ = valueRange_;
                valueRange_ = swapRange;

                WorksheetReference swapRef = this._timelineRef;
                this._timelineRef = this._valueRef;
                this._valueRef = swapRef;
            }

            Reference fullTimeline = this._timelineRef.Range;
            Reference fullValue = this._valueRef.Range;
            Reference alignedValue;

            // When missing points are filled with zeros, or the start came from one area, uneven
            // lengths trim the values by the same offsets removed from the timeline: timeline
            // A1:A20 trimmed to A3:A18 gives leading 2 and trailing 2, so B1:B20 becomes B3:B18.
            if ((this.P_FillMissing == 0 || splitSelection) && timelineCount != valueCount)
            {
                int leading, trailing;
                if (timelineHorizontal)
                {
                    leading = timelineRange_.Column - fullTimeline.Column;
                    trailing = fullTimeline.Column2 - timelineRange_.Column2;
                }
                else
                {
                    leading = timelineRange_.Row - fullTimeline.Row;
                    trailing = fullTimeline.Row2 - timelineRange_.Row2;
                }

                alignedValue = valueHorizontal
                    ? new Reference(fullValue.Row, fullValue.Column + leading, fullValue.Row2, fullValue.Column2 - trailing)
                    : new Reference(fullValue.Row + leading, fullValue.Column, fullValue.Row2 - trailing, fullValue.Column2);
            }
            else
                alignedValue = valueRange_;

            if (isInitial || updateRangeText)
            {
                this.mdtTimelineRange.Text = this.GetRangeFormula(timelineRange_, timelineSheet);
                this.mdtValueRange.Text = this.GetRangeFormula(splitSelection ? alignedValue : valueRange_, valueSheet);
            }

            // Later rebuilds replace the preview sheet with a fresh view without headers,
            // gridlines or selection; any chart on the old sheet goes with it, so a new one is
            // created below.
            if (!isInitial)
            {
                activeSheet.Delete(false);
                view = spread.AddNewSheetView(-1, null, -1, -1, true, false);
                activeSheet = view.Worksheet;
                view.ColumnHeader.Visible = false;
                view.RowHeader.Visible = false;
                view.ColumnFooter.Visible = false;
                view.VerticalGridLine.Width = 0;
                view.HorizontalGridLine.Width = 0;
                view.SelectionStyle = SelectionStyles.None;
            }

            int SHEET_MAXIMUM_ROW_COUNT
                = Math.Max(timelineRange_.RowCount, valueRange_.RowCount)
                + ExtendedRowCountFromDataRow + 1;

            // Grows the preview sheet to the longer range plus the extension and one header row,
            // and never shrinks it.
            if (((WorksheetBase)activeSheet).RowCount < SHEET_MAXIMUM_ROW_COUNT)
                ((WorksheetBase)activeSheet).RowCount = SHEET_MAXIMUM_ROW_COUNT;

            bool? checkSizes = null;
            // In zero-fill mode the aligned value range is used and the shape check is skipped.
            if (this.P_FillMissing == 0)
            {
                valueRange_ = alignedValue;
                checkSizes = false;
            }

            // A string in the first timeline cell counts as a header and is skipped. The value
            // range then also skips its first cell when that cell is a string or empty, e.g.
            // Date/Sales headers move both ranges down one row.
            bool timelineHasHeader = ((WorksheetBase)timelineSheet).GetValue(timelineRange_.Row, timelineRange_.Column) is string;
            bool valueHasHeader = timelineHasHeader
                            ? ((WorksheetBase)valueSheet).GetValue(valueRange_.Row, valueRange_.Column) is string : false;

            if (timelineHasHeader)
            {
                this.m_timelineHeader = (string)((WorksheetBase)timelineSheet).GetValue(timelineRange_.Row, timelineRange_.Column);
                if (timelineHorizontal)
                    timelineRange_.Column++;
                else
                    timelineRange_.Row++;

                if (valueHasHeader)
                    this.m_valueHeader = (string)((WorksheetBase)valueSheet).GetValue(valueRange_.Row, valueRange_.Column);

                if (valueHasHeader || ((WorksheetBase)valueSheet).GetValue(valueRange_.Row, valueRange_.Column) == null)
                {
                    if (valueHorizontal)
                        valueRange_.Column++;
                    else
                        valueRange_.Row++;
                }
            }
            else
                this.m_timelineHeader = this.m_valueHeader = null;

            if (!checkSizes.HasValue)
            {
                // For a first build from one area with uneven lengths, the timeline is trimmed by
                // the offsets the value range now has, and the shape check is skipped.
                if (isInitial && splitSelection)
                {
                    if (timelineCount != valueCount)
                    {
                        int leading, trailing;
                        if (timelineHorizontal)
                        {
                            leading = valueRange_.Column - fullValue.Column;
                            trailing = fullValue.Column2 - valueRange_.Column2;
                        }
                        else
                        {
                            leading = valueRange_.Row - fullValue.Row;
                            trailing = fullValue.Row2 - valueRange_.Row2;
                        }

                        timelineRange_ = timelineHorizontal
                            ? new Reference(fullTimeline.Row, fullTimeline.Column + leading, fullTimeline.Row2, fullTimeline.Column2 - trailing)
                            : new Reference(fullTimeline.Row + leading, fullTimeline.Column, fullTimeline.Row2 - trailing, fullTimeline.Column2);
                    }
                    checkSizes = false;
                }
                else
                    checkSizes = true;
            }

            // In all other cases the timeline and value ranges must have equal shape before the
            // model is built.
            if (checkSizes.Value && !this.CheckTimelineAndValue(ref timelineRange_, ref valueRange_))
                return;

            etsModel = SpreadsheetHelper.GenerateEtsModel(
                new WorksheetReference(valueSheet, valueRange_),
                new WorksheetReference(timelineSheet, timelineRange_),
                this.P_FillMissing, this.GetDuplAggFunctionByOption(this.P_Dup),
                out CalcError calcErr);

            // A calculation error and a null model have different messages; a null model is
            // reported as an uneven timeline.
            if (calcErr != CalcError.None)
            {
                this.ShowMessageLbl(res.GetString("forecastErr.Calculation"), true);
                return;
            }

            if (etsModel == null)
            {
                this.ShowMessageLbl(res.GetString("forecastErr.TimelineNotEven"), true);
                return;
            }

            this.m_etsModel = etsModel;
            // A successful rebuild clears every invalid bit, including the Chart bit left by an
            // earlier error.
            this.m_invalidateFlags = 0;

            int etsTimelineCount = etsModel.Count;
            double[] timeline = etsModel.Timelines;

            #region Season
            CellRelation absolute = default(CellRelation);
            var timelineRangeRef = new GrapeCity.CalcEngine.RangeReference(
                timelineRange_.Row, timelineRange_.Column, absolute,
                timelineRange_.Row2, timelineRange_.Column2, absolute);
            var valueRangeRef = new GrapeCity.CalcEngine.RangeReference(
                valueRange_.Row, valueRange_.Column, absolute,
                valueRange_.Row2, valueRange_.Column2, absolute);

            // Both formulas use A1 text built from the trimmed ranges, whatever reference style
            // the workbook uses.
            string timeRef = GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(timelineRangeRef, (IReferenceSource)timelineSheet, null);
            string valRef  = GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(valueRangeRef, (IReferenceSource)valueSheet, null);

            // Builds a formula shaped like FORECAST.ETS.STAT(values, timeline, 8) and evaluates it
            // on the timeline sheet; a non-numeric result is reported as an uneven timeline.
            StringBuilder formula1 = StringBuilderCache.Acquire(InitialFormulaStringBuilderCapacity);
            formula1.Append(StattFormat);
            formula1.Append(valRef + separator + timeRef);
            formula1.Append(separator + ForecastStatisticType + ")");

            if (!this.GetValueFromFormulaString(timelineSheet,
                StringBuilderCache.GetStringAndRelease(formula1), out double step))
            {
                this.ShowMessageLbl(res.GetString("forecastErr.TimelineNotEven"), true);
                return;
            }

            // The first timeline cell's number format decides date, time or number handling; it is
            // stored as m_timeNumberFormat for GetValues.
            GrapeCity.Spreadsheet.NumberFormat numberFormat = ((Worksheet)timelineSheet).GetStyleFormat(
                       timelineRange_.Row, timelineRange_.Column, false).NumberFormat;
            GrapeCity.Spreadsheet.IFormatter valueFormatter = numberFormat.GetFormatter(
                                activeSheet.Workbook, activeSheet.WorkbookSet.Culture);

            // The seasonality formula passes the fill-missing index as its third argument, so
            // detection follows the zeros or interpolation choice.
            var formula2 = StringBuilderCache.Acquire(InitialFormulaStringBuilderCapacity);
            formula2.Append(FormulaFormat);
            formula2.Append(valRef + separator + timeRef);
            formula2.Append(separator);
            formula2.Append(this.P_FillMissing);
            formula2.Append(")");

            double formValue;
            // In auto mode the detected season is written to the manual box (Value and Tag) and
            // kept in the auto radio's Tag for rdoSeasonalAuto_CheckedChanged. In manual mode the
            // manual Tag is used, and a null Tag converts to 0.
            if (this.rdoSeasonalAuto.Checked)
            {
                if (this.GetValueFromFormulaString(timelineSheet,
                    StringBuilderCache.GetStringAndRelease(formula2), out formValue))
                {
                    object autoTag;
                    this.updownSeasonalManual.Tag = autoTag = (this.updownSeasonalManual.Value
                                = Convert.ToDecimal(formValue));
                    this.rdoSeasonalAuto.Tag = autoTag; //assign SeasonalAuto value
                }
                else
                {
                    this.ShowMessageLbl(res.GetString("forecastErr.Invalid"), true);
                    return;
                }
            }
            else
                formValue = Convert.ToDouble(this.updownSeasonalManual.Tag);

            // The full layout runs once per new timeline. Later rebuilds in zero-fill mode only
            // move the limits with rangeOnly, so user-chosen start and end values are kept.
            if (this.m_bAutoSeason)
            {
                this.m_bAutoSeason = false;

                bool containsDate = !valueFormatter.IsGeneral() && valueFormatter.ContainsDateFormat();
                bool containsTime = !valueFormatter.IsGeneral() && valueFormatter.ContainsTimeFormat();

                this.SetupForecastLimits(containsDate, containsTime, timeline[0], timeline[etsTimelineCount - 1],
                    step, formValue, false);
            }
            else if (this.P_FillMissing == 0)
            {
                bool containsDate = !valueFormatter.IsGeneral() && valueFormatter.ContainsDateFormat();
                bool containsTime = !valueFormatter.IsGeneral() && valueFormatter.ContainsTimeFormat();
                this.SetupForecastLimits(containsDate, containsTime, timeline[0], timeline[etsTimelineCount - 1],
                    step, formValue, true);
            }

            this.m_timeNumberFormat = numberFormat;
            this.m_valueNumberFormat = ((Worksheet)valueSheet).GetStyleFormat(valueRange_.Row, valueRange_.Column, false).NumberFormat;
            #endregion
        }
        else
            etsModel = this.m_etsModel;
        #endregion

        #region View
        int timeIndex;
        // The start must map to an index inside the model. An unparseable time or a start past the
        // last point shows the invalid message without setting the error bit.
        if (!this.GetValues(out pMin, out pMax) || (timeIndex = etsModel.GetTimelineIndex(pMin)) >= etsModel.Count)
        {
            this.ShowMessageLbl(res.GetString("forecastErr.Invalid"), false);
            return;
        }

        // A start at index 0 leaves no history before the forecast, so it is reported as weak
        // data.
        if (timeIndex <= 0)
        {
            this.ShowMessageLbl(res.GetString("forecastErr.WeakData"), false);
            return;
        }

        int firstForecastRow = HeaderRowCount + timeIndex;
        bool isLineChart = this.P_AreaChartRequested;
        // Clears the forecast block below the header before refilling; the row argument is one
        // smaller for the line chart.
        if (clearPreview)
            activeSheet.Clear(HeaderRowCount, 2, isLineChart ? firstForecastRow - 1 : firstForecastRow, 4, ClearOptions);

        int endIndex = etsModel.GetTimelineIndex(pMax);
        double previousEnd = double.NaN;
        // When the end moved, the refill starts from the earlier of the old and new ends: with a
        // stored end of 39, a new endIndex of 45 starts at timeline(39), while 30 starts at
        // timeline(29).
        if (endChanged)
        {
            int lastEnd = this.m_lastEndIndex;
            if (lastEnd < endIndex)
                previousEnd = etsModel.GetTimeline(lastEnd);
            else
                previousEnd = etsModel.GetTimeline(endIndex - 1);
        }
        this.m_lastEndIndex = endIndex - 1;

        bool modelChanged = rebuildModel;
        // A rebuilt model forces a refill, and any refill forces a chart refresh.
        refillForecast |= modelChanged | endChanged;
        refreshChart |= refillForecast;

        double level = this.P_Level;
        // FillForecast writes timeline, values and forecast columns into the preview sheet and
        // returns the written range, with the label format string in Details.
        ActionResult<object> result = CreateForecastSheetCommand.FillForecast(etsModel, timeIndex, previousEnd, pMax, activeSheet,
            this.P_Season, this.P_FillMissing, level, isLineChart, this.m_timeNumberFormat, this.m_valueNumberFormat,
            this.m_timelineHeader, this.m_valueHeader, false, false, modelChanged, refillForecast, refreshChart);
        if (!result.Success)
        {
            this.ShowMessageLbl(res.GetString("forecastErr.Invalid"), false);
            return;
        }

        bool hasConfidence = !(double.IsNaN(level) || double.IsInfinity(level));
        Reference output = ((WorksheetReference)result.Value).Range;
        int top = output.Row;
        int bottom = output.Row2;
        int left = output.Column;
        int right = output.Column2;

        // The first column below the header holds categories, and the header row plus the
        // remaining columns hold the series.
        Reference categories = new Reference(top + 1, left, bottom, left);
        Reference series = new Reference(top, left + 1, bottom, right);
        string labels = result.Details;

        // The first refresh, or one after a sheet or chart-type change, creates the chart; later
        // refreshes rebind the existing chart to the new ranges.
        if (view.Charts.Count == 0)
            CreateForecastChart(isLineChart, view, series, categories, this.m_expandedPreviewRect, false, labels);
        else
        {
            int seriesCount = right - left;
            int dataRowCount = bottom - top;
            bool restoreStyles = this.m_bDbgLg_ChartCreateFailed && seriesCount > 1;

            SpreadChart chart = view.Charts[0];
            chart.GenerateFromCellRanges(view,
                new CellRange(top + 1, left, dataRowCount, 1),
                new CellRange(top, left + 1, 1, seriesCount),
                new CellRange(top + 1, left + 1, dataRowCount, seriesCount), true, false);
            setIndexAxisLabelRotationFromRowCount(((YPlotArea)chart.Model.PlotAreas[0]).XAxis, dataRowCount);

            // A chart that had fallen to one series and now has more gets its styles back; a
            // single series drops the label areas and sets the flag, so styles return later.
            if (restoreStyles)
            {
                this.ApplySeriesStyles(hasConfidence);
                this.m_bDbgLg_ChartCreateFailed = false;
            }
            else if (seriesCount == 1)
            {
                this.m_bDbgLg_ChartCreateFailed = true;
                chart.Model.LabelAreas.Clear();
            }
        }

        // Hiding the message here re-enables Create through the VisibleChanged handler.
        this.lbForecastError.Visible = false;
        this.m_bClickButtonDate = false;
        #endregion
    }
    #endregion

    #endregion

    #region resources
    /// <summary>
    /// Loads texts, tooltips and images. The order of combo items matters: the duplicate list must
    /// match GetDuplAggFunctionByOption through P_Dup, and the fill list index is passed as the
    /// fill-missing argument.
    /// </summary>
    void ApplyLocalizedTexts()
    {
        FarPoint.MultilingualResourcesManager res = this.m_resManager;

        this.Text = res.GetString("this.Text");
        this.lbDesciption.Text = res.GetString("lbDesciption.Text");
        this.lbForecastEnd.Text = res.GetString("lbForecastEnd.Text");
        this.lbForecastStart.Text = res.GetString("lbForecastStart.Text");
        this.lbOption.Text = res.GetString("chkOption.Text");
        this.chkConfidenceInterval.Text = res.GetString("chkConfidenceInterval.Text");
        this.lbSeasonality.Text = res.GetString("lbSeasonality.Text");
        this.rdoSeasonalAuto.Text = res.GetString("rdoSeasonalAuto.Text");
        this.rdoSeasonalManual.Text = res.GetString("rdoSeasonalManual.Text");
        this.chkIncludeStatistic.Text = res.GetString("chkIncludeStatistic.Text");
        this.lbTimelineRange.Text = res.GetString("lbTimelineRange.Text");
        this.lbValueRange.Text = res.GetString("lbValueRange.Text");
        this.lbFillMissingPoint.Text = res.GetString("lbFillMissingPoint.Text");
        this.lbAggregateDup.Text = res.GetString("lbAggregateDup.Text");
        this.btnCreate.Text = res.GetString("btnCreate.Text");
        this.btnCancel.Text = res.GetString("btnCanel.Text");

        this.cboAggregateDup.Items.AddRange(new object[]
        {
            res.GetString("AggregateDup.Average"),
            res.GetString("AggregateDup.Count"),
            res.GetString("AggregateDup.CountA"),
            res.GetString("AggregateDup.Max"),
            res.GetString("AggregateDup.Median"),
            res.GetString("AggregateDup.Min"),
            res.GetString("AggregateDup.Sum")
        });
        this.cboFillMissingPoint.Items.AddRange(new object[]
        {
            res.GetString("FillMissing.Zeros"),
            res.GetString("FillMissing.Interpolation")
        });

        this.toolTip.SetToolTip(this.btnLineChart, res.GetString("btnLineChart.Tooltip"));
        this.toolTip.SetToolTip(this.btnColumnChart, res.GetString("btnColumnChart.Tooltip"));
        this.toolTip.SetToolTip(this.updownConfidence, res.GetString("updownConfidence.Tooltip"));

        string seasonalityTip = res.GetString("seasonality.Tooltip");
        this.toolTip.SetToolTip(this.rdoSeasonalAuto, seasonalityTip);
        this.toolTip.SetToolTip(this.rdoSeasonalManual, seasonalityTip);
        // The range in the tooltip matches the Maximum the designer sets on the manual seasonal
        // box.
        this.toolTip.SetToolTip(this.updownSeasonalManual, string.Format(res.GetString("LimitRangeDataTemplate.Tooltip"), 0, 999999999));

        string timelineTip = res.GetString("mdtTimelineRange.Tooltip");
        string valueTip = res.GetString("mdtValueRange.Tooltip");
        this.toolTip.SetToolTip(this.mdtTimelineRange.TextBox, timelineTip);
        this.toolTip.SetToolTip(this.lbTimelineRange, timelineTip);
        this.toolTip.SetToolTip(this.mdtValueRange.TextBox, valueTip);
        this.toolTip.SetToolTip(this.lbValueRange, valueTip);
        this.toolTip.SetToolTip(this.chkIncludeStatistic, res.GetString("chkIncludeStats.Tooltip"));

        string startTip = res.GetString("lbForecastStart.Tooltip");
        string endTip = res.GetString("lbForecastEnd.Tooltip");
        this.toolTip.SetToolTip(this.updownForecastEnd, endTip);
        this.toolTip.SetToolTip(this.lbForecastEnd, endTip);
        this.toolTip.SetToolTip(this.updownForecastStart, startTip);
        this.toolTip.SetToolTip(this.lbForecastStart, startTip);
        this.toolTip.SetToolTip(this.txtDateEnd, endTip);
        this.toolTip.SetToolTip(this.txtDateStart, startTip);
        this.toolTip.SetToolTip(this.cboForecastEnd, endTip);
        this.toolTip.SetToolTip(this.cboForecastStart, startTip);

        // Images are read from the assembly that defines RalraNo, using its embedded resource
        // names.
        Assembly assembly = typeof(RalraNo).Assembly;
        this.btnColumnChart.BackgroundImage = new Bitmap(assembly.GetManifestResourceStream("FarPoint.Win.Spread.SpreadResources.Chart.ChartColumn.png"));
        this.btnColumnChart.BackgroundImageLayout = ImageLayout.Center;
        this.btnLineChart.BackgroundImage = new Bitmap(assembly.GetManifestResourceStream("FarPoint.Win.Spread.SpreadResources.Chart.ChartLine.png"));
        this.btnLineChart.BackgroundImageLayout = ImageLayout.Center;

        this.btnDateStart.BackgroundImage = this.btnDateEnd.BackgroundImage = DPIUtils.GetImage(assembly, "FarPoint.Win.Spread.SpreadResources.EnhancedFilter.DateTimePicker.png", DPIUtils.ScaleFactor);
        this.btnDateStart.BackgroundImageLayout = this.btnDateEnd.BackgroundImageLayout = ImageLayout.Center;
    }

    /// <summary>
    /// Fills both time combos with 48 half-hour slots in the current culture's short format; index
    /// 3 is 1:30 AM in an en-US culture. It then creates the preview spread, sets defaults
    /// (Average, interpolation, 95%) and processes the starting selection.
    /// </summary>
    void InitializeSpread(Worksheet sheet, Reference[] selection)
    {
        string[] times = new string[48];
        for (int i = 0; i < times.Length; i++)
            times[i] = DateTime.MinValue.AddHours(i * 0.5).ToShortTimeString();

        this.cboForecastStart.Items.AddRange(times);
        this.cboForecastEnd.Items.AddRange(times);

        LockedSpread preview = new LockedSpread(null, false);
        preview.SpreadScaleMode = FarPoint.Win.Spread.ScaleMode.ZoomDpiSupport;
        preview.Dock = DockStyle.Fill;
        preview.IsDirty = false;
        this.m_previewSpread = preview;
        // The rectangle is taken before the spread is docked, and later charts are created with
        // these bounds.
        this.m_expandedPreviewRect = this.pnlPreview.ClientRectangle;
        this.pnlPreview.Controls.Add(preview);

        this.btnLineChart.Click += new EventHandler(this.ChartButton_Click);
        this.btnColumnChart.Click += new EventHandler(this.ChartButton_Click);
        this.lbForecastError.VisibleChanged += new EventHandler(this.lbForecastError_VisibleChanged);

        this.m_bHasChart = true;
        // These defaults are set before HookEvents runs, so they do not reach
        // ComboBox_SelectedIndexChanged or updown_ValueChanged.
        this.cboAggregateDup.SelectedIndex = 0;
        this.cboFillMissingPoint.SelectedIndex = 1;
        this.updownConfidence.Value = 95M;

        this.CheckForOpenWorkbook(sheet, selection);
    }
    #endregion

    #region designer
    /// <summary>
    /// Designer-style layout of the options panel, the top panel with preview and end controls, and
    /// the button row. ApplyLocalizedTexts and InitializeSpread run before layout resumes and while
    /// the up-downs are still inside BeginInit, so the first model build writes their limits and
    /// values before range checks are applied at EndInit.
    /// </summary>
    void InitializeComponent(Worksheet sheet, Reference[] selection)
    {
        this.components = new Container();
        this.pnlCollapsed = new Panel();
        this.cboForecastStart = new ComboBox();
        this.lbDayStart = new Label();
        this.updownForecastStart = new NumericUpDown();
        this.mdtValueRange = new ModelessTextBox();
        this.mdtTimelineRange = new ModelessTextBox();
        this.cboAggregateDup = new ComboBox();
        this.cboFillMissingPoint = new ComboBox();
        this.lbAggregateDup = new Label();
        this.lbFillMissingPoint = new Label();
        this.lbValueRange = new Label();
        this.lbTimelineRange = new Label();
        this.chkIncludeStatistic = new CheckBox();
        this.updownSeasonalManual = new NumericUpDown();
        this.rdoSeasonalManual = new RadioButton();
        this.rdoSeasonalAuto = new RadioButton();
        this.lbSeasonality = new Label();
        this.updownConfidence = new SuffixNumericUpDown();
        this.chkConfidenceInterval = new CheckBox();
        this.lbForecastStart = new Label();
        this.btnCreate = new Button();
        this.btnCancel = new Button();
        this.pnlTop = new Panel();
        this.cboForecastEnd = new ComboBox();
        this.lbDayEnd = new Label();
        this.lbOption = new FocusableLabel();
        this.updownForecastEnd = new NumericUpDown();
        this.collapsedIcon = new Control();
        this.pnlPreview = new Panel();
        this.lbForecastError = new Label();
        this.lbDesciption = new Label();
        this.btnLineChart = new Button();
        this.btnColumnChart = new Button();
        this.lbForecastEnd = new Label();
        this.pnlButtons = new Panel();
        this.toolTip = new ToolTip(this.components);
        this.pnlDateEnd = new Panel();
        this.btnDateEnd = new Control();
        this.txtDateEnd = new TextBox();
        this.pnlDateStart = new Panel();
        this.txtDateStart = new TextBox();
        this.btnDateStart = new Control();
        this.pnlCollapsed.SuspendLayout();
        ((ISupportInitialize)this.updownForecastStart).BeginInit();
        ((ISupportInitialize)this.updownSeasonalManual).BeginInit();
        ((ISupportInitialize)this.updownConfidence).BeginInit();
        this.pnlTop.SuspendLayout();
        ((ISupportInitialize)this.updownForecastEnd).BeginInit();
        this.pnlPreview.SuspendLayout();
        this.pnlButtons.SuspendLayout();
        this.pnlDateEnd.SuspendLayout();
        this.pnlDateStart.SuspendLayout();
        this.SuspendLayout();
        //
        // pnlCollapsed
        //
        this.pnlCollapsed.Controls.Add(this.pnlDateStart);
        this.pnlCollapsed.Controls.Add(this.cboForecastStart);
        this.pnlCollapsed.Controls.Add(this.lbDayStart);
        this.pnlCollapsed.Controls.Add(this.updownForecastStart);
        this.pnlCollapsed.Controls.Add(this.mdtValueRange);
        this.pnlCollapsed.Controls.Add(this.mdtTimelineRange);
        this.pnlCollapsed.Controls.Add(this.cboAggregateDup);
        this.pnlCollapsed.Controls.Add(this.cboFillMissingPoint);
        this.pnlCollapsed.Controls.Add(this.lbAggregateDup);
        this.pnlCollapsed.Controls.Add(this.lbFillMissingPoint);
        this.pnlCollapsed.Controls.Add(this.lbValueRange);
        this.pnlCollapsed.Controls.Add(this.lbTimelineRange);
        this.pnlCollapsed.Controls.Add(this.chkIncludeStatistic);
        this.pnlCollapsed.Controls.Add(this.updownSeasonalManual);
        this.pnlCollapsed.Controls.Add(this.rdoSeasonalManual);
        this.pnlCollapsed.Controls.Add(this.rdoSeasonalAuto);
        this.pnlCollapsed.Controls.Add(this.lbSeasonality);
        this.pnlCollapsed.Controls.Add(this.updownConfidence);
        this.pnlCollapsed.Controls.Add(this.chkConfidenceInterval);
        this.pnlCollapsed.Controls.Add(this.lbForecastStart);
        this.pnlCollapsed.Dock = DockStyle.Top;
        this.pnlCollapsed.Name = "pnlCollapsed";
        this.pnlCollapsed.AutoSize = true;
        this.pnlCollapsed.Padding = new Padding(0);
        this.pnlCollapsed.TabIndex = 2;
        this.pnlCollapsed.Visible = false;
        this.pnlCollapsed.ClientSizeChanged += new EventHandler(this.pnlCollapsed_ClientSizeChanged);
        //
        // cboForecastStart
        //
        this.cboForecastStart.IntegralHeight = false;
        this.cboForecastStart.Location = new Point(280, 7);
        this.cboForecastStart.MaxDropDownItems = 7;
        this.cboForecastStart.Name = "cboForecastStart";
        this.cboForecastStart.Size = new Size(80, 21);
        this.cboForecastStart.TabIndex = 3;
        this.cboForecastStart.Visible = false;
        //
        // lbDayStart
        //
        this.lbDayStart.AutoSize = true;
        this.lbDayStart.Location = new Point(230, 11);
        this.lbDayStart.Name = "lbDayStart";
        this.lbDayStart.Size = new Size(26, 13);
        this.lbDayStart.TabIndex = 2;
        this.lbDayStart.Text = "Day";
        this.lbDayStart.Visible = false;
        //
        // updownForecastStart
        //
        this.updownForecastStart.Location = new Point(141, 7);
        this.updownForecastStart.Name = "updownForecastStart";
        this.updownForecastStart.Size = new Size(60, 20);
        this.updownForecastStart.TabIndex = 1;
        //
        // mdtValueRange
        //
        this.mdtValueRange.AutoExcludeSheetName = false;
        this.mdtValueRange.AutoIncludeEqualSign = false;
        this.mdtValueRange.DisableText = "";
        this.mdtValueRange.FormulaAsRelative = false;
        this.mdtValueRange.IsCompact = false;
        this.mdtValueRange.LastText = "";
        this.mdtValueRange.Location = new Point(447, 73);
        this.mdtValueRange.Name = "mdtValueRange";
        this.mdtValueRange.Size = new Size(208, 22);
        this.mdtValueRange.TabIndex = 14;
        //
        // mdtTimelineRange
        //
        this.mdtTimelineRange.AutoExcludeSheetName = false;
        this.mdtTimelineRange.AutoIncludeEqualSign = false;
        this.mdtTimelineRange.DisableText = "";
        this.mdtTimelineRange.FormulaAsRelative = false;
        this.mdtTimelineRange.IsCompact = false;
        this.mdtTimelineRange.LastText = "";
        this.mdtTimelineRange.Location = new Point(447, 41);
        this.mdtTimelineRange.Name = "mdtTimelineRange";
        this.mdtTimelineRange.Size = new Size(208, 22);
        this.mdtTimelineRange.TabIndex = 12;
        //
        // cboAggregateDup
        //
        this.cboAggregateDup.DropDownStyle = ComboBoxStyle.DropDownList;
        this.cboAggregateDup.Location = new Point(511, 138);
        this.cboAggregateDup.Name = "cboAggregateDup";
        this.cboAggregateDup.Size = new Size(144, 21);
        this.cboAggregateDup.TabIndex = 18;
        //
        // cboFillMissingPoint
        //
        this.cboFillMissingPoint.DropDownStyle = ComboBoxStyle.DropDownList;
        this.cboFillMissingPoint.Location = new Point(511, 107);
        this.cboFillMissingPoint.Name = "cboFillMissingPoint";
        this.cboFillMissingPoint.Size = new Size(144, 21);
        this.cboFillMissingPoint.TabIndex = 16;
        //
        // lbAggregateDup
        //
        this.lbAggregateDup.AutoSize = true;
        this.lbAggregateDup.Location = new Point(350, 142);
        this.lbAggregateDup.Name = "lbAggregateDup";
        this.lbAggregateDup.Size = new Size(139, 13);
        this.lbAggregateDup.TabIndex = 17;
        this.lbAggregateDup.Text = "Aggregate Duplicates Using";
        //
        // lbFillMissingPoint
        //
        this.lbFillMissingPoint.AutoSize = true;
        this.lbFillMissingPoint.Location = new Point(350, 110);
        this.lbFillMissingPoint.Name = "lbFillMissingPoint";
        this.lbFillMissingPoint.Size = new Size(119, 13);
        this.lbFillMissingPoint.TabIndex = 15;
        this.lbFillMissingPoint.Text = "Fill Missing Points Using";
        //
        // lbValueRange
        //
        this.lbValueRange.AutoSize = true;
        this.lbValueRange.Location = new Point(350, 77);
        this.lbValueRange.Name = "lbValueRange";
        this.lbValueRange.Size = new Size(74, 13);
        this.lbValueRange.TabIndex = 13;
        this.lbValueRange.Text = "Values Range";
        //
        // lbTimelineRange
        //
        this.lbTimelineRange.AutoSize = true;
        this.lbTimelineRange.Location = new Point(350, 45);
        this.lbTimelineRange.Name = "lbTimelineRange";
        this.lbTimelineRange.Size = new Size(81, 13);
        this.lbTimelineRange.TabIndex = 11;
        this.lbTimelineRange.Text = "Timeline Range";
        //
        // chkIncludeStatistic
        //
        this.chkIncludeStatistic.AutoSize = true;
        this.chkIncludeStatistic.Location = new Point(44, 142);
        this.chkIncludeStatistic.Name = "chkIncludeStatistic";
        this.chkIncludeStatistic.Size = new Size(145, 17);
        this.chkIncludeStatistic.TabIndex = 10;
        this.chkIncludeStatistic.Text = "Include forecast statistics";
        this.chkIncludeStatistic.UseVisualStyleBackColor = true;
        //
        // updownSeasonalManual
        //
        this.updownSeasonalManual.Enabled = false;
        this.updownSeasonalManual.Location = new Point(141, 111);
        this.updownSeasonalManual.Maximum = new decimal(new int[] { 999999999, 0, 0, 0 });
        this.updownSeasonalManual.Name = "updownSeasonalManual";
        this.updownSeasonalManual.Size = new Size(60, 20);
        this.updownSeasonalManual.TabIndex = 9;
        this.updownSeasonalManual.ThousandsSeparator = true;
        //
        // rdoSeasonalManual
        //
        this.rdoSeasonalManual.AutoSize = true;
        this.rdoSeasonalManual.Location = new Point(44, 113);
        this.rdoSeasonalManual.Name = "rdoSeasonalManual";
        this.rdoSeasonalManual.Size = new Size(86, 17);
        this.rdoSeasonalManual.TabIndex = 8;
        this.rdoSeasonalManual.Text = "Set Manually";
        this.rdoSeasonalManual.UseVisualStyleBackColor = true;
        this.rdoSeasonalManual.CheckedChanged += new EventHandler(this.rdoSeasonalManual_CheckedChanged);
        //
        // rdoSeasonalAuto
        //
        this.rdoSeasonalAuto.AutoSize = true;
        this.rdoSeasonalAuto.Checked = true;
        this.rdoSeasonalAuto.Location = new Point(44, 92);
        this.rdoSeasonalAuto.Name = "rdoSeasonalAuto";
        this.rdoSeasonalAuto.Size = new Size(122, 17);
        this.rdoSeasonalAuto.TabIndex = 7;
        this.rdoSeasonalAuto.TabStop = true;
        this.rdoSeasonalAuto.Text = "Detect Automatically";
        this.rdoSeasonalAuto.UseVisualStyleBackColor = true;
        this.rdoSeasonalAuto.CheckedChanged += new EventHandler(this.rdoSeasonalAuto_CheckedChanged);
        //
        // lbSeasonality
        //
        this.lbSeasonality.AutoSize = true;
        this.lbSeasonality.Location = new Point(41, 74);
        this.lbSeasonality.Name = "lbSeasonality";
        this.lbSeasonality.Size = new Size(61, 13);
        this.lbSeasonality.TabIndex = 6;
        this.lbSeasonality.Text = "Seasonality";
        //
        // updownConfidence
        //
        this.updownConfidence.Location = new Point(190, 42);
        this.updownConfidence.Name = "updownConfidence";
        this.updownConfidence.Size = new Size(60, 20);
        this.updownConfidence.TabIndex = 5;
        this.updownConfidence.ResetOnInvalid = false;
        this.updownConfidence.Maximum = new decimal(9999, 0, 0, false, 2);
        //
        // chkConfidenceInterval
        //
        this.chkConfidenceInterval.AutoSize = true;
        this.chkConfidenceInterval.Checked = true;
        this.chkConfidenceInterval.CheckState = CheckState.Checked;
        this.chkConfidenceInterval.Location = new Point(44, 44);
        this.chkConfidenceInterval.Name = "chkConfidenceInterval";
        this.chkConfidenceInterval.Size = new Size(118, 17);
        this.chkConfidenceInterval.TabIndex = 4;
        this.chkConfidenceInterval.Text = "Confidence Interval";
        this.chkConfidenceInterval.UseVisualStyleBackColor = true;
        this.chkConfidenceInterval.CheckedChanged += new EventHandler(this.chkConfidenceInterval_CheckedChanged);
        //
        // lbForecastStart
        //
        this.lbForecastStart.AutoSize = true;
        this.lbForecastStart.Location = new Point(41, 11);
        this.lbForecastStart.Name = "lbForecastStart";
        this.lbForecastStart.Size = new Size(73, 13);
        this.lbForecastStart.TabIndex = 0;
        this.lbForecastStart.Text = "Forecast Start";
        //
        // btnCreate
        //
        this.btnCreate.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.btnCreate.Location = new Point(506, 16);
        this.btnCreate.Name = "btnCreate";
        this.btnCreate.Size = new Size(75, 23);
        this.btnCreate.TabIndex = 0;
        this.btnCreate.Text = "Create";
        this.btnCreate.UseVisualStyleBackColor = true;
        this.btnCreate.Click += new EventHandler(this.btnCreate_Click);
        //
        // btnCancel
        //
        this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.btnCancel.DialogResult = DialogResult.Cancel;
        this.btnCancel.Location = new Point(589, 16);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new Size(75, 23);
        this.btnCancel.TabIndex = 1;
        this.btnCancel.Text = "Cancel";
        this.btnCancel.UseVisualStyleBackColor = true;
        this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
        //
        // pnlTop
        //
        this.pnlTop.Controls.Add(this.pnlDateEnd);
        this.pnlTop.Controls.Add(this.cboForecastEnd);
        this.pnlTop.Controls.Add(this.lbDayEnd);
        this.pnlTop.Controls.Add(this.lbOption);
        this.pnlTop.Controls.Add(this.updownForecastEnd);
        this.pnlTop.Controls.Add(this.collapsedIcon);
        this.pnlTop.Controls.Add(this.pnlPreview);
        this.pnlTop.Controls.Add(this.lbDesciption);
        this.pnlTop.Controls.Add(this.btnLineChart);
        this.pnlTop.Controls.Add(this.btnColumnChart);
        this.pnlTop.Controls.Add(this.lbForecastEnd);
        this.pnlTop.Dock = DockStyle.Top;
        this.pnlTop.Location = new Point(0, 0);
        this.pnlTop.Name = "pnTop";
        this.pnlTop.Size = new Size(674, 460);
        this.pnlTop.TabIndex = 1;
        //
        // cboForecastEnd
        //
        this.cboForecastEnd.IntegralHeight = false;
        this.cboForecastEnd.Location = new Point(280, 405);
        this.cboForecastEnd.MaxDropDownItems = 7;
        this.cboForecastEnd.Name = "cboForecastEnd";
        this.cboForecastEnd.Size = new Size(80, 21);
        this.cboForecastEnd.TabIndex = 7;
        this.cboForecastEnd.Visible = false;
        //
        // lbDayEnd
        //
        this.lbDayEnd.AutoSize = true;
        this.lbDayEnd.Location = new Point(230, 409);
        this.lbDayEnd.Name = "lbDayEnd";
        this.lbDayEnd.Size = new Size(26, 13);
        this.lbDayEnd.TabIndex = 6;
        this.lbDayEnd.Text = "Day";
        this.lbDayEnd.Visible = false;
        //
        // lbOption
        //
        this.lbOption.AutoSize = true;
        this.lbOption.Location = new Point(35, 438);
        this.lbOption.Name = "lbOption";
        this.lbOption.Size = new Size(38, 13);
        this.lbOption.TabIndex = 9;
        this.lbOption.TabStop = true;
        this.lbOption.Text = "Option";
        this.lbOption.Click += new EventHandler(this.lbOption_Click);
        //
        // updownForecastEnd
        //
        this.updownForecastEnd.Location = new Point(141, 405);
        this.updownForecastEnd.Name = "updownForecastEnd";
        this.updownForecastEnd.Size = new Size(60, 20);
        this.updownForecastEnd.TabIndex = 5;
        //
        // collapsedIcon
        //
        this.collapsedIcon.Location = new Point(23, 438);
        this.collapsedIcon.Name = "collapsedIcon";
        this.collapsedIcon.Size = new Size(12, 13);
        this.collapsedIcon.TabIndex = 8;
        this.collapsedIcon.TabStop = false;
        this.collapsedIcon.Click += new EventHandler(this.lbOption_Click);
        this.collapsedIcon.Paint += new PaintEventHandler(this.CollapsedIcon_Paint);
        //
        // pnlPreview
        //
        this.pnlPreview.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.pnlPreview.Controls.Add(this.lbForecastError);
        this.pnlPreview.Location = new Point(15, 55);
        this.pnlPreview.Name = "pnPreview";
        this.pnlPreview.Size = new Size(640, 345);
        this.pnlPreview.TabIndex = 3;
        //
        // lbForecastError
        //
        this.lbForecastError.Dock = DockStyle.Fill;
        this.lbForecastError.Location = new Point(0, 0);
        this.lbForecastError.Name = "lbForecastError";
        this.lbForecastError.Size = new Size(640, 345);
        this.lbForecastError.TabIndex = 0;
        this.lbForecastError.Text = "Forecasting can't be created without two or more valid time/value data points.";
        this.lbForecastError.Visible = false;
        //
        // lbDesciption
        //
        this.lbDesciption.AutoSize = true;
        this.lbDesciption.Location = new Point(15, 14);
        this.lbDesciption.Name = "lbDesciption";
        this.lbDesciption.Size = new Size(271, 13);
        this.lbDesciption.TabIndex = 0;
        this.lbDesciption.Text = "Use historical data to create a visual forecast worksheet";
        //
        // btnLineChart
        //
        this.btnLineChart.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.btnLineChart.BackColor = Color.FromArgb(157, 216, 255);
        this.btnLineChart.FlatAppearance.BorderSize = 0;
        this.btnLineChart.FlatAppearance.MouseOverBackColor = Color.LightSkyBlue;
        this.btnLineChart.FlatStyle = FlatStyle.Flat;
        this.btnLineChart.Location = new Point(589, 5);
        this.btnLineChart.Name = "btnLineChart";
        this.btnLineChart.Size = new Size(32, 32);
        this.btnLineChart.TabIndex = 1;
        this.btnLineChart.UseVisualStyleBackColor = false;
        //
        // btnColumnChart
        //
        this.btnColumnChart.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.btnColumnChart.FlatAppearance.BorderSize = 0;
        this.btnColumnChart.FlatAppearance.MouseOverBackColor = Color.LightSkyBlue;
        this.btnColumnChart.FlatStyle = FlatStyle.Flat;
        this.btnColumnChart.Location = new Point(626, 5);
        this.btnColumnChart.Name = "btnColumnChart";
        this.btnColumnChart.Size = new Size(32, 32);
        this.btnColumnChart.TabIndex = 2;
        this.btnColumnChart.UseVisualStyleBackColor = false;
        //
        // lbForecastEnd
        //
        this.lbForecastEnd.AutoSize = true;
        this.lbForecastEnd.Location = new Point(41, 409);
        this.lbForecastEnd.Name = "lbForecastEnd";
        this.lbForecastEnd.Size = new Size(70, 13);
        this.lbForecastEnd.TabIndex = 4;
        this.lbForecastEnd.Text = "Forecast End";
        //
        // pnlButtons
        //
        this.pnlButtons.Controls.Add(this.btnCreate);
        this.pnlButtons.Controls.Add(this.btnCancel);
        this.pnlButtons.Location = new Point(0, 622);
        this.pnlButtons.Name = "pnlButtons";
        this.pnlButtons.Padding = new Padding(0, 25, 0, 0);
        this.pnlButtons.Size = new Size(674, 50);
        this.pnlButtons.TabIndex = 0;
        this.pnlButtons.Dock = DockStyle.Top;
        //
        // pnlDateEnd
        //
        this.pnlDateEnd.AutoSize = true;
        this.pnlDateEnd.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.pnlDateEnd.Controls.Add(this.txtDateEnd);
        this.pnlDateEnd.Controls.Add(this.btnDateEnd);
        this.pnlDateEnd.Location = new Point(141, 405);
        this.pnlDateEnd.Margin = new Padding(0);
        this.pnlDateEnd.Name = "pnlDateEnd";
        this.pnlDateEnd.MinimumSize = new Size(100, 0);
        this.pnlDateEnd.TabIndex = 5;
        this.pnlDateEnd.Visible = false;
        //
        // btnDateEnd
        //
        this.btnDateEnd.Dock = DockStyle.Right;
        this.btnDateEnd.BackColor = SystemColors.Control;
        this.btnDateEnd.Location = new Point(77, 0);
        this.btnDateEnd.Name = "btnDateEnd";
        this.btnDateEnd.Size = new Size(23, 23);
        this.btnDateEnd.TabIndex = 2;
        //
        // txtDateEnd
        //
        this.txtDateEnd.Location = new Point(0, 0);
        this.txtDateEnd.Name = "txtDateEnd";
        this.txtDateEnd.Size = new Size(75, 20);
        this.txtDateEnd.Margin = new Padding(0);
        this.txtDateEnd.TabIndex = 1;
        //
        // pnlDateStart
        //
        this.pnlDateStart.AutoSize = true;
        this.pnlDateStart.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.pnlDateStart.Controls.Add(this.txtDateStart);
        this.pnlDateStart.Controls.Add(this.btnDateStart);
        this.pnlDateStart.Location = new Point(141, 7);
        this.pnlDateStart.Margin = new Padding(0);
        this.pnlDateStart.Name = "pnlDateStart";
        this.pnlDateStart.MinimumSize = new Size(100, 0);
        this.pnlDateStart.TabIndex = 1;
        this.pnlDateStart.Visible = false;
        //
        // txtDateStart
        //
        this.txtDateStart.Location = new Point(0, 0);
        this.txtDateStart.Name = "txtDateStart";
        this.txtDateStart.Size = new Size(75, 20);
        this.txtDateStart.Margin = new Padding(0);
        this.txtDateStart.TabIndex = 1;
        //
        // btnDateStart
        //
        this.btnDateStart.Dock = DockStyle.Right;
        this.btnDateStart.BackColor = SystemColors.Control;
        this.btnDateStart.Location = new Point(77, 0);
        this.btnDateStart.Name = "btnDateStart";
        this.btnDateStart.Size = new Size(23, 23);
        this.btnDateStart.TabIndex = 2;
        //
        // form
        //
        this.AcceptButton = this.btnCreate;
        this.AutoScaleDimensions = new SizeF(96f, 96f);
        this.AutoScaleMode = AutoScaleMode.Dpi;
        this.AutoSize = true;
        this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.BackColor = Color.White;
        this.CancelButton = this.btnCancel;
        this.ClientSize = new Size(674, 676);
        this.Controls.Add(this.pnlButtons);
        this.Controls.Add(this.pnlCollapsed);
        this.Controls.Add(this.pnlTop);
        this.MinimumSize = new Size(690, 39);
        this.Padding = new Padding(10);
        this.Name = "CreateForecastWorksheetForm";
        this.Text = "CreateForecastWorksheetForm";

        this.ApplyLocalizedTexts();
        this.InitializeSpread(sheet, selection);

        this.pnlCollapsed.ResumeLayout(false);
        this.pnlCollapsed.PerformLayout();
        ((ISupportInitialize)this.updownForecastStart).EndInit();
        ((ISupportInitialize)this.updownSeasonalManual).EndInit();
        ((ISupportInitialize)this.updownConfidence).EndInit();
        this.pnlTop.ResumeLayout(false);
        this.pnlTop.PerformLayout();
        ((ISupportInitialize)this.updownForecastEnd).EndInit();
        this.pnlPreview.ResumeLayout(false);
        this.pnlButtons.ResumeLayout(false);
        this.pnlDateEnd.ResumeLayout(false);
        this.pnlDateEnd.PerformLayout();
        this.pnlDateStart.ResumeLayout(false);
        this.pnlDateStart.PerformLayout();
        this.ResumeLayout(false);
    }
    #endregion

    /// <summary>
    /// A label that can take focus, draws a focus rectangle and turns its mnemonic into a Click, so
    /// the Option text can toggle the options panel from the keyboard.
    /// </summary>
    private class FocusableLabel : Label
    {
        private bool m_hasFocus;

        public FocusableLabel()
        {
            this.SetStyle(ControlStyles.Selectable, true);
            this.TabStop = true;
            this.m_hasFocus = false;
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            this.m_hasFocus = true;
            this.Invalidate(false);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            this.m_hasFocus = false;
            this.Invalidate(false);
        }

        /// <summary>
        /// Alt plus the label's mnemonic letter focuses it and raises Click, which runs
        /// lbOption_Click; disabled or hidden labels, or labels under a disabled or hidden parent,
        /// pass the key on.
        /// </summary>
        protected override bool ProcessMnemonic(char charCode)
        {
            if (this.UseMnemonic && Control.IsMnemonic(charCode, this.Text) && this.CanProcessMnemonic())
            {
                this.Focus();
                this.OnClick(EventArgs.Empty);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Walks every ancestor, because a label inside a hidden panel reports Visible as false
        /// only through its parents.
        /// </summary>
        private bool CanProcessMnemonic()
        {
            if (!this.Enabled || !this.Visible)
                return false;

            for (Control parent = this.Parent; parent != null; parent = parent.Parent)
            {
                if (!parent.Enabled || !parent.Visible)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The focus rectangle is drawn over the normal label painting and only while the label has
        /// focus, as tracked by the focus events above.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (this.m_hasFocus)
                ControlPaint.DrawFocusRectangle(e.Graphics, this.ClientRectangle);
        }
    }
}
