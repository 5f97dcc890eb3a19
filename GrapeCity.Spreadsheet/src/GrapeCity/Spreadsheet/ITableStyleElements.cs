namespace GrapeCity.Spreadsheet
{
    /// <summary>The parts of a table style, by kind (the header row, the stripes, the totals row...).</summary>
    public interface ITableStyleElements
    {
        TableStyleElement this[TableStyleElementType type] { get; }
    }
}
