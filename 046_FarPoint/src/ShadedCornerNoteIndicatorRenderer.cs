using System;
using FarPoint.Win.Spread;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>Notes indicator renderer that paints a shaded corner mark of configurable size.</summary>
/// <seealso cref="INoteIndicatorRenderer" />
internal class ShadedCornerNoteIndicatorRenderer : INoteIndicatorRenderer4
{
	/// <summary>
	/// Sizes in pixels before scaling; the constructor takes any size without checking it.
	/// </summary>
	internal const int DefaultSize = 8;
	internal const int LargeSize = 10;

	private int _size;

	internal ShadedCornerNoteIndicatorRenderer()
		: this(DefaultSize)
	{
	}

	internal ShadedCornerNoteIndicatorRenderer(int size)
	{
		_size = size;
	}

	/// <summary>Paints the indicator in the top right corner of the current cell using the default color.</summary>
	/// <param name="g">The Spread Graphics object.</param>
	/// <param name="x">The x position, in the target coordinate, where the note should be rendered.</param>
	/// <param name="y">The y position, in the target coordinate, where the note should be rendered.</param>
	/// <param name="width">The width of the note indicator.</param>
	/// <param name="height">The height of the note indicator.</param>
	public void Paint(Graphics g, int x, int y, int width, int height)
	{
        // Default color when the caller gives none.
        Paint(g, x, y, width, height, Color.FromArgb(255, 189, 103, 201));
	}

	/// <summary>Paints a colored indicator in the top right corner of the current cell.</summary>
	/// <param name="g">The Spread Graphics object.</param>
	/// <param name="x">The x position, in the target coordinate, where the note should be rendered.</param>
	/// <param name="y">The y position, in the target coordinate, where the note should be rendered.</param>
	/// <param name="width">The width of the note indicator.</param>
	/// <param name="height">The height of the note indicator.</param>
	/// <param name="indicatorColor">The color of the note indicator.</param>
	public void Paint(Graphics g, int x, int y, int width, int height, Color indicatorColor)
	{
		Brush brush = new SolidBrush(indicatorColor);
		Paint(g, x, y, width, height, brush, NoteIndicatorPosition.TopRight, false, 1f);
		brush.Dispose();
	}

	/// <summary>
	/// Paints a colored indicator in the specified corner of the current cell.
	/// </summary>
	/// <param name="g">The Spread Graphics object.</param>
	/// <param name="x">The x position, in the target coordinate, where the note should be rendered.</param>
	/// <param name="y">The y position, in the target coordinate, where the note should be rendered.</param>
	/// <param name="width">The width of the note indicator.</param>
	/// <param name="height">The height of the note indicator.</param>
	/// <param name="indicatorColor">The color of the note indicator.</param>
	/// <param name="indicatorPosition">The position of the corner in which to render the indicator.</param>
	/// <param name="rightToLeft"><b>true</b> if rendering in a right-to-left environment; False if rendering in a left-to-right environment.</param>
	public void Paint(Graphics g, int x, int y, int width, int height, Color indicatorColor, NoteIndicatorPosition indicatorPosition, bool rightToLeft)
	{
		Brush brush = new SolidBrush(indicatorColor);
		Paint(g, x, y, width, height, brush, indicatorPosition, rightToLeft, 1f);
		brush.Dispose();
	}

	/// <summary>
	/// Paints a colored note indicator in the specified corner of the current cell, scaled to the specified factor.
	/// </summary>
	/// <param name="g">The Spread Graphics object.</param>
	/// <param name="x">The x position, in the target coordinate, where the note should be rendered.</param>
	/// <param name="y">The y position, in the target coordinate, where the note should be rendered.</param>
	/// <param name="width">The width of the note indicator.</param>
	/// <param name="height">The height of the note indicator.</param>
	/// <param name="indicatorColor">The color of the note indicator.</param>
	/// <param name="indicatorPosition">The position of the corner in which to render the indicator.</param>
	/// <param name="rightToLeft"><b>true</b> if rendering in a right-to-left environment; False if rendering in a left-to-right environment.</param>
	/// <param name="scaleFactor">The scale factor applied to the indicator size.</param>
	public void Paint(Graphics g, int x, int y, int width, int height, Color indicatorColor, NoteIndicatorPosition indicatorPosition, bool rightToLeft, float scaleFactor)
	{
		Brush brush = new SolidBrush(indicatorColor);
		Paint(g, x, y, width, height, brush, indicatorPosition, rightToLeft, scaleFactor);
		brush.Dispose();
	}

	private void Paint(Graphics g, int x, int y, int width, int height, Brush brush, NoteIndicatorPosition indicatorPosition, bool rightToLeft, float scaleFactor)
	{
		GraphicsPath gp = new GraphicsPath();
		// Rounded half away from zero: size 8 at scale 1.5 gives 12 pixels.
		int size = (int)Math.Round(_size * scaleFactor, MidpointRounding.AwayFromZero);
		int right = x + width;
		int bottom = y + height;

		gp.StartFigure();
		switch (indicatorPosition)
		{
			case NoteIndicatorPosition.TopLeft:
				if (!rightToLeft)
                {
					x += 1;
				}
				// Besides the triangle, a size by size/2 rectangle is filled along the edge, so
				// the mark is a solid band with a triangle under it. Integer division: size 9
				// gives a band of 4 rows.
				g.FillRectangle(brush, x, y, size, size / 2);
				if (!rightToLeft)
                {
					gp.AddLine(x + size, y, x, y);
					gp.AddLine(x, y, x, y + size);
				}
				else
                {
					gp.AddLine(x, y, x + size, y);
					gp.AddLine(x + size, y, x + size, y + size);
				}
				break;

			case NoteIndicatorPosition.TopRight:
				// The band and the top edge always sit at the right side here, whatever the layout
				// direction; only the triangle's second edge changes.
				g.FillRectangle(brush, right - size, y, size, size / 2);
				gp.AddLine(right - size, y, right, y);
				if (!rightToLeft)
					gp.AddLine(right, y, right, y + size);
				else
					gp.AddLine(right, y, right - size, y + size);
				break;

			case NoteIndicatorPosition.BottomLeft:
				if (!rightToLeft)
                {
					x += 1;
					// Left-to-right bottom cases move up a row so the bottom line is drawn inside
					// the cell.
					bottom -= 1;
				}
				// The band sits flush against the bottom edge: its top is size/2 above bottom.
				g.FillRectangle(brush, x, bottom - size / 2, size, size / 2);
				if (!rightToLeft)
                {
					gp.AddLine(x, bottom - size - 1, x, bottom);
					// The bottom line runs one pixel past the band, as the left edge above starts
					// one pixel higher than size.
					gp.AddLine(x, bottom, x + size + 1, bottom);
				}
				else
                {
					gp.AddLine(x + size, bottom - size - 1, x + size, bottom);
					gp.AddLine(x + size, bottom, x, bottom);
				}
				break;

			case NoteIndicatorPosition.BottomRight:
				if (!rightToLeft)
					bottom -= 1;
				g.FillRectangle(brush, right - size, bottom - size / 2, size, size / 2);
				if (!rightToLeft)
				{
					gp.AddLine(right, bottom - size - 1, right, bottom);
					gp.AddLine(right, bottom, right - size - 1, bottom);
				}
				else
				{
					gp.AddLine(right - size, bottom - size - 1, right - size, bottom);
					gp.AddLine(right - size, bottom, right, bottom);
				}
				break;
		}

		gp.CloseFigure();
		// No clip is set here, unlike the outline renderer, so a size larger than the area paints
		// past it.
		g.FillPath(brush, gp);
		gp.Dispose();
	}
}
