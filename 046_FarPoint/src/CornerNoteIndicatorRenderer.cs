using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using FarPoint.Win.Spread;

/// <summary>Renders a small triangle outline in a corner of the indicator area, clipped to that area.</summary>
internal class CornerNoteIndicatorRenderer : INoteIndicatorRenderer4
{
    /// <summary>
    /// Edge length in pixels at scale 1; Paint multiplies it by the scale factor.
    /// </summary>
    internal const int CornerSize = 6;

    /// <summary>
    /// Outlines two sides of a size-by-size square; CloseFigure then adds the diagonal, giving a
    /// filled right triangle.
    /// </summary>
    internal CornerNoteIndicatorRenderer()
    {
    }

    /// <summary>Paints a red triangle in the top right corner of the current cell.</summary>
    /// <param name="g">The Spread Graphics object.</param>
    /// <param name="x">The x position, in the target coordinate, where the note should be rendered.</param>
    /// <param name="y">The y position, in the target coordinate, where the note should be rendered.</param>
    /// <param name="width">The width of the triangle.</param>
    /// <param name="height">The height of the triangle.</param>
    public void Paint(Graphics g, int x, int y, int width, int height)
    {
		// The cached Red brush belongs to the system and is not disposed, unlike the brushes made
		// by the overloads below.
		Paint(g, x, y, width, height, Brushes.Red, NoteIndicatorPosition.TopRight, false, 1f);
	}


    /// <summary>Paints a colored triangle in the top right corner of the current cell.</summary>
    /// <param name="g">The Spread Graphics object.</param>
    /// <param name="x">The x position, in the target coordinate, where the note should be rendered.</param>
    /// <param name="y">The y position, in the target coordinate, where the note should be rendered.</param>
    /// <param name="width">The width of the triangle.</param>
    /// <param name="height">The height of the triangle.</param>
    /// <param name="indicatorColor">The color of the note indicator.</param>
    public void Paint(Graphics g, int x, int y, int width, int height, Color indicatorColor)
    {
		Brush brush = new SolidBrush(indicatorColor);
		Paint(g, x, y, width, height, brush, NoteIndicatorPosition.TopRight, false, 1f);
		brush.Dispose();
	}

	/// <summary>
	/// Paints a colored triangle in the specified corner of the current cell.
	/// </summary>
	/// <param name="g">The Spread Graphics object.</param>
	/// <param name="x">The x position, in the target coordinate, where the note should be rendered.</param>
	/// <param name="y">The y position, in the target coordinate, where the note should be rendered.</param>
	/// <param name="width">The width of the triangle.</param>
	/// <param name="height">The height of the triangle.</param>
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
    /// <param name="scaleFactor">The scale factor. This factor will scale both arms of the note indicator, so to scale an indicator that is 6 pixels in both dimensions, specify 2f and the indicator will be 12 x 12 pixels</param>
    public void Paint(Graphics g, int x, int y, int width, int height, Color indicatorColor, NoteIndicatorPosition indicatorPosition, bool rightToLeft, float scaleFactor)
    {
        Brush brush = new SolidBrush(indicatorColor);
		Paint(g, x, y, width, height, brush, indicatorPosition, rightToLeft, scaleFactor);
		brush.Dispose();
    }

	private void Paint(Graphics g, int x, int y, int width, int height, Brush brush, NoteIndicatorPosition indicatorPosition, bool rightToLeft, float scaleFactor)
    {
		GraphicsPath gp = new GraphicsPath();
		// Rounded half away from zero: scale 1.25 gives 7.5, rounded to 8 pixels.
		int size = (int)Math.Round(CornerSize * scaleFactor, MidpointRounding.AwayFromZero);
		int right = x + width;
		int bottom = y + height;

		gp.StartFigure();
		switch (indicatorPosition)
		{
			case NoteIndicatorPosition.TopLeft:
				if (rightToLeft)
				{
					// One-pixel adjustments line the mark up with the cell edge in each direction;
					// they also move the clip rectangle, which is built from x and y afterwards.
					x -= 1;
					gp.AddLine(x, y, x + size, y);
					gp.AddLine(x + size, y, x + size, y + size);
				}
				else
				{
					x += 1;
					right += 1;
					gp.AddLine(right, y, right - size, y);
					gp.AddLine(right - size, y, right - size, y + size);
				}
				break;

			case NoteIndicatorPosition.TopRight:
				// TopRight draws at the left side in left-to-right layout and at the right side in
				// right-to-left layout.
				if (rightToLeft)
				{
					gp.AddLine(right, y, right - size, y);
					gp.AddLine(right - size, y, right - size, y + size);
				}
				else
				{
					gp.AddLine(x, y, x + size, y);
					gp.AddLine(x + size, y, x + size, y + size);
				}
				break;

			case NoteIndicatorPosition.BottomLeft:
				// The bottom cases start one row higher, with y also moved, so the clip rectangle
				// keeps covering the mark.
				bottom -= 1;
				y -= 1;
				if (rightToLeft)
				{
					x -= 1;
					gp.AddLine(x + size, bottom - size - 1, x + size, bottom);
					gp.AddLine(x + size, bottom, x - 1, bottom);
				}
				else
				{
					x += 1;
					gp.AddLine(right - size + 1, bottom - size - 1, right - size + 1, bottom);
					gp.AddLine(right - size + 1, bottom, right + 2, bottom);
				}
				break;

			case NoteIndicatorPosition.BottomRight:
				bottom -= 1;
				y -= 1;
				if (rightToLeft)
				{
					gp.AddLine(right - size, bottom - size - 1, right - size, bottom);
					gp.AddLine(right - size, bottom, right + 1, bottom);
				}
				else
				{
					gp.AddLine(x + size, bottom - size - 1, x + size, bottom);
					gp.AddLine(x + size, bottom, x - 1, bottom);
				}
				break;
		}

		gp.CloseFigure();

		// The graphics state is saved so the clip is reset after the fill; without it, later
		// painting in the grid would stay clipped to this rectangle.
		GraphicsState state = g.Save();
		// Clips to the area as adjusted above, so any part of the mark outside it is not drawn.
		Rectangle rect = new Rectangle(x, y, width, height);
		g.IntersectClip(rect);
		g.FillPath(brush, gp);
		gp.Dispose();
		g.Restore(state);
	}
}
