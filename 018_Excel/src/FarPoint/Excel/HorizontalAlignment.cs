namespace FarPoint.Excel
{
    /// <summary>The horizontal alignment of the text of a chart element.</summary>
    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right,
        Justify,
        Distributed,
    }
}
