namespace FarPoint.Excel
{
    /// <summary>
    /// How an extended color is given (XColor structures).
    /// </summary>
    public enum XColorType : short
    {
        XCLRAUTO = 0,
        XCLRINDEXED = 1,
        XCLRRGB = 2,
        XCLRTHEMED = 3,
        XCLRNINCHED = 4,
    }
}
