using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;

/// <summary>
/// The mouse and the keys on a chart of the sheet: the shape editor hands the chart's frame here,
/// and the input goes on to the SpreadChart the frame holds (the chart selects its parts, shows
/// its tool tips and acts on keys while one of its parts is selected). 044 ChartHitHandler is its
/// older form.
/// </summary>
internal sealed class ChartTarget : ViewInteractionBase
{
    private ChartTarget()
    {
    }

    /// <summary>The one handler the shape editor hands every chart to.</summary>
    internal static readonly ChartTarget Instance = new ChartTarget();

    /// <summary>
    /// The SpreadChart of a chart frame (or of the chart object a frame holds), with the frame;
    /// null when the object holds no SpreadChart, or when an unselected frame runs an action on a
    /// click instead.
    /// </summary>
    private static SpreadChart GetChart(DrawingObject hitDrawingObject, out GraphicFrame frame)
    {
        frame = hitDrawingObject as GraphicFrame;
        ChartObject chartObject = frame != null ? frame.GraphicObject as ChartObject : null;
        if (chartObject == null || (!frame.Selected && frame.IsAssignedAction()))
        {
            return null;
        }
        return chartObject.AssociatedObject as SpreadChart;
    }

    internal override bool HandleMouseDown(SpreadView view, SpreadCellPainter painter, DrawingObject hitDrawingObject, Rectangle hitRect, ref HitTestInfo hitResult, MouseEventArgs e)
    {
        GraphicFrame frame;
        SpreadChart chart = GetChart(hitDrawingObject, out frame);
        if (chart == null)
        {
            return false;
        }
        // A chart that cannot be selected swallows the press without selecting anything.
        if (!chart.Selectable)
        {
            return true;
        }
        WorksheetDrawing drawing = frame.WorksheetDrawing;
        // A chart locked by the sheet protection, or one of several selected objects, is left to
        // the shape editor.
        if ((frame.Locked && !SpreadView.IsSheetUnlockedFor(drawing.Worksheet, WorksheetLocks.Objects)) || drawing.SelectedDrawingObjectCount > 1)
        {
            return false;
        }
        System.Drawing.RectangleF chartBounds = new System.Drawing.RectangleF((float)hitRect.X, (float)hitRect.Y, (float)hitRect.Width, (float)hitRect.Height);
        System.Drawing.Point point = chart.AdjustMousePointForErrorMargin(e.Location, chartBounds);
        if (chart.HitTest(point.X, point.Y) == null)
        {
            // A press on no part of the chart clears its part selection; it is taken only by a
            // disabled chart.
            chart.SelectedObject = null;
            return !chart.Enabled;
        }
        chart.ChartCaptured = true;
        chart.DoMouseDown(view, e);
        if (!frame.Selected)
        {
            // The first press selects the frame; a press on a selected frame clears the shapes
            // selected inside the chart.
            drawing.Select(frame, true, true, false, true, true);
        }
        else
        {
            drawing.DeSelectChildren(frame, false, true);
        }
        return true;
    }

    internal override bool HandleMouseMove(SpreadView view, DrawingObject hitDrawingObject, Rectangle hitRect, ref HitTestInfo hitResult, MouseEventArgs e)
    {
        GraphicFrame frame;
        SpreadChart chart = GetChart(hitDrawingObject, out frame);
        if (chart == null)
        {
            return false;
        }
        chart.DoMouseMove(view, e);
        // The move is the chart's only while it holds the mouse.
        return chart.ChartCaptured;
    }

    internal override bool HandleMouseUp(SpreadView view, DrawingObject hitDrawingObject, Rectangle hitRect, ref HitTestInfo hitResult, MouseEventArgs e)
    {
        GraphicFrame frame;
        SpreadChart chart = GetChart(hitDrawingObject, out frame);
        if (chart == null)
        {
            return false;
        }
        bool captured = chart.ChartCaptured;
        chart.DoMouseUp(view, e);
        chart.ChartCaptured = false;
        return captured;
    }

    internal override bool SetHoverState(SpreadView view, DrawingObject hitDrawingObject, Rectangle hitRect, ref HitTestInfo hitResult)
    {
        GraphicFrame frame;
        SpreadChart chart = GetChart(hitDrawingObject, out frame);
        if (chart != null)
        {
            chart.EnableTooltip();
        }
        return false;
    }

    internal override bool ClearHoverState(SpreadView view, DrawingObject hitDrawingObject, Rectangle hitRect)
    {
        GraphicFrame frame;
        SpreadChart chart = GetChart(hitDrawingObject, out frame);
        if (chart != null)
        {
            chart.DisableTooltip();
        }
        return false;
    }

    internal override bool ResetPressedState(SpreadView view, DrawingObject hitDrawingObject)
    {
        GraphicFrame frame;
        SpreadChart chart = GetChart(hitDrawingObject, out frame);
        if (chart == null || !chart.ChartCaptured)
        {
            return false;
        }
        chart.ChartCaptured = false;
        return true;
    }

    internal override bool ProcessKeyDown(SpreadView view, DrawingObject hitDrawingObject, ref Keys keyData)
    {
        GraphicFrame frame;
        SpreadChart chart = GetChart(hitDrawingObject, out frame);
        // Keys reach the chart only while one of its parts is selected; otherwise the sheet takes them.
        if (chart == null || chart.SelectedObject == null)
        {
            return false;
        }
        KeyEventArgs args = new KeyEventArgs(keyData);
        chart.OnKeyDown(args);
        return args.Handled;
    }

    internal override bool ProcessKeyUp(SpreadView view, DrawingObject hitDrawingObject, ref Keys keyData)
    {
        GraphicFrame frame;
        SpreadChart chart = GetChart(hitDrawingObject, out frame);
        if (chart == null || chart.SelectedObject == null)
        {
            return false;
        }
        KeyEventArgs args = new KeyEventArgs(keyData);
        chart.OnKeyUp(args);
        return args.Handled;
    }

    internal override bool ProcessDialogKey(SpreadView view, DrawingObject hitDrawingObject, ref Keys keyData)
    {
        GraphicFrame frame;
        SpreadChart chart = GetChart(hitDrawingObject, out frame);
        if (chart == null || chart.SelectedObject == null || !chart.ProcessDialogKey(keyData))
        {
            return false;
        }
        // The key may have changed the chart: its rectangle is repainted.
        Rectangle bounds = frame.WorksheetDrawing.GetRectangleFromAnchorPoints(null, frame, false, true, 1);
        InvalidateObjectPanes(view, bounds, true, false);
        return true;
    }
}
