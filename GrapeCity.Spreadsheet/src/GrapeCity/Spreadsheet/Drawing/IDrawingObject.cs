namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>An object drawn on a sheet.</summary>
    public interface IDrawingObject
    {
        string Name { get; set; }

        bool Visible { get; set; }

        bool PrintObject { get; set; }
    }
}
