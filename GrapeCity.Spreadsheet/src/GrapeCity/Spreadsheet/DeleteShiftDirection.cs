namespace GrapeCity.Spreadsheet
{
    /// <summary>Which way the cells after a deletion move in.</summary>
    public enum DeleteShiftDirection
    {
        ShiftToLeft = 0,
        ShiftUp = 1,
        EntireRow = 2,
        EntireColumn = 3,
    }
}
