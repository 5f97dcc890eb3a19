namespace GrapeCity.Spreadsheet
{
    /// <summary>Which edge (or inner line) of a cell or block a border is drawn on.</summary>
    public enum BordersIndex
    {
        EdgeLeft = 0,
        EdgeTop = 1,
        EdgeRight = 2,
        EdgeBottom = 3,
        InsideVertical = 4,
        InsideHorizontal = 5,
        DiagonalDown = 6,
        DiagonalUp = 7,
    }
}
