using System;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Printing;

internal class VisualizerCellRenderer : ICellRenderer
{
    internal VisualizerCellRenderer()
    {
    }

    public bool Draw(PrintingContext ctx, ref CfExecutedResult result, Object content, GrapeCity.Drawing.Rectangle rect)
    {
        var tipVis = result.FunctionVisualizer;
        // The cell is drawn through the visualizer only when it hides the normal content.
        // Returning false in other cases leaves normal rendering to go on.
        if (tipVis != null && tipVis.IsVisual && !tipVis.IsShowCell(content))
        {
            BaseCellType.PaintVisualizedCell(ctx, ref result, content, rect, ctx.Page.Worksheet, null);
            return true;
        }
        return false;
    }
}
