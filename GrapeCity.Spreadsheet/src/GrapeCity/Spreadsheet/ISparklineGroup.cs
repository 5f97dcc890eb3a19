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

        void Delete();
    }
}
