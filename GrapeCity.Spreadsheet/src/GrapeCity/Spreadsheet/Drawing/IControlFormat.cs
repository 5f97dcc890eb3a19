namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>The settings of a form control shape (linked cell, list range, value and its bounds).</summary>
    public interface IControlFormat
    {
        string LinkedCell { get; set; }

        string ListFillRange { get; set; }

        int DropDownLines { get; set; }

        decimal Value { get; set; }

        decimal Min { get; set; }

        decimal Max { get; set; }

        decimal SmallChange { get; set; }

        decimal LargeChange { get; set; }

        /// <summary>How many items of a list box may be selected.</summary>
        SelectionMode MultiSelect { get; set; }
    }
}
