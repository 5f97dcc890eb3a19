using FarPoint.Win.Spread.CellType;
using GrapeCity.Spreadsheet;
using IFormatter = FarPoint.Win.Spread.CellType.IFormatter;

/// <summary>
/// Gives the number formats of a block of styles the formatter of a cell type (the formatter is the
/// host data of the number format, its format code kept); a cell type without a formatter drops it.
/// Applied with StyleExtendModifier when a cell type is set on cells, rows or columns.
/// </summary>
internal class FormatterModifier : NumberFormatExtendDataModifier
{
    private readonly IFormatter formatter;

    public FormatterModifier(object cellType)
    {
        formatter = cellType as IFormatter;
    }

    protected override NumberFormat Modify(NumberFormat format)
    {
        string code = format != null ? format.FormatCode : string.Empty;
        if (formatter == null)
            return new NumberFormat(code);
        var data = new NumberFormatExtendData();
        data.Formatter = formatter;
        return new NumberFormat(code, data);
    }
}
