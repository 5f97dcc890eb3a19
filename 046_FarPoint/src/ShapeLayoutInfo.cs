using FarPoint.Win.Spread;

/// <summary>
/// What a drawing context needs to lay out and print the drawing objects of a region: the sheet,
/// the anchors and cells of the region, its pixel bounds, the zoom, the output resolution and
/// the painter of the cells. The shape editor fills it for a print region (see its
/// CreatePrintContext for which value goes into which field).
/// </summary>
internal struct ShapeLayoutInfo
{
    public SpreadWorksheet2 Worksheet;
    public GrapeCity.Drawing.Size Size;
    public GrapeCity.Drawing.Size OriginalSize;
    public GrapeCity.Spreadsheet.Drawing.AnchorPoint StartAnchor;
    public GrapeCity.Spreadsheet.Drawing.AnchorPoint EndAnchor;
    public int StartRow;
    public int StartColumn;
    public int EndRow;
    public int EndColumn;
    public int ZOrder;
    public int Rotation;
    public bool IsPrinted;
    public bool IsVisible;
    public GrapeCity.Spreadsheet.Drawing.ResizeAnchor ResizeMode;
    public GrapeCity.Spreadsheet.Drawing.Shape ShapeRef;
    public float Scale;
    public SpreadCellPainter Transform;
    /// <summary>Horizontal resolution of the output device, in dots per inch.</summary>
    public float DpiX;
    /// <summary>Vertical resolution of the output device, in dots per inch.</summary>
    public float DpiY;
}
