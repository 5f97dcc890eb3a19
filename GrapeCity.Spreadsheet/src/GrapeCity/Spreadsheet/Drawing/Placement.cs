namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>How a drawing object follows the cells under it: moving with them, moving and sizing with them, or not at all.</summary>
    public enum Placement
    {
        Move = 0,
        MoveAndSize = 1,
        FreeFloating = 2,
    }
}
