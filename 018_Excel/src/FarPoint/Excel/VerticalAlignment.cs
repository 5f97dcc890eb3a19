namespace FarPoint.Excel
{
    /// <summary>The vertical alignment of the text of a chart element.</summary>
    public enum VerticalAlignment
    {
        Top,
        Center,
        Bottom,
        Justify,
        Distributed,
    }
}
