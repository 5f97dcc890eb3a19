/*
 * Modifier that replaces or clears the formatter carried in a number format's
 * WinNumberFormatExtendData while keeping the format code. It returns the input format itself when
 * no change is needed.
 */
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.API;
using FarPoint.Win.Spread.CellType;
using IFormatter = FarPoint.Win.Spread.CellType.IFormatter;

internal class FormatterNumberFormatModifier : NumberFormatExtendDataModifier
{
    //=----------------------------------------------------------------
    // Constructor
    //=----------------------------------------------------------------
    public FormatterNumberFormatModifier(IFormatter formatter)
    {
        this.formatter = formatter;
    }

    //=----------------------------------------------------------------
    // Fields
    //=----------------------------------------------------------------
    IFormatter formatter;

    //=----------------------------------------------------------------
    // Modify
    //=----------------------------------------------------------------
    protected override NumberFormat Modify(NumberFormat format)
    {
        var info = format.CellType as WinNumberFormatExtendData;
        // A new format is built in two cases: to clear a formatter (this.formatter is null but
        // info.Formatter is set), or to install a formatter that differs by reference from the
        // current one. A UniversalCellType formatter never triggers replacement, so format comes
        // back unchanged.
        if ((this.formatter == null && info != null && info.Formatter != null)
            || (this.formatter != null && (info == null || this.formatter != info.Formatter) && !(this.formatter is UniversalCellType)))
        {
            if (info == null)
            {
                info = new WinNumberFormatExtendData();
            }
            else
            {
                // CreateCopy builds a new object, so the original format's extend data keeps its
                // own formatter.
                info = info.CreateCopy();
            }
            info.Formatter = this.formatter;
            return new NumberFormat(format.FormatCode, info);
        }

        return format;
    }
}
