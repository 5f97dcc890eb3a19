namespace FarPoint.Excel
{
    /// <summary>
    /// The base unit of a date category axis (AxcExt record).
    /// </summary>
    public enum DateUnit : short
    {
        Day = 0,
        Month = 1,
        Year = 2,
    }
}
