/// <summary>
/// Base of the text formats of a chart read from or written to a file (the cell-like text of titles
/// and labels, and the styles of chart parts); the chart model of chartex.cs derives from it.
/// </summary>
internal abstract class TextFormatBase
{
    /// <summary>The rotation of the text, in degrees.</summary>
    public abstract int TextRotation { get; set; }

    /// <summary>The direction of the text.</summary>
    public abstract FarPoint.Excel.TextVerticalType VerticalText { get; set; }
}
