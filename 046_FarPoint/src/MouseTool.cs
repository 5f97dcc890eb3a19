/*
 * Base for tools driven by a drawing surface's mouse events: the three handlers are virtual and
 * empty, so subclasses override only those they need.
 */
using System.Windows.Forms;
using FarPoint.Win.Spread.DrawingSpace;

internal abstract class MouseTool
{
	public virtual void MouseDown(global::FarPoint.Win.Spread.DrawingSpace.DrawingSurface surface, MouseEventArgs e)
	{
	}

	public virtual void MouseMove(global::FarPoint.Win.Spread.DrawingSpace.DrawingSurface surface, MouseEventArgs e)
	{
	}

	public virtual void MouseUp(global::FarPoint.Win.Spread.DrawingSpace.DrawingSurface surface, MouseEventArgs e)
	{
	}

	protected MouseTool()
	{
	}
}
