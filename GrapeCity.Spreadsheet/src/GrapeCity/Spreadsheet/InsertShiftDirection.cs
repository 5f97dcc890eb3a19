namespace GrapeCity.Spreadsheet
{
    /// <summary>Which way the cells at an insertion move aside.</summary>
    public enum InsertShiftDirection
    {
        Right = 0,
        Down = 1,
        EntireRow = 2,
        EntireColumn = 3,
    }
}
