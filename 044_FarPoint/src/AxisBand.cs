using System;

/// <summary>
/// Represents row/column header information.
/// </summary>
internal class AxisBand
{
    private int m_info;
    private int m_pos;
    private int m_size;

    /// <summary>
    /// Initializes a new instance of the <see cref="T:AxisBand"/> class.
    /// </summary>
    /// <param name="info">The value of the row/column index.</param>
    /// <param name="pos">The value of the row/column position.</param>
    /// <param name="size">The value of the row/column size.</param>
    public AxisBand(int info, int pos, int size)
    {
        this.m_info = info;
        this.m_pos = pos;
        this.m_size = size;
    }

    /// <summary>
    /// Gets the value of the row/column index.
    /// </summary>
    /// <value>The row/column index.</value>
    public int Index
    {
        get
        {
            return this.m_info;
        }
    }
    /// <summary>
    /// Gets the value of the row/column position.
    /// </summary>
    /// <value>The row/column position.</value>
    public int Start
    {
        get
        {
            return this.m_pos;
        }
    }
    /// <summary>
    /// Gets the value of the row/column size.
    /// </summary>
    /// <value>The row/column size.</value>
    public int Size
    {
        get
        {
            return this.m_size;
        }
    }
    /// <summary>
    /// Gets the position just past the end of the row/column.
    /// </summary>
    /// <value>The row/column end position. </value>
    public int End
    {
        get
        {
            return (this.m_pos + this.m_size);
        }
    }

    /// <summary>
    /// Determines if the specified position lies within the extent of the row/column.
    /// </summary>
    /// <param name="xy">The position. </param>
    /// <returns>
    /// <c>true</c> if the specified position lies within the extent of the row/column; otherwise, <c>false</c>.
    /// </returns>
    public bool Contains(int xy)
    {
        // The start is inclusive and the end exclusive, so a band of size 0 contains no position.
        return (((this.m_pos <= xy) && (xy < (this.m_pos + this.m_size))));
    }

    /// <summary>
    /// Determines if the row/column has a size and overlaps the horizontal extent of the rectangle.
    /// </summary>
    /// <param name="other">The rectangle to test.</param>
    /// <returns>
    /// <c>true</c> if the row/column overlaps the rectangle horizontally; otherwise, <c>false</c>.
    /// </returns>
    public bool Intersects(System.Drawing.Rectangle other)
    {
        // Only the X extent of the rectangle is tested; its Y and Height are ignored. Bands of
        // size 0 never intersect.
        return ((this.m_size > 0) && ((this.m_pos < (other.X + other.Width)) && (other.X < (this.m_pos + this.m_size))));
    }

}
