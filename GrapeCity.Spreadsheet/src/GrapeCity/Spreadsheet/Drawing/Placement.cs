namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>Placement values as the callers name them.</summary>
    public enum Placement
    {
        Move = 0,
        MoveAndSize = 1,
    }
}
