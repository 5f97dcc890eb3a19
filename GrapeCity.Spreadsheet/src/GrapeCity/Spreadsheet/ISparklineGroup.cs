namespace GrapeCity.Spreadsheet
{
    /// <summary>A group of sparklines drawn alike.</summary>
    public interface ISparklineGroup
    {
        SparkType Type { get; set; }

        Color SeriesColor { get; set; }

        double LineWeight { get; set; }

        bool DisplayHidden { get; set; }

        DisplayBlanksAs DisplayBlanksAs { get; set; }

        SparklineAxes Axes { get; }

        SparklinePoints Points { get; }

        /// <summary>The cells the group's sparklines read, as one reference with its sheet ("Sheet1!A2:D5"); empty for none.</summary>
        string SourceData { get; }

        void Delete();
    }
}
