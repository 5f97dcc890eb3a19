using FarPoint.Win.Spread;

/// <summary>
/// The state of the shape editor as one pane of a view shows it: the view and sheet, the pane
/// offsets, the pixel bounds of the edited object (kept in Width, OffsetY, Height and Layer, see
/// ShapeEditor.CreateShapeInfo), its anchors, the pending move or resize, the interaction in
/// progress, and the selected node of a free-form shape.
/// </summary>
internal class ShapeEditState
{
    public SpreadView Viewport;
    public SpreadWorksheet2 Sheet;
    public bool IsSelected;
    public GrapeCity.Drawing.Size Extent;
    public GrapeCity.Drawing.Size MinSize;
    public int OffsetX;
    public int Width;
    public int OffsetY;
    public int Height;
    public int Layer;
    public GrapeCity.Spreadsheet.Drawing.AnchorPoint StartAnchor;
    public GrapeCity.Spreadsheet.Drawing.AnchorPoint EndAnchor;
    public GrapeCity.Spreadsheet.Drawing.ResizeAnchor ResizeAnchor;
    public GrapeCity.Spreadsheet.Drawing.Shape Drawing;
    public float ScaleX;
    public float ScaleY;
    public bool IsLocked;
    public bool IsGrouped;
    public GrapeCity.Drawing.Size Bounds;
    public double Angle;
    public ShapeInteraction Geometry;
    public GrapeCity.Spreadsheet.Drawing.ConnectorDirection ConnectorDirection;
    public GrapeCity.Drawing.Point StartPoint;
    public GrapeCity.Drawing.Point EndPoint;
    public GrapeCity.Spreadsheet.Drawing.DrawingObject DrawingObject;
    public bool IsConnected;
    public System.Drawing.Rectangle ClipRectangle;
    public bool IsFreeForm;
    public int Right;
    public int Bottom;
    public GrapeCity.Spreadsheet.Commands.AdjustEditingShapeTypes AdjustMode;
    public int Left;
    public int Top;
    public GrapeCity.Spreadsheet.API.Drawing.FreeFormNode FreeFormNode;
    public bool IsHiddenShape;
    public double Radius;
}
