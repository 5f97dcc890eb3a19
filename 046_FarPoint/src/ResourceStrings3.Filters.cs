using System;
using System.Globalization;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win.AutoFilter;

/// <summary>
/// The filter logic kept with the filter strings: blank texts, date formats, the periods of the
/// dynamic filters, the values a column offers to filter by, and which style changes matter to
/// a colour filter.
/// </summary>
internal static partial class ResourceStrings3
{
    /// <summary>True when the text is null or empty.</summary>
    public static bool IsNullOrEmpty(string text)
    {
        return string.IsNullOrEmpty(text);
    }

    /// <summary>True when the text shows nothing (null, empty or only spaces).</summary>
    public static bool IsBlankText(string text)
    {
        return text == null || text.Trim(' ').Length == 0;
    }

    /// <summary>
    /// True when a date-time format shows a date part (day, month or year, or a standard .NET
    /// pattern that does); quoted text, escaped characters and [..] sections are skipped.
    /// </summary>
    public static bool HasDatePart(string format)
    {
        if (string.IsNullOrEmpty(format))
            return false;
        if (format.Length == 1)
            return "dDfFgGmMoOrRsuUyY".IndexOf(format[0]) >= 0;
        bool lastWasHour = false;
        for (int i = 0; i < format.Length; i++)
        {
            char c = format[i];
            switch (c)
            {
                case '"':
                case '\'':
                    int close = format.IndexOf(c, i + 1);
                    i = close < 0 ? format.Length : close;
                    continue;
                case '\\':
                    i++;
                    continue;
                case '[':
                    int end = format.IndexOf(']', i + 1);
                    i = end < 0 ? format.Length : end;
                    continue;
                case 'd':
                case 'D':
                case 'y':
                case 'Y':
                case 'g':
                case 'e':
                case 'M':
                    return true;
                case 'm':
                    // In a worksheet format m after an hour is minutes.
                    if (!lastWasHour)
                        return true;
                    break;
                case 'h':
                case 'H':
                    lastWasHour = true;
                    continue;
            }
            if (char.IsLetter(c) && c != 'm')
                lastWasHour = false;
        }
        return false;
    }

    /// <summary>
    /// The date-time format of the current culture as the filter lists show date groups: the
    /// format info, the AM designator, the suffix of a 12-hour hour ("tt", empty for 24 hours)
    /// and whether hours count to 24.
    /// </summary>
    public static void GetDateTimeFormat(FilterData filterData, out DateTimeFormatInfo dateTimeFormat, out string designator, out string hourSuffix, out bool is24Hour)
    {
        dateTimeFormat = CultureInfo.CurrentCulture.DateTimeFormat;
        is24Hour = dateTimeFormat.ShortTimePattern.IndexOf('H') >= 0 || dateTimeFormat.ShortTimePattern.IndexOf('t') < 0;
        designator = dateTimeFormat.AMDesignator;
        hourSuffix = is24Hour || string.IsNullOrEmpty(designator) ? string.Empty : "tt";
    }

    #region Periods of the dynamic filters (start inclusive, end exclusive)

    public static void GetToday(out DateTime start, out DateTime end)
    {
        start = DateTime.Today;
        end = start.AddDays(1);
    }

    public static void GetYesterday(out DateTime start, out DateTime end)
    {
        end = DateTime.Today;
        start = end.AddDays(-1);
    }

    public static void GetTomorrow(out DateTime start, out DateTime end)
    {
        start = DateTime.Today.AddDays(1);
        end = start.AddDays(1);
    }

    /// <summary>Weeks start on Sunday, as in the worksheet's dynamic filter.</summary>
    public static void GetThisWeek(out DateTime start, out DateTime end)
    {
        start = DateTime.Today.AddDays(-(int)DateTime.Today.DayOfWeek);
        end = start.AddDays(7);
    }

    public static void GetLastWeek(out DateTime start, out DateTime end)
    {
        GetThisWeek(out start, out end);
        end = start;
        start = start.AddDays(-7);
    }

    public static void GetNextWeek(out DateTime start, out DateTime end)
    {
        GetThisWeek(out start, out end);
        start = end;
        end = start.AddDays(7);
    }

    public static void GetThisMonth(out DateTime start, out DateTime end)
    {
        start = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        end = start.AddMonths(1);
    }

    public static void GetLastMonth(out DateTime start, out DateTime end)
    {
        GetThisMonth(out start, out end);
        end = start;
        start = start.AddMonths(-1);
    }

    public static void GetNextMonth(out DateTime start, out DateTime end)
    {
        GetThisMonth(out start, out end);
        start = end;
        end = start.AddMonths(1);
    }

    public static void GetThisQuarter(out DateTime start, out DateTime end)
    {
        DateTime today = DateTime.Today;
        start = new DateTime(today.Year, (today.Month - 1) / 3 * 3 + 1, 1);
        end = start.AddMonths(3);
    }

    public static void GetLastQuarter(out DateTime start, out DateTime end)
    {
        GetThisQuarter(out start, out end);
        end = start;
        start = start.AddMonths(-3);
    }

    public static void GetNextQuarter(out DateTime start, out DateTime end)
    {
        GetThisQuarter(out start, out end);
        start = end;
        end = start.AddMonths(3);
    }

    public static void GetThisYear(out DateTime start, out DateTime end)
    {
        start = new DateTime(DateTime.Today.Year, 1, 1);
        end = start.AddYears(1);
    }

    public static void GetLastYear(out DateTime start, out DateTime end)
    {
        GetThisYear(out start, out end);
        end = start;
        start = start.AddYears(-1);
    }

    public static void GetNextYear(out DateTime start, out DateTime end)
    {
        GetThisYear(out start, out end);
        start = end;
        end = start.AddYears(1);
    }

    /// <summary>From the first day of the year to the end of today.</summary>
    public static void GetYearToDate(out DateTime start, out DateTime end)
    {
        start = new DateTime(DateTime.Today.Year, 1, 1);
        end = DateTime.Today.AddDays(1);
    }

    #endregion

    /// <summary>
    /// What a sheet column of an auto filter offers to filter by (texts, dates, blanks, colours,
    /// icons of its data rows); empty when there is no filter or sheet.
    /// </summary>
    public static FilterData GetFilterData(SheetView sheetView, GrapeCity.Spreadsheet.AutoFilter autoFilter, int column)
    {
        if (autoFilter == null || autoFilter.Worksheet == null)
            return FilterData.CreateEmpty();
        int firstRow, lastRow;
        SpreadAutoFilterBase gridFilter = autoFilter as SpreadAutoFilterBase;
        if (gridFilter != null)
        {
            gridFilter.GetDataRows(out firstRow, out lastRow);
        }
        else
        {
            firstRow = autoFilter.Range.Row + 1;
            lastRow = autoFilter.Range.Row2;
        }
        if (lastRow < firstRow)
            return FilterData.CreateEmpty();
        return AutoFilterColumn.GetFilterData(autoFilter.Worksheet, column, firstRow, lastRow, int.MaxValue, false);
    }

    /// <summary>
    /// True when a style change (the StyleInfo property flags that changed, -1 for any) can
    /// change what a colour filter keeps: back colour for a fill filter, fore colour for a font
    /// colour filter. False when there is no colour filter.
    /// </summary>
    public static bool FilterHasEffect(int changedStyleInfo, ColorFilter colorFilter)
    {
        if (colorFilter == null)
            return false;
        if (changedStyleInfo == -1)
            return true;
        const int BackColorFlag = 1;
        const int ForeColorFlag = 2;
        return (changedStyleInfo & (colorFilter.ByFillColor ? BackColorFlag : ForeColorFlag)) != 0;
    }
}
