/*
 * Gives a handler a Graphics object and a bounds rectangle, both replaceable, plus a Handled flag
 * that starts false and can be set.
 */
namespace FarPoint.Win.Spread;

using System;
using System.Drawing;

public class PaintGroupBarBackgroundEventArgs : EventArgs
{
	private bool _handled;

	private Graphics _graphics;

	private Rectangle _bounds;

	public Graphics Graphics
	{
		get
		{
			return _graphics;
		}
		set
		{
			_graphics = value;
		}
	}

	public Rectangle Bounds
	{
		get
		{
			return _bounds;
		}
		set
		{
			_bounds = value;
		}
	}

	public bool Handled
	{
		get
		{
			return _handled;
		}
		set
		{
			_handled = value;
		}
	}

	public PaintGroupBarBackgroundEventArgs(Graphics g, Rectangle bounds)
	{
		_graphics = g;
		_bounds = bounds;
	}
}
