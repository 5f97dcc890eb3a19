namespace FarPoint.Excel
{
    /// <summary>
    /// The kind of a sheet substream of a workbook (the dt field of its BOF record).
    /// </summary>
    internal enum SheetKind
    {
        Worksheet = 0,
        Chart = 1,
        MacroSheet = 2,
        DialogSheet = 3,
    }
}
