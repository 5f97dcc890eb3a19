/*
 * Holds the number-format settings of a grid style (a formatter, a culture and a format code) and
 * lets the worksheet model use them as its cell type. ToNumberFormat wraps the code together with
 * this object, GetFormatter hands out the formatter, and Parse reads text through it.
 * CloneParseFormat and CreateCopy make shallow copies, so a style can change its parse settings
 * without touching the instance it came from. Merge fills a missing formatter from another
 * instance. Equals and GetHashCode compare by value, looking field by field inside
 * NumberFormatInfo, DateTimeFormatInfo and their calendars, so separately built but equally set
 * cultures count as the same.
 */
using System;
using System.Globalization;
using System.Reflection;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using IFormatter = FarPoint.Win.Spread.CellType.IFormatter;

/// <summary>
/// The number-format part of a grid style: the grid formatter (a cell type or formatter of the
/// grid) with the culture (formatProvider) and format code it parses with. It stands in the
/// worksheet style's NumberFormat as its cell type, so the worksheet model formats and parses
/// through it. Compared by value, so equal settings share one style.
/// </summary>
[Serializable]
internal sealed class NumberFormatExtendData : ISpreadWinNumberFormatExtendData, GrapeCity.Spreadsheet.ICellType
{
    /// <summary>
    /// Copies and merged instances hold the same formatter reference, so changing the object it
    /// points to affects every instance that holds it.
    /// </summary>
    private IFormatter formatter;
    /// <summary>
    /// IsDefault and CloneParseFormat treat a null code and an empty code alike, but Equals and
    /// GetHashCode tell them apart.
    /// </summary>
    internal string formatCode;
    internal IFormatProvider formatProvider;

    /// <summary>
    /// All three settings start null, so a new instance reports IsDefault until something is set.
    /// </summary>
    public NumberFormatExtendData()
    {
    }

    /// <summary>
    /// Sets only the parse settings and leaves the formatter null, so GetFormatter returns null and
    /// Parse returns the text unchanged until Formatter is assigned.
    /// </summary>
    public NumberFormatExtendData(IFormatProvider format, string text)
    {
        this.formatProvider = format;
        this.formatCode = text;
    }

    /// <summary>The grid formatter.</summary>
    public IFormatter Formatter
    {
        get { return this.formatter; }
        set { this.formatter = value; }
    }

    /// <summary>The format code the formatter parses with.</summary>
    public string FormatString
    {
        get { return this.formatCode; }
        set { this.formatCode = value; }
    }

    /// <summary>The culture the formatter parses with.</summary>
    public IFormatProvider FormatProvider
    {
        get { return this.formatProvider; }
        set { this.formatProvider = value; }
    }

    /// <summary>Whether an imported style set its font (kept so an alignment fix-up keeps it).</summary>
    internal bool IsSetFont { get; set; }

    /// <summary>The built-in number format id of an imported style (-1: none).</summary>
    internal int NumberFormatLocalId { get; set; } = -1;

    /// <summary>True only when nothing is set: no format code, no provider and no formatter.</summary>
    public bool IsDefault
    {
        // Example: formatCode "" with no provider and no formatter counts as default, the same as
        // a null code.
        get { return string.IsNullOrEmpty(this.formatCode) && this.formatProvider == null && this.formatter == null; }
    }

    /// <summary>
    /// Returns both parse settings at once, in the same shape CloneParseFormat takes back.
    /// </summary>
    public void GetParseFormat(out IFormatProvider format, out string text)
    {
        format = this.formatProvider;
        text = this.formatCode;
    }

    /// <summary>
    /// This same instance when the provider (by reference) and the code (null and empty alike)
    /// are unchanged; otherwise a copy with them. isCloned tells which.
    /// </summary>
    public NumberFormatExtendData CloneParseFormat(IFormatProvider format, string text, out bool isCloned)
    {
        isCloned = false;
        // The provider is compared by reference. Example: with the current code null, passing ""
        // and the same provider object returns this instance with isCloned false. Passing an equal
        // but separate NumberFormatInfo makes a copy.
        if (format == this.formatProvider && (text == this.formatCode || (string.IsNullOrEmpty(text) && string.IsNullOrEmpty(this.formatCode))))
            return this;
        isCloned = true;
        // Copying first carries over the formatter, IsSetFont and NumberFormatLocalId; only the
        // two parse settings are then overwritten.
        NumberFormatExtendData clone = this.CreateCopy();
        clone.formatProvider = format;
        clone.formatCode = text;
        return clone;
    }

    /// <summary>
    /// Only the formatter is written, and only into a StyleInfo; the culture and code are not, and
    /// other style kinds are left unchanged.
    /// </summary>
    public void ApplyNumberForrmat(BaseStyleInfo style)
    {
        StyleInfo info = style as StyleInfo;
        if (info != null)
            info.Formatter = this.formatter;
    }

    public void CreateGeneralCellType()
    {
        // Replaces any formatter already set; the culture and code stay as they were.
        this.formatter = new GeneralCellType();
    }

    /// <summary>Takes the other's formatter when this one has none; true when something changed.</summary>
    public bool Merge(ISpreadWinNumberFormatExtendData other)
    {
        // An existing formatter is never replaced. A null argument, or one of another type,
        // changes nothing, and only the formatter is taken, not the code or culture.
        NumberFormatExtendData number = other as NumberFormatExtendData;
        if (number != null && this.formatter == null && number.formatter != null)
        {
            this.formatter = number.formatter;
            return true;
        }
        return false;
    }

    /// <summary>A shallow copy: provider and formatter are shared with the copy.</summary>
    public NumberFormatExtendData CreateCopy()
    {
        // IsSetFont and NumberFormatLocalId are copied too, so a copy of an imported style keeps
        // its font flag and built-in id.
        return new NumberFormatExtendData
        {
            formatProvider = this.formatProvider,
            formatCode = this.formatCode,
            formatter = this.formatter,
            IsSetFont = this.IsSetFont,
            NumberFormatLocalId = this.NumberFormatLocalId,
        };
    }

    ISpreadWinNumberFormatExtendData ISpreadWinNumberFormatExtendData.Clone()
    {
        return this.CreateCopy();
    }

    #region the worksheet's cell type

    /// <summary>The worksheet formatter: the grid formatter when it is one (the culture is the formatter's own).</summary>
    GrapeCity.Spreadsheet.IFormatter GrapeCity.Spreadsheet.ICellType.GetFormatter(CultureInfo culture)
    {
        // The culture argument is not used. A formatter that does not implement the worksheet
        // interface yields null.
        return this.formatter as GrapeCity.Spreadsheet.IFormatter;
    }

    /// <summary>The worksheet number format: the format code with this object as its cell type.</summary>
    NumberFormat GrapeCity.Spreadsheet.ICellType.ToNumberFormat()
    {
        // A null code becomes an empty string, so the number format always receives a code.
        return new NumberFormat(this.formatCode ?? string.Empty, this);
    }

    /// <summary>Parses text with the grid formatter (the text itself without one).</summary>
    object GrapeCity.Spreadsheet.ICellType.Parse(string text)
    {
        // Without a formatter, the text comes back unchanged as a string rather than a parsed
        // value.
        return this.formatter != null ? this.formatter.Parse(text) : text;
    }

    #endregion

    /// <summary>
    /// IsSetFont and NumberFormatLocalId take no part here, so instances that differ only in those
    /// two compare equal.
    /// </summary>
    public override bool Equals(object obj)
    {
        NumberFormatExtendData b = obj as NumberFormatExtendData;
        if (b == null)
            return false;
        // A null code equals only a null code here (unlike CloneParseFormat).
        if (!((this.formatCode == null && b.formatCode == null) || (this.formatCode != null && this.formatCode.Equals(b.formatCode))))
            return false;
        // Providers are compared by their settings, not by reference.
        if (!((this.formatProvider == null && b.formatProvider == null) || (this.formatProvider != null && b.formatProvider != null && this.EqualsFormatProvider(this.formatProvider, b.formatProvider))))
            return false;
        // The formatter's own Equals decides, so two separate formatter objects match only if
        // their type overrides Equals to compare settings.
        return (this.formatter == null && b.formatter == null) || (this.formatter != null && this.formatter.Equals(b.formatter));
    }

    /// <summary>The parts of Equals XORed; providers equal for Equals hash alike.</summary>
    public override int GetHashCode()
    {
        // A missing part adds nothing to the XOR, so an instance with only a null code hashes to
        // 0.
        int hashCode = this.formatCode == null ? 0 : this.formatCode.GetHashCode();
        if (this.formatProvider != null)
            hashCode ^= this.GetHashCode(this.formatProvider);
        if (this.formatter != null)
            hashCode ^= this.formatter.GetHashCode();
        return hashCode;
    }

    /// <summary>
    /// Hashes a single field that Equals also requires to match: equal NumberFormatInfo objects
    /// share NegativeSign, and equal DateTimeFormatInfo objects share ShortDatePattern. Other
    /// providers fall back on their own hash, matching the a.Equals(b) fallback below.
    /// </summary>
    private int GetHashCode(IFormatProvider format)
    {
        if (format is NumberFormatInfo)
            return ((NumberFormatInfo)format).NegativeSign.GetHashCode();
        if (format is DateTimeFormatInfo)
            return ((DateTimeFormatInfo)format).ShortDatePattern.GetHashCode();
        return format.GetHashCode();
    }

    /// <summary>
    /// The field-by-field checks run only when both providers are the same kind; a NumberFormatInfo
    /// against a DateTimeFormatInfo falls through to a.Equals(b).
    /// </summary>
    private bool EqualsFormatProvider(IFormatProvider a, IFormatProvider b)
    {
        if (a is NumberFormatInfo && b is NumberFormatInfo)
        {
            var nfiA = (NumberFormatInfo)a;
            var nfiB = (NumberFormatInfo)b;

            // IsReadOnly is one of the compared fields, so a read-only info and a writable clone
            // with identical settings do not match. Group sizes and native digits are compared
            // element by element through the private array overloads.
            return nfiA.CurrencyDecimalDigits == nfiB.CurrencyDecimalDigits
                && nfiA.CurrencyNegativePattern == nfiB.CurrencyNegativePattern
                && nfiA.CurrencyPositivePattern == nfiB.CurrencyPositivePattern
                && nfiA.DigitSubstitution == nfiB.DigitSubstitution
                && nfiA.IsReadOnly == nfiB.IsReadOnly
                && nfiA.NumberDecimalDigits == nfiB.NumberDecimalDigits
                && nfiA.NumberNegativePattern == nfiB.NumberNegativePattern
                && nfiA.PercentDecimalDigits == nfiB.PercentDecimalDigits
                && nfiA.PercentNegativePattern == nfiB.PercentNegativePattern
                && nfiA.PercentPositivePattern == nfiB.PercentPositivePattern
                && string.Equals(nfiA.CurrencyDecimalSeparator, nfiB.CurrencyDecimalSeparator)
                && string.Equals(nfiA.CurrencyGroupSeparator, nfiB.CurrencyGroupSeparator)
                && string.Equals(nfiA.CurrencySymbol, nfiB.CurrencySymbol)
                && string.Equals(nfiA.NaNSymbol, nfiB.NaNSymbol)
                && string.Equals(nfiA.NegativeInfinitySymbol, nfiB.NegativeInfinitySymbol)
                && string.Equals(nfiA.NegativeSign, nfiB.NegativeSign)
                && string.Equals(nfiA.NumberDecimalSeparator, nfiB.NumberDecimalSeparator)
                && string.Equals(nfiA.NumberGroupSeparator, nfiB.NumberGroupSeparator)
                && string.Equals(nfiA.PercentDecimalSeparator, nfiB.PercentDecimalSeparator)
                && string.Equals(nfiA.PercentGroupSeparator, nfiB.PercentGroupSeparator)
                && string.Equals(nfiA.PercentSymbol, nfiB.PercentSymbol)
                && string.Equals(nfiA.PerMilleSymbol, nfiB.PerMilleSymbol)
                && string.Equals(nfiA.PositiveInfinitySymbol, nfiB.PositiveInfinitySymbol)
                && string.Equals(nfiA.PositiveSign, nfiB.PositiveSign)
                && this.Equals(nfiA.CurrencyGroupSizes, nfiB.CurrencyGroupSizes)
                && this.Equals(nfiA.NumberGroupSizes, nfiB.NumberGroupSizes)
                && this.Equals(nfiA.PercentGroupSizes, nfiB.PercentGroupSizes)
                && this.Equals(nfiA.NativeDigits, nfiB.NativeDigits);
        }
        else if (a is DateTimeFormatInfo && b is DateTimeFormatInfo)
        {
            DateTimeFormatInfo dtfiA = (DateTimeFormatInfo)a;
            DateTimeFormatInfo dtfiB = (DateTimeFormatInfo)b;
            return DateFormatsEqual(dtfiA, dtfiB);
        }
        else
        {
            return a.Equals(b);
        }
    }

    /// <summary>
    /// Checks the four name arrays first, by length and then each element in order, then the
    /// patterns, separators, designators, week rule, first day and calendar.
    /// </summary>
    public static bool DateFormatsEqual(DateTimeFormatInfo infoA, DateTimeFormatInfo infoB)
    {
        if (infoA.AbbreviatedDayNames.Length != infoB.AbbreviatedDayNames.Length)
        {
            return false;
        }

        for (int i = 0; i < infoA.AbbreviatedDayNames.Length; i++)
        {
            if (infoA.AbbreviatedDayNames[i] != infoB.AbbreviatedDayNames[i])
            {
                return false;
            }
        }

        if (infoA.AbbreviatedMonthNames.Length != infoB.AbbreviatedMonthNames.Length)
        {
            return false;
        }

        for (int i = 0; i < infoA.AbbreviatedMonthNames.Length; i++)
        {
            if (infoA.AbbreviatedMonthNames[i] != infoB.AbbreviatedMonthNames[i])
            {
                return false;
            }
        }

        if (infoA.DayNames.Length != infoB.DayNames.Length)
        {
            return false;
        }

        for (int i = 0; i < infoA.DayNames.Length; i++)
        {
            if (infoA.DayNames[i] != infoB.DayNames[i])
            {
                return false;
            }
        }

        if (infoA.MonthNames.Length != infoB.MonthNames.Length)
        {
            return false;
        }

        for (int i = 0; i < infoA.MonthNames.Length; i++)
        {
            if (infoA.MonthNames[i] != infoB.MonthNames[i])
            {
                return false;
            }
        }



        // String Equals here is ordinal and case-sensitive, so "/" and "-" separators, or patterns
        // that differ only in letter case, make the infos different.
        if (!(infoA.AMDesignator.Equals(infoB.AMDesignator)
            && CalendarsEqual(infoA.Calendar, infoB.Calendar)
            && infoA.CalendarWeekRule.Equals(infoB.CalendarWeekRule)
            && infoA.DateSeparator.Equals(infoB.DateSeparator)
            && infoA.FirstDayOfWeek.Equals(infoB.FirstDayOfWeek)
            && infoA.FullDateTimePattern.Equals(infoB.FullDateTimePattern)
            && infoA.LongDatePattern.Equals(infoB.LongDatePattern)
            && infoA.LongTimePattern.Equals(infoB.LongTimePattern)
            && infoA.MonthDayPattern.Equals(infoB.MonthDayPattern)
            && infoA.PMDesignator.Equals(infoB.PMDesignator)
            && infoA.RFC1123Pattern.Equals(infoB.RFC1123Pattern)
            && infoA.ShortDatePattern.Equals(infoB.ShortDatePattern)
            && infoA.ShortTimePattern.Equals(infoB.ShortTimePattern)
            && infoA.SortableDateTimePattern.Equals(infoB.SortableDateTimePattern)
            && infoA.TimeSeparator.Equals(infoB.TimeSeparator)
            && infoA.UniversalSortableDateTimePattern.Equals(infoB.UniversalSortableDateTimePattern)
            && infoA.YearMonthPattern.Equals(infoB.YearMonthPattern)))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The same reference is enough. Otherwise the calendars must have the same runtime type and
    /// the same era list, and then every readable, non-indexed public instance property is compared
    /// through reflection.
    /// </summary>
    public static bool CalendarsEqual(Calendar calA, Calendar calB)
    {
        if (calA == calB)
        {
            return true;
        }

        Type calTypeA = calA.GetType();
        if (calTypeA != calB.GetType())
        {
            return false;
        }

        // A null era list on only one side makes the calendars different.
        if ((calA.Eras == null && calB.Eras != null) ||
            (calA.Eras != null && calB.Eras == null))
        {
            return false;
        }

        if (calA.Eras != null)
        {
            int tablesLength = calA.Eras.Length;
            if (tablesLength != calB.Eras.Length)
            {
                return false;
            }
            for (int j = 0; j < tablesLength; j++)
            {
                // Era ids are compared in order, so equal sets in a different order do not match.
                if (calA.Eras[j] != calB.Eras[j])
                {
                    return false;
                }
            }
        }

        // Using reflection is a simple way to compare a few associated class member variables.
        // But note that reflection takes more time compared to direct access to the associated members.
        // If nessesarily you can use the direct access to check the matching of culture info.
        PropertyInfo[] properties = calTypeA.GetProperties(BindingFlags.Instance | BindingFlags.Public);
        foreach (PropertyInfo p in properties)
        {
            // Indexed properties are skipped because GetValue with no index arguments cannot read
            // them.
            if (p.CanRead && p.GetIndexParameters().Length == 0)
            {
                object calValueA = p.GetValue(calA, null);
                object calValueB = p.GetValue(calB, null);

                // Values that are equal by Equals move on to the next property. Otherwise the
                // property can still match if both values are arrays of the same shape and
                // contents.
                if ((calValueA != null && calValueB == null) ||
                    (calValueA != null && calValueB == null) ||
                    (calValueA != null && !calValueA.Equals(calValueB)))
                {
                    if (calValueA is Array && calValueB is Array)
                    {
                        Array aryA = (Array)calValueA;
                        Array aryB = (Array)calValueB;

                        // Arrays of different rank fall through to the false below.
                        if (aryA.Rank == aryB.Rank)
                        {
                            int rank = aryA.Rank;
                            // indexesA walks the array; indexesB keeps each dimension's last index
                            // so that position can be reset.
                            int[] indexesA = new Int32[rank];
                            int[] indexesB = new Int32[rank];

                            for (int x = 0; x < rank; ++x)
                            {
                                // Example: a 2x3 array has lengths 2 and 3, so the walk starts at
                                // indexes (1,2). A length mismatch in any dimension ends the
                                // comparison.
                                int index = aryA.GetLength(x);
                                if (index != aryB.GetLength(x))
                                {
                                    return false;
                                }
                                --index;
                                indexesA[x] = index;
                                indexesB[x] = index;
                            }

                            bool keep = true;

                            // Visits every element like an odometer counting down. From (1,2) it
                            // goes to (1,1) and (1,0); then the last dimension resets to 2 and the
                            // first drops, giving (0,2), (0,1), (0,0). After that no dimension can
                            // drop, keep stays false and the loop ends.
                            do
                            {
                                object value__1 = aryA.GetValue(indexesA);
                                // B is read at A's indexes, which is valid because both arrays'
                                // lengths matched in every dimension above.
                                object value__2 = aryB.GetValue(indexesA);

                                if ((value__1 == null && value__2 != null) ||
                                    value__1 != null && !value__1.Equals(value__2)
                                   )
                                {
                                    return false;
                                }

                                keep = false;

                                for (int r = rank - 1; r >= 0; --r)
                                {
                                    if (indexesA[r] > 0)
                                    {
                                        --indexesA[r];
                                        keep = true;
                                        break;
                                    }

                                    indexesA[r] = indexesB[r];
                                }
                            }
                            while (keep);

                            // An array property that matches in full ends the whole comparison
                            // with true.
                            return true;
                        }
                    }

                    // Values that differ and are not both same-rank arrays make the calendars
                    // different.
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Compares int arrays by length and then element by element; used for the three group-size
    /// arrays.
    /// </summary>
    private bool Equals(int[] array, int[] value)
    {
        int length;
        if ((length = array.Length) != value.Length)
        {
            return false;
        }

        for (int i = 0; i < length; i++)
        {
            if (array[i] != value[i])
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Same shape of check for string arrays, used for NativeDigits; string.Equals treats two null
    /// entries as equal.
    /// </summary>
    private bool Equals(string[] array, string[] value)
    {
        int length;
        if ((length = array.Length) != value.Length)
        {
            return false;
        }

        for (int i = 0; i < length; i++)
        {
            if (!string.Equals(array[i], value[i]))
            {
                return false;
            }
        }

        return true;
    }
}
