/*
 * A dialog that builds a label (caption) filter or a date filter for one pivot field and applies
 * it to the pivot table as an undoable command. The constructor chooses the mode from the
 * requested filter type and fills the operator combo box. It prefills the value boxes from the
 * field's existing filter, then wires and runs OnFilterTypeChanged so the second value box appears
 * only for between operators. In date mode, calendar drop-downs write into the value boxes through
 * the shared default formatter. OnOkClick turns the typed dates into serial numbers with
 * TryParseDate, or passes text as typed, then runs PivotTableCommand.Filter through the owner's
 * UndoManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.Commands.PivotTables;
using System.Globalization;
using System.Drawing;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.UI;

internal partial class PivotFilterDialog : Form
{
    /// <summary>
    /// Target pivot table, handed to the filter command in OnOkClick.
    /// </summary>
    private IPivotTable _pivotTable;
    /// <summary>
    /// Field being filtered: its Name goes into the title and its Index goes into the filter
    /// command.
    /// </summary>
    private IPivotField _field;
    /// <summary>
    /// True for every requested filter type outside the caption list, which puts the dialog in date
    /// mode with calendars and the whole-days box.
    /// </summary>
    private bool _showsCalendar;

    /// <summary>
    /// Supplies the workbook (format options and built-in formatters), the message box caption and
    /// the UndoManager that runs the command.
    /// </summary>
    private RalraNo _owner;
    /// <summary>
    /// Each drop-down hosts one calendar. They are created only in date mode, and the buttons that
    /// open them are hidden in label mode.
    /// </summary>
    private ToolStripDropDown _dropDown1;
    private ToolStripDropDown _dropDown2;
    private MonthCalendar _calendar1;
    private MonthCalendar _calendar2;
    /// <summary>
    /// Default formatter for FormatValue when no formatter is passed. The constructor always leaves
    /// it as the date formatter, which the calendar handlers rely on.
    /// </summary>
    private IFormatter _formatter;
    /// <summary>
    /// Stays 1 until ScaleControl runs. It picks the bitmap scale for the calendar button image.
    /// </summary>
    private float _scaleFactor = 1;
    /// <summary>
    /// True when the field is an item group. This selects the shorter label operator list without
    /// the begins, ends and contains operators.
    /// </summary>
    private bool _isPivotTableItemGroup;

    /// <summary>
    /// Builds only the designer controls. The public constructor chains here before it sets up the
    /// mode.
    /// </summary>
    private PivotFilterDialog()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Maps a primitive value to the matching CLR value. Null input and any unlisted value type
    /// give null, which the caller treats as nothing to prefill.
    /// </summary>
    /// <summary>A filter's criterion as a cell value: primitive values read by their type, plain values as they are.</summary>
    internal static object ToCellValue(object a) => a is IReadonlyPrimitiveValue p ? ToCellValue(p) : a;

    internal static object ToCellValue(IReadonlyPrimitiveValue a)
    {
        if (a == null)
        {
            return null;
        }

        switch (a.ValueType)
        {
            case PrimitiveValueType.Logical:
                return a.GetLogical(null, true);
            case PrimitiveValueType.Number:
                return a.GetNumber(null, true);
            case PrimitiveValueType.Text:
                return a.GetText(null, true);
            case PrimitiveValueType.Error:
                return a.GetError(null);
            case PrimitiveValueType.Date:
                return a.GetDate(null, true);
        }

        return null;
    }

    /// <summary>
    /// Falls back to _formatter when c is null and returns only the Text of the formatted result.
    /// For example, a calendar pick with no arguments is formatted by the date formatter with
    /// FormatOptions.None.
    /// </summary>
    private string FormatValue(object a, FormatOptions b = FormatOptions.None, IFormatter c = null)
    {
        if (c == null)
        {
            c = _formatter;
        }
        return c.Format(a, b).Text;
    }

    /// <summary>
    /// The group index comes from UIHelper.IsGroupField. The method returns true only for a group
    /// field that is not flagged isNotItemGroup, and false for ordinary fields.
    /// </summary>
    internal static bool TryGetGroupIndex(IPivotField a, out int b)
    {
        if (UIHelper.IsGroupField(a, out b, out bool isNotItemGroup) && !isNotItemGroup)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Keeps the horizontal scale factor so images loaded later match the scaled control size.
    /// </summary>
    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        base.ScaleControl(factor, specified);
        _scaleFactor = factor.Width;
    }

    /// <summary>
    /// The order matters: the mode flag must be set before ApplyLocalizedText. The combo's data
    /// source must be set before SelectedValue. The change handler is hooked last and then called
    /// once by hand.
    /// </summary>
    public PivotFilterDialog(RalraNo owner, IPivotTable pivotTable, IPivotField field, PivotFilterType type) : this()
    {
        var filterType = type;
        _pivotTable = pivotTable;
        _field = field;

        // Only the first filter returned is read. The second out value is not used here.
        PivotSelectionHelper.GetPivotFilters(field, out var exitingFilter, out var existingFilter2);

        // Only the success flag is kept; the group index output is discarded.
        _isPivotTableItemGroup = TryGetGroupIndex(field, out int groupFieldIndex);
        // The combo is bound to KeyValuePair lists: Key is the localized text shown, and Value is
        // the PivotFilterType read back as SelectedValue.
        _cboType.DisplayMember = "Key";
        _cboType.ValueMember = "Value";

        // All fourteen caption types listed below mean label mode. Anything else, such as
        // ValueEqual or ValueBetween, means date mode.
        switch (filterType)
        {
            case PivotFilterType.CaptionBeginsWith:
            case PivotFilterType.CaptionContains:
            case PivotFilterType.CaptionDoesNotBeginWith:
            case PivotFilterType.CaptionDoesNotContain:
            case PivotFilterType.CaptionDoesNotEndWith:
            case PivotFilterType.CaptionEndsWith:
            case PivotFilterType.CaptionEqual:
            case PivotFilterType.CaptionGreaterThan:
            case PivotFilterType.CaptionGreaterThanOrEqual:
            case PivotFilterType.CaptionIsBetween:
            case PivotFilterType.CaptionDoesNotBetween:
            case PivotFilterType.CaptionLessThan:
            case PivotFilterType.CaptionLessThanOrEqual:
            case PivotFilterType.CaptionNotEqual:
                _showsCalendar = false;
                break;

            default:
                _showsCalendar = true;
                break;
        }
        _owner = owner;
        // The prefilled values leave out the system date format, so OK's invariant parse reads them back.
        var options = _owner.Workbook.FormatOptions & ~FormatOptions.UseSystemDateTimeFormat;

        // Only the first calendar button is set here. OnFilterTypeChanged decides the second one's
        // visibility.
        _btnFirstCalendar.Visible = _showsCalendar;
        ApplyLocalizedText();

        // Built-in format 14 formats dates. Built-in format 21 is used below only for serial
        // numbers between 0 and 1, which hold a time of day alone.
        var dateFormatter = BuiltInNumberFormats.GetBuiltInFormatter(_owner.Workbook, 14);
        var timeFormatter = BuiltInNumberFormats.GetBuiltInFormatter(_owner.Workbook, 21);

        _field = field;
        if (_showsCalendar)
        {
            _formatter = dateFormatter;
            List<KeyValuePair<string, PivotFilterType>> li = GetDateFilterItems();
            // A requested type missing from the date list falls back to ValueEqual, so that
            // SelectedValue always matches an item.
            var contains = li.Any(a => a.Value == filterType);
            if (!contains)
            {
                filterType = PivotFilterType.ValueEqual;
            }
            _cboType.DataSource = li;

            // One bitmap, scaled by _scaleFactor, is shared by both calendar buttons.
            Image img = FarPoint.Win.DPISupporting.DPIUtils.GetBitmap(typeof(CustomAutoFilterDialog).Assembly, "FarPoint.Win.Spread.SpreadResources.EnhancedFilter.DateTimePicker.png", _scaleFactor);

            _btnFirstCalendar.BackgroundImage = img;
            _btnSecondCalendar.BackgroundImage = img;
            _btnSecondCalendar.BackgroundImageLayout = _btnFirstCalendar.BackgroundImageLayout = ImageLayout.Center;

            // Each calendar sits in a ToolStripControlHost inside its own ToolStripDropDown.
            // Padding and margins are zeroed so the popup is just the calendar. Picking a date
            // fills the matching text box and closes the popup.
            _calendar1 = new MonthCalendar { Dock = DockStyle.Fill };
            _calendar1.DateSelected += OnFirstCalendarDateSelected;
            var calendarControl1 = new ToolStripControlHost(_calendar1);
            calendarControl1.Padding = calendarControl1.Margin = Padding.Empty;
            _dropDown1 = new ToolStripDropDown();
            _dropDown1.Items.Add(calendarControl1);
            _dropDown1.Padding = _dropDown1.Margin = Padding.Empty;
            _calendar2 = new MonthCalendar { Dock = DockStyle.Fill };
            _calendar2.DateSelected += OnSecondCalendarDateSelected;
            var calendarControl2 = new ToolStripControlHost(_calendar2);
            calendarControl2.Padding = calendarControl2.Margin = Padding.Empty;
            _dropDown2 = new ToolStripDropDown();
            _dropDown2.Items.Add(calendarControl2);
            _dropDown2.Padding = _dropDown2.Margin = Padding.Empty;
            _chkWholeDays.Visible = true;
            _lbl1.Visible = false;
            _lbl2.Visible = false;
            // The two wildcard hint labels are hidden in date mode, so the form asks for 15 pixels
            // less height, still within MinimumSize.
            Height -= 15;
            // The whole-days flag is copied from any existing filter, even one whose type differs
            // from the selected operator.
            if (exitingFilter != null)
            {
                _chkWholeDays.Checked = exitingFilter.WholeDayFilter;
            }
        }
        else
        {
            // Group fields get 8 comparison operators; other fields get 14, including the begins,
            // ends and contains families.
            List<KeyValuePair<string, PivotFilterType>> li = GetLabelFilterItems(_isPivotTableItemGroup);
            var contains = li.Any(a => a.Value == filterType);
            if (!contains)
            {
                // A requested type missing from the label list falls back to CaptionEqual.
                filterType = PivotFilterType.CaptionEqual;
            }
            _cboType.DataSource = li;
            _chkWholeDays.Visible = false;
            _lbl1.Visible = true;
            _lbl2.Visible = true;
            _btnFirstCalendar.Visible = _showsCalendar;
        }

        // Values are prefilled only when the existing filter's type equals the final, possibly
        // fallen-back type. For example, a ValueBetween filter opened as ValueEqual leaves both
        // boxes empty.
        if (exitingFilter != null)
        {
            if (exitingFilter.FilterType == filterType)
            {
                object value;

                // In date mode, a DateTime uses the default date formatter. A number that converts
                // to a date uses the time formatter for a fraction in [0, 1), such as 0.5, and the
                // date formatter otherwise. A numeric string is converted to a date first. In
                // label mode the value's ToString text is shown as is.
                value = ToCellValue(exitingFilter.Value1);
                if (value != null)
                {
                    if (_showsCalendar)
                    {
                        if (value is DateTime)
                        {
                            var dateTimeValue = (DateTime)value;
                            _txtValue1.Text = FormatValue(dateTimeValue, options);
                        }
                        else
                        {
                            if (value is double)
                            {
                                var number = (double)value;
                                if (CalcHelper.TryToDate(number, false, false, out DateTime dateTime))
                                {
                                    if (number < 1 && number >= 0)
                                    {
                                        _txtValue1.Text = FormatValue(number, options, timeFormatter);
                                    }
                                    else
                                    {
                                        _txtValue1.Text = FormatValue(number, options, dateFormatter);
                                    }
                                }
                            }

                            var str = value as string;
                            if (str != null && double.TryParse(str, out double dbl))
                            {
                                if (CalcHelper.TryToDate(dbl, false, false, out DateTime encodedDate))
                                {
                                    _txtValue1.Text = FormatValue(encodedDate, options, dateFormatter);
                                }
                            }
                        }
                    }
                    else
                    {
                        _txtValue1.Text = value.ToString();
                    }
                }

                // A second value is read only for the four between operators.
                if (filterType == PivotFilterType.CaptionIsBetween || filterType == PivotFilterType.CaptionDoesNotBetween || filterType == PivotFilterType.ValueBetween || filterType == PivotFilterType.ValueNotBetween)
                {
                    var value2 = ToCellValue(exitingFilter.Value2);
                    value = value2;
                    if (value2 != null)
                    {
                        if (_showsCalendar)
                        {
                            if (value is DateTime)
                            {
                                var dateTimeValue = (DateTime)value;
                                _txtValue2.Text = FormatValue(dateTimeValue, options);
                            }
                            else
                            {
                                if (value is double)
                                {
                                    var number = (double)value;
                                    if (CalcHelper.TryToDate(number, false, false, out DateTime dateTime))
                                    {
                                        // For the second value, only fractions strictly between 0
                                        // and 1 use the time formatter. Any other convertible
                                        // number is shown as the converted DateTime through the
                                        // default formatter.
                                        if (number < 1 && number > 0)
                                        {
                                            _txtValue2.Text = FormatValue(number, options, timeFormatter);
                                        }
                                        else
                                        {
                                            _txtValue2.Text = FormatValue(dateTime, options);
                                        }
                                    }
                                }

                                var str = value as string;
                                if (str != null && double.TryParse(str, out double dbl))
                                {
                                    if (CalcHelper.TryToDate(dbl, false, false, out DateTime encodedDate))
                                    {
                                        _txtValue2.Text = FormatValue(encodedDate, options);
                                    }
                                }
                            }
                        }
                        else
                        {
                            _txtValue2.Text = value.ToString();
                        }
                    }
                }
            }
        }

        // This assignment covers label mode too, where _formatter was still unset. The calendar
        // handlers call FormatValue without a formatter.
        _formatter = dateFormatter;
        // The change handler is hooked only after the data source and selection are set, so
        // binding cannot trigger it early. It is then called once to lay out the value columns for
        // the initial operator.
        _cboType.SelectedValue = filterType;
        _cboType.SelectedIndexChanged += OnFilterTypeChanged;

        OnFilterTypeChanged(null, null);
    }

    /// <summary>
    /// Depends on _showsCalendar and _field being set first: the title and info text differ by
    /// mode, and the title format takes the field name as its argument.
    /// </summary>
    private void ApplyLocalizedText()
    {
        Text = string.Format(_showsCalendar ? ResourceStrings3.GetString("Dialog.DateTitle") : ResourceStrings3.GetString("Dialog.LabelTitle"), _field.Name);
        _info.Text = _showsCalendar ? ResourceStrings3.GetString("Dialog.DateInfo") : ResourceStrings3.GetString("Dialog.LabelInfo");
        _lbl1.Text = ResourceStrings3.GetString("Dialog.labelDes1");
        _lbl2.Text = ResourceStrings3.GetString("Dialog.labelDes2");
        _lblAnd.Text = ResourceStrings3.GetString("Dialog.labelAnd");

        _btnCancel.Text = ResourceStrings3.GetString("Button.Cancel");
        _btnOk.Text = ResourceStrings3.GetString("Button.OK");
        _chkWholeDays.Text = ResourceStrings3.GetString("Dialog.WholeDays");
    }

    /// <summary>
    /// Uses only the date part of the first selected day, formatted through the default date
    /// formatter. Closing the drop-down returns focus to the dialog.
    /// </summary>
    private void OnFirstCalendarDateSelected(object sender, DateRangeEventArgs e)
    {
        _txtValue1.Text = FormatValue(e.Start.Date);
        _dropDown1.Close();
    }

    private void OnSecondCalendarDateSelected(object sender, DateRangeEventArgs e)
    {
        _txtValue2.Text = FormatValue(e.Start.Date);
        _dropDown2.Close();
    }

    /// <summary>
    /// Requires the combo to be bound with a selection, because it casts SelectedValue directly.
    /// Column 1 holds the first value box and column 4 the second. For between operators they split
    /// the width 50/50 and the "and" label appears. Otherwise column 1 takes 100% and column 4
    /// shrinks to its hidden contents.
    /// </summary>
    private void OnFilterTypeChanged(object sender, EventArgs e)
    {
        var selectedFilter = (PivotFilterType)_cboType.SelectedValue;
        _tlTable.ColumnStyles[1].SizeType = SizeType.Percent;
        if (selectedFilter == PivotFilterType.CaptionIsBetween ||
                selectedFilter == PivotFilterType.CaptionDoesNotBetween ||
                selectedFilter == PivotFilterType.ValueBetween ||
                selectedFilter == PivotFilterType.ValueNotBetween)
        {
            _tlTable.ColumnStyles[4].SizeType = SizeType.Percent;
            _tlTable.ColumnStyles[1].Width = _tlTable.ColumnStyles[4].Width = 50;
            _lblAnd.Visible = _txtValue2.Visible = true;
            // The second calendar button appears only in date mode, even for the two caption
            // between operators.
            _btnSecondCalendar.Visible = _showsCalendar;
        }
        else
        {
            _tlTable.ColumnStyles[1].Width = 100;
            _tlTable.ColumnStyles[4].SizeType = SizeType.AutoSize;
            _btnSecondCalendar.Visible = false;
            _lblAnd.Visible = _txtValue2.Visible = false;
        }
    }

    /// <summary>
    /// Selecting the prefilled text lets the first keystroke replace it.
    /// </summary>
    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        _txtValue1.Focus();
        _txtValue1.SelectAll();
    }

    /// <summary>
    /// Returns an OLE Automation serial number in d. A time alone yields a fraction: parsed with
    /// NoCurrentDateDefault, "12:00" lands on day one, so its ticks are below one day, and it
    /// becomes 1899-12-30 plus 12 hours = 0.5. Full dates must give a serial above 1. Serials under
    /// 61, before 1900-03-01, drop by one: 1900-01-01 gives 2, which becomes 1. The result must
    /// exceed minValue. Every failure shows a warning and returns false.
    /// </summary>
    private bool TryParseDate(string strValue, double minValue, out double d)
    {
        var date = DateTime.MinValue;
        d = double.NaN;

        if (!string.IsNullOrEmpty(strValue) &&
            DateTime.TryParse(strValue, CultureInfo.InvariantCulture, DateTimeStyles.AllowTrailingWhite | DateTimeStyles.AllowInnerWhite | DateTimeStyles.NoCurrentDateDefault, out date))
        {
            // 864000000000 ticks is exactly one day, so only inputs with no date part take this
            // branch.
            if (date.Ticks < 864000000000L)
            {
                DateTime endDate;
                var originalDate = new DateTime(1899, 12, 30);
                endDate = originalDate.AddTicks(date.TimeOfDay.Ticks);
                d = endDate.ToOADate();
            }
            else
            {
                d = date.ToOADate();
                if (d > 1)
                {
                    if (d < 61)
                        d -= 1;
                }
                else
                {
                    // A serial of 1 or less, such as 1899-12-31 or any earlier date, is rejected
                    // as invalid.
                    MessageBox.Show(ResourceStrings3.GetString("Dialog.DateInvalidMessage"), _owner.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }

            // The first value is checked against double.MinValue, so it always passes. The second
            // must be strictly greater than the first, and an equal end date fails.
            if (d > minValue)
            {
                return true;
            }
            else
            {
                MessageBox.Show(ResourceStrings3.GetString("Dialog.Error_EndGreaterThanStart"), _owner.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return false;
        }

        MessageBox.Show(ResourceStrings3.GetString("Dialog.DateInvalidMessage"), _owner.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);

        return false;
    }

    /// <summary>
    /// The OK button has no DialogResult of its own, so the dialog stays open on a parse failure,
    /// with focus on the bad box. In date mode, value1 and value2 become serial numbers, and value2
    /// is set only for the value between operators. In label mode, value1 is the raw text and
    /// value2 is set only for caption between operators. Executing through the UndoManager makes
    /// the filter undoable, and setting DialogResult closes the dialog.
    /// </summary>
    private void OnOkClick(object sender, EventArgs e)
    {
        var filterType = (PivotFilterType)_cboType.SelectedValue;
        var strValue1 = _txtValue1.Text;
        var strValue2 = _txtValue2.Text;
        object value1 = string.IsNullOrEmpty(strValue1) ? "" : strValue1;
        object value2 = null;
        double ret;
        double ret2;
        var wholeDays = false;
        if (_showsCalendar)
        {
            if (!TryParseDate(strValue1, double.MinValue, out ret))
            {
                _txtValue1.Focus();
                return;
            }
            value1 = ret;
            if (filterType == PivotFilterType.ValueBetween || filterType == PivotFilterType.ValueNotBetween)
            {
                if (!TryParseDate(strValue2, ret, out ret2))
                {
                    _txtValue2.Focus();
                    return;
                }
                value2 = ret2;
            }

            // The whole-days flag counts only when the checkbox is shown, which happens only in
            // date mode.
            if (_chkWholeDays.Visible && _chkWholeDays.Checked)
            {
                wholeDays = true;
            }
        }
        else if (filterType == PivotFilterType.CaptionIsBetween || filterType == PivotFilterType.CaptionDoesNotBetween)
        {
            value2 = string.IsNullOrEmpty(strValue2) ? "" : strValue2;
        }

        var command = PivotTableCommand.Filter(_pivotTable, _field.Index, filterType, value1, value2, -1, wholeDays);

        _owner.UndoManager.Execute(command);
        DialogResult = DialogResult.OK;
    }

    /// <summary>
    /// The button also carries DialogResult.Cancel and is the form's CancelButton, so Esc closes
    /// the dialog the same way without applying a filter.
    /// </summary>
    private void OnCancelClick(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
    }

    /// <summary>
    /// Eight value operators, each shown by localized text and mapped to the PivotFilterType sent
    /// to the command.
    /// </summary>
    private List<KeyValuePair<string, PivotFilterType>> GetDateFilterItems() => new List<KeyValuePair<string, PivotFilterType>>
    {
        new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.Equals"), PivotFilterType.ValueEqual),
        new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.NotEqual"), PivotFilterType.ValueNotEqual),
        new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.IsBefore"), PivotFilterType.ValueLessThan),
        new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.IsBeforeOrEqualTo"), PivotFilterType.ValueLessThanOrEqual),
        new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.IsAfter"), PivotFilterType.ValueGreaterThan),
        new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.IsAfterOrEqualTo"), PivotFilterType.ValueGreaterThanOrEqual),
        new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.Between"), PivotFilterType.ValueBetween),
        new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.NotBetween"), PivotFilterType.ValueNotBetween),
    };

    /// <summary>
    /// Both lists start with the same six comparisons and end with the two between operators. Only
    /// non-group fields get the six text-matching operators in between.
    /// </summary>
    private List<KeyValuePair<string, PivotFilterType>> GetLabelFilterItems(bool isPivotItemGroup)
    {
        if (isPivotItemGroup)
        {
            return new List<KeyValuePair<string, PivotFilterType>>
            {
                new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.Equals"), PivotFilterType.CaptionEqual),
                new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.NotEqual"), PivotFilterType.CaptionNotEqual),
                new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.IsGreaterThan"), PivotFilterType.CaptionGreaterThan),
                new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.IsGreaterThanOrEqualTo"), PivotFilterType.CaptionGreaterThanOrEqual),
                new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.IsLessThan"), PivotFilterType.CaptionLessThan),
                new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.IsLessThanOrEqualTo"), PivotFilterType.CaptionLessThanOrEqual),
                new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.Between"), PivotFilterType.CaptionIsBetween),
                new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.NotBetween"), PivotFilterType.CaptionDoesNotBetween),
            };
        }
        return new List<KeyValuePair<string, PivotFilterType>>
        {
            new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.Equals"), PivotFilterType.CaptionEqual),
            new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.NotEqual"), PivotFilterType.CaptionNotEqual),
            new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.IsGreaterThan"), PivotFilterType.CaptionGreaterThan),
            new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.IsGreaterThanOrEqualTo"), PivotFilterType.CaptionGreaterThanOrEqual),
            new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.IsLessThan"), PivotFilterType.CaptionLessThan),
            new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.IsLessThanOrEqualTo"), PivotFilterType.CaptionLessThanOrEqual),
            new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.BeginsWith"), PivotFilterType.CaptionBeginsWith),
            new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.DoesNotBeginWith"), PivotFilterType.CaptionDoesNotBeginWith),
            new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.EndsWith"), PivotFilterType.CaptionEndsWith),
            new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.DoesNotEndWith"), PivotFilterType.CaptionDoesNotEndWith),
            new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.Contains"), PivotFilterType.CaptionContains),
            new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.DoesNotContain"), PivotFilterType.CaptionDoesNotContain),
            new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.Between"), PivotFilterType.CaptionIsBetween),
            new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.NotBetween"), PivotFilterType.CaptionDoesNotBetween)
        };
    }

    private void OnFormLoad(object sender, EventArgs e)
    {
    }

    private void OnFirstCalendarButtonClick(object sender, EventArgs e)
    {
        // set the calendar to pop up with the current date.
        //   that is, with the date entered into the text box.
        var dateStr = _txtValue1.Text;
        // The text is parsed with the current culture, unlike OK's invariant parse. Unparsable
        // text leaves the calendar on its previous date.
        if (dateStr != null)
        {
            if (DateTime.TryParse(dateStr, out var dateVal))
            {
                _calendar1.SetDate(dateVal);
            }
        }
        // The button's location is relative to _tlTable, so converting through that panel places
        // the popup just below the button on screen.
        _dropDown1.Show(_tlTable.PointToScreen(new Point(_btnFirstCalendar.Location.X, (_btnFirstCalendar.Location.Y + _btnFirstCalendar.Height))));
    }

    /// <summary>
    /// Mirrors the first calendar button: it preselects from the second box when that text parses,
    /// then drops down below the second button.
    /// </summary>
    private void OnSecondCalendarButtonClick(object sender, EventArgs e)
    {
        var dateStr = _txtValue2.Text;
        if (dateStr != null)
        {
            if (DateTime.TryParse(dateStr, out var dateVal))
            {
                _calendar2.SetDate(dateVal);
            }
        }
        _dropDown2.Show(_tlTable.PointToScreen(new Point(_btnSecondCalendar.Location.X, (_btnSecondCalendar.Location.Y + _btnSecondCalendar.Height))));
    }

    protected override void Dispose(bool disposing)
    {
        // The designer container is released only when disposing from managed code; base.Dispose
        // runs in every case.
        if (disposing)
            _components?.Dispose();
        base.Dispose(disposing);
    }
}
