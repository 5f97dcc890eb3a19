namespace GrapeCity.Spreadsheet.Imaging.Filters
{
    /// <summary>Draws the image in shades of grey.</summary>
    public sealed class GrayscaleFilter : Filter
    {
        public static readonly GrayscaleFilter Instance = new GrayscaleFilter();
    }
}
