using System;
using System.Windows.Forms;
using System.Drawing;
using FarPoint.Win.Spread.DrawingSpace;

internal class PaintShapeEventArgs : EventArgs
{
	private Rectangle _bounds = new Rectangle(0, 0, 0, 0);
	private Control _parent;
	private PSShape _shape;

	public PaintShapeEventArgs(Rectangle bounds, Control parent,PSShape shape)
		: base()
	{
		_bounds = bounds;
		_parent = parent;
		_shape = shape;
	}

	public PaintShapeEventArgs() {}

	public Rectangle Bounds { get { return _bounds; } }
	public Control TargetControl { get { return _parent; } }
	public PSShape TargetShape { get { return _shape; } }


}
