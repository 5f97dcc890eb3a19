namespace GrapeCity.Spreadsheet.Slicers
{
    /// <summary>The order of a slicer's items.</summary>
    public enum SlicerSort
    {
        Ascending = 0,
        Descending = 1,
    }
}
