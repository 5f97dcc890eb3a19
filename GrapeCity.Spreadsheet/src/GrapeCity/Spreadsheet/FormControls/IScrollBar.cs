namespace GrapeCity.Spreadsheet.FormControls
{
    /// <summary>A scroll bar or spinner form control.</summary>
    public interface IScrollBar
    {
        int Min { get; set; }

        int Max { get; set; }

        int Value { get; set; }

        int SmallChange { get; set; }

        int LargeChange { get; set; }
    }
}
