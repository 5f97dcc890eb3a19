/*
 * Stores one shape's cell anchor: its start and end cell, extra row and column span counts, an
 * order, an index, an optional name and pixel bounds. Every setter ignores invalid input (a
 * negative number, or an empty rectangle for Bounds) and keeps the old value. Once a position is
 * set, it cannot go back to the -1 "not set" value.
 */
using System;
using System.Drawing;
using System.ComponentModel;

[Serializable]
internal class CellAnchor
{
    /// <summary>
    /// Start and end positions begin at -1, meaning not set. The setters reject negatives, so only
    /// a fresh instance or a clone of one holds -1.
    /// </summary>
    private int startRow = -1;
    private int startColumn = -1;
    private int order;
    private int index;
    private int endRow = -1;
    private int endColumn = -1;
    private int rowSpanExtra;
    private int columnSpanExtra;
    private string name;

    /// <summary>
    /// A negative row or column is ignored by the setters, so that coordinate stays -1.
    /// </summary>
    public CellAnchor(int row, int column)
    {
        StartRow = row;
        StartColumn = column;
    }

    /// <summary>
    /// A name-only anchor leaves every position at -1. The name can be set only here, because Name
    /// has no setter.
    /// </summary>
    public CellAnchor(string name)
    {
        this.name = name;
    }

    public CellAnchor()
    {

    }
    /// <summary>
    /// Copies the positions, index, order and both span extras into a new instance. Row span goes
    /// through its setter, which gives the same result because the source value is already zero or
    /// more.
    /// </summary>
    public CellAnchor Clone()
    {
        CellAnchor clone = new CellAnchor();
        clone.startColumn = this.startColumn;
        clone.startRow = this.startRow;
        clone.endColumn = this.endColumn;
        clone.endRow = this.endRow;
        clone.index = this.index;
        clone.columnSpanExtra = this.columnSpanExtra;
        clone.order = this.order;
        clone.RowSpanExtra = this.RowSpanExtra;
        return clone;
    }

    public int StartRow
    {
        get
        {
            return startRow;
        }
        set
        {
            if (value >= 0)
            {
                startRow = value;
            }
        }
    }
    public int StartColumn
    {
        get
        {
            return startColumn;
        }
        set
        {
            if (value >= 0)
            {
                startColumn = value;
            }
        }
    }
    public int Order
    {
        get
        {
            return order;
        }
        set
        {
            if (value >= 0)
            {
                order = value;
            }
        }
    }
    public int Index
    {
        get
        {
            return index;
        }
        set
        {
            if (value >= 0)
            {
                index = value;
            }
        }
    }
    public int EndRow
    {
        get
        {
            return endRow;
        }
        set
        {
            if (value >= 0)
            {
                endRow = value;
            }
        }
    }
    public int EndColumn
    {
        get
        {
            return endColumn;
        }
        set
        {
            if (value >= 0)
            {
                endColumn = value;
            }
        }
    }
    /// <summary>
    /// The container adds one row to a shape's cell range when this is above zero. For example,
    /// StartRow 2, EndRow 5 and RowSpanExtra 1 give 4 rows instead of 3.
    /// </summary>
    public int RowSpanExtra
    {
        get
        {
            return rowSpanExtra;
        }
        set
        {
            if (value >= 0)
            {
                rowSpanExtra = value;
            }
        }
    }
    public int ColumnSpanExtra
    {
        get
        {
            return columnSpanExtra;
        }
        set
        {
            if (value >= 0)
            {
                columnSpanExtra = value;
            }
        }
    }
    public string Name
    {
        get
        {
            return name;
        }
    }
    /// <summary>
    /// Starts empty. Assigning an empty rectangle keeps the previous value, so Bounds cannot be
    /// cleared through the property.
    /// </summary>
    Rectangle rectangle = Rectangle.Empty;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public Rectangle Bounds
    {
        get
        {
            return rectangle;
        }
        set
        {
            if (!value.IsEmpty)
            {
                rectangle = value;
            }
        }
    }

}
