namespace GrapeCity.Spreadsheet
{
    /// <summary>How formulas write cell references.</summary>
    public enum ReferenceStyle
    {
        A1 = 0,
        R1C1 = 1,
    }
}
