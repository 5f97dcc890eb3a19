/*
 * Draws a freehand stroke while the left button is held. MouseDown creates the stroke and starts
 * it as the surface's only figure, and MouseMove extends it. MouseUp may close the stroke back to
 * its first point, then lets ShapeTool end editing. _lastX and _lastY keep the last added point
 * between calls.
 */
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.DrawingSpace;

internal class FreehandTool : ShapeTool
{
	private int _lastX;

	private int _lastY;

	private FreehandStroke _stroke;

	private const int MinDistanceSquared = 25;

	public FreehandTool()
	{
		using global::System.IO.Stream a = global::System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("FarPoint.Win.Spread.Drawing.cur");
		// The cursor is read from a resource embedded in this assembly; MouseMove applies it to
		// the surface on every move.
		ToolCursor = global::NativeMethods2.CursorLoader.LoadFromStream(a);
	}

	public override void MouseDown(global::FarPoint.Win.Spread.DrawingSpace.DrawingSurface surface, MouseEventArgs e)
	{
		_stroke = new(e.X, e.Y, e.X + 1, e.Y + 1);
		_stroke.PenWidth = ((FarPoint.Win.Spread.RalraNo)surface.Owner).ActiveSheet.ScaleDimensionX;
		_stroke.LineColor = surface.ForeColor;
		StartShape(surface, _stroke);
		_lastX = e.X;
		_lastY = e.Y;
	}

	public override void MouseMove(global::FarPoint.Win.Spread.DrawingSpace.DrawingSurface surface, MouseEventArgs e)
	{
		surface.Cursor = ToolCursor;
		if(e.Button != MouseButtons.Left)
		{
			return;
		}

		if(_stroke == null)
		{
			return;
		}

		Point point = new Point(e.X, e.Y);
		// The squared distance from the last added point needs no square root. From (10,10), a
		// move to (13,14) gives 25 and adds a point, while (12,13) gives 13 and only moves the
		// last point.
		int num = (e.X - _lastX) * (e.X - _lastX) + (e.Y - _lastY) * (e.Y - _lastY);
		if(num < MinDistanceSquared)
		{
			// A short move is applied to the last point instead of adding one, which keeps small
			// jitters from growing the point list.
			_stroke.MovePoint(point, _stroke.LastPointIndex);
		}
		else
		{
			_stroke.AddPoint(point);
			_lastX = e.X;
			_lastY = e.Y;
		}

		surface.Invalidate(Rectangle.Inflate(_stroke.GetBounds(), 2, 2));
	}

	public override void MouseUp(global::FarPoint.Win.Spread.DrawingSpace.DrawingSurface surface, MouseEventArgs e)
	{
		global::FarPoint.Win.Spread.DrawingSpace.DrawingSurface drawingSurface = surface;
		if(drawingSurface != null && _stroke != null && surface.CloseFigures)
		{
			_stroke.AddPoint(_stroke.GetPoint(0));
		}

		// Clearing the stroke makes MouseMove ignore drags until the next MouseDown.
		_stroke = null;
		base.MouseUp(surface, e);
	}
}
