namespace GrapeCity.Spreadsheet
{
    /// <summary>A header or footer area of a sheet.</summary>
    public interface IColumnHeader
    {
        bool Visible { get; set; }

        int RowCount { get; set; }

        IRange Cells { get; }
    }
}
