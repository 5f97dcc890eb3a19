/*
 * Converts auto-filter state between the worksheet model (GrapeCity filters, FilterData, criteria)
 * and the grid model (FarPoint filter items, conditions, enums). ToSpreadFilterItem wraps a
 * worksheet filter in a matching adapter and binds it to the sheet's view, while the paired To...
 * extension methods map calendars, operators, dynamic filter types and date grouping in each
 * direction, each with its own fallback for values they do not list. BuildFilterValues,
 * GetIconSetIndexes and the colour and fill getters turn FilterData lists into arrays and report a
 * no-icon, automatic-colour or no-fill entry through an out flag rather than in the array.
 * GetRangeExcluding lists the row indices of a span that are not hidden. Every method is static
 * and no state is shared, so they can be called in any order.
 */
using FarPoint.Win.Spread;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.Win.AutoFilter;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CalcError = FarPoint.CalcEngine.CalcError;
using CalendarType = GrapeCity.Spreadsheet.CalendarType;
using Color = GrapeCity.Spreadsheet.Color;
using DynamicFilterType = FarPoint.Win.Spread.DynamicFilterType;
using Fill = GrapeCity.Spreadsheet.Fill;
using Filter = GrapeCity.Spreadsheet.Filter;
using GcDynamicFilterType = GrapeCity.Spreadsheet.DynamicFilterType;
using IFilterItem = FarPoint.Win.Spread.IFilterItem;
using Worksheet = GrapeCity.Spreadsheet.Worksheet;

internal static class FilterHelpers
{

    /// <summary>
    /// Returns a grid filter item for a worksheet filter, or null when the filter is none of the
    /// six handled kinds. A filter that already implements IFilterItemProvider is returned through
    /// its own item, and its SheetView is left as it is; only newly built adapters get the view
    /// assigned below.
    /// </summary>
    public static IFilterItem ToSpreadFilterItem(Worksheet a, Filter b)
    {
        if (b is IFilterItemProvider)
        {
            return ((IFilterItemProvider)b).FilterItem;
        }

        Filter Filter = null;
        if (b is MultiValuesFilter)
        {
            Filter = new ListValuesFilter((MultiValuesFilter)b);
        }
        else if (b is CustomFilter)
        {
            Filter = new CustomFilterAdapter((CustomFilter)b);
        }
        else if (b is IconFilter)
        {
            Filter = new IconFilterAdapter((IconFilter)b);
        }
        else if (b is Top10Filter)
        {
            Filter = new SheetTop10Filter((Top10Filter)b);
        }
        else if (b is DynamicFilter)
        {
            Filter = new DynamicFilterAdapter((DynamicFilter)b);
        }
        else if (b is ColorFilter)
        {
            ColorFilter colorFilter = (ColorFilter)b;
            // Fill-colour filters build their adapter from the workbook and the fill. Font-colour
            // filters pass the font colour with isAuto false, and the third argument is true only
            // when the workbook's styles are not flattened.
            if (colorFilter.ByFillColor)
            {
                Filter = new ColorFilterAdapter(a.Workbook, colorFilter.Fill);
            }
            else
            {
                Filter = new ColorFilterAdapter(colorFilter.FontColor, isAuto: false, !a.Workbook.Styles.IsFlattenStyles);
            }
        }
        // Both casts are unchecked: the adapter must implement IFilterItemProvider and the
        // worksheet must be a SpreadWorksheet2, or an InvalidCastException is thrown before
        // anything is returned.
        if (Filter != null)
        {
            ((IFilterItemProvider)Filter).FilterItem.SheetView = ((SpreadWorksheet2)a).SheetView;
            return ((IFilterItemProvider)Filter).FilterItem;
        }

        return null;
    }

    /// <summary>
    /// Inverse of ToCalendar. Null gives None. A GregorianCalendar is mapped by its CalendarType
    /// subtype, and a subtype outside the six listed drops out of the switch to None. The other
    /// calendars are matched by class, and any calendar not listed, such as a PersianCalendar, also
    /// gives None.
    /// </summary>
    public static CalendarType ToCalendarType(this Calendar gregorianCalendarWithCorrectedType)
    {
        if (gregorianCalendarWithCorrectedType == null)
        {
            return CalendarType.None;
        }

        if (gregorianCalendarWithCorrectedType is GregorianCalendar)
        {
            GregorianCalendar gregorianCalendar = (GregorianCalendar)gregorianCalendarWithCorrectedType;
            switch (gregorianCalendar.CalendarType)
            {
                case GregorianCalendarTypes.Localized:
                    return CalendarType.Localized;
                case GregorianCalendarTypes.Arabic:
                    return CalendarType.Arabic;
                case GregorianCalendarTypes.MiddleEastFrench:
                    return CalendarType.MiddleEastFrench;
                case GregorianCalendarTypes.TransliteratedEnglish:
                    return CalendarType.TransliteratedEnglish;
                case GregorianCalendarTypes.TransliteratedFrench:
                    return CalendarType.TransliteratedFrench;
                case GregorianCalendarTypes.USEnglish:
                    return CalendarType.USEnglish;
            }
        }
        else if (gregorianCalendarWithCorrectedType is HebrewCalendar)
        {
            return CalendarType.HebrewCalendar;
        }
        else if (gregorianCalendarWithCorrectedType is HijriCalendar)
        {
            return CalendarType.HijriCalendar;
        }
        else if (gregorianCalendarWithCorrectedType is JapaneseCalendar)
        {
            return CalendarType.JapaneseCalendar;
        }
        else if (gregorianCalendarWithCorrectedType is KoreanCalendar)
        {
            return CalendarType.KoreanCalendar;
        }
        else if (gregorianCalendarWithCorrectedType is TaiwanCalendar)
        {
            return CalendarType.TaiwanCalendar;
        }
        else if (gregorianCalendarWithCorrectedType is ThaiBuddhistCalendar)
        {
            return CalendarType.ThaiCalendar;
        }

        return CalendarType.None;
    }

    /// <summary>
    /// Builds the value list from date entries first and text entries after. For dates, every
    /// formatter of an item adds one entry, so an item with two formatters appears twice. Entries
    /// whose formatting failed are held back and appended after all the successful date entries but
    /// before the texts. Example: d1 with formatters f1 (ok) and f2 (fails), d2 with no formatters,
    /// texts ["x"] gives [d1/f1 text, d2.ToString(), d1/error text, "x"]. If both DateValues and
    /// Texts are null, the result is an empty array.
    /// </summary>
    public static FilterValueEntry[] BuildFilterValues(FilterData a, Worksheet b)
    {
        List<FilterValueEntry> list = new List<FilterValueEntry>();
        if (a.DateValues != null)
        {
            List<FilterValueEntry> errors = new List<FilterValueEntry>();
            FilterData.DateTimeItem[] dateValues = a.DateValues;
            for (int i = 0; i < dateValues.Length; i++)
            {
                FilterData.DateTimeItem dateTimeItem = dateValues[i];
                bool flag = false;
                IFormatter[] formatters = dateTimeItem.GetFormatters();
                foreach (IFormatter formatter in formatters)
                {
                    // Formatting uses the workbook's FormatOptions, so the same date can show
                    // different text in workbooks with different options.
                    FormatResult formatResult = formatter.Format(dateTimeItem.Value, b.Workbook.FormatOptions);
                    if (formatResult.Success)
                    {
                        list.Add(new FilterValueEntry(dateTimeItem.Value, formatResult.Text));
                    }
                    else
                    {
                        errors.Add(new FilterValueEntry(dateTimeItem.Value, FormatResultUtils.GetErrorFormattedText()));
                    }
                    // The flag is set after any formatter runs, whether it succeeded or failed.
                    // The ToString fallback below is therefore used only when the item has no
                    // formatters.
                    flag = true;
                }

                if (!flag)
                {
                    list.Add(new FilterValueEntry(dateTimeItem.Value, dateTimeItem.Value.ToString()));
                }
            }

            if (errors.Count != 0)
            {
                list.AddRange(errors);
            }
        }

        if (a.Texts != null)
        {
            string[] texts = a.Texts;
            foreach (string text in texts)
            {
                // Text items carry the same string as both the value and the display text.
                list.Add(new FilterValueEntry(text, text));
            }
        }

        return list.ToArray();
    }

    /// <summary>
    /// Returns the column label cleaned for display, or an empty string when the label is null or
    /// empty. Newline, carriage-return and tab characters are removed. A label still longer than 20
    /// characters is cut to its first 18 characters plus "...", so 21 characters in all. Example: a
    /// 25-character label becomes 18 + 3 = 21 characters, while a 20-character label is kept whole.
    /// </summary>
    public static string GetColumnHeaderText(SheetView a, int b)
    {
        string label = a.Columns[b].Label;
        if (!string.IsNullOrEmpty(label))
        {
            label = label.Replace("\n", string.Empty).Replace("\r", string.Empty).Replace("\t", string.Empty);
            // The length is measured after stripping, so "ab\ncd" counts as 4 characters.
            if (label.Length > 20)
            {
                label = label.Substring(0, 18) + "...";
            }

            return label;
        }

        return string.Empty;
    }

    /// <summary>
    /// Copies the icons into index entries and reports a no-icon entry through the out flag. Only
    /// the first no-icon entry is removed. Once the flag is true, the else branch takes later
    /// no-icon entries, so [A, none, B, none] yields [A, B, none] with the flag true. Null Icons
    /// give an empty array and false.
    /// </summary>
    public static ConditionalFormattingIconSetIndex[] GetIconSetIndexes(FilterData a, out bool b)
    {
        CfIcon[] icons = a.Icons;
        List<ConditionalFormattingIconSetIndex> list = new List<ConditionalFormattingIconSetIndex>();
        b = false;
        if (icons != null)
        {
            for (int i = 0, count = icons.Length; i < count; i++)
            {
                CfIcon cfIcon = icons[i];
                if (!b && cfIcon.IsNoIcon())
                {
                    b = true;
                }
                else
                {
                    list.Add(new ConditionalFormattingIconSetIndex(cfIcon));
                }
            }
        }

        return list.ToArray();
    }

    /// <summary>
    /// Inverse of ToCalendarType. It creates a new Calendar instance on each call and returns null
    /// for None or any value it does not list. For each listed value, ToCalendar followed by
    /// ToCalendarType gives back the starting value, e.g. ThaiCalendar → ThaiBuddhistCalendar →
    /// ThaiCalendar.
    /// </summary>
    public static Calendar ToCalendar(this CalendarType a)
    {
        Calendar result = null;
        switch (a)
        {
            case CalendarType.Localized:
                result = new GregorianCalendar(GregorianCalendarTypes.Localized);
                break;
            case CalendarType.Arabic:
                result = new GregorianCalendar(GregorianCalendarTypes.Arabic);
                break;
            case CalendarType.MiddleEastFrench:
                result = new GregorianCalendar(GregorianCalendarTypes.MiddleEastFrench);
                break;
            case CalendarType.TransliteratedEnglish:
                result = new GregorianCalendar(GregorianCalendarTypes.TransliteratedEnglish);
                break;
            case CalendarType.TransliteratedFrench:
                result = new GregorianCalendar(GregorianCalendarTypes.TransliteratedFrench);
                break;
            case CalendarType.USEnglish:
                result = new GregorianCalendar(GregorianCalendarTypes.USEnglish);
                break;
            case CalendarType.HebrewCalendar:
                result = new HebrewCalendar();
                break;
            case CalendarType.HijriCalendar:
                result = new HijriCalendar();
                break;
            case CalendarType.JapaneseCalendar:
                result = new JapaneseCalendar();
                break;
            case CalendarType.KoreanCalendar:
                result = new KoreanCalendar();
                break;
            case CalendarType.TaiwanCalendar:
                result = new TaiwanCalendar();
                break;
            case CalendarType.ThaiCalendar:
                result = new ThaiBuddhistCalendar();
                break;
        }

        return result;
    }

    /// <summary>
    /// Builds a criteria from a condition. A null condition gives CustomFilterCriteria.None. When
    /// the optional value argument is null, the condition's Kind chooses both the value and its
    /// type. When it is non-null, only a CalcError or a string is used, and any other type, such as
    /// a boxed number, falls through to a criteria with a null value.
    /// </summary>
    public static CustomFilterCriteria ToCustomFilterCriteria(this FilterCondition a, CustomFilterOperator b = CustomFilterOperator.None, object c = null)
    {
        if (a == null)
        {
            return CustomFilterCriteria.None;
        }

        // A non-zero operator argument overrides the condition's own operator. Otherwise the
        // condition's operator type is converted, and an unlisted type becomes None through
        // ToCustomFilterOperator.
        CustomFilterOperator @operator = ((b != 0) ? b : a.OperatorType.ToCustomFilterOperator());
        if (c == null)
        {
            switch (a.Kind)
            {
                case FilterCondition.ValueKind.Error:
                    // Error and Text kinds are passed as strings, Empty as null and Number and
                    // Date as their own values, while Bool goes through SpreadFilterUtils. An
                    // unlisted kind gives None.
                    return new CustomFilterCriteria(@operator, a.ErrorValue.ToString());
                case FilterCondition.ValueKind.Text:
                    return new CustomFilterCriteria(@operator, a.TextValue.ToString());
                case FilterCondition.ValueKind.Empty:
                    return new CustomFilterCriteria(@operator, null);
                case FilterCondition.ValueKind.Number:
                    return new CustomFilterCriteria(@operator, a.NumericValue);
                case FilterCondition.ValueKind.Bool:
                    return SpreadFilterUtils.CreateBoolTypeFilterCriteria(@operator, a.BoolValue);
                case FilterCondition.ValueKind.Date:
                    return new CustomFilterCriteria(@operator, a.DateValue);
                default:
                    return CustomFilterCriteria.None;
            }
        }
        else
        {
            if (c is CalcError)
            {
                return new CustomFilterCriteria(@operator, ((CalcError)c).ToString());
            }
            if (c is string)
            {
                return new CustomFilterCriteria(@operator, (string)c);
            }
        }

        return new CustomFilterCriteria(@operator, null);
    }

    /// <summary>
    /// Reverse of ToCustomFilterCriteria. A None operator returns null, so criteria built from a
    /// null condition come back as null. The CustomFilterItem, the integer argument and the
    /// wildcard flag from GetStringContainWildcard are passed unchanged to each constructor. The
    /// value's type chooses the overload: an Empty value becomes string.Empty rather than null.
    /// </summary>
    public static FilterCondition ToFilterCondition(this CustomFilterCriteria a, CustomFilterItem b, int c)
    {
        if (a.Operator == CustomFilterOperator.None)
        {
            return null;
        }

        // The operator is never None here, because of the early return. Any operator outside the
        // six handled by ToCustomFilterOperatorType would become Equal.
        CustomFilterOperatorType operatorType = a.Operator.ToCustomFilterOperatorType();
        if (a.Value.ValueType == PrimitiveValueType.Text)
        {
            return new FilterCondition(operatorType, a.Value.GetText(null, true), b, c, a.GetStringContainWildcard());
        }

        if (a.Value.ValueType == PrimitiveValueType.Number)
        {
            return new FilterCondition(operatorType, a.Value.GetNumber(null, true), b, c, a.GetStringContainWildcard());
        }

        if (a.Value.ValueType == PrimitiveValueType.Empty)
        {
            return new FilterCondition(operatorType, string.Empty, b, c, a.GetStringContainWildcard());
        }

        if (a.Value.ValueType == PrimitiveValueType.Logical)
        {
            return new FilterCondition(operatorType, a.Value.GetLogical(null, true), b, c, a.GetStringContainWildcard());
        }

        if (a.Value.ValueType == PrimitiveValueType.Date)
        {
            return new FilterCondition(operatorType, a.Value.GetDate(null, true), b, c, a.GetStringContainWildcard());
        }

        // Every value type not tested above reaches this line and is read as an error, then
        // converted to the FarPoint error type.
        return new FilterCondition(operatorType, ValueConverter.ToFarPointError(a.Value.GetError(null)), b, c, a.GetStringContainWildcard());
    }

    /// <summary>
    /// Returns the criteria's value as a boxed object with the same branching as ToFilterCondition,
    /// but Empty and any unlisted type give null, not string.Empty. A None operator gives null
    /// whatever the value is.
    /// </summary>
    public static object GetCriteriaValue(this CustomFilterCriteria a)
    {
        if (a.Operator == CustomFilterOperator.None)
        {
            return null;
        }

        switch (a.Value.ValueType)
        {
            case PrimitiveValueType.Text:
                return a.Value.GetText(null, true);
            case PrimitiveValueType.Number:
                return a.Value.GetNumber(null, true);
            case PrimitiveValueType.Logical:
                return a.Value.GetLogical(null, true);
            case PrimitiveValueType.Error:
                return ValueConverter.ToFarPointError(a.Value.GetError(null));
            case PrimitiveValueType.Date:
                return a.Value.GetDate(null, true);
        }

        return null;
    }

    /// <summary>
    /// The worksheet grouping of the grid's grouping units (flags): the finest unit set, e.g.
    /// Year | Month | Day groups by day.
    /// </summary>
    public static DateTimeGrouping ToDateTimeGrouping(this DateTimeGroupingType a)
    {
        // The tests run from finest to coarsest, so gaps do not matter: Year | Day gives Day. Hour
        // alone, with no Year flag, still gives Hour, and a value with no flags set falls through
        // to Year.
        if ((a & DateTimeGroupingType.Second) != 0) return DateTimeGrouping.Second;
        if ((a & DateTimeGroupingType.Minute) != 0) return DateTimeGrouping.Minute;
        if ((a & DateTimeGroupingType.Hour) != 0) return DateTimeGrouping.Hour;
        if ((a & DateTimeGroupingType.Day) != 0) return DateTimeGrouping.Day;
        if ((a & DateTimeGroupingType.Month) != 0) return DateTimeGrouping.Month;
        return DateTimeGrouping.Year;
    }

    /// <summary>The grid's grouping units of a worksheet grouping: every unit down to it.</summary>
    public static DateTimeGroupingType ToDateTimeGroupingType(this DateTimeGrouping a)
    {
        // The >= tests rely on DateTimeGrouping's underlying values rising from Year to Second.
        // Example: Hour gives Year | Month | Day | Hour. Running this method and then
        // ToDateTimeGrouping returns the starting value, but the other direction can fill gaps:
        // Year | Day → Day → Year | Month | Day.
        DateTimeGroupingType type = DateTimeGroupingType.Year;
        if (a >= DateTimeGrouping.Month) type |= DateTimeGroupingType.Month;
        if (a >= DateTimeGrouping.Day) type |= DateTimeGroupingType.Day;
        if (a >= DateTimeGrouping.Hour) type |= DateTimeGroupingType.Hour;
        if (a >= DateTimeGrouping.Minute) type |= DateTimeGroupingType.Minute;
        if (a >= DateTimeGrouping.Second) type |= DateTimeGroupingType.Second;
        return type;
    }

    /// <summary>
    /// Maps each grid dynamic filter type to the worksheet type of the same name. Any value not
    /// listed falls back to AboveAverage instead of failing, so an unexpected value turns into an
    /// above-average filter.
    /// </summary>
    public static GcDynamicFilterType ToGrapeCityDynamicFilterType(this DynamicFilterType a)
    {
        switch (a)
        {
            case DynamicFilterType.AboveAverage:
                return GcDynamicFilterType.AboveAverage;
            case DynamicFilterType.BelowAverage:
                return GcDynamicFilterType.BelowAverage;
            case DynamicFilterType.LastMonth:
                return GcDynamicFilterType.LastMonth;
            case DynamicFilterType.LastQuarter:
                return GcDynamicFilterType.LastQuarter;
            case DynamicFilterType.LastWeek:
                return GcDynamicFilterType.LastWeek;
            case DynamicFilterType.LastYear:
                return GcDynamicFilterType.LastYear;
            case DynamicFilterType.M1:
                return GcDynamicFilterType.M1;
            case DynamicFilterType.M2:
                return GcDynamicFilterType.M2;
            case DynamicFilterType.M3:
                return GcDynamicFilterType.M3;
            case DynamicFilterType.M4:
                return GcDynamicFilterType.M4;
            case DynamicFilterType.M5:
                return GcDynamicFilterType.M5;
            case DynamicFilterType.M6:
                return GcDynamicFilterType.M6;
            case DynamicFilterType.M7:
                return GcDynamicFilterType.M7;
            case DynamicFilterType.M8:
                return GcDynamicFilterType.M8;
            case DynamicFilterType.M9:
                return GcDynamicFilterType.M9;
            case DynamicFilterType.M10:
                return GcDynamicFilterType.M10;
            case DynamicFilterType.M11:
                return GcDynamicFilterType.M11;
            case DynamicFilterType.M12:
                return GcDynamicFilterType.M12;
            case DynamicFilterType.NextMonth:
                return GcDynamicFilterType.NextMonth;
            case DynamicFilterType.NextQuarter:
                return GcDynamicFilterType.NextQuarter;
            case DynamicFilterType.NextWeek:
                return GcDynamicFilterType.NextWeek;
            case DynamicFilterType.NextYear:
                return GcDynamicFilterType.NextYear;
            case DynamicFilterType.Q1:
                return GcDynamicFilterType.Q1;
            case DynamicFilterType.Q2:
                return GcDynamicFilterType.Q2;
            case DynamicFilterType.Q3:
                return GcDynamicFilterType.Q3;
            case DynamicFilterType.Q4:
                return GcDynamicFilterType.Q4;
            case DynamicFilterType.ThisMonth:
                return GcDynamicFilterType.ThisMonth;
            case DynamicFilterType.ThisQuarter:
                return GcDynamicFilterType.ThisQuarter;
            case DynamicFilterType.ThisWeek:
                return GcDynamicFilterType.ThisWeek;
            case DynamicFilterType.ThisYear:
                return GcDynamicFilterType.ThisYear;
            case DynamicFilterType.Today:
                return GcDynamicFilterType.Today;
            case DynamicFilterType.Tomorrow:
                return GcDynamicFilterType.Tomorrow;
            case DynamicFilterType.YearToDate:
                return GcDynamicFilterType.YearToDate;
            case DynamicFilterType.Yesterday:
                return GcDynamicFilterType.Yesterday;
        }

        return GcDynamicFilterType.AboveAverage;
    }

    /// <summary>
    /// Same mapping as ToGrapeCityDynamicFilterType in the other direction; the cases are in a
    /// different order but cover the same names. An unlisted value also becomes AboveAverage.
    /// </summary>
    public static DynamicFilterType ToFarPointDynamicFilterType(this GcDynamicFilterType a)
    {
        switch (a)
        {
            case GcDynamicFilterType.AboveAverage:
                return DynamicFilterType.AboveAverage;
            case GcDynamicFilterType.M4:
                return DynamicFilterType.M4;
            case GcDynamicFilterType.M8:
                return DynamicFilterType.M8;
            case GcDynamicFilterType.BelowAverage:
                return DynamicFilterType.BelowAverage;
            case GcDynamicFilterType.M12:
                return DynamicFilterType.M12;
            case GcDynamicFilterType.M2:
                return DynamicFilterType.M2;
            case GcDynamicFilterType.M1:
                return DynamicFilterType.M1;
            case GcDynamicFilterType.M7:
                return DynamicFilterType.M7;
            case GcDynamicFilterType.M6:
                return DynamicFilterType.M6;
            case GcDynamicFilterType.LastMonth:
                return DynamicFilterType.LastMonth;
            case GcDynamicFilterType.LastQuarter:
                return DynamicFilterType.LastQuarter;
            case GcDynamicFilterType.LastWeek:
                return DynamicFilterType.LastWeek;
            case GcDynamicFilterType.LastYear:
                return DynamicFilterType.LastYear;
            case GcDynamicFilterType.M3:
                return DynamicFilterType.M3;
            case GcDynamicFilterType.M5:
                return DynamicFilterType.M5;
            case GcDynamicFilterType.NextMonth:
                return DynamicFilterType.NextMonth;
            case GcDynamicFilterType.NextQuarter:
                return DynamicFilterType.NextQuarter;
            case GcDynamicFilterType.NextWeek:
                return DynamicFilterType.NextWeek;
            case GcDynamicFilterType.NextYear:
                return DynamicFilterType.NextYear;
            case GcDynamicFilterType.M11:
                return DynamicFilterType.M11;
            case GcDynamicFilterType.M10:
                return DynamicFilterType.M10;
            case GcDynamicFilterType.Q1:
                return DynamicFilterType.Q1;
            case GcDynamicFilterType.Q2:
                return DynamicFilterType.Q2;
            case GcDynamicFilterType.Q3:
                return DynamicFilterType.Q3;
            case GcDynamicFilterType.Q4:
                return DynamicFilterType.Q4;
            case GcDynamicFilterType.M9:
                return DynamicFilterType.M9;
            case GcDynamicFilterType.ThisMonth:
                return DynamicFilterType.ThisMonth;
            case GcDynamicFilterType.ThisQuarter:
                return DynamicFilterType.ThisQuarter;
            case GcDynamicFilterType.ThisWeek:
                return DynamicFilterType.ThisWeek;
            case GcDynamicFilterType.ThisYear:
                return DynamicFilterType.ThisYear;
            case GcDynamicFilterType.Today:
                return DynamicFilterType.Today;
            case GcDynamicFilterType.Tomorrow:
                return DynamicFilterType.Tomorrow;
            case GcDynamicFilterType.YearToDate:
                return DynamicFilterType.YearToDate;
            case GcDynamicFilterType.Yesterday:
                return DynamicFilterType.Yesterday;
        }

        return DynamicFilterType.AboveAverage;
    }

    /// <summary>
    /// Maps the six comparison operators by name. None and any other value become Equal, so callers
    /// must handle None first, as ToFilterCondition does.
    /// </summary>
    public static CustomFilterOperatorType ToCustomFilterOperatorType(this CustomFilterOperator a)
    {
        switch (a)
        {
            case CustomFilterOperator.Equal:
                return CustomFilterOperatorType.Equal;
            case CustomFilterOperator.GreaterThan:
                return CustomFilterOperatorType.GreaterThan;
            case CustomFilterOperator.GreaterThanOrEqual:
                return CustomFilterOperatorType.GreaterThanOrEqual;
            case CustomFilterOperator.LessThan:
                return CustomFilterOperatorType.LessThan;
            case CustomFilterOperator.LessThanOrEqual:
                return CustomFilterOperatorType.LessThanOrEqual;
            case CustomFilterOperator.NotEqual:
                return CustomFilterOperatorType.NotEqual;
        }
        return CustomFilterOperatorType.Equal;
    }

    /// <summary>
    /// Maps the six operator types back by name. Any other value becomes None, which
    /// ToCustomFilterCriteria then stores and ToFilterCondition later turns into a null condition.
    /// </summary>
    public static CustomFilterOperator ToCustomFilterOperator(this CustomFilterOperatorType a)
    {
        switch (a)
        {
            case CustomFilterOperatorType.Equal:
                return CustomFilterOperator.Equal;
            case CustomFilterOperatorType.GreaterThan:
                return CustomFilterOperator.GreaterThan;
            case CustomFilterOperatorType.GreaterThanOrEqual:
                return CustomFilterOperator.GreaterThanOrEqual;
            case CustomFilterOperatorType.LessThan:
                return CustomFilterOperator.LessThan;
            case CustomFilterOperatorType.LessThanOrEqual:
                return CustomFilterOperator.LessThanOrEqual;
            case CustomFilterOperatorType.NotEqual:
                return CustomFilterOperator.NotEqual;
        }

        return CustomFilterOperator.None;
    }

    /// <summary>
    /// Returns the row indices from the start to the end of the span, in ascending order, leaving
    /// out those listed as hidden. A null hidden list counts as empty and a negative start is
    /// clamped to 0. The array length is the span length minus the number of hidden indices, so
    /// each hidden index must lie inside the span and appear only once. If one lies outside the
    /// span, the loop writes past the array and throws IndexOutOfRangeException; if one appears
    /// twice, the last slots stay 0. Example: start 2, end 6, hidden [3, 5] gives length 5 − 2 = 3
    /// and the result [2, 4, 6].
    /// </summary>
    internal static int[] GetRangeExcluding(int[] hiddenRowIndices, int filteredCellIndex, int maxIndexOfFilteredRange, int rowCount)
    {
        if (hiddenRowIndices == null)
        {
            hiddenRowIndices = new int[0];
        }

        if (filteredCellIndex < 0)
        {
            filteredCellIndex = 0;
        }

        // A negative end means "to the end", so the span runs up to and including the last row.
        if (maxIndexOfFilteredRange < 0)
        {
            maxIndexOfFilteredRange = rowCount - 1;
        }

        int num = maxIndexOfFilteredRange - filteredCellIndex + 1 - hiddenRowIndices.Length;
        int[] array = new int[num];
        int num2 = 0;
        for (int i = filteredCellIndex; i <= maxIndexOfFilteredRange; i++)
        {
            // Contains is a linear LINQ search, so the cost grows with the span length times the
            // hidden count.
            if (!hiddenRowIndices.Contains(i))
            {
                array[num2++] = i;
            }
        }

        return array;
    }

    /// <summary>
    /// Makes one solid Fill per colour, using that colour for both colour arguments, and keeps the
    /// input's length and order. A null array throws.
    /// </summary>
    public static Fill[] ToFills(Color[] a)
    {
        Fill[] array = new Fill[a.Length];
        for (int i = 0, len = a.Length; i < len; i++)
        {
            array[i] = new Fill(PatternType.Solid, a[i], a[i]);
        }
        return array;
    }

    /// <summary>
    /// Builds solid fills from the font colours only when there is more than one colour, or exactly
    /// one and the last argument is true. Otherwise it returns an empty array, not null, with the
    /// flag false. The first automatic colour anywhere in the list is dropped and flagged, and
    /// later automatic colours are kept: [red, auto, blue] gives [red, blue] with the flag true.
    /// </summary>
    public static Fill[] GetFontColorFills(FilterData a, out bool b, bool c)
    {
        Color[] fontColors = a.FontColors;
        b = false;
        List<Fill> list = new List<Fill>();
        if (fontColors != null && (fontColors.Length > 1 || (fontColors.Length == 1 && c)))
        {
            for (int i = 0, count = fontColors.Length; i < count; i++)
            {
                Color color = fontColors[i];
                if (!b && color.IsAutoColor())
                {
                    b = true;
                    continue;
                }

                list.Add(new Fill(PatternType.Solid, color, color));
            }
        }

        return list.ToArray();
    }

    /// <summary>
    /// Unlike GetFontColorFills, this checks only the last colour for being automatic, and it
    /// returns null, not an empty array, when the count rule fails. Example: [red, blue, auto] sets
    /// the flag and passes 0 and 2 to ArrayHelperUtils.Clone. A single [auto] with the last
    /// argument true passes 0 and 0. A single colour with the last argument false gives null.
    /// </summary>
    public static Color[] GetFontColors(FilterData a, out bool b, bool c)
    {
        b = false;
        Color[] fontColors = a.FontColors;
        if (fontColors != null)
        {
            int num = fontColors.Length;
            if (num > 1 || (num == 1 && c))
            {
                if (fontColors[num - 1].IsAutoColor())
                {
                    b = true;
                    return ArrayHelperUtils.Clone(fontColors, 0, num - 1);
                }

                b = false;
                // With no trailing automatic colour, the FilterData array itself is returned, not
                // a new array.
                return fontColors;
            }
        }

        return null;
    }

    /// <summary>
    /// Same rules as GetFontColors, applied to fills: only the last fill is tested with IsNoFill,
    /// the flag is set when it matches, and null is returned when the count rule fails. num and
    /// num2 hold the same count.
    /// </summary>
    public static Fill[] GetFills(FilterData a, out bool b, bool c)
    {
        Fill[] fills = a.Fills;
        b = false;
        if (fills != null)
        {
            int num = fills.Length;
            int num2 = num;
            if (num > 1 || (num2 == 1 && c))
            {
                if (fills[num2 - 1].IsNoFill())
                {
                    b = true;
                    return ArrayHelperUtils.Clone(fills, 0, num2 - 1);
                }

                b = false;
                // When the last fill is not a no-fill, the FilterData array itself is returned.
                return fills;
            }
        }

        return null;
    }
}
