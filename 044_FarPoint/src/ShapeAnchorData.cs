/*
 * Mutable struct that groups a shape's placement data. It holds start and end anchors, four edge
 * offsets, visibility and print flags, and the owning worksheet and cell index. It also holds the
 * resize mode, size limits, target shape, rotation and a painting context.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;

internal struct ShapeAnchorData
{
    internal AnchorPoint StartAnchor;
    internal AnchorPoint EndAnchor;
    internal int LeftOffset;
    internal int TopOffset;
    internal int RightOffset;
    internal int BottomOffset;
    private bool reservedFlag;
    internal bool IsVisible;
    internal bool IsPrintable;
    /// <summary>
    /// Owner, TargetShape and Extra are class references, so copying the struct shares those
    /// objects rather than duplicating them.
    /// </summary>
    internal Worksheet Owner;
    internal int RowIndex;
    internal int ColumnIndex;
    internal ResizeAnchor ResizeMode;
    internal Size MinimumSize;
    internal Size MaximumSize;
    internal Shape TargetShape;
    internal float Rotation;
    internal CellPaintingContext Extra;
}
