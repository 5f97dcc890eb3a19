/*
 * Shared base for tools that draw a single figure. StartShape replaces the surface's figures with
 * the new one and captures the mouse, and MouseUp ends editing on that figure and releases
 * capture.
 */
using System.Windows.Forms;
using FarPoint.Win.Spread.DrawingSpace;

internal abstract class ShapeTool : MouseTool
{
	private global::System.Windows.Forms.Cursor _toolCursor;

	protected global::System.Windows.Forms.Cursor ToolCursor
	{
		get
		{
			return _toolCursor;
		}
		set
		{
			_toolCursor = value;
		}
	}

	public override void MouseUp(global::FarPoint.Win.Spread.DrawingSpace.DrawingSurface surface, MouseEventArgs e)
	{
		if(surface.Figures.Count > 0)
		{
			surface.Figures[0].EndEdit();
		}

		surface.Capture = false;
		surface.Refresh();
	}

	protected void StartShape(global::FarPoint.Win.Spread.DrawingSpace.DrawingSurface surface, Figure figure)
	{
		// Clearing first keeps the new figure at index 0, which MouseUp relies on.
		surface.Figures.Clear();
		figure.ShowHandles = true;
		surface.Figures.Add(figure);
		surface.Capture = true;
		surface.Refresh();
	}
}
