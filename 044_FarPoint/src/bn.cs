/*
 * Two painters that resolve border data for the four edge sides and skip the diagonals, each
 * reusing the PaintBorderLine of its base class. GetBorderData first sets every out value to
 * empty, so the early return for diagonals leaves nothing half-set. It then defers to
 * ResolveBorderData and drops the first x-coordinate array whenever the resolved line has a style.
 * SideBorderPainter exposes one shared instance, while ReversibleBorderPainter exposes an inset
 * one and an outset one.
 */
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.UI;
using Rect = GrapeCity.Drawing.Rect;

/// <summary>
/// Inherits PaintBorderLine from GradientSideBorderPainter, so unstyled top and bottom edges are
/// drawn with a horizontal gradient.
/// </summary>
internal class SideBorderPainter : GradientSideBorderPainter {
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
		// Diagonal sides yield false with BorderLine.Empty and null arrays, so nothing is resolved
		// for them.
		if (borderType == BordersIndex.DiagonalUp || borderType == BordersIndex.DiagonalDown) return false;
		bool ret = ResolveBorderData( context, ws, row, col, layout, cellRect, scanRect, scanRow, scanCol,
							  topRow, leftCol, borderType, cellCount, scanCount,
							  cellRowSpan, cellColSpan, hScale, vScale,
							  out border, out cbdObj,
							  out cbdx1, out cbdy1, out cbdx2, out cbdy2, out cbdx3 );
		// A styled line keeps y1, x2, y2 and x3 from ResolveBorderData but loses x1; an unstyled
		// one keeps all five arrays.
		if (border.Style != BorderLineStyle.None) cbdx1 = null;
		return ret;
	}

    private static SideBorderPainter instance = new SideBorderPainter();
}

/// <summary>
/// Inherits the vertical gradient for left and right edges; the bool passed to the base decides
/// which end the blended color sits at.
/// </summary>
internal class ReversibleBorderPainter : DirectionalGradientBorderPainter {
    internal ReversibleBorderPainter(bool isInset) : base(isInset) {}
    internal new static BorderPainter GetInstance() { return insetInstance; }
    /// <summary>
    /// Hides the base GetTrailingInstance, so the outset painter returned is of this type and uses
    /// the same border data resolution.
    /// </summary>
    internal new static BorderPainter GetTrailingInstance() { return outsetInstance; }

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
		if (borderType == BordersIndex.DiagonalUp || borderType == BordersIndex.DiagonalDown) return false;
		bool ret = ResolveBorderData( context, ws, row, col, layout, cellRect, scanRect, scanRow, scanCol,
							  topRow, leftCol, borderType, cellCount, scanCount,
							  cellRowSpan, cellColSpan, hScale, vScale,
							  out border, out cbdObj,
							  out cbdx1, out cbdy1, out cbdx2, out cbdy2, out cbdx3 );
		if (border.Style != BorderLineStyle.None) cbdx1 = null;
		return ret;
	}

    private static ReversibleBorderPainter insetInstance = new ReversibleBorderPainter(true);
    private static ReversibleBorderPainter outsetInstance = new ReversibleBorderPainter(false);
}
