namespace FarPoint.Excel
{
    /// <summary>
    /// Whether a written workbook carries its own PALETTE: not decided yet, never, or with the
    /// colors of the file placed into the rows the standard colors leave free.
    /// </summary>
    internal enum eCustomizeColors : byte
    {
        NotSet = 0,
        DoNotUse = 1,
        RemainingColors = 2,
    }
}
