namespace GrapeCity.Spreadsheet
{
    /// <summary>One sparkline: its cell and its data.</summary>
    public interface ISparkline
    {
        int Row { get; }

        int Column { get; }

        Reference DataRange { get; }
    }
}
