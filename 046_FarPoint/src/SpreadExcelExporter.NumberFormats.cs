/*
 * Converts between the spreadsheet control's cell formatting and Excel number formats, and keeps
 * the table of distinct styles for this exporter. GetExcelFormat picks a conversion by the
 * formatter's type. It either hands the work to CellFormatConverter or rewrites an existing format
 * string with the date or number escaper, and returns a format string, a format id, or both. The
 * IFormatApplier members go the other way, writing a format string, culture settings or a new cell
 * type onto a StyleInfo passed as object. AddStyle and FindStyleIndex share StyleIndex, which is
 * searched as sorted by key and maps each style to the index it was given, while StyleList
 * receives each new style as it is added.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Text;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using CellType = FarPoint.Win.Spread.CellType;
using Numbers = System.Globalization.NumberFormatInfo;

/// <summary>
/// Represents the methods that support exporting and importing Excel.
/// </summary>
internal partial class SpreadExcelExporter : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormatApplier, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenBiffRead4, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
    /// <summary>
    /// Copies a date format string, turning each t run into an AM/PM designator and escaping '#'
    /// runs as literal text. A lone '#' becomes \# and a longer run is wrapped in double quotes. A
    /// single t becomes A/P, and two or more consecutive t's become one AM/PM. Example: "h:mm tt"
    /// becomes "h:mm AM/PM". An empty string yields an empty string, and a null string throws when
    /// Length is read.
    /// </summary>
    internal static string ToExcelDateFormat(string excelFormatString)
    {
        StringBuilder builder = new StringBuilder();
        // index is the start of a pending run of '#' (-1 when there is none) and num2 is its
        // length; the run is written only when a different character or the end of the string ends
        // it.
        int index = -1;
        int num2 = 0;
        int num3 = 0;
        int length = excelFormatString.Length;
        // num5 is the last valid index, used as the bound for looking ahead at the next character
        // in the t case.
        int num5 = length - 1;
        while (num3 < length)
        {
            char ch = excelFormatString[num3];
            if (ch == '#')
            {
                if (index == -1)
                {
                    index = num3;
                    num2 = 1;
                }
                else
                {
                    num2++;
                }
            }
            else
            {
                // A non-'#' character ends the pending run, so the run is emitted before this
                // character to keep the output in order.
                if (index != -1)
                {
                    if (num2 == 1)
                    {
                        builder.Append('\\');
                        builder.Append(excelFormatString[index]);
                    }
                    else
                    {
                        builder.Append('"');
                        builder.Append(excelFormatString.Substring(index, num2));
                        builder.Append('"');
                    }
                    index = -1;
                }
                int num6;

                char dateTimeFormatSymbol = excelFormatString[num3];
                switch (dateTimeFormatSymbol)
                {
                    default:
                        builder.Append(excelFormatString[num3]);
                        break;
                    case 't':
                        num6 = 0;
                        // Counts how many further t's follow this one without reading past the
                        // end; for "ttt" num6 ends at 2.
                        while ((num3 + num6) < num5)
                        {
                            if (excelFormatString[(num3 + num6) + 1] != 't')
                            {
                                break;
                            }
                            num6++;
                        }
                        if (num6 == 0)
                        {
                            builder.Append("A/P");
                        }
                        else
                        {
                            builder.Append("AM/PM");
                            // Skips the extra t's so that the loop's own increment lands on the
                            // character after the run.
                            num3 += num6;
                        }
                        break;

                }
            }
            num3++;
        }
        // Flushes a '#' run that reaches the end of the string; for example, "ss##" ends up as
        // ss"##".
        if (index != -1)
        {
            if (num2 == 1)
            {
                builder.Append('\\');
                builder.Append(excelFormatString[index]);
            }
            else
            {
                builder.Append('"');
                builder.Append(excelFormatString.Substring(index, num2));
                builder.Append('"');
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Copies a number format string, marking date/time letters (d, h, m, s and y in either case),
    /// the yen sign and '/' as literal text when they appear outside square brackets and
    /// double-quoted text. Consecutive such characters form one run: a single character is written
    /// as a backslash escape, and a longer run is wrapped in double quotes. Example: "0.00 mm"
    /// becomes 0.00 "mm" and "#,##0 d" becomes #,##0 \d. "[Red]0" is unchanged because letters
    /// inside brackets are copied as they are.
    /// </summary>
    internal static string ToExcelNumberFormat(string excelFormatString)
    {
        StringBuilder builder = new StringBuilder();
        // index and num2 describe the pending run of characters to escape; flag is true inside
        // [...] and flag2 is true inside a quoted literal.
        int index = -1;
        int num2 = 0;
        bool flag = false;
        bool flag2 = false;
        int length = excelFormatString.Length;
        for (int i = 0; i < length; i++)
        {
            // Inside quotes every character is copied unchanged except a closing quote. A quote
            // directly after another quote is also copied and leaves the literal open.
            if (flag2)
            {
                if ((excelFormatString[i] != '"') || (excelFormatString[i - 1] == '"'))
                {
                    builder.Append(excelFormatString[i]);
                    continue;
                }
            }
            char tmpDateTimeFormatSymbol = excelFormatString[i];
            switch (tmpDateTimeFormatSymbol)
            {
                case 'D':
                case 'H':
                case 'M':
                case 'S':
                case 'Y':
                case 'd':
                case 'h':
                case 'm':
                case 's':
                case 'y':
                case '¥':
                    // Outside brackets and quotes the character joins the pending run instead of
                    // being written now; inside brackets it is copied.
                    if (!flag && !flag2)
                    {
                        if (index == -1)
                        {
                            index = i;
                            num2 = 1;
                            continue;
                        }
                        num2++;
                        continue;
                    }
                    if (excelFormatString[i] >= ' ')
                    {
                        builder.Append(excelFormatString[i]);
                    }
                    continue;

                case '/':
                    if (!flag && !flag2)
                    {
                        if (index == -1)
                        {
                            index = i;
                            num2 = 1;
                        }
                        else
                        {
                            num2++;
                        }
                        continue;
                    }
                    builder.Append(excelFormatString[i]);
                    continue;

                // An opening bracket starts a section whose letters are copied, not escaped, until
                // the matching ']'.
                case '[':
                    flag = true;
                    index = -1;
                    builder.Append(excelFormatString[i]);
                    continue;

                // For a backslash escape, any pending run is written first, and then the escaped
                // character itself starts a new pending run. It is therefore escaped again on
                // output and may merge with date letters that follow, so "\xd" yields "xd" in
                // quotes.
                case '\\':
                    if (index != -1)
                    {
                        if (num2 == 1)
                        {
                            builder.Append('\\');
                            builder.Append(excelFormatString[index]);
                        }
                        else
                        {
                            builder.Append('"');
                            builder.Append(excelFormatString.Substring(index, num2));
                            builder.Append('"');
                        }
                    }
                    // A trailing backslash has nothing to escape, so index points at the backslash
                    // itself and it is written as \\.
                    if (i < (length - 1))
                    {
                        i++;
                    }
                    index = i;
                    num2 = 1;
                    continue;

                case ']':
                    flag = false;
                    builder.Append(excelFormatString[i]);
                    continue;

                // An opening quote writes the pending run first so that the run stays ahead of the
                // literal; a closing quote only ends the literal.
                case '"':
                    if (!flag2)
                    {
                        if (index != -1)
                        {
                            if (num2 == 1)
                            {
                                builder.Append('\\');
                                builder.Append(excelFormatString[index]);
                            }
                            else
                            {
                                builder.Append('"');
                                builder.Append(excelFormatString.Substring(index, num2));
                                builder.Append('"');
                            }
                        }
                        flag2 = true;
                        index = -1;
                    }
                    else
                    {
                        flag2 = false;
                    }
                    builder.Append(excelFormatString[i]);
                    continue;
            }
            // Any other character outside brackets and quotes ends the pending run, which is
            // written before this character.
            if ((!flag && !flag2) && (index != -1))
            {
                if (num2 == 1)
                {
                    builder.Append('\\');
                    builder.Append(excelFormatString[index]);
                }
                else
                {
                    builder.Append('"');
                    builder.Append(excelFormatString.Substring(index, num2));
                    builder.Append('"');
                }
                index = -1;
            }
            // Characters below space, that is control characters, are dropped from the output.
            if (excelFormatString[i] >= ' ')
            {
                builder.Append(excelFormatString[i]);
            }
        }
        // Writes a run that is still pending at the end of the string.
        if (index != -1)
        {
            if (num2 == 1)
            {
                builder.Append('\\');
                builder.Append(excelFormatString[index]);
            }
            else
            {
                builder.Append('"');
                builder.Append(excelFormatString.Substring(index, num2));
                builder.Append('"');
            }
        }
        return builder.ToString();
    }

    internal static void GetFormatString(string fmtStr, bool isDateTime, DateTimeFormatInfo dtFmt, Numbers numFmt,
        bool numNeg, ref string strfmt, ref short fmtid)
    {
        // Hands the pattern and its culture format objects to a new CellFormatConverter and
        // returns its Excel format through strfmt; fmtid is passed through by reference so the
        // converter can set it.
        CellFormatConverter res = new CellFormatConverter();
        strfmt = res.GetExcelFormat(fmtStr, isDateTime, dtFmt, numFmt, numNeg, ref fmtid, true);
    }

    /// <summary>
    /// Produces the Excel number format for a cell's formatter as a format string in strfmt, an id
    /// in fmtid, or both. The first matching type test wins, so the order of the branches matters
    /// for types that match more than one test. Several plain cell types map to a fixed id only
    /// when saveLossless is false; with saveLossless true they fall through to the later tests.
    /// Each CellFormatConverter call made directly here receives saveLossless inverted.
    /// </summary>
    internal static void GetExcelFormat(ref string strfmt, ref short fmtid, IFormatter formatter, ICellType celltype, bool saveLossless = false)
    {
        if (formatter != null)
        {
            // strfmt is cleared only when there is a formatter; with a null formatter strfmt keeps
            // the caller's value and fmtid is set to 0.
            strfmt = null;
            if (formatter is GeneralFormatter)
            {
                GeneralFormatter general = formatter as GeneralFormatter;
                if (!string.IsNullOrEmpty(general.FormatString))
                {
                    // An explicit format string is rewritten by the date escaper or the number
                    // escaper, depending on IsDateFormat.
                    strfmt = general.IsDateFormat ? ToExcelDateFormat(general.FormatString) : ToExcelNumberFormat(general.FormatString);
                }
                else if (general.IsDateFormat)
                {
                    CellFormatConverter converter = new CellFormatConverter();
                    // Without a format string, a date formatter's pattern comes from its
                    // DateTimeFormat and the "d" pattern.
                    strfmt = converter.GetDateTimePattern(general.DateTimeFormat, "d", !saveLossless, ref fmtid);
                }
                else
                {
                    CellFormatConverter converter = new CellFormatConverter();
                    // A number formatter without a format string is built as Number when it has a
                    // NumberFormat, and as General when NumberFormat is null.
                    strfmt = converter.BuildNumberFormat(general.NumberFormat, general.NumberFormat != null ? CellFormatConverter.FormatKind.Number : CellFormatConverter.FormatKind.General, false, false, false, LeadingZero.No, ref fmtid, !saveLossless);
                }
            }
            else if (formatter is CellType.GeneralCellType)
            {
                CellType.GeneralCellType GeneralCellType = (CellType.GeneralCellType)formatter;
                GetFormatString(GeneralCellType.FormatString, GeneralCellType.IsDateFormat, GeneralCellType.DateTimeFormat, GeneralCellType.NumberFormat, GeneralCellType.NegativeRed, ref strfmt, ref fmtid);
            }
            else
            {
                // Text-like, button, slider and multi-option cells get a fixed id and no string
                // unless a lossless save is requested.
                if (((formatter is CellType.TextCellType) || (formatter is CellType.RichTextCellType)) && !saveLossless)
                {
                    fmtid = 49;
                }
                else if ((formatter is CellType.ButtonCellType) && !saveLossless)
                {
                    fmtid = 1;
                }
                else if (formatter is CellType.IDateTimeCellType)
                {
                    CellFormatConverter converter = new CellFormatConverter();
                    // The second test repeats the branch condition, so flag only records whether
                    // no separate cell type was passed.
                    bool flag = (celltype == null) && (formatter is CellType.IDateTimeCellType);

                    CellType.DateTimeFormat dateTimeFormat = CellType.DateTimeFormat.ShortDateWithTime;

                    // When flag is set, the formatter's DateTimeFormat is switched to
                    // ShortDateWithTime for the conversion and restored in finally, so the
                    // caller's object is unchanged even if GetDateCellFormat throws.
                    try
                    {
                        if (flag)
                        {
                            dateTimeFormat = ((CellType.IDateTimeCellType)formatter).DateTimeFormat;
                            ((CellType.IDateTimeCellType)formatter).DateTimeFormat = CellType.DateTimeFormat.ShortDateWithTime;
                        }
                        strfmt = converter.GetDateCellFormat((ICellType)formatter, !saveLossless, ref fmtid);
                    }
                    finally
                    {
                        if (flag)
                        {
                            ((CellType.IDateTimeCellType)formatter).DateTimeFormat = dateTimeFormat;
                        }
                    }
                }
                else if (formatter is CellType.MaskCellType)
                {
                    // Mask, check box, combo box, hyperlink and progress cells get id 0 with no
                    // string.
                    fmtid = 0;
                }
                else if (formatter is CellType.CheckBoxCellType)
                {
                    fmtid = 0;
                }
                else if ((formatter is CellType.SliderCellType) && !saveLossless)
                {
                    fmtid = 1;
                }
                else if (formatter is CellType.ComboBoxCellType)
                {
                    fmtid = 0;
                }
                else if (formatter is CellType.HyperLinkCellType)
                {
                    fmtid = 0;
                }
                else if (formatter is CellType.ProgressCellType)
                {
                    fmtid = 0;
                }
                else if ((formatter is CellType.MultiOptionCellType) && !saveLossless)
                {
                    fmtid = 1;
                }
                else if (formatter is CellType.NumberCellType)
                {

                    // Number, percent and currency cells share the same conversion through
                    // GetCellNumberFormat.
                    CellFormatConverter converter = new CellFormatConverter();
                    strfmt = converter.GetCellNumberFormat((ICellType)formatter, ref fmtid, !saveLossless);
                }
                else if (formatter is CellType.PercentCellType)
                {

                    CellFormatConverter converter = new CellFormatConverter();
                    strfmt = converter.GetCellNumberFormat((ICellType)formatter, ref fmtid, !saveLossless);
                }
                else if (formatter is CellType.CurrencyCellType)
                {

                    CellFormatConverter converter = new CellFormatConverter();
                    strfmt = converter.GetCellNumberFormat((ICellType)formatter, ref fmtid, !saveLossless);
                }
                else if (formatter is CellType.IOOXmlSupport)
                {
                    CellType.IOOXmlSupport supp = formatter as CellType.IOOXmlSupport;
                    // Other types can supply their own Excel format through IOOXmlSupport; a null
                    // ExcelNumberFormat leaves strfmt null.
                    if (supp != null && supp.ExcelNumberFormat != null)
                    {
                        strfmt = supp.ExcelNumberFormat;
                    }
                }
            }

            // If no branch produced a string and fmtid is still -1, fmtid becomes 0, so the caller
            // is not left with both a null string and -1.
            if (strfmt == null && fmtid == -1)
            {
                fmtid = 0;
            }
        }
        else
        {
            fmtid = 0;
        }
    }
    #region IFormatApplier Members

    /// <summary>
    /// Sets the format.
    /// </summary>
    /// <param name="format">The format.</param>
    /// <param name="obj">The obj.</param>
    /// <param name="negativeRed">if set to <c>true</c> [negative red].</param>
    public void ApplyNumberFormatWithFlag(string format, object obj, bool negativeRed)
    {
        // Requires obj to be a StyleInfo whose CellType is a GeneralCellType; otherwise the casts
        // or the call throw.
        StyleInfo info = (StyleInfo)obj;
        ((CellType.GeneralCellType)info.CellType).SetFormatString(format, negativeRed);
    }

    /// <summary>
    /// Sets the format.
    /// </summary>
    /// <param name="format">The format.</param>
    /// <param name="provider">The provider.</param>
    /// <param name="obj">The obj.</param>
    public void ApplyNumberFormatWithProvider(string format, IFormatProvider provider, object obj)
    {
        // Same as ApplyNumberFormat with negNum false, which matters only for a NumberFormatInfo
        // provider.
        ApplyNumberFormat(format, provider, obj, false);
    }

    /// <summary>
    /// Sets the format.
    /// </summary>
    /// <param name="format">The format.</param>
    /// <param name="provider">The provider.</param>
    /// <param name="obj">The obj.</param>
    /// <param name="negNum">if set to <c>true</c> [neg num].</param>
    public void ApplyNumberFormat(string format, IFormatProvider provider, object obj, bool negNum)
    {
        // The provider's type selects the branch. A DateTimeFormatInfo stores the date culture and
        // passes true to SetFormatString. A NumberFormatInfo stores the number culture, passes
        // false and sets NegativeRed from negNum. Both branches cast without checking, so the cell
        // type must already be a GeneralCellType.
        StyleInfo info = (StyleInfo)obj;
        DateTimeFormatInfo dateProvider = provider as DateTimeFormatInfo;
        if (dateProvider != null)
        {
            ((CellType.GeneralCellType)info.CellType).DateTimeFormat = dateProvider;
            ((CellType.GeneralCellType)info.CellType).SetFormatString( format, true );
        }
        else if (provider is NumberFormatInfo)
        {
            ((CellType.GeneralCellType)info.CellType).NumberFormat = (NumberFormatInfo)provider;
            ((CellType.GeneralCellType)info.CellType).SetFormatString( format, false );
            ((CellType.GeneralCellType)info.CellType).NegativeRed = negNum;
        }
        else
        {
            // With any other provider, including null, the format is applied only when the cell
            // type is a GeneralCellType; otherwise the call does nothing.
            if (info.CellType is CellType.GeneralCellType)
            {
                ((CellType.GeneralCellType)info.CellType).SetFormatString(format, false);
            }
        }
    }

    /// <summary>
    /// Sets the format type.
    /// </summary>
    /// <param name="ft">The ft.</param>
    /// <param name="obj">The obj.</param>
    public void ApplyFormat(FormatType ft, object obj)
    {
        // Any FormatType not listed leaves newCellType null, so the style's cell type is cleared.
        // Each call assigns a fresh cell type instance, so format settings on the previous one are
        // not carried over.
        ICellType newCellType = null;
        switch (ft)
        {
            case FormatType.General:
            case FormatType.Number:
            case FormatType.Currency:
            case FormatType.Percent:
            case FormatType.Scientific:
            case FormatType.Fraction:
            case FormatType.DateTime:
            case FormatType.ElapsedTime:
            case FormatType.Float:
            case FormatType.Integer:
                newCellType = new CellType.GeneralCellType();
                break;

            case FormatType.Text:
                newCellType = new CellType.TextCellType();
                break;
        }
        ((StyleInfo)obj).CellType = newCellType;
    }
    #endregion

    #region Module methods
    /// <summary>
    /// Sets the value of a cell in the specified sheet.
    /// </summary>
    /// <param name="sheetIndex">Index of the sheet.</param>
    /// <param name="row">The row.</param>
    /// <param name="column">The column.</param>
    /// <param name="val">The val.</param>
    /// <returns></returns>
    public bool SetSheetValue(short sheetIndex, int row, int column, object val)
    {
        // Any failure surfaces as an exception from the sheet lookup or from SetValue, since the
        // method returns true whenever it returns at all.
        spreadControl.Sheets[(int)sheetIndex].DataModel.SetValue(row, column, val);
        return true;
    }
    #endregion

    /// <summary>
    /// Returns the index of a style equal to obj, adding obj when no equal style exists, so equal
    /// styles share one index. IsBuiltIn records the save flag. On save, a transparent back color
    /// is replaced by Color.Empty before the lookup, so the changed style is the one that is
    /// compared and stored.
    /// </summary>
    internal short AddStyle(StyleInfo obj, bool save)
    {
        if (obj != null)
        {
            obj.IsBuiltIn = save;
            if (save)
            {
                //transparent color not supported in excel
                if (obj.BackColor.Equals(Color.Transparent))
                {
                    obj.BackColor = Color.Empty;
                }
            }
        }
        int index = FindStyleIndex(obj);
        if (index == -1)
        {
            // A new style's index is the current count, for example 0 for the first one. StyleList
            // and StyleIndex grow together here, so index is the style's StyleList position as
            // long as both start with the same count.
            index = this.StyleIndex.Count;
            this.StyleList.Add(obj);
            this.StyleIndex.Add(obj, index);
        }
        return (short)index;
    }

    /// <summary>
    /// Performs a binary search over StyleIndex's keys using StyleInfo's IComparable ordering; the
    /// keys must be sorted by that ordering for the search to be correct. It returns the stored
    /// value, which is the index assigned at insertion and not the key's sorted position, or -1
    /// when no key compares equal. Example: keys A, B and C stored with values 2, 0 and 1;
    /// searching for B checks middle position 1, compares equal and returns 0.
    /// </summary>
    private int FindStyleIndex(StyleInfo st)
    {
        IList<StyleInfo> keys = this.StyleIndex.Keys;
        int num = 0;
        int num2 = this.StyleIndex.Count - 1;
        while (num <= num2)
        {
            // Takes the middle of the current range; halving with a shift keeps the result within
            // num..num2.
            int index = (num + num2) >> 1;
            int num4 = ((IComparable<StyleInfo>)st).CompareTo(keys[index]);
            if (num4 == 0)
            {
                return this.StyleIndex.Values[index];
            }
            // A positive comparison means st sorts after the middle key, so the search moves to
            // the upper half.
            if (num4 > 0)
            {
                num = index + 1;
            }
            else
            {
                num2 = index - 1;
            }
        }
        return -1;
    }
}
