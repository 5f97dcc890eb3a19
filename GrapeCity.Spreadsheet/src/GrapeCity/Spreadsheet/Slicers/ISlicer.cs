namespace GrapeCity.Spreadsheet.Slicers
{
    /// <summary>A slicer as its settings dialog sees it.</summary>
    public interface ISlicer
    {
        string Name { get; set; }

        string Caption { get; set; }

        bool DisplayHeader { get; set; }

        SlicerCache SlicerCache { get; }
    }
}
