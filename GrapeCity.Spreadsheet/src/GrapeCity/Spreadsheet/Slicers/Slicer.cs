namespace GrapeCity.Spreadsheet.Slicers
{
    /// <summary>A slicer on a sheet: buttons for the items of its cache's field, in a frame.</summary>
    public class Slicer : Drawing.GraphicObject, ISlicer
    {
        public Slicer(SlicerCache cache, string name)
            : base(null)
        {
            SlicerCache = cache;
            Name = name;
            cache?.Slicers.Add(this);
        }

        /// <summary>True when the slicer shows its header (its caption and clear-filter button).</summary>
        public bool DisplayHeader { get; set; } = true;

        public string Caption { get; set; }

        public SlicerCache SlicerCache { get; }

        public bool MultiSelect { get; set; }

        /// <summary>The item under the mouse, or -1.</summary>
        public int HoveredIndex { get; set; } = -1;

        public int ColumnCount { get; set; } = 1;
    }
}
