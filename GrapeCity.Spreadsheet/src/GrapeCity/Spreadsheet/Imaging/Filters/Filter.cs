namespace GrapeCity.Spreadsheet.Imaging.Filters
{
    /// <summary>A change a painter makes to an image (an icon) before drawing it.</summary>
    public abstract class Filter
    {
    }
}
