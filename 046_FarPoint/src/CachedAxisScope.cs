/*
 * Column lookups for one sheet go through a horizontal axis cache that stays registered with the
 * sheet's CachedLinearRangeAxisManager from construction until Dispose. Queries map a pixel
 * position to a column, or a column to its horizontal extent. After Dispose, or with a null sheet,
 * they return -1 or Rectangle.Empty.
 */
using System;
using System.Drawing;
using FarPoint.Win.Spread;


internal class CachedAxisScope : IDisposable
{
	public CachedAxisScope(SheetView sheet)
	{
		if (sheet != null)
		{
			LinearRangeAxisCache axis = new LinearRangeAxis(sheet, sheet.ScaleDimensionX, false);
			sheet.CachedLinearRangeAxisManager.AddChild(axis);
			this.linearAxis = axis;
			this.sheetView = sheet;
			((LinearRangeAxis)axis).ApplyZoomToAxes();
		}
	}

	public void Dispose()
	{
		if (this.sheetView != null && this.linearAxis != null)
		{
			this.sheetView.CachedLinearRangeAxisManager.RemoveChild(this.linearAxis);
			this.sheetView = null;
			// Clearing both fields makes a second Dispose a no-op and turns later lookups into
			// their empty results.
			this.linearAxis = null;
		}
	}

	public int GetColumn(int position)
	{
		int offset;
		return this.GetColumnAndOffset(position, out offset);
	}

	public int GetColumnAndOffset(int position, out int offset)
	{
		offset = 0;
		if (this.linearAxis == null || position < 0)
		{
			return -1;
		}
		int column;
		this.linearAxis.FindColumnExtent(position, false, out column, out offset);
		// A hit past the last column is clamped: with 10 columns, a reported column 12 returns 9.
		if (column >= this.sheetView.ColumnCount)
		{
			column = this.sheetView.ColumnCount - 1;
		}
		return column;
	}

	public Rectangle GetColumnBounds(int column)
	{
		if (this.linearAxis == null)
		{
			return Rectangle.Empty;
		}
		int start = 0;
		int size = 0;
		if (this.sheetView.ColumnCount > 0)
		{
			this.linearAxis.GetColumnBounds(column, out start, out size);
		}
		// Only X and Width carry data here; Y and Height are always -1.
		return new Rectangle(start, -1, size, -1);
	}

	public Rectangle GetTotalBounds()
	{
		if (this.linearAxis == null)
		{
			return Rectangle.Empty;
		}
		int start = 0;
		int size = 0;
		if (this.sheetView.ColumnCount > 0)
		{
			this.linearAxis.GetColumnBounds(this.sheetView.ColumnCount - 1, out start, out size);
		}
		return new Rectangle(Point.Empty, new Size(start + size, 0));
	}


	protected internal LinearRangeAxisCache linearAxis;

	protected SheetView sheetView;
}
