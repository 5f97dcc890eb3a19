/*
 * Turns .NET format strings and Spread numeric and date cell types into Excel number-format codes,
 * or into Excel built-in format ids. ToExcelFormat takes a raw format string: one-letter standard
 * specifiers are expanded from the culture info or passed to BuildSimpleNumberFormat and
 * BuildNumberFormat, and custom strings get [Red] sections, padding or a locale prefix.
 * GetDatePattern and GetDateCellFormat build date patterns, GetCellFormat copies a numeric cell
 * type's settings onto a clone of the current NumberFormatInfo before calling BuildNumberFormat,
 * and GetBuiltInFormatId and GetNumberBuiltInFormatId match results against fixed built-in ids.
 * Every entry point reports through a ref builtInId, where -1 means no built-in was chosen, and
 * the returned string is often null once an id has been picked.
 */
using System;
using System.Text;
using System.Globalization;
using System.Reflection;
using FarPoint.Win.Spread.CellType;


/// <summary>
/// Convert Number,Datetime format
///     Need following format to be supported.
///          Fixed point
///          Floating point
///          Numeric - decmal places
///          Seperator
///          Date only [DateShortcut]
///          Short Time [DateShortcut]
///          Long Time [DateShortcut]
///          Day of Month [DateShortcut]
///          Year and Month [DateShortcut]
///          Long Date [DateShortcut]
///          Short Date [DateShortcut]
///          Date and Time [DateShortcut]
///          Date-time
///          Fraction
///          General Number
///     
/// </summary>
internal class ExcelNumberFormatter
{

    #region Const Variables


    /// <summary>
    /// Same id that GetBuiltInFormatId returns for "[h]:mm:ss"; ToExcelFormat assigns it when the
    /// non-date format is the single letter "t", and leaves no format string.
    /// </summary>
    private const int ElapsedTimeFormatId = 46;

    #endregion




    #region Number
    /// <summary>
    /// Returns an Excel format code for a .NET format string, or null when a built-in id stands in
    /// for it. builtInId is reset to -1, then set when a built-in applies. A null or empty format
    /// gives id 0 and a null result. isDateTime picks the date path, and anything else is treated
    /// as numeric. One-letter formats are read as standard specifiers and longer ones as custom
    /// patterns. The shared date clean-up at the end lowercases the result and looks up a built-in
    /// id.
    /// </summary>
    internal string ToExcelFormat(string format, bool isDateTime, System.Globalization.DateTimeFormatInfo dateTimeFormat, System.Globalization.NumberFormatInfo numberFormat, bool negativeRed, ref short builtInId, bool allowBuiltInId)
    {
        // result stays null on every path that settles on a built-in id, for example "D", "F",
        // "G", "R" or "X" in the numeric branch.
        string result = null;
        bool isDate = false;
        bool isNumber = false;
        // -1 is the "nothing chosen yet" marker. BuildNumberFormat only tries a built-in when it
        // sees -1, and the closing date block only looks up an id while it is still -1.
        builtInId = -1;


        if (string.IsNullOrEmpty(format) == false)
        {
            isDate = isDateTime;

            if (isDate)
            {
                if (dateTimeFormat == null)
                {
                    // A null culture falls back to the current culture, so the specifier switch
                    // and the locale-prefix code below can read patterns without null checks.
                    dateTimeFormat = CultureInfo.CurrentCulture.DateTimeFormat;
                }
            }
            else
            {
                isNumber = true;
            }
            // Short cut is supported
            if (format.Length == 1)
            {

                // For dates the letter selects one of the culture's stored patterns. For example
                // "d" with en-US gives "M/d/yyyy", which the closing block lowers to "m/d/yyyy",
                // and GetBuiltInFormatId then returns 14. A letter with no case leaves result null
                // and builtInId -1.
                if (isDate)
                {
                    switch (format)
                    {
                        case "D":
                            result = dateTimeFormat.LongDatePattern;
                            break;
                        case "d":
                            if (dateTimeFormat.ShortDatePattern != null)
                            {
                                result = dateTimeFormat.ShortDatePattern;
                            }
                            else
                            {
                                result = "d";
                            }
                            break;
                        case "F":
                            result = dateTimeFormat.FullDateTimePattern;
                            break;
                        case "f":
                            // "f" has no single stored pattern, so it is composed from the long
                            // date and short time patterns with one space between them.
                            result = dateTimeFormat.LongDatePattern + " " + dateTimeFormat.ShortTimePattern;
							break;
                        case "G":
                            // "G" joins the short date with the long time, and "g" below joins the
                            // short date with the short time.
                            result = dateTimeFormat.ShortDatePattern + " " + dateTimeFormat.LongTimePattern;
                            break;
                        case "g":
                            result = dateTimeFormat.ShortDatePattern + " " + dateTimeFormat.ShortTimePattern;
                            break;
                        case "M":
                        case "m":
                            if (dateTimeFormat.MonthDayPattern != null)
                            {
                                result = dateTimeFormat.MonthDayPattern;
                            }
                            else
                            {
                                result = "m";
                            }
                            break;
                        case "R":
                        case "r":
                            // The RFC1123 pattern holds quoted pieces such as ':' and 'GMT'. The
                            // closing replacements turn these into bare colons and an Excel
                            // double-quoted "GMT".
                            result = dateTimeFormat.RFC1123Pattern;
                            break;
                        case "s":
                            result = dateTimeFormat.SortableDateTimePattern; ;
                            break;
                        case "T":
                            result = dateTimeFormat.LongTimePattern;
                            break;
                        case "t":
                            result = dateTimeFormat.ShortTimePattern;
                            break;
                        case "u":
                            // The universal sortable pattern quotes '-', ':' and 'Z'. These are
                            // rewritten to "-", ":" and "\"Z\"" after lowercasing.
                            result = dateTimeFormat.UniversalSortableDateTimePattern;
                            break;
                        case "U":
                            result = dateTimeFormat.FullDateTimePattern;
                            break;
                        case "Y":
                        case "y":
                            if (dateTimeFormat != null)
                            {
                                result = dateTimeFormat.YearMonthPattern;
                            }
                            else
                            {
                                result = "y";
                            }
                            break;
                    }
                }
                else
                {
                    if (format == "t")
                    {
                        // Only the elapsed-time id is set here, so the caller receives a null
                        // format string with id 46.
                        builtInId = ElapsedTimeFormatId;
                    }
                    else
                    {
                        if (isNumber)
                        {
                            // Numeric standard specifiers. C and N are built from numberFormat. D,
                            // F, G and R map to built-in 0 and X to built-in 1. E maps to built-in
                            // 11 unless red negatives are needed. P is built as a percent with
                            // fixed decimals.
                            switch (format)
                            {
                                case "C":
                                case "c":
                                    result = BuildSimpleNumberFormat(numberFormat, FormatKind.Currency, negativeRed, ref builtInId, allowBuiltInId);
                                    break;
                                case "D":
                                case "d":
                                    builtInId = 0;
                                    break;
                                case "E":
                                case "e":
                                    if (negativeRed)
                                    {
                                        // A built-in id carries no colour, so red negatives need
                                        // an explicit two-section scientific code instead of id
                                        // 11.
                                        result = "0.00E+00;[Red]-0.00E+00";
                                    }
                                    else
                                    {
                                        builtInId = 0xB; //11
                                    }
                                    break;
                                case "F":
                                case "f":
                                    builtInId = 0;
                                    break;
                                case "G":
                                case "g":
                                    builtInId = 0;
                                    break;
                                case "N":
                                case "n":
                                    result = BuildSimpleNumberFormat(numberFormat, FormatKind.Number, negativeRed, ref builtInId, allowBuiltInId);
                                    break;
                                case "P":
                                case "p":
                                    // checkFixedPoint and fixedPoint are both true, so every
                                    // decimal place is a "0". For example, PercentDecimalDigits 2
                                    // with PercentPositivePattern 1 gives "0.00%" as the positive
                                    // section.
                                    result = BuildNumberFormat(numberFormat, FormatKind.Percent, negativeRed, true, true, FarPoint.Win.Spread.CellType.LeadingZero.UseRegional, ref builtInId, allowBuiltInId);
                                    break;
                                case "R":
                                case "r":
                                    builtInId = 0;
                                    break;
                                case "X":
                                case "x":
                                    builtInId = 1;
                                    break;
                                default:
                                    // Any other single character is classified by its content: "%"
                                    // means percent, and the current culture's currency symbol
                                    // means currency (numberFormat's own symbol is not consulted
                                    // here). Everything else is built as a plain number.
                                    if (format.IndexOf("%") != -1)
                                    {
                                        result = BuildSimpleNumberFormat(numberFormat, FormatKind.Percent, negativeRed, ref builtInId, allowBuiltInId);
                                    }
                                    else if (format.IndexOf(CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol) != -1)
                                    {
                                        result = BuildSimpleNumberFormat(numberFormat, FormatKind.Currency, negativeRed, ref builtInId, allowBuiltInId);
                                    }
                                    else
                                    {
                                        result = BuildSimpleNumberFormat(numberFormat, FormatKind.Number, negativeRed, ref builtInId, allowBuiltInId);
                                    }
                                    break;
                            }

                        }
                        else
                        {
                            builtInId = 0;
                        }
                    }
                }
            }
            else
            {
				// A custom format that equals "0.00E+00" after trimming gets built-in id 11. The
				// branches below still run, so result is usually filled as well; for a non-red
				// number it becomes the format unchanged.
				if (format != null && format.Trim() == "0.00E+00")
                {
                    builtInId = 0xB; //11
                }
                // Red negatives are added only when the format does not already mention [Red].
                if (negativeRed == true && !format.Contains("[Red]"))
                {
                    // Without a ";" the format has a single section, so a negative section is made
                    // by copying it.
                    int sectionIndex = format.IndexOf(";");
                    if (sectionIndex == -1)
                    {
                        if (numberFormat == null)
                        {
                            numberFormat = NumberFormatInfo.CurrentInfo;
                        }
                        // Example: "0.00" with NegativeSign "-" becomes "0.00;[Red]\"-\"0.00". For
                        // a date format isNumber is false, so the copy gets no sign.
                        string negativeSection = format;
                        if (isNumber && !string.IsNullOrEmpty(numberFormat.NegativeSign))
                        {
                            negativeSection = "\"" + numberFormat.NegativeSign + "\"" + negativeSection;
                        }
                        result = format + ";[Red]" + negativeSection;
                    }
                    else
                    {
                        // With sections already present, "[Red]" is inserted right after the first
                        // ";". Example: "#,##0;(#,##0)" becomes "#,##0;[Red](#,##0)".
                        result = format.Substring(0, sectionIndex + 1) + "[Red]" + format.Substring(sectionIndex + 1, format.Length - sectionIndex - 1);
                    }
                    // Padding runs after the [Red] insertion, so a space just before any ";"
                    // becomes "_)".
                    result = AddSectionPadding(result);
                }
                else if (isDate == true && dateTimeFormat != null)
                {
                    // Works out the culture of dateTimeFormat so that a locale prefix can be added
                    // when it differs from the current culture. lcid keeps the current culture's
                    // value if the lookup below finds nothing.
                    int currentLcid = CultureInfo.CurrentCulture.LCID;
                    int lcid = currentLcid;

                    // DateTimeFormatInfo does not expose its culture publicly, so the non-public
                    // Culture property is read through reflection. If the property is not found,
                    // the step is skipped.
                    System.Reflection.PropertyInfo property = typeof(DateTimeFormatInfo).GetProperty("Culture",
                        BindingFlags.NonPublic | BindingFlags.Instance);
                    if (property != null)
                    {
                        CultureInfo culture = (CultureInfo)property.GetValue(dateTimeFormat, null);
                        lcid = culture.LCID;
                    }
                    string trimmed = format.Trim();
                    string localePrefix = string.Empty;
                    // A prefix is chosen here only when both cultures match and the trimmed format
                    // equals the current long date or long time pattern; these two receive the
                    // fixed prefixes shown.
                    if (currentLcid == lcid)
                    {
                        DateTimeFormatInfo currentFormat = CultureInfo.CurrentCulture.DateTimeFormat;
                        if (trimmed == currentFormat.LongDatePattern)
                        {
                            localePrefix = "[$-F800]";
                        }
                        else if (trimmed == currentFormat.LongTimePattern)
                        {
                            localePrefix = "[$-F400]";
                        }
                    }
                    if (string.IsNullOrEmpty(localePrefix))
                    {
                        // Otherwise a numeric prefix is written whenever the cultures differ or
                        // the current culture is not 1033. A current culture of 1033 formatting
                        // with its own pattern gets no prefix.
                        if (lcid != currentLcid || currentLcid != 1033) // 1033 is for EN-US Std format
                        {
                            property = typeof(Calendar).GetProperty("ID",
                                BindingFlags.NonPublic | BindingFlags.Instance);
                            // The calendar id is read from Calendar's non-public ID property
                            // through reflection, and only a positive id is folded in.
                            int calendarId = Convert.ToInt32(property.GetValue(dateTimeFormat.Calendar, null));
                            if (calendarId > 0)
                            {
                                // The calendar id goes into the upper 16 bits above the LCID.
                                // Example: calendarId 1 and lcid 0x0407 give 0x10407, written as
                                // "[$-10407]".
                                int shiftedId = calendarId << 0x10;
                                lcid = lcid | shiftedId;
                            }
                            localePrefix = string.Format("[$-{0}]", lcid.ToString("X"));
                        }
                    }

                    // For a Japanese calendar every "y" becomes "e" unless the trimmed pattern
                    // begins with "g".
                    if (!trimmed.StartsWith("g") && dateTimeFormat.Calendar is JapaneseCalendar)
                    {
                        format = format.Replace("y", "e");
                    }
                    // The prefix is placed before the untrimmed format. The closing block then
                    // lowercases and normalises the whole string, prefix included.
                    result = string.Format("{0}{1}", localePrefix, format);
                }
                else
                {
                    // Plain custom numeric formats pass through unchanged, apart from the section
                    // handling below.
                    result = format;
                    if (isNumber)
                    {
                        if (numberFormat == null)
                        {
                            numberFormat = NumberFormatInfo.CurrentInfo;
                        }
                        if (numberFormat != null)
                        {
                            int separatorIndex = result.IndexOf(";");
                            if (separatorIndex != -1)
                            {
                                // For the "-n" negative pattern with no red, a negative section
                                // equal to the positive one is dropped. Excel then adds its own
                                // minus to a single section, whereas an identical second section
                                // would show negatives with no sign. Example: "0.00;0.00" becomes
                                // "0.00".
                                if (numberFormat.NumberNegativePattern == 1 && negativeRed == false)
                                {
                                    // The split uses the first ";" only, so in "0;0;0" the
                                    // negative part is "0;0". It does not equal "0", and all three
                                    // sections are kept.
                                    string negativePart = result.Substring(separatorIndex + 1);
                                    string positivePart = result.Substring(0, separatorIndex);
                                    if (positivePart.Equals(negativePart))
                                    {
                                        result = positivePart;
                                    }
                                }
                                // Padding is applied whether or not the sections were merged; with
                                // no ";" left it changes nothing.
                                result = AddSectionPadding(result);
                            }
                        }
                    }
                }

            }
        }
        else
        {
            // A null or empty format maps to built-in 0 and a null result.
            builtInId = 0;
        }
        // Date results are lowercased first, so quoted literals such as 'GMT' only need matching
        // in lower case. "AM/PM" is inserted afterwards and stays upper case, which is what
        // GetBuiltInFormatId compares against for ids 18 and 19.
        if (isDate && result != null && result.Length > 0)
        {
            result = result.ToLower(CultureInfo.InvariantCulture);
            // Every 'f' becomes '0', so .NET fractional-second digits turn into Excel's "0"
            // placeholders, for example "ss.ff" becomes "ss.00".
            result = result.Replace('f', '0');
            result = result.Replace("tt", "AM/PM");
            result = result.Replace("'gmt'", "\"GMT\"");
            result = result.Replace("'z'", "\"Z\"");
            result = result.Replace("':'", ":");
            result = result.Replace("'-'", "-");
            // An id that is already set, such as 46 for "t", is not overwritten by the pattern
            // lookup.
            if (builtInId == -1)
            {
                builtInId = GetBuiltInFormatId(result);
            }
        }

        return result;
    }
    /// <summary>
    /// For every ";" that directly follows a space, the space is replaced with "_)". Example: "0
    /// ;(0)" becomes "0_);(0)". A ";" at position 0 is left alone. Returns the input unchanged when
    /// it has no ";".
    /// </summary>
    private string AddSectionPadding(string format)
    {
        int index = format.IndexOf(';');
        while (index > -1)
        {
            bool replaced = false;
            if (index > 0)
            {
                if (format[index - 1] == ' ')
                {
                    format = format.Substring(0, index - 1) + "_)" + format.Substring(index);
                    replaced = true;
                }
            }
            // After a replacement the string is one character longer and the ";" now sits at
            // index+1, so the search resumes at index+2 to skip it.
            index = format.IndexOf(';', replaced ? index + 2 : index + 1);
        }
        return format;
    }
    #endregion

    #region Date and Time
    /// <summary>
    /// Maps a .NET date format to an Excel pattern. A standard letter takes its pattern from
    /// formatInfo, and each property falls back to the current culture when formatInfo is null or
    /// that property is empty. A few exact custom strings map straight to built-in ids with no
    /// pattern. Anything else is lowercased. The method returns null when an id was found and
    /// useBuiltIn is true; otherwise it returns the pattern, which is null for the matched
    /// built-ins.
    /// </summary>
    internal string GetDatePattern(DateTimeFormatInfo formatInfo, string format, bool useBuiltIn, ref short builtInId)
    {
        string pattern = null;
        builtInId = -1;
        DateTimeFormatInfo info = formatInfo;
        DateTimeFormatInfo current = DateTimeFormatInfo.CurrentInfo;


        string text = format;
        if (text.Length == 0)
        {
            // An empty format means General (id 0). Nothing builds a pattern, so the method
            // returns null whether or not useBuiltIn is set.
            builtInId = 0;
        }
        else if (text.Equals("d"))
        {
            if (info != null && info.ShortDatePattern != null && info.ShortDatePattern.Length > 0)
            {
                pattern = info.ShortDatePattern;
            }
            if (pattern == null)
            {
                pattern = current.ShortDatePattern;
            }
        }
        else if (text.Equals("D"))
        {
            if (info != null && info.LongDatePattern != null && info.LongDatePattern.Length > 0)
            {
                pattern = info.LongDatePattern;
            }
            if (pattern == null)
            {
                pattern = current.LongDatePattern;
            }
        }
        else if (text.Equals("f"))
        {
            // Composite specifiers fall back part by part. If formatInfo has a long date but an
            // empty short time pattern, the result joins formatInfo's long date, a space and the
            // current culture's short time.
            if (info != null && info.LongDatePattern != null && info.LongDatePattern.Length > 0)
            {
                pattern = info.LongDatePattern;
            }
            else
            {
                pattern = current.LongDatePattern;
            }
            pattern += " ";
            if (info != null && info.ShortTimePattern != null && info.ShortTimePattern.Length > 0)
            {
                pattern += info.ShortTimePattern;
            }
            else
            {
                pattern += current.ShortTimePattern;
            }
        }
        else if (text.Equals("F"))
        {
            if (info != null && info.FullDateTimePattern != null && info.FullDateTimePattern.Length > 0)
            {
                pattern = info.FullDateTimePattern;
            }
            if (pattern == null)
            {
                pattern = current.FullDateTimePattern;
            }
        }
        else if (text.Equals("g"))
        {
            if (info != null && info.ShortDatePattern != null && info.ShortDatePattern.Length > 0)
            {
                pattern = info.ShortDatePattern;
            }
            else
            {
                pattern = current.ShortDatePattern;
            }
            pattern += " ";
            if (info != null && info.ShortTimePattern != null && info.ShortTimePattern.Length > 0)
            {
                pattern += info.ShortTimePattern;
            }
            else
            {
                pattern += current.ShortTimePattern;
            }
        }
        else if (text.Equals("G"))
        {
            if (info != null && info.ShortDatePattern != null && info.ShortDatePattern.Length > 0)
            {
                pattern = info.ShortDatePattern;
            }
            else
            {
                pattern = current.ShortDatePattern;
            }
            pattern += " ";
            if (info != null && info.LongTimePattern != null && info.LongTimePattern.Length > 0)
            {
                pattern += info.LongTimePattern;
            }
            else
            {
                pattern += current.LongTimePattern;
            }
        }
        else if (text.Equals("m") || text.Equals("M"))
        {
            if (info != null && info.MonthDayPattern != null && info.MonthDayPattern.Length > 0)
            {
                pattern = info.MonthDayPattern;
            }
            if (pattern == null)
            {
                pattern = current.MonthDayPattern;
            }
        }
        else if (text.Equals("t"))
        {
            if (info != null && info.ShortTimePattern != null && info.ShortTimePattern.Length > 0)
            {
                pattern = info.ShortTimePattern;
            }
            if (pattern == null)
            {
                pattern = current.ShortTimePattern;
            }
        }
        else if (text.Equals("T"))
        {
            if (info != null && info.LongTimePattern != null && info.LongTimePattern.Length > 0)
            {
                pattern = info.LongTimePattern;
            }
            if (pattern == null)
            {
                pattern = current.LongTimePattern;
            }
        }
        else if (text.Equals("r") || text.Equals("R"))
        {
            if (info != null && info.RFC1123Pattern != null && info.RFC1123Pattern.Length > 0)
            {
                pattern = info.RFC1123Pattern;
            }
            if (pattern == null)
            {
                pattern = current.RFC1123Pattern;
            }
        }
        else if (text.Equals("U"))
        {
            if (info != null && info.FullDateTimePattern != null && info.FullDateTimePattern.Length > 0)
            {
                pattern = info.FullDateTimePattern;
            }
            if (pattern == null)
            {
                pattern = current.FullDateTimePattern;
            }
        }
        else if (text.Equals("u"))
        {
            if (info != null && info.UniversalSortableDateTimePattern != null && info.UniversalSortableDateTimePattern.Length > 0)
            {
                pattern = info.UniversalSortableDateTimePattern;
            }
            if (pattern == null)
            {
                pattern = current.UniversalSortableDateTimePattern;
            }
        }
        else if (text.Equals("y") || text.Equals("Y"))
        {
            if (info != null && info.YearMonthPattern != null && info.YearMonthPattern.Length > 0)
            {
                pattern = info.YearMonthPattern;
            }
            if (pattern == null)
            {
                pattern = current.YearMonthPattern;
            }
        }
        else if (text.Equals("m//d//yyyy"))
        {
            builtInId = 14;
        }
        else if (text.Equals("d-MMM-yyyy"))
        {
            builtInId = 15;
        }
        else if (text.Equals("d-MMM"))
        {
            builtInId = 16;
        }
        else if (text.Equals("MMM-yyyy"))
        {
            builtInId = 17;
        }
        else if (text.Equals("h:mm tt"))
        {
            builtInId = 18;
        }
        else if (text.Equals("h:mm:ss tt"))
        {
            builtInId = 19;
        }
        else if (text.Equals("h:mm"))
        {
            builtInId = 20;
        }
        else if (text.Equals("hh:mm:ss"))
        {
            builtInId = 21;
        }
        else if (text.Equals("m/d/yyyy h:mm"))
        {
            builtInId = 22;
        }
        else if (text.Equals("mm:ss"))
        {
            builtInId = 45;
        }
        else if (text.Equals("mm:ss.f"))
        {
            builtInId = 47;
        }
        else
        {
            // Unrecognised custom text is lowercased with the current culture, and is lowercased
            // again with the invariant culture below.
            pattern = text.ToLower(CultureInfo.CurrentCulture);
        }

        if (pattern != null && pattern.Length > 0)
        {
            // The same normalisation as the end of ToExcelFormat: 'f' becomes '0', "tt" becomes
            // "AM/PM", and the quoted GMT, Z, colon and dash literals become Excel syntax.
            pattern = pattern.ToLower(CultureInfo.InvariantCulture);
            pattern = pattern.Replace('M', 'm');
            pattern = pattern.Replace('f', '0');
            pattern = pattern.Replace("tt", "AM/PM");
            pattern = pattern.Replace("'gmt'", "\"GMT\"");
            pattern = pattern.Replace("'z'", "\"Z\"");
            pattern = pattern.Replace("':'", ":");
            pattern = pattern.Replace("'-'", "-");
        }
        // With useBuiltIn false, the pattern is returned even when builtInId was set, so the
        // caller sees both.
        if (builtInId == -1 || useBuiltIn == false)
        {
            return pattern;
        }

        return null;
    }

    /// <summary>
    /// Builds an Excel date pattern from a DateTimeCellType, using the current culture's patterns
    /// and the cell's separator overrides, then looks up a built-in id. Any other cell type leaves
    /// the format null and the id -1. As in GetDatePattern, the method returns null when an id is
    /// found and useBuiltIn is true.
    /// </summary>
    internal string GetDateCellFormat(ICellType cellType, bool useBuiltIn, ref short builtInId)
    {
        string format = null;
        IDateTimeCellType dateTimeCell = null;
        if (cellType is DateTimeCellType)
        {
            dateTimeCell = (IDateTimeCellType)cellType;
        }
        builtInId = -1;
        if (dateTimeCell != null)
        {
            DateTimeFormatInfo current = DateTimeFormatInfo.CurrentInfo;
            DateTimeFormat dateTimeFormat = dateTimeCell.DateTimeFormat;
            switch (dateTimeFormat)
            {
                case DateTimeFormat.LongDate:
                    // Single quotes become double quotes because Excel marks literal text with
                    // double quotes. Only the date patterns are lowercased here; the time parts
                    // keep their case and only have "tt" replaced.
                    format = current.LongDatePattern.ToLower(CultureInfo.InvariantCulture);
                    format = format.Replace("'", "\"");
                    break;
                case DateTimeFormat.LongDateWithTime:
                    format = current.LongDatePattern.ToLower(CultureInfo.InvariantCulture) + " " + current.ShortTimePattern.Replace("tt", "AM/PM");
                    format = format.Replace("'", "\"");
                    break;
                case DateTimeFormat.ShortDate:
                    format = current.ShortDatePattern.ToLower(CultureInfo.InvariantCulture);
                    // A cell separator is applied only when it is non-empty and differs from the
                    // culture's. Each culture separator is replaced with a backslash-escaped copy
                    // so that Excel prints it literally. Example: "m/d/yyyy" with cell separator
                    // "-" becomes "m\-d\-yyyy", which no longer matches built-in 14.
                    if (dateTimeCell.DateSeparator != null && dateTimeCell.DateSeparator.Length > 0 && !dateTimeCell.DateSeparator.Equals(current.DateSeparator))
                    {
                        string separator = "\\" + dateTimeCell.DateSeparator;
                        format = format.Replace(current.DateSeparator, separator);
                    }
                    format = format.Replace("'", "\"");
                    break;
                case DateTimeFormat.ShortDateWithTime:
                    {
                        // "tt" is replaced before the time separator substitution and the date and
                        // time parts are joined with one space. The time pattern is not
                        // lowercased.
                        string timePattern = current.ShortTimePattern.Replace("tt", "AM/PM");
                        format = current.ShortDatePattern.ToLower(CultureInfo.InvariantCulture);
                        if (dateTimeCell.DateSeparator != null && dateTimeCell.DateSeparator.Length > 0 && !dateTimeCell.DateSeparator.Equals(current.DateSeparator))
                        {
                            string separator = "\\" + dateTimeCell.DateSeparator;
                            format = format.Replace(current.DateSeparator, separator);
                        }
                        format += " ";
                        if (dateTimeCell.TimeSeparator != null && dateTimeCell.TimeSeparator.Length > 0 && !dateTimeCell.TimeSeparator.Equals(current.TimeSeparator))
                        {
                            string separator = "\\" + dateTimeCell.TimeSeparator;
                            timePattern = timePattern.Replace(current.TimeSeparator, separator);
                        }
                        format += timePattern;
                        format = format.Replace("'", "\"");
                        break;
                    }
                case DateTimeFormat.TimeOnly:
                    // Time-only formats get the separator override but no quote conversion and no
                    // lowercasing.
                    format = current.ShortTimePattern.Replace("tt", "AM/PM");
                    if (dateTimeCell.TimeSeparator != null && dateTimeCell.TimeSeparator.Length > 0 && !dateTimeCell.TimeSeparator.Equals(current.TimeSeparator))
                    {
                        string separator = "\\" + dateTimeCell.TimeSeparator;
                        format = format.Replace(current.TimeSeparator, separator);
                    }
                    break;
                case DateTimeFormat.UserDefined:
                    // The user-defined format is used with its case unchanged. A null or empty
                    // value stays as it is, and the method then returns it with id -1.
                    format = dateTimeCell.UserDefinedFormat;
                    if (format != null && format.Length > 0)
                    {
                        if (dateTimeCell.DateSeparator != null && dateTimeCell.DateSeparator.Length > 0 && !dateTimeCell.DateSeparator.Equals(current.DateSeparator))
                        {
                            string separator = "\\" + dateTimeCell.DateSeparator;
                            format = format.Replace(current.DateSeparator, separator);
                        }
                        if (dateTimeCell.TimeSeparator != null && dateTimeCell.TimeSeparator.Length > 0 && !dateTimeCell.TimeSeparator.Equals(current.TimeSeparator))
                        {
                            string separator = "\\" + dateTimeCell.TimeSeparator;
                            format = format.Replace(current.TimeSeparator, separator);
                        }
                        if (format != null && format.Length > 0)
                        {
                            format = format.Replace("tt", "AM/PM");
                        }
                        // g Before y In some cultures, such as ja-JP, there is an extra step required
                        //
                        // Japanese cultures uses era format to format dates - in particular, era uses a 1 letter format.
                        // In order to use the era, look at the number of "g" and if its only a 1, 
                        // then convert the "ggyy" to "ggge". When converting the "ggyy" to "ggge",
                        // Apend to the format "[$-411]" which indicates the Japanese era format.
                        // So, for example "ggyy/mm/dd" is changed to "[$-411]ggge/mm/dd." 
                        if (format.IndexOf("gg yy") != -1)
                        {
                            // The spaced form is tested first. Because of the else-if only one
                            // rewrite and one "[$-411]" prefix is applied, even if both spellings
                            // occur.
                            format = format.Replace("gg yy", "ggge");
                            format = "[$-411]" + format;
                        }
                        else if (format.IndexOf("ggyy") != -1)
                        {
                            format = format.Replace("ggyy", "ggge");
                            format = "[$-411]" + format;
                        }
                    }
                    break;
            }

            // The id lookup is an exact string match, so only patterns identical to an entry
            // qualify. Example: an en-US short date with no separator override lowers to
            // "m/d/yyyy" and gives 14.
            if (format != null && format.Length > 0)
            {
                builtInId = GetBuiltInFormatId(format);
            }
        }
        if (builtInId == -1 || useBuiltIn == false)
        {
            return format;
        }

        return null;
    }

    /// <summary>
    /// Returns the Excel built-in date or time format id for an exact, case-sensitive match against
    /// the normalised forms produced above: lowercase tokens, with "AM/PM" in upper case. Anything
    /// else gives -1. 46 matches ElapsedTimeFormatId.
    /// </summary>
    internal short GetBuiltInFormatId(string format)
    {
        if (format.Equals("m/d/yyyy"))
        {
            return 14;
        }
        if (format.Equals("d-mmm-yyyy"))
        {
            return 15;
        }
        if (format.Equals("d-mmm"))
        {
            return 16;
        }
        if (format.Equals("mmm-yyyy"))
        {
            return 17;
        }
        if (format.Equals("h:mm AM/PM"))
        {
            return 18;
        }
        if (format.Equals("h:mm:ss AM/PM"))
        {
            return 19;
        }
        if (format.Equals("h:mm"))
        {
            return 20;
        }
        if (format.Equals("h:mm:ss"))
        {
            return 21;
        }
        if (format.Equals("m/d/yyyy h:mm"))
        {
            return 22;
        }
        if (format.Equals("mm:ss"))
        {
            return 45;
        }
        if (format.Equals("[h]:mm:ss"))
        {
            return 46;
        }
        if (format.Equals("mm:ss.0"))
        {
            return 47;
        }
        return -1;
    }
    #endregion

    #region Numeric and Percentage
    /// <summary>
    /// A shorthand for BuildNumberFormat with no fixed-point check and the regional leading zero.
    /// Currency and number decimals are all "0", while percent decimals after the first are "#".
    /// Example: PercentDecimalDigits 2 gives "0.0#" before the % sign is placed.
    /// </summary>
    internal string BuildSimpleNumberFormat(System.Globalization.NumberFormatInfo numberFormat, FormatKind kind, bool negativeRed, ref short builtInId, bool allowBuiltInId)
    {
        return BuildNumberFormat(numberFormat, kind, negativeRed, false, false, LeadingZero.UseRegional, ref builtInId, allowBuiltInId);
    }
    /// <summary>
    /// Builds the positive and negative sections for the given kind from numberFormat, which falls
    /// back to the current info when null. The built-in lookup is attempted only when builtInId is
    /// -1 on entry, allowBuiltInId is set, red is off, the negative sign matches the current
    /// culture's, and the leading zero is not No. Once an id is chosen, no string is built and the
    /// method returns null.
    /// </summary>
    internal string BuildNumberFormat(NumberFormatInfo numberFormat, FormatKind kind, bool negativeRed, bool checkFixedPoint, bool fixedPoint, LeadingZero leadingZero, ref short builtInId, bool allowBuiltInId)
    {
        string result = null;
        if (numberFormat == null)
        {
            numberFormat = NumberFormatInfo.CurrentInfo;
        }
        //PU457007 Excel Spread and Grid - Incorrect format codes exported to Excel
        if (allowBuiltInId && builtInId == -1 && !negativeRed && (numberFormat.NegativeSign == CultureInfo.CurrentCulture.NumberFormat.NegativeSign) && (leadingZero != LeadingZero.No))
        {
            // A current culture with ISO language "ko" never takes a built-in id, so a format
            // string is always built.
            builtInId = CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "ko" ? (short)-1 : GetNumberBuiltInFormatId(numberFormat, kind);
        }
        if (builtInId == -1)
        {
            StringBuilder builder = new StringBuilder();
            string positive = null;
            string negative = null;
            switch (kind)
            {
                case FormatKind.Currency:
                    {
                        string symbol = numberFormat.CurrencySymbol;

                        //Start of Fix for PU390524(Italian Currency symbols in spreadsheet export)
                        if (numberFormat.CurrencyGroupSizes.Length != 0 && numberFormat.CurrencyGroupSizes[0] > 0 && !string.IsNullOrEmpty(numberFormat.CurrencyGroupSeparator))
                        {
                            builder.Append("#,##");
                        }

                        // LeadingZero.No puts a "#" in the units place, so zero integer parts are
                        // not shown; otherwise "0" is used.
                        if (leadingZero == LeadingZero.No)
                        {
                            builder.Append("#");
                        }
                        else
                        {
                            builder.Append("0");
                        }

                        // Decimal places are built as the first digit followed by the rest.
                        // Example with CurrencyDecimalDigits 2: fixed point gives ".00", not fixed
                        // gives ".##", and no check gives ".00". Zero digits adds no decimal
                        // point.
                        if (numberFormat.CurrencyDecimalDigits > 0)
                        {
                            if (checkFixedPoint)
                            {
                                if (fixedPoint)
                                {
                                    builder.Append(".0");
                                }
                                else
                                {
                                    builder.Append(".#");
                                }
                            }
                            else
                            {
                                builder.Append(".0");
                            }

                            for (int index = 1; index < numberFormat.CurrencyDecimalDigits; index++)
                            {
                                if (checkFixedPoint)
                                {
                                    if (fixedPoint)
                                    {
                                        builder.Append("0");
                                    }
                                    else
                                    {
                                        builder.Append("#");
                                    }
                                }
                                else
                                {
                                    builder.Append("0");
                                }
                            }
                        }
                        // The currency sign is inserted as it is; unlike the Number branch, it is
                        // never quoted.
                        string negativeSign = numberFormat.NegativeSign;
                        if (symbol != null && symbol.Length > 0)
                        {
                            // The .NET CurrencyPositivePattern placements 0 to 3 are "$n", "n$",
                            // "$ n" and "n $", with the symbol double-quoted so Excel shows it
                            // literally. Example: "$", pattern 0 and "#,##0.00" give
                            // "\"$\"#,##0.00". Any other value leaves positive null.
                            int positivePattern = numberFormat.CurrencyPositivePattern;
                            switch (positivePattern)
                            {
                                case 0:
                                    {
                                        positive = "\"" + symbol + "\"" + builder.ToString();
                                        break;
                                    }

                                case 1:
                                    {
                                        positive = builder.ToString() + "\"" + symbol + "\"";
                                        break;
                                    }

                                case 2:
                                    {
                                        positive = "\"" + symbol + "\" " + builder.ToString();
                                        break;
                                    }

                                case 3:
                                    {
                                        positive = builder.ToString() + " \"" + symbol + "\"";
                                        break;
                                    }

                            }
                            // CurrencyNegativePattern 0 to 15 places the parentheses, sign and
                            // symbol around the same digit mask. Example: pattern 1 gives
                            // "-\"$\"#,##0.00". A value outside 0 to 15 leaves negative null.
                            int negativePattern = numberFormat.CurrencyNegativePattern;
                            switch (negativePattern)
                            {
                                case 0:
                                    {
                                        negative = "(\"" + symbol + "\"" + builder.ToString() + ")";
                                        break;
                                    }

                                case 1:
                                    {
                                        negative = negativeSign + "\"" + symbol + "\"" + builder.ToString();
                                        break;
                                    }

                                case 2:
                                    {
                                        negative = "\"" + symbol + "\"" + negativeSign + builder.ToString();
                                        break;
                                    }

                                case 3:
                                    {
                                        negative = "\"" + symbol + "\"" + builder.ToString() + negativeSign;
                                        break;
                                    }

                                case 4:
                                    {
                                        negative = "(" + builder.ToString() + "\"" + symbol + "\")";
                                        break;
                                    }

                                case 5:
                                    {
                                        negative = negativeSign + builder.ToString() + "\"" + symbol + "\"";
                                        break;
                                    }

                                case 6:
                                    {
                                        negative = builder.ToString() + negativeSign + "\"" + symbol + "\"";
                                        break;
                                    }

                                case 7:
                                    {
                                        negative = builder.ToString() + "\"" + symbol + "\"-";
                                        break;
                                    }

                                case 8:
                                    {
                                        negative = negativeSign + builder.ToString() + " \"" + symbol + "\"";
                                        break;
                                    }

                                case 9:
                                    {
                                        negative = negativeSign + "\"" + symbol + "\" " + builder.ToString();
                                        break;
                                    }

                                case 10:
                                    {
                                        negative = builder.ToString() + " \"" + symbol + "\"" + negativeSign;
                                        break;
                                    }

                                case 11:
                                    {
                                        negative = "\"" + symbol + "\" " + builder.ToString() + negativeSign;
                                        break;
                                    }

                                case 12:
                                    {
                                        negative = "\"" + symbol + "\" " + negativeSign + builder.ToString();
                                        break;
                                    }

                                case 13:
                                    {
                                        negative = builder.ToString() + negativeSign + " \"" + symbol + "\"";
                                        break;
                                    }

                                case 14:
                                    {
                                        negative = "(\"" + symbol + "\" " + builder.ToString() + ")";
                                        break;
                                    }

                                case 15:
                                    {
                                        negative = "(" + builder.ToString() + " \"" + symbol + "\")";
                                        break;
                                    }

                            }
                        }
                        else
                        {
                            // With no symbol, the digits alone form the positive section, and each
                            // negative pattern reduces to where the sign or parentheses go around
                            // the builder. The negative section is then read from the builder
                            // after the switch.
                            positive = builder.ToString();
                            int pattern = numberFormat.CurrencyNegativePattern;
                            switch (pattern)
                            {
                                case 0:
                                    {
                                        builder.Insert(0, "(");
                                        builder.Append(")");
                                        break;
                                    }

                                case 1:
                                    {
                                        builder.Insert(0, negativeSign);
                                        break;
                                    }

                                case 2:
                                    {
                                        builder.Insert(0, negativeSign);
                                        break;
                                    }

                                case 3:
                                    {
                                        builder.Append(negativeSign);
                                        negative = builder.ToString() + negativeSign;
                                        break;
                                    }

                                case 4:
                                    {
                                        builder.Insert(0, "(");
                                        builder.Append(")");
                                        break;
                                    }

                                case 5:
                                    {
                                        builder.Insert(0, negativeSign);
                                        break;
                                    }

                                case 6:
                                    {
                                        builder.Append(negativeSign);
                                        break;
                                    }

                                case 7:
                                    {
                                        builder.Append(negativeSign);
                                        break;
                                    }

                                case 8:
                                    {
                                        builder.Insert(0, negativeSign);
                                        break;
                                    }

                                case 9:
                                    {
                                        builder.Insert(0, negativeSign + " ");
                                        break;
                                    }

                                case 10:
                                    {
                                        builder.Append(" " + negativeSign);
                                        break;
                                    }

                                case 11:
                                    {
                                        builder.Append(negativeSign);
                                        break;
                                    }

                                case 12:
                                    {
                                        builder.Insert(0, negativeSign);
                                        break;
                                    }

                                case 13:
                                    {
                                        builder.Append(negativeSign);
                                        break;
                                    }

                                case 14:
                                    {
                                        builder.Insert(0, "(");
                                        builder.Append(")");
                                        break;
                                    }

                                case 15:
                                    {
                                        builder.Insert(0, "(");
                                        builder.Append(")");
                                        break;
                                    }

                            }

                            negative = builder.ToString();
                        }

                        break;
                        //End of Fix for PU390524
                    }
                // Scientific shares the Number path but gets no decimals, and gets "###" as a
                // prefix when grouping is off. Number with grouping off gets no prefix. Neither
                // adds an exponent here.
                case FormatKind.Scientific:
                case FormatKind.Number:
                    {
                        if (numberFormat.NumberGroupSizes.Length != 0 && numberFormat.NumberGroupSizes[0] > 0 && !string.IsNullOrEmpty(numberFormat.NumberGroupSeparator))
                        {
                            builder.Append("#,##");
                        }
                        else if (kind != FormatKind.Number)
                        {
                            builder.Append("###");
                        }

                        if (leadingZero == LeadingZero.No)
                        {
                            builder.Append("#");
                        }
                        else
                        {
                            builder.Append("0");
                        }
                        if (kind != FormatKind.Scientific && numberFormat.NumberDecimalDigits > 0)
                        {
                            if (checkFixedPoint)
                            {
                                if (fixedPoint)
                                {
                                    builder.Append(".0");
                                }
                                else
                                {
                                    builder.Append(".#");
                                }
                            }
                            else
                            {
                                builder.Append(".0");
                            }

                            for (int index = 1; index < numberFormat.NumberDecimalDigits; index++)
                            {
                                if (checkFixedPoint)
                                {
                                    if (fixedPoint)
                                    {
                                        builder.Append("0");
                                    }
                                    else
                                    {
                                        builder.Append("#");
                                    }
                                }
                                else
                                {
                                    builder.Append("0");
                                }
                            }
                        }
                        positive = builder.ToString();

                        // The sign is quoted when it is longer than one character, for example
                        // "--" becomes "\"--\"".
                        string sign = numberFormat.NegativeSign;
                        if (!string.IsNullOrEmpty(sign))
                        {
                            if (sign.Contains("@") || sign.Length > 1)//@ in signature confuses the excel binary format, covert it into " "
                                sign = "\"" + sign + "\"";
                        }

                        // NumberNegativePattern 0 to 4 are "(n)", "-n", "- n", "n-" and "n -". Any
                        // other value leaves the builder unchanged, so the negative section equals
                        // the positive one.
                        int pattern = numberFormat.NumberNegativePattern;
                        switch (pattern)
                        {
                            case 0:
                                {
                                    builder.Insert(0, "(");
                                    builder.Append(")");
                                    break;
                                }

                            case 1:
                                {
                                    builder.Insert(0, sign);
                                    break;
                                }

                            case 2:
                                {
                                    builder.Insert(0, sign + " ");
                                    break;
                                }

                            case 3:
                                {
                                    builder.Append(sign);
                                    break;
                                }

                            case 4:
                                {
                                    builder.Append(" " + sign);
                                    break;
                                }

                        }
                        negative = builder.ToString();
                        break;
                    }
                case FormatKind.Percent:
                    {
                        // Percent builds its mask in a string rather than the shared builder, so
                        // that the positive and negative copies can receive the % sign in
                        // different places.
                        positive = string.Empty;
                        if (numberFormat.PercentGroupSizes.Length != 0 && numberFormat.PercentGroupSizes[0] > 0 && !string.IsNullOrEmpty(numberFormat.PercentGroupSeparator))
                        {
                            positive += "#,##";
                        }
                        if (leadingZero == LeadingZero.No)
                        {
                            positive += "#";
                        }
                        else
                        {
                            positive += "0";
                        }
                        if (numberFormat.PercentDecimalDigits > 0)
                        {
                            if (checkFixedPoint)
                            {
                                if (!fixedPoint)
                                {
                                    positive += ".#";
                                }
                                else
                                {
                                    positive += ".0";
                                }
                            }
                            else
                            {
                                positive += ".0";
                            }

                            for (int index = 1; index < numberFormat.PercentDecimalDigits; index++)
                            {
                                if (checkFixedPoint)
                                {
                                    if (fixedPoint)
                                    {
                                        positive += "0";
                                    }
                                    else
                                    {
                                        positive += "#";
                                    }
                                }
                                else
                                {
                                    positive += "#";
                                }
                            }
                        }
                        // The mask is copied before the % is placed, so the negative section
                        // starts from the bare digits.
                        negative = string.Copy(positive);
                        int positivePattern = numberFormat.PercentPositivePattern;
                        // PercentPositivePattern 0 to 2 give "n %", "n%" and "%n". Any other value
                        // leaves the positive section without a % sign.
                        switch (positivePattern)
                        {
                            case 0:
                                {
                                    positive += " %";
                                    break;
                                }

                            case 1:
                                {
                                    positive += "%";
                                    break;
                                }

                            case 2:
                                {
                                    positive = "%" + positive;
                                    break;
                                }

                        }
                        string sign = numberFormat.NegativeSign;
                        int negativePattern = numberFormat.PercentNegativePattern;
                        // PercentNegativePattern 0 to 2 give "-n %", "-n%" and "-%n", with the
                        // sign unquoted. Other values leave the bare digits.
                        switch (negativePattern)
                        {
                            case 0:
                                {
                                    negative = sign + negative + " %";
                                    break;
                                }

                            case 1:
                                {
                                    negative = sign + negative + "%";
                                    break;
                                }

                            case 2:
                                {
                                    negative = sign + "%" + negative;
                                    break;
                                }

                        }
                        break;
                    }

            }
            // Joins the sections into "positive;negative", putting [Red] before the negative
            // section when red is set. Only FormatKind.None2 leaves both sections null, and then
            // result stays null.
            if (positive != null || negative != null)
            {
                if (kind == FormatKind.Number)
                {
                    // Under the parenthesis pattern, the positive section gets "_)" so that it
                    // lines up with the ")" of the negatives. Example: two decimals with grouping
                    // give "#,##0.00_);(#,##0.00)".
                    result = positive + (numberFormat.NumberNegativePattern == 0 ? "_)" : string.Empty);
                    // Under the "-n" pattern, a negative section that starts with a plain "-" is
                    // left out unless red is on, and Excel's own minus covers negatives. Example:
                    // "#,##0.00" alone. A quoted sign such as "\"--\"" does not start with "-", so
                    // its section is kept.
                    if (negative != null && (negativeRed || (numberFormat.NumberNegativePattern != 1 || (numberFormat.NumberNegativePattern == 1 && !negative.StartsWith("-"))))) // RallyDE4841 - add format handler for -**.**
                    {
                        result = result + (negativeRed ? ";[Red]" : ";") + negative;
                    }
                }
                else
                {
                    result = positive + (negativeRed ? ";[Red]" : ";") + negative;
                }
            }

        }
        return result;
    }


    /// <summary>
    /// Builds an Excel format for a Currency, Number or Percent cell type. The cell's overrides are
    /// applied to a clone of the current NumberFormatInfo, so the culture's shared instance is
    /// never changed, and then BuildNumberFormat is called with the fixed-point check on. builtInId
    /// is reset to -1 only when LeadingZero is not No; otherwise the caller's value passes through
    /// unchanged. Any other cell type keeps None2, gets no id and returns null.
    /// </summary>
    internal string GetCellFormat(ICellType cellType, ref short builtInId, bool allowBuiltInId)
    {
        NumberFormatInfo formatInfo = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
        FormatKind format = FormatKind.None2;
        bool fixedPoint = false;
        bool negativeRed = false;
        LeadingZero leadingZero = LeadingZero.UseRegional;
        if (cellType is CurrencyCellType)
        {
            CurrencyCellType currencyCellType = (CurrencyCellType)cellType;
            format = FormatKind.Currency;
            if (currencyCellType.LeadingZero != LeadingZero.No)
            {
                builtInId = -1;
            }
            // A negative DecimalPlaces keeps the culture's digit count.
            if (currencyCellType.DecimalPlaces >= 0)
            {
                formatInfo.CurrencyDecimalDigits = currencyCellType.DecimalPlaces;
            }
            if (currencyCellType.DecimalSeparator != null && currencyCellType.DecimalSeparator.Length > 0)
            {
                formatInfo.CurrencyDecimalSeparator = currencyCellType.DecimalSeparator;
            }
            if (currencyCellType.ShowSeparator)
            {
                if (currencyCellType.Separator != null && currencyCellType.Separator.Length > 0)
                {
                    formatInfo.CurrencyGroupSeparator = currencyCellType.Separator;
                }
                else
                {
                    formatInfo.CurrencyGroupSeparator = CultureInfo.CurrentCulture.NumberFormat.CurrencyGroupSeparator;
                }
            }
            else
            {
                // A single group size of 0 turns off the "#,##" prefix, and makes
                // GetNumberBuiltInFormatId choose the ungrouped ids.
                formatInfo.CurrencyGroupSizes = new int[1];
            }
            if (currencyCellType.NegativeFormat != CurrencyNegativeFormat.UseRegional)
            {
                // The enum's numeric value is used directly as the .NET pattern number.
                formatInfo.CurrencyNegativePattern = (int)currencyCellType.NegativeFormat;
            }
            if (currencyCellType.PositiveFormat != CurrencyPositiveFormat.UseRegional)
            {
                formatInfo.CurrencyPositivePattern = (int)currencyCellType.PositiveFormat;
            }
            if (currencyCellType.ShowCurrencySymbol)
            {
                if (currencyCellType.CurrencySymbol != null && currencyCellType.CurrencySymbol.Length > 0)
                {
                    formatInfo.CurrencySymbol = currencyCellType.CurrencySymbol;
                }
                else
                {
                    formatInfo.CurrencySymbol = CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
                }
            }
            else
            {
                // An empty symbol sends BuildNumberFormat down its no-symbol branch, so only the
                // sign or parentheses are placed.
                formatInfo.CurrencySymbol = "";
            }
            negativeRed = currencyCellType.NegativeRed;
            fixedPoint = currencyCellType.FixedPoint;
            leadingZero = currencyCellType.LeadingZero;
        }
        else if (cellType is NumberCellType)
        {
            NumberCellType numberCellType = (NumberCellType)cellType;
            format = FormatKind.Number;
            if (numberCellType.LeadingZero != LeadingZero.No)
            {
                builtInId = -1;
            }
            if (numberCellType.DecimalPlaces >= 0)
            {
                formatInfo.NumberDecimalDigits = numberCellType.DecimalPlaces;
            }
            if (numberCellType.DecimalSeparator != null && numberCellType.DecimalSeparator.Length > 0)
            {
                formatInfo.NumberDecimalSeparator = numberCellType.DecimalSeparator;
            }
            if (numberCellType.ShowSeparator)
            {
                if (numberCellType.Separator != null && numberCellType.Separator.Length > 0)
                {
                    formatInfo.NumberGroupSeparator = numberCellType.Separator;
                }
                else
                {
                    formatInfo.NumberGroupSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;
                }
            }
            else
            {
                formatInfo.NumberGroupSizes = new int[1];
            }
            if (numberCellType.NegativeFormat != NegativeFormat.UseRegional)
            {
                formatInfo.NumberNegativePattern = (int)numberCellType.NegativeFormat;
            }
            negativeRed = numberCellType.NegativeRed;
            fixedPoint = numberCellType.FixedPoint;
            leadingZero = numberCellType.LeadingZero;
        }
        else if (cellType is PercentCellType)
        {
            PercentCellType percentCellType = (PercentCellType)cellType;
            format = FormatKind.Percent;
            if (percentCellType.LeadingZero != LeadingZero.No)
            {
                builtInId = -1;
            }
            if (percentCellType.DecimalPlaces >= 0)
            {
                formatInfo.PercentDecimalDigits = percentCellType.DecimalPlaces;
            }
            if (percentCellType.DecimalSeparator != null && percentCellType.DecimalSeparator.Length > 0)
            {
                formatInfo.PercentDecimalSeparator = percentCellType.DecimalSeparator;
            }
            if (percentCellType.ShowSeparator)
            {
                if (percentCellType.Separator != null && percentCellType.Separator.Length > 0)
                {
                    formatInfo.PercentGroupSeparator = percentCellType.Separator;
                }
                else
                {
                    formatInfo.PercentGroupSeparator = CultureInfo.CurrentCulture.NumberFormat.PercentGroupSeparator;
                }
            }
            else
            {
                formatInfo.PercentGroupSizes = new int[1];
            }
            if (percentCellType.NegativeFormat != PercentNegativeFormat.UseRegional)
            {
                formatInfo.PercentNegativePattern = (int)percentCellType.NegativeFormat;
            }
            if (percentCellType.PositiveFormat != PercentPositiveFormat.UseRegional)
            {
                formatInfo.PercentPositivePattern = (int)percentCellType.PositiveFormat;
            }
            negativeRed = percentCellType.NegativeRed;
            fixedPoint = percentCellType.FixedPoint;
            leadingZero = percentCellType.LeadingZero;
        }
        // checkFixedPoint is true here, so the cell's FixedPoint decides between "0" and "#"
        // decimals.
        return BuildNumberFormat(formatInfo, format, negativeRed, true, fixedPoint, leadingZero, ref builtInId, allowBuiltInId);
    }

    /// <summary>
    /// Returns an Excel built-in number-format id for common layouts, or -1. Number with the "(n)"
    /// pattern and grouping gives 37 or 39. Number with the "-n" pattern gives 3 or 4 when grouped
    /// and 1 or 2 when not. Percent without grouping gives 9 or 10. In each pair the first id is
    /// for 0 decimals and the second for 2; other digit counts fall through to -1. A non-null
    /// currency info always gives -1.
    /// </summary>
    internal short GetNumberBuiltInFormatId(NumberFormatInfo numberFormat, FormatKind kind)
    {
        switch (kind)
        {
            case FormatKind.Currency:
                if (numberFormat == null)
                {
                    return 0x007; //7
                }
                break;
            case FormatKind.Number:
                if (numberFormat == null)
                {
                    return 0x000;
                }
                else
                {
                    // Example: NumberNegativePattern 1, group sizes {3}, separator "," and 2
                    // decimals give 4.
                    if ((numberFormat.NumberNegativePattern == 0) && numberFormat.NumberGroupSizes[0] > 0)
                    {
                        if (numberFormat.NumberDecimalDigits == 0)
                        {
                            return 0x025; //37;
                        }
                        if (numberFormat.NumberDecimalDigits == 0x2) //2:
                        {
                            return 0x027; //39;
                        }
                    }
                    else if (numberFormat.NumberNegativePattern == 1)
                    {
                        if (numberFormat.NumberGroupSizes.Length != 0 && numberFormat.NumberGroupSizes[0] > 0 && !string.IsNullOrEmpty(numberFormat.NumberGroupSeparator))
                        {
                            if (numberFormat.NumberDecimalDigits == 0)
                            {
                                return 0x003;
                            }
                            if (numberFormat.NumberDecimalDigits == 0x2) //2:
                            {
                                return 0x004;
                            }
                        }
                        else
                        {
                            if (numberFormat.NumberDecimalDigits == 0)
                            {
                                return 0x001;
                            }
                            if (numberFormat.NumberDecimalDigits == 0x2) //2:
                            {
                                return 0x002;
                            }
                        }
                    }
                }
                break;
            case FormatKind.Percent:
                if (numberFormat.PercentGroupSizes.Length == 0 || numberFormat.PercentGroupSizes[0] == 0 || string.IsNullOrEmpty(numberFormat.PercentGroupSeparator))
                {
                    if (numberFormat.PercentDecimalDigits == 0)
                    {
                        return 0x009; //9;
                    }
                    if (numberFormat.PercentDecimalDigits == 0x2) //2:
                    {
                        return 0x00A; //10;
                    }
                }
                break;
        }
        return -1;
    }
    #endregion


    /// <summary>
    /// Mapping the category property value of Currency, number, percentage cell type
    /// Currency = FormatKind.Currency, Number = FormatKind.Number, Percentage = FormatKind.Percent
    /// </summary>
    internal enum FormatKind
    {
        /// <summary>
        /// Used for cell types without a numeric category. BuildNumberFormat has no case for it, so
        /// it produces null.
        /// </summary>
        None2,

        /// <summary>
        /// Shares the Number branch of BuildNumberFormat, but no decimal places are added for it.
        /// </summary>
        Scientific,

        Number,

        Currency,

        Percent
    }


}
