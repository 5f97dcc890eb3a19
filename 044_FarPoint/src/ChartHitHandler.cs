/*
 * Routes mouse and keyboard events that reach a chart shape on a worksheet to the SpreadChart held
 * in the chart object's AssociatedObject. Each handler first unwraps a GraphicFrame to its graphic
 * object, then forwards to the chart, and returns false when the associated object is not a
 * SpreadChart. Mouse down and mouse move go through TryGetChart, which also turns away unselected
 * shapes that carry an assigned action; the other handlers cast directly. ChartState, kept in the
 * chart object's Data, maps its IFlagHolder Flag onto chart.ChartCaptured, and mouse down sets it
 * when the click hits a chart element.
 */
using FarPoint.Win.Spread.Chart;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;
using System.Windows.Forms;

/// <summary>
/// Holds no per-chart fields, so the one shared Instance can serve every chart; per-chart state
/// lives in ChartState.
/// </summary>
internal class ChartHitHandler : ShapeInteraction
{
    /// <summary>
    /// Private, so Instance is the only object of this class.
    /// </summary>
    private ChartHitHandler()
    {
    }

    /// <summary>
    /// Chart shapes never report themselves as draggable through this handler, whatever the view or
    /// object.
    /// </summary>
    internal override bool AllowsDrag(FarPoint.Win.Spread.SpreadView view, DrawingObject drawingObject)
    {
        return false;
    }

    /// <summary>
    /// Returns true without acting for a non-selectable chart, and false for a locked object on a
    /// sheet that bars object edits or when more than one drawing object is selected. Otherwise it
    /// hit-tests the chart and reports whether the click was taken.
    /// </summary>
    internal override bool OnMouseDown(FarPoint.Win.Spread.SpreadView view, CellPaintingContext context, DrawingObject drawingObject, Rectangle bounds, ref GrapeCity.Spreadsheet.Drawing.HitTestInfo hitInfo, MouseEventArgs e)
    {
        ChartObject chartObject;
        Shape shape;
        if (!TryGetChart(drawingObject, out chartObject, out shape))
        {
            return false;
        }

        if (chartObject.AssociatedObject is SpreadChart)
        {
            SpreadChart chart = (SpreadChart)chartObject.AssociatedObject;
            // Fetched before the Selectable check, so a ChartState is created and stored in Data
            // even for charts that can't be selected.
            ChartState state = GetChartState(chartObject);
            if (!chart.Selectable)
                return true;
            // && binds tighter than ||, so this reads as (object edits barred and the object is
            // locked) or (more than one drawing object selected).
            if (!FarPoint.Win.Spread.SpreadView.IsEditAllowed(chartObject.WorksheetDrawing.Worksheet, WorksheetLocks.Object) && drawingObject.Locked || chartObject.WorksheetDrawing.SelectedDrawingObjectCount > 1)
            {
                return false;
            }
            bool handled = false;
            // The integer bounds become a System.Drawing.RectangleF so that m_ah can turn the
            // mouse location into the point passed to HitTest.
            var chartBounds = new System.Drawing.RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            var point = chart.m_ah(e.Location, chartBounds);
            object hitObject = chart.HitTest(point.X, point.Y);
            // A click on empty chart space clears the chart's selected element, and counts as
            // handled only when the chart is disabled.
            if (hitObject == null)
            {
                chart.SelectedObject = null;
                handled = !chart.Enabled;
            }
            else
            {
                // Setting Flag writes true into chart.ChartCaptured, and this happens before m_c
                // is asked, so capture is set even when m_c returns false.
                state.Flag = true;
                if (chart.m_c(e, bounds))
                {
                    // First click selects the frame shape; once the frame is already selected, a
                    // click instead clears any selected children of the chart.
                    if (!shape.Selected)
                    {
                        chartObject.WorksheetDrawing.Select(shape, true, true, false, true, true);
                    }
                    else
                    {
                        // Viewed as ICompositeShape so its children can be walked by index.
                        GrapeCity.Spreadsheet.Drawing.ICompositeShape parent = chartObject;
                        if (parent.ContainsSelectedChild())
                        {
                            for (var i = 0; i < parent.Count; i++)
                            {
                                Shape child = (Shape)parent[i];
                                if (child.Selected)
                                    chartObject.WorksheetDrawing.Deselect(child, false, true, true);
                            }
                        }
                    }
                    handled = true;
                }
            }
            return handled;
        }
        return false;
    }

    /// <summary>
    /// Forwards to m_d only when TryGetChart accepts the object and its chart is a SpreadChart.
    /// </summary>
    internal override bool OnMouseMove(FarPoint.Win.Spread.SpreadView view, DrawingObject drawingObject, Rectangle bounds, ref GrapeCity.Spreadsheet.Drawing.HitTestInfo hitInfo, MouseEventArgs e)
    {
        ChartObject chartObject;
        Shape shape;
        if (TryGetChart(drawingObject, out chartObject, out shape) && chartObject.AssociatedObject is SpreadChart)
        {
            SpreadChart chart = (SpreadChart)chartObject.AssociatedObject;
            return chart.m_d(e, bounds);
        }
        return false;
    }

    /// <summary>
    /// Accepts a GraphicFrame (the frame is the shape, its graphic object the chart) or a
    /// ChartObject (its parent is the shape). Any other drawing object fails with both outputs
    /// null.
    /// </summary>
    private bool TryGetChart(DrawingObject drawingObject, out ChartObject chartObject, out Shape shape)
    {
        GraphicFrame frame = drawingObject as GraphicFrame;
        if (frame != null)
        {
            chartObject = frame.GraphicObject as ChartObject;
            shape = frame;
        }
        else if (drawingObject is GrapeCity.Spreadsheet.Charts.ChartObject)
        {
            chartObject = (GrapeCity.Spreadsheet.Charts.ChartObject)drawingObject;
            shape = (GrapeCity.Spreadsheet.Drawing.Shape)chartObject.Parent;
        }
        else
        {
            chartObject = null;
            shape = null;
            return false;
        }

        // An unselected shape with an assigned action is refused even when it holds a chart.
        if (!shape.Selected && shape.IsAssignedAction())
            return false;

        // A frame whose graphic object is not a ChartObject ends here with chartObject null but
        // shape still set.
        return (chartObject != null);
    }

    /// <summary>
    /// Does not use TryGetChart: the object is unwrapped and cast, so it must be a ChartObject or a
    /// frame holding one, and the assigned-action check is not applied.
    /// </summary>
    internal override bool OnMouseUp(FarPoint.Win.Spread.SpreadView view, DrawingObject drawingObject, Rectangle bounds, ref GrapeCity.Spreadsheet.Drawing.HitTestInfo hitInfo, MouseEventArgs e)
    {
        GraphicFrame frame = drawingObject as GraphicFrame;
        if (frame != null)
            drawingObject = frame.GraphicObject;
        ChartObject chartObject = (ChartObject)drawingObject;
        if (chartObject.AssociatedObject is SpreadChart)
        {
            SpreadChart chart = (SpreadChart)chartObject.AssociatedObject;
            return chart.m_e(e, bounds);
        }
        return false;
    }

    /// <summary>
    /// Turns the chart's tooltip on while the pointer is over it; returns false in every case.
    /// </summary>
    internal override bool OnMouseEnter(FarPoint.Win.Spread.SpreadView view, DrawingObject drawingObject, Rectangle bounds, ref GrapeCity.Spreadsheet.Drawing.HitTestInfo hitInfo)
    {
        GraphicFrame frame = drawingObject as GraphicFrame;
        if (frame != null)
            drawingObject = frame.GraphicObject;
        ChartObject chartObject = (ChartObject)drawingObject;
        if (chartObject.AssociatedObject is SpreadChart)
        {
            SpreadChart chart = (SpreadChart)chartObject.AssociatedObject;
            chart.EnableTooltip();
        }
        return false;
    }

    /// <summary>
    /// Pairs with OnMouseEnter by turning the tooltip off; also returns false in every case.
    /// </summary>
    internal override bool OnMouseLeave(FarPoint.Win.Spread.SpreadView view, DrawingObject drawingObject, Rectangle bounds)
    {
        GraphicFrame frame = drawingObject as GraphicFrame;
        if (frame != null)
            drawingObject = frame.GraphicObject;
        ChartObject chartObject = (ChartObject)drawingObject;
        if (chartObject.AssociatedObject is SpreadChart)
        {
            SpreadChart chart = (SpreadChart)chartObject.AssociatedObject;
            chart.DisableTooltip();
        }
        return false;
    }

    /// <summary>
    /// Keys reach the chart only while one of its elements is selected; the result is the Handled
    /// value the chart left in the arguments.
    /// </summary>
    internal override bool OnKeyDown(FarPoint.Win.Spread.SpreadView view, DrawingObject drawingObject, ref Keys keyData)
    {
        GraphicFrame frame = drawingObject as GraphicFrame;
        if (frame != null)
            drawingObject = frame.GraphicObject;
        ChartObject chartObject = (ChartObject)drawingObject;
        if (chartObject.AssociatedObject is SpreadChart)
        {
            SpreadChart chart = (SpreadChart)chartObject.AssociatedObject;
            if (chart.SelectedObject != null)
            {
                // keyData is passed by ref but is not written back here.
                KeyEventArgs args = new KeyEventArgs(keyData);
                chart.OnKeyDown(args);
                return args.Handled;
            }
        }
        return false;
    }

    /// <summary>
    /// Same path as OnKeyDown, forwarding to the chart's OnKeyUp.
    /// </summary>
    internal override bool OnKeyUp(FarPoint.Win.Spread.SpreadView view, DrawingObject drawingObject, ref Keys keyData)
    {
        GraphicFrame frame = drawingObject as GraphicFrame;
        if (frame != null)
            drawingObject = frame.GraphicObject;
        ChartObject chartObject = (ChartObject)drawingObject;
        if (chartObject.AssociatedObject is SpreadChart)
        {
            SpreadChart chart = (SpreadChart)chartObject.AssociatedObject;
            if (chart.SelectedObject != null)
            {
                KeyEventArgs args = new KeyEventArgs(keyData);
                chart.OnKeyUp(args);
                return args.Handled;
            }
        }
        return false;
    }

    /// <summary>
    /// Unlike the key handlers, asks m_ag even when no chart element is selected.
    /// </summary>
    internal override bool IsInputKey(FarPoint.Win.Spread.SpreadView view, DrawingObject drawingObject, ref Keys keyData)
    {
        GraphicFrame frame = drawingObject as GraphicFrame;
        if (frame != null)
            drawingObject = frame.GraphicObject;
        ChartObject chartObject = (ChartObject)drawingObject;
        if (chartObject.AssociatedObject is SpreadChart)
        {
            SpreadChart chart = (SpreadChart)chartObject.AssociatedObject;
            return chart.m_ag(keyData);
        }
        return false;
    }

    /// <summary>
    /// When a chart element is selected and the chart processes the key, the shape's anchor
    /// rectangle is handed to ShapeInteraction.m_a and true is returned.
    /// </summary>
    internal override bool ProcessDialogKey(FarPoint.Win.Spread.SpreadView view, DrawingObject drawingObject, ref Keys keyData)
    {
        GraphicFrame frame = drawingObject as GraphicFrame;
        if (frame != null)
            drawingObject = frame.GraphicObject;
        ChartObject chartObject = (ChartObject)drawingObject;
        if (chartObject.AssociatedObject is SpreadChart)
        {
            SpreadChart chart = (SpreadChart)chartObject.AssociatedObject;
            if (chart.SelectedObject != null)
            {
                bool processed = chart.ProcessDialogKey(keyData);
                if (processed)
                {
                    Rectangle shapeBounds = drawingObject.WorksheetDrawing.GetRectangleFromAnchorPoints(null, drawingObject, false, true, 1);
                    ShapeInteraction.m_a(view, shapeBounds, true, false);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Created lazily on first use; if Data holds anything other than a ChartState, the as-cast
    /// yields null and it is replaced.
    /// </summary>
    private ChartState GetChartState(ChartObject chartObject)
    {
        ChartState state = chartObject.Data as ChartState;
        if (state == null)
        {
            chartObject.Data = state = new ChartState(chartObject.AssociatedObject as SpreadChart);
        }
        return state;
    }

    /// <summary>
    /// Always true for chart shapes.
    /// </summary>
    internal override bool IsGrabbable
    {
        get
        {
            return true;
        }
    }
    internal static ChartHitHandler Instance = new ChartHitHandler();

    /// <summary>
    /// Keeps no flag of its own: reads and writes go straight to the chart, so every ChartState for
    /// the same chart agrees.
    /// </summary>
    internal class ChartState : IFlagHolder
    {
        private SpreadChart chart;

        public ChartState(SpreadChart chart)
        {
            this.chart = chart;
        }

        public bool Flag
        {
            get
            {
                return chart.ChartCaptured;
            }
            set
            {
                chart.ChartCaptured = value;
            }
        }
    }
}
