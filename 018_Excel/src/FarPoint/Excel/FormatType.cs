namespace FarPoint.Excel
{
    /// <summary>
    /// The kind of number format a cell style carries (JalneFenXF.CellType).
    /// </summary>
    public enum FormatType
    {
        General = 0,
        Number = 1,
        Currency = 2,
        Percent = 3,
        Scientific = 4,
        Fraction = 5,
        DateTime = 6,
        ElapsedTime = 7,
        Float = 8,
        Text = 9,
        /// <summary>A number format without decimals ("0", "#,##0").</summary>
        Integer = 10,
    }
}
