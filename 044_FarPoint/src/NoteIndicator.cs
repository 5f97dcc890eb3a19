/*
 * Draws note indicators in a cell corner in two styles. CornerNoteIndicatorRenderer fills a small
 * right-angled triangle and clips it to a rectangle built from the adjusted x, y, width and
 * height; PurpleNoteIndicatorRenderer fills a bar plus a triangle, without clipping. In both
 * classes the public Paint overloads fill in whichever of position TopRight, left-to-right layout
 * and scale 1 they lack, turn the color into a brush, call the private brush-based Paint and
 * dispose any brush they created. Sizes are pixel lengths multiplied by the scale factor and
 * rounded away from zero.
 */
using FarPoint.Win.Spread;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CornerNoteIndicatorRenderer : INoteIndicatorRenderer4, INoteIndicatorRenderer3, INoteIndicatorRenderer2, INoteIndicatorRenderer
{
    /// <summary>
    /// Unscaled leg length in pixels of the corner triangle.
    /// </summary>
    internal const int IndicatorSize = 6;
    
    internal CornerNoteIndicatorRenderer()
    {
    }

    public void Paint(Graphics g, int x, int y, int width, int height)
    {
        // Brushes.Red is a shared stock brush, so unlike the other overloads this one does not
        // dispose it.
        Paint(g, x, y, width, height, Brushes.Red, NoteIndicatorPosition.TopRight, false, 1);
    }

    public void Paint(Graphics g, int x, int y, int width, int height, Color indicatorColor)
    {
        Brush brush = new SolidBrush(indicatorColor);
        Paint(g, x, y, width, height, brush, NoteIndicatorPosition.TopRight, false, 1);
        brush.Dispose();
    }

    public void Paint(Graphics g, int x, int y, int width, int height, Color indicatorColor, NoteIndicatorPosition indicatorPosition, bool rightToLeft)
    {
        Brush brush = new SolidBrush(indicatorColor);
        Paint(g, x, y, width, height, brush, indicatorPosition, rightToLeft, 1);
        brush.Dispose();
    }

    public void Paint(Graphics g, int x, int y, int width, int height, Color indicatorColor, NoteIndicatorPosition indicatorPosition, bool rightToLeft, float scaleFactor)
    {
        Brush brush = new SolidBrush(indicatorColor);
        Paint(g, x, y, width, height, brush, indicatorPosition, rightToLeft, scaleFactor);
        brush.Dispose();
    }

    /// <summary>
    /// Each case adds a line from A to B and one from B to C; CloseFigure joins C back to A, so the
    /// path is a triangle with its right angle at B.
    /// </summary>
    private void Paint(Graphics g, int x, int y, int width, int height, Brush brush, NoteIndicatorPosition indicatorPosition, bool rightToLeft, float scaleFactor)
    {
        GraphicsPath arrow = new GraphicsPath();
        // E.g. scale 1 gives 6, scale 1.25 gives 7.5 rounded up to 8, scale 1.5 gives 9.
        int arrowLength = (int)Math.Round(IndicatorSize * scaleFactor, MidpointRounding.AwayFromZero);
        int rightX = x + width;
        int bottomY = y + height;
        arrow.StartFigure();
        switch (indicatorPosition)
        {
            case NoteIndicatorPosition.TopLeft:
                if (!rightToLeft)
                {
                    // Shifts the clip rectangle right by one along with rightX; e.g. x 100, width
                    // 10 and length 6 give x 101, rightX 111 and the points (111,y), (105,y),
                    // (105,y+6).
                    x += 1;
                    rightX += 1;
                    arrow.AddLine(rightX, y, rightX - arrowLength, y);
                    arrow.AddLine(rightX - arrowLength, y, rightX - arrowLength, y + arrowLength);
                }
                else
                {
                    // Same shape as TopRight without right-to-left, moved one pixel left together
                    // with the clip rectangle.
                    x -= 1;
                    arrow.AddLine(x, y, x + arrowLength, y);
                    arrow.AddLine(x + arrowLength, y, x + arrowLength, y + arrowLength);
                }
                break;
            case NoteIndicatorPosition.TopRight:
                if (rightToLeft)
                {
                    // Same shape as TopLeft without right-to-left, but with neither x nor rightX
                    // shifted.
                    arrow.AddLine(rightX, y, rightX - arrowLength, y);
                    arrow.AddLine(rightX - arrowLength, y, rightX - arrowLength, y + arrowLength);
                }
                else
                {
                    arrow.AddLine(x, y, x + arrowLength, y);
                    arrow.AddLine(x + arrowLength, y, x + arrowLength, y + arrowLength);
                }
                break;
            case NoteIndicatorPosition.BottomLeft:
                // Both bottom cases lift the triangle and the clip rectangle by one pixel; the
                // vertical leg is length + 1 long, so with y 0, height 20 and length 6 it runs
                // from 12 to 19.
                bottomY -= 1;
                y -= 1;
                if (rightToLeft)
                {
                    x -= 1;
                    arrow.AddLine(x + arrowLength, bottomY - arrowLength - 1, x + arrowLength, bottomY);
                    // The horizontal leg ends at x - 1, one pixel left of the clip rectangle, so
                    // clipping trims that edge.
                    arrow.AddLine(x + arrowLength, bottomY, x - 1, bottomY);
                }
                else
                {
                    // Only the clip rectangle moves here; the points are measured from rightX, and
                    // the horizontal leg runs to rightX + 2.
                    x += 1;
                    arrow.AddLine(rightX - arrowLength + 1, bottomY - arrowLength - 1, rightX - arrowLength + 1, bottomY);
                    arrow.AddLine(rightX - arrowLength + 1, bottomY, rightX + 2, bottomY);
                }
                break;
            case NoteIndicatorPosition.BottomRight:
                bottomY -= 1;
                y -= 1;
                if (rightToLeft)
                {
                    arrow.AddLine(rightX - arrowLength, bottomY - arrowLength - 1, rightX - arrowLength, bottomY);
                    arrow.AddLine(rightX - arrowLength, bottomY, rightX + 1, bottomY);
                }
                else
                {
                    // Same shape as BottomLeft with right-to-left, without its one-pixel shift to
                    // the left.
                    arrow.AddLine(x + arrowLength, bottomY - arrowLength - 1, x + arrowLength, bottomY);
                    arrow.AddLine(x + arrowLength, bottomY, x - 1, bottomY);
                }
                break;
        }
        arrow.CloseFigure();

        // clipping
        GraphicsState state = g.Save();
        // Save and Restore confine IntersectClip to this fill, so later drawing on g keeps its
        // earlier clip; the rectangle uses x and y after the case adjustments.
        Rectangle cellRectangle = new Rectangle(x, y, width, height);
        g.IntersectClip(cellRectangle);
        g.FillPath(brush, arrow);
        arrow.Dispose();
        g.Restore(state);
    }
}

/// <summary>
/// Fills a bar S pixels wide and S / 2 tall along the top or bottom edge at the chosen corner, then
/// a right-angled triangle with legs of about S from the same corner, where S is the scaled
/// scribble length.
/// </summary>
internal class PurpleNoteIndicatorRenderer : INoteIndicatorRenderer4, INoteIndicatorRenderer3, INoteIndicatorRenderer2, INoteIndicatorRenderer
{
    /// <summary>
    /// Unscaled bar length used by the parameterless constructor.
    /// </summary>
    internal const int DefaultSize = 8;
    internal const int LargeSize = 10;
	
    private int _scribbleHorizontalLengthInPixel;

    internal PurpleNoteIndicatorRenderer() : this(DefaultSize)
    {
    }

    internal PurpleNoteIndicatorRenderer(int scribbleHorizontalLengthInPixel)
    {
        _scribbleHorizontalLengthInPixel = scribbleHorizontalLengthInPixel;
    }

    public void Paint(Graphics g, int x, int y, int width, int height)
    {
        // Supplies a fixed opaque default color, then takes the color overload's position, layout
        // and scale defaults.
        Paint(g, x, y, width, height, Color.FromArgb(255, 189, 103, 201));
    }

    public void Paint(Graphics g, int x, int y, int width, int height, Color indicatorColor)
    {
        Brush brush = new SolidBrush(indicatorColor);
        Paint(g, x, y, width, height, brush, NoteIndicatorPosition.TopRight, false, 1);
        brush.Dispose();
    }

    public void Paint(Graphics g, int x, int y, int width, int height, Color indicatorColor, NoteIndicatorPosition indicatorPosition, bool rightToLeft)
    {
        Brush brush = new SolidBrush(indicatorColor);
        Paint(g, x, y, width, height, brush, indicatorPosition, rightToLeft, 1);
        brush.Dispose();
    }

    public void Paint(Graphics g, int x, int y, int width, int height, Color indicatorColor, NoteIndicatorPosition indicatorPosition, bool rightToLeft, float scaleFactor)
    {
        Brush brush = new SolidBrush(indicatorColor);
        Paint(g, x, y, width, height, brush, indicatorPosition, rightToLeft, scaleFactor);
        brush.Dispose();
    }

    private void Paint(Graphics g, int x, int y, int width, int height, Brush brush, NoteIndicatorPosition indicatorPosition, bool rightToLeft, float scaleFactor)
    {
        GraphicsPath path = new GraphicsPath();
        // S, rounded away from zero; the bar height S / 2 uses integer division, e.g. S 8 gives 4
        // and S 13 gives 6.
        int scribbleHorizontalLengthInPixel = (int)Math.Round(_scribbleHorizontalLengthInPixel * scaleFactor, MidpointRounding.AwayFromZero);
        int rightX = x + width;
        int bottomY = y + height;
        path.StartFigure();
        switch (indicatorPosition)
        {
            case NoteIndicatorPosition.TopLeft:
                if (!rightToLeft)
                {
                    // Only the left-to-right layout moves one pixel right, which shifts both the
                    // bar and the triangle.
                    x += 1;
                }
                g.FillRectangle(brush, x, y, scribbleHorizontalLengthInPixel, scribbleHorizontalLengthInPixel / 2);
                if (!rightToLeft)
                {
                    // Right angle at (x, y): a leg of S along the top and one of S down the left
                    // edge, overlapping the bar.
                    path.AddLine(x + scribbleHorizontalLengthInPixel, y, x, y);
                    path.AddLine(x, y, x, y + scribbleHorizontalLengthInPixel);
                }
                else
                {
                    // Mirrored: the right angle sits at (x + S, y), the far end of the bar.
                    path.AddLine(x, y, x + scribbleHorizontalLengthInPixel, y);
                    path.AddLine(x + scribbleHorizontalLengthInPixel, y, x + scribbleHorizontalLengthInPixel, y + scribbleHorizontalLengthInPixel);
                }
                break;
            case NoteIndicatorPosition.TopRight:
                g.FillRectangle(brush, rightX - scribbleHorizontalLengthInPixel, y, scribbleHorizontalLengthInPixel, scribbleHorizontalLengthInPixel / 2);
                // The top leg lies on the bar's top edge in both layouts; right-to-left moves the
                // right angle from rightX to rightX - S.
                path.AddLine(rightX - scribbleHorizontalLengthInPixel, y, rightX, y);
                if (!rightToLeft)
                {
                    path.AddLine(rightX, y, rightX, y + scribbleHorizontalLengthInPixel);
                }
                else
                {
                    path.AddLine(rightX, y, rightX - scribbleHorizontalLengthInPixel, y + scribbleHorizontalLengthInPixel);
                }
                break;
            case NoteIndicatorPosition.BottomLeft:
                if (!rightToLeft)
                {
                    x += 1;
                    // Without right-to-left the bottom edge is lifted one pixel and the bar and
                    // triangle move one pixel right.
                    bottomY -= 1;
                }
                g.FillRectangle(brush, x, bottomY - scribbleHorizontalLengthInPixel / 2, scribbleHorizontalLengthInPixel, scribbleHorizontalLengthInPixel / 2);
                if (!rightToLeft)
                {
                    // The vertical leg is S + 1 long and the horizontal leg S + 1 wide, e.g. S 8
                    // with bottomY 19 gives (x,10), (x,19), (x+9,19).
                    path.AddLine(x, bottomY - scribbleHorizontalLengthInPixel - 1, x, bottomY);
                    path.AddLine(x, bottomY, x + scribbleHorizontalLengthInPixel + 1, bottomY);
                }
                else
                {
                    path.AddLine(x + scribbleHorizontalLengthInPixel, bottomY - scribbleHorizontalLengthInPixel - 1, x + scribbleHorizontalLengthInPixel, bottomY);
                    path.AddLine(x + scribbleHorizontalLengthInPixel, bottomY, x, bottomY);
                }
                break;
            case NoteIndicatorPosition.BottomRight:
                if (!rightToLeft)
                {
                    // Only the left-to-right layout lifts the bottom edge; x is not shifted in
                    // either layout here.
                    bottomY -= 1;
                }
                g.FillRectangle(brush, rightX - scribbleHorizontalLengthInPixel, bottomY - scribbleHorizontalLengthInPixel / 2, scribbleHorizontalLengthInPixel, scribbleHorizontalLengthInPixel / 2);
                if (!rightToLeft)
                {
                    // Right angle at (rightX, bottomY) with legs of S + 1 up and left;
                    // right-to-left puts it at rightX - S instead.
                    path.AddLine(rightX, bottomY - scribbleHorizontalLengthInPixel - 1, rightX, bottomY);
                    path.AddLine(rightX, bottomY, rightX - scribbleHorizontalLengthInPixel - 1, bottomY);
                }
                else
                {
                    path.AddLine(rightX - scribbleHorizontalLengthInPixel, bottomY - scribbleHorizontalLengthInPixel - 1, rightX - scribbleHorizontalLengthInPixel, bottomY);
                    path.AddLine(rightX - scribbleHorizontalLengthInPixel, bottomY, rightX, bottomY);
                }
                break;
        }
        path.CloseFigure();
        // No clip is set, so the bar and triangle are drawn at full size whatever width and height
        // are.
        g.FillPath(brush, path);
        path.Dispose();
    }
}
