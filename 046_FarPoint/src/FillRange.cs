using FarPoint.Win.Spread;

/// <summary>
/// Describes a range of cells that is being filled on a sheet.
/// </summary>
internal class FillRange
{
    /// <summary>
    /// StartRow and StartColumn are stored apart from Top and Left and are never derived from them
    /// here.
    /// </summary>
    public int StartRow;
    public int StartColumn;
    public int Top;
    public int Left;
    public int TopSpan;
    public int LeftSpan;
    public bool IsActive;
    public FillDirection Direction;
    public bool KeepFormats;
    public SheetView Sheet;
    public int Extent;

    /// <summary>
    /// Gets the height of the range including the extent when filling down.
    /// </summary>
    public int Height
    {
        // This is the bottom edge, not a row count. For example, Top 2, TopSpan 3 and Extent 4
        // filling down give 9, and filling right gives 5.
        get { return this.Top + this.TopSpan + (this.Direction == FillDirection.Down ? this.Extent : 0); }
    }

    /// <summary>
    /// Gets the width of the range including the extent when filling right.
    /// </summary>
    public int Width
    {
        // This is the right edge, not a column count. For example, Left 1, LeftSpan 2 and Extent 5
        // filling right give 8; any other direction gives 3.
        get { return this.Left + this.LeftSpan + (this.Direction == FillDirection.Right ? this.Extent : 0); }
    }

    public FillRange(SheetView sheet, int startRow, int startColumn, int top, int left, int topSpan, int leftSpan, int extent, FillDirection direction, bool keepFormats)
    {
        this.Sheet = sheet;
        this.Top = top;
        this.Left = left;
        this.TopSpan = topSpan;
        this.LeftSpan = leftSpan;
        this.Direction = direction;
        this.KeepFormats = keepFormats;
        this.Extent = extent;
        this.StartColumn = startColumn;
        this.StartRow = startRow;
    }
}
