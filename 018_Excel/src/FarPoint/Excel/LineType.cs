namespace FarPoint.Excel
{
    /// <summary>
    /// The slot of each cell border in the border style and border color arrays of an XF.
    /// </summary>
    public enum LineType
    {
        Left = 0,
        Top = 1,
        Right = 2,
        Bottom = 3,
        Diagonal = 4,
    }
}
