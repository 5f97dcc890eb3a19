/*
 * Helpers for mouse interaction with drawn shapes on a sheet. TryBeginAdjust turns a mouse hit
 * into shape-relative coordinates and asks the printer's renderer for an adjust handle there.
 * InvalidateShape works out the screen area a shape covers and asks the control to repaint it. The
 * structs carry the hit, drag and paint parameters between methods, passed by ref.
 */
using System.Windows.Forms;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.API.Drawing;
using FarPoint.Win.Spread;

internal sealed partial class SheetDrawingController
{
    private bool TryBeginAdjust(Shape shape, Rectangle bounds, ref MouseHitContext hit, ref ShapeDragContext drag)
    {
        var seg = -1;
        // Subtracting the offset and then the bounds' top-left gives the point relative to the
        // shape; e.g. X=120, OffsetX=20, Left=60 gives fdiffx=40.
        var fleft = hit.X - hit.OffsetX;
        var fTop = hit.Y - hit.OffsetY;
        var fdiffx = fleft - bounds.Left;
        var fdiffy = fTop - bounds.Top;
        // The bounds are moved to the origin so they share the shape-relative frame of fdiffx and
        // fdiffy.
        bounds.Location = new Point();
        this.adjustHandle = drag.Printer.DefaultRenderer.GetAdjustHandle(shape, ref bounds, (int)fdiffx, (int)fdiffy, ref seg, hit.Zoom, hit.View.OwnerScaleDimension);
        if (this.adjustHandle != null)
        {
            // seg is filled in by the renderer through ref and kept as the index of the adjust
            // point being dragged.
            this.adjustIndex = seg;
            this.spreadControl.Cursor = SpreadResources.CursorFactory.GetAdjustCursor(this.spreadControl);
            // The resize anchor is reset so this drag is handled as an adjust, not a resize.
            this.resizeAnchor = default(ResizeAnchor);
            if (this.activeDrawingObject != null)
            {
                this.ClearActiveObject(hit.View, hit.Sheet, hit.Row, hit.Column);
            }
            return true;
        }
        // With no handle at the point, adjustHandle is left null and the cursor and active object
        // are unchanged.
        return false;
    }

    private void InvalidateShape(int x, int y, ref PaintState state)
    {
        var fzoom = this.GetDisplayWidth(state.Sheet, state.View, state.View.GetViewportWidth(state.ColumnViewport, true), state.View.GetViewportHeight(state.RowViewport, true));
        var ismultislide = state.View.IsRightToLeft();
        var rt = this.GetShapeBounds(state.View, x, y, state.DrawingObject, fzoom, ismultislide);
        // The bounds of each connector are unioned in, so that lines attached to the shape repaint
        // with it.
        if (state.IncludeConnectors)
        {
            var sh = state.DrawingObject as Shape;
            if (sh != null)
            {
                var ar = sh.Connectors;
                var alen = ar.Length;
                var i4 = 0;
                while (i4 != alen)
                {
                    rt.Union(this.GetShapeBounds(state.View, x, y, ar[i4], fzoom, ismultislide));
                    i4++;
                }
            }
        }
        if (this.editMode == TrackingMode.Reserved6)
        {
            var fb = CreateFreeFormBuilder(state.Sheet, (Shape)state.DrawingObject, state.View, x, y, fzoom);
            // A non-negative PendingColumn selects a node of the free-form builder; otherwise the
            // stored PendingFreeFormNode is the segment's start.
            var frompoint = this.PendingColumn >= 0 ? fb.GetNode(this.PendingRow, this.PendingColumn) : this.PendingFreeFormNode.Value;
            InvalidateFreeFormObject(state.View, x, y, state.Sheet, state.DrawingObject, frompoint);
        }
        this.spreadControl.InvalidateRectangle(rt, false);
    }

    private enum AdjustState : byte
    {
        None2 = 0,
        Started = 1,
        Completed = 2,
    }

    private struct MouseHitContext
    {
        public int X;
        public int OffsetX;
        public int Y;
        public int OffsetY;
        public SheetDrawingController Owner;
        public float Zoom;
        public SpreadView View;
        public Worksheet Sheet;
        public int Row;
        public int Column;
    }

    private struct ShapeDragContext
    {
        public ShapePrinter Printer;
    }

    private struct PaintState
    {
        public SheetDrawingController Owner;
        public Worksheet Sheet;
        public SpreadView View;
        public int ColumnViewport;
        public int RowViewport;
        public DrawingObject DrawingObject;
        public bool IncludeConnectors;
    }
}
