/*
 * Describes a rectangular block of cells on a sheet for a fill: its start cell, spans, direction,
 * group and sequence numbers, and state flags. RowEnd and ColumnEnd add the span to the start and
 * add ExtraSpan only along the fill direction. Example: Row 2, RowSpan 3, ExtraSpan 4 gives RowEnd
 * 9 when going Down and 5 when going Right.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

internal class FillRegion
{
    public int Sequence;

    public int Group;

    public int Row;

    public int Column;

    public int RowSpan;

    public int ColumnSpan;

    public bool IsDirty;

    public FillDirection Direction;

    public bool IsFilled;

    public SheetView Sheet;

    public int ExtraSpan;

    public int RowEnd
    {
        get
        {
            return this.Row + this.RowSpan + ((this.Direction != FillDirection.Down) ? 0 : this.ExtraSpan);
        }
    }

    public int ColumnEnd
    {
        get
        {
            return this.Column + this.ColumnSpan + ((this.Direction != FillDirection.Right) ? 0 : this.ExtraSpan);
        }
    }

    /// <summary>
    /// IsDirty is not set here and starts false.
    /// </summary>
    public FillRegion(SheetView sheet, int sequence, int group, int row, int column, int rowSpan, int columnSpan, int extraSpan, FillDirection direction, bool isFilled)
    {
        this.Sheet = sheet;
        this.Row = row;
        this.Column = column;
        this.RowSpan = rowSpan;
        this.ColumnSpan = columnSpan;
        this.Direction = direction;
        this.IsFilled = isFilled;
        this.ExtraSpan = extraSpan;
        this.Group = group;
        this.Sequence = sequence;
    }
}
