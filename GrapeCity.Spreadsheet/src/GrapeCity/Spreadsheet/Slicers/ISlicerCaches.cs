namespace GrapeCity.Spreadsheet.Slicers
{
    /// <summary>The slicer caches of a workbook.</summary>
    public interface ISlicerCaches
    {
        int Count { get; }

        SlicerCache this[int index] { get; }

        SlicerCache this[string name] { get; }
    }
}
