/*
 * Number-format extension data that holds a cell formatter, a format code string and an
 * IFormatProvider. It turns the formatter into a NumberFormat through SpreadExcelBridge, parses
 * text with it, and hands out a CellTypeFormatter built from all three values. Every clone path
 * goes through CreateCopy. CloneParseFormat returns the same instance when the provider and code
 * are unchanged. Equality compares all three values, with field-by-field checks for
 * NumberFormatInfo and DateTimeFormatInfo providers. The values round-trip through XML as a
 * formatCode attribute and fi and data child elements.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Xml;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using IFormatter = FarPoint.Win.Spread.CellType.IFormatter;
using ICellType = FarPoint.Win.Spread.CellType.ICellType;

class WinNumberFormatExtendData : SpreadNumberFormatExtendData, ISpreadWinNumberFormatExtendData, IExtension<Styles>
{
    //=----------------------------------------------------------------
    // Fields and properties
    //=----------------------------------------------------------------
    IFormatter formatter;

    public override NumberFormat ToNumberFormat()
    {
        // code starts at -1 and format starts empty, and ResolveFormatString fills both through
        // ref from the formatter. The formatter is also passed as an ICellType when it implements
        // one, and as null otherwise.
        short code = -1;
        var format = string.Empty;
        ICellType cellType = this.formatter as ICellType;
        SpreadExcelBridge.ResolveFormatString(ref format, ref code, this.formatter, cellType, false);

        return new NumberFormat(code, format);
    }

    public override object Parse(string text)
    {
        return this.formatter.Parse(text);
    }

    /// <summary>
    /// formatCode and formatProvider together form the parse format that GetParseFormat reads out
    /// and CloneParseFormat replaces.
    /// </summary>
    internal String formatCode;
    internal IFormatProvider formatProvider;

    public bool IsDefault
    {
        get
        {
            // A null and an empty formatCode both count as default; IsRequiredExport returns
            // exactly the opposite of this property.
            return string.IsNullOrEmpty(this.formatCode) && this.formatProvider == null && this.formatter == null;
        }
    }

    //=----------------------------------------------------------------
    // Constructors
    //=----------------------------------------------------------------
    public WinNumberFormatExtendData()
    {
    }

    public WinNumberFormatExtendData(IFormatProvider format, string text)
    {
        this.formatProvider = format;
        this.formatCode = text;
    }


    //=----------------------------------------------------------------
    // Properties
    //=----------------------------------------------------------------
    public IFormatter Formatter
    {
        get
        {
            return this.formatter;
        }
        set
        {
            this.formatter = value;
        }
    }

    //=----------------------------------------------------------------
    // IExtension<Styles> implementations
    //=----------------------------------------------------------------
    public override Guid Key
    {
        get
        {
            return Signatures.NumberFormatExtension;
        }
    }

    public void GetParseFormat(out IFormatProvider format, out string text)
    {
        format = this.formatProvider;
        text = this.formatCode;
    }

    public INumberFormatExtendData CloneParseFormat(IFormatProvider format, string text, out bool isCloned)
    {
        // isCloned tells the caller whether a new object came back or the same instance is still
        // shared.
        isCloned = false;

        // Providers are compared by reference here, not with EqualsFormatProvider, so an equal but
        // distinct NumberFormatInfo still produces a clone.
        if (format == this.formatProvider)
        {
            // Null and empty text count as the same code: with a stored null code and text "", the
            // method returns this with isCloned false.
            if (text == this.formatCode || (string.IsNullOrEmpty(text) && string.IsNullOrEmpty(this.formatCode)))
            {
                // no changes
                return this;
            }
        }

        isCloned = true;

        // The clone keeps this formatter and takes only the new provider and text.
        var clone = this.CreateCopy();
        clone.formatProvider = format;
        clone.formatCode = text;
        return clone;
    }

    public void ApplyNumberForrmat(BaseStyleInfo style)
    {
        ((StyleInfo)style).Formatter = this.formatter;
    }

    public void CreateGeneralCellType()
    {
        Formatter = new GeneralCellType();
        // GeneralCellTypeをセットする
    }

    public bool Merge(ISpreadWinNumberFormatExtendData other)
    {
        var number = other as WinNumberFormatExtendData;
        // Merge only fills a gap: it adopts other's formatter when this one has none and other has
        // one, and returns true only in that case. An existing formatter is never overwritten, and
        // the provider and code are never merged.
        if (number != null && this.formatter == null)
        {
            if (number.formatter != null)
            { // base style info is null and argument is not null
                this.formatter = number.formatter;
                return true;
            }
        }

        return false;
    }

    public WinNumberFormatExtendData CreateCopy()
    {
        // Only the three references are copied, so the original and the copy share the same
        // formatter and provider objects.
        var ret = new WinNumberFormatExtendData();
        ret.formatProvider = this.formatProvider;
        ret.formatCode = this.formatCode;
        ret.formatter = this.formatter;

        return ret;
    }

    /// <summary>
    /// Both clone entry points route through CreateCopy, so a field added to this class must also
    /// be copied there to survive cloning.
    /// </summary>
    protected sealed override SpreadNumberFormatExtendData CloneInternal()
    {
        return this.CreateCopy();
    }

    ISpreadWinNumberFormatExtendData ISpreadWinNumberFormatExtendData.Clone()
    {
        return this.CreateCopy();
    }

    public override bool Equals(object obj)
    {
        var b = obj as WinNumberFormatExtendData;
        if (b != null)
        {
            // The format codes are compared first, then the providers, then the formatters. Each
            // of the three must match, and null matches only null.
            if ((this.formatCode == null && b.formatCode == null) ||
                (this.formatCode != null && this.formatCode.Equals(b.formatCode)))
            {
                if ((this.formatProvider == null && b.formatProvider == null) ||
                    (this.formatProvider != null && this.EqualsFormatProvider(this.formatProvider, b.formatProvider)))
                {
                    return (this.formatter == null && b.formatter == null) ||
                       (this.formatter != null && this.formatter.Equals(b.formatter));
                }
            }

            return false;
        }
        else
        {
            return false;
        }
    }

    public override int GetHashCode()
    {
        // The hash XORs the code hash with the provider and formatter hashes.
        // GetHashCode(IFormatProvider) reads only NegativeSign or ShortDatePattern, and
        // EqualsFormatProvider compares both, so objects that are equal hash the same.
        int hashCode = this.formatCode == null ? 0 : this.formatCode.GetHashCode();

        if (this.formatProvider != null)
        {
            hashCode ^= this.GetHashCode(this.formatProvider);
        }

        if (this.formatter != null)
        {
            hashCode ^= this.formatter.GetHashCode();
        }

        return hashCode;
    }

    private int GetHashCode(IFormatProvider format)
    {
        int hashCode;

        // Example: two separately built NumberFormatInfo objects whose NegativeSign is "-" get the
        // same hash even if other fields differ; Equals then tells them apart.
        if (format is NumberFormatInfo)
        {
            // 常にカルチャのフォーマッタと化す。マイナス記号が異なればそれは別のフォーマッタ
            hashCode = ((NumberFormatInfo)format).NegativeSign.GetHashCode();
        }
        else if (format is DateTimeFormatInfo)
        {
            hashCode = ((DateTimeFormatInfo)format).ShortDatePattern.GetHashCode();
        }
        else
        {
            hashCode = format.GetHashCode();
        }

        return hashCode;
    }

    private bool EqualsFormatProvider(IFormatProvider a, IFormatProvider b)
    {
        // Both providers must be of the same kind for the field comparison; a mixed pair falls
        // through to a.Equals(b). IsReadOnly is compared too, so a read-only provider and a
        // writable one with identical settings are unequal.
        if (a is NumberFormatInfo && b is NumberFormatInfo)
        {
            var nfiA = (NumberFormatInfo)a;
            var nfiB = (NumberFormatInfo)b;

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
            // DateTimeFormatInfo pairs go to the static DateFormatsEqual, which also compares
            // their calendars.
            return DateFormatsEqual(dtfiA, dtfiB);
        }
        else
        {
            return a.Equals(b);
        }
    }

    public static bool DateFormatsEqual(DateTimeFormatInfo infoA, DateTimeFormatInfo infoB)
    {
        // Each name array is compared by length first and then element by element with ordinal
        // string equality, before the scalar patterns are checked.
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



        // The remaining properties are compared with Equals, except the calendar, which goes
        // through CalendarsEqual instead of reference equality.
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

    public static bool CalendarsEqual(Calendar calA, Calendar calB)
    {
        // The same instance, or two nulls, is equal at once. Otherwise the calendars must share a
        // concrete type and identical era lists before their public properties are compared.
        if (calA == calB)
        {
            return true;
        }

        Type calTypeA = calA.GetType();
        if (calTypeA != calB.GetType())
        {
            return false;
        }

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
        // Only readable, non-indexed public instance properties are read, because GetValue is
        // called with no index arguments.
        foreach (PropertyInfo p in properties)
        {
            if (p.CanRead && p.GetIndexParameters().Length == 0)
            {
                object calValueA = p.GetValue(calA, null);
                object calValueB = p.GetValue(calB, null);

                if ((calValueA != null && calValueB == null) ||
                    (calValueA != null && calValueB == null) ||
                    (calValueA != null && !calValueA.Equals(calValueB)))
                {
                    // An array-valued property that fails plain Equals gets a structural check:
                    // the same rank, the same length in every dimension, then element by element.
                    if (calValueA is Array && calValueB is Array)
                    {
                        Array aryA = (Array)calValueA;
                        Array aryB = (Array)calValueB;

                        if (aryA.Rank == aryB.Rank)
                        {
                            int rank = aryA.Rank;
                            int[] indexesA = new Int32[rank];
                            int[] indexesB = new Int32[rank];

                            for (int x = 0; x < rank; ++x)
                            {
                                // indexesA starts at the last element of each dimension, and
                                // indexesB keeps those start values so that a dimension can be
                                // reset when it wraps.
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

                            do
                            {
                                object value__1 = aryA.GetValue(indexesA);
                                object value__2 = aryB.GetValue(indexesA);

                                if ((value__1 == null && value__2 != null) ||
                                    value__1 != null && !value__1.Equals(value__2)
                                   )
                                {
                                    return false;
                                }

                                keep = false;

                                // Counts indexesA down like an odometer, with the last dimension
                                // moving fastest. For a one-dimensional array of length 3 the
                                // visits are 2, 1 and 0; at 0 the index resets to 2 with keep
                                // false, which ends the loop.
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

                            return true;
                        }
                    }

                    return false;
                }
            }
        }

        return true;
    }

    private bool Equals(int[] array, int[] value)
    {
        int length;
        // Length is compared first, so the loop below never reads past the end of either array.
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

    private bool Equals(string[] array, string[] value)
    {
        int length;
        if ((length = array.Length) != value.Length)
        {
            return false;
        }

        for (int i = 0; i < length; i++)
        {
            // string.Equals treats two null entries as equal and a null against text as unequal.
            if (!string.Equals(array[i], value[i]))
            {
                return false;
            }
        }

        return true;
    }

    public object GetFormatter()
    {
        return this.formatter;
    }

    public void SetFormatter(object formatter)
    {
        // A value that isn't an IFormatter sets the formatter to null instead of throwing.
        this.formatter = formatter as IFormatter;
    }

    public override GrapeCity.Spreadsheet.IFormatter GetFormatter(CultureInfo culture)
    {
        // The culture argument isn't used; the returned formatter works from the stored formatter,
        // code and provider.
        return new CellTypeFormatter(this.formatter, this.formatCode, this.formatProvider);
    }

    public override void Attach(Styles p)
    {
    }

    public override void Detach(Styles p)
    {
    }


    public override void ImportExtensionData(XmlReader e, GrapeCity.IO.Packaging.PackagePart part, ImportContext context, IExtensibleObject<Styles> owner, Guid extensionId)
    {
        if (extensionId.Equals(Signatures.NumberFormatExtension))
        {
            // IsEmptyElement is read before the attributes are visited, because it describes the
            // element node and the reader moves onto the attributes next.
            var isEmptyElement = e.IsEmptyElement;
            if (e.MoveToFirstAttribute())
            {
                do
                {
                    var name = e.LocalName;
                    if (name == "formatCode")
                    {
                        this.formatCode = e.Value;
                    }
                } while (e.MoveToNextAttribute());
            }

            if (!isEmptyElement)
            {
                // Child elements are consumed in order, and the loop ends at the first node that
                // isn't an element.
                while (e.Read() && e.NodeType == XmlNodeType.Element)
                {
                    switch (e.LocalName)
                    {
                        case "data":
                            // data holds the formatter and fi holds the provider, matching
                            // ExportExtensionData; an object of any other type becomes null
                            // through the as cast.
                            this.formatter = OpenXmlHelper.ReadObject(e) as IFormatter;
                            break;
                        case "fi":
                            this.formatProvider = OpenXmlHelper.ReadObject(e) as IFormatProvider;
                            break;
                        default:
                            OpenXmlHelper.IgnoreReadingElement(e);
                            break;
                    }
                }
            }
        }
    }

    public override bool IsRequiredExport(ExportContext context, Guid extensionId)
    {
        // Export is needed when any of the three values is set.
        return this.formatter != null || !string.IsNullOrEmpty(this.formatCode) || this.formatProvider != null;
    }

    public override void ExportExtensionData(XmlWriter writer, ExportContext context, IExtensibleObject<Styles> owner, Guid extensionId)
    {
        if (extensionId.Equals(Signatures.NumberFormatExtension))
        {
            // Writes one formatter element with an optional formatCode attribute and fi and data
            // children, each only when set. The attribute is written first, since XmlWriter
            // requires attributes before child content.
            writer.WriteStartElement("formatter");

            if (!string.IsNullOrEmpty(this.formatCode))
            {
                writer.WriteAttributeString("formatCode", this.formatCode);
            }

            if (this.formatProvider != null)
            {
                OpenXmlHelper.WriteObject(writer, "fi", this.formatProvider, (ExportContext)null);
            }

            if (this.formatter != null)
            {
                OpenXmlHelper.WriteObject(writer, "data", this.formatter, (ExportContext)null);
            }

            writer.WriteEndElement();
        }
    }
}
