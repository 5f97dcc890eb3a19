/*
 * Paints a cell border side, adding a horizontal gradient brush when an unstyled top or bottom
 * edge is painted; the brush is handed to the inherited DrawBorderLine and disposed right after it
 * returns. One shared instance is exposed through GetInstance.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.Spreadsheet;
using Color = GrapeCity.Spreadsheet.Color;
using Rect = GrapeCity.Drawing.Rect;

internal class GradientSideBorderPainter : BorderPainter {
    internal new static BorderPainter GetInstance() { return instance; }

	internal override void PaintBorderLine(SpreadCellPainter context, BorderLine border, Rect rect,
	                                   double[] x1, double[] y1,
	                                   double[] x2, double[] y2,
			           				   double[] x3,
 			           				   Color sideColor, 
			           				   BordersIndex position, bool paint) {
		Brush extraBrush = null;
		// Only an unstyled top or bottom edge that is being painted gets a gradient; every other
		// case passes a null brush on.
		if (paint && border.Style == BorderLineStyle.None) {
			if (position == BordersIndex.EdgeTop || position == BordersIndex.EdgeBottom) {
				// Right-to-left layout swaps the gradient ends, putting DefaultBorderColor at the
				// left start and the blended color at the right end.
				if ( context.RightToLeft ) {
					extraBrush = new LinearGradientBrush(new Point(rect.X - 1, rect.Y),
									new Point(rect.X + rect.Width, rect.Y),
									DefaultBorderColor, FarPoint.Win.Spread.ColorHelper.BlendWithWhite(DefaultBorderColor, 80));
				}
				else {
					extraBrush = new LinearGradientBrush(new Point(rect.X - 1, rect.Y),
									new Point(rect.X + rect.Width, rect.Y),
									FarPoint.Win.Spread.ColorHelper.BlendWithWhite(DefaultBorderColor, 80), DefaultBorderColor);
				}
			}
		}
		DrawBorderLine(context, border, x1, y1, x2, y2, x3, sideColor, position, extraBrush);
		if (extraBrush != null) extraBrush.Dispose();
	}

    private static GradientSideBorderPainter instance = new GradientSideBorderPainter();
}
