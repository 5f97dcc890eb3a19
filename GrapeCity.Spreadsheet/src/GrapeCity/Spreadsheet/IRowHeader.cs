namespace GrapeCity.Spreadsheet
{
    /// <summary>A header or footer area of a sheet.</summary>
    public interface IRowHeader
    {
        bool Visible { get; set; }

        int ColumnCount { get; set; }

        IRange Cells { get; }
    }
}
