/*
 * Builds a modal WinForms dialog where the user defines a custom autofilter for one spreadsheet
 * column with up to two operator/value rows joined by And or Or. The constructor fills the
 * operator lists with date or value wording and fills the value drop-downs from the supplied
 * entries. When an existing filter is passed in, the constructor maps it back onto operator
 * indexes and display text. On OK, BtnOk_Click reads the rows through GetComboValue and
 * CreateCondition and stores a list-of-values, not-blank or two-criteria filter in AppliedFilter,
 * in plain or adapter form depending on isNativeFilter. The operator combo index is the contract
 * shared by every method: 0 is blank, 1–2 are equality, 3–6 are comparisons and 7–12 are
 * begins/ends/contains pairs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using FarPoint.Win.Spread.EnhancedFilter;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win.AutoFilter;
using FarPoint.Win.Spread.CellType;
using FarPoint.CalcEngine;
using System.Globalization;
using IFormatter = FarPoint.Win.Spread.CellType.IFormatter;

internal class CustomAutoFilterDialog : Form
{
    #region Keyboard accelerator display
    /// <summary>
    /// Declared with pointer-sized wParam and lParam, so the same signature works in 32-bit and
    /// 64-bit processes.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("User32", EntryPoint = "SendMessage", SetLastError = true)]
    static extern IntPtr SendMessage(IntPtr hWnd, uint msg, UIntPtr wParam, IntPtr lParam);
    /// <summary>
    /// The query message returns the window's current UI-state bits. The update message, sent with
    /// UIS_CLEAR in the low word and UISF_HIDEACCEL in the high word, clears the hide-accelerator
    /// bit. Mnemonic underlines such as those in "&amp;And" and "&amp;Or" are then drawn without
    /// the user first pressing Alt.
    /// </summary>
    const uint WM_UPDATEUISTATE = 0x128;
    const uint WM_QUERYUISTATE = 0x129;
    const uint UIS_CLEAR = 2;
    const uint UISF_HIDEACCEL = 2;
    /// <summary>
    /// The current state is queried first, so the update message is sent only while accelerators
    /// are actually hidden, not on every paint.
    /// </summary>
    private void ShowKeyboardCues()
    {
        IntPtr uiState = SendMessage(
            base.Handle, WM_QUERYUISTATE, UIntPtr.Zero, IntPtr.Zero);
        if ((uiState.ToInt32() & UISF_HIDEACCEL) != 0)
        {
            // The wParam is built as MAKEWPARAM(action, flag): (2 << 16) | 2 gives 0x20002,
            // meaning "clear the hide-accelerator flag".
            UIntPtr flags = (UIntPtr)((UISF_HIDEACCEL << 16) | UIS_CLEAR);
            SendMessage(base.Handle, WM_UPDATEUISTATE, flags,
                    System.IntPtr.Zero);
        }
    }
    /// <summary>
    /// The cues are checked before every paint because Windows can hide them again later. For
    /// example, focus changes made with the mouse can turn the cues off.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
        ShowKeyboardCues();
        base.OnPaint(e);
    }
    #endregion
    /// <summary>
    /// When true, calendar picks and typed values are formatted and parsed through Formatter. The
    /// plain list and not-blank shortcuts in BtnOk_Click are skipped. An empty first value makes OK
    /// cancel instead of building a filter.
    /// </summary>
    bool useFormatter;
    /// <summary>
    /// Chooses the kind of filter BtnOk_Click builds. When true it uses plain
    /// MultiValuesFilter/CustomFilter. When false it uses ListValuesFilter/CustomFilterAdapter,
    /// which are given sheetView. When true, restored values are also shown by matching the items'
    /// Text.
    /// </summary>
    bool isNativeFilter;
    private FarPoint.Win.Spread.SheetView sheetView;
    /// <summary>
    /// Starts as true so that the first null assignment to Formatter creates a GeneralFormatter.
    /// Afterwards it records whether the caller supplied a formatter, and GetComboValue reads it to
    /// decide whether text operators go through the formatter.
    /// </summary>
    bool hasCustomFormatter = true;
    /// <summary>
    /// The drop-downs and calendars are created only for date columns and stay null otherwise. The
    /// calendar buttons are hidden in that case, so their click handlers are not reachable.
    /// </summary>
    ToolStripDropDown firstCalendarDropDown;
    ToolStripDropDown secondCalendarDropDown;
    MonthCalendar firstCalendar;
    MonthCalendar secondCalendar;
    IFormatter formatter;
    /// <summary>
    /// A null value installs a GeneralFormatter. A new one is created only if the previous
    /// formatter was custom or absent, so repeated null assignments keep the same instance. Because
    /// the constructor always assigns this property, the getter is not null after construction.
    /// </summary>
    IFormatter Formatter
    {
        get { return formatter; }
        set
        {
            if (value == null)
            {
                if (hasCustomFormatter || formatter == null)
                    formatter = new FarPoint.Win.Spread.Model.GeneralFormatter();
                hasCustomFormatter = false;
            }
            else
            {
                formatter = value;
                hasCustomFormatter = true;
            }
        }
    }

    /// <summary>
    /// Holds the constructor's initial filter until BtnOk_Click replaces it. It is unchanged when
    /// the user cancels or when OK takes the empty-value cancel path.
    /// </summary>
    GrapeCity.Spreadsheet.Filter appliedFilter;
    public GrapeCity.Spreadsheet.Filter AppliedFilter
    {
        get { return this.appliedFilter; }
    }

    /// <summary>
    /// Overload that supplies a formatter but no initial filter. Date formatting of restored values
    /// is off because no filter is restored.
    /// </summary>
    public CustomAutoFilterDialog(object[] items, CustomAutoFilterType type, bool isDateType, string headerText, bool useFormatter
                  , IFormatter formatter, FarPoint.Win.Spread.SheetView sheetView, bool isNativeFilter) :
        this(items, type, isDateType, headerText, useFormatter, null, false, formatter, sheetView, isNativeFilter)
    {

    }

    /// <summary>
    /// Simplest overload: no formatter, no initial filter. It chains through the formatter overload
    /// with useFormatter false.
    /// </summary>
    public CustomAutoFilterDialog(object[] items, CustomAutoFilterType type, bool isDateType, string headerText, FarPoint.Win.Spread.SheetView sheetView, bool isNativeFilter) :
        this(items, type, isDateType, headerText, false, null, sheetView, isNativeFilter)
    {

    }

    /// <summary>
    /// Writes the picked day back as text in the same form GetComboValue can parse. With
    /// useFormatter the text goes through Formatter; otherwise it uses the current culture's short
    /// date. Only the range start is used. Closing the drop-down right away makes a single click
    /// both choose and dismiss.
    /// </summary>
    private void FirstCalendar_DateSelected(object sender, DateRangeEventArgs e)
    {
        if (useFormatter)
        {
            this.cboFirstValue.Text = this.Formatter.Format(e.Start.Date);
        }
        else
        {
            this.cboFirstValue.Text = e.Start.Date.ToShortDateString();
        }

        this.firstCalendarDropDown.Close();
    }

    /// <summary>
    /// Mirror of FirstCalendar_DateSelected for the second row.
    /// </summary>
    private void SecondCalendar_DateSelected(object sender, DateRangeEventArgs e)
    {
        if (useFormatter)
        {
            this.cboSecondValue.Text = this.Formatter.Format(e.Start.Date);
        }
        else
        {
            this.cboSecondValue.Text = e.Start.Date.ToShortDateString();
        }

        this.secondCalendarDropDown.Close();
    }

    /// <summary>
    /// Focus succeeds only after the form is visible, so the first value box is focused here rather
    /// than in the constructor.
    /// </summary>
    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        this.cboFirstValue.Focus();
    }
    /// <summary>
    /// Overload used to reopen the dialog on an existing filter without a formatter. formatAsDate
    /// lets numeric criteria be shown as dates.
    /// </summary>
    public CustomAutoFilterDialog(object[] items, CustomAutoFilterType type, bool isDateType, string headerText, GrapeCity.Spreadsheet.Filter initialFilter, bool formatAsDate, FarPoint.Win.Spread.SheetView sheetView, bool isNativeFilter) :
        this(items, type, isDateType, headerText, false, initialFilter, formatAsDate, null, sheetView, isNativeFilter)
    {

    }
    /// <summary>
    /// Starts at 1 so the constructor loads the 96-DPI icon. ScaleControl then stores the
    /// horizontal DPI factor, for example 1.5 at 144 DPI, and reloads the icon at that size.
    /// </summary>
    float scaleFactor = 1.0F;

    /// <summary>
    /// Runs during Dpi autoscaling. The base call comes first so the controls are resized before
    /// their calendar icon is swapped for a bitmap rendered at the new factor.
    /// </summary>
    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        base.ScaleControl(factor, specified);
        this.scaleFactor = factor.Width;
        var img = FarPoint.Win.DPISupporting.DPIUtils.GetBitmap(typeof(CustomAutoFilterDialog).Assembly, "FarPoint.Win.Spread.SpreadResources.EnhancedFilter.DateTimePicker.png", this.scaleFactor);
        this.btnFirstCalendar.BackgroundImage = img;
        this.btnSecondCalendar.BackgroundImage = img;
    }

    /// <summary>
    /// Main constructor; every other overload ends here. Formatter is set before
    /// InitializeComponent, and the controls exist only after InitializeComponent, so the remaining
    /// steps must stay after it. Restored-value display below uses the formatter parameter, not the
    /// Formatter property, so the GeneralFormatter fallback does not apply to it.
    /// </summary>
    public CustomAutoFilterDialog(object[] items, CustomAutoFilterType type, bool isDateType, string headerText, bool useFormatter, GrapeCity.Spreadsheet.Filter initialFilter, bool formatAsDate, IFormatter formatter, FarPoint.Win.Spread.SheetView sheetView, bool isNativeFilter)
    {
        this.isNativeFilter = isNativeFilter;
        this.useFormatter = useFormatter;
        this.Formatter = formatter;
        this.sheetView = sheetView;
        this.InitializeComponent();
        // Replaces the designer's default English texts with localized strings.
        this.btnCancel.Text = ResourceStrings3.GetString("Button.Cancel");
        this.btnOk.Text = ResourceStrings3.GetString("Button.OK");
        this.lblSeriesWildcard.Text = ResourceStrings3.GetString("Dialog.WildCardForSeriesInfo");
        this.lblSingleWildcard.Text = ResourceStrings3.GetString("Dialog.WildCardForSingleInfo");
        this.rbOr.Text = ResourceStrings3.GetString("Dialog.Or");
        this.rbAnd.Text = ResourceStrings3.GetString("Dialog.And");
        this.lblShowRowsWhere.Text = ResourceStrings3.GetString("Dialog.ShowRowWhere");
        this.Text = ResourceStrings3.GetString("Dialog.CustomForm");
        var img = FarPoint.Win.DPISupporting.DPIUtils.GetBitmap(typeof(CustomAutoFilterDialog).Assembly, "FarPoint.Win.Spread.SpreadResources.EnhancedFilter.DateTimePicker.png", this.scaleFactor);
        this.btnFirstCalendar.BackgroundImage = img;
        this.btnSecondCalendar.BackgroundImage = img;
        this.btnSecondCalendar.BackgroundImageLayout = ImageLayout.Center;
        this.btnFirstCalendar.BackgroundImageLayout = ImageLayout.Center;
        // Items are treated as FilterValueEntry objects. When a formatter is in use, each entry's
        // Text is rewritten in place from its Value. The same array then feeds both value
        // drop-downs, so they list identical entries.
        if (items != null)
        {
            if (formatter != null && useFormatter)
            {
                for (int i = 0, length = items.Length; i < length; i++)
                {
                    var value1 = items[i] as FilterValueEntry;

                    value1.Text = formatter.Format(value1.Value);
                }
            }
            this.cboFirstValue.Items.AddRange(items);
            this.cboSecondValue.Items.AddRange(items);
        }
        this.groupBox.Text = headerText;
        //DateTimePicker customization.
        if (isDateType)
        {
            // Date wording differs from value wording only at indexes 3–6, so the index logic
            // elsewhere needs no date-specific branch.
            this.cboFirstOperator.Items.AddRange(GetDateOperators());
            this.cboSecondOperator.Items.AddRange(GetDateOperators());
            // Each calendar is hosted in a ToolStripControlHost inside its own ToolStripDropDown.
            // Padding and margins are zero so the popup is exactly the calendar's size.
            this.firstCalendar = new MonthCalendar();
            this.firstCalendar.Dock = DockStyle.Fill;
            this.firstCalendar.DateSelected += this.FirstCalendar_DateSelected;
            ToolStripControlHost host = new ToolStripControlHost(this.firstCalendar);
            host.Padding = host.Margin = Padding.Empty;
            this.firstCalendarDropDown = new ToolStripDropDown();
            this.firstCalendarDropDown.Items.Add(host);
            this.firstCalendarDropDown.Padding = this.firstCalendarDropDown.Margin = Padding.Empty;

            this.secondCalendar = new MonthCalendar();
            this.secondCalendar.Dock = DockStyle.Fill;
            this.secondCalendar.DateSelected += this.SecondCalendar_DateSelected;
            ToolStripControlHost host1 = new ToolStripControlHost(this.secondCalendar);
            host1.Padding = host1.Margin = Padding.Empty;
            this.secondCalendarDropDown = new ToolStripDropDown();
            this.secondCalendarDropDown.Items.Add(host1);
            this.secondCalendarDropDown.Padding = this.secondCalendarDropDown.Margin = Padding.Empty;
        }
        else
        {
            // Without calendars, each value box is widened by the width of its hidden button to
            // take over that space.
            this.cboFirstOperator.Items.AddRange(GetValueOperators());
            this.cboSecondOperator.Items.AddRange(GetValueOperators());
            this.cboFirstValue.Width = this.cboFirstValue.Width + this.btnFirstCalendar.Width;
            this.cboSecondValue.Width = this.cboSecondValue.Width + this.btnSecondCalendar.Width;
            this.btnFirstCalendar.Visible = this.btnSecondCalendar.Visible = false;
        }

        // Between is preset as "≥ first And ≤ second". The nested assignment checks And and then
        // sets Or to its opposite.
        if (type == CustomAutoFilterType.Between)
        {
            this.cboFirstOperator.SelectedIndex = 4;
            this.cboSecondOperator.SelectedIndex = 6;
            this.rbOr.Checked = !(this.rbAnd.Checked = true);
        }
        else
        {
            // A type of 0 falls back to Equal. Any other type's numeric value is used directly as
            // the operator index, so CustomAutoFilterType members must line up with the operator
            // list order.
            this.cboFirstOperator.SelectedIndex = (type == 0 ? (int)CustomAutoFilterType.Equal : (int)type);
            this.cboSecondOperator.SelectedIndex = 0;
        }

        this.appliedFilter = initialFilter;

        // Restores a CustomFilter. The branch depends on the dialog type: Between, a fixed single
        // operator, or the general case (type 0) that also restores operators.
        if (initialFilter is CustomFilter)
        {
            CustomFilter criteria = initialFilter as CustomFilter;
            if (type == CustomAutoFilterType.Between)
            {
                // For Between, the first active criterion fills the first value and Criteria2 then
                // fills the second. If only Criteria2 is set, it appears in both boxes. The
                // operators keep the ≥/≤ preset.
                CustomFilterCriteria cFilter = criteria.Criteria1.Operator == CustomFilterOperator.None
                                                   ? criteria.Criteria2
                                                   : criteria.Criteria1;
                if (cFilter.Operator != CustomFilterOperator.None)
                {
                    string s = string.Empty;
                    // Every restore block uses the same display pipeline. First the calc value is
                    // unpacked. A native filter then shows the Text of the item whose Value equals
                    // it, or falls back to ToString. A non-native filter formats it, shows it as a
                    // date when formatAsDate is set and the value is numeric, or falls back to
                    // ToString.
                    object v = ConvertPrimitiveValue(cFilter.Value);

                    if (v != null)
                    {
                        if (this.isNativeFilter)
                        {
                            bool match = false;
                            for (int i = 0, length = items.Length; i < length; i++)
                            {
                                FilterValueEntry value = items[i] as FilterValueEntry;

                                if (v.Equals(value.Value))
                                {
                                    s = value.Text;
                                    match = true;
                                    break;
                                }
                            }
                            if (!match)
                                s = v.ToString();
                        }
                        else
                        {
                            if (formatter != null)
                                s = formatter.Format(v);
                            else if (formatAsDate && FarPoint.CalcEngine.CalcConvert.IsNumber(v))
                            {
                                // Uses the worksheet's own number-to-date conversion when a sheet
                                // is available and CalcConvert otherwise.
                                System.DateTime dateTime1 = (this.sheetView == null)
                                    ? CalcConvert.ToDateTime(v)
                                    : this.sheetView.Worksheet.ConvertNumberToDateTime(v);
                                // A fractional OA date carries a time of day, so the full date and
                                // time are shown. For example, 45000.5 shows date and time, while
                                // 45000.0 shows only the short date.
                                double oaDate = dateTime1.ToOADate();
                                if (oaDate > Math.Floor(oaDate))
                                {
                                    s = dateTime1.ToString();
                                }
                                else
                                {
                                    s = dateTime1.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
                                }
                            }
                            else
                                s = v.ToString();
                        }
                    }

                    this.cboFirstValue.Text = s;
                }

                cFilter = criteria.Criteria2;
                if (cFilter.Operator != CustomFilterOperator.None)
                {
                    string s = string.Empty;
                    object v = ConvertPrimitiveValue(cFilter.Value);

                    if (v != null)
                    {
                        if (this.isNativeFilter)
                        {
                            bool match = false;
                            for (int i = 0, length = items.Length; i < length; i++)
                            {
                                FilterValueEntry value = items[i] as FilterValueEntry;

                                if (v.Equals(value.Value))
                                {
                                    s = value.Text;
                                    match = true;
                                    break;
                                }
                            }
                            if (!match)
                                s = v.ToString();
                        }
                        else
                        {
                            if (formatter != null)
                                s = formatter.Format(v);
                            else if (formatAsDate && FarPoint.CalcEngine.CalcConvert.IsNumber(v))
                            {
                                System.DateTime dateTime1 = (this.sheetView == null)
                                    ? CalcConvert.ToDateTime(v)
                                    : this.sheetView.Worksheet.ConvertNumberToDateTime(v);
                                double oaDate = dateTime1.ToOADate();
                                if (oaDate > Math.Floor(oaDate))
                                {
                                    s = dateTime1.ToString();
                                }
                                else
                                {
                                    s = dateTime1.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
                                }
                            }
                            else
                                s = v.ToString();
                        }
                    }

                    this.cboSecondValue.Text = s;
                }
            }
            else if (type != 0)
            {
                // For a fixed single-operator type, only the active criterion's value is restored
                // and the operator preset from type is kept.
                CustomFilterCriteria cFilter = (criteria.Criteria1.Operator == CustomFilterOperator.None)
                                                   ? criteria.Criteria2
                                                   : criteria.Criteria1;
                if (cFilter.Operator != CustomFilterOperator.None)
                {
                    string s = string.Empty;
                    object v = ConvertPrimitiveValue(cFilter.Value);

                    if (v != null)
                    {
                        if (this.isNativeFilter)
                        {
                            bool match = false;
                            for (int i = 0, length = items.Length; i < length; i++)
                            {
                                FilterValueEntry value = items[i] as FilterValueEntry;

                                if (v.Equals(value.Value))
                                {
                                    s = value.Text;
                                    match = true;
                                    break;
                                }
                            }
                            if (!match)
                                s = v.ToString();
                        }
                        else
                        {
                            if (formatter != null)
                                s = formatter.Format(v);
                            else if (formatAsDate && FarPoint.CalcEngine.CalcConvert.IsNumber(v))
                            {
                                System.DateTime dateTime1 = (this.sheetView == null)
                                    ? CalcConvert.ToDateTime(v)
                                    : this.sheetView.Worksheet.ConvertNumberToDateTime(v);
                                double oaDate = dateTime1.ToOADate();
                                if (oaDate > Math.Floor(oaDate))
                                {
                                    s = dateTime1.ToString();
                                }
                                else
                                {
                                    s = dateTime1.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
                                }
                            }
                            else
                                s = v.ToString();
                        }
                    }

                    // One trailing "*" and one leading "*" are stripped when the criterion holds a
                    // wildcard string, so "*abc*" shows as "abc". A trailing "~*" is an escaped
                    // literal star and is kept.
                    if (cFilter.GetStringContainWildcard() && s.EndsWith("*") && !s.EndsWith("~*"))
                        s = s.Remove(s.Length - 1, 1);
                    if (cFilter.GetStringContainWildcard() && s.StartsWith("*"))
                        s = s.Remove(0, 1);
                    this.cboFirstValue.Text = s;
                }
            }
            else
            {
                // General case: the operator is restored as well as the value. The second row is
                // filled only when both criteria are active.
                CustomFilterCriteria cFilter = (criteria.Criteria1.Operator != CustomFilterOperator.None)
                                                   ? criteria.Criteria1
                                                   : criteria.Criteria2;
                if (cFilter.Operator != CustomFilterOperator.None)
                {
                    string s = string.Empty;
                    object v = ConvertPrimitiveValue(cFilter.Value);

                    if (v != null)
                    {
                        if (this.isNativeFilter)
                        {
                            bool match = false;
                            for (int i = 0, length = items.Length; i < length; i++)
                            {
                                FilterValueEntry value = items[i] as FilterValueEntry;

                                if (v.Equals(value.Value))
                                {
                                    s = value.Text;
                                    match = true;
                                    break;
                                }
                            }
                            if (!match)
                                s = v.ToString();
                        }
                        else
                        {
                            if (formatter != null)
                                s = formatter.Format(v);
                            else if (formatAsDate && FarPoint.CalcEngine.CalcConvert.IsNumber(v))
                            {
                                System.DateTime dateTime1 = (this.sheetView == null)
                                    ? CalcConvert.ToDateTime(v)
                                    : this.sheetView.Worksheet.ConvertNumberToDateTime(v);
                                double oaDate = dateTime1.ToOADate();
                                if (oaDate > Math.Floor(oaDate))
                                {
                                    s = dateTime1.ToString();
                                }
                                else
                                {
                                    s = dateTime1.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
                                }
                            }
                            else
                                s = v.ToString();
                        }
                    }

                    // GetOperatorIndex both picks the combo index and strips the wildcard stars
                    // that the operator implies from s. A result of -1 leaves the preset operator
                    // in place.
                    int operatorIndex = GetOperatorIndex(cFilter, ref s);
                    if (operatorIndex >= 0)
                        this.cboFirstOperator.SelectedIndex = operatorIndex;
                    this.cboFirstValue.Text = s;

                    if (criteria.Criteria1.Operator != CustomFilterOperator.None &&
                        criteria.Criteria2.Operator != CustomFilterOperator.None)
                    {
                        // And/Or is restored from the filter. The nested assignment sets And first
                        // and Or to its opposite.
                        this.rbOr.Checked = !(this.rbAnd.Checked = criteria.And);
                        cFilter = criteria.Criteria2;
                        v = ConvertPrimitiveValue(cFilter.Value);

                        // At this point s still holds the first row's text, so the else branch
                        // below resets it when the second value is null. Otherwise the first value
                        // would be copied into the second box.
                        if (v != null)
                        {
                            if (this.isNativeFilter)
                            {
                                bool match = false;
                                for (int i = 0, length = items.Length; i < length; i++)
                                {
                                    FilterValueEntry value = items[i] as FilterValueEntry;

                                    if (v.Equals(value.Value))
                                    {
                                        s = value.Text;
                                        match = true;
                                        break;
                                    }
                                }
                                if (!match)
                                    s = v.ToString();
                            }
                            else
                            {
                                if (formatter != null)
                                    s = formatter.Format(v);
                                else if (formatAsDate && FarPoint.CalcEngine.CalcConvert.IsNumber(v))
                                {
                                    System.DateTime dateTime1 = (this.sheetView == null)
                                        ? CalcConvert.ToDateTime(v)
                                        : this.sheetView.Worksheet.ConvertNumberToDateTime(v);
                                    double oaDate = dateTime1.ToOADate();
                                    if (oaDate > Math.Floor(oaDate))
                                    {
                                        s = dateTime1.ToString();
                                    }
                                    else
                                    {
                                        s = dateTime1.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
                                    }
                                }
                                else
                                    s = v.ToString();
                            }
                        }
                        else
                            s = string.Empty;

                        operatorIndex = GetOperatorIndex(cFilter, ref s);
                        if (operatorIndex >= 0)
                            this.cboSecondOperator.SelectedIndex = operatorIndex;
                        this.cboSecondValue.Text = s;
                    }
                }
            }
        }
        else if (initialFilter is MultiValuesFilter)
        {
            // A value list can be shown only if it fits two rows. With blank included, at most one
            // other item is allowed (v < 2); without blank, at most two (v < 3). Larger lists
            // leave the preset operators and empty values.
            MultiValuesFilter filter = initialFilter as MultiValuesFilter;

            int v = filter.DateGroupItemCount + filter.TextItemCount;
            if (filter.FilterByBlank ? v < 2 : v < 3)
            {
                string[] values = new string[2]
                                      {
                                          string.Empty,
                                          string.Empty
                                      };
                int index = 0;
                // Only text items are copied; date-group items count toward v but have no slot
                // here. Each item is escaped so literal wildcard characters in it survive
                // BtnOk_Click, which unescapes the values.
                for (int i = filter.TextItemCount, length = 0; length < i; length++)
                {
                    values[index] = WildcardMatcher.Escape(filter.GetTextItem(length));

                    index++;
                }
                if (filter.FilterByBlank)
                {
                    // Blank plus one item becomes "Equals item Or Equals empty". For example,
                    // {blank, "abc"} shows "abc" in the first row and an empty second value.
                    if (v > 0)
                    {
                        this.rbAnd.Checked = false;
                        this.rbOr.Checked = true;
                        this.cboFirstOperator.SelectedIndex = 1;
                        this.cboFirstValue.Text = values[0];
                        this.cboSecondOperator.SelectedIndex = 1;
                        this.cboSecondValue.Text = "";
                    }
                    else
                    {
                        this.cboFirstOperator.SelectedIndex = 1;
                        this.cboFirstValue.Text = "";
                    }
                }
                else
                {
                    // Without blank, one or two items become Equals rows joined by Or. An empty
                    // list shows operator 2 with an empty value.
                    if (v > 0)
                    {
                        this.cboFirstOperator.SelectedIndex = 1;
                        this.cboFirstValue.Text = values[0];
                        if (v > 1)
                        {
                            this.rbAnd.Checked = false;
                            this.rbOr.Checked = true;
                            this.cboSecondOperator.SelectedIndex = 1;
                            this.cboSecondValue.Text = values[1];
                        }
                    }
                    else
                    {
                        this.cboFirstOperator.SelectedIndex = 2;
                        this.cboFirstValue.Text = "";
                    }
                }
            }
        }
        else if (initialFilter is Top10Filter)
        {
            // Top/bottom filters map to ≥ (index 4) or ≤ (index 6) against FilterValue. It is
            // formatted like the other values but without matching the native items.
            Top10Filter filter = initialFilter as Top10Filter;

            if (filter.TopOrder)
            {
                this.cboFirstOperator.SelectedIndex = 4;
            }
            else
            {
                this.cboFirstOperator.SelectedIndex = 6;
            }
            string s = string.Empty;
            if (formatter != null)
            {
                s = formatter.Format(filter.FilterValue);
            }
            else if (formatAsDate && FarPoint.CalcEngine.CalcConvert.IsNumber(filter.FilterValue))
            {
                System.DateTime dateTime1 = (this.sheetView == null)
                    ? CalcConvert.ToDateTime(filter.FilterValue)
                    : this.sheetView.Worksheet.ConvertNumberToDateTime(filter.FilterValue);
                double oaDate = dateTime1.ToOADate();
                if (oaDate > Math.Floor(oaDate))
                {
                    s = dateTime1.ToString();
                }
                else
                {
                    s = dateTime1.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
                }
            }
            else
                s = filter.FilterValue.ToString();
            this.cboFirstValue.Text = s;
        }
        else if (initialFilter is DynamicFilter)
        {
            DynamicFilter filter = initialFilter as DynamicFilter;

            // Above/below average becomes > (index 3) or < (index 5) against GetValue.
            if (filter.Type == DynamicFilterType.AboveAverage ||
                filter.Type == DynamicFilterType.BelowAverage)
            {
                if (filter.Type == DynamicFilterType.AboveAverage)
                {
                    this.cboFirstOperator.SelectedIndex = 3;
                }
                else
                {
                    this.cboFirstOperator.SelectedIndex = 5;
                }

                string v = string.Empty;
                double value = filter.GetValue();

                if (this.isNativeFilter)
                {
                    bool match = false;
                    for (int i = 0, length = items.Length; i < length; i++)
                    {
                        FilterValueEntry value1 = items[i] as FilterValueEntry;

                        // Boxed double equality matches only entries whose Value is a double with
                        // the same value, so other numeric types fall back to ToString.
                        if (value.Equals(value1.Value))
                        {
                            v = value1.Text;
                            match = true;
                            break;
                        }
                    }
                    if (!match)
                        v = value.ToString();
                }
                else
                {
                    if (formatter != null)
                        v = formatter.Format(value);
                    else if (formatAsDate && FarPoint.CalcEngine.CalcConvert.IsNumber(value))
                    {
                        System.DateTime dateTime1 = (this.sheetView == null)
                            ? CalcConvert.ToDateTime(value)
                            : this.sheetView.Worksheet.ConvertNumberToDateTime(value);
                        double oaDate = dateTime1.ToOADate();
                        if (oaDate > Math.Floor(oaDate))
                        {
                            v = dateTime1.ToString();
                        }
                        else
                        {
                            v = dateTime1.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
                        }
                    }
                    else
                        v = value.ToString();
                }

                this.cboFirstValue.Text = v;
            }
            else
            {
                // Period types in the enum range from Q1 to NextYear become "≥ start" and "< end".
                // GetValue and GetMaxValue are read as OA dates and shown as short dates. Other
                // dynamic types leave the presets.
                if (filter.Type >= DynamicFilterType.Q1 && filter.Type <= DynamicFilterType.NextYear)
                {
                    this.cboFirstOperator.SelectedIndex = 4;
                    this.cboSecondOperator.SelectedIndex = 5;
                    this.cboFirstValue.Text = DateTime.FromOADate(filter.GetValue()).ToShortDateString();
                    this.cboSecondValue.Text = DateTime.FromOADate(filter.GetMaxValue()).ToShortDateString();
                }
            }
        }

        // Widens the operator boxes to fit the longest localized operator plus room for a
        // scrollbar. The second box gets the same width because it holds the same list.
        using (var g1 = cboFirstOperator.CreateGraphics())
        {
            var maxWidth = 0;
            foreach (string s in this.cboFirstOperator.Items)
            {
                maxWidth = Math.Max(maxWidth, (int)Math.Ceiling(g1.MeasureString(s, this.cboFirstOperator.Font).Width));
            }

            maxWidth += SystemInformation.VerticalScrollBarWidth;
            if (maxWidth > cboFirstOperator.Width)
            {
                this.cboFirstOperator.Size = new Size(maxWidth, this.cboFirstOperator.Height);
                this.cboSecondOperator.Size = new Size(maxWidth, this.cboSecondOperator.Height);

                // The value boxes shift right by deltaWidth, keeping a 6-pixel gap, and shrink by
                // the same amount so their right edges stay put. For example, widening from 135 to
                // 175 at x=25 gives a right edge of 200; 206 − 166 gives delta 40, so the value
                // box moves to 206 and its width drops from 485 to 445.
                int deltaWidth = this.cboFirstOperator.Right + 6 - this.cboFirstValue.Left;
                maxWidth = this.cboFirstValue.Width + deltaWidth;

                this.cboFirstValue.Location = new Point(this.cboFirstValue.Left + deltaWidth, this.cboFirstValue.Top);
                this.cboFirstValue.Size = new Size(this.cboFirstValue.Width - deltaWidth, this.cboFirstValue.Height);

                this.cboSecondValue.Location = new Point(this.cboSecondValue.Left + deltaWidth, this.cboSecondValue.Top);
                this.cboSecondValue.Size = new Size(this.cboSecondValue.Width - deltaWidth, this.cboSecondValue.Height);
            }
        }
    }

    /// <summary>
    /// Maps a restored criterion to an operator index and rewrites text to the bare value. For
    /// Equal/NotEqual, a trailing unescaped "*" means begins-with (7/8), a leading "*" means
    /// ends-with (9/10), and both mean contains (11/12). Stars are stripped only when the criterion
    /// holds a wildcard string. NotEqual adds 1 through negated, so NotEqual "*abc*" returns 12
    /// with text "abc". Comparison operators map straight to 3–6, and anything else returns -1.
    /// </summary>
    private static int GetOperatorIndex(CustomFilterCriteria criteria, ref string text)
    {
        switch (criteria.Operator)
        {
            case CustomFilterOperator.Equal:
            case CustomFilterOperator.NotEqual:
                bool endsWithWildcard = false;
                bool startsWithWildcard = false;
                // A lone "*" or "**" is treated as a plain Equals/NotEqual of "*". Stripping it
                // would leave an empty value.
                if (text == "**" || text == "*")
                {
                    text = "*";
                }
                else if (text != string.Empty)
                {
                    endsWithWildcard = criteria.GetStringContainWildcard() && text.EndsWith("*") && !text.EndsWith("~*");
                    if (endsWithWildcard)
                        text = text.Remove(text.Length - 1, 1);
                    startsWithWildcard = criteria.GetStringContainWildcard() && text.StartsWith("*");
                    if (startsWithWildcard)
                        text = text.Remove(0, 1);
                }
                int negated = criteria.Operator == CustomFilterOperator.Equal ? 0 : 1;
                if (endsWithWildcard && startsWithWildcard)
                    return 11 + negated;
                if (endsWithWildcard)
                    return 7 + negated;
                if (startsWithWildcard)
                    return 9 + negated;
                return 1 + negated;
            case CustomFilterOperator.GreaterThan:
                return 3;
            case CustomFilterOperator.GreaterThanOrEqual:
                return 4;
            case CustomFilterOperator.LessThan:
                return 5;
            case CustomFilterOperator.LessThanOrEqual:
                return 6;
        }
        return -1;
    }

    /// <summary>
    /// Unpacks a calc-engine primitive into a CLR value according to its type: date, bool, number,
    /// text or time. Errors are converted to the FarPoint error type. Any other type returns null,
    /// which callers treat as "no value" and show as empty text.
    /// </summary>
    public static object ConvertPrimitiveValue(GrapeCity.CalcEngine.IReadonlyPrimitiveValue value)
    {
        switch (value.ValueType)
        {
            case GrapeCity.CalcEngine.PrimitiveValueType.Date:
                return value.GetDate(null, true);
            case GrapeCity.CalcEngine.PrimitiveValueType.Error:
                return ValueConverter.ToFarPointError(value.GetError(null));
            case GrapeCity.CalcEngine.PrimitiveValueType.Logical:
                return value.GetLogical(null, true);
            case GrapeCity.CalcEngine.PrimitiveValueType.Number:
                return value.GetNumber(null, true);
            case GrapeCity.CalcEngine.PrimitiveValueType.Text:
                return value.GetText(null, true);
            case GrapeCity.CalcEngine.PrimitiveValueType.Time:
                return value.GetTime(null, true);
        }
        return null;
    }

    /// <summary>
    /// Thirteen entries with index 0 blank. The order must match GetValueOperators and the
    /// hard-coded indexes in GetOperatorIndex, BtnOk_Click and CreateCondition.
    /// </summary>
    string[] GetDateOperators()
    {
        return new string[]
                   {
                       string.Empty,
                       ResourceStrings3.GetString("DialogOperator.Equals"),
                       ResourceStrings3.GetString("DialogOperator.NotEqual"),
                       ResourceStrings3.GetString("DialogOperator.IsAfter"),
                       ResourceStrings3.GetString("DialogOperator.IsAfterOrEqualTo"),
                       ResourceStrings3.GetString("DialogOperator.IsBefore"),
                       ResourceStrings3.GetString("DialogOperator.IsBeforeOrEqualTo"),
                       ResourceStrings3.GetString("DialogOperator.BeginsWith"),
                       ResourceStrings3.GetString("DialogOperator.DoesNotBeginWith"),
                       ResourceStrings3.GetString("DialogOperator.EndsWith"),
                       ResourceStrings3.GetString("DialogOperator.DoesNotEndWith"),
                       ResourceStrings3.GetString("DialogOperator.Contains"),
                       ResourceStrings3.GetString("DialogOperator.DoesNotContain")
                   };
    }

    /// <summary>
    /// Same positions as GetDateOperators, with greater/less wording at indexes 3–6 for non-date
    /// columns.
    /// </summary>
    string[] GetValueOperators()
    {
        return new string[]
                   {
                       string.Empty,
                       ResourceStrings3.GetString("DialogOperator.Equals"),
                       ResourceStrings3.GetString("DialogOperator.NotEqual"),
                       ResourceStrings3.GetString("DialogOperator.IsGreaterThan"),
                       ResourceStrings3.GetString("DialogOperator.IsGreaterThanOrEqualTo"),
                       ResourceStrings3.GetString("DialogOperator.IsLessThan"),
                       ResourceStrings3.GetString("DialogOperator.IsLessThanOrEqualTo"),
                       ResourceStrings3.GetString("DialogOperator.BeginsWith"),
                       ResourceStrings3.GetString("DialogOperator.DoesNotBeginWith"),
                       ResourceStrings3.GetString("DialogOperator.EndsWith"),
                       ResourceStrings3.GetString("DialogOperator.DoesNotEndWith"),
                       ResourceStrings3.GetString("DialogOperator.Contains"),
                       ResourceStrings3.GetString("DialogOperator.DoesNotContain")

                   };
    }

    /// <summary>
    /// btnOk carries DialogResult.OK, so the form closes after this handler unless DialogResult is
    /// changed here. Setting None keeps the dialog open after the empty-operator message. Cancel
    /// closes it without a new filter.
    /// </summary>
    private void BtnOk_Click(object sender, EventArgs e)
    {
        if (this.cboFirstOperator.SelectedIndex < 1)
        {
            MessageBox.Show(ResourceStrings3.GetString("DialogCustom.EmptyException"));
            this.DialogResult = DialogResult.None;
        }
        else
        {
            if (String.IsNullOrEmpty(this.cboFirstValue.Text) && this.useFormatter)
            {
                this.DialogResult = DialogResult.Cancel;
            }
            else
            {
                // Equals (1) and indexes 7–12 work on text. NotEqual and the comparisons are not
                // text, and an unused second row (index 0) is not text either.
                bool firstIsText = (cboFirstOperator.SelectedIndex == 1 ||
                          (cboFirstOperator.SelectedIndex > 6 && cboFirstOperator.SelectedIndex < 13));
                bool secondIsText = (cboSecondOperator.SelectedIndex == 1 ||
                          (cboSecondOperator.SelectedIndex > 6 && cboSecondOperator.SelectedIndex < 13));

                var value1 = GetComboValue(this.cboFirstValue, firstIsText);
                var value2 = GetComboValue(this.cboSecondValue, secondIsText);

                // Begins/ends/contains operators always count as wildcard. Equals counts as
                // wildcard only when the typed value itself contains a pattern.
                bool wildcardFirst = firstIsText && (WildcardMatcher.IsPattern(value1.ToString()) || (this.cboFirstOperator.SelectedIndex > 6 && this.cboFirstOperator.SelectedIndex < 13));
                bool wildcardSecond = secondIsText && (WildcardMatcher.IsPattern(value2.ToString()) || (cboSecondOperator.SelectedIndex > 6 && cboSecondOperator.SelectedIndex < 13));

                // Plain Equals rows become a list-of-values filter when either there is no second
                // row or the second row is also a plain Equals joined by Or. For example, Equals
                // "a" Or Equals "b" becomes the list {a, b}.
                if (!this.useFormatter && firstIsText && !wildcardFirst && (this.cboSecondOperator.SelectedIndex < 1 ||
                                                        (secondIsText &&
                                                         this.rbOr.Checked && !wildcardSecond)))
                {
                    MultiValuesFilter listFilter;
                    if (this.isNativeFilter)
                        listFilter = new MultiValuesFilter();
                    else
                    {
                        listFilter = new ListValuesFilter();
                        ((IFilterItemProvider)listFilter).FilterItem.SheetView = this.sheetView;
                    }
                    // A value that is empty after trimming spaces and unescaping sets
                    // FilterByBlank instead of adding an empty item.
                    string blankValue = WildcardMatcher.Unescape(value1.ToString().Trim(' '));
                    if (string.IsNullOrEmpty(blankValue))
                        listFilter.FilterByBlank = true;
                    else
                        listFilter.Add(blankValue);
                    if (secondIsText)
                    {
                        blankValue = WildcardMatcher.Unescape(value2.ToString().Trim(' '));
                        if (string.IsNullOrEmpty(blankValue))
                            listFilter.FilterByBlank = true;
                        else
                            listFilter.Add(blankValue);
                    }
                    this.appliedFilter = listFilter;
                }
                else if (!this.useFormatter && this.cboFirstOperator.SelectedIndex == 2 &&
                         this.cboSecondOperator.SelectedIndex < 1 && ResourceStrings3.IsBlankText(value1.ToString()))
                {
                    if (this.isNativeFilter)
                        this.appliedFilter = new CustomFilter(
                            new CustomFilterCriteria(CustomFilterOperator.NotEqual, " "));
                    else
                    {
                        this.appliedFilter = new CustomFilterAdapter(new CustomFilterCriteria(CustomFilterOperator.NotEqual, " "));
                        ((IFilterItemProvider)this.appliedFilter).FilterItem.SheetView = this.sheetView;
                    }
                }
                else
                {
                    // CreateCondition returns null for an unused second row, so a null
                    // SecondCondition below means a single-row filter.
                    FarPoint.Win.Spread.CustomFilterItem cItem = new FarPoint.Win.Spread.CustomFilterItem(CreateCondition(this.cboFirstOperator, value1),
                                                     CreateCondition(this.cboSecondOperator, value2), this.rbAnd.Checked);
                    cItem.SheetView = this.sheetView;
                    
                    if (this.useFormatter)
                    {
                        // For a single row with a formatter, SupportType tells the item how to
                        // compare. A DateTime value gives date comparison; otherwise each
                        // begins/ends/contains pair gets its kind. Negation stays in the
                        // condition's operator.
                        if (cItem.SecondCondition == null)
                        {
                            if (cItem.FirstCondition.Value is System.DateTime)
                            {
                                cItem.SupportType = FarPoint.Win.Spread.CustomFilterItem.FilterSupportType.DateComparison;
                            }
                            else
                            {
                                switch (this.cboFirstOperator.SelectedIndex)
                                {
                                    case 7:
                                    case 8:
                                        cItem.SupportType = FarPoint.Win.Spread.CustomFilterItem.FilterSupportType.BeginsWith;
                                        break;
                                    case 9:
                                    case 10:
                                        cItem.SupportType = FarPoint.Win.Spread.CustomFilterItem.FilterSupportType.EndsWith;
                                        break;
                                    case 11:
                                    case 12:
                                        cItem.SupportType = FarPoint.Win.Spread.CustomFilterItem.FilterSupportType.Contains;
                                        break;
                                }
                            }
                        }
                    }

                    // Both the native and adapter paths convert the conditions with
                    // FilterHelpers.ToCustomFilterCriteria. A single row is paired with
                    // CustomFilterCriteria.None and Or. The adapter also keeps cItem and receives
                    // the sheet.
                    if (this.isNativeFilter)
                    {

                        if (cItem.SecondCondition != null)
                        {
                            this.appliedFilter = new CustomFilter(FilterHelpers.ToCustomFilterCriteria(cItem.FirstCondition, CustomFilterOperator.None, null)
                                                            , FilterHelpers.ToCustomFilterCriteria(cItem.SecondCondition, CustomFilterOperator.None, null),
                                                            cItem.And);
                        }
                        else
                        {
                            this.appliedFilter = new CustomFilter(FilterHelpers.ToCustomFilterCriteria(cItem.FirstCondition, CustomFilterOperator.None, null)
                                , CustomFilterCriteria.None, false);
                        }
                    }
                    else
                    {
                        if (cItem.SecondCondition != null)
                        {
                            this.appliedFilter = new CustomFilterAdapter(cItem, FilterHelpers.ToCustomFilterCriteria(
                                cItem.FirstCondition, CustomFilterOperator.None, null), FilterHelpers.ToCustomFilterCriteria(cItem.SecondCondition,
                                 CustomFilterOperator.None, null), cItem.And);
                        }
                        else
                        {
                            this.appliedFilter = new CustomFilterAdapter(cItem, FilterHelpers.ToCustomFilterCriteria(
                                cItem.FirstCondition, CustomFilterOperator.None, null)
                                , GrapeCity.Spreadsheet.CustomFilterCriteria.None, false);
                        }
                        ((IFilterItemProvider)this.appliedFilter).FilterItem.SheetView = this.sheetView;
                    }
                    // Links the FarPoint item back to the filter that was just built.
                    cItem.spreadFilter = this.appliedFilter;
                }
            }
        }
    }

    /// <summary>
    /// Returns the value of one row for CreateCondition. On the native path, text operators get the
    /// raw text; otherwise a selected entry's Value is used, or the text. On the non-native path,
    /// text operators get raw text unless a custom formatter is active. Otherwise a selected entry
    /// keeps its Value only if it is a DateTime, and any other input is parsed with Formatter.
    /// </summary>
    object GetComboValue(ComboBox comboBox, bool asText)
    {
        object value;

        if (this.isNativeFilter)
        {
            if (asText)
                return comboBox.Text;
            else
            {
                if (comboBox.SelectedItem is FilterValueEntry)
                    value = ((FilterValueEntry)(comboBox.SelectedItem)).Value;
                else
                    value = comboBox.Text;
            }
        }
        else
        {
            if (asText && (!this.useFormatter || !this.hasCustomFormatter))
                return comboBox.Text;
            else
            {
                if (comboBox.SelectedItem is FilterValueEntry)
                {
                    value = ((FilterValueEntry)(comboBox.SelectedItem)).Value;
                    if (!(value is System.DateTime))
                        value = this.Formatter.Parse(comboBox.Text);
                }
                else
                    value = this.Formatter.Parse(comboBox.Text);

                // For text operators the parsed value is turned back into formatter text. A null
                // result falls back to the raw text, so callers can still call ToString.
                if (asText)
                    value = Formatter is FarPoint.Win.Spread.Model.GeneralFormatter ? ((FarPoint.Win.Spread.Model.GeneralFormatter)Formatter).FormatValue(value) : Formatter.Format(value);

                if (value == null)
                    return comboBox.Text;
            }
        }

        return value;
    }

    /// <summary>
    /// Turns an operator index and a value into a FilterCondition; index 0 returns null, meaning no
    /// condition. Equals keeps the string. NotEqual and comparisons try, in order, an error
    /// literal, a double, a bool and (NotEqual only) a DateTime, then fall back to the value as
    /// passed. For example, "12.5" with index 3 becomes GreaterThan 12.5.
    /// </summary>
    FarPoint.Win.Spread.FilterCondition CreateCondition(ComboBox comboBox, object value)
    {
        switch (comboBox.SelectedIndex)
        {
            case 1:
                return new FarPoint.Win.Spread.FilterCondition(FarPoint.Win.Spread.CustomFilterOperatorType.Equal, value.ToString());
            case 2:
                {
                    string s = value.ToString();
                    FarPoint.CalcEngine.CalcError cError;
                    if (FarPoint.CalcEngine.CalcError.TryParse(s, out cError)) return new FarPoint.Win.Spread.FilterCondition(FarPoint.Win.Spread.CustomFilterOperatorType.NotEqual, cError);
                    double d;
                    if (double.TryParse(s, out d)) return new FarPoint.Win.Spread.FilterCondition(FarPoint.Win.Spread.CustomFilterOperatorType.NotEqual, d);
                    bool f;
                    if (bool.TryParse(s, out f)) return new FarPoint.Win.Spread.FilterCondition(FarPoint.Win.Spread.CustomFilterOperatorType.NotEqual, f);
                    System.DateTime dt;
                    if (System.DateTime.TryParse(s, out dt)) return new FarPoint.Win.Spread.FilterCondition(FarPoint.Win.Spread.CustomFilterOperatorType.NotEqual, dt);
                    return new FarPoint.Win.Spread.FilterCondition(FarPoint.Win.Spread.CustomFilterOperatorType.NotEqual, value);
                }
            case 3:
                {
                    string s = value.ToString();
                    FarPoint.CalcEngine.CalcError cError;
                    if (FarPoint.CalcEngine.CalcError.TryParse(s, out cError)) return new FarPoint.Win.Spread.FilterCondition(FarPoint.Win.Spread.CustomFilterOperatorType.GreaterThan, cError);
                    double d;
                    if (double.TryParse(s, out d)) return new FarPoint.Win.Spread.FilterCondition(FarPoint.Win.Spread.CustomFilterOperatorType.GreaterThan, d);
                    bool f;
                    if (bool.TryParse(s, out f)) return new FarPoint.Win.Spread.FilterCondition(FarPoint.Win.Spread.CustomFilterOperatorType.GreaterThan, f);
                    return new FarPoint.Win.Spread.FilterCondition(FarPoint.Win.Spread.CustomFilterOperatorType.GreaterThan, value);
                }
            case 4:
                {
                    string s = value.ToString();
                    FarPoint.CalcEngine.CalcError cError;
                    if (FarPoint.CalcEngine.CalcError.TryParse(s, out cError)) return new FarPoint.Win.Spread.FilterCondition(FarPoint.Win.Spread.CustomFilterOperatorType.GreaterThanOrEqual, cError);
                    double d;
                    if (double.TryParse(s, out d)) return new FarPoint.Win.Spread.FilterCondition(FarPoint.Win.Spread.CustomFilterOperatorType.GreaterThanOrEqual, d);
                    bool f;
                    if (bool.TryParse(s, out f)) return new FarPoint.Win.Spread.FilterCondition(FarPoint.Win.Spread.CustomFilterOperatorType.GreaterThanOrEqual, f);
                    return new FarPoint.Win.Spread.FilterCondition(FarPoint.Win.Spread.CustomFilterOperatorType.GreaterThanOrEqual, value);
                }
            case 5:
                {
                    string s = value.ToString();
                    FarPoint.CalcEngine.CalcError cError;
                    if (FarPoint.CalcEngine.CalcError.TryParse(s, out cError)) return new FarPoint.Win.Spread.FilterCondition(FarPoint.Win.Spread.CustomFilterOperatorType.LessThan, cError);
                    double d;
                    if (double.TryParse(s, out d)) return new FarPoint.Win.Spread.FilterCondition(FarPoint.Win.Spread.CustomFilterOperatorType.LessThan, d);
                    bool f;
                    if (bool.TryParse(s, out f)) return new FarPoint.Win.Spread.FilterCondition(FarPoint.Win.Spread.CustomFilterOperatorType.LessThan, f);
                    return new FarPoint.Win.Spread.FilterCondition(FarPoint.Win.Spread.CustomFilterOperatorType.LessThan, value);
                }
            case 6:
                {
                    string s = value.ToString();
                    FarPoint.CalcEngine.CalcError cError;
                    if (FarPoint.CalcEngine.CalcError.TryParse(s, out cError)) return new FarPoint.Win.Spread.FilterCondition(FarPoint.Win.Spread.CustomFilterOperatorType.LessThanOrEqual, cError);
                    double d;
                    if (double.TryParse(s, out d)) return new FarPoint.Win.Spread.FilterCondition(FarPoint.Win.Spread.CustomFilterOperatorType.LessThanOrEqual, d);
                    bool f;
                    if (bool.TryParse(s, out f)) return new FarPoint.Win.Spread.FilterCondition(FarPoint.Win.Spread.CustomFilterOperatorType.LessThanOrEqual, f);
                    return new FarPoint.Win.Spread.FilterCondition(FarPoint.Win.Spread.CustomFilterOperatorType.LessThanOrEqual, value);
                }
            // Indexes 7–12 build wildcard patterns from the text, so "abc" with Contains becomes
            // Equal "*abc*" and with DoesNotContain becomes NotEqual "*abc*".
            case 7:
                return new FarPoint.Win.Spread.FilterCondition(FarPoint.Win.Spread.CustomFilterOperatorType.Equal, (value.ToString() + "*"));
            case 8:
                return new FarPoint.Win.Spread.FilterCondition(FarPoint.Win.Spread.CustomFilterOperatorType.NotEqual, (value.ToString() + "*"));
            case 9:
                return new FarPoint.Win.Spread.FilterCondition(FarPoint.Win.Spread.CustomFilterOperatorType.Equal, ("*" + value.ToString()));
            case 10:
                return new FarPoint.Win.Spread.FilterCondition(FarPoint.Win.Spread.CustomFilterOperatorType.NotEqual, ("*" + value.ToString()));
            case 11:
                return new FarPoint.Win.Spread.FilterCondition(FarPoint.Win.Spread.CustomFilterOperatorType.Equal, ("*" + value.ToString() + "*"));
            case 12:
                return new FarPoint.Win.Spread.FilterCondition(FarPoint.Win.Spread.CustomFilterOperatorType.NotEqual, ("*" + value.ToString() + "*"));
        }
        return null;
    }

    /// <summary>
    /// Parses the current text as a non-text value. If that yields a DateTime, the calendar opens
    /// on that day. The popup opens just below the button, using group-box coordinates converted to
    /// screen coordinates.
    /// </summary>
    private void BtnFirstCalendar_Click(object sender, EventArgs e)
    {
        object value = GetComboValue(this.cboFirstValue, false);

        if (value is DateTime)
        {
            this.firstCalendar.SetDate((DateTime)value);
        }

        this.firstCalendarDropDown.Show(
        this.groupBox.PointToScreen(new Point(this.btnFirstCalendar.Location.X, this.btnFirstCalendar.Location.Y + this.btnFirstCalendar.Height)));
    }

    /// <summary>
    /// Mirror of BtnFirstCalendar_Click for the second row.
    /// </summary>
    private void BtnSecondCalendar_Click(object sender, EventArgs e)
    {
        object value = GetComboValue(this.cboSecondValue, false);

        if (value is DateTime)
        {
            this.secondCalendar.SetDate((DateTime)value);
        }

        this.secondCalendarDropDown.Show(
        this.groupBox.PointToScreen(new Point(this.btnSecondCalendar.Location.X, this.btnSecondCalendar.Location.Y + this.btnSecondCalendar.Height)));
    }

    #region Window Designer generated code

    /// <summary>
    /// Releases the designer container when it exists. InitializeComponent here does not assign it,
    /// so the null check matters.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (this.components != null)
                this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    private IContainer components;
    private GroupBox groupBox;
    private Button btnFirstCalendar;
    private ComboBox cboSecondValue;
    /// <summary>
    /// Editable value boxes: users may type freely or pick an entry. GetComboValue reads both the
    /// text and the selected entry.
    /// </summary>
    private ComboBox cboFirstValue;
    private RadioButton rbOr;
    private RadioButton rbAnd;
    private ComboBox cboSecondOperator;
    /// <summary>
    /// Both operator boxes are drop-down lists, so SelectedIndex is the only input and always
    /// indexes the shared operator order.
    /// </summary>
    private ComboBox cboFirstOperator;
    private Label lblShowRowsWhere;
    private Label lblSeriesWildcard;
    private Label lblSingleWildcard;
    private Button btnSecondCalendar;
    private Button btnCancel;
    private Button btnOk;

    /// <summary>
    /// Lays out the dialog at 96 DPI with Dpi autoscaling, which later triggers ScaleControl. Enter
    /// maps to OK and Esc to Cancel, and And starts checked. The English texts set here are
    /// replaced by localized strings in the constructor.
    /// </summary>
    private void InitializeComponent()
    {
        this.groupBox = new GroupBox();
        this.btnCancel = new Button();
        this.btnOk = new Button();
        this.lblSeriesWildcard = new Label();
        this.lblSingleWildcard = new Label();
        this.btnSecondCalendar = new Button();
        this.btnFirstCalendar = new Button();
        this.cboSecondValue = new ComboBox();
        this.cboFirstValue = new ComboBox();
        this.rbOr = new RadioButton();
        this.rbAnd = new RadioButton();
        this.cboSecondOperator = new ComboBox();
        this.cboFirstOperator = new ComboBox();
        this.lblShowRowsWhere = new Label();
        this.groupBox.SuspendLayout();
        this.SuspendLayout();

        this.groupBox.Controls.Add(this.btnCancel);
        this.groupBox.Controls.Add(this.btnOk);
        this.groupBox.Controls.Add(this.lblSeriesWildcard);
        this.groupBox.Controls.Add(this.lblSingleWildcard);
        this.groupBox.Controls.Add(this.btnSecondCalendar);
        this.groupBox.Controls.Add(this.btnFirstCalendar);
        this.groupBox.Controls.Add(this.cboSecondValue);
        this.groupBox.Controls.Add(this.cboFirstValue);
        this.groupBox.Controls.Add(this.rbOr);
        this.groupBox.Controls.Add(this.rbAnd);
        this.groupBox.Controls.Add(this.cboSecondOperator);
        this.groupBox.Controls.Add(this.cboFirstOperator);
        this.groupBox.Location = new System.Drawing.Point(12, 37);
        this.groupBox.Name = "groupBox1";
        this.groupBox.Size = new System.Drawing.Size(684, 166);
        this.groupBox.TabIndex = 1;
        this.groupBox.TabStop = false;
        this.groupBox.Text = "TE";
        this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.btnCancel.Location = new System.Drawing.Point(598, 133);
        this.btnCancel.Name = "button3";
        this.btnCancel.Size = new System.Drawing.Size(80, 27);
        this.btnCancel.TabIndex = 9;
        this.btnCancel.Text = "Cancel";
        this.btnCancel.UseVisualStyleBackColor = true;
        this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.btnOk.Location = new System.Drawing.Point(512, 133);
        this.btnOk.Name = "btnOk";
        this.btnOk.Size = new System.Drawing.Size(80, 27);
        this.btnOk.TabIndex = 8;
        this.btnOk.Text = "OK";
        this.btnOk.UseVisualStyleBackColor = true;
        this.btnOk.Click += this.BtnOk_Click;
        this.lblSeriesWildcard.AutoSize = true;
        this.lblSeriesWildcard.Location = new System.Drawing.Point(6, 129);
        this.lblSeriesWildcard.Name = "label3";
        this.lblSeriesWildcard.Size = new System.Drawing.Size(207, 13);
        this.lblSeriesWildcard.TabIndex = 12;
        this.lblSeriesWildcard.Text = "Use * to represent any series of characters";
        this.lblSingleWildcard.AutoSize = true;
        this.lblSingleWildcard.Location = new System.Drawing.Point(6, 114);
        this.lblSingleWildcard.Name = "label2";
        this.lblSingleWildcard.Size = new System.Drawing.Size(192, 13);
        this.lblSingleWildcard.TabIndex = 11;
        this.lblSingleWildcard.Text = "Use ? to represent any single character";
        this.btnSecondCalendar.Location = new System.Drawing.Point(657, 75);
        this.btnSecondCalendar.Name = "btnSecondCalendar";
        this.btnSecondCalendar.Size = new System.Drawing.Size(21, 21);
        this.btnSecondCalendar.TabIndex = 7;
        this.btnSecondCalendar.UseVisualStyleBackColor = false;
        this.btnSecondCalendar.Click += this.BtnSecondCalendar_Click;
        this.btnFirstCalendar.Location = new System.Drawing.Point(657, 25);
        this.btnFirstCalendar.Name = "btnFirstCalendar";
        this.btnFirstCalendar.Size = new System.Drawing.Size(21, 21);
        this.btnFirstCalendar.TabIndex = 2;
        this.btnFirstCalendar.UseVisualStyleBackColor = false;
        this.btnFirstCalendar.Click += this.BtnFirstCalendar_Click;
        this.cboSecondValue.FormattingEnabled = true;
        this.cboSecondValue.Location = new System.Drawing.Point(166, 75);
        this.cboSecondValue.Name = "cboSecondValue";
        this.cboSecondValue.Size = new System.Drawing.Size(485, 21);
        this.cboSecondValue.TabIndex = 6;
        this.cboFirstValue.FormattingEnabled = true;
        this.cboFirstValue.Location = new System.Drawing.Point(166, 25);
        this.cboFirstValue.Name = "cboFirstValue";
        this.cboFirstValue.Size = new System.Drawing.Size(485, 21);
        this.cboFirstValue.TabIndex = 1;
        this.rbOr.AutoSize = true;
        this.rbOr.Location = new System.Drawing.Point(106, 52);
        this.rbOr.Name = "rbOr";
        this.rbOr.Size = new System.Drawing.Size(36, 17);
        this.rbOr.TabIndex = 4;
        this.rbOr.Text = "&Or";
        this.rbOr.UseVisualStyleBackColor = true;
        this.rbAnd.AutoSize = true;
        this.rbAnd.Checked = true;
        this.rbAnd.Location = new System.Drawing.Point(41, 52);
        this.rbAnd.Name = "rbAnd";
        this.rbAnd.Size = new System.Drawing.Size(44, 17);
        this.rbAnd.TabIndex = 3;
        this.rbAnd.TabStop = true;
        this.rbAnd.Text = "&And";
        this.rbAnd.UseVisualStyleBackColor = true;
        this.cboSecondOperator.DropDownStyle = ComboBoxStyle.DropDownList;
        this.cboSecondOperator.FormattingEnabled = true;
        this.cboSecondOperator.Location = new System.Drawing.Point(25, 75);
        this.cboSecondOperator.Name = "cboSecondOperator";
        this.cboSecondOperator.Size = new System.Drawing.Size(135, 21);
        this.cboSecondOperator.TabIndex = 5;
        this.cboFirstOperator.DropDownStyle = ComboBoxStyle.DropDownList;
        this.cboFirstOperator.FormattingEnabled = true;
        this.cboFirstOperator.Location = new System.Drawing.Point(25, 25);
        this.cboFirstOperator.Name = "cbofirstOperator";
        this.cboFirstOperator.Size = new System.Drawing.Size(135, 21);
        this.cboFirstOperator.TabIndex = 0;
        this.lblShowRowsWhere.AutoSize = true;
        this.lblShowRowsWhere.Location = new System.Drawing.Point(12, 9);
        this.lblShowRowsWhere.Name = "label1";
        this.lblShowRowsWhere.Size = new System.Drawing.Size(94, 13);
        this.lblShowRowsWhere.TabIndex = 0;
        this.lblShowRowsWhere.Text = "Show rows where:";
        this.AcceptButton = this.btnOk;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.CancelButton = this.btnCancel;
        this.ClientSize = new System.Drawing.Size(708, 215);
        this.Controls.Add(this.lblShowRowsWhere);
        this.Controls.Add(this.groupBox);
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "CustomAutoFilter";
        this.StartPosition = FormStartPosition.CenterParent;
        this.Text = "Custom AutoFilter";
        this.groupBox.ResumeLayout(false);
        this.groupBox.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion
}
