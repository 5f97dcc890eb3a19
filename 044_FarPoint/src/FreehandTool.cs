using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;

internal class FreehandTool : DrawingTool
{
    private int _x;
    private int _y;
    private PolylineFigure _fig;
    private const int DragTolerance = 25;

    public FreehandTool()
    {
        using (System.IO.Stream st = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("FarPoint.Win.Spread.Drawing.cur"))
        {
            this.Cursor = NativeMethods.CursorReader.FromStream(st);
        }
    }

    public override void OnMouseDown(DrawingSurface ds, MouseEventArgs e)
    {
        // Create a figure that consists of two points: the figure isn't complete at this
        // point, but we need one to spawn MouseMove UI (rubber-banding, or something similar)

        _fig = new PolylineFigure(e.X, e.Y, e.X + 1, e.Y + 1);
        // The pen width follows the active sheet's horizontal zoom factor, so the stroke scales
        // with the sheet.
        _fig.PenWidth = ((RalraNo)ds.Owner).ActiveSheet.ScaleDimensionX;

        _fig.LineColor = ds.ForeColor;
        this.LinkFigureToBackingStore(ds, _fig);

        _x = e.X;
        _y = e.Y;
    }

    public override void OnMouseMove(DrawingSurface ds, MouseEventArgs e)
    {
        ds.Cursor = this.Cursor;

        // Nothing to do if the user isn't actively creating a figure
        if (e.Button != MouseButtons.Left)
            return;
        // A move with the left button held but no figure started, such as a press that began
        // elsewhere, is ignored.
        if (_fig == null)
            return;

        Point curPoint = new Point(e.X, e.Y);

        // Squared distance avoids a square root; a tolerance of 25 means a move of under 5 pixels,
        // e.g. dx 3 and dy 4 give 25, which already counts as a new point.
        int distSquared = (e.X - _x) * (e.X - _x) + (e.Y - _y) * (e.Y - _y);

        // if user has not moved far enough from the last recorded point
        // then we assume he's still drawing the same segment.
        if (distSquared < DragTolerance)
        {
            // A short move shifts the last point of the figure instead of adding one, and the
            // anchor in _x/_y stays where it was.
            _fig.MovePoint(curPoint, _fig.HandleCount - 1);
        }
        else
        {
            _fig.AddPoint(curPoint);
            // Only a committed point moves the anchor, so slow drags still add a point once they
            // drift 5 pixels from it.
            _x = e.X;
            _y = e.Y;
        }

        // Invalidate the bbox that encloses the figure
        ds.Invalidate(Rectangle.Inflate(_fig.GetBoundingBox(), 2, 2));
    }

    public override void OnMouseUp(DrawingSurface ds, MouseEventArgs e)
    {
        // Close the figure by repeating its first point
        if (ds != null && _fig != null && ds.CloseFigures)
            _fig.AddPoint(_fig.GetPoint(0));
        // Clearing the figure ends the stroke, so later moves do nothing until the next mouse
        // down.
        _fig = null;
        base.OnMouseUp(ds, e);
    }
}
