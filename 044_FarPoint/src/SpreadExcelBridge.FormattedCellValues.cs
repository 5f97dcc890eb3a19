/*
 * Maps Spread cell formatters and cell types to Excel number format strings or built-in format
 * indexes, and applies formats read from a workbook back onto a style's cell type.
 * ResolveFormatString picks its result from the formatter's runtime type and hands the work to
 * ExcelNumberFormatter or FormatNumberText. The Write methods take an object style that must be a
 * StyleInfo; WriteTyped installs the cell type that WriteFormatted and WriteFormattedSimple later
 * cast to GeneralCellType. GetStyleIndex and FindStyleIndex share StyleIndex and StyleInfos,
 * giving each distinct style one index through a binary search that needs StyleIndex keys kept in
 * StyleInfo comparison order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

partial class SpreadExcelBridge : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormattedValueWriter, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
    /// <summary>
    /// Both ref parameters are in/out: a non-null formatter always clears formatString first, while
    /// formatIndex keeps its incoming value unless a branch or the final fallback sets it. The
    /// ignoreCellType flag turns off the fixed indexes for text, button, slider and multi-option
    /// types, and its negation goes to the ExcelNumberFormatter helpers.
    /// </summary>
    internal static void ResolveFormatString(ref string formatString, ref short formatIndex, FarPoint.Win.Spread.CellType.IFormatter formatter, FarPoint.Win.Spread.CellType.ICellType cellType, bool ignoreCellType = false)
    {
        // With no formatter the index becomes 0 and formatString keeps whatever the caller passed
        // in.
        if (formatter == null)
            formatIndex = 0;
        else
        {
            // Cleared so that a branch that sets nothing leaves null, which the fallback check at
            // the end depends on.
            formatString = null;
            if (formatter is GeneralFormatter)
            {
                GeneralFormatter generalFormatter = formatter as GeneralFormatter;
                if (!string.IsNullOrEmpty(generalFormatter.FormatString))
                    formatString = generalFormatter.FormatString;
                else if (generalFormatter.IsDateFormat)
                {
                    ExcelNumberFormatter numberFormatter = new ExcelNumberFormatter();
                    formatString = numberFormatter.GetDatePattern(generalFormatter.DateTimeFormat, "d", !ignoreCellType, ref formatIndex);
                }
                else
                {
                    ExcelNumberFormatter numberFormatter = new ExcelNumberFormatter();
                    // Any NumberFormat given makes it a number kind; with none it is general.
                    formatString = numberFormatter.BuildNumberFormat(generalFormatter.NumberFormat, generalFormatter.NumberFormat != null ? ExcelNumberFormatter.FormatKind.Number : ExcelNumberFormatter.FormatKind.None2, false, false, false, FarPoint.Win.Spread.CellType.LeadingZero.No, ref formatIndex, !ignoreCellType);
                }
            }
            else if (formatter is GeneralCellType)
            {
                GeneralCellType generalCellType = (GeneralCellType)formatter;
                FormatNumberText(generalCellType.FormatString, generalCellType.IsDateFormat, generalCellType.DateTimeFormat, generalCellType.NumberFormat, generalCellType.NegativeRed, ref formatString, ref formatIndex);
            }
            else
            {
                // When ignoreCellType is true, a text cell skips this branch and the ones below
                // it; since it matches none of them, it leaves both values unchanged.
                if ((formatter is TextCellType || formatter is RichTextCellType) && !ignoreCellType)
                    formatIndex = 49;
                else if (formatter is ButtonCellType && !ignoreCellType)
                    formatIndex = 1;
                else if (formatter is IDateTimeCellType)
                {
                    ExcelNumberFormatter numberFormatter = new ExcelNumberFormatter();
                    // The flag is true only when no separate cell type was given. The formatter's
                    // DateTimeFormat is then changed to ShortDateWithTime just for the
                    // GetDateCellFormat call.
                    bool flag = cellType == null && formatter is IDateTimeCellType;
                    DateTimeFormat dateTimeFormat = DateTimeFormat.ShortDateWithTime;
                    try
                    {
                        if (flag)
                        {
                            dateTimeFormat = ((IDateTimeCellType)formatter).DateTimeFormat;
                            ((IDateTimeCellType)formatter).DateTimeFormat = DateTimeFormat.ShortDateWithTime;
                        }
                        formatString = numberFormatter.GetDateCellFormat((FarPoint.Win.Spread.CellType.ICellType)formatter, !ignoreCellType, ref formatIndex);
                    }
                    finally
                    {
                        // Runs even if GetDateCellFormat throws, so the formatter always gets its
                        // own DateTimeFormat back.
                        if (flag)
                            ((IDateTimeCellType)formatter).DateTimeFormat = dateTimeFormat;
                    }
                }
                else if (formatter is MaskCellType)
                    formatIndex = 0;
                else if (formatter is CheckBoxCellType)
                    formatIndex = 0;
                else if (formatter is SliderCellType && !ignoreCellType)
                    formatIndex = 1;
                else if (formatter is ComboBoxCellType)
                    formatIndex = 0;
                else if (formatter is HyperLinkCellType)
                    formatIndex = 0;
                else if (formatter is ProgressCellType)
                    formatIndex = 0;
                else if (formatter is MultiOptionCellType && !ignoreCellType)
                    formatIndex = 1;
                else if (formatter is NumberCellType)
                {
                    ExcelNumberFormatter numberFormatter = new ExcelNumberFormatter();
                    formatString = numberFormatter.GetCellFormat((FarPoint.Win.Spread.CellType.ICellType)formatter, ref formatIndex, !ignoreCellType);
                }
                else if (formatter is PercentCellType)
                {
                    ExcelNumberFormatter numberFormatter = new ExcelNumberFormatter();
                    formatString = numberFormatter.GetCellFormat((FarPoint.Win.Spread.CellType.ICellType)formatter, ref formatIndex, !ignoreCellType);
                }
                else if (formatter is CurrencyCellType)
                {
                    ExcelNumberFormatter numberFormatter = new ExcelNumberFormatter();
                    formatString = numberFormatter.GetCellFormat((FarPoint.Win.Spread.CellType.ICellType)formatter, ref formatIndex, !ignoreCellType);
                }
                else if (formatter is IOOXmlSupport)
                {
                    IOOXmlSupport ioOxmlSupport = formatter as IOOXmlSupport;
                    if (ioOxmlSupport != null)
                    {
                        // A null ExcelNumberFormat leaves formatString null, so the fallback below
                        // can still turn an index of -1 into 0.
                        if (ioOxmlSupport.ExcelNumberFormat != null)
                            formatString = ioOxmlSupport.ExcelNumberFormat;
                    }
                }
            }
            // An index of -1 with no string means nothing was resolved, so it becomes 0; for
            // example, a ComboBoxCellType or an unmatched formatter called with -1 ends with
            // formatString null and index 0.
            if (formatString == null && formatIndex == -1)
                formatIndex = 0;
        }
    }

    public void WriteFormattedSimple(string format, object style, bool isDate)
    {
        // The style's CellType must already be a GeneralCellType, as WriteTyped installs for the
        // numeric and date kinds; any other type makes the cast throw.
        StyleInfo styleInfo = (StyleInfo)style;
        ((GeneralCellType)styleInfo.CellType).SetFormatString(format, isDate);
    }

    public void WriteFormattedDefault(string format, IFormatProvider provider, object style)
    {
        // Delegates with negativeRed false, so the number path always clears the red-negatives
        // setting.
        WriteFormatted(format, provider, style, false);
    }

    public void WriteFormatted(string format, IFormatProvider provider, object style, bool negativeRed)
    {
        StyleInfo styleInfo = (StyleInfo)style;
        // The provider's type picks the path: date info marks the format as a date, number info
        // marks it as numeric and also sets NegativeRed.
        if (provider is DateTimeFormatInfo)
        {
            ((GeneralCellType)styleInfo.CellType).DateTimeFormat = (DateTimeFormatInfo)provider;
            ((GeneralCellType)styleInfo.CellType).SetFormatString(format, true);
        }
        else if (provider is NumberFormatInfo)
        {
            ((GeneralCellType)styleInfo.CellType).NumberFormat = (NumberFormatInfo)provider;
            ((GeneralCellType)styleInfo.CellType).SetFormatString(format, false);
            ((GeneralCellType)styleInfo.CellType).NegativeRed = negativeRed;
        }
        else
        {
            // Only this path checks the cell type, so with another provider a non-general cell is
            // left unchanged, while the two typed paths above cast without checking.
            if (!(styleInfo.CellType is GeneralCellType))
                return;
            ((GeneralCellType)styleInfo.CellType).SetFormatString(format, false);
        }
    }

    public void WriteTyped(FormatType formatType, object style)
    {
        FarPoint.Win.Spread.CellType.ICellType cellType = null;
        // Every numeric, date and picture kind shares GeneralCellType; any FormatType not listed
        // leaves cellType null, which clears the style's CellType.
        switch (formatType)
        {
            case FormatType.General:
            case FormatType.Number:
            case FormatType.Currency:
            case FormatType.DateTime:
            case FormatType.Percent:
            case FormatType.Accounting:
            case FormatType.Date:
            case FormatType.Time:
            case FormatType.Picture:
                cellType = new GeneralCellType();
                break;
            case FormatType.Text:
                cellType = new TextCellType();
                break;
            case FormatType.Mask:
                cellType = new MaskCellType();
                break;
        }
        ((StyleInfo)style).CellType = cellType;
    }

    public bool SetCellValue(short sheetIndex, int row, int column, object value)
    {
        // Writes straight to the sheet's data model with no bounds check, so the method returns
        // true whenever SetValue does not throw.
        this.spreadControl.Sheets[sheetIndex].DataModel.SetValue(row, column, value);
        return true;
    }

    internal short GetStyleIndex(StyleInfo style, bool markStyle)
    {
        if (style != null)
        {
            style.x = markStyle;
            // Transparent is turned into Empty before the lookup, so the normalized color is the
            // one compared and stored.
            if (markStyle)
            {
                if (style.BackColor.Equals((object)Color.Transparent))
                    style.BackColor = Color.Empty;
            }
        }
        int index = this.FindStyleIndex(style);
        if (index == -1)
        {
            // New indexes are the current count, so they run 0, 1, 2 in order of first insertion,
            // and StyleInfos[i] holds the style for index i.
            index = this.StyleIndex.Count;
            this.StyleInfos.Add(style);
            this.StyleIndex.Add(style, index);
        }
        // The index is cast to short for the caller.
        return (short)index;
    }

    private int FindStyleIndex(StyleInfo style)
    {
        // The keys are in comparison order, not insertion order, so a match's index is read from
        // Values at the same position rather than being the position itself.
        IList<StyleInfo> list = this.StyleIndex.Keys;
        int index1 = 0;
        int index2 = this.StyleIndex.Count - 1;
        while (index1 <= index2)
        {
            // The shift halves the sum; for example, bounds 0 and 5 give 5 >> 1 = 2.
            int index3 = index1 + index2 >> 1;
            int num = ((IComparable<StyleInfo>)style).CompareTo(list[index3]);
            if (num == 0)
                return this.StyleIndex.Values[index3];
            if (num > 0)
                index1 = index3 + 1;
            else
                index2 = index3 - 1;
        }
        // -1 tells GetStyleIndex that no equal style is stored yet, so it adds one.
        return -1;
    }
}
