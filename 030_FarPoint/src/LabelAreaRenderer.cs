/*
 * Lays out and paints a chart label area. CalculateLabelLayout measures the label text, adds
 * padding scaled by growth, and places the padded box inside the given rectangle using the label's
 * fractional location and alignment. DrawLabel then fills and outlines that box and draws the text
 * inside it. CalculateLabelBounds computes a similar box, but with DPI-based padding and a Y axis
 * measured up from the bottom. Each method that scales the font by FontScale disposes only the
 * scaled copy it created, never the resolver's font.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FarPoint.Win.Chart;

internal class LabelAreaRenderer : LabelTextRenderer {
	private LabelArea _labelArea;

	public LabelAreaRenderer(LabelArea a, bool b)
        : base(b) { _labelArea = a; }
	
	public void DrawLabel(Graphics g, RectangleF r, ChartStyleResolver sr, float growth){
		PaddedTextShape pPainter = CalculateLabelLayout(g, r, sr, growth);
		Line lin = sr.ResolveLabelAreaBorder(_labelArea);
		Fill fill = sr.ResolveLabelAreaFill(_labelArea);
		Fill shadow = sr.ResolveLabelAreaTextFill(_labelArea);
		Font font = sr.ResolveLabelAreaTextFont(_labelArea);
		// Marks that the font below is a new scaled copy owned by this call, so only that copy
		// gets disposed at the end.
		bool dispose = false;
		if(FontScale != 1){
			// Increase the size of font.
			font = ChartDrawingHelpers.ScaleFont(font, FontScale);
			dispose = true;
		}
		// Rebuilds the box from the four edges of the computed layout.
		RectangleF rect = ChartDrawingHelpers.NormalizeRect(pPainter.LeftMargin, pPainter.TopMargin, pPainter.RightMargin, pPainter.BottomMargin);
		DrawShape(g, rect, fill, lin, ((TextShape)pPainter).TextDirectionValue, pPainter.LineCount, pPainter.TextExtent, pPainter.OffsetPoints(rect));
		// Shrinks the box by the four edge values of TextDirectionValue, so the text is drawn
		// inside the area just filled and outlined.
		RectangleF rec = new RectangleF(rect.X + pPainter.TextDirectionValue.Left, rect.Y + pPainter.TextDirectionValue.Top, 
			rect.Width - pPainter.TextDirectionValue.Left - pPainter.TextDirectionValue.Right, rect.Height - pPainter.TextDirectionValue.Top - pPainter.TextDirectionValue.Bottom);
		// Draws text in the label.
		base.DrawTextScaled(g, rec, _labelArea.Text, font, shadow, _labelArea.TextDirection, _labelArea.TextRotationAngle, growth);
		if(dispose){
			font.Dispose();
		}
		// Fills are released, not disposed, and IsActive is passed through.
		fill.ReleaseResources(IsActive);
		shadow.ReleaseResources(IsActive);
	}

	// Draws string in the bounding rectangle.
	protected override void DrawTextInRect(Graphics g, string text, Font font, Fill fill, RectangleF r){
		StringFormat s = new StringFormat();
		// Keeps label text on one line and trims overflow with an ellipsis, instead of the base
		// behaviour that lets text wrap.
		s.Trimming = StringTrimming.EllipsisCharacter;
		s.FormatFlags |= StringFormatFlags.NoWrap;
		DrawStringSafe(g, text, font, fill, r, s);
	}
	public void DrawLabelText(RectangleF r, string text, Font font, Fill fill, TextDirection direction, int degreeRotation, bool loose) {
        // Goes through the base class's OpenGL texture-tiling path, which measures against the
        // current GL device context rather than a Graphics.
        DrawTextTiled(r, text, font, fill, direction, degreeRotation);
    }

    internal PaddedTextShape CalculateLabelLayout(Graphics g, RectangleF rect, ChartStyleResolver sr, float growth){
		Font font = sr.ResolveLabelAreaTextFont(_labelArea);
		bool dispose = false;
		if(FontScale != 1){
			// Increase the size of font.
			font = ChartDrawingHelpers.ScaleFont(font, FontScale);
			dispose = true;
		}
		PaddingF p = _labelArea.Padding;
		// Computation of width and height of bounding text in label
		float m = ChartDrawingHelpers.ToPointsX(g, p.Left * growth);
		float n = ChartDrawingHelpers.ToPointsY(g, p.Top * growth);
		float o = ChartDrawingHelpers.ToPointsX(g, p.Right * growth);
		float h = ChartDrawingHelpers.ToPointsY(g, p.Bottom * growth);
		System.Drawing.PointF[] poly;
		SizeF rs;
        // Limits the measuring area to half the rectangle height minus the vertical padding.
        SizeF labelSize = MeasureTextLayout(g, _labelArea.Text, font, new RectangleF(rect.X, rect.Y, rect.Width, rect.Height / 2 - n - h), _labelArea.TextDirection, _labelArea.TextRotationAngle, out poly, out rs);
		if(dispose){
			font.Dispose();
		}
		float width = labelSize.Width + m + o;
		float height = labelSize.Height + n + h;
		float x = _labelArea.Location.X;
		float y = _labelArea.Location.Y;
		float hAlign = _labelArea.AlignmentX;
		float vAlign = _labelArea.AlignmentY;
		// Example: rect.X 0, Width 200, Location.X 0.5, AlignmentX 0.5, width 60, m 5 gives
		// 0+100-30-5 = 65, and xCoord2 = 125.
		float xCoord = ChartDrawingHelpers.ClampCoordinate(rect.X + x * rect.Width - hAlign * width - m);
		float yCoord = ChartDrawingHelpers.ClampCoordinate(rect.Y + y * rect.Height - vAlign * height - n);
		float xCoord2 = ChartDrawingHelpers.ClampCoordinate(xCoord + width);
		float yCoord2 = ChartDrawingHelpers.ClampCoordinate(yCoord + height);
		PaddingF pg = new PaddingF(m, n, o, h);
		return new PaddedTextShape(xCoord, yCoord, xCoord2, yCoord2, pg, _labelArea.TextDirection, _labelArea.TextRotationAngle, rs, poly);
	}

	internal TextLayout CalculateLabelBounds(Graphics g, RectangleF rect, ChartStyleResolver sr){
		Font font = sr.ResolveLabelAreaTextFont(_labelArea);
		bool dispose = false;
		if(FontScale != 1){
			// Increase the size of font.
			font = ChartDrawingHelpers.ScaleFont(font, FontScale);
			dispose = true;
		}
		PaddingF p = _labelArea.Padding;
		// Computation of width and height of bounding text in label
		float m = (float)g.DpiX * p.Left / 72f;
		float n = (float)g.DpiY * p.Top / 72f;
		float o = (float)g.DpiX * p.Right / 72f;
        float h = (float)g.DpiY * p.Bottom / 72f;

        System.Drawing.PointF[] poly = null;
		SizeF rs;
        SizeF labelSize = MeasureTextLayout(g, _labelArea.Text, font, new RectangleF(rect.X, rect.Y, rect.Width, rect.Height / 2 - n - h), _labelArea.TextDirection, _labelArea.TextRotationAngle, out poly, out rs);
		if(dispose){
			font.Dispose();
		}
		float width = labelSize.Width + m + o;
		float height = labelSize.Height + n + h;
		float xCoord = rect.X + _labelArea.Location.X * rect.Width - _labelArea.AlignmentX * width;
		// Y is measured from the bottom. Example: Y 0, Height 100, Location.Y 0.2, AlignmentY 0,
		// height 20 gives 80-20 = 60, so the box's bottom edge lands at 80.
		float yCoord = rect.Y + (1 - _labelArea.Location.Y) * rect.Height - (1 - _labelArea.AlignmentY) * height;
		float xCoord2 = xCoord + width;
		float yCoord2 = yCoord + height;
		// Unlike CalculateLabelLayout, these coordinates are not clamped.
		return new TextLayout(xCoord, xCoord2, yCoord, yCoord2, new PaddingF(m, n, o, h), rs, _labelArea.TextDirection, _labelArea.TextRotationAngle, poly);
	}
}
