/*
 * Paints spreadsheet cell borders with GDI+ and provides small geometry helpers for border
 * layouts. DrawBorder forwards to DrawBorderLayers, which draws the top, right, bottom and left
 * sides in that order. Each BorderLine becomes a pen through CreatePen, and sides whose lines
 * compare equal share one pen. Double and slanted dash-dot sides get a second stroke, and the
 * inner line of a double border is shortened by the neighbouring sides' widths from
 * GetBorderWidth. InsetByBorders uses the same widths to shrink a rectangle to the area inside a
 * border, and CreateRoundedPath builds an outline path with optional rounded corners.
 */
using System;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

#pragma warning disable 1591
internal sealed class BorderPainter2
{
	/// <summary>
	/// Dash pattern for the outer stroke of a slanted dash-dot line: dash 11, gap 1, dash 5, gap 1,
	/// in multiples of the 1px pen width. It and the inner pattern both repeat every 18 units, so
	/// the two strokes keep the same relative phase along any length.
	/// </summary>
	private static float[] SlantedDashPattern = new float[] { 11f, 1f, 5f, 1f };

	/// <summary>
	/// Same value as the -8f literal set in CreatePen; the inner offset of -7 shifts the inner
	/// dashes one unit against the outer ones.
	/// </summary>
	private const float SlantedDashOffset = -8f;

	private static float[] SlantedInnerDashPattern = new float[] { 10f, 2f, 4f, 2f };

	private const float SlantedInnerDashOffset = -7f;

	/// <summary>
	/// The class has no instance fields, so this one shared object can serve every caller.
	/// </summary>
	internal static BorderPainter2 Instance = new BorderPainter2();

	public void DrawBorder(System.Drawing.Graphics g, IWorkbook workbook, System.Drawing.Rectangle rect, Border border)
	{
		this.DrawBorderLayers(g, workbook, rect, border, 0);
	}

	public void DrawBorderLayers(System.Drawing.Graphics g, IWorkbook workbook, System.Drawing.Rectangle rect, Border border, int borderMergeRange)
	{
		int X = rect.X;
		int Y = rect.Y;
		// Right and Bottom1 are the last pixel inside rect, so a 10x10 rect at (0,0) is stroked on
		// columns and rows 0 to 9.
		int Right = rect.Right - 1;
		int Bottom1 = rect.Bottom - 1;
		BorderLine top = border.Top;
		BorderLine borderLine = border.Right;
		BorderLine bottom = border.Bottom;
		BorderLine left = border.Left;
		// A side whose pen is null, because CreatePen does not map its style, is skipped entirely.
		System.Drawing.Pen pen1 = this.CreatePen(top, workbook);
		System.Drawing.Pen pen2 = null;
		if (pen1 != null)
		{
			g.DrawLine(pen1, X, Y, Right, Y);
			switch (top.Style)
			{
				case BorderLineStyle.Double:
					// The inner line sits two pixels below the outer one and is shortened at each
					// end by half the neighbouring side's width, rounded up. For example, a Thick
					// left border has width 3, which gives 3 - 3/2 = 2, so the inner line starts
					// at X + 2.
					int num1 = this.GetBorderWidth(left.Style);
					int num2 = num1 - num1 / 2;
					int num3 = this.GetBorderWidth(borderLine.Style);
					int num4 = num3 - num3 / 2;
					g.DrawLine(pen1, X + num2, Y + 2, Right - num4, Y + 2);
					break;
				case BorderLineStyle.SlantedDashDot:
					// Slanted dash-dot gets a second 1px pen with the inner pattern, drawn one
					// pixel inside the main stroke so the two strokes form a two-pixel line.
					pen2 = new System.Drawing.Pen(pen1.Color, 1f);
					pen2.DashPattern = SlantedInnerDashPattern;
					pen2.DashOffset = -7f;
					g.DrawLine(pen2, X, Y + 1, Right, Y + 1);
					break;
			}
		}
		System.Drawing.Pen pen3 = null;
		System.Drawing.Pen pen4;
		bool flag1;
		// flag1 marks that the right side borrows the top pen. Only lines that Equals reports as
		// equal share a pen.
		if (flag1 = borderLine.Equals(top))
			pen4 = pen1;
		else
			pen4 = this.CreatePen(borderLine, workbook);
		if (pen4 != null)
		{
			switch (borderLine.Style)
			{
				case BorderLineStyle.Double:
					int num1 = this.GetBorderWidth(top.Style);
					int num2 = num1 - num1 / 2;
					int num3 = this.GetBorderWidth(bottom.Style);
					int num4 = num3 - num3 / 2;
					g.DrawLine(pen4, Right, Y, Right, Bottom1);
					g.DrawLine(pen4, Right - 2, Y + num2, Right - 2, Bottom1 - num4);
					break;
				case BorderLineStyle.SlantedDashDot:
					if (flag1)
						pen3 = pen2;
					else
					{
						pen3 = new System.Drawing.Pen(pen4.Color, 1f);
						pen3.DashPattern = SlantedInnerDashPattern;
						pen3.DashOffset = -7f;
					}
					// Here the main stroke is one pixel inside and the inner pattern lies on the
					// outer edge at Right, the reverse of the top side's order.
					g.DrawLine(pen4, Right - 1, Y, Right - 1, Bottom1);
					g.DrawLine(pen3, Right, Y, Right, Bottom1);
					break;
				default:
					g.DrawLine(pen4, Right, Y, Right, Bottom1);
					break;
			}
		}
		System.Drawing.Pen pen5 = null;
		System.Drawing.Pen pen6;
		bool flag2;
		// The bottom side tries the top pen first and then the right pen; flag2 records whether
		// either match was found.
		if (flag2 = bottom.Equals(top))
			pen6 = pen1;
		else if (flag2 = bottom.Equals(borderLine))
			pen6 = pen4;
		else
			pen6 = this.CreatePen(bottom, workbook);
		if (pen6 != null)
		{
			switch (bottom.Style)
			{
				case BorderLineStyle.Double:
					int num1 = this.GetBorderWidth(left.Style);
					int num2 = num1 - num1 / 2;
					int num3 = this.GetBorderWidth(borderLine.Style);
					int num4 = num3 - num3 / 2;
					g.DrawLine(pen6, X, Bottom1, Right, Bottom1);
					g.DrawLine(pen6, X + num2, Bottom1 - 2, Right - num4, Bottom1 - 2);
					break;
				case BorderLineStyle.SlantedDashDot:
					// A borrowed bottom pen takes the inner pen of the side it came from: pen2
					// when it is the top pen, otherwise pen3.
					if (flag2)
						pen5 = pen6 != pen1 ? pen3 : pen2;
					else
					{
						pen5 = new System.Drawing.Pen(pen6.Color, 1f);
						pen5.DashPattern = SlantedInnerDashPattern;
						pen5.DashOffset = -7f;
					}
					g.DrawLine(pen6, X, Bottom1 - 1, Right, Bottom1 - 1);
					g.DrawLine(pen5, X, Bottom1, Right, Bottom1);
					break;
				default:
					g.DrawLine(pen6, X, Bottom1, Right, Bottom1);
					break;
			}
		}
		System.Drawing.Pen pen7 = null;
		System.Drawing.Pen pen8;
		bool flag3;
		// The left side checks top, right and bottom in turn for an equal line before creating its
		// own pen.
		if (flag3 = left.Equals(top))
			pen8 = pen1;
		else if (flag3 = left.Equals(borderLine))
			pen8 = pen4;
		else if (flag3 = left.Equals(bottom))
			pen8 = pen6;
		else
			pen8 = this.CreatePen(left, workbook);
		if (pen8 != null)
		{
			g.DrawLine(pen8, X, Y, X, Bottom1);
			switch (left.Style)
			{
				case BorderLineStyle.Double:
					int num1 = this.GetBorderWidth(top.Style);
					int num2 = num1 - num1 / 2;
					int num3 = this.GetBorderWidth(bottom.Style);
					int num4 = num3 - num3 / 2;
					g.DrawLine(pen8, X + 2, Y + num2, X + 2, Bottom1 - num4);
					break;
				case BorderLineStyle.SlantedDashDot:
					// Reuses the inner pen that belongs to whichever earlier side supplied pen8.
					if (flag3)
						pen7 = pen8 != pen1 ? (pen8 != pen4 ? pen5 : pen3) : pen2;
					else
					{
						pen7 = new System.Drawing.Pen(pen8.Color, 1f);
						pen7.DashPattern = SlantedInnerDashPattern;
						pen7.DashOffset = -7f;
					}
					g.DrawLine(pen7, X + 1, Y, X + 1, Bottom1);
					break;
			}
		}
		// Each owned main pen is disposed together with the inner pen created alongside it.
		// Borrowed pens, marked by a set flag, are left to the side that created them, so no pen
		// is disposed twice.
		if (pen1 != null)
		{
			pen1.Dispose();
			if (pen2 != null)
				pen2.Dispose();
		}
		if (pen4 != null && !flag1)
		{
			pen4.Dispose();
			if (pen3 != null)
				pen3.Dispose();
		}
		if (pen6 != null && !flag2)
		{
			pen6.Dispose();
			if (pen5 != null)
				pen5.Dispose();
		}
		if (pen8 == null || flag3)
			return;
		pen8.Dispose();
		if (pen7 == null)
			return;
		pen7.Dispose();
	}

	/// <summary>
	/// Returns a new path that the caller must dispose. A radius of zero or less yields the plain
	/// rectangle. Otherwise the figure runs clockwise from the top edge, joining each straight side
	/// to a quarter arc whose bounding square is 2*radius wide. For example, rect (0,0,20,10) with
	/// radius 4 has its top line from (4,0) to (16,0) and its top-right arc in the square
	/// (12,0,8,8), sweeping from 270 to 360 degrees.
	/// </summary>
	internal GraphicsPath CreateRoundedPath(System.Drawing.Rectangle rect, int radius)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		if (radius <= 0)
		{
			graphicsPath.AddRectangle(rect);
			return graphicsPath;
		}
		int X = rect.X;
		int Y = rect.Y;
		int Right = rect.Right;
		int Bottom = rect.Bottom;
		graphicsPath.StartFigure();
		graphicsPath.AddLine(X + radius, Y, Right - radius, Y);
		graphicsPath.AddArc(Right - 2 * radius, Y, 2 * radius, 2 * radius, 270f, 90f);
		graphicsPath.AddLine(Right, Y + radius, Right, Bottom - radius);
		graphicsPath.AddArc(Right - 2 * radius, Bottom - 2 * radius, 2 * radius, 2 * radius, 0f, 90f);
		graphicsPath.AddLine(Right - radius, Bottom, X + radius, Bottom);
		graphicsPath.AddArc(X, Bottom - 2 * radius, 2 * radius, 2 * radius, 90f, 90f);
		graphicsPath.AddLine(X, Bottom - radius, X, Y + radius);
		graphicsPath.AddArc(X, Y, 2 * radius, 2 * radius, 180f, 90f);
		return graphicsPath;
	}

	/// <summary>
	/// Moves each edge inward by the full width of that side's border. For example, a Thin left (1)
	/// and a Medium right (2) add 1 to X and take 3 from Width. Nothing is clamped, and innerBorder
	/// itself is only read.
	/// </summary>
	internal void InsetByBorders(ref System.Drawing.Rectangle inner, ref Border innerBorder)
	{
		int num = this.GetBorderWidth(innerBorder.Left.Style);
		inner.X += num;
		int num1 = this.GetBorderWidth(innerBorder.Right.Style);
		inner.Width -= num + num1;
		num = this.GetBorderWidth(innerBorder.Top.Style);
		inner.Y += num;
		num1 = this.GetBorderWidth(innerBorder.Bottom.Style);
		inner.Height -= num + num1;
	}

	/// <summary>
	/// Pixel thickness each style occupies. Double counts as 3 because its two 1px lines are drawn
	/// two pixels apart, and SlantedDashDot counts as 2 for its two strokes. Styles not listed here
	/// occupy 0.
	/// </summary>
	private int GetBorderWidth(BorderLineStyle style)
	{
		switch (style)
		{
			case BorderLineStyle.Thin:
			case BorderLineStyle.Dashed:
			case BorderLineStyle.Dotted:
			case BorderLineStyle.Hair:
			case BorderLineStyle.DashDot:
			case BorderLineStyle.DashDotDot:
				return 1;
			case BorderLineStyle.Thick:
			case BorderLineStyle.Double:
				return 3;
			case BorderLineStyle.Medium:
			case BorderLineStyle.MediumDashed:
			case BorderLineStyle.MediumDashDot:
			case BorderLineStyle.MediumDashDotDot:
			case BorderLineStyle.SlantedDashDot:
				return 2;
			default:
				return 0;
		}
	}

	/// <summary>
	/// Resolves the spreadsheet colour to ARGB through the workbook's colour manager and builds a
	/// 1px pen with the outer slanted pattern. Unlike the SlantedDashDot branch of CreatePen, it
	/// sets no dash offset.
	/// </summary>
	private System.Drawing.Pen CreateSlantedPen(GrapeCity.Spreadsheet.Color color, IWorkbook workbook)
	{
		color = workbook.WorkbookSet.ColorManager.ToArgbColor((GrapeCity.Spreadsheet.Workbook)workbook, color);
		return new System.Drawing.Pen(System.Drawing.Color.FromArgb(color.ToArgb()), 1f)
		{
			DashPattern = SlantedDashPattern
		};
	}

	/// <summary>
	/// Maps a border style to a new pen that the caller owns, with width 1, 2 or 3 and a dash
	/// style. Thin, Double and Hair all map to a solid 1px pen; the second line of Double is added
	/// by the caller. Returns null for styles not listed. The cast to Workbook throws
	/// InvalidCastException for an IWorkbook that is not a Workbook.
	/// </summary>
	private System.Drawing.Pen CreatePen(BorderLine bl, IWorkbook workbook)
	{
		float width = 1f;
		System.Drawing.Drawing2D.DashStyle dashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
		switch (bl.Style)
		{
			case BorderLineStyle.Thin:
			case BorderLineStyle.Double:
			case BorderLineStyle.Hair:
				break;
			case BorderLineStyle.Medium:
				width = 2f;
				break;
			case BorderLineStyle.Dashed:
				dashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
				break;
			case BorderLineStyle.Dotted:
				dashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
				break;
			case BorderLineStyle.Thick:
				width = 3f;
				break;
			case BorderLineStyle.MediumDashed:
				width = 2f;
				dashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
				break;
			case BorderLineStyle.DashDot:
				dashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
				break;
			case BorderLineStyle.MediumDashDot:
				width = 2f;
				dashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
				break;
			case BorderLineStyle.DashDotDot:
				dashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
				break;
			case BorderLineStyle.MediumDashDotDot:
				width = 2f;
				dashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
				break;
			case BorderLineStyle.SlantedDashDot:
				System.Drawing.Pen pen2 = new System.Drawing.Pen(System.Drawing.Color.FromArgb(workbook.WorkbookSet.ColorManager.ToArgbColor((GrapeCity.Spreadsheet.Workbook)workbook, bl.Color).ToArgb()), 1f);
				pen2.DashOffset = -8f;
				pen2.DashPattern = SlantedDashPattern;
				return pen2;
			default:
				return null;
		}
		GrapeCity.Spreadsheet.Color color1 = workbook.WorkbookSet.ColorManager.ToArgbColor((GrapeCity.Spreadsheet.Workbook)workbook, bl.Color);
		System.Drawing.Pen pen1 = new System.Drawing.Pen(System.Drawing.Color.FromArgb(color1.ToArgb()), width);
		// Solid is already the Pen default, so only the other styles need to be assigned.
		if (dashStyle != System.Drawing.Drawing2D.DashStyle.Solid)
			pen1.DashStyle = dashStyle;
		return pen1;
	}
}
