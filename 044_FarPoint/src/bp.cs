/*
 * Holds two painters built directly on BorderPainter. InnerBorderPainter changes only how border
 * data is resolved: diagonals are skipped and, for a styled line, the first x-coordinate array is
 * dropped, while painting stays as inherited. DirectionalGradientBorderPainter changes only
 * painting. For an unstyled left or right edge it builds a vertical LinearGradientBrush, passes it
 * to DrawBorderLine and disposes it once drawing returns. Each class is used through static
 * singletons.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.UI;
using Color = GrapeCity.Spreadsheet.Color;
using Rect = GrapeCity.Drawing.Rect;

internal class InnerBorderPainter : BorderPainter {
    internal new static BorderPainter GetInstance() { return instance; }

    protected override bool GetBorderData(SpreadCellPainter context,
                                           Worksheet ws, int row, int col, 
                                           BorderLayoutEngine layout, Rect cellRect, Rect scanRect , 
                                           int scanRow, int scanCol, int topRow, int leftCol, BordersIndex borderType, 
                                           int cellCount, int scanCount, int cellRowSpan, int cellColSpan, 
                                           float hScale, float vScale,
                                           out BorderLine border, out object cbdObj,
                                           out double[] cbdx1, out double[] cbdy1,
                                           out double[] cbdx2, out double[] cbdy2,
                                           out double[] cbdx3 ) {
            border = BorderLine.Empty;
			cbdObj = null;
			cbdx1 = cbdy1 = cbdx2 = cbdy2 = cbdx3 = null;
			// Every out value is assigned above, which C# requires before this early return for
			// diagonal sides.
			if (borderType == BordersIndex.DiagonalUp || borderType == BordersIndex.DiagonalDown) return false;
			bool ret = ResolveBorderData( context, ws, row, col, layout, cellRect, scanRect, scanRow, scanCol,
								  topRow, leftCol, borderType, cellCount, scanCount,
								  cellRowSpan, cellColSpan, hScale, vScale,
								  out border, out cbdObj,
								  out cbdx1, out cbdy1, out cbdx2, out cbdy2, out cbdx3 );
			if (border.Style != BorderLineStyle.None) cbdx1 = null;
			return ret;
	}

    private static InnerBorderPainter instance = new InnerBorderPainter();
}

internal class DirectionalGradientBorderPainter : BorderPainter {
    /// <summary>
    /// Chosen at construction and never changed afterwards; it decides the direction of the
    /// vertical gradient.
    /// </summary>
    private bool isInset;

    internal DirectionalGradientBorderPainter(bool isInset) { this.isInset = isInset; }
    internal new static BorderPainter GetInstance() { return insetInstance; }
    /// <summary>
    /// Returns the outset singleton, built with isInset false; GetInstance returns the inset one.
    /// </summary>
    internal static BorderPainter GetTrailingInstance() { return outsetInstance; }

	internal override void PaintBorderLine(SpreadCellPainter context, BorderLine border, Rect rect,
	                                   double[] x1, double[] y1,
	                                   double[] x2, double[] y2,
	                                   double[] x3,
	                                   Color sideColor, BordersIndex position, bool paint) {
		Brush extraBrush = null;
		if ( paint && border.Style == BorderLineStyle.None ) {
			// Top and bottom edges, and any styled or non-painted edge, get no gradient, so
			// extraBrush stays null.
			if (position == BordersIndex.EdgeLeft || position == BordersIndex.EdgeRight) {
				// The gradient runs from one unit above rect.Y down to the bottom of rect; inset
				// starts with the blended color and ends on DefaultBorderColor, and outset does
				// the reverse.
				if ( isInset ) {
					extraBrush = new LinearGradientBrush(new Point(rect.X, rect.Y - 1),
														 new Point(rect.X, rect.Y + rect.Height),
														 FarPoint.Win.Spread.ColorHelper.BlendWithWhite(DefaultBorderColor, 80), DefaultBorderColor);
				}
				else {
					extraBrush = new LinearGradientBrush(new Point(rect.X, rect.Y - 1),
														 new Point(rect.X, rect.Y + rect.Height),
														 DefaultBorderColor, FarPoint.Win.Spread.ColorHelper.BlendWithWhite(DefaultBorderColor, 80));
				}
			}
		}
		DrawBorderLine(context, border, x1, y1, x2, y2, x3, sideColor, position, extraBrush);
		// The brush is created in this method, so it is disposed here after DrawBorderLine
		// returns; a null brush needs no cleanup.
		if (extraBrush != null) extraBrush.Dispose();
	}

    private static DirectionalGradientBorderPainter insetInstance = new DirectionalGradientBorderPainter(true);
    private static DirectionalGradientBorderPainter outsetInstance = new DirectionalGradientBorderPainter(false);
}
