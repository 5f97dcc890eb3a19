/*
 * A user control that shows fourteen border line styles as a grid of two columns with seven rows
 * each, and lets the user pick one by left-click or arrow keys. The choice is held as an index
 * from 0 to 13, and IndexToLineStyle and LineStyleToIndex convert it to and from BorderLineStyle
 * in the same order. OnClick, GetItemBounds and OnPaint each recompute the same DPI-scaled layout
 * (margin, gutter, row height, column width), so hit-testing, the selection outline and the drawn
 * samples line up only while those three stay in agreement. The static Draw methods each stroke
 * one sample line, sizing the pen by DPIUtils.ScaleFactor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using Color = System.Drawing.Color;

internal class LineStyleSelector : UserControl
{
	private static Color DefaultLineColor = Color.Black;

	/// <summary>
	/// Passed to DrawDoubleLine for the last cell: true draws the two strokes 2 scaled pixels
	/// apart, false draws them 3 apart.
	/// </summary>
	internal bool doubleLines;

	private ComponentResourceManager resources = new ComponentResourceManager(typeof(FormatCells));

	/// <summary>
	/// Replaced in the constructor by the resource string and drawn, centred, in the first cell,
	/// which is index 0 and stands for None.
	/// </summary>
	private string noneText = "None";

	private Color lineColor = DefaultLineColor;

	/// <summary>
	/// -1 means nothing is selected: GetItemBounds returns Rectangle.Empty for it, so OnPaint draws
	/// no outline.
	/// </summary>
	private int selectedIndex = -1;

	/// <summary>
	/// Cached rectangle of the selected cell, drawn as a dotted outline; it depends on Width, so
	/// OnSizeChanged recomputes it.
	/// </summary>
	private Rectangle selectionBounds = Rectangle.Empty;

	public event EventHandler SelectionChanged;

	public LineStyleSelector()
	{
		noneText = resources.GetString("ListViewLineStyleControl.None");
	}

	/// <summary>
	/// The event is raised before LineStyle is reassigned; for an index from 0 to 13 the round trip
	/// gives the same index, so SelectedIndex sees no change and does not recurse. An index outside
	/// that range maps to None, so the index becomes 0 and the event fires a second time.
	/// </summary>
	private void OnSelectionChanged(object a, EventArgs b)
	{
		if (SelectionChanged != null)
		{
			SelectionChanged(a, b);
		}

		LineStyle = IndexToLineStyle(selectedIndex);
	}

	public Color LineColor
	{
		get
		{
			return lineColor;
		}
		set
		{
			// Repaints the whole control only on an actual change, since every sample uses this
			// colour.
			if (lineColor != value)
			{
				lineColor = value;
				Invalidate();
			}
		}
	}

	public int SelectedIndex
	{
		get
		{
			return selectedIndex;
		}
		set
		{
			if (selectedIndex != value)
			{
				selectedIndex = value;
				// The bounds are inflated by 1 because the one-pixel outline from DrawRectangle
				// reaches the rectangle's right and bottom edges. Only the old and new cells are
				// invalidated.
				Rectangle bounds = selectionBounds;
				bounds.Inflate(1, 1);
				selectionBounds = Rectangle.Empty;
				Invalidate(bounds);
				selectionBounds = GetItemBounds(selectedIndex);
				bounds = selectionBounds;
				bounds.Inflate(1, 1);
				Invalidate(bounds);
				OnSelectionChanged(this, EventArgs.Empty);
			}
		}
	}

	protected override void OnSizeChanged(EventArgs a)
	{
		base.OnSizeChanged(a);
		selectionBounds = GetItemBounds(selectedIndex);
	}

	public BorderLineStyle LineStyle
	{
		get
		{
			return IndexToLineStyle(selectedIndex);
		}
		set
		{
			SelectedIndex = LineStyleToIndex(value);
		}
	}

	/// <summary>
	/// Selection runs column by column, so Down from index 6 moves to 7, the top of the right
	/// column. The index is clamped to 0–13, and arrow keys are consumed (true is returned) even at
	/// the ends. From -1, Down selects 0 while Up does nothing.
	/// </summary>
	protected override bool ProcessCmdKey(ref Message a, Keys b)
	{
		switch (b)
		{
			case Keys.Left:
			case Keys.Up:
				if (SelectedIndex > 0)
				{
					SelectedIndex--;
				}

				return true;
			case Keys.Right:
			case Keys.Down:
				if (SelectedIndex < 13)
				{
					SelectedIndex++;
				}

				return true;
		}

		return base.ProcessCmdKey(ref a, b);
	}

	/// <summary>
	/// Index = column * 7 + row, matching the order in which OnPaint draws the samples; any other
	/// index yields None.
	/// </summary>
	private BorderLineStyle IndexToLineStyle(int a)
	{
		switch (a)
		{
			case 0:
				return BorderLineStyle.None;
			case 1:
				return BorderLineStyle.Hair;
			case 2:
				return BorderLineStyle.Dotted;
			case 3:
				return BorderLineStyle.DashDotDot;
			case 4:
				return BorderLineStyle.DashDot;
			case 5:
				return BorderLineStyle.Dashed;
			case 6:
				return BorderLineStyle.Thin;
			case 7:
				return BorderLineStyle.MediumDashDotDot;
			case 8:
				return BorderLineStyle.SlantedDashDot;
			case 9:
				return BorderLineStyle.MediumDashDot;
			case 10:
				return BorderLineStyle.MediumDashed;
			case 11:
				return BorderLineStyle.Medium;
			case 12:
				return BorderLineStyle.Thick;
			case 13:
				return BorderLineStyle.Double;
		}

		return BorderLineStyle.None;
	}

	/// <summary>
	/// Styles not listed map to 0, the None cell.
	/// </summary>
	internal static int LineStyleToIndex(BorderLineStyle a)
	{
		switch (a)
		{
			case BorderLineStyle.None:
				return 0;
			case BorderLineStyle.Hair:
				return 1;
			case BorderLineStyle.Dotted:
				return 2;
			case BorderLineStyle.DashDotDot:
				return 3;
			case BorderLineStyle.DashDot:
				return 4;
			case BorderLineStyle.Dashed:
				return 5;
			case BorderLineStyle.Thin:
				return 6;
			case BorderLineStyle.MediumDashDotDot:
				return 7;
			case BorderLineStyle.SlantedDashDot:
				return 8;
			case BorderLineStyle.MediumDashDot:
				return 9;
			case BorderLineStyle.MediumDashed:
				return 10;
			case BorderLineStyle.Medium:
				return 11;
			case BorderLineStyle.Thick:
				return 12;
			case BorderLineStyle.Double:
				return 13;
		}

		return 0;
	}

	protected override void OnClick(EventArgs a)
	{
		base.OnClick(a);
		MouseEventArgs mouseEventArgs = (MouseEventArgs)a;
		if (mouseEventArgs.Button != MouseButtons.Left)
		{
			return;
		}

		// Gutter between the columns is 18, margin 6, row height 16, all scaled; column width =
		// (Width - gutter - 2*margin) / 2. With Width 250 at scale 1: width 110, left column x
		// 6..116, right column x 134..244, and row j spans y 6+16j to 22+16j. A click at (140, 40)
		// falls in column 1, row 2, giving index 9.
		int num = (int)(18f * DPIUtils.ScaleFactor);
		int num2 = (int)(6f * DPIUtils.ScaleFactor);
		int num3 = (int)(16f * DPIUtils.ScaleFactor);
		int num4 = (base.Width - num - 2 * num2) / 2;
		int num5 = num2;
		for (int i = 0; i < 2; i++)
		{
			for (int j = 0; j < 7; j++)
			{
				Rectangle rectangle = new Rectangle(num5, num2 + num3 * j, num4, num3);
				if (rectangle.Contains(mouseEventArgs.Location))
				{
					SelectedIndex = i * 7 + j;
					return;
				}
			}

			num5 = num2 + num4 + num;
		}
	}

	/// <summary>
	/// Walks the cells in index order using the same layout as OnClick; index 9 at scale 1 with
	/// Width 250 gives (134, 38, 110, 16). Returns Empty for an index below 0 or above 13.
	/// </summary>
	private Rectangle GetItemBounds(int a)
	{
		int num = (int)(18f * DPIUtils.ScaleFactor);
		int num2 = (int)(6f * DPIUtils.ScaleFactor);
		int num3 = (int)(16f * DPIUtils.ScaleFactor);
		int width = (base.Width - num - 2 * num2) / 2;
		int num4 = num2;
		int num5 = num2;
		int num6 = 0;
		for (int i = 0; i < 2; i++)
		{
			for (int j = 0; j < 7; j++)
			{
				num5 = num2 + num3 * j;
				if (num6 == a)
				{
					return new Rectangle(num4, num5, width, num3);
				}

				num6++;
			}

			num4 = num2 + width + num;
		}

		return Rectangle.Empty;
	}

	/// <summary>
	/// GDI+ dash pattern entries are multiples of the pen width, so with a width of ScaleFactor the
	/// 1,1 pattern alternates one scaled pixel on and one off.
	/// </summary>
	public static void DrawFineDotted(Graphics a, PointF b, PointF c, Color d)
	{
		float[] pattern = new float[2]
		{
			1f,
			1f
		};
		using (Pen pen = new Pen(d, DPIUtils.ScaleFactor))
		{
			pen.DashPattern = pattern;
			pen.DashStyle = DashStyle.Custom;
			a.DrawLine(pen, b, c);
		}
	}

	public static void DrawDotted(Graphics a, PointF b, PointF c, Color d)
	{
		using (Pen pen = new Pen(d, DPIUtils.ScaleFactor))
		{
			float[] dashPattern = new float[2]
			{
				2f,
				2f
			};
			pen.DashStyle = DashStyle.Custom;
			pen.DashPattern = dashPattern;
			a.DrawLine(pen, b, c);
		}
	}

	public static void DrawDashDotDot(Graphics a, PointF b, PointF c, Color d)
	{
		using (Pen pen = new Pen(d, DPIUtils.ScaleFactor))
		{
			float[] dashPattern = new float[6]
			{
				9f,
				3f,
				3f,
				3f,
				3f,
				3f
			};
			pen.DashStyle = DashStyle.Custom;
			pen.DashPattern = dashPattern;
			a.DrawLine(pen, b, c);
		}
	}

	public static void DrawDashDot(Graphics a, PointF b, PointF c, Color d)
	{
		using (Pen pen = new Pen(d, DPIUtils.ScaleFactor))
		{
			float[] dashPattern = new float[4]
			{
				9f,
				3f,
				3f,
				3f
			};
			pen.DashStyle = DashStyle.Custom;
			pen.DashPattern = dashPattern;
			a.DrawLine(pen, b, c);
		}
	}

	public static void DrawLongDash(Graphics a, PointF b, PointF c, Color d)
	{
		using (Pen pen = new Pen(d, DPIUtils.ScaleFactor))
		{
			float[] dashPattern = new float[4]
			{
				4f,
				1.5f,
				4f,
				1.5f
			};
			pen.DashStyle = DashStyle.Custom;
			pen.DashPattern = dashPattern;
			a.DrawLine(pen, b, c);
		}
	}

	public static void DrawSolid(Graphics a, PointF b, PointF c, Color d)
	{
		using (Pen pen = new Pen(d, DPIUtils.ScaleFactor))
		{
			a.DrawLine(pen, b, c);
		}
	}

	public static void DrawDashDotDoubleThick(Graphics a, PointF b, PointF c, Color d)
	{
		using (Pen pen = new Pen(d, 2f * DPIUtils.ScaleFactor))
		{
			float[] dashPattern = new float[6]
			{
				4.5f,
				1.5f,
				1.5f,
				1.5f,
				1.5f,
				1.5f
			};
			pen.DashStyle = DashStyle.Custom;
			pen.DashPattern = dashPattern;
			a.DrawLine(pen, b, c);
		}
	}

	/// <summary>
	/// The shear is applied to the pen transform, so the pen's shape is skewed, not the line's
	/// endpoints. The compound array splits the 2-pixel width into two adjoining bands.
	/// </summary>
	public static void DrawSlanted(Graphics a, PointF b, PointF c, Color d)
	{
		using (Matrix matrix = new Matrix())
		{
			matrix.Shear(-1f, 0f);
			float[] dashPattern = new float[4]
			{
				4.5f,
				1.5f,
				1.5f,
				1.5f
			};
			float[] compoundArray = new float[4]
			{
				0f,
				0.5f,
				0.5f,
				1f
			};
			using (Pen pen = new Pen(d, 2f * DPIUtils.ScaleFactor))
			{
				pen.DashStyle = DashStyle.Custom;
				pen.DashPattern = dashPattern;
				pen.CompoundArray = compoundArray;
				pen.Alignment = PenAlignment.Center;
				pen.MultiplyTransform(matrix);
				a.DrawLine(pen, b, c);
			}
		}
	}

	public static void DrawHatched(Graphics a, PointF b, PointF c, Color d)
	{
		// A 50% checker of the colour over white, 3 scaled pixels wide.
		using (Brush brush = new HatchBrush(HatchStyle.Percent50, d, Color.White))
		{
			using (Pen pen = new Pen(brush, 3f * DPIUtils.ScaleFactor))
			{
				a.DrawLine(pen, b, c);
			}
		}
	}

	public static void DrawDashDotMix(Graphics a, PointF b, PointF c, Color d)
	{
		using (Pen pen = new Pen(d, 2f * DPIUtils.ScaleFactor))
		{
			float[] dashPattern = new float[5]
			{
				4f,
				1.5f,
				1.5f,
				1.5f,
				4f
			};
			pen.DashStyle = DashStyle.Custom;
			pen.DashPattern = dashPattern;
			a.DrawLine(pen, b, c);
		}
	}

	public static void DrawLongDashThick(Graphics a, PointF b, PointF c, Color d)
	{
		using (Pen pen = new Pen(d, 2f * DPIUtils.ScaleFactor))
		{
			float[] dashPattern = new float[4]
			{
				4f,
				1.5f,
				4f,
				1.5f
			};
			pen.DashStyle = DashStyle.Custom;
			pen.DashPattern = dashPattern;
			a.DrawLine(pen, b, c);
		}
	}

	public static void DrawSolidThick(Graphics a, PointF b, PointF c, Color d)
	{
		using (Pen pen = new Pen(d, 2f * DPIUtils.ScaleFactor))
		{
			a.DrawLine(pen, b, c);
		}
	}

	public static void DrawSolidHeavy(Graphics a, PointF b, PointF c, Color d)
	{
		using (Pen pen = new Pen(d, 3f * DPIUtils.ScaleFactor))
		{
			a.DrawLine(pen, b, c);
		}
	}

	/// <summary>
	/// A vertical line (equal X) is split sideways and any other line vertically. The first stroke
	/// is shifted back by num, the second forward by num2 from there; with b false at scale 1 and y
	/// = 110, the strokes land at y 108 and 111.
	/// </summary>
	public static void DrawDoubleLine(Graphics a, bool b, PointF c, PointF d, Color e)
	{
		float num = (b ? 1 : 2) * DPIUtils.ScaleFactor;
		float num2 = (b ? 2 : 3) * DPIUtils.ScaleFactor;
		using (Pen pen = new Pen(e, DPIUtils.ScaleFactor))
		{
			if (c.X == d.X)
			{
				c.X -= num;
				d.X -= num;
				a.DrawLine(pen, c, d);
				c.X += num2;
				d.X += num2;
				a.DrawLine(pen, c, d);
			}
			else
			{
				c.Y -= num;
				d.Y -= num;
				a.DrawLine(pen, c, d);
				c.Y += num2;
				d.Y += num2;
				a.DrawLine(pen, c, d);
			}
		}
	}

	/// <summary>
	/// The left column starts at the centre of row 1, because row 0 holds the None text, while the
	/// right column starts at the centre of row 0. At scale 1 the left samples sit at y 30, 46 …
	/// 110 and the right at 14, 30 … 110. The call order must match IndexToLineStyle, or clicks
	/// select a style other than the one drawn.
	/// </summary>
	protected override void OnPaint(PaintEventArgs a)
	{
		base.OnPaint(a);
		int value = (int)(18f * DPIUtils.ScaleFactor);
		int num = (int)(6f * DPIUtils.ScaleFactor);
		int num2 = (int)(16f * DPIUtils.ScaleFactor);
		int num3 = (base.Width - value - 2 * num) / 2;
		int num4 = num;
		int cy = num;
		SizeF sizeF = a.Graphics.MeasureString(noneText, base.Font);
		a.Graphics.DrawString(noneText, base.Font, SystemBrushes.ControlText, num4 + (num3 - sizeF.Width) / 2f, cy + (num2 - sizeF.Height) / 2f);
		cy = num + num2 + num2 / 2;
		DrawFineDotted(a.Graphics, new Point(num4, cy), new Point(num4 + num3, cy), lineColor);
		cy += num2;
		DrawDotted(a.Graphics, new Point(num4, cy), new Point(num4 + num3, cy), lineColor);
		cy += num2;
		DrawDashDotDot(a.Graphics, new Point(num4, cy), new Point(num4 + num3, cy), lineColor);
		cy += num2;
		DrawDashDot(a.Graphics, new Point(num4, cy), new Point(num4 + num3, cy), lineColor);
		cy += num2;
		DrawLongDash(a.Graphics, new Point(num4, cy), new Point(num4 + num3, cy), lineColor);
		cy += num2;
		DrawSolid(a.Graphics, new Point(num4, cy), new Point(num4 + num3, cy), lineColor);
		num4 = num + num3 + value;
		cy = num + num2 / 2;
		DrawDashDotDoubleThick(a.Graphics, new Point(num4, cy), new Point(num4 + num3, cy), lineColor);
		cy += num2;
		DrawSlanted(a.Graphics, new Point(num4, cy), new Point(num4 + num3, cy), lineColor);
		cy += num2;
		DrawDashDotMix(a.Graphics, new Point(num4, cy), new Point(num4 + num3, cy), lineColor);
		cy += num2;
		DrawLongDashThick(a.Graphics, new Point(num4, cy), new Point(num4 + num3, cy), lineColor);
		cy += num2;
		DrawSolidThick(a.Graphics, new Point(num4, cy), new Point(num4 + num3, cy), lineColor);
		cy += num2;
		DrawSolidHeavy(a.Graphics, new Point(num4, cy), new Point(num4 + num3, cy), lineColor);
		cy += num2;
		DrawDoubleLine(a.Graphics, doubleLines, new Point(num4, cy), new Point(num4 + num3, cy), lineColor);
		// Drawn last so the outline sits above the samples.
		if (!selectionBounds.IsEmpty)
		{
			using (Pen pen = new Pen(SystemColors.ActiveBorder))
			{
				pen.DashStyle = DashStyle.Dot;
				a.Graphics.DrawRectangle(pen, selectionBounds);
			}
		}
	}
}
