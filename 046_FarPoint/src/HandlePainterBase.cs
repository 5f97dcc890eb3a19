using System;
using GrapeCity.Spreadsheet.Drawing;

#pragma warning disable 1591
/// <summary>
/// Base of the painters of the selection frame of a drawing object (a shape, a picture, a chart):
/// paints the frame and its handles, tells which handle a point lies on, and how far the frame
/// reaches beyond the bounds of the object.
/// </summary>
/// <remarks>
/// The handles stand at the corners and the middles of the edges of the bounds, a square of
/// <see cref="HandleSize"/> pixels (at 96 DPI) each. A rotated shape has its frame turned about
/// its centre: painters draw it through <see cref="ApplyRotation"/>, and the hit point is turned
/// back before it is tested.
/// </remarks>
internal abstract class HandlePainterBase
{
	/// <summary>Side of a square handle, in pixels at 96 DPI.</summary>
	protected const int HandleSize = 6;

	/// <summary>
	/// Gets the number of handles along one edge, the corners included (3: two corners and the
	/// middle). An edge too short for its middle handle shows the corners only.
	/// </summary>
	private protected virtual int HandleCount
	{
		get
		{
			return 3;
		}
	}

	/// <summary>
	/// Paints the frame and the handles of <paramref name="obj"/> whose bounds on the screen are
	/// <paramref name="rect"/>: with <paramref name="renderNodes"/> the adjust handles of the
	/// geometry too, with <paramref name="renderRotation"/> the rotation handle; the adjust handles
	/// are placed at <paramref name="zoomFactor"/>; <paramref name="inverted"/> is the right-to-left
	/// layout of the sheet.
	/// </summary>
	public abstract void PaintFrame(GraphicsDrawingContext paintInfo, DrawingObject obj, GrapeCity.Drawing.Rectangle rect, bool renderNodes, double zoomFactor, bool renderRotation, bool inverted);

	/// <summary>
	/// Gets the handle under the point (<paramref name="hitX"/>, <paramref name="hitY"/>), or
	/// <see cref="ResizeAnchor.None"/>.
	/// </summary>
	public virtual ResizeAnchor HitTestAnchor(DrawingObject obj, GrapeCity.Drawing.Rectangle rect, int hitX, int hitY, float zoomFactor)
	{
		if (obj != null && obj.Rotation != 0.0)
		{
			// The point turned back about the centre, so that it meets the unturned handles.
			double angle = -obj.Rotation * Math.PI / 180.0;
			double cx = rect.Left + rect.Width * 0.5;
			double cy = rect.Top + rect.Height * 0.5;
			double dx = hitX - cx;
			double dy = hitY - cy;
			hitX = (int)(cx + dx * Math.Cos(angle) - dy * Math.Sin(angle));
			hitY = (int)(cy + dx * Math.Sin(angle) + dy * Math.Cos(angle));
		}
		GetHandlePoints(obj, rect, zoomFactor, out bool widthRestricted, out bool heightRestricted, out System.Drawing.Point leftTop, out System.Drawing.Point rightTop, out System.Drawing.Point rightBottom, out System.Drawing.Point leftBottom);
		int size = ScaledHandleSize(zoomFactor);
		int middleX = (leftTop.X + rightTop.X) / 2;
		int middleY = (leftTop.Y + leftBottom.Y) / 2;
		// Corners first: where handles overlap, a corner wins over a middle.
		if (OnHandle(leftTop, hitX, hitY, size)) return ResizeAnchor.TopLeft;
		if (OnHandle(rightTop, hitX, hitY, size)) return ResizeAnchor.TopRight;
		if (OnHandle(rightBottom, hitX, hitY, size)) return ResizeAnchor.BottomRight;
		if (OnHandle(leftBottom, hitX, hitY, size)) return ResizeAnchor.BottomLeft;
		if (!widthRestricted)
		{
			if (OnHandle(new System.Drawing.Point(middleX, leftTop.Y), hitX, hitY, size)) return ResizeAnchor.Top;
			if (OnHandle(new System.Drawing.Point(middleX, leftBottom.Y), hitX, hitY, size)) return ResizeAnchor.Bottom;
		}
		if (!heightRestricted)
		{
			if (OnHandle(new System.Drawing.Point(leftTop.X, middleY), hitX, hitY, size)) return ResizeAnchor.Left;
			if (OnHandle(new System.Drawing.Point(rightTop.X, middleY), hitX, hitY, size)) return ResizeAnchor.Right;
		}
		return ResizeAnchor.None;
	}

	/// <summary>
	/// Grows <paramref name="rect"/> (the bounds of the object) to the area the frame and its handles
	/// cover, so that repainting it repaints the frame; the result stays inside
	/// <paramref name="maxRect"/> when that is not empty.
	/// </summary>
	public virtual void InflateBounds(DrawingObject obj, ref GrapeCity.Drawing.Rectangle rect, GrapeCity.Drawing.Rectangle maxRect, bool withoutAdorners, float zoomFactor)
	{
		if (!withoutAdorners)
		{
			double grow = HandleSize * (zoomFactor > 0f ? zoomFactor : 1f) + 1.0;
			rect.Inflate(grow, grow);
		}
		else
		{
			rect.Inflate(1.0, 1.0);
		}
		if (!maxRect.IsEmpty)
			rect = GrapeCity.Drawing.Rectangle.Intersect(rect, maxRect);
	}

	/// <summary>
	/// Gets the corners of the frame (left-top, right-top, right-bottom, left-bottom, in whole pixels)
	/// and whether the width or the height is too small for the middle handles of its edges.
	/// </summary>
	public virtual void GetHandlePoints(DrawingObject obj, GrapeCity.Drawing.Rectangle rect, float zoomFactor, out bool widthRestricted, out bool heightRestricted, out System.Drawing.Point pt1, out System.Drawing.Point pt2, out System.Drawing.Point pt3, out System.Drawing.Point pt4)
	{
		int left = (int)Math.Floor(rect.Left);
		int top = (int)Math.Floor(rect.Top);
		int right = (int)Math.Ceiling(rect.Right);
		int bottom = (int)Math.Ceiling(rect.Bottom);
		pt1 = new System.Drawing.Point(left, top);
		pt2 = new System.Drawing.Point(right, top);
		pt3 = new System.Drawing.Point(right, bottom);
		pt4 = new System.Drawing.Point(left, bottom);
		// Each handle needs its own square and a gap as wide: an edge shorter than that cannot hold
		// the middle handle between the corners.
		int room = ScaledHandleSize(zoomFactor) * (2 * Math.Max(2, HandleCount) - 1);
		widthRestricted = HandleCount < 3 || right - left < room;
		heightRestricted = HandleCount < 3 || bottom - top < room;
	}

	/// <summary>
	/// Turns <paramref name="g"/> about the centre of <paramref name="rect"/> by the rotation of a
	/// rotated <paramref name="obj"/>; returns the previous transform (to put back after painting),
	/// or null when the object is not rotated. <paramref name="rotated"/> tells which.
	/// </summary>
	protected System.Drawing.Drawing2D.Matrix ApplyRotation(System.Drawing.Graphics g, DrawingObject obj, ref GrapeCity.Drawing.Rectangle rect, out bool rotated)
	{
		rotated = obj != null && obj.Rotation != 0.0 && !double.IsNaN(obj.Rotation);
		if (!rotated)
			return null;
		System.Drawing.Drawing2D.Matrix previous = g.Transform;
		System.Drawing.Drawing2D.Matrix turned = previous.Clone();
		turned.RotateAt((float)obj.Rotation, new System.Drawing.PointF((float)(rect.X + rect.Width / 2.0), (float)(rect.Y + rect.Height / 2.0)));
		g.Transform = turned;
		turned.Dispose();
		return previous;
	}

	/// <summary>Gets the side of a handle at the zoom, in pixels.</summary>
	protected static int ScaledHandleSize(float zoomFactor)
	{
		if (zoomFactor <= 0f)
			zoomFactor = 1f;
		return Math.Max(1, (int)Math.Round(HandleSize * zoomFactor, MidpointRounding.AwayFromZero));
	}

	private static bool OnHandle(System.Drawing.Point centre, int x, int y, int size)
	{
		int half = size / 2 + 1;
		return x >= centre.X - half && x <= centre.X + half && y >= centre.Y - half && y <= centre.Y + half;
	}
}
