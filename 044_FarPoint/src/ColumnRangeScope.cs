/*
 * Maps horizontal pixel positions to sheet columns, and columns back to horizontal extents, using
 * a LinearAxisManager built from the sheet's ScaleDimensionX. The cache is passed to the sheet's
 * CachedLinearRangeAxisManager through m_a on construction, and the same object goes to m_b on
 * Dispose. Queries are only meaningful between those two points.
 */
using System;
using System.Drawing;
using FarPoint.Win.Spread;

/// <summary>
/// Registers a temporary column axis cache with a sheet and maps positions to columns while it is alive.
/// </summary>
internal class ColumnRangeScope : IDisposable
{
    protected internal LinearRangeAxisCache axisManager;
    protected SheetView sheetView;

    public ColumnRangeScope(SheetView sheet)
    {
        // With a null sheet both fields stay null, so every query returns -1 or Rectangle.Empty.
        if (sheet != null)
        {
            LinearRangeAxisCache cache = new LinearAxisManager(sheet, sheet.ScaleDimensionX, false);
            sheet.CachedLinearRangeAxisManager.m_a(cache);
            this.axisManager = cache;
            this.sheetView = sheet;
        }
    }

    public void Dispose()
    {
        // Dispose clears both fields, so a second Dispose does nothing and later queries return
        // the empty results.
        if (this.sheetView != null && this.axisManager != null)
        {
            this.sheetView.CachedLinearRangeAxisManager.m_b(this.axisManager);
            this.sheetView = null;
            this.axisManager = null;
        }
    }

    public int GetColumnAt(int position)
    {
        int offset;
        return GetColumnAtPosition(position, out offset);
    }

    public int GetColumnAtPosition(int position, out int offset)
    {
        offset = 0;
        // Negative positions and a disposed or sheetless scope both yield -1, with offset 0.
        if (this.axisManager == null || position < 0)
        {
            return -1;
        }
        int column;
        this.axisManager.m_n(position, false, out column, out offset);
        // Clamps to the last column. With ColumnCount 10, a reported column of 12 becomes 9. With
        // ColumnCount 0 the result is -1.
        if (column >= this.sheetView.ColumnCount)
        {
            column = this.sheetView.ColumnCount - 1;
        }
        return column;
    }

    public Rectangle GetColumnBounds(int column)
    {
        if (this.axisManager == null)
        {
            return Rectangle.Empty;
        }
        int start = 0;
        int size = 0;
        if (this.sheetView.ColumnCount > 0)
        {
            this.axisManager.m_j(column, out start, out size);
        }
        // Only X (start) and Width (size) carry data, and Y and Height are set to -1. With no
        // columns the result is (0, -1, 0, -1).
        return new Rectangle(start, -1, size, -1);
    }

    public Rectangle GetTotalBounds()
    {
        if (this.axisManager == null)
        {
            return Rectangle.Empty;
        }
        int start = 0;
        int size = 0;
        if (this.sheetView.ColumnCount > 0)
        {
            // The total width runs from 0 to the end of the last column. If the last column starts
            // at 300 and is 50 wide, the result is a rectangle at the origin, 350 wide and 0 high.
            this.axisManager.m_j(this.sheetView.ColumnCount - 1, out start, out size);
        }
        return new Rectangle(Point.Empty, new Size(start + size, 0));
    }
}
