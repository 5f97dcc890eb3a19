namespace GrapeCity.Spreadsheet
{
    /// <summary>The indexed colours of a workbook.</summary>
    public interface IColorPalette
    {
        int Count { get; }

        Color this[int index] { get; set; }
    }
}
