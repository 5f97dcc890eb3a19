namespace FarPoint.Excel
{
    /// <summary>The horizontal alignment of the text of a drawing object (the TXO record's codes).</summary>
    public enum DrawingTextHorizontalAlignment
    {
        Left = 1,
        Center = 2,
        Right = 3,
        Justified = 4,
        Distributed = 7,
    }
}
