/*
 * Turns spreadsheet number-format codes and built-in format IDs into .NET-style format strings and
 * GeneralFormatter instances, and maps format strings back to built-in IDs. BuildFormatter is the
 * main entry: ResolveFormat uses the built-in table in GetBuiltInFormat when an ID from 0 to 73
 * comes with no explicit code, and otherwise scans the code with ConvertFormat. Date and time
 * results are passed to an ExcelFormatConverter, which supplies the final pattern and
 * DateTimeFormatInfo. Several strings depend on a locale mode computed once from the current
 * culture's LCID and cached in a static field. Two lazily built character tables assign each
 * character a position, and the switch statements depend on those positions.
 */
using System;

using System.Collections.Generic;

using System.Text;

using System.Globalization;

using FarPoint.Win;

using FarPoint.Win.Spread ;

using FarPoint.Excel;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.Design;

/// <summary>
/// Holds no per-instance state. Its only state is three static caches (the locale mode and two
/// character tables), which are filled on first use and never reset.
/// </summary>
internal class NumberFormatHelper
{
    /// <summary>
    /// Passes the ID to SpreadExcelBridge.StyleFactory.CreateStyle with a null second argument and
    /// false, and returns that style unchanged.
    /// </summary>
    internal static StyleInfo GetStyleInfo(int formatId)
    {
        return SpreadExcelBridge.StyleFactory.CreateStyle(formatId, null, false);
    }

    /// <summary>
    /// Returns the resolved format string and creates fmt to match it. fmt stays null when the
    /// string is null or empty and no date/time path applies. autoFormat is filled from
    /// ResolveFormat's isRed output, not from anything computed here.
    /// </summary>
    internal static string BuildFormatter(int formatId, string format, out ILabelFormatter fmt, out bool autoFormat, bool isWorkSheetVersion, ExcelWarningList warnings)
    {
        bool downSign = false;
        System.Globalization.DateTimeFormatInfo dt = null;
        System.Globalization.NumberFormatInfo ni = null;
        fmt = null;
        bool isNotValid = false;
        autoFormat = false;

        // ResolveFormat's isDateTime output lands in downSign and its isRed output lands in
        // autoFormat. For example, built-in ID 6 yields "$#,##0;($#,##0)" with autoFormat true
        // outside the State1 locale mode.
        string summaryFormat = NumberFormatHelper.ResolveFormat(formatId, format, out ni, out dt, out downSign, out autoFormat, out isNotValid, warnings);
        // In worksheet mode an empty result that the converter did not flag as invalid falls back
        // to the current culture's short date pattern. That pattern is treated as a date. For
        // example, ID 0 with no code resolves to null and then becomes the short date pattern.
        if (isWorkSheetVersion && !isNotValid && string.IsNullOrEmpty(summaryFormat))
        {
            downSign = true;
            summaryFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
        }
        // A date/time flag or a non-null DateTimeFormatInfo selects the constructor form whose
        // second argument is true. The converter's DateTimeFormatInfo is attached only when one
        // was returned.
        if (downSign || dt != null)
        {
            fmt = new FarPoint.Win.Spread.Model.GeneralFormatter(summaryFormat, true, true);
            if (dt != null)
            {
                fmt = new FarPoint.Win.Spread.Model.GeneralFormatter(summaryFormat, true, true);
                ((FarPoint.Win.Spread.Model.GeneralFormatter)fmt).DateTimeFormat = dt;
            }
        }
        else if (!string.IsNullOrEmpty(summaryFormat))
        {
            // For number formats the second constructor argument is false. The converter's
            // NumberFormatInfo is used when ResolveFormat produced one, and otherwise the current
            // culture's number format is used.
            fmt = new FarPoint.Win.Spread.Model.GeneralFormatter(summaryFormat, false, true);
            if (ni != null)
            {
                ((FarPoint.Win.Spread.Model.GeneralFormatter)fmt).NumberFormat = ni;
            }
            else
            {
                ((FarPoint.Win.Spread.Model.GeneralFormatter)fmt).NumberFormat = System.Globalization.CultureInfo.CurrentCulture.NumberFormat;
            }
        }
        // The string is returned even when fmt was left null, so callers must check both values.
        return summaryFormat;
    }

    /// <summary>
    /// Chooses between the built-in table and the code scanner, then refines date/time results
    /// through the converter. isNotValid can become true only through converter.m_l, so the
    /// built-in path always reports false.
    /// </summary>
    private static string ResolveFormat(int formatId, string format, out System.Globalization.NumberFormatInfo numberFormat, out System.Globalization.DateTimeFormatInfo dateTimeFormat, out bool isDateTime, out bool isRed, out bool isNotValid, ExcelWarningList warnings)
    {
        string formatString = null;
        numberFormat = null;
        dateTimeFormat = null;
        FormatType formatType;
        // Created on every call, even when neither converter member is reached. It is given no
        // writer and the caller's warning list.
        ExcelFormatConverter converter = new ExcelFormatConverter((IFormattedValueWriter)null, warnings);

        isNotValid = false;
        isRed = false;

        // The table is used only for IDs 0 to 73 with no explicit code. A non-empty code always
        // wins, even when a valid ID is also given.
        if ((formatId >= 0) && (formatId < 74) && string.IsNullOrEmpty(format))
        {
            // GetBuiltInFormat's two flags arrive here as isDateTime and isRed. For date/time IDs
            // the returned string is null, so the converter supplies it.
            formatString = NumberFormatHelper.GetBuiltInFormat(formatId, out isDateTime, out isRed);
            if (isDateTime)
            {
                // The ID is narrowed to short and handed to converter.m_i, whose outputs replace
                // formatString and dateTimeFormat.
                converter.m_i(null, null, (short)formatId, out formatString, out dateTimeFormat);
                // If the converter returns no string, the ID is treated as non-date and any
                // DateTimeFormatInfo it returned is dropped. That lets BuildFormatter take the
                // plain or worksheet path instead.
                if (string.IsNullOrEmpty(formatString))
                {
                    isDateTime = false;
                    dateTimeFormat = null;
                }
                else
                    isDateTime = true;
            }
        }
        else
        {
            // ConvertFormat returns null for any code it classifies as date/time. In that case the
            // string comes only from converter.m_l below.
            formatString = NumberFormatHelper.ConvertFormat(format, out isDateTime, out isRed);
            if (isDateTime)
            {
                // The original code, not the scanner's output, is passed to converter.m_l. Its
                // outputs overwrite every result of this method, including isRed and isDateTime.
                converter.m_l(format, out numberFormat, out dateTimeFormat, out formatString, out isRed, out isDateTime, out formatType, out isNotValid);
            }
            else if (!string.IsNullOrEmpty(formatString) &&
                (formatString.EndsWith(";", true, System.Globalization.CultureInfo.InvariantCulture)))
            {
                // Removes a single trailing separator left by ConvertFormat, which appends the
                // second ';' before it stops scanning. For example, "#,##0;(#,##0);-" scans to
                // "#,##0;(#,##0);" and is returned as "#,##0;(#,##0)".
                formatString = formatString.Remove(formatString.Length - 1, 1);
            }
        }
        return formatString;
    }

    /// <summary>
    /// Maps a built-in ID to a fixed format string. autoVal marks IDs whose string must come from
    /// the converter, and isNotValid marks a handful of IDs; ResolveFormat receives those two flags
    /// as isDateTime and isRed.
    /// </summary>
    private static string GetBuiltInFormat(int formatId, out bool autoVal, out bool isNotValid)
    {
        string returnFormat = null;
        System.Globalization.NumberFormatInfo culInfo = (System.Globalization.NumberFormatInfo)System.Globalization.NumberFormatInfo.CurrentInfo.Clone();
        System.Globalization.DateTimeFormatInfo dtInfo = (System.Globalization.DateTimeFormatInfo)System.Globalization.DateTimeFormatInfo.CurrentInfo.Clone();
        StateMode localeType = GetLocaleMode();

        autoVal = false;
        isNotValid = false;
        // ID 0 and every unlisted ID (27 to 29, 34 to 36, 49 to 54, and 59 and above) return null
        // with both flags false.
        switch (formatId)
        {
            case 1:
                culInfo.NumberDecimalDigits = 0;
                returnFormat = "0";
                break;
            case 2:
                culInfo.NumberDecimalDigits = 2;
                returnFormat = "0.00";
                break;
            case 3:
                culInfo.NumberDecimalDigits = 0;
                returnFormat = "#,##0";
                break;
            case 4:
                culInfo.NumberDecimalDigits = 2;
                returnFormat = "#,##0.00";
                break;
            case 5:
                culInfo.CurrencyDecimalDigits = 0;
                // Where the locale mode is State1, a different literal is returned; every other
                // mode shares the dollar-sign version.
                if (localeType == StateMode.State1)
                {
                    returnFormat = "\\\\#,##0;\\\\-#,##0";
                }
                else
                {
                    returnFormat = "$#,##0;($#,##0)";
                }
                break;
            case 6:
                culInfo.CurrencyDecimalDigits = 0;
                if (localeType == StateMode.State1)
                {
                    returnFormat = "\\\\#,##0;\\\\-#,##0";
                }
                else
                {
                    returnFormat = "$#,##0;($#,##0)";
                }
                // IDs 6, 24, 25, 26 and 40 are the only ones that set this flag. Their strings are
                // identical to those of other IDs, so this flag is the only difference.
                isNotValid = true;
                break;
            case 7:
                culInfo.CurrencyDecimalDigits = 0;
                if (localeType == StateMode.State1)
                {
                    returnFormat = "\\\\#,##0.00;\\\\-#,##0.00";
                }
                else
                {
                    returnFormat = "$#,##0.00;($#,##0.00)";
                }
                break;
            case 8:
                culInfo.NumberDecimalDigits = 2;
                if (localeType == StateMode.State1)
                {
                    returnFormat = @"#,##0.00 \\;#,##0.00- \\";
                }
                else
                {
                    returnFormat = "$#,##0.00;($#,##0.00)";
                }
                break;
            case 9:
                culInfo.PercentDecimalDigits = 0;
                returnFormat = "0%";
                break;
            case 10:
                culInfo.PercentDecimalDigits = 2;
                returnFormat = "0.00%";
                break;
            case 11:
                returnFormat = "0.00E+00";
                break;
            case 12:
            case 13:
                returnFormat = "0.#####";
                break;
            // These date and time IDs return no string and set autoVal, which makes ResolveFormat
            // ask the converter for the pattern.
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
            case 20:
            case 21:
            case 22:
            case 30:
            case 31:
            case 32:
            case 33:
            case 45:
            case 46:
            case 47:
            case 55:
            case 56:
            case 57:
            case 58:
                autoVal = true;
                break;
            case 23:
                culInfo.CurrencyDecimalDigits = 0;
                if (localeType == StateMode.State1)
                {
                    culInfo.CurrencySymbol = "$";
                }
                returnFormat = "$#,##0;($#,##0)";
                break;
            case 24:
                culInfo.CurrencyDecimalDigits = 0;
                if (localeType == StateMode.State1)
                {
                    culInfo.CurrencySymbol = "$";
                }
                returnFormat = "$#,##0;($#,##0)";
                isNotValid = true;
                break;
            case 25:
            case 26:
                culInfo.CurrencyDecimalDigits = 2;
                if (localeType == StateMode.State1)
                {
                    culInfo.CurrencySymbol = "$";
                }
                returnFormat = "$#,##0.00;($#,##0.00)";
                isNotValid = true;
                break;
            case 37:
                culInfo.NumberDecimalDigits = 0;
                if (localeType == StateMode.State1)
                {
                    returnFormat = "#,##0";
                }
                else
                {
                    returnFormat = "#,##0;(#,##0)";
                }
                break;
            case 38:
                culInfo.NumberDecimalDigits = 0;
                if (localeType == StateMode.State1)
                {
                    returnFormat = "#,##0";
                }
                else
                {
                    returnFormat = "#,##0;(#,##0)";
                }
                break;
            case 39:
                culInfo.NumberDecimalDigits = 2;
                if (localeType == StateMode.State1)
                {
                    returnFormat = "#,##0.00";
                }
                else
                {
                    returnFormat = "#,##0.00;(#,##0.00)";
                }
                break;
            case 40:
                culInfo.NumberDecimalDigits = 2;
                if (localeType == StateMode.State1)
                {
                    returnFormat = "#,##0.00";
                }
                else
                {
                    returnFormat = "#,##0.00;(#,##0.00)";
                }
                isNotValid = true;
                break;
            case 41:
                culInfo.NumberDecimalDigits = 0;
                if (localeType == StateMode.State1)
                {
                    returnFormat = "#,##0;#,##0-;-";
                }
                else
                {
                    returnFormat = "#,##0;(#,##0);-";
                }
                break;
            case 42:
                culInfo.CurrencyDecimalDigits = 0;
                if (localeType == StateMode.State1)
                {
                    returnFormat = @"\\#,##0 ;\\-#,##0;- \\";
                }
                else
                {
                    returnFormat = "$ #,##0;$ (#,##0);$ -";
                }
                break;
            case 43:
                culInfo.NumberDecimalDigits = 2;
                if (localeType == StateMode.State1)
                {
                    returnFormat = "#,##0.00;#,##0.00-";
                }
                else
                {
                    // The two trailing spaces are part of the value and must stay identical to the
                    // matching entry in GetFormatId for ID 43 to be found again.
                    returnFormat = "#,##0.00;(#,##0.00);-  ";
                }
                break;
            case 44:
                culInfo.CurrencyDecimalDigits = 2;
                if (localeType == StateMode.State1)
                {
                    returnFormat = @"\\#,##0.00;\\-#,##0.00;- \\";
                }
                else
                {
                    returnFormat = "$ #,##0.00;$ (#,##0.00);$ -";
                }
                break;
            case 48:
                returnFormat = "##0.0E+0";
                break;
            case 0:
                break;
        }
        return returnFormat;
    }

    /// <summary>
    /// Classifies the current culture by the low byte of its LCID and caches the result. Later
    /// culture changes are therefore not seen by any method here.
    /// </summary>
    private static StateMode GetLocaleMode()
    {
        // The cached value is null only before the first call.
        if (localeMode == null)
        {
            int lcid = System.Globalization.CultureInfo.CurrentCulture.LCID;
            localeMode = StateMode.State0;
            // For example, LCID 0x0411 masks to 0x11 and gives State1, while 0x0804 masks to 0x04,
            // which is unlisted, and gives State8.
            switch (lcid & 0xff)
            {
                case 0x09:
                    localeMode = StateMode.State0;
                    break;
                case 0x11:
                    localeMode = StateMode.State1;
                    break;
                case 0x12:
                    localeMode = StateMode.State2;
                    break;
                case 0x0D:
                    localeMode = StateMode.State3;
                    break;
                case 0x1E:
                    localeMode = StateMode.State4;
                    break;
                case 0x01:
                    localeMode = StateMode.State6;
                    break;
                default:
                    // The full LCID 0x0404 is the only value that gives State5, because its low
                    // byte 0x04 has no case of its own.
                    localeMode = lcid == 0x0404 ? StateMode.State5 : StateMode.State8;
                    break;
            }
        }
        // Every branch above assigns the field, so Value cannot throw here.
        return localeMode.Value;
    }

    /// <summary>
    /// Reads the text after a '[' up to its ']'. Digits accumulate into value, and '=', '&lt;',
    /// '&gt;' and 'h' are OR-ed into condition. For example, "&lt;=100]" gives Less|Equals with
    /// value 100, and "h]" gives Hour.
    /// </summary>
    private static bool ParseCondition(string text, ref int value, ref ConditionFlags condition)
    {
        // A leading "Red" replaces the flags with Red alone and stops at once; the comparison is
        // case-sensitive.
        if (text.Length >= 3 && text.Substring(0, 3).Equals("Red"))
        {
            condition = ConditionFlags.Red;
            return true;
        }
        for (int index = 0; index < text.Length; index++)
        {
            // Digits may appear anywhere in the bracket, and each one shifts value by a decimal
            // place. For example, "-407]" leaves value 407.
            while (char.IsDigit(text[index]))
            {
                value = value * 10 + (text[index] - '0');
                index++;
            }
            switch (text[index])
            {
                case '=':
                    condition |= ConditionFlags.Equals;
                    break;
                case '<':
                    condition |= ConditionFlags.Less;
                    break;
                case '>':
                    condition |= ConditionFlags.Greater;
                    break;
                case 'h':
                    condition |= ConditionFlags.Hour;
                    break;
                case ']':
                    break;
                default:
                    // Any other character clears all flags gathered so far, so ConvertFormat sees
                    // only the flags that follow the last unknown character.
                    condition = ConditionFlags.None;
                    break;
            }
            // Stops at the first closing bracket, so anything after it is ignored.
            if (text[index] == ']')
            {
                break;
            }
        }
        // The result is always true. Callers use only the flags, and ConvertFormat acts only on an
        // exact Red or Hour value.
        return true;
    }

    /// <summary>
    /// Decides whether a currency symbol is written inside double quotes. Null or empty symbols are
    /// never quoted.
    /// </summary>
    private static bool NeedsQuoting(string symbol)
    {
        if (string.IsNullOrEmpty(symbol))
        {
            return false;
        }
        if (symbol.Length == 1)
        {
            int symbolIndex;
            if (!NumberSymbolTable.TryGetValue(symbol[0], out symbolIndex))
            {
                symbolIndex = -1;
            }
            // Positions 42 to 46 of the symbol table are five single currency characters, which
            // are written bare. Every other non-empty symbol is quoted, including the two currency
            // characters at positions 47 and 48 and any symbol longer than one character.
            if (symbolIndex >= 42 && symbolIndex <= 46)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Source for AlphaSymbolTable, which the '[$' parsing in ConvertFormat uses to measure a run
    /// of uppercase letters.
    /// </summary>
    private const string symbolChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

    /// <summary>
    /// The position of each character is its symbol number in ConvertFormat's switch and in
    /// NeedsQuoting. Inserting, removing or reordering characters changes what every case matches.
    /// Each character appears once, which Add requires.
    /// </summary>
    private const string numberSymbolChars = "02481#.%,:/-+$()\\\"Ee;cdwMmqyHhstAa[]_*@?g ￥¥₩₪฿€£";

    /// <summary>
    /// Both tables are null until their property is first read. After that, each maps a character
    /// to its index in its source string.
    /// </summary>
    private static SortedList<char, int> numberSymbolTable;

    private static SortedList<char, int> alphaSymbolTable;

    /// <summary>
    /// Builds the table on first access. The field is assigned before the loop, so the Add calls
    /// made through this property reach the same instance.
    /// </summary>
    private static SortedList<char, int> NumberSymbolTable
    {
        get
        {
            if (numberSymbolTable == null)
            {
                numberSymbolTable = new SortedList<char, int>();
                for (int i = 0, size = numberSymbolChars.Length; i < size; i++)
                {
                    NumberSymbolTable.Add(numberSymbolChars[i], i);
                }
            }
            return numberSymbolTable;
        }
    }

    /// <summary>
    /// Maps 'A' to 'Z' to 0 to 25. Only key membership is ever checked.
    /// </summary>
    private static SortedList<char, int> AlphaSymbolTable
    {
        get
        {
            if (alphaSymbolTable == null)
            {
                alphaSymbolTable = new SortedList<char, int>();
                for (int i = 0, size = symbolChars.Length; i < size; i++)
                {
                    AlphaSymbolTable.Add(symbolChars[i], i);
                }
            }
            return alphaSymbolTable;
        }
    }

    /// <summary>
    /// Returns the scanner's string without its flags. That string is null for empty input, for
    /// codes classified as date/time and for elapsed-hour codes.
    /// </summary>
    internal static string ParseFormatCode(string format)
    {
        bool isDateTime = false;
        bool isRed;
        return ConvertFormat(format, out isDateTime, out isRed);
    }

    /// <summary>
    /// Scans a format code one character at a time through the symbol table. Number-format
    /// characters are copied into builder, and date/time letters, fraction markers and currency
    /// markers are only counted or flagged. After the scan, a date/time code yields null with
    /// isDateTime set. Otherwise the copied text is returned, or a "0.#" template when a fraction
    /// marker was seen without currency.
    /// </summary>
    private static string ConvertFormat(string format, out bool isDateTime, out bool isRed)
    {
        isDateTime = false;
        isRed = false;
        int length = 0;
        string result = null;
        // Null or empty input returns null with both flags false.
        if (string.IsNullOrEmpty(format))
        {
            return result;
        }
        length = format.Length;
        // This four-character code returns an empty string instead of null, so BuildFormatter
        // treats it as having no number format.
        if (length == 4 && format == "G/標準")
        {
            return string.Empty;
        }

        bool inSecondSection = false;
        bool hasCurrency = false;
        bool hasFraction = false;
        bool isElapsedHour = false;
        bool isJapaneseEra = false;
        bool isDbNum = false;
        short fractionDigits = 0;
        short dayCount = 0;
        short monthCount = 0;
        short minuteCount = 0;
        short yearCount = 0;
        short exponentCount = 0;
        short hourCount = 0;
        short secondCount = 0;
        short timeMarkerCount = 0;
        short eraCount = 0;
        int startIndex = 0;
        string currencySymbol = null;
        StringBuilder builder = new StringBuilder();
        // The locale mode is read once and affects the backslash prefix check and the DBNum prefix
        // check below.
        StateMode mode = GetLocaleMode();

        // These prefix checks only set hasCurrency and currencySymbol. hasCurrency makes the
        // copied text win over the fraction template after the scan.
        if (format.IndexOf("\"\\\"") == 0)
        {
            hasCurrency = true;
            currencySymbol = "\\";
        }
        if (format.StartsWith("\\$"))
        {
            hasCurrency = true;
            currencySymbol = "$";
        }
        else if (format.StartsWith("\"US$\""))
        {
            hasCurrency = true;
            currencySymbol = "US$";
        }
        // A double-backslash prefix counts as currency only in the State1 locale mode.
        if (mode == StateMode.State1 && format.IndexOf("\\\\") == 0)
        {
            hasCurrency = true;
            currencySymbol = "\\";
        }
        // The seven-character prefix is skipped by starting the scan at index 7, and the flag is
        // recorded.
        if (format.StartsWith("[$-411]"))
        {
            isJapaneseEra = true;
            startIndex = 7;
        }
        // In State8 mode the eight-character DBNum prefix is skipped the same way.
        if ((format.StartsWith("[DBNum1]") || format.StartsWith("[DBNum2]")) && mode == StateMode.State8)
        {
            isDbNum = true;
            startIndex = 8;
        }
        // "B/." is removed from the whole string, not only from the front, and length is updated
        // so the loop bounds match the shortened code.
        if (format.StartsWith("B/."))
        {
            format = format.Replace("B/.", string.Empty);
            length = format.Length;
        }

        // Reading past the end of a malformed code throws inside this block, and the empty catch
        // below swallows the exception. Because result is assigned only after the loop, such input
        // returns null.
        try
        {
            for (int index = startIndex; index < length; index++)
            {
                int symbol;
                // Characters not in the table get -1 and fall to the default case.
                if (!NumberSymbolTable.TryGetValue(format[index], out symbol))
                {
                    symbol = -1;
                }
                switch (symbol)
                {
                    // 'c', 'w', 'q', 'A', 'a', ']', '*' and '@' are dropped without output.
                    case 21:
                    case 23:
                    case 26:
                    case 32:
                    case 33:
                    case 35:
                    case 37:
                    case 38:
                        break;
                    case 41:
                        builder.Append(" ");
                        break;
                    // '2', '4' and '8' only mark a fraction and set fractionDigits to 1, 2 and 3.
                    // They are not copied, and the last fraction marker seen wins.
                    case 1:
                        hasFraction = true;
                        fractionDigits = 1;
                        break;
                    case 2:
                        hasFraction = true;
                        fractionDigits = 2;
                        break;
                    case 3:
                        hasFraction = true;
                        fractionDigits = 3;
                        break;
                    // '1' followed by '0' gives 1 digit, '1' followed by "00" gives 2, and '1'
                    // followed by '6' gives 4; the consumed characters are skipped. A lone '1'
                    // changes nothing and is not copied.
                    case 4:
                        if (format.Length > index + 1 && format[index + 1] == '0')
                        {
                            index++;
                            hasFraction = true;
                            if (format.Length > index + 1 && format[index + 1] == '0')
                            {
                                index++;
                                fractionDigits = 2;
                            }
                            else
                            {
                                fractionDigits = 1;
                            }
                        }
                        else if (format.Length > index + 1 && format[index + 1] == '6')
                        {
                            index++;
                            hasFraction = true;
                            fractionDigits = 4;
                        }
                        break;
                    case 0:
                        builder.Append("0");
                        break;
                    case 5:
                        builder.Append("#");
                        break;
                    case 6:
                        builder.Append(".");
                        break;
                    case 7:
                        builder.Append("%");
                        break;
                    // In date context, a space after the comma is kept. In number context, ",,."
                    // keeps the first comma and skips the next two characters, so "0,,.0" becomes
                    // "0,0".
                    case 8:
                        builder.Append(",");
                        if (isDateTime)
                        {
                            if (format[index + 1] == ' ')
                            {
                                builder.Append(" ");
                                index++;
                            }
                        }
                        else if (format.Length > index + 2 && format[index + 1] == ',' && format[index + 2] == '.')
                        {
                            // Skips the second comma and the dot of the ",,." run.
                            index += 2;
                        }
                        break;
                    case 9:
                        builder.Append(":");
                        break;
                    case 10:
                        builder.Append("/");
                        break;
                    case 11:
                        builder.Append("-");
                        break;
                    case 12:
                        builder.Append("+");
                        break;
                    case 13:
                        hasCurrency = true;
                        builder.Append("$");
                        break;
                    case 14:
                        builder.Append("(");
                        break;
                    case 15:
                        builder.Append(")");
                        break;
                    // Copies the next character as a literal. A second backslash is written twice.
                    case 16:
                        index++;
                        builder.Append(format[index]);
                        if (format[index] == '\\')
                        {
                            builder.Append(format[index]);
                        }
                        break;
                    case 17:
                        {
                            index++;
                            // Measures the quoted text up to the next quote. Without a closing
                            // quote, nothing is appended for it.
                            int literalLength = format.IndexOf("\"", index) - index;
                            if (literalLength < 0)
                            {
                                break;
                            }
                            string literal = format.Substring(index, literalLength);
                            // Only quoted text in the first section becomes the currency symbol.
                            // Text in later sections is still copied, but it uses the earlier
                            // symbol to decide on quoting.
                            if (!inSecondSection)
                            {
                                hasCurrency = true;
                                currencySymbol = literal;
                            }
                            // For example, "\"US$\"#,##0" appends "US$" in quotes because a
                            // three-character symbol always needs quoting; the digits that follow
                            // are then copied as usual.
                            if (NeedsQuoting(currencySymbol))
                            {
                                builder.Append("\"");
                                builder.Append(literal);
                                builder.Append("\"");
                            }
                            else
                            {
                                builder.Append(literal);
                            }
                            // For non-empty quoted text, this leaves index on the closing quote,
                            // and the loop's increment then steps past it.
                            do
                            {
                                index++;
                            }
                            while (format[index] != '"');
                            break;
                        }
                    case 18:
                        builder.Append("E");
                        break;
                    case 19:
                        builder.Append("e");
                        exponentCount++;
                        break;
                    // The first ';' opens the second section. The second ';' is still appended and
                    // then ends the scan, so third and later sections are never read.
                    case 20:
                        builder.Append(";");
                        if (!inSecondSection)
                        {
                            inSecondSection = true;
                        }
                        else
                        {
                            index = length;
                        }
                        break;
                    // A 'd' marks the code as date/time as soon as it is seen, which changes how
                    // later commas are treated.
                    case 22:
                        if (dayCount == 0)
                        {
                            isDateTime = true;
                        }
                        dayCount++;
                        break;
                    case 24:
                        isDateTime = true;
                        monthCount++;
                        break;
                    // 'm' counts as a month until an 'h' or 'H' has been seen and as a minute
                    // afterwards. So "mm:ss" counts two months, while "h:mm" counts one hour and
                    // two minutes.
                    case 25:
                        if (hourCount == 0)
                        {
                            isDateTime = true;
                            monthCount++;
                        }
                        else
                        {
                            minuteCount++;
                        }
                        break;
                    case 27:
                        yearCount++;
                        break;
                    case 28:
                    case 29:
                        hourCount++;
                        break;
                    case 30:
                        secondCount++;
                        break;
                    case 31:
                        timeMarkerCount++;
                        break;
                    // Handles bracketed sections. "[$" introduces a currency symbol, and any
                    // bracket is then searched for a Red or Hour condition before the scan jumps
                    // to its ']'.
                    case 34:
                        {
                            index++;
                            if (format[index] == '$')
                            {
                                index++;
                                // The symbol ends at the first '-' or ']', whichever comes first.
                                int dashIndex = format.IndexOf("-", index);
                                int symbolLength = -1;
                                // With no '-' in the rest of the code, the symbol length is the
                                // run of uppercase letters A to Z. For example, "[$USD]0" yields
                                // "USD".
                                if (dashIndex == -1)
                                {
                                    dashIndex = 0;
                                    int scanIndex = index;
                                    while (AlphaSymbolTable.ContainsKey(format[scanIndex]))
                                    {
                                        scanIndex++;
                                    }
                                    symbolLength = scanIndex - index;
                                }
                                // A missing ']' becomes 0, so Math.Min below yields 0 and only the
                                // letter-run length can supply a symbol.
                                int closeIndex = format.IndexOf("]", index);
                                if (closeIndex == -1)
                                {
                                    closeIndex = 0;
                                }
                                // For example, "[$€-407]#,##0" has its dash at 3 and its bracket
                                // at 7, so the symbol is the single character at index 2. It is
                                // quoted, and the whole code converts to the quoted symbol
                                // followed by "#,##0".
                                dashIndex = Math.Min(dashIndex, closeIndex);
                                if (dashIndex > 0)
                                {
                                    hasCurrency = true;
                                    currencySymbol = format.Substring(index, dashIndex - index);
                                }
                                else if (symbolLength > 0)
                                {
                                    hasCurrency = true;
                                    currencySymbol = format.Substring(index, symbolLength);
                                }
                                if (NeedsQuoting(currencySymbol))
                                {
                                    builder.Append("\"");
                                    builder.Append(currencySymbol);
                                    builder.Append("\"");
                                }
                                else
                                {
                                    builder.Append(currencySymbol);
                                }
                            }
                            ConditionFlags condition = ConditionFlags.None;
                            int conditionValue = 0;
                            // The text from the current index to the end of the code is scanned.
                            // After a "[$" prefix, that starts at the symbol, so a currency
                            // bracket normally leaves the flags at None.
                            ParseCondition(format.Substring(index, format.Length - index), ref conditionValue, ref condition);
                            if (condition == ConditionFlags.Red)
                            {
                                isRed = true;
                            }
                            else if (condition == ConditionFlags.Hour)
                            {
                                isElapsedHour = true;
                            }
                            // Moves to the closing bracket so that the loop's increment resumes
                            // after it. A missing bracket ends the scan.
                            index = format.IndexOf("]", index);
                            if (index == -1)
                            {
                                index = length;
                            }
                            break;
                        }
                    // Skips the character after '_' unless it is the section separator, which must
                    // still be processed.
                    case 36:
                        if (!NumberSymbolTable.TryGetValue(format[index + 1], out symbol))
                        {
                            symbol = -1;
                        }
                        if (index + 1 < format.Length && IsNotSectionSeparator(symbol))
                        {
                            index++;
                        }
                        break;
                    case 39:
                        hasFraction = true;
                        fractionDigits = 5;
                        break;
                    case 40:
                        eraCount++;
                        break;
                    // Each of the currency characters at positions 42 to 48 is copied as itself
                    // and flags currency.
                    case 42:
                        hasCurrency = true;
                        builder.Append("￥");
                        break;
                    case 43:
                        hasCurrency = true;
                        builder.Append("¥");
                        break;
                    case 44:
                        hasCurrency = true;
                        builder.Append("₩");
                        break;
                    case 45:
                        hasCurrency = true;
                        builder.Append("₪");
                        break;
                    case 46:
                        hasCurrency = true;
                        builder.Append("฿");
                        break;
                    case 47:
                        hasCurrency = true;
                        builder.Append("€");
                        break;
                    case 48:
                        hasCurrency = true;
                        builder.Append("£");
                        break;
                    // An unknown character found in the current culture's currency symbol at any
                    // position after the first is replaced by the whole symbol. Any other unknown
                    // character, including the digits 3, 5, 6, 7 and 9, is copied unchanged.
                    default:
                        if (NumberFormatInfo.CurrentInfo.CurrencySymbol.IndexOf(format[index]) > 0)
                        {
                            hasCurrency = true;
                            builder.Append(NumberFormatInfo.CurrentInfo.CurrencySymbol);
                        }
                        else
                        {
                            builder.Append(format[index]);
                        }
                        break;
                }
            }

            // When an "[h]" bracket was seen, neither branch runs and the method returns null.
            if (!isElapsedHour)
            {
                // Any date, time, era or 'e' count sends the code down the date/time path. That
                // path sets isDateTime and leaves result null, even when currency or fraction
                // markers were also seen.
                if (hourCount > 0 || minuteCount > 0 || secondCount > 0 || timeMarkerCount > 0 || yearCount > 0 || monthCount > 0 || dayCount > 0 || eraCount > 0 || exponentCount > 0)
                {
                    int patternStart = 0;
                    int patternEnd = format.Length;
                    if (isJapaneseEra)
                    {
                        if (format.IndexOf("ggge") != -1)
                        {
                            format = format.Replace("ggge", "gg yy");
                        }
                        else if (format.IndexOf("ee") != -1)
                        {
                            format = format.Replace("ee", "yy");
                        }
                        format = format.Replace("e", string.Empty);
                        if (format[0] == '[')
                        {
                            patternStart = format.IndexOf("]") + 1;
                        }
                    }
                    else if (isDbNum)
                    {
                        if (format[startIndex] == '[')
                        {
                            patternStart = format.IndexOf("]", startIndex) + 1;
                        }
                    }
                    else if (format[0] == '[')
                    {
                        patternStart = format.IndexOf("]") + 1;
                        if (format.IndexOf("09", patternStart - 3, 2) == -1)
                        {
                            if (format.IndexOf("F800", patternStart - 5, 4) != -1)
                            {
                                format = DateTimeFormatInfo.CurrentInfo.LongDatePattern.Replace("'", "\"");
                                patternStart = 0;
                                patternEnd = format.Length;
                            }
                            else if (format.IndexOf("F400", patternStart - 5, 4) != -1)
                            {
                                format = DateTimeFormatInfo.CurrentInfo.ShortTimePattern.Replace("'", "\"");
                                patternStart = 0;
                                patternEnd = format.Length;
                            }
                        }
                    }
                    if (inSecondSection)
                    {
                        patternEnd = format.IndexOf(";");
                    }
                    StringBuilder pattern = new StringBuilder(format.Substring(patternStart, patternEnd - patternStart));
                    if (monthCount > 0)
                    {
                        bool hourSeen = false;
                        for (int position = 0; position < pattern.Length; position++)
                        {
                            if (pattern[position] == 'h' || pattern[position] == 'H')
                            {
                                hourSeen = true;
                            }
                            if (!hourSeen && (pattern[position] == 'm' || pattern[position] == 'M'))
                            {
                                pattern[position] = 'M';
                            }
                        }
                    }
                    if (format.IndexOf("AM/PM") == -1 && hourCount > 0)
                    {
                        pattern.Replace("h", "H");
                    }
                    pattern.Replace('0', 'f');
                    pattern.Replace("AM/PM", "tt");
                    isDateTime = true;
                }
                else if (hasCurrency)
                {
                    // With currency present, the copied text is returned as is.
                    result = builder.ToString();
                }
                else if (hasFraction)
                {
                    // Without currency, a fraction marker discards the copied text. For example,
                    // "# ?/4" sets 5 digits at '?' and then 2 at '4', giving "0.##".
                    result = "0." + new string('#', fractionDigits);
                }
                else
                {
                    // For plain number codes the copied text is returned. It keeps a trailing ';'
                    // when the scan stopped at a second separator.
                    result = builder.ToString();
                }
            }
        }
        catch
        {
        }
        return result;
    }

    /// <summary>
    /// Symbol 20 is the position of ';' in the symbol table.
    /// </summary>
    private static bool IsNotSectionSeparator(int symbol)
    {
        return symbol != 20;
    }

    /// <summary>
    /// Looks up the built-in ID for a format string by exact, case-sensitive comparison, testing
    /// candidates in order and keeping the first match. Null, empty or unmatched strings give -1.
    /// </summary>
    internal static int GetFormatId(string format, bool negativeRed)
    {
        if (string.IsNullOrEmpty(format))
        {
            return -1;
        }
        StateMode localeType = GetLocaleMode();
        int formatId = -1;
        if (format.Equals("0"))
        {
            formatId = 1;
        }
        else if (format.Equals("0.00"))
        {
            formatId = 2;
        }
        else if (format.Equals("#,##0"))
        {
            formatId = 3;
        }
        else if (format.Equals("#,##0.00"))
        {
            // negativeRed selects an alternate ID for three strings only: "#,##0.00" gives 40, the
            // whole-number dollar form gives 6, and the dollar form with decimals gives 26.
            formatId = negativeRed ? 40 : 4;
        }
        else if (localeType == StateMode.State1 && format.Equals("\\\\#,##0;\\\\-#,##0"))
        {
            formatId = negativeRed ? 6 : 5;
        }
        else if (format.Equals("$#,##0;($#,##0)"))
        {
            formatId = negativeRed ? 6 : 5;
        }
        else if (localeType == StateMode.State1 && format.Equals("\\\\#,##0.00;\\\\-#,##0.00"))
        {
            formatId = 7;
        }
        else if (format.Equals("$#,##0.00;($#,##0.00)"))
        {
            formatId = negativeRed ? 26 : 7;
        }
        else if (localeType == StateMode.State1 && format.Equals("#,##0.00 \\\\;#,##0.00- \\\\"))
        {
            formatId = 8;
        }
        else if (format.Equals("0%"))
        {
            formatId = 9;
        }
        else if (format.Equals("0.00%"))
        {
            formatId = 10;
        }
        else if (format.Equals("0.00E+00"))
        {
            formatId = 11;
        }
        else if (format.Equals("0.#########"))
        {
            formatId = 12;
        }
        else if (localeType == StateMode.State1 && format.Equals("yyyy/MM/dd"))
        {
            formatId = 14;
        }
        else if (localeType == StateMode.State0 && format.Equals("MM/d/yyyy"))
        {
            formatId = 14;
        }
        else if (localeType == StateMode.State8 && format.Equals(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern))
        {
            formatId = 14;
        }
        else if (format.Equals("d-MMM-yyyy"))
        {
            formatId = 15;
        }
        else if (format.Equals("d-MMM"))
        {
            formatId = 16;
        }
        else if (format.Equals("MMM-yyyy"))
        {
            formatId = 17;
        }
        else if (format.Equals("h:mm tt"))
        {
            formatId = 18;
        }
        else if (format.Equals("h:mm:ss tt"))
        {
            formatId = 19;
        }
        else if (format.Equals("H:mm"))
        {
            formatId = 20;
        }
        else if (format.Equals("H:mm:ss"))
        {
            formatId = 21;
        }
        else if (format.Equals("M/d/yyyy H:mm"))
        {
            formatId = 22;
        }
        else if (localeType == StateMode.State1 && format.Equals("M/d/yy"))
        {
            formatId = 30;
        }
        else if (localeType == StateMode.State1 && format.Equals("yyyy/M/d"))
        {
            formatId = 31;
        }
        else if (localeType == StateMode.State1 && format.Equals("hh:mm"))
        {
            formatId = 32;
        }
        else if (localeType == StateMode.State1 && format.Equals("hh:mm:ss"))
        {
            formatId = 33;
        }
        else if (format.Equals("#,##0;(#,##0)"))
        {
            formatId = 37;
        }
        else if (format.Equals("#,##0.00;(#,##0.00)"))
        {
            formatId = 39;
        }
        else if (localeType == StateMode.State1 && format.Equals("#,##0;#,##0-;-"))
        {
            formatId = 41;
        }
        else if (format.Equals("#,##0;(#,##0);-"))
        {
            formatId = 41;
        }
        else if (localeType == StateMode.State1 && format.Equals("\\\\#,##0 ;\\\\-#,##0;- \\\\"))
        {
            formatId = 42;
        }
        else if (format.Equals("$ #,##0;$ (#,##0);$ -"))
        {
            formatId = 42;
        }
        else if (localeType == StateMode.State1 && format.Equals("#,##0.00;#,##0.00-"))
        {
            formatId = 43;
        }
        else if (format.Equals("#,##0.00;(#,##0.00);-  "))
        {
            formatId = 43;
        }
        else if (localeType == StateMode.State1 && format.Equals("\\\\#,##0.00;\\\\-#,##0.00;- \\\\"))
        {
            formatId = 44;
        }
        else if (format.Equals("$ #,##0.00;$ (#,##0.00);$ -"))
        {
            formatId = 44;
        }
        else if (format.Equals("mm:ss"))
        {
            formatId = 45;
        }
        else if (format.Equals("h:mm:ss"))
        {
            formatId = 46;
        }
        else if (format.Equals("mm:ss.f"))
        {
            formatId = 47;
        }
        else if (format.Equals("##0.0E+0"))
        {
            formatId = 48;
        }
        else if (format.Equals("yyyy/M"))
        {
            formatId = 55;
        }
        else if (format.Equals("M/d"))
        {
            formatId = 56;
        }
        else if (format.Equals("ggM.d"))
        {
            formatId = 57;
        }
        else if (format.Equals("gg/M/d"))
        {
            formatId = 58;
        }
        // Remains -1 when no comparison matched, including when a locale-specific string is tested
        // under a different locale mode.
        return formatId;
    }

    /// <summary>
    /// Filled by GetLocaleMode on its first call and kept for the life of the process.
    /// </summary>
    private static StateMode? localeMode = null;

    /// <summary>
    /// Bit values for ParseCondition. Comparison flags combine by OR, but Red is always assigned
    /// alone.
    /// </summary>
    private enum ConditionFlags
    {
        None = 0,
        Equals = 1,
        Less = 2,
        Greater = 4,
        Red = 8,
        Hour = 16
    }
}
