/*
 * Dialog that edits one custom filter on a pivot table field: either a label filter that compares
 * text, or a date filter that compares dates and offers calendar pop-ups. The constructor picks
 * the mode from the requested filter type and fills the operator combo box. It restores the
 * field's current filter values when that filter's type matches, then lays out the second value
 * box through OnTypeChanged. On OK, OnOkClick turns the typed text into filter arguments, with
 * date text converted to OLE Automation serial numbers by TryParseDate. It then runs a pivot
 * filter command through the spread's undo manager and closes the dialog with OK. The shared
 * formatter field supplies the text shown for restored and calendar-picked dates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Commands.PivotTables;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.CalcEngine;

internal class PivotFilterForm : Form
{
  /// <summary>
  /// Only builds the controls; the public constructor chains here first, so every control exists
  /// before it configures them.
  /// </summary>
  private PivotFilterForm()
  {
    this.InitializeComponent();
  }

  /// <summary>
  /// Unwraps a primitive cell value into a plain object by its ValueType, calling the matching
  /// getter. A null value or an unlisted type gives null. The constructor tests the result for
  /// DateTime, double and string.
  /// </summary>
  internal static object ToNativeValue(IReadonlyPrimitiveValue value)
  {
    object result;
    if (value == null)
    {
      result = null;
    }
    else
    {
      switch (value.ValueType)
      {
        case PrimitiveValueType.Boolean:
          result = value.GetLogical(null, true);
          break;
        case PrimitiveValueType.Number:
          result = value.GetNumber(null, true);
          break;
        case PrimitiveValueType.Text:
          result = value.GetText(null, true);
          break;
        case PrimitiveValueType.Error:
          result = value.GetError(null);
          break;
        case PrimitiveValueType.Date:
          result = value.GetDate(null, true);
          break;
        default:
          result = null;
          break;
      }
    }
    return result;
  }

  /// <summary>
  /// Formats through the given formatter or, when none is passed, through the form's current
  /// formatter field, and returns only the display text.
  /// </summary>
  private string FormatValue(object value, FormatOptions options = FormatOptions.None, IFormatter valueFormatter = null)
  {
    if (valueFormatter == null)
    {
      valueFormatter = this.formatter;
    }
    return valueFormatter.Format(value, options).Text;
  }

  /// <summary>
  /// True only when UIHelper reports the field as a group field and its second out flag is false.
  /// Index receives the group index in either case.
  /// </summary>
  internal static bool IsPlainGroupField(IPivotField field, out int index)
  {
    bool flag;
    return UIHelper.IsGroupField(field, out index, out flag) && !flag;
  }

  /// <summary>
  /// Keeps the horizontal scale factor, which is used to pick the resolution of the calendar button
  /// image.
  /// </summary>
  protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
  {
    base.ScaleControl(factor, specified);
    this.scaleFactor = factor.Width;
  }

  /// <summary>
  /// The mode follows the numeric order of PivotFilterType: values from Equals through NotBetween
  /// give a label filter, and any other value gives a date filter. The local copy of filterType may
  /// be replaced with a fallback, so the value selected at the end can differ from the argument.
  /// </summary>
  public PivotFilterForm(RalraNo spread, IPivotTable pivotTable, IPivotField field, PivotFilterType filterType) : this()
  {
    PivotFilterType pivotFilterType = filterType;
    this.pivotTable = pivotTable;
    this.field = field;
    IPivotFilter filter;
    IPivotFilter secondFilter;
    PivotTableHelper2.GetPivotFilters(field, out filter, out secondFilter);
    int index;
    this.isGroupField = PivotFilterForm.IsPlainGroupField(field, out index);
    this.cboType.DisplayMember = "Key";
    this.cboType.ValueMember = "Value";
    // Relies on the label filter types lying in one contiguous range of the enum.
    if (pivotFilterType >= PivotFilterType.Equals && pivotFilterType <= PivotFilterType.NotBetween)
    {
      this.isDateFilter = false;
    }
    else
    {
      this.isDateFilter = true;
    }
    this.spread = spread;
    // Removes Culture from the workbook's own options, so a value restored from an existing filter
    // is shown in the same form that OK parses.
    FormatOptions formatOptions = ((Workbook)this.spread.Workbook).FormatOptions & ~FormatOptions.Culture;
    this.btnFirstCalendar.Visible = this.isDateFilter;
    this.ApplyTexts();
    // Two built-in formatters: the first is the default for dates, and the second is used only for
    // restored numbers in the 0 to 1 range, which carry only a time of day.
    IFormatter dateFormatter = BuiltInNumberFormats.GetBuiltInFormatter((IWorkbook)spread.Workbook, 14, null);
    IFormatter timeFormatter = BuiltInNumberFormats.GetBuiltInFormatter((IWorkbook)spread.Workbook, 21, null);
    this.field = field;
    if (this.isDateFilter)
    {
      this.formatter = dateFormatter;
      List<KeyValuePair<string, PivotFilterType>> a2 = this.GetDateOperators();
      // If the requested type is not in the date list, the dialog falls back to the equals
      // operator rather than selecting nothing.
      bool flag = a2.Any((KeyValuePair<string, PivotFilterType> item) => item.Value == pivotFilterType);
      if (!flag)
      {
        pivotFilterType = PivotFilterType.ValueIsEqualTo;
      }
      this.cboType.DataSource = a2;
      // One bitmap, sized by scaleFactor, is shared by both calendar buttons.
      Image bitmap = DPIUtils.GetBitmap(typeof(CustomFilterDialog).Assembly, "FarPoint.Win.Spread.SpreadResources.EnhancedFilter.DateTimePicker.png", this.scaleFactor);
      this.btnFirstCalendar.BackgroundImage = bitmap;
      this.btnSecondCalendar.BackgroundImage = bitmap;
      this.btnSecondCalendar.BackgroundImageLayout = ImageLayout.Center;
      this.btnFirstCalendar.BackgroundImageLayout = ImageLayout.Center;
      this.firstCalendar = new MonthCalendar();
      this.firstCalendar.Dock = DockStyle.Fill;
      this.firstCalendar.DateSelected += this.OnFirstDateSelected;
      // Each calendar is hosted in its own borderless drop-down, so it opens as a pop-up under its
      // button instead of taking space in the layout.
      ToolStripControlHost item = new ToolStripControlHost(this.firstCalendar)
      {
        Padding = Padding.Empty,
        Margin = Padding.Empty
      };
      this.firstDropDown = new ToolStripDropDown();
      this.firstDropDown.Items.Add(item);
      this.firstDropDown.Padding = (this.firstDropDown.Margin = Padding.Empty);
      this.secondCalendar = new MonthCalendar();
      this.secondCalendar.Dock = DockStyle.Fill;
      this.secondCalendar.DateSelected += this.OnSecondDateSelected;
      ToolStripControlHost item2 = new ToolStripControlHost(this.secondCalendar)
      {
        Padding = Padding.Empty,
        Margin = Padding.Empty
      };
      this.secondDropDown = new ToolStripDropDown();
      this.secondDropDown.Items.Add(item2);
      this.secondDropDown.Padding = (this.secondDropDown.Margin = Padding.Empty);
      this.chkWholeDays.Visible = true;
      this.lbl1.Visible = false;
      this.lbl2.Visible = false;
      // Shrinks the dialog while the two wildcard hint labels are hidden in date mode.
      base.Height -= 15;
      if (filter != null)
      {
        // The whole-days box is preset from the existing first filter, even when that filter's
        // type differs from the selected one.
        this.chkWholeDays.Checked = filter.WholeDayFilter;
      }
    }
    else
    {
      List<KeyValuePair<string, PivotFilterType>> a3 = this.GetLabelOperators(this.isGroupField);
      // In label mode the fallback is Equals. The list offered depends on whether the field is a
      // plain group field.
      bool flag2 = a3.Any((KeyValuePair<string, PivotFilterType> item) => item.Value == pivotFilterType);
      if (!flag2)
      {
        pivotFilterType = PivotFilterType.Equals;
      }
      this.cboType.DataSource = a3;
      this.chkWholeDays.Visible = false;
      this.lbl1.Visible = true;
      this.lbl2.Visible = true;
      this.btnFirstCalendar.Visible = this.isDateFilter;
    }
    // Values are restored only when the existing filter has the same type as the one finally
    // selected. A different type, or a type changed by the fallback, leaves both boxes empty.
    if (filter != null && filter.FilterType == pivotFilterType)
    {
      object obj = PivotFilterForm.ToNativeValue(filter.Value1);
      if (obj != null && obj != null)
      {
        if (this.isDateFilter)
        {
          // Date values are shown through the date formatter with the culture-free options
          // computed above, so OK can parse them back.
          if (obj is DateTime)
          {
            DateTime dateTime = (DateTime)obj;
            this.txtValue1.Text = this.FormatValue(dateTime, formatOptions, null);
          }
          else if (obj is double)
          {
            double d2 = (double)obj;
            DateTime date;
            // Numbers that convert to a date are formatted as serials. A value from 0 up to, but
            // not including, 1 has no date part, so it uses the time formatter. For example, 0.5
            // is shown as a time, not as a date.
            if (CalcHelper.TryToDate(d2, false, false, out date))
            {
              if (d2 < 1.0 && d2 >= 0.0)
              {
                this.txtValue1.Text = this.FormatValue(d2, formatOptions, timeFormatter);
              }
              else
              {
                this.txtValue1.Text = this.FormatValue(d2, formatOptions, null);
              }
            }
          }
          else
          {
            string text = obj as string;
            double num;
            DateTime date2;
            // Text that reads as a number is treated as a serial date. Other text is left out,
            // leaving the box empty.
            if (text != null && double.TryParse(text, out num) && CalcHelper.TryToDate(num, false, false, out date2))
            {
              this.txtValue1.Text = this.FormatValue(date2, formatOptions, null);
            }
          }
        }
        else
        {
          // Label filter values are shown as their plain string form, with no formatting.
          this.txtValue1.Text = obj.ToString();
        }
      }
      // A second value is restored only for the four between types. Every other type uses just
      // Value1.
      if (pivotFilterType == PivotFilterType.Between || pivotFilterType == PivotFilterType.NotBetween || pivotFilterType == PivotFilterType.ValueIsBetween || pivotFilterType == PivotFilterType.ValueIsNotBetween)
      {
        obj = PivotFilterForm.ToNativeValue(filter.Value2);
        if (obj != null && obj != null)
        {
          if (this.isDateFilter)
          {
            if (obj is DateTime)
            {
              DateTime dateTime2 = (DateTime)obj;
              this.txtValue2.Text = this.FormatValue(dateTime2, formatOptions, null);
            }
            else if (obj is double)
            {
              double d3 = (double)obj;
              DateTime date3;
              if (CalcHelper.TryToDate(d3, false, false, out date3))
              {
                // This test is strict at both ends, so a zero second value goes through the date
                // formatter.
                if (d3 < 1.0 && d3 > 0.0)
                {
                  this.txtValue2.Text = this.FormatValue(d3, formatOptions, timeFormatter);
                }
                else
                {
                  this.txtValue2.Text = this.FormatValue(date3, formatOptions, null);
                }
              }
            }
            else
            {
              string text2 = obj as string;
              double num2;
              DateTime date4;
              if (text2 != null && double.TryParse(text2, out num2) && CalcHelper.TryToDate(num2, false, false, out date4))
              {
                this.txtValue2.Text = this.FormatValue(date4, formatOptions, null);
              }
            }
          }
          else
          {
            this.txtValue2.Text = obj.ToString();
          }
        }
      }
    }
    // Sets the default formatter in both modes. In label mode it was not assigned before this
    // point.
    this.formatter = dateFormatter;
    this.cboType.SelectedValue = pivotFilterType;
    // The handler is attached only after SelectedValue is set. The explicit call below then runs
    // the layout exactly once for the initial type.
    this.cboType.SelectedIndexChanged += this.OnTypeChanged;
    this.OnTypeChanged(null, null);
  }

  private void ApplyTexts()
  {
    // The title format string receives the field name as its first argument. The title and info
    // texts differ between date and label mode.
    base.Text = string.Format(this.isDateFilter ? LocalizedStrings.m_ae("Dialog.DateTitle") : LocalizedStrings.m_ae("Dialog.LabelTitle"), this.field.Name);
    this.lblInfo.Text = (this.isDateFilter ? LocalizedStrings.m_ae("Dialog.DateInfo") : LocalizedStrings.m_ae("Dialog.LabelInfo"));
    this.lbl1.Text = LocalizedStrings.m_ae("Dialog.labelDes1");
    this.lbl2.Text = LocalizedStrings.m_ae("Dialog.labelDes2");
    this.lblAnd.Text = LocalizedStrings.m_ae("Dialog.labelAnd");
    this.btnCancel.Text = LocalizedStrings.m_ae("Button.Cancel");
    this.btnOk.Text = LocalizedStrings.m_ae("Button.OK");
    this.chkWholeDays.Text = LocalizedStrings.m_ae("Dialog.WholeDays");
  }

  /// <summary>
  /// Puts the picked date, without its time, into the first box through the default formatter, then
  /// closes the pop-up.
  /// </summary>
  private void OnFirstDateSelected(object sender, DateRangeEventArgs e)
  {
    this.txtValue1.Text = this.FormatValue(e.Start.Date, FormatOptions.None, null);
    this.firstDropDown.Close();
  }

  private void OnSecondDateSelected(object sender, DateRangeEventArgs e)
  {
    this.txtValue2.Text = this.FormatValue(e.Start.Date, FormatOptions.None, null);
    this.secondDropDown.Close();
  }

  /// <summary>
  /// For between types, columns 0 and 3 (the two value boxes) share the width 50/50, and the "and"
  /// label and second box appear. Otherwise column 0 takes the full percentage, column 3 collapses
  /// to auto size, and the second box, its calendar button and "and" are hidden.
  /// </summary>
  private void OnTypeChanged(object sender, EventArgs e)
  {
    PivotFilterType pivotFilterType = (PivotFilterType)this.cboType.SelectedValue;
    if (pivotFilterType == PivotFilterType.Between || pivotFilterType == PivotFilterType.NotBetween || pivotFilterType == PivotFilterType.ValueIsBetween || pivotFilterType == PivotFilterType.ValueIsNotBetween)
    {
      TableLayoutColumnStyleCollection columnStyles = this.tblSettings.ColumnStyles;
      columnStyles[0].SizeType = (columnStyles[3].SizeType = SizeType.Percent);
      this.tblSettings.ColumnStyles[0].Width = this.tblSettings.ColumnStyles[3].Width = 50f;
      this.lblAnd.Visible = (this.txtValue2.Visible = true);
      this.btnSecondCalendar.Visible = this.isDateFilter;
    }
    else
    {
      this.tblSettings.ColumnStyles[0].SizeType = SizeType.Percent;
      this.tblSettings.ColumnStyles[3].SizeType = SizeType.AutoSize;
      this.tblSettings.ColumnStyles[0].Width = 100f;
      this.btnSecondCalendar.Visible = false;
      this.lblAnd.Visible = (this.txtValue2.Visible = false);
    }
  }

  /// <summary>
  /// Focuses and selects the first value so the user can type over it at once.
  /// </summary>
  protected override void OnShown(EventArgs e)
  {
    base.OnShown(e);
    this.txtValue1.Focus();
    this.txtValue1.SelectAll();
  }

  /// <summary>
  /// Parses with the invariant culture and returns the value as an OLE Automation serial. It
  /// returns false after showing a message when the text is empty or unparseable, or when the
  /// result is not greater than minimum. Because equal values are rejected, a second date must be
  /// strictly later than the first.
  /// </summary>
  private bool TryParseDate(string text, double minimum, out double value)
  {
    DateTime dateTime = DateTime.MinValue;
    value = double.NaN;
    bool isValid = false;
    // NoCurrentDateDefault makes time-only text land on DateTime's minimum date instead of today.
    if (!string.IsNullOrEmpty(text) && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AllowTrailingWhite | DateTimeStyles.AllowInnerWhite | DateTimeStyles.NoCurrentDateDefault, out dateTime))
    {
      // The constant is the tick count of one day. A result below it means the text had no date
      // part.
      if (dateTime.Ticks < 864000000000L)
      {
        // Anchors the time to the OLE Automation zero date, so the serial is only the day
        // fraction. For example, "12:00" gives 0.5.
        DateTime dateTime2 = new DateTime(1899, 12, 30).AddTicks(dateTime.TimeOfDay.Ticks);
        value = dateTime2.ToOADate();
        isValid = true;
      }
      else
      {
        value = dateTime.ToOADate();
        // Dates with serial 1 or below are rejected. Serials below 61 are lowered by one to match
        // the spreadsheet's 1900 numbering. For example, an input whose ToOADate is 2 is stored as
        // 1, while 61 and above are unchanged.
        if (value > 1.0)
        {
          if (value < 61.0)
          {
            value -= 1.0;
          }
          isValid = true;
        }
      }
    }
    if (isValid)
    {
      // For the first value, minimum is double.MinValue, so this check only matters for the second
      // value.
      if (value <= minimum)
      {
        MessageBox.Show(LocalizedStrings.m_ae("Dialog.Error_EndGreaterThanStart"), this.spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        return false;
      }
      return true;
    }
    MessageBox.Show(LocalizedStrings.m_ae("Dialog.DateInvalidMessage"), this.spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
    return false;
  }

  /// <summary>
  /// On any parse failure, the method returns early with focus on the offending box and the dialog
  /// stays open. In label mode the texts are passed as they are, with an empty string for blank
  /// input. Only the two label between types also send the second text.
  /// </summary>
  private void OnOkClick(object sender, EventArgs e)
  {
    PivotFilterType pivotFilterType = (PivotFilterType)this.cboType.SelectedValue;
    string text = this.txtValue1.Text;
    string text2 = this.txtValue2.Text;
    object value = string.IsNullOrEmpty(text) ? "" : text;
    object value2 = null;
    bool wholeDayFilter = false;
    if (this.isDateFilter)
    {
      double b2;
      // Date mode always parses the first value, even when it is blank, so a blank date is
      // reported as invalid.
      if (!this.TryParseDate(text, double.MinValue, out b2))
      {
        this.txtValue1.Focus();
        return;
      }
      value = b2;
      // The second date is parsed only for the date between types, with the first serial as its
      // lower bound.
      if (pivotFilterType == PivotFilterType.ValueIsBetween || pivotFilterType == PivotFilterType.ValueIsNotBetween)
      {
        double num;
        if (!this.TryParseDate(text2, b2, out num))
        {
          this.txtValue2.Focus();
          return;
        }
        value2 = num;
      }
      // Whole-day filtering is requested only when the check box is both visible and checked,
      // which happens only in date mode.
      if (this.chkWholeDays.Visible && this.chkWholeDays.Checked)
      {
        wholeDayFilter = true;
      }
    }
    else if (pivotFilterType == PivotFilterType.Between || pivotFilterType == PivotFilterType.NotBetween)
    {
      value2 = (string.IsNullOrEmpty(text2) ? "" : text2);
    }
    Command command = PivotTableCommand.Filter(this.pivotTable, this.field.Index, pivotFilterType, value, value2, -1, wholeDayFilter);
    // Running the filter through the undo manager makes the change undoable. Setting DialogResult
    // afterwards closes the modal dialog.
    this.spread.UndoManager.Execute(command);
    base.DialogResult = DialogResult.OK;
  }

  private void OnCancelClick(object sender, EventArgs e)
  {
    base.DialogResult = DialogResult.Cancel;
  }

  /// <summary>
  /// The eight date operators. Each display text is a localized key, and each value is the filter
  /// type sent on OK.
  /// </summary>
  private List<KeyValuePair<string, PivotFilterType>> GetDateOperators()
  {
    return new List<KeyValuePair<string, PivotFilterType>>
    {
      new KeyValuePair<string, PivotFilterType>(LocalizedStrings.m_ae("DialogOperator.Equals"), PivotFilterType.ValueIsEqualTo),
      new KeyValuePair<string, PivotFilterType>(LocalizedStrings.m_ae("DialogOperator.NotEqual"), PivotFilterType.ValueIsNotEqualTo),
      new KeyValuePair<string, PivotFilterType>(LocalizedStrings.m_ae("DialogOperator.IsBefore"), PivotFilterType.ValueIsBefore),
      new KeyValuePair<string, PivotFilterType>(LocalizedStrings.m_ae("DialogOperator.IsBeforeOrEqualTo"), PivotFilterType.ValueIsBeforeOrEqualTo),
      new KeyValuePair<string, PivotFilterType>(LocalizedStrings.m_ae("DialogOperator.IsAfter"), PivotFilterType.ValueIsAfter),
      new KeyValuePair<string, PivotFilterType>(LocalizedStrings.m_ae("DialogOperator.IsAfterOrEqualTo"), PivotFilterType.ValueIsAfterOrEqualTo),
      new KeyValuePair<string, PivotFilterType>(LocalizedStrings.m_ae("DialogOperator.Between"), PivotFilterType.ValueIsBetween),
      new KeyValuePair<string, PivotFilterType>(LocalizedStrings.m_ae("DialogOperator.NotBetween"), PivotFilterType.ValueIsNotBetween)
    };
  }

  /// <summary>
  /// Group fields get only the equality, ordering and between operators. Plain fields also get the
  /// six begins/ends/contains text operators, for 14 in all.
  /// </summary>
  private List<KeyValuePair<string, PivotFilterType>> GetLabelOperators(bool isGroup)
  {
    if (isGroup)
    {
      return new List<KeyValuePair<string, PivotFilterType>>
      {
        new KeyValuePair<string, PivotFilterType>(LocalizedStrings.m_ae("DialogOperator.Equals"), PivotFilterType.Equals),
        new KeyValuePair<string, PivotFilterType>(LocalizedStrings.m_ae("DialogOperator.NotEqual"), PivotFilterType.DoesNotEqual),
        new KeyValuePair<string, PivotFilterType>(LocalizedStrings.m_ae("DialogOperator.IsGreaterThan"), PivotFilterType.IsGreaterThan),
        new KeyValuePair<string, PivotFilterType>(LocalizedStrings.m_ae("DialogOperator.IsGreaterThanOrEqualTo"), PivotFilterType.IsGreaterThanOrEqualTo),
        new KeyValuePair<string, PivotFilterType>(LocalizedStrings.m_ae("DialogOperator.IsLessThan"), PivotFilterType.IsLessThan),
        new KeyValuePair<string, PivotFilterType>(LocalizedStrings.m_ae("DialogOperator.IsLessThanOrEqualTo"), PivotFilterType.IsLessThanOrEqualTo),
        new KeyValuePair<string, PivotFilterType>(LocalizedStrings.m_ae("DialogOperator.Between"), PivotFilterType.Between),
        new KeyValuePair<string, PivotFilterType>(LocalizedStrings.m_ae("DialogOperator.NotBetween"), PivotFilterType.NotBetween)
      };
    }
    return new List<KeyValuePair<string, PivotFilterType>>
    {
      new KeyValuePair<string, PivotFilterType>(LocalizedStrings.m_ae("DialogOperator.Equals"), PivotFilterType.Equals),
      new KeyValuePair<string, PivotFilterType>(LocalizedStrings.m_ae("DialogOperator.NotEqual"), PivotFilterType.DoesNotEqual),
      new KeyValuePair<string, PivotFilterType>(LocalizedStrings.m_ae("DialogOperator.IsGreaterThan"), PivotFilterType.IsGreaterThan),
      new KeyValuePair<string, PivotFilterType>(LocalizedStrings.m_ae("DialogOperator.IsGreaterThanOrEqualTo"), PivotFilterType.IsGreaterThanOrEqualTo),
      new KeyValuePair<string, PivotFilterType>(LocalizedStrings.m_ae("DialogOperator.IsLessThan"), PivotFilterType.IsLessThan),
      new KeyValuePair<string, PivotFilterType>(LocalizedStrings.m_ae("DialogOperator.IsLessThanOrEqualTo"), PivotFilterType.IsLessThanOrEqualTo),
      new KeyValuePair<string, PivotFilterType>(LocalizedStrings.m_ae("DialogOperator.BeginsWith"), PivotFilterType.BeginsWith),
      new KeyValuePair<string, PivotFilterType>(LocalizedStrings.m_ae("DialogOperator.DoesNotBeginWith"), PivotFilterType.DoesNotBeginWith),
      new KeyValuePair<string, PivotFilterType>(LocalizedStrings.m_ae("DialogOperator.EndsWith"), PivotFilterType.EndsWith),
      new KeyValuePair<string, PivotFilterType>(LocalizedStrings.m_ae("DialogOperator.DoesNotEndWith"), PivotFilterType.DoesNotEndWith),
      new KeyValuePair<string, PivotFilterType>(LocalizedStrings.m_ae("DialogOperator.Contains"), PivotFilterType.Contains),
      new KeyValuePair<string, PivotFilterType>(LocalizedStrings.m_ae("DialogOperator.DoesNotContain"), PivotFilterType.DoesNotContain),
      new KeyValuePair<string, PivotFilterType>(LocalizedStrings.m_ae("DialogOperator.Between"), PivotFilterType.Between),
      new KeyValuePair<string, PivotFilterType>(LocalizedStrings.m_ae("DialogOperator.NotBetween"), PivotFilterType.NotBetween)
    };
  }

  private void OnFormLoad(object sender, EventArgs e)
  {
  }

  /// <summary>
  /// Presets the calendar from the first box when the text parses under the current culture, then
  /// opens the pop-up just below the button. The button's location is converted from tblSettings
  /// coordinates to screen coordinates.
  /// </summary>
  private void OnFirstCalendarClick(object sender, EventArgs e)
  {
    string text = this.txtValue1.Text;
    if (text != null)
    {
      DateTime date;
      if (DateTime.TryParse(text, out date))
      {
        this.firstCalendar.SetDate(date);
      }
    }
    this.firstDropDown.Show(this.tblSettings.PointToScreen(new Point(this.btnFirstCalendar.Location.X, this.btnFirstCalendar.Location.Y + this.btnFirstCalendar.Height)));
  }

  /// <summary>
  /// Same as the first calendar, but for the second value box and its button.
  /// </summary>
  private void OnSecondCalendarClick(object sender, EventArgs e)
  {
    string text = this.txtValue2.Text;
    if (text != null)
    {
      DateTime date;
      if (DateTime.TryParse(text, out date))
      {
        this.secondCalendar.SetDate(date);
      }
    }
    this.secondDropDown.Show(this.tblSettings.PointToScreen(new Point(this.btnSecondCalendar.Location.X, this.btnSecondCalendar.Location.Y + this.btnSecondCalendar.Height)));
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing && this.components != null)
    {
      this.components.Dispose();
    }
    base.Dispose(disposing);
  }

  /// <summary>
  /// Lays the form out as a single-column table: the info label, the settings row, the whole-days
  /// box, two hint labels and the buttons. The settings row holds value 1, its calendar button,
  /// "and", value 2, its calendar button and the operator combo, in columns 0 to 5. The column 0
  /// and 3 styles are later resized by OnTypeChanged.
  /// </summary>
  private void InitializeComponent()
  {
    this.chkWholeDays = new CheckBox();
    this.btnCancel = new Button();
    this.btnOk = new Button();
    this.lbl2 = new Label();
    this.lbl1 = new Label();
    this.lblInfo = new UnderlinedLabel();
    this.tblSettings = new TableLayoutPanel();
    this.tblMain = new TableLayoutPanel();
    this.tblButtons = new TableLayoutPanel();
    this.cboType = new ComboBox();
    this.txtValue1 = new TextBox();
    this.btnFirstCalendar = new Button();
    this.lblAnd = new Label();
    this.txtValue2 = new TextBox();
    this.btnSecondCalendar = new Button();
    this.tblButtons.SuspendLayout();
    this.tblSettings.SuspendLayout();
    this.tblMain.SuspendLayout();
    base.SuspendLayout();
    this.lblInfo.Dock = DockStyle.Top;
    this.lblInfo.Margin = new Padding(0, 3, 3, 3);
    this.chkWholeDays.AutoSize = true;
    this.chkWholeDays.Location = new Point(9, 46);
    this.chkWholeDays.Margin = new Padding(3);
    this.chkWholeDays.Name = "chkWholeDays";
    this.chkWholeDays.Size = new Size(84, 17);
    this.chkWholeDays.TabIndex = 5;
    this.chkWholeDays.Text = "Whole Days";
    this.chkWholeDays.UseVisualStyleBackColor = true;
    this.btnCancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
    this.btnCancel.DialogResult = DialogResult.Cancel;
    this.btnCancel.Location = new Point(405, 81);
    this.btnCancel.Margin = new Padding(6, 3, 0, 3);
    this.btnCancel.Name = "btnCancel";
    this.btnCancel.Size = new Size(80, 27);
    this.btnCancel.TabIndex = 7;
    this.btnCancel.Text = "Cancel";
    this.btnCancel.UseVisualStyleBackColor = true;
    this.btnCancel.Click += this.OnCancelClick;
    this.btnOk.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
    this.btnOk.Location = new Point(315, 81);
    this.btnOk.Margin = new Padding(3, 3, 3, 3);
    this.btnOk.Name = "btnOk";
    this.btnOk.Size = new Size(80, 27);
    this.btnOk.TabIndex = 6;
    this.btnOk.Text = "OK";
    this.btnOk.UseVisualStyleBackColor = true;
    this.btnOk.Click += this.OnOkClick;
    this.lbl2.AutoSize = true;
    this.lbl2.Location = new Point(6, 62);
    this.lbl2.Margin = new Padding(0, 3, 3, 3);
    this.lbl2.Name = "lbl2";
    this.lbl2.Size = new Size(207, 13);
    this.lbl2.TabIndex = 2;
    this.lbl2.Text = "Use * to represent any series of characters";
    this.lbl1.AutoSize = true;
    this.lbl1.Location = new Point(6, 48);
    this.lbl1.Margin = new Padding(0, 3, 3, 3);
    this.lbl1.Name = "lbl1";
    this.lbl1.Size = new Size(192, 13);
    this.lbl1.TabIndex = 1;
    this.lbl1.Text = "Use ? to represent any single character";
    this.tblButtons.Dock = DockStyle.Bottom;
    this.tblButtons.ColumnCount = 3;
    this.tblButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
    this.tblButtons.ColumnStyles.Add(new ColumnStyle());
    this.tblButtons.ColumnStyles.Add(new ColumnStyle());
    this.tblButtons.Controls.Add(this.btnOk, 1, 0);
    this.tblButtons.Controls.Add(this.btnCancel, 2, 0);
    this.tblButtons.Margin = new Padding(0, 6, 0, 0);
    this.tblButtons.RowCount = 1;
    this.tblButtons.RowStyles.Add(new RowStyle());
    this.tblButtons.AutoSize = true;
    this.tblButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
    this.tblButtons.TabStop = false;
    this.tblMain.Dock = DockStyle.Fill;
    this.tblMain.ColumnCount = 1;
    this.tblMain.ColumnStyles.Add(new ColumnStyle());
    this.tblMain.Controls.Add(this.lblInfo, 0, 0);
    this.tblMain.Controls.Add(this.tblSettings, 0, 1);
    this.tblMain.Controls.Add(this.chkWholeDays, 0, 2);
    this.tblMain.Controls.Add(this.lbl1, 0, 3);
    this.tblMain.Controls.Add(this.lbl2, 0, 4);
    this.tblMain.Controls.Add(this.tblButtons, 0, 5);
    this.tblMain.RowCount = 6;
    this.tblMain.RowStyles.Add(new RowStyle());
    this.tblMain.RowStyles.Add(new RowStyle());
    this.tblMain.RowStyles.Add(new RowStyle());
    this.tblMain.RowStyles.Add(new RowStyle());
    this.tblMain.RowStyles.Add(new RowStyle());
    this.tblMain.RowStyles.Add(new RowStyle());
    this.tblMain.AutoSize = true;
    this.tblMain.AutoSizeMode = AutoSizeMode.GrowAndShrink;
    this.tblMain.TabStop = false;
    this.tblSettings.Dock = DockStyle.Bottom;
    this.tblSettings.ColumnCount = 6;
    this.tblSettings.TabStop = false;
    this.tblSettings.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
    this.tblSettings.ColumnStyles.Add(new ColumnStyle());
    this.tblSettings.ColumnStyles.Add(new ColumnStyle());
    this.tblSettings.ColumnStyles.Add(new ColumnStyle());
    this.tblSettings.ColumnStyles.Add(new ColumnStyle());
    this.tblSettings.ColumnStyles.Add(new ColumnStyle());
    this.tblSettings.Controls.Add(this.txtValue1, 0, 0);
    this.tblSettings.Controls.Add(this.btnFirstCalendar, 1, 0);
    this.tblSettings.Controls.Add(this.lblAnd, 2, 0);
    this.tblSettings.Controls.Add(this.txtValue2, 3, 0);
    this.tblSettings.Controls.Add(this.btnSecondCalendar, 4, 0);
    this.tblSettings.Controls.Add(this.cboType, 5, 0);
    this.tblSettings.Location = new Point(10, 14);
    this.tblSettings.Margin = new Padding(12, 0, 0, 0);
    this.tblSettings.Name = "tblSettings";
    this.tblSettings.RowCount = 1;
    this.tblSettings.RowStyles.Add(new RowStyle());
    this.tblSettings.Size = new Size(300, 30);
    this.tblSettings.AutoSize = true;
    this.tblSettings.AutoSizeMode = AutoSizeMode.GrowAndShrink;
    this.tblSettings.TabIndex = 0;
    this.cboType.DropDownStyle = ComboBoxStyle.DropDownList;
    this.cboType.FormattingEnabled = true;
    this.cboType.Name = "cboType";
    this.cboType.Size = new Size(158, 21);
    this.cboType.TabIndex = 0;
    this.txtValue1.Dock = DockStyle.Top;
    this.txtValue1.Name = "txtValue1";
    this.txtValue1.Size = new Size(80, 20);
    this.txtValue1.TabIndex = 1;
    this.btnFirstCalendar.Location = new Point(286, 5);
    this.btnFirstCalendar.Name = "btnFirstCalendar";
    this.btnFirstCalendar.Size = new Size(21, 21);
    this.btnFirstCalendar.TabIndex = 2;
    this.btnFirstCalendar.UseVisualStyleBackColor = false;
    this.btnFirstCalendar.Click += this.OnFirstCalendarClick;
    this.lblAnd.AutoSize = true;
    this.lblAnd.TextAlign = ContentAlignment.MiddleLeft;
    this.lblAnd.Location = new Point(315, 8);
    this.lblAnd.Dock = DockStyle.Left;
    this.lblAnd.Margin = new Padding(6, 3, 6, 3);
    this.lblAnd.Name = "lblAnd";
    this.lblAnd.Size = new Size(25, 13);
    this.lblAnd.TabIndex = 2;
    this.lblAnd.Text = "and";
    this.txtValue2.Dock = DockStyle.Top;
    this.txtValue2.Name = "txtValue2";
    this.txtValue2.Size = new Size(80, 20);
    this.txtValue2.TabIndex = 3;
    this.btnSecondCalendar.Location = new Point(454, 5);
    this.btnSecondCalendar.Name = "btnSecondCalendar";
    this.btnSecondCalendar.Size = new Size(21, 21);
    this.btnSecondCalendar.TabIndex = 4;
    this.btnSecondCalendar.UseVisualStyleBackColor = false;
    this.btnSecondCalendar.Click += this.OnSecondCalendarClick;
    base.AcceptButton = this.btnOk;
    base.AutoScaleDimensions = new SizeF(96f, 96f);
    base.AutoScaleMode = AutoScaleMode.Dpi;
    base.CancelButton = this.btnCancel;
    base.Controls.Add(this.tblMain);
    base.FormBorderStyle = FormBorderStyle.FixedDialog;
    base.Size = new Size(489, 150);
    this.AutoSize = true;
    this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
    base.MaximumSize = new Size(489, 220);
    base.MinimumSize = new Size(489, 150);
    base.Padding = new Padding(6);
    base.MaximizeBox = false;
    base.MinimizeBox = false;
    base.Name = "PivotTableLabelFilterForm";
    this.Text = "CustomPivotTableFilterForm";
    base.Load += this.OnFormLoad;
    this.tblSettings.ResumeLayout(false);
    this.tblSettings.PerformLayout();
    this.tblButtons.ResumeLayout(false);
    this.tblButtons.PerformLayout();
    this.tblMain.ResumeLayout(false);
    this.tblMain.PerformLayout();
    base.ResumeLayout(false);
  }

  private IPivotTable pivotTable;

  private IPivotField field;

  /// <summary>
  /// Fixed by the constructor; it chooses the operator list, the calendar controls and the parsing
  /// done on OK.
  /// </summary>
  private bool isDateFilter;

  private RalraNo spread;

  private ToolStripDropDown firstDropDown;

  private ToolStripDropDown secondDropDown;

  private MonthCalendar firstCalendar;

  private MonthCalendar secondCalendar;

  /// <summary>
  /// Default formatter used by FormatValue when no formatter is passed.
  /// </summary>
  private IFormatter formatter;

  /// <summary>
  /// Set by IsPlainGroupField; it limits the label operators to non-text comparisons.
  /// </summary>
  private bool isGroupField;

  /// <summary>
  /// Starts at 1 and is updated by ScaleControl.
  /// </summary>
  private float scaleFactor = 1f;

  private IContainer components;

  private TableLayoutPanel tblSettings;

  private TableLayoutPanel tblMain;

  private TableLayoutPanel tblButtons;

  private ComboBox cboType;

  private TextBox txtValue1;

  private Label lblAnd;

  private TextBox txtValue2;

  private Label lbl2;

  private Label lbl1;

  private Button btnCancel;

  private Button btnOk;

  private Button btnFirstCalendar;

  private Button btnSecondCalendar;

  private CheckBox chkWholeDays;

  private UnderlinedLabel lblInfo;
}
