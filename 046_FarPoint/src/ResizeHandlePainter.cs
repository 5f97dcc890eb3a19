/*
 * Paints eight square resize handles at the corners and edge midpoints of a drawing object's
 * rectangle, and reports how far they extend beyond it. The handle size is 6 pixels scaled by the
 * canvas DPI, while InflateBounds grows the bounds by 6 scaled by the zoom factor. GetHandlePoints
 * adds nothing to the base.
 */
using System;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using System.Windows.Forms;

#pragma warning disable 1591
internal class ResizeHandlePainter : HandlePainterBase
{
	private const int HandleSize = 6;

	private protected override int HandleCount
	{
		get
		{
			return 3;
		}
	}

	public override void PaintFrame(GraphicsDrawingContext paintInfo, DrawingObject obj, GrapeCity.Drawing.Rectangle rect, bool printFlag, double zoomFactor, bool withoutAdorners, bool allowSelect)
	{
		System.Drawing.Graphics targetGraphics = paintInfo.Canvas;
		// The frame sits one pixel outside rect. Corner handles lie fully outside that frame on
		// both axes, and midpoint handles are centred along their side just outside it.
		float X = (float)rect.X - 1f;
		float Y = (float)rect.Y - 1f;
		float Right = (float)rect.Right + 1f;
		float Bottom = (float)rect.Bottom + 1f;
		float x = (float)((double)rect.X + rect.Width / 2.0);
		float y = (float)((double)rect.Y + rect.Height / 2.0);
		// The outline and fill colours are fixed ARGB values; both objects are created on each
		// paint and disposed at the end.
		System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(-7237231));
		System.Drawing.Brush brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(-1));
		// Scales from 96 DPI. At 144 DPI num1 is 1.5 and the side becomes 9; at 120 DPI, 6 x 1.25
		// = 7.5 rounds away from zero to 8.
		float num1 = (float)targetGraphics.DpiX / 96f;
		int num2 = (int)Math.Round((double)(6f * num1), MidpointRounding.AwayFromZero);
		targetGraphics.FillRectangle(brush, X - num2, Y - num2, num2, num2);
		targetGraphics.DrawRectangle(pen, X - num2, Y - num2, num2, num2);
		// Midpoint handles subtract num2 / 2 with integer division, so an odd side such as 9
		// shifts by 4 and sits half a pixel off centre.
		targetGraphics.FillRectangle(brush, x - (num2 / 2), Y - num2, num2, num2);
		targetGraphics.DrawRectangle(pen, x - (num2 / 2), Y - num2, num2, num2);
		targetGraphics.FillRectangle(brush, Right, Y - num2, num2, num2);
		targetGraphics.DrawRectangle(pen, Right, Y - num2, num2, num2);
		targetGraphics.FillRectangle(brush, Right, y - (num2 / 2), num2, num2);
		targetGraphics.DrawRectangle(pen, Right, y - (num2 / 2), num2, num2);
		targetGraphics.FillRectangle(brush, Right, Bottom, num2, num2);
		targetGraphics.DrawRectangle(pen, Right, Bottom, num2, num2);
		targetGraphics.FillRectangle(brush, x - (num2 / 2), Bottom, num2, num2);
		targetGraphics.DrawRectangle(pen, x - (num2 / 2), Bottom, num2, num2);
		targetGraphics.FillRectangle(brush, X - num2, Bottom, num2, num2);
		targetGraphics.DrawRectangle(pen, X - num2, Bottom, num2, num2);
		targetGraphics.FillRectangle(brush, X - num2, y - (num2 / 2), num2, num2);
		targetGraphics.DrawRectangle(pen, X - num2, y - (num2 / 2), num2, num2);
		pen.Dispose();
		brush.Dispose();
	}

	public override void InflateBounds(DrawingObject obj, ref GrapeCity.Drawing.Rectangle rect, GrapeCity.Drawing.Rectangle maxRect, bool withoutAdorners, float zoomFactor)
	{
		// Grows each side by 6 times zoomFactor, so a 100x50 rect at zoom 1 becomes 112x62.
		rect.Inflate(6f * zoomFactor, 6f * zoomFactor);
	}

	public override void GetHandlePoints(DrawingObject obj, GrapeCity.Drawing.Rectangle rect, float zoomFactor, out bool widthRestricted, out bool heightRestricted, out System.Drawing.Point pt1, out System.Drawing.Point pt2, out System.Drawing.Point pt3, out System.Drawing.Point pt4)
	{
		base.GetHandlePoints(obj, rect, zoomFactor, out widthRestricted, out heightRestricted, out pt1, out pt2, out pt3, out pt4);
	}
}
