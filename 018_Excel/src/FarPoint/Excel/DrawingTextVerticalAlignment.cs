namespace FarPoint.Excel
{
    /// <summary>The vertical alignment of the text of a drawing object (the TXO record's codes).</summary>
    public enum DrawingTextVerticalAlignment
    {
        Top = 1,
        Middle = 2,
        Bottom = 3,
        Justified = 4,
        Distributed = 7,
    }
}
